/*
 * Starts the program the way a user does and checks the main window through its View menu. The
 * tests' own module, loaded as a plugin, records each call the window makes on it. That record
 * shows the startup order, a menu click routed to the module, and the closing request.
 */
using System.Windows.Forms;
using BelveVo;
using GlobalPublic;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class MMtoolsTests
    {
        private readonly ProgramFixture program;

        public MMtoolsTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void ChoosingAnEditionOpensTheMainWindowWithTheModules()
        {
            // The close area gives no action to run next. The edition area gives the program's
            // start action.
            Assert.Null(ProgramFixture.ClickLogin("pnlClose"));
            Assert.NotNull(ProgramFixture.ClickLogin("pnlCMEPUB"));

            var main = program.Main;
            Assert.True(main.IsProfessional);
            Assert.True(program.StartedANewProject);
            // The window loads, initialises and then registers events on the module in this order.
            Assert.Equal(new[] { "Loaded", "Initialize", "RegisterEvents" }, program.StartupCalls);
            program.Run(() =>
            {
                var view = (ToolStripMenuItem)main.MainMenuStrip.Items["menuView"];
                var item = (ToolStripMenuItem)view.DropDownItems["menuTest"];
                Assert.Equal("测试(T)", item.Text);
                Assert.Equal(Keys.Alt | Keys.T, item.ShortcutKeys);
                // A module's entry shows its panel in the main window's dock panel.
                ((ToolStripMenuItem)view.DropDownItems["menuSence"]).PerformClick();
                Assert.Same(main, FmSence.Instance.DockPanel.FindForm());
                // Earlier calls are cleared so that only the click and the close below are
                // recorded.
                TestModule.Instance.Calls.Clear();
                item.PerformClick();
                TestModule.Instance.Enabled = false;
                // Opening the menu refreshes the entry's Enabled state from the module, which was
                // just disabled.
                view.ShowDropDown();
                view.HideDropDown();
                Assert.False(item.Enabled);
                TestModule.Instance.Enabled = true;

                // The module refuses the close, so the shared main window stays open for the other
                // tests.
                TestModule.Instance.CancelClosing = true;
                main.Close();
                Assert.Equal(new[] { "MenuClick DockPanel", "MainClosing" }, TestModule.Instance.Calls);
            });
        }
    }
}
