/*
 * Toolbar button that shows a 2-pixel yellow border while the pointer is over it and no border
 * otherwise. Mouse enter and leave only set a flag and ask for a repaint. The background paint
 * reads that flag and sets the border before the base paint draws it.
 */
using System;
using DirectUI.Core;
using System.Drawing;
using System.Windows.Forms;
using CustomControl;
namespace BelveVo
{
    public class DUIToolBarStateItem : DirectUI.Controls.DUIButton
    {
        bool isMouseEnter = false;
        public override  void OnMouseEnter(EventArgs e)
        {
            this.isMouseEnter = true;
            this.Invalidate();
            base.OnMouseEnter(e);
        }


        public override void OnMouseLeave(EventArgs e)
        {
            this.isMouseEnter = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        public override void OnPaintBackground(PaintEventArgs e)
        {
            if (isMouseEnter)
            {
                this.Border.BorderWidth = 2;
                this.Border.BorderColor = Color.Yellow;
            }
            else
            {
                this.Border.BorderWidth = 0;
                this.Border.BorderColor = Color.Black;
            }
            base.OnPaintBackground(e);
        }
    }
}
