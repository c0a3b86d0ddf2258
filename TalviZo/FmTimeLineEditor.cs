/*
 * Hosts the timeline editor as a dockable window reached through one lazily created shared
 * instance, and acts as its event hub. The assembly-visible On... methods raise the matching
 * events when there are subscribers. The keyframe created, changed and deleted ones then also ask
 * SenceCreator to refresh the thumbnail of the keyframe's scene. The host drives it through
 * Loaded, Initialize and RegisterEvents, and the last of these subscribes to the material, scene
 * and canvas creators so that selections and new tween frames update the timeline. The menu
 * members place a shortcut item under menuView, enabled while Global.Project is set.
 */
using ModuleInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GlobalPublic;
using ModuleCreator;
using CustomControl;
using WeifenLuo.WinFormsUI.Docking;

namespace TalviZo
{
    public partial class FmTimeLineEditor : DockContentModule, ITimeLinePlugin, IDockContentPlugin, INoticePlugin, IMenuPlugin
    {
        #region Singleton
        static readonly object syncRoot = new object();
        /// <summary>
        /// Volatile so that a thread reading the field outside the lock sees a fully constructed
        /// instance; the second null check inside the lock stops two threads that both saw null
        /// from each creating one.
        /// </summary>
        static volatile FmTimeLineEditor instance;
        public static FmTimeLineEditor Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new FmTimeLineEditor();
                        }
                    }
                }
                return instance;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        #endregion

        #region Notification Extension
        public event Action<int> FrameSelectedIndexChanged;
        public event Action<EMaterial> MaterialIndexChanged;
        public event Action<EMaterial> MaterialCreated;
        public event Action<EMaterial> MaterialChanged;
        public event Action<EMaterial> MaterialDeleted;
        public event Action<EMaterial> MaterialSelected;
        public event Action<EKeyFrame> KeyFrameCreated;
        public event Action<EKeyFrame> KeyFrameChanged;
        public event Action<EKeyFrame> KeyFrameDeleted;
        public event Action<EKeyFrame> KeyFrameSelected;
        public event Action<ETweenFrame> TweenFrameDeleted;
        protected internal virtual void OnFrameSelectedIndexChanged(int frameIndex)
        {
            if (FrameSelectedIndexChanged != null)
            {
                FrameSelectedIndexChanged(frameIndex);
            }
        }
        protected internal virtual void OnMaterialIndexChanged(EMaterial eMaterial)
        {
            if (MaterialIndexChanged != null)
            {
                MaterialIndexChanged(eMaterial);
            }
        }
        protected internal virtual void OnMaterialCreated(EMaterial eMaterial)
        {
            if (MaterialCreated != null)
            {
                MaterialCreated(eMaterial);
            }
        }
        protected internal virtual void OnMaterialChanged(EMaterial eMaterial)
        {
            if (MaterialChanged != null)
            {
                MaterialChanged(eMaterial);
            }
        }
        protected internal virtual void OnMaterialDeleted(EMaterial eMaterial)
        {
            if (MaterialDeleted != null)
            {
                MaterialDeleted(eMaterial);
            }
        }
        protected internal virtual void OnMaterialSelected(EMaterial eMaterial)
        {
            if (MaterialSelected != null)
            {
                MaterialSelected(eMaterial);
            }
        }
        /// <summary>
        /// Subscribers run first, then the thumbnail of the scene that owns the keyframe's material
        /// is refreshed; eKeyFrame.Material must not be null or the dereference throws
        /// NullReferenceException.
        /// </summary>
        protected internal virtual void OnKeyFrameCreated(EKeyFrame eKeyFrame)
        {
            if (KeyFrameCreated != null)
            {
                KeyFrameCreated(eKeyFrame);
            }
            SenceCreator.Instance.RefreshSenceThumbnail(eKeyFrame.Material.Sence);
        }
        protected internal virtual void OnKeyFrameChanged(EKeyFrame eKeyFrame)
        {
            if (KeyFrameChanged != null)
            {
                KeyFrameChanged(eKeyFrame);
            }
            SenceCreator.Instance.RefreshSenceThumbnail(eKeyFrame.Material.Sence);
        }
        protected internal virtual void OnKeyFrameDeleted(EKeyFrame eKeyFrame)
        {
            if (KeyFrameDeleted != null)
            {
                KeyFrameDeleted(eKeyFrame);
            }
            SenceCreator.Instance.RefreshSenceThumbnail(eKeyFrame.Material.Sence);
        }
        protected internal virtual void OnKeyFrameSelected(EKeyFrame eKeyFrame)
        {
            if (KeyFrameSelected != null)
            {
                KeyFrameSelected(eKeyFrame);
            }
        }

        protected internal virtual void OnTweenFrameDeleted(ETweenFrame eTweenFrame)
        {
            if (TweenFrameDeleted != null)
            {
                TweenFrameDeleted(eTweenFrame);
            }
        }

        #endregion

        /// <summary>
        /// Read straight from the inner editor on each access; nothing is cached here.
        /// </summary>
        public int CurrentFrameIndex
        {
            get
            {
                return timeLineEditor1.CurrentFrameIndex;
            }
        }
        public FmTimeLineEditor()
        {
            InitializeComponent();
            // InitializeComponent must run first because it creates timeLineEditor1. HideOnClose
            // makes closing hide the dock window instead of disposing it, so the shared instance
            // stays usable after it is closed.
            this.HideOnClose = true;
            // Gives the inner editor a back-reference to this form.
            this.timeLineEditor1.FmTimeLineEditor = this;
        }

        private void FmTimeLineEditor_Load(object sender, EventArgs e)
        {
        }

        #region ITimeLinePlugin 成员
        public void ShowDockContentUI(DockPanel dockPanel)
        {
            // Shows the shared instance, not necessarily this object, in the given panel.
            Instance.Show(dockPanel);
        }

        public void Loaded()
        {
            this.timeLineEditor1.Load();
        }

        public void Initialize()
        {
            this.timeLineEditor1.TLSence.LoadFromESence(null);
        }

        public void RegisterEvents()
        {
            // Selecting a material appends it as a new timeline row with one keyframe covering the
            // first frame, all while layout is suspended; the creation event fires before the
            // cursor returns to frame 0.
            MaterialCreator.Instance.MaterialSelected += (eMaterial) =>
                {
                    this.timeLineEditor1.SuspendLayout();
                    TLMaterial tl = TLMaterial.LoadFromEMaterial(eMaterial);
                    this.timeLineEditor1.TLSence.TLMaterials.Add(tl);
                    EKeyFrame kf = new EKeyFrame();
                    kf.StartTime = 0;
                    // One frame's length as 1000 / FPS: FPS 25 gives EndTime 40, and FPS 30 gives
                    // 33 if FPS is an integer and the division truncates.
                    kf.EndTime = 1000 / this.timeLineEditor1.TLSence.FPS;
                    tl.eMaterial.KeyFrames.Add(kf);
                    // The keyframe is added after LoadFromEMaterial built the row, so the row is
                    // refreshed once the material holds it.
                    tl.Refresh();
                    OnMaterialCreated(eMaterial);
                    this.timeLineEditor1.SetCursorIndex(0);

                    this.timeLineEditor1.ResumeLayout();

                    SenceCreator.Instance.RefreshSenceThumbnail(eMaterial.Sence);
                };
            SenceCreator.Instance.SenceSelected += eSence =>
            {
                this.timeLineEditor1.SuspendLayout();
                this.timeLineEditor1.TLSence.LoadFromESence(eSence);
                this.timeLineEditor1.ResumeLayout();
                // The cursor is reset only after layout resumes, whereas the material handler
                // resets it while layout is still suspended.
                this.timeLineEditor1.SetCursorIndex(0);
            };

            CanvasCreator.Instance.TweenFrameCreated += eTweenFrame =>
                {
                    this.timeLineEditor1.SuspendLayout();
                    // Finds the row whose material owns the new tween's keyframe, then that
                    // keyframe's entry in the row; if either is missing nothing is reset, but
                    // layout is still resumed.
                    var tl = this.timeLineEditor1.TLSence.TLMaterials.OfType<TLMaterial>().FirstOrDefault(m => m.eMaterial == eTweenFrame.TweenAnimation.KeyFrame.Material);
                    if (tl != null)
                    {
                        var tlKeyFrame = tl.TLKeyFrames.OfType<TLKeyFrame>().FirstOrDefault(m => (m.eKeyFrame == eTweenFrame.TweenAnimation.KeyFrame));
                        if (tlKeyFrame != null)
                        {
                            tlKeyFrame.ResetTLKeyFrame();
                        }
                    }
                    this.timeLineEditor1.ResumeLayout();

                };
        }

        public void TriggerModuleEvent()
        {
        }

        public void MainClosing(FormClosingEventArgs e)
        {

        }
        #endregion

        #region IMenuPlugin 成员

        public int ZIndex
        {
            get { return 1; }
        }
        public string MenuName
        {
            get { return "menuTimeLine"; }
        }

        public string MenuText
        {
            get { return "时间轴(T)"; }
        }

        public System.Windows.Forms.Keys MenuShortcutKeys
        {
            get { return Keys.Alt | Keys.T; }
        }

        public string MenuParentName
        {
            get { return "menuView"; }
        }

        public List<IMenuPlugin> MenuSubitem
        {
            // Recomputed on every read by looking up the items whose parent name is menuTimeLine,
            // this item's own MenuName.
            get { return MenuCreator.GetMenusByParentName("menuTimeLine"); }
        }

        public void MenuClick(object sender)
        {
            // sender is cast to DockPanel; any other type throws InvalidCastException.
            Instance.Show((DockPanel)sender);
        }

        public bool MenuVisible
        {
            get { return true; }
        }

        public bool MenuEnable
        {
            // Evaluated on every read, so the item enables or disables as Global.Project is set or
            // cleared.
            get { return Global.Project != null; }
        }
        private object menuTag = null;
        public object MenuTag
        {
            get
            {
                return menuTag;
            }
            set
            {
                menuTag = value;
            }
        }

        #endregion

    }
}
