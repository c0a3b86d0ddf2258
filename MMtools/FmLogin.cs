/*
 * Each of the three transparent panels acts as a button, and a click closes the form. The two
 * choice panels first store in Program.MainAction a callback that runs FmMain, with IsProfessional
 * true for the first panel and false for the second. The close panel stores null instead.
 */
using System.Windows.Forms;

namespace MMtools
{
    public partial class FmLogin : Form
    {
        public FmLogin()
        {
            InitializeComponent();
        }

        #region 事件

        private void pnlGovernmentStandard_MouseClick(object sender, MouseEventArgs e)
        {
            // When arguments exist, args[0] goes to the FmMain constructor and IsProfessional is
            // not set, so the panel choice only matters when there are no arguments.
            Program.MainAction = (args) => 
            {
                if (args != null && args.Length > 0)
                {
                    Application.Run(new FmMain(args[0]));
                }
                else
                {
                    Application.Run(new FmMain() { IsProfessional = true});
                }
            };
            this.Close();
        }

        private void pnlCMEPUB_MouseClick(object sender, MouseEventArgs e)
        {
            Program.MainAction = (args) =>
            {
                if (args != null && args.Length > 0)
                {
                    Application.Run(new FmMain(args[0]));
                }
                else
                {
                    Application.Run(new FmMain() { IsProfessional = false });
                }
            };
            this.Close();
        }

        private void pnlClose_MouseClick(object sender, MouseEventArgs e)
        {
            // Setting null overwrites any callback stored earlier.
            Program.MainAction = null;
            this.Close();
        }

        #endregion

    }
}
