// Stand-in for the outside CustomControl library, which is not in the repository: the base
// window of the docked module panels.
using WeifenLuo.WinFormsUI.Docking;

namespace CustomControl
{
    public class DockContentModule : DockContent
    {
    }
}
