/*
 * Edits one mail template in a form laid out in code, or, with IsSendMailTest set, sends a test
 * mail from the same fields without saving. Setting MailTempSetting stores a clone and fills the
 * controls. GetMailTemplate reads the controls back into a new clone. btnSave_Click then either
 * writes that clone to the template's XML file in TempSystemSettings' config folder and closes
 * with OK, or passes it to SendTestMail. Both paths read TempSystemSettings, so the caller sets it
 * before the user saves or sends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Setting
{
    /// <summary>
    /// メールテンプレートの編集画面。IsSendMailTest のときは同じ項目でテストメールを送る（保存しない）。
    /// 画面はコードで組み立てる。
    /// </summary>
    public class FrmMailtemplate : Form
    {
        /// <summary>送信に使うシステム設定（呼び出し元が画面上の SMTP 設定を入れたもの）</summary>
        public GardetraSystemSettings TempSystemSettings { get; set; }

        /// <summary>テストメール送信として開く</summary>
        public bool IsSendMailTest { get; set; }

        /// <summary>
        /// 編集するテンプレート。保存後は保存したもの（新規なら採番した MailTemplateId 付き）。
        /// </summary>
        public MailTemplateSetting MailTempSetting
        {
            // Returns the held instance itself, so after a save it is the written setting,
            // including its assigned MailTemplateId.
            get => SavedMailTemplateSetting;
            set
            {
                // A null value starts a blank template. The MailMessage is cloned on its own, or
                // created when null, so the held setting always has a MailMessage that
                // LoadMailTemplate reads without a null check.
                SavedMailTemplateSetting = value == null ? new MailTemplateSetting() : value.Clone();
                SavedMailTemplateSetting.MailMessage = (SavedMailTemplateSetting.MailMessage ?? new MailMessageInfo()).Clone();
                LoadMailTemplate();
            }
        }

        /// <summary>
        /// The template being edited. Its MailTemplateId is assigned on the first save and kept
        /// afterwards, so saving twice writes the same file.
        /// </summary>
        private MailTemplateSetting SavedMailTemplateSetting = new MailTemplateSetting();
        private readonly Label lblMailTemplateName = new Label { Name = "lblMailTemplateName", Text = Resources.LabelMailTemplateName };
        private readonly TextBox txtMailTemplateName = new TextBox { Name = "txtMailTemplateName" };
        private readonly Label lblMailTarget = new Label { Name = "lblMailTarget", Text = Resources.LabelMailTarget };
        private readonly CheckBox chkIsInfoTarget = new CheckBox { Name = "chkIsInfoTarget", Text = Resources.CheckInfoTarget, AutoSize = true };
        private readonly CheckBox chkIsWarningTarget = new CheckBox { Name = "chkIsWarningTarget", Text = Resources.CheckWarningTarget, AutoSize = true };
        private readonly CheckBox chkIsErrorTarget = new CheckBox { Name = "chkIsErrorTarget", Text = Resources.CheckErrorTarget, AutoSize = true };
        private readonly Label lblMailTo = new Label { Name = "lblMailTo", Text = Resources.LabelMailTo };
        private readonly TextBox txtMailTo = new TextBox { Name = "txtMailTo" };
        private readonly Label lblMailCC = new Label { Name = "lblMailCC", Text = Resources.LabelMailCC };
        private readonly TextBox txtMailCC = new TextBox { Name = "txtMailCC" };
        private readonly Label lblMailSubject = new Label { Name = "lblMailSubject", Text = Resources.LabelMailSubject };
        private readonly TextBox txtMailSubject = new TextBox { Name = "txtMailSubject" };
        private readonly Label lblMailBody = new Label { Name = "lblMailBody", Text = Resources.LabelMailBody };
        private readonly TextBox txtMailBody = new TextBox { Name = "txtMailBody", Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };
        private readonly Button btnSave = new Button { Name = "btnSave", AutoSize = true };
        private readonly Button btnExit = new Button { Name = "btnExit", Text = Resources.ButtonClose, AutoSize = true, DialogResult = DialogResult.Cancel };

        public FrmMailtemplate()
        {
            Name = "FrmMailtemplate";
            Size = new Size(640, 520);
            CancelButton = btnExit;

            // Two columns: labels get a fixed 130 pixels and inputs the rest. AddRow appends one
            // auto-sized row per pair, and the body row is then changed to take all the spare
            // height.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            var targets = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            targets.Controls.AddRange(new Control[] { chkIsInfoTarget, chkIsWarningTarget, chkIsErrorTarget });
            AddRow(layout, lblMailTemplateName, txtMailTemplateName);
            AddRow(layout, lblMailTarget, targets);
            AddRow(layout, lblMailTo, txtMailTo);
            AddRow(layout, lblMailCC, txtMailCC);
            AddRow(layout, lblMailSubject, txtMailSubject);
            AddRow(layout, lblMailBody, txtMailBody);
            layout.RowStyles[layout.RowStyles.Count - 1] = new RowStyle(SizeType.Percent, 100);

            // With right-to-left flow the first-added Close button sits at the right edge and Save
            // sits to its left.
            var footer = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            footer.Controls.Add(btnExit);
            footer.Controls.Add(btnSave);
            Controls.Add(layout);
            Controls.Add(footer);
            btnSave.Click += btnSave_Click;
            Load += FrmMailtemplate_Load;

            StudioUtils.SetDefaultForm(this, true);
        }

        private static void AddRow(TableLayoutPanel layout, Label label, Control control)
        {
            label.TextAlign = ContentAlignment.MiddleLeft;
            // Both controls fill their cells. The row index is the row-style count after adding,
            // so labels and inputs line up only when every row is added through AddRow.
            label.Dock = control.Dock = DockStyle.Fill;
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(label, 0, layout.RowStyles.Count - 1);
            layout.Controls.Add(control, 1, layout.RowStyles.Count - 1);
        }

        private void FrmMailtemplate_Load(object sender, EventArgs e)
        {
            // IsSendMailTest is set after the constructor, so the mode is applied on Load.
            Text = IsSendMailTest ? Resources.CaptionTestMail : Resources.CaptionMailTemplate;
            btnSave.Text = IsSendMailTest ? Resources.ButtonSendTestMail : Resources.ButtonSave;
            lblMailTemplateName.Visible = txtMailTemplateName.Visible = !IsSendMailTest;
            // The three target checkboxes share one FlowLayoutPanel, so hiding chkIsInfoTarget's
            // Parent hides all of them in test mode.
            lblMailTarget.Visible = chkIsInfoTarget.Parent.Visible = !IsSendMailTest;
        }

        private void LoadMailTemplate()
        {
            // Called only from the MailTempSetting setter, so the controls stay blank until a
            // setting is assigned.
            txtMailTemplateName.Text = SavedMailTemplateSetting.MailTemplateName;
            chkIsInfoTarget.Checked = SavedMailTemplateSetting.IsInfoTarget;
            chkIsWarningTarget.Checked = SavedMailTemplateSetting.IsWarningTarget;
            chkIsErrorTarget.Checked = SavedMailTemplateSetting.IsErrorTarget;
            txtMailTo.Text = SavedMailTemplateSetting.MailMessage.MailTo;
            txtMailCC.Text = SavedMailTemplateSetting.MailMessage.MailCC;
            txtMailSubject.Text = SavedMailTemplateSetting.MailMessage.MailSubject;
            txtMailBody.Text = SavedMailTemplateSetting.MailMessage.MailBody;
        }

        private bool CheckInput()
        {
            // The template name is required only when saving; MailTo is required in both modes.
            // Each check is given a message naming the label of the field it checks.
            if (!IsSendMailTest && !StudioUtils.IsTextBoxEntried(txtMailTemplateName, string.Format(Resources.MsgNotInput, lblMailTemplateName.Text)))
            {
                return false;
            }
            return StudioUtils.IsTextBoxEntried(txtMailTo, string.Format(Resources.MsgNotInput, lblMailTo.Text));
        }

        /// <summary>
        /// 画面の値からテンプレートを作る。新規のときだけ ID を採番する（保存前の控えにも同じ ID を残す）。
        /// </summary>
        public MailTemplateSetting GetMailTemplate(bool checkInput)
        {
            if (checkInput && !CheckInput())
            {
                return null;
            }
            // A test send never assigns an ID. The ID is set on the held setting before cloning,
            // so both the returned clone and the held setting carry it, even if the write later
            // fails.
            if (string.IsNullOrEmpty(SavedMailTemplateSetting.MailTemplateId) && !IsSendMailTest)
            {
                SavedMailTemplateSetting.MailTemplateId = DataIntegratorUtils.GetNewID(CommonEnums.SettingFileType.MailTemplate);
            }
            MailTemplateSetting setting = SavedMailTemplateSetting.Clone();
            setting.MailTemplateName = txtMailTemplateName.Text;
            setting.IsInfoTarget = chkIsInfoTarget.Checked;
            setting.IsWarningTarget = chkIsWarningTarget.Checked;
            setting.IsErrorTarget = chkIsErrorTarget.Checked;
            // A new MailMessageInfo is built from the four text boxes instead of editing the held
            // message.
            setting.MailMessage = new MailMessageInfo(txtMailTo.Text, txtMailCC.Text, txtMailSubject.Text, txtMailBody.Text);
            return setting;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            MailTemplateSetting setting = GetMailTemplate(true);
            if (setting == null)
            {
                return;
            }
            try
            {
                if (IsSendMailTest)
                {
                    // Test mode stops here: nothing is written and the dialog stays open.
                    SendTestMail(setting);
                    return;
                }
                setting.LastUpdateTime = DateTime.Now;
                string path = DataIntegratorUtils.GetSettingFileName(TempSystemSettings.WorkerBasicSetting.ConfigFilePath, CommonEnums.SettingFileType.MailTemplate, setting.MailTemplateId);
                // The file name is derived from the config folder and MailTemplateId, and the
                // current worker agent's ID is passed to WriteToXml along with the path.
                setting.WriteToXml(path, typeof(MailTemplateSetting), StudioUtils.CurrentWorkerAgentSetting.WorkerAgentID);
                // The held setting is replaced only after the write succeeds; setting DialogResult
                // then closes the modal form with OK.
                SavedMailTemplateSetting = setting;
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // On an exception the form stays open and the held setting keeps its earlier
                // values, apart from an ID that GetMailTemplate may have assigned.
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        /// <summary>
        /// 差し込み項目は {DateTime} だけを埋めて、画面の SMTP 設定で同期送信する。
        /// </summary>
        private void SendTestMail(MailTemplateSetting setting)
        {
            // Works on the MailMessage of the passed clone, so the filled-in subject and body go
            // only into the mail being sent.
            MailMessageInfo mail = setting.MailMessage;
            string subject = mail.MailSubject;
            string body = mail.MailBody;
            // Subject and body are passed by reference and written back into the message before
            // sending.
            DataIntegratorUtils.MakeMailMessage(TempSystemSettings, ref subject, ref body, null);
            mail.MailSubject = subject;
            mail.MailBody = body;
            string errMsg = string.Empty;
            // The busy state is cleared in finally, so the form is restored even when SendMail
            // throws.
            StudioUtils.SetBusy(this, true);
            bool sent;
            try
            {
                // SendMail reports failure through its return value and errMsg, and the failure
                // message below shows errMsg.
                sent = MailUtils.SendMail(TempSystemSettings, mail, false, ref errMsg);
            }
            finally
            {
                StudioUtils.SetBusy(this, false);
            }
            if (sent)
            {
                StudioUtils.ShowInfoMsg(Resources.MsgTestMailSent);
            }
            else
            {
                StudioUtils.ShowErrorMsg(string.Format(Resources.MsgTestMailFailed, errMsg));
            }
        }
    }
}
