/*
 * Draws one material thumbnail: the image stretched over its bounds, with a border that marks
 * hover and press. The mouse handlers set two flags and request a repaint, and the background
 * paint turns those flags into the border before the base draws it. The thumbnail can take focus,
 * which is how the display finds the selected one, and setting ImagePath loads the image that
 * OnPaint draws.
 */
using System;
using System.Windows.Forms;
using DirectUI.Controls;
using System.Drawing;

namespace MMMaterialV2Module
{
    public class PictureDisplay:DUIPictureBox
    {
        /// <summary>
        /// This value is assigned by the container's layout from list position, and FmMaterial
        /// saves it as the material's order.
        /// </summary>
        public int ZIndex { get; set; }

        /// <summary>
        /// A click focuses the thumbnail, which selects it for DeleteSelectPicture.
        /// </summary>
        public override bool CanFocus
        {
            get
            {
                return true;
            }
        }

        public override bool CanMouseThrough
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The background is always transparent, whatever color is assigned.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return Color.Transparent;
            }
        }

        private string imagePath = "";
        public string ImagePath
        {
            get
            {
                return imagePath;
            }
            // Setting the path loads a new Image from that file at once, in place of the one it
            // frees; the path must point to a readable image.
            set
            {
                imagePath = value;
                if (this.Image != null)
                    this.Image.Dispose();
                this.Image = Common.Tools.CloneImage(imagePath);
            }
        }

        public override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Repaints so the focus change is drawn at once.
            this.Invalidate();
        }

        private bool isMouseDown;
        public override void OnMouseDown(MouseEventArgs e)
        {
            // The flag is set before Invalidate so the repaint already sees the pressed state;
            // OnMouseUp and the enter and leave handlers follow the same order.
            isMouseDown = true;
            this.Invalidate();
            base.OnMouseDown(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            isMouseDown = false;
            this.Invalidate();
            base.OnMouseUp(e);
        }

        private bool isMouseEnter;
        public override void OnMouseEnter(EventArgs e)
        {
            isMouseEnter = true;
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        public override void OnMouseLeave(EventArgs e)
        {
            isMouseEnter = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.Image != null)
            {
                // The whole image is stretched over the thumbnail, also when only part of it is
                // repainted.
                e.Graphics.DrawImage(this.Image, this.ClientRectangle, new Rectangle(0, 0, this.Image.Width, this.Image.Height), GraphicsUnit.Pixel);
            }
        }

        public override void OnPaintBackground(PaintEventArgs e)
        {
            // Pressing wins over hovering: a pressed thumbnail under the cursor gets a 2-px red
            // border, not yellow.
            if (this.isMouseDown)
            {
                this.Border.BorderWidth = 2;
                this.Border.BorderColor = Color.Red;
            }
            else if (this.isMouseEnter)
            {
                this.Border.BorderWidth = 2;
                this.Border.BorderColor = Color.Yellow;
            }
            else
            {
                // A width of 0 means no border is drawn when the thumbnail is neither pressed nor
                // hovered.
                this.Border.BorderWidth = 0;
                this.Border.BorderColor = Color.Black;
            }

            base.OnPaintBackground(e);
        }
    }
}
