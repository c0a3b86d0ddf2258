/*
 * Hosts a SenceEditor in a dockable panel and keeps Global.Project in step with it. Creating,
 * deleting and selecting a scene first update the project's Sences list and CurrentSence, then
 * raise the matching event. One shared instance is reached through Instance, and both the menu and
 * dock entry points show that instance. The host calls Loaded to link and load the editor, then
 * Initialize to fill it from the current project. Each scene added through CreateSence pushes an
 * undo record that removes it and restores the earlier selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CustomControl;
using WeifenLuo.WinFormsUI.Docking;
using GlobalPublic;
using ObjectPersistenceLib;
using ModuleCreator;
using ModuleInterface;

namespace BelveVo
{
    public class FmSence : DockContentModule, ISencePlugin, IDockContentPlugin, INoticePlugin, IMenuPlugin
    {
        #region Singleton Pattern
        private static FmSence instance;
        private static readonly Object syncRoot = new Object();
        public static FmSence Instance//实例获取属性
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building one.
                if (instance == null)//如果这个实例不存在
                {
                    lock (syncRoot)//加锁
                    {
                        if (instance == null)//如果实例不存在
                        {
                            instance = new FmSence();//实例化一个实例
                        }
                    }
                }
                return instance;//返回该实例

            }
        }
        #endregion

        private object menuTag;
        private IContainer components = null;
        private SenceEditor senceEditor1;

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        #region 事件
        public event Action<ESence> SenceCreated;
        public event Action<ESence> SenceDeleted;
        public event Action<ESence> SenceSelected;
        /// <summary>
        /// The project's list is updated before subscribers run, so handlers already see the new
        /// scene in Global.Project.Sences, at its place in the panel (its ZIndex; the end for a new
        /// scene).
        /// </summary>
        protected internal virtual void OnSenceCreated(ESence sence)
        {
            Global.Project.Sences.Insert(sence.ZIndex, sence);
            if (SenceCreated != null)
            {
                SenceCreated(sence);
            }
        }
        protected internal virtual void OnSenceDeleted(ESence sence)
        {
            Global.Project.Sences.Remove(sence);
            if (SenceDeleted != null)
            {
                SenceDeleted(sence);
            }
        }
        protected internal virtual void OnSenceSelected(ESence sence)
        {
            // CurrentSence is set even when sence is null, which is how the CurrentSence setter
            // clears the selection.
            Global.Project.CurrentSence = sence;
            if (SenceSelected != null)
            {
                SenceSelected(sence);
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Index of the editor entry whose eSence is the project's current scene, counted among
        /// SESence entries only; -1 when no entry matches.
        /// </summary>
        public int CurrentSenceIndex
        {
            get
            {
                var selectSence = senceEditor1.SEProject.SESences.OfType<SESence>().FirstOrDefault(
                      s => s.eSence == Global.Project.CurrentSence);
                if (selectSence != null)
                {
                    return senceEditor1.SEProject.SESences.OfType<SESence>().ToList().IndexOf(selectSence);
                }
                return -1;
            }
            set
            {
                // Out-of-range values, including -1, are ignored rather than throwing.
                if (value <= senceEditor1.SEProject.SESences.Count - 1 && value >= 0)
                {
                    // Selection goes through the editor entry; this setter does not assign the
                    // project's CurrentSence itself.
                    senceEditor1.SEProject.SESences[value].SetSelected();
                }
            }
        }

        public ESence CurrentSence
        {
            get { return Global.Project.CurrentSence; }
            set
            {
                var selectSence = senceEditor1.SEProject.SESences.OfType<SESence>().FirstOrDefault(
                    s => s.eSence == value);
                // Setting a scene that isn't in the editor changes nothing; the project's
                // CurrentSence is only set through selection, and null selects no scene.
                if (selectSence != null)
                {
                    selectSence.SetSelected();
                }
                else if (value == null)
                {
                    senceEditor1.SEProject.SESences.SelectedSESences.Clear();
                    OnSenceSelected(null);
                }
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// The editor gets the scene first, then the previous selection is saved, then the project
        /// list and SenceCreated are updated, and only then is the new scene selected, so the undo
        /// record can restore what was selected before.
        /// </summary>
        public void CreateSence(string senceImagePath)
        {
            var sence = SESence.LoadFromPath(senceImagePath);
            senceEditor1.SEProject.SESences.Add(sence);
            // Taken before the new scene is selected; the undo action restores it, and a null
            // backup clears the selection.
            var selectSenceBackup = Global.Project.CurrentSence;
            this.OnSenceCreated(sence.eSence);

            //选中新添加的场景
            CurrentSence = sence.eSence;

            //压入历史记录
            HistoryRecordsCreator.Instance.PushHisRecord("添加场景", () =>
                {
                    // The undo reverses both sides: it removes the editor entry and, through
                    // OnSenceDeleted, the project list entry, which also raises SenceDeleted.
                    senceEditor1.SEProject.SESences.Remove(sence);
                    this.OnSenceDeleted(sence.eSence);
                    CurrentSence = selectSenceBackup;
                });
        }

        /// <summary>
        /// Same steps as the path overload, but for an existing ESence: the editor entry is built
        /// from it, and the same object goes into the project list.
        /// </summary>
        public void CreateSence(ESence sence)
        {
            var senceEdit = SESence.LoadFromESence(sence);
            senceEditor1.SEProject.SESences.Add(senceEdit);
            var selectSenceBackup = Global.Project.CurrentSence;
            this.OnSenceCreated(sence);

            //选中新添加的场景
            CurrentSence = sence;

            //压入历史记录
            HistoryRecordsCreator.Instance.PushHisRecord("添加场景", () =>
            {
                senceEditor1.SEProject.SESences.Remove(senceEdit);
                this.OnSenceDeleted(senceEdit.eSence);
                CurrentSence = selectSenceBackup;
            });
        }

        /// <summary>
        /// 刷新某个场景的缩略图
        /// </summary>
        /// <param name="eSence"></param>
        public void RefreshSenceThumbnail(ESence eSence)
        {
            // Does nothing when the scene has no editor entry.
            var sence = senceEditor1.SEProject.SESences.OfType<SESence>().FirstOrDefault(
              s => s.eSence == eSence);
            if (sence != null)
            {
                sence.RefreshThumbnail();
            }
        }
        #endregion

        public FmSence()
        {
            InitializeComponent();
            // Because closing only hides the panel, Instance stays usable and can be shown again.
            this.HideOnClose = true;//关闭时只隐藏而不关闭
        }


        public void ShowDockContentUI(DockPanel dockPanel)
        {
            // Shows the shared Instance, which need not be this object.
            Instance.Show(dockPanel);
        }
        public void Loaded()
        {
            // The editor is given this form before Load runs.
            senceEditor1.FmSence = this;
            senceEditor1.Load();
        }

        public void Initialize()
        {
            // Without a project, the editor is left as it is.
            if (Global.Project != null)
            {
                senceEditor1.SEProject.LoadFromEProject(Global.Project);
            }
        }

        public void RegisterEvents()
        {
        }

        public void TriggerModuleEvent()
        {
            // Re-selects the project's current scene in the editor; nothing happens when there is
            // no project, no current scene or no matching entry.
            if (Global.Project != null && Global.Project.CurrentSence != null)
            {
                var selectSence = senceEditor1.SEProject.SESences.OfType<SESence>().FirstOrDefault(
                  s => s.eSence == Global.Project.CurrentSence);
                if (selectSence != null)
                {
                    selectSence.SetSelected();
                }
            }
        }

        public void MainClosing(System.Windows.Forms.FormClosingEventArgs e)
        {
        }

        public int ZIndex
        {
            get { return 0; }
        }

        #region 菜单
        public string MenuName
        {
            get { return "menuSence"; }
        }

        public string MenuText
        {
            get { return "场景(S)"; }
        }

        public Keys MenuShortcutKeys
        {
            get { return Keys.Alt | Keys.S; }
        }

        public string MenuParentName
        {
            get { return "menuView"; }
        }

        public List<IMenuPlugin> MenuSubitem
        {
            // Children are looked up by this menu's own name, menuSence, so submenus registered
            // under that parent appear here.
            get { return MenuCreator.GetMenusByParentName("menuSence"); }
        }

        public void MenuClick(object sender)
        {
            // sender must be a DockPanel, because any other type makes the cast throw.
            Instance.Show((DockPanel)sender);
        }

        public bool MenuVisible
        {
            get { return true; }
        }

        public bool MenuEnable
        {
            // The menu is enabled only while a project is loaded.
            get { return Global.Project != null; }
        }

        public object MenuTag
        {
            get { return menuTag; }
            set { menuTag = value; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the panel with the editor docked to fill all of it.
        /// </summary>
        private void InitializeComponent()
        {
            this.senceEditor1 = new SenceEditor();
            this.SuspendLayout();
            // 
            // senceEditor1
            // 
            this.senceEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.senceEditor1.Location = new System.Drawing.Point(0, 0);
            this.senceEditor1.Name = "senceEditor1";
            this.senceEditor1.Size = new System.Drawing.Size(616, 395);
            this.senceEditor1.TabIndex = 0;
            this.senceEditor1.Text = "senceEditor1";
            // 
            // FmSence
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(616, 395);
            this.Controls.Add(this.senceEditor1);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "FmSence";
            this.Text = "场景";
            this.ResumeLayout(false);
        }
    }
}
