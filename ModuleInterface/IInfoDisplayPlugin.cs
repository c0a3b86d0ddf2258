/*
 * Contract that sends messages, warnings and errors, each a plain string, to a display.
 */
namespace ModuleInterface
{
    /// <summary>
    /// 提示、告警、错误正在界面上显示
    /// </summary>
    public interface IInfoDisplayPlugin
    {
        void ShowMessage(string msg);
        void ShowWarning(string warn);
        void ShowError(string err);
    }
}
