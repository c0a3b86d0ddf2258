/*
 * Draws the 8-pixel audio row under a frame row and lets a right-click add an audio file to the
 * owning material. One context menu is shared by every instance. OnMouseUp stores the clicked row
 * in the menu's Tag before showing the menu. The menu handler reads that Tag to find which
 * material receives the new audio, then refreshes that material.
 */
using System;
using System.Drawing;
using System.Linq;
using DirectUI.Core;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace TalviZo {
    /// <summary>
    /// 音频编辑控件
    /// </summary>
    public class AudioEditorItem : DUIControl {
        /// <summary>
        /// Shared by all instances, so its Tag is the only link between a click and the row it
        /// belongs to.
        /// </summary>
        static ContextMenuStrip contextMenuStrip;


        static AudioEditorItem() {
            contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add(new ToolStripMenuItem() { Text = "添加音频" });

            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += new EventHandler((s, e) => {
                //打开文件
                System.Windows.Forms.OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "所有可支持的类型|*.wav;*.mp3;";
                dlg.Filter += "|wav(*.wav)|*.wav";
                dlg.Filter += "|mp3(*.mp3)|*.mp3";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    var audioItem = (contextMenuStrip.Tag as AudioEditorItem);
                    GlobalPublic.EAudio eAudio = new GlobalPublic.EAudio();
                    eAudio.AudioPath = dlg.FileName;
                    // New audio starts where the furthest existing clip ends, converted from
                    // pixels to milliseconds with integer division: with FPS 25, a Right of 90
                    // gives 90*1000/25/9 = 400 ms.
                    eAudio.StartTime = audioItem.TLMaterial.TLAudios.Count == 0 ? 0 : (audioItem.TLMaterial.TLAudios.OfType<TLAudio>().Max(a => a.Right) * 1000 / audioItem.TLMaterial.TLSence.FPS / TimeLineInfo.FrameWidth);
                    audioItem.TLMaterial.eMaterial.Audios.Add(eAudio);
                    audioItem.TLMaterial.Refresh();
                }
            });
        }

        internal EditorItem EditorItem {
            get;
            set;
        }

        public TLMaterial TLMaterial {
            get {
                // Resolves through EditorItem, which must be set before this is read.
                return EditorItem.Material;
            }
        }

        private int MouseDownTime {
            get {
                return MouseDownIndex * 1000 / TLMaterial.TLSence.FPS;
            }
        }

        private int MouseDownIndex {
            get;
            set;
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
                return 8;
            }

            set {
                base.Height = value;
            }
        }

        public AudioEditorItem() {
            this.BackColor = Color.White;
        }

        public override void OnPaintLast(PaintEventArgs e) {
            base.OnPaintLast(e);
            using (Pen pen = new Pen(SystemColors.Control, 1f)) {
                e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, Width, Height));
            }
        }

        public override void OnMouseUp(MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                contextMenuStrip.Tag = this;
                contextMenuStrip.Show(this.PointToScreen(e.Location));
                int x = e.X - TimeLineInfo.FrameWidth;
                // This equals e.X / FrameWidth, the frame under the cursor; an e.X of 20 gives
                // frame 2.
                this.MouseDownIndex = (x + TimeLineInfo.FrameWidth) / TimeLineInfo.FrameWidth;
            }
            // Any mouse-up, not only a right-click, selects the owning material.
            TLMaterial.SetSelected();
            base.OnMouseUp(e);
        }
    }
}
