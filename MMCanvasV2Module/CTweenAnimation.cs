/*
 * Expands a tween animation into one CTweenFrame per frame index, from the start frame up to the
 * key frame's end. Stored frames are reused where they fall, and X, Y, Width, Height, Opacity and
 * TimePoint are linearly interpolated between them. Stored frames wrap GlobalPublic.ETweenFrame
 * objects, so edits to them persist, while interpolated frames keep their values only in their own
 * fields and are replaced by the next ResetCTweenFrame. LoadFromETweenAnimation wires up the
 * backing animation and start frame before the first rebuild, because TimeIndex needs the
 * animation chain to reach the scene's FPS.
 */
using System.Collections.Generic;
using System.Linq;
using GlobalPublic;

namespace MMCanvasV2Module
{
    /// <summary>
    /// 渐变动画类
    /// </summary>
    public class CTweenAnimation
    {
        /// <summary>
        /// 渐变帧集合类
        /// </summary>
        public class CTweenFrameCollection : ItemCollection<CTweenAnimation, CTweenFrame>
        {
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="owner"></param>
            public CTweenFrameCollection(CTweenAnimation owner) : base(owner) { }
            /// <summary>
            /// 添加渐变帧
            /// </summary>
            /// <param name="item"></param>
            /// <returns></returns>
            public override int Add(CTweenFrame item)
            {
                // Setting the owner lets the frame's TimeIndex reach the scene FPS through this
                // animation.
                item.CTweenAnimation = owner;
                return base.Add(item);
            }
        }

        /// <summary>
        /// 指向渐变动画
        /// </summary>
        internal ETweenAnimation eTweenAnimation;

        /// <summary>
        /// 起始渐变帧
        /// </summary>
        private CTweenFrame startCTweenFrame = new CTweenFrame();
        /// <summary>
        /// 起始渐变帧
        /// </summary>
        public CTweenFrame StartCTweenFrame { get { return startCTweenFrame; } }
        /// <summary>
        /// 渐变帧集合
        /// </summary>
        private CTweenFrameCollection cTweenFrames;
        /// <summary>
        /// 渐变帧集合
        /// </summary>
        public CTweenFrameCollection CTweenFrames { get { return cTweenFrames; } }

        /// <summary>
        /// 结束帧的序号
        /// </summary>
        private int endIndex;

        /// <summary>
        /// 从渐变动画构造
        /// </summary>
        /// <param name="eTweenAnimation"></param>
        /// <returns></returns>
        public static CTweenAnimation LoadFromETweenAnimation(ETweenAnimation eTweenAnimation)
        {
            // A null animation yields null rather than an empty CTweenAnimation.
            if(eTweenAnimation == null) return null;
            CTweenAnimation cTweenAnimation = new CTweenAnimation();
            cTweenAnimation.eTweenAnimation = eTweenAnimation;
            // The start frame wraps the animation's StartTweenFrame and needs its owner set before
            // the rebuild below, because TimeIndex reads through CTweenAnimation.
            cTweenAnimation.startCTweenFrame.eTweenFrame = eTweenAnimation.StartTweenFrame;
            cTweenAnimation.startCTweenFrame.CTweenAnimation = cTweenAnimation;
            // This is the last frame index covered: EndTime 2000 ms at 25 fps gives 2000*25/1000 -
            // 1 = 49, using integer division.
            cTweenAnimation.endIndex = eTweenAnimation.KeyFrame.EndTime * eTweenAnimation.KeyFrame.Material.Sence.FPS / 1000 - 1;
            cTweenAnimation.ResetCTweenFrame();
            return cTweenAnimation;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public CTweenAnimation()
        {
            cTweenFrames = new CTweenFrameCollection(this);
        }
        /// <summary>
        /// 添加新的渐变帧
        /// </summary>
        public void CreateCTweenFrame()
        {
        }
        /// <summary>
        /// 刷新渐变帧集合
        /// </summary>
        public void ResetCTweenFrame()
        {
            // Every call discards the previous frames, including interpolated ones and any values
            // written into them.
            CTweenFrames.Clear();
            List<CTweenFrame> storedFrames = new List<CTweenFrame>();
            // The start frame always joins the candidates, so for any i after its index some
            // earlier stored frame exists and before below is never null.
            storedFrames.Add(startCTweenFrame);
            foreach (ETweenFrame eTweenFrame in eTweenAnimation.TweenFrames)
            {
                // Each stored ETweenFrame gets a fresh wrapper owned by this animation, so reads
                // and writes on it go to the ETweenFrame.
                CTweenFrame cTweenFrame = CTweenFrame.LoadFromETweenFrame(eTweenFrame);
                cTweenFrame.CTweenAnimation = this;
                storedFrames.Add(cTweenFrame);
            }
            CTweenFrame stored, before, after, between;

            // Stored frames whose index lies before the start frame or after endIndex are never
            // added.
            for (int i = StartCTweenFrame.TimeIndex; i <= endIndex; i++)
            {
                // When several stored frames share index i, the first one in the sort wins.
                stored = storedFrames.OrderBy(c => c.TimeIndex).FirstOrDefault(c => c.TimeIndex == i);
                if (stored != null)
                {
                    CTweenFrames.Add(stored);
                    continue;
                }
                before = storedFrames.OrderBy(c => c.TimeIndex).LastOrDefault(c => c.TimeIndex < i);
                after = storedFrames.OrderBy(c => c.TimeIndex).FirstOrDefault(c => c.TimeIndex > i);
                between = new CTweenFrame() { CTweenAnimation = this };
                // Past the last stored frame the values are held by copying the nearest earlier
                // stored frame.
                if (after == null)
                {
                    between.X = before.X;
                    between.Y = before.Y;
                    between.Width = before.Width;
                    between.Height = before.Height;
                    between.Opacity = before.Opacity;
                    between.TimePoint = before.TimePoint;
                }
                else
                {
                    // Linear interpolation between the stored frames before and after; before.X
                    // 0 at index 0, after.X 100 at index 10, i 4 gives 0 - (-4/-10)*(-100) = 40,
                    // truncated toward zero.
                    between.X = (int)(before.X - (float)(before.TimeIndex - i) / (before.TimeIndex - after.TimeIndex) * (before.X - after.X));
                    between.Y = (int)(before.Y - (float)(before.TimeIndex - i) / (before.TimeIndex - after.TimeIndex) * (before.Y - after.Y));
                    between.Width = (int)(before.Width - (float)(before.TimeIndex - i) / (before.TimeIndex - after.TimeIndex) * (before.Width - after.Width));
                    between.Height = (int)(before.Height - (float)(before.TimeIndex - i) / (before.TimeIndex - after.TimeIndex) * (before.Height - after.Height));
                    between.Opacity = (int)(before.Opacity - (float)(before.TimeIndex - i) / (before.TimeIndex - after.TimeIndex) * (before.Opacity - after.Opacity));
                    between.TimePoint = (int)(before.TimePoint - (float)(before.TimeIndex - i) / (before.TimeIndex - after.TimeIndex) * (before.TimePoint - after.TimePoint));
                }
                CTweenFrames.Add(between);
            }
        }
    }
}
