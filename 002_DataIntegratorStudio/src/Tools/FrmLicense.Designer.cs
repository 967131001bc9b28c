namespace DataIntegratorStudio.Tools
{
    partial class FrmLicense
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLicense));
            this.lblLicenseNo = new System.Windows.Forms.Label();
            this.lblLicensee = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnLicenseFile = new System.Windows.Forms.Button();
            this.txtLicenseFile = new System.Windows.Forms.TextBox();
            this.txtLicenseNo = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.btnRegistrate = new System.Windows.Forms.Button();
            this.label10 = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.pnlCertificate = new System.Windows.Forms.Panel();
            this.lblComment = new System.Windows.Forms.Label();
            this.btnSaveAsImage = new System.Windows.Forms.Button();
            this.lblTotalLicense = new System.Windows.Forms.Label();
            this.lblCurrentLicense = new System.Windows.Forms.Label();
            this.lblExpired = new System.Windows.Forms.Label();
            this.lblIssueDate = new System.Windows.Forms.Label();
            this.lblTerm = new System.Windows.Forms.Label();
            this.lblEdition = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.lblConnections = new System.Windows.Forms.Label();
            this.lblMappings = new System.Windows.Forms.Label();
            this.lblConnectionsCount = new System.Windows.Forms.Label();
            this.lblMappingsCount = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.pnlCertificate.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblLicenseNo
            // 
            this.lblLicenseNo.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblLicenseNo, "lblLicenseNo");
            this.lblLicenseNo.Name = "lblLicenseNo";
            // 
            // lblLicensee
            // 
            this.lblLicensee.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblLicensee, "lblLicensee");
            this.lblLicensee.Name = "lblLicensee";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnOpen);
            this.groupBox1.Controls.Add(this.btnLicenseFile);
            this.groupBox1.Controls.Add(this.txtLicenseFile);
            this.groupBox1.Controls.Add(this.txtLicenseNo);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.btnRegistrate);
            this.groupBox1.Controls.Add(this.label10);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnOpen
            // 
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnLicenseFile
            // 
            resources.ApplyResources(this.btnLicenseFile, "btnLicenseFile");
            this.btnLicenseFile.Name = "btnLicenseFile";
            this.btnLicenseFile.UseVisualStyleBackColor = true;
            this.btnLicenseFile.Click += new System.EventHandler(this.btnLicenseFile_Click);
            // 
            // txtLicenseFile
            // 
            resources.ApplyResources(this.txtLicenseFile, "txtLicenseFile");
            this.txtLicenseFile.Name = "txtLicenseFile";
            this.txtLicenseFile.TextChanged += new System.EventHandler(this.txtLicenseNo_TextChanged);
            // 
            // txtLicenseNo
            // 
            resources.ApplyResources(this.txtLicenseNo, "txtLicenseNo");
            this.txtLicenseNo.Name = "txtLicenseNo";
            this.txtLicenseNo.TextChanged += new System.EventHandler(this.txtLicenseNo_TextChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // btnRegistrate
            // 
            resources.ApplyResources(this.btnRegistrate, "btnRegistrate");
            this.btnRegistrate.Name = "btnRegistrate";
            this.btnRegistrate.UseVisualStyleBackColor = true;
            this.btnRegistrate.Click += new System.EventHandler(this.btnRegistrate_Click);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // pnlCertificate
            // 
            this.pnlCertificate.BackColor = System.Drawing.Color.White;
            this.pnlCertificate.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.certificate;
            resources.ApplyResources(this.pnlCertificate, "pnlCertificate");
            this.pnlCertificate.Controls.Add(this.lblComment);
            this.pnlCertificate.Controls.Add(this.btnSaveAsImage);
            this.pnlCertificate.Controls.Add(this.lblTotalLicense);
            this.pnlCertificate.Controls.Add(this.lblCurrentLicense);
            this.pnlCertificate.Controls.Add(this.lblExpired);
            this.pnlCertificate.Controls.Add(this.lblIssueDate);
            this.pnlCertificate.Controls.Add(this.lblTerm);
            this.pnlCertificate.Controls.Add(this.lblEdition);
            this.pnlCertificate.Controls.Add(this.lblLicenseNo);
            this.pnlCertificate.Controls.Add(this.lblLicensee);
            this.pnlCertificate.Name = "pnlCertificate";
            // 
            // lblComment
            // 
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.BackColor = System.Drawing.Color.Transparent;
            this.lblComment.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblComment.Name = "lblComment";
            // 
            // btnSaveAsImage
            // 
            resources.ApplyResources(this.btnSaveAsImage, "btnSaveAsImage");
            this.btnSaveAsImage.Name = "btnSaveAsImage";
            this.btnSaveAsImage.UseVisualStyleBackColor = true;
            this.btnSaveAsImage.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // lblTotalLicense
            // 
            this.lblTotalLicense.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblTotalLicense, "lblTotalLicense");
            this.lblTotalLicense.Name = "lblTotalLicense";
            // 
            // lblCurrentLicense
            // 
            resources.ApplyResources(this.lblCurrentLicense, "lblCurrentLicense");
            this.lblCurrentLicense.Name = "lblCurrentLicense";
            // 
            // lblExpired
            // 
            this.lblExpired.BackColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.lblExpired, "lblExpired");
            this.lblExpired.ForeColor = System.Drawing.Color.White;
            this.lblExpired.Name = "lblExpired";
            // 
            // lblIssueDate
            // 
            this.lblIssueDate.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblIssueDate, "lblIssueDate");
            this.lblIssueDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblIssueDate.Name = "lblIssueDate";
            // 
            // lblTerm
            // 
            this.lblTerm.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblTerm, "lblTerm");
            this.lblTerm.Name = "lblTerm";
            // 
            // lblEdition
            // 
            this.lblEdition.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblEdition, "lblEdition");
            this.lblEdition.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblEdition.Name = "lblEdition";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // lblConnections
            // 
            resources.ApplyResources(this.lblConnections, "lblConnections");
            this.lblConnections.Name = "lblConnections";
            // 
            // lblMappings
            // 
            resources.ApplyResources(this.lblMappings, "lblMappings");
            this.lblMappings.Name = "lblMappings";
            // 
            // lblConnectionsCount
            // 
            resources.ApplyResources(this.lblConnectionsCount, "lblConnectionsCount");
            this.lblConnectionsCount.Name = "lblConnectionsCount";
            // 
            // lblMappingsCount
            // 
            resources.ApplyResources(this.lblMappingsCount, "lblMappingsCount");
            this.lblMappingsCount.Name = "lblMappingsCount";
            // 
            // FrmLicense
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMappingsCount);
            this.Controls.Add(this.lblConnectionsCount);
            this.Controls.Add(this.lblMappings);
            this.Controls.Add(this.lblConnections);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pnlCertificate);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLicense";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmLicense_FormClosing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlCertificate.ResumeLayout(false);
            this.pnlCertificate.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblLicenseNo;
        private System.Windows.Forms.Label lblLicensee;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnRegistrate;
        private System.Windows.Forms.TextBox txtLicenseNo;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel pnlCertificate;
        private System.Windows.Forms.Label lblIssueDate;
        private System.Windows.Forms.Label lblTerm;
        private System.Windows.Forms.Label lblEdition;
        private System.Windows.Forms.TextBox txtLicenseFile;
        private System.Windows.Forms.Button btnLicenseFile;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label lblExpired;
        private System.Windows.Forms.Label lblCurrentLicense;
        private System.Windows.Forms.Label lblTotalLicense;
        private System.Windows.Forms.Button btnSaveAsImage;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.Label lblConnections;
        private System.Windows.Forms.Label lblMappings;
        private System.Windows.Forms.Label lblConnectionsCount;
        private System.Windows.Forms.Label lblMappingsCount;
    }
}
