/*
 * Hosts the material library as one shared dockable window. The constructor wires three handlers
 * that keep a folder of copied images and the XML-persisted MaterialLoader list in step with the
 * MaterialsDisplay events. An import copies the file into the configured materials folder and
 * records it, and a delete removes that copy and its record. A double-click hands the image to the
 * open project's current scene. Loaded must run after construction to show the saved materials,
 * and the menu members let the host add an entry that shows the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ModuleInterface;
using GlobalPublic;
using CustomControl;
using Common;
using WeifenLuo.WinFormsUI.Docking;
using DirectUI.Collection;
using ModuleCreator;
using ObjectPersistenceLib;
using System.IO;
using DirectUI.Core;

namespace MMMaterialV2Module
{
    public partial class FmMaterial : DockContentModule, IMaterialPlugin, IDockContentPlugin, INoticePlugin, IMenuPlugin
    {
        private static readonly object syncRoot = new object();

        private static FmMaterial instance;
        public static FmMaterial Instance
        {
            get
            {
                if (instance == null)
                {
                    // The second null test inside the lock stops two threads that both passed the
                    // first test from each building a window.
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new FmMaterial();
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

        /// <summary>
        /// Both objects are read from their XML stores once, when the window is built, and the
        /// handlers below write back through materialLoader.
        /// </summary>
        private MaterialLoader materialLoader = ObjectPersistence<MaterialLoader>.LoadFromXML();

        private MMtoolsConfig mmtoolsConfig = ObjectPersistence<MMtoolsConfig>.LoadFromXML();

        public FmMaterial()
        {
            InitializeComponent();

            // Closing only hides the window, so the singleton stays usable and can be shown again
            // from the menu.
            this.HideOnClose = true;

            this.materialsDisplay1.PictureCreated += (picture) =>
            {
                // CreatePicture has already added the picture, so its ZIndex is its position in
                // the container. The copy keeps the source extension: a chosen photo.png is saved
                // in MaterialsPath as the Tools.GUID value plus ".png".
                string imagePath = mmtoolsConfig.MaterialsPath + "\\" + Tools.GUID + Path.GetExtension(picture.ImagePath);

                File.Copy(picture.ImagePath, imagePath);

                // Re-pointing the thumbnail at the copy means a later delete removes the library
                // copy, not the file the user picked.
                picture.ImagePath = imagePath;

                picture.Tag = new MaterialTag { MaterialSave = new MaterialSave { ImagePath = imagePath, ZIndex = picture.ZIndex } };

                materialLoader.Materials.Add((picture.Tag as MaterialTag).MaterialSave);

                materialLoader.SaveAsXML();
            };

            this.materialsDisplay1.PictureDeleted += (picture) =>
            {
                // This handler expects every picture to carry a MaterialTag, which both
                // LoadPicture and the creation handler above set.
                MaterialTag materialTag = picture.Tag as MaterialTag;

                File.Delete(materialTag.MaterialSave.ImagePath);

                materialLoader.Materials.Remove(materialTag.MaterialSave);

                materialLoader.SaveAsXML();
            };

            this.materialsDisplay1.PictureDoubleClick += (picture) =>
                {
                    // Without an open project and scene the double-click does nothing and
                    // MaterialSelected is not raised.
                    if (Global.Project != null && Global.Project.CurrentSence != null)
                    {
                        EMaterial material = new EMaterial() { ImagePath = picture.ImagePath };

                        Global.Project.CurrentSence.Materials.Add(material);

                        this.OnMaterialSelected(material);
                    }
                };
        }

        public event Action<EMaterial> MaterialSelected;

        protected virtual void OnMaterialSelected(EMaterial material)
        {
            if (this.MaterialSelected != null)
            {
                MaterialSelected(material);
            }
        }

        /// <summary>
        /// Shows the shared Instance, which need not be this object.
        /// </summary>
        public void ShowDockContentUI(DockPanel dockPanel)
        {
            Instance.Show(dockPanel);
        }

        public void Loaded()
        {
            this.materialsDisplay1.LoadPicture(materialLoader);
        }

        public void Initialize()
        {
        }

        public void RegisterEvents()
        {
        }

        public void TriggerModuleEvent()
        {
        }

        public void MainClosing(FormClosingEventArgs e)
        {
        }

        public int ZIndex
        {
            get { return 1; }
        }

        public string MenuName
        {
            get { return "menuMaterial"; }
        }
        public string MenuText
        {
            get { return "素材(M)"; }
        }
        public Keys MenuShortcutKeys
        {
            get { return Keys.M | Keys.Alt; }
        }
        public string MenuParentName
        {
            get { return "menuView"; }
        }
        public List<IMenuPlugin> MenuSubitem
        {
            get { return MenuCreator.GetMenusByParentName("menuMaterial"); }
        }
        public void MenuClick(object sender)
        {
            // The host must pass its DockPanel as sender, or the cast throws.
            Instance.Show((DockPanel)sender);
        }

        public bool MenuVisible
        {
            get { return true; }
        }

        public bool MenuEnable
        {
            get
            {
                // The menu entry is enabled only while a project is loaded.
                return Global.Project != null;
            }
        }

        private object menuTag;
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
    }
}
