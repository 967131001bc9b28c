/*
 * Edits how a table mapping reads its source files: one named file or a name pattern, wildcard or
 * regex matching, the sort key and the sort direction. SetFileSettingDetail fills the controls
 * from a table mapping and its connection, then stores a snapshot built by GetReadFileSetting.
 * GetReadFileSetting is the one place where the controls are turned back into a new
 * ReadFileSetting, and the OK, Test and closing paths all use it. On closing, the current controls
 * are compared with the snapshot, and the user is asked whether to save unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using DataIntegratorCommon.Utils;
using CommonEnums = DataIntegratorCommon.Common.CommonEnums;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmReadFileSetting : Form
    {
        /// <summary>
        /// Set at the end of SetFileSettingDetail to the setting object passed in, not to the
        /// edited values. While it is still null, CheckInput skips all validation.
        /// </summary>
        public ReadFileSetting ReadFileSettingFrom = null;
        /// <summary>
        /// Baseline for IsDataEdited. SetFileSettingDetail must set it before the form closes,
        /// because IsDataEdited calls ToString on it.
        /// </summary>
        private ReadFileSetting SavedReadFileSettingFrom = null;
        /// <summary>
        /// A clone of the mapping. btnTest_Click reads its ConnectionIDFrom, and single-file mode
        /// takes its TableNameFrom as the initial file name.
        /// </summary>
        private TableMappingSetting CurrentTableMappingSetting;
        
        public FrmReadFileSetting()
        {
            InitializeComponent();
            
            // Runs after InitializeComponent because it moves and reorders controls created there.
            IniComponentsValue();
        }

        public void SetFileSettingDetail(TableMappingSetting tableMappingSetting)
        {
            CurrentTableMappingSetting = tableMappingSetting.Clone();

            ConnectionTaskSetting connectionSetting = new ConnectionTaskSetting();
            // If no connection matches the ID, both location labels keep their designer text and
            // the rest of the loading still runs.
            if (DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList,
                tableMappingSetting.ConnectionIDFrom, ref connectionSetting))
            {
                string fileFolder = string.Empty;
                string protocolText = string.Empty;
                // ファイル種類毎に設定ファイルの場所を取得
                if (connectionSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
                {
                    fileFolder = connectionSetting.FileStorageConfig.File_FilePath;
                    lblSourceFileProtocol.Visible = false;
                    lblSourceFileProtocolCaption.Visible = false;
                }else if (connectionSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP)
                {
                    protocolText = "ftp://" + connectionSetting.FileStorageConfig.File_FtpSetting.FTP_HOST;
                    fileFolder = connectionSetting.FileStorageConfig.File_FtpSetting.FTP_FOLDER;
                }else if (connectionSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP)
                {
                    protocolText = "sftp://" + connectionSetting.FileStorageConfig.File_SshSetting.SSH_HOST;
                    fileFolder = connectionSetting.FileStorageConfig.File_SshSetting.SSH_FOLDER;
                }else if (connectionSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3)
                {
                    protocolText = "s3://" + connectionSetting.FileStorageConfig.File_AwsS3Setting.BucketName;
                    fileFolder = connectionSetting.FileStorageConfig.File_AwsS3Setting.FolderName;
                }else if (connectionSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS)
                {
                    protocolText = "OCI Object Storage > " + connectionSetting.FileStorageConfig.File_OciOsSetting.BucketName;
                    fileFolder = connectionSetting.FileStorageConfig.File_OciOsSetting.FolderName;
                }else if (connectionSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS)
                {
                    protocolText = "GCP Cloud Storage > " + connectionSetting.FileStorageConfig.File_GcpCloudStorageSetting.BucketName;
                    fileFolder = connectionSetting.FileStorageConfig.File_GcpCloudStorageSetting.FolderName;
                }else if (connectionSetting.FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
                {
                    protocolText = "Azure Blob Storage > " + connectionSetting.FileStorageConfig.File_AzureBlobStorageSetting.ContainerName;
                    fileFolder = connectionSetting.FileStorageConfig.File_AzureBlobStorageSetting.FolderName;
                }
                
                lblSourceFileProtocol.Text = protocolText;
                lblSourceFolder.Text = fileFolder;
            }

            ReadFileSetting readFileSetting = tableMappingSetting.ReadFileSettingFrom;
            // In single-file mode the file name comes from the mapping's TableNameFrom, not from
            // FileMask, and the mask box stays empty.
            if (readFileSetting.ReadFileListType == CommonEnums.FileListType.SingleFile)
            {
                rbReadFileSingle.Checked = true;
                txtFileName.Text = CurrentTableMappingSetting.TableNameFrom;
            }
            else
            {
                rbReadFileFileList.Checked = true;
                txtFileMask.Text = readFileSetting.FileMask;
            }
            if (readFileSetting.ReadFileNameSearchPattern == CommonEnums.FileNameSearchPattern.WildCard)
            {
                rbWildCard.Checked = true;
            }
            else
            {
                rbRegex.Checked = true;
            }

            // Any sort value other than Default or FileName selects the modified-date button.
            if (readFileSetting.ReadFileSortBy == CommonEnums.FileSortBy.Default)
            {
                rbOrderbyDefault.Checked = true;
            }
            else if (readFileSetting.ReadFileSortBy == CommonEnums.FileSortBy.FileName)
            {
                rbOrderbyFileName.Checked = true;
            }
            else
            {
                rbOrderbyModifyedDate.Checked = true;
            }

            if (readFileSetting.ReadFileSortAction == CommonEnums.FileSortAction.ASC)
            {
                rbOrderActionAsc.Checked = true;
            }
            else
            {
                rbOrderActionDesc.Checked = true;
            }

            // Called directly because setting Checked on a button that is already checked does not
            // raise CheckedChanged. rbReadFileSingle starts out checked in the designer.
            SetGroupBoxVisible();

            ReadFileSettingFrom = readFileSetting;
            // The snapshot is taken from the filled controls, not from the stored setting. Both
            // sides of the later comparison therefore come from the controls, and loading alone
            // never counts as an edit.
            SavedReadFileSettingFrom = GetReadFileSetting();
        }

        // 修正の有無
        private bool IsDataEdited()
        {
            // Edits are detected by comparing ToString output, so only fields that
            // ReadFileSetting.ToString includes are compared.
            return GetReadFileSetting().ToString() != SavedReadFileSettingFrom.ToString();
        }

        /// <summary>
        /// Returns a new object on each call. FileMask is taken from the file name box in
        /// single-file mode and from the mask box in pattern mode. The match and sort choices are
        /// recorded even while their group boxes are hidden.
        /// </summary>
        public ReadFileSetting GetReadFileSetting()
        {
            ReadFileSetting readFileSetting = new ReadFileSetting();
            if (rbReadFileSingle.Checked)
            {
                readFileSetting.ReadFileListType = CommonEnums.FileListType.SingleFile;
                readFileSetting.FileMask = txtFileName.Text;
            }
            else
            {
                readFileSetting.ReadFileListType = CommonEnums.FileListType.FilePattern;
                readFileSetting.FileMask = txtFileMask.Text;
            }

            if (rbWildCard.Checked)
            {
                readFileSetting.ReadFileNameSearchPattern = CommonEnums.FileNameSearchPattern.WildCard;
            }
            else
            {
                readFileSetting.ReadFileNameSearchPattern = CommonEnums.FileNameSearchPattern.Regex;
            }
            if (rbOrderbyDefault.Checked)
            {
                readFileSetting.ReadFileSortBy = CommonEnums.FileSortBy.Default;
            }
            else if (rbOrderbyFileName.Checked)
            {
                readFileSetting.ReadFileSortBy = CommonEnums.FileSortBy.FileName;
            }
            else
            {
                // Reached only when modified date is checked, which is stored as UpdateDatetime.
                readFileSetting.ReadFileSortBy = CommonEnums.FileSortBy.UpdateDatetime;
            }
            if (rbOrderActionAsc.Checked)
            {
                readFileSetting.ReadFileSortAction = CommonEnums.FileSortAction.ASC;
            }
            else
            {
                readFileSetting.ReadFileSortAction = CommonEnums.FileSortAction.DESC;
            }

            return readFileSetting;
        }

        private void label3_Click(object sender, EventArgs e)
        {
        }

        private void lblSourceFolder_Click(object sender, EventArgs e)
        {
        }

        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultForm(this, true);

            // The panel is 1080 pixels wide and centred horizontally. For example, a 1200-pixel
            // form gives Left = 60, and a form narrower than 1080 gives a negative Left.
            pnlBackground.Parent = this;
            pnlBackground.Width = 1080;
            pnlBackground.Left = (this.Width - pnlBackground.Width) /2;
            pnlBackground.Top = 0;
            pnlBackground.Height = this.Height;
            // Sent to the back so the group boxes stay drawn over the background.
            pnlBackground.SendToBack();
            pnlBackground.Visible = true;

            gbPattern.BringToFront();
            gbOrderBy.BringToFront();
            gbOrderAction.BringToFront();
            gbFileName.BringToFront();
            // gbFileName takes gbPattern's place, because SetGroupBoxVisible shows only one of the
            // two at a time.
            gbFileName.Location = gbPattern.Location;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // 入力チェック
            if (!CheckInput())
            {
                return;
            }

            // The snapshot is replaced before Close so that FormClosing finds no edits and does
            // not prompt.
            SavedReadFileSettingFrom = GetReadFileSetting().Clone();
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private bool CheckInput()
        {
            if (ReadFileSettingFrom == null)
            {
                return true;
            }

            // The copy is used only in pattern mode, where it supplies the search mode and mask
            // for the trial match.
            ReadFileSetting readFileSettingCopy = GetReadFileSetting().Clone();
            string errMsg = string.Empty;
            if (rbReadFileSingle.Checked)
            {
                // IsTextBoxEntried is given the message built from the label text. A false result
                // stops validation at the first empty field.
                if (!StudioUtils.IsTextBoxEntried(txtFileName, string.Format(Resources.MsgNotInput, lblFileName.Text)))
                {
                    return false;
                }
            }
            else if (rbReadFileFileList.Checked)
            {
                if (!StudioUtils.IsTextBoxEntried(txtFileMask, string.Format(Resources.MsgNotInput, lblFileMask.Text)))
                {
                    return false;
                }

                // ファイル名チェック
                DataIntegratorUtils.isFileNameTarget("test.txt",
                    readFileSettingCopy.ReadFileNameSearchPattern, readFileSettingCopy.FileMask, ref errMsg);
                if (errMsg != string.Empty)
                {
                    StudioUtils.ShowErrorMsg(errMsg);
                    txtFileMask.Focus();

                    return false;
                }
            }

            return true;
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            try
            {
                // SetBusy(false) runs in the catch and again after it, so the busy state is
                // cleared on both success and failure.
                StudioUtils.SetBusy(this, true);

                ConnectionTaskSetting connectionSetting = new ConnectionTaskSetting();
                // Uses the connection of the mapping passed to SetFileSettingDetail. If no
                // connection matches, nothing is shown.
                if (DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList,
                    CurrentTableMappingSetting.ConnectionIDFrom, ref connectionSetting))
                {
                    ConnectionTask task = new ConnectionTask(connectionSetting, StudioUtils.SystemSettings);
                    ReadFileSetting readFileSetting = GetReadFileSetting().Clone();
                    // Lists files using the current, possibly unsaved, control values rather than
                    // the stored setting.
                    GardetraFileInfo[] fileListInfo = task.DbAccess.GetFileInfoList(readFileSetting);
                    StudioUtils.ShowTargetFileListInfo(fileListInfo);
                }
            }
            catch (Exception exception)
            {
                StudioUtils.SetBusy(this, false);
                StudioUtils.ShowErrorMsg(exception.Message);
            }

            StudioUtils.SetBusy(this, false);
        }

        private void rbReadFileFileList_CheckedChanged(object sender, EventArgs e)
        {
            // Both read-mode buttons share this handler, so one switch raises it twice. That is
            // harmless because SetGroupBoxVisible only copies the check states.
            SetGroupBoxVisible();
        }

        private void SetGroupBoxVisible()
        {
            // The pattern, sort and Test controls apply only to pattern mode, and the file name
            // box only to single-file mode.
            gbPattern.Visible = rbReadFileFileList.Checked;
            gbOrderBy.Visible = rbReadFileFileList.Checked;
            gbOrderAction.Visible = rbReadFileFileList.Checked;
            gbFileName.Visible = rbReadFileSingle.Checked;
            btnTest.Enabled = rbReadFileFileList.Checked;
        }

        private void FrmReadFileSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 未保存の時、キャンセルは否を促すメッセージボックスを表示
            if (IsDataEdited())
            {
                // Cancel keeps the form open. Yes validates the input and closes with OK only if
                // it passes. No closes with whatever DialogResult is already set.
                DialogResult msgResult = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);
                if (msgResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }

                if (msgResult == DialogResult.Yes)
                {
                    if (CheckInput())
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        // Invalid input on Yes keeps the form open so the user can correct it.
                        // CheckInput has already shown the error message and set the focus.
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
