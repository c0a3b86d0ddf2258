/*
 * Dialog that shows one clickable tile per registered scene-change effect and returns the one
 * clicked. On load it rebuilds the tiles from ChangeSenceEffectsCreator.Instances in ZIndex order;
 * each tile is backed by a new EChangeSenceEffect that carries only the creator's text.
 * ResetPosition then flows the tiles into a grid, and it runs again on every resize. A click
 * stores that tile's entity in SelectEChangeSenceEffect, sets DialogResult to OK and closes.
 * Callers share one form through Instance and read SelectEChangeSenceEffect after ShowDialog
 * returns OK.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DirectUI.Core;
using ModuleCreator;
using GlobalPublic;
namespace BelveVo
{
    public class FmChangeSenceEffectSelect : DUIForm
    {
        private static readonly object syncRoot = new object();

        private static FmChangeSenceEffectSelect instance;
        /// <summary>
        /// Creates the shared form lazily behind a double-checked lock, so concurrent first reads
        /// build only one instance.
        /// </summary>
        public static FmChangeSenceEffectSelect Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new FmChangeSenceEffectSelect();

                        }
                    }
                }

                return instance;
            }
        }

        private System.ComponentModel.IContainer components;
        private ToolTip toolTip1;

        public EChangeSenceEffect SelectEChangeSenceEffect { get; set; }

        private int space = 5;
        System.Drawing.Size effectSize = new System.Drawing.Size(50, 50);

        public FmChangeSenceEffectSelect()
		{
			InitializeComponent();
		}

        private void FmTransformEffect_Load(object sender, EventArgs e)
        {
            // Clearing first means each load starts from an empty grid rather than adding to
            // earlier tiles.
            DUIControls.Clear();

      

            ModuleCreator.ChangeSenceEffectsCreator.Instances.OrderBy(c => c.ZIndex).ToList().ForEach(c =>
            {
                var se = new SEChangeSenceEffect();
                EChangeSenceEffect eChangeSenceEffect = new EChangeSenceEffect();
                eChangeSenceEffect.Text = c.Text;
                se.LoadFromEChangeSenceEffect(eChangeSenceEffect);
                se.Width = effectSize.Width;
                se.Height = effectSize.Height;
                DUIControls.Add(se);

                se.MouseClick += (s, ee) =>
                {
                    this.SelectEChangeSenceEffect = se.eChangeSenceEffect;
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                };
            });
            ResetPosition();
        }

        protected override void OnResize(EventArgs e)
        {
            ResetPosition();
            base.OnResize(e);
        }



        void ResetPosition()
        {
            // Fits as many 50-pixel cells with 5-pixel gaps as the width allows, with a minimum of
            // one. A 226-wide client gives (226 - 5) / 55 = 4 columns, and any width under 60
            // gives 1.
            int columns = ClientRectangle.Width - space >= effectSize.Width + space ? (this.ClientRectangle.Width - space) / (effectSize.Width + space) : 1;
            int column = 0;
            int row = 0;
            for (int i = 0; i < DUIControls.Count; i++)
            {
                // Each cell starts one gap plus one icon further on.
                DUIControls[i].X = column * effectSize.Width + space * (column + 1);
                DUIControls[i].Y = row * effectSize.Height + space * (row + 1);
                // With 4 columns, tiles sit at X 5, 60, 115 and 170, then wrap to the next row at
                // Y 60.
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

        /// <summary>
        /// Declared without override, so it hides the base method. The Cancel reset runs only when
        /// the call goes through a FmChangeSenceEffectSelect reference, as the scene menu does.
        /// </summary>
        public DialogResult ShowDialog()
        {
            this.DialogResult = DialogResult.Cancel;    //解决自动默认获取到Ok的bug
            return base.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(226, 332);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "FmTransformEffect";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "转场特效选择";
            this.Load += new EventHandler(this.FmTransformEffect_Load);
            this.ResumeLayout(false);
        }

	}
}
