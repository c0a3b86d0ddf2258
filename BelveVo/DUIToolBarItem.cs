/*
 * A toolbar button that shows a 2-pixel yellow border while the mouse is over it and a 1-pixel
 * black border otherwise.
 */
using System;
using DirectUI.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace BelveVo
{
    public class DUIToolBarItem : DUIButton
    {
        bool isMouseEnter = false;

        public override void OnMouseEnter(EventArgs e)
        {
            isMouseEnter = true;
            // Invalidate forces a repaint, so the border change shows at once.
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        public override void OnMouseLeave(EventArgs e)
        {
            isMouseEnter = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        public override void OnPaintBackground(PaintEventArgs e)
        {
            // The border is set here, just before base painting, so it always matches the current
            // hover state.
            if (isMouseEnter)
            {
                this.Border.BorderWidth = 2;
                this.Border.BorderColor = System.Drawing.Color.Yellow;
            }
            else
            {
                this.Border.BorderWidth = 1;
                this.Border.BorderColor = System.Drawing.Color.Black;
            }
            base.OnPaintBackground(e);
        }
    }
}
