/*
 * Links a thumbnail to its MaterialSave record in the library, and optionally to a cached image
 * named inside the current project.
 */
using GlobalPublic;

namespace MMMaterialV2Module
{
    /// <summary>
    /// 素材的附加标签类
    /// </summary>
    public class MaterialTag
    {
        /// <summary>
        /// 工程中的素材缓存图片名
        /// </summary>
        public string ProjectImageName { get; set; }

        /// <summary>
        /// 工程中的素材缓存路径
        /// </summary>
        public string ProjectImagePath
        {
            get
            {
                // Returns an empty string while no name is set. With a name, Global.Project must
                // be loaded: "a.png" becomes MaterialTempDirectory plus "\a.png".
                if (!string.IsNullOrEmpty(this.ProjectImageName))
                {
                    return Global.Project.MaterialTempDirectory + "\\" + ProjectImageName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 素材库中的素材的保存信息
        /// </summary>
        public MaterialSave MaterialSave { get; set; }

        private bool isCopy;
        public bool IsCopy
        {
            get { return isCopy; }
            set { isCopy = value; }
        }
    }
}
