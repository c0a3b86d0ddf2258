/*
 * A scaled drawing surface that holds editable pictures, snaps a picture being dragged to the
 * edges of the other visible pictures, and paints guides over them. EditablePictureCollection
 * keeps the pictures and the control's DUIControls in step, so pictures have to be added through
 * it. Mouse down and up set isMouseDown, which, together with a middle-margin drag and no Shift
 * key, gates snapping in OnControlLocationChanged. A snap stores a guide segment in lineStart and
 * lineEnd and sets isNear, and OnPaintLast draws that guide while the left button is held. OnPaint
 * draws the scene image and a display-size frame, and OnPaintLast overlays tween paths for topmost
 * pictures.
 */
using CustomEntity;
using DirectUI.Collection;
using DirectUI.Core;
using GlobalPublic;
using ModuleCreator;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows.Forms;

namespace MMCanvasV2Module
{
    public class Canvas : DUIScaleableControl
    {
        /// <summary>
        /// Set while the handler moves the control itself. Any call that arrives while it is set
        /// takes the else branch and clears isNear, which is why isNear is worked out again after
        /// the flag is released.
        /// </summary>
        bool isChanging = false;
        System.Timers.Timer timer = null;
        CSence cSence = null;
        bool isNear=false;
        Point lineStart=Point.Empty;
        Point lineEnd=Point.Empty;
        EditablePictureCollection editablePictures;
        /// <summary>
        /// Snap distance in pixels. An edge snaps only when the gap is strictly less than this
        /// value.
        /// </summary>
        int nearValue = 10;
        bool isMouseDown = false;

        public System.Timers.Timer Timer
        {
            get { return timer; }
        }
        public CSence CSence
        {
            get { return cSence; }
            set { cSence = value; }
        }

        public Size DisplaySize
        {
            get
            {
                // Falls back to 800 by 600 when no project is loaded.
                if (GlobalPublic.Global.Project == null) return new Size(800,600);
                else return new System.Drawing.Size(GlobalPublic.Global.Project.Resolution.Width, GlobalPublic.Global.Project.Resolution.Height);
            }
        }

        public EditablePictureCollection EditablePictures
        {
            get { return editablePictures; }
        }

        bool NeedDrawLine
        {
            get
            {
                // Reads the live mouse button state rather than isMouseDown, so the guide
                // disappears as soon as the left button is released.
                return Control.MouseButtons == MouseButtons.Left && isNear;
            }
        }

        internal MMCanvasV2Module.CanvasEditor CanvasEditor
        {
            get;
            set;
        }

        public Image SenceImage
        {
            get;
            set;
        }

        public Canvas()
        {
            editablePictures = new EditablePictureCollection(this);
            this.BackColor = Color.Transparent;
            timer = new System.Timers.Timer();
            timer.Elapsed += new ElapsedEventHandler((s, e) =>
                {
                });
        }

        public override void OnControlLocationChanged(DUIControl dUIControl)
        {
            if (!isChanging && dUIControl is DUIEditableControl && 
                ((DUIEditableControl)dUIControl).MouseDownMargin == DUIEditableControl.MouseDown.Margin.Middle && isMouseDown
                && Control.ModifierKeys != Keys.Shift)
            {
                isChanging = true;
                // Each of the eight probes picks the first visible other picture whose edge lies
                // within nearValue of the matching edge of the moved control, so list order breaks
                // ties. All eight probes run before any move. Example: the control is at X 103 and
                // a picture is at X 100; |100 - 103| = 3 < 10, so the control snaps to X 100.
                var leftToLeft = EditablePictures.OfType<EditablePicture>().Where(m => m.Visible && m != dUIControl).FirstOrDefault(m => Math.Abs(m.X - dUIControl.X) < nearValue);
                var leftToRight = EditablePictures.OfType<EditablePicture>().Where(m => m.Visible && m != dUIControl).FirstOrDefault(m => Math.Abs(m.Right - dUIControl.X) < nearValue);
                var rightToLeft = EditablePictures.OfType<EditablePicture>().Where(m => m.Visible && m != dUIControl).FirstOrDefault(m => Math.Abs(m.X - dUIControl.Right) < nearValue);
                var rightToRight = EditablePictures.OfType<EditablePicture>().Where(m => m.Visible && m != dUIControl).FirstOrDefault(m => Math.Abs(m.Right - dUIControl.Right) < nearValue);
                var topToTop = EditablePictures.OfType<EditablePicture>().Where(m => m.Visible && m != dUIControl).FirstOrDefault(m => Math.Abs(m.Y - dUIControl.Y) < nearValue);
                var topToBottom = EditablePictures.OfType<EditablePicture>().Where(m => m.Visible && m != dUIControl).FirstOrDefault(m => Math.Abs(m.Bottom - dUIControl.Y) < nearValue);
                var bottomToTop = EditablePictures.OfType<EditablePicture>().Where(m => m.Visible && m != dUIControl).FirstOrDefault(m => Math.Abs(m.Y - dUIControl.Bottom) < nearValue);
                var bottomToBottom = EditablePictures.OfType<EditablePicture>().Where(m => m.Visible && m != dUIControl).FirstOrDefault(m => Math.Abs(m.Bottom - dUIControl.Bottom) < nearValue);

                // The horizontal snaps are applied in order, and each later match overwrites X and
                // the guide. A right-edge snap therefore wins over a left-edge one. Likewise the
                // vertical guide replaces the horizontal one, so only one guide is drawn.
                if (leftToLeft != null)
                {
                    dUIControl.X = leftToLeft.X;
                    // The guide covers the vertical overlap of the two pictures, from the lower of
                    // the two tops to the higher of the two bottoms.
                    lineStart = new Point(dUIControl.X, Math.Max(dUIControl.Top, leftToLeft.Top));
                    lineEnd = new Point(dUIControl.X, Math.Min(dUIControl.Bottom, leftToLeft.Bottom));
                    isNear = true;
                    Invalidate();
                }

                if (leftToRight != null)
                {
                    dUIControl.X = leftToRight.Right;
                    lineStart = new Point(dUIControl.X, Math.Max(dUIControl.Top, leftToRight.Top));
                    lineEnd = new Point(dUIControl.X, Math.Min(dUIControl.Bottom, leftToRight.Bottom));
                    isNear = true;
                    Invalidate();
                }

                if (rightToLeft != null)
                {
                    // Places the right edge on the other picture's left edge. With the other
                    // picture at X 300 and this control 50 wide, X becomes 250.
                    dUIControl.X = rightToLeft.X - dUIControl.Width;
                    lineStart = new Point(dUIControl.Right, Math.Max(dUIControl.Top, rightToLeft.Top));
                    lineEnd = new Point(dUIControl.Right, Math.Min(dUIControl.Bottom, rightToLeft.Bottom));
                    isNear = true;
                    Invalidate();
                }

                if (rightToRight != null)
                {
                    dUIControl.X = rightToRight.Right - dUIControl.Width;
                    lineStart = new Point(dUIControl.Right, Math.Max(dUIControl.Top, rightToRight.Top));
                    lineEnd = new Point(dUIControl.Right, Math.Min(dUIControl.Bottom, rightToRight.Bottom));
                    isNear = true;
                    Invalidate();
                }

                if (topToTop != null)
                {
                    dUIControl.Y = topToTop.Y;
                    lineStart = new Point(Math.Max(dUIControl.Left, topToTop.Left), dUIControl.Y);
                    lineEnd = new Point(Math.Min(dUIControl.Right, topToTop.Right), dUIControl.Y);
                    isNear = true;
                    Invalidate();
                }

                if (topToBottom != null)
                {
                    dUIControl.Y = topToBottom.Bottom;
                    lineStart = new Point(Math.Max(dUIControl.Left, topToBottom.Left), dUIControl.Y);
                    lineEnd = new Point(Math.Min(dUIControl.Right, topToBottom.Right), dUIControl.Y);
                    isNear = true;
                    Invalidate();
                }

                if (bottomToTop != null)
                {
                    dUIControl.Y = bottomToTop.Y - dUIControl.Height;
                    lineStart = new Point(Math.Max(dUIControl.Left, bottomToTop.Left), dUIControl.Bottom);
                    lineEnd = new Point(Math.Min(dUIControl.Right, bottomToTop.Right), dUIControl.Bottom);
                    isNear = true;
                    Invalidate();
                }

                if (bottomToBottom != null)
                {
                    dUIControl.Y = bottomToBottom.Bottom - dUIControl.Height;
                    lineStart = new Point(Math.Max(dUIControl.Left, bottomToBottom.Left), dUIControl.Bottom);
                    lineEnd = new Point(Math.Min(dUIControl.Right, bottomToBottom.Right), dUIControl.Bottom);
                    isNear = true;
                    Invalidate();
                }

                isChanging = false;

                // Recomputes isNear after the guard is released.
                if (leftToLeft != null || leftToRight != null || rightToLeft != null || rightToRight != null || topToTop != null || topToBottom != null || bottomToTop != null || bottomToBottom != null)
                {
                    isNear = true;
                }
                else
                {
                    isNear = false;
                }
            }
            else
            {
                isNear = false;
            }
            // Runs in every case and after any snapping, so the base sees the adjusted position.
            base.OnControlLocationChanged(dUIControl);
        }

        public override void OnGotFocus(EventArgs e)
        {
            this.Invalidate();
            base.OnGotFocus(e);
        }

        public override void OnLostFocus(EventArgs e)
        {
            this.Invalidate();
            base.OnLostFocus(e);
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            isMouseDown = true;
            base.OnMouseDown(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            // Clears the guide and repaints so that it is erased.
            isMouseDown = false;
            isNear = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        public override void OnPaint(PaintEventArgs e)
        {
            // The scene image is drawn at the origin beneath the child controls, which the base
            // paints.
            if (SenceImage != null)
            {
                e.Graphics.DrawImage(SenceImage, 0, 0);
            }
            base.OnPaint(e);
            // The white frame is drawn after the children and is sized by DisplaySize, not by the
            // control's size.
            e.Graphics.DrawRectangle(Pens.White,new Rectangle(0,0,DisplaySize.Width,DisplaySize.Height));
        }

        public override void OnPaintLast(PaintEventArgs e)
        {
            base.OnPaintLast(e);


            foreach (EditablePicture item in EditablePictures)
            {
                // Only topmost pictures whose tween has more than one frame are drawn, since
                // DrawLines needs at least two points. Every listed picture must have a
                // CMaterialFrame set.
                if (item.TopMost && item.CMaterialFrame.CKeyFrame != null && item.CMaterialFrame.CKeyFrame.CTweenAnimation!=null
                    &&item.CMaterialFrame.CKeyFrame.CTweenAnimation.CTweenFrames.Count>1)
                {
                    // Connects the centres of the tween frames. A frame at X 10 that is 40 wide
                    // has its centre at x 30, and its 4 by 4 marker starts at x 28.
                    e.Graphics.DrawLines(Pens.LightGreen, item.CMaterialFrame.CKeyFrame.CTweenAnimation.CTweenFrames.OfType<CTweenFrame>().Select(f=>new Point(f.X+f.Width/2,f.Y+f.Height/2)).ToArray());
                    e.Graphics.FillRectangles(Brushes.LightGreen, item.CMaterialFrame.CKeyFrame.CTweenAnimation.CTweenFrames.OfType<CTweenFrame>().Select(f=>new Rectangle(f.X+f.Width/2-2,f.Y+f.Height/2-2,4,4)).ToArray());

                    // The red marker shows the centre of the current material frame.
                    e.Graphics.FillRectangle(Brushes.Red, new Rectangle(item.CMaterialFrame.X + item.CMaterialFrame.Width / 2 - 2,
                        item.CMaterialFrame.Y + item.CMaterialFrame.Height / 2 - 2, 4, 4));
                }
            }

            if (NeedDrawLine)
            {
                // The pen is disposed after use.
                using (Pen penForLine = new Pen(Brushes.Black, 1f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                {
                    e.Graphics.DrawLine(penForLine, lineStart, lineEnd);
                }
            }
        }

        public class EditablePictureCollection : DirectUI.Collection.ItemCollection<Canvas, EditablePicture>
        {
            public EditablePictureCollection(Canvas owner)
                : base(owner)
            {

            }
            public override void Add(EditablePicture item)
            {
                // The owner is set before the picture joins the canvas controls and this list.
                // Remove takes it out of both in the reverse order.
                item.Owner = this.owner;
                owner.DUIControls.Add(item);
                base.Add(item);
            }
            public override void Remove(EditablePicture item)
            {
                owner.DUIControls.Remove(item);
                base.Remove(item);
            }
            public override void Insert(int index, EditablePicture value)
            {
                // The same index is used in both lists, so they only stay aligned if the canvas's
                // control list holds nothing but these pictures. As in Add, the owner is set first.
                value.Owner = this.owner;
                owner.DUIControls.Insert(index, value);
                base.Insert(index, value);
            }
            public override void RemoveAt(int index)
            {
                // Goes through Remove so that both lists are updated.
                Remove(this[index]);
            }
            public override void Clear()
            {
                // Clears the whole control list of the canvas, not just the pictures.
                owner.DUIControls.Clear();
                base.Clear();
            }
        }
    }
}
