// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DirectUI.Core
{
    /// <summary>
    /// The edges and corners of an editable element that can be dragged to resize it.
    /// </summary>
    [Flags]
    public enum EffectMargin
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8,
        LeftTop = 16,
        RightTop = 32,
        LeftBottom = 64,
        RightBottom = 128,
        All = 255
    }

    /// <summary>
    /// An element the user moves by dragging its body (left or right button) and resizes by
    /// dragging its enabled edges and corners, within its limits.
    /// </summary>
    public class DUIEditableControl : DUIControl
    {
        public class MouseDown
        {
            public enum Margin
            {
                None,
                Middle,
                Left,
                Top,
                Right,
                Bottom,
                LeftTop,
                RightTop,
                LeftBottom,
                RightBottom
            }
        }

        private const int handle = 6;
        private Point downPoint;
        private Rectangle downBounds;

        public DUIEditableControl()
        {
            IsShiftUniformScale = true;
            IsAltCenterScale = true;
        }

        public int? MinWidth { get; set; }
        public int? MinHeight { get; set; }
        public int? MinX { get; set; }
        public int? MinY { get; set; }

        public virtual int? MinLeft
        {
            get { return null; }
        }

        public virtual int? MaxRight
        {
            get { return null; }
        }

        public bool IsShiftUniformScale { get; set; }
        public bool IsAltCenterScale { get; set; }

        public virtual EffectMargin CanEffectMargin
        {
            get { return EffectMargin.All; }
        }

        public virtual Rectangle LeftBounds
        {
            get { return new Rectangle(0, handle, handle, Height - handle * 2); }
        }

        public virtual Rectangle RightBounds
        {
            get { return new Rectangle(Width - handle, handle, handle, Height - handle * 2); }
        }

        private Rectangle TopBounds
        {
            get { return new Rectangle(handle, 0, Width - handle * 2, handle); }
        }

        private Rectangle BottomBounds
        {
            get { return new Rectangle(handle, Height - handle, Width - handle * 2, handle); }
        }

        private Rectangle Corner(bool right, bool bottom)
        {
            return new Rectangle(right ? Width - handle : 0, bottom ? Height - handle : 0, handle, handle);
        }

        /// <summary>
        /// The zone pressed last, held until the mouse is released.
        /// </summary>
        public MouseDown.Margin MouseDownMargin { get; private set; }

        internal override void ConstrainSize(ref int newWidth, ref int newHeight)
        {
            if (MinWidth.HasValue && newWidth < MinWidth.Value)
            {
                newWidth = MinWidth.Value;
            }
            if (MinHeight.HasValue && newHeight < MinHeight.Value)
            {
                newHeight = MinHeight.Value;
            }
        }

        private bool Can(EffectMargin margin)
        {
            return (CanEffectMargin & margin) == margin;
        }

        private MouseDown.Margin MarginAt(Point p)
        {
            if (Can(EffectMargin.LeftTop) && Corner(false, false).Contains(p)) return MouseDown.Margin.LeftTop;
            if (Can(EffectMargin.RightTop) && Corner(true, false).Contains(p)) return MouseDown.Margin.RightTop;
            if (Can(EffectMargin.LeftBottom) && Corner(false, true).Contains(p)) return MouseDown.Margin.LeftBottom;
            if (Can(EffectMargin.RightBottom) && Corner(true, true).Contains(p)) return MouseDown.Margin.RightBottom;
            if (Can(EffectMargin.Right) && RightBounds.Contains(p)) return MouseDown.Margin.Right;
            if (Can(EffectMargin.Left) && LeftBounds.Contains(p)) return MouseDown.Margin.Left;
            if (Can(EffectMargin.Top) && TopBounds.Contains(p)) return MouseDown.Margin.Top;
            if (Can(EffectMargin.Bottom) && BottomBounds.Contains(p)) return MouseDown.Margin.Bottom;
            return ClientRectangle.Contains(p) ? MouseDown.Margin.Middle : MouseDown.Margin.None;
        }

        public override Cursor GetCursor(Point mouseLocation)
        {
            switch (MouseDownMargin != MouseDown.Margin.None ? MouseDownMargin : MarginAt(mouseLocation))
            {
                case MouseDown.Margin.Left:
                case MouseDown.Margin.Right:
                    return Cursors.SizeWE;
                case MouseDown.Margin.Top:
                case MouseDown.Margin.Bottom:
                    return Cursors.SizeNS;
                case MouseDown.Margin.LeftTop:
                case MouseDown.Margin.RightBottom:
                    return Cursors.SizeNWSE;
                case MouseDown.Margin.RightTop:
                case MouseDown.Margin.LeftBottom:
                    return Cursors.SizeNESW;
                case MouseDown.Margin.Middle:
                    return Cursors.SizeAll;
                default:
                    return Cursors.Default;
            }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            MouseDownMargin = MarginAt(e.Location);
            if (e.Button == MouseButtons.Right && MouseDownMargin != MouseDown.Margin.None)
            {
                MouseDownMargin = MouseDown.Margin.Middle;
            }
            downPoint = new Point(e.X + X, e.Y + Y);
            downBounds = Bounds;
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Moves or resizes from the bounds at the press, so snapping getters and a parent that
        /// moves the element do not add up.
        /// </summary>
        public override void OnMouseMove(MouseEventArgs e)
        {
            if (MouseDownMargin != MouseDown.Margin.None && (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right))
            {
                int dx = e.X + X - downPoint.X, dy = e.Y + Y - downPoint.Y;
                if (MouseDownMargin == MouseDown.Margin.Middle)
                {
                    MoveTo(downBounds.X + dx, downBounds.Y + dy);
                }
                else
                {
                    ResizeBy(dx, dy);
                }
            }
            base.OnMouseMove(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            MouseDownMargin = MouseDown.Margin.None;
        }

        private int ClampX(int x, int width)
        {
            if (MaxRight.HasValue && x + width > MaxRight.Value)
            {
                x = MaxRight.Value - width;
            }
            if (MinLeft.HasValue && x < MinLeft.Value)
            {
                x = MinLeft.Value;
            }
            if (MinX.HasValue && x < MinX.Value)
            {
                x = MinX.Value;
            }
            return x;
        }

        private void MoveTo(int x, int y)
        {
            X = ClampX(x, downBounds.Width);
            Y = MinY.HasValue ? Math.Max(MinY.Value, y) : y;
        }

        private void ResizeBy(int dx, int dy)
        {
            var m = MouseDownMargin;
            bool left = m == MouseDown.Margin.Left || m == MouseDown.Margin.LeftTop || m == MouseDown.Margin.LeftBottom;
            bool right = m == MouseDown.Margin.Right || m == MouseDown.Margin.RightTop || m == MouseDown.Margin.RightBottom;
            bool top = m == MouseDown.Margin.Top || m == MouseDown.Margin.LeftTop || m == MouseDown.Margin.RightTop;
            bool bottom = m == MouseDown.Margin.Bottom || m == MouseDown.Margin.LeftBottom || m == MouseDown.Margin.RightBottom;
            Rectangle b = downBounds;
            int w = b.Width + (right ? dx : 0) - (left ? dx : 0);
            int h = b.Height + (bottom ? dy : 0) - (top ? dy : 0);
            bool centre = IsAltCenterScale && (Control.ModifierKeys & Keys.Alt) == Keys.Alt;
            if (centre)
            {
                w = b.Width + ((right ? dx : 0) - (left ? dx : 0)) * 2;
                h = b.Height + ((bottom ? dy : 0) - (top ? dy : 0)) * 2;
            }
            if (IsShiftUniformScale && (Control.ModifierKeys & Keys.Shift) == Keys.Shift && (left || right) && (top || bottom) && b.Width > 0 && b.Height > 0)
            {
                h = w * b.Height / b.Width;
            }
            w = Math.Max(w, MinWidth ?? 1);
            h = Math.Max(h, MinHeight ?? 1);
            int x = centre ? b.X + (b.Width - w) / 2 : left ? b.Right - w : b.X;
            int y = centre ? b.Y + (b.Height - h) / 2 : top ? b.Bottom - h : b.Y;
            if (MinLeft.HasValue && x < MinLeft.Value || MinX.HasValue && x < MinX.Value)
            {
                int limit = Math.Max(MinLeft ?? int.MinValue, MinX ?? int.MinValue);
                if (left)
                {
                    w -= limit - x;
                }
                x = limit;
            }
            if (MaxRight.HasValue && x + w > MaxRight.Value)
            {
                w = MaxRight.Value - x;
            }
            if (MinY.HasValue && y < MinY.Value)
            {
                if (top)
                {
                    h -= MinY.Value - y;
                }
                y = MinY.Value;
            }
            // The far edge is kept from X and Y as read back, for an element whose getters snap.
            X = x;
            Y = y;
            Width = x + w - X;
            Height = y + h - Y;
        }

        /// <summary>
        /// The frame, handles and centre mark go over the content.
        /// </summary>
        public override void OnPaintLast(PaintEventArgs e)
        {
            base.OnPaintLast(e);
            DrawBounds(e);
            DrawVertex(e);
            DrawCenter(e);
        }

        protected virtual void DrawBounds(PaintEventArgs e)
        {
            if (Focused)
            {
                using (var pen = new Pen(Color.Black) { DashStyle = DashStyle.Dash })
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
        }

        protected virtual void DrawVertex(PaintEventArgs e)
        {
            if (!Focused)
            {
                return;
            }
            var handles = new[]
            {
                Can(EffectMargin.LeftTop) ? Corner(false, false) : Rectangle.Empty,
                Can(EffectMargin.RightTop) ? Corner(true, false) : Rectangle.Empty,
                Can(EffectMargin.LeftBottom) ? Corner(false, true) : Rectangle.Empty,
                Can(EffectMargin.RightBottom) ? Corner(true, true) : Rectangle.Empty,
            };
            foreach (var r in handles)
            {
                if (!r.IsEmpty)
                {
                    e.Graphics.FillRectangle(Brushes.White, r);
                    e.Graphics.DrawRectangle(Pens.Black, r.X, r.Y, r.Width - 1, r.Height - 1);
                }
            }
        }

        protected virtual void DrawCenter(PaintEventArgs e)
        {
            if (Focused)
            {
                int cx = Width / 2, cy = Height / 2;
                e.Graphics.DrawLine(Pens.Black, cx - 4, cy, cx + 4, cy);
                e.Graphics.DrawLine(Pens.Black, cx, cy - 4, cx, cy + 4);
            }
        }
    }
}
