/*
 * Shows the project's scenes in a borderless, phone-shaped preview window that also acts as a menu
 * and notice plugin. A single form is created lazily through Instance when the menu item is
 * clicked, and closing it clears that reference, so the next click builds a new form. OnLoad sizes
 * the window to two-thirds of the project resolution plus 90 pixels for a 45-pixel bar at each
 * end. OnResize fits the MobileScreen child between those bars, and OnPaint draws the frame,
 * turning the drawing 90 degrees when the window is wider than tall. The window is dragged by its
 * frame and closed with its drawn close icon or Escape. Plugin hooks clear, refresh or stop the
 * screen when the project changes or the main window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;
using ModuleInterface;
using Common;
using GlobalPublic;

namespace MMSimulatorModule
{
    public partial class FmMobileSimlutar : Form, IMenuPlugin, INoticePlugin
    {
        /// <summary>
        /// Static lock object used only for the first creation of instance, shared by every caller
        /// of Instance.
        /// </summary>
        private static readonly object syncRoot = new object();
        private static FmMobileSimlutar instance = null;

        /// <summary>
        /// 获取模块的唯一实例
        /// </summary>
        public static FmMobileSimlutar Instance
        {
            get
            {
                // Checked once outside the lock so the usual read takes no lock, and again inside
                // it so that two threads racing here cannot both construct a form.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new FmMobileSimlutar();
                    }
                }
                // After OnClosing has set instance to null, the next read builds a new form. A
                // reference taken before a close therefore no longer matches Instance.
                return instance;
            }
        }

        /// <summary>
        /// 重载OnClosing方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Clearing the reference here stops MenuClick, Initialize and the scene handlers from
            // reaching this form once it starts closing.
            instance = null;
            base.OnClosing(e);
        }

        #region  ————变量声明及属性定义
        /// <summary>
        /// 鼠标点下时与窗口原位置的偏移
        /// </summary>
        Point mouseOff;

        /// <summary>
        /// 阴影宽度
        /// </summary>
        int shadowWidth;

        /// <summary>
        /// 阴影半径
        /// </summary>
        int shadowRadius;

        /// <summary>
        /// 菜单附加的对象
        /// </summary>
        object menuTag;

        /// <summary>
        /// 窗体底图片
        /// </summary>
        Image imagebottom = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.bottom.png"));

        /// <summary>
        /// 窗体底边条图片
        /// </summary>
        Image imagebottomPadding = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.bottomPadding.png"));

        /// <summary>
        /// 窗体左底图片
        /// </summary>
        Image imageleftbottom = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.leftbottom.png"));

        /// <summary>
        /// 窗体左顶图片
        /// </summary>
        Image imagelefttop = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.lefttop.png"));

        /// <summary>
        /// 窗体右底图片
        /// </summary>
        Image imagerightbottom = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.rightbottom.png"));

        /// <summary>
        /// 窗体右顶图片
        /// </summary>
        Image imagerighttop = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.righttop.png"));

        /// <summary>
        /// 窗体顶图片
        /// </summary>
        Image imagetop = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.top.png"));

        /// <summary>
        /// 窗体顶边条图片
        /// </summary>
        Image imagetopPadding = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.topPadding.png"));

        /// <summary>
        /// 关闭按钮图片
        /// </summary>
        Image imageclose = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMSimulatorModule.Image.close.png"));

        /// <summary>
        /// 视频播放对象
        /// </summary>
        CLSMCI player = new CLSMCI();

        /// <summary>
        /// 模拟屏幕视频
        /// </summary>
        MobileScreen mobileScreen = new MobileScreen { BackColor = Color.Black };

        /// <summary>
        /// 阴影开始颜色
        /// </summary>
        public Color[] ShadowColors = new Color[] { Color.FromArgb(60, Color.Black), Color.Transparent };
        /// <summary>
        /// 角阴影颜色
        /// </summary>
        public Color[] CornerColors = new Color[] { Color.FromArgb(155, Color.Black), Color.Transparent };

        #endregion

        #region   ————构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        private FmMobileSimlutar()
        {
            // Applies the designer settings first (borderless, 262 by 420, centred on screen).
            // OnLoad later replaces that size.
            InitializeComponent();

            //重绘大小
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            //双缓冲
            this.DoubleBuffered = true;
            //锚定
            this.mobileScreen.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            //添加子控件
            this.Controls.Add(this.mobileScreen);
        }
        #endregion 

        #region  ————重载函数

        /// <summary>
        /// 重载OnLoad方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Sizes the window from Global.Project.Resolution, which must be set before the form
            // loads. Integer division runs before the doubling. With a 480 by 800 resolution and a
            // shadowWidth of 0, this gives 160 * 2 + 4 = 324 wide and 266 * 2 + 90 = 622 high.
            base.OnLoad(e);
            //当宽大于高时
            if (Global.Project.Resolution.Width > Global.Project.Resolution.Height)
            {
                // In landscape the 90 extra pixels go to the width, for the two 45-pixel bars that
                // OnPaint turns to the left and right ends. The 4 extra pixels leave a 2-pixel
                // margin above and below the screen.
                this.Width = Global.Project.Resolution.Width / 3 * 2 + 2 * shadowWidth + 90;
                this.Height = Global.Project.Resolution.Height / 3 * 2 + 4;
            }
            else
            {
                this.Width = Global.Project.Resolution.Width / 3 * 2 + 4;
                this.Height = Global.Project.Resolution.Height / 3 * 2 + 2 * shadowWidth + 90;
            }
            // Runs the layout once more, so the screen gets its final bounds even if the new Width
            // and Height raised no resize, and before the screen loads its content.
            OnResize(EventArgs.Empty);
            mobileScreen.Load();
        }

        /// <summary>
        /// 重载尺寸改变方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Uses the same width-versus-height test as OnPaint and OnMouseClick, so layout,
            // drawing and hit testing agree on the orientation.
            if (this.ClientSize.Width > this.ClientSize.Height)
            {
                // In landscape the screen starts past the 45-pixel left bar and fills the width
                // minus both bars. For an 800 by 480 resolution and a shadowWidth of 0, the client
                // is 622 by 324, so the screen sits at (45, 2) and is 532 by 320.
                this.mobileScreen.Location = new Point(45 + shadowWidth, shadowWidth + 2);
                this.mobileScreen.Width = ClientSize.Width - shadowWidth * 2 - 90;
                this.mobileScreen.Height = ClientSize.Height - 4;
            }
            else
            {
                // Portrait mirrors landscape. With the 324 by 622 client from OnLoad, the screen
                // sits at (2, 45) and is 320 by 532, two-thirds of a 480 by 800 resolution.
                this.mobileScreen.Location = new Point(shadowWidth + 2, 45 + shadowWidth);
                this.mobileScreen.Width = ClientSize.Width - 4;
                this.mobileScreen.Height = ClientSize.Height - shadowWidth * 2 - 90;
            }
        }


        /// <summary>
        /// 重载重绘方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            //启用消除画图时的锯齿
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            //启用消除画图时的锯齿
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            // w and h are the body size left after a shadowWidth margin on each side.
            int w = ClientSize.Width - shadowWidth * 2;
            int h = ClientSize.Height - shadowWidth * 2;
            int cornerRadius = 20;
            // Builds a rounded rectangle of w by h with 20-pixel corners from four quarter-circle
            // pies and three rectangles, and clips the whole form to it. The pieces only touch and
            // never overlap. That matters because a path's default alternate fill would leave any
            // overlap out of the region. The shape assumes w and h of at least 40, and it starts
            // at the client origin, not at the shadowWidth offset the images use.
            using (GraphicsPath graphPath = new GraphicsPath())
            {
                graphPath.AddPie(new Rectangle(0, 0, cornerRadius * 2, cornerRadius * 2), 180, 90);
                graphPath.AddRectangle(new Rectangle(cornerRadius, 0, w - cornerRadius * 2, cornerRadius));

                graphPath.AddPie(new Rectangle(w - cornerRadius * 2, 0, cornerRadius * 2, cornerRadius * 2), 270, 90);
                graphPath.AddRectangle(new Rectangle(0, cornerRadius, w, h - cornerRadius * 2));

                graphPath.AddPie(new Rectangle(0, h - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2), 180, -90);
                graphPath.AddRectangle(new Rectangle(cornerRadius, h - cornerRadius, w - cornerRadius * 2, cornerRadius));

                graphPath.AddPie(new Rectangle(w - cornerRadius * 2, h - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2), 0, 90);

                // The region is built before w and h are swapped below, so it always follows the
                // unrotated client size.
                this.Region = new Region(graphPath);
            }

            // In landscape, w and h are swapped to the size of the frame drawn on its side. The
            // origin moves to x = h and the drawing rotates 90 degrees clockwise, so a drawn point
            // (x, y) lands at (h - y, x). Everything below is drawn as an upright phone, and the
            // top bar ends up along the right edge.
            if (this.ClientSize.Width > this.ClientSize.Height)
            {
                w = ClientSize.Height - shadowWidth * 2;
                h = ClientSize.Width - shadowWidth * 2;
                e.Graphics.TranslateTransform(h, 0);
                e.Graphics.RotateTransform(90);
            }

            e.Graphics.DrawImage(imagelefttop, new Rectangle(shadowWidth, shadowWidth, 45, 45));
            // Tiles the 1-pixel-wide top strip image between the two 45-pixel corners. For w = 324
            // that is 234 columns, from x = 45 to 278 plus shadowWidth, and the right corner
            // starts at 279.
            for (int i = 0; i < w - 90; i++)
            {
                e.Graphics.DrawImage(imagetopPadding, new Rectangle(45 + i + shadowWidth, shadowWidth, 1, 45));
            }
            e.Graphics.DrawImage(imagerighttop, new Rectangle(w - 45 + shadowWidth, shadowWidth, 45, 45));
            Size sizeClose = new Size(20, 20);
            // Centres the 20 by 20 close icon in the 45 by 45 right-top corner, (45 - 20) / 2 = 12
            // pixels in from its left and top. OnMouseClick rebuilds this rectangle to hit-test
            // it.
            e.Graphics.DrawImage(imageclose, new Rectangle(w - 45 + shadowWidth + (45 - sizeClose.Width) / 2, shadowWidth + (45 - sizeClose.Height) / 2, sizeClose.Width, sizeClose.Height));
            Size sizeImageTop = new Size(140, 25);
            // Centres the 140 by 25 top image horizontally in the body and vertically in the
            // 45-pixel bar.
            e.Graphics.DrawImage(imagetop, new Rectangle((w - sizeImageTop.Width) / 2 + shadowWidth, (45 - sizeImageTop.Height) / 2 + shadowWidth, sizeImageTop.Width, sizeImageTop.Height));
            using (SolidBrush sb = new SolidBrush(Color.FromArgb(211, 199, 199)))
            {
                // Fills the band between the two bars with a fixed grey; the MobileScreen child
                // covers all of it except small margins.
                e.Graphics.FillRectangle(sb, new Rectangle(shadowWidth, 45 + shadowWidth, w, h - 90));
            }
            e.Graphics.DrawImage(imageleftbottom, new Rectangle(shadowWidth, h - 45 + shadowWidth, 45, 45));
            // The bottom strip is tiled column by column in the same way as the top strip.
            for (int i = 0; i < w - 90; i++)
            {
                e.Graphics.DrawImage(imagebottomPadding, new Rectangle(45 + i + shadowWidth, h - 45 + shadowWidth, 1, 45));
            }
            e.Graphics.DrawImage(imagerightbottom, new Rectangle(w - 45 + shadowWidth, h - 45 + shadowWidth, 45, 45));
            Size sizeImageBottom = new Size(85, 16);
            // Centres the 85 by 16 bottom image in the bottom bar the same way the top image is
            // centred.
            e.Graphics.DrawImage(imagebottom, new Rectangle((w - sizeImageBottom.Width) / 2 + shadowWidth, h - 45 + (45 - sizeImageBottom.Height) / 2 + shadowWidth, sizeImageBottom.Width, sizeImageBottom.Height));
        }

        /// <summary>
        /// 重载OnMouseClick方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Hit-tests in client coordinates, so OnPaint's rotation does not apply here and each
            // orientation needs its own close rectangle.
            int w = ClientSize.Width - shadowWidth * 2;
            int h = ClientSize.Height - shadowWidth * 2;

            if (this.ClientSize.Width > this.ClientSize.Height)
            {
                Size sizeClose = new Size(20, 20);
                // In landscape the icon drawn at the right end of the top bar appears near the
                // bottom-right corner, so the rectangle is placed by counting back from the client
                // height. With a 622 by 324 client and a shadowWidth of 0, it is 20 by 20 at (589,
                // 292).
                Rectangle rectangleClose = new Rectangle(w - 45 + shadowWidth + (45 - sizeClose.Width) / 2, h - sizeClose.Height - shadowWidth - (45 - sizeClose.Height) / 2, sizeClose.Width, sizeClose.Height);
                if (rectangleClose.Contains(e.Location))
                {
                    this.Close();
                }
            }
            else
            {
                Size sizeClose = new Size(20, 20);
                // In portrait this is exactly the rectangle OnPaint draws the icon in.
                Rectangle rectangleClose = new Rectangle(w - 45 + shadowWidth + (45 - sizeClose.Width) / 2, shadowWidth + (45 - sizeClose.Height) / 2, sizeClose.Width, sizeClose.Height);
                if (rectangleClose.Contains(e.Location))
                {
                    this.Close();
                }
            }
            base.OnMouseClick(e);
        }

        /// <summary>
        /// 重载鼠标按下方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                // Stores the press point inside the form, negated, so OnMouseMove can add it to
                // the screen cursor position. Pressing at (10, 5) stores (-10, -5).
                this.mouseOff = new Point(-e.X, -e.Y);
            }
        }

        /// <summary>
        /// 重载鼠标移动方法
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                // While the left button is held, the window follows the cursor and keeps the grab
                // point under it. A cursor at screen (300, 200) with offset (-10, -5) puts the
                // form at (290, 195).
                Point mouseSet = Control.MousePosition;
                mouseSet.Offset(this.mouseOff.X, this.mouseOff.Y);
                this.Location = mouseSet;
            }
        }

        /// <summary>
        /// 重载快捷键事件
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the preview but returns the base result instead of true, so the key
            // still goes through normal processing.
            if (keyData == Keys.Escape)
            {
                Close();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region ————方法
        /// <summary>
        /// 绘制阴影
        /// </summary>
        /// <param name="g">绘图面</param>
        private void DrawShadow(Graphics g)
        {
            // Resets the edge colour to black at alpha 60 on each call, then picks the corner
            // alpha from shadowWidth. The alpha is 180 for 0 to 4, 155 for 5 to 15, 140 for 16 to
            // 50 and 135 for 51 to 100. Any other value, including a negative width, also gets
            // 180.
            ShadowColors[0] = Color.FromArgb(60, Color.Black);
            int cornerAlpha = 0;
            switch (this.shadowWidth)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    cornerAlpha = 180;
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                    cornerAlpha = 155;
                    break;
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                case 49:
                case 50:
                    cornerAlpha = 140;
                    break;
                case 51:
                case 52:
                case 53:
                case 54:
                case 55:
                case 56:
                case 57:
                case 58:
                case 59:
                case 60:
                case 61:
                case 62:
                case 63:
                case 64:
                case 65:
                case 66:
                case 67:
                case 68:
                case 69:
                case 70:
                case 71:
                case 72:
                case 73:
                case 74:
                case 75:
                case 76:
                case 77:
                case 78:
                case 79:
                case 80:
                case 81:
                case 82:
                case 83:
                case 84:
                case 85:
                case 86:
                case 87:
                case 88:
                case 89:
                case 90:
                case 91:
                case 92:
                case 93:
                case 94:
                case 95:
                case 96:
                case 97:
                case 98:
                case 99:
                case 100:
                    cornerAlpha = 135;
                    break;
                default:
                    cornerAlpha = 180;
                    break;
            }
            // CornerColors[0] becomes the dark end of every corner gradient that DrawCorners
            // fills.
            CornerColors[0] = Color.FromArgb(cornerAlpha, Color.Black);
            // Each corner box spans shadowWidth + shadowRadius, and the edge strips cover what is
            // left between two corners, measured on the form's full Size. For a 324 by 622 form
            // with shadowWidth 10 and shadowRadius 5, the corners are 15 by 15, the side strips 10
            // by 592, and the top and bottom strips 294 by 10.
            Size corSize = new Size(shadowWidth + shadowRadius, shadowWidth + shadowRadius);
            Size gradientSize_LR = new Size(shadowWidth, Size.Height - corSize.Height * 2);
            Size gradientSize_TB = new Size(Size.Width - corSize.Width * 2, shadowWidth);

            DrawLines(g, corSize, gradientSize_LR, gradientSize_TB);
            DrawCorners(g, corSize);
        }

        /// <summary>
        /// 绘制角阴影（ 1 -> 左上角; 3 -> 右上角;  7 -> 左下角;  9 -> 右下角）
        /// </summary>
        /// <param name="g">绘图面</param>
        private void DrawCorners(Graphics g, Size corSize)
        {
            // For the corner chosen by positionFlag, builds a shape from a quarter of the outer
            // circle of radius corSize. It is closed on the inside by a reversed quarter of the
            // inner circle of radius shadowRadius, or by a straight line. It then fills the shape
            // with a gradient from the outline towards centerPoint.
            Action<int> DrawCorner = new Action<int>((int positionFlag) =>
            {
                using (GraphicsPath gp = new GraphicsPath())
                {
                    //外圆坐标及大小
                    Size size = new Size(corSize.Width * 2, corSize.Height * 2);
                    //内圆坐标及大小
                    Size oriSize = new Size(shadowRadius * 2, shadowRadius * 2);

                    Point startPoint;
                    float surfaceAngle;
                    PointF centerPoint;
                    Point endPoint_1;
                    Point endPoint_2;

                    // Any flag other than 1, 3 and 7, including 9, takes the default branch and
                    // draws the bottom-right corner. Each branch sets where the 90-degree sweep
                    // starts. GDI+ angles run clockwise from the positive x axis, so 180 picks the
                    // top-left quarter and 0 the bottom-right.
                    switch (positionFlag)
                    {
                        case 1://左上角
                            startPoint = new Point(0, 0);
                            surfaceAngle = 180;
                            centerPoint = new PointF(size.Width - oriSize.Width * 0.5f, size.Height - oriSize.Height * 0.5f);
                            endPoint_1 = new Point(corSize.Width, shadowWidth);
                            endPoint_2 = new Point(shadowWidth, corSize.Height);
                            break;
                        case 3://右上角
                            startPoint = new Point(this.Width - size.Width, 0);
                            surfaceAngle = 270;
                            centerPoint = new PointF(startPoint.X + oriSize.Width * 0.5f, size.Height - oriSize.Height * 0.5f);
                            endPoint_1 = new Point(this.Width - shadowWidth, corSize.Height);
                            endPoint_2 = new Point(this.Width - corSize.Width, shadowWidth);
                            break;
                        case 7://左下角
                            startPoint = new Point(0, this.Height - size.Height);
                            surfaceAngle = 90;
                            centerPoint = new PointF(size.Width - oriSize.Width * 0.5f, startPoint.Y + oriSize.Height * 0.5f);
                            endPoint_1 = new Point(shadowWidth, this.Height - corSize.Height);
                            endPoint_2 = new Point(corSize.Width, this.Height - shadowWidth);
                            break;
                        default://右下角
                            startPoint = new Point(this.Width - size.Width, this.Height - size.Height);
                            surfaceAngle = 0;
                            centerPoint = new PointF(startPoint.X + oriSize.Width * 0.5f, startPoint.Y + oriSize.Height * 0.5f);
                            endPoint_1 = new Point(this.Width - corSize.Width, this.Height - shadowWidth);
                            endPoint_2 = new Point(this.Width - shadowWidth, this.Height - corSize.Height);
                            break;
                    }
                    Rectangle rectLarge = new Rectangle(startPoint, size);
                    Point point_1 = new Point(startPoint.X + (size.Width - oriSize.Width) / 2, startPoint.Y + (size.Height - oriSize.Height) / 2);
                    Rectangle rectOri = new Rectangle(point_1, oriSize);
                    gp.AddArc(rectLarge, surfaceAngle, 90);
                    // When shadowRadius is above 3, the inner edge is the inner circle's quarter
                    // traced backwards, so the arc runs back towards the outer arc's start. At 3
                    // or less it is a straight line between the ends of the two neighbouring edge
                    // strips.
                    if (shadowRadius > 3)
                    {
                        gp.AddArc(rectOri, surfaceAngle + 90, -90);
                    }
                    else
                    {
                        gp.AddLine(endPoint_1, endPoint_2);
                    }
                    using (PathGradientBrush pgb = new PathGradientBrush(gp))
                    {
                        // In a PathGradientBrush blend, position 0 is the outline and position 1
                        // the centre point. The corner is therefore transparent at its outline and
                        // darkest at centerPoint.
                        Color[] colors = new Color[2];
                        float[] pos = new float[2];
                        ColorBlend cb = new ColorBlend();

                        colors[0] = this.CornerColors[1];
                        colors[1] = this.CornerColors[0];

                        pos[0] = 0.0f;
                        pos[1] = 1.0f;

                        cb.Colors = colors;
                        cb.Positions = pos;
                        pgb.InterpolationColors = cb;
                        pgb.CenterPoint = centerPoint;

                        g.FillPath(pgb, gp);
                    }
                }
            });
            //绘制四个角
            DrawCorner(1);//左上角
            DrawCorner(3);//右上角
            DrawCorner(7);//左下角
            DrawCorner(9);//右下角
        }

        /// <summary>
        /// 绘制4条边的阴影
        /// </summary>
        /// <param name="g"></param>
        private void DrawLines(Graphics g, Size corSize, Size gradientSize_LR, Size gradientSize_TB)
        {
            //上
            Rectangle rectTop = new Rectangle(new Point(corSize.Width, 0), gradientSize_TB);
            //左
            Rectangle rectLeft = new Rectangle(new Point(0, corSize.Width), gradientSize_LR);
            //右
            Rectangle rectRight = new Rectangle(new Point(this.Size.Width - shadowWidth, corSize.Width), gradientSize_LR);
            //下
            Rectangle rectBottom = new Rectangle(new Point(corSize.Width, this.Size.Height - shadowWidth), gradientSize_TB);

            // Each strip fades across its thickness between the two ShadowColors. Top and left put
            // ShadowColors[1] on their outer side, and right and bottom swap the pair, so all four
            // strips are darkest next to the body.
            using (LinearGradientBrush lgb_Top = new LinearGradientBrush(rectTop, this.ShadowColors[1], this.ShadowColors[0], LinearGradientMode.Vertical))
            using (LinearGradientBrush lgb_Left = new LinearGradientBrush(rectLeft, this.ShadowColors[1], this.ShadowColors[0], LinearGradientMode.Horizontal))
            using (LinearGradientBrush lgb_Right = new LinearGradientBrush(rectRight, this.ShadowColors[0], this.ShadowColors[1], LinearGradientMode.Horizontal))
            using (LinearGradientBrush lgb_Bottom = new LinearGradientBrush(rectBottom, this.ShadowColors[0], this.ShadowColors[1], LinearGradientMode.Vertical))
            {
                g.FillRectangle(lgb_Top, rectTop);
                g.FillRectangle(lgb_Left, rectLeft);
                g.FillRectangle(lgb_Right, rectRight);
                g.FillRectangle(lgb_Bottom, rectBottom);
            }
        }

        #endregion

        #region————接口函数

        /// <summary>
        /// 模块加载时
        /// </summary>
        public void Loaded()
        {
            ;
        }

        /// <summary>
        /// 初始化模块
        /// </summary>
        public void Initialize()
        {
            // Initialize clears the screen and closes an open preview so it never shows scenes
            // from a previous project. The preview is the current instance: one reopened after a
            // close is a new form.
            if (instance != null)
            {
                instance.mobileScreen.Clear();
                if (instance.Visible)
                {
                    instance.Close();
                }
            }
        }

        /// <summary>
        /// 注册需要的事件
        /// </summary>
        public void RegisterEvents()
        {
            // The scene count is refreshed whenever a scene is created or deleted, so the preview
            // stays in step with the project; it is the current instance's, as a closed preview is
            // disposed and a reopened one is a new form.
            ModuleCreator.SenceCreator.Instance.SenceCreated += sence => { if (instance != null) instance.mobileScreen.RefreshSenceCount(); };
            ModuleCreator.SenceCreator.Instance.SenceDeleted += sence => { if (instance != null) instance.mobileScreen.RefreshSenceCount(); };
        }

        /// <summary>
        /// 触发模块事件
        /// </summary>
        public void TriggerModuleEvent()
        {
            ;
        }

        /// <summary>
        /// 界面窗体关闭时触发
        /// </summary>
        /// <param name="e"></param>
        public void MainClosing(FormClosingEventArgs e)
        {
            // CloseAll is called on the CLSMCI type rather than on player. Stop then halts this
            // object's own mobileScreen.
            CLSMCI.CloseAll();
            mobileScreen.Stop();
        }

        #region  ————菜单

        /// <summary>
        /// 菜单的加载顺序.数字小的先加载
        /// </summary>
        public int ZIndex
        {
            get { return 5; }
        }

        /// <summary>
        /// 菜单名称,菜单的唯一标识
        /// </summary>
        public string MenuName
        {
            get { return "menuSimlutar"; }
        }

        /// <summary>
        /// 菜单显示的文本
        /// </summary>
        public string MenuText
        {
            get { return "模拟器(S)"; }
        }

        /// <summary>
        /// 快捷键
        /// </summary>
        public Keys MenuShortcutKeys
        {
            // Alt+S, matching the S in MenuText.
            get { return Keys.S | Keys.Alt; }
        }

        /// <summary>
        /// 父级菜单的名称
        /// </summary>
        public string MenuParentName
        {
            get { return "menuView"; }
        }

        /// <summary>
        /// 子菜单列表
        /// </summary>
        public List<IMenuPlugin> MenuSubitem
        {
            // Looks up children by this item's own MenuName, so any plugin naming "menuSimlutar"
            // as its parent appears under it. The list is fetched again on every read.
            get { return ModuleCreator.MenuCreator.GetMenusByParentName("menuSimlutar"); }
        }

        /// <summary>
        /// 菜单的点击事件
        /// </summary>
        /// <param name="sender"></param>
        public void MenuClick(object sender)
        {
            // Instance creates the form if none is open, including after a close. On a preview
            // that is already open, the form is just raised and shown.
            Instance.BringToFront();
            Instance.Show();
        }

        /// <summary>
        /// 菜单是否可见
        /// </summary>
        public bool MenuVisible
        {
            get { return true; }
        }

        /// <summary>
        /// 菜单是否可用
        /// </summary>
        public bool MenuEnable
        {
            // Enabled only for a loaded project with at least one scene; a null project disables
            // the item rather than throwing.
            get { return Global.Project != null && Global.Project.Sences.Count > 0; }
        }

        /// <summary>
        /// 菜单附加的对象
        /// </summary>
        public object MenuTag
        {
            get { return menuTag; }
            set { menuTag = value; }
        }

        #endregion

        #endregion
    }
}
