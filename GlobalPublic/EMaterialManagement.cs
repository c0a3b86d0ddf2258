/*
 * Keeps material images as copies in the project's material temp folder and hands back the path of
 * the copy. EMaterialManagement owns one EMaterialImageInfoCollection created with itself as
 * owner. Add(string) looks the image up by FileMD5 and returns the matching entry's path, or
 * copies the file, records it and returns the new path.
 */
using System;
using System.Linq;
using System.IO;

namespace GlobalPublic
{
    public class EMaterialManagement
    {
        EMaterialImageInfoCollection imageInfos;

        public EMaterialImageInfoCollection ImageInfos
        {
            get { return imageInfos; }
            set { imageInfos = value; }
        }

        public EMaterialManagement()
        {
            imageInfos = new EMaterialImageInfoCollection(this);
        }

        [Serializable]
        public class EMaterialImageInfoCollection : ItemCollection<EMaterialManagement, EFileInfo>
        {
            public EMaterialImageInfoCollection(EMaterialManagement owner)
                : base(owner)
            {

            }

            public string Add(string imagePath)
            {
                var imageInfo = new EFileInfo();
                imageInfo.FilePath = imagePath;
                // FilePath is assigned first because the FileMD5 compared here belongs to the new
                // EFileInfo. The search runs over owner.ImageInfos, which is this same collection
                // unless that property was replaced.
                var item = owner.ImageInfos.OfType<EFileInfo>().FirstOrDefault(s => s.FileMD5 == imageInfo.FileMD5);
                if (item == null)
                {
                    string extension = Path.GetExtension(imagePath);
                    // A fresh GUID name means the copy does not land on an existing file, which
                    // File.Copy without overwrite would reject. The original extension is kept.
                    string tmpFileName = System.Guid.NewGuid().ToString();
                    string resourceFileName = Global.Project.MaterialTempDirectory + @"\" + tmpFileName + extension;
                    File.Copy(imagePath, resourceFileName);
                    imageInfo.FilePath = resourceFileName;
                    this.Add(imageInfo);
                    return imageInfo.FilePath;
                }
                else
                {
                    return item.FilePath;
                }
            }
        }
    }
}
