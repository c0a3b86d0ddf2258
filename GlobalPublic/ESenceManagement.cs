/*
 * Keeps scene images as copies in the project's scene temp folder and hands back the copy's path.
 * ESenceManagement owns one ESenceImageInfoCollection created with itself as owner. Add(string)
 * returns the path of an entry whose FileMD5 matches, or copies the file under a new GUID name,
 * records it and returns that path.
 */
using System;
using System.Linq;
using System.IO;

namespace GlobalPublic
{
    public class ESenceManagement
    {
        ESenceImageInfoCollection imageInfos;

        public ESenceImageInfoCollection ImageInfos
        {
            get { return imageInfos; }
            set { imageInfos = value; }
        }

        public ESenceManagement()
        {
            imageInfos = new ESenceImageInfoCollection(this);
        }

        [Serializable]
        public class ESenceImageInfoCollection : ItemCollection<ESenceManagement, EFileInfo>
        {
            public ESenceImageInfoCollection(ESenceManagement owner)
                : base(owner)
            {

            }

            public string Add(string imagePath)
            {
                var imageInfo = new EFileInfo();
                imageInfo.FilePath = imagePath;
                // The new EFileInfo gets its FilePath before the FileMD5 comparison. The search
                // goes through owner.ImageInfos, which is this collection unless the property was
                // reassigned.
                var item = owner.ImageInfos.OfType<EFileInfo>().FirstOrDefault(s => s.FileMD5 == imageInfo.FileMD5);
                if (item == null)
                {
                    string extension = Path.GetExtension(imagePath);
                    string tmpFileName = System.Guid.NewGuid().ToString();
                    string resourceFileName = Global.Project.SenceTempDirectory + @"\" + tmpFileName + extension;
                    File.Copy(imagePath, resourceFileName);
                    imageInfo.FilePath = resourceFileName;
                    this.Add(imageInfo);
                    return imageInfo.FilePath;
                }
                else
                {
                    // A duplicate returns the stored copy's path, not the path passed in, so
                    // callers always get a file inside the scene temp folder.
                    return item.FilePath;
                }
            }
        }
    }
}
