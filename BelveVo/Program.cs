using System;
using System.Windows.Forms;

namespace BelveVo
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // A blank project is set before the form is built because the panel and toolbars read
            // Global.Project.
            GlobalPublic.Global.Project = new GlobalPublic.EProject();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The same calls the host makes; without them the panel stays empty.
            FmSence.Instance.Loaded();
            FmSence.Instance.Initialize();
            FmSence.Instance.RegisterEvents();
            Application.Run(FmSence.Instance);
        }
    }
}
