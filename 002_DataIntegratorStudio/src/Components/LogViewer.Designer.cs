namespace DataIntegratorStudio.Components
{
    partial class LogViewer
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogViewer));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.cbMappingGroup = new System.Windows.Forms.ComboBox();
            this.lblMappingGroup = new System.Windows.Forms.Label();
            this.cbSchedulerGroup = new System.Windows.Forms.ComboBox();
            this.lblSchedulerGroup = new System.Windows.Forms.Label();
            this.lblTimeAll = new System.Windows.Forms.Label();
            this.lblTimeLastHour = new System.Windows.Forms.Label();
            this.cbTime = new System.Windows.Forms.ComboBox();
            this.pbLoading = new System.Windows.Forms.PictureBox();
            this.lblMapping = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.cbStatus = new System.Windows.Forms.ComboBox();
            this.lblStatusCaption = new System.Windows.Forms.Label();
            this.lblMappingCaption = new System.Windows.Forms.Label();
            this.cbMapping = new System.Windows.Forms.ComboBox();
            this.chkAutoRefresh = new System.Windows.Forms.CheckBox();
            this.dtpLogDate = new System.Windows.Forms.DateTimePicker();
            this.dgvLog = new System.Windows.Forms.DataGridView();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.ColAgentName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEndTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColScheduleName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMappingName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColStatus = new System.Windows.Forms.DataGridViewImageColumn();
            this.colBtnDetail = new System.Windows.Forms.DataGridViewImageColumn();
            this.pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLog)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.cbMappingGroup);
            this.pnlHeader.Controls.Add(this.lblMappingGroup);
            this.pnlHeader.Controls.Add(this.cbSchedulerGroup);
            this.pnlHeader.Controls.Add(this.lblSchedulerGroup);
            this.pnlHeader.Controls.Add(this.lblTimeAll);
            this.pnlHeader.Controls.Add(this.lblTimeLastHour);
            this.pnlHeader.Controls.Add(this.cbTime);
            this.pnlHeader.Controls.Add(this.pbLoading);
            this.pnlHeader.Controls.Add(this.lblMapping);
            this.pnlHeader.Controls.Add(this.btnRefresh);
            this.pnlHeader.Controls.Add(this.cbStatus);
            this.pnlHeader.Controls.Add(this.lblStatusCaption);
            this.pnlHeader.Controls.Add(this.lblMappingCaption);
            this.pnlHeader.Controls.Add(this.cbMapping);
            this.pnlHeader.Controls.Add(this.chkAutoRefresh);
            this.pnlHeader.Controls.Add(this.dtpLogDate);
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlHeader_Paint);
            // 
            // cbMappingGroup
            // 
            resources.ApplyResources(this.cbMappingGroup, "cbMappingGroup");
            this.cbMappingGroup.FormattingEnabled = true;
            this.cbMappingGroup.Name = "cbMappingGroup";
            this.cbMappingGroup.Tag = "Group";
            this.cbMappingGroup.SelectedIndexChanged += new System.EventHandler(this.cbMappingGroup_SelectedIndexChanged);
            // 
            // lblMappingGroup
            // 
            resources.ApplyResources(this.lblMappingGroup, "lblMappingGroup");
            this.lblMappingGroup.Name = "lblMappingGroup";
            // 
            // cbSchedulerGroup
            // 
            resources.ApplyResources(this.cbSchedulerGroup, "cbSchedulerGroup");
            this.cbSchedulerGroup.FormattingEnabled = true;
            this.cbSchedulerGroup.Name = "cbSchedulerGroup";
            this.cbSchedulerGroup.Tag = "Group";
            this.cbSchedulerGroup.SelectedIndexChanged += new System.EventHandler(this.cbSchedulerGroup_SelectedIndexChanged);
            // 
            // lblSchedulerGroup
            // 
            resources.ApplyResources(this.lblSchedulerGroup, "lblSchedulerGroup");
            this.lblSchedulerGroup.Name = "lblSchedulerGroup";
            // 
            // lblTimeAll
            // 
            resources.ApplyResources(this.lblTimeAll, "lblTimeAll");
            this.lblTimeAll.Name = "lblTimeAll";
            // 
            // lblTimeLastHour
            // 
            resources.ApplyResources(this.lblTimeLastHour, "lblTimeLastHour");
            this.lblTimeLastHour.Name = "lblTimeLastHour";
            // 
            // cbTime
            // 
            this.cbTime.FormattingEnabled = true;
            resources.ApplyResources(this.cbTime, "cbTime");
            this.cbTime.Name = "cbTime";
            this.cbTime.SelectedIndexChanged += new System.EventHandler(this.cbTime_SelectedIndexChanged);
            // 
            // pbLoading
            // 
            this.pbLoading.Image = global::DataIntegratorStudio.Properties.Resources.loading;
            resources.ApplyResources(this.pbLoading, "pbLoading");
            this.pbLoading.Name = "pbLoading";
            this.pbLoading.TabStop = false;
            // 
            // lblMapping
            // 
            this.lblMapping.BackColor = System.Drawing.Color.White;
            this.lblMapping.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblMapping, "lblMapping");
            this.lblMapping.Name = "lblMapping";
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // cbStatus
            // 
            this.cbStatus.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStatus.DropDownWidth = 60;
            resources.ApplyResources(this.cbStatus, "cbStatus");
            this.cbStatus.FormattingEnabled = true;
            this.cbStatus.Items.AddRange(new object[] {
            resources.GetString("cbStatus.Items"),
            resources.GetString("cbStatus.Items1"),
            resources.GetString("cbStatus.Items2"),
            resources.GetString("cbStatus.Items3")});
            this.cbStatus.Name = "cbStatus";
            this.cbStatus.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbStatus_DrawItem);
            this.cbStatus.SelectedIndexChanged += new System.EventHandler(this.cbStatus_SelectedIndexChanged);
            // 
            // lblStatusCaption
            // 
            resources.ApplyResources(this.lblStatusCaption, "lblStatusCaption");
            this.lblStatusCaption.Name = "lblStatusCaption";
            // 
            // lblMappingCaption
            // 
            resources.ApplyResources(this.lblMappingCaption, "lblMappingCaption");
            this.lblMappingCaption.Name = "lblMappingCaption";
            this.lblMappingCaption.Click += new System.EventHandler(this.label1_Click);
            // 
            // cbMapping
            // 
            this.cbMapping.DropDownWidth = 320;
            this.cbMapping.FormattingEnabled = true;
            resources.ApplyResources(this.cbMapping, "cbMapping");
            this.cbMapping.Name = "cbMapping";
            this.cbMapping.SelectedIndexChanged += new System.EventHandler(this.cbMapping_SelectedIndexChanged);
            // 
            // chkAutoRefresh
            // 
            resources.ApplyResources(this.chkAutoRefresh, "chkAutoRefresh");
            this.chkAutoRefresh.Checked = true;
            this.chkAutoRefresh.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAutoRefresh.Name = "chkAutoRefresh";
            this.chkAutoRefresh.UseVisualStyleBackColor = true;
            this.chkAutoRefresh.CheckedChanged += new System.EventHandler(this.chkAutoRefresh_CheckedChanged);
            // 
            // dtpLogDate
            // 
            resources.ApplyResources(this.dtpLogDate, "dtpLogDate");
            this.dtpLogDate.Name = "dtpLogDate";
            this.dtpLogDate.ValueChanged += new System.EventHandler(this.dtpLogDate_ValueChanged);
            // 
            // dgvLog
            // 
            this.dgvLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvLog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColAgentName,
            this.ColStartTime,
            this.colEndTime,
            this.ColScheduleName,
            this.colMappingName,
            this.ColStatus,
            this.colBtnDetail});
            resources.ApplyResources(this.dgvLog, "dgvLog");
            this.dgvLog.Name = "dgvLog";
            this.dgvLog.RowTemplate.Height = 24;
            this.dgvLog.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvLog_CellClick);
            this.dgvLog.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvLog_CellFormatting);
            this.dgvLog.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvLog_CellMouseDoubleClick);
            this.dgvLog.SelectionChanged += new System.EventHandler(this.dgvLog_SelectionChanged);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ColAgentName
            // 
            this.ColAgentName.DataPropertyName = "AgentName";
            this.ColAgentName.FillWeight = 150F;
            resources.ApplyResources(this.ColAgentName, "ColAgentName");
            this.ColAgentName.Name = "ColAgentName";
            // 
            // ColStartTime
            // 
            this.ColStartTime.DataPropertyName = "StartTime";
            dataGridViewCellStyle1.Format = "G";
            dataGridViewCellStyle1.NullValue = null;
            this.ColStartTime.DefaultCellStyle = dataGridViewCellStyle1;
            this.ColStartTime.FillWeight = 180F;
            resources.ApplyResources(this.ColStartTime, "ColStartTime");
            this.ColStartTime.Name = "ColStartTime";
            // 
            // colEndTime
            // 
            this.colEndTime.DataPropertyName = "EndTime";
            dataGridViewCellStyle2.Format = "G";
            dataGridViewCellStyle2.NullValue = null;
            this.colEndTime.DefaultCellStyle = dataGridViewCellStyle2;
            this.colEndTime.FillWeight = 180F;
            resources.ApplyResources(this.colEndTime, "colEndTime");
            this.colEndTime.Name = "colEndTime";
            // 
            // ColScheduleName
            // 
            this.ColScheduleName.DataPropertyName = "ScheduleName";
            resources.ApplyResources(this.ColScheduleName, "ColScheduleName");
            this.ColScheduleName.Name = "ColScheduleName";
            // 
            // colMappingName
            // 
            this.colMappingName.DataPropertyName = "MappingName";
            this.colMappingName.FillWeight = 200F;
            resources.ApplyResources(this.colMappingName, "colMappingName");
            this.colMappingName.Name = "colMappingName";
            // 
            // ColStatus
            // 
            this.ColStatus.FillWeight = 80F;
            resources.ApplyResources(this.ColStatus, "ColStatus");
            this.ColStatus.Name = "ColStatus";
            // 
            // colBtnDetail
            // 
            this.colBtnDetail.FillWeight = 60F;
            resources.ApplyResources(this.colBtnDetail, "colBtnDetail");
            this.colBtnDetail.Image = global::DataIntegratorStudio.Properties.Resources.detail;
            this.colBtnDetail.Name = "colBtnDetail";
            this.colBtnDetail.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colBtnDetail.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // LogViewer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.dgvLog);
            this.Controls.Add(this.pnlHeader);
            resources.ApplyResources(this, "$this");
            this.Name = "LogViewer";
            this.Load += new System.EventHandler(this.LogViewer_Load);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbLoading)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvLog)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.DataGridView dgvLog;
        private System.Windows.Forms.DateTimePicker dtpLogDate;
        private System.Windows.Forms.CheckBox chkAutoRefresh;
        private System.Windows.Forms.ComboBox cbMapping;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblMappingCaption;
        private System.Windows.Forms.ComboBox cbStatus;
        private System.Windows.Forms.Label lblStatusCaption;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Label lblMapping;
        private System.Windows.Forms.PictureBox pbLoading;
        private System.Windows.Forms.ComboBox cbTime;
        private System.Windows.Forms.Label lblTimeAll;
        private System.Windows.Forms.Label lblTimeLastHour;
        private System.Windows.Forms.ComboBox cbSchedulerGroup;
        private System.Windows.Forms.Label lblSchedulerGroup;
        private System.Windows.Forms.ComboBox cbMappingGroup;
        private System.Windows.Forms.Label lblMappingGroup;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColAgentName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColStartTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colEndTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColScheduleName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMappingName;
        private System.Windows.Forms.DataGridViewImageColumn ColStatus;
        private System.Windows.Forms.DataGridViewImageColumn colBtnDetail;
    }
}
