// Stand-in for the outside Common library's MCI audio player: a plain audio device that keeps
// its file name and state and plays no sound.
using System.Collections.Generic;

namespace Common
{
    public enum State
    {
        Closed,
        Stopped,
        Playing,
        Paused
    }

    public class CLSMCI
    {
        private static readonly List<CLSMCI> opened = new List<CLSMCI>();

        private string fileName = "";
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                CurrentState = State.Stopped;
                lock (opened)
                {
                    if (!opened.Contains(this))
                    {
                        opened.Add(this);
                    }
                }
            }
        }

        public State CurrentState { get; private set; } = State.Closed;

        public void Play()
        {
            CurrentState = State.Playing;
        }

        public void Pause()
        {
            if (CurrentState == State.Playing)
            {
                CurrentState = State.Paused;
            }
        }

        public void Stop()
        {
            if (CurrentState != State.Closed)
            {
                CurrentState = State.Stopped;
            }
        }

        /// <summary>
        /// Closes every device, so their files are released.
        /// </summary>
        public static void CloseAll()
        {
            lock (opened)
            {
                opened.ForEach(p => p.CurrentState = State.Closed);
                opened.Clear();
            }
        }
    }
}
