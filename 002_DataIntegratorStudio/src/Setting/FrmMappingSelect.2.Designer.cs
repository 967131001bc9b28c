namespace DataIntegratorStudio.Setting
{
    partial class FrmMappingSelect
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMappingSelect));
            this.dgvMapping = new System.Windows.Forms.DataGridView();
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.txtMappingFilter = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.cbGroup = new System.Windows.Forms.ComboBox();
            this.lblGroup = new System.Windows.Forms.Label();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.colColSelect = new System.Windows.Forms.DataGridViewImageColumn();
            this.colMappingName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColMappingDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColMappingColumnTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMapping)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvMapping
            // 
            this.dgvMapping.AllowUserToAddRows = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvMapping.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colColSelect,
            this.colMappingName,
            this.ColMappingDescription,
            this.ColMappingColumnTo});
            resources.ApplyResources(this.dgvMapping, "dgvMapping");
            this.dgvMapping.Name = "dgvMapping";
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dgvMapping.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvMapping.RowTemplate.Height = 24;
            this.dgvMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvMapping.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMapping_CellContentClick);
            this.dgvMapping.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvMapping_CellFormatting);
            this.dgvMapping.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvMapping_CellPainting);
            this.dgvMapping.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvMapping_ColumnHeaderMouseClick);
            // 
            // dataGridViewImageColumn1
            // 
            resources.ApplyResources(this.dataGridViewImageColumn1, "dataGridViewImageColumn1");
            this.dataGridViewImageColumn1.Image = global::DataIntegratorStudio.Properties.Resources.right_arrow;
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewImageColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // txtMappingFilter
            // 
            resources.ApplyResources(this.txtMappingFilter, "txtMappingFilter");
            this.txtMappingFilter.Name = "txtMappingFilter";
            this.txtMappingFilter.TextChanged += new System.EventHandler(this.txtMappingFilter_TextChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            this.label8.Click += new System.EventHandler(this.label8_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // cbGroup
            // 
            this.cbGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbGroup, "cbGroup");
            this.cbGroup.FormattingEnabled = true;
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.Tag = "Group";
            this.cbGroup.SelectedIndexChanged += new System.EventHandler(this.cbGroup_SelectedIndexChanged);
            // 
            // lblGroup
            // 
            resources.ApplyResources(this.lblGroup, "lblGroup");
            this.lblGroup.Name = "lblGroup";
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnAdd);
            this.pnlBottom.Controls.Add(this.btnExit);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.cbGroup);
            this.pnlTop.Controls.Add(this.label8);
            this.pnlTop.Controls.Add(this.txtMappingFilter);
            this.pnlTop.Controls.Add(this.lblGroup);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            // 
            // colColSelect
            // 
            resources.ApplyResources(this.colColSelect, "colColSelect");
            this.colColSelect.Name = "colColSelect";
            this.colColSelect.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colMappingName
            // 
            this.colMappingName.DataPropertyName = "MappingName";
            resources.ApplyResources(this.colMappingName, "colMappingName");
            this.colMappingName.Name = "colMappingName";
            this.colMappingName.ReadOnly = true;
            // 
            // ColMappingDescription
            // 
            this.ColMappingDescription.DataPropertyName = "MappingDescription";
            resources.ApplyResources(this.ColMappingDescription, "ColMappingDescription");
            this.ColMappingDescription.Name = "ColMappingDescription";
            // 
            // ColMappingColumnTo
            // 
            this.ColMappingColumnTo.DataPropertyName = "TableNameTo";
            resources.ApplyResources(this.ColMappingColumnTo, "ColMappingColumnTo");
            this.ColMappingColumnTo.Name = "ColMappingColumnTo";
            // 
            // FrmMappingSelect
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvMapping);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.Name = "FrmMappingSelect";
            this.Load += new System.EventHandler(this.FrmMappingSelect_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMapping)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.DataGridView dgvMapping;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.TextBox txtMappingFilter;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.ComboBox cbGroup;
        private System.Windows.Forms.Label lblGroup;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.DataGridViewImageColumn colColSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMappingName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColMappingDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColMappingColumnTo;
    }
}
