/*
 * Draws a 25-pixel bar docked to the bottom of its parent and turns clicks on its icons into
 * events. The bar holds a refresh icon, back and forward arrows around white centred text, and a
 * menu icon. The four hit rectangles are worked out from the current client size on every access,
 * so OnPaint and OnMouseClick use the same positions after a resize. The bar starts hidden and
 * hides itself again as soon as the pointer leaves it.
 */
using GlobalPublic;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Timers;

namespace MMSimulatorModule
{
    /// <summary>
    /// 底部操作菜单控件
    /// </summary>
    public class BottomControlPanel : Control
    {
        System.Timers.Timer timer = new System.Timers.Timer() { Interval = 100 };
        /// <summary>
        /// 同步上下文（SynchronizationContext）
        /// </summary>
        SynchronizationContext synchronizationContext;

        /// <summary>
        /// 自动隐藏的时间
        /// </summary>
        private int autoHideTime;

        /// <summary>
        /// 左移滑块DUI图片区域
        /// </summary>
        Rectangle ArrowLeftRegion
        {
            get
            {
                // Centres a 30 by 10 arrow on one third of the width. For a bar 320 wide and 25
                // high that gives x = 320 / 3 - 15 = 91 and y = (25 - 10) / 2 = 7.
                Size sizeArrow = new Size(30, 10);
                Size clientSize = this.ClientSize;
                return new Rectangle(clientSize.Width / 3 - sizeArrow.Width / 2, (this.ClientSize.Height - sizeArrow.Height) / 2, sizeArrow.Width, sizeArrow.Height);
            }
        }

        /// <summary>
        /// 右移滑块DUI图片区域
        /// </summary>
        Rectangle ArrowRightRegion
        {
            get
            {
                Size sizeArrow = new Size(30, 10);
                Size clientSize = this.ClientSize;
                // Integer division runs before the doubling, so 320 / 3 * 2 = 212 and the right
                // arrow starts at 197.
                return new Rectangle(clientSize.Width / 3 * 2 - sizeArrow.Width / 2, (this.ClientSize.Height - sizeArrow.Height) / 2, sizeArrow.Width, sizeArrow.Height);
            }
        }

        /// <summary>
        /// 刷新按钮区域
        /// </summary>
        Rectangle RefreshRegion
        {
            get
            {
                Size sizeIcon = new Size(16, 16);
                Size clientSize = this.ClientSize;
                // Icons are 16 by 16 and sit at one sixth and five sixths of the width. For 320
                // pixels the refresh icon starts at 53 - 8 = 45 and the menu icon at 265 - 8 =
                // 257, both 4 pixels down.
                return new Rectangle(clientSize.Width / 6 - sizeIcon.Width / 2, (this.ClientSize.Height - sizeIcon.Height) / 2, sizeIcon.Width, sizeIcon.Height);
            }
        }

        /// <summary>
        /// 菜单按钮区域
        /// </summary>
        Rectangle MenuRegion
        {
            get
            {
                Size sizeIcon = new Size(16, 16);
                Size clientSize = this.ClientSize;
                return new Rectangle(clientSize.Width / 6 * 5 - sizeIcon.Width / 2, (this.ClientSize.Height - sizeIcon.Height) / 2, sizeIcon.Width, sizeIcon.Height);
            }
        }

        /// <summary>
        /// 左移滑块的程序集图片
        /// </summary>
        Image imagearrowLeft = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.arrowLeft.png"));
        /// <summary>
        /// 右移滑块的程序集图片
        /// </summary>
        Image imagearrowRight = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.arrowRight.png"));
        /// <summary>
        /// 刷新按钮的程序集图片
        /// </summary>
        Image imagerefresh = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.refresh.png"));
        /// <summary>
        /// 菜单按钮的程序集图片
        /// </summary>
        Image imagemenu = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.menu.png"));

        /// <summary>
        /// 刷新点击时发生
        /// </summary>
        public event Action RefreshClick;
        /// <summary>
        /// 触发事件
        /// </summary>
        protected virtual void OnRefreshClick()
        {
            // Each On method raises its event only when a handler is attached, and runs it
            // synchronously on the calling thread. For mouse clicks that is the UI thread.
            if (RefreshClick != null)
            {
                RefreshClick();
            }
        }

        /// <summary>
        /// 前进点击改变时发生
        /// </summary>
        public event Action ForwardClick;

        /// <summary>
        /// 触发事件
        /// </summary>
        protected virtual void OnForwardClick()
        {
            if (ForwardClick != null)
            {
                ForwardClick();
            }
        }

        /// <summary>
        /// 回退点击改变时发生
        /// </summary>
        public event Action BackClick;

        /// <summary>
        /// 触发事件
        /// </summary>
        protected virtual void OnBackClick()
        {
            if (BackClick != null)
            {
                BackClick();
            }
        }

        /// <summary>
        /// 菜单点击改变时发生
        /// </summary>
        public event Action MenuClick;

        /// <summary>
        /// 触发事件
        /// </summary>
        protected virtual void OnMenuClick()
        {
            if (MenuClick != null)
            {
                MenuClick();
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BottomControlPanel()
        {
            //设置同步上下文
            this.synchronizationContext = SynchronizationContext.Current;

            // Docked at the bottom with a fixed height of 25; every hit rectangle centres itself
            // vertically on this height.
            this.Dock = DockStyle.Bottom;
            this.Height = 25;

            this.Visible = false;

            //支持背景色透明的控件
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            //由用户进行绘制
            this.SetStyle(ControlStyles.UserPaint, true);
            //重绘大小
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            //双缓存
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            //绘制背景
            this.SetStyle(ControlStyles.Opaque, false);
        }

        /// <summary>
        /// 获取或设置显示的文本，设置后重绘
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // Repaints so the new text is measured and centred again on the next OnPaint.
                Invalidate();
            }
        }

        /// <summary>
        /// 重载重绘方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.DrawImage(imagerefresh, RefreshRegion);

            e.Graphics.DrawImage(imagearrowLeft, ArrowLeftRegion);
            // The text is measured with the control's Font and centred on the whole bar, so it
            // sits midway between the two arrows.
            SizeF size = e.Graphics.MeasureString(Text, Font);
            e.Graphics.DrawString(Text, Font, Brushes.White, (this.Width - size.Width) / 2, (this.Height - size.Height) / 2);
            e.Graphics.DrawImage(imagearrowRight, ArrowRightRegion);
            e.Graphics.DrawImage(imagemenu, MenuRegion);
        }

        /// <summary>
        /// 重载鼠标点击事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The four checks are independent. On a bar narrow enough for neighbouring rectangles
            // to overlap, one click can raise more than one event.
            if (RefreshRegion.Contains(e.Location))
            {
                OnRefreshClick();
            }

            if (ArrowLeftRegion.Contains(e.Location))
            {
                OnBackClick();
            }

            if (ArrowRightRegion.Contains(e.Location))
            {
                OnForwardClick();
            }

            if (MenuRegion.Contains(e.Location))
            {
                OnMenuClick();
            }
        }

        /// <summary>
        /// 重载鼠标离开方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Hides the bar before the base raises MouseLeave, so MouseLeave handlers already see
            // Visible as false.
            this.Visible = false;
            base.OnMouseLeave(e);
        }
    }

}
