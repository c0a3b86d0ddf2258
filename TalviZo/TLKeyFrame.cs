/*
 * A timeline block that stands for one key frame (EKeyFrame) of a material, which the user can
 * drag and resize only horizontally. Its StartTime and EndTime in milliseconds become pixel X and
 * Width through the scene FPS and TimeLineInfo.FrameWidth when the handle is created. On mouse up
 * they are turned back into milliseconds, and any change is reported to the timeline editor. It
 * may wrap a tween animation rebuilt from the data model, and it paints differently with and
 * without one. All key frames share one static context menu: OnMouseUp puts the clicked key frame
 * in the menu's Tag before showing it, and the click handlers and the Enabled overrides of the
 * nested item classes read it back from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using GlobalPublic;
using System.Windows.Forms;
using DirectUI.Core;

using System.Drawing;

namespace TalviZo
{
    public class TLKeyFrame : DUIEditableControl
    {
        #region 右键菜单
        /// <summary>
        /// 右键菜单
        /// </summary>
        private static ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
        #endregion
        /// <summary>
        /// Stays false until OnHandleCreated has computed X and Width. Until then MinLeft and
        /// MaxRight return null, so neighbours place no limits.
        /// </summary>
        private bool isInit = false;

        /// <summary>
        /// 从EKeyFrame实例化TLKeyFrame
        /// </summary>
        /// <param name="eKeyFrame"></param>
        /// <returns></returns>
        public static TLKeyFrame LoadFromEKeyFrame(EKeyFrame eKeyFrame)
        {
            // Only the data and its tween wrapper are set here. The caller must assign TLMaterial
            // before the handle is created or the mouse is used, since both dereference it.
            return new TLKeyFrame { eKeyFrame = eKeyFrame, tLTweenAnimation = TLTweenAnimation.LoadFromETweenAnimation(eKeyFrame.TweenAnimation) };
        }

        #region 重置TLKeyFrame
        /// <summary>
        /// 重置TLKeyFrame
        /// </summary>
        public void ResetTLKeyFrame()
        {
            // Rebuilds the wrapper from the data so the view matches after the data's tween frames
            // were edited directly, as the delete-tween-frame handler does.
            tLTweenAnimation = TLTweenAnimation.LoadFromETweenAnimation(eKeyFrame.TweenAnimation);
            Invalidate();
        }
        #endregion

        #region 创建补间动画
        /// <summary>
        /// 创建补间动画
        /// </summary>
        public void CreateTweenAnimation()
        {
            // Replaces any tween on the data with a new empty one, wraps it, links the wrapper
            // back and notifies the editor. It does not repaint; the menu handler calls Invalidate
            // afterwards.
            ETweenAnimation eTweenAnimation = new ETweenAnimation();
            eKeyFrame.TweenAnimation = eTweenAnimation;
            tLTweenAnimation = TLTweenAnimation.LoadFromETweenAnimation(eKeyFrame.TweenAnimation);
            tLTweenAnimation.TLKeyFrame = this;
            this.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnKeyFrameChanged(eKeyFrame);
        }
        #endregion

        #region 删除补间动画
        /// <summary>
        /// 删除补间动画
        /// </summary>
        public void DeleteTweenAnimation()
        {
            // Does nothing when there is no tween. Otherwise it clears the data's reference and
            // the wrapper's reference before dropping the wrapper.
            if (tLTweenAnimation != null)
            {
                eKeyFrame.TweenAnimation = null;
                tLTweenAnimation.eTweenAnimation = null;
                tLTweenAnimation = null;
                this.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnKeyFrameChanged(eKeyFrame);
            }
        }
        #endregion


        #region TLKeyFrame的ZIndex
        /// <summary>
        /// TLKeyFrame的ZIndex
        /// </summary>
        public int ZIndex
        {
            // Used as this key frame's index in TLMaterial.TLKeyFrames when MinLeft and MaxRight
            // look up neighbours.
            get { return eKeyFrame.ZIndex; }
            set { eKeyFrame.ZIndex = value; }
        }
        #endregion

        #region 补间动画
        /// <summary>
        /// Null means no tween. OnPaint, DeleteTweenAnimation and the menu Enabled overrides branch
        /// on that.
        /// </summary>
        private TLTweenAnimation tLTweenAnimation;
        /// <summary>
        /// 补间动画
        /// </summary>
        public TLTweenAnimation TLTweenAnimation
        {
            get { return tLTweenAnimation; }
        }
        #endregion

        #region TLKeyFrame对象数据
        /// <summary>
        /// Backing data; StartTime, EndTime and ZIndex read and write it directly.
        /// </summary>
        internal EKeyFrame eKeyFrame;
        #endregion

        #region 所属TLMaterial
        /// <summary>
        /// 所属TLMaterial
        /// </summary>
        internal TLMaterial TLMaterial { get; set; }
        #endregion

        #region 是否选中
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool Selected
        {
            // True only when the owning collection's selected key frame is this instance.
            get { return TLMaterial.TLKeyFrames.SelectedTLKeyFrame == this; }

        }
        #endregion

        #region 开始时间
        /// <summary>
        /// 开始时间
        /// </summary>
        public int StartTime
        {
            // Milliseconds. It is turned into frames as StartTime * FPS / 1000.
            get { return eKeyFrame.StartTime; }
            set { eKeyFrame.StartTime = value; }
        }
        #endregion

        #region 结束时间
        /// <summary>
        /// 结束时间
        /// </summary>
        public int EndTime
        {
            get { return eKeyFrame.EndTime; }
            set { eKeyFrame.EndTime = value; }
        }
        #endregion

        #region 鼠标抬起位置索引
        /// <summary>
        /// 鼠标抬起位置索引
        /// </summary>
        internal int MouseUpIndex { get; set; }
        #endregion

        #region 右键菜单
        /// <summary>
        /// Builds the shared menu once. Each handler is attached to the item just added, through
        /// Items[Count - 1].
        /// </summary>
        static TLKeyFrame()
        {
            #region 右键菜单-创建补间动画
            contextMenuStrip.Items.Add(new ToolStripMenuItemCreateTweenAnimation { Text = "创建补间动画" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                // The handler relies on OnMouseUp having set Tag to a key frame; the result of the
                // cast is used without a null check.
                TLKeyFrame selectTLKeyFrame = contextMenuStrip.Tag as TLKeyFrame;
                selectTLKeyFrame.CreateTweenAnimation();
                selectTLKeyFrame.Invalidate();
            };
            #endregion

            #region 右键菜单-删除补间动画
            contextMenuStrip.Items.Add(new ToolStripMenuItemDeleteTweenAnimation { Text = "删除补间动画" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                TLKeyFrame selectTLKeyFrame = contextMenuStrip.Tag as TLKeyFrame;
                selectTLKeyFrame.DeleteTweenAnimation();
                selectTLKeyFrame.Invalidate();
            };
            #endregion

            #region 右键菜单-删除补间帧
            contextMenuStrip.Items.Add(new ToolStripMenuItemDeleteTweenFrame { Text = "删除补间帧" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                TLKeyFrame selectTLKeyFrame = contextMenuStrip.Tag as TLKeyFrame;
                // Looks for a tween frame whose TimeIndex equals the frame index of the right
                // click. The item's Enabled override only allows the click when one exists.
                if (selectTLKeyFrame.TLTweenAnimation.TLTweenFrames.OfType<TLTweenFrame>().ToList().Exists(f => f.TimeIndex == selectTLKeyFrame.MouseUpIndex))
                {
                    TLTweenFrame tLTweenFrame = selectTLKeyFrame.TLTweenAnimation.TLTweenFrames.OfType<TLTweenFrame>().ToList().FirstOrDefault(f => f.TimeIndex == selectTLKeyFrame.MouseUpIndex);
                    #region 删除补间帧
                    ///删除补间帧
                    tLTweenFrame.eTweenFrame.TweenAnimation.TweenFrames.Remove(tLTweenFrame.eTweenFrame);
                    // Must come after the data removal, so the rebuilt wrapper no longer holds the
                    // deleted frame.
                    selectTLKeyFrame.ResetTLKeyFrame();
                    selectTLKeyFrame.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnTweenFrameDeleted(tLTweenFrame.eTweenFrame);
                    #endregion
                }
            };
            #endregion


            #region 右键菜单-轨迹动画分割线
            contextMenuStrip.Items.Add(new ToolStripSeparator());
            #endregion

            #region 创建轨迹动画
            contextMenuStrip.Items.Add(new ToolStripMenuItem { Text = "创建轨迹动画", Enabled = false });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
            };
            #endregion

            #region 删除轨迹动画
            contextMenuStrip.Items.Add(new ToolStripMenuItem { Text = "删除轨迹动画", Enabled = false });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
            };
            #endregion

            #region 右键菜单-特效分割线
            contextMenuStrip.Items.Add(new ToolStripSeparator());
            #endregion

            #region 特效
            // No click handler here; its sub-items come from the effect plugins in
            // ToolStripMenuItemCreateSpecialEffects' constructor.
            contextMenuStrip.Items.Add(new ToolStripMenuItemCreateSpecialEffects { Text = "特效" });
            #endregion

            #region 右键菜单-删除关键帧分割线
            contextMenuStrip.Items.Add(new ToolStripSeparator());
            #endregion

            #region 右键菜单-删除关键帧
            contextMenuStrip.Items.Add(new ToolStripMenuItem { Text = "删除关键帧" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                TLKeyFrame selectTLKeyFrame = contextMenuStrip.Tag as TLKeyFrame;
                // Removes the data from the material's key frame list, notifies the editor, then
                // refreshes the material.
                selectTLKeyFrame.TLMaterial.eMaterial.KeyFrames.Remove(selectTLKeyFrame.eKeyFrame);
                selectTLKeyFrame.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnKeyFrameDeleted(selectTLKeyFrame.eKeyFrame);
                selectTLKeyFrame.TLMaterial.Refresh();
            };
            #endregion
        }

        #region 右键菜单-创建补间动画
        /// <summary>
        /// While shown in the context menu with a key frame in Tag, it is enabled only when that
        /// key frame has no tween. Otherwise it falls back to the stored value.
        /// </summary>
        public class ToolStripMenuItemCreateTweenAnimation : ToolStripMenuItem
        {
            public override bool Enabled
            {
                get
                {
                    if (Owner is ContextMenuStrip)
                    {
                        TLKeyFrame selectTLKeyFrame = (Owner as ContextMenuStrip).Tag as TLKeyFrame;
                        if (selectTLKeyFrame != null)
                        {
                            if (selectTLKeyFrame.TLTweenAnimation == null)
                                return true;
                            else
                                return false;
                        }
                    }
                    return base.Enabled;
                }
                set
                {
                    base.Enabled = value;
                }
            }
        }
        #endregion

        #region 右键菜单-删除补间动画
        /// <summary>
        /// The reverse of the create item: enabled only when the tagged key frame has a tween.
        /// </summary>
        public class ToolStripMenuItemDeleteTweenAnimation : ToolStripMenuItem
        {
            public override bool Enabled
            {
                get
                {
                    if (Owner is ContextMenuStrip)
                    {
                        TLKeyFrame selectTLKeyFrame = (Owner as ContextMenuStrip).Tag as TLKeyFrame;
                        if (selectTLKeyFrame != null)
                        {
                            if (selectTLKeyFrame.TLTweenAnimation == null)
                                return false;
                            else
                                return true;
                        }
                    }
                    return base.Enabled;
                }
                set
                {
                    base.Enabled = value;
                }
            }
        }
        #endregion

        #region 右键菜单-删除补间帧
        /// <summary>
        /// Enabled only when the tagged key frame has a tween with a frame at its MouseUpIndex. It
        /// is false for any other tagged key frame and uses the stored value when there is none.
        /// </summary>
        public class ToolStripMenuItemDeleteTweenFrame : ToolStripMenuItem
        {
            public override bool Enabled
            {
                get
                {
                    if (Owner is ContextMenuStrip)
                    {
                        TLKeyFrame selectTLKeyFrame = (Owner as ContextMenuStrip).Tag as TLKeyFrame;
                        if (selectTLKeyFrame != null)
                        {
                            if (selectTLKeyFrame.TLTweenAnimation != null)
                            {
                                if (selectTLKeyFrame.TLTweenAnimation.TLTweenFrames.OfType<TLTweenFrame>().ToList().Exists(f => f.TimeIndex == selectTLKeyFrame.MouseUpIndex))
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                    }
                    return base.Enabled;
                }
                set
                {
                    base.Enabled = value;
                }
            }
        }
        #endregion

        #region 右键菜单-特效
        public class ToolStripMenuItemCreateSpecialEffects : ToolStripMenuItem
        {
            public override bool Enabled
            {
                get
                {
                    // Enabled only when at least one plugin supplied a sub-item. Setting Enabled
                    // still reaches the base setter but does not change what is read here.
                    if (DropDownItems.Count > 0)
                        return true;

                    return false;
                }
            }

            public ToolStripMenuItemCreateSpecialEffects()
            {
                #region 添加右键特效菜单
                // Adds one sub-item for each plugin that offers one. The submenu lives in the
                // static menu, so this runs once. Owner inside the handler is this submenu's
                // owner, the context menu, whose Tag gives the key frame to repaint.
                ModuleCreator.SpecialEffectsCreator.Instances.ForEach(se =>
                {
                    ToolStripMenuItem tsmi = se.SpecialEffectToolStripMenuItem;
                    if (tsmi != null)
                    {
                        DropDownItems.Add(tsmi);
                        tsmi.CheckedChanged += (s, e1) =>
                        {
                            ContextMenuStrip cms = Owner as ContextMenuStrip;
                            if (cms != null)
                            {
                                TLKeyFrame selectTLKeyFrame = cms.Tag as TLKeyFrame;
                                if (selectTLKeyFrame != null)
                                {
                                    // Repainting shows or hides the blue effect dot drawn in
                                    // OnPaint.
                                    selectTLKeyFrame.Invalidate();
                                }
                            }
                        };
                    }
                });
                #endregion
            }
        };
        #endregion
        #endregion

        #region TLKeyFrame
        /// <summary>
        /// TLKeyFrame
        /// </summary>
        TLKeyFrame()
        {
            // Private, so instances come only from LoadFromEKeyFrame. X cannot go below 0 and
            // Width not below one frame; the vertical limits are null.
            this.IsShiftUniformScale = false;
            this.IsAltCenterScale = false;
            MinX = 0;
            MinY = null;
            MinWidth = TimeLineInfo.FrameWidth;
            MinHeight = null;
        }
        #endregion

        public override int? MinLeft
        {
            get
            {
                // The left drag limit is the previous key frame's Right edge, or 0 for the first.
                // For example, ZIndex 2 gives TLKeyFrames[1].Right.
                if (!isInit)
                {
                    return null;
                }
                if (ZIndex == 0 || TLMaterial.TLKeyFrames.Count == 0)
                {
                    return 0;
                }
                else
                {
                    return TLMaterial.TLKeyFrames[ZIndex - 1].Right;
                }
            }
        }

        public override int? MaxRight
        {
            get
            {
                if (!isInit)
                {
                    return null;
                }
                // The last key frame has no right limit (null); any other is stopped at the next
                // key frame's Left.
                if (ZIndex >= TLMaterial.TLKeyFrames.Count - 1)
                {
                    return null;
                }
                else
                {
                    return TLMaterial.TLKeyFrames[ZIndex + 1].Left;
                }
            }
        }

        public override int X
        {
            get
            {
                // Snaps down to a frame boundary while keeping the raw value in base. With a
                // FrameWidth of 10, a raw X of 47 reads as 40.
                return base.X - base.X % TimeLineInfo.FrameWidth;
            }
            set
            {
                base.X = value;
            }
        }

        public override int Y
        {
            get
            {
                // Y is fixed at 0 and Height at FrameHeight, so the block fills its material's row
                // and moves only sideways.
                return 0;
            }
        }

        public override int Width
        {
            get
            {
                // Rounds down to whole frames; a raw 35 with a FrameWidth of 10 reads as 30.
                return base.Width - (base.Width % TimeLineInfo.FrameWidth);
            }
            set
            {
                base.Width = value;
            }
        }

        public override int Height
        {
            get
            {
                return TimeLineInfo.FrameHeight;
            }
        }

        /// <summary>
        /// Font for the start-time label drawn while the mouse is down.
        /// </summary>
        Font font = new System.Drawing.Font("宋体", 7.0F, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        public override Font Font
        {
            get
            {
                return font;
            }
        }

        public override bool CanFocus
        {
            get
            {
                return false;
            }
        }

        public override EffectMargin CanEffectMargin
        {
            get
            {
                // Only the left and right edges can be dragged to resize.
                return EffectMargin.Right | EffectMargin.Left;
            }
        }

        /// <summary>
        /// These 3-pixel strips at each edge are the resize handles; GetCursor shows SizeWE over
        /// them.
        /// </summary>
        public override Rectangle LeftBounds
        {
            get
            {
                return new Rectangle(ClientRectangle.Location.X, ClientRectangle.Location.Y, 3, Height);
            }
        }

        public override Rectangle RightBounds
        {
            get
            {
                return new Rectangle(ClientRectangle.Location.X + Width - 3, ClientRectangle.Location.Y, 3, Height);
            }
        }

        public override void OnHandleCreated(EventArgs e)
        {
            // Converts milliseconds to whole frames, then to pixels. Integer division truncates
            // before the multiply by FrameWidth: StartTime 1500 at 24 FPS gives 36000 / 1000 = 36
            // frames. Width is the end pixel minus X.
            X = this.StartTime
                * TLMaterial.TLSence.FPS
                / 1000
                * TimeLineInfo.FrameWidth;
            Width = this.EndTime
                * TLMaterial.TLSence.FPS
                / 1000
                * TimeLineInfo.FrameWidth
                - X;
            base.OnHandleCreated(e);
            // Set only after X and Width exist, so the neighbour limits start applying now.
            isInit = true;
        }

        public override System.Windows.Forms.Cursor GetCursor(Point mouseLocation)
        {
            // (flag | mask) == mask checks whether CanEffectMargin includes that edge. The right
            // strip is tested before the left.
            if ((EffectMargin.Right | CanEffectMargin) == CanEffectMargin)
            {
                if (RightBounds.Contains(mouseLocation))
                {
                    return Cursors.SizeWE;
                }
            }
            if ((EffectMargin.Left | CanEffectMargin) == CanEffectMargin)
            {
                if (LeftBounds.Contains(mouseLocation))
                {
                    return Cursors.SizeWE;
                }
            }
            if (ClientRectangle.Contains(mouseLocation))
            {
                return Cursors.Hand;
            }
            return Cursors.Default;
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            #region 关键帧
            // Without a tween the block is grey, with a filled square lower left and a hollow one
            // lower right. The start time shows only while the mouse is down and only if it fits
            // in Width.
            if (TLTweenAnimation == null)
            {
                using (SolidBrush sb = new SolidBrush(SystemColors.ControlDark))
                {
                    e.Graphics.FillRectangle(sb, e.ClipRectangle);
                }
                // Starts at y = -1, so the top edge falls outside the control and only the sides
                // and bottom show.
                e.Graphics.DrawRectangle(Pens.Black, new Rectangle(0, -1, Width - 1, Height));

                e.Graphics.FillRectangle(Brushes.Black, new Rectangle(3, Height - 6, 3, 3));
                e.Graphics.DrawRectangle(Pens.Black, new Rectangle(Width - 8, Height - 8, 6, 6));

                if (isMouseDown)
                {
                    var size = e.Graphics.MeasureString(StartTime.ToString(), this.Font);
                    if (size.Width < Width)
                    {
                        e.Graphics.DrawString(StartTime.ToString(), this.Font, Brushes.Black, 0, 0);
                    }
                }
            }
            else
            {
                // With a tween the block is light blue, with a dot at its start and a small square
                // for each tween frame.
                using (SolidBrush sb = new SolidBrush(Color.LightSkyBlue))
                {
                    e.Graphics.FillRectangle(sb, e.ClipRectangle);
                }
                e.Graphics.DrawRectangle(Pens.Black, new Rectangle(0, -1, Width - 1, Height));

                e.Graphics.FillEllipse(Brushes.Black, new RectangleF(0.5F, Height - 8.5F, 7, 7));
                foreach (TLTweenFrame tLTweenFrame in TLTweenAnimation.TLTweenFrames)
                {
                    // A tween frame's ZIndex is used as its offset in frames from the key frame's
                    // left edge.
                    e.Graphics.FillRectangle(Brushes.Black, new RectangleF(tLTweenFrame.ZIndex * TimeLineInfo.FrameWidth + 2.5F, Height - 6.5F, 3, 3));
                }
            }

            #region 绘制特效
            // The blue dot top left appears when a plugin is found for this key frame's effect.
            if (ISpecialEffectsPlugin != null)
            {
                e.Graphics.FillEllipse(Brushes.Blue, new RectangleF(0.5F, 0.5F, 7, 7));
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// These three overrides are left empty, so none of the base editor's bounds, vertex or
        /// center marks are drawn.
        /// </summary>
        protected override void DrawBounds(PaintEventArgs e)
        {
        }

        protected override void DrawVertex(PaintEventArgs e)
        {
        }

        protected override void DrawCenter(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Only decides whether OnPaint draws the start-time label.
        /// </summary>
        private bool isMouseDown;
        public override void OnMouseDown(MouseEventArgs e)
        {
            isMouseDown = true;
            base.OnMouseDown(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            // The reverse of OnHandleCreated: pixels to frames to milliseconds. At 25 FPS, frame
            // 10 gives 10 * 1000 / 25 = 400 ms. The duration is converted on its own and added, so
            // each part rounds down separately.
            int startTime = X / TimeLineInfo.FrameWidth * 1000 / TLMaterial.TLSence.FPS;
            int endTime = startTime + Width / TimeLineInfo.FrameWidth * 1000 / TLMaterial.TLSence.FPS;
            // The data is written and the editor notified only when either time actually changed.
            if (StartTime != startTime || EndTime != endTime)
            {
                StartTime = startTime;
                EndTime = endTime;
                TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnKeyFrameChanged(eKeyFrame);
            }
            // Selects only when the button is released inside the block.
            if (ClientRectangle.Contains(e.Location))
            {
                SetSelected();
            }
            isMouseDown = false;

            if (e.Button == MouseButtons.Right)
            {
                // Frame under the cursor counted from the scene start. e.X 25 with a FrameWidth of
                // 10 gives 2; adding a 400 ms start at 25 FPS (10 frames) gives 12. It uses the
                // StartTime just updated above and is compared with tween frames' TimeIndex.
                MouseUpIndex = e.X / TimeLineInfo.FrameWidth + StartTime * TLMaterial.TLSence.FPS / 1000;
                // Must be set before Show, since the Enabled overrides and click handlers read the
                // key frame from Tag.
                contextMenuStrip.Tag = this;

                #region 右键菜单-特效菜单
                // Unchecks every plugin item and tags it with this key frame's data. Then only the
                // item of the current effect is checked, which fires the CheckedChanged repaint
                // installed in the submenu.
                ModuleCreator.SpecialEffectsCreator.Instances.ForEach(se =>
                {
                    ToolStripMenuItem tsmi = se.SpecialEffectToolStripMenuItem;
                    if (tsmi != null)
                    {
                        tsmi.Checked = false;
                        tsmi.Tag = eKeyFrame;
                    }
                });
                #region 根据当前的特效勾选相应的菜单
                if (ISpecialEffectsPlugin != null)
                {
                    ISpecialEffectsPlugin.SpecialEffectToolStripMenuItem.Checked = true;
                }
                #endregion
                #endregion

                contextMenuStrip.Show(this.PointToScreen(e.Location));
            }
            base.OnMouseUp(e);
        }

        #region ISpecialEffectsPlugin
        /// <summary>
        /// Looked up again on each read from the data's ESpecialEffect; null when the key frame has
        /// no effect.
        /// </summary>
        public ModuleInterface.ISpecialEffectsPlugin ISpecialEffectsPlugin
        {
            get
            {
                if (eKeyFrame.ESpecialEffect != null)
                {
                    return ModuleCreator.SpecialEffectsCreator.GetISpecialEffectsPlugin(eKeyFrame.ESpecialEffect);
                }
                return null;
            }
        }
        #endregion

        #region SetSelected
        public void SetSelected()
        {
            // The material is selected before the key frame, then the block repaints so Selected
            // is reflected.
            TLMaterial.SetSelected();
            TLMaterial.TLKeyFrames.SelectedTLKeyFrame = this;
            Invalidate();
        }
        #endregion
    }
}
