// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System;
using System.Windows.Forms;
using DirectUI.Core;

namespace DirectUI.Controls
{
    /// <summary>
    /// A left click flips Checked through its (virtual) setter; drawn by its background image.
    /// </summary>
    public class DUICheckBox : DUIControl
    {
        private bool isChecked;

        public DUICheckBox()
        {
            Border.BorderWidth = 0;
        }

        public event EventHandler CheckedChanged;

        public virtual bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    if (CheckedChanged != null)
                    {
                        CheckedChanged(this, EventArgs.Empty);
                    }
                    Invalidate();
                }
            }
        }

        public override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                Checked = !Checked;
            }
        }
    }
}
