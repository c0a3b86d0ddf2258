using System.Windows.Forms;

namespace ModuleInterface
{
    /// <summary>
    /// 系统通告信件接口
    /// 所有模块必须实现此接口
    /// 系统运行模块时，调用此接口的方法来完成主程序对模块的管理
    /// </summary>
    public interface INoticePlugin
    {
        /// <summary>
        /// The host calls these in order: Loaded, Initialize, then RegisterEvents, so handlers are
        /// wired only after every module is set up.
        /// </summary>
        void Loaded(); //当系统正在加载的时候，通知模块的执行状态
        void Initialize();//当加载模块已完毕的时候，通知模块执行初始化
        void RegisterEvents(); //当模块完成初始化的时候，通知模块执行注册事件
        void TriggerModuleEvent(); //当模块需要执行任务的时候，通知模块执行任务，也即触发模块 参数在模块内部预定义
        /// <summary>
        /// Takes the form's closing arguments, so a module can set Cancel to stop the main window
        /// closing.
        /// </summary>
        void MainClosing(FormClosingEventArgs e); //当主程序即将关闭之时，通知模块执行关闭条件判断
    }
}
