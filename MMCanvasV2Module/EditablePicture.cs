/*
 * Draws one material's image on the canvas as an editable DirectUI control and carries edits
 * between the control and the material frame it shows. Assigning CMaterialFrame copies that
 * frame's position, size, opacity and visibility into the control. Releasing the left button after
 * the bounds changed writes the control's values back into the frame, rebuilds its tween,
 * refreshes the scene thumbnail for frame 0 and pushes an undo record. A right-button drag shifts
 * the start frame and every stored frame of the key frame's tween by the same distance. While any
 * picture on the canvas has focus, that picture is drawn at its own opacity and the rest are drawn
 * faint.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MMCanvasV2Module
{
    /// <summary>
    /// 可以编辑的图片类
    /// </summary>
    public class EditablePicture : DirectUI.Core.DUIEditableControl
    {
        /// <summary>
        /// 可以鼠标穿透
        /// </summary>
        public override bool CanMouseThrough
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// 指向容器
        /// </summary>
        internal Canvas Owner
        {
            get;
            set;
        }
        /// <summary>
        /// 所属素材
        /// </summary>
        internal CMaterial CMaterial { get; set; }
        /// <summary>
        /// 图片
        /// </summary>
        public Image Image { get { return CMaterial.Image; } }
        /// <summary>
        /// 共享素材帧
        /// </summary>
        private CMaterialFrame cMaterialFrame;
        /// <summary>
        /// 共享素材帧
        /// </summary>
        public CMaterialFrame CMaterialFrame
        {
            get
            {
                return cMaterialFrame;
            }
            set
            {
                // The frame is stored before its values are copied, and each value comes from the
                // frame's getters, which resolve to the key frame or the tween frame.
                cMaterialFrame = value;
                this.X = cMaterialFrame.X;
                this.Y = cMaterialFrame.Y;
                // Size goes through WidthUnlimit and HeightUnlimit, so MinWidth and MinHeight are
                // lifted while the frame's size is written.
                this.WidthUnlimit = cMaterialFrame.Width;
                this.HeightUnlimit = cMaterialFrame.Height;
                Opacity = cMaterialFrame.Opacity;
                Visible = cMaterialFrame.Visible;
                // The frame's own bounds are not an edit, so releasing a plain click on them
                // records nothing.
                lastBounds = Bounds;
            }
        }
        /// <summary>
        /// 不透明度
        /// </summary>
        private int opacity = 255;
        /// <summary>
        /// 不透明度
        /// </summary>
        public int Opacity
        {
            get
            {
                return opacity;
            }
            set
            {
                opacity = value;
            }
        }
        private Rectangle lastBounds = Rectangle.Empty;

        /// <summary>
        /// 宽度取消限制
        /// </summary>
        public int WidthUnlimit
        {
            set
            {
                // The minimum is saved, cleared for the single Width write, and then restored, so
                // it applies again to later resizes.
                int? minWidth = MinWidth;
                MinWidth = null;
                Width = value;
                MinWidth = minWidth;
            }
        }
        /// <summary>
        /// 高度取消限制
        /// </summary>
        public int HeightUnlimit
        {
            set
            {
                int? minHeight = MinHeight;
                MinHeight = null;
                Height = value;
                MinHeight = minHeight;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public EditablePicture()
        {
            // The minimums are set before the size, and the size goes through the unlimited
            // setters, so the picture starts at 0 by 0 with a minimum of 1 still in place.
            X = 0;
            Y = 0;
            MinHeight = 1;
            MinWidth = 1;
            WidthUnlimit = 0;
            HeightUnlimit = 0;
            Opacity = 255;
            BackColor = Color.Transparent;
        }
        public override void OnMouseMove(MouseEventArgs e)
        {
            // The position is captured before the base handler runs, so the distance the drag
            // moved the control can be measured.
            int lastX = X, lastY = Y;
            base.OnMouseMove(e);
            // A right-button drag with a tween moves the whole animation: the start frame and
            // every stored tween frame shift by the same amount, so a 3 px move right adds 3 to
            // each X, and then the interpolated frames are rebuilt.
            if (e.Button == MouseButtons.Right && CMaterialFrame.CKeyFrame.CTweenAnimation != null)
            {
                GlobalPublic.ETweenFrame startTweenFrame = CMaterialFrame.CKeyFrame.CTweenAnimation.eTweenAnimation.StartTweenFrame;
                startTweenFrame.X += X - lastX;
                startTweenFrame.Y += Y - lastY;
                foreach (GlobalPublic.ETweenFrame f in CMaterialFrame.CKeyFrame.CTweenAnimation.eTweenAnimation.TweenFrames)
                {
                    f.X += X - lastX;
                    f.Y += Y - lastY;
                }
                CMaterialFrame.CKeyFrame.CTweenAnimation.ResetCTweenFrame();
            }
        }
        public override void OnMouseUp(MouseEventArgs e)
        {
            // Only a left-button release with bounds different from those last recorded, whether
            // by an edit or by a frame assignment, counts as an edit.
            if (e.Button == MouseButtons.Left && lastBounds != Bounds)
            {
                lastBounds = Bounds;
                if (CMaterialFrame != null)
                {
                    // The frame's current values are captured for the undo action before the
                    // control's values overwrite them.
                    int xBackup = CMaterialFrame.X;
                    int yBackup = CMaterialFrame.Y;
                    int wBackup = CMaterialFrame.Width;
                    int hBackup = CMaterialFrame.Height;
                    int oBackup = CMaterialFrame.Opacity;
                    CMaterialFrame.X = X;
                    CMaterialFrame.Y = Y;
                    CMaterialFrame.Width = Width;
                    CMaterialFrame.Height = Height;
                    CMaterialFrame.Opacity = Opacity;
                    // Resetting after the writes turns an interpolated tween frame into a stored
                    // one holding the new values.
                    CMaterialFrame.ResetCMaterialFrame();
                    //如果是原始帧，那么将原始缩略图进行处理
                    if (CMaterialFrame.ZIndex == 0)
                        ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(CMaterialFrame.CMaterial.eMaterial.Sence);
                    // The undo action restores the captured values into the edited frame, shown
                    // on the picture only while that frame is the one showing, and refreshes the
                    // tween and thumbnail the same way as the edit.
                    CMaterialFrame editedFrame = CMaterialFrame;
                    ModuleCreator.HistoryRecordsCreator.Instance.PushHisRecord("素材属性变化", () =>
                    {
                        editedFrame.X = xBackup;
                        editedFrame.Y = yBackup;
                        editedFrame.Width = wBackup;
                        editedFrame.Height = hBackup;
                        editedFrame.Opacity = oBackup;
                        editedFrame.ResetCMaterialFrame();
                        if (CMaterialFrame == editedFrame)
                            CMaterialFrame = editedFrame;
                        //如果是原始帧，那么将原始缩略图进行处理
                        if (editedFrame.ZIndex == 0)
                            ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(editedFrame.CMaterial.eMaterial.Sence);
                    });
                }
            }
            // The base handling runs whether or not an edit was recorded.
            base.OnMouseUp(e);
        }
        public override void OnGotFocus(EventArgs e)
        {
            // Raising the picture to the top and repainting it makes it show as focused; the
            // properties panel then loads this picture.
            TopMost = true;
            Invalidate();
            base.OnGotFocus(e);
            ModuleCreator.PropertiesCreator.Instance.GetProperties(this);
        }
        public override void OnLostFocus(EventArgs e)
        {
            // Losing focus lowers the picture again and repaints it.
            TopMost = false;
            Invalidate();
            base.OnLostFocus(e);
        }
        public override void OnKeyDown(KeyEventArgs e)
        {
            // Arrow keys nudge the control by 1 pixel. KeyData must match exactly, so an arrow
            // with Shift or Ctrl does nothing here, and this handler does not write to the
            // material frame.
            if (e.KeyData == Keys.Left)
                X -= 1;
            if (e.KeyData == Keys.Right)
                X += 1;
            if (e.KeyData == Keys.Up)
                Y -= 1;
            if (e.KeyData == Keys.Down)
                Y += 1;
            base.OnKeyDown(e);
        }
        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // With no focused picture on the canvas, every picture draws at its own opacity.
            // Otherwise the focused one draws at its own opacity and every other one at 20/255,
            // about 8%. Opacity maps 0-255 onto 0-1, so 128 gives about 0.5.
            if (!Owner.EditablePictures.OfType<EditablePicture>().ToList().Exists(m => m.Focused))
            {
                if (Image != null)
                    Common.Tools.DrawImage(e.Graphics, Image, e.ClipRectangle, Opacity / 255.0);
            }
            else if (Focused)
            {
                if (Image != null)
                    Common.Tools.DrawImage(e.Graphics, Image, e.ClipRectangle, Opacity / 255.0);
            }
            else
            {
                if (Image != null)
                    Common.Tools.DrawImage(e.Graphics, Image, e.ClipRectangle, 20 / 255.0);
            }
        }

        public override DirectUI.Core.EffectMargin CanEffectMargin
        {
            get
            {
                // Only the focused picture offers every edge for resizing; the others offer the
                // right-bottom margin only.
                if(Focused)
                    return DirectUI.Core.EffectMargin.All;
                return DirectUI.Core.EffectMargin.RightBottom;
            }
        }

        protected override void DrawBounds(PaintEventArgs e)
        {
            // Unfocused pictures get a plain light-sky-blue outline instead of the base bounds
            // drawing.
            if (Focused)
                base.DrawBounds(e);
            else
                e.Graphics.DrawRectangle(Pens.LightSkyBlue, e.ClipRectangle);
        }

        protected override void DrawVertex(PaintEventArgs e)
        {
            // Vertex handles are drawn only on the focused picture.
            if (Focused)
                base.DrawVertex(e);
        }

        /// <summary>
        /// The empty override draws nothing at the center in place of the base drawing.
        /// </summary>
        protected override void DrawCenter(PaintEventArgs e)
        {
        }
    }
}
