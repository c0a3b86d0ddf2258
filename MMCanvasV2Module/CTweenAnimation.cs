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
                item.CTweenAnimation = owner;
                int res = base.Add(item);
                return res;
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
            if(eTweenAnimation == null) return null;
            CTweenAnimation cTweenAnimation = new CTweenAnimation();
            cTweenAnimation.eTweenAnimation = eTweenAnimation;
            cTweenAnimation.startCTweenFrame.eTweenFrame = eTweenAnimation.StartTweenFrame;
            cTweenAnimation.startCTweenFrame.CTweenAnimation = cTweenAnimation;
            // Last frame index from the key frame end time in milliseconds; EndTime 2000 at 25 FPS
            // gives 2000*25/1000-1 = 49.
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
            // The whole list is rebuilt from the stored start frame and stored tween frames, so
            // any in-between frame object held elsewhere is replaced here.
            CTweenFrames.Clear();
            List<CTweenFrame> lc = new List<CTweenFrame>();
            lc.Add(startCTweenFrame);
            foreach (ETweenFrame eTweenFrame in eTweenAnimation.TweenFrames)
            {
                CTweenFrame cTweenFrame = CTweenFrame.LoadFromETweenFrame(eTweenFrame);
                cTweenFrame.CTweenAnimation = this;
                lc.Add(cTweenFrame);
            }
            CTweenFrame f, b, fx, fnf;

            // One entry per frame from the start frame to endIndex inclusive, which is what
            // CMaterialFrame's ZIndex - StartIndex lookup expects.
            for (int i = StartCTweenFrame.TimeIndex; i <= endIndex; i++)
            {
                // A stored frame at this index is used as is; if two share an index, the earlier
                // in the sorted list wins.
                f = lc.OrderBy(c => c.TimeIndex).FirstOrDefault(c => c.TimeIndex == i);
                if (f != null)
                {
                    CTweenFrames.Add(f);
                    continue;
                }
                b = lc.OrderBy(c => c.TimeIndex).LastOrDefault(c => c.TimeIndex < i);
                fx = lc.OrderBy(c => c.TimeIndex).FirstOrDefault(c => c.TimeIndex > i);
                fnf = new CTweenFrame() { CTweenAnimation = this };
                // Past the last stored frame the values are held at that frame's values.
                if (fx == null)
                {
                    fnf.X = b.X;
                    fnf.Y = b.Y;
                    fnf.Width = b.Width;
                    fnf.Height = b.Height;
                    fnf.Opacity = b.Opacity;
                    fnf.TimePoint = b.TimePoint;
                }
                else
                {
                    // Linear interpolation between the stored frames before and after; b.X 0 at
                    // index 0, fx.X 100 at index 10, i 4 gives 0 - (-4/-10)*(-100) = 40, truncated
                    // toward zero.
                    fnf.X = (int)(b.X - (float)(b.TimeIndex - i) / (b.TimeIndex - fx.TimeIndex) * (b.X - fx.X));
                    fnf.Y = (int)(b.Y - (float)(b.TimeIndex - i) / (b.TimeIndex - fx.TimeIndex) * (b.Y - fx.Y));
                    fnf.Width = (int)(b.Width - (float)(b.TimeIndex - i) / (b.TimeIndex - fx.TimeIndex) * (b.Width - fx.Width));
                    fnf.Height = (int)(b.Height - (float)(b.TimeIndex - i) / (b.TimeIndex - fx.TimeIndex) * (b.Height - fx.Height));
                    fnf.Opacity = (int)(b.Opacity - (float)(b.TimeIndex - i) / (b.TimeIndex - fx.TimeIndex) * (b.Opacity - fx.Opacity));
                    fnf.TimePoint = (int)(b.TimePoint - (float)(b.TimeIndex - i) / (b.TimeIndex - fx.TimeIndex) * (b.TimePoint - fx.TimePoint));
                }
                CTweenFrames.Add(fnf);
            }
        }
    }
}
