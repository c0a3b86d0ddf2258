/*
 * Keeps a timeline playhead's frame index and pixel position in step. Setting Index places the
 * control at index * TimeLineInfo.FrameWidth + MinX, repaints it and raises IndexChange. Setting X
 * works out the frame from the pixel and, if it differs, goes through Index so the control snaps.
 * Reading X gives the last pixel of the frame cell that holds the left edge, and MinX is frame 0's
 * left offset for all of these.
 */
using System;
using System.Linq;
using DirectUI.Core;
using System.Windows.Forms;
using System.Drawing;

namespace TalviZo
{
    public class DUICursor : DUIControl
    {
        /// <summary>
        /// 当帧序号改变时发生
        /// </summary>
        public event Action<int> IndexChange;
        protected virtual void OnIndexChange()
        {
            if (IndexChange != null)
            {
                IndexChange(this.Index);
            }
        }
        public int MinX { get; set; }

        private int index = 0;
        public int Index
        {
            get { return index; }
            set
            {
                // Setting the current index again does nothing: no move, no repaint and no event.
                if (index != value)
                {
                    index = value;
                    base.X = index * TimeLineInfo.FrameWidth + MinX;
                    Invalidate();
                    OnIndexChange();
                }
            }
        }

        public override bool CanFocus
        {
            get
            {
                return false;
            }
        }
        public override bool CanMouseSelected
        {
            get
            {
                return false;
            }
        }
        public override bool CanMouseThrough
        {
            get { return true; }
        }
        public override int X
        {
            get
            {
                // Reading X has a side effect: a left edge below MinX is pushed up to MinX before
                // the result is computed.
                if (base.X < MinX)
                    base.X = MinX;
                // Example with FrameWidth 10: base.X 23 gives 23 + 10 - 3 - 1 = 29, and base.X 20
                // also gives 29.
                return base.X + TimeLineInfo.FrameWidth - (base.X % TimeLineInfo.FrameWidth) - 1;
            }
            set
            {
                base.X = value;
                // Example with FrameWidth 10 and MinX 80: value 95 gives (95 + 10 - 80) / 10 = 2,
                // so Index becomes 2 and base.X snaps to 100. Value 60 gives -1, which is clamped
                // to 0. When the frame is unchanged, base.X keeps the raw value with no repaint or
                // event.
                int newIndex = (base.X + TimeLineInfo.FrameWidth - MinX) / TimeLineInfo.FrameWidth;
                if (newIndex < 0)
                    newIndex = 0;
                if (newIndex != index)
                {
                    Index = newIndex;
                }
            }
        }
        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        public override void OnPaintBackground(PaintEventArgs e)
        {
            // Paints a translucent red head 20 pixels high, then a two-pixel vertical line below
            // it, in the cursor's middle, from the head to the cursor's bottom.
            using (var brush = new SolidBrush(Color.FromArgb(50, Color.Red)))
            {
                e.Graphics.FillRectangle(brush,
                    new Rectangle(e.ClipRectangle.X,
                        e.ClipRectangle.Y,
                        e.ClipRectangle.Width - 1, 20));
            }
            e.Graphics.DrawRectangle(Pens.Red, new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y,
                     e.ClipRectangle.Width - 1, 20));
            e.Graphics.DrawLine(Pens.Red, new Point(Width / 2, e.ClipRectangle.Y + 20),
                new Point(Width / 2, Height));
            e.Graphics.DrawLine(Pens.Red, new Point(Width / 2 - 1, e.ClipRectangle.Y + 20),
               new Point(Width / 2 - 1, Height));
        }
    }
}
