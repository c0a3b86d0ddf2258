/*
 * Records, in call order, each call the host makes into this plugin through the interfaces it
 * implements. It also lets tests switch its menu item off or cancel the main window's closing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ModuleInterface;

namespace Tests
{
    /// <summary>
    /// A module part for the tests' Plugin folder (a copy of this assembly): it records what the
    /// host calls.
    /// </summary>
    public class TestModule : INoticePlugin, IMenuPlugin, IAVIGeneratePlugin
    {
        /// <summary>
        /// Static and created once; tests set its flags and read Calls through it.
        /// </summary>
        public static TestModule Instance { get; } = new TestModule();

        public readonly List<string> Calls = new List<string>();
        public bool Enabled = true;
        public bool CancelClosing;

        public void Loaded() { Calls.Add("Loaded"); }
        public void Initialize() { Calls.Add("Initialize"); }
        public void RegisterEvents() { Calls.Add("RegisterEvents"); }
        public void TriggerModuleEvent() { Calls.Add("TriggerModuleEvent"); }
        /// <summary>
        /// Overwrites e.Cancel either way, so with CancelClosing false it also clears a cancel set
        /// earlier.
        /// </summary>
        public void MainClosing(FormClosingEventArgs e) { Calls.Add("MainClosing"); e.Cancel = CancelClosing; }

        public int ZIndex { get { return 9; } }
        public string MenuName { get { return "menuTest"; } }
        public string MenuText { get { return "测试(T)"; } }
        public Keys MenuShortcutKeys { get { return Keys.Alt | Keys.T; } }
        public string MenuParentName { get { return "menuView"; } }
        /// <summary>
        /// A new empty list on each read, meaning the item has no sub-items.
        /// </summary>
        public List<IMenuPlugin> MenuSubitem { get { return new List<IMenuPlugin>(); } }
        /// <summary>
        /// sender must not be null; its type name records which host control raised the click.
        /// </summary>
        public void MenuClick(object sender) { Calls.Add("MenuClick " + sender.GetType().Name); }
        public bool MenuVisible { get { return true; } }
        public bool MenuEnable { get { return Enabled; } }
        public object MenuTag { get; set; }
    }
}
