// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System;
using System.Windows.Forms;
using DirectUI.Core;

namespace DirectUI.Controls
{
    /// <summary>
    /// A left click raises Click; drawn by the base background (colour, image, border).
    /// </summary>
    public class DUIButton : DUIControl
    {
        public event EventHandler Click;

        public void PerformClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }

        public override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                PerformClick();
            }
        }
    }
}
