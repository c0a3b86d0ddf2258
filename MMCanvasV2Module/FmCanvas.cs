/*
 * Hosts the canvas editor as a single dockable main stage window and keeps its in-memory scene,
 * cSence, in step with the models edited elsewhere. The constructor links the scene to the
 * editor's canvas, and Initialize starts it from a null scene model. RegisterEvents subscribes to
 * SenceCreator and TimeLineCreator; each handler finds the matching runtime object by reference to
 * its model, updates it, usually rebuilds frames with RefreshCFrame, and then shows the frame at
 * TimeLineCreator's CurrentFrameIndex. Each handler wraps its work in SuspendLayout and
 * ResumeLayout on the editor. The menu members describe an entry under menuView that shows the
 * window.
 */
using System;
using System.ComponentModel;
using CustomControl;
using DirectUI;
using DirectUI.Core;
using ModuleCreator;
using ModuleInterface;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;
using GlobalPublic;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace MMCanvasV2Module
{
    //主舞台
    public partial class FmCanvas : DockContentModule , ICanvasPlugin, IDockContentPlugin, INoticePlugin, IMenuPlugin
    {
        #region 单例
        /// <summary>
        /// Lazily created single window; ShowDockContentUI and MenuClick always show this instance
        /// rather than the one they are called on.
        /// </summary>
        private static FmCanvas _instance;
        private static readonly object syncRoot = new object();
        public static FmCanvas Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the form exists, and
                // the inner test stops two threads that both passed the outer test from each
                // building a form.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                            _instance = new FmCanvas();
                    }
                }
                return _instance;
            }
        }
        #endregion

        #region 事件
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        public event Action<ETweenFrame> TweenFrameCreated;

        /// <summary>
        /// Raises TweenFrameCreated; when nothing is subscribed it does nothing.
        /// </summary>
        protected internal virtual void OnTweenFrameCreated(ETweenFrame eTweenFrame)
        {
            if (TweenFrameCreated != null)
                TweenFrameCreated(eTweenFrame);
        }
        #endregion

        #region 属性
        /// <summary>
        /// 当前场景资源
        /// </summary>
        public CSence CSence { get { return cSence; } }
        /// <summary>
        /// Created with the form and never reassigned, so the CSence property always returns this
        /// same object.
        /// </summary>
        private CSence cSence = new CSence();
        #endregion

        #region 构造函数
        public FmCanvas()
        {
            InitializeComponent();
            // Closing hides the dock window instead of disposing it, so the singleton can be shown
            // again from the menu.
            HideOnClose = true;


            canvasEditor1.BackColor = SystemColors.ControlDarkDark;

            // A click on the canvas activates this dock window.
            canvasEditor1.MouseClick += (s,e)=>{
                Activate();
            };
            // Links the scene to this editor's canvas and the editor back to this form, so later
            // scene loads and frame shows draw here.
            cSence.Canvas = canvasEditor1.Canvas;
            canvasEditor1.FmCanvas = this;
        }
        #endregion

        #region 接口
        public void ShowDockContentUI(DockPanel dockPanel)
        {
            Instance.Show(dockPanel);
        }

        public void Loaded()
        {
        }

        public void Initialize()
        {
            // Starts from a null scene model until a scene is selected.
            cSence.LoadFromESence(null);
        }

        public void RegisterEvents()
        {
            // On scene selection: reload the scene, rebuild frames, show the current frame, then
            // refresh that scene's thumbnail.
            SenceCreator.Instance.SenceSelected += (ESence sence) =>
            {
                //更新场景
                canvasEditor1.SuspendLayout();
                this.cSence.LoadFromESence(sence);
                this.CSence.CFrames.RefreshCFrame();
                // Shows a frame only when the index is in range; with 3 frames and index 5,
                // nothing is shown.
                if (TimeLineCreator.Instance.CurrentFrameIndex < this.CSence.CFrames.Count)
                    this.CSence.CFrames[TimeLineCreator.Instance.CurrentFrameIndex].Show();

                SenceCreator.Instance.RefreshSenceThumbnail(sence);

                canvasEditor1.ResumeLayout();
            };

            //图层编辑事件
            TimeLineCreator.Instance.MaterialIndexChanged += (EMaterial eMaterial) =>
                {
                    canvasEditor1.SuspendLayout();

                    // Lookup compares model references; if no runtime material matches, the canvas
                    // order is left as it is.
                    CMaterial cMaterial = this.CSence.CMaterials.OfType<CMaterial>().FirstOrDefault(m => m.eMaterial == eMaterial);
                    if (cMaterial != null)
                    {
                        // Removing and then inserting at ZIndex makes the picture's list position
                        // equal its ZIndex. With 4 pictures, one at position 0 with ZIndex 2 ends
                        // at position 2. ZIndex must not exceed the count left after removal, or
                        // Insert throws.
                        canvasEditor1.Canvas.EditablePictures.Remove(cMaterial.EditablePicture);
                        canvasEditor1.Canvas.EditablePictures.Insert(eMaterial.ZIndex, cMaterial.EditablePicture);
                    }

                    canvasEditor1.ResumeLayout();
                };

            TimeLineCreator.Instance.MaterialCreated += (EMaterial eMaterial) =>
            {
                canvasEditor1.SuspendLayout();
                // Converts the new model into a runtime material. The frame lookup below, unlike
                // the scene handler, has no range check, so CurrentFrameIndex must be a valid
                // index into CFrames.
                this.CSence.CMaterials.Add(CMaterial.LoadFromEMaterial(eMaterial));
                this.CSence.CFrames.RefreshCFrame();
                this.CSence.CFrames[TimeLineCreator.Instance.CurrentFrameIndex].Show();
                canvasEditor1.ResumeLayout();
            };

            TimeLineCreator.Instance.MaterialChanged += (EMaterial eMaterial) =>
                {
                    canvasEditor1.SuspendLayout();

                    // Only re-shows the current frame; frames are not rebuilt for a material
                    // change.
                    this.CSence.CFrames[TimeLineCreator.Instance.CurrentFrameIndex].Show();

                    canvasEditor1.ResumeLayout();
                };

            TimeLineCreator.Instance.MaterialDeleted += (EMaterial eMaterial) =>
            {
                canvasEditor1.SuspendLayout();
                // Removes the runtime material if one matches; frames are rebuilt and shown either
                // way.
                CMaterial cMaterial = this.CSence.CMaterials.OfType<CMaterial>().FirstOrDefault(m => m.eMaterial == eMaterial);
                if (cMaterial != null)
                    this.CSence.CMaterials.Remove(cMaterial);

                this.CSence.CFrames.RefreshCFrame();
                this.CSence.CFrames[TimeLineCreator.Instance.CurrentFrameIndex].Show();
                
                canvasEditor1.ResumeLayout();
            };

            TimeLineCreator.Instance.MaterialSelected += (EMaterial eMaterial) =>
            {
                canvasEditor1.SuspendLayout();

                CMaterial cMaterial = this.CSence.CMaterials.OfType<CMaterial>().FirstOrDefault(m => m.eMaterial == eMaterial);
                // Gives focus to the material's picture on the canvas; an unknown material changes
                // nothing.
                if (cMaterial != null)
                    cMaterial.EditablePicture.Focus();

                canvasEditor1.ResumeLayout();
            };

            //帧编辑事件
            TimeLineCreator.Instance.FrameSelectedIndexChanged += (int frameIndex) =>
            {
                canvasEditor1.SuspendLayout();
                // The canvas takes focus before the chosen frame is shown; frameIndex must be a
                // valid index into CFrames.
                canvasEditor1.Canvas.Focus();
                this.CSence.CFrames[frameIndex].Show();

                canvasEditor1.ResumeLayout();
            };

            //关键祯编辑事件
            TimeLineCreator.Instance.KeyFrameCreated += (EKeyFrame eKeyFrame) =>
            {
                canvasEditor1.SuspendLayout();
                // The new key frame is attached to its material; if no material matches, it is not
                // added, but frames are still rebuilt and shown.
                CMaterial cMaterial = this.CSence.CMaterials.OfType<CMaterial>().FirstOrDefault(m => m.eMaterial == eKeyFrame.Material);
                if (cMaterial != null)
                {
                    CKeyFrame cKeyFrame = CKeyFrame.LoadFromEKeyFrame(eKeyFrame);
                    cMaterial.CKeyFrames.Add(cKeyFrame);
                }

                this.CSence.CFrames.RefreshCFrame();
                this.CSence.CFrames[TimeLineCreator.Instance.CurrentFrameIndex].Show();
                canvasEditor1.ResumeLayout();
            };

            TimeLineCreator.Instance.KeyFrameChanged += (EKeyFrame eKeyFrame) =>
            {
                canvasEditor1.SuspendLayout();
                CMaterial cMaterial = this.CSence.CMaterials.OfType<CMaterial>().FirstOrDefault(m => m.eMaterial == eKeyFrame.Material);
                if (cMaterial != null)
                {
                    // Reloads all of the material's key frames from its model instead of patching
                    // the one that changed; the delete handler below does the same.
                    cMaterial.ReloadCKeyFrames();
                }

                this.CSence.CFrames.RefreshCFrame();
                this.CSence.CFrames[TimeLineCreator.Instance.CurrentFrameIndex].Show();
                canvasEditor1.ResumeLayout();
            };

            TimeLineCreator.Instance.KeyFrameDeleted += (EKeyFrame eKeyFrame) =>
            {
                canvasEditor1.SuspendLayout();
                CMaterial cMaterial = this.CSence.CMaterials.OfType<CMaterial>().FirstOrDefault(m => m.eMaterial == eKeyFrame.Material);
                if (cMaterial != null)
                {
                    cMaterial.ReloadCKeyFrames();
                }

                this.CSence.CFrames.RefreshCFrame();
                this.CSence.CFrames[TimeLineCreator.Instance.CurrentFrameIndex].Show();
                canvasEditor1.ResumeLayout();
            };

            //过渡祯编辑事件
            TimeLineCreator.Instance.TweenFrameDeleted += (ETweenFrame eTweenFrame) =>
            {
                canvasEditor1.SuspendLayout();

                //先找到相应的材料
                CMaterial cMaterial = this.CSence.CMaterials.OfType<CMaterial>().FirstOrDefault(m => m.eMaterial == eTweenFrame.TweenAnimation.KeyFrame.Material);
                // Matching runs from material to key frame to tween animation.
                if (cMaterial != null)
                {
                    //再找到相应的关键祯
                    CKeyFrame cKeyFrame = cMaterial.CKeyFrames.OfType<CKeyFrame>().FirstOrDefault(k => k.eKeyFrame == eTweenFrame.TweenAnimation.KeyFrame);
                    // Resets only when the key frame's current tween is the deleted tween's
                    // animation; any mismatch leaves the canvas untouched. Frames are not rebuilt
                    // here, only re-shown.
                    if (cKeyFrame != null && cKeyFrame.CTweenAnimation != null && cKeyFrame.CTweenAnimation.eTweenAnimation == eTweenFrame.TweenAnimation)
                    {
                        cKeyFrame.CTweenAnimation.ResetCTweenFrame();
                        this.CSence.CFrames[TimeLineCreator.Instance.CurrentFrameIndex].Show();
                    }
                }

                canvasEditor1.ResumeLayout();
            };
        }

        public void TriggerModuleEvent()
        {
        }

        public void MainClosing(FormClosingEventArgs e)
        {
        }
        #endregion
      
        #region 菜单
        public int ZIndex
        {
            get
            {
                return 3;
            }
        }
        public string MenuName
        {
            get
            {
                return "menuCanvas";
            }
        }

        public string MenuText
        {
            get
            {
                return "主舞台(M)";
            }
        }

        public Keys MenuShortcutKeys
        {
            get
            {
                return Keys.Alt | Keys.M;
            }
        }
       
        public string MenuParentName
        {
            get
            {
                return "menuView";
            }
        }

        public List<IMenuPlugin> MenuSubitem
        {
            get
            {
                // Submenus are looked up by this item's name, menuCanvas, each time the property
                // is read.
                return MenuCreator.GetMenusByParentName(MenuName);
            }
        }

        public void MenuClick(object sender)
        {
            // sender must be a DockPanel; any other type makes the cast throw
            // InvalidCastException.
            Instance.Show((DockPanel)sender);
        }

        public bool MenuVisible
        {
            get
            {
                return true;
            }
        }

        public bool MenuEnable
        {
            get
            {
                // Enabled only while a project is open, that is while Global.Project is not null.
                return Global.Project != null;
            }
        }

        /// <summary>
        /// Storage for the menu host; nothing in this class reads it.
        /// </summary>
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

        private void FmCanvas_Load(object sender, EventArgs e)
        {

        }

    }
}
