using System.Collections.Generic;
using System.Windows.Forms;

namespace ModuleInterface
{
    /// <summary>
    /// 这个接口，可以实现菜单插件化效果
    /// </summary>
    public interface IMenuPlugin
    {
        /// <summary>
        /// Used to order menu items; MenuParentName links an item under another item by its
        /// MenuName.
        /// </summary>
        int ZIndex { get; } //序号

        string MenuName { get; }   //菜单名称

        string MenuText { get; }    //菜单文字

        Keys MenuShortcutKeys { get; } //菜单快捷键

        string MenuParentName { get; } //父菜单名称

        /// <summary>
        /// Child items implement the same interface, so menus can nest to any depth.
        /// </summary>
        List<IMenuPlugin> MenuSubitem { get; } //子菜单集合

        void MenuClick(object sender);  //菜单点击执行

        bool MenuVisible { get; } //是否可见

        bool MenuEnable { get; }   //是否可用

        /// <summary>
        /// Free slot for the host or module to keep state on the item; the only settable member
        /// here.
        /// </summary>
        object MenuTag { get; set; }   //菜单标记
    }
}
