/*
 * Checks the project model on its own, without the program's windows. It covers three behaviours:
 * each scene, material and key frame gets a ZIndex from its place in its owning list, a media file
 * is stored in the project's temp folders once per distinct content, and a tween frame converts
 * between its index and a time in milliseconds. The global project the facts add to is shared
 * static state, so the assertions compare only the objects each fact creates.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using GlobalPublic;
using Xunit;

namespace Tests
{
    public class GlobalPublicTests
    {
        /// <summary>
        /// xUnit makes a new instance for each fact, so the environment is set up before every
        /// test.
        /// </summary>
        public GlobalPublicTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void ZIndexFollowsThePositionInScenesMaterialsAndKeyFrames()
        {
            var sences = Global.Project.Sences;
            ESence a = new ESence(), b = new ESence(), c = new ESence();
            sences.Add(a);
            sences.Add(b);
            // Inserting at 0 shifts the two already there, so the order becomes c 0, a 1, b 2.
            sences.Insert(0, c);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { c.ZIndex, a.ZIndex, b.ZIndex });
            // Removing renumbers the items after it down by one, leaving a 0 and b 1.
            sences.Remove(c);
            Assert.Equal(new[] { 0, 1 }, new[] { a.ZIndex, b.ZIndex });

            // The picture's 30 by 20 size is checked again below on the key frame.
            string picture = TestEnvironment.Picture("material.png", 30, 20, Color.Red);
            EMaterial m1 = new EMaterial { ImagePath = picture }, m2 = new EMaterial { ImagePath = picture }, m3 = new EMaterial { ImagePath = picture };
            a.Materials.Add(m1);
            a.Materials.Add(m2);
            // Inserting at 1 puts m3 between the other two, giving m1 0, m3 1, m2 2.
            a.Materials.Insert(1, m3);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { m1.ZIndex, m3.ZIndex, m2.ZIndex });
            a.Materials.Remove(m1);
            Assert.Equal(new[] { 0, 1 }, new[] { m3.ZIndex, m2.ZIndex });
            // Adding a material to a scene sets the material's back reference to that scene.
            Assert.Same(a, m2.Sence);

            EKeyFrame k1 = new EKeyFrame(), k2 = new EKeyFrame(), k3 = new EKeyFrame();
            m2.KeyFrames.Add(k1);
            m2.KeyFrames.Add(k2);
            m2.KeyFrames.Insert(0, k3);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { k3.ZIndex, k1.ZIndex, k2.ZIndex });
            m2.KeyFrames.Remove(k3);
            Assert.Equal(new[] { 0, 1 }, new[] { k1.ZIndex, k2.ZIndex });
            // A new key frame takes the material's picture size.
            Assert.Equal(new Size(30, 20), k1.Size);
            // k3 was removed above, yet it still points at m2, so removal leaves the back
            // reference as it was.
            Assert.Same(m2, k3.Material);
        }

        [Fact]
        public void AFileAddedTwiceIsStoredOnceFoundByContent()
        {
            // The first two pictures have the same content under different names, and the third
            // has different content.
            string first = TestEnvironment.Picture("same1.png", 8, 8, Color.Blue);
            string second = TestEnvironment.Picture("same2.png", 8, 8, Color.Blue);
            string other = TestEnvironment.Picture("other.png", 8, 8, Color.Green);
            ESence s1 = new ESence { ImagePath = first }, s2 = new ESence { ImagePath = second }, s3 = new ESence { ImagePath = other };
            // Setting ImagePath replaces the given path with the stored copy's path, and equal
            // content yields the same copy.
            Assert.Equal(s1.ImagePath, s2.ImagePath);
            Assert.NotEqual(s1.ImagePath, s3.ImagePath);
            Assert.StartsWith(Global.Project.SenceTempDirectory, s1.ImagePath);
            // The stored copy has the same bytes as the source.
            Assert.Equal(File.ReadAllBytes(first), File.ReadAllBytes(s1.ImagePath));

            string clip = Path.Combine(TestEnvironment.Folder("Pictures"), "clip.mp3");
            File.WriteAllBytes(clip, new byte[] { 1, 2, 3 });
            string copy = Path.Combine(TestEnvironment.Folder("Pictures"), "clip2.mp3");
            // The copy has the same bytes under another name, so both clips should map to one
            // stored file.
            File.Copy(clip, copy, true);
            EAudio a1 = new EAudio { AudioPath = clip }, a2 = new EAudio { AudioPath = copy };
            Assert.Equal(a1.AudioPath, a2.AudioPath);
            // Exactly one file in the audio folder holds those bytes, so the second clip added no
            // second file.
            Assert.Single(Directory.GetFiles(Global.Project.AudioTempDirectory), f => File.ReadAllBytes(f).SequenceEqual(File.ReadAllBytes(clip)));
        }

        [Fact]
        public void ATweenFramesTimePointComesFromItsIndexAndTheScenesFps()
        {
            // At 25 frames per second, each frame lasts 40 ms.
            var sence = new ESence { FPS = 25 };
            var material = new EMaterial { ImagePath = TestEnvironment.Picture("tween.png", 4, 4, Color.Black) };
            sence.Materials.Add(material);
            var keyFrame = new EKeyFrame { StartTime = 2000 };
            material.KeyFrames.Add(keyFrame);
            keyFrame.TweenAnimation = new ETweenAnimation();
            var frame = new ETweenFrame { ZIndex = 5 };
            keyFrame.TweenAnimation.TweenFrames.Add(frame);

            // Frame 5 at 40 ms a frame lies 200 ms after the key frame's start of 2000, which
            // gives 2200.
            Assert.Equal(2200, frame.TimePoint);
            // 230 ms after the start is 5.75 frames, and the index becomes 5, so a partial frame
            // counts down.
            frame.TimePoint = 2230;
            Assert.Equal(5, frame.ZIndex);
            frame.TimePoint = 2400;
            // 400 ms at 40 ms a frame gives exactly frame 10.
            Assert.Equal(10, frame.ZIndex);
            // The tween's start frame sits at the key frame's own StartTime.
            Assert.Equal(2000, keyFrame.TweenAnimation.StartTweenFrame.TimePoint);
            // Outside a tween the time is kept as given.
            Assert.Equal(1234, new ETweenFrame { TimePoint = 1234 }.TimePoint);
        }
    }
}
