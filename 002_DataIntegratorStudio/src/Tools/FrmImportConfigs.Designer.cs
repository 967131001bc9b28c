namespace DataIntegratorStudio.Tools
{
    partial class FrmImportConfigs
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblUpdateTime = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblFile = new System.Windows.Forms.Label();
            this.lblFileCaption = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpConnection = new System.Windows.Forms.TabPage();
            this.dgvConnections = new System.Windows.Forms.DataGridView();
            this.pnlConnectionHead = new System.Windows.Forms.Panel();
            this.lblConnectionFilter = new System.Windows.Forms.Label();
            this.txtConnectionFilter = new System.Windows.Forms.TextBox();
            this.tpMappings = new System.Windows.Forms.TabPage();
            this.pnlMappingHead = new System.Windows.Forms.Panel();
            this.lblMappingFilter = new System.Windows.Forms.Label();
            this.txtMappingFilter = new System.Windows.Forms.TextBox();
            this.tpSchedules = new System.Windows.Forms.TabPage();
            this.pnlScheduleHead = new System.Windows.Forms.Panel();
            this.lblScheduleFilter = new System.Windows.Forms.Label();
            this.txtScheduleFilter = new System.Windows.Forms.TextBox();
            this.tpMappingGroups = new System.Windows.Forms.TabPage();
            this.pnlMappingGroupHead = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtMappingGroupFilter = new System.Windows.Forms.TextBox();
            this.tpMailTemplete = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.txtMailTempleteFilter = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.ColConnectionLocation = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColImportConnectionName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colImportConnectionUpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colConnectionCompare = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColCurrentConnectionName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurrentConnectionUpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pnlTop.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvConnections)).BeginInit();
            this.pnlConnectionHead.SuspendLayout();
            this.tpMappings.SuspendLayout();
            this.pnlMappingHead.SuspendLayout();
            this.tpSchedules.SuspendLayout();
            this.pnlScheduleHead.SuspendLayout();
            this.tpMappingGroups.SuspendLayout();
            this.pnlMappingGroupHead.SuspendLayout();
            this.tpMailTemplete.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblUpdateTime);
            this.pnlTop.Controls.Add(this.label1);
            this.pnlTop.Controls.Add(this.lblFile);
            this.pnlTop.Controls.Add(this.lblFileCaption);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(1581, 66);
            this.pnlTop.TabIndex = 0;
            // 
            // lblUpdateTime
            // 
            this.lblUpdateTime.AutoSize = true;
            this.lblUpdateTime.BackColor = System.Drawing.Color.White;
            this.lblUpdateTime.Location = new System.Drawing.Point(1029, 25);
            this.lblUpdateTime.Name = "lblUpdateTime";
            this.lblUpdateTime.Size = new System.Drawing.Size(113, 16);
            this.lblUpdateTime.TabIndex = 3;
            this.lblUpdateTime.Text = "Backup Datetime:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(908, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Backup Datetime:";
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.BackColor = System.Drawing.Color.White;
            this.lblFile.Location = new System.Drawing.Point(141, 25);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(81, 16);
            this.lblFile.TabIndex = 1;
            this.lblFile.Text = "Backup File:";
            // 
            // lblFileCaption
            // 
            this.lblFileCaption.AutoSize = true;
            this.lblFileCaption.Location = new System.Drawing.Point(37, 25);
            this.lblFileCaption.Name = "lblFileCaption";
            this.lblFileCaption.Size = new System.Drawing.Size(81, 16);
            this.lblFileCaption.TabIndex = 0;
            this.lblFileCaption.Text = "Backup File:";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpConnection);
            this.tabControl1.Controls.Add(this.tpMappings);
            this.tabControl1.Controls.Add(this.tpSchedules);
            this.tabControl1.Controls.Add(this.tpMappingGroups);
            this.tabControl1.Controls.Add(this.tpMailTemplete);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 66);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1581, 825);
            this.tabControl1.TabIndex = 1;
            // 
            // tpConnection
            // 
            this.tpConnection.Controls.Add(this.dgvConnections);
            this.tpConnection.Controls.Add(this.pnlConnectionHead);
            this.tpConnection.Location = new System.Drawing.Point(4, 25);
            this.tpConnection.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpConnection.Name = "tpConnection";
            this.tpConnection.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpConnection.Size = new System.Drawing.Size(1573, 796);
            this.tpConnection.TabIndex = 0;
            this.tpConnection.Text = "Connections";
            this.tpConnection.UseVisualStyleBackColor = true;
            // 
            // dgvConnections
            // 
            this.dgvConnections.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvConnections.ColumnHeadersHeight = 29;
            this.dgvConnections.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColConnectionLocation,
            this.ColImportConnectionName,
            this.colImportConnectionUpdateTime,
            this.colConnectionCompare,
            this.ColCurrentConnectionName,
            this.colCurrentConnectionUpdateTime});
            this.dgvConnections.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvConnections.Location = new System.Drawing.Point(3, 64);
            this.dgvConnections.Margin = new System.Windows.Forms.Padding(6, 5, 6, 5);
            this.dgvConnections.Name = "dgvConnections";
            this.dgvConnections.RowHeadersWidth = 51;
            this.dgvConnections.RowTemplate.Height = 24;
            this.dgvConnections.Size = new System.Drawing.Size(1567, 730);
            this.dgvConnections.TabIndex = 9;
            this.dgvConnections.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvConnections_CellFormatting);
            this.dgvConnections.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvConnections_CellPainting);
            // 
            // pnlConnectionHead
            // 
            this.pnlConnectionHead.BackColor = System.Drawing.SystemColors.Control;
            this.pnlConnectionHead.Controls.Add(this.lblConnectionFilter);
            this.pnlConnectionHead.Controls.Add(this.txtConnectionFilter);
            this.pnlConnectionHead.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlConnectionHead.Location = new System.Drawing.Point(3, 2);
            this.pnlConnectionHead.Margin = new System.Windows.Forms.Padding(4);
            this.pnlConnectionHead.Name = "pnlConnectionHead";
            this.pnlConnectionHead.Size = new System.Drawing.Size(1567, 62);
            this.pnlConnectionHead.TabIndex = 8;
            // 
            // lblConnectionFilter
            // 
            this.lblConnectionFilter.AutoSize = true;
            this.lblConnectionFilter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblConnectionFilter.Location = new System.Drawing.Point(13, 20);
            this.lblConnectionFilter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblConnectionFilter.Name = "lblConnectionFilter";
            this.lblConnectionFilter.Size = new System.Drawing.Size(36, 16);
            this.lblConnectionFilter.TabIndex = 2;
            this.lblConnectionFilter.Text = "Filter";
            // 
            // txtConnectionFilter
            // 
            this.txtConnectionFilter.Location = new System.Drawing.Point(160, 15);
            this.txtConnectionFilter.Margin = new System.Windows.Forms.Padding(4);
            this.txtConnectionFilter.Name = "txtConnectionFilter";
            this.txtConnectionFilter.Size = new System.Drawing.Size(259, 22);
            this.txtConnectionFilter.TabIndex = 1;
            // 
            // tpMappings
            // 
            this.tpMappings.Controls.Add(this.pnlMappingHead);
            this.tpMappings.Location = new System.Drawing.Point(4, 25);
            this.tpMappings.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpMappings.Name = "tpMappings";
            this.tpMappings.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpMappings.Size = new System.Drawing.Size(1573, 796);
            this.tpMappings.TabIndex = 1;
            this.tpMappings.Text = "Mappings";
            this.tpMappings.UseVisualStyleBackColor = true;
            // 
            // pnlMappingHead
            // 
            this.pnlMappingHead.BackColor = System.Drawing.SystemColors.Control;
            this.pnlMappingHead.Controls.Add(this.lblMappingFilter);
            this.pnlMappingHead.Controls.Add(this.txtMappingFilter);
            this.pnlMappingHead.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMappingHead.Location = new System.Drawing.Point(3, 2);
            this.pnlMappingHead.Margin = new System.Windows.Forms.Padding(4);
            this.pnlMappingHead.Name = "pnlMappingHead";
            this.pnlMappingHead.Size = new System.Drawing.Size(1567, 62);
            this.pnlMappingHead.TabIndex = 9;
            // 
            // lblMappingFilter
            // 
            this.lblMappingFilter.AutoSize = true;
            this.lblMappingFilter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblMappingFilter.Location = new System.Drawing.Point(13, 20);
            this.lblMappingFilter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblMappingFilter.Name = "lblMappingFilter";
            this.lblMappingFilter.Size = new System.Drawing.Size(36, 16);
            this.lblMappingFilter.TabIndex = 4;
            this.lblMappingFilter.Text = "Filter";
            // 
            // txtMappingFilter
            // 
            this.txtMappingFilter.Location = new System.Drawing.Point(160, 17);
            this.txtMappingFilter.Margin = new System.Windows.Forms.Padding(4);
            this.txtMappingFilter.Name = "txtMappingFilter";
            this.txtMappingFilter.Size = new System.Drawing.Size(259, 22);
            this.txtMappingFilter.TabIndex = 3;
            // 
            // tpSchedules
            // 
            this.tpSchedules.Controls.Add(this.pnlScheduleHead);
            this.tpSchedules.Location = new System.Drawing.Point(4, 25);
            this.tpSchedules.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpSchedules.Name = "tpSchedules";
            this.tpSchedules.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpSchedules.Size = new System.Drawing.Size(1573, 796);
            this.tpSchedules.TabIndex = 2;
            this.tpSchedules.Text = "Schedules";
            this.tpSchedules.UseVisualStyleBackColor = true;
            // 
            // pnlScheduleHead
            // 
            this.pnlScheduleHead.BackColor = System.Drawing.SystemColors.Control;
            this.pnlScheduleHead.Controls.Add(this.lblScheduleFilter);
            this.pnlScheduleHead.Controls.Add(this.txtScheduleFilter);
            this.pnlScheduleHead.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlScheduleHead.Location = new System.Drawing.Point(3, 2);
            this.pnlScheduleHead.Margin = new System.Windows.Forms.Padding(4);
            this.pnlScheduleHead.Name = "pnlScheduleHead";
            this.pnlScheduleHead.Size = new System.Drawing.Size(1567, 62);
            this.pnlScheduleHead.TabIndex = 6;
            // 
            // lblScheduleFilter
            // 
            this.lblScheduleFilter.AutoSize = true;
            this.lblScheduleFilter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblScheduleFilter.Location = new System.Drawing.Point(13, 20);
            this.lblScheduleFilter.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblScheduleFilter.Name = "lblScheduleFilter";
            this.lblScheduleFilter.Size = new System.Drawing.Size(36, 16);
            this.lblScheduleFilter.TabIndex = 4;
            this.lblScheduleFilter.Text = "Filter";
            // 
            // txtScheduleFilter
            // 
            this.txtScheduleFilter.Location = new System.Drawing.Point(160, 15);
            this.txtScheduleFilter.Margin = new System.Windows.Forms.Padding(4);
            this.txtScheduleFilter.Name = "txtScheduleFilter";
            this.txtScheduleFilter.Size = new System.Drawing.Size(259, 22);
            this.txtScheduleFilter.TabIndex = 3;
            // 
            // tpMappingGroups
            // 
            this.tpMappingGroups.Controls.Add(this.pnlMappingGroupHead);
            this.tpMappingGroups.Location = new System.Drawing.Point(4, 25);
            this.tpMappingGroups.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpMappingGroups.Name = "tpMappingGroups";
            this.tpMappingGroups.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpMappingGroups.Size = new System.Drawing.Size(1573, 796);
            this.tpMappingGroups.TabIndex = 3;
            this.tpMappingGroups.Text = "Mapping Groups";
            this.tpMappingGroups.UseVisualStyleBackColor = true;
            // 
            // pnlMappingGroupHead
            // 
            this.pnlMappingGroupHead.BackColor = System.Drawing.SystemColors.Control;
            this.pnlMappingGroupHead.Controls.Add(this.label2);
            this.pnlMappingGroupHead.Controls.Add(this.txtMappingGroupFilter);
            this.pnlMappingGroupHead.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMappingGroupHead.Location = new System.Drawing.Point(3, 2);
            this.pnlMappingGroupHead.Margin = new System.Windows.Forms.Padding(4);
            this.pnlMappingGroupHead.Name = "pnlMappingGroupHead";
            this.pnlMappingGroupHead.Size = new System.Drawing.Size(1567, 62);
            this.pnlMappingGroupHead.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(13, 20);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "Filter";
            // 
            // txtMappingGroupFilter
            // 
            this.txtMappingGroupFilter.Location = new System.Drawing.Point(160, 15);
            this.txtMappingGroupFilter.Margin = new System.Windows.Forms.Padding(4);
            this.txtMappingGroupFilter.Name = "txtMappingGroupFilter";
            this.txtMappingGroupFilter.Size = new System.Drawing.Size(259, 22);
            this.txtMappingGroupFilter.TabIndex = 3;
            // 
            // tpMailTemplete
            // 
            this.tpMailTemplete.Controls.Add(this.panel2);
            this.tpMailTemplete.Location = new System.Drawing.Point(4, 25);
            this.tpMailTemplete.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpMailTemplete.Name = "tpMailTemplete";
            this.tpMailTemplete.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpMailTemplete.Size = new System.Drawing.Size(1573, 796);
            this.tpMailTemplete.TabIndex = 4;
            this.tpMailTemplete.Text = "Mail templete";
            this.tpMailTemplete.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.txtMailTempleteFilter);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 2);
            this.panel2.Margin = new System.Windows.Forms.Padding(4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1567, 62);
            this.panel2.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(13, 20);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "Filter";
            // 
            // txtMailTempleteFilter
            // 
            this.txtMailTempleteFilter.Location = new System.Drawing.Point(160, 15);
            this.txtMailTempleteFilter.Margin = new System.Windows.Forms.Padding(4);
            this.txtMailTempleteFilter.Name = "txtMailTempleteFilter";
            this.txtMailTempleteFilter.Size = new System.Drawing.Size(259, 22);
            this.txtMailTempleteFilter.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnExit);
            this.panel1.Controls.Add(this.btnImport);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 785);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1581, 106);
            this.panel1.TabIndex = 2;
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnExit.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnExit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnExit.Location = new System.Drawing.Point(995, 23);
            this.btnExit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btnExit.Name = "btnExit";
            this.btnExit.Padding = new System.Windows.Forms.Padding(11, 0, 11, 0);
            this.btnExit.Size = new System.Drawing.Size(213, 53);
            this.btnExit.TabIndex = 38;
            this.btnExit.Text = "Close";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnImport.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnImport.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnImport.Location = new System.Drawing.Point(325, 23);
            this.btnImport.Margin = new System.Windows.Forms.Padding(4);
            this.btnImport.Name = "btnImport";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            this.btnImport.Padding = new System.Windows.Forms.Padding(11, 0, 11, 0);
            this.btnImport.Size = new System.Drawing.Size(213, 53);
            this.btnImport.TabIndex = 37;
            this.btnImport.Text = "Import Configs";
            this.btnImport.UseVisualStyleBackColor = true;
            // 
            // ColConnectionLocation
            // 
            this.ColConnectionLocation.HeaderText = "Location";
            this.ColConnectionLocation.Image = global::DataIntegratorStudio.Properties.Resources.blank;
            this.ColConnectionLocation.MinimumWidth = 6;
            this.ColConnectionLocation.Name = "ColConnectionLocation";
            this.ColConnectionLocation.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColConnectionLocation.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ColConnectionLocation.Width = 125;
            // 
            // ColImportConnectionName
            // 
            this.ColImportConnectionName.DataPropertyName = "ImportName";
            this.ColImportConnectionName.HeaderText = "Import Connection Name";
            this.ColImportConnectionName.MinimumWidth = 6;
            this.ColImportConnectionName.Name = "ColImportConnectionName";
            this.ColImportConnectionName.Width = 300;
            // 
            // colImportConnectionUpdateTime
            // 
            this.colImportConnectionUpdateTime.DataPropertyName = "ImportLastUpdateTime";
            this.colImportConnectionUpdateTime.HeaderText = "UpdateTime";
            this.colImportConnectionUpdateTime.MinimumWidth = 6;
            this.colImportConnectionUpdateTime.Name = "colImportConnectionUpdateTime";
            this.colImportConnectionUpdateTime.Width = 300;
            // 
            // colConnectionCompare
            // 
            this.colConnectionCompare.HeaderText = "";
            this.colConnectionCompare.Image = global::DataIntegratorStudio.Properties.Resources.checkon_64;
            this.colConnectionCompare.MinimumWidth = 6;
            this.colConnectionCompare.Name = "colConnectionCompare";
            this.colConnectionCompare.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colConnectionCompare.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colConnectionCompare.Width = 125;
            // 
            // ColCurrentConnectionName
            // 
            this.ColCurrentConnectionName.DataPropertyName = "CurrentName";
            this.ColCurrentConnectionName.HeaderText = "Current Connection Name";
            this.ColCurrentConnectionName.MinimumWidth = 6;
            this.ColCurrentConnectionName.Name = "ColCurrentConnectionName";
            this.ColCurrentConnectionName.Width = 125;
            // 
            // colCurrentConnectionUpdateTime
            // 
            this.colCurrentConnectionUpdateTime.DataPropertyName = "CurrentLastUpdateTime";
            this.colCurrentConnectionUpdateTime.HeaderText = "UpdateTime";
            this.colCurrentConnectionUpdateTime.MinimumWidth = 6;
            this.colCurrentConnectionUpdateTime.Name = "colCurrentConnectionUpdateTime";
            this.colCurrentConnectionUpdateTime.Width = 125;
            // 
            // FrmImportConfigs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1581, 891);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlTop);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "FrmImportConfigs";
            this.Text = "Import Configurations";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmImportConfigs_FormClosed);
            this.Load += new System.EventHandler(this.FrmImportConfigs_Load);
            this.SizeChanged += new System.EventHandler(this.FrmImportConfigs_SizeChanged);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tpConnection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvConnections)).EndInit();
            this.pnlConnectionHead.ResumeLayout(false);
            this.pnlConnectionHead.PerformLayout();
            this.tpMappings.ResumeLayout(false);
            this.pnlMappingHead.ResumeLayout(false);
            this.pnlMappingHead.PerformLayout();
            this.tpSchedules.ResumeLayout(false);
            this.pnlScheduleHead.ResumeLayout(false);
            this.pnlScheduleHead.PerformLayout();
            this.tpMappingGroups.ResumeLayout(false);
            this.pnlMappingGroupHead.ResumeLayout(false);
            this.pnlMappingGroupHead.PerformLayout();
            this.tpMailTemplete.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpConnection;
        private System.Windows.Forms.TabPage tpMappings;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.TabPage tpSchedules;
        private System.Windows.Forms.TabPage tpMappingGroups;
        private System.Windows.Forms.TabPage tpMailTemplete;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.Label lblFileCaption;
        private System.Windows.Forms.Label lblUpdateTime;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlConnectionHead;
        private System.Windows.Forms.Label lblConnectionFilter;
        private System.Windows.Forms.TextBox txtConnectionFilter;
        private System.Windows.Forms.Panel pnlMappingHead;
        private System.Windows.Forms.Label lblMappingFilter;
        private System.Windows.Forms.TextBox txtMappingFilter;
        private System.Windows.Forms.Panel pnlScheduleHead;
        private System.Windows.Forms.Label lblScheduleFilter;
        private System.Windows.Forms.TextBox txtScheduleFilter;
        private System.Windows.Forms.Panel pnlMappingGroupHead;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtMappingGroupFilter;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtMailTempleteFilter;
        private System.Windows.Forms.DataGridView dgvConnections;
        private System.Windows.Forms.DataGridViewImageColumn ColConnectionLocation;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColImportConnectionName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colImportConnectionUpdateTime;
        private System.Windows.Forms.DataGridViewImageColumn colConnectionCompare;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColCurrentConnectionName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurrentConnectionUpdateTime;
    }
}
