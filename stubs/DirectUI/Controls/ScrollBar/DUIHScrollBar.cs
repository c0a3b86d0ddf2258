// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System;
using System.Drawing;
using System.Windows.Forms;
using DirectUI.Core;

namespace DirectUI.Controls.ScrollBar
{
    /// <summary>
    /// A horizontal bar whose Value is an offset in pixels; dragging its thumb or clicking its
    /// track raises Scroll.
    /// </summary>
    public class DUIHScrollBar : DUIControl
    {
        private int value;
        private int dragStart = -1, dragValue;

        public DUIHScrollBar()
        {
            Height = 12;
            Border.BorderWidth = 0;
            Maximum = () => 0;
            ViewSize = () => Width;
        }

        /// <summary>
        /// The largest Value and the width it scrolls, asked when needed.
        /// </summary>
        internal Func<int> Maximum { get; set; }
        internal Func<int> ViewSize { get; set; }

        /// <summary>
        /// Raised before Scroll when the user changes the value.
        /// </summary>
        internal event Action ValueChanged;

        public event EventHandler Scroll;

        public int Value
        {
            get { return Math.Min(value, Maximum()); }
        }

        internal void SetValue(int newValue, bool byUser)
        {
            newValue = Math.Max(0, Math.Min(newValue, Maximum()));
            if (newValue == Value)
            {
                return;
            }
            value = newValue;
            Invalidate();
            if (byUser)
            {
                if (ValueChanged != null)
                {
                    ValueChanged();
                }
                if (Scroll != null)
                {
                    Scroll(this, EventArgs.Empty);
                }
            }
        }

        private Rectangle Thumb
        {
            get { return DUIScrollableControl.Thumb(ClientRectangle, Value, Maximum(), Math.Max(1, ViewSize()), false); }
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(SystemBrushes.ControlLight, ClientRectangle);
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, Thumb);
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            Rectangle thumb = Thumb;
            if (thumb.Contains(e.Location))
            {
                dragStart = e.X;
                dragValue = Value;
            }
            else
            {
                SetValue(Value + (e.X < thumb.X ? -1 : 1) * ViewSize(), true);
            }
            base.OnMouseDown(e);
        }

        public override void OnMouseMove(MouseEventArgs e)
        {
            if (dragStart >= 0)
            {
                int free = Math.Max(1, Width - Thumb.Width);
                SetValue(dragValue + (e.X - dragStart) * Maximum() / free, true);
            }
            base.OnMouseMove(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            dragStart = -1;
            base.OnMouseUp(e);
        }
    }
}
