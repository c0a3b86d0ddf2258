// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System.Drawing;

namespace DirectUI.Common
{
    /// <summary>
    /// An element's frame, drawn by its OnPaintBackground; changing it does not repaint.
    /// </summary>
    public class Border
    {
        public int BorderWidth { get; set; }
        public Color BorderColor { get; set; }
    }
}
