namespace MMtools
{
    partial class FmLogin
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FmLogin));
            this.pnlGovernmentStandard = new System.Windows.Forms.Panel();
            this.pnlCMEPUB = new System.Windows.Forms.Panel();
            this.pnlClose = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlGovernmentStandard
            // 
            this.pnlGovernmentStandard.BackColor = System.Drawing.Color.Transparent;
            this.pnlGovernmentStandard.Location = new System.Drawing.Point(169, 236);
            this.pnlGovernmentStandard.Name = "pnlGovernmentStandard";
            this.pnlGovernmentStandard.Size = new System.Drawing.Size(134, 42);
            this.pnlGovernmentStandard.TabIndex = 0;
            this.pnlGovernmentStandard.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlGovernmentStandard_MouseClick);
            // 
            // pnlCMEPUB
            // 
            this.pnlCMEPUB.BackColor = System.Drawing.Color.Transparent;
            this.pnlCMEPUB.Location = new System.Drawing.Point(385, 236);
            this.pnlCMEPUB.Name = "pnlCMEPUB";
            this.pnlCMEPUB.Size = new System.Drawing.Size(134, 42);
            this.pnlCMEPUB.TabIndex = 1;
            this.pnlCMEPUB.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlCMEPUB_MouseClick);
            // 
            // pnlClose
            // 
            this.pnlClose.BackColor = System.Drawing.Color.Transparent;
            this.pnlClose.Location = new System.Drawing.Point(646, 1);
            this.pnlClose.Name = "pnlClose";
            this.pnlClose.Size = new System.Drawing.Size(43, 37);
            this.pnlClose.TabIndex = 2;
            this.pnlClose.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlClose_MouseClick);
            // 
            // FmLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(690, 346);
            this.Controls.Add(this.pnlClose);
            this.Controls.Add(this.pnlCMEPUB);
            this.Controls.Add(this.pnlGovernmentStandard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FmLogin";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlGovernmentStandard;
        private System.Windows.Forms.Panel pnlCMEPUB;
        private System.Windows.Forms.Panel pnlClose;

    }
}
