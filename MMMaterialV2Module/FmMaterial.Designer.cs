namespace MMMaterialV2Module
{
    partial class FmMaterial
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.materialsDisplay1 = new MMMaterialV2Module.MaterialsDisplay();
            this.SuspendLayout();
            // 
            // materialsDisplay1
            // 
            this.materialsDisplay1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.materialsDisplay1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.materialsDisplay1.Location = new System.Drawing.Point(0, 0);
            this.materialsDisplay1.Name = "materialsDisplay1";
            this.materialsDisplay1.Size = new System.Drawing.Size(291, 499);
            this.materialsDisplay1.TabIndex = 0;
            this.materialsDisplay1.Text = "materialsDisplay1";
            // 
            // FmMaterial
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(291, 499);
            this.Controls.Add(this.materialsDisplay1);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "FmMaterial";
            this.Text = "素材";
            this.ResumeLayout(false);
        }

        private MaterialsDisplay materialsDisplay1;
    }
}
