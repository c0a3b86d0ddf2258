using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using GlobalPublic;
using ModuleCreator;
using ModuleInterface;

namespace MMtools
{
    /// <summary>
    /// The host the modules are written for: it runs their notices, docks their panels, lists
    /// their menus under 视图 and is the main module whose project actions 文件 offers.
    /// </summary>
    public partial class FmMain : Form, IMainPlugin
    {
        private const string ProjectFilter = "MMtools项目(*.mmtool)|*.mmtool";
        private readonly string projectPath;

        public bool IsProfessional { get; set; }

        public FmMain()
        {
            InitializeComponent();
            // The modules read the project from their first call on.
            Global.Project = new EProject();
            MainCreator.Init(this);
        }

        /// <summary>
        /// Opens the given project file once the modules are up.
        /// </summary>
        public FmMain(string projectPath)
            : this()
        {
            this.projectPath = projectPath;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var notices = NoticeCreator.Instances;
            notices.ForEach(n => n.Loaded());
            notices.ForEach(n => n.Initialize());
            notices.ForEach(n => n.RegisterEvents());
            DockContentCreator.LoadPluginDockContentUI(dockPanel);
            try
            {
                AddMenus(menuView.DropDownItems, MenuCreator.GetMenusByParentName(menuView.Name));
                RefreshMenus(menuView.DropDownItems);
            }
            catch (NotImplementedException)
            {
                // No menu plug-in: the default one has already said so.
            }
            if (projectPath != null)
            {
                Open(projectPath);
            }
        }

        public void CreateProject()
        {
            Global.Project = new EProject();
            NoticeCreator.Instances.ForEach(n => n.Initialize());
        }

        public void OpenProject()
        {
            using (var dialog = new OpenFileDialog { Filter = ProjectFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Open(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// A project that has no folder yet is saved as a new one.
        /// </summary>
        public void SaveProject()
        {
            if (string.IsNullOrEmpty(Global.Project.ProjectPath))
            {
                SaveAsProject();
            }
            else
            {
                Save();
            }
        }

        /// <summary>
        /// The chosen folder and name become the project's location and folder name; the works
        /// name, the name too when it has none, names the file.
        /// </summary>
        public void SaveAsProject()
        {
            using (var dialog = new SaveFileDialog { Filter = ProjectFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Global.Project.ProjectLocation = Path.GetDirectoryName(dialog.FileName);
                    Global.Project.ProjectName = Path.GetFileNameWithoutExtension(dialog.FileName);
                    if (string.IsNullOrEmpty(Global.Project.WorksName))
                    {
                        Global.Project.WorksName = Global.Project.ProjectName;
                    }
                    Save();
                }
            }
        }

        public void Exit()
        {
            Close();
        }

        /// <summary>
        /// The workspace files go beside the project file, which keeps the model's references.
        /// </summary>
        private void Save()
        {
            Global.Project.TempMovetoProject();
            using (var file = File.Create(Global.Project.ProjectFilePath))
            {
                new BinaryFormatter().Serialize(file, Global.Project);
            }
        }

        /// <summary>
        /// The project's files are copied back into the workspace and it is shown in the modules;
        /// a file that cannot be read leaves the current project as it was.
        /// </summary>
        private void Open(string path)
        {
            var current = Global.Project;
            try
            {
                using (var file = File.OpenRead(path))
                {
                    Global.Project = (EProject)new BinaryFormatter().Deserialize(file);
                }
                // Where the project folder is now, should it have moved since it was saved.
                string folder = Path.GetDirectoryName(Path.GetFullPath(path));
                Global.Project.ProjectLocation = Path.GetDirectoryName(folder);
                Global.Project.ProjectName = Path.GetFileName(folder);
                Global.Project.ProjectMovetoTemp();
            }
            catch (Exception e)
            {
                Global.Project = current;
                InfoDisplayCreator.Instances[0].ShowError("无法打开项目 " + path + "：" + e.Message);
                return;
            }
            NoticeCreator.Instances.ForEach(n => n.Initialize());
            NoticeCreator.Instances.ForEach(n => n.TriggerModuleEvent());
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            NoticeCreator.Instances.ForEach(n => n.MainClosing(e));
            base.OnFormClosing(e);
        }

        /// <summary>
        /// One item per plug-in in ZIndex order, its sub-items nested below it.
        /// </summary>
        private void AddMenus(ToolStripItemCollection items, List<IMenuPlugin> menus)
        {
            foreach (var menu in menus.OrderBy(m => m.ZIndex))
            {
                var item = new ToolStripMenuItem(menu.MenuText) { Name = menu.MenuName, ShortcutKeys = menu.MenuShortcutKeys, Tag = menu };
                item.Click += (s, e) => menu.MenuClick(dockPanel);
                items.Add(item);
                AddMenus(item.DropDownItems, menu.MenuSubitem);
            }
        }

        /// <summary>
        /// Visible and enabled follow the plug-ins each time the menu opens.
        /// </summary>
        private void RefreshMenus(ToolStripItemCollection items)
        {
            foreach (ToolStripMenuItem item in items)
            {
                var menu = (IMenuPlugin)item.Tag;
                item.Visible = menu.MenuVisible;
                item.Enabled = menu.MenuEnable;
                RefreshMenus(item.DropDownItems);
            }
        }

        #region 事件

        private void menuNew_Click(object sender, EventArgs e)
        {
            CreateProject();
        }

        private void menuOpen_Click(object sender, EventArgs e)
        {
            OpenProject();
        }

        private void menuSave_Click(object sender, EventArgs e)
        {
            SaveProject();
        }

        private void menuSaveAs_Click(object sender, EventArgs e)
        {
            SaveAsProject();
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            Exit();
        }

        private void menuView_DropDownOpening(object sender, EventArgs e)
        {
            RefreshMenus(menuView.DropDownItems);
        }

        #endregion
    }
}
