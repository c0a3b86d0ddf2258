/*
 * Wraps an engine tween animation and its frames in timeline objects. LoadFromETweenAnimation
 * builds the wrapper, links the start frame and wraps each engine tween frame. Frames added
 * through the collection get a back-reference to their animation. Frame properties read and write
 * straight through to the engine frame.
 */
using GlobalPublic;
namespace TalviZo
{
    /// <summary>
    /// 时间线补间动画
    /// </summary>
    public class TLTweenAnimation
    {
        public TLTweenAnimation()
        {
            // The collection is given this animation as owner so that Add can set each frame's
            // back-reference.
            tLTweenFrames = new TLTweenFrameCollection(this);
        }
        internal ETweenAnimation eTweenAnimation;
        internal TLKeyFrame TLKeyFrame { get; set; }
        /// <summary>
        /// Starts with no engine frame, so its properties dereference a null eTweenFrame until
        /// LoadFromETweenAnimation assigns one. It is not added to TLTweenFrames, so its
        /// TLTweenAnimation stays unset.
        /// </summary>
        private TLTweenFrame startTLTweenFrame = new TLTweenFrame();
        public TLTweenFrame StartTLTweenFrame { get { return startTLTweenFrame; } }
        private TLTweenFrameCollection tLTweenFrames;
        public TLTweenFrameCollection TLTweenFrames { get { return tLTweenFrames; } }

        public class TLTweenFrameCollection : ItemCollection<TLTweenAnimation, TLTweenFrame>
        {
            public TLTweenFrameCollection(TLTweenAnimation owner) : base(owner) { }

            public override int Add(TLTweenFrame item)
            {
                // The back-reference is set before the item is stored.
                item.TLTweenAnimation = owner;

                return base.Add(item);
            }
        }

        public static TLTweenAnimation LoadFromETweenAnimation(ETweenAnimation eTweenAnimation)
        {
            // A null engine animation gives a null result instead of an empty wrapper.
            if (eTweenAnimation == null)
            {
                return null;
            }

            var item = new TLTweenAnimation();
            item.eTweenAnimation = eTweenAnimation;
            item.startTLTweenFrame.eTweenFrame = eTweenAnimation.StartTweenFrame;

            foreach (var tweenFrame in eTweenAnimation.TweenFrames)
            {
                item.TLTweenFrames.Add(TLTweenFrame.LoadFromETweenFrame(tweenFrame));
            }
            return item;
        }
    }

    /// <summary>
    /// 时间线补间帧
    /// </summary>
    public class TLTweenFrame
    {
        internal ETweenFrame eTweenFrame;

        internal TLTweenAnimation TLTweenAnimation { get; set; }

        /// <summary>
        /// These properties only forward to the engine frame, so setters change the engine data
        /// directly.
        /// </summary>
        public virtual int ZIndex { get { return eTweenFrame.ZIndex; } set { eTweenFrame.ZIndex = value; } }
        public virtual int X { get { return eTweenFrame.X; } set { eTweenFrame.X = value; } }
        public virtual int Y { get { return eTweenFrame.Y; } set { eTweenFrame.Y = value; } }
        public virtual int Width { get { return eTweenFrame.Width; } set { eTweenFrame.Width = value; } }
        public virtual int Height { get { return eTweenFrame.Height; } set { eTweenFrame.Height = value; } }
        public virtual int Opacity { get { return eTweenFrame.Opacity; } set { eTweenFrame.Opacity = value; } }
        public virtual int TimePoint { get { return eTweenFrame.TimePoint; } }
        /// <summary>
        /// Converts milliseconds to a frame index using the scene's FPS, reached through the engine
        /// object chain rather than the TLTweenAnimation back-reference. At 24 FPS, 1500 ms gives
        /// 36000/1000 = 36, and 1010 ms gives 24240/1000 = 24, because integer division truncates.
        /// </summary>
        public virtual int TimeIndex { get { return TimePoint * this.eTweenFrame.TweenAnimation.KeyFrame.Material.Sence.FPS / 1000; } }

        public static TLTweenFrame LoadFromETweenFrame(ETweenFrame eTweenFrame)
        {
            return new TLTweenFrame { eTweenFrame = eTweenFrame };
        }
    }
}
