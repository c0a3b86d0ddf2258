/*
 * Splits the timeline body into an 80-pixel-wide operation column on the left and an editor area
 * to its right, and keeps the two the same height. Both areas call ControlChanged on their
 * ControlLocationChanged, ControlSizeChanged, ControlAdded and ControlRemoved events.
 * ControlChanged then sets both heights to the lowest bottom edge found among the controls of
 * either area. The two area classes fix their focus and mouse flags, and EditorArea always reports
 * AutoScroll as false.
 */
using System;
using System.Linq;
using DirectUI.Core;
using System.Windows.Forms;
using System.Drawing;

namespace TalviZo
{
    public class EditorArea : DUIScrollableControl
    {
        public override bool AutoScroll
        {
            // Reads always return false, yet the setter still passes the value to the base class.
            get
            {
                return false;
            }
            set
            {
                base.AutoScroll = value;
            }
        }
        public override bool CanFocus
        {
            get { return false; }
        }
        public override bool CanMouseThrough
        {
            get { return true; }
        }
    }
    public class OperaArea : DUIControl
    {
        public override bool CanFocus
        {
            get { return false; }
        }
        public override bool CanMouseThrough
        {
            get { return true; }
        }
    }
    public class MainContainer : DUIScrollableControl
    {
        #region "变量"
        OperaArea operaArea;
        EditorArea editorArea;
        #endregion

        #region "属性"
        public DUIControl OperaArea
        {
            get
            {
                return operaArea;
            }
        }
        public DUIScrollableControl EditorArea
        {
            get
            {
                return editorArea;
            }
        }

        public override Color BackColor
        {
            get
            {
                // Only the getter is overridden, returning TimeLineInfo.ControlBackColor on every
                // read.
                return TimeLineInfo.ControlBackColor;
            }
        }
        public TimeLineEditor Owner
        {
            get;
            set;
        }
        #endregion

        #region "方法"
        Point mouseDownPoint = Point.Empty;
        Rectangle selectRect = Rectangle.Empty;


        public MainContainer()
        {
            operaArea = new OperaArea();
            editorArea = new EditorArea();
            operaArea.X = 1;
            operaArea.Y = 0;
            operaArea.Width = 80;
            // Heights start at 0 and are set by ControlChanged once controls are added.
            operaArea.Height = 0;

            operaArea.BackColor = Color.Transparent;
            operaArea.ControlLocationChanged += ControlChanged;
            operaArea.ControlSizeChanged += ControlChanged;
            operaArea.ControlAdded += ControlChanged;
            operaArea.ControlRemoved += ControlChanged;
            DUIControls.Add(operaArea);

            editorArea.X = 80;
            editorArea.Y = 0;
            // Width is taken from the container's width at construction; the Left and Right anchor
            // is set for later resizes.
            editorArea.Width = this.Width - 80;
            editorArea.Height = 0;
            editorArea.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            editorArea.BackColor = Color.Transparent;
            editorArea.ControlLocationChanged += ControlChanged;
            editorArea.ControlSizeChanged += ControlChanged;
            editorArea.ControlAdded += ControlChanged;
            editorArea.ControlRemoved += ControlChanged;
            DUIControls.Add(editorArea);
        }

        private void ControlChanged(DUIControl obj)
        {
            // Example: operation-column controls with bottoms 30 and 60 and an editor control with
            // bottom 45 give both areas a height of 60; with no controls at all both become 0.
            int maxY1 = 0, maxY2 = 0;
            // The count checks matter because Max on an empty sequence throws
            // InvalidOperationException.
            if (operaArea.DUIControls.Count > 0)
            {
                maxY1 = operaArea.DUIControls.OfType<DUIControl>().Max(d => d.Bottom);
            }
            if (editorArea.DUIControls.Count > 0)
            {
                maxY2 = editorArea.DUIControls.OfType<DUIControl>().Max(d => d.Bottom);
            }
            var maxY = Math.Max(maxY1, maxY2);
            operaArea.Height = maxY;
            editorArea.Height = maxY;
        }
        #endregion
    }
}
