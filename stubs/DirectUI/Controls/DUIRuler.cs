// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System.Drawing;
using System.Windows.Forms;
using DirectUI.Core;

namespace DirectUI.Controls
{
    /// <summary>
    /// Tick marks every DividingInterval pixels from DividingStartSpace, every fifth one longer and
    /// numbered, its number placed from WordStartSpace.
    /// </summary>
    public class DUIRuler : DUIControl
    {
        public DUIRuler()
        {
            DividingInterval = 10;
            Border.BorderWidth = 0;
        }

        public int DividingInterval { get; set; }
        public int DividingStartSpace { get; set; }
        public int WordStartSpace { get; set; }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (DividingInterval <= 0)
            {
                return;
            }
            int first = DividingStartSpace < 0 ? -DividingStartSpace / DividingInterval : 0;
            for (int i = first; DividingStartSpace + i * DividingInterval < Width; i++)
            {
                int x = DividingStartSpace + i * DividingInterval;
                bool major = i % 5 == 0;
                e.Graphics.DrawLine(Pens.Black, x, Height - 1, x, Height - (major ? 8 : 4));
                if (major)
                {
                    TextRenderer.DrawText(e.Graphics, i.ToString(), Font, new Point(WordStartSpace + i * DividingInterval, 0), SystemColors.ControlText);
                }
            }
        }
    }
}
