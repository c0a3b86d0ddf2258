/*
 * Wraps an EMaterial record for a scene, building a key frame wrapper for each of its key frames
 * and owning one editable picture linked back to it. It also keeps a list of material frames whose
 * length is the largest EndIndex over its key frames. RefreshCMaterialFrame rebuilds that list,
 * and must run before key frames slice it in ResetCMaterialFrame. Adding a key frame sets its
 * material. Adding a material frame sets its material and its ZIndex.
 */
using GlobalPublic;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MMCanvasV2Module
{
    /// <summary>
    /// 场景素材，每个场景中的素材，只需记录关键帧渲染
    /// </summary>
    public class CMaterial
    {
        Image image = null;
        CKeyFrameCollection cKeyFrames = null;
        CMaterialFrameCollection cMaterialFrames = null;

        internal GlobalPublic.EMaterial eMaterial;

        public CSence CSence
        {
            get;
            set;
        }

        public CKeyFrameCollection CKeyFrames
        {
            get { return cKeyFrames; }
        }

        public CMaterialFrameCollection CMaterialFrames
        {
            get
            {
                return cMaterialFrames;
            }
        }

        public Image Image
        {
            get
            {
                return image;
            }
        }

        public bool Visible
        {
            get
            {
                return eMaterial.Visible;
            }
            set
            {
                eMaterial.Visible = value;
            }
        }

        /// <summary>
        /// The picture is linked before key frames are loaded. Each loaded key frame gets this
        /// material through CKeyFrameCollection.Add, which its FPS lookup needs.
        /// </summary>
        public static CMaterial LoadFromEMaterial(GlobalPublic.EMaterial eMaterial)
        {
            CMaterial cMaterial = new CMaterial();
            cMaterial.eMaterial = eMaterial;
            cMaterial.editablePicture.CMaterial = cMaterial;
            // The image is read once here. Image returns this stored value, not the record's
            // current one.
            cMaterial.image = eMaterial.Image;
            foreach (GlobalPublic.EKeyFrame item in eMaterial.KeyFrames)
            {                
                cMaterial.CKeyFrames.Add(CKeyFrame.LoadFromEKeyFrame(item));
            }
            return cMaterial;
        }

        /// <summary>
        /// Discards the old key frame wrappers and their tween animations. The new wrappers start
        /// with empty frame lists, so ResetCMaterialFrame is needed again before they show frames.
        /// </summary>
        public void ReloadCKeyFrames()
        {
            this.CKeyFrames.Clear();
            foreach (GlobalPublic.EKeyFrame item in eMaterial.KeyFrames)
            {
                this.CKeyFrames.Add(CKeyFrame.LoadFromEKeyFrame(item));
            }
        }

        internal EditablePicture EditablePicture
        {
            get
            {
                return editablePicture;
            }
            set
            {
                editablePicture = value;
            }
        }

        EditablePicture editablePicture = new EditablePicture();

        public CMaterial()
        {
            cKeyFrames = new CKeyFrameCollection(this);
            this.cMaterialFrames = new CMaterialFrameCollection(this);
        }


        public class CKeyFrameCollection : ItemCollection<CMaterial, CKeyFrame>
        {
            public CKeyFrameCollection(CMaterial owner)
                : base(owner)
            {
            }
            public override int Add(CKeyFrame item)
            {
                item.CMaterial = this.owner;
                return base.Add(item);
            }
        }


        public class CMaterialFrameCollection : ItemCollection<CMaterial, CMaterialFrame>
        {
            public CMaterialFrameCollection(CMaterial owner)
                : base(owner)
            {

            }

            public override int Add(CMaterialFrame item)
            {
                // ZIndex takes the value returned by the base Add.
                var zIndex = base.Add(item);
                item.ZIndex = zIndex;
                item.CMaterial = this.owner;
                return zIndex;
            }

            internal void CreateNew()
            {
                CMaterialFrame item = new CMaterialFrame();
                Add(item);
            }

            /// <summary>
            /// Zero when there are no key frames. Otherwise it is the largest EndIndex: key frames
            /// ending at indices 48 and 72 need 72 frames.
            /// </summary>
            private int CMaterialFrameCount
            {
                get
                {
                    if (owner.CKeyFrames.Count == 0) return 0;
                    return owner.CKeyFrames.OfType<CKeyFrame>().Max(f => f.EndIndex);
                }
            }

            internal void RefreshCMaterialFrame()
            {
                // Every existing frame is dropped and replaced with new, empty ones. Key frames
                // that still list the old frames must be reset afterwards.
                this.Clear();
                while (this.CMaterialFrameCount > this.Count)
                {
                    CreateNew();
                }
            }
        }
    }
}
