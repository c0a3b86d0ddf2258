using System;
using System.Windows.Forms;

namespace TalviZo
{
    /// <summary>
    /// Standalone entry point that runs the timeline form on its own for trying the module outside
    /// the host.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The same calls the host makes; without them the panel stays empty. The scene panel
            // the timeline calls is set up as the host does it.
            (ModuleCreator.SenceCreator.Instance as ModuleInterface.INoticePlugin)?.Loaded();
            FmTimeLineEditor.Instance.Loaded();
            FmTimeLineEditor.Instance.Initialize();
            FmTimeLineEditor.Instance.RegisterEvents();
            Application.Run(FmTimeLineEditor.Instance);
        }
    }
}
