/*
 * Contract for plugins that show their own UI inside a supplied DockPanel.
 */
using WeifenLuo.WinFormsUI.Docking;

namespace ModuleInterface
{
    /// <summary>
    /// 添加 停靠面板接口，实现窗体层级化插件
    /// </summary>
    public interface IDockContentPlugin
    {
        void ShowDockContentUI(DockPanel dockPanel);
    }
}
