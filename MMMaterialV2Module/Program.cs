using System;
using System.Windows.Forms;

namespace MMMaterialV2Module
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Runs the panel alone as a plain form, with no dock host and no open project.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The saved materials come through the same call the host makes.
            FmMaterial.Instance.Loaded();
            Application.Run(FmMaterial.Instance);
        }
    }
}
