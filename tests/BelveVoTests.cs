/*
 * Runs the scene editor inside the main window through a fixture shared by the "Program"
 * collection, which xUnit runs one test at a time. xUnit builds a new instance for each test, so
 * the constructor's NewProject call and its lookup of the editor run before every test. Each test
 * does its work inside program.Run. Dialog answers are queued before the click that opens the
 * dialog. The checks then compare the editor's thumbnails (SESences) with Global.Project, whose
 * scene list must keep the same order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelveVo;
using DirectUI.Core;
using GlobalPublic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The scene panel inside the main window, used with the mouse and the keys.
    /// </summary>
    [Collection("Program")]
    public class BelveVoTests
    {
        private readonly ProgramFixture program;
        private SenceEditor editor;
        private SEProject.SESenceCollection sences;

        public BelveVoTests(ProgramFixture program)
        {
            this.program = program;
            program.NewProject();
            program.Run(() =>
            {
                // Single throws unless FmSence holds exactly one SenceEditor, so a changed layout
                // fails every test here at setup rather than inside a test.
                editor = FmSence.Instance.Controls.OfType<SenceEditor>().Single();
                sences = editor.SEProject.SESences;
            });
        }

        /// <summary>
        /// The three parts are found only by their position among the editor's DUIControls (0
        /// toolbar, 1 status bar, 2 container), so reordering the editor's children breaks all
        /// three.
        /// </summary>
        private DUIControl ToolBar { get { return editor.DUIControls[0]; } }
        private DUIControl StatusBar { get { return editor.DUIControls[1]; } }
        private SenceContainer Container { get { return (SenceContainer)editor.DUIControls[2]; } }

        /// <summary>
        /// Each read calls TestEnvironment.Picture for a 48 by 64 picture of one colour.
        /// </summary>
        private static string Red { get { return TestEnvironment.Picture("red.png", 48, 64, Color.Red); } }
        private static string Blue { get { return TestEnvironment.Picture("blue.png", 48, 64, Color.Blue); } }

        /// <summary>
        /// Adds scenes through FmSence.CreateSence directly, not through the toolbar, so that tests
        /// of other features start from known scenes.
        /// </summary>
        private void AddScenes(params string[] pictures)
        {
            foreach (var picture in pictures)
            {
                FmSence.Instance.CreateSence(picture);
            }
        }

        private void ClickMenu(string text)
        {
            // The right-click lands 20 pixels in from the container's bottom-right corner, and
            // then the item is picked by its text from the SenceContainer's context menu.
            Ui.Click(editor, Container, new Point(Container.Width - 20, Container.Height - 20), MouseButtons.Right);
            Ui.ChooseFromMenu(typeof(SenceContainer), text);
        }

        [Fact]
        public void AddingTwoPicturesShowsTwoThumbnailsAndTwoScenesInOrder()
        {
            // The paths are taken before Run, so the pictures are made outside the program's call.
            string red = Red, blue = Blue;
            program.Run(() =>
            {
                // The first picture comes in through toolbar button 0 and the second through the
                // container's menu, so both ways of adding a scene are covered.
                Ui.AnswerFileDialog(red);
                Ui.Click(editor, ToolBar.DUIControls[0]);
                Ui.AnswerFileDialog(blue);
                ClickMenu("添加场景");

                Assert.Equal(2, sences.Count);
                Assert.Equal(sences.Select(s => s.eSence), Global.Project.Sences);
                // The second thumbnail must sit below or to the right of the first.
                Assert.True(sences[1].Y > sences[0].Y || sences[1].X > sences[0].X);
                // The project holds a copy with the same bytes, placed in the project's scene temp
                // folder, not the picked file itself.
                Assert.Equal(File.ReadAllBytes(red), File.ReadAllBytes(Global.Project.Sences[0].ImagePath));
                Assert.Equal(File.ReadAllBytes(blue), File.ReadAllBytes(Global.Project.Sences[1].ImagePath));
                Assert.StartsWith(Global.Project.SenceTempDirectory, Global.Project.Sences[1].ImagePath);
            });
        }

        [Fact]
        public void ThePaletteAddsASceneOfThePickedColourAndKeepsItAsAQuickButton()
        {
            program.Run(() =>
            {
                // The palette's dialog is accepted as it opens, and the scene then shows black at
                // pixel (1,1) at the project's resolution.
                Ui.AcceptNextDialog();
                Ui.Click(editor, ToolBar.DUIControls[1]);
                Assert.Single(Global.Project.Sences);
                Assert.Equal(Color.Black.ToArgb(), ((Bitmap)Global.Project.Sences[0].Image).GetPixel(1, 1).ToArgb());
                Assert.Equal(Global.Project.Resolution.Size, Global.Project.Sences[0].Image.Size);

                // The colour is saved and comes back in a new toolbar, as after a restart.
                var quick = new DUIToolBar().Items.Single();
                Assert.Equal(Color.Black.ToArgb(), quick.BackColor.ToArgb());

                var button = ((DUIToolBar)ToolBar).Items.Single();
                Ui.Click(editor, button);
                Assert.Equal(2, Global.Project.Sences.Count);

                // With no project open the click does nothing.
                var project = Global.Project;
                // Global.Project is set back before the count is checked, so a failed assertion
                // cannot leave the fixture without a project.
                Global.Project = null;
                Ui.Click(editor, button);
                Global.Project = project;
                Assert.Equal(2, project.Sences.Count);
            });
        }

        [Fact]
        public void ClicksAndCtrlClicksSelectScenes_CtrlAAllOfThem_DeleteAndTheMenuRemoveThem()
        {
            program.Run(() =>
            {
                var selected = new List<ESence>();
                // The handler records selection events. The list is cleared after AddScenes to
                // drop any events the adding raised. The handler is taken off after the first
                // check, so later clicks are not recorded.
                Action<ESence> onSelected = selected.Add;
                FmSence.Instance.SenceSelected += onSelected;
                AddScenes(Red, Blue, Red);
                selected.Clear();

                // (120, 100) lies inside the thumbnail, clear of its buttons.
                Ui.Click(editor, sences[0], new Point(120, 100));
                Assert.Equal(new[] { sences[0] }, sences.SelectedSESences);
                Assert.Same(sences[0].eSence, Global.Project.CurrentSence);
                Assert.Equal(new[] { sences[0].eSence }, selected);
                FmSence.Instance.SenceSelected -= onSelected;
                Ui.Holding(Keys.Control, () => Ui.Click(editor, sences[2], new Point(120, 100)));
                Assert.Equal(new[] { sences[0], sences[2] }, sences.SelectedSESences);
                // A Ctrl-click on an already selected scene takes it out, leaving only scene 2.
                Ui.Holding(Keys.Control, () => Ui.Click(editor, sences[0], new Point(120, 100)));
                Assert.Equal(new[] { sences[2] }, sences.SelectedSESences);

                Ui.Key(editor, Keys.Control | Keys.A);
                Assert.Equal(3, sences.SelectedSESences.Count);
                // Delete removes every selected scene from both the editor and the project.
                Ui.Key(editor, Keys.Delete);
                Assert.Equal(0, sences.Count);
                Assert.Empty(Global.Project.Sences);

                AddScenes(Red, Blue, Red);
                var kept = sences[0].eSence;
                Ui.Click(editor, sences[1], new Point(120, 100));
                ClickMenu("删除选中场景");
                // Once sences[1] is deleted, the third scene moves to index 1, so the project must
                // hold the kept first scene followed by it.
                Assert.Equal(new[] { kept, sences[1].eSence }, Global.Project.Sences);
                Assert.Equal(2, sences.Count);
                ClickMenu("清空场景");
                Assert.Equal(0, sences.Count);
                Assert.Empty(Global.Project.Sences);
            });
        }

        [Fact]
        public void TheOrderButtonsMoveASceneAndTheProjectFollows()
        {
            program.Run(() =>
            {
                AddScenes(Red, Blue, Red);
                ESence a = sences[0].eSence, b = sences[1].eSence, c = sences[2].eSence;
                // Above each thumbnail: first, previous, next, last.
                Func<ESence, DUIControl> panel = e => sences.Single(s => s.eSence == e).DUIControls[2];
                Action<ESence, int> press = (e, x) => Ui.Click(editor, panel(e), new Point(x + 7, 7));

                press(a, 73);
                Assert.Equal(new[] { b, a, c }, Global.Project.Sences);
                press(c, 15);
                Assert.Equal(new[] { c, b, a }, Global.Project.Sences);
                press(c, 102);
                Assert.Equal(new[] { b, a, c }, Global.Project.Sences);
                press(c, 44);
                Assert.Equal(new[] { b, c, a }, Global.Project.Sences);
                // ZIndex is renumbered to match the new order.
                Assert.Equal(new[] { 0, 1, 2 }, Global.Project.Sences.Select(s => s.ZIndex));
                Assert.Equal(Global.Project.Sences, sences.Select(s => s.eSence));
            });
        }

        [Fact]
        public void TheTransitionDialogSetsTheEffectOfOneOfTheSelectedOrOfAllScenes()
        {
            program.Run(() =>
            {
                AddScenes(Red, Blue, Red);
                // Queues a click on the first control of the next dialog that opens. It must be
                // called again before each action that opens the dialog.
                Action choose = () => Ui.AnswerNextDialog(f => Ui.Click(f, ((DUIForm)f).DUIControls[0]));

                choose();
                // The thumbnail's own button sets only its own scene, so scene 1 keeps a null
                // effect.
                Ui.Click(editor, sences[0].DUIControls[0]);
                Assert.Equal("无转场特效", sences[0].eSence.EChangeSenceEffect.Text);
                Assert.Null(sences[1].eSence.EChangeSenceEffect);

                Ui.Click(editor, sences[2], new Point(120, 100));
                choose();
                // Only the selected scene 2 gets an effect, and scene 1 still has none.
                ClickMenu("修改选中场景的转场特效");
                Assert.NotNull(sences[2].eSence.EChangeSenceEffect);
                Assert.Null(sences[1].eSence.EChangeSenceEffect);

                choose();
                ClickMenu("修改所有场景的转场特效");
                Assert.All(Global.Project.Sences, s => Assert.Equal("无转场特效", s.EChangeSenceEffect.Text));
            });
        }

        [Fact]
        public void TheMusicButtonCopiesTheSongAndItsDeleteButtonClearsIt()
        {
            // Three arbitrary bytes under an .mp3 name, enough to check that the file is copied
            // byte for byte.
            string song = Path.Combine(TestEnvironment.Folder("Pictures"), "song.mp3");
            File.WriteAllBytes(song, new byte[] { 7, 7, 7 });
            program.Run(() =>
            {
                var label = StatusBar.DUIControls[2];
                Ui.AnswerFileDialog(song);
                Ui.Click(editor, StatusBar.DUIControls[0]);
                string copy = Global.Project.BackgroundMusic.AudioPath;
                // The copy's name is joined with a backslash onto ProjectTempPath.
                Assert.Equal(Global.Project.ProjectTempPath + @"\projectVoice.mp3", copy);
                Assert.Equal(new byte[] { 7, 7, 7 }, File.ReadAllBytes(copy));
                Assert.Equal(copy, label.Text);

                // The status bar's second control clears both the project's music and the label.
                Ui.Click(editor, StatusBar.DUIControls[1]);
                Assert.Null(Global.Project.BackgroundMusic);
                Assert.Equal("", label.Text);
            });
        }
    }
}
