using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GlobalPublic;
using ModuleCreator;
using ModuleInterface;

namespace MMtools
{
    /// <summary>
    /// The host the modules are written for: it runs their notices, docks their panels and lists
    /// their menus under 视图.
    /// </summary>
    public partial class FmMain : Form
    {
        public bool IsProfessional { get; set; }

        public FmMain()
        {
            InitializeComponent();
            // The modules read the project from their first call on.
            Global.Project = new EProject();
        }

        public FmMain(string projectPath)
            : this()
        {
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

        private void menuView_DropDownOpening(object sender, EventArgs e)
        {
            RefreshMenus(menuView.DropDownItems);
        }
    }
}
