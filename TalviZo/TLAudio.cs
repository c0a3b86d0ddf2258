/*
 * Shows one audio clip on a material's timeline as an orange bar that can be dragged and resized
 * sideways, backed by a GlobalPublic.EAudio model. LoadFromAudioItem builds the bar and gets the
 * media from Windows Media Player, and the media's duration sets the bar's length. When the handle
 * is created, the model's start time and length are converted to pixels. On mouse-up, the snapped
 * pixel position is written back to StartTime. A shared context menu adds or removes audio in the
 * material's model list and then refreshes the material.
 */
using DirectUI.Core;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WMPLib;

namespace TalviZo {
    public class TLAudio : DUIEditableControl {
        public int ZIndex {
            get {
                return eAudio.ZIndex;
            }

            set {
                eAudio.ZIndex = value;
            }
        }

        internal TLMaterial TLMaterial {
            get;
            set;
        }

        public AudioEditorItem Owner {
            get;
            set;
        }

        static ContextMenuStrip contextMenuStrip;
        internal WMPLib.IWMPMedia media;
        bool selected = false;
        internal GlobalPublic.EAudio eAudio;
        bool isInit = false;
        int startIndex;

        public bool Selected {
            get {
                // Selection is held by the material's audio collection, so at most one clip counts
                // as selected.
                return TLMaterial.TLAudios.SelectedAudioItem == this;
            }
        }

        public int Length {
            get {
                // media.duration is in seconds; this gives milliseconds, truncated.
                return (int)(media.duration * 1000);
            }
        }

        public int StartTime {
            get {
                return eAudio.StartTime;
            }

            set {
                eAudio.StartTime = value;
            }
        }

        public override int? MinLeft {
            get {
                if (!isInit) return null;
                // Before the handle exists no limit is given. Afterwards the left edge may not
                // pass the right edge of the clip at ZIndex - 1 in TLAudios, or 0 for the first
                // clip.
                if (ZIndex == 0 || TLMaterial.TLAudios.Count == 0) {
                    return 0;
                }
                return TLMaterial.TLAudios[ZIndex - 1].Right;
            }
        }

        public override int? MaxRight {
            get {
                if (!isInit) return null;
                // The last clip, or one whose ZIndex is past the end of the list, gets no right
                // limit; every other clip stops at the next clip's left edge.
                if (ZIndex >= TLMaterial.TLAudios.Count - 1) {
                    return null;
                }
                return TLMaterial.TLAudios[ZIndex + 1].Left;
            }
        }

        public override int X {
            get {
                // Snaps down to a whole frame: a base X of 50 reads as 45 with FrameWidth 9.
                return base.X - base.X % TimeLineInfo.FrameWidth;
            }

            set {
                base.X = value;
            }
        }

        public override int Y {
            get {
                return 0;
            }
        }

        public override int Width {
            get {
                // Also snapped down to whole frames, so a clip narrower than one frame reads as
                // width 0.
                return base.Width - base.Width % TimeLineInfo.FrameWidth;
            }
        }

        public override int Height {
            get {
                return 8;
            }
        }

        public override bool CanFocus {
            get {
                return false;
            }
        }

        public override Color BackColor {
            get {
                return Color.Orange;
            }

            set {
                base.BackColor = value;
            }
        }

        public override EffectMargin CanEffectMargin {
            get {
                return EffectMargin.Left | EffectMargin.Right;
            }
        }

        static TLAudio() {
            contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add(new ToolStripMenuItem() { Text = "添加音频" });

            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += new EventHandler((s, e) => {
                //打开文件
                System.Windows.Forms.OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = "所有可支持的类型|*.wav;*.mp3;";
                dlg.Filter += "|wav(*.wav)|*.wav";
                dlg.Filter += "|mp3(*.mp3)|*.mp3";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    var audioItem = (contextMenuStrip.Tag as TLAudio);
                    GlobalPublic.EAudio eAudio = new GlobalPublic.EAudio();
                    eAudio.AudioPath = dlg.FileName;
                    // Same placement rule as the audio row's menu: the new clip starts at the
                    // furthest clip's right edge.
                    eAudio.StartTime = audioItem.TLMaterial.TLAudios.Count == 0 ? 0 : (audioItem.TLMaterial.TLAudios.OfType<TLAudio>().Max(a => a.Right) * 1000 / audioItem.TLMaterial.TLSence.FPS / TimeLineInfo.FrameWidth);
                    audioItem.TLMaterial.eMaterial.Audios.Add(eAudio);
                    audioItem.TLMaterial.Refresh();
                }
            });
            contextMenuStrip.Items.Add(new ToolStripMenuItem() { Text = "删除音频" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += new EventHandler((s, e) => {
                var audioItem = (contextMenuStrip.Tag as TLAudio);
                audioItem.TLMaterial.eMaterial.Audios.Remove(audioItem.eAudio);
                audioItem.TLMaterial.Refresh();
            });
        }

        public override Cursor GetCursor(Point mouseLocation) {
            if (this.ClientRectangle.Contains(mouseLocation)) {
                return Cursors.Hand;
            }
            return Cursors.Default;
        }

        public override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            //画外边框
            using (Pen pen = new Pen(Color.Black, 1f)) {
                // Inset by one pixel so the right and bottom lines fall inside the bar.
                e.Graphics.DrawRectangle(pen, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
            }
        }

        /// <summary>
        /// Left empty so the base class's editing marks are not drawn.
        /// </summary>
        protected override void DrawBounds(PaintEventArgs e) {

        }

        protected override void DrawVertex(PaintEventArgs e) {

        }

        protected override void DrawCenter(PaintEventArgs e) {
        }

        public override void OnMouseUp(MouseEventArgs e) {
            // Converts pixels to frames first, then to milliseconds: an X of 45 with FPS 25 gives
            // 5 frames and 5*1000/25 = 200 ms.
            var x = this.X / TimeLineInfo.FrameWidth * 1000 / TLMaterial.TLSence.FPS;

            if (StartTime != x) {
                StartTime = x;
            }

            if (e.Button == MouseButtons.Right) {
                contextMenuStrip.Tag = this;
                contextMenuStrip.Show(this.PointToScreen(e.Location));
            }
            SetSelected();
            base.OnMouseUp(e);
        }

        public override void OnHandleCreated(EventArgs e) {
            //绑定
            this.X = StartTime * TLMaterial.TLSence.FPS / 1000 * TimeLineInfo.FrameWidth;
            // A 2.5 s clip at FPS 25 is 2500*25/1000 = 62 frames, or 558 pixels wide.
            this.Width = Length * TLMaterial.TLSence.FPS / 1000 * TimeLineInfo.FrameWidth;
            base.OnHandleCreated(e);

            // Set last so MinLeft and MaxRight stay unbounded while the first position and width
            // are assigned.
            isInit = true;
        }

        public static TLAudio LoadFromAudioItem(GlobalPublic.EAudio eAudio) {
            TLAudio audio = new TLAudio();
            audio.eAudio = eAudio;
            WindowsMediaPlayer player = new WindowsMediaPlayer();
            // A new player is created for each clip, and the returned media supplies the duration
            // that Length reads. TLMaterial and Owner are not set here.
            audio.media = player.mediaCollection.add(audio.eAudio.AudioPath);
            return audio;
        }

        public void SetSelected() {
            TLMaterial.SetSelected();
            TLMaterial.TLAudios.SelectedAudioItem = this;
            Invalidate();
        }
    }
}
