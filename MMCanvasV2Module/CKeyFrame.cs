/*
 * Wraps an EKeyFrame record, reading and writing its geometry and opacity straight through to it,
 * and turns its millisecond time range into frame indices using the owning material's scene FPS.
 * ResetCMaterialFrame copies the material's frames from StartIndex up to EndIndex into this key
 * frame's own list. That needs CMaterial set and the material's frame list at least EndIndex long.
 * The nested collection stamps each added frame with this key frame and its material, and unlinks
 * them on Clear.
 */
using GlobalPublic;
using System.Windows.Forms;

namespace MMCanvasV2Module
{
    public class CKeyFrame
    {
        internal GlobalPublic.EKeyFrame eKeyFrame;
        CMaterialFrameCollection cMaterialFrames = null;

        public CMaterial CMaterial
        {
            get;
            set;
        }

        //每一个关键帧的CMaterialFrame
        public CMaterialFrameCollection CMaterialFrames
        {
            get { return cMaterialFrames; }
        }

        public int X
        {
            get
            {
                return eKeyFrame.X;
            }
            set
            {
                eKeyFrame.X = value;
            }
        }

        public int Y
        {
            get
            {
                return eKeyFrame.Y;
            }
            set
            {
                eKeyFrame.Y = value;
            }
        }

        public int Width
        {
            get
            {
                return eKeyFrame.Width;
            }
            set
            {
                eKeyFrame.Width = value;
            }
        }
        public int Height
        {
            get
            {
                return eKeyFrame.Height;
            }
            set
            {
                eKeyFrame.Height = value;
            }
        }

        public int Opacity
        {
            get
            {
                return eKeyFrame.Opacity;
            }
            set
            {
                eKeyFrame.Opacity = value;
            }
        }

        public CTweenAnimation CTweenAnimation
        {
            get;
            set;
        }


        int FPS
        {
            get
            {
                // Needs CMaterial and its CSence set. Until the key frame is added to a material's
                // collection, CMaterial is null.
                return this.CMaterial.CSence.FPS;
            }
        }

        public int StartTime
        {
            get
            {
                return eKeyFrame.StartTime;
            }
        }

        public int EndTime
        {
            get
            {
                return eKeyFrame.EndTime;
            }
        }

        public int StartIndex
        {
            // Integer division truncates. With StartTime 1500 ms and FPS 24, 1500 * 24 / 1000 =
            // 36. With EndTime 2000 ms, EndIndex is 48.
            get { return eKeyFrame.StartTime * FPS / 1000; }
        }

        public int EndIndex
        {
            get { return eKeyFrame.EndTime * FPS / 1000; }
        }

        /// <summary>
        /// The record is wrapped, not copied, so property setters change it. CMaterial stays unset
        /// here; CMaterial's key frame collection assigns it on Add.
        /// </summary>
        public static CKeyFrame LoadFromEKeyFrame(GlobalPublic.EKeyFrame eKeyFrame)
        {
            return new CKeyFrame()
            {
                eKeyFrame = eKeyFrame,
                CTweenAnimation = MMCanvasV2Module.CTweenAnimation.LoadFromETweenAnimation(eKeyFrame.TweenAnimation)
            };
        }

        public CKeyFrame()
        {
            cMaterialFrames = new CMaterialFrameCollection(this);
        }

        internal void ResetCMaterialFrame()
        {
            CMaterialFrames.Clear();
            // The range is half open, so the frame at EndIndex is excluded; with indices 36 and 48
            // that gives frames 36 to 47. If EndIndex is not above StartIndex, the list stays
            // empty.
            for (int j = this.StartIndex; j < this.EndIndex; j++)
            {
                CMaterialFrames.Add(this.CMaterial.CMaterialFrames[j]);
            }
        }


        public class CMaterialFrameCollection : ItemCollection<CKeyFrame, CMaterialFrame>
        {
            public CMaterialFrameCollection(CKeyFrame owner)
                : base(owner)
            {

            }

            public override int Add(CMaterialFrame item)
            {
                // Assigns the frame this key frame's material, which is null if CMaterial has not
                // been set yet.
                item.CKeyFrame = this.owner;
                item.CMaterial = this.owner.CMaterial;
                return base.Add(item);
            }

            public override void Clear()
            {
                // Unlinks each frame before the list forgets it, so no frame keeps pointing at a
                // key frame that no longer holds it.
                foreach (CMaterialFrame item in this)
                {
                    item.CKeyFrame = null;
                }
                base.Clear();
            }
        }


    }
}
