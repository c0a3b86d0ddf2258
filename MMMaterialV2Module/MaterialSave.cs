using System;

namespace MMMaterialV2Module
{
    /// <summary>
    /// 素材类
    /// </summary>
    [Serializable]
    public class MaterialSave
    {
        /// <summary>
        /// Position of the thumbnail, used to restore order on load.
        /// </summary>
        public int ZIndex { get; set; }

        /// <summary>
        /// 图片的路径
        /// </summary>
        public string ImagePath { get; set; }
    }
}
