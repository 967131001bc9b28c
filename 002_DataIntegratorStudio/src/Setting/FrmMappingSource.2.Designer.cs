namespace DataIntegratorStudio.Setting
{
    partial class FrmMappingSource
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMappingSource));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.cbGroup = new System.Windows.Forms.ComboBox();
            this.lblGroup = new System.Windows.Forms.Label();
            this.lblMappingCaption = new System.Windows.Forms.Label();
            this.cbMapping = new System.Windows.Forms.ComboBox();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.gbProcessingMode = new System.Windows.Forms.GroupBox();
            this.rbPerRow = new System.Windows.Forms.RadioButton();
            this.rbBatch = new System.Windows.Forms.RadioButton();
            this.lblProcessingMode = new System.Windows.Forms.Label();
            this.lblHint = new System.Windows.Forms.Label();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.dgvDetail = new System.Windows.Forms.DataGridView();
            this.pnlSelect = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbDoNotUseInputMapping = new System.Windows.Forms.RadioButton();
            this.rbUseInputMapping = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.colSourceColumnName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colBindTarget = new System.Windows.Forms.DataGridViewImageColumn();
            this.colParameterName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParameterType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.pnlTop.SuspendLayout();
            this.gbProcessingMode.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDetail)).BeginInit();
            this.pnlSelect.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbGroup
            // 
            resources.ApplyResources(this.cbGroup, "cbGroup");
            this.cbGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGroup.FormattingEnabled = true;
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.Tag = "Group";
            this.cbGroup.SelectedIndexChanged += new System.EventHandler(this.cbGroup_SelectedIndexChanged);
            // 
            // lblGroup
            // 
            resources.ApplyResources(this.lblGroup, "lblGroup");
            this.lblGroup.Name = "lblGroup";
            this.lblGroup.Click += new System.EventHandler(this.lblGroup_Click);
            // 
            // lblMappingCaption
            // 
            resources.ApplyResources(this.lblMappingCaption, "lblMappingCaption");
            this.lblMappingCaption.Name = "lblMappingCaption";
            this.lblMappingCaption.Click += new System.EventHandler(this.lblMappingCaption_Click);
            // 
            // cbMapping
            // 
            resources.ApplyResources(this.cbMapping, "cbMapping");
            this.cbMapping.FormattingEnabled = true;
            this.cbMapping.Name = "cbMapping";
            this.cbMapping.SelectedIndexChanged += new System.EventHandler(this.cbMapping_SelectedIndexChanged);
            // 
            // pnlTop
            // 
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Controls.Add(this.gbProcessingMode);
            this.pnlTop.Controls.Add(this.lblProcessingMode);
            this.pnlTop.Controls.Add(this.lblHint);
            this.pnlTop.Controls.Add(this.cbGroup);
            this.pnlTop.Controls.Add(this.lblMappingCaption);
            this.pnlTop.Controls.Add(this.lblGroup);
            this.pnlTop.Controls.Add(this.cbMapping);
            this.pnlTop.Name = "pnlTop";
            // 
            // gbProcessingMode
            // 
            resources.ApplyResources(this.gbProcessingMode, "gbProcessingMode");
            this.gbProcessingMode.Controls.Add(this.rbPerRow);
            this.gbProcessingMode.Controls.Add(this.rbBatch);
            this.gbProcessingMode.Name = "gbProcessingMode";
            this.gbProcessingMode.TabStop = false;
            // 
            // rbPerRow
            // 
            resources.ApplyResources(this.rbPerRow, "rbPerRow");
            this.rbPerRow.Name = "rbPerRow";
            this.rbPerRow.UseVisualStyleBackColor = true;
            // 
            // rbBatch
            // 
            resources.ApplyResources(this.rbBatch, "rbBatch");
            this.rbBatch.Checked = true;
            this.rbBatch.Name = "rbBatch";
            this.rbBatch.TabStop = true;
            this.rbBatch.UseVisualStyleBackColor = true;
            // 
            // lblProcessingMode
            // 
            resources.ApplyResources(this.lblProcessingMode, "lblProcessingMode");
            this.lblProcessingMode.Name = "lblProcessingMode";
            // 
            // lblHint
            // 
            resources.ApplyResources(this.lblHint, "lblHint");
            this.lblHint.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblHint.Name = "lblHint";
            // 
            // pnlBottom
            // 
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Controls.Add(this.btnExit);
            this.pnlBottom.Name = "pnlBottom";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // dgvDetail
            // 
            resources.ApplyResources(this.dgvDetail, "dgvDetail");
            this.dgvDetail.AllowUserToAddRows = false;
            this.dgvDetail.AllowUserToDeleteRows = false;
            this.dgvDetail.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvDetail.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvDetail.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSourceColumnName,
            this.colBindTarget,
            this.colParameterName,
            this.colParameterType});
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvDetail.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvDetail.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvDetail.Name = "dgvDetail";
            this.dgvDetail.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvDetail.RowTemplate.Height = 24;
            this.dgvDetail.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgvDetail.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDetail_CellContentClick);
            this.dgvDetail.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvDetail_CellFormatting);
            this.dgvDetail.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvDetail_CurrentCellDirtyStateChanged);
            this.dgvDetail.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvDetail_DataError);
            this.dgvDetail.Leave += new System.EventHandler(this.dgvDetail_Leave);
            // 
            // pnlSelect
            // 
            resources.ApplyResources(this.pnlSelect, "pnlSelect");
            this.pnlSelect.Controls.Add(this.groupBox1);
            this.pnlSelect.Controls.Add(this.label1);
            this.pnlSelect.Name = "pnlSelect";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.rbDoNotUseInputMapping);
            this.groupBox1.Controls.Add(this.rbUseInputMapping);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbDoNotUseInputMapping
            // 
            resources.ApplyResources(this.rbDoNotUseInputMapping, "rbDoNotUseInputMapping");
            this.rbDoNotUseInputMapping.Name = "rbDoNotUseInputMapping";
            this.rbDoNotUseInputMapping.UseVisualStyleBackColor = true;
            // 
            // rbUseInputMapping
            // 
            resources.ApplyResources(this.rbUseInputMapping, "rbUseInputMapping");
            this.rbUseInputMapping.Checked = true;
            this.rbUseInputMapping.Name = "rbUseInputMapping";
            this.rbUseInputMapping.TabStop = true;
            this.rbUseInputMapping.UseVisualStyleBackColor = true;
            this.rbUseInputMapping.CheckedChanged += new System.EventHandler(this.rbUseInputMapping_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // colSourceColumnName
            // 
            this.colSourceColumnName.DataPropertyName = "SourceColumnName";
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.colSourceColumnName.DefaultCellStyle = dataGridViewCellStyle3;
            this.colSourceColumnName.FillWeight = 300F;
            this.colSourceColumnName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.colSourceColumnName, "colSourceColumnName");
            this.colSourceColumnName.Name = "colSourceColumnName";
            this.colSourceColumnName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colBindTarget
            // 
            this.colBindTarget.DataPropertyName = "BindTarget";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.NullValue = resources.GetObject("dataGridViewCellStyle2.NullValue");
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            this.colBindTarget.DefaultCellStyle = dataGridViewCellStyle2;
            this.colBindTarget.FillWeight = 80F;
            resources.ApplyResources(this.colBindTarget, "colBindTarget");
            this.colBindTarget.Image = global::DataIntegratorStudio.Properties.Resources.right_arrow_16;
            this.colBindTarget.Name = "colBindTarget";
            this.colBindTarget.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // colParameterName
            // 
            this.colParameterName.DataPropertyName = "ParameterName";
            this.colParameterName.FillWeight = 300F;
            resources.ApplyResources(this.colParameterName, "colParameterName");
            this.colParameterName.Name = "colParameterName";
            this.colParameterName.ReadOnly = true;
            this.colParameterName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colParameterType
            // 
            this.colParameterType.DataPropertyName = "ParameterType";
            this.colParameterType.FillWeight = 200F;
            this.colParameterType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.colParameterType, "colParameterType");
            this.colParameterType.Name = "colParameterType";
            this.colParameterType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // FrmMappingSource
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvDetail);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlSelect);
            this.Controls.Add(this.pnlBottom);
            this.MaximizeBox = false;
            this.Name = "FrmMappingSource";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMappingSource_FormClosing);
            this.Load += new System.EventHandler(this.FrmMappingSource_Load);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.gbProcessingMode.ResumeLayout(false);
            this.gbProcessingMode.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDetail)).EndInit();
            this.pnlSelect.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ComboBox cbGroup;
        private System.Windows.Forms.Label lblGroup;
        private System.Windows.Forms.Label lblMappingCaption;
        private System.Windows.Forms.ComboBox cbMapping;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.DataGridView dgvDetail;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.Label lblProcessingMode;
        private System.Windows.Forms.GroupBox gbProcessingMode;
        private System.Windows.Forms.RadioButton rbPerRow;
        private System.Windows.Forms.RadioButton rbBatch;
        private System.Windows.Forms.Panel pnlSelect;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbDoNotUseInputMapping;
        private System.Windows.Forms.RadioButton rbUseInputMapping;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewComboBoxColumn colSourceColumnName;
        private System.Windows.Forms.DataGridViewImageColumn colBindTarget;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParameterName;
        private System.Windows.Forms.DataGridViewComboBoxColumn colParameterType;
    }
}
