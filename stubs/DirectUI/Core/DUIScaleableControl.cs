// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using System.Drawing;

namespace DirectUI.Core
{
    /// <summary>
    /// An element whose content (its painting and its children) is placed from CanvasLocation.
    /// </summary>
    public class DUIScaleableControl : DUIControl
    {
        private Point canvasLocation;

        public Point CanvasLocation
        {
            get { return canvasLocation; }
            set
            {
                canvasLocation = value;
                Invalidate();
            }
        }

        internal override Point ChildOffset
        {
            get { return canvasLocation; }
        }

        internal override Point PaintOffset
        {
            get { return canvasLocation; }
        }
    }
}
