using System.IO;
using Common;
using System;
using ObjectPersistenceLib;

namespace GlobalPublic
{
    /// <summary>
    /// Audio clip attached to a material; the file itself is stored once per content and referenced
    /// by its file name.
    /// </summary>
    [Serializable]
    public class EAudio : ObjectPersistence<EAudio>
    {
        /// <summary>
        /// Shared by every clip, so identical files added from any material reuse one copy in the
        /// audio workspace.
        /// </summary>
        private static EAudioManagement audioManage;
        static EAudio()
        {
            audioManage = new EAudioManagement();
        }

        private string audioTempPath = "";
        private string audioName = string.Empty;
        private int zIndex;
        public int ZIndex
        {
            get
            {
                return zIndex;
            }
            set
            {
                if (zIndex != value)
                {
                    zIndex = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public EMaterial Material { get; set; }

        /// <summary>
        /// Location of this clip inside the saved project folder; empty when no file has been
        /// assigned.
        /// </summary>
        private string AudioProjectPath
        {
            get
            {
                if (string.IsNullOrEmpty(audioName))
                {
                    return "";
                }
                return Global.Project.AudioDirectory + "\\" + audioName;
            }
        }
        /// <summary>
        /// Reads from the temporary workspace; assigning copies the source file there unless a file
        /// with the same content is already registered, then keeps only the stored file name.
        /// </summary>
        public string AudioPath
        {
            get
            {
                if (string.IsNullOrEmpty(audioName))
                {
                    return "";
                }
                return Global.Project.AudioTempDirectory + "\\" + audioName;
            }
            
            set
            {
                audioName = Path.GetFileName(audioManage.AudioInfos.Add(value));
                Global.OnProjectChanged();
            }
        }

        private int startTime;
        public int StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    Global.OnProjectChanged();
                }
            }
        }

        /// <summary>
        /// Copies from the project folder into the workspace only when a file is assigned and the
        /// workspace copy is missing, then registers it so later adds with the same content reuse it.
        /// </summary>
        public void ProjectMovetoTemp()
        {
            if (!string.IsNullOrEmpty(audioName) && !File.Exists(AudioPath))
            {
                File.Copy(AudioProjectPath, AudioPath);
                audioManage.AudioInfos.Add(new EFileInfo() { FilePath = AudioPath });
            }
        }
        /// <summary>
        /// Existing files in the project folder are never overwritten, since equal names mean equal
        /// content; a clip with no file has nothing to copy.
        /// </summary>
        public void TempMovetoProject()
        {
            if (!string.IsNullOrEmpty(audioName) && !File.Exists(AudioProjectPath))
            {
                File.Copy(AudioPath, AudioProjectPath);
            }
        }
    }
}
