/*
 * Wraps an optional GlobalPublic.ETweenFrame. When one is attached, every property reads and
 * writes through to it; when none is attached, the values live in this object's own fields, as for
 * the frames CTweenAnimation interpolates. TimeIndex converts the millisecond TimePoint into a
 * frame number, using the FPS reached through the owning animation, its key frame, material and
 * scene. CTweenAnimation must therefore be set before TimeIndex is read.
 */
namespace MMCanvasV2Module
{
    /// <summary>
    /// 渐变帧类
    /// </summary>
    public class CTweenFrame
    {
        /// <summary>
        /// 从渐变帧构造
        /// </summary>
        /// <param name="eTweenFrame"></param>
        /// <returns></returns>
        public static CTweenFrame LoadFromETweenFrame(GlobalPublic.ETweenFrame eTweenFrame)
        {
            // The owning CTweenAnimation is left unset; callers assign it before TimeIndex is
            // read, as ResetCTweenFrame does.
            return new CTweenFrame() { eTweenFrame = eTweenFrame };
        }
        /// <summary>
        /// 层级
        /// </summary>
        private int zIndex;
        /// <summary>
        /// 指向渐变帧
        /// </summary>
        internal GlobalPublic.ETweenFrame eTweenFrame;
        /// <summary>
        /// 横坐标
        /// </summary>
        private int x;
        /// <summary>
        /// 横坐标
        /// </summary>
        public virtual int X
        {
            get
            {
                // The attached ETweenFrame takes precedence and the local field is used only when
                // none is attached. Y, Width, Height, Opacity and TimePoint follow the same
                // pattern.
                if (eTweenFrame == null) return x;
                return eTweenFrame.X;
            }
            set
            {
                // Writes follow the same split, so a value set on an interpolated frame is kept
                // only in this object.
                if (eTweenFrame == null) { x = value; }
                else { eTweenFrame.X = value; }
            }
        }
        /// <summary>
        /// 纵坐标
        /// </summary>
        private int y;
        /// <summary>
        /// 纵坐标
        /// </summary>
        public virtual int Y
        {
            get
            {
                if (eTweenFrame == null) return y;
                return eTweenFrame.Y;
            }
            set
            {
                if (eTweenFrame == null) { y = value; }
                else { eTweenFrame.Y = value; }
            }
        }
        /// <summary>
        /// 宽度
        /// </summary>
        private int width;
        /// <summary>
        /// 宽度
        /// </summary>
        public virtual int Width
        {
            get
            {
                if (eTweenFrame == null) return width;
                return eTweenFrame.Width;
            }
            set
            {
                if (eTweenFrame == null) { width = value; }
                else { eTweenFrame.Width = value; }
            }
        }
        /// <summary>
        /// 高度
        /// </summary>
        private int height;
        /// <summary>
        /// 高度
        /// </summary>
        public virtual int Height
        {
            get
            {
                if (eTweenFrame == null) return height;
                return eTweenFrame.Height;
            }
            set
            {
                if (eTweenFrame == null) { height = value; }
                else { eTweenFrame.Height = value; }
            }
        }
        /// <summary>
        /// 不透明度
        /// </summary>
        private int opacity = 255;
        /// <summary>
        /// 不透明度
        /// </summary>
        public virtual int Opacity
        {
            get
            {
                // A frame with no ETweenFrame attached starts fully opaque at 255.
                if (eTweenFrame == null) return opacity;
                return eTweenFrame.Opacity;
            }
            set
            {
                if (eTweenFrame == null) { opacity = value; }
                else { eTweenFrame.Opacity = value; }
            }
        }
        /// <summary>
        /// 时间点
        /// </summary>
        private int timePoint;
        /// <summary>
        /// 时间点
        /// </summary>
        public virtual int TimePoint
        {
            get
            {
                if (eTweenFrame == null) return timePoint;
                return eTweenFrame.TimePoint;
            }
            set
            {
                if (eTweenFrame == null) { timePoint = value; }
                else { eTweenFrame.TimePoint = value; }
            }
        }
        /// <summary>
        /// 帧下标
        /// </summary>
        public virtual int TimeIndex
        {
            get
            {
                // The division truncates: TimePoint 1500 ms at 24 fps gives 1500*24/1000 = 36, and
                // 1510 ms also gives 36.
                return TimePoint * CTweenAnimation.eTweenAnimation.KeyFrame.Material.Sence.FPS / 1000;
            }
        }
        /// <summary>
        /// 指向渐变动画
        /// </summary>
        public CTweenAnimation CTweenAnimation { get; set; }
    }
}
