/*
 * Shows one row of a timeline material list, built on the DirectUI control framework: a square
 * thumbnail, a visibility checkbox and a blue highlight when the material is selected. A left
 * click selects the material. A right click opens one context menu shared by all rows; the menu
 * holds the target row in its Tag. Its actions reorder the material, moving it to the top, up one,
 * down one or to the bottom, or delete it. After each change they notify the timeline editor and
 * refresh the scene thumbnail.
 */
using System.Collections.Generic;
using DirectUI.Collection;
using DirectUI.Core;
using System.Windows.Forms;
using System.Drawing;

namespace TalviZo
{
    public class OperaItem : DUIControl
    {
        /// <summary>
        /// One static menu serves every row, so each handler finds its target only through Tag,
        /// which OnMouseUp sets just before Show.
        /// </summary>
        private static ContextMenuStrip contextMenuStrip = new ContextMenuStrip();

        static OperaItem()
        {
            // Move to top: the index is read before Remove. With four materials, index is 3; after
            // removal three remain, so Insert(3) appends the material at the end.
            contextMenuStrip.Items.Add(new ToolStripMenuItem { Text = "移动到最顶层" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var item = contextMenuStrip.Tag as OperaItem;

                var index = item.TLMaterial.TLSence.TLMaterials.Count - 1;

                item.TLMaterial.TLSence.TLMaterials.Remove(item.TLMaterial);
                item.TLMaterial.TLSence.TLMaterials.Insert(index, item.TLMaterial);

                // The engine-side material list is reordered with the same index as the timeline
                // list, so both lists keep the same order.
                item.TLMaterial.eMaterial.Sence.Materials.Remove(item.TLMaterial.eMaterial);
                item.TLMaterial.eMaterial.Sence.Materials.Insert(index, item.TLMaterial.eMaterial);

                // After the lists change, the material is reselected, the editor is told the index
                // changed, and the scene thumbnail is rebuilt. The other reorder handlers repeat
                // these steps in this order.
                item.TLMaterial.SetSelected();

                item.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnMaterialIndexChanged(item.TLMaterial.eMaterial);

                ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(item.TLMaterial.TLSence.eSence);
            };
            contextMenuStrip.Items.Add(new ToolStripMenuItem { Text = "上移一层" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var item = contextMenuStrip.Tag as OperaItem;

                // Move up one: this is skipped when ZIndex already equals the last position. If
                // ZIndex matches the list position, 1 in a list of four gives index 2, and
                // inserting at 2 after removal swaps the material with its upper neighbour.
                if (item.TLMaterial.ZIndex != item.TLMaterial.TLSence.TLMaterials.Count-1)
                {
                    var index = item.TLMaterial.ZIndex + 1;

                    item.TLMaterial.TLSence.TLMaterials.Remove(item.TLMaterial);
                    item.TLMaterial.TLSence.TLMaterials.Insert(index, item.TLMaterial);

                    item.TLMaterial.eMaterial.Sence.Materials.Remove(item.TLMaterial.eMaterial);
                    item.TLMaterial.eMaterial.Sence.Materials.Insert(index, item.TLMaterial.eMaterial);

                    item.TLMaterial.SetSelected();
                    
                    item.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnMaterialIndexChanged(item.TLMaterial.eMaterial);

                    ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(item.TLMaterial.TLSence.eSence);
                }
            };
            contextMenuStrip.Items.Add(new ToolStripMenuItem { Text = "下移一层" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var item = contextMenuStrip.Tag as OperaItem;

                // Move down one: this is skipped at ZIndex 0, so index never becomes -1.
                if (item.TLMaterial.ZIndex != 0)
                {
                    var index = item.TLMaterial.ZIndex - 1;

                    item.TLMaterial.TLSence.TLMaterials.Remove(item.TLMaterial);
                    item.TLMaterial.TLSence.TLMaterials.Insert(index, item.TLMaterial);

                    item.TLMaterial.eMaterial.Sence.Materials.Remove(item.TLMaterial.eMaterial);
                    item.TLMaterial.eMaterial.Sence.Materials.Insert(index, item.TLMaterial.eMaterial);

                    item.TLMaterial.SetSelected();

                    item.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnMaterialIndexChanged(item.TLMaterial.eMaterial);

                    ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(item.TLMaterial.TLSence.eSence);
                }
            };
            contextMenuStrip.Items.Add(new ToolStripMenuItem { Text = "移动到最底层" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var item = contextMenuStrip.Tag as OperaItem;

                // Move to bottom: inserting at 0 after removal makes the material the first
                // element in both lists.
                item.TLMaterial.TLSence.TLMaterials.Remove(item.TLMaterial);
                item.TLMaterial.TLSence.TLMaterials.Insert(0, item.TLMaterial);

                item.TLMaterial.eMaterial.Sence.Materials.Remove(item.TLMaterial.eMaterial);
                item.TLMaterial.eMaterial.Sence.Materials.Insert(0, item.TLMaterial.eMaterial);

                item.TLMaterial.SetSelected();

                item.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnMaterialIndexChanged(item.TLMaterial.eMaterial);

                ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(item.TLMaterial.TLSence.eSence);
            };
            contextMenuStrip.Items.Add(new ToolStripMenuItem { Text = "删除" });
            contextMenuStrip.Items[contextMenuStrip.Items.Count - 1].Click += (s, e) =>
            {
                var item = contextMenuStrip.Tag as OperaItem;

                // Delete: only the timeline list is changed here. The engine material is handed to
                // OnMaterialDeleted.
                item.TLMaterial.TLSence.TLMaterials.Remove(item.TLMaterial);
                item.TLMaterial.TLSence.MainContainer.Owner.FmTimeLineEditor.OnMaterialDeleted(item.TLMaterial.eMaterial);

                ModuleCreator.SenceCreator.Instance.RefreshSenceThumbnail(item.TLMaterial.TLSence.eSence);
            };
        }

        private TLMaterial tLMaterial;
        public TLMaterial TLMaterial
        {
            get { return tLMaterial; }
            // Assigning a material also adds a 12×12 visibility checkbox at (30, 8), to the right
            // of the thumbnail, bound to the same material.
            set
            {
                tLMaterial = value;

                var item = new DUICheckBoxVisible();
                item.TLMaterial = tLMaterial;
                item.X = 30;
                item.Y = 8;
                item.Width = item.Height = 12;
                this.DUIControls.Add(item);
            }
        }
        public override Color BackColor
        {
            get
            {
                // Highlight colour for the selected row; any other row falls back to the colour
                // stored by the base class, which the constructor sets to white.
                if (this.TLMaterial != null && this.TLMaterial.Selected)
                {
                    return Color.LightSkyBlue;
                }

                return base.BackColor;
            }
        }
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
        /// Row height is fixed at 27.
        /// </summary>
        public override int Height
        {
            get
            {
                return 27;
            }
        }

        public OperaItem()
        {
            this.BackColor = System.Drawing.Color.White;

            this.DUIControls.Add(new FrameOperaImage(this));
        }

        public override void OnMouseClick(MouseEventArgs e)
        {
            // Selection happens before the base click handling, so the row already reports its new
            // BackColor during any base processing.
            if (this.TLMaterial != null)
            {
                this.TLMaterial.SetSelected();
            }

            base.OnMouseClick(e);
        }
        public override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The Tag must be set before Show, because the menu handlers read the target row
                // from it.
                contextMenuStrip.Tag = this;
                // e.Location is in this control's coordinates, so it is converted to screen
                // coordinates for the menu.
                contextMenuStrip.Show(this.PointToScreen(e.Location));
            }

            base.OnMouseUp(e);
        }
                
        /// <summary>
        /// Thumbnail child whose image is read from the owning row's material.
        /// </summary>
        class FrameOperaImage : DUIControl
        {
            private OperaItem owner;
                        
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

            public FrameOperaImage(OperaItem owner)
            {
                this.Border.BorderWidth = 1;

                // Square whose side equals the owner's client height at construction time.
                this.Width = this.Height = owner.ClientRectangle.Height;

                this.owner = owner;
            }

            public override Image BackgroundImage
            {
                get
                {
                    // Read on every access, so the thumbnail follows the current material;
                    // TLMaterial must be assigned before this is used.
                    return owner.TLMaterial.Image;
                }
            }
        }
    }
}
