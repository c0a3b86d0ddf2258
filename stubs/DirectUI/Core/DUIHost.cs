// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DirectUI.Core
{
    /// <summary>
    /// Ties a tree of elements to a real control: paints them in its Paint event and turns its
    /// mouse and key events into theirs (hover, capture, click-to-focus, keys to the focused one).
    /// </summary>
    internal class DUIHost
    {
        internal readonly Control Control;
        internal readonly DUIRoot Root;
        private readonly List<DUIControl> hovered = new List<DUIControl>();
        private DUIControl captured;
        private DUIControl pressed;

        internal DUIControl FocusedElement { get; private set; }

        internal DUIHost(Control control)
        {
            Control = control;
            Root = new DUIRoot(this);
            control.Paint += (s, e) => Root.PaintTree(e.Graphics, e.ClipRectangle, Point.Empty);
            control.Resize += (s, e) => Root.HostResized();
            control.HandleCreated += (s, e) => Root.NotifyHandleCreated();
            control.MouseDown += OnMouseDown;
            control.MouseMove += OnMouseMove;
            control.MouseUp += OnMouseUp;
            control.MouseDoubleClick += OnMouseDoubleClick;
            control.MouseLeave += (s, e) => SetHovered(null);
            control.KeyDown += (s, e) =>
            {
                if (FocusedElement != null)
                {
                    FocusedElement.OnKeyDown(e);
                }
            };
            control.PreviewKeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                {
                    e.IsInputKey = true;
                }
            };
        }

        /// <summary>
        /// Repaints from any thread.
        /// </summary>
        internal void Repaint()
        {
            if (!Control.IsHandleCreated || Control.IsDisposed)
            {
                return;
            }
            if (Control.InvokeRequired)
            {
                Control.BeginInvoke(new Action(Control.Invalidate));
            }
            else
            {
                Control.Invalidate();
            }
        }

        internal void SetFocus(DUIControl element)
        {
            if (FocusedElement == element)
            {
                return;
            }
            var old = FocusedElement;
            FocusedElement = element;
            if (old != null)
            {
                old.OnLostFocus(EventArgs.Empty);
            }
            if (element != null)
            {
                element.OnGotFocus(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Drops the elements that left the tree (their host is gone) from focus, capture and
        /// hover.
        /// </summary>
        internal void Forget()
        {
            if (FocusedElement != null && FocusedElement.Host == null)
            {
                SetFocus(null);
            }
            if (captured != null && captured.Host == null)
            {
                captured = null;
            }
            hovered.RemoveAll(c => c.Host == null);
        }

        private DUIControl HitTest(Point point)
        {
            return Root.HitTest(point);
        }

        private static MouseEventArgs Local(DUIControl element, MouseEventArgs e)
        {
            Point origin = element.PointToHost(Point.Empty);
            return new MouseEventArgs(e.Button, e.Clicks, e.X - origin.X, e.Y - origin.Y, e.Delta);
        }

        /// <summary>
        /// The target takes the event first; while it lets the mouse through, its parent does too.
        /// </summary>
        private static void Dispatch(DUIControl target, MouseEventArgs e, Action<DUIControl, MouseEventArgs> call)
        {
            for (var c = target; c != null && !(c is DUIRoot); c = c.Parent)
            {
                call(c, Local(c, e));
                if (!c.CanMouseThrough)
                {
                    break;
                }
            }
        }

        private void SetHovered(DUIControl target)
        {
            var path = new List<DUIControl>();
            for (var c = target; c != null && !(c is DUIRoot); c = c.Parent)
            {
                path.Add(c);
            }
            foreach (var left in hovered.Where(c => !path.Contains(c)).ToList())
            {
                hovered.Remove(left);
                left.OnMouseLeave(EventArgs.Empty);
            }
            foreach (var entered in Enumerable.Reverse(path).Where(c => !hovered.Contains(c)).ToList())
            {
                hovered.Add(entered);
                entered.OnMouseEnter(EventArgs.Empty);
            }
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (Control.CanFocus && !Control.Focused)
            {
                Control.Focus();
            }
            var target = HitTest(e.Location);
            captured = pressed = target;
            var focus = target;
            while (focus != null && !(focus is DUIRoot) && !focus.CanFocus)
            {
                focus = focus.Parent;
            }
            SetFocus(focus is DUIRoot ? null : focus);
            if (target != null)
            {
                Dispatch(target, e, (c, a) => c.OnMouseDown(a));
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            var target = captured ?? HitTest(e.Location);
            if (captured == null)
            {
                SetHovered(target);
            }
            if (target != null)
            {
                Dispatch(target, e, (c, a) => c.OnMouseMove(a));
                var cursor = target.GetCursor(Local(target, e).Location);
                Control.Cursor = cursor ?? Cursors.Default;
            }
            else
            {
                Control.Cursor = Cursors.Default;
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            var target = captured;
            captured = null;
            if (target != null && target.Host == this)
            {
                if (target == pressed && new Rectangle(0, 0, target.Width, target.Height).Contains(Local(target, e).Location))
                {
                    Dispatch(target, e, (c, a) => c.OnMouseClick(a));
                }
                if (target.Host == this)
                {
                    Dispatch(target, e, (c, a) => c.OnMouseUp(a));
                }
            }
            pressed = null;
            SetHovered(HitTest(e.Location));
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            var target = HitTest(e.Location);
            if (target != null)
            {
                Dispatch(target, e, (c, a) => c.OnMouseDoubleClick(a));
            }
        }
    }

    /// <summary>
    /// The invisible element that fills a host and holds its DUIControls.
    /// </summary>
    internal class DUIRoot : DUIControl
    {
        private readonly DUIHost host;

        internal DUIRoot(DUIHost host)
        {
            this.host = host;
            Border.BorderWidth = 0;
        }

        internal override DUIHost Host
        {
            get { return host; }
        }

        public override Color BackColor
        {
            get { return host.Control.BackColor; }
        }

        public override Font Font
        {
            get { return host.Control.Font; }
        }

        public override bool CanFocus
        {
            get { return false; }
        }

        internal void HostResized()
        {
            Width = host.Control.ClientSize.Width;
            Height = host.Control.ClientSize.Height;
        }

        public override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
        }

        internal override DUIControl HitTest(Point point)
        {
            var hit = base.HitTest(point);
            return hit == this ? null : hit;
        }
    }
}
