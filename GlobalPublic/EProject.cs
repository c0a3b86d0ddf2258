/*
 * Holds the root of the project model: work metadata, the ordered scene list, the current scene,
 * background music, and the folder paths that the scene, material and audio classes build their
 * file paths from. Workspace folders sit under a root read from the configuration, and
 * saved-project folders sit under ProjectLocation plus ProjectName; each of these paths is created
 * on disk the first time it is read. ProjectMovetoTemp and TempMovetoProject walk scenes, then
 * their materials, then each material's audio, and call the matching copy method on every item.
 * ESenceCollection keeps scene ZIndex values contiguous and raises Global.OnProjectChanged on
 * every change.
 */
using CustomEntity;
using ObjectPersistenceLib;
using System.Collections.Generic;
using System;
using System.IO;

namespace GlobalPublic
{
    /// <summary>
    /// Root of the data model: work metadata, scenes, background music and the folder layout for
    /// workspace and saved project.
    /// </summary>
    [Serializable]
    public class EProject : ObjectPersistence<EProject>
    {
        private string worksName;
        private string keywords;
        private decimal currentCount;
        private decimal totalCount;
        private string worksDescribe;
        private string author;
        private DateTime creationDate;
        private string maker;
        private DateTime makeDate;
        private string publisher;
        private DateTime publishDate;
        private string copyright;
        private string language;
        private bool isEncryption;
        private bool isOriginalComic;
        /// <summary>
        /// New projects default to a 480 by 640 resolution.
        /// </summary>
        private Resolution resolution = new Resolution(480, 640);

        private ESenceCollection sences;
        private ESence currentSence;
        private BackgroundMusic backgroundMusic;
        /// <summary>
        /// Metadata setters below do not raise the project-changed notification; only scene and
        /// music changes do.
        /// </summary>
        public EProject()
        {
            // Only the scene collection is created here; the strings, currentSence and
            // backgroundMusic stay null until assigned, so a WorksName that is never set gives
            // ProjectFilePath the file name ".mmtool".
            sences = new ESenceCollection(this);
        }

        public string WorksName
        {
            get
            {
                return worksName;
            }

            set
            {
                // String inequality compares by value, so assigning an equal string leaves the
                // field unchanged.
                if (worksName != value)
                {
                    worksName = value;
                }
            }
        }

        public string Keywords
        {
            get
            {
                return keywords;
            }

            set
            {
                if (keywords != value)
                {
                    keywords = value;
                }
            }
        }

        public decimal CurrentCount
        {
            get
            {
                return currentCount;
            }

            set
            {
                if (currentCount != value)
                {
                    currentCount = value;
                }
            }
        }

        public decimal TotalCount
        {
            get
            {
                return totalCount;
            }

            set
            {
                if (totalCount != value)
                {
                    totalCount = value;
                }
            }
        }

        public string WorksDescribe
        {
            get
            {
                return worksDescribe;
            }

            set
            {
                if (worksDescribe != value)
                {
                    worksDescribe = value;
                }
            }
        }

        public string Author
        {
            get
            {
                return author;
            }

            set
            {
                if (author != value)
                {
                    author = value;
                }
            }
        }

        public DateTime CreationDate
        {
            get
            {
                return creationDate;
            }

            set
            {
                if (creationDate != value)
                {
                    creationDate = value;
                }
            }
        }

        public string Maker
        {
            get
            {
                return maker;
            }

            set
            {
                if (maker != value)
                {
                    maker = value;
                }
            }
        }

        public DateTime MakeDate
        {
            get
            {
                return makeDate;
            }

            set
            {
                if (makeDate != value)
                {
                    makeDate = value;
                }
            }
        }

        public string Publisher
        {
            get
            {
                return publisher;
            }

            set
            {
                if (publisher != value)
                {
                    publisher = value;
                }
            }
        }

        public DateTime PublishDate
        {
            get
            {
                return publishDate;
            }

            set
            {
                if (publishDate != value)
                {
                    publishDate = value;
                }
            }
        }

        public string Copyright
        {
            get
            {
                return copyright;
            }

            set
            {
                if (copyright != value)
                {
                    copyright = value;
                }
            }
        }

        public string Language
        {
            get
            {
                return language;
            }

            set
            {
                if (language != value)
                {
                    language = value;
                }
            }
        }

        public Resolution Resolution
        {
            get 
            {
                return resolution;
            }
            set
            {
                if (resolution != value)
                {
                    resolution = value;
                }
            }
        }
        public bool IsEncryption
        {
            get
            {
                return isEncryption;
            }

            set
            {
                if (isEncryption != value)
                {
                    isEncryption = value;
                }
            }
        }

        public bool IsOriginalComic
        {
            get
            {
                return isOriginalComic;
            }

            set
            {
                if (isOriginalComic != value)
                {
                    isOriginalComic = value;
                }
            }
        }
        
        /// <summary>
        /// Reads the configuration on every access and creates the workspace folder when it does
        /// not exist.
        /// </summary>
        public string ProjectTempPath
        {
            get
            {

                // The configuration is reloaded on every read, and every workspace directory
                // property below goes through here; for example, each read of EAudio.AudioPath
                // reaches AudioTempDirectory and loads the XML again.
                MMtoolsConfig config = MMtoolsConfig.LoadFromXML();
                string path = config.TempProjectPath;
                // If the configured path is null or empty, Directory.Exists returns false and
                // CreateDirectory throws.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }
        /// <summary>
        /// Setting these does not create any folder or raise a change notification; that happens
        /// only when ProjectPath is read.
        /// </summary>
        public string ProjectName { get; set; }
        public string ProjectLocation { get; set; }
        /// <summary>
        /// Empty when either the location or the name is unset; otherwise the folder is created on
        /// first access.
        /// </summary>
        public string ProjectPath
        {
            get
            {
                if (string.IsNullOrEmpty(ProjectLocation) || string.IsNullOrEmpty(ProjectName))
                {
                    return string.Empty;
                }
                // Example: location "C:\Projects" and name "Comic1" give "C:\Projects\Comic1";
                // CreateDirectory also creates any missing parent folders of the location.
                string path = ProjectLocation + "\\" + ProjectName;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }
        /// <summary>
        /// File name comes from the works name, not the project name; with a location unset this
        /// starts with a backslash.
        /// </summary>
        public string ProjectFilePath
        {
            get
            {
                // Continuing the example with WorksName "Title", the result is
                // "C:\Projects\Comic1\Title.mmtool"; string concatenation treats a null WorksName
                // as empty.
                return ProjectPath + "\\" + WorksName + ".mmtool";
            }
        }


        /// <summary>
        /// Each directory property below creates its folder on access, so reading a path can touch
        /// the disk.
        /// </summary>
        public string SenceTempDirectory
        {
            get
            {
                // The workspace keeps one subfolder per kind of file, and the saved project
                // mirrors it with the same three names, so a file name moves between the two
                // unchanged.
                string path = ProjectTempPath + "\\" + "Sence";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// Depends on ProjectPath, so location and name must be set before scene files are saved.
        /// </summary>
        public string SenceDirectory
        {
            get
            {
                // When ProjectPath is empty this becomes "\Sence", a folder at the root of the
                // current drive; MaterialDirectory and AudioDirectory behave the same way.
                string path = ProjectPath + "\\" + "Sence";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string MaterialTempDirectory
        {
            get
            {
                // EMaterial builds its ImagePath here, and the material registry copies newly
                // added images into this folder.
                string path = ProjectTempPath + "\\" + "Material";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string MaterialDirectory
        {
            get
            {
                string path = ProjectPath + "\\" + "Material";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string AudioTempDirectory
        {
            get
            {
                // EAudioManagement copies each clip whose content is not yet registered into this
                // folder under a GUID name that keeps the source extension.
                string path = ProjectTempPath + "\\" + "Audio";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public string AudioDirectory
        {
            get
            {
                string path = ProjectPath + "\\" + "Audio";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public ESenceCollection Sences
        {
            get { return sences; }
            // Collections are compared by reference, so assigning the same instance again raises
            // no notification.
            set
            {
                if (sences != value)
                {
                    sences = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public ESence CurrentSence
        {
            get { return currentSence; }
            // The setter does not check that the scene belongs to Sences; assigning the same
            // reference again raises no notification.
            set
            {
                if (currentSence != value)
                {
                    currentSence = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public BackgroundMusic BackgroundMusic
        {
            get
            {
                return backgroundMusic;
            }

            set
            {
                if (backgroundMusic != value)
                {
                    backgroundMusic = value;
                    Global.OnProjectChanged();
                }
            }
        }

        /// <summary>
        /// Copies every scene, material and audio file from the project folder into the workspace,
        /// parent before children.
        /// </summary>
        public void ProjectMovetoTemp()
        {
            // Each item copies only when its workspace file is missing and then registers it with
            // its type's shared registry, so after loading, adding a file with the same content
            // reuses the loaded copy.
            foreach (ESence sence in Sences)
            {
                // The scene's saved path comes from SenceDirectory, so ProjectLocation and
                // ProjectName must be set before this walk.
                sence.ProjectMovetoTemp();

                foreach (EMaterial material in sence.Materials)
                {
                    material.ProjectMovetoTemp();
                    foreach(EAudio audio in material.Audios)
                    {
                        audio.ProjectMovetoTemp();
                    }
                }

            }
        }
        /// <summary>
        /// Copies every workspace file into the project folder, skipping names that already exist
        /// there.
        /// </summary>
        public void TempMovetoProject()
        {
            // File.Copy throws if a workspace file is missing, and that exception ends the walk,
            // leaving the remaining items uncopied.
            foreach (ESence sence in Sences)
            {
                sence.TempMovetoProject();

                foreach (EMaterial material in sence.Materials)
                {
                    material.TempMovetoProject();
                    foreach (EAudio audio in material.Audios)
                    {
                        audio.TempMovetoProject();
                    }
                }

            }
        }
        /// <summary>
        /// Keeps each scene's ZIndex equal to its position in the list.
        /// </summary>
        [Serializable]
        public class ESenceCollection : ItemCollection<EProject, ESence>
        {
            /// <summary>
            /// The owner is handed to the base collection; scenes carry no back-reference to the
            /// project, so Add and Insert set only ZIndex.
            /// </summary>
            public ESenceCollection(EProject owner)
                : base(owner)
            {
            }
            public override int Add(ESence item)
            {
                // The new scene's index is the count before adding, which is its position at the
                // end.
                item.ZIndex = base.Count;
                // The base returns the position at which the scene was stored.
                int i = base.Add(item);
                // One notification for the list change is raised in addition to any the ZIndex
                // setter raised.
                Global.OnProjectChanged();
                return i;
            }
            /// <summary>
            /// Remaining scenes are renumbered from zero so indices have no gaps.
            /// </summary>
            public override void Remove(ESence value)
            {
                // Example: removing the scene at index 1 from indices 0,1,2 leaves 0 and 2; the
                // loop renumbers them to 0 and 1, and only the scene that changed raises its own
                // notification.
                base.Remove(value);
                for (int i = 0; i < base.Count; i++)
                {
                    base[i].ZIndex = i;
                }
                Global.OnProjectChanged();
            }
            public override void Clear()
            {
                // Removed scenes keep their old ZIndex values; nothing renumbers them.
                base.Clear();
                Global.OnProjectChanged();
            }
            /// <summary>
            /// All indices are rewritten because insertion shifts the scenes after the insertion
            /// point.
            /// </summary>
            public override void Insert(int index, ESence value)
            {
                // Example: inserting at 0 into scenes A(0) and B(1) gives new(0), A(1), B(2) once
                // the loop has run.
                base.Insert(index, value);
                for (int i = 0; i < base.Count; i++)
                {
                    base[i].ZIndex = i;
                }
                Global.OnProjectChanged();
            }
        }
    }
}
