using System;
using System.Windows.Forms;

namespace MMtools
{
    static class Program
    {
        /// <summary>
        /// Set by FmLogin to open the main window once the login screen's message loop has ended;
        /// null ends the program.
        /// </summary>
        public static Action<string[]> MainAction { get; set; }

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FmLogin());
            if (MainAction != null)
            {
                MainAction(args);
            }
        }
    }
}
