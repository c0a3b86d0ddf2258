using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelveVo;
using GlobalPublic;
using MMMaterialV2Module;
using MMtools;
using ModuleCreator;
using Xunit;

namespace Tests
{
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }

    /// <summary>
    /// The program as a user starts it: the login screen's edition area, then the main window
    /// with the modules of the Plugin folder, on a UI thread of its own for the whole run.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public FmMain Main { get; private set; }

        /// <summary>
        /// What the main window called on the tests' module as it opened.
        /// </summary>
        public string[] StartupCalls { get; private set; }

        /// <summary>
        /// Whether the main window put a new project in place of the one set before it opened.
        /// </summary>
        public bool StartedANewProject { get; private set; }
        private readonly Thread ui;

        public ProgramFixture()
        {
            TestEnvironment.Init();
            var before = Global.Project;
            var shown = new ManualResetEvent(false);
            // The login screen too is made on the UI thread: the first control made decides the
            // thread that the program's posted work runs on.
            ui = new Thread(() =>
            {
                var start = ClickLogin("pnlGovernmentStandard");
                EventHandler idle = null;
                idle = (s, e) =>
                {
                    Main = Application.OpenForms.OfType<FmMain>().FirstOrDefault(f => f.Visible);
                    if (Main != null)
                    {
                        Application.Idle -= idle;
                        shown.Set();
                    }
                };
                Application.Idle += idle;
                start(new string[0]);
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.WaitOne(60000), "the main window did not open");
            StartupCalls = TestModule.Instance.Calls.ToArray();
            StartedANewProject = Global.Project != null && Global.Project != before;
            foreach (var panel in new[] { "menuSence", "menuMaterial", "menuTimeLine", "menuCanvas" })
            {
                ClickViewMenu(panel);
            }
        }

        /// <summary>
        /// A new empty project, shown in every module.
        /// </summary>
        public void NewProject()
        {
            Run(() =>
            {
                Global.Project = new EProject();
                NoticeCreator.Instances.ForEach(n => n.Initialize());
            });
        }

        /// <summary>
        /// Clicks one of the login screen's areas and gives what the program runs next.
        /// </summary>
        public static Action<string[]> ClickLogin(string area)
        {
            using (var login = new FmLogin())
            {
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(login.Controls[area], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
            }
            return (Action<string[]>)typeof(FmLogin).Assembly.GetType("MMtools.Program").GetProperty("MainAction").GetValue(null);
        }

        /// <summary>
        /// Runs on the UI thread, as a user's action does.
        /// </summary>
        public void Run(Action action)
        {
            Main.Invoke(action);
        }

        /// <summary>
        /// Clicks an entry of the 视图 menu.
        /// </summary>
        public void ClickViewMenu(string name)
        {
            Run(() =>
            {
                var view = (ToolStripMenuItem)Main.MainMenuStrip.Items["menuView"];
                view.ShowDropDown();
                view.DropDownItems[name].PerformClick();
                view.HideDropDown();
            });
        }

        /// <summary>
        /// Puts a picture into the material library and double-clicks it, as a user adds a
        /// material to the selected scene; on the UI thread.
        /// </summary>
        public static EMaterial AddMaterial(string picture)
        {
            var display = FmMaterial.Instance.Controls.OfType<MaterialsDisplay>().Single();
            display.CreatePicture(picture);
            var pictures = ((PictureContainer)display.DUIControls[1]).Pictures;
            Ui.DoubleClick(display, pictures[pictures.Count - 1]);
            var materials = Global.Project.CurrentSence.Materials;
            return materials[materials.Count - 1];
        }

        /// <summary>
        /// Clicks the first of the scene panel's scenes at these indexes, Ctrl+clicks the others
        /// and presses Delete; on the UI thread.
        /// </summary>
        public static void DeleteScenes(params int[] indexes)
        {
            var editor = FmSence.Instance.Controls.OfType<SenceEditor>().Single();
            Ui.Click(editor, editor.SEProject.SESences[indexes[0]], new Point(120, 100));
            indexes.Skip(1).ToList().ForEach(i => Ui.Holding(Keys.Control, () => Ui.Click(editor, editor.SEProject.SESences[i], new Point(120, 100))));
            Ui.Key(editor, Keys.Delete);
        }

        public void Dispose()
        {
            TestModule.Instance.CancelClosing = false;
            Run(Main.Close);
            ui.Join(10000);
        }
    }
}
