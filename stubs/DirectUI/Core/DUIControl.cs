// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only. Elements are drawn with GDI+ on a real WinForms
// host (DUIContainer or DUIForm), which routes the mouse and the keys to them.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DirectUI.Common;

namespace DirectUI.Core
{
    /// <summary>
    /// Raised on a parent with the child that was added, removed, moved or resized.
    /// </summary>
    public delegate void DUIControlEventArgs(DUIControl control);

    /// <summary>
    /// A windowless element: X and Y are relative to the parent's content, mouse positions are
    /// local to the element that receives them.
    /// </summary>
    public class DUIControl
    {
        private int x, y, width, height;
        private bool visible = true;
        private DockStyle dock = DockStyle.None;
        private Color backColor = Color.Empty;
        private Image backgroundImage;
        private Border border = new Border { BorderWidth = 1, BorderColor = Color.Black };
        private bool canFocus = true;
        private bool canMouseThrough;
        private bool handleCreated;
        private bool layingOut;
        private string text = "";

        public DUIControl()
        {
            DUIControls = new DUIControlCollection(this);
            Anchor = AnchorStyles.Top | AnchorStyles.Left;
        }

        #region Tree

        public DUIControl Parent { get; internal set; }

        public DUIControlCollection DUIControls { get; private set; }

        /// <summary>
        /// The host this element is drawn on, or null while its tree is detached.
        /// </summary>
        internal virtual DUIHost Host
        {
            get { return Parent == null ? null : Parent.Host; }
        }

        #endregion

        #region Geometry

        public virtual int X
        {
            get { return x; }
            set
            {
                if (x != value)
                {
                    x = value;
                    LocationChanged();
                }
            }
        }

        public virtual int Y
        {
            get { return y; }
            set
            {
                if (y != value)
                {
                    y = value;
                    LocationChanged();
                }
            }
        }

        public virtual int Width
        {
            get { return width; }
            set { SetSize(value, height); }
        }

        public virtual int Height
        {
            get { return height; }
            set { SetSize(width, value); }
        }

        public int Left
        {
            get { return X; }
        }

        public int Top
        {
            get { return Y; }
        }

        public int Right
        {
            get { return X + Width; }
        }

        public int Bottom
        {
            get { return Y + Height; }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        public virtual Rectangle ClientRectangle
        {
            get { return new Rectangle(0, 0, Width, Height); }
        }

        public Size ClientSize
        {
            get { return ClientRectangle.Size; }
        }

        public virtual Rectangle DisplayRectangle
        {
            get { return ClientRectangle; }
        }

        /// <summary>
        /// Where the children's (0,0) lies in this element: moved by scrolling or by a canvas
        /// location.
        /// </summary>
        internal virtual Point ChildOffset
        {
            get { return Point.Empty; }
        }

        /// <summary>
        /// Where OnPaint and OnPaintLast draw their (0,0).
        /// </summary>
        internal virtual Point PaintOffset
        {
            get { return Point.Empty; }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    if (Parent != null && dock != DockStyle.None)
                    {
                        Parent.PerformDockLayout();
                    }
                    Invalidate();
                }
            }
        }

        public DockStyle Dock
        {
            get { return dock; }
            set
            {
                dock = value;
                if (Parent != null)
                {
                    Parent.PerformDockLayout();
                }
            }
        }

        public AnchorStyles Anchor { get; set; }

        /// <summary>
        /// Drawn above its siblings and hit first.
        /// </summary>
        public bool TopMost { get; set; }

        /// <summary>
        /// Lets a subclass keep a size within limits before it is stored.
        /// </summary>
        internal virtual void ConstrainSize(ref int newWidth, ref int newHeight)
        {
        }

        private void SetSize(int newWidth, int newHeight)
        {
            ConstrainSize(ref newWidth, ref newHeight);
            if (newWidth == width && newHeight == height)
            {
                return;
            }
            Size old = new Size(width, height);
            width = newWidth;
            height = newHeight;
            LayoutChildren(old);
            OnResize(EventArgs.Empty);
            if (Parent != null)
            {
                Parent.ChildSizeChanged(this);
            }
            Invalidate();
        }

        private void LocationChanged()
        {
            if (Parent != null)
            {
                Parent.OnControlLocationChanged(this);
            }
            Invalidate();
        }

        internal void ChildSizeChanged(DUIControl child)
        {
            if (child.dock != DockStyle.None)
            {
                PerformDockLayout();
            }
            if (ControlSizeChanged != null)
            {
                ControlSizeChanged(child);
            }
        }

        /// <summary>
        /// Anchored children keep their distances to the edges, then the docked ones are laid out
        /// again.
        /// </summary>
        internal void LayoutChildren(Size old)
        {
            int dw = width - old.Width, dh = height - old.Height;
            foreach (var child in DUIControls.Snapshot().Where(c => c.dock == DockStyle.None))
            {
                var anchor = child.Anchor;
                if ((anchor & (AnchorStyles.Left | AnchorStyles.Right)) == (AnchorStyles.Left | AnchorStyles.Right))
                {
                    child.Width = child.width + dw;
                }
                else if ((anchor & AnchorStyles.Right) == AnchorStyles.Right)
                {
                    child.X = child.x + dw;
                }
                if ((anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == (AnchorStyles.Top | AnchorStyles.Bottom))
                {
                    child.Height = child.height + dh;
                }
                else if ((anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
                {
                    child.Y = child.y + dh;
                }
            }
            PerformDockLayout();
        }

        /// <summary>
        /// Docks the children in the order they were added: the first takes its edge first, a
        /// Fill child gets what is left.
        /// </summary>
        internal void PerformDockLayout()
        {
            if (layingOut)
            {
                return;
            }
            layingOut = true;
            try
            {
                Rectangle rest = ClientRectangle;
                foreach (var child in DUIControls.Snapshot().Where(c => c.dock != DockStyle.None))
                {
                    // A hidden child is placed too, so it has its size when shown, but takes no
                    // room from the others.
                    Rectangle taken = rest;
                    switch (child.dock)
                    {
                        case DockStyle.Top:
                            child.SetBounds(rest.X, rest.Y, rest.Width, child.Height);
                            taken = new Rectangle(rest.X, rest.Y + child.Height, rest.Width, rest.Height - child.Height);
                            break;
                        case DockStyle.Bottom:
                            child.SetBounds(rest.X, rest.Bottom - child.Height, rest.Width, child.Height);
                            taken = new Rectangle(rest.X, rest.Y, rest.Width, rest.Height - child.Height);
                            break;
                        case DockStyle.Left:
                            child.SetBounds(rest.X, rest.Y, child.Width, rest.Height);
                            taken = new Rectangle(rest.X + child.Width, rest.Y, rest.Width - child.Width, rest.Height);
                            break;
                        case DockStyle.Right:
                            child.SetBounds(rest.Right - child.Width, rest.Y, child.Width, rest.Height);
                            taken = new Rectangle(rest.X, rest.Y, rest.Width - child.Width, rest.Height);
                            break;
                        case DockStyle.Fill:
                            child.SetBounds(rest.X, rest.Y, Math.Max(0, rest.Width), Math.Max(0, rest.Height));
                            break;
                    }
                    if (child.visible)
                    {
                        rest = taken;
                    }
                }
            }
            finally
            {
                layingOut = false;
            }
        }

        private void SetBounds(int newX, int newY, int newWidth, int newHeight)
        {
            X = newX;
            Y = newY;
            Width = newWidth;
            Height = newHeight;
        }

        #endregion

        #region Look

        /// <summary>
        /// Unset, it is the parent's colour.
        /// </summary>
        public virtual Color BackColor
        {
            get
            {
                if (!backColor.IsEmpty)
                {
                    return backColor;
                }
                return Parent != null ? Parent.BackColor : SystemColors.Control;
            }
            set
            {
                backColor = value;
                Invalidate();
            }
        }

        public virtual Image BackgroundImage
        {
            get { return backgroundImage; }
            set
            {
                backgroundImage = value;
                Invalidate();
            }
        }

        public virtual Border Border
        {
            get { return border; }
        }

        /// <summary>
        /// The parent's font, or the host's.
        /// </summary>
        public virtual Font Font
        {
            get { return Parent != null ? Parent.Font : Control.DefaultFont; }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                OnTextChanged();
                Invalidate();
            }
        }

        internal virtual void OnTextChanged()
        {
        }

        public string Name { get; set; }

        public object Tag { get; set; }

        #endregion

        #region Behaviour

        public virtual bool CanFocus
        {
            get { return canFocus; }
            set { canFocus = value; }
        }

        /// <summary>
        /// The element takes the mouse event and hands it on to its parent.
        /// </summary>
        public virtual bool CanMouseThrough
        {
            get { return canMouseThrough; }
            set { canMouseThrough = value; }
        }

        /// <summary>
        /// False: the mouse passes to what lies below.
        /// </summary>
        public virtual bool CanMouseSelected
        {
            get { return true; }
        }

        public bool Focused
        {
            get { return Host != null && Host.FocusedElement == this; }
        }

        public void Focus()
        {
            if (Host != null)
            {
                Host.SetFocus(this);
            }
        }

        public void Invalidate()
        {
            var host = Host;
            if (host != null)
            {
                host.Repaint();
            }
        }

        /// <summary>
        /// Turns a point of this element into one of its host.
        /// </summary>
        internal Point PointToHost(Point point)
        {
            for (var c = this; c.Parent != null; c = c.Parent)
            {
                point.Offset(c.X + c.Parent.ChildOffset.X, c.Y + c.Parent.ChildOffset.Y);
            }
            return point;
        }

        public Point PointToScreen(Point point)
        {
            var host = Host;
            return host == null ? point : host.Control.PointToScreen(PointToHost(point));
        }

        public virtual Cursor GetCursor(Point mouseLocation)
        {
            return Cursors.Default;
        }

        /// <summary>
        /// The element that takes the mouse at a point of this element, or null.
        /// </summary>
        internal virtual DUIControl HitTest(Point point)
        {
            if (!visible || !new Rectangle(0, 0, Width, Height).Contains(point))
            {
                return null;
            }
            Point inner = new Point(point.X - ChildOffset.X, point.Y - ChildOffset.Y);
            foreach (var child in PaintOrder().Reverse())
            {
                var hit = child.HitTest(new Point(inner.X - child.X, inner.Y - child.Y));
                if (hit != null)
                {
                    return hit;
                }
            }
            return CanMouseSelected ? this : null;
        }

        internal DUIControl[] PaintOrder()
        {
            var all = DUIControls.Snapshot();
            return all.Where(c => !c.TopMost).Concat(all.Where(c => c.TopMost)).ToArray();
        }

        /// <summary>
        /// Fires OnHandleCreated once for each element of a tree that has reached a host with a
        /// window.
        /// </summary>
        internal void NotifyHandleCreated()
        {
            if (!handleCreated)
            {
                handleCreated = true;
                OnHandleCreated(EventArgs.Empty);
            }
            foreach (var child in DUIControls.Snapshot())
            {
                child.NotifyHandleCreated();
            }
        }

        #endregion

        #region Painting

        /// <summary>
        /// Background, content, children, then what lies over the children; each clipped to the
        /// element and with (0,0) at its top left.
        /// </summary>
        internal void PaintTree(Graphics g, Rectangle clip, Point origin)
        {
            if (!visible)
            {
                return;
            }
            Rectangle bounds = new Rectangle(origin, new Size(Width, Height));
            clip = Rectangle.Intersect(clip, bounds);
            if (clip.Width <= 0 || clip.Height <= 0)
            {
                return;
            }
            var local = new PaintEventArgs(g, new Rectangle(0, 0, bounds.Width, bounds.Height));
            PaintStep(g, clip, origin, () => OnPaintBackground(local));
            PaintStep(g, clip, new Point(origin.X + PaintOffset.X, origin.Y + PaintOffset.Y), () => OnPaint(local));

            Rectangle client = ClientRectangle;
            Rectangle childClip = Rectangle.Intersect(clip, new Rectangle(origin.X + client.X, origin.Y + client.Y, client.Width, client.Height));
            Point childOrigin = new Point(origin.X + ChildOffset.X, origin.Y + ChildOffset.Y);
            foreach (var child in PaintOrder())
            {
                child.PaintTree(g, childClip, new Point(childOrigin.X + child.X, childOrigin.Y + child.Y));
            }
            PaintStep(g, clip, origin, () => PaintChrome(g));
            PaintStep(g, clip, new Point(origin.X + PaintOffset.X, origin.Y + PaintOffset.Y), () => OnPaintLast(local));
        }

        private static void PaintStep(Graphics g, Rectangle clip, Point origin, Action paint)
        {
            var state = g.Save();
            g.ResetTransform();
            g.SetClip(clip);
            g.TranslateTransform(origin.X, origin.Y);
            try
            {
                paint();
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// What the library itself draws over the children, such as scroll bars.
        /// </summary>
        internal virtual void PaintChrome(Graphics g)
        {
        }

        public virtual void OnPaintBackground(PaintEventArgs e)
        {
            Color color = BackColor;
            if (color.A > 0)
            {
                using (var brush = new SolidBrush(color))
                {
                    e.Graphics.FillRectangle(brush, e.ClipRectangle);
                }
            }
            Image image = BackgroundImage;
            if (image != null)
            {
                e.Graphics.DrawImage(image, e.ClipRectangle);
            }
            Border b = Border;
            if (b != null && b.BorderWidth > 0 && b.BorderColor.A > 0)
            {
                using (var pen = new Pen(b.BorderColor, b.BorderWidth))
                {
                    float half = b.BorderWidth / 2f;
                    e.Graphics.DrawRectangle(pen, half, half, e.ClipRectangle.Width - b.BorderWidth, e.ClipRectangle.Height - b.BorderWidth);
                }
            }
        }

        public virtual void OnPaint(PaintEventArgs e)
        {
        }

        public virtual void OnPaintLast(PaintEventArgs e)
        {
        }

        #endregion

        #region Events

        public event MouseEventHandler MouseClick;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseDoubleClick;
        public event EventHandler Resize;
        public event DUIControlEventArgs ControlAdded;
        public event DUIControlEventArgs ControlRemoved;
        public event DUIControlEventArgs ControlSizeChanged;
        public event DUIControlEventArgs ControlLocationChanged;

        public virtual void OnMouseEnter(EventArgs e)
        {
        }

        public virtual void OnMouseLeave(EventArgs e)
        {
        }

        public virtual void OnMouseDown(MouseEventArgs e)
        {
        }

        public virtual void OnMouseMove(MouseEventArgs e)
        {
            if (MouseMove != null)
            {
                MouseMove(this, e);
            }
        }

        public virtual void OnMouseUp(MouseEventArgs e)
        {
            if (MouseUp != null)
            {
                MouseUp(this, e);
            }
        }

        public virtual void OnMouseClick(MouseEventArgs e)
        {
            if (MouseClick != null)
            {
                MouseClick(this, e);
            }
        }

        public virtual void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (MouseDoubleClick != null)
            {
                MouseDoubleClick(this, e);
            }
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        public virtual void OnGotFocus(EventArgs e)
        {
            Invalidate();
        }

        public virtual void OnLostFocus(EventArgs e)
        {
            Invalidate();
        }

        public virtual void OnResize(EventArgs e)
        {
            if (Resize != null)
            {
                Resize(this, e);
            }
        }

        public virtual void OnHandleCreated(EventArgs e)
        {
        }

        public virtual void OnControlLocationChanged(DUIControl control)
        {
            if (ControlLocationChanged != null)
            {
                ControlLocationChanged(control);
            }
        }

        internal void OnControlAdded(DUIControl control)
        {
            if (ControlAdded != null)
            {
                ControlAdded(control);
            }
        }

        internal void OnControlRemoved(DUIControl control)
        {
            if (ControlRemoved != null)
            {
                ControlRemoved(control);
            }
        }

        #endregion
    }
}
