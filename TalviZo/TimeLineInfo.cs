/*
 * Shared timeline metrics: each frame is 9 pixels wide and a frame row is 19 pixels high. Each
 * effect holds a reference to its key frame, and the blink and shake effects add no members.
 */
using System.Drawing;

namespace TalviZo {
    public class TimeLineInfo {
        internal static Color ControlBackColor {
            get {
                return SystemColors.ControlDarkDark;
            }
        }

        internal static int FrameWidth {
            get {
                return 9;
            }
        }
        internal static int FrameHeight {
            get {
                return 19;
            }
        }
    }

    public abstract class TLEffect {
        public TLKeyFrame TLKeyFrame {
            get;
            set;
        }
    }

    public class TLEffectBlink : TLEffect {
    }

    public class TLEffectShake : TLEffect {
    }

}
