// Stand-in for Windows Media Player's WMPLib, a Windows device library that cannot be had here:
// only what the timeline calls. It plays nothing; a media's duration is read from the file
// itself with NAudio (a WAV's header, else the MP3 frames).
using System;
using System.IO;
using NAudio.Wave;

namespace WMPLib
{
    public interface IWMPMedia
    {
        /// <summary>
        /// Length in seconds.
        /// </summary>
        double duration { get; }
    }

    public class WindowsMediaPlayer
    {
        public MediaCollection mediaCollection { get; } = new MediaCollection();
    }

    public class MediaCollection
    {
        public IWMPMedia add(string path)
        {
            return new Media { duration = Duration(path) };
        }

        private static double Duration(string path)
        {
            if (Path.GetExtension(path).Equals(".wav", StringComparison.OrdinalIgnoreCase))
            {
                using (var reader = new WaveFileReader(path))
                {
                    return reader.TotalTime.TotalSeconds;
                }
            }
            long samples = 0;
            int rate = 0;
            using (var stream = File.OpenRead(path))
            {
                Mp3Frame frame;
                while ((frame = Mp3Frame.LoadFromStream(stream)) != null)
                {
                    samples += frame.SampleCount;
                    rate = frame.SampleRate;
                }
            }
            return rate == 0 ? 0 : (double)samples / rate;
        }

        private class Media : IWMPMedia
        {
            public double duration { get; set; }
        }
    }
}
