/*
 * Describes one placement of a material over a time span: position, size, opacity, stacking index
 * and start and end times, plus an optional effect and tween animation. Each setter writes the
 * field and raises Global.OnProjectChanged only when the value changes, so listeners see one event
 * per real edit. Location, Size and Bounds are rebuilt from the current fields on every read. Most
 * properties are virtual and can be overridden.
 */
using System.Drawing;
using System;

namespace GlobalPublic
{
    [Serializable]
    public class EKeyFrame
    {
        private int zIndex;

        private int x;
        private int y;
        private int width;
        private int height;
        private int opacity = 255;

        private int startTime;
        private int endTime;

        private EMaterial material;
        private ESpecialEffect eSpecialEffect;
        protected ETweenAnimation tweenAnimation;

        public virtual int ZIndex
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

        public virtual int X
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

        public virtual int Y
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

        public virtual int Width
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

        public virtual int Height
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

        public virtual int Opacity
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

        /// <summary>
        /// Times are in milliseconds, since ETweenFrame.TimePoint adds frame offsets of 1000/FPS to
        /// StartTime.
        /// </summary>
        public virtual int StartTime
        {
            get
            {
                return startTime;
            }

            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public virtual int EndTime
        {
            get
            {
                return endTime;
            }

            set
            {
                if (endTime != value)
                {
                    endTime = value;
                    Global.OnProjectChanged();
                }
            }
        }

        /// <summary>
        /// Derived on each read: StartTime 1000 and EndTime 3000 give 2000. A key frame whose
        /// EndTime is before its StartTime gives a negative value.
        /// </summary>
        public int Duration
        {
            get
            {
                return EndTime - StartTime;
            }
        }

        public virtual EMaterial Material
        {
            get
            {
                return material;
            }

            set
            {
                // Compared by reference, so assigning a different EMaterial object fires the event
                // even if its contents match.
                if (material != value)
                {
                    material = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public ESpecialEffect ESpecialEffect
        {
            get
            {
                return eSpecialEffect;
            }

            // Unlike the other setters, this one raises the change event on every assignment, even
            // when the same effect is assigned again.
            set
            {
                {
                    eSpecialEffect = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public virtual ETweenAnimation TweenAnimation
        {
            get
            {
                return tweenAnimation;
            }

            set
            {
                if (tweenAnimation != value)
                {
                    tweenAnimation = value;
                    // Back-links the tween to this key frame so ETweenFrame.TimePoint can reach
                    // StartTime and the scene FPS through it. Assigning null leaves the previous
                    // tween's KeyFrame unchanged.
                    if(tweenAnimation!=null)
                        tweenAnimation.KeyFrame = this;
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

        /// <summary>
        /// ESence.Thumbnail draws the material image into this rectangle. For example, X 10, Y 20,
        /// Width 100 and Height 50 give a rectangle from (10,20) to (110,70).
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                return new Rectangle(Location, Size);
            }
        }
    }
}
