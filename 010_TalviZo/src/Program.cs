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
            Application.Run(new FmTimeLineEditor());
        }
    }
}
