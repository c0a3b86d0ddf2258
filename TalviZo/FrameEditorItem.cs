/*
 * Draws the frame grid of one material's row on the timeline and offers a right-click menu that
 * inserts a key frame at the clicked frame. A right mouse-up records two things: the clicked frame
 * index and which row opened the single shared menu. The menu's click handler then builds an
 * EKeyFrame timed to that frame and seeds its position, size and opacity from the closest earlier
 * key frame. It inserts the frame into the material's EMaterial.KeyFrames, tells the editor form,
 * and calls TLMaterial.Refresh to rebuild the row's key frame controls. A left or right click on
 * the row also selects its material.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;

using DirectUI.Core;
using DirectUI.Collection;

using GlobalPublic;

namespace TalviZo
{
    public class FrameEditorItem:DUIControl
    {
        /// <summary>
        /// Back link to the row that owns this control; TLMaterial reads through it, so it must be
        /// set before any click or menu action.
        /// </summary>
        internal EditorItem EditorItem { get; set; }
        /// <summary>
        /// Frame index under the last right mouse-up, read later by the shared menu's click
        /// handler.
        /// </summary>
        private int MouseDownIndex { get; set; }

        public override bool CanFocus
        {
            get
            {
                return false;
            }
        }

        public override bool CanMouseThrough
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Height is always reported as FrameHeight; the setter still passes values to the base.
        /// </summary>
        public override int Height { get { return TimeLineInfo.FrameHeight; } set { base.Height = value; } }
        public TLMaterial TLMaterial { get { return EditorItem.Material; } }

        /// <summary>
        /// One menu shared by every instance; its Tag holds the FrameEditorItem that last opened
        /// it, which is how the click handler knows which row to edit.
        /// </summary>
        private static ContextMenuStrip contextMenuStrip;
        static FrameEditorItem()
        {
            contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add(new ToolStripMenuItem
            {
                Text = "插入关键帧"
            });

            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
                {
                    FrameEditorItem editorItem = contextMenuStrip.Tag as FrameEditorItem;
                    var eKeyFrame = new EKeyFrame();
                    // Frame index to milliseconds with integer math: at 25 FPS, index 3 starts at
                    // 3 * 1000 / 25 = 120 and ends at 120 + 1000 / 25 = 160.
                    eKeyFrame.StartTime = editorItem.MouseDownIndex * 1000 / editorItem.TLMaterial.TLSence.FPS;
                    eKeyFrame.EndTime = eKeyFrame.StartTime + 1000 / editorItem.TLMaterial.TLSence.FPS;

                    // Picks the last frame in list order that ends at or before the new start; the
                    // new frame continues from its final state.
                    var lastKeyFrame = editorItem.TLMaterial.eMaterial.KeyFrames.OfType<EKeyFrame>().LastOrDefault(k => k.EndTime <= eKeyFrame.StartTime);
                    // With no earlier key frame, the new one is added with its default
                    // position, size and opacity.
                    if (lastKeyFrame == null)
                    {
                        editorItem.TLMaterial.eMaterial.KeyFrames.Add(eKeyFrame);
                        // Every other key frame is later, so it moves to the front to keep list
                        // order as time order.
                        editorItem.TLMaterial.eMaterial.KeyFrames.Remove(eKeyFrame);
                        editorItem.TLMaterial.eMaterial.KeyFrames.Insert(0, eKeyFrame);
                    }
                    else
                    {
                        int x = lastKeyFrame.X;
                        int y = lastKeyFrame.Y;
                        int width = lastKeyFrame.Width;
                        int height = lastKeyFrame.Height;
                        int opacity = lastKeyFrame.Opacity;
                        // When the earlier frame has a tween, the tween's end state wins over the
                        // frame's own fields: the tween frame with the latest TimePoint if there
                        // is one, else the tween's start frame.
                        if (lastKeyFrame.TweenAnimation != null)
                        {
                            if (lastKeyFrame.TweenAnimation.TweenFrames.Count > 0)
                            {
                                var frame = lastKeyFrame.TweenAnimation.TweenFrames.OfType<ETweenFrame>().OrderBy(t => t.TimePoint).Last();
                                x = frame.X;
                                y = frame.Y;
                                width = frame.Width;
                                height = frame.Height;
                                opacity = frame.Opacity;
                            }
                            else
                            {
                                x = lastKeyFrame.TweenAnimation.StartTweenFrame.X;
                                y = lastKeyFrame.TweenAnimation.StartTweenFrame.Y;
                                width = lastKeyFrame.TweenAnimation.StartTweenFrame.Width;
                                height = lastKeyFrame.TweenAnimation.StartTweenFrame.Height;
                                opacity = lastKeyFrame.TweenAnimation.StartTweenFrame.Opacity;
                            }
                        }

                        eKeyFrame.X = x;
                        eKeyFrame.Y = y;
                        eKeyFrame.Width = width;
                        eKeyFrame.Height = height;
                        eKeyFrame.Opacity = opacity;

                        // Placed right after the earlier frame, at the list position given by its
                        // ZIndex plus one.
                        editorItem.TLMaterial.eMaterial.KeyFrames.Insert(lastKeyFrame.ZIndex + 1, eKeyFrame);
                    }

                    // The form is told about the new frame before Refresh rebuilds the TLKeyFrame
                    // controls from the updated list.
                    editorItem.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnKeyFrameCreated(eKeyFrame);
                    editorItem.TLMaterial.Refresh();
                };
        }

        public FrameEditorItem()
        {
            BackColor = Color.White;
        }

        public override void OnMouseClick(MouseEventArgs e)
        {
            if (TLMaterial != null)
            {
                TLMaterial.SetSelected();
            }

            base.OnMouseClick(e);
        }
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Records this row as the menu's target before showing it, so the shared handler
                // edits the right material.
                contextMenuStrip.Tag = this;
                contextMenuStrip.Show(this.PointToScreen(e.Location));

                // The two steps reduce to e.X / FrameWidth: with FrameWidth 10 and e.X 37,
                // mouseDownX is 27 and the index is (27 + 10) / 10 = 3.
                var mouseDownX = e.X - TimeLineInfo.FrameWidth;
                MouseDownIndex = (mouseDownX + TimeLineInfo.FrameWidth) / TimeLineInfo.FrameWidth;
            }
            base.OnMouseUp(e);
        }
        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            List<Rectangle> rectangleList = new List<Rectangle>();
            // One cell per frame until the cells cover Width, so a partial last cell is still
            // drawn: Width 95 with FrameWidth 10 gives 10 cells.
            while (rectangleList.Count * TimeLineInfo.FrameWidth < this.Width)
            {
                // Cells are shifted by DisplayRectangle.X and start at y -1 with one extra pixel
                // of height, so their top border falls outside the control.
                rectangleList.Add(new Rectangle(this.DisplayRectangle.X + rectangleList.Count * TimeLineInfo.FrameWidth, -1, TimeLineInfo.FrameWidth, TimeLineInfo.FrameHeight + 1));
            }
            for (int i = 0; i < rectangleList.Count; i++)
            {
                // Every fifth cell (i = 4, 9, 14, ...) gets a light fill to mark groups of five
                // frames.
                if ((i + 1) % 5 == 0)
                {
                    using (var s = new SolidBrush(Color.FromArgb(255,250, 250, 250)))
                    {
                        e.Graphics.FillRectangle(s, rectangleList[i]);
                    }
                }

                #region
                using (Pen p = new Pen(SystemColors.Control, 1.0f))
                {
                    e.Graphics.DrawRectangle(p, rectangleList[i]);
                }
                #endregion
            }
        }

        public override void OnPaintLast(PaintEventArgs e)
        {
            base.OnPaintLast(e);
            #region
            // Outline of the whole row, drawn after the base paint and again starting at y -1, so
            // only the sides and bottom show.
            using (Pen p = new Pen(SystemColors.Control, 1.0f))
            {
                e.Graphics.DrawRectangle(p, new Rectangle(0, -1, this.Width, this.Height + 1));
            }
            #endregion
        }
    }
}
