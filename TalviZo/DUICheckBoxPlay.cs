/*
 * Play/pause toggle whose image follows its checked state: checked shows the pause image and
 * unchecked shows the play image, both loaded from embedded resources for each instance.
 */
using DirectUI.Controls;
using System.Drawing;
using System.Reflection;

namespace TalviZo {
    public class DUICheckBoxPlay:DUICheckBox {
        /// <summary>
        /// The resource names must match the manifest names of the embedded images.
        /// </summary>
        private Image playImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream( "TalviZo.Image.play.png"));
        private Image pauseImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.pause.png"));
        public override bool CanFocus {
            get {
                return false;
            }
        }
        public override Image BackgroundImage {
            get {
                if (Checked) {
                    return pauseImage;
                }
                return playImage;
            }
        }
        public override bool Checked {
            get {
                return base.Checked;
            }
            set {
                base.Checked = value;
                // Repaints at once so the swapped background image appears.
                Invalidate();
            }
        }
    }
}
