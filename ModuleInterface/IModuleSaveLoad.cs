namespace ModuleInterface
{
    /// <summary>
    /// 主要实现模块与系统之间数据保存和加载问题
    /// </summary>
    public interface IModuleSaveLoad
    {
        /// <summary>
        /// 需要保存类型的数据，并设置它的编号
        /// </summary>
        void InfoSave();

        /// <summary>
        /// 利用类型编号和数据，调用需要类型
        /// </summary>
        void InfoLoad();
    }
}
