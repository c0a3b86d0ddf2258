/*
 * Scrollable surface that hosts the project's scene tiles and handles their editing commands. One
 * context menu is shared by all containers, and a right-click stores the clicked container in the
 * menu's Tag so the item handlers know which editor to act on. Delete, clear and the effect
 * changes work on SenceEditor.SEProject.SESences and tell SenceEditor.FmSence about each scene
 * removed or recreated. Delete and clear also push a history record whose action puts the removed
 * scenes back. The commands use SenceEditor and DUIToolBar without null checks, so both must be
 * assigned first.
 */
using DirectUI.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ModuleCreator;
using System.Drawing;
using CustomEntity;
namespace BelveVo
{
    public class SenceContainer : DUIScrollableControl
    {
        /// <summary>
        /// Static, so every container shares this menu; its handlers rely on OnMouseUp having set
        /// Tag just before the menu is shown.
        /// </summary>
        static ContextMenuStrip contextMenuStrip = new ContextMenuStrip();

        static SenceContainer()
        {
            contextMenuStrip.Items.Add(new ToolStripMenuItem() { Text = "添加场景" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var senceContainer = contextMenuStrip.Tag as SenceContainer;
                senceContainer.DUIToolBar.AddSence();
            };

            contextMenuStrip.Items.Add(new ToolStripMenuItem() { Text = "删除选中场景" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var senceContainer = contextMenuStrip.Tag as SenceContainer;
                senceContainer.DeleteSelectedSence();
            };

            contextMenuStrip.Items.Add(new ToolStripMenuItem() { Text = "清空场景" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var senceContainer = contextMenuStrip.Tag as SenceContainer;
                senceContainer.CleanSence();
            };

            contextMenuStrip.Items.Add(new ToolStripMenuItem() { Text = "修改所有场景的转场特效" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var senceContainer = contextMenuStrip.Tag as SenceContainer;
                // Every scene receives the same selected EChangeSenceEffect object, and its effect
                // tile is reloaded so that the new icon shows.
                if (FmChangeSenceEffectSelect.Instance.ShowDialog() == DialogResult.OK)
                {
                    senceContainer.SenceEditor.SEProject.SESences.OfType<SESence>().ToList().ForEach(se =>
                    {
                        se.eSence.EChangeSenceEffect = FmChangeSenceEffectSelect.Instance.SelectEChangeSenceEffect;
                        se.changeSenceEffect.LoadFromEChangeSenceEffect(se.eSence.EChangeSenceEffect);
                    });


                }
            };

            contextMenuStrip.Items.Add(new ToolStripMenuItem() { Text = "修改选中场景的转场特效" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var senceContainer = contextMenuStrip.Tag as SenceContainer;
                // Only the scenes selected at the time of the click change their effect.
                if (FmChangeSenceEffectSelect.Instance.ShowDialog() == DialogResult.OK)    //更换场景切换特效
                {
                    senceContainer.SenceEditor.SEProject.SESences.SelectedSESences.ForEach(se =>
                    {
                        se.eSence.EChangeSenceEffect = FmChangeSenceEffectSelect.Instance.SelectEChangeSenceEffect;
                        se.changeSenceEffect.LoadFromEChangeSenceEffect(se.eSence.EChangeSenceEffect);
                    });

                }
            };
        }

        public DUIToolBar DUIToolBar { get; set; }

        internal SenceEditor SenceEditor { get; set; }

        public SenceContainer()
        {
            this.BackColor = SystemColors.ControlDarkDark;
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Border.BorderWidth = 0;
        }

        public override void OnResize(EventArgs e)
        {
            // A resize can come before an editor or project is attached, so layout waits until
            // both exist.
            if (this.SenceEditor != null && this.SenceEditor.SEProject != null)
            {
                this.SenceEditor.SEProject.SESences.ResetPosition();
            }

            base.OnResize(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStrip.Tag = this;
                contextMenuStrip.Show(this.PointToScreen(e.Location));
            }
            base.OnMouseUp(e);
        }

      
        public override void OnKeyDown(KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+A does not select all; Delete
            // works with or without modifiers.
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.A)
            {
                this.SenceEditor.SEProject.SESences.SelectAllSence();
            }
            if (e.KeyCode == Keys.Delete)
            {
                DeleteSelectedSence();
            }
            base.OnKeyDown(e);
        }

        public void DeleteSelectedSence()
        {
            // Holds the removed scenes for the history action; the lambda pushed below captures
            // this list.
            List<SESence> selectedSESencesBackup = new List<SESence>();
            // Removed from the highest ZIndex down: each Remove renumbers the scenes after it, so the
            // ZIndex kept for the undo step stays the old place.
            this.SenceEditor.SEProject.SESences.SelectedSESences.OrderByDescending(s => s.ZIndex).ToList().ForEach(s =>
            {
                selectedSESencesBackup.Add(s);
                this.SenceEditor.SEProject.SESences.Remove(s);
                this.SenceEditor.FmSence.OnSenceDeleted(s.eSence);
            });
            // The selection is emptied after the removal so that no deleted scene stays selected.
            this.SenceEditor.SEProject.SESences.SelectedSESences.Clear();

            HistoryRecordsCreator.Instance.PushHisRecord("删除选中的场景", () =>
            {
                this.SenceEditor.SEProject.SESences.SelectedSESences.Clear();

                // Scenes are reinserted in ascending ZIndex so each Insert finds the lower scenes
                // already back: scenes removed from 1 and 3 return at 1, then at 3. The restored
                // scenes also become the selection again.
                selectedSESencesBackup.OrderBy(s => s.ZIndex).ToList().ForEach(s =>
                {
                    this.SenceEditor.SEProject.SESences.SelectedSESences.Add(s);
                    this.SenceEditor.SEProject.SESences.Insert(s.ZIndex, s);
                    this.SenceEditor.FmSence.OnSenceCreated(s.eSence);
                });
            });
        }

        public void CleanSence()
        {
            List<SESence> sESencesBackup = new List<SESence>();
            List<SESence> selectedSESencesBackup = new List<SESence>();

            // Snapshots are taken before Clear so the history action can re-add the scenes and
            // restore the selection.
            this.SenceEditor.SEProject.SESences.OfType<SESence>().ToList().ForEach(s => sESencesBackup.Add(s));
            this.SenceEditor.SEProject.SESences.SelectedSESences.ForEach(s => selectedSESencesBackup.Add(s));

            this.SenceEditor.SEProject.SESences.Clear();
            sESencesBackup.ForEach(s => this.SenceEditor.FmSence.OnSenceDeleted(s.eSence));

            HistoryRecordsCreator.Instance.PushHisRecord("清空场景", () =>
            {
                this.SenceEditor.SEProject.SESences.SelectedSESences.Clear();
                // Add appends, so walking the snapshot in its order gives back the original
                // sequence.
                sESencesBackup.ForEach(s =>
                {
                    this.SenceEditor.SEProject.SESences.Add(s);
                    this.SenceEditor.FmSence.OnSenceCreated(s.eSence);
                });

                selectedSESencesBackup.ForEach(s => this.SenceEditor.SEProject.SESences.SelectedSESences.Add(s));
                this.Invalidate();
            });

        }
    }
}
