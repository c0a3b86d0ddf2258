/*
 * Drives the main window's 文件 menu: Save As, Save, New, Open, opening a damaged file, Exit, and a
 * second start with a file given on the command line. Each fact gets its own folder named with a
 * new Guid, so saved projects and their files from different facts never meet. Read deserializes a
 * saved file directly with BinaryFormatter to check what was written, apart from the UI. Shown
 * reduces the panels and the project's audio count to one string, so a project before saving and
 * after opening can be compared in a single assert.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BelveVo;
using GlobalPublic;
using MMCanvasV2Module;
using MMtools;
using TalviZo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// MMtools' 文件 menu: a project with two scenes, the first holding a material with a key
    /// frame and an audio clip.
    /// </summary>
    [Collection("Program")]
    public class ProjectTests
    {
        private readonly ProgramFixture program;
        /// <summary>
        /// The field initializer runs for every test instance, so each fact writes into a new
        /// folder.
        /// </summary>
        private readonly string folder = TestEnvironment.Folder("Projects/" + Guid.NewGuid().ToString("N"));

        public ProjectTests(ProgramFixture program)
        {
            this.program = program;
            program.NewProject();
        }

        /// <summary>
        /// Pictures and a clip of their own content, so their workspace copies are theirs alone.
        /// </summary>
        private void BuildProject()
        {
            var random = new Random();
            // A random colour gives each picture new content. Files are stored once per content,
            // so repeated content would share workspace copies with other tests.
            Func<string, int, int, string> picture = (name, width, height) => TestEnvironment.Picture(name + Guid.NewGuid().ToString("N") + ".png", width, height, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
            string clip = Path.Combine(folder, "clip.mp3");
            // A fresh Guid's 16 bytes make the clip's content unique in the same way.
            File.WriteAllBytes(clip, Guid.NewGuid().ToByteArray());
            string scene1 = picture("scene", 48, 64), scene2 = picture("scene", 48, 64), material = picture("material", 30, 20);
            program.Run(() =>
            {
                FmSence.Instance.CreateSence(scene1);
                FmSence.Instance.CreateSence(scene2);
                // The first scene is made current because AddMaterial adds to the current scene.
                FmSence.Instance.CurrentSence = Global.Project.Sences[0];
                ProgramFixture.AddMaterial(material).Audios.Add(new EAudio { AudioPath = clip });
            });
        }

        /// <summary>
        /// Callers invoke this inside Run, so the click happens on the UI thread.
        /// </summary>
        private void ClickFileMenu(string name)
        {
            ((ToolStripMenuItem)((ToolStripMenuItem)program.Main.MainMenuStrip.Items["menuFile"]).DropDownItems[name]).PerformClick();
        }

        private string SaveAs()
        {
            // The dialog is given book.mmtool, but saving creates a folder named after the file.
            // The project therefore ends up at folder/book/book.mmtool.
            string chosen = Path.Combine(folder, "book.mmtool");
            program.Run(() =>
            {
                Ui.AnswerFileDialog(chosen);
                ClickFileMenu("menuSaveAs");
            });
            return Path.Combine(folder, "book", "book.mmtool");
        }

        private static EProject Read(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                return (EProject)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// What the panels show of the project.
        /// </summary>
        private static string Shown()
        {
            // Counts scenes in the scene panel, rows on the time line, and pictures on the canvas.
            var sence = FmSence.Instance.Controls.OfType<SenceEditor>().Single().SEProject.SESences.Count;
            var timeLine = FmTimeLineEditor.Instance.Controls.OfType<TimeLineEditor>().Single().TLSence.TLMaterials.Count;
            var stage = FmCanvas.Instance.CSence.CMaterials.Count;
            // Audios are counted over the project's materials, not read from any panel.
            var audios = Global.Project.Sences.Cast<ESence>().SelectMany(s => s.Materials.Cast<EMaterial>()).Sum(m => m.Audios.Count);
            return string.Format("scenes {0}, rows {1}, pictures {2}, audios {3}", sence, timeLine, stage, audios);
        }

        [Fact]
        public void SaveAsWritesTheProjectAndItsFilesAndSaveWritesThereAgainWithoutAsking()
        {
            BuildProject();
            string file = SaveAs();
            Assert.Equal(2, Read(file).Sences.Count);
            string project = Path.GetDirectoryName(file);
            foreach (var kind in new[] { "Sence", "Material", "Audio" })
            {
                // The workspace holds one subfolder per kind, and every file saved under a kind
                // must also be found in the matching workspace folder.
                var workspace = Directory.GetFiles(Path.Combine(MMtoolsConfig.LoadFromXML().TempProjectPath, kind)).Select(Path.GetFileName);
                var saved = Directory.GetFiles(Path.Combine(project, kind)).Select(Path.GetFileName).ToList();
                Assert.NotEmpty(saved);
                Assert.All(saved, name => Assert.Contains(name, workspace));
            }
            // Two scenes give exactly two scene pictures.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(project, "Sence")).Length);

            program.Run(() =>
            {
                bool asked = false;
                // Any dialog that opens marks that the program asked. The returned action stops
                // waiting for one.
                var stopWaiting = Ui.AnswerNextDialog(f => { asked = true; f.Close(); });
                // Removing a scene makes the second save differ from the first, so the file's
                // scene count shows it was rewritten.
                Global.Project.Sences.RemoveAt(1);
                ClickFileMenu("menuSave");
                stopWaiting();
                Assert.False(asked);
            });
            Assert.Equal(1, Read(file).Sences.Count);

            // A scene with no picture and a clip with no file are saved and opened again.
            program.Run(() =>
            {
                // The clip has no path and the new scene has a size but no picture, so saving must
                // cope with both.
                Global.Project.Sences[0].Materials[0].Audios.Add(new EAudio());
                Global.Project.Sences.Add(new ESence { Width = 48, Height = 64 });
                Global.Project.CurrentSence = Global.Project.Sences[1];
                ClickFileMenu("menuSave");
                var saved = Global.Project;
                Ui.AnswerFileDialog(file);
                // A message box that appears while opening is closed so that the open can finish.
                var stopWaiting = Ui.AnswerNextDialog(f => f.Close(), "MessageBoxForm");
                ClickFileMenu("menuOpen");
                stopWaiting();
                Assert.NotSame(saved, Global.Project);
                // The current scene is the empty one, so no rows or pictures show, while both
                // clips on the material are still counted.
                Assert.Equal("scenes 2, rows 0, pictures 0, audios 2", Shown());
            });
        }

        [Fact]
        public void NewClearsThePanelsAndOpenBringsTheProjectBack()
        {
            BuildProject();
            string before = null;
            program.Run(() => before = Shown());
            // Two scenes, plus one row and one picture for the current scene's material.
            Assert.Equal("scenes 2, rows 1, pictures 1, audios 1", before);
            string file = SaveAs();
            // Only the project folder holds the files now.
            program.Run(() =>
            {
                var material = Global.Project.Sences[0].Materials[0];
                // Deleting the workspace copies forces Open to take the files from the project
                // folder.
                File.Delete(material.ImagePath);
                File.Delete(material.Audios[0].AudioPath);
                ClickFileMenu("menuNew");
                Assert.Equal("scenes 0, rows 0, pictures 0, audios 0", Shown());

                Ui.AnswerFileDialog(file);
                ClickFileMenu("menuOpen");
                Assert.Equal(before, Shown());
                Assert.True(File.Exists(Global.Project.Sences[0].Materials[0].ImagePath));
                Assert.True(File.Exists(Global.Project.Sences[0].Materials[0].Audios[0].AudioPath));
            });
        }

        [Fact]
        public void ADamagedFileLeavesTheProjectAndSaysSo()
        {
            string damaged = Path.Combine(folder, "damaged.mmtool");
            // Plain text cannot be deserialized as a project.
            File.WriteAllText(damaged, "not a project");
            program.Run(() =>
            {
                var current = Global.Project;
                bool told = false;
                Ui.AnswerFileDialog(damaged);
                // The flag is set only if a message box appears.
                Ui.AnswerNextDialog(f =>
                {
                    told = true;
                    f.Close();
                }, "MessageBoxForm");
                ClickFileMenu("menuOpen");
                Assert.True(told);
                // The failed open keeps the project that was in place before it.
                Assert.Same(current, Global.Project);
            });
        }

        [Fact]
        public void ExitClosesTheMainWindow()
        {
            program.Run(() =>
            {
                TestModule.Instance.Calls.Clear();
                // The module refuses the close, so only the closing request is recorded and the
                // window stays open.
                TestModule.Instance.CancelClosing = true;
                ClickFileMenu("menuExit");
                Assert.Equal(new[] { "MainClosing" }, TestModule.Instance.Calls);
            });
        }

        [Fact]
        public void AProjectGivenOnTheCommandLineIsOpened()
        {
            BuildProject();
            string before = null;
            program.Run(() => before = Shown());
            string file = SaveAs();
            // A second program, as started with the file's path, in a domain of its own.
            var domain = AppDomain.CreateDomain("started", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The call returns a proxy, so Start runs in the other domain and only its string
                // result comes back.
                var started = (CommandLine)domain.CreateInstanceAndUnwrap(typeof(CommandLine).Assembly.FullName, typeof(CommandLine).FullName);
                Assert.Equal(before, started.Start(file));
            }
            finally
            {
                // Unloading in finally removes the domain even when the assertion fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Deriving from MarshalByRefObject makes the other domain hand back a proxy instead of a
        /// copy.
        /// </summary>
        public class CommandLine : MarshalByRefObject
        {
            public string Start(string file)
            {
                string shown = null;
                var thread = new Thread(() =>
                {
                    EventHandler idle = null;
                    // Idle fires once the message loop runs, so the window is found after it has
                    // shown. Its summary is read, and then the window is closed to end the loop.
                    idle = (s, e) =>
                    {
                        var main = Application.OpenForms.OfType<FmMain>().FirstOrDefault(f => f.Visible);
                        if (main != null)
                        {
                            Application.Idle -= idle;
                            shown = Shown();
                            main.Close();
                        }
                    };
                    Application.Idle += idle;
                    // The file is passed as the program's command-line arguments.
                    ProgramFixture.ClickLogin("pnlCMEPUB")(new[] { file });
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // If no window shows within the wait, shown stays null and the comparison in the
                // test fails.
                thread.Join(60000);
                return shown;
            }
        }
    }
}
