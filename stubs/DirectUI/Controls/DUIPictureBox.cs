// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System.Drawing;
using System.Windows.Forms;
using DirectUI.Core;

namespace DirectUI.Controls
{
    /// <summary>
    /// Draws its Image stretched over the client area.
    /// </summary>
    public class DUIPictureBox : DUIControl
    {
        private Image image;

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Invalidate();
            }
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
            {
                e.Graphics.DrawImage(image, ClientRectangle);
            }
        }
    }
}
