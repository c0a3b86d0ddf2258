using System.Windows.Forms;
using CustomControl;
using ModuleInterface;
using WeifenLuo.WinFormsUI.Docking;

namespace MMPropertiesModule
{
    /// <summary>
    /// 属性：a docked panel showing the properties of the object last given to it.
    /// </summary>
    public class FmProperties : DockContentModule, IPropertiesPlugin, IDockContentPlugin
    {
        private static readonly FmProperties instance = new FmProperties();
        public static FmProperties Instance
        {
            get { return instance; }
        }

        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };

        public FmProperties()
        {
            Text = "属性";
            // Closing only hides, so the panel can be shown again.
            HideOnClose = true;
            Controls.Add(propertyGrid);
        }

        public void GetProperties(object obj)
        {
            propertyGrid.SelectedObject = obj;
        }

        public void ShowDockContentUI(DockPanel dockPanel)
        {
            Instance.Show(dockPanel);
        }
    }
}
