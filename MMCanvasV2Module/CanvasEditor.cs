/*
 * Dark container that hosts a single Canvas filling its client area, keeps the canvas's drawing
 * origin centred, and handles Ctrl+Z undo.
 */
using DirectUI.Core;
using ModuleCreator;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MMCanvasV2Module
{
    public class CanvasEditor : DUIContainer
    {
        Canvas canvas;

        public Canvas Canvas
        {
            get { return canvas; }
            set { canvas = value; }
        }

        internal FmCanvas FmCanvas
        {
            get;
            set;
        }


        public CanvasEditor()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, false);

            this.BackColor = SystemColors.ControlDarkDark;
            canvas = new Canvas();
            canvas.Dock = DockStyle.Fill;
            canvas.CanvasEditor = this;
            this.DUIControls.Add(canvas);
        }

        protected override void OnResize(EventArgs e)
        {
            // Centres the display area and clamps at zero. A client 1000 wide with a display 800
            // wide gives (1000 - 800) / 2 = 100; a client narrower than the display gives 0.
            canvas.CanvasLocation = new Point(Math.Max(0, (ClientRectangle.Width - canvas.DisplaySize.Width) / 2),
                Math.Max(0, (ClientRectangle.Height - canvas.DisplaySize.Height) / 2));
            base.OnResize(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control && e.KeyCode == Keys.Z)
            {
                // Takes the latest record from the shared history and runs its action. When no
                // record comes back, nothing happens, and the base handler still runs in both
                // cases.
                var operate = HistoryRecordsCreator.Instance.PopHisRecord();
                if (operate != null)
                    operate.OperateAction.Invoke();
            }

            base.OnKeyDown(e);
        }
    }
}
