namespace ModuleInterface
{
    /// <summary>
    /// One file format the scene opener can read; the filter strings feed an open-file dialog.
    /// </summary>
    public interface IOpenSenceType
    {
        /// <summary>
        /// 打开文件的格式
        /// </summary>
        string Filter { get; }

        /// <summary>
        /// 打开文件的名字
        /// </summary>
        string FilterName { get; }

        /// <summary>
        ///　打开文件的扩展名
        /// </summary>
        string FilterExtension { get; }

        /// <summary>
        /// 打开场景
        /// </summary>
        /// <param name="sencePath">场景路径</param>
        bool OpenSence(string sencePath);
    }
}
