/*
 * Builds a bottom-docked bar for the project's background music, with image buttons to pick, stop
 * and remove the music and a label that shows the current audio path. When built, it shows the
 * project's existing BackgroundMusic, if any, and points the player at it. Picking a file copies
 * it into the project's temp folder, updates the label and player, and replaces the project's
 * BackgroundMusic with a looping entry for the copy. Removing clears that entry and the label.
 */
using Common;
using DirectUI.Controls;
using DirectUI.Core;
using GlobalPublic;
using ModuleCreator;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace BelveVo
{
    public class DUIToolBarStateInfo : DUIControl
    {
        /// <summary>
        /// One player per bar; whenever music is set, its FileName is set to the same path as the
        /// label.
        /// </summary>
        CLSMCI player = new CLSMCI();
        Image voice = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.voice.png"));
        Image voiceStop = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.voiceStop.png"));
        Image voiceDelete = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("BelveVo.Image.voiceDelete.png"));
        
        public DUIToolBarStateInfo()
        {
            // With Height 20 and space 2, each button below is 16 by 16 with a 2-pixel margin.
            int space = 2;
            this.Dock = DockStyle.Bottom;
            this.BackColor = SystemColors.ControlDarkDark;
            this.Height = 20;
            this.Border.BorderWidth = 0;
            //增加背景音乐播放按钮
            DUIToolBarStateItem btnOpenVoice = new DUIToolBarStateItem();
            btnOpenVoice.Border.BorderWidth = 0;
            btnOpenVoice.X = space;
            btnOpenVoice.Y = space;
            btnOpenVoice.Height = this.Height - space * 2;
            btnOpenVoice.Width = this.Height - space * 2;
            btnOpenVoice.BackgroundImage = voice;


            this.DUIControls.Add(btnOpenVoice);
            //增加背景音乐暂停按钮
            DUIToolBarStateItem btnStopVoice = new DUIToolBarStateItem();
            btnStopVoice.Border.BorderWidth = 0;
            // Placed right after the open button: with the sizes above, its Right is 18, so X is
            // 20.
            btnStopVoice.X = btnOpenVoice.Right + space;
            btnStopVoice.Y = space;
            btnStopVoice.Height = this.Height - space * 2;
            btnStopVoice.Width = this.Height - space * 2;
            btnStopVoice.BackgroundImage = voiceStop;



            DUIToolBarStateItem btnDeleteVoice = new DUIToolBarStateItem();
            btnDeleteVoice.Border.BorderWidth = 0;
            btnDeleteVoice.X = btnOpenVoice.Right + space;
            btnDeleteVoice.Y = space;
            btnDeleteVoice.Height = this.Height - space * 2;
            btnDeleteVoice.Width = this.Height - space * 2;
            btnDeleteVoice.BackgroundImage = voiceDelete;
            this.DUIControls.Add(btnDeleteVoice);


            DUILabel label = new DUILabel() { Text = "" };
            // Both checks are needed; with no project, or a project without music, the label stays
            // empty and the player gets no file.
            if (Global.Project!=null&&Global.Project.BackgroundMusic != null)
            {
                label.Text = Global.Project.BackgroundMusic.AudioPath;
                player.FileName = Global.Project.BackgroundMusic.AudioPath;
            }
            // Label X depends on btnStopVoice.Right, so the stop button must be positioned before
            // this line.
            label.X = btnStopVoice.Right + space;
            // Centres the label vertically in the bar; this is repeated after its text changes
            // below.
            label.Y = (this.Height - label.Height) / 2;
            this.DUIControls.Add(label);
            btnOpenVoice.Click += (s, e) =>
                {
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = "mp3文件(*.mp3)|*.mp3|wmv文件(*.wmv)|*.wmv";
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        // Every pick maps to the same name, so a chosen song.mp3 becomes
                        // projectVoice.mp3 in the temp folder, and File.Copy with overwrite true
                        // replaces an earlier copy with that extension.
                        string destFile = Global.Project.ProjectTempPath + @"\projectVoice" + Path.GetExtension(ofd.FileName);
                        CLSMCI.CloseAll();
                        File.Copy(ofd.FileName, destFile, true);
                        label.Text = destFile;
                        player.FileName = destFile;
                        label.Y = (this.Height - label.Height) / 2;

                        // The new entry points at the copy rather than the chosen original and is
                        // set to loop.
                        Global.Project.BackgroundMusic = new BackgroundMusic() { AudioPath = destFile,  IsLoop=true};
                    }
                };
            btnStopVoice.MouseClick += (s, e) =>
            {
                player.Stop();
            };
            btnDeleteVoice.MouseClick += (s, e) =>
            {
                // Only the project's entry and the label are cleared; the player keeps its
                // FileName.
                Global.Project.BackgroundMusic = null;
                label.Text = "";
            };
            label.MouseClick += (s, e) =>
            {
            };
        }
       
       
    }
}
