/*
 * Shows a scene in a picture box with a white one-pixel border that turns into a yellow five-pixel
 * border while the pointer is over it.
 */
using DirectUI.Common;
using DirectUI.Controls;
using System.ComponentModel;
using System;
using System.Drawing;

namespace MMSimulatorModule
{
    /// <summary>
    /// 功能菜单场景控件
    /// </summary>
    [ToolboxItem(false)]
    public class MenuSence : DUIPictureBox
    {
        private bool isMouseEnter;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MenuSence()
        {
            // Runs while isMouseEnter is false, so these settings go to the base border that the
            // getter returns when the box is not hovered.
            this.Border.BorderWidth = 1;
            this.Border.BorderColor = Color.White;
        }

        /// <summary>
        /// 获取或者设置场景图片的边框
        /// </summary>
        public override Border Border
        {
            get
            {
                if (isMouseEnter)
                {
                    // A new Border is built on every read while hovered, so changes made to it are
                    // not kept. The base border keeps its white setting for when the pointer
                    // leaves.
                    return new Border { BorderColor = Color.Yellow, BorderWidth = 5 };
                }
                else
                {
                    return base.Border;
                }
            }
        }

        /// <summary>
        /// 鼠标经过的事件重载
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.isMouseEnter = true;
            // Invalidates so the box is drawn again with the border the getter now returns.
            this.Invalidate();
        }

        /// <summary>
        /// 鼠标离开的事件重载
        /// </summary>
        /// <param name="e"></param>
        public override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.isMouseEnter = false;
            this.Invalidate();
        }
    }
}
