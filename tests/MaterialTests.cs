/*
 * Drives the material library panel inside the shared program. Every step runs on the UI thread
 * through the fixture. The checks cover importing pictures into the library, keeping them across a
 * restart, deleting one or all of them, and adding a library picture to the selected scene. The
 * constructor starts each fact with a new project and an empty library. PicturesAfterRestart
 * builds a second panel that reloads the library from its saved records, which shows what a
 * restarted program would find.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BelveVo;
using GlobalPublic;
using MMMaterialV2Module;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The material library inside the main window.
    /// </summary>
    [Collection("Program")]
    public class MaterialTests
    {
        private readonly ProgramFixture program;
        /// <summary>
        /// This field is not readonly because it is assigned inside the lambda, and a readonly
        /// field can only be set in the constructor body itself.
        /// </summary>
        private MaterialsDisplay display;

        public MaterialTests(ProgramFixture program)
        {
            this.program = program;
            program.NewProject();
            program.Run(() =>
            {
                display = FmMaterial.Instance.Controls.OfType<MaterialsDisplay>().Single();
                // Emptying the library first lets the counts below start at zero.
                display.ClearPicture();
            });
        }

        /// <summary>
        /// Item 0 of the toolbar imports pictures and item 1 clears the library.
        /// </summary>
        private DirectUI.Controls.DUIToolBar ToolBar { get { return (DirectUI.Controls.DUIToolBar)display.DUIControls[0]; } }
        private PictureContainer Pictures { get { return (PictureContainer)display.DUIControls[1]; } }

        /// <summary>
        /// A new panel reads the library from disk when Loaded is called, and does not use the
        /// panel already in memory.
        /// </summary>
        private static PictureContainer PicturesAfterRestart()
        {
            var panel = new FmMaterial();
            panel.Loaded();
            return (PictureContainer)panel.Controls.OfType<MaterialsDisplay>().Single().DUIControls[1];
        }

        private void Import(params string[] pictures)
        {
            // The dialog's answer is queued before the click, because the click opens the file
            // dialog.
            Ui.AnswerFileDialog(pictures);
            Ui.Click(display, ToolBar.Items[0]);
        }

        [Fact]
        public void ImportedPicturesAreCopiedIntoTheLibraryAndBackAfterARestart()
        {
            string green = TestEnvironment.Picture("green.png", 30, 20, Color.Green);
            string gray = TestEnvironment.Picture("gray.png", 20, 30, Color.Gray);
            program.Run(() =>
            {
                Import(green, gray);
                Assert.Equal(2, Pictures.Pictures.Count);
                var records = MaterialLoader.LoadFromXML().Materials;
                Assert.Equal(2, records.Count);
                string library = MMtoolsConfig.LoadFromXML().MaterialsPath;
                Assert.All(records, r => Assert.StartsWith(library, r.ImagePath));
                // Imported pictures are stored under new names in the library folder, not under
                // their source names.
                Assert.DoesNotContain(records, r => r.ImagePath.EndsWith("green.png"));
                // Records keep the import order: green first, then gray.
                Assert.Equal(File.ReadAllBytes(green), File.ReadAllBytes(records[0].ImagePath));
                Assert.Equal(File.ReadAllBytes(gray), File.ReadAllBytes(records[1].ImagePath));

                Assert.Equal(records.Select(r => r.ImagePath), PicturesAfterRestart().Pictures.Select(p => p.ImagePath));
            });
        }

        [Fact]
        public void TheClearButtonRemovesThumbnailsFilesAndRecords()
        {
            string green = TestEnvironment.Picture("green.png", 30, 20, Color.Green);
            program.Run(() =>
            {
                // The same file imported three times gives three thumbnails, so two remain after
                // deleting one.
                Import(green, green, green);
                // A clicked thumbnail is the selected one that is deleted.
                var kept = Pictures.Pictures.Skip(1).ToList();
                Ui.Click(display, Pictures.Pictures[0]);
                display.DeleteSelectPicture();
                Assert.Equal(kept, Pictures.Pictures);
                Assert.Equal(2, MaterialLoader.LoadFromXML().Materials.Count);
                // The paths are captured before clearing so that their deletion can be checked
                // afterwards.
                var files = MaterialLoader.LoadFromXML().Materials.Select(r => r.ImagePath).ToList();
                Ui.Click(display, ToolBar.Items[1]);
                Assert.Equal(0, Pictures.Pictures.Count);
                Assert.Empty(MaterialLoader.LoadFromXML().Materials);
                Assert.All(files, f => Assert.False(File.Exists(f)));
                Assert.Equal(0, PicturesAfterRestart().Pictures.Count);
            });
        }

        [Fact]
        public void DoubleClickingAThumbnailAddsItToTheSelectedSceneOnly()
        {
            string green = TestEnvironment.Picture("green.png", 30, 20, Color.Green);
            string red = TestEnvironment.Picture("red.png", 48, 64, Color.Red);
            program.Run(() =>
            {
                var selected = new List<EMaterial>();
                FmMaterial.Instance.MaterialSelected += selected.Add;
                Import(green);
                Ui.DoubleClick(display, Pictures.Pictures[0]);
                // With no scene in the project, a double click adds nothing and raises no
                // MaterialSelected.
                Assert.Empty(selected);

                FmSence.Instance.CreateSence(red);
                var sence = Global.Project.CurrentSence;
                Ui.DoubleClick(display, Pictures.Pictures[0]);
                // The handler is removed before the asserts, so a failing assert cannot leave it
                // attached to the shared panel.
                FmMaterial.Instance.MaterialSelected -= selected.Add;

                var material = sence.Materials.Cast<EMaterial>().Single();
                Assert.Equal(new[] { material }, selected);
                Assert.Equal(File.ReadAllBytes(green), File.ReadAllBytes(material.ImagePath));
                // The scene's material uses a copy in the project's material temp folder, not the
                // library file.
                Assert.StartsWith(Global.Project.MaterialTempDirectory, material.ImagePath);
            });
        }
    }
}
