/*
 * Models a tween animation tied to one key frame, with a start frame and a collection of further
 * tween frames. The start frame mirrors the key frame's position, size and opacity, and takes its
 * time point from the key frame's start time. Assigning a different key frame raises
 * Global.OnProjectChanged, as does adding, removing or clearing tween frames.
 */
using System;
using System.Collections.Generic;
namespace GlobalPublic
{
    [Serializable]
    public class ETweenAnimation
    {
        EKeyFrame keyFrame;
        public EKeyFrame KeyFrame
        {
            get { return keyFrame; }
            set
            {
                // The reference check means reassigning the same key frame copies nothing and
                // raises no change notice. Assigning null keeps the start frame's last copied
                // values but still raises the notice.
                if (keyFrame != value)
                {
                    keyFrame = value;
                    if (keyFrame != null)
                    {
                        startTweenFrame.X = keyFrame.X;
                        startTweenFrame.Y = keyFrame.Y;
                        startTweenFrame.Width = keyFrame.Width;
                        startTweenFrame.Height = keyFrame.Height;
                        startTweenFrame.Opacity = keyFrame.Opacity;
                    }
                    Global.OnProjectChanged();
                }
            }
        }

        StartETweenFrame startTweenFrame;
        public StartETweenFrame StartTweenFrame
        {
            get { return startTweenFrame; }
        }
        ETweenFrameCollection tweenFrames;
        public ETweenFrameCollection TweenFrames
        {
            get { return tweenFrames; }
        }

        public ETweenAnimation()
        {
            this.tweenFrames = new ETweenFrameCollection(this);
            // The start frame is linked back to this animation here but is not placed in
            // tweenFrames.
            this.startTweenFrame = new StartETweenFrame { TweenAnimation = this };
        }

        [Serializable]
        public class StartETweenFrame : ETweenFrame
        {
            /// <summary>
            /// Reads through TweenAnimation to KeyFrame, so KeyFrame must be assigned before
            /// TimePoint is read; the start frame stores no time of its own.
            /// </summary>
            public override int TimePoint
            {
                get { return this.TweenAnimation.KeyFrame.StartTime; }
            }
        }

        [Serializable]
        public class ETweenFrameCollection : ItemCollection<ETweenAnimation, ETweenFrame>
        {
            public ETweenFrameCollection(ETweenAnimation owner)
                : base(owner)
            {

            }

            public override int Add(ETweenFrame item)
            {
                // Each added frame is pointed at this animation before it is stored. Remove and
                // Clear below leave TweenAnimation on the frames as it was.
                item.TweenAnimation = owner;
                int result = base.Add(item);
                Global.OnProjectChanged();
                return result;
            }

            public override void Remove(ETweenFrame value)
            {
                base.Remove(value);
                Global.OnProjectChanged();
            }

            public override void Clear()
            {
                base.Clear();
                Global.OnProjectChanged();
            }
        }
    }
}
