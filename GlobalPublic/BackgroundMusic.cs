/*
 * Holds a scene's background audio path and loop flag, which defaults to looping. Each setter
 * stores the value and raises Global.OnProjectChanged only when the new value differs, so
 * assigning the same value twice notifies once.
 */
using System;

namespace GlobalPublic
{
    [Serializable]
    public class BackgroundMusic
    {
        private string audioPath = "";
        public string AudioPath
        {
            get
            {
                return audioPath;
            }

            set
            {
                if (audioPath != value)
                {
                    audioPath = value;
                    Global.OnProjectChanged();
                }
            }
        }

        private bool isLoop = true;
        public bool IsLoop
        {
            get
            {
                return isLoop;
            }

            set
            {
                if (isLoop != value)
                {
                    isLoop = value;
                    Global.OnProjectChanged();
                }
            }
        }
    }
}
