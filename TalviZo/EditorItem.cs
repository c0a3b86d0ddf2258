/*
 * Stacks one frame row and one audio row for a single material and keeps its own width equal to
 * the wider of the two. The frame row sits at Y 0 and the audio row at FrameHeight, so the fixed
 * height of 27 is the 19-pixel frame row plus the 8-pixel audio row. Both children get a back
 * reference to this item, and the audio row reaches the material through it.
 */
using System;
using System.Linq;
using DirectUI.Core;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace TalviZo {
    public class EditorItem : DUIControl {
        FrameEditorItem frameEditorItem = new FrameEditorItem();
        AudioEditorItem audioEditorItem = new AudioEditorItem();

        /// <summary>
        /// Must be set before the audio row reads TLMaterial, which goes through this property.
        /// </summary>
        public TLMaterial Material {
            get;
            set;
        }


        internal FrameEditorItem FrameEditorItem {
            get {
                return frameEditorItem;
            }

            set {
                frameEditorItem = value;
            }
        }

        internal AudioEditorItem AudioEditorItem {
            get {
                return audioEditorItem;
            }

            set {
                audioEditorItem = value;
            }
        }

        public override bool CanFocus {
            get {
                return false;
            }
        }

        public override bool CanMouseThrough {
            get {
                return true;
            }
        }

        public override int Height {
            get {
                return 27;
            }
        }

        public EditorItem() {
            frameEditorItem.EditorItem = this;
            frameEditorItem.X = 0;
            frameEditorItem.Width = 3000;
            frameEditorItem.Y = 0;
            audioEditorItem.EditorItem = this;
            audioEditorItem.X = 0;
            audioEditorItem.Width = 3000;
            audioEditorItem.Y = TimeLineInfo.FrameHeight;


            // These handlers are subscribed before the children are added, so child changes
            // recompute this item's width.
            this.ControlAdded += new DUIControlEventArgs(ControlChanged);
            this.ControlRemoved += new DUIControlEventArgs(ControlChanged);
            this.ControlSizeChanged += new DUIControlEventArgs(ControlChanged);
            this.ControlLocationChanged += new DUIControlEventArgs(ControlChanged);

            DUIControls.Add(frameEditorItem);
            DUIControls.Add(audioEditorItem);
        }




        private void ControlChanged(DUIControl obj) {
            //计算长度
            int length1 = 0;
            int length2 = 0;

            if (DUIControls.OfType<FrameEditorItem>().ToList().Count > 0) {
                // Width tracks the furthest right edge; with both rows at X 0 and width 3000, it
                // becomes 3000.
                length1 = DUIControls.OfType<FrameEditorItem>().Max(d => d.Right);
            }
            if (DUIControls.OfType<AudioEditorItem>().ToList().Count > 0) {
                length2 = DUIControls.OfType<AudioEditorItem>().Max(d => d.Right);
            }
            int length = Math.Max(length1, length2);
            this.Width = length;
        }
    }
}
