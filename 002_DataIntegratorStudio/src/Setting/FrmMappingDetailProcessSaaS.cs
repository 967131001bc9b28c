/*
 * A modal Windows Forms dialog that edits one of two settings for a table mapping: how the
 * Salesforce result file is saved, or how Salesforce IDs are written back to a source table. The
 * caller picks the mode through one of the three-argument Set methods. That method moves the
 * matching panel onto pnlMain, fills its controls and snapshots what they show. OK validates,
 * refreshes the snapshot and closes with DialogResult.OK. On every close, IsDataEdited compares
 * current and snapshot settings through ToString to decide whether to warn about unsaved changes.
 */
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Properties;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    public class FrmMappingDetailProcessSaaS : Form
    {
        /// <summary>
        /// Selects which panel's validation and change detection apply. It is set only by the
        /// three-argument Set methods and starts as ResultFileSetting, the first value.
        /// </summary>
        private enum FormMode
        {
            ResultFileSetting,
            IdSyncSetting
        }

        /// <summary>
        /// Baseline for change detection in result-file mode. IsDataEdited reads it for the current
        /// mode, so one of the three-argument Set methods must run before the form can close.
        /// </summary>
        private ResultFileSetting SavedResultFileSetting;
        private SalesforceIdSyncSetting SavedSalesforceIdSyncSetting;
        private TableMappingSetting CurrentTableMappingSetting;
        private FormMode CurrentTask;

        private IContainer components;
        private Panel pnlTop;
        private Label lblDetail;
        private TabControl tcMain;
        private TabPage tabSaaSSaveResultFile;
        private TextBox txtFileNamePattern;
        private GroupBox gbSaveMode;
        private RadioButton rbSaveAll;
        private RadioButton rbSaveOnlyWhenFailed;
        private Label lblSaveMode;
        private GroupBox gbOutputFolder;
        private TextBox txtOutputSystemFolder;
        private RadioButton rbOutputOtherFolder;
        private Button btnOutputOtherFolder;
        private RadioButton rbOutputSystemFolder;
        private TextBox txtOutputOtherFolder;
        private Label lblFileNamePattern;
        private Label lblOutputFolder;
        private TabPage tabSaaSUpdateSourceDB;
        private Panel pnlBottom;
        private Button btnCancel;
        private Button btnOk;
        private Panel pnlSaveResultFile;
        private Panel pnlMain;
        private Panel pnlUpdateSourceId;
        private Label lblTableFrom;
        private Label lblKeyColumns;
        private Label lblSalesforceIdColumnName;
        private ComboBox cbTableFrom;
        private CheckedListBox clbKeyColumns;
        private ComboBox cbSalesforceIdColumnName;
        private CheckBox chkCreateSubfolderByDate;

        public FrmMappingDetailProcessSaaS()
        {
            InitializeComponent();
            IniComponentsValue();
        }

        /// <summary>
        /// The tab control only holds both panels at design time. It is hidden because the Set
        /// methods reparent the needed panel into pnlMain.
        /// </summary>
        private void IniComponentsValue()
        {
            StudioUtils.SetDefaultForm(this, true);
            tcMain.Visible = false;
        }

        /// <summary>
        /// Builds a new setting from the controls, with Enable always true. OutputFolder is
        /// assigned only when the other-folder option is chosen. Any state where rbSaveAll is
        /// unchecked maps to SaveOnlyWhenFailed, even if neither save-mode radio is checked.
        /// </summary>
        public ResultFileSetting GetResultFileSetting()
        {
            ResultFileSetting oResultFile = new ResultFileSetting
            {
                Enable = true,
                CreateSubfolderByDate = chkCreateSubfolderByDate.Checked,
                ResultsFileNamePattern = txtFileNamePattern.Text
            };

            if (rbOutputSystemFolder.Checked)
            {
                oResultFile.OutputFolderIsUseSystemDir = true;
            }
            else
            {
                oResultFile.OutputFolderIsUseSystemDir = false;
                oResultFile.OutputFolder = txtOutputOtherFolder.Text;
            }

            if (rbSaveAll.Checked)
            {
                oResultFile.Mode = ResultFileSetting.ResultFilegSaveMode.SaveAll;
            }
            else
            {
                oResultFile.Mode = ResultFileSetting.ResultFilegSaveMode.SaveOnlyWhenFailed;
            }

            return oResultFile;
        }

        public void SetResultFileSetting(ResultFileSetting ResultFile)
        {
            rbOutputSystemFolder.Checked = ResultFile.OutputFolderIsUseSystemDir;
            // Setting rbOutputSystemFolder to false does not check its sibling, so the
            // other-folder radio must be checked explicitly here.
            if (!ResultFile.OutputFolderIsUseSystemDir)
            {
                rbOutputOtherFolder.Checked = true;
                txtOutputOtherFolder.Text = ResultFile.OutputFolder;
            }

            // The read-only system folder box always shows the log root for Salesforce results,
            // whichever option is chosen.
            txtOutputSystemFolder.Text = DataIntegratorUtils.GetLogRootPath(StudioUtils.SystemSettings, CommonEnums.GardetraLogType.SalesforceResult);
            // Called directly because CheckedChanged fires only on a real change. If the system
            // folder was already checked, as it is by default, no event would update the enabled
            // state.
            SetOputFolderVisible();

            chkCreateSubfolderByDate.Checked = ResultFile.CreateSubfolderByDate;

            if (ResultFile.Mode == ResultFileSetting.ResultFilegSaveMode.SaveAll)
            {
                rbSaveAll.Checked = true;
            }
            else
            {
                // Unchecking rbSaveAll does not check rbSaveOnlyWhenFailed. GetResultFileSetting
                // still reads this state as SaveOnlyWhenFailed because it tests only rbSaveAll.
                rbSaveAll.Checked = false;
            }

            txtFileNamePattern.Text = ResultFile.ResultsFileNamePattern;
        }

        /// <summary>
        /// The panel is centred horizontally in pnlMain: a 600-wide pnlMain and a 500-wide panel
        /// give Left 50. The baseline is read back from the loaded controls rather than taken from
        /// fileSetting. Fields the form cannot show, such as OutputFolder while the system folder
        /// is used, therefore do not count as edits.
        /// </summary>
        public void SetResultFileSetting(string lblText, ResultFileSetting fileSetting, TableMappingSetting tableMappingSetting)
        {
            lblDetail.Text = lblText;
            Text = lblText;

            pnlSaveResultFile.Parent = pnlMain;
            pnlSaveResultFile.Left = (pnlMain.Width - pnlSaveResultFile.Width) / 2;

            SetResultFileSetting(fileSetting);
            SavedResultFileSetting = GetResultFileSetting().Clone();
            CurrentTableMappingSetting = tableMappingSetting.Clone();
            CurrentTask = FormMode.ResultFileSetting;
        }

        /// <summary>
        /// In Table mode the list holds only the mapping's source table. In CustomeSql mode it
        /// holds the source connection's table list with a blank TableInfo prepended, or stays
        /// empty if the connection ID is not found. Any other mode binds an empty list. A saved
        /// target table, when named, is selected last.
        /// </summary>
        private void BindTableList(TableMappingSetting mapping, SalesforceIdSyncSetting SyncSetting)
        {
            List<TableInfo> oTableInfoList = new List<TableInfo>();
            switch (mapping.SelectMode)
            {
                case CommonEnums.SelectTableMode.Table:
                    oTableInfoList.Add(new TableInfo(mapping.SchemaNameFrom, mapping.TableNameFrom));
                    StudioUtils.SetTableInfoComboBoxValue(cbTableFrom, mapping.SchemaNameFrom, mapping.TableNameFrom);
                    break;
                case CommonEnums.SelectTableMode.CustomeSql:
                    ConnectionTaskSetting oConnectionSetting = new ConnectionTaskSetting();
                    bool blnSourceExists = DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, mapping.ConnectionIDFrom, ref oConnectionSetting);
                    if (blnSourceExists)
                    {
                        ConnectionTask oFromConnTask = new ConnectionTask(oConnectionSetting, StudioUtils.SystemSettings);
                        StudioUtils.GetTableList(mapping.ConnectionIDFrom, StudioUtils.ConnectionTableListList, ref oTableInfoList,
                            oFromConnTask.DbAccess, false, false, StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
                        oTableInfoList.Insert(0, new TableInfo());
                    }
                    break;
            }

            cbTableFrom.DataSource = oTableInfoList;
            StudioUtils.SetDefaultCmboBox(cbTableFrom);
            if (!String.IsNullOrEmpty(SyncSetting.TargetTableName))
            {
                StudioUtils.SetTableInfoComboBoxValue(cbTableFrom, SyncSetting.TargetSchemaName, SyncSetting.TargetTableName);
            }
        }

        private void BindSalesforceIdColumnCombo(TableMappingSetting mapping, SalesforceIdSyncSetting setting)
        {
            // Comboには転送元（＝読み込んだCSV）の列情報を出す
            StudioSalesforceUtils.BindSalesforceIdColumnCombo(cbSalesforceIdColumnName, mapping.ColumnsListFrom, setting.SalesforceIdColumnName, true);
        }

        /// <summary>
        /// Items are the TableColumnInfo objects themselves, displayed by ColumnName. A column is
        /// checked when its name matches a saved key case-insensitively, so a saved "ID" checks
        /// column "Id". A null key list counts as empty. Saved keys that match no source column are
        /// not shown, and GetSalesforceIdSyncSetting will not return them.
        /// </summary>
        private void BindKeyColumnsCheckedList(TableMappingSetting mapping, SalesforceIdSyncSetting setting)
        {
            clbKeyColumns.Items.Clear();
            clbKeyColumns.DisplayMember = nameof(TableColumnInfo.ColumnName);

            HashSet<String> keys = new HashSet<string>(
                (setting.KeyColumns ?? new List<TableColumnInfo>()).Select(k => k.ColumnName),
                StringComparer.OrdinalIgnoreCase);

            foreach (var c in mapping.ColumnsListFrom)
            {
                int idx = clbKeyColumns.Items.Add(c);
                if (keys.Contains(c.ColumnName))
                {
                    clbKeyColumns.SetItemChecked(idx, true);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the result-file overload: reparent and centre the panel,
        /// load the controls, then take the baseline from the loaded controls.
        /// </summary>
        public void SetSalesforceIdSyncSetting(string lblText, SalesforceIdSyncSetting IdSyncSetting, TableMappingSetting tableMappingSetting)
        {
            lblDetail.Text = lblText;
            Text = lblText;

            pnlUpdateSourceId.Parent = pnlMain;
            pnlUpdateSourceId.Left = (pnlMain.Width - pnlUpdateSourceId.Width) / 2;

            SetSalesforceIdSyncSetting(IdSyncSetting, tableMappingSetting);
            SavedSalesforceIdSyncSetting = GetSalesforceIdSyncSetting();
            CurrentTableMappingSetting = tableMappingSetting.Clone();
            CurrentTask = FormMode.IdSyncSetting;
        }

        public void SetSalesforceIdSyncSetting(
            SalesforceIdSyncSetting IdSyncSetting, TableMappingSetting tableMappingSetting)
        {
            BindTableList(tableMappingSetting, IdSyncSetting);

            // Comboには「入力CSVにある列」を並べる

            BindSalesforceIdColumnCombo(tableMappingSetting, IdSyncSetting);

            // キーはチェック付きリストで複数選べるようにする
            BindKeyColumnsCheckedList(tableMappingSetting, IdSyncSetting);
        }

        /// <summary>
        /// Enable is always true. The blank first entry in CustomeSql mode is also a TableInfo, so
        /// selecting it still copies that entry's schema and table names. The returned key list
        /// contains only the checked TableColumnInfo items, in the list's order.
        /// </summary>
        public SalesforceIdSyncSetting GetSalesforceIdSyncSetting()
        {
            SalesforceIdSyncSetting setting = new SalesforceIdSyncSetting { Enable = true };

            // 転送先テーブル
            if (cbTableFrom.SelectedItem is TableInfo tableInfo)
            {
                setting.TargetSchemaName = tableInfo.SchemaName;
                setting.TargetTableName = tableInfo.TableName;
            }

            if (cbSalesforceIdColumnName.SelectedValue != null)
            {
                setting.SalesforceIdColumnName = cbSalesforceIdColumnName.SelectedValue.ToString();
            }

            // キー列（チェック付き）
            setting.KeyColumns.Clear();
            if (clbKeyColumns.CheckedItems != null)
            {
                foreach (var item in clbKeyColumns.CheckedItems)
                {
                    if (item is TableColumnInfo col)
                    {
                        setting.KeyColumns.Add(col);
                    }
                }
            }

            return setting.Clone();
        }

        /// <summary>
        /// Checks run in order and the first failure returns false. Each check gets a message
        /// formatted from its field's label. In result-file mode the folder path is required only
        /// when the other-folder option is chosen, while the file name pattern is always required.
        /// </summary>
        private bool CheckInput()
        {
            if (CurrentTask == FormMode.ResultFileSetting)
            {
                if (rbOutputOtherFolder.Checked)
                {
                    if (!StudioUtils.IsTextBoxEntried(txtOutputOtherFolder, String.Format(Resources.MsgNotInput, lblOutputFolder.Text)))
                    {
                        return false;
                    }
                }
                if (!StudioUtils.IsTextBoxEntried(txtFileNamePattern, String.Format(Resources.MsgNotInput, lblFileNamePattern.Text)))
                {
                    return false;
                }
            }
            else if (CurrentTask == FormMode.IdSyncSetting)
            {
                if (!StudioUtils.IsComboBoxSelected(cbTableFrom, String.Format(Resources.MsgNotSelect, lblTableFrom.Text)))
                {
                    return false;
                }
                if (!StudioUtils.IsComboBoxSelected(cbSalesforceIdColumnName, String.Format(Resources.MsgNotSelect, lblSalesforceIdColumnName.Text)))
                {
                    return false;
                }
                if (!StudioUtils.IsCheckedListBoxSelected(clbKeyColumns, String.Format(Resources.MsgNotSelect, lblKeyColumns.Text)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The snapshot is refreshed before Close so that FormClosing finds no difference and does
        /// not ask about unsaved changes.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!CheckInput())
            {
                return;
            }

            if (CurrentTask == FormMode.ResultFileSetting)
            {
                SavedResultFileSetting = GetResultFileSetting();
            }
            else if (CurrentTask == FormMode.IdSyncSetting)
            {
                SavedSalesforceIdSyncSetting = GetSalesforceIdSyncSetting();
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Close raises FormClosing, where unsaved edits are caught.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only differences that appear in each setting's ToString output are detected.
        /// </summary>
        private bool IsDataEdited()
        {
            if (CurrentTask == FormMode.ResultFileSetting)
            {
                return GetResultFileSetting().ToString() != SavedResultFileSetting.ToString();
            }
            else if (CurrentTask == FormMode.IdSyncSetting)
            {
                SalesforceIdSyncSetting currentSetting = GetSalesforceIdSyncSetting();
                return currentSetting.ToString() != SavedSalesforceIdSyncSetting.ToString();
            }

            return false;
        }

        /// <summary>
        /// Cancel keeps the form open. Yes validates first and stays open on failure, otherwise it
        /// marks the result OK without refreshing the snapshot. Any other answer lets the close go
        /// ahead with DialogResult unchanged.
        /// </summary>
        private void FrmMappingDetailProcessSaaS_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsDataEdited())
            {
                DialogResult dialogResult = StudioUtils.ShowConfirmMsgYesNoCancel(Resources.MsgQuitWithoutSave);
                switch (dialogResult)
                {
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                    case DialogResult.Yes:
                        if (!CheckInput())
                        {
                            e.Cancel = true;
                            return;
                        }
                        this.DialogResult = DialogResult.OK;
                        break;
                }
            }
        }

        private void btnOutputOtherFolder_Click(object sender, EventArgs e)
        {
            StudioUtils.OpenDirectory(txtOutputOtherFolder);
        }

        /// <summary>
        /// One handler is enough: toggling between the two output radios always changes this one,
        /// so its event fires in both directions.
        /// </summary>
        private void rbOutputSystemFolder_CheckedChanged(object sender, EventArgs e)
        {
            SetOputFolderVisible();
        }

        /// <summary>
        /// The custom path box and browse button are usable only while the other-folder option is
        /// chosen.
        /// </summary>
        private void SetOputFolderVisible()
        {
            txtOutputOtherFolder.Enabled = rbOutputOtherFolder.Checked;
            btnOutputOtherFolder.Enabled = rbOutputOtherFolder.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most sizes, positions and texts come from the form's resources. The designer defaults
        /// are the system output folder and save-only-when-failed. Button clicks, the output-radio
        /// change and FormClosing are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMappingDetailProcessSaaS));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblDetail = new System.Windows.Forms.Label();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tabSaaSSaveResultFile = new System.Windows.Forms.TabPage();
            this.pnlSaveResultFile = new System.Windows.Forms.Panel();
            this.txtFileNamePattern = new System.Windows.Forms.TextBox();
            this.lblSaveMode = new System.Windows.Forms.Label();
            this.gbSaveMode = new System.Windows.Forms.GroupBox();
            this.rbSaveAll = new System.Windows.Forms.RadioButton();
            this.rbSaveOnlyWhenFailed = new System.Windows.Forms.RadioButton();
            this.lblOutputFolder = new System.Windows.Forms.Label();
            this.lblFileNamePattern = new System.Windows.Forms.Label();
            this.gbOutputFolder = new System.Windows.Forms.GroupBox();
            this.chkCreateSubfolderByDate = new System.Windows.Forms.CheckBox();
            this.txtOutputSystemFolder = new System.Windows.Forms.TextBox();
            this.rbOutputOtherFolder = new System.Windows.Forms.RadioButton();
            this.btnOutputOtherFolder = new System.Windows.Forms.Button();
            this.rbOutputSystemFolder = new System.Windows.Forms.RadioButton();
            this.txtOutputOtherFolder = new System.Windows.Forms.TextBox();
            this.tabSaaSUpdateSourceDB = new System.Windows.Forms.TabPage();
            this.pnlUpdateSourceId = new System.Windows.Forms.Panel();
            this.cbSalesforceIdColumnName = new System.Windows.Forms.ComboBox();
            this.clbKeyColumns = new System.Windows.Forms.CheckedListBox();
            this.cbTableFrom = new System.Windows.Forms.ComboBox();
            this.lblSalesforceIdColumnName = new System.Windows.Forms.Label();
            this.lblTableFrom = new System.Windows.Forms.Label();
            this.lblKeyColumns = new System.Windows.Forms.Label();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlTop.SuspendLayout();
            this.tcMain.SuspendLayout();
            this.tabSaaSSaveResultFile.SuspendLayout();
            this.pnlSaveResultFile.SuspendLayout();
            this.gbSaveMode.SuspendLayout();
            this.gbOutputFolder.SuspendLayout();
            this.tabSaaSUpdateSourceDB.SuspendLayout();
            this.pnlUpdateSourceId.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblDetail);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            // 
            // lblDetail
            // 
            resources.ApplyResources(this.lblDetail, "lblDetail");
            this.lblDetail.BackColor = System.Drawing.Color.Transparent;
            this.lblDetail.ForeColor = System.Drawing.Color.Black;
            this.lblDetail.Name = "lblDetail";
            // 
            // tcMain
            // 
            resources.ApplyResources(this.tcMain, "tcMain");
            this.tcMain.Controls.Add(this.tabSaaSSaveResultFile);
            this.tcMain.Controls.Add(this.tabSaaSUpdateSourceDB);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // tabSaaSSaveResultFile
            // 
            this.tabSaaSSaveResultFile.Controls.Add(this.pnlSaveResultFile);
            resources.ApplyResources(this.tabSaaSSaveResultFile, "tabSaaSSaveResultFile");
            this.tabSaaSSaveResultFile.Name = "tabSaaSSaveResultFile";
            this.tabSaaSSaveResultFile.UseVisualStyleBackColor = true;
            // 
            // pnlSaveResultFile
            // 
            this.pnlSaveResultFile.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlSaveResultFile.Controls.Add(this.txtFileNamePattern);
            this.pnlSaveResultFile.Controls.Add(this.lblSaveMode);
            this.pnlSaveResultFile.Controls.Add(this.gbSaveMode);
            this.pnlSaveResultFile.Controls.Add(this.lblOutputFolder);
            this.pnlSaveResultFile.Controls.Add(this.lblFileNamePattern);
            this.pnlSaveResultFile.Controls.Add(this.gbOutputFolder);
            resources.ApplyResources(this.pnlSaveResultFile, "pnlSaveResultFile");
            this.pnlSaveResultFile.Name = "pnlSaveResultFile";
            // 
            // txtFileNamePattern
            // 
            resources.ApplyResources(this.txtFileNamePattern, "txtFileNamePattern");
            this.txtFileNamePattern.Name = "txtFileNamePattern";
            this.txtFileNamePattern.Tag = "";
            // 
            // lblSaveMode
            // 
            resources.ApplyResources(this.lblSaveMode, "lblSaveMode");
            this.lblSaveMode.Name = "lblSaveMode";
            // 
            // gbSaveMode
            // 
            this.gbSaveMode.Controls.Add(this.rbSaveAll);
            this.gbSaveMode.Controls.Add(this.rbSaveOnlyWhenFailed);
            resources.ApplyResources(this.gbSaveMode, "gbSaveMode");
            this.gbSaveMode.Name = "gbSaveMode";
            this.gbSaveMode.TabStop = false;
            // 
            // rbSaveAll
            // 
            resources.ApplyResources(this.rbSaveAll, "rbSaveAll");
            this.rbSaveAll.Name = "rbSaveAll";
            this.rbSaveAll.UseVisualStyleBackColor = true;
            // 
            // rbSaveOnlyWhenFailed
            // 
            resources.ApplyResources(this.rbSaveOnlyWhenFailed, "rbSaveOnlyWhenFailed");
            this.rbSaveOnlyWhenFailed.Checked = true;
            this.rbSaveOnlyWhenFailed.Name = "rbSaveOnlyWhenFailed";
            this.rbSaveOnlyWhenFailed.TabStop = true;
            this.rbSaveOnlyWhenFailed.UseVisualStyleBackColor = true;
            // 
            // lblOutputFolder
            // 
            resources.ApplyResources(this.lblOutputFolder, "lblOutputFolder");
            this.lblOutputFolder.Name = "lblOutputFolder";
            // 
            // lblFileNamePattern
            // 
            resources.ApplyResources(this.lblFileNamePattern, "lblFileNamePattern");
            this.lblFileNamePattern.Name = "lblFileNamePattern";
            // 
            // gbOutputFolder
            // 
            this.gbOutputFolder.Controls.Add(this.chkCreateSubfolderByDate);
            this.gbOutputFolder.Controls.Add(this.txtOutputSystemFolder);
            this.gbOutputFolder.Controls.Add(this.rbOutputOtherFolder);
            this.gbOutputFolder.Controls.Add(this.btnOutputOtherFolder);
            this.gbOutputFolder.Controls.Add(this.rbOutputSystemFolder);
            this.gbOutputFolder.Controls.Add(this.txtOutputOtherFolder);
            resources.ApplyResources(this.gbOutputFolder, "gbOutputFolder");
            this.gbOutputFolder.Name = "gbOutputFolder";
            this.gbOutputFolder.TabStop = false;
            // 
            // chkCreateSubfolderByDate
            // 
            resources.ApplyResources(this.chkCreateSubfolderByDate, "chkCreateSubfolderByDate");
            this.chkCreateSubfolderByDate.Name = "chkCreateSubfolderByDate";
            this.chkCreateSubfolderByDate.UseVisualStyleBackColor = true;
            // 
            // txtOutputSystemFolder
            // 
            resources.ApplyResources(this.txtOutputSystemFolder, "txtOutputSystemFolder");
            this.txtOutputSystemFolder.Name = "txtOutputSystemFolder";
            this.txtOutputSystemFolder.ReadOnly = true;
            // 
            // rbOutputOtherFolder
            // 
            resources.ApplyResources(this.rbOutputOtherFolder, "rbOutputOtherFolder");
            this.rbOutputOtherFolder.Name = "rbOutputOtherFolder";
            this.rbOutputOtherFolder.UseVisualStyleBackColor = true;
            // 
            // btnOutputOtherFolder
            // 
            resources.ApplyResources(this.btnOutputOtherFolder, "btnOutputOtherFolder");
            this.btnOutputOtherFolder.Name = "btnOutputOtherFolder";
            this.btnOutputOtherFolder.UseVisualStyleBackColor = true;
            this.btnOutputOtherFolder.Click += new System.EventHandler(this.btnOutputOtherFolder_Click);
            // 
            // rbOutputSystemFolder
            // 
            resources.ApplyResources(this.rbOutputSystemFolder, "rbOutputSystemFolder");
            this.rbOutputSystemFolder.Checked = true;
            this.rbOutputSystemFolder.Name = "rbOutputSystemFolder";
            this.rbOutputSystemFolder.TabStop = true;
            this.rbOutputSystemFolder.UseVisualStyleBackColor = true;
            this.rbOutputSystemFolder.CheckedChanged += new System.EventHandler(this.rbOutputSystemFolder_CheckedChanged);
            // 
            // txtOutputOtherFolder
            // 
            resources.ApplyResources(this.txtOutputOtherFolder, "txtOutputOtherFolder");
            this.txtOutputOtherFolder.Name = "txtOutputOtherFolder";
            // 
            // tabSaaSUpdateSourceDB
            // 
            this.tabSaaSUpdateSourceDB.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.tabSaaSUpdateSourceDB.Controls.Add(this.pnlUpdateSourceId);
            resources.ApplyResources(this.tabSaaSUpdateSourceDB, "tabSaaSUpdateSourceDB");
            this.tabSaaSUpdateSourceDB.Name = "tabSaaSUpdateSourceDB";
            this.tabSaaSUpdateSourceDB.UseVisualStyleBackColor = true;
            // 
            // pnlUpdateSourceId
            // 
            this.pnlUpdateSourceId.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlUpdateSourceId.Controls.Add(this.cbSalesforceIdColumnName);
            this.pnlUpdateSourceId.Controls.Add(this.clbKeyColumns);
            this.pnlUpdateSourceId.Controls.Add(this.cbTableFrom);
            this.pnlUpdateSourceId.Controls.Add(this.lblSalesforceIdColumnName);
            this.pnlUpdateSourceId.Controls.Add(this.lblTableFrom);
            this.pnlUpdateSourceId.Controls.Add(this.lblKeyColumns);
            resources.ApplyResources(this.pnlUpdateSourceId, "pnlUpdateSourceId");
            this.pnlUpdateSourceId.Name = "pnlUpdateSourceId";
            // 
            // cbSalesforceIdColumnName
            // 
            this.cbSalesforceIdColumnName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSalesforceIdColumnName.DropDownWidth = 500;
            resources.ApplyResources(this.cbSalesforceIdColumnName, "cbSalesforceIdColumnName");
            this.cbSalesforceIdColumnName.FormattingEnabled = true;
            this.cbSalesforceIdColumnName.Name = "cbSalesforceIdColumnName";
            // 
            // clbKeyColumns
            // 
            this.clbKeyColumns.CheckOnClick = true;
            this.clbKeyColumns.FormattingEnabled = true;
            resources.ApplyResources(this.clbKeyColumns, "clbKeyColumns");
            this.clbKeyColumns.Name = "clbKeyColumns";
            // 
            // cbTableFrom
            // 
            this.cbTableFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableFrom.DropDownWidth = 500;
            resources.ApplyResources(this.cbTableFrom, "cbTableFrom");
            this.cbTableFrom.FormattingEnabled = true;
            this.cbTableFrom.Name = "cbTableFrom";
            // 
            // lblSalesforceIdColumnName
            // 
            resources.ApplyResources(this.lblSalesforceIdColumnName, "lblSalesforceIdColumnName");
            this.lblSalesforceIdColumnName.Name = "lblSalesforceIdColumnName";
            // 
            // lblTableFrom
            // 
            resources.ApplyResources(this.lblTableFrom, "lblTableFrom");
            this.lblTableFrom.Name = "lblTableFrom";
            // 
            // lblKeyColumns
            // 
            resources.ApplyResources(this.lblKeyColumns, "lblKeyColumns");
            this.lblKeyColumns.Name = "lblKeyColumns";
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnOk);
            resources.ApplyResources(this.pnlBottom, "pnlBottom");
            this.pnlBottom.Name = "pnlBottom";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.BackgroundImage = global::DataIntegratorStudio.Properties.Resources.panelbackground;
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Name = "pnlMain";
            // 
            // FrmMappingDetailProcessSaaS
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tcMain);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.MaximizeBox = false;
            this.Name = "FrmMappingDetailProcessSaaS";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMappingDetailProcessSaaS_FormClosing);
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.tcMain.ResumeLayout(false);
            this.tabSaaSSaveResultFile.ResumeLayout(false);
            this.pnlSaveResultFile.ResumeLayout(false);
            this.pnlSaveResultFile.PerformLayout();
            this.gbSaveMode.ResumeLayout(false);
            this.gbSaveMode.PerformLayout();
            this.gbOutputFolder.ResumeLayout(false);
            this.gbOutputFolder.PerformLayout();
            this.tabSaaSUpdateSourceDB.ResumeLayout(false);
            this.pnlUpdateSourceId.ResumeLayout(false);
            this.pnlUpdateSourceId.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
