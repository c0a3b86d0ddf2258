/*
 * Represents one image asset placed in a scene, with its own audio clips and key frames. The image
 * file exists in two places, both built from the stored file name and the directories of
 * Global.Project: ImagePath points into the material workspace folder and ImageProjectPath into
 * the material folder. ProjectMovetoTemp and TempMovetoProject copy the file between them. The
 * nested collections keep each child's ZIndex equal to its list position, set the child's
 * back-reference to this material and raise Global.OnProjectChanged after every change.
 */
using System.Drawing;
using System.IO;
using Common;
using System.Collections.Generic;
using System;
using ObjectPersistenceLib;

namespace GlobalPublic
{
    [Serializable]
    public class EMaterial : ObjectPersistence<EMaterial>
    {
        /// <summary>
        /// Static, so all EMaterial instances register images in one shared EMaterialManagement.
        /// </summary>
        private static EMaterialManagement materialManage;
        static EMaterial()
        {
            materialManage = new EMaterialManagement();
        }

        private string imageName = string.Empty;
        private int zIndex;
        private bool visible = true;

        private EAudioCollection audios;
        private EKeyFrameCollection keyFrames;

        public EMaterial()
        {
            audios = new EAudioCollection(this);
            keyFrames = new EKeyFrameCollection(this);
        }

        private string ImageProjectPath
        {
            get
            {
                if (string.IsNullOrEmpty(imageName))
                {
                    return "";
                }
                return Global.Project.MaterialDirectory + "\\" + imageName;
            }
        }
        public string ImagePath
        {
            get
            {
                if (string.IsNullOrEmpty(imageName))
                {
                    return "";
                }
                return Global.Project.MaterialTempDirectory + "\\" + imageName;
            }
            set
            {
                // Only the file name from the path that ImageInfos.Add returns is kept. The getter
                // rebuilds the full path from the current workspace directory on each read, so it
                // follows a change of Global.Project.
                imageName = Path.GetFileName(materialManage.ImageInfos.Add(value));
                Global.OnProjectChanged();
            }
        }
        public Image Image
        {
            get
            {
                // Each read calls Tools.CloneImage again; the callers in this code dispose the
                // result with using.
                return Tools.CloneImage(ImagePath);
            }
        }


        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                if (zIndex != value)
                {
                    zIndex = value;
                    Global.OnProjectChanged();
                }
            }
        }
        public bool Visible
        {
            get
            {
                return visible;
            }

            set
            {
                if (visible != value)
                {
                    visible = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public EAudioCollection Audios
        {
            get
            {
                return audios;
            }
        }
        public EKeyFrameCollection KeyFrames
        {
            get
            {
                return keyFrames;
            }
        }

        public ESence Sence { get; set; }

        public void ProjectMovetoTemp()
        {
            // Copies only when the workspace copy is missing, then registers the copied file with
            // the shared registry.
            if (!File.Exists(ImagePath))
            {
                File.Copy(ImageProjectPath, ImagePath);
                materialManage.ImageInfos.Add(new EFileInfo() { FilePath = ImagePath });
            } 
        }
        public void TempMovetoProject()
        {
            // A file already in the project folder is left untouched.
            if (!File.Exists(ImageProjectPath))
            {
                File.Copy(ImagePath, ImageProjectPath);
            }
        }

        [Serializable]
        public class EAudioCollection : ItemCollection<EMaterial, EAudio>
        {
            public EAudioCollection(EMaterial owner)
                : base(owner)
            {
            }
            public override int Add(EAudio item)
            {
                // The new clip goes at the end, so its index is the current count; with 3 clips it
                // gets 3.
                item.ZIndex = owner.Audios.Count;
                item.Material = owner;
                int i = base.Add(item);
                Global.OnProjectChanged();
                return i;
            }
            public override void Remove(EAudio value)
            {
                base.Remove(value);
                // Renumbers after a removal so ZIndex matches position: removing the middle of
                // three clips leaves ZIndex 0 and 1.
                for (int i = 0; i < base.Count; i++)
                {
                    base[i].ZIndex = i;
                }
                Global.OnProjectChanged();
            }
            public override void Clear()
            {
                // Clearing leaves the removed clips' ZIndex and Material as they were.
                base.Clear();
                Global.OnProjectChanged();
            }
            public override void Insert(int index, EAudio value)
            {
                 value.Material = owner;
                 base.Insert(index, value);
                 // Every item is renumbered, since inserting at index 1 of [0,1,2] shifts the old
                 // 1 and 2 to 2 and 3.
                 for (int i = 0; i < base.Count; i++)
                 {
                     base[i].ZIndex = i;
                 }
                 Global.OnProjectChanged();
            }
        }

        [Serializable]
        public class EKeyFrameCollection : ItemCollection<EMaterial, EKeyFrame>
        {
            public EKeyFrameCollection(EMaterial owner)
                : base(owner)
            {
            }
            public override int Add(EKeyFrame item)
            {
                // Same append rule as for clips: the new key frame's ZIndex is the count before
                // adding.
                item.ZIndex = owner.KeyFrames.Count;
                item.Material = owner;
                // The key frame takes the material image's pixel size, so the material must
                // already have a readable image; a 320 by 240 image sets Width 320 and Height 240.
                // The clone is disposed right after.
                using (Image image = item.Material.Image)
                {
                    item.Width = image.Width;
                    item.Height = image.Height;
                }
                int i = base.Add(item);
                Global.OnProjectChanged();
                return i;
            }
            public override void Remove(EKeyFrame value)
            {
                base.Remove(value);
                // Keeps ZIndex equal to list position, as in EAudioCollection.Remove.
                for (int i = 0; i < base.Count; i++)
                {
                    base[i].ZIndex = i;
                }
                Global.OnProjectChanged();
            }
            public override void Insert(int index, EKeyFrame value)
            {
                 value.Material = owner;
                 base.Insert(index, value);
                 for (int i = 0; i < base.Count; i++)
                 {
                     base[i].ZIndex = i;
                 }
                 Global.OnProjectChanged();
            }
            public override void Clear()
            {
                base.Clear();
                Global.OnProjectChanged();
            }
        }
    }
}
