namespace DataIntegratorStudio.Setting
{
    partial class FrmMappingMergeKeyDetail
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMappingMergeKeyDetail));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblSalesforceIdColumnName = new System.Windows.Forms.Label();
            this.lblDetail = new System.Windows.Forms.Label();
            this.clbKeyColumns = new System.Windows.Forms.CheckedListBox();
            this.gbSaveMode = new System.Windows.Forms.GroupBox();
            this.rbByColumns = new System.Windows.Forms.RadioButton();
            this.rbByPrimaryKeys = new System.Windows.Forms.RadioButton();
            this.lblKeyColumns = new System.Windows.Forms.Label();
            this.pnlBottom.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.gbSaveMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnOk);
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
            // pnlTop
            // 
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Controls.Add(this.lblSalesforceIdColumnName);
            this.pnlTop.Controls.Add(this.lblDetail);
            this.pnlTop.Name = "pnlTop";
            // 
            // lblSalesforceIdColumnName
            // 
            resources.ApplyResources(this.lblSalesforceIdColumnName, "lblSalesforceIdColumnName");
            this.lblSalesforceIdColumnName.Name = "lblSalesforceIdColumnName";
            // 
            // lblDetail
            // 
            resources.ApplyResources(this.lblDetail, "lblDetail");
            this.lblDetail.BackColor = System.Drawing.Color.Transparent;
            this.lblDetail.ForeColor = System.Drawing.Color.Black;
            this.lblDetail.Name = "lblDetail";
            // 
            // clbKeyColumns
            // 
            resources.ApplyResources(this.clbKeyColumns, "clbKeyColumns");
            this.clbKeyColumns.CheckOnClick = true;
            this.clbKeyColumns.FormattingEnabled = true;
            this.clbKeyColumns.Name = "clbKeyColumns";
            // 
            // gbSaveMode
            // 
            resources.ApplyResources(this.gbSaveMode, "gbSaveMode");
            this.gbSaveMode.Controls.Add(this.rbByColumns);
            this.gbSaveMode.Controls.Add(this.rbByPrimaryKeys);
            this.gbSaveMode.Name = "gbSaveMode";
            this.gbSaveMode.TabStop = false;
            // 
            // rbByColumns
            // 
            resources.ApplyResources(this.rbByColumns, "rbByColumns");
            this.rbByColumns.Name = "rbByColumns";
            this.rbByColumns.UseVisualStyleBackColor = true;
            this.rbByColumns.CheckedChanged += new System.EventHandler(this.rbByColumns_CheckedChanged);
            // 
            // rbByPrimaryKeys
            // 
            resources.ApplyResources(this.rbByPrimaryKeys, "rbByPrimaryKeys");
            this.rbByPrimaryKeys.Checked = true;
            this.rbByPrimaryKeys.Name = "rbByPrimaryKeys";
            this.rbByPrimaryKeys.TabStop = true;
            this.rbByPrimaryKeys.UseVisualStyleBackColor = true;
            // 
            // lblKeyColumns
            // 
            resources.ApplyResources(this.lblKeyColumns, "lblKeyColumns");
            this.lblKeyColumns.Name = "lblKeyColumns";
            // 
            // FrmMappingMergeKeyDetail
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblKeyColumns);
            this.Controls.Add(this.gbSaveMode);
            this.Controls.Add(this.clbKeyColumns);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FrmMappingMergeKeyDetail";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMappingMergeKeyDetail_FormClosing);
            this.pnlBottom.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.gbSaveMode.ResumeLayout(false);
            this.gbSaveMode.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label lblDetail;
        private System.Windows.Forms.CheckedListBox clbKeyColumns;
        private System.Windows.Forms.GroupBox gbSaveMode;
        private System.Windows.Forms.RadioButton rbByColumns;
        private System.Windows.Forms.RadioButton rbByPrimaryKeys;
        private System.Windows.Forms.Label lblSalesforceIdColumnName;
        private System.Windows.Forms.Label lblKeyColumns;
    }
}
