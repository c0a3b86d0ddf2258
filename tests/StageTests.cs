/*
 * Checks the main window's stage, a canvas editor, against a scene holding a 300 by 200 and a 100
 * by 150 material added through the library. Tests move the timeline's cursor by clicking its
 * ruler, then drag or click the EditablePicture found for a material. Afterwards they compare the
 * material's key frames or tween frames with the picture's bounds. The stage, timeline and canvas
 * form are reached through static Instance members, so each test works on whatever scene its own
 * constructor made current.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelveVo;
using DirectUI.Core;
using GlobalPublic;
using MMCanvasV2Module;
using MMPropertiesModule;
using TalviZo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stage inside the main window, with a scene holding two materials from the library.
    /// </summary>
    [Collection("Program")]
    public class StageTests
    {
        private readonly ProgramFixture program;
        private CanvasEditor stage;
        private TimeLineEditor timeLine;
        private ESence sence;
        private EMaterial big, small;

        public StageTests(ProgramFixture program)
        {
            this.program = program;
            program.NewProject();
            string scene = TestEnvironment.Picture("stage.png", 48, 64, Color.Yellow);
            string green = TestEnvironment.Picture("big.png", 300, 200, Color.Green);
            string gray = TestEnvironment.Picture("small.png", 100, 150, Color.Gray);
            program.Run(() =>
            {
                stage = FmCanvas.Instance.Controls.OfType<CanvasEditor>().Single();
                timeLine = FmTimeLineEditor.Instance.Controls.OfType<TimeLineEditor>().Single();
                FmSence.Instance.CreateSence(scene);
                sence = Global.Project.CurrentSence;
                big = ProgramFixture.AddMaterial(green);
                small = ProgramFixture.AddMaterial(gray);
            });
        }

        private EditablePicture Picture(EMaterial material)
        {
            // Single throws unless exactly one canvas material wraps the given model material.
            return FmCanvas.Instance.CSence.CMaterials.Single(m => m.eMaterial == material).EditablePicture;
        }

        private void MoveCursorTo(int frame)
        {
            // Each frame is 9 px wide on the ruler and +4 lands inside the cell, so frame 3 is
            // clicked at x 31.
            Ui.Click(timeLine, timeLine.DUIControls[0].DUIControls[1], new Point(frame * 9 + 4, 10));
        }

        [Fact]
        public void TheStageShowsTheSceneAndItsMaterialsAtTheTimelinesFrame()
        {
            program.Run(() =>
            {
                Assert.NotNull(stage.Canvas.SenceImage);
                Assert.Equal(new Rectangle(0, 0, 300, 200), Picture(big).Bounds);
                Assert.Equal(new Rectangle(0, 0, 100, 150), Picture(small).Bounds);
                Assert.True(Picture(big).Visible);
                // The materials' first key frames last one frame only.
                MoveCursorTo(3);
                Assert.False(Picture(big).Visible);
                MoveCursorTo(0);
                Assert.True(Picture(big).Visible);
            });
        }

        [Fact]
        public void DraggingAPictureSetsItsKeyFrameAndSnapsToAnotherPicturesEdge()
        {
            program.Run(() =>
            {
                // The scene's thumbnail in the scene panel; a changed Image shows the scene was
                // redrawn after the drag.
                var thumbnail = (DirectUI.Controls.DUIPictureBox)FmSence.Instance.Controls.OfType<SenceEditor>().Single().SEProject.SESences.Single().DUIControls[1];
                var image = thumbnail.Image;
                // 5 pixels short of the big picture's right edge, so it snaps there.
                Ui.Drag(stage, Picture(small), new Point(50, 50), new Point(50 + 295, 50 + 40));
                // The key frame takes the snapped x of 300 rather than 295, while y 40 is left as
                // dragged.
                Assert.Equal(new Rectangle(300, 40, 100, 150), small.KeyFrames[0].Bounds);
                Assert.NotSame(image, thumbnail.Image);

                // The focused picture's handles resize it.
                Ui.Drag(stage, Picture(small), new Point(97, 147), new Point(97 + 20, 147 + 10));
                // Grabbed 3 px inside the bottom-right corner of the 100 by 150 picture, a drag of
                // 20 by 10 gives 120 by 160 and leaves the location at 300, 40.
                Assert.Equal(new Size(120, 160), small.KeyFrames[0].Size);

                Ui.Key(stage, Keys.Right);
                Ui.Key(stage, Keys.Down);
                // Each arrow key moves the picture one pixel, so 300, 40 becomes 301, 41.
                Assert.Equal(new Point(301, 41), Picture(small).Bounds.Location);
            });
        }

        [Fact]
        public void MovingAPictureInsideATweenMakesATweenFrame()
        {
            program.Run(() =>
            {
                var row = timeLine.TLSence.TLMaterials.Single(m => m.eMaterial == big);
                // Grabbing the bar at x 7, its right edge, and dragging four cells lengthens the
                // one-frame key frame to five frames, giving the tween room.
                Ui.Drag(timeLine, row.TLKeyFrames[0], new Point(7, 10), new Point(7 + 4 * 9, 10));
                Ui.Click(timeLine, row.TLKeyFrames[0], new Point(4, 10), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(TLKeyFrame), "创建补间动画");
                var created = new List<ETweenFrame>();
                Action<ETweenFrame> onCreated = created.Add;
                // Kept in a variable so the same handler is removed; the canvas form outlives this
                // test.
                FmCanvas.Instance.TweenFrameCreated += onCreated;

                MoveCursorTo(2);
                Ui.Drag(stage, Picture(big), new Point(150, 100), new Point(150 + 60, 100 + 30));
                FmCanvas.Instance.TweenFrameCreated -= onCreated;

                var tween = big.KeyFrames[0].TweenAnimation;
                var frame = tween.TweenFrames.Cast<ETweenFrame>().Single();
                Assert.Equal(new[] { frame }, created);
                Assert.Equal(new Point(60, 30), frame.Location);
                Assert.Equal(2, frame.ZIndex);
                // The key frame itself keeps its place; the timeline shows the new frame.
                Assert.Equal(Point.Empty, big.KeyFrames[0].Location);
                Assert.Single(row.TLKeyFrames[0].TLTweenAnimation.TLTweenFrames);

                // A second move there; Ctrl+Z at frame 0 puts the tween frame back, one move at a
                // time, and leaves frame 0 as it was.
                Ui.Drag(stage, Picture(big), new Point(150, 100), new Point(150 + 20, 100 + 20));
                MoveCursorTo(0);
                Ui.Undo(stage);
                // 60, 30 is the first move's place, restored from the second move's 80, 50.
                Assert.Equal(new Point(60, 30), frame.Location);
                Assert.Equal(Point.Empty, big.KeyFrames[0].Location);
                Assert.Equal(Point.Empty, Picture(big).Bounds.Location);
                Ui.Undo(stage);
                // The second undo takes back the first move, leaving the tween frame at the
                // origin, where frame 2 then shows the picture too.
                Assert.Equal(Point.Empty, frame.Location);
                MoveCursorTo(2);
                Assert.Equal(Point.Empty, Picture(big).Bounds.Location);
            });
        }

        [Fact]
        public void FocusingAPictureShowsItsPropertiesAndCtrlZPutsTheLastMoveBack()
        {
            program.Run(() =>
            {
                Ui.Click(stage, Picture(big), new Point(150, 100));
                var grid = FmProperties.Instance.Controls.OfType<PropertyGrid>().Single();
                // The property grid edits the EditablePicture itself, not the model material.
                Assert.Same(Picture(big), grid.SelectedObject);

                Ui.Drag(stage, Picture(big), new Point(150, 100), new Point(150 + 70, 100 + 80));
                // With no tween, a move at frame 0 goes straight into the first key frame.
                Assert.Equal(new Point(70, 80), big.KeyFrames[0].Location);
                // A single undo restores both the model and the picture on the stage.
                Ui.Undo(stage);
                Assert.Equal(Point.Empty, big.KeyFrames[0].Location);
                Assert.Equal(Point.Empty, Picture(big).Bounds.Location);
            });
        }
    }
}
