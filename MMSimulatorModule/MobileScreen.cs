/*
 * Plays a project's scenes as frame-by-frame animation inside a DirectUI container, and offers a
 * thumbnail menu for picking a scene. LoadFromESence works on a worker thread. It turns a scene's
 * keyframes into a fixed list of PPCFrame objects, one per timer tick, interpolating position,
 * size and opacity between keyframes, and it collects PPCAudio clips. Its completion callback then
 * starts playTimer, whose ticks start due audio, repaint, and advance PlayFrameIndex until the
 * last frame, where playback stops. The isLoading and isPlaying flags are shared by the loader,
 * the timer, the bottom panel's buttons and OnPaint. Worker threads reach the UI only by posting
 * to the SynchronizationContext captured in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Timers;
using GlobalPublic;
using DirectUI.Core;
using DirectUI.Collection;
using Common;

namespace MMSimulatorModule
{
    public class MobileScreen : DUIContainer
    {
        /// <summary>
        /// Frame list owned by a MobileScreen; the owner is handed to the base ItemCollection.
        /// </summary>
        public class PPCFrameCollection
            : GlobalPublic.ItemCollection<MobileScreen, PPCFrame>
        {
            public PPCFrameCollection(MobileScreen owner)
                : base(owner)
            {

            }
        }

        /// <summary>
        /// Audio list owned by a MobileScreen; filled by LoadFromESence and scanned on every timer
        /// tick.
        /// </summary>
        public class PPCAudioCollection
            : GlobalPublic.ItemCollection<MobileScreen, PPCAudio>
        {
            public PPCAudioCollection(MobileScreen owner)
                : base(owner)
            {

            }
        }

        /// <summary>
        /// 当前动画Frame
        /// </summary>
        int playFrameIndex = 0;
        /// <summary>
        /// 当前动画Frame
        /// </summary>
        PPCFrame CurrentFrame
        {
            get
            {
                // Yields null when playFrameIndex is past the end, such as after Clear empties the
                // list; OnPaint then draws no frame.
                if (frames.Count > playFrameIndex)
                {
                    return frames[playFrameIndex];
                }
                return null;
            }
        }
        /// <summary>
        /// 当前动画Frame序列
        /// </summary>
        PPCFrameCollection frames;
        /// <summary>
        /// 当前Frame要写入的Audio序列
        /// </summary>
        PPCAudioCollection audios;
        /// <summary>
        /// 展示区场景布局
        /// </summary>
        DUIScrollableControl menuDisplay = new DUIScrollableControl() { Visible = false, Dock = DockStyle.Fill, BackColor = Color.Black };
        /// <summary>
        /// 展示区场景之间的间隔
        /// </summary>
        int space = 5;
        /// <summary>
        /// 展示区场景的大小
        /// </summary>
        Size senceSize = new Size(50, 50);
        /// <summary>
        /// 动画播放计时器
        /// </summary>
        System.Timers.Timer playTimer = new System.Timers.Timer() { Interval = 40 };
        /// <summary>
        /// 流程画面播放速度
        /// </summary>
        public int FPS
        {
            // Integer division both ways: setting FPS 25 gives a 40 ms interval that reads back as
            // 25, while FPS 30 gives 33 ms, which reads back as 1000 / 33 = 30. The value set must
            // be non-zero.
            get { return 1000 / (int)playTimer.Interval; }
            set { playTimer.Interval = 1000 / value; }
        }
        /// <summary>
        /// 底部控件
        /// </summary>
        BottomControlPanel bottomControlPanel = new BottomControlPanel();
        /// <summary>
        /// 界面是否正在加载图片
        /// </summary>
        bool isLoading = false;
        /// <summary>
        /// 是否正在加载动画界面
        /// </summary>
        bool isPlaying = false;
        /// <summary>
        /// 当前载入图片数量
        /// </summary>
        int currentLoadCount = 0;
        /// <summary>
        /// 总的图片数量
        /// </summary>
        int totalLoadCount = 0;
        /// <summary>
        /// 流程中的画面序列
        /// </summary>
        public PPCFrameCollection Frames
        {
            get { return frames; }
        }

        /// <summary>
        /// 音频数量
        /// </summary>
        public PPCAudioCollection Audios
        {
            get { return audios; }
        }

        /// <summary>
        /// 当前动画播放帧
        /// </summary>
        public int PlayFrameIndex
        {
            get { return playFrameIndex; }
            set
            {
                playFrameIndex = value;
                // Every index change repaints, so the timer's PlayFrameIndex++ shows the next
                // frame without further calls.
                Invalidate();
            }
        }
        /// <summary>
        /// 当前播放帧总数
        /// </summary>
        public int PlayFrameCount
        {
            get { return frames.Count; }
        }

        int senceIndex;
        /// <summary>
        /// 当前场景序号
        /// </summary>
        int SenceIndex
        {
            get { return senceIndex; }
            set
            {
                // Out-of-range values and any change during playback are ignored, so Forward and
                // Back do nothing while a scene plays. With 3 scenes, only 0 to 2 pass.
                if (0 <= value && value <= Global.Project.Sences.Count - 1 && !isPlaying)
                {
                    senceIndex = value;
                    // Play(ESence) passes on to LoadFromESence only when no load is running, so
                    // the index and label can change without a new load starting.
                    Play(Global.Project.Sences[senceIndex]);
                    bottomControlPanel.Text = (senceIndex + 1) + "/" + Global.Project.Sences.Count;
                }
            }
        }

        ESence Sence
        {
            set
            {
                if (value != null)
                {
                    // IndexOf returns -1 for a scene not in the project, which the SenceIndex
                    // range check then rejects.
                    SenceIndex = Global.Project.Sences.IndexOf(value);
                }
            }
        }

        SynchronizationContext synchronizationContext;

        public MobileScreen()
        {
            // Captured on the thread that builds the control; every Post from the loader threads
            // runs its callback there.
            synchronizationContext = SynchronizationContext.Current;
            menuDisplay.VerticalScroll.Thickness = 5;
            DUIControls.Add(menuDisplay);
            frames = new PPCFrameCollection(this);
            audios = new PPCAudioCollection(this);

            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, false);
            // Runs on each timer tick: starts audio whose start time has been reached, repaints,
            // then moves to the next frame or stops at the last one.
            playTimer.Elapsed += delegate(System.Object s, ElapsedEventArgs e)
            {
                // Elapsed playback time in ms, e.g. frame 10 at a 40 ms interval gives 400.
                int playTime = (int)(PlayFrameIndex * playTimer.Interval);
                // IsPlayed is set by PPCAudio.Play, so each clip starts once per load; a reload
                // builds new PPCAudio objects.
                List<PPCAudio> playAudio = Audios.OfType<PPCAudio>().Where(a => a.StartTime <= playTime && !a.IsPlayed).ToList();
                playAudio.ForEach(a => a.Play());
                if (PlayFrameIndex < PlayFrameCount)
                {
                    Invalidate();

                    if (PlayFrameIndex < PlayFrameCount - 1)
                    {
                        PlayFrameIndex++;
                    }
                    else
                    {
                        // The last frame stays on screen; Stop halts the timer and audio but
                        // leaves PlayFrameIndex at the end.
                        Stop();
                        isPlaying = false;
                    }
                }
            };
            Controls.Add(bottomControlPanel);
            bottomControlPanel.RefreshClick += () =>
            {
                // Reloads and replays the current scene, unless a scene is already playing.
                Play();
            };
            bottomControlPanel.ForwardClick += () => { SenceIndex++; };
            bottomControlPanel.BackClick += () => { SenceIndex--; };
            bottomControlPanel.MenuClick += () =>
            {
                // While the menu or a scene is loading, further menu clicks are ignored. isLoading
                // also makes OnPaint draw the progress bar instead of the menu.
                if (!isLoading)
                {
                    isLoading = true;
                    menuDisplay.Visible = true;
                    menuDisplay.DUIControls.Clear();
                    // One progress step per scene thumbnail; currentLoadCount is raised as each
                    // tile is added.
                    totalLoadCount = Global.Project.Sences.Count;
                    currentLoadCount = 0;
                    // Tiles are built on a thread-pool thread through the delegate's BeginInvoke,
                    // and repaints are posted back to the UI thread.
                    new Action(() =>
                    {
                        foreach (ESence sence in Global.Project.Sences)
                        {
                            MenuSence menuSence = new MenuSence()
                            {
                                Image = sence.Thumbnail,
                                Width = senceSize.Width,
                                Height = senceSize.Height,
                                Tag = sence
                            };
                            menuSence.MouseUp += new MouseEventHandler((s, e) =>
                            {
                                // Acts only when the button is released inside the tile, so
                                // dragging off a tile cancels the choice.
                                if (menuSence.ClientRectangle.Contains(e.Location))
                                {
                                    // Goes through the Sence setter, so the choice loads and plays
                                    // that scene but is dropped if a scene is still playing.
                                    this.Sence = menuSence.Tag as ESence;
                                    menuDisplay.Visible = false;
                                    bottomControlPanel.Visible = true;
                                    Invalidate();
                                }
                            });
                            menuDisplay.DUIControls.Add(menuSence);
                            currentLoadCount++;
                            synchronizationContext.Post(delegate(object obj)
                            {
                                this.Invalidate();
                            }, null);
                        }
                        // Tiles are placed only after all have been added, using the tile size
                        // computed in Load.
                        ResetPosition();
                    }).BeginInvoke(new AsyncCallback(delegate(IAsyncResult iar)
                    {
                        // Runs on a pool thread once the tile loop ends; the repaint is posted so
                        // the menu replaces the progress bar.
                        isLoading = false;
                        synchronizationContext.Post(delegate(object obj)
                        {
                            this.Invalidate();
                        }, null);
                        menuDisplay.Focus();
                    }), null);
                }
            };
        }

        public void Load()
        {
            // Selects and starts the project's current scene through the Sence setter.
            Sence = Global.Project.CurrentSence;
            // 重新构建菜单布局
            int senceWidth;
            // Widens tiles to fill each row. At a client width of 320 with space 5 and size 50:
            // 315 / 55 = 5 columns, so the width becomes 315 / 5 - 5 = 58. A menu narrower than
            // one tile plus gaps gets a width of its own size minus two gaps, at least 1.
            if (menuDisplay.ClientSize.Width - space >= senceSize.Width + space)
            {
                senceWidth = (menuDisplay.ClientSize.Width - space) / ((menuDisplay.ClientSize.Width - space) / (senceSize.Width + space)) - space;
            }
            else
            {
                senceWidth = Math.Max(1, menuDisplay.ClientSize.Width - space * 2);
            }
            senceSize = new Size(senceWidth, senceWidth);
        }

        /// <summary>
        /// 播放当前选择场景
        /// </summary>
        void Play()
        {
            if (!isPlaying && Global.Project.Sences.Count > 0)
            {
                // Uses the stored senceIndex, so the first scene plays until another is chosen.
                Play(Global.Project.Sences[senceIndex]);
                synchronizationContext.Post(delegate(object obj)
                {
                    bottomControlPanel.Text = (senceIndex + 1) + "/" + Global.Project.Sences.Count;
                }, null);
            }
        }

        /// <summary>
        /// 播放场景
        /// </summary>
        /// <param name="sence"></param>
        public void Play(ESence sence)
        {
            // Requests made while a load is running are dropped, not queued.
            if (!isLoading)
            {
                LoadFromESence(sence);
            }
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            // Pause keeps PlayFrameIndex and each clip's IsPlayed flag, so clips already started
            // are not started again when the timer resumes.
            Audios.OfType<PPCAudio>().ToList().ForEach(a => a.Pause());
            playTimer.Stop();
            isPlaying = false;
        }

        /// <summary>
        /// 停止播放并复位
        /// </summary>
        public void Stop()
        {
            Audios.OfType<PPCAudio>().ToList().ForEach(a => a.Stop());
            playTimer.Stop();
            isPlaying = false;
        }

        /// <summary>
        /// 读取场景
        /// </summary>
        /// <param name="sence"></param>
        public void LoadFromESence(ESence sence)
        {
            // totalLoadCount stays 0 until the frame count is known; OnPaint divides by it for the
            // progress bar.
            isLoading = true;
            totalLoadCount = 0;
            currentLoadCount = 0;
            loadingMsg = "初始化数据";
            Invalidate();
            new Action(() =>
            {
                // Set first, because the frame length below is read back from the timer interval.
                FPS = sence.FPS;
                // 读取场景
                JSonEntity.JSonSence ss = JSonEntity.JSonSence.LoadFromESence(sence);
                // Keyframe times are stored in units of TimeUnit ms; every comparison below
                // multiplies by this to get milliseconds.
                int multiple = JSonEntity.JSonSence.TimeUnit;
                Frames.Clear();
                Audios.Clear();
                // Frames were just cleared, so this repaint shows the progress bar with no frame
                // behind it.
                synchronizationContext.Post(new SendOrPostCallback((obj) =>
                    {
                        this.Invalidate();
                    }), null);

                //将场景的 回播图片读入，作为当前场景每一帧的背景图片
                // Read through the file API: Mono's GDI+ takes the path's backslashes as part of
                // the file name.
                Image backImage = Tools.CloneImage(ss.BackPic);
                // A scene with no layers gets one frame showing only the background; isLoading is
                // cleared here and again by the completion callback, which then starts the timer.
                if (ss.MFrame.Count == 0)
                {
                    PPCFrame frame = new PPCFrame();
                    frame.BackgroundImage = backImage;
                    Frames.Add(frame);
                    isLoading = false;
                    synchronizationContext.Post(new SendOrPostCallback((obj) =>
                    {
                        this.Invalidate();
                    }), null);
                    return;
                }
                // 求得最长动画帧数，决定当前场景总帧数
                float maxFrame = ss.MFrame.Max(m => m.Animate.Count == 0 ? 0 :
                    m.Animate.Max(a => a.Stime * multiple));
                // Integer division before widening: FPS 25 gives 40, and FPS 30 gives 33.
                double oneFrameLength = 1000 / FPS;
                double currentLength = 0;
                // Rounds up and is at least 1. A 1000 ms scene at 40 ms per frame gives 25 frames;
                // a 1010 ms scene gives 25 + 1 = 26.
                int totalFrameCount = Math.Max(1, (int)(maxFrame / oneFrameLength) + (maxFrame % oneFrameLength == 0 ? 0 : 1));
                // Every layer adds exactly one entry, a material or null, to every frame, so the
                // loader finishes with currentLoadCount equal to this total. It also leaves each
                // frame's Materials index matching the layer order.
                totalLoadCount = totalFrameCount * ss.MFrame.Count;
                synchronizationContext.Post(new SendOrPostCallback((obj) =>
                {
                    this.Invalidate();
                }), null);

                // All frames share the one background image object.
                for (int i = 0; i < totalFrameCount; i++)
                {
                    PPCFrame frame = new PPCFrame();
                    frame.BackgroundImage = backImage;
                    Frames.Add(frame);
                }
                ss.MFrame.ForEach(m =>
                {
                    // 载入音频序列
                    m.Audios.ForEach(a =>
                    {
                        // Only audio attached to layers is loaded; StartTime takes the clip's
                        // Stime as stored.
                        Audios.Add(new PPCAudio() { AudioPath = a.AudioPath, StartTime = (int)a.Stime, ZIndex = a.Id });
                    });
                    currentLength = 0;
                    // One cloned picture per layer, shared by all of that layer's materials.
                    Image imageFile = Tools.CloneImage(m.Pic);
                    // Keyframes are sorted by Id, and left and right below are found by scanning
                    // this order. They are the nearest keyframes in time only when Id order
                    // matches time order.
                    List<JSonEntity.JSonAnimate> animates = m.Animate.OrderBy(s => s.Id).ToList();
                    for (int i = 0; i < totalFrameCount; i++)
                    {
                        // Frame i starts at i * oneFrameLength ms, e.g. frame 3 at 40 ms per frame
                        // is 120 ms.
                        currentLength = i * oneFrameLength;
                        // 如果当前动画帧序列的动画数目大于等于2则当前画面存在动画效果
                        if (animates.Count >= 2)
                        {
                            //如果当前位置包含关键帧则对应载入
                            JSonEntity.JSonAnimate key = animates.FirstOrDefault(a => a.Stime * multiple == currentLength);
                            // Exact equality is needed, so a keyframe is copied as is only when
                            // its time falls on a frame boundary; other keyframes are reached only
                            // through interpolation.
                            if (key != null)
                            {
                                PPCMaterial material = new PPCMaterial()
                                {
                                    X = key.X,
                                    Y = key.Y,
                                    Width = key.W,
                                    Height = key.H,
                                    Opacity = key.Opacity,
                                    Image = imageFile
                                };
                                Frames[i].Materials.Add(material);
                                currentLoadCount++;
                                synchronizationContext.Post(new SendOrPostCallback((obj) =>
                                {
                                    this.Invalidate();
                                }), null);
                                continue;
                            }
                            JSonEntity.JSonAnimate left = animates.LastOrDefault(a => a.Stime * multiple < currentLength);
                            // Frames before the layer's first keyframe get a null slot, so the
                            // layer is not drawn yet.
                            if (left == null)
                            {
                                // 没有前置关键帧
                                Frames[i].Materials.Add(null);
                                currentLoadCount++;
                                synchronizationContext.Post(new SendOrPostCallback((obj) =>
                                {
                                    this.Invalidate();
                                }), null);
                                continue;
                            }
                            JSonEntity.JSonAnimate right = animates.FirstOrDefault(a => a.Stime * multiple > currentLength);
                            // Frames after the layer's last keyframe get a null slot, so the layer
                            // disappears.
                            if (right == null)
                            {
                                // 没有后置关键帧
                                Frames[i].Materials.Add(null);
                                currentLoadCount++;
                                synchronizationContext.Post(new SendOrPostCallback((obj) =>
                                {
                                    this.Invalidate();
                                }), null);
                                continue;
                            }
                            //如果当前位置不包含关键帧则计算插值
                            PPCMaterial material1 = new PPCMaterial();
                            // The final frame takes the last keyframe in Id order, so the layer
                            // ends on its last recorded state.
                            if (i == totalFrameCount - 1)
                            {
                                JSonEntity.JSonAnimate lastAnimate = animates[animates.Count - 1];
                                material1 = new PPCMaterial()
                                {
                                    X = lastAnimate.X,
                                    Y = lastAnimate.Y,
                                    Width = lastAnimate.W,
                                    Height = lastAnimate.H,
                                    Opacity = lastAnimate.Opacity,
                                    Image = imageFile
                                };
                                Frames[i].Materials.Add(material1);
                                currentLoadCount++;
                                synchronizationContext.Post(new SendOrPostCallback((obj) =>
                                {
                                    this.Invalidate();
                                }), null);
                                continue;
                            }
                            // Linear interpolation: with left at 0 ms and X 0, right at 200 ms and
                            // X 100, a frame at 80 ms gets fraction 0.4 and X 40.
                            double fraction = (currentLength - left.Stime * multiple) / (right.Stime * multiple - left.Stime * multiple);
                            material1.X = (float)(left.X + fraction * (right.X - left.X));
                            material1.Y = (float)(left.Y + fraction * (right.Y - left.Y));
                            material1.Width = (float)(left.W + fraction * (right.W - left.W));
                            material1.Height = (float)(left.H + fraction * (right.H - left.H));
                            material1.Opacity = (float)(left.Opacity + fraction * (right.Opacity - left.Opacity));
                            material1.Image = imageFile;
                            Frames[i].Materials.Add(material1);
                            currentLoadCount++;
                            synchronizationContext.Post(new SendOrPostCallback((obj) =>
                            {
                                this.Invalidate();
                            }), null);
                        }
                        else
                        {
                            // 如果当前动画帧序列的动画数目小于2则当前画面不存在或者只有一个动画效果
                            JSonEntity.JSonAnimate key = animates.FirstOrDefault();
                            // With a single keyframe, the layer is hidden before its time and
                            // holds that keyframe's values from then to the end. With none, it is
                            // hidden throughout.
                            if (key != null && key.Stime * multiple <= currentLength)
                            {
                                PPCMaterial material = new PPCMaterial()
                                {
                                    X = key.X,
                                    Y = key.Y,
                                    Width = key.W,
                                    Height = key.H,
                                    Opacity = key.Opacity,
                                    Image = imageFile
                                };
                                Frames[i].Materials.Add(material);
                                currentLoadCount++;
                                synchronizationContext.Post(new SendOrPostCallback((obj) =>
                                {
                                    this.Invalidate();
                                }), null);
                            }
                            else
                            {
                                // Keeps this layer's slot in the frame so later layers stay at
                                // their index.
                                Frames[i].Materials.Add(null);
                                currentLoadCount++;
                                synchronizationContext.Post(new SendOrPostCallback((obj) =>
                                {
                                    this.Invalidate();
                                }), null);
                            }
                        }
                    }
                });
            }).BeginInvoke(new AsyncCallback((iar) =>
            {
                // Runs on a pool thread after the worker ends, whether it succeeded or threw;
                // playback restarts from frame 0.
                isLoading = false;
                playFrameIndex = 0;
                // EndInvoke rethrows any exception raised inside the worker delegate.
                try
                {
                    ((Action)((System.Runtime.Remoting.Messaging.AsyncResult)iar).AsyncDelegate).EndInvoke(iar);
                }
                catch (Exception e)
                {
                    // A scene that fails to load, such as one whose picture is missing, is not
                    // played; its half-built frames are dropped and the error is shown.
                    Clear();
                    // The error is shown through the first InfoDisplayCreator instance, on the UI
                    // thread.
                    synchronizationContext.Post(obj => ModuleCreator.InfoDisplayCreator.Instances[0].ShowError(e.Message), null);
                    return;
                }
                // Frames are empty only when loading failed and Clear ran, which returns above.
                if (frames.Count > 0)
                {
                    playTimer.Start();
                    isPlaying = true;
                }
            }), null);
        }

        /// <summary>
        /// 清空画面序列
        /// </summary>
        public void Clear()
        {
            Frames.Clear();
        }

        /// <summary>
        /// 刷新场景计数显示
        /// </summary>
        public void RefreshSenceCount()
        {
            // Keeps the current scene inside the list when scenes are deleted.
            senceIndex = Math.Max(0, Math.Min(senceIndex, Global.Project.Sences.Count - 1));
            // With 3 scenes and index 4 the index becomes 2. With no scenes it becomes 0 and the
            // label reads "1/0".
            bottomControlPanel.Text = (senceIndex + 1) + "/" + Global.Project.Sences.Count;
        }

        /// <summary>
        /// 绘制界面
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (isLoading)
            {
                // The orange fill is 200 * current / total pixels wide, e.g. 30 of 120 steps fills
                // 50; the white outline shows the full 200 by 6 bar.
                Size size = new Size(200, 6);
                // 背景
                e.Graphics.FillRectangle(Brushes.Orange, new Rectangle
                    ((ClientSize.Width - size.Width) / 2, (ClientSize.Height - size.Height) / 2,
                    (int)(size.Width * (float)currentLoadCount / totalLoadCount), size.Height));
                // 四角
                e.Graphics.DrawRectangle(Pens.White, new Rectangle
                    ((ClientSize.Width - size.Width) / 2, (ClientSize.Height - size.Height) / 2, size.Width, size.Height));
            }
            else
            {
                if (menuDisplay.Visible)
                {
                    // The base container paints its DUI child controls, which shows the thumbnail
                    // menu.
                    base.OnPaint(e);
                }
                else
                {
                    // Frames are drawn at two-thirds scale from the top-left corner.
                    e.Graphics.ScaleTransform(2f / 3, 2f / 3);
                    if (CurrentFrame != null)
                    {
                        if (CurrentFrame.BackgroundImage != null)
                        {
                            e.Graphics.DrawImage(CurrentFrame.BackgroundImage, 0, 0);
                        }
                        CurrentFrame.Materials.ForEach((m) =>
                        {
                            if (m != null)
                            {
                                // Materials are drawn in layer order, later layers over earlier
                                // ones; Opacity is divided by 256, so 128 draws at 0.5.
                                Tools.DrawImage(e.Graphics, m.Image, m.Bounds, (float)(m.Opacity / 256));
                            }
                        });
                    }
                }
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (!menuDisplay.Visible)
            {
                // The panel is shown on hover only when the thumbnail menu is hidden.
                bottomControlPanel.Visible = true;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // The panel is a child control, so moving onto it raises MouseLeave here; it stays
            // visible while the cursor is over it.
            if (!bottomControlPanel.ClientRectangle.Contains(bottomControlPanel.PointToClient(Control.MousePosition)))
            {
                bottomControlPanel.Visible = false;
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// 重设菜单显示区场景布局
        /// </summary>
        void ResetPosition()
        {
            int columns;
            // 获取每行的场景数量
            if (ClientRectangle.Width - space >= senceSize.Width + space)
            {
                // Columns are counted from this control's width, not the menu's. At width 320 with
                // tile 58 and space 5: 315 / 63 = 5 columns.
                columns = (base.ClientRectangle.Width - space) / (senceSize.Width + space);
            }
            else
            {
                columns = 1;
            }
            int column = 0;
            int row = 0;
            // Tiles are laid out in rows in list order. With tile width 58 and space 5, column 2
            // sits at 2 * 58 + 5 * 3 = 131.
            for (int i = 0; i < menuDisplay.DUIControls.Count; i++)
            {
                // Each position includes one leading gap.
                menuDisplay.DUIControls[i].X = column * senceSize.Width + space * (column + 1);
                menuDisplay.DUIControls[i].Y = row * senceSize.Height + space * (row + 1);
                // After the last column, placement wraps to column 0 of the next row.
                if (column < columns - 1)
                {
                    column++;
                }
                else
                {
                    column = 0;
                    row++;
                }
            }
        }

        string loadingMsg = "";
    }
}
