/*
 * Models one scene: a background image, a frame rate, a size, an ordered list of materials,
 * background music and an EChangeSenceEffect. The background file is kept by name only and
 * resolved against the scene workspace or scene folder of Global.Project, with ProjectMovetoTemp
 * and TempMovetoProject copying between them. Thumbnail draws the background and then each visible
 * material whose first key frame starts at time zero. EMaterialCollection keeps each material's
 * ZIndex equal to its position and points the material's Sence back here, and most setters raise
 * Global.OnProjectChanged.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using System.IO;
using Common;
using System.Collections.Generic;
using ObjectPersistenceLib;
using System;

namespace GlobalPublic
{
    [Serializable]
    public class ESence : ObjectPersistence<ESence>
    {
        /// <summary>
        /// Static, so every scene registers background images in one shared ESenceManagement.
        /// </summary>
        private static ESenceManagement senceManage;
        static ESence()
        {
            senceManage = new ESenceManagement();
        }

        private string imageName=string.Empty;

        private int zIndex;
        /// <summary>
        /// Defaults to 25 frames per second. ETweenFrame divides by this value, so it must not be
        /// zero while tweens are attached.
        /// </summary>
        private int fPS=25;

        private EMaterialCollection materials;

        private BackgroundMusic backgroundMusic;
        private EChangeSenceEffect eChangeSenceEffect;
        public ESence()
        {
            materials = new EMaterialCollection(this);
        }

        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                if (zIndex != value)
                {
                    zIndex = value;
                    Global.OnProjectChanged();
                }
            }
        }

        /// <summary>
        /// Width and Height raise no change event and set the Thumbnail bitmap size, so both must
        /// be positive before Thumbnail is read.
        /// </summary>
        public int Width { get; set; }
        public int Height { get; set; }
        public Size Size
        {
            get
            {
                return new Size(Width, Height);
            }
        }
        public Rectangle Bounds
        {
            get
            {
                return new Rectangle(new Point(0, 0), Size);
            }
        }
        public int FPS
        {
            get { return fPS; }
            set { fPS = value; }
        }
        public EMaterialCollection Materials
        {
            get { return materials; }
            set
            {
                if (materials != value)
                {
                    materials = value;
                    Global.OnProjectChanged();
                }
            }
        }

        private string ImageProjectPath
        {
            get
            {
                if (string.IsNullOrEmpty(imageName))
                {
                    return "";
                }
                return Global.Project.SenceDirectory + "\\" + imageName;
            }
        }
        public string ImagePath
        {
            get
            {
                if (string.IsNullOrEmpty(imageName))
                {
                    return "";
                }
                return Global.Project.SenceTempDirectory + "\\" + imageName;
            }
            set
            {
                // Only the file name of the returned workspace path is stored, as in
                // EMaterial.ImagePath.
                imageName = Path.GetFileName(senceManage.ImageInfos.Add(value));
                Global.OnProjectChanged();
            }
        }
        public Image Image
        {
            get
            {
                return Tools.CloneImage(ImagePath);
            }
        }
        public Bitmap Thumbnail
        {
            get
            {
                // Each read draws a new bitmap, and the caller owns and disposes it.
                Bitmap bt = new Bitmap(Width, Height);
                using(Graphics g=Graphics.FromImage(bt))
                {
                    // These settings apply to every draw below, since each image is scaled into
                    // its rectangle.
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    using (Image image = Image)
                    {
                        if (image != null)
                        {
                            // The background is stretched to the full scene rectangle at (0,0); a
                            // null image is skipped.
                            g.DrawImage(image, Bounds);
                        }
                    }
                    // Materials are drawn in collection order, so a later material covers an
                    // earlier one where they overlap.
                    foreach(EMaterial material in Materials)
                    {
                        // Only visible materials whose first key frame starts at 0 appear. A
                        // material with key frames at 0 and 500 is drawn at the first one's place,
                        // and one starting at 40 is left out.
                        if (material.KeyFrames.Count > 0 && material.KeyFrames[0].StartTime == 0 && material.Visible)
                        {
                            using (Image image = material.Image)
                            {
                                // A tweened first key frame is drawn at its tween's start frame
                                // bounds instead of the key frame's own bounds.
                                if (material.KeyFrames[0].TweenAnimation == null)
                                {
                                    g.DrawImage(image, material.KeyFrames[0].Bounds);
                                }
                                else
                                {
                                    g.DrawImage(image, material.KeyFrames[0].TweenAnimation.StartTweenFrame.Bounds);
                                }
                            }
                        }
                    }
                }
                return bt;
            }
        }

        public BackgroundMusic BackgroundMusic
        {
            get
            {
                return backgroundMusic;
            }

            set
            {
                if (backgroundMusic != value)
                {
                    backgroundMusic = value;
                    Global.OnProjectChanged();
                }
            }
        }

        public EChangeSenceEffect EChangeSenceEffect
        {
            get
            {
                return eChangeSenceEffect;
            }

            set
            {
                if (eChangeSenceEffect != value)
                {
                    eChangeSenceEffect = value;
                    Global.OnProjectChanged();
                }
            }
        }

        /// <summary>
        /// Copy only when a background image is assigned and the workspace copy is missing, then
        /// register it for content-based reuse.
        /// </summary>
        public void ProjectMovetoTemp()
        {
            if (!string.IsNullOrEmpty(imageName) && !File.Exists(ImagePath))
            {
                File.Copy(ImageProjectPath, ImagePath);
                senceManage.ImageInfos.Add(new EFileInfo() { FilePath = ImagePath });
            }
        }
        public void TempMovetoProject()
        {
            // Skips scenes with no background and never overwrites a file already in the scene
            // folder.
            if (!string.IsNullOrEmpty(imageName) && !File.Exists(ImageProjectPath))
            {
                File.Copy(ImagePath, ImageProjectPath);
            }
        }

        [Serializable]
        public class EMaterialCollection : ItemCollection<ESence, EMaterial>
        {
            public EMaterialCollection(ESence owner)
                : base(owner)
            {
            }
            public override int Add(EMaterial item)
            {
                // Appends at the end with ZIndex equal to the count before adding, and links the
                // material back to this scene.
                item.ZIndex = owner.Materials.Count;
                item.Sence = owner;
                int i = base.Add(item);
                Global.OnProjectChanged();
                return i;
            }
            public override void Remove(EMaterial value)
            {
                base.Remove(value);
                // Renumbering keeps ZIndex equal to position after a removal.
                for (int i = 0; i < base.Count; i++)
                {
                    base[i].ZIndex = i;
                }
                Global.OnProjectChanged();
            }
            public override void Clear()
            {
                base.Clear();
                Global.OnProjectChanged();
            }
            public override void Insert(int index, EMaterial value)
            {
                value.Sence = owner;
                base.Insert(index, value);
                // Inserting shifts the later materials, so every ZIndex is rewritten to its new
                // position.
                for (int i = 0; i < base.Count; i++)
                {
                    base[i].ZIndex = i;
                }
                Global.OnProjectChanged();
            }
        }
    }
}
