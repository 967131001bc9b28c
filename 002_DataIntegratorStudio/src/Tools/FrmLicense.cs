/*
 * Shows a license as a certificate panel and lets the user load a replacement from a .lic file,
 * register it, or save the panel as a JPEG. The constructor renders StudioUtils.CurrentLicense and
 * keeps a clone of it in CurrentLicense. btnOpen_Click swaps in a license read from disk and
 * redraws the panel. SaveData writes CurrentLicense to the license file and the worker basic
 * setting, then publishes it back to StudioUtils.CurrentLicense. On closing, the string forms of
 * the two licenses are compared to decide whether to ask about unsaved changes.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LicenseEdition = DataIntegratorCommon.Common.CommonEnums.LicenseEdition;

namespace DataIntegratorStudio.Tools
{
    /// <summary>
    /// 機能名: ライセンス編集
    /// 
    /// [Summary]
    /// SimpleDataIntegratorStudioライセンス編集する
    /// インターフェイス定義
    /// 
    /// [Note]
    /// </summary>
    public partial class FrmLicense : Form
    {
        #region メンバー変数 

        /// <summary>
        /// Set to true only after SaveData succeeds, so the caller can read it once the form closes
        /// to learn that StudioUtils.CurrentLicense was replaced.
        /// </summary>
        public bool IsLicenseUpdated = false;

        //現在編集中のライセンス
        LicenseSetting CurrentLicense = null;


        #endregion
        #region コンストラクタ

        public FrmLicense()
        {
            InitializeComponent();
            ShowLicense(StudioUtils.CurrentLicense);
            // A clone is kept so that later changes to CurrentLicense are not made on the shared
            // object; IsDataEdited then starts out comparing equal string forms.
            CurrentLicense = StudioUtils.CurrentLicense.Clone();
        }

        /// <summary>
        /// 画面表示する
        /// </summary>
        /// <param name="licenseSetting"></param>
        private void ShowLicense(LicenseSetting licenseSetting)
        {
            StudioUtils.SetDefaultForm(this, true);

            lblEdition.Text = licenseSetting.Edition.ToString() + " Edition";
            lblLicenseNo.Text = "No. " + licenseSetting.LicenseNo;
            lblTotalLicense.Text =  "Total Licenses : " + licenseSetting.TotalLicenses.ToString();
            lblLicensee.Text = licenseSetting.Licensee;
            lblTerm.Text = string.Format("From  {0} To {1} ", licenseSetting.SubscriptionPeriodFrom.ToShortDateString()
                                    ,licenseSetting.SubscriptionPeriodTo.ToShortDateString());
            lblIssueDate.Text = licenseSetting.IssueDate.ToShortDateString();
            lblComment.Text = licenseSetting.Comment;

            // The red expired banner appears whenever IsValid is false, for the startup license
            // and for a license just loaded from a file alike.
            lblExpired.Visible = !(licenseSetting.IsValid);

            // Only Standard and Enterprise get the full certificate background; every other
            // edition falls back to the free image.
            if (licenseSetting.Edition == LicenseEdition.Standard
                || licenseSetting.Edition == LicenseEdition.Enterprise)
            {
                pnlCertificate.BackgroundImage = Resources.certificate;
            }
            else
            {
                pnlCertificate.BackgroundImage = Resources.certificatefree;
            }

            //接続数設定
            var connectionCountLimit = DataIntegratorUtils.GetConnectionCountLimit(licenseSetting);
            // Shows the current count against the limit of the license being displayed, e.g. 3
            // connections with a limit of 5 gives "3 / 5". The counts come from the global
            // StudioUtils lists, not from the license.
            lblConnectionsCount.Text = StudioUtils.ConnectionSettingList.Count.ToString() + " / " + connectionCountLimit.ToString();
            this.SetInvalidLable(lblConnectionsCount, DataIntegratorUtils.IsConnetcionCountOverLimit(StudioUtils.ConnectionSettingList.Count, licenseSetting));


            //マッピング数設定
            var mappingCountLimit = DataIntegratorUtils.GetMappingCountLimit(licenseSetting);
            lblMappingsCount.Text = StudioUtils.TableMappingSettingList.Count.ToString() + " / " + mappingCountLimit.ToString();
            this.SetInvalidLable(lblMappingsCount, DataIntegratorUtils.IsMappingCountOverLimit(StudioUtils.TableMappingSettingList.Count, licenseSetting));
        }

        /// <summary>
        /// 上限を超えている場合は強調表示する
        /// </summary>
        /// <param name="lbl"></param>
        /// <param name="isInvalid"></param>
        private void SetInvalidLable(Label lbl,bool isInvalid)
        {
            // Both branches set both colours, so a label shown as over the limit goes back to
            // normal when the form is redrawn for a license with a higher limit.
            if (isInvalid)
            {
                lbl.ForeColor = Color.White;
                lbl.BackColor = Color.Red;

            }
            else
            {
                lbl.ForeColor = SystemColors.ControlText;
                lbl.BackColor = Color.FromArgb(247, 247, 247);
            }
        }

        #endregion
        #region プライベート関数

        /// <summary>
        /// データが修正されたどうかを確認する
        /// </summary>
        private bool IsDataEdited()
        {
            // Compares string forms rather than references. After SaveData both fields point to
            // the same object, so closing no longer prompts.
            return (CurrentLicense.ToString() != StudioUtils.CurrentLicense.ToString());
        }

        #endregion
        #region 画面内部動作

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region 認証番号とライセンスファイルを指定する
        private void btnLicenseFile_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenFile(txtLicenseFile, "License File|*.lic");
        }
        
        private void txtLicenseNo_TextChanged(object sender, EventArgs e)
        {

            //認証番号が入力して、認証ファイルが指定した場合「認証」ボタンを使用可能にする
            bool isValid = (txtLicenseNo.Text.Length == txtLicenseNo.MaxLength);
            // Both text boxes share this handler. The file controls unlock only when the license
            // number is exactly MaxLength characters long; one character short disables them.
            txtLicenseFile.Enabled = isValid;
            btnLicenseFile.Enabled = isValid;

            // This depends only on the file existing, whatever the license number's length.
            btnOpen.Enabled = File.Exists(txtLicenseFile.Text);

            // Registration is only turned back on by a successful btnOpen_Click, so editing either
            // field after a load forces the file to be opened again whenever it no longer exists.
            if (!btnOpen.Enabled)
            {
                btnRegistrate.Enabled = false;
            }
        }
        #endregion
        private void btnOpen_Click(object sender, EventArgs e)
        {
            // A null result means the number and file did not yield a license; CurrentLicense and
            // the panel are then left unchanged.
            LicenseSetting license = LicenseSetting.LoadFromLicFile(txtLicenseNo.Text,txtLicenseFile.Text);

            if (license != null)
            {
                CurrentLicense = license;

                ShowLicense(license);

                btnRegistrate.Enabled = true;
            }
            else
            {
                StudioUtils.ShowErrorMsg(Resources.MsgErrorInvalidLicenseFile);
            }
        }
        private void btnRegistrate_Click(object sender, EventArgs e)
        {
            SaveData();
        }
        #endregion
        
        #region ライセンス情報を保存する
        private bool SaveData()
        {
            try
            {
                // The steps run in order and the first exception skips the rest. For example, if
                // the lic file is written but the basic setting fails to load,
                // StudioUtils.CurrentLicense is not updated and false is returned.
                CurrentLicense.WriteToLicFile(DataIntegratorUtils.GetLicenseFileName());


                GardetraWorkerBasicSetting basicSetting = DataIntegratorUtils.LoadWorkerBasicSetting();

                // The worker setting receives only the license number.
                basicSetting.LicenseNo = this.CurrentLicense.LicenseNo;

                basicSetting.WriteXml(DataIntegratorUtils.GetWorkerBasicSettingFileName());

                StudioUtils.CurrentLicense = this.CurrentLicense;

                IsLicenseUpdated = true;

                StudioUtils.ShowInfoMsg(string.Format(Resources.MsgLicenseRegistered, CurrentLicense.LicenseNo));

                return true;
            }
            catch (Exception ex)
            {
                // Errors are reported here instead of being thrown, so callers rely on the return
                // value alone.
                StudioUtils.ShowErrorMsg(ex.Message);

                return false;
            }
        }

        #endregion
        private void button1_Click_1(object sender, EventArgs e)
        {
            var x = new LicenseSetting()
            {
                LicenseNo = "SE0000RICC000000",
                Licensee = " 株式会社　○○テクノロジーラボ",
                Edition = LicenseEdition.Standard,
                SubscriptionPeriodFrom = DateTime.Now,
                SubscriptionPeriodTo = DateTime.Now.AddMonths(24),
                TotalLicenses = 5
            };

            x.WriteToLicFile("c:\\temp3\\SE0000RICC000000_TEST5.lic");
        }

        private void FrmLicense_FormClosing(object sender, FormClosingEventArgs e)
        {
            //作業途中保存の場合のみ維持対象とする
            if (IsDataEdited())
            {
                // Yes saves, No closes and discards the loaded license, and Cancel keeps the form
                // open.
                DialogResult result = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);

                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }

                //[はい]の場合は、保存する
                if (result == DialogResult.Yes)
                {
                    // A failed save keeps the form open so the loaded license is not lost
                    // silently.
                    if (SaveData() == false)
                    {
                        //保存しない場合は、ユーザーでキャンセルした扱いとする
                        e.Cancel = true;
                        return;
                    }
                }
            }

        }

        #region 画像化
        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                this.SavePanelAsJpeg(pnlCertificate);
            }
            finally
            {

                // Runs even when the dialog is cancelled or saving throws, restoring the controls
                // SavePanelAsJpeg hides before capture.
                lblCurrentLicense.Visible = true;
                btnSaveAsImage.Visible = true;
                lblComment.Visible = true;
            }
        }

        /// <summary>
        /// パネルの内容をcanvasサイズのJPEGファイルに保存する
        /// </summary>
        /// <param name="panel"></param>
        private void SavePanelAsJpeg(Panel panel)
        {
            using (SaveFileDialog sf = new SaveFileDialog())
            {
                sf.Filter = "JPEG Image|*.jpg";
                sf.Title = "Save license as JPEG";
                sf.DefaultExt = "jpg";
                // The default file name is the license number, e.g. a number ABC gives ABC.jpg.
                sf.FileName = CurrentLicense.LicenseNo + ".jpg";

                if (sf.ShowDialog() == DialogResult.OK)
                {
                    // Hidden before drawing so the caption, comment and the button itself are left
                    // out of the image; btnPrint_Click shows them again.
                    lblCurrentLicense.Visible = false;
                    btnSaveAsImage.Visible = false;
                    lblComment.Visible = false;

                    // The bitmap matches the panel's full client size, so the image keeps the
                    // on-screen layout and background.
                    Bitmap bmp = new Bitmap(panel.Width, panel.Height);
                    panel.DrawToBitmap(bmp, new Rectangle(0, 0, panel.Width, panel.Height));

                    bmp.Save(sf.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
        }

        #endregion
    }
}
