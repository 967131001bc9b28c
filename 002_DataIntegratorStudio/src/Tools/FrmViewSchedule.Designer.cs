namespace DataIntegratorStudio.Tools
{
    partial class FrmViewSchedule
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmViewSchedule));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnExit = new System.Windows.Forms.Button();
            this.pnlHead = new System.Windows.Forms.Panel();
            this.lblSchedulerName = new System.Windows.Forms.Label();
            this.lblSchedulerNameCaption = new System.Windows.Forms.Label();
            this.cbMappingGroup = new System.Windows.Forms.ComboBox();
            this.lblMappingGroup = new System.Windows.Forms.Label();
            this.cbSchedulerGroup = new System.Windows.Forms.ComboBox();
            this.lblSchedulerGroup = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbMapping = new System.Windows.Forms.ComboBox();
            this.dtpLogDate = new System.Windows.Forms.DateTimePicker();
            this.pnlView = new System.Windows.Forms.Panel();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.pnlBottom.SuspendLayout();
            this.pnlHead.SuspendLayout();
            this.pnlView.SuspendLayout();
            this.SuspendLayout();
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
            // pnlHead
            // 
            this.pnlHead.Controls.Add(this.lblSchedulerName);
            this.pnlHead.Controls.Add(this.lblSchedulerNameCaption);
            this.pnlHead.Controls.Add(this.cbMappingGroup);
            this.pnlHead.Controls.Add(this.lblMappingGroup);
            this.pnlHead.Controls.Add(this.cbSchedulerGroup);
            this.pnlHead.Controls.Add(this.lblSchedulerGroup);
            this.pnlHead.Controls.Add(this.label1);
            this.pnlHead.Controls.Add(this.cbMapping);
            this.pnlHead.Controls.Add(this.dtpLogDate);
            resources.ApplyResources(this.pnlHead, "pnlHead");
            this.pnlHead.Name = "pnlHead";
            // 
            // lblSchedulerName
            // 
            this.lblSchedulerName.BackColor = System.Drawing.Color.White;
            this.lblSchedulerName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblSchedulerName, "lblSchedulerName");
            this.lblSchedulerName.Name = "lblSchedulerName";
            // 
            // lblSchedulerNameCaption
            // 
            resources.ApplyResources(this.lblSchedulerNameCaption, "lblSchedulerNameCaption");
            this.lblSchedulerNameCaption.Name = "lblSchedulerNameCaption";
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbMapping
            // 
            resources.ApplyResources(this.cbMapping, "cbMapping");
            this.cbMapping.FormattingEnabled = true;
            this.cbMapping.Name = "cbMapping";
            this.cbMapping.SelectedIndexChanged += new System.EventHandler(this.cbMapping_SelectedIndexChanged);
            // 
            // dtpLogDate
            // 
            resources.ApplyResources(this.dtpLogDate, "dtpLogDate");
            this.dtpLogDate.Name = "dtpLogDate";
            this.dtpLogDate.ValueChanged += new System.EventHandler(this.dtpLogDate_ValueChanged);
            // 
            // pnlView
            // 
            this.pnlView.Controls.Add(this.webBrowser1);
            resources.ApplyResources(this.pnlView, "pnlView");
            this.pnlView.Name = "pnlView";
            // 
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.Name = "webBrowser1";
            // 
            // FrmViewSchedule
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlView);
            this.Controls.Add(this.pnlHead);
            this.Controls.Add(this.pnlBottom);
            this.Name = "FrmViewSchedule";
            this.Load += new System.EventHandler(this.FrmViewSchedule_Load);
            this.pnlBottom.ResumeLayout(false);
            this.pnlHead.ResumeLayout(false);
            this.pnlHead.PerformLayout();
            this.pnlView.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Panel pnlHead;
        private System.Windows.Forms.Panel pnlView;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbMapping;
        private System.Windows.Forms.DateTimePicker dtpLogDate;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.ComboBox cbMappingGroup;
        private System.Windows.Forms.Label lblMappingGroup;
        private System.Windows.Forms.ComboBox cbSchedulerGroup;
        private System.Windows.Forms.Label lblSchedulerGroup;
        private System.Windows.Forms.Label lblSchedulerNameCaption;
        private System.Windows.Forms.Label lblSchedulerName;
    }
}
