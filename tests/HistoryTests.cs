/*
 * Tests the undo history in two ways: first a bare HistoryRecords stack on its own, then Ctrl+Z in
 * the scene panel. The scene panel tests run through the shared program fixture on its UI thread.
 * The constructor gives every fact a fresh empty project, so scenes made by earlier tests do not
 * show up in these counts.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BelveVo;
using GlobalPublic;
using MMHistoryRecordsModule;
using ModuleCreator;
using Xunit;

namespace Tests
{
    [Collection("Program")]
    public class HistoryTests
    {
        private readonly ProgramFixture program;

        public HistoryTests(ProgramFixture program)
        {
            this.program = program;
            program.NewProject();
        }

        [Fact]
        public void TheNewestStepIsUndoneFirstAndAnIndexReadsWithoutTakingIt()
        {
            var history = new HistoryRecords();
            var done = new List<string>();
            // Popping an empty history gives null, and running the top of an empty history does
            // not throw.
            Assert.Null(history.PopHisRecord());
            history.DoHisRecord();
            foreach (var name in new[] { "a", "b", "c" })
            {
                history.PushHisRecord(name, () => done.Add(name));
            }
            // This runs "c". Because the pop that follows gives "b", running the top also takes it
            // off the stack.
            history.DoHisRecord();
            history.PopHisRecord().OperateAction();
            Assert.Equal(new[] { "c", "b" }, done);
            // Running by index and reading by index both run "a". Index 1 is empty afterwards, so
            // "a" is the only record left.
            history.DoHisRecord(0);
            history.GetHisRecord(0).OperateAction();
            Assert.Equal(new[] { "c", "b", "a", "a" }, done);
            Assert.Null(history.GetHisRecord(1));
            // The class's own Instance and the creator's Instance are one object.
            Assert.Same(HistoryRecords.Instance, HistoryRecordsCreator.Instance);
        }

        [Fact]
        public void CtrlZInTheScenePanelUndoesAddingDeletingAndClearingScenes()
        {
            string red = TestEnvironment.Picture("red.png", 48, 64, Color.Red);
            program.Run(() =>
            {
                var editor = FmSence.Instance.Controls.OfType<SenceEditor>().Single();
                // The editor's third DUI control is the scene container, which is used below for
                // clearing.
                var container = (SenceContainer)editor.DUIControls[2];
                System.Action undo = () => Ui.Undo(editor);
                FmSence.Instance.CreateSence(red);
                // Undoing the only creation leaves the project with no current scene.
                undo();
                Assert.Null(Global.Project.CurrentSence);
                for (int i = 0; i < 5; i++)
                {
                    FmSence.Instance.CreateSence(red);
                }
                var scenes = Global.Project.Sences.Cast<ESence>().ToList();
                // Both the panel's scenes and the project's list must match the expected scenes in
                // order.
                System.Action<IEnumerable<ESence>> shows = expected =>
                {
                    Assert.Equal(expected, editor.SEProject.SESences.Select(s => s.eSence));
                    Assert.Equal(expected, Global.Project.Sences);
                };

                // Undoing the fifth creation leaves the first four.
                undo();
                shows(scenes.Take(4));
                // Deleting scenes 0 and 2 leaves 1 and 3, and one undo puts both back in their
                // places.
                ProgramFixture.DeleteScenes(0, 2);
                shows(new[] { scenes[1], scenes[3] });
                undo();
                shows(scenes.Take(4));
                ProgramFixture.DeleteScenes(0, 2, 3);
                undo();
                shows(scenes.Take(4));
                ProgramFixture.DeleteScenes(0);
                undo();
                shows(scenes.Take(4));
                // Clearing the container empties the project, and one undo restores all four
                // scenes.
                container.CleanSence();
                Assert.Empty(Global.Project.Sences);
                undo();
                shows(scenes.Take(4));
            });
        }
    }
}
