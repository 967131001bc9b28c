namespace DataIntegratorStudio.Setting
{
    partial class FrmStagingDetail
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true、破棄しない場合は false。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStagingDetail));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlTableType = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTableType = new System.Windows.Forms.Label();
            this.rbRegular = new System.Windows.Forms.RadioButton();
            this.rbPrivate = new System.Windows.Forms.RadioButton();
            this.rbGlobal = new System.Windows.Forms.RadioButton();
            this.lblTableTypeHint = new System.Windows.Forms.Label();
            this.lblSqlDetail = new System.Windows.Forms.Label();
            this.chkExeSql = new System.Windows.Forms.CheckBox();
            this.chkKeepData = new System.Windows.Forms.CheckBox();
            this.lblDetail = new System.Windows.Forms.Label();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.pnlDetail = new System.Windows.Forms.Panel();
            this.txtSqlDetail = new System.Windows.Forms.RichTextBox();
            this.lblComment = new System.Windows.Forms.Label();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlDetail.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pnlTableType);
            this.pnlTop.Controls.Add(this.lblTableTypeHint);
            this.pnlTop.Controls.Add(this.lblSqlDetail);
            this.pnlTop.Controls.Add(this.chkExeSql);
            this.pnlTop.Controls.Add(this.chkKeepData);
            this.pnlTop.Controls.Add(this.lblDetail);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            // 
            // pnlTableType
            // 
            this.pnlTableType.Location = new System.Drawing.Point(51, 48);
            this.pnlTableType.AutoSize = true;
            this.pnlTableType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlTableType.WrapContents = false;
            this.pnlTableType.Name = "pnlTableType";
            this.pnlTableType.TabIndex = 0;
            this.pnlTableType.Controls.Add(this.lblTableType);
            this.pnlTableType.Controls.Add(this.rbRegular);
            this.pnlTableType.Controls.Add(this.rbPrivate);
            this.pnlTableType.Controls.Add(this.rbGlobal);
            // 
            // lblTableType
            // 
            resources.ApplyResources(this.lblTableType, "lblTableType");
            this.lblTableType.Name = "lblTableType";
            this.lblTableType.AutoSize = true;
            this.lblTableType.Margin = new System.Windows.Forms.Padding(0, 4, 18, 0);
            // 
            // rbRegular
            //
            this.rbRegular.AutoSize = true;
            this.rbRegular.Margin = new System.Windows.Forms.Padding(0, 3, 20, 3);
            this.rbRegular.UseVisualStyleBackColor = true;
            this.rbRegular.CheckedChanged += new System.EventHandler(this.TableType_CheckedChanged);
            //
            // rbPrivate
            //
            this.rbPrivate.AutoSize = true;
            this.rbPrivate.Margin = new System.Windows.Forms.Padding(0, 3, 20, 3);
            this.rbPrivate.UseVisualStyleBackColor = true;
            this.rbPrivate.CheckedChanged += new System.EventHandler(this.TableType_CheckedChanged);
            //
            // rbGlobal
            //
            this.rbGlobal.AutoSize = true;
            this.rbGlobal.Margin = new System.Windows.Forms.Padding(0, 3, 20, 3);
            this.rbGlobal.UseVisualStyleBackColor = true;
            this.rbGlobal.CheckedChanged += new System.EventHandler(this.TableType_CheckedChanged);
            this.rbRegular.Name = "rbRegular";
            this.rbPrivate.Name = "rbPrivate";
            this.rbGlobal.Name = "rbGlobal";
            this.rbRegular.Checked = true;
            resources.ApplyResources(this.rbRegular, "rbRegular");
            resources.ApplyResources(this.rbPrivate, "rbPrivate");
            resources.ApplyResources(this.rbGlobal, "rbGlobal");
            // 
            // lblTableTypeHint
            // 
            this.lblTableTypeHint.Location = new System.Drawing.Point(51, 76);
            this.lblTableTypeHint.AutoSize = true;
            this.lblTableTypeHint.MaximumSize = new System.Drawing.Size(750, 0);
            this.lblTableTypeHint.Name = "lblTableTypeHint";
            // 
            // lblSqlDetail
            // 
            resources.ApplyResources(this.lblSqlDetail, "lblSqlDetail");
            this.lblSqlDetail.Name = "lblSqlDetail";
            // 
            // chkExeSql
            // 
            resources.ApplyResources(this.chkExeSql, "chkExeSql");
            this.chkExeSql.Name = "chkExeSql";
            this.chkExeSql.UseVisualStyleBackColor = true;
            this.chkExeSql.CheckedChanged += new System.EventHandler(this.chkExeSql_CheckedChanged);
            // 
            // chkKeepData
            // 
            resources.ApplyResources(this.chkKeepData, "chkKeepData");
            this.chkKeepData.Name = "chkKeepData";
            this.chkKeepData.UseVisualStyleBackColor = true;
            // 
            // lblDetail
            // 
            resources.ApplyResources(this.lblDetail, "lblDetail");
            this.lblDetail.BackColor = System.Drawing.Color.Transparent;
            this.lblDetail.ForeColor = System.Drawing.Color.Black;
            this.lblDetail.Name = "lblDetail";
            this.lblDetail.Click += new System.EventHandler(this.lblDetail_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnOk);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlDetail
            // 
            this.pnlDetail.Controls.Add(this.txtSqlDetail);
            this.pnlDetail.Controls.Add(this.lblComment);
            resources.ApplyResources(this.pnlDetail, "pnlDetail");
            this.pnlDetail.Name = "pnlDetail";
            // 
            // txtSqlDetail
            // 
            resources.ApplyResources(this.txtSqlDetail, "txtSqlDetail");
            this.txtSqlDetail.Name = "txtSqlDetail";
            // 
            // lblComment
            // 
            this.lblComment.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.ForeColor = System.Drawing.Color.Black;
            this.lblComment.Name = "lblComment";
            // 
            // FrmStagingDetail
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlDetail);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.MaximizeBox = false;
            this.Name = "FrmStagingDetail";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmStagingDetail_FormClosing);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlDetail.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.CheckBox chkKeepData;
        private System.Windows.Forms.Label lblDetail;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlDetail;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.CheckBox chkExeSql;
        private System.Windows.Forms.RichTextBox txtSqlDetail;
        private System.Windows.Forms.Label lblSqlDetail;
        private System.Windows.Forms.FlowLayoutPanel pnlTableType;
        private System.Windows.Forms.Label lblTableType;
        private System.Windows.Forms.RadioButton rbRegular;
        private System.Windows.Forms.RadioButton rbPrivate;
        private System.Windows.Forms.RadioButton rbGlobal;
        private System.Windows.Forms.Label lblTableTypeHint;
    }
}
