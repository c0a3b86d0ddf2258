using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GlobalPublic;
using MMtools;
using ModuleCreator;
using Xunit;

namespace Tests
{
    public class MMtoolsTests
    {
        public MMtoolsTests()
        {
            TestEnvironment.Init();
        }

        private static PropertyInfo MainAction
        {
            get { return typeof(FmLogin).Assembly.GetType("MMtools.Program").GetProperty("MainAction"); }
        }

        /// <summary>
        /// Clicks one of the login screen's areas, as a user does.
        /// </summary>
        private static Action<string[]> ClickLogin(string area)
        {
            using (var login = new FmLogin())
            {
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(login.Controls[area], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
            }
            return (Action<string[]>)MainAction.GetValue(null);
        }

        [Fact]
        public void ChoosingAnEditionOpensTheMainWindowWithTheModules()
        {
            Assert.Null(ClickLogin("pnlClose"));
            var start = ClickLogin("pnlGovernmentStandard");
            Assert.NotNull(start);

            var module = NoticeCreator.Instances.Single(n => n.GetType().FullName == typeof(TestModule).FullName);
            var calls = (List<string>)module.GetType().GetField("Calls").GetValue(module);
            calls.Clear();
            FmMain main = null;
            ToolStripMenuItem item = null;
            bool enabledAtStart = false;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                main = Application.OpenForms.OfType<FmMain>().FirstOrDefault();
                if (main != null && main.Visible)
                {
                    Application.Idle -= idle;
                    var view = (ToolStripMenuItem)main.MainMenuStrip.Items["menuView"];
                    item = (ToolStripMenuItem)view.DropDownItems["menuTest"];
                    enabledAtStart = item.Enabled;
                    item.PerformClick();
                    module.GetType().GetField("Enabled").SetValue(module, false);
                    view.ShowDropDown();
                    view.HideDropDown();
                    main.Close();
                }
            };
            Application.Idle += idle;
            Global.Project = null;
            start(new string[0]);

            Assert.True(main.IsProfessional);
            Assert.NotNull(Global.Project);
            Assert.Equal(new[] { "Loaded", "Initialize", "RegisterEvents", "MenuClick DockPanel", "MainClosing" }, calls);
            Assert.Equal("测试(T)", item.Text);
            Assert.Equal(Keys.Alt | Keys.T, item.ShortcutKeys);
            Assert.True(enabledAtStart);
            Assert.False(item.Enabled);
        }
    }
}
