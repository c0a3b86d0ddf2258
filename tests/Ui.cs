using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DirectUI.Core;

namespace Tests
{
    /// <summary>
    /// A user's mouse, keys and dialog answers, given to the program's windows on the UI thread.
    /// </summary>
    public static class Ui
    {
        private static void Raise(Control host, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(host, new object[] { e });
        }

        /// <summary>
        /// Moves to a point of an element, presses and releases a button there.
        /// </summary>
        public static void Click(Control host, DUIControl element, Point local, MouseButtons button = MouseButtons.Left)
        {
            Point p = host.PointToClient(element.PointToScreen(local));
            Raise(host, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Raise(host, "OnMouseDown", new MouseEventArgs(button, 1, p.X, p.Y, 0));
            Raise(host, "OnMouseUp", new MouseEventArgs(button, 1, p.X, p.Y, 0));
        }

        public static void Click(Control host, DUIControl element, MouseButtons button = MouseButtons.Left)
        {
            Click(host, element, new Point(element.Width / 2, element.Height / 2), button);
        }

        /// <summary>
        /// Presses at one point of an element, moves to another and releases there.
        /// </summary>
        public static void Drag(Control host, DUIControl element, Point from, Point to)
        {
            Point p = host.PointToClient(element.PointToScreen(from));
            Point q = new Point(p.X + to.X - from.X, p.Y + to.Y - from.Y);
            Raise(host, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Raise(host, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            Raise(host, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, (p.X + q.X) / 2, (p.Y + q.Y) / 2, 0));
            Raise(host, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, q.X, q.Y, 0));
            Raise(host, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, q.X, q.Y, 0));
        }

        /// <summary>
        /// Picks an entry of the right-click menu a class of the program keeps for its elements.
        /// </summary>
        public static void ChooseFromMenu(Type owner, string text)
        {
            var menu = (ContextMenuStrip)owner.GetField("contextMenuStrip", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            menu.Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
            menu.Close();
        }

        public static void DoubleClick(Control host, DUIControl element)
        {
            Point p = host.PointToClient(element.PointToScreen(new Point(element.Width / 2, element.Height / 2)));
            Click(host, element);
            Raise(host, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0));
        }

        /// <summary>
        /// Runs an action while modifier keys are held, as Mono's keyboard state reports them.
        /// </summary>
        public static void Holding(Keys modifiers, Action action)
        {
            var x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            var keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var state = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keyboard);
            var keys = new[] { Keys.Shift, Keys.Control, Keys.Alt }.Where(k => (modifiers & k) == k).Select(k => k == Keys.Shift ? 0x10 : k == Keys.Control ? 0x11 : 0x12).ToList();
            keys.ForEach(k => state[k] = 0x80);
            try
            {
                action();
            }
            finally
            {
                keys.ForEach(k => state[k] = 0);
            }
        }

        /// <summary>
        /// Clicks a point of a plain control.
        /// </summary>
        public static void Click(Control control, Point point)
        {
            Raise(control, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
        }

        /// <summary>
        /// Waits, off the UI thread, for work the program does on other threads.
        /// </summary>
        public static void WaitUntil(Func<bool> done)
        {
            var timeout = DateTime.Now.AddSeconds(20);
            while (!done())
            {
                if (DateTime.Now > timeout)
                {
                    throw new TimeoutException();
                }
                System.Threading.Thread.Sleep(20);
            }
        }

        public static void Key(Control host, Keys keys)
        {
            Raise(host, "OnKeyDown", new KeyEventArgs(keys));
        }

        /// <summary>
        /// Ctrl+Z on a host.
        /// </summary>
        public static void Undo(Control host)
        {
            Holding(Keys.Control, () => Key(host, Keys.Control | Keys.Z));
        }

        /// <summary>
        /// Answers the next modal window the program opens; the action returned stops waiting.
        /// </summary>
        public static Action AnswerNextDialog(Action<Form> answer, string kind = "")
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && f.GetType().Name.EndsWith(kind));
                if (dialog != null)
                {
                    Application.Idle -= idle;
                    answer(dialog);
                }
            };
            Application.Idle += idle;
            return () => Application.Idle -= idle;
        }

        public static void AnswerFileDialog(params string[] files)
        {
            AnswerNextDialog(f =>
            {
                Find<ComboBox>(f).First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text =
                    files.Length == 1 ? files[0] : string.Join(" ", files.Select(n => "\"" + n + "\""));
                Find<Button>(f).First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            });
        }

        public static void AcceptNextDialog()
        {
            AnswerNextDialog(f => Find<Button>(f).First(b => b.Text == "OK").PerformClick());
        }

        private static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (var inner in Find<T>(child))
                {
                    yield return inner;
                }
            }
        }
    }
}
