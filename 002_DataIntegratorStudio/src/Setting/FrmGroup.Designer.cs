namespace DataIntegratorStudio.Setting
{
    partial class FrmGroup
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmGroup));
            this.txtGroupDescription = new System.Windows.Forms.TextBox();
            this.lblGroupDescription = new System.Windows.Forms.Label();
            this.txtGroupName = new System.Windows.Forms.TextBox();
            this.lblGroupName = new System.Windows.Forms.Label();
            this.pnlAdd = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblCaption1 = new System.Windows.Forms.Label();
            this.gbUsage = new System.Windows.Forms.GroupBox();
            this.chkIsSchedularTarget = new System.Windows.Forms.CheckBox();
            this.chkIsMappingTarget = new System.Windows.Forms.CheckBox();
            this.chkIsConnectionTarget = new System.Windows.Forms.CheckBox();
            this.lblUsage = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnExit = new System.Windows.Forms.Button();
            this.dgvGroupList = new System.Windows.Forms.DataGridView();
            this.colGroupName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colGroupDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColIsConnectionTarget = new System.Windows.Forms.DataGridViewImageColumn();
            this.colIsMappingTarget = new System.Windows.Forms.DataGridViewImageColumn();
            this.colIsSchedulerTarget = new System.Windows.Forms.DataGridViewImageColumn();
            this.colGroupEdit = new System.Windows.Forms.DataGridViewImageColumn();
            this.colGroupDelete = new System.Windows.Forms.DataGridViewImageColumn();
            this.pnlAdd.SuspendLayout();
            this.gbUsage.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvGroupList)).BeginInit();
            this.SuspendLayout();
            // 
            // txtGroupDescription
            // 
            this.txtGroupDescription.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            resources.ApplyResources(this.txtGroupDescription, "txtGroupDescription");
            this.txtGroupDescription.Name = "txtGroupDescription";
            // 
            // lblGroupDescription
            // 
            resources.ApplyResources(this.lblGroupDescription, "lblGroupDescription");
            this.lblGroupDescription.Name = "lblGroupDescription";
            // 
            // txtGroupName
            // 
            resources.ApplyResources(this.txtGroupName, "txtGroupName");
            this.txtGroupName.Name = "txtGroupName";
            this.txtGroupName.Tag = "マッピング名";
            // 
            // lblGroupName
            // 
            resources.ApplyResources(this.lblGroupName, "lblGroupName");
            this.lblGroupName.Name = "lblGroupName";
            // 
            // pnlAdd
            // 
            this.pnlAdd.Controls.Add(this.label2);
            this.pnlAdd.Controls.Add(this.label1);
            this.pnlAdd.Controls.Add(this.lblCaption1);
            this.pnlAdd.Controls.Add(this.gbUsage);
            this.pnlAdd.Controls.Add(this.lblUsage);
            this.pnlAdd.Controls.Add(this.btnClear);
            this.pnlAdd.Controls.Add(this.btnUpdate);
            this.pnlAdd.Controls.Add(this.btnAdd);
            this.pnlAdd.Controls.Add(this.txtGroupDescription);
            this.pnlAdd.Controls.Add(this.lblGroupName);
            this.pnlAdd.Controls.Add(this.lblGroupDescription);
            this.pnlAdd.Controls.Add(this.txtGroupName);
            resources.ApplyResources(this.pnlAdd, "pnlAdd");
            this.pnlAdd.Name = "pnlAdd";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label2, "label2");
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(245)))), ((int)(((byte)(247)))));
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label1.Name = "label1";
            // 
            // lblCaption1
            // 
            this.lblCaption1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(108)))), ((int)(((byte)(189)))));
            resources.ApplyResources(this.lblCaption1, "lblCaption1");
            this.lblCaption1.ForeColor = System.Drawing.Color.White;
            this.lblCaption1.Name = "lblCaption1";
            // 
            // gbUsage
            // 
            this.gbUsage.Controls.Add(this.chkIsSchedularTarget);
            this.gbUsage.Controls.Add(this.chkIsMappingTarget);
            this.gbUsage.Controls.Add(this.chkIsConnectionTarget);
            resources.ApplyResources(this.gbUsage, "gbUsage");
            this.gbUsage.Name = "gbUsage";
            this.gbUsage.TabStop = false;
            // 
            // chkIsSchedularTarget
            // 
            resources.ApplyResources(this.chkIsSchedularTarget, "chkIsSchedularTarget");
            this.chkIsSchedularTarget.Name = "chkIsSchedularTarget";
            this.chkIsSchedularTarget.UseVisualStyleBackColor = true;
            // 
            // chkIsMappingTarget
            // 
            resources.ApplyResources(this.chkIsMappingTarget, "chkIsMappingTarget");
            this.chkIsMappingTarget.Name = "chkIsMappingTarget";
            this.chkIsMappingTarget.UseVisualStyleBackColor = true;
            // 
            // chkIsConnectionTarget
            // 
            resources.ApplyResources(this.chkIsConnectionTarget, "chkIsConnectionTarget");
            this.chkIsConnectionTarget.Name = "chkIsConnectionTarget";
            this.chkIsConnectionTarget.UseVisualStyleBackColor = true;
            // 
            // lblUsage
            // 
            resources.ApplyResources(this.lblUsage, "lblUsage");
            this.lblUsage.Name = "lblUsage";
            // 
            // btnClear
            // 
            resources.ApplyResources(this.btnClear, "btnClear");
            this.btnClear.Name = "btnClear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnUpdate
            // 
            resources.ApplyResources(this.btnUpdate, "btnUpdate");
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnExit);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // dgvGroupList
            // 
            this.dgvGroupList.AllowUserToAddRows = false;
            this.dgvGroupList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.dgvGroupList, "dgvGroupList");
            this.dgvGroupList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvGroupList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colGroupName,
            this.colGroupDescription,
            this.ColIsConnectionTarget,
            this.colIsMappingTarget,
            this.colIsSchedulerTarget,
            this.colGroupEdit,
            this.colGroupDelete});
            this.dgvGroupList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvGroupList.Name = "dgvGroupList";
            this.dgvGroupList.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvGroupList.RowTemplate.Height = 24;
            this.dgvGroupList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvGroupList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGroupList_CellClick);
            this.dgvGroupList.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvGroupList_CellDoubleClick);
            this.dgvGroupList.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvGroupList_CellFormatting);
            this.dgvGroupList.DoubleClick += new System.EventHandler(this.dgvGroupList_DoubleClick);
            // 
            // colGroupName
            // 
            this.colGroupName.DataPropertyName = "GroupName";
            resources.ApplyResources(this.colGroupName, "colGroupName");
            this.colGroupName.Name = "colGroupName";
            // 
            // colGroupDescription
            // 
            this.colGroupDescription.DataPropertyName = "GroupDescription";
            resources.ApplyResources(this.colGroupDescription, "colGroupDescription");
            this.colGroupDescription.Name = "colGroupDescription";
            // 
            // ColIsConnectionTarget
            // 
            this.ColIsConnectionTarget.FillWeight = 80F;
            resources.ApplyResources(this.ColIsConnectionTarget, "ColIsConnectionTarget");
            this.ColIsConnectionTarget.Name = "ColIsConnectionTarget";
            // 
            // colIsMappingTarget
            // 
            this.colIsMappingTarget.FillWeight = 80F;
            resources.ApplyResources(this.colIsMappingTarget, "colIsMappingTarget");
            this.colIsMappingTarget.Name = "colIsMappingTarget";
            // 
            // colIsSchedulerTarget
            // 
            this.colIsSchedulerTarget.FillWeight = 80F;
            resources.ApplyResources(this.colIsSchedulerTarget, "colIsSchedulerTarget");
            this.colIsSchedulerTarget.Name = "colIsSchedulerTarget";
            // 
            // colGroupEdit
            // 
            resources.ApplyResources(this.colGroupEdit, "colGroupEdit");
            this.colGroupEdit.Image = global::DataIntegratorStudio.Properties.Resources.edit;
            this.colGroupEdit.Name = "colGroupEdit";
            this.colGroupEdit.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colGroupDelete
            // 
            resources.ApplyResources(this.colGroupDelete, "colGroupDelete");
            this.colGroupDelete.Image = global::DataIntegratorStudio.Properties.Resources.delete;
            this.colGroupDelete.Name = "colGroupDelete";
            this.colGroupDelete.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // FrmGroup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvGroupList);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlAdd);
            this.Name = "FrmGroup";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmGroup_FormClosing);
            this.Load += new System.EventHandler(this.FrmGroup_Load);
            this.pnlAdd.ResumeLayout(false);
            this.pnlAdd.PerformLayout();
            this.gbUsage.ResumeLayout(false);
            this.gbUsage.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvGroupList)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox txtGroupDescription;
        private System.Windows.Forms.Label lblGroupDescription;
        private System.Windows.Forms.TextBox txtGroupName;
        private System.Windows.Forms.Label lblGroupName;
        private System.Windows.Forms.Panel pnlAdd;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.DataGridView dgvGroupList;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.GroupBox gbUsage;
        private System.Windows.Forms.CheckBox chkIsSchedularTarget;
        private System.Windows.Forms.CheckBox chkIsMappingTarget;
        private System.Windows.Forms.CheckBox chkIsConnectionTarget;
        private System.Windows.Forms.Label lblUsage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colGroupName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colGroupDescription;
        private System.Windows.Forms.DataGridViewImageColumn ColIsConnectionTarget;
        private System.Windows.Forms.DataGridViewImageColumn colIsMappingTarget;
        private System.Windows.Forms.DataGridViewImageColumn colIsSchedulerTarget;
        private System.Windows.Forms.DataGridViewImageColumn colGroupEdit;
        private System.Windows.Forms.DataGridViewImageColumn colGroupDelete;
        private System.Windows.Forms.Label lblCaption1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
    }
}
