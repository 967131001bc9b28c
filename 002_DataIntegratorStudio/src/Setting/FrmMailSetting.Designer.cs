using DataIntegratorStudio.Components;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMailSetting : System.Windows.Forms.Form
    {
        private IContainer components;
        private TabControl tcMain;
        public FormEditInfo EditInfo = new FormEditInfo(); //NOSONAR
        private DataIntegratorCommon.Setting.MailTemplateSetting SendTestMailTemplateSetting = new DataIntegratorCommon.Setting.MailTemplateSetting(); //NOSONAR        
        private GardetraSmtpServer SavedSmtpServer = new GardetraSmtpServer(); //NOSONAR
        private SortableBindingList<MailTemplateSetting> LstMailTemplateSetting = new SortableBindingList<MailTemplateSetting>();
        private Button btnExit;
        private Button btnSave;
        public FrmMailSetting()
        {
            InitializeComponent();
            btnTestMail.Anchor = btnSave.Anchor = btnExit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            PasswordVisibilityToggle.AddAboveTabs(this, tcMain);
            IniComponentsValue();
            LoadSystemSetting();
        }


        private void LoadSystemSetting()
        {
            GardetraSystemSettings Settings = StudioUtils.SystemSettings;
            this.txtSmtpHost.Text = Settings.SmtpServer.SmtpHost;
            if (Settings.SmtpServer.SmtpPort != 0) { this.txtSmtpPort.Text = Settings.SmtpServer.SmtpPort.ToString(); }
            StudioUtils.SetComboBoxValue(cbSecureSocket, Settings.SmtpServer.SecureSocketOptions.ToString());
            this.txtSmtpUser.Text = Settings.SmtpServer.SmtpUser;
            this.txtSmtpUsertPasswordPlain.Text = Settings.SmtpServer.GetPassword(StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());
            this.txtFromAddress.Text = Settings.SmtpServer.FromAddress;
            this.txtFromDisplay.Text = Settings.SmtpServer.FromAddressDisplay;
            SavedSmtpServer = GetGardetraSmtpServer();
        }

        private TabPage tabMail;
        private TextBox txtSmtpUsertPasswordPlain;
        private Label label4;
        private TextBox txtSmtpUser;
        private Label label3;
        private TextBox txtSmtpPort;
        private Label label5;
        private TextBox txtSmtpHost;
        private Label label6;
        private ComboBox cbSecureSocket;
        private Label label7;
        private TabPage tabMailTemplate;
        private DataGridView dgvMailTemplate;
        private Panel panel1;
        private System.Windows.Forms.Button brnNewMailTemplate;
        private TextBox txtFromDisplay;
        private Label label14;
        private TextBox txtFromAddress;
        private Label label13;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColMailTemplateName;
        private System.Windows.Forms.DataGridViewImageColumn ColMailTemplateInfo;
        private System.Windows.Forms.DataGridViewImageColumn ColMailTemplateWarn;
        private System.Windows.Forms.DataGridViewImageColumn ColMailTemplateError;
        private System.Windows.Forms.DataGridViewImageColumn ColMailTemplateEdit;
        private System.Windows.Forms.DataGridViewImageColumn ColMailTemplateDelete;
        private Button btnTestMail;
        private void IniComponentsValue()
        {
            cbSecureSocket.Items.Add(GetGardetraSecureSocketOptions(MailKit.Security.SecureSocketOptions.Auto));
            cbSecureSocket.Items.Add(GetGardetraSecureSocketOptions(MailKit.Security.SecureSocketOptions.None));
            cbSecureSocket.Items.Add(GetGardetraSecureSocketOptions(MailKit.Security.SecureSocketOptions.SslOnConnect));
            cbSecureSocket.Items.Add(GetGardetraSecureSocketOptions(MailKit.Security.SecureSocketOptions.StartTls));
            cbSecureSocket.Items.Add(GetGardetraSecureSocketOptions(MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable));

            StudioUtils.SetDefaultCmboBox(cbSecureSocket);
            // 項目は DataSource でなく Items に入れるので、表示名は DisplayMember で指定する
            cbSecureSocket.DisplayMember = nameof(GardetraSettings.DisplayText);
            StudioUtils.SetDefaultDataGridView(dgvMailTemplate, StudioConsts.ColorList, false, false, true);
            // 列はデザイナーで定義済み。設定クラスの他のプロパティを列にしない
            dgvMailTemplate.AutoGenerateColumns = false;
            BindMailTemplateGrid();
            StudioUtils.SetDefaultForm(this, true);
        }

        private GardetraSecureSocketOptions GetGardetraSecureSocketOptions(MailKit.Security.SecureSocketOptions Options)
        {
            return new GardetraSecureSocketOptions() { SecureSocketOption = Options };
        }

        private void BindMailTemplateGrid()
        {
            LstMailTemplateSetting = new SortableBindingList<MailTemplateSetting>(new List<MailTemplateSetting>(StudioUtils.MailTemplateSettingList));
            StudioUtils.BindDataGridViewDatasource(dgvMailTemplate, LstMailTemplateSetting);
        }

        private void lblLanguage_Click(object sender, EventArgs e)
        {

        }

        private void cbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void tabPage1_Click(object sender, EventArgs e)
        {

        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public GardetraSmtpServer GetGardetraSmtpServer()
        {
            GardetraSmtpServer SmtpServer = new GardetraSmtpServer() { SmtpHost = txtSmtpHost.Text };

            int Port = 0;
            if (!string.IsNullOrEmpty(txtSmtpPort.Text) && int.TryParse(txtSmtpPort.Text, out Port))
            {
                SmtpServer.SmtpPort = Port;
            }

            if (cbSecureSocket.SelectedItem != null)
            {
                SmtpServer.SecureSocketOptions = ((GardetraSecureSocketOptions)cbSecureSocket.SelectedItem).SecureSocketOption;
            }

            SmtpServer.SmtpUser = txtSmtpUser.Text;
            SmtpServer.SetPassword(this.txtSmtpUsertPasswordPlain.Text, StudioUtils.SystemSettings.MappingExecutionSettings.GetSystemId());

            SmtpServer.FromAddress = this.txtFromAddress.Text;
            SmtpServer.FromAddressDisplay = this.txtFromDisplay.Text;

            return SmtpServer;
        }

        private bool CheckInput()
        {
            return true;
        }

        private bool SaveData()
        {
            try
            {
                if (!CheckInput()) { return false; }
                string ConfigFilePath = DataIntegratorUtils.GetSystemSettingFileName(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
                StudioUtils.SystemSettings.SmtpServer = GetGardetraSmtpServer();

                StudioUtils.SystemSettings.WriteXml(ConfigFilePath, StudioUtils.CurrentWorkerAgentSetting.WorkerAgentID);
                EditInfo.IsDataSaved = true;
                SavedSmtpServer = GetGardetraSmtpServer().Clone();
                return true;
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
                return false;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveData();
        }

        private void brnNewMailTemplate_Click(object sender, EventArgs e)
        {
            ShowMailtemplate(false);
        }


        private void ShowMailtemplate(bool isSendMailTest)
        {
            FrmMailtemplate dlgEditForm = new FrmMailtemplate();
            GardetraSystemSettings tempSystemSettings = StudioUtils.SystemSettings;
            GardetraSmtpServer originalSmtpServer = tempSystemSettings.SmtpServer;
            tempSystemSettings.SmtpServer = GetGardetraSmtpServer();
            dlgEditForm.TempSystemSettings = tempSystemSettings;
            dlgEditForm.IsSendMailTest = isSendMailTest;

            if (isSendMailTest)
            {
                dlgEditForm.MailTempSetting = SendTestMailTemplateSetting;
            }

            DialogResult dlgResult;
            try
            {
                dlgResult = dlgEditForm.ShowDialog(this);
            }
            finally
            {
                StudioUtils.SystemSettings.SmtpServer = originalSmtpServer;
            }

            if (dlgResult == DialogResult.OK && !isSendMailTest)
            {
                StudioUtils.MailTemplateSettingList = DataIntegratorUtils.LoadMailTemplateSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
                BindMailTemplateGrid();
                StudioUtils.SetDataGridViewCurrentRow(dgvMailTemplate, dlgEditForm.MailTempSetting.MailTemplateId);
            }

            if (isSendMailTest)
            {
                SendTestMailTemplateSetting = dlgEditForm.GetMailTemplate(false);
            }
            dlgEditForm.Dispose();
        }

        private void dgvMailTemplate_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0) { return; }

            if (e.ColumnIndex == ColMailTemplateInfo.Index
                || e.ColumnIndex == ColMailTemplateWarn.Index
                || e.ColumnIndex == ColMailTemplateError.Index)
            {
                MailTemplateSetting row = (MailTemplateSetting)this.dgvMailTemplate.Rows[e.RowIndex].DataBoundItem;

                if (e.ColumnIndex == ColMailTemplateInfo.Index)
                {

                    if (row.IsInfoTarget)
                    {
                        e.Value = Resources.checkbox_checked;
                    }
                    else
                    {
                        e.Value = Resources.blank;
                    }
                }
                else if (e.ColumnIndex == ColMailTemplateWarn.Index)
                {

                    if (row.IsWarningTarget)
                    {
                        e.Value = Resources.checkbox_checked;
                    }
                    else
                    {
                        e.Value = Resources.blank;
                    }
                }
                else if (e.ColumnIndex == ColMailTemplateError.Index)
                {

                    if (row.IsErrorTarget)
                    {
                        e.Value = Resources.checkbox_checked;
                    }
                    else
                    {
                        e.Value = Resources.blank;
                    }
                }
            }
        }

        private void dgvMailTemplate_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex < this.ColMailTemplateEdit.Index) return;

            MailTemplateSetting row = (MailTemplateSetting)this.dgvMailTemplate.Rows[e.RowIndex].DataBoundItem;
            if (e.ColumnIndex == this.ColMailTemplateEdit.Index)
            {
                EditMailTemplate(row);
            }
            else if (e.ColumnIndex == this.ColMailTemplateDelete.Index)
            {

                string strWarning = string.Empty;
                if (StudioUtils.IsMailTempleteBeenUsing(row.MailTemplateId, ref strWarning))
                {
                    StudioUtils.ShowWarningMsg(string.Format(Properties.Resources.MsgMailTemplateInUse, strWarning));
                    return;
                }

                if (StudioUtils.ShowConfirmMsg(Properties.Resources.MsgConfirmDelete))
                {
                    StudioUtils.DeleteSettingFile(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath, CommonEnums.SettingFileType.MailTemplate, row.MailTemplateId);
                    StudioUtils.MailTemplateSettingList = DataIntegratorUtils.LoadMailTemplateSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
                    BindMailTemplateGrid();
                }
            }
        }

        private void dgvMailTemplate_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex >= this.ColMailTemplateEdit.Index) return;

            MailTemplateSetting row = (MailTemplateSetting)this.dgvMailTemplate.Rows[e.RowIndex].DataBoundItem;
            EditMailTemplate(row);
        }

        private void EditMailTemplate(MailTemplateSetting MailTemSetting)
        {
            FrmMailtemplate dlgEditForm = new FrmMailtemplate();
            GardetraSystemSettings tempSystemSettings = StudioUtils.SystemSettings;
            GardetraSmtpServer originalSmtpServer = tempSystemSettings.SmtpServer;
            tempSystemSettings.SmtpServer = GetGardetraSmtpServer();
            dlgEditForm.TempSystemSettings = tempSystemSettings;
            dlgEditForm.MailTempSetting = MailTemSetting;
            try
            {
                this.Hide();
                if (dlgEditForm.ShowDialog(this) == DialogResult.OK)
                {
                    StudioUtils.MailTemplateSettingList = DataIntegratorUtils.LoadMailTemplateSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
                    BindMailTemplateGrid();
                    StudioUtils.SetDataGridViewCurrentRow(dgvMailTemplate, dlgEditForm.MailTempSetting.MailTemplateId);
                }
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
            finally
            {
                StudioUtils.SystemSettings.SmtpServer = originalSmtpServer;
                this.Show();
            }
        }

        private bool IsDataEdited()
        {
            return GetGardetraSmtpServer().ToString() != SavedSmtpServer.ToString();
        }

        private void FrmPreference_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsDataEdited())
            {
                DialogResult dsRslt = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);
                if (dsRslt == DialogResult.Cancel)
                {
                    tcMain.SelectTab(tabMail.Name);
                    e.Cancel = true;
                    return;
                }
                if (dsRslt == DialogResult.Yes)
                {
                    if (!SaveData())
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void FrmPreference_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (EditInfo.IsDataSaved)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void btnTestMail_Click(object sender, EventArgs e)
        {
            ShowMailtemplate(true);
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMailSetting));
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tabMail = new System.Windows.Forms.TabPage();
            this.btnTestMail = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtFromAddress = new System.Windows.Forms.TextBox();
            this.txtFromDisplay = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSmtpUsertPasswordPlain = new System.Windows.Forms.TextBox();
            this.txtSmtpUser = new System.Windows.Forms.TextBox();
            this.txtSmtpHost = new System.Windows.Forms.TextBox();
            this.txtSmtpPort = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbSecureSocket = new System.Windows.Forms.ComboBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.tabMailTemplate = new System.Windows.Forms.TabPage();
            this.dgvMailTemplate = new System.Windows.Forms.DataGridView();
            this.ColMailTemplateName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColMailTemplateInfo = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColMailTemplateWarn = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColMailTemplateError = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColMailTemplateEdit = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColMailTemplateDelete = new System.Windows.Forms.DataGridViewImageColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.brnNewMailTemplate = new System.Windows.Forms.Button();
            this.tcMain.SuspendLayout();
            this.tabMail.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabMailTemplate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMailTemplate)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tcMain
            // 
            this.tcMain.Controls.Add(this.tabMail);
            this.tcMain.Controls.Add(this.tabMailTemplate);
            resources.ApplyResources(this.tcMain, "tcMain");
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // tabMail
            // 
            this.tabMail.Controls.Add(this.btnTestMail);
            this.tabMail.Controls.Add(this.groupBox2);
            this.tabMail.Controls.Add(this.groupBox1);
            this.tabMail.Controls.Add(this.btnExit);
            this.tabMail.Controls.Add(this.btnSave);
            resources.ApplyResources(this.tabMail, "tabMail");
            this.tabMail.Name = "tabMail";
            this.tabMail.UseVisualStyleBackColor = true;
            // 
            // btnTestMail
            // 
            resources.ApplyResources(this.btnTestMail, "btnTestMail");
            this.btnTestMail.Name = "btnTestMail";
            this.btnTestMail.UseVisualStyleBackColor = true;
            this.btnTestMail.Click += new System.EventHandler(this.btnTestMail_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.txtFromAddress);
            this.groupBox2.Controls.Add(this.txtFromDisplay);
            this.groupBox2.Controls.Add(this.label14);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // txtFromAddress
            // 
            resources.ApplyResources(this.txtFromAddress, "txtFromAddress");
            this.txtFromAddress.Name = "txtFromAddress";
            // 
            // txtFromDisplay
            // 
            resources.ApplyResources(this.txtFromDisplay, "txtFromDisplay");
            this.txtFromDisplay.Name = "txtFromDisplay";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.txtSmtpUsertPasswordPlain);
            this.groupBox1.Controls.Add(this.txtSmtpUser);
            this.groupBox1.Controls.Add(this.txtSmtpHost);
            this.groupBox1.Controls.Add(this.txtSmtpPort);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cbSecureSocket);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // txtSmtpUsertPasswordPlain
            // 
            resources.ApplyResources(this.txtSmtpUsertPasswordPlain, "txtSmtpUsertPasswordPlain");
            this.txtSmtpUsertPasswordPlain.Name = "txtSmtpUsertPasswordPlain";
            // 
            // txtSmtpUser
            // 
            resources.ApplyResources(this.txtSmtpUser, "txtSmtpUser");
            this.txtSmtpUser.Name = "txtSmtpUser";
            // 
            // txtSmtpHost
            // 
            resources.ApplyResources(this.txtSmtpHost, "txtSmtpHost");
            this.txtSmtpHost.Name = "txtSmtpHost";
            // 
            // txtSmtpPort
            // 
            resources.ApplyResources(this.txtSmtpPort, "txtSmtpPort");
            this.txtSmtpPort.Name = "txtSmtpPort";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbSecureSocket
            // 
            this.cbSecureSocket.FormattingEnabled = true;
            resources.ApplyResources(this.cbSecureSocket, "cbSecureSocket");
            this.cbSecureSocket.Name = "cbSecureSocket";
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.Name = "btnExit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Image = global::DataIntegratorStudio.Properties.Resources.save;
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // tabMailTemplate
            // 
            this.tabMailTemplate.Controls.Add(this.dgvMailTemplate);
            this.tabMailTemplate.Controls.Add(this.panel1);
            resources.ApplyResources(this.tabMailTemplate, "tabMailTemplate");
            this.tabMailTemplate.Name = "tabMailTemplate";
            this.tabMailTemplate.UseVisualStyleBackColor = true;
            // 
            // dgvMailTemplate
            // 
            this.dgvMailTemplate.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMailTemplate.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColMailTemplateName,
            this.ColMailTemplateInfo,
            this.ColMailTemplateWarn,
            this.ColMailTemplateError,
            this.ColMailTemplateEdit,
            this.ColMailTemplateDelete});
            resources.ApplyResources(this.dgvMailTemplate, "dgvMailTemplate");
            this.dgvMailTemplate.Name = "dgvMailTemplate";
            this.dgvMailTemplate.RowTemplate.Height = 21;
            this.dgvMailTemplate.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMailTemplate_CellContentClick);
            this.dgvMailTemplate.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvMailTemplate_CellFormatting);
            this.dgvMailTemplate.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvMailTemplate_CellMouseDoubleClick);
            // 
            // ColMailTemplateName
            // 
            this.ColMailTemplateName.DataPropertyName = "MailTemplateName";
            resources.ApplyResources(this.ColMailTemplateName, "ColMailTemplateName");
            this.ColMailTemplateName.Name = "ColMailTemplateName";
            // 
            // ColMailTemplateInfo
            // 
            resources.ApplyResources(this.ColMailTemplateInfo, "ColMailTemplateInfo");
            this.ColMailTemplateInfo.Name = "ColMailTemplateInfo";
            this.ColMailTemplateInfo.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColMailTemplateInfo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColMailTemplateWarn
            // 
            resources.ApplyResources(this.ColMailTemplateWarn, "ColMailTemplateWarn");
            this.ColMailTemplateWarn.Name = "ColMailTemplateWarn";
            this.ColMailTemplateWarn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColMailTemplateWarn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColMailTemplateError
            // 
            resources.ApplyResources(this.ColMailTemplateError, "ColMailTemplateError");
            this.ColMailTemplateError.Name = "ColMailTemplateError";
            this.ColMailTemplateError.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColMailTemplateError.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColMailTemplateEdit
            // 
            resources.ApplyResources(this.ColMailTemplateEdit, "ColMailTemplateEdit");
            this.ColMailTemplateEdit.Image = global::DataIntegratorStudio.Properties.Resources.edit;
            this.ColMailTemplateEdit.Name = "ColMailTemplateEdit";
            this.ColMailTemplateEdit.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColMailTemplateEdit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ColMailTemplateDelete
            // 
            resources.ApplyResources(this.ColMailTemplateDelete, "ColMailTemplateDelete");
            this.ColMailTemplateDelete.Image = global::DataIntegratorStudio.Properties.Resources.delete;
            this.ColMailTemplateDelete.Name = "ColMailTemplateDelete";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.brnNewMailTemplate);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // brnNewMailTemplate
            // 
            resources.ApplyResources(this.brnNewMailTemplate, "brnNewMailTemplate");
            this.brnNewMailTemplate.Name = "brnNewMailTemplate";
            this.brnNewMailTemplate.UseVisualStyleBackColor = true;
            this.brnNewMailTemplate.Click += new System.EventHandler(this.brnNewMailTemplate_Click);
            // 
            // FrmMailSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcMain);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmMailSetting";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmPreference_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmPreference_FormClosed);
            this.tcMain.ResumeLayout(false);
            this.tabMail.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabMailTemplate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvMailTemplate)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
