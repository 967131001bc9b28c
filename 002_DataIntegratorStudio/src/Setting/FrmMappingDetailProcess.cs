/*
 * Shows one dialog in one of two modes and lets the caller read the edited result after it closes.
 * SetProcessDetail switches to a single SQL editor, which GetDetail returns.
 * SetOnSuccessOnFailureDetail switches to a grid of SQL, mail and file-operation settings and
 * fills its combo boxes. The loaded processor is pushed into the controls only when the form is
 * shown, and GetTableMappingCustomProcessor builds the result from them. Both panels are created
 * in the constructor and only their visibility changes. OK validates input only in the processor
 * mode.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    /// <summary>
    /// マッピングの処理詳細の画面。
    /// SetProcessDetail: 前処理・後処理・カスタム更新の SQL を編集する（GetDetail で受け取る）。
    /// SetOnSuccessOnFailureDetail: 成功時・失敗時・データなし時の処理（SQL 実行・メール送信・ファイル操作）を
    /// 編集する（GetTableMappingCustomProcessor で受け取る）。
    /// </summary>
    public sealed class FrmMappingDetailProcess : Form
    {
        /// <summary>
        /// Compares the two-letter code of the UI culture, so both "ja" and "ja-JP" select the
        /// Japanese strings that TextFor returns.
        /// </summary>
        private static bool Japanese { get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja"; } }
        private static string TextFor(string en, string ja) { return Japanese ? ja : en; }

        /// <summary>
        /// Starts as an empty setting so that code reading connection IDs has an object before
        /// either Set method has run.
        /// </summary>
        private TableMappingSetting _TableMappingSetting = new TableMappingSetting();
        /// <summary>
        /// Stays null until SetOnSuccessOnFailureDetail assigns a clone. LoadProcessor and
        /// CheckProcessorInput dereference it, so they must only run in processor mode.
        /// </summary>
        private TableMappingCustomProcessor _Processor;
        /// <summary>
        /// Tells btnOK_Click whether to run CheckProcessorInput; the SQL mode closes without
        /// validation.
        /// </summary>
        private bool isProcessorMode;

        private readonly Label lblCaption = new Label();
        private readonly TextBox txtSql = new TextBox();
        private readonly Button btnCopySql = new Button();
        private readonly Panel pnlSql = new Panel();

        private readonly Panel pnlProcessor = new Panel();
        private readonly CheckBox chkSql = new CheckBox();
        private readonly ComboBox cbConnection = new ComboBox();
        private readonly TextBox txtProcessorSql = new TextBox();
        private readonly CheckBox chkMail = new CheckBox();
        private readonly ComboBox cbMailTemplate = new ComboBox();
        private readonly TextBox txtMailInfo1 = new TextBox();
        private readonly TextBox txtMailInfo2 = new TextBox();
        private readonly TextBox txtMailInfo3 = new TextBox();
        private readonly CheckBox chkMailAttachLog = new CheckBox();
        private readonly CheckBox chkMailAttachOutputFile = new CheckBox();
        private readonly CheckBox chkFile = new CheckBox();
        private readonly ComboBox cbFileOperation = new ComboBox();
        private readonly TextBox txtMoveDestDir = new TextBox();
        private readonly ComboBox cbRenameType = new ComboBox();

        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public FrmMappingDetailProcess()
        {
            Size = new Size(760, 560);
            MinimumSize = new Size(600, 420);

            lblCaption.Dock = DockStyle.Top;
            lblCaption.Height = 32;
            lblCaption.TextAlign = ContentAlignment.MiddleLeft;
            lblCaption.Font = new Font(Font, FontStyle.Bold);
            lblCaption.Padding = new Padding(8, 0, 0, 0);

            #region SQL
            txtSql.Multiline = true;
            txtSql.ScrollBars = ScrollBars.Both;
            txtSql.WordWrap = false;
            txtSql.AcceptsReturn = true;
            txtSql.AcceptsTab = true;
            txtSql.Dock = DockStyle.Fill;
            // A monospaced font and no word wrap keep SQL columns aligned as typed.
            txtSql.Font = new Font(FontFamily.GenericMonospace, 10F);
            btnCopySql.Text = TextFor("Copy generated SQL", "生成SQLをコピー");
            btnCopySql.AutoSize = true;
            btnCopySql.Dock = DockStyle.Top;
            btnCopySql.Click += btnCopySql_Click;
            pnlSql.Dock = DockStyle.Fill;
            pnlSql.Padding = new Padding(8);
            // The Fill text box is added before the Top button so it takes only the space the
            // button leaves.
            pnlSql.Controls.Add(txtSql);
            pnlSql.Controls.Add(btnCopySql);
            #endregion

            #region 成功時・失敗時の処理
            // Labels get a fixed 170-pixel column and inputs the rest. AutoScroll lets the rows
            // scroll when the window is shrunk toward its minimum size.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(8), ColumnCount = 2, AutoScroll = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 170));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            int row = 0;
            chkSql.Text = TextFor("Execute SQL", "SQL実行");
            AddRow(layout, ref row, chkSql, null);
            AddRow(layout, ref row, new Label { Text = TextFor("Connection", "接続") }, cbConnection);
            txtProcessorSql.Multiline = true;
            txtProcessorSql.ScrollBars = ScrollBars.Both;
            txtProcessorSql.Height = 110;
            AddRow(layout, ref row, new Label { Text = "SQL" }, txtProcessorSql);
            chkMail.Text = TextFor("Send mail", "メール送信");
            AddRow(layout, ref row, chkMail, null);
            AddRow(layout, ref row, new Label { Text = TextFor("Mail template", "メールテンプレート") }, cbMailTemplate);
            AddRow(layout, ref row, new Label { Text = TextFor("Additional info 1", "追加情報1") }, txtMailInfo1);
            AddRow(layout, ref row, new Label { Text = TextFor("Additional info 2", "追加情報2") }, txtMailInfo2);
            AddRow(layout, ref row, new Label { Text = TextFor("Additional info 3", "追加情報3") }, txtMailInfo3);
            chkMailAttachLog.Text = TextFor("Attach the log", "ログを添付");
            chkMailAttachOutputFile.Text = TextFor("Attach the output file", "出力ファイルを添付");
            AddRow(layout, ref row, chkMailAttachLog, chkMailAttachOutputFile);
            chkFile.Text = TextFor("File operation", "ファイル操作");
            AddRow(layout, ref row, chkFile, null);
            AddRow(layout, ref row, new Label { Text = TextFor("Operation", "操作") }, cbFileOperation);
            AddRow(layout, ref row, new Label { Text = TextFor("Move to folder", "移動先フォルダー") }, txtMoveDestDir);
            AddRow(layout, ref row, new Label { Text = TextFor("File name", "ファイル名") }, cbRenameType);
            // Set from the counter that AddRow advanced, so it matches the number of rows added.
            layout.RowCount = row;
            pnlProcessor.Dock = DockStyle.Fill;
            pnlProcessor.Controls.Add(layout);
            // Each toggle, and any change of file operation, re-evaluates which dependent inputs
            // are enabled.
            chkSql.CheckedChanged += (s, e) => SetProcessorEnabled();
            chkMail.CheckedChanged += (s, e) => SetProcessorEnabled();
            chkFile.CheckedChanged += (s, e) => SetProcessorEnabled();
            cbFileOperation.SelectedIndexChanged += (s, e) => SetProcessorEnabled();
            #endregion

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 44, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            btnCancel.Text = TextFor("Cancel", "キャンセル");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.AutoSize = true;
            btnOK.Text = "OK";
            btnOK.AutoSize = true;
            btnOK.Click += btnOK_Click;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);

            // The two Fill panels are added before the Top caption and Bottom buttons, so they
            // occupy the space between them.
            Controls.Add(pnlSql);
            Controls.Add(pnlProcessor);
            Controls.Add(lblCaption);
            Controls.Add(buttons);
            CancelButton = btnCancel;

            StudioUtils.SetDefaultForm(this, true);
        }

        /// <summary>
        /// Adds one auto-sized row: left in column 0 anchored left, right filling column 1 when
        /// given. A null right leaves column 1 empty, as for the section check boxes. Then it
        /// advances row for the next call.
        /// </summary>
        private static void AddRow(TableLayoutPanel layout, ref int row, Control left, Control right)
        {
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            left.AutoSize = true;
            left.Anchor = AnchorStyles.Left;
            layout.Controls.Add(left, 0, row);
            if (right != null)
            {
                right.Dock = DockStyle.Fill;
                layout.Controls.Add(right, 1, row);
            }
            row++;
        }

        #region SQL の編集

        /// <summary>
        /// SQL（前処理・後処理・カスタム更新）の編集を始める。showCopySqlButton のとき、マッピングから作った SQL を写せる。
        /// </summary>
        public void SetProcessDetail(string lblText, string processorDetail, TableMappingSetting tableMappingSetting, bool showCopySqlButton)
        {
            // Puts the form in SQL mode; the processor panel is hidden and OK skips processor
            // validation.
            isProcessorMode = false;
            // A null setting becomes an empty one, so the copy button works on an object.
            _TableMappingSetting = tableMappingSetting ?? new TableMappingSetting();
            Text = lblText;
            lblCaption.Text = lblText;
            txtSql.Text = processorDetail ?? string.Empty;
            btnCopySql.Visible = showCopySqlButton;
            pnlSql.Visible = true;
            pnlProcessor.Visible = false;
        }

        /// <summary>
        /// Returns the editor text exactly as typed, including an empty string.
        /// </summary>
        public string GetDetail()
        {
            return txtSql.Text;
        }

        /// <summary>
        /// 出力先のマージ（できないときは追加）の SQL を、カスタム更新の元として写す
        /// </summary>
        private void btnCopySql_Click(object sender, EventArgs e)
        {
            try
            {
                var connTo = new ConnectionTaskSetting();
                // When the target connection ID is not in the connection list, the click ends
                // silently and the editor is unchanged.
                if (!DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, _TableMappingSetting.ConnectionIDTo, ref connTo))
                {
                    return;
                }
                // Chooses the merge SQL when the target database type and product support auto
                // merge-append, otherwise the plain append SQL.
                string sql = StudioUtils.IsDataBaseAutoMergeAppendEnabled(connTo.DbType, connTo.DbProductName)
                    ? _TableMappingSetting.GetCopyMergeSql(connTo.DbType, connTo.DbProductName)
                    : _TableMappingSetting.GetAppendSql(connTo.DbType, connTo.DbProductName);
                // Assigning SelectedText replaces the current selection, or inserts at the caret,
                // so existing SQL around it stays.
                txtSql.SelectedText = sql;
            }
            catch (Exception ex)
            {
                // Any failure while building SQL is shown as a message and leaves the text as it
                // was.
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        #endregion

        #region 成功時・失敗時の処理の編集

        /// <summary>
        /// 成功時・失敗時・データなし時の処理の編集を始める。processor は写しを編集する。
        /// </summary>
        public void SetOnSuccessOnFailureDetail(string lblText, TableMappingSetting tableMappingSetting, TableMappingCustomProcessor processor)
        {
            isProcessorMode = true;
            _TableMappingSetting = tableMappingSetting ?? new TableMappingSetting();
            // A null processor becomes a new default one before cloning.
            _Processor = (processor ?? new TableMappingCustomProcessor()).Clone();
            Text = lblText;
            lblCaption.Text = lblText;
            pnlSql.Visible = false;
            pnlProcessor.Visible = true;

            // A blank ConnectionTaskSetting is placed ahead of the RDB connections as the first
            // item.
            var connections = new List<ConnectionTaskSetting> { new ConnectionTaskSetting() };
            connections.AddRange(StudioUtils.GetLstConnnectionSettingRdb(StudioUtils.ConnectionSettingList));
            cbConnection.DataSource = connections;
            StudioUtils.SetDefaultCmboBox(cbConnection);
            // The template list likewise starts with a blank MailTemplateSetting; a null template
            // list adds nothing after it.
            var templates = new List<MailTemplateSetting> { new MailTemplateSetting() };
            templates.AddRange(StudioUtils.MailTemplateSettingList ?? new List<MailTemplateSetting>());
            cbMailTemplate.DataSource = templates;
            StudioUtils.SetDefaultCmboBox(cbMailTemplate);
            // Enum values are bound directly. DropDownList blocks free text, so SelectedItem is an
            // enum value or null.
            cbFileOperation.DataSource = Enum.GetValues(typeof(CommonEnums.FileOperationType));
            cbFileOperation.DropDownStyle = ComboBoxStyle.DropDownList;
            cbRenameType.DataSource = Enum.GetValues(typeof(CommonEnums.FileRenameType));
            cbRenameType.DropDownStyle = ComboBoxStyle.DropDownList;

            // コンボボックスは表示後に値を選ぶ（DataSource の反映が表示時のため）
            Shown += (s, e) => LoadProcessor();
        }

        /// <summary>
        /// Copies the cloned processor into the controls. When the processor has no connection ID,
        /// the mapping's target connection is preselected. SetProcessorEnabled runs last so the
        /// enabled states match the loaded values even if no CheckedChanged event fired.
        /// </summary>
        private void LoadProcessor()
        {
            chkSql.Checked = _Processor.HaveSqlExecutionProcessor;
            StudioUtils.SetComboBoxValue(cbConnection, string.IsNullOrEmpty(_Processor.ConnectionID) ? _TableMappingSetting.ConnectionIDTo : _Processor.ConnectionID);
            txtProcessorSql.Text = _Processor.ProcessorSqlDetail ?? string.Empty;
            chkMail.Checked = _Processor.HaveMailSendProcessor;
            StudioUtils.SetComboBoxValue(cbMailTemplate, _Processor.ProcessorMailTemplateID);
            txtMailInfo1.Text = _Processor.MailAddInformation1;
            txtMailInfo2.Text = _Processor.MailAddInformation2;
            txtMailInfo3.Text = _Processor.MailAddInformation3;
            chkMailAttachLog.Checked = _Processor.MailAttachLog;
            chkMailAttachOutputFile.Checked = _Processor.MailAttachOutputFile;
            chkFile.Checked = _Processor.HaveFileOperationProcessor;
            // The boxed enum value is matched against the bound items, selecting the stored
            // operation.
            cbFileOperation.SelectedItem = _Processor.FileOperation;
            txtMoveDestDir.Text = _Processor.FileOperationMoveDestDir;
            cbRenameType.SelectedItem = _Processor.FileOperationRenameType;
            SetProcessorEnabled();
        }

        /// <summary>
        /// SQL inputs follow chkSql and mail inputs follow chkMail. The move folder and file-name
        /// type are enabled only for the Move operation while chkFile is checked.
        /// </summary>
        private void SetProcessorEnabled()
        {
            cbConnection.Enabled = chkSql.Checked;
            txtProcessorSql.Enabled = chkSql.Checked;
            foreach (Control control in new Control[] { cbMailTemplate, txtMailInfo1, txtMailInfo2, txtMailInfo3, chkMailAttachLog, chkMailAttachOutputFile })
            {
                control.Enabled = chkMail.Checked;
            }
            // ファイル操作はファイルの取り込み元だけ
            var connFrom = new ConnectionTaskSetting();
            // Short-circuits to false when the source connection is not found, so an unknown
            // source counts as non-file.
            bool fileSource = DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, _TableMappingSetting.ConnectionIDFrom, ref connFrom)
                && DataIntegratorUtils.IsDatabaseTypeFile(connFrom.DbType);
            // Enabled for file sources, or while already checked. A database-source mapping loaded
            // with file operation on can still be unchecked, and once unchecked it becomes
            // disabled.
            chkFile.Enabled = fileSource || chkFile.Checked;
            cbFileOperation.Enabled = chkFile.Checked;
            // The type pattern yields false when SelectedItem is null, so nothing move-related is
            // enabled without a selection.
            bool move = chkFile.Checked && cbFileOperation.SelectedItem is CommonEnums.FileOperationType op && op == CommonEnums.FileOperationType.Move;
            txtMoveDestDir.Enabled = move;
            cbRenameType.Enabled = move;
        }

        /// <summary>
        /// Starts from a clone of the loaded processor so fields not shown here keep their values,
        /// then overwrites the edited ones. Unchecked SQL empties the connection and SQL, and
        /// unchecked mail empties the template ID. The additional info and attach flags are stored
        /// regardless.
        /// </summary>
        public TableMappingCustomProcessor GetTableMappingCustomProcessor()
        {
            var result = (_Processor ?? new TableMappingCustomProcessor()).Clone();
            result.HaveSqlExecutionProcessor = chkSql.Checked;
            // The null-conditional gives null when the selected item is not a
            // ConnectionTaskSetting.
            result.ConnectionID = chkSql.Checked ? (cbConnection.SelectedItem as ConnectionTaskSetting)?.ConnectionID : string.Empty;
            result.ProcessorSqlDetail = chkSql.Checked ? txtProcessorSql.Text : string.Empty;
            result.HaveMailSendProcessor = chkMail.Checked;
            result.ProcessorMailTemplateID = chkMail.Checked ? (cbMailTemplate.SelectedItem as MailTemplateSetting)?.MailTemplateId : string.Empty;
            result.MailAddInformation1 = txtMailInfo1.Text;
            result.MailAddInformation2 = txtMailInfo2.Text;
            result.MailAddInformation3 = txtMailInfo3.Text;
            result.MailAttachLog = chkMailAttachLog.Checked;
            result.MailAttachOutputFile = chkMailAttachOutputFile.Checked;
            result.HaveFileOperationProcessor = chkFile.Checked;
            // The operation and rename type are overwritten only when their combo holds a value;
            // otherwise the cloned values remain.
            if (cbFileOperation.SelectedItem is CommonEnums.FileOperationType operation) result.FileOperation = operation;
            result.FileOperationMoveDestDir = txtMoveDestDir.Text;
            if (cbRenameType.SelectedItem is CommonEnums.FileRenameType rename) result.FileOperationRenameType = rename;
            return result;
        }

        /// <summary>
        /// Checks run in a fixed order: connection, SQL text, mail template, move folder. It
        /// returns false at the first helper that rejects its control; each helper receives a
        /// message built from a resource format and the field caption.
        /// </summary>
        private bool CheckProcessorInput()
        {
            if (chkSql.Checked)
            {
                if (!StudioUtils.IsComboBoxSelected(cbConnection, string.Format(Resources.MsgNotSelect, TextFor("Connection", "接続"))))
                {
                    return false;
                }
                if (!StudioUtils.IsTextBoxEntried(txtProcessorSql, string.Format(Resources.MsgNotInput, "SQL")))
                {
                    return false;
                }
            }
            if (chkMail.Checked && !StudioUtils.IsComboBoxSelected(cbMailTemplate, string.Format(Resources.MsgNotSelect, TextFor("Mail template", "メールテンプレート"))))
            {
                return false;
            }
            // The move folder is required only for Move, and only when the loaded processor's
            // FileOperationIsMoveSameDir is false. That flag has no control on this form.
            if (chkFile.Checked && cbFileOperation.SelectedItem is CommonEnums.FileOperationType op && op == CommonEnums.FileOperationType.Move
                && !_Processor.FileOperationIsMoveSameDir && !StudioUtils.IsTextBoxEntried(txtMoveDestDir, string.Format(Resources.MsgNotInput, TextFor("Move to folder", "移動先フォルダー"))))
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Setting DialogResult closes the modal form; on a failed check it stays open for
        /// correction.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (isProcessorMode && !CheckProcessorInput())
            {
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
