// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DirectUI.Core
{
    /// <summary>
    /// The size of one of a scrollable element's bars.
    /// </summary>
    public class ScrollProperties
    {
        public int Thickness { get; set; } = 12;
    }

    /// <summary>
    /// Children keep content coordinates; scrolling moves where they are drawn and hit. With
    /// AutoScroll a bar shows when the children overflow.
    /// </summary>
    public class DUIScrollableControl : DUIControl
    {
        private bool autoScroll = true;
        private Point scroll;
        private bool draggingV, draggingH, pressedOnBar;
        private Point dragStart, dragScroll;

        public ScrollProperties VerticalScroll { get; } = new ScrollProperties();
        public ScrollProperties HorizontalScroll { get; } = new ScrollProperties();

        public virtual bool AutoScroll
        {
            get { return autoScroll; }
            set
            {
                autoScroll = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Raised when the scroll position changes, before anything is repainted.
        /// </summary>
        internal event Action Scrolled;

        /// <summary>
        /// The union of the children that are not docked, from (0,0).
        /// </summary>
        internal Size ContentSize
        {
            get
            {
                var children = DUIControls.Snapshot().Where(c => c.Visible && c.Dock == DockStyle.None).ToList();
                return new Size(children.Count == 0 ? 0 : children.Max(c => c.Right), children.Count == 0 ? 0 : children.Max(c => c.Bottom));
            }
        }

        private void Bars(out bool vertical, out bool horizontal)
        {
            vertical = horizontal = false;
            if (!AutoScroll)
            {
                return;
            }
            Size content = ContentSize;
            vertical = content.Height > Height;
            horizontal = content.Width > Width - (vertical ? VerticalScroll.Thickness : 0);
            if (horizontal && !vertical)
            {
                vertical = content.Height > Height - HorizontalScroll.Thickness;
            }
        }

        public override Rectangle ClientRectangle
        {
            get
            {
                bool vertical, horizontal;
                Bars(out vertical, out horizontal);
                return new Rectangle(0, 0, Math.Max(0, Width - (vertical ? VerticalScroll.Thickness : 0)), Math.Max(0, Height - (horizontal ? HorizontalScroll.Thickness : 0)));
            }
        }

        /// <summary>
        /// The content; its location goes negative as it scrolls.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                Size content = ContentSize;
                Rectangle client = ClientRectangle;
                Point offset = ChildOffset;
                return new Rectangle(offset.X, offset.Y, Math.Max(content.Width, client.Width), Math.Max(content.Height, client.Height));
            }
        }

        private Size MaxScroll
        {
            get
            {
                Size content = ContentSize;
                Rectangle client = ClientRectangle;
                return new Size(Math.Max(0, content.Width - client.Width), Math.Max(0, content.Height - client.Height));
            }
        }

        internal override Point ChildOffset
        {
            get
            {
                Size max = MaxScroll;
                return new Point(-Math.Min(scroll.X, max.Width), -Math.Min(scroll.Y, max.Height));
            }
        }

        internal Point ScrollPosition
        {
            get { return new Point(-ChildOffset.X, -ChildOffset.Y); }
            set
            {
                Size max = MaxScroll;
                var clamped = new Point(Math.Max(0, Math.Min(value.X, max.Width)), Math.Max(0, Math.Min(value.Y, max.Height)));
                if (clamped != ScrollPosition)
                {
                    scroll = clamped;
                    if (Scrolled != null)
                    {
                        Scrolled();
                    }
                    Invalidate();
                }
            }
        }

        private Rectangle VerticalTrack
        {
            get
            {
                Rectangle client = ClientRectangle;
                return new Rectangle(client.Right, 0, VerticalScroll.Thickness, client.Height);
            }
        }

        private Rectangle HorizontalTrack
        {
            get
            {
                Rectangle client = ClientRectangle;
                return new Rectangle(0, client.Bottom, client.Width, HorizontalScroll.Thickness);
            }
        }

        /// <summary>
        /// A bar's thumb on its track: as long as the view is of the whole, placed by position.
        /// </summary>
        internal static Rectangle Thumb(Rectangle track, int position, int max, int view, bool vertical)
        {
            int length = vertical ? track.Height : track.Width;
            int thumb = Math.Max(12, length * view / Math.Max(1, view + max));
            int at = max == 0 ? 0 : (length - thumb) * position / max;
            return vertical ? new Rectangle(track.X, track.Y + at, track.Width, thumb) : new Rectangle(track.X + at, track.Y, thumb, track.Height);
        }

        private Rectangle VerticalThumb
        {
            get { return Thumb(VerticalTrack, ScrollPosition.Y, MaxScroll.Height, ClientRectangle.Height, true); }
        }

        private Rectangle HorizontalThumb
        {
            get { return Thumb(HorizontalTrack, ScrollPosition.X, MaxScroll.Width, ClientRectangle.Width, false); }
        }

        internal override void PaintChrome(Graphics g)
        {
            bool vertical, horizontal;
            Bars(out vertical, out horizontal);
            if (vertical)
            {
                g.FillRectangle(SystemBrushes.ControlLight, VerticalTrack);
                g.FillRectangle(SystemBrushes.ControlDark, VerticalThumb);
            }
            if (horizontal)
            {
                g.FillRectangle(SystemBrushes.ControlLight, HorizontalTrack);
                g.FillRectangle(SystemBrushes.ControlDark, HorizontalThumb);
            }
        }

        /// <summary>
        /// The bars belong to this element, not to the children below them.
        /// </summary>
        internal override DUIControl HitTest(Point point)
        {
            if (Visible && new Rectangle(0, 0, Width, Height).Contains(point) && !ClientRectangle.Contains(point))
            {
                return this;
            }
            return base.HitTest(point);
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            bool vertical, horizontal;
            Bars(out vertical, out horizontal);
            draggingV = vertical && VerticalTrack.Contains(e.Location);
            draggingH = horizontal && HorizontalTrack.Contains(e.Location);
            pressedOnBar = draggingV || draggingH;
            dragStart = e.Location;
            dragScroll = ScrollPosition;
            // A press on a track beside its thumb scrolls a page that way instead of dragging.
            Rectangle thumb = VerticalThumb;
            if (draggingV && !thumb.Contains(e.Location))
            {
                ScrollPosition = new Point(dragScroll.X, dragScroll.Y + (e.Y < thumb.Y ? -1 : 1) * ClientRectangle.Height);
                draggingV = false;
            }
            thumb = HorizontalThumb;
            if (draggingH && !thumb.Contains(e.Location))
            {
                ScrollPosition = new Point(dragScroll.X + (e.X < thumb.X ? -1 : 1) * ClientRectangle.Width, dragScroll.Y);
                draggingH = false;
            }
            // As with a scroll bar control, a press on a bar and the move, click and release that
            // follow it do not reach the element's own mouse events.
            if (!pressedOnBar)
            {
                base.OnMouseDown(e);
            }
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            if (draggingV)
            {
                int free = Math.Max(1, VerticalTrack.Height - VerticalThumb.Height);
                ScrollPosition = new Point(dragScroll.X, dragScroll.Y + (e.Y - dragStart.Y) * MaxScroll.Height / free);
            }
            if (draggingH)
            {
                int free = Math.Max(1, HorizontalTrack.Width - HorizontalThumb.Width);
                ScrollPosition = new Point(dragScroll.X + (e.X - dragStart.X) * MaxScroll.Width / free, dragScroll.Y);
            }
            if (!pressedOnBar)
            {
                base.OnMouseMove(e);
            }
        }

        public override void OnMouseClick(MouseEventArgs e)
        {
            if (!pressedOnBar)
            {
                base.OnMouseClick(e);
            }
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            draggingV = draggingH = false;
            if (!pressedOnBar)
            {
                base.OnMouseUp(e);
            }
            pressedOnBar = false;
        }

        /// <summary>
        /// The child at a point of this element (in its client coordinates), or null.
        /// </summary>
        public DUIControl GetChildAtPoint(Point point)
        {
            Point inner = new Point(point.X - ChildOffset.X, point.Y - ChildOffset.Y);
            return PaintOrder().Reverse().FirstOrDefault(c => c.Visible && c.Bounds.Contains(inner));
        }
    }
}
