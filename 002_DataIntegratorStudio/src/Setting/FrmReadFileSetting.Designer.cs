namespace DataIntegratorStudio.Setting
{
    partial class FrmReadFileSetting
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmReadFileSetting));
            this.txtFileMask = new System.Windows.Forms.TextBox();
            this.gbOrderBy = new System.Windows.Forms.GroupBox();
            this.rbOrderbyModifyedDate = new System.Windows.Forms.RadioButton();
            this.rbOrderbyFileName = new System.Windows.Forms.RadioButton();
            this.rbOrderbyDefault = new System.Windows.Forms.RadioButton();
            this.gbOrderAction = new System.Windows.Forms.GroupBox();
            this.rbOrderActionDesc = new System.Windows.Forms.RadioButton();
            this.rbOrderActionAsc = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.gbPattern = new System.Windows.Forms.GroupBox();
            this.rbRegex = new System.Windows.Forms.RadioButton();
            this.lblFileMask = new System.Windows.Forms.Label();
            this.rbWildCard = new System.Windows.Forms.RadioButton();
            this.lblSourceFolder = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblSourceFileProtocol = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.gbReadFile = new System.Windows.Forms.GroupBox();
            this.rbReadFileFileList = new System.Windows.Forms.RadioButton();
            this.rbReadFileSingle = new System.Windows.Forms.RadioButton();
            this.gbFileName = new System.Windows.Forms.GroupBox();
            this.lblFileName = new System.Windows.Forms.Label();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.lblSourceFileProtocolCaption = new System.Windows.Forms.Label();
            this.gbOrderBy.SuspendLayout();
            this.gbOrderAction.SuspendLayout();
            this.gbPattern.SuspendLayout();
            this.gbReadFile.SuspendLayout();
            this.gbFileName.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtFileMask
            // 
            resources.ApplyResources(this.txtFileMask, "txtFileMask");
            this.txtFileMask.Name = "txtFileMask";
            this.txtFileMask.Tag = "";
            // 
            // gbOrderBy
            // 
            resources.ApplyResources(this.gbOrderBy, "gbOrderBy");
            this.gbOrderBy.BackColor = System.Drawing.Color.Transparent;
            this.gbOrderBy.Controls.Add(this.rbOrderbyModifyedDate);
            this.gbOrderBy.Controls.Add(this.rbOrderbyFileName);
            this.gbOrderBy.Controls.Add(this.rbOrderbyDefault);
            this.gbOrderBy.Name = "gbOrderBy";
            this.gbOrderBy.TabStop = false;
            // 
            // rbOrderbyModifyedDate
            // 
            resources.ApplyResources(this.rbOrderbyModifyedDate, "rbOrderbyModifyedDate");
            this.rbOrderbyModifyedDate.Name = "rbOrderbyModifyedDate";
            this.rbOrderbyModifyedDate.UseVisualStyleBackColor = true;
            // 
            // rbOrderbyFileName
            // 
            resources.ApplyResources(this.rbOrderbyFileName, "rbOrderbyFileName");
            this.rbOrderbyFileName.Name = "rbOrderbyFileName";
            this.rbOrderbyFileName.UseVisualStyleBackColor = true;
            // 
            // rbOrderbyDefault
            // 
            resources.ApplyResources(this.rbOrderbyDefault, "rbOrderbyDefault");
            this.rbOrderbyDefault.Checked = true;
            this.rbOrderbyDefault.Name = "rbOrderbyDefault";
            this.rbOrderbyDefault.TabStop = true;
            this.rbOrderbyDefault.UseVisualStyleBackColor = true;
            // 
            // gbOrderAction
            // 
            resources.ApplyResources(this.gbOrderAction, "gbOrderAction");
            this.gbOrderAction.BackColor = System.Drawing.Color.Transparent;
            this.gbOrderAction.Controls.Add(this.rbOrderActionDesc);
            this.gbOrderAction.Controls.Add(this.rbOrderActionAsc);
            this.gbOrderAction.Name = "gbOrderAction";
            this.gbOrderAction.TabStop = false;
            // 
            // rbOrderActionDesc
            // 
            resources.ApplyResources(this.rbOrderActionDesc, "rbOrderActionDesc");
            this.rbOrderActionDesc.Name = "rbOrderActionDesc";
            this.rbOrderActionDesc.UseVisualStyleBackColor = true;
            // 
            // rbOrderActionAsc
            // 
            resources.ApplyResources(this.rbOrderActionAsc, "rbOrderActionAsc");
            this.rbOrderActionAsc.Checked = true;
            this.rbOrderActionAsc.Name = "rbOrderActionAsc";
            this.rbOrderActionAsc.TabStop = true;
            this.rbOrderActionAsc.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // gbPattern
            // 
            resources.ApplyResources(this.gbPattern, "gbPattern");
            this.gbPattern.BackColor = System.Drawing.Color.Transparent;
            this.gbPattern.Controls.Add(this.rbRegex);
            this.gbPattern.Controls.Add(this.lblFileMask);
            this.gbPattern.Controls.Add(this.rbWildCard);
            this.gbPattern.Controls.Add(this.txtFileMask);
            this.gbPattern.Name = "gbPattern";
            this.gbPattern.TabStop = false;
            // 
            // rbRegex
            // 
            resources.ApplyResources(this.rbRegex, "rbRegex");
            this.rbRegex.Name = "rbRegex";
            this.rbRegex.UseVisualStyleBackColor = true;
            // 
            // lblFileMask
            // 
            resources.ApplyResources(this.lblFileMask, "lblFileMask");
            this.lblFileMask.Name = "lblFileMask";
            // 
            // rbWildCard
            // 
            resources.ApplyResources(this.rbWildCard, "rbWildCard");
            this.rbWildCard.Checked = true;
            this.rbWildCard.Name = "rbWildCard";
            this.rbWildCard.TabStop = true;
            this.rbWildCard.UseVisualStyleBackColor = true;
            // 
            // lblSourceFolder
            // 
            resources.ApplyResources(this.lblSourceFolder, "lblSourceFolder");
            this.lblSourceFolder.BackColor = System.Drawing.Color.White;
            this.lblSourceFolder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSourceFolder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblSourceFolder.Name = "lblSourceFolder";
            this.lblSourceFolder.Click += new System.EventHandler(this.lblSourceFolder_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Name = "label3";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // lblSourceFileProtocol
            // 
            resources.ApplyResources(this.lblSourceFileProtocol, "lblSourceFileProtocol");
            this.lblSourceFileProtocol.BackColor = System.Drawing.Color.White;
            this.lblSourceFileProtocol.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSourceFileProtocol.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblSourceFileProtocol.Name = "lblSourceFileProtocol";
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // gbReadFile
            // 
            resources.ApplyResources(this.gbReadFile, "gbReadFile");
            this.gbReadFile.BackColor = System.Drawing.Color.Transparent;
            this.gbReadFile.Controls.Add(this.rbReadFileFileList);
            this.gbReadFile.Controls.Add(this.rbReadFileSingle);
            this.gbReadFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.gbReadFile.Name = "gbReadFile";
            this.gbReadFile.TabStop = false;
            // 
            // rbReadFileFileList
            // 
            resources.ApplyResources(this.rbReadFileFileList, "rbReadFileFileList");
            this.rbReadFileFileList.Name = "rbReadFileFileList";
            this.rbReadFileFileList.UseVisualStyleBackColor = true;
            this.rbReadFileFileList.CheckedChanged += new System.EventHandler(this.rbReadFileFileList_CheckedChanged);
            // 
            // rbReadFileSingle
            // 
            resources.ApplyResources(this.rbReadFileSingle, "rbReadFileSingle");
            this.rbReadFileSingle.Checked = true;
            this.rbReadFileSingle.Name = "rbReadFileSingle";
            this.rbReadFileSingle.TabStop = true;
            this.rbReadFileSingle.UseVisualStyleBackColor = true;
            this.rbReadFileSingle.CheckedChanged += new System.EventHandler(this.rbReadFileFileList_CheckedChanged);
            // 
            // gbFileName
            // 
            resources.ApplyResources(this.gbFileName, "gbFileName");
            this.gbFileName.BackColor = System.Drawing.Color.Transparent;
            this.gbFileName.Controls.Add(this.lblFileName);
            this.gbFileName.Controls.Add(this.txtFileName);
            this.gbFileName.Name = "gbFileName";
            this.gbFileName.TabStop = false;
            // 
            // lblFileName
            // 
            resources.ApplyResources(this.lblFileName, "lblFileName");
            this.lblFileName.Name = "lblFileName";
            // 
            // txtFileName
            // 
            resources.ApplyResources(this.txtFileName, "txtFileName");
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Tag = "";
            // 
            // pnlBackground
            // 
            resources.ApplyResources(this.pnlBackground, "pnlBackground");
            this.pnlBackground.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.panelbackground;
            this.pnlBackground.Name = "pnlBackground";
            // 
            // lblSourceFileProtocolCaption
            // 
            resources.ApplyResources(this.lblSourceFileProtocolCaption, "lblSourceFileProtocolCaption");
            this.lblSourceFileProtocolCaption.BackColor = System.Drawing.Color.Transparent;
            this.lblSourceFileProtocolCaption.Name = "lblSourceFileProtocolCaption";
            // 
            // FrmReadFileSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblSourceFileProtocolCaption);
            this.Controls.Add(this.pnlBackground);
            this.Controls.Add(this.gbFileName);
            this.Controls.Add(this.gbReadFile);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.lblSourceFileProtocol);
            this.Controls.Add(this.lblSourceFolder);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.gbPattern);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.gbOrderAction);
            this.Controls.Add(this.gbOrderBy);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmReadFileSetting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmReadFileSetting_FormClosing);
            this.gbOrderBy.ResumeLayout(false);
            this.gbOrderBy.PerformLayout();
            this.gbOrderAction.ResumeLayout(false);
            this.gbOrderAction.PerformLayout();
            this.gbPattern.ResumeLayout(false);
            this.gbPattern.PerformLayout();
            this.gbReadFile.ResumeLayout(false);
            this.gbReadFile.PerformLayout();
            this.gbFileName.ResumeLayout(false);
            this.gbFileName.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtFileMask;
        private System.Windows.Forms.GroupBox gbOrderBy;
        private System.Windows.Forms.RadioButton rbOrderbyModifyedDate;
        private System.Windows.Forms.RadioButton rbOrderbyFileName;
        private System.Windows.Forms.RadioButton rbOrderbyDefault;
        private System.Windows.Forms.GroupBox gbOrderAction;
        private System.Windows.Forms.RadioButton rbOrderActionDesc;
        private System.Windows.Forms.RadioButton rbOrderActionAsc;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.GroupBox gbPattern;
        private System.Windows.Forms.RadioButton rbRegex;
        private System.Windows.Forms.Label lblFileMask;
        private System.Windows.Forms.RadioButton rbWildCard;
        private System.Windows.Forms.Label lblSourceFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblSourceFileProtocol;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.GroupBox gbReadFile;
        private System.Windows.Forms.RadioButton rbReadFileFileList;
        private System.Windows.Forms.RadioButton rbReadFileSingle;
        private System.Windows.Forms.GroupBox gbFileName;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Panel pnlBackground;
        private System.Windows.Forms.Label lblSourceFileProtocolCaption;
    }
}
