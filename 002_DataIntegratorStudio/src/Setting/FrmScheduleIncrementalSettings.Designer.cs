namespace DataIntegratorStudio.Setting
{
    partial class FrmScheduleIncrementalSettings
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true。破棄しない場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmScheduleIncrementalSettings));
            this.gbWatermarkRetrievalMethod = new System.Windows.Forms.GroupBox();
            this.lblPerTaskWatermark = new System.Windows.Forms.Label();
            this.lblUnifiedWatermark = new System.Windows.Forms.Label();
            this.rbPerTaskWatermark = new System.Windows.Forms.RadioButton();
            this.rbUnifiedWatermark = new System.Windows.Forms.RadioButton();
            this.lblTop = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.gbWatermarkRetrievalMethod.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbWatermarkRetrievalMethod
            // 
            this.gbWatermarkRetrievalMethod.Controls.Add(this.lblPerTaskWatermark);
            this.gbWatermarkRetrievalMethod.Controls.Add(this.lblUnifiedWatermark);
            this.gbWatermarkRetrievalMethod.Controls.Add(this.rbPerTaskWatermark);
            this.gbWatermarkRetrievalMethod.Controls.Add(this.rbUnifiedWatermark);
            resources.ApplyResources(this.gbWatermarkRetrievalMethod, "gbWatermarkRetrievalMethod");
            this.gbWatermarkRetrievalMethod.Name = "gbWatermarkRetrievalMethod";
            this.gbWatermarkRetrievalMethod.TabStop = false;
            // 
            // lblPerTaskWatermark
            // 
            resources.ApplyResources(this.lblPerTaskWatermark, "lblPerTaskWatermark");
            this.lblPerTaskWatermark.Name = "lblPerTaskWatermark";
            // 
            // lblUnifiedWatermark
            // 
            resources.ApplyResources(this.lblUnifiedWatermark, "lblUnifiedWatermark");
            this.lblUnifiedWatermark.Name = "lblUnifiedWatermark";
            // 
            // rbPerTaskWatermark
            // 
            resources.ApplyResources(this.rbPerTaskWatermark, "rbPerTaskWatermark");
            this.rbPerTaskWatermark.Name = "rbPerTaskWatermark";
            this.rbPerTaskWatermark.UseVisualStyleBackColor = true;
            // 
            // rbUnifiedWatermark
            // 
            resources.ApplyResources(this.rbUnifiedWatermark, "rbUnifiedWatermark");
            this.rbUnifiedWatermark.Checked = true;
            this.rbUnifiedWatermark.Name = "rbUnifiedWatermark";
            this.rbUnifiedWatermark.TabStop = true;
            this.rbUnifiedWatermark.UseVisualStyleBackColor = true;
            // 
            // lblTop
            // 
            resources.ApplyResources(this.lblTop, "lblTop");
            this.lblTop.Name = "lblTop";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // FrmScheduleIncrementalSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.lblTop);
            this.Controls.Add(this.gbWatermarkRetrievalMethod);
            this.MaximizeBox = false;
            this.Name = "FrmScheduleIncrementalSettings";
            this.gbWatermarkRetrievalMethod.ResumeLayout(false);
            this.gbWatermarkRetrievalMethod.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbWatermarkRetrievalMethod;
        private System.Windows.Forms.Label lblPerTaskWatermark;
        private System.Windows.Forms.Label lblUnifiedWatermark;
        private System.Windows.Forms.RadioButton rbPerTaskWatermark;
        private System.Windows.Forms.RadioButton rbUnifiedWatermark;
        private System.Windows.Forms.Label lblTop;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
    }
}
