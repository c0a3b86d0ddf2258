namespace TalviZo
{
    partial class FmTimeLineEditor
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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.timeLineEditor1 = new TalviZo.TimeLineEditor();
            this.SuspendLayout();
            // 
            // timeLineEditor1
            // 
            this.timeLineEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.timeLineEditor1.Location = new System.Drawing.Point(0, 0);
            this.timeLineEditor1.Name = "timeLineEditor1";
            this.timeLineEditor1.Size = new System.Drawing.Size(959, 256);
            this.timeLineEditor1.TabIndex = 0;
            this.timeLineEditor1.Text = "timeLineEditor1";
            // 
            // FmTimeLineEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(959, 256);
            this.Controls.Add(this.timeLineEditor1);
            this.Name = "FmTimeLineEditor";
            this.Text = "时间轴编辑器";
            this.Load += new System.EventHandler(this.FmTimeLineEditor_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private TimeLineEditor timeLineEditor1;


    }
}
