/*
 * Implements the display-plugin interface by showing each message, warning or error in a Windows
 * Forms message box, prefixed with its severity label.
 */
using System.Windows.Forms;
using ModuleInterface;

namespace MMInfoDisplayerModule
{
    public class InfoDisplayImplementor : IInfoDisplayPlugin
    {
        public void ShowMessage(string msg)
        {
            // MessageBox.Show is modal, so each call blocks the caller until the user closes the
            // box.
            MessageBox.Show("提示：" + msg);
        }
        public void ShowWarning(string warn)
        {
            MessageBox.Show("警告：" + warn);
        }
        public void ShowError(string err)
        {
            MessageBox.Show("错误：" + err);
        }
    }
}
