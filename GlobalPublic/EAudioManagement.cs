/*
 * Keeps a registry of EFileInfo entries for audio files and imports new files into the project's
 * audio workspace folder. When a file with the same content hash is already registered, its
 * existing copy is reused instead. Callers pass a source path to AudioInfos.Add(string) and get
 * back the workspace path to store.
 */
using Common;
using ObjectPersistenceLib;
using System.IO;
using System.Linq;
using System;

namespace GlobalPublic
{
    public class EAudioManagement 
    {
        private EAudioInfoCollection audioInfos;

        public EAudioInfoCollection AudioInfos
        {
            get
            {
                return audioInfos;
            }

            set
            {
                audioInfos = value;
            }
        }

        public EAudioManagement()
        {
            audioInfos = new EAudioInfoCollection(this);
        }

        [Serializable]
        public class EAudioInfoCollection : ItemCollection<EAudioManagement, EFileInfo>
        {
            public EAudioInfoCollection(EAudioManagement owner)
                : base(owner)
            {
            }
            public string Add(string audioPath)
            {
                EFileInfo item = new EFileInfo();
                item.FilePath = audioPath;
                // Matching is by the MD5 of the file content, not by path, so importing the same
                // clip from two folders yields one workspace file.
                var info = owner.AudioInfos.OfType<EFileInfo>().FirstOrDefault(s => s.FileMD5 == item.FileMD5);
                if (info is null)
                {
                    string fileExtension = Path.GetExtension(audioPath);
                    // A fresh GUID name keeps copies of different files that share a name apart,
                    // and the original extension is kept.
                    string fileName = Guid.NewGuid().ToString();
                    string newPath = Global.Project.AudioTempDirectory + "\\" + fileName + fileExtension;
                    File.Copy(audioPath, newPath);
                    item.FilePath = newPath;
                    Add(item);
                    return item.FilePath;
                }
                else
                {
                    return info.FilePath;
                }
            }
        }

    }
}
