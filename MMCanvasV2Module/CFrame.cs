/*
 * Represents one frame of the scene as a set of material frames. Show switches each listed
 * material's editable picture to that material frame, so the pictures display this frame's state.
 * Pictures of materials not in the set keep whatever material frame they had before.
 */
using System.Windows.Forms;

namespace MMCanvasV2Module
{
    public class CFrame
    {
        CMaterialFrameCollection cMaterialFrames = null;

        internal CSence CSence
        {
            get;
            set;
        }

        public int ZIndex
        {
            get;
            set;
        }

        public CMaterialFrameCollection CMaterialFrames
        {
            get
            {
                return cMaterialFrames;
            }
            set
            {
                cMaterialFrames = value;
            }
        }

        public CFrame()
        {
            this.cMaterialFrames = new CMaterialFrameCollection(this);
        }

        public void Show()
        {
            foreach (CMaterialFrame item in CMaterialFrames)
            {
                item.CMaterial.EditablePicture.CMaterialFrame = item;
            }
        }

        public class CMaterialFrameCollection : DirectUI.Collection.ItemCollection<CFrame, CMaterialFrame>
        {
            public CMaterialFrameCollection(CFrame owner)
                : base(owner)
            {

            }
            /// <summary>
            /// Add only stores the item. Pictures are linked to their material frames later, by
            /// Show.
            /// </summary>
            public override void Add(CMaterialFrame item)
            {
                base.Add(item);
                //不能在这里设置当前帧数的图片属性，会影响到其它布局帧对应的图片属性
            }
        }
    }

}
