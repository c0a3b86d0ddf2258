/*
 * Draws one scene as a fixed 180x180 tile with three parts: a transition-effect button on the
 * left, the scene picture, and a strip of ordering buttons above the picture. The ordering buttons
 * call SESenceCollection.Move on the owning project, and the effect button edits the wrapped
 * ESence. Mouse clicks update the project's shared selection list, and the paint code reads that
 * list to choose the border. LoadFromESence and LoadFromPath attach the model. SEProject must also
 * be set, as SESenceCollection.Add does, before clicks or painting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DirectUI.Controls;
using DirectUI.Core;
using GlobalPublic;

namespace BelveVo
{
    /// <summary>
    /// Thumbnail of one scene with its transition effect and ordering buttons.
    /// </summary>
    public class SESence : DUIControl
    {
        private bool isMouseEnter;
        internal ESence eSence;
        internal SEChangeSenceEffect changeSenceEffect = new SEChangeSenceEffect();
        private DUIPictureBox thumbnail = new DUIPictureBox();
        private OperaPanel operaPanel = new OperaPanel();

        public SESence()
        {
            BackColor = Color.Transparent;
            Border.BorderWidth = 0;

            changeSenceEffect.X = 0;
            changeSenceEffect.Width = 50;
            changeSenceEffect.Height = 50;
            // Height is fixed at 180, so the 50px button is centred at Y = 65.
            changeSenceEffect.Y = (Height - changeSenceEffect.Height) / 2;
            changeSenceEffect.MouseClick += (s, e) =>
            {
                // Only a confirmed dialog changes the model; the chosen effect is stored on the
                // scene and then loaded back into the button.
                if (e.Button == MouseButtons.Left && FmChangeSenceEffectSelect.Instance.ShowDialog() == DialogResult.OK)
                {
                    eSence.EChangeSenceEffect = FmChangeSenceEffectSelect.Instance.SelectEChangeSenceEffect;
                    changeSenceEffect.LoadFromEChangeSenceEffect(eSence.EChangeSenceEffect);
                }
            };
            DUIControls.Add(changeSenceEffect);

            thumbnail.CanFocus = false;
            thumbnail.CanMouseThrough = true;
            thumbnail.X = 52;
            thumbnail.Y = 15;
            thumbnail.Width = 131;
            thumbnail.Height = 165;
            DUIControls.Add(thumbnail);

            // The 15px strip sits just above the picture, which starts at Y = 15.
            operaPanel.X = 52;
            operaPanel.Y = 0;
            operaPanel.Width = 131;
            operaPanel.Height = 15;
            operaPanel.FirstClick += () =>
            {
                // Each handler looks up its index at click time because earlier moves change it.
                int index = SEProject.SESences.IndexOf(this);
                SEProject.SESences.Move(index, 0);
            };
            operaPanel.LastClick += () =>
            {
                int index = SEProject.SESences.IndexOf(this);
                SEProject.SESences.Move(index, SEProject.SESences.Count - 1);
            };
            operaPanel.PreviousClick += () =>
            {
                int index = SEProject.SESences.IndexOf(this);
                // Previous and Next do nothing at the ends of the list, while First and Last
                // always call Move, even when the tile is already in place.
                if (index > 0)
                {
                    SEProject.SESences.Move(index, index - 1);
                }
            };
            operaPanel.NextClick += () =>
            {
                int index = SEProject.SESences.IndexOf(this);
                if (index < SEProject.SESences.Count - 1)
                {
                    SEProject.SESences.Move(index, index + 1);
                }
            };
            DUIControls.Add(operaPanel);
        }

        /// <summary>
        /// Every tile and ResetPosition share this fixed size, and Width and Height return it too.
        /// </summary>
        public static Size Size
        {
            get { return new Size(180, 180); }
        }

        public int ZIndex
        {
            get { return eSence.ZIndex; }
            set { eSence.ZIndex = value; }
        }

        public SEProject SEProject { get; set; }

        public bool Selected
        {
            get { return SEProject.SESences.SelectedSESences.Contains(this); }
        }

        public override int Width
        {
            get { return Size.Width; }
        }

        public override int Height
        {
            get { return Size.Height; }
        }

        public override bool CanFocus
        {
            get { return false; }
        }

        public override bool CanMouseThrough
        {
            get { return true; }
        }

        public static SESence LoadFromESence(ESence eSence)
        {
            SESence sESence = new SESence();
            sESence.eSence = eSence;
            // Wraps an existing scene and shows its saved effect and thumbnail.
            sESence.changeSenceEffect.LoadFromEChangeSenceEffect(eSence.EChangeSenceEffect);
            sESence.RefreshThumbnail();
            return sESence;
        }

        public static SESence LoadFromPath(string path)
        {
            SESence sESence = new SESence();
            // A new scene takes the project's current resolution and uses the given file as its
            // picture. Its effect button shows whatever EChangeSenceEffect the new ESence starts
            // with.
            sESence.eSence = new ESence()
            {
                Width = Global.Project.Resolution.Width,
                Height = Global.Project.Resolution.Height,
                ImagePath = path
            };
            sESence.changeSenceEffect.LoadFromEChangeSenceEffect(sESence.eSence.EChangeSenceEffect);
            sESence.RefreshThumbnail();
            return sESence;
        }

        public override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A plain click on a selected tile makes it the only selection. Ctrl on a selected
                // tile deselects it unless it is the only one. Ctrl on an unselected tile adds it,
                // and a plain click selects only this tile. ModifierKeys must equal Control
                // exactly, so Ctrl+Shift counts as a plain click.
                if (Selected)
                {
                    if (Control.ModifierKeys == Keys.Control)
                    {
                        if (SEProject.SESences.SelectedSESences.Count > 1)
                        {
                            SetUnSelected();
                        }
                    }
                    else
                    {
                        // Clearing first makes SetSelected's Contains check fail, so it adds the
                        // tile again and notifies FmSence again.
                        ClearAllSelected();
                        SetSelected();
                    }
                }
                else if (Control.ModifierKeys == Keys.Control)
                {
                    // Adds the tile without telling FmSence, so only a single selection loads a
                    // scene into the editor.
                    SetMultipleSelected();
                }
                else
                {
                    SetSelected();
                }
                // SetUnSelected does not repaint, so this call covers that case.
                Invalidate();
            }
            base.OnMouseClick(e);
        }

        public override void OnMouseEnter(EventArgs e)
        {
            isMouseEnter = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        public override void OnMouseLeave(EventArgs e)
        {
            isMouseEnter = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        public override void OnPaintBackground(PaintEventArgs e)
        {
            // Selection takes priority over hover, and the border is set here so the base paint
            // draws it.
            if (Selected)
            {
                Border.BorderWidth = 4;
                Border.BorderColor = Color.LightBlue;
            }
            else if (isMouseEnter)
            {
                Border.BorderWidth = 4;
                Border.BorderColor = Color.Transparent;
            }
            else
            {
                Border.BorderWidth = 0;
            }
            base.OnPaintBackground(e);
        }

        public void RefreshThumbnail()
        {
            // A tile made by the bare constructor has no scene and keeps its current image.
            if (eSence != null)
            {
                thumbnail.Image = eSence.Thumbnail;
            }
        }

        public void SetMultipleSelected()
        {
            // There is no duplicate check; the click handler calls this only for a tile that is
            // not selected.
            SEProject.SESences.SelectedSESences.Add(this);
            Invalidate();
        }

        public void SetSelected()
        {
            // A tile that is already selected is left alone, so FmSence is notified only when the
            // selection changes.
            if (!SEProject.SESences.SelectedSESences.Contains(this))
            {
                SEProject.SESences.SelectedSESences.Clear();
                SEProject.SESences.SelectedSESences.Add(this);
                SEProject.SenceContainer.SenceEditor.FmSence.OnSenceSelected(eSence);
                Invalidate();
            }
        }

        private void ClearAllSelected()
        {
            SEProject.SESences.SelectedSESences.Clear();
            Invalidate();
        }

        public void SetUnSelected()
        {
            if (SEProject.SESences.SelectedSESences.Contains(this))
            {
                SEProject.SESences.SelectedSESences.Remove(this);
            }
        }
    }
}
