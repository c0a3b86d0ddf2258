// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System.Drawing;
using System.Windows.Forms;
using DirectUI.Core;

namespace DirectUI.Controls
{
    /// <summary>
    /// One line of text; it takes the size of its text whenever the text is set.
    /// </summary>
    public class DUILabel : DUIControl
    {
        public DUILabel()
        {
            Border.BorderWidth = 0;
        }

        internal override void OnTextChanged()
        {
            Size size = TextRenderer.MeasureText(Text, Font);
            Width = size.Width;
            Height = size.Height;
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Point(0, 0), SystemColors.ControlText);
        }
    }
}
