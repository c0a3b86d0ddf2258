/*
 * Wraps one EMaterial for the timeline, mirroring its key frames and audio items as TLKeyFrame and
 * TLAudio controls placed inside the material's EditorItem. Instances come only from
 * LoadFromEMaterial, which copies the EMaterial's lists into the two collections. The collections'
 * Add puts each item into the matching editor control and gives it its list index as ZIndex. After
 * the EMaterial's lists change, Refresh clears and rebuilds both collections. Selection is held by
 * the scene's material collection, so TLSence must be assigned before Selected or SetSelected is
 * used.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DirectUI;
using DirectUI.Collection;
using DirectUI.Core;
using DirectUI.Controls;

using GlobalPublic;

namespace TalviZo
{
    public class TLMaterial
    {
        private Image image;

        private OperaItem operaItem = new OperaItem();
        private EditorItem editorItem = new EditorItem();

        /// <summary>
        /// Underlying data; ZIndex and Visible read and write it directly, and Refresh rebuilds the
        /// views from it.
        /// </summary>
        internal GlobalPublic.EMaterial eMaterial;
        private TLKeyFrameCollection tLKeyFrames;
        private TLAudioCollection tLAudios;

        private bool locked = false;
        private bool displayBoundOnly = false;

        internal TLSence TLSence { get; set; }

        public int ZIndex 
        {
            get { return eMaterial.ZIndex; }
            set { eMaterial.ZIndex = value; }
        }

        public TLKeyFrameCollection TLKeyFrames { get { return tLKeyFrames; } }
        public TLAudioCollection TLAudios { get { return tLAudios; } }
        public bool Selected { get { return TLSence.TLMaterials.SelectedTLMaterial == this; } }

        public bool Visible
        {
            get{return eMaterial.Visible;}
            set{eMaterial.Visible = value;}
        }
        public Image Image{get { return image; }}

        internal OperaItem FrameOperaPanel { get { return operaItem; } set { operaItem = value; } }
        internal EditorItem EditorItem { get { return editorItem; } set { editorItem = value; } }

        private TLMaterial()
        {
            tLKeyFrames = new TLKeyFrameCollection(this);
            tLAudios = new TLAudioCollection(this);
            operaItem.TLMaterial = this;
            operaItem.X = 0;
            // Same 80-pixel width as the timeline editor's top-left operation area.
            operaItem.Width = 80;
            editorItem.Material = this;
        }

        public void SetSelected()
        {
            // Selection is stored on the scene, so selecting this material replaces whichever was
            // selected before; the opera panel is repainted, then the form is told.
            this.TLSence.TLMaterials.SelectedTLMaterial = this;
            FrameOperaPanel.Invalidate();
            this.TLSence.MainContainer.Owner.FmTimeLineEditor.OnMaterialSelected(eMaterial);
        }

        public static TLMaterial LoadFromEMaterial(EMaterial eMaterial)
        {
            TLMaterial retVal = new TLMaterial();
            retVal.eMaterial = eMaterial;
            retVal.image = eMaterial.Image;
            foreach (var e in eMaterial.KeyFrames)
            {
                retVal.TLKeyFrames.Add(TLKeyFrame.LoadFromEKeyFrame(e));
            }
            foreach(var e in eMaterial.Audios)
            {
                retVal.TLAudios.Add(TLAudio.LoadFromAudioItem(e));
            }
            return retVal;
        }

        public void Refresh()
        {
            this.TLKeyFrames.Clear();
            this.TLAudios.Clear();
            foreach(var e in eMaterial.KeyFrames)
            {
                this.TLKeyFrames.Add(TLKeyFrame.LoadFromEKeyFrame(e));
            }
            foreach(var e in eMaterial.Audios)
            {
                this.TLAudios.Add(TLAudio.LoadFromAudioItem(e));
            }
        }

        public class TLKeyFrameCollection:GlobalPublic.ItemCollection<TLMaterial, TLKeyFrame>
        {
            internal TLKeyFrame SelectedTLKeyFrame { get; set; }

            public TLKeyFrameCollection(TLMaterial owner)
                : base(owner)
            {
            }

            public override int Add(TLKeyFrame item)
            {
                // The item joins the FrameEditorItem's child controls before entering the list, so
                // the owner's EditorItem must already hold its FrameEditorItem; its ZIndex becomes
                // the index base.Add returns.
                item.TLMaterial = this.owner;
                this.owner.EditorItem.FrameEditorItem.DUIControls.Add(item);
                int index = base.Add(item);
                item.ZIndex = index;
                return index;
            }

            public override void Clear()
            {
                // Copied to a list first so controls can be removed while iterating; only
                // TLKeyFrame children are removed and other children stay.
                this.owner.EditorItem.FrameEditorItem.DUIControls.OfType<TLKeyFrame>().ToList().ForEach(f =>
                {
                    this.owner.EditorItem.FrameEditorItem.DUIControls.Remove(f);
                });
                base.Clear();
            }

        }

        public class TLAudioCollection : GlobalPublic.ItemCollection<TLMaterial, TLAudio>
        {
            internal TLAudio SelectedAudioItem { get; set; }

            public TLAudioCollection(TLMaterial owner)
                : base(owner)
            {
                
            }
            public override int Add(TLAudio item)
            {
                item.TLMaterial = this.owner;
                item.Owner = this.owner.EditorItem.AudioEditorItem;
                this.owner.EditorItem.AudioEditorItem.DUIControls.Add(item);
                int index = base.Add(item);
                item.ZIndex = index;
                return index;
            }
            public override void Clear()
            {
                // Unlike the key frame collection, every child of AudioEditorItem is cleared, not
                // just TLAudio ones.
                this.owner.EditorItem.AudioEditorItem.DUIControls.Clear();
                base.Clear();
            }
        }
    }

    
}
