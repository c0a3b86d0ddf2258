using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GlobalPublic;

namespace JSonEntity
{
    /// <summary>
    /// A scene as the phone player reads it: its background picture and one JSonFrame per visible
    /// material, each a timed series of states the player interpolates between.
    /// </summary>
    public class JSonSence
    {
        /// <summary>
        /// Animation times are counted in units of this many milliseconds.
        /// </summary>
        public const int TimeUnit = 40;

        public string BackPic { get; set; }

        public List<JSonFrame> MFrame
        {
            get { return mFrame; }
        }
        private List<JSonFrame> mFrame = new List<JSonFrame>();

        /// <summary>
        /// Each key frame gives its state from its first to its last frame; inside a tween the
        /// start frame and the tween frames give theirs at their own times, the last one held to
        /// the key frame's last frame. Outside its key frames the material is hidden (opacity 0).
        /// </summary>
        public static JSonSence LoadFromESence(ESence sence)
        {
            var result = new JSonSence { BackPic = sence.ImagePath };
            int frameLength = 1000 / sence.FPS;
            foreach (EMaterial material in sence.Materials)
            {
                if (!material.Visible)
                {
                    continue;
                }
                var frame = new JSonFrame { Pic = material.ImagePath };
                foreach (EAudio audio in material.Audios)
                {
                    frame.Audios.Add(new JSonAudio { AudioPath = audio.AudioPath, Stime = audio.StartTime, Id = audio.ZIndex });
                }
                int previousEnd = -1;
                Rectangle previousBounds = Rectangle.Empty;
                foreach (EKeyFrame keyFrame in material.KeyFrames.OrderBy(k => k.StartTime))
                {
                    var states = new List<Tuple<int, Rectangle, int>>();
                    if (keyFrame.TweenAnimation == null)
                    {
                        states.Add(Tuple.Create(keyFrame.StartTime, keyFrame.Bounds, keyFrame.Opacity));
                    }
                    else
                    {
                        var tween = keyFrame.TweenAnimation;
                        states.AddRange(new[] { tween.StartTweenFrame }.Concat(tween.TweenFrames.Where(f => f.TimePoint > keyFrame.StartTime && f.TimePoint < keyFrame.EndTime).OrderBy(f => f.TimePoint))
                            .Select(f => Tuple.Create(f.TimePoint, f.Bounds, f.Opacity)));
                    }
                    if (previousEnd >= 0 && previousEnd < keyFrame.StartTime)
                    {
                        frame.Add(previousEnd, previousBounds, 0);
                        if (keyFrame.StartTime - frameLength > previousEnd)
                        {
                            frame.Add(keyFrame.StartTime - frameLength, states[0].Item2, 0);
                        }
                    }
                    states.ForEach(state => frame.Add(state.Item1, state.Item2, state.Item3));
                    var held = states.Last();
                    if (held.Item1 < keyFrame.EndTime - frameLength)
                    {
                        frame.Add(keyFrame.EndTime - frameLength, held.Item2, held.Item3);
                    }
                    previousEnd = keyFrame.EndTime;
                    previousBounds = held.Item2;
                }
                // Hidden from the end of the last key frame, which also gives the scene's length.
                if (previousEnd >= 0)
                {
                    frame.Add(previousEnd, previousBounds, 0);
                }
                result.MFrame.Add(frame);
            }
            return result;
        }
    }

    /// <summary>
    /// One material of a scene: its picture, its audio clips and its states in time order.
    /// </summary>
    public class JSonFrame
    {
        public string Pic { get; set; }

        public List<JSonAudio> Audios
        {
            get { return audios; }
        }
        private List<JSonAudio> audios = new List<JSonAudio>();

        public List<JSonAnimate> Animate
        {
            get { return animate; }
        }
        private List<JSonAnimate> animate = new List<JSonAnimate>();

        internal void Add(int time, Rectangle bounds, int opacity)
        {
            Animate.Add(new JSonAnimate
            {
                Id = Animate.Count,
                Stime = (float)time / JSonSence.TimeUnit,
                X = bounds.X,
                Y = bounds.Y,
                W = bounds.Width,
                H = bounds.Height,
                Opacity = opacity
            });
        }
    }

    /// <summary>
    /// An audio clip; Stime is its start in milliseconds.
    /// </summary>
    public class JSonAudio
    {
        public int Id { get; set; }
        public string AudioPath { get; set; }
        public int Stime { get; set; }
    }

    /// <summary>
    /// A material's position, size and opacity (0 to 255) at Stime, in TimeUnit units.
    /// </summary>
    public class JSonAnimate
    {
        public int Id { get; set; }
        public float Stime { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
        public int Opacity { get; set; }
    }
}
