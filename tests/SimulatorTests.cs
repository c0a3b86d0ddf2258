/*
 * Drives the scene simulator end to end against a project with two scenes, the first holding one
 * material whose key frames, tween and audio clip give known frame states. The constructor builds
 * that project through the scene form and model objects. One test checks the conversion to timed
 * states directly. The other opens the simulator from the view menu, clicks the bottom bar's
 * buttons, and reads the screen's frames and its private loading and playing flags by reflection.
 * Most steps that start playback are followed by WaitForPlayback before the next assertions.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelveVo;
using Common;
using GlobalPublic;
using JSonEntity;
using MMSimulatorModule;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The simulator, opened from the main window's 视图 menu.
    /// </summary>
    [Collection("Program")]
    public class SimulatorTests
    {
        private readonly ProgramFixture program;
        /// <summary>
        /// Set inside the constructor's program.Run. first carries the material; second has only a
        /// picture, so it plays as a single frame.
        /// </summary>
        private ESence first, second;
        private EMaterial material;

        public SimulatorTests(ProgramFixture program)
        {
            this.program = program;
            // xUnit builds a new instance for each test, so every test starts from a fresh project
            // with its own scenes.
            program.NewProject();
            string red = TestEnvironment.Picture("red.png", 48, 64, Color.Red);
            string blue = TestEnvironment.Picture("blue.png", 48, 64, Color.Blue);
            string green = TestEnvironment.Picture("green.png", 30, 20, Color.Green);
            string clip = Path.Combine(TestEnvironment.Folder("Pictures"), "clip.mp3");
            File.WriteAllBytes(clip, new byte[] { 1, 2, 3, 4 });
            program.Run(() =>
            {
                FmSence.Instance.CreateSence(red);
                FmSence.Instance.CreateSence(blue);
                first = Global.Project.Sences[0];
                second = Global.Project.Sences[1];
                // A material with a key frame of five frames tweening from (0,0) to (40,0) at its
                // frame 4, then a one-frame key frame at (100,100) at 400 ms.
                material = new EMaterial { ImagePath = green };
                first.Materials.Add(material);
                var moving = new EKeyFrame { StartTime = 0, EndTime = 200 };
                material.KeyFrames.Add(moving);
                moving.TweenAnimation = new ETweenAnimation();
                var tweenFrame = new ETweenFrame { X = 40, Width = 30, Height = 20, Opacity = 255 };
                moving.TweenAnimation.TweenFrames.Add(tweenFrame);
                tweenFrame.TimePoint = 160;
                // 400 to 440 ms is frame 10 to 11, which leaves frames 5 to 9 as the gap where the
                // material is hidden.
                material.KeyFrames.Add(new EKeyFrame { StartTime = 400, EndTime = 440, X = 100, Y = 100 });
                // StartTime 80 stays in milliseconds through the conversion, as the first test's
                // audio assertion shows.
                material.Audios.Add(new EAudio { AudioPath = clip, StartTime = 80 });
            });
        }

        /// <summary>
        /// Reads a non-public instance field declared on the owner's runtime type. If no such field
        /// exists, GetField returns null and the cast call throws, so a renamed field fails loudly
        /// instead of reading false.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private MobileScreen Screen
        {
            // Single throws unless the simulator form holds exactly one MobileScreen; the test
            // reads it again after the form is reopened.
            get { return FmMobileSimlutar.Instance.Controls.OfType<MobileScreen>().Single(); }
        }

        /// <summary>
        /// Until the scene has been loaded and played to its end; checked again a little later, as
        /// playing starts just after loading ends.
        /// </summary>
        private void WaitForPlayback()
        {
            // PlayFrameCount > 0 keeps a screen that has loaded nothing yet from counting as
            // ended.
            Func<bool> ended = () => !Field<bool>(Screen, "isLoading") && !Field<bool>(Screen, "isPlaying") && Screen.PlayFrameCount > 0;
            do
            {
                Ui.WaitUntil(ended);
                System.Threading.Thread.Sleep(150);
            }
            while (!ended());
        }

        [Fact]
        public void AScenesKeyFramesAndTweenFramesBecomeTimedStates()
        {
            // Converts the model without opening the simulator, so these checks need no waiting.
            var scene = JSonSence.LoadFromESence(first);
            Assert.Equal(first.ImagePath, scene.BackPic);
            var animates = scene.MFrame.Single().Animate;
            // Times in 40 ms units: the tween's start and frame, hidden from the end of the first
            // key frame to just before the second, the second, hidden after its end.
            Assert.Equal(new float[] { 0, 4, 5, 9, 10, 11 }, animates.Select(a => a.Stime));
            // X follows the tween to 40 at frame 4, holds 40 while hidden, then jumps to the
            // second key frame's 100.
            Assert.Equal(new[] { 0, 40, 40, 100, 100, 100 }, animates.Select(a => a.X));
            Assert.Equal(new[] { 255, 255, 0, 0, 255, 0 }, animates.Select(a => a.Opacity));
            // Audio Stime stays in milliseconds: 80, not the 2 that 40 ms units would give.
            Assert.Equal(new[] { 80 }, scene.MFrame.Single().Audios.Select(a => a.Stime));

            // A hidden material contributes no frame entry at all, rather than one with zero
            // opacity.
            material.Visible = false;
            Assert.Empty(JSonSence.LoadFromESence(first).MFrame);
        }

        [Fact]
        public void TheSimulatorPlaysTheCurrentSceneAndGoesToOtherScenes()
        {
            program.Run(() => FmSence.Instance.CurrentSence = first);
            program.ClickViewMenu("menuSimlutar");
            WaitForPlayback();
            var screen = Screen;
            var bar = screen.Controls.OfType<BottomControlPanel>().Single();
            PPCAudio audio = null;
            program.Run(() =>
            {
                // Integer arithmetic: 480 / 3 * 2 + 4 is 324, and 640 / 3 * 2 + 90 is 213 * 2 +
                // 90, or 516.
                Assert.Equal(new Size(480 / 3 * 2 + 4, 640 / 3 * 2 + 90), FmMobileSimlutar.Instance.Size);
                Assert.Equal(11, screen.PlayFrameCount);
                // Frame 2 is halfway through the tween from 0 to 40 over frames 0 to 4, so X is
                // 20; frame 7 lies in the hidden gap; frame 10 is the second key frame.
                Assert.Equal(new RectangleF(20, 0, 30, 20), screen.Frames[2].Materials[0].Bounds);
                Assert.Equal(0, screen.Frames[7].Materials[0].Opacity);
                Assert.Equal(new PointF(100, 100), screen.Frames[10].Materials[0].Location);
                // The bar shows the current scene's number over the scene count.
                Assert.Equal("1/2", bar.Text);

                audio = screen.Audios.Single();
                Assert.Equal(80, audio.StartTime);
                Assert.True(audio.IsPlayed);
                Assert.Equal(State.Stopped, audio.State);
                // Closing MMtools closes the sound devices.
                TestModule.Instance.CancelClosing = true;
                // CancelClosing makes TestModule.MainClosing cancel the close, so the main window
                // stays open for the rest of the test.
                program.Main.Close();
                Assert.Equal(State.Closed, audio.State);

                // The bar's buttons are hit by x position. Two thirds across moves to the next
                // scene, as the 2/2 that follows shows; one third across moves back.
                Ui.Click(bar, new Point(bar.Width / 3 * 2, bar.Height / 2));
            });
            WaitForPlayback();
            program.Run(() =>
            {
                Assert.Equal("2/2", bar.Text);
                // The second scene has no materials and plays as one frame.
                Assert.Equal(1, screen.PlayFrameCount);
                // A scene created while the simulator is open updates the count at once.
                FmSence.Instance.CreateSence(TestEnvironment.Picture("red.png", 48, 64, Color.Red));
                Assert.Equal("2/3", bar.Text);
                Ui.Click(bar, new Point(bar.Width / 3, bar.Height / 2));
            });
            WaitForPlayback();
            program.Run(() =>
            {
                Assert.Equal("1/3", bar.Text);
                Assert.Equal(11, screen.PlayFrameCount);
                audio = screen.Audios.Single();
                // One sixth across replays the current scene.
                Ui.Click(bar, new Point(bar.Width / 6, bar.Height / 2));
            });
            WaitForPlayback();
            program.Run(() =>
            {
                // Refresh played the scene again, its sound with it.
                Assert.NotSame(audio, screen.Audios.Single());
                Assert.True(screen.Audios.Single().IsPlayed);
                // Five sixths across opens the scene list; only the end of loading is awaited
                // before the list is read.
                Ui.Click(bar, new Point(bar.Width / 6 * 5, bar.Height / 2));
            });
            Ui.WaitUntil(() => !Field<bool>(screen, "isLoading"));
            program.Run(() =>
            {
                var menu = Field<DirectUI.Core.DUIScrollableControl>(screen, "menuDisplay");
                // The list has one entry per scene, three here, and clicking entry 1 plays the
                // second scene.
                Assert.Equal(3, menu.DUIControls.Count);
                Ui.Click(screen, menu.DUIControls[1]);
            });
            WaitForPlayback();
            program.Run(() =>
            {
                Assert.Equal("2/3", bar.Text);
                // The scenes from the one showing on are deleted: the count stays in the list and
                // refresh plays the first.
                ProgramFixture.DeleteScenes(1, 2);
                Assert.Equal("1/1", bar.Text);
                Ui.Click(bar, new Point(bar.Width / 6, bar.Height / 2));
            });
            WaitForPlayback();
            program.Run(() =>
            {
                Assert.Equal(11, screen.PlayFrameCount);
                FmMobileSimlutar.Instance.Close();
                // With the first scene selected, the reopened simulator starts on scene 1.
                FmSence.Instance.CurrentSence = first;
            });

            // Opened again, the new window follows the scenes; a paused scene leaves the buttons
            // working, and a scene whose picture is gone is not played but said so.
            program.ClickViewMenu("menuSimlutar");
            WaitForPlayback();
            screen = Screen;
            bar = screen.Controls.OfType<BottomControlPanel>().Single();
            program.Run(() =>
            {
                FmSence.Instance.CreateSence(TestEnvironment.Picture("gone.png", 48, 64, Color.Yellow));
                Assert.Equal("1/2", bar.Text);
                // Deletes the new scene's picture so that scene can't be loaded.
                File.Delete(Global.Project.Sences[1].ImagePath);
                // At 5 frames a second each frame lasts 200 ms, so the 11 frames play for over two
                // seconds. That is long enough to see isPlaying and pause mid-play.
                first.FPS = 5;
                Ui.Click(bar, new Point(bar.Width / 6, bar.Height / 2));
            });
            Ui.WaitUntil(() => Field<bool>(screen, "isPlaying"));
            bool told = false;
            program.Run(() =>
            {
                screen.Pause();
                // Registered before the click, so the message box raised for the missing picture
                // is recorded and closed.
                Ui.AnswerNextDialog(f =>
                {
                    told = true;
                    f.Close();
                }, "MessageBoxForm");
                Ui.Click(bar, new Point(bar.Width / 3 * 2, bar.Height / 2));
            });
            // The scene without a picture yields no frames, so WaitForPlayback would never end;
            // the dialog is awaited instead.
            Ui.WaitUntil(() => told);
            program.Run(() =>
            {
                Assert.Equal("2/2", bar.Text);
                // No frames were played for the scene whose picture is gone.
                Assert.Equal(0, screen.PlayFrameCount);
                FmMobileSimlutar.Instance.Close();
            });
        }
    }
}
