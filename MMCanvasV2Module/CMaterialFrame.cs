/*
 * Presents one material's state at one scene frame as X, Y, Width, Height and Opacity. Each read
 * and write goes to the key frame when it has no tween animation, or else to the tween frame at
 * this frame's offset inside that animation. A frame with no key frame reads as zero position and
 * size and is invisible. After values are written, ResetCMaterialFrame turns an interpolated tween
 * frame into a stored ETweenFrame carrying them and rebuilds the animation's tween frames, so
 * callers set the values first and reset afterwards.
 */
namespace MMCanvasV2Module
{
    /// <summary>
    /// 共享素材帧类
    /// </summary>
    public class CMaterialFrame
    {
        /// <summary>
        /// 层级
        /// </summary>
        public int ZIndex { get; set; }
        /// <summary>
        /// 指向素材关键帧
        /// </summary>
        public CKeyFrame CKeyFrame { get; set; }
        /// <summary>
        /// 指向素材
        /// </summary>
        public CMaterial CMaterial { get; set; }

        /// <summary>
        /// 获取对应的渐变帧
        /// </summary>
        private CTweenFrame CTweenFrame
        {
            get
            {
                // The offset from the key frame's start index selects the tween frame: ZIndex 12
                // with StartIndex 10 reads element 2. CKeyFrame and its animation must both be
                // non-null here, and each caller in this class checks them first.
                return CKeyFrame.CTweenAnimation.CTweenFrames[ZIndex - CKeyFrame.StartIndex];
            }
        }

        private int x;
        /// <summary>
        /// 横坐标
        /// </summary>
        public int X
        {
            get
            {
                // Each getter reads from the key frame or the tween frame, never from its backing
                // field, and returns 0 when there is no key frame. Y, Width, Height and Opacity
                // follow the same pattern.
                if (CKeyFrame == null) return 0;
                if (CKeyFrame.CTweenAnimation == null) return CKeyFrame.X;
                else return CTweenFrame.X;
            }
            set
            {
                x = value;
                // With a tween animation the value is written to the tween frame at this offset.
                // If that frame is interpolated, it holds the value only in its own field until
                // ResetCMaterialFrame stores it.
                if (CKeyFrame != null)
                {
                    if (CKeyFrame.CTweenAnimation == null) CKeyFrame.X = x;
                    else CTweenFrame.X = x;
                }
            }
        }
        private int y;
        /// <summary>
        /// 纵坐标
        /// </summary>
        public int Y
        {
            get
            {
                if (CKeyFrame == null) return 0;
                if (CKeyFrame.CTweenAnimation == null) return CKeyFrame.Y;
                else return CTweenFrame.Y;
            }
            set
            {
                y = value;
                if (CKeyFrame != null)
                {
                    if (CKeyFrame.CTweenAnimation == null) CKeyFrame.Y = y;
                    else CTweenFrame.Y = y;
                }
            }
        }
        private int width;
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width
        {
            get
            {
                if (CKeyFrame == null) return 0;
                if (CKeyFrame.CTweenAnimation == null) return CKeyFrame.Width;
                else return CTweenFrame.Width;
            }
            set
            {
                width = value;
                if (CKeyFrame != null)
                {
                    if (CKeyFrame.CTweenAnimation == null) CKeyFrame.Width = width;
                    else CTweenFrame.Width = width;
                }
            }
        }
        private int height;
        /// <summary>
        /// 高度
        /// </summary>
        public int Height
        {
            get
            {
                if (CKeyFrame == null) return 0;
                if (CKeyFrame.CTweenAnimation == null) return CKeyFrame.Height;
                else return CTweenFrame.Height;
            }
            set
            {
                height = value;
                if (CKeyFrame != null)
                {
                    if (CKeyFrame.CTweenAnimation == null) CKeyFrame.Height = height;
                    else CTweenFrame.Height = height;
                }
            }
        }
        private int opacity = 255;
        /// <summary>
        /// 不透明度
        /// </summary>
        public int Opacity
        {
            get
            {
                if (CKeyFrame == null) return 0;
                if (CKeyFrame.CTweenAnimation == null) return CKeyFrame.Opacity;
                else return CTweenFrame.Opacity;
            }
            set
            {
                opacity = value;
                if (CKeyFrame != null)
                {
                    if (CKeyFrame.CTweenAnimation == null) CKeyFrame.Opacity = opacity;
                    else CTweenFrame.Opacity = opacity;
                }
            }
        }

        private System.Drawing.Image image;

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible
        {
            get
            {
                if (CKeyFrame == null) return false;
                // Visibility comes from the key frame's material, not from this frame's own
                // CMaterial property.
                return CKeyFrame.CMaterial.Visible;
            }
        }
        /// <summary>
        /// 刷新吸附在该素材帧上的关键帧渐变帧
        /// </summary>
        public void ResetCMaterialFrame()
        {
            if (CKeyFrame != null && CKeyFrame.CTweenAnimation != null)
            {
                // A tween frame without an ETweenFrame is an interpolated one that the next
                // rebuild would replace. Copying the current values, which the setters just wrote
                // into it, into a new ETweenFrame keeps the edit.
                if (CTweenFrame.eTweenFrame == null)
                {
                    GlobalPublic.ETweenFrame eTweenFrame = new GlobalPublic.ETweenFrame();
                    eTweenFrame.X = X;
                    eTweenFrame.Y = Y;
                    eTweenFrame.Width = Width;
                    eTweenFrame.Height = Height;
                    eTweenFrame.Opacity = Opacity;
                    // The stored ZIndex is relative to the key frame: scene frame 12 in a key
                    // frame starting at 10 records 2.
                    eTweenFrame.ZIndex = ZIndex - CKeyFrame.StartIndex;
                    CKeyFrame.CTweenAnimation.eTweenAnimation.TweenFrames.Add(eTweenFrame);
                    // The canvas form is told about the new stored frame before the rebuild below.
                    CMaterial.EditablePicture.Owner.CanvasEditor.FmCanvas.OnTweenFrameCreated(eTweenFrame);
                }
                // The rebuild runs even when the frame was already stored, so a change to a stored
                // frame also re-interpolates the frames around it.
                CKeyFrame.CTweenAnimation.ResetCTweenFrame();
            }
        }
    }
}
