namespace DataIntegratorStudio.Tools {
    partial class FrmMappingDetailView {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMappingDetailView));
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnExit = new System.Windows.Forms.Button();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSyncSalesforceID = new System.Windows.Forms.Label();
            this.lblSaveResultFile = new System.Windows.Forms.Label();
            this.lblSalesforceDataUpdate = new System.Windows.Forms.Label();
            this.lblExeSqlBeforeLoadIntoStagingTable = new System.Windows.Forms.Label();
            this.lblCreateStagingTableComment = new System.Windows.Forms.Label();
            this.lblJsonFile = new System.Windows.Forms.Label();
            this.lblRetrievalMode = new System.Windows.Forms.Label();
            this.lblLoadIntoStagingTable = new System.Windows.Forms.Label();
            this.lblTruncateStagingTable = new System.Windows.Forms.Label();
            this.lblCreateStagingTable = new System.Windows.Forms.Label();
            this.lblFileBackupSystemFolder = new System.Windows.Forms.Label();
            this.lblFileBackup = new System.Windows.Forms.Label();
            this.lblSameFolder = new System.Windows.Forms.Label();
            this.lblFileOperationFile = new System.Windows.Forms.Label();
            this.lblFileOperationFolder = new System.Windows.Forms.Label();
            this.lblMailSubject = new System.Windows.Forms.Label();
            this.lblMailTemplate = new System.Windows.Forms.Label();
            this.lblSendMail = new System.Windows.Forms.Label();
            this.lblFileTreatment = new System.Windows.Forms.Label();
            this.lblExeSql = new System.Windows.Forms.Label();
            this.lblDetail = new System.Windows.Forms.Label();
            this.lblColumn = new System.Windows.Forms.Label();
            this.lblMappinpID = new System.Windows.Forms.Label();
            this.lblDataDelete = new System.Windows.Forms.Label();
            this.lblOnSuccess = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.lblFileExport = new System.Windows.Forms.Label();
            this.lblOnFailure = new System.Windows.Forms.Label();
            this.lblDropStaging = new System.Windows.Forms.Label();
            this.lblTargetPostDetail = new System.Windows.Forms.Label();
            this.lblDataUpdate = new System.Windows.Forms.Label();
            this.lblTargetPreDetail = new System.Windows.Forms.Label();
            this.lblCreatelandLoadIntoStagingTable = new System.Windows.Forms.Label();
            this.lblOnNoData = new System.Windows.Forms.Label();
            this.lblSourcePostDetail = new System.Windows.Forms.Label();
            this.lblExtract = new System.Windows.Forms.Label();
            this.lblSourcePreDetail = new System.Windows.Forms.Label();
            this.lblDataUpdateMode = new System.Windows.Forms.Label();
            this.lblExcelFile = new System.Windows.Forms.Label();
            this.lblCsvFile = new System.Windows.Forms.Label();
            this.lblCustomSql = new System.Windows.Forms.Label();
            this.lblTable = new System.Windows.Forms.Label();
            this.lblTarget = new System.Windows.Forms.Label();
            this.lblSource = new System.Windows.Forms.Label();
            this.lblConnection = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.lblMappingName = new System.Windows.Forms.Label();
            this.pnlBottom.SuspendLayout();
            this.panel1.SuspendLayout();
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
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.Name = "webBrowser1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblSyncSalesforceID);
            this.panel1.Controls.Add(this.lblSaveResultFile);
            this.panel1.Controls.Add(this.lblSalesforceDataUpdate);
            this.panel1.Controls.Add(this.lblExeSqlBeforeLoadIntoStagingTable);
            this.panel1.Controls.Add(this.lblCreateStagingTableComment);
            this.panel1.Controls.Add(this.lblJsonFile);
            this.panel1.Controls.Add(this.lblRetrievalMode);
            this.panel1.Controls.Add(this.lblLoadIntoStagingTable);
            this.panel1.Controls.Add(this.lblTruncateStagingTable);
            this.panel1.Controls.Add(this.lblCreateStagingTable);
            this.panel1.Controls.Add(this.lblFileBackupSystemFolder);
            this.panel1.Controls.Add(this.lblFileBackup);
            this.panel1.Controls.Add(this.lblSameFolder);
            this.panel1.Controls.Add(this.lblFileOperationFile);
            this.panel1.Controls.Add(this.lblFileOperationFolder);
            this.panel1.Controls.Add(this.lblMailSubject);
            this.panel1.Controls.Add(this.lblMailTemplate);
            this.panel1.Controls.Add(this.lblSendMail);
            this.panel1.Controls.Add(this.lblFileTreatment);
            this.panel1.Controls.Add(this.lblExeSql);
            this.panel1.Controls.Add(this.lblDetail);
            this.panel1.Controls.Add(this.lblColumn);
            this.panel1.Controls.Add(this.lblMappinpID);
            this.panel1.Controls.Add(this.lblDataDelete);
            this.panel1.Controls.Add(this.lblOnSuccess);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.lblFileExport);
            this.panel1.Controls.Add(this.lblOnFailure);
            this.panel1.Controls.Add(this.lblDropStaging);
            this.panel1.Controls.Add(this.lblTargetPostDetail);
            this.panel1.Controls.Add(this.lblDataUpdate);
            this.panel1.Controls.Add(this.lblTargetPreDetail);
            this.panel1.Controls.Add(this.lblCreatelandLoadIntoStagingTable);
            this.panel1.Controls.Add(this.lblOnNoData);
            this.panel1.Controls.Add(this.lblSourcePostDetail);
            this.panel1.Controls.Add(this.lblExtract);
            this.panel1.Controls.Add(this.lblSourcePreDetail);
            this.panel1.Controls.Add(this.lblDataUpdateMode);
            this.panel1.Controls.Add(this.lblExcelFile);
            this.panel1.Controls.Add(this.lblCsvFile);
            this.panel1.Controls.Add(this.lblCustomSql);
            this.panel1.Controls.Add(this.lblTable);
            this.panel1.Controls.Add(this.lblTarget);
            this.panel1.Controls.Add(this.lblSource);
            this.panel1.Controls.Add(this.lblConnection);
            this.panel1.Controls.Add(this.lblDescription);
            this.panel1.Controls.Add(this.lblMappingName);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lblSyncSalesforceID
            // 
            this.lblSyncSalesforceID.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblSyncSalesforceID, "lblSyncSalesforceID");
            this.lblSyncSalesforceID.Name = "lblSyncSalesforceID";
            // 
            // lblSaveResultFile
            // 
            this.lblSaveResultFile.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblSaveResultFile, "lblSaveResultFile");
            this.lblSaveResultFile.Name = "lblSaveResultFile";
            // 
            // lblSalesforceDataUpdate
            // 
            this.lblSalesforceDataUpdate.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblSalesforceDataUpdate, "lblSalesforceDataUpdate");
            this.lblSalesforceDataUpdate.Name = "lblSalesforceDataUpdate";
            // 
            // lblExeSqlBeforeLoadIntoStagingTable
            // 
            this.lblExeSqlBeforeLoadIntoStagingTable.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblExeSqlBeforeLoadIntoStagingTable, "lblExeSqlBeforeLoadIntoStagingTable");
            this.lblExeSqlBeforeLoadIntoStagingTable.Name = "lblExeSqlBeforeLoadIntoStagingTable";
            // 
            // lblCreateStagingTableComment
            // 
            this.lblCreateStagingTableComment.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblCreateStagingTableComment, "lblCreateStagingTableComment");
            this.lblCreateStagingTableComment.Name = "lblCreateStagingTableComment";
            // 
            // lblJsonFile
            // 
            resources.ApplyResources(this.lblJsonFile, "lblJsonFile");
            this.lblJsonFile.Name = "lblJsonFile";
            this.lblJsonFile.Tag = "";
            // 
            // lblRetrievalMode
            // 
            resources.ApplyResources(this.lblRetrievalMode, "lblRetrievalMode");
            this.lblRetrievalMode.Name = "lblRetrievalMode";
            this.lblRetrievalMode.Tag = "";
            // 
            // lblLoadIntoStagingTable
            // 
            this.lblLoadIntoStagingTable.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblLoadIntoStagingTable, "lblLoadIntoStagingTable");
            this.lblLoadIntoStagingTable.Name = "lblLoadIntoStagingTable";
            // 
            // lblTruncateStagingTable
            // 
            this.lblTruncateStagingTable.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblTruncateStagingTable, "lblTruncateStagingTable");
            this.lblTruncateStagingTable.Name = "lblTruncateStagingTable";
            // 
            // lblCreateStagingTable
            // 
            this.lblCreateStagingTable.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblCreateStagingTable, "lblCreateStagingTable");
            this.lblCreateStagingTable.Name = "lblCreateStagingTable";
            // 
            // lblFileBackupSystemFolder
            // 
            this.lblFileBackupSystemFolder.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblFileBackupSystemFolder, "lblFileBackupSystemFolder");
            this.lblFileBackupSystemFolder.Name = "lblFileBackupSystemFolder";
            // 
            // lblFileBackup
            // 
            this.lblFileBackup.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblFileBackup, "lblFileBackup");
            this.lblFileBackup.Name = "lblFileBackup";
            // 
            // lblSameFolder
            // 
            resources.ApplyResources(this.lblSameFolder, "lblSameFolder");
            this.lblSameFolder.Name = "lblSameFolder";
            // 
            // lblFileOperationFile
            // 
            resources.ApplyResources(this.lblFileOperationFile, "lblFileOperationFile");
            this.lblFileOperationFile.Name = "lblFileOperationFile";
            // 
            // lblFileOperationFolder
            // 
            resources.ApplyResources(this.lblFileOperationFolder, "lblFileOperationFolder");
            this.lblFileOperationFolder.Name = "lblFileOperationFolder";
            // 
            // lblMailSubject
            // 
            this.lblMailSubject.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblMailSubject, "lblMailSubject");
            this.lblMailSubject.Name = "lblMailSubject";
            // 
            // lblMailTemplate
            // 
            this.lblMailTemplate.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblMailTemplate, "lblMailTemplate");
            this.lblMailTemplate.Name = "lblMailTemplate";
            // 
            // lblSendMail
            // 
            this.lblSendMail.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblSendMail, "lblSendMail");
            this.lblSendMail.Name = "lblSendMail";
            // 
            // lblFileTreatment
            // 
            this.lblFileTreatment.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblFileTreatment, "lblFileTreatment");
            this.lblFileTreatment.Name = "lblFileTreatment";
            // 
            // lblExeSql
            // 
            this.lblExeSql.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblExeSql, "lblExeSql");
            this.lblExeSql.Name = "lblExeSql";
            // 
            // lblDetail
            // 
            resources.ApplyResources(this.lblDetail, "lblDetail");
            this.lblDetail.Name = "lblDetail";
            this.lblDetail.Tag = "";
            // 
            // lblColumn
            // 
            resources.ApplyResources(this.lblColumn, "lblColumn");
            this.lblColumn.Name = "lblColumn";
            this.lblColumn.Tag = "";
            // 
            // lblMappinpID
            // 
            resources.ApplyResources(this.lblMappinpID, "lblMappinpID");
            this.lblMappinpID.Name = "lblMappinpID";
            // 
            // lblDataDelete
            // 
            this.lblDataDelete.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblDataDelete, "lblDataDelete");
            this.lblDataDelete.Name = "lblDataDelete";
            // 
            // lblOnSuccess
            // 
            this.lblOnSuccess.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblOnSuccess, "lblOnSuccess");
            this.lblOnSuccess.Name = "lblOnSuccess";
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            this.label12.UseWaitCursor = true;
            // 
            // lblFileExport
            // 
            this.lblFileExport.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblFileExport, "lblFileExport");
            this.lblFileExport.Name = "lblFileExport";
            // 
            // lblOnFailure
            // 
            this.lblOnFailure.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblOnFailure, "lblOnFailure");
            this.lblOnFailure.Name = "lblOnFailure";
            // 
            // lblDropStaging
            // 
            this.lblDropStaging.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblDropStaging, "lblDropStaging");
            this.lblDropStaging.Name = "lblDropStaging";
            // 
            // lblTargetPostDetail
            // 
            this.lblTargetPostDetail.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblTargetPostDetail, "lblTargetPostDetail");
            this.lblTargetPostDetail.Name = "lblTargetPostDetail";
            // 
            // lblDataUpdate
            // 
            this.lblDataUpdate.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblDataUpdate, "lblDataUpdate");
            this.lblDataUpdate.Name = "lblDataUpdate";
            // 
            // lblTargetPreDetail
            // 
            this.lblTargetPreDetail.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblTargetPreDetail, "lblTargetPreDetail");
            this.lblTargetPreDetail.Name = "lblTargetPreDetail";
            // 
            // lblCreatelandLoadIntoStagingTable
            // 
            this.lblCreatelandLoadIntoStagingTable.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblCreatelandLoadIntoStagingTable, "lblCreatelandLoadIntoStagingTable");
            this.lblCreatelandLoadIntoStagingTable.Name = "lblCreatelandLoadIntoStagingTable";
            // 
            // lblOnNoData
            // 
            this.lblOnNoData.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblOnNoData, "lblOnNoData");
            this.lblOnNoData.Name = "lblOnNoData";
            // 
            // lblSourcePostDetail
            // 
            this.lblSourcePostDetail.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblSourcePostDetail, "lblSourcePostDetail");
            this.lblSourcePostDetail.Name = "lblSourcePostDetail";
            // 
            // lblExtract
            // 
            this.lblExtract.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblExtract, "lblExtract");
            this.lblExtract.Name = "lblExtract";
            // 
            // lblSourcePreDetail
            // 
            this.lblSourcePreDetail.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblSourcePreDetail, "lblSourcePreDetail");
            this.lblSourcePreDetail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lblSourcePreDetail.Name = "lblSourcePreDetail";
            // 
            // lblDataUpdateMode
            // 
            resources.ApplyResources(this.lblDataUpdateMode, "lblDataUpdateMode");
            this.lblDataUpdateMode.Name = "lblDataUpdateMode";
            this.lblDataUpdateMode.Tag = "";
            // 
            // lblExcelFile
            // 
            resources.ApplyResources(this.lblExcelFile, "lblExcelFile");
            this.lblExcelFile.Name = "lblExcelFile";
            this.lblExcelFile.Tag = "";
            // 
            // lblCsvFile
            // 
            resources.ApplyResources(this.lblCsvFile, "lblCsvFile");
            this.lblCsvFile.Name = "lblCsvFile";
            this.lblCsvFile.Tag = "";
            // 
            // lblCustomSql
            // 
            resources.ApplyResources(this.lblCustomSql, "lblCustomSql");
            this.lblCustomSql.Name = "lblCustomSql";
            this.lblCustomSql.Tag = "";
            // 
            // lblTable
            // 
            resources.ApplyResources(this.lblTable, "lblTable");
            this.lblTable.Name = "lblTable";
            this.lblTable.Tag = "";
            // 
            // lblTarget
            // 
            resources.ApplyResources(this.lblTarget, "lblTarget");
            this.lblTarget.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.lblTarget.Name = "lblTarget";
            // 
            // lblSource
            // 
            resources.ApplyResources(this.lblSource, "lblSource");
            this.lblSource.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(44)))), ((int)(((byte)(68)))), ((int)(((byte)(80)))));
            this.lblSource.Name = "lblSource";
            // 
            // lblConnection
            // 
            resources.ApplyResources(this.lblConnection, "lblConnection");
            this.lblConnection.Name = "lblConnection";
            this.lblConnection.Tag = "";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // lblMappingName
            // 
            resources.ApplyResources(this.lblMappingName, "lblMappingName");
            this.lblMappingName.Name = "lblMappingName";
            // 
            // FrmMappingDetailView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.pnlBottom);
            this.Name = "FrmMappingDetailView";
            this.pnlBottom.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblMappingName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Label lblConnection;
        private System.Windows.Forms.Label lblSource;
        private System.Windows.Forms.Label lblTarget;
        private System.Windows.Forms.Label lblTable;
        private System.Windows.Forms.Label lblCustomSql;
        private System.Windows.Forms.Label lblCsvFile;
        private System.Windows.Forms.Label lblExcelFile;
        private System.Windows.Forms.Label lblDataUpdateMode;
        private System.Windows.Forms.Label lblSourcePreDetail;
        private System.Windows.Forms.Label lblExtract;
        private System.Windows.Forms.Label lblSourcePostDetail;
        private System.Windows.Forms.Label lblOnNoData;
        private System.Windows.Forms.Label lblCreatelandLoadIntoStagingTable;
        private System.Windows.Forms.Label lblTargetPreDetail;
        private System.Windows.Forms.Label lblDataUpdate;
        private System.Windows.Forms.Label lblTargetPostDetail;
        private System.Windows.Forms.Label lblDropStaging;
        private System.Windows.Forms.Label lblOnFailure;
        private System.Windows.Forms.Label lblFileExport;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lblOnSuccess;
        private System.Windows.Forms.Label lblDataDelete;
        private System.Windows.Forms.Label lblMappinpID;
        private System.Windows.Forms.Label lblColumn;
        private System.Windows.Forms.Label lblDetail;
        private System.Windows.Forms.Label lblSendMail;
        private System.Windows.Forms.Label lblFileTreatment;
        private System.Windows.Forms.Label lblExeSql;
        private System.Windows.Forms.Label lblMailTemplate;
        private System.Windows.Forms.Label lblMailSubject;
        private System.Windows.Forms.Label lblFileOperationFile;
        private System.Windows.Forms.Label lblFileOperationFolder;
        private System.Windows.Forms.Label lblSameFolder;
        private System.Windows.Forms.Label lblFileBackup;
        private System.Windows.Forms.Label lblFileBackupSystemFolder;
        private System.Windows.Forms.Label lblLoadIntoStagingTable;
        private System.Windows.Forms.Label lblTruncateStagingTable;
        private System.Windows.Forms.Label lblCreateStagingTable;
        private System.Windows.Forms.Label lblRetrievalMode;
        private System.Windows.Forms.Label lblJsonFile;
        private System.Windows.Forms.Label lblCreateStagingTableComment;
        private System.Windows.Forms.Label lblExeSqlBeforeLoadIntoStagingTable;
        private System.Windows.Forms.Label lblSyncSalesforceID;
        private System.Windows.Forms.Label lblSaveResultFile;
        private System.Windows.Forms.Label lblSalesforceDataUpdate;
    }
}
