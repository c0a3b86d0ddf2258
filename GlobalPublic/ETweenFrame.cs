/*
 * Describes one frame of a tween: position, size, opacity and an index, with Location, Size and
 * Bounds rebuilt from them on each read. Setters raise Global.OnProjectChanged only on a real
 * change. While the frame belongs to a tween, its time is not stored but derived from the index,
 * the key frame's start time and the scene frame rate. A detached frame keeps its own time value.
 */
using System.Drawing;
using System;

namespace GlobalPublic
{
    [Serializable]
    public class ETweenFrame
    {
        private int zIndex;

        private int x;
        private int y;
        private int width = 0;
        private int height = 0;
        private int opacity = 255;
        /// <summary>
        /// Used only while TweenAnimation is null; once a tween is attached, TimePoint ignores it.
        /// </summary>
        private int timePoint = 0;

        private ETweenAnimation tweenAnimation;

        public int ZIndex
        {
            get
            {
                return zIndex;
            }
            set
            {
                if (zIndex != value)
                {
                    zIndex = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public int X
        {
            get
            {
                return x;
            }

            set
            {
                if (x != value)
                {
                    x = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public int Y
        {
            get
            {
                return y;
            }

            set
            {
                if (y != value)
                {
                    y = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public int Width
        {
            get
            {
                return width;
            }

            set
            {
                if (width != value)
                {
                    width = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public int Height
        {
            get
            {
                return height;
            }

            set
            {
                if (height != value)
                {
                    height = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public int Opacity
        {
            get
            {
                return opacity;
            }

            set
            {
                if (opacity != value)
                {
                    opacity = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public Point Location
        {
            get
            {
                return new Point(X, Y);
            }
        }

        public Size Size
        {
            get
            {
                return new Size(Width, Height);
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return new Rectangle(Location, Size);
            }
        }

        public virtual int TimePoint
        {
            get
            {
                if (TweenAnimation == null)
                {
                    return timePoint;
                }
                // Treats ZIndex as a frame offset from the key frame start: StartTime 2000, ZIndex
                // 5 and FPS 25 give 2000 + 5000/25 = 2200. Multiplying before dividing keeps
                // precision, so with FPS 30, ZIndex 1 gives 33. Needs KeyFrame, its Material and
                // that material's Sence all set.
                return TweenAnimation.KeyFrame.StartTime + ZIndex * 1000 / TweenAnimation.KeyFrame.Material.Sence.FPS;
            }
            set
            {
                if (TweenAnimation == null)
                {
                    // A detached frame stores the time as given and raises no change event.
                    timePoint = value;
                }
                else
                {
                    // Inverse of the getter, with truncation: 2230 at StartTime 2000 and FPS 25
                    // gives 230*25/1000 = 5, which reads back as 2200. Times before StartTime give
                    // a negative index.
                    ZIndex = (value - TweenAnimation.KeyFrame.StartTime) * TweenAnimation.KeyFrame.Material.Sence.FPS / 1000;
                    Global.OnProjectChanged();
                }
            }
        }

        public ETweenAnimation TweenAnimation
        {
            get
            {
                return tweenAnimation;
            }

            set
            {
                if (tweenAnimation != value)
                {
                    // Unlike EKeyFrame.TweenAnimation, this sets no back-link on the tween.
                    tweenAnimation = value;
                    Global.OnProjectChanged();
                }
            }
        }

    }

}
