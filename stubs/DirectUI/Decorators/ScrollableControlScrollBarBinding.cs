// Stand-in for the windowless UI library DirectUI, which is not in the repository and cannot be
// had: written from the parts' call sites only.
using DirectUI.Controls.ScrollBar;
using DirectUI.Core;

namespace DirectUI.Decorators
{
    public static class ScrollableControlScrollBarBinding
    {
        /// <summary>
        /// The bar scrolls the target sideways, even without the target's own bars, and follows
        /// it: its range is the target's content width beyond its client width.
        /// </summary>
        public static void Binding(DUIHScrollBar bar, DUIScrollableControl target)
        {
            bar.Maximum = () => System.Math.Max(0, target.ContentSize.Width - target.ClientRectangle.Width);
            bar.ViewSize = () => target.ClientRectangle.Width;
            bar.ValueChanged += () => target.ScrollPosition = new System.Drawing.Point(bar.Value, target.ScrollPosition.Y);
            target.Scrolled += () => bar.SetValue(target.ScrollPosition.X, false);
            target.ControlSizeChanged += c => bar.Invalidate();
        }
    }
}
