using System;
using System.Windows.Forms;

namespace MMSimulatorModule
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // A blank project, as BelveVo's start sets, since the window is sized from its
            // resolution.
            GlobalPublic.Global.Project = new GlobalPublic.EProject();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the simulator window as the main form; closing it ends the application.
            Application.Run(FmMobileSimlutar.Instance);
        }
    }
}
