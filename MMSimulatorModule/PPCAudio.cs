/*
 * Wraps a Common.CLSMCI player for one sound clip. AudioPath is stored as the player's file name.
 * Play sets IsPlayed so that MobileScreen's timer starts each clip only once, and Pause and Stop
 * leave that flag as it is.
 */
namespace MMSimulatorModule
{
    public class PPCAudio
    {
        /// <summary>
        /// jsp中的uid
        /// </summary>
        public int ZIndex { get; set; }

        public int StartTime { get; set; }

        /// <summary>
        /// 播放用句柄
        /// </summary>
        private Common.CLSMCI player = new Common.CLSMCI();
        public string AudioPath
        {
            get { return player.FileName; }
            set { player.FileName = value; }
        }

        private bool isPlayed = false;
        public bool IsPlayed
        {
            get { return isPlayed; }
            set { isPlayed = value; }
        }

        public void Play()
        {
            isPlayed = true;
            player.Play();
        }

        public void Pause()
        {
            player.Pause();
        }

        public void Stop()
        {
            player.Stop();
        }

        public Common.State State
        {
            get { return player.CurrentState; }
        }
    }
}
