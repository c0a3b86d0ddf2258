/*
 * Shows the material thumbnails as a control with a toolbar above a fill-docked PictureContainer.
 * The toolbar's import item turns each chosen image file into a PictureDisplay, and its clear item
 * removes them all. The control changes only its own thumbnails and reports them through
 * PictureCreated, PictureDeleted and PictureDoubleClick, leaving files and storage to whoever
 * handles those events. LoadPicture fills the container from saved records without raising
 * PictureCreated, so reloading does not copy files again.
 */
using DirectUI.Collection;
using DirectUI.Controls;
using DirectUI.Core;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Common;
using System.Reflection;

namespace MMMaterialV2Module
{
    public class MaterialsDisplay : DUIContainer
    {
        /// <summary>
        /// Both toolbar icons are read from resources embedded in this assembly, so the build must
        /// embed them under exactly these names.
        /// </summary>
        private Image clearMaterial = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMMaterialV2Module.Image.clearMaterial.png"));
        private Image inputMaterial = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("MMMaterialV2Module.Image.inputMaterial.png"));


        public event Action<PictureDisplay> PictureCreated;

        public event Action<PictureDisplay> PictureDeleted;

        public event Action<PictureDisplay> PictureDoubleClick;

        protected virtual void OnPictureCreated(PictureDisplay picture)
        {
            if (PictureCreated != null)
            {
                PictureCreated(picture);
            }
        }

        protected virtual void OnPictureDeleted(PictureDisplay picture)
        {
            if (PictureDeleted != null)
            {
                PictureDeleted(picture);
            }
        }

        protected virtual void OnPictureDoubleClick(PictureDisplay picture)
        {
            if (PictureDoubleClick != null)
            {
                PictureDoubleClick(picture);
            }
        }

        private DUIToolBar toolbar = new DUIToolBar();

        private PictureContainer pictureContainer = new PictureContainer();

        public MaterialsDisplay()
        {
            this.toolbar.BackColor = SystemColors.ControlDarkDark;

            DUIToolBarItem inputItem = new DUIToolBarItem
            {
                Image = this.inputMaterial,
            };
            // Each file the user picks goes to CreatePicture in the order the dialog returns it.
            // Cancelling adds nothing, and the dialog is disposed either way.
            inputItem.MouseClick += (s, e) =>
                {
                    OpenFileDialog openFile = new OpenFileDialog();
                    openFile.Multiselect = true;
                    // The first filter entry matches all three extensions at once, and each of the
                    // next three matches a single type.
                    openFile.Filter = "所有可支持的类型|*.jpg;*.png;*.bmp";
                    openFile.Filter += "|jpg(*.jpg)|*.jpg";
                    openFile.Filter += "|bmp(*.bmp)|*.bmp";
                    openFile.Filter += "|png(*.png)|*.png";

                    if (openFile.ShowDialog() == DialogResult.OK && openFile.FileNames.Length > 0)
                    {
                        openFile.FileNames.ToList().ForEach(fileName =>
                            {
                                this.CreatePicture(fileName);
                            });
                    }
                    openFile.Dispose();
                };
            this.toolbar.Items.Add(inputItem);

            DUIToolBarItem clearItem = new DUIToolBarItem
            {
                Image = this.clearMaterial,
            };
            clearItem.MouseClick += (s, e) => { this.ClearPicture(); };
            this.toolbar.Items.Add(clearItem);

            this.DUIControls.Add(this.toolbar);

            this.pictureContainer.Dock = DockStyle.Fill;

            this.pictureContainer.MouseDoubleClick += (s, e) =>
                {
                    // A double-click on empty space between thumbnails finds no child and raises
                    // nothing.
                    DUIControl picture = this.pictureContainer.GetChildAtPoint(e.Location);
                    if (picture != null)
                    {
                        this.OnPictureDoubleClick(picture as PictureDisplay);
                    }
                };

            this.DUIControls.Add(this.pictureContainer);
        }

        public void LoadPicture(MaterialLoader loader)
        {
            // Records are sorted by ZIndex, and those whose file no longer exists are skipped. Add
            // then renumbers by position, so records saved with 0, 3 and 7 show as 0, 1 and 2.
            loader.Materials.OrderBy(m => m.ZIndex).Where(m => File.Exists(m.ImagePath)).ToList().ForEach(m =>
            {
                PictureDisplay picture = new PictureDisplay();
                picture.ImagePath = m.ImagePath;
                picture.ZIndex = m.ZIndex;

                picture.Tag = new MaterialTag { MaterialSave = m };

                this.pictureContainer.Pictures.Add(picture);
            });
        }

        public void CreatePicture(string pictureImagePath)
        {
            PictureDisplay picture = new PictureDisplay();

            picture.ImagePath = pictureImagePath;
            // The picture is added before the event is raised, so handlers read the ZIndex that
            // Add assigned.
            this.pictureContainer.Pictures.Add(picture);

            this.OnPictureCreated(picture);
        }

        public void DeleteSelectPicture()
        {
            // The selected picture is the focused one, as a click on it focuses it.
            PictureDisplay picture = this.pictureContainer.Pictures.OfType<PictureDisplay>().FirstOrDefault(p => p.Focused);
            if (picture != null)
            {
                // The thumbnail leaves the container first, then handlers are told, so it is gone
                // from view even if a handler fails.
                this.pictureContainer.Pictures.Remove(picture);

                this.OnPictureDeleted(picture);
            }
        }

        public void ClearPicture()
        {
            // Handlers run while the collection still holds every picture, because the Clear below
            // empties the list this loop walks.
            foreach (PictureDisplay picture in this.pictureContainer.Pictures)
            {
                OnPictureDeleted(picture);
            }

            this.pictureContainer.Pictures.Clear();
        }
    }
}
