/*
 * Event handlers for the connection form's controls. Authentication radio buttons switch which tab
 * or fields are shown, and browse buttons fill their text boxes through StudioUtils. The group
 * button opens FrmGroup modally and then reloads the group combo box, keeping the current
 * selection. Dispose releases the designer components. The class is partial, so the controls and
 * helpers used here are declared in its other parts.
 */
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Component;
using DataIntegratorStudio.Setting;
using System;
using System.Windows.Forms;

namespace DataIntegratorStudio.setting
{
    /// <summary>
    /// 接続情報登録、変更フォーム
    /// </summary>
    public partial class FrmConnection : Form
    {
        /// <summary>
        /// PostgreSQL認証方法切り替え時
        /// </summary>
        private void rbPostgreSQLBasic_CheckedChanged(object sender, EventArgs e)
        {
            // WinForms raises CheckedChanged on the button being cleared as well as the one being
            // checked, so this can run twice per switch; it reads the current state each time.
            ShowPostgreSqlConnectionInfo();
        }

        /// <summary>
        /// [ディレクトリ参照]ボタン押下時
        /// </summary>
        private void btnConfigFilePath_Click(object sender, EventArgs e)
        {
            // The chosen directory goes straight into txtFilePath; the other browse handlers below
            // do the same for their own text boxes.
            StudioUtils.OpenDirectory(this.txtFilePath);
        }

        /// <summary>
        /// 認証タイプのラジオボタンをクリックした際
        /// </summary>
        private void rbFileFileSystem_CheckedChanged(object sender, EventArgs e)
        {
            ShowFileConnectionInfo();
        }

        /// <summary>
        /// [SFTP Private Key File Path]ボタン押下時
        /// </summary>
        private void btnFileSFTPPrivateKey_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenFile(this.txtFileSFTPPrivateKey);
        }

        /// <summary>
        /// [AWS S3 Credential File Path]ボタン押下時
        /// </summary>
        private void btnFileAWSS3CredentialsFile_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenFile(this.txtFileAWSS3CredentialsFile);
        }

        /// <summary>
        /// [OCI OS Credential File Path]ボタン押下時
        /// </summary>
        private void btnFileOCIOSCredentialsFile_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenFile(this.txtFileOCIOSCredentialsFile);
        }

        /// <summary>
        /// WEB-API 認証ラジオボタン変更時
        /// </summary>
        private void rbWebAuthBasic_CheckedChanged(object sender, EventArgs e)
        {
            // 複数のラジオボタンから来るので
            var checkbox = sender as RadioButton;
            // Filters out the CheckedChanged event from the button being cleared, so the layout is
            // rebuilt once per switch, not twice.
            if (checkbox != null && checkbox.Checked)
            {
                ShowWebAuthInfo();
            }
        }

        /// <summary>
        /// WEB-API の認証情報を画面に表示
        /// </summary>
        private void ShowWebAuthInfo()
        {
            // Anonymous needs no credentials, so the whole tab control is hidden rather than
            // showing an empty tab.
            if (rbWebAuthAnonymous.Checked)
            {
                tcWebAuth.Visible = false;
            }
            else
            {
                tcWebAuth.Visible = true;
                // Tab indexes follow the radio order: Basic 0, JWT 1, API key 2, Digest 3. If none
                // is checked, the tab control is shown unchanged.
                if (rbWebAuthBasic.Checked)
                {
                    tabPageWebAuth.ShowSingleTabPage(0);
                }
                else if (rbWebAuthJWT.Checked)
                {
                    tabPageWebAuth.ShowSingleTabPage(1);
                    // The JWT tab's fields depend on a second radio pair, so they are re-synced
                    // whenever this tab is shown.
                    SetJwtVisible();
                }
                else if (rbWebAuthAPIKey.Checked)
                {
                    tabPageWebAuth.ShowSingleTabPage(2);
                }
                else if (rbWebAuthDigest.Checked)
                {
                    tabPageWebAuth.ShowSingleTabPage(3);
                }
            }
        }

        /// <summary>
        /// Saleforceの認証情報を画面に表示
        /// </summary>
        private void ShowSalesforceAuth()
        {
            // Private PEM maps to tab 0, certificate to 1 and client credentials to 2. With none
            // checked, the tabs stay as they were.
            if (rbSalesforceJWTPiivatePEM.Checked)
            {
                tabPageSalesforceAuth.ShowSingleTabPage(0);
            }
            else if (rbSalesforceJWTCertificate.Checked)
            {
                tabPageSalesforceAuth.ShowSingleTabPage(1);
            }
            else if (rbSalesforceClientCredentials.Checked)
            {
                tabPageSalesforceAuth.ShowSingleTabPage(2);
            }
        }

        private void rbWebJwtClientCredentials_CheckedChanged(object sender, EventArgs e)
        {
            SetJwtVisible();
        }

        private void SetJwtVisible()
        {
            // The client-credentials grant has no user, so username, password and the "optional"
            // labels for client ID and secret are hidden. The password grant shows them all. If
            // neither is checked, visibility is left as is.
            if(rbWebJwtClientCredentials.Checked)
            {
                lblWebAuthJwtClientIdOptional.Visible = false;
                lblWebAuthJwtClientSecretOptional.Visible = false;
                lblWebAuthJwtUsername.Visible = false;
                txtWebAuthJwtUsername.Visible = false;
                lblWebAuthJwtPassword.Visible = false;
                txtWebAuthJwtPassword.Visible = false;
            }
            else if (rbWebJwtPassword.Checked)
            {
                lblWebAuthJwtClientIdOptional.Visible = true;
                lblWebAuthJwtClientSecretOptional.Visible = true;
                lblWebAuthJwtUsername.Visible = true;
                txtWebAuthJwtUsername.Visible = true;
                lblWebAuthJwtPassword.Visible = true;
                txtWebAuthJwtPassword.Visible = true;
            }
        }

        /// <summary>
        /// Salesforce認証切り替え
        /// </summary>
        private void rbSalesforceJWTPiivatePEM_CheckedChanged(object sender, EventArgs e)
        {
            ShowSalesforceAuth();
        }

        private void btnSalesforceCertificateFile_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenFile(txtSalesforceCertificateFile);
        }

        private void btnFileGcpCsCredentialsFile_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenFile(txtFileGcpCsCredentialsFile);
        }

        /// <summary>
        /// [グループ登録]ボタン押下時
        /// </summary>
        private void btnGroupMente_Click(object sender, EventArgs e)
        {
            // ディスポーザブル　シッテルのでusingしない
            FrmGroup frmGroup = new FrmGroup();
            // Modal: the lines below run only after the group form closes.
            frmGroup.ShowDialog(this);
            if(frmGroup.EditInfo.IsDataSaved)
            {
                // 再描画　シナイト、新規登録直後が起動しない
                string groupId = GetGroupID();
                // The group ID is read before the reload, which may reset the combo box; it is
                // then selected again. This way a group added or changed in the dialog appears in
                // the list while the user's choice is kept.
                LoadGroupList();
                StudioUtils.SetComboBoxValue(this.cbGroup, groupId);
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is released here
            // after EditInfo has been read.
            frmGroup.Dispose();
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the designer-created non-control components; it is disposed only on
            // the managed path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
