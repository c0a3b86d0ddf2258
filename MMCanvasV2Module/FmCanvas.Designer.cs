namespace MMCanvasV2Module
{
    partial class FmCanvas
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 释放所有正在使用的资源。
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

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.canvasEditor1 = new CanvasEditor();
            this.SuspendLayout();
            // 
            // canvasEditor1
            // 
            this.canvasEditor1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.canvasEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.canvasEditor1.Location = new System.Drawing.Point(0, 0);
            this.canvasEditor1.Name = "canvasEditor1";
            this.canvasEditor1.Size = new System.Drawing.Size(997, 718);
            this.canvasEditor1.TabIndex = 0;
            this.canvasEditor1.Text = "canvasEditor1";
            // 
            // FmCanvas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(997, 718);
            this.Controls.Add(this.canvasEditor1);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "FmCanvas";
            this.Text = "主舞台";
            this.ResumeLayout(false);

        }

        #endregion

        private CanvasEditor canvasEditor1;

    }
}
