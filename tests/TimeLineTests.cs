/*
 * Exercises the timeline editor through simulated clicks, drags and context-menu choices, then
 * checks both the scene's model (materials, key frames, tweens, audios) and the timeline's own
 * rows and bars. Each test starts from a new project with one scene, adds materials through
 * ProgramFixture.AddMaterial, and finds rows by their model material. Listen hooks the timeline
 * form's events into this instance's list, and tests clear it just before the step they check so
 * that setup events don't count. Positions follow the ruler's 9 px per frame: a cell is hit at x
 * frame * 9 + 4, and a key frame bar is grabbed at x 1 for its left edge, 4 to move it and 7 for
 * its right edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelveVo;
using DirectUI.Controls;
using DirectUI.Controls.ScrollBar;
using DirectUI.Core;
using GlobalPublic;
using NAudio.Wave;
using TalviZo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The timeline inside the main window, with a scene from the scene panel and materials
    /// double-clicked in the material library.
    /// </summary>
    [Collection("Program")]
    public class TimeLineTests
    {
        private readonly ProgramFixture program;
        private TimeLineEditor editor;
        private ESence sence;
        /// <summary>
        /// Filled by the handlers Listen adds, one list per test instance.
        /// </summary>
        private readonly List<string> events = new List<string>();

        public TimeLineTests(ProgramFixture program)
        {
            this.program = program;
            program.NewProject();
            string picture = TestEnvironment.Picture("scene.png", 48, 64, Color.Red);
            program.Run(() =>
            {
                editor = FmTimeLineEditor.Instance.Controls.OfType<TimeLineEditor>().Single();
                FmSence.Instance.CreateSence(picture);
                sence = Global.Project.CurrentSence;
            });
            Listen();
        }

        private TLSence TLSence { get { return editor.TLSence; } }

        private EMaterial AddMaterial(Color color)
        {
            // Pictures are named after the colour, so each colour used gets its own 30 by 20 file.
            return ProgramFixture.AddMaterial(TestEnvironment.Picture(color.Name + ".png", 30, 20, color));
        }

        private TLMaterial Row(EMaterial material)
        {
            return TLSence.TLMaterials.Single(m => m.eMaterial == material);
        }

        /// <summary>
        /// Records the timeline's events for this test; the handlers stay, writing to this test's
        /// list only.
        /// </summary>
        private void Listen()
        {
            var form = FmTimeLineEditor.Instance;
            form.FrameSelectedIndexChanged += i => events.Add("Frame " + i);
            form.MaterialCreated += m => events.Add("MaterialCreated");
            form.MaterialIndexChanged += m => events.Add("MaterialIndexChanged");
            form.MaterialDeleted += m => events.Add("MaterialDeleted");
            form.KeyFrameCreated += k => events.Add("KeyFrameCreated");
            form.KeyFrameChanged += k => events.Add("KeyFrameChanged");
            form.KeyFrameDeleted += k => events.Add("KeyFrameDeleted");
            form.TweenFrameDeleted += k => events.Add("TweenFrameDeleted");
        }

        [Fact]
        public void SelectingASceneShowsItsMaterialsAndANewMaterialGetsAKeyFrameAtFrameZero()
        {
            program.Run(() =>
            {
                events.Clear();
                var first = AddMaterial(Color.Green);
                var second = AddMaterial(Color.Blue);
                // Only MaterialCreated entries are compared, so any other events raised while
                // adding are ignored.
                Assert.Equal(new[] { "MaterialCreated", "MaterialCreated" }, events.Where(e => e == "MaterialCreated"));
                var keyFrame = second.KeyFrames.Single();
                Assert.Equal(0, keyFrame.StartTime);
                // One frame long: at 25 frames a second, 1000 / 25 is 40 ms.
                Assert.Equal(1000 / sence.FPS, keyFrame.EndTime);

                FmSence.Instance.CreateSence(TestEnvironment.Picture("other.png", 48, 64, Color.Blue));
                // The new scene leaves the timeline with no rows until the first scene is selected
                // again.
                Assert.Equal(0, TLSence.TLMaterials.Count);
                FmSence.Instance.CurrentSence = sence;
                Assert.Equal(new[] { first, second }, TLSence.TLMaterials.Select(m => m.eMaterial));
                var bar = Row(second).TLKeyFrames.Single();
                // The one-frame key frame is one 9 px cell wide at the row's start.
                Assert.Equal(new Rectangle(0, 0, 9, 19), bar.Bounds);
            });
        }

        [Fact]
        public void ClickingTheRulerMovesTheCursorToThatFrame()
        {
            program.Run(() =>
            {
                events.Clear();
                var ruler = editor.DUIControls[0].DUIControls[1];
                // x 49 is inside cell 5.
                Ui.Click(editor, ruler, new Point(5 * 9 + 4, 10));
                Assert.Equal(5, editor.CurrentFrameIndex);
                Assert.Equal(new[] { "Frame 5" }, events);

                // Scrolled sideways, the frame under the mouse counts from the scrolled start.
                AddMaterial(Color.Green);
                var bar = editor.DUIControls[1].DUIControls.OfType<DUIHScrollBar>().Single();
                // A click near the right end scrolls right. The loop at the end scrolls back, so
                // the shared editor is left at its start for later tests.
                Ui.Click(editor, bar, new Point(bar.Width - 2, 4));
                // Integer division: with the bar at, say, 18, (49 + 18) / 9 is 7.
                int frame = (5 * 9 + 4 + bar.Value) / 9;
                Assert.True(bar.Value > 0);
                events.Clear();
                Ui.Click(editor, ruler, new Point(5 * 9 + 4, 10));
                Assert.Equal(frame, editor.CurrentFrameIndex);
                Assert.Equal(new[] { "Frame " + frame }, events);
                int mouseX = ruler.PointToScreen(new Point(5 * 9 + 4, 10)).X - editor.PointToScreen(Point.Empty).X;
                // The cursor's X and mouseX are both in editor coordinates, and must be within one
                // cell of each other.
                Assert.InRange(mouseX - editor.DUIControls.OfType<DUICursor>().Single().X, -9, 9);
                while (bar.Value > 0)
                {
                    Ui.Click(editor, bar, new Point(1, 4));
                }
            });
        }

        [Fact]
        public void KeyFramesAreInsertedMovedResizedBetweenTheirNeighboursAndDeleted()
        {
            program.Run(() =>
            {
                var material = AddMaterial(Color.Green);
                var row = Row(material);
                var track = row.EditorItem.FrameEditorItem;
                var thumbnail = (DUIPictureBox)FmSence.Instance.Controls.OfType<SenceEditor>().Single().SEProject.SESences.Single(s => s.eSence == sence).DUIControls[1];
                var image = thumbnail.Image;
                events.Clear();
                // Right-clicks frame 10 of the material's track; the inserted key frame lasts one
                // frame, 400 to 440 ms.
                Ui.Click(editor, track, new Point(10 * 9 + 4, 10), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(FrameEditorItem), "插入关键帧");
                Assert.Equal("KeyFrameCreated", events.Last());
                events.Clear();
                // The scene thumbnail was redrawn for the new key frame.
                Assert.NotSame(image, thumbnail.Image);
                var inserted = material.KeyFrames[1];
                Assert.Equal(new[] { 400, 440 }, new[] { inserted.StartTime, inserted.EndTime });

                var bar = row.TLKeyFrames[1];
                Ui.Drag(editor, bar, new Point(4, 10), new Point(4 + 20, 10));
                // 20 px is two whole cells, so the bar moves from frame 10 to 12, or 480 to 520
                // ms.
                Assert.Equal(12 * 9, bar.X);
                Assert.Equal(new[] { 480, 520 }, new[] { inserted.StartTime, inserted.EndTime });
                Ui.Drag(editor, bar, new Point(4, 10), new Point(4 - 300, 10));
                // A 300 px move left stops at the first key frame's right edge, frame 1, so the
                // bars don't overlap; the times become 40 to 80.
                Assert.Equal(row.TLKeyFrames[0].Right, bar.X);
                Ui.Drag(editor, bar, new Point(7, 10), new Point(7 + 2 * 9, 10));
                // Grabbed at x 7, the right edge moves two cells, so the end goes from 80 to 160.
                Assert.Equal(new[] { 40, 160 }, new[] { inserted.StartTime, inserted.EndTime });
                // Frames 10 to 12; its left edge dragged 40 px left starts it at frame 5 and keeps
                // its end.
                Ui.Drag(editor, bar, new Point(4, 10), new Point(4 + 9 * 9, 10));
                Ui.Drag(editor, bar, new Point(1, 10), new Point(1 - 40, 10));
                Assert.Equal(new[] { 200, 520 }, new[] { inserted.StartTime, inserted.EndTime });
                // Moved after a resize, or by part of a cell, it keeps its length.
                Ui.Drag(editor, bar, new Point(4, 10), new Point(4 + 22, 10));
                // 22 px moves two cells: 200 to 520 becomes 280 to 600, keeping the resized
                // length.
                Assert.Equal(new[] { 280, 600 }, new[] { inserted.StartTime, inserted.EndTime });
                Ui.Drag(editor, bar, new Point(bar.Width - 1, 10), new Point(bar.Width - 1 + 22, 10));
                Ui.Drag(editor, bar, new Point(4, 10), new Point(4 + 5, 10));
                // The right edge gains two cells, to 680; the 5 px move is under one cell and
                // leaves the start at 280.
                Assert.Equal(new[] { 280, 680 }, new[] { inserted.StartTime, inserted.EndTime });
                // The eight drags above are checked against exactly seven KeyFrameChanged events.
                Assert.Equal(7, events.Count(e => e == "KeyFrameChanged"));

                Ui.Click(editor, bar, new Point(4, 10), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(TLKeyFrame), "删除关键帧");
                // Deleting removes the key frame from both the model and the row.
                Assert.Single(material.KeyFrames);
                Assert.Single(row.TLKeyFrames);
                Assert.Equal("KeyFrameDeleted", events.Last());

                // One inserted before the first key frame comes first.
                Ui.Drag(editor, row.TLKeyFrames[0], new Point(4, 10), new Point(4 + 4 * 9, 10));
                Ui.Click(editor, track, new Point(1 * 9 + 4, 10), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(FrameEditorItem), "插入关键帧");
                // Key frames stay in time order: the new one at 40 ms comes before the moved first
                // one at 160 ms.
                Assert.Equal(new[] { 40, 160 }, material.KeyFrames.Select(k => k.StartTime));
            });
        }

        [Fact]
        public void TheKeyFrameMenuCreatesAndDeletesTweensAndTweenFrames()
        {
            program.Run(() =>
            {
                var material = AddMaterial(Color.Green);
                var row = Row(material);
                var keyFrame = material.KeyFrames[0];
                events.Clear();
                // Lengthened to five frames, 0 to 200 ms, so the tween has frames to span.
                Ui.Drag(editor, row.TLKeyFrames[0], new Point(7, 10), new Point(7 + 4 * 9, 10));
                Ui.Click(editor, row.TLKeyFrames[0], new Point(4, 10), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(TLKeyFrame), "创建补间动画");
                Assert.NotNull(keyFrame.TweenAnimation);

                // A tween frame at frame 3, as the stage makes one.
                var tweenFrame = new ETweenFrame();
                keyFrame.TweenAnimation.TweenFrames.Add(tweenFrame);
                // 120 ms at 25 frames a second, which is frame 3.
                tweenFrame.TimePoint = 3 * 1000 / sence.FPS;
                // The tween frame was added to the model directly, so the bar is rebuilt to show
                // it before it can be right-clicked.
                row.TLKeyFrames[0].ResetTLKeyFrame();
                Ui.Click(editor, row.TLKeyFrames[0], new Point(3 * 9 + 4, 10), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(TLKeyFrame), "删除补间帧");
                Assert.Equal(0, keyFrame.TweenAnimation.TweenFrames.Count);
                Assert.Contains("TweenFrameDeleted", events);

                Ui.Click(editor, row.TLKeyFrames[0], new Point(4, 10), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(TLKeyFrame), "删除补间动画");
                Assert.Null(keyFrame.TweenAnimation);
            });
        }

        [Fact]
        public void TheRowMenuReordersAndDeletesMaterialsAndTheBottomBarDeletesTheSelectedOne()
        {
            program.Run(() =>
            {
                EMaterial a = AddMaterial(Color.Green), b = AddMaterial(Color.Blue), c = AddMaterial(Color.Gray);
                Action<EMaterial, string> choose = (m, text) =>
                {
                    // x 60 on the row's operation panel opens its menu, and the choice is matched
                    // by its text.
                    Ui.Click(editor, Row(m).FrameOperaPanel, new Point(60, 10), MouseButtons.Right);
                    Ui.ChooseFromMenu(typeof(OperaItem), text);
                };
                events.Clear();
                choose(a, "移动到最顶层");
                // Each assertion shows one choice's effect on list order; this one takes a from
                // first to last.
                Assert.Equal(new[] { b, c, a }, sence.Materials);
                choose(a, "下移一层");
                Assert.Equal(new[] { b, a, c }, sence.Materials);
                choose(b, "上移一层");
                Assert.Equal(new[] { a, b, c }, sence.Materials);
                choose(c, "移动到最底层");
                Assert.Equal(new[] { c, a, b }, sence.Materials);
                // After the reorders, ZIndex matches each material's list position.
                Assert.Equal(new[] { 0, 1, 2 }, sence.Materials.Select(m => m.ZIndex));
                Assert.Equal(sence.Materials, TLSence.TLMaterials.Select(m => m.eMaterial));
                // One event per reorder.
                Assert.Equal(4, events.Count(e => e == "MaterialIndexChanged"));

                choose(a, "删除");
                Assert.Equal(new[] { c, b }, sence.Materials);
                Ui.Click(editor, Row(b).FrameOperaPanel, new Point(60, 10));
                // b was selected by the click above, and the bottom bar's second control deletes
                // the selected material.
                Ui.Click(editor, editor.DUIControls[1].DUIControls[1]);
                Assert.Equal(new[] { c }, sence.Materials);
                Assert.Equal(new[] { c }, TLSence.TLMaterials.Select(m => m.eMaterial));
                // One deletion came from the menu and one from the bottom bar.
                Assert.Equal(2, events.Count(e => e == "MaterialDeleted"));
            });
        }

        [Fact]
        public void TheEyeHidesAndShowsAMaterial()
        {
            program.Run(() =>
            {
                var material = AddMaterial(Color.Green);
                // Single expects exactly one visibility check box per row.
                var eye = Row(material).FrameOperaPanel.DUIControls.OfType<DUICheckBoxVisible>().Single();
                Ui.Click(editor, eye);
                Assert.False(material.Visible);
                Ui.Click(editor, eye);
                Assert.True(material.Visible);
            });
        }

        [Fact]
        public void AnAudioClipIsAddedAsLongAsItsFileAndDeleted()
        {
            string clip = Path.Combine(TestEnvironment.Folder("Pictures"), "second.wav");
            // 8000 samples a second, one byte each, mono: the 8000 bytes written are one second of
            // sound.
            using (var writer = new WaveFileWriter(clip, new WaveFormat(8000, 8, 1)))
            {
                writer.Write(new byte[8000], 0, 8000);
            }
            program.Run(() =>
            {
                var material = AddMaterial(Color.Green);
                var row = Row(material);
                // Queued before the click that opens the file dialog, which is then answered with
                // the clip's path.
                Ui.AnswerFileDialog(clip);
                Ui.Click(editor, row.EditorItem.AudioEditorItem, new Point(40, 4), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(AudioEditorItem), "添加音频");

                var audio = material.Audios.Cast<EAudio>().Single();
                // The content at AudioPath matches the chosen file byte for byte.
                Assert.Equal(File.ReadAllBytes(clip), File.ReadAllBytes(audio.AudioPath));
                // One second at the scene's 25 frames a second, 9 pixels a frame.
                Assert.Equal(25 * 9, row.TLAudios.Single().Width);

                Ui.Click(editor, row.TLAudios.Single(), new Point(10, 4), MouseButtons.Right);
                Ui.ChooseFromMenu(typeof(TLAudio), "删除音频");
                Assert.Equal(0, material.Audios.Count);
                // Deleting removes the clip from both the model and the row.
                Assert.Equal(0, row.TLAudios.Count);
            });
        }
    }
}
