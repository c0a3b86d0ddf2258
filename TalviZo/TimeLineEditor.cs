/*
 * Builds and runs the timeline editor: a top bar with a frame ruler, a bottom bar with play,
 * delete and a horizontal scroll bar, a main container of material rows, and a frame cursor laid
 * over them. Nothing is built in the constructor; Load must be called once. FmTimeLineEditor must
 * be set before the cursor moves, since index changes are forwarded to it. Clicks and drags on the
 * ruler or main container turn a mouse X into a clamped cursor X. Scrolling shifts the ruler and
 * the cursor's minimum, and a timer steps the cursor through the frames, wrapping after the last
 * key frame ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Linq;
using System.Threading;
using System.Timers;

using DirectUI;
using DirectUI.Collection;
using DirectUI.Core;
using DirectUI.Controls;
using DirectUI.Controls.ScrollBar;
using DirectUI.Decorators;

using GlobalPublic;

namespace TalviZo
{
    public class TimeLineEditor:DUIContainer
    {
        /// <summary>
        /// Scene holding the materials; created in Load and tied to the main container there.
        /// </summary>
        private TLSence tLSence;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless given a
        /// SynchronizingObject; the editor is that object, so playback moves the cursor on the UI
        /// thread.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer();

        /// <summary>
        /// Toolbar icons read from embedded resources when the editor is constructed;
        /// GetManifestResourceStream returns null for a name it does not find, and construction
        /// then fails.
        /// </summary>
        private Image displayBoundsOnlyImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.displayBoundsOnly.png"));
        private Image eyesImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.eyes.png"));
        private Image lockImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.lock.png"));
        private Image createImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.create.png"));
        private Image deleteImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.delete.png"));
        private Image newfloderImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("TalviZo.Image.newfloder.png"));

        /// <summary>
        /// Frame cursor; its Index is the current frame reported through CurrentFrameIndex, and its
        /// IndexChange event reaches the form.
        /// </summary>
        private DUICursor cursor = new DUICursor();
        private DUIControl topToolBar = new DUIControl();
        private DUIControl topToolBarOperaArea = new DUIControl();
        private DUIRuler topToolBarRuler = new DUIRuler();
        private DUIControl bottomToolBar = new DUIControl();
        private MainContainer mainContainer = new MainContainer();
        private DUIHScrollBar frameEditorAreaHScrollBar = new DUIHScrollBar();


        internal FmTimeLineEditor FmTimeLineEditor { get; set; }
        public int CurrentFrameIndex { get { return cursor.Index; } }
        public TLSence TLSence { get { return tLSence; } }

        public TimeLineEditor()
        {
            
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }
        /// <summary>
        /// Builds the layout in a fixed order: toolbars, main container, scene, cursor, timer, then
        /// scroll binding. The scene needs the main container, and the cursor's MinX reads the main
        /// container's EditorArea, so both steps must come after the container is set up.
        /// </summary>
        public void Load()
        {
            #region 创建基础工具栏 topToolBar

            topToolBar.Name = "topToolBar";
            topToolBar.Height = 20;
            topToolBar.Dock = DockStyle.Top;
            this.DUIControls.Add(topToolBar);

            topToolBarOperaArea.Name = "topToolBarOperaArea";
            topToolBarOperaArea.Width = 80;
            topToolBarOperaArea.Dock = DockStyle.Left;

            topToolBar.DUIControls.Add(topToolBarOperaArea);

            var DUIControl_topToolBarOperaArea_Eyes = new DUIControl { X = 30, Y = 5, Width = 14, Height = 10, BackgroundImage = eyesImage };
            var DUIControl_topToolBarOperaArea_bLock = new DUIControl
            {
                X = 50,
                Y = 4,
                Width = 10,
                Height = 12,
                BackgroundImage = lockImage
            };

            var DUIControl_topToolBarOperaArea_DisplayBoundsOnly = new DUIControl
            {
                X = 66,
                Y = 4,
                Width = 12,
                Height = 12,
                BackgroundImage = displayBoundsOnlyImage
            };

            topToolBarOperaArea.DUIControls.Add(DUIControl_topToolBarOperaArea_Eyes);

            topToolBarRuler.Name = "topToolBarRuler";
            // One ruler division per frame cell, so ticks line up with the FrameEditorItem grid.
            topToolBarRuler.DividingInterval = TimeLineInfo.FrameWidth;
            topToolBarRuler.DividingStartSpace = 0;
            topToolBarRuler.WordStartSpace = -4;
            topToolBarRuler.Dock = DockStyle.Fill;

            topToolBarRuler.MouseClick += topToolBarRuler_MouseClick;
            topToolBarRuler.MouseMove += topToolBarRuler_MouseMove;


            topToolBar.DUIControls.Add(topToolBarRuler);
            #endregion

            #region 创建基础底端工具栏bottomToolBar

            bottomToolBar.Name = "bottomToolBar";
            bottomToolBar.Height = 20;
            bottomToolBar.Width = 500;
            bottomToolBar.Dock = DockStyle.Bottom;
            this.DUIControls.Add(bottomToolBar);


            #region bottomToolBar_playControl 播放控制工具
            var bottomToolBar_playControl = new DUICheckBoxPlay
            {
                X = 25,
                Y = 4,
                Width = 12,
                Height = 12,
                Visible = false,
            };
            // Playback ticks once per frame: at 25 FPS the interval is 1000 / 25 = 40 ms, in
            // integer math.
            bottomToolBar_playControl.CheckedChanged += (s, e1) =>
            {
                if (bottomToolBar_playControl.Checked)
                {
                    timer.Interval = 1000 / TLSence.FPS;
                    timer.Start();
                }
                else
                {
                    timer.Interval = 1000 / TLSence.FPS;
                    timer.Stop(); 
                }
            };
            #endregion


            #region bottomToolBar_createControl 增加材质至动画
            var bottomToolBar_createControl = new DUIControl
            {
                X = 25,
                Y = 4,
                Width = 12,
                Height = 12,
                BackgroundImage = createImage
            };
            #endregion

            #region bottomToolBar_deleteControl 移除动画中的材质
            var bottomToolBar_deleteControl = new DUIControl
            {
                X = 45,
                Y = 4,
                Width = 12,
                Height = 12,
                BackgroundImage = deleteImage
            };

            bottomToolBar_deleteControl.MouseUp += (s, e1) =>
                {
                    // Acts only if the button is released inside the icon, so pressing it and
                    // dragging off does nothing.
                    if(bottomToolBar_deleteControl.ClientRectangle.Contains(e1.Location))
                    {
                        // Selected materials are copied to a list before removal so the scene
                        // collection is not changed while enumerated; each removal is reported to
                        // the form, then the scene thumbnail is refreshed once.
                        TLSence.TLMaterials.OfType<TLMaterial>().Where(m => m.Selected).ToList().ForEach(m =>
                        {
                            TLSence.TLMaterials.Remove(m);
                            FmTimeLineEditor.OnMaterialDeleted(m.eMaterial);
                        });
                        ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(TLSence.eSence);
                    }
                };


            #endregion
            #region bottomToolBar_newfloderControl 结束编辑，导出动画
            var bottomToolBar_newfloderControl = new DUIControl
            {
                X = 65,
                Y = 4,
                Width = 12,
                Height = 12,
                BackgroundImage = newfloderImage
            };

            #endregion

            bottomToolBar.DUIControls.Add(bottomToolBar_playControl);
            bottomToolBar.DUIControls.Add(bottomToolBar_deleteControl);

            frameEditorAreaHScrollBar.X = 300;
            frameEditorAreaHScrollBar.Width =190;
            frameEditorAreaHScrollBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            frameEditorAreaHScrollBar.Scroll += (s, e1) =>
                {
                    // Ruler ticks and labels move left by the scroll value, with the labels
                    // keeping their 4-pixel offset.
                    topToolBarRuler.DividingStartSpace = -frameEditorAreaHScrollBar.Value;
                    topToolBarRuler.WordStartSpace = -4 - frameEditorAreaHScrollBar.Value;
                    // Snaps the cursor's minimum to a whole frame: with DisplayRectangle.X -25 and
                    // FrameWidth 10, C# gives -25 % 10 = -5, so -25 - (-5) = -20, then
                    // EditorArea.X is added.
                    cursor.MinX = mainContainer.EditorArea.DisplayRectangle.X - (mainContainer.EditorArea.DisplayRectangle.X % TimeLineInfo.FrameWidth) + mainContainer.EditorArea.X;
                };
            bottomToolBar.DUIControls.Add(frameEditorAreaHScrollBar);
            #endregion

            #region 创建主容器
            mainContainer.Name = "mainContainer";
            mainContainer.Dock = DockStyle.Fill;

            mainContainer.MouseClick += mainContainer_MouseClick;
            mainContainer.MouseMove += mainContainer_MouseMove;

            mainContainer.Owner = this;

            this.DUIControls.Add(mainContainer);
            #endregion

            tLSence = new TLSence();
            tLSence.MainContainer = mainContainer;

            #region 创建时间游标

            cursor.Name = "cursor";
            // Starting minimum for the unscrolled view; the scroll handler replaces it as the view
            // scrolls.
            cursor.MinX = mainContainer.EditorArea.DisplayRectangle.X + mainContainer.EditorArea.X;
            cursor.Y = 0;
            cursor.Width = TimeLineInfo.FrameWidth;
            // Spans everything above the bottom toolbar; the top and bottom anchors keep it so on
            // resize.
            cursor.Height = this.ClientRectangle.Height - bottomToolBar.Height;
            cursor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            cursor.IndexChange += cursor_IndexChange;
            this.DUIControls.Add(cursor);
            #endregion

            #region

            timer.SynchronizingObject = this;
            timer.Elapsed += (s, e1) => 
            {
                // Last frame of the animation: the latest key frame EndTime in ms across materials
                // (0 for a material with none), times FPS, over 1000. An EndTime of 2000 at 25 FPS
                // gives 50, so the cursor runs 0 to 49 and then returns to 0; with no materials it
                // stays at 0.
                int maxFrameIndex = 1;
                if(TLSence.TLMaterials.Count > 0)
                {
                    maxFrameIndex = TLSence.TLMaterials.OfType<TLMaterial>().Max(m => m.TLKeyFrames.Count == 0 ? 0 : m.TLKeyFrames.OfType<TLKeyFrame>().Max(k => k.EndTime)) * TLSence.FPS / 1000;
                }
                if (cursor.Index >= maxFrameIndex - 1)
                    cursor.Index = 0;
                else
                    cursor.Index = cursor.Index + 1;
            };

            #endregion

            ScrollableControlScrollBarBinding.Binding(frameEditorAreaHScrollBar, mainContainer.EditorArea);
        }

        /// <summary>
        /// 设置游标的当前主窗帧数
        /// </summary>
        /// <param name="index">当前帧</param>
        public void SetCursorIndex(int index)
        {
            // An unchanged index still notifies the form directly; a new index goes through
            // cursor.Index and reaches the form through the cursor's IndexChange handler.
            if (cursor.Index == index)
            {
                FmTimeLineEditor.OnFrameSelectedIndexChanged(cursor.Index);
            }
            else
            {
                cursor.Index = index;
            }
        }

        private void topToolBarRuler_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Converts the ruler's X into cursor X by adding the scrolled minimum and the scroll
                // offset (the cursor's setter takes the minimum off again) and subtracting one
                // frame width.
                var cursorX = e.X + cursor.MinX - mainContainer.EditorArea.DisplayRectangle.X - TimeLineInfo.FrameWidth;
                // Clamps to the last whole frame cell less 2 pixels: a 505-pixel-wide container
                // with FrameWidth 10 gives 505 - 5 - 2 = 498.
                if (cursorX >= mainContainer.ClientRectangle.Width - (mainContainer.ClientRectangle.Width % TimeLineInfo.FrameWidth) - 2)
                    cursorX = mainContainer.ClientRectangle.Width - (mainContainer.ClientRectangle.Width % TimeLineInfo.FrameWidth) - 2;
                cursor.X = cursorX;
            }
        }

        private void topToolBarRuler_MouseMove(object sender,MouseEventArgs e)
        {
            // Same conversion and clamp as a ruler click, applied while dragging with the left
            // button.
            if (e.Button == MouseButtons.Left)
            {
                var cursorX = e.X + cursor.MinX - mainContainer.EditorArea.DisplayRectangle.X - TimeLineInfo.FrameWidth;
                if (cursorX >= mainContainer.ClientRectangle.Width - (mainContainer.ClientRectangle.Width % TimeLineInfo.FrameWidth) - 2)
                    cursorX = mainContainer.ClientRectangle.Width - (mainContainer.ClientRectangle.Width % TimeLineInfo.FrameWidth) - 2;
                cursor.X = cursorX;
            }
        }

        private void mainContainer_MouseClick(object sender, MouseEventArgs e)
        {
            // Unlike the ruler, any button moves the cursor here and no scroll offset is added;
            // e.X only loses one frame width before the same clamp.
            var cursorX = e.X - TimeLineInfo.FrameWidth;
            if (cursorX >= mainContainer.ClientRectangle.Width - (mainContainer.ClientRectangle.Width % TimeLineInfo.FrameWidth) - 2)
                cursorX = mainContainer.ClientRectangle.Width - (mainContainer.ClientRectangle.Width % TimeLineInfo.FrameWidth) - 2;
            cursor.X = cursorX;
        }
        private void mainContainer_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging in the main container with the left button keeps the cursor following the
            // pointer.
            if (e.Button == MouseButtons.Left)
            {
                var cursorX = e.X -  TimeLineInfo.FrameWidth;
                if (cursorX >= mainContainer.ClientRectangle.Width - (mainContainer.ClientRectangle.Width % TimeLineInfo.FrameWidth) - 2)
                    cursorX = mainContainer.ClientRectangle.Width - (mainContainer.ClientRectangle.Width % TimeLineInfo.FrameWidth) - 2;
                cursor.X = cursorX;
            }
                
        }

        private void cursor_IndexChange(int index)
        {
            // Forwards each IndexChange to the form, so FmTimeLineEditor must be set by then.
            FmTimeLineEditor.OnFrameSelectedIndexChanged(index);
        }

        

    }
}
