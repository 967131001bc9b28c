/*
 * Holds the fields, startup sequence and layout logic of the table mapping edit window, plus
 * helpers that fill its combo boxes. The constructor first creates the controls, then binds
 * connection, group and option lists and takes a baseline snapshot of the settings, then stacks
 * the source and target panels and records each control's starting position. SetInitPosition
 * stores each control's designed Left in its Tag and raises isInitialized, and only after that
 * does SetPositionAfterResize shift controls to keep the layout centred. The TableMapping property
 * moves a setting into the controls and reads it back out of them. GetTableList loads a
 * connection's tables into a combo box, showing a loading image while it runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Setting.WorkerSetting;
using DataIntegratorStudio.Common;
using DataIntegratorCommon.Common;
using DataIntegratorCommon;
using System.Text.RegularExpressions;
using System.Data.Common;


namespace DataIntegratorStudio.Setting
{
    /// <summary>
    ///     Table mapping edit window
    ///  </summary>
    public partial class FrmMapping : Form
    {
        private readonly object _debounceGate = new object();
        /// <summary>
        /// Setting pushes the value into the controls and then snapshots what the controls now
        /// hold. Getting builds a new setting from the current control state on every read rather
        /// than returning a stored object.
        /// </summary>
        public TableMappingSetting TableMapping
        {
            set
            {
                LoadTableMappingSetting(value);
                // Runs after LoadTableMappingSetting so the snapshot holds the loaded values
                // rather than the previous state of the form.
                CurrentDetailTableMappingSetting = GetTableMappingSetting(false, false);
            }
            get
            {
                return GetTableMappingSetting();
            }
        }
        public FormEditInfo EditInfo = new FormEditInfo(); 
        private TableMappingSetting _TableMappingSetting = new TableMappingSetting();

        /// <summary>
        /// Replaced at the end of IniComponentsValue with a snapshot of the freshly initialised
        /// form, so it holds the empty-form state until something else overwrites it.
        /// </summary>
        private TableMappingSetting SavedTableMappingSetting = new TableMappingSetting();

        /// <summary>
        /// Stays null until the TableMapping setter runs, which fills it with a snapshot of the
        /// controls taken right after loading.
        /// </summary>
        private TableMappingSetting CurrentDetailTableMappingSetting;

        private CommonEnums.DatabaseType CurrentDbTypeTo = (CommonEnums.DatabaseType)999;
        private List<ColumnMapping> lstColumnMappings = new List<ColumnMapping>();
        private List<TableColumnInfo> lstColumnFrom = new List<TableColumnInfo>();
        private List<TableColumnInfo> lstColumnTo = new List<TableColumnInfo>();
        private Color BackColorFromXmlAncestors = Color.FromArgb(232, 242, 254);

        /// <summary>
        /// Set to true only at the end of SetInitPosition, once every control's starting Left is
        /// stored in its Tag; SetPositionAfterResize does nothing while it is false.
        /// </summary>
        private bool isInitialized = false;
        private bool isLoding = false;
        public bool isGroupEdited = false;
        private bool isAllLineSelected = false;

        /// <summary>
        ///  Constructor
        /// </summary>
        public FrmMapping()
        {
            InitializeComponent();
            IniComponentsValue();
            IniComponentsPosition();
        }
        #region Definition of File Watcher
        private System.IO.FileSystemWatcher _watcher;
        private System.IO.FileSystemEventHandler _onChangedHandler;
        private System.IO.FileSystemEventHandler _onCreatedHandler;
        private System.IO.FileSystemEventHandler _onDeletedHandler;
        private System.Threading.Timer _debounceTimer;
        #endregion
        /// <summary>
        /// Initialize the Position of Components
        /// </summary>
        private void IniComponentsPosition()
        {

            pnlFromTable.Parent = pnlFromTableQueryFile;
            pnlFromTable.Location = new Point(0, 0);

            // pnlTableFromIncremental
            pnlTableFromIncremental.Parent = gbRetrievalMode;
            // Lines the incremental panel up with the filter panel's left edge inside the
            // retrieval mode group, and starts it hidden.
            pnlTableFromIncremental.Left = pnlTableFilterFrom.Left;
            pnlTableFromIncremental.Top = 9;
            pnlTableFromIncremental.Visible = false;



            pnlCSVFrom.Parent = pnlFromTableQueryFile;
            pnlCSVFrom.Location = new Point(0, 0);

            pnlExcelFrom.Parent = pnlFromTableQueryFile;
            pnlExcelFrom.Location = new Point(0, 0);

            pnlJsonFrom.Parent = pnlFromTableQueryFile;
            pnlJsonFrom.Location = new Point(0, 0);

            pnlXmlFrom.Parent = pnlFromTableQueryFile;         
            pnlXmlFrom.Location = new Point(0, 0);

            pnXmlFromWebInfo.Parent = pnlFromTableQueryFile;
            pnXmlFromWebInfo.Location = new Point(0, 0);

            txtCustomSqlFrom.Parent = pnlFromTableQueryFile;
            txtCustomSqlFrom.Dock = DockStyle.Fill;

            pnlFromTableQueryFile.Dock = DockStyle.Bottom;

            pnlToTable.Parent = pnlToTableQueryFile;
            pnlToTable.Location = new Point(0, 0);

            pnlCSVTo.Parent = pnlToTableQueryFile;
            pnlCSVTo.Location = new Point(0, 0);

            pnlExcelTo.Parent = pnlToTableQueryFile;
            pnlExcelTo.Location = new Point(0, 0);

            pnlJsonTo.Parent = pnlToTableQueryFile;
            pnlJsonTo.Location = new Point(0, 0);

            pnlXmlTo.Parent = pnlToTableQueryFile;
            pnlXmlTo.Location = new Point(0, 0);

            StudioUtils.SetDefaultFormMinSize(this);

            txtTableFilterFrom.LanguageOption = RichTextBoxLanguageOptions.UIFonts;

            // Both watermark panels are placed at the same spot inside the incremental panel,
            // level with the update date button, and both start hidden.
            pnlWatermarkSCN.Parent = pnlTableFromIncremental;
            pnlWatermarkSCN.Left = 0;
            pnlWatermarkSCN.Top = btnSetUpdateDateTime.Top;

            pnlWatermarkTimestamp.Parent = pnlTableFromIncremental;
            pnlWatermarkTimestamp.Location = pnlWatermarkSCN.Location;

            pnlWatermarkSCN.Visible = false;
            pnlWatermarkTimestamp.Visible = false;

            // Must come after the panels are moved above, because it records the current Left of
            // each control as its base position.
            SetInitPosition();

            // Update Web Api Watermark Button
            txtFromXMLUrl.TextChanged += (sender, args) => UpdateWebApiWatermarkButton();
            cbConnectionFrom.SelectedIndexChanged += (sender, args) => UpdateWebApiWatermarkButton();

        }

        /// <summary>
        ///  Save the Position of Components
        /// </summary>
        private void SetInitPosition()
        {
            lblMappingName.Tag = lblMappingName.Left;
            txtMappingName.Tag = txtMappingName.Left;
            lblDescription.Tag = lblDescription.Left;
            txtDescription.Tag = txtDescription.Left;
            lblGroup.Tag = lblGroup.Left;
            cbGroup.Tag = cbGroup.Left;
            btnGroupMente.Tag = btnGroupMente.Left;
            gbFrom.Tag = gbFrom.Left;
            gbTo.Tag = gbTo.Left;
            btnRefresh.Tag = btnRefresh.Left;
            btnAdvancedSetting.Tag = btnAdvancedSetting.Left;
            dgvDetail.Tag = dgvDetail.Left;
            btnTestMapping.Tag = btnTestMapping.Left;
            btnSave.Tag = btnSave.Left;
            btnExit.Tag = btnExit.Left;

            isInitialized = true;

            SetPositionAfterResize();
        }
        /// <summary>
        ///  Set Components position after Resize the Form
        /// </summary>
        private void SetPositionAfterResize()
        {
            try
            {

                if(isInitialized == false)
                {
                    return;
                }

                // The background image is cleared and its panel hidden before the controls move,
                // and StudioUtils.SetFormBakcground applies the background again at the end.
                BackgroundImage = null;
                pnlBackground.Visible = false;

                int AddWidth = Width - 1280;

                lblMappingName.Left = int.Parse(lblMappingName.Tag.ToString()) + (AddWidth / 2);
                txtMappingName.Left = int.Parse(txtMappingName.Tag.ToString()) + (AddWidth / 2);
                lblDescription.Left = int.Parse(lblDescription.Tag.ToString()) + (AddWidth / 2);
                txtDescription.Left = int.Parse(txtDescription.Tag.ToString()) + (AddWidth / 2);
                lblGroup.Left = int.Parse(lblGroup.Tag.ToString()) + (AddWidth / 2);
                cbGroup.Left = int.Parse(cbGroup.Tag.ToString()) + (AddWidth / 2); 
                btnGroupMente.Left = int.Parse(btnGroupMente.Tag.ToString()) + (AddWidth / 2);
                gbFrom.Left = int.Parse(gbFrom.Tag.ToString()) + (AddWidth / 2);
                gbTo.Left = int.Parse(gbTo.Tag.ToString()) + (AddWidth / 2);
                btnRefresh.Left = int.Parse(btnRefresh.Tag.ToString()) + (AddWidth / 2);
                btnAdvancedSetting.Left = int.Parse(btnAdvancedSetting.Tag.ToString()) + (AddWidth / 2);
                dgvDetail.Left = int.Parse(dgvDetail.Tag.ToString()) + (AddWidth / 2);

                // Makes the grid reach 105 pixels above the form's bottom edge, however tall the
                // form is.
                dgvDetail.Height = Height - dgvDetail.Top - 105;
                btnTestMapping.Left = int.Parse(btnTestMapping.Tag.ToString()) + (AddWidth / 2);
                btnSave.Left = int.Parse(btnSave.Tag.ToString()) + (AddWidth / 2);
                btnExit.Left = int.Parse(btnExit.Tag.ToString()) + (AddWidth / 2);

                // Set Background Image
                StudioUtils.SetFormBakcground(this, pnlBackground);
            }
            catch
            { 
            }
        }
        /// <summary>
        ///  Initial file type components value
        /// </summary>
        private void IniComponentsValue()
        {
            StudioUtils.ConnectionSettingList = DataIntegratorUtils.LoadConnectionSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
            LstConnnectionSettingFrom = new BindingList<ConnectionTaskSetting>(StudioUtils.ConnectionSettingList.ToList());
            // add blank Line
            LstConnnectionSettingFrom.Insert(0, new ConnectionTaskSetting());

            cbConnectionFrom.DataSource = LstConnnectionSettingFrom;

            LstConnnectionSettingTo = new BindingList<ConnectionTaskSetting>(StudioUtils.GetLstConnnectionSettingTo(StudioUtils.ConnectionSettingList.ToList()));
            // add blank Line
            LstConnnectionSettingTo.Insert(0, new ConnectionTaskSetting());
            cbConnectionTo.DataSource = LstConnnectionSettingTo;

            // Setup Group
            LoadGroupList();

            StudioUtils.SetDefaultCmboBox(cbConnectionFrom);
            StudioUtils.SetDefaultCmboBox(cbConnectionTo);
            StudioUtils.SetDefaultCmboBox(cbGroup);
            TimeZoneDisplay.BindTimeZoneComboBox(cbFromIncrementalTimeZone);

            // With column generation turned off, the grid shows only the columns set up in the
            // designer, whatever the bound objects contain.
            dgvDetail.AutoGenerateColumns = false;
            dgvDetail.RowTemplate.Height = 32;
            dgvDetail.BackgroundColor = StudioConsts.DgvBackgroundColor;
            dgvDetail.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgvDetail.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgvDetail.GridColor = StudioConsts.DgvGridColor;
            // Header selection colours are set to the normal header colours, so selecting cells
            // does not highlight the row or column headers.
            dgvDetail.RowHeadersDefaultCellStyle.SelectionBackColor = dgvDetail.RowHeadersDefaultCellStyle.BackColor;
            dgvDetail.RowHeadersDefaultCellStyle.SelectionForeColor = dgvDetail.RowHeadersDefaultCellStyle.ForeColor;
            dgvDetail.ColumnHeadersDefaultCellStyle.SelectionBackColor = dgvDetail.ColumnHeadersDefaultCellStyle.BackColor;
            dgvDetail.ColumnHeadersDefaultCellStyle.SelectionForeColor = dgvDetail.ColumnHeadersDefaultCellStyle.ForeColor;
            colMappingTarget.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            tabTable.BackColor = StudioConsts.BackColorFrom;
            tabCustomSql.BackColor = StudioConsts.BackColorFrom;
            gbFrom.BackColor = StudioConsts.BackColorFrom;
            gbTo.BackColor = StudioConsts.BackColorTo;

            SetComboBoxCsvDelimiter(cbCsvDelimiterTo);
            SetComboBoxCsvQuote(cbCsvQuoteTo);
            SetComboBoxExcelSheet(cbExcelSheetFrom);
            StudioUtils.SetDefaultCmboBox(cbExcelSheetFrom);
            StudioUtils.SetDefaultCmboBox(cbCsvDelimiterTo);
            StudioUtils.SetDefaultCmboBox(cbCsvQuoteTo);

            StudioUtils.SetDefaultForm(this, false);

            // The from-type tab control is hidden. The panels moved into pnlFromTableQueryFile are
            // shown instead, according to the visibility helpers called next.
            tcFromType.Visible = false;
            SetFromTableCustomSqlVisible();
            SetToTableCustomSqlVisible();

            // Initial Copy
            SavedTableMappingSetting = GetTableMappingSetting(false, false);
        }

        /// <summary>
        /// Load Group List
        /// </summary>
        private void LoadGroupList()
        {
            StudioUtils.GroupSettingList = DataIntegratorUtils.LoadGroupSettingList(StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath);
            LstGroupSetting = new BindingList<GroupSetting>(StudioUtils.GroupSettingList.Where(x => x.IsMappingTarget).ToList());
            LstGroupSetting.Insert(0, new GroupSetting());
            cbGroup.DataSource = LstGroupSetting;
        }
        private BindingList<ConnectionTaskSetting> LstConnnectionSettingFrom;
        private BindingList<ConnectionTaskSetting> LstConnnectionSettingTo;
        private BindingList<GroupSetting> LstGroupSetting;

        #region Controls
        private IContainer components;
        private GroupBox gbFrom;
        private TextBox txtDescription;
        private Label lblDescription;
        private TextBox txtMappingName;
        private Label lblMappingName;
        private Label lblConnectionFrom;
        private ComboBox cbTableFrom;
        private Label lblTableFrom;
        private ComboBox cbConnectionFrom;
        private DataGridView dgvDetail;
        private Button btnRefresh;
        private GroupBox gbTo;
        private ComboBox cbTableTo;
        private Label lblTableTo;
        private ComboBox cbConnectionTo;
        private Label lblConnectionTo;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private DataGridViewImageColumn dataGridViewImageColumn2;
        private DataGridViewImageColumn dataGridViewImageColumn3;
        private Button btnSave;
        private GroupBox gbFromTypeSelect;
        private RadioButton rbCustomSql;
        private RadioButton rbTable;
        private TabControl tcFromType;
        private TabPage tabTable;
        private TabPage tabCustomSql;
        private PictureBox pbLoading;
        private RichTextBox txtCustomSqlFrom;
        private Button btnViewDataFrom;
        private RichTextBox txtTableFilterFrom;
        private Label label5;
        private GroupBox gbDataUpdate;
        private Label lblDataUpdateWay;
        private RadioButton rbAppend;
        private RadioButton rbMerge;
        private Button btnTestMapping;
        private Button btnExit;
        private TabPage tabCsvFrom;
        private RadioButton rbCustom;
        private Button btnAdvancedSetting;
        private Label label4;
        private Label lblFromType;
        private Button btnViewDataTo;
        private Panel pnlFromTableQueryFile;
        private Panel pnlFromTable;
        private Panel pnlCSVFrom;
        private TextBox txtCsvEncodeFrom;
        private ComboBox cbCsvFileFrom;
        private Label lblCsvEncodeFrom;
        private Label lblCsvFileFrom;
        private TabPage tabExcelFrom;
        private TabPage tabTemp;
        private GroupBox gbFromTypeFile;
        private Label label9;
        private RadioButton rbExcel;
        private RadioButton rbCsv;
        private Panel pnlExcelFrom;
        private ComboBox cbExcelSheetFrom;
        private Label lblExcelSheetFrom;
        private ComboBox cbExcelFileFrom;
        private Label lblExcelFileFrom;
        private TextBox txtExcelEncodeFrom;
        private Label lblExcelEncodeFrom;
        private CheckBox chkExcelUseHeaderFrom;
        private CheckBox chkCsvUseHeaderFrom;
        private TabPage tabPage1;
        private Panel pnlCSVTo;
        private TextBox txtCsvFileTo;
        private CheckBox chkCsvUseHeaderTo;
        private ComboBox cbCsvQuoteTo;
        private Label lblCsvQuoteTo;
        private ComboBox cbCsvDelimiterTo;
        private Label lblCsvDelimiterTo;
        private TextBox txtCsvEncodeTo;
        private Label lblCsvEncodeTo;
        private Label lblCsvFileTo;
        private TabPage tabPage2;
        private Panel pnlExcelTo;
        private TextBox txtExcelFileTo;
        private Label lblExcelFileTo;
        private TabPage tabPage3;
        private Panel pnlToTable;
        private Panel pnlToTableQueryFile;
        private TabPage tabJsonFrom;
        private Panel pnlJsonFrom;
        private ComboBox cbJsonFileFrom;
        private Label lblJsonFileFrom;
        private TabPage tabJsonTo;
        private Panel pnlJsonTo;
        private TextBox txtJsonFileTo;
        private Label lblJsonFileTo;
        private TabPage tabPage4;
        private Panel pnlXmlFrom;
        private Label lblXmlFileFrom;
        private ComboBox cbXmlFileFrom;
        private TreeView tvXMLJsonFileFrom;
        private CheckBox chkXmlJsonlUseAttributes;
        private CheckBox chkXmlJsonShowParentNode;
        private Label lblTvXMLJsonFileFrom;
        private TabPage tabPage5;
        private Panel pnXmlFromWebInfo;
        private Label lblFromXMLUrl;
        private TextBox txtFromXMLUrl;
        private Button btnGetWebXmlData;
        private TabPage tabXmlTo;
        private Panel pnlXmlTo;
        private TextBox txtXmlFileTo;
        private Label lblXmlFileTo;
        private TextBox txtXmlTableElementTo;
        private Label lblXmlTableElementTo;
        private TextBox txtXmlRootElementTo;
        private Label lblXmlRootElementTo;
        private TextBox txtJsonRootKeyTo;
        private Label lblJsonRootKeyTo;
        private TextBox txtExcelSheetNameTo;
        private Label lblExcelSheetNameTo;
        private Label lblJsonShowParentNodeCaption;
        private Label lblXmlShowParentNodeCaption;
        private Label lblTvJsonFileFromCaption;
        private Label lblTvXMLFileFromCaption;
        private ImageList imgXMLJsonFileFrom;
        private Button btnRetrieveXmlJsonStructureFromFile;
        private Button btnWebApiWatermark;
        private Button btnFileDetail;
        private Label lblCsvExcelColumnList;
        private Button btnRetrieveCsvXmlStructureFromFile;
        private ListView lvCsvExcelColumns;
        private ColumnHeader columnHeader1;
        private TextBox txtCsvExcelJsonXmlFileFrom;
        private Button btnRequestDetail;
        private CheckBox chkDownloadRawFile;
        private CheckBox chkFilenameSameAsSource;
        private Label lblDownloadRawFileFromWeb;
        private Label lblDownloadRawFileFromFile;
        private Label lblGroup;
        private ComboBox cbGroup;
        private Button btnGroupMente;
        private Button btnBindValueSource;
        private Panel pnlBackground;
        private Label lblExcelStartRow;
        private TextBox txtExcelStartRow;
        private TextBox txtCsvStartRow;
        private Label lblCsvStartRow;
        private DataGridViewImageColumn colColumnPKFrom;
        private DataGridViewComboBoxColumn colColumnNameFrom;
        private DataGridViewTextBoxColumn colColumnTypeFrom;
        private DataGridViewImageColumn colMappingTarget;
        private DataGridViewImageColumn colColumnPKTo;
        private DataGridViewTextBoxColumn colColumnNameTo;
        private DataGridViewTextBoxColumn colColumnTypeTo;
        private Button btnRefrshTableFrom;
        private Button btnRefrshTableTo;
        private TabPage tabPage6;
        private GroupBox gbDataUpdateSalesforce;
        private RadioButton rbUpsertByExternalID;
        private RadioButton rbUpsertBySalesforceID;
        private ComboBox cbSalesforceExternalIdColumnName;
        private Label lblSalesforceExternalIdColumnName;
        private Label lblQuerySalesforce;
        private Label lblTableSalesforce;
        private Label lblQueryRDB;
        private Label lblTableRDB;
        private GroupBox gbRetrievalMode;
        private Label label1;
        private RadioButton rbTableFromFilter;
        private RadioButton rbTableFromAllData;
        private RadioButton rbTableFromIncremental;
        private Panel pnlTableFromIncremental;
        private Label lblFromIncrementalUpdatedColumns;
        private ComboBox cbFromIncrementalUpdatedColumns;
        private Label lblLastWatermarkTimestampValue;
        private Label lblLastWatermark;
        private Button btnSetUpdateDateTime;
        private Label lblLastWatermarkSCN;
        private Label lblLastWatermarkSCNSaveAtCaption;
        private Label lblLastWatermarkSCNSaveAt;
        private Panel pnlWatermarkSCN;
        private Label lblLastWatermarkSCNValue;
        private Panel pnlWatermarkTimestamp;
        private Label label8;
        private Label label3;
        private NumericUpDown numTimeOverlap;
        private TabPage tabPage7;
        private Label lblTableOdata;
        private ComboBox cbFromIncrementalTimeZone;
        private Button btnFilter;
        private Panel pnlTableFilterFrom;
        private Button btnCloseFilter;
        private Label label2;
        private Button btnMerge;
        private Button btnCustom;
        private Label lblDataUpdate;
        #endregion

        #region Initial Combobox
        /// <summary>
        /// Offers sheet numbers 1 through 50, with the same string as display text and value, and
        /// selects the first entry, "1".
        /// </summary>
        private void SetComboBoxExcelSheet(ComboBox cb)
        {
            cb.Items.Clear();
            for (int i = 1; i <= 50; i++)
            {
                cb.Items.Add(new Component.ComboItem(i.ToString(), i.ToString()));
            }
            cb.SelectedIndex = 0;
        }
        /// <summary>
        /// Only two delimiter choices are offered, the comma and the literal text "TAB", and the
        /// comma is selected by default.
        /// </summary>
        private void SetComboBoxCsvDelimiter(ComboBox cb)
        {
            cb.Items.Clear();
            cb.Items.Add(new Component.ComboItem(",", ","));
            cb.Items.Add(new Component.ComboItem("TAB", "TAB"));
            cb.SelectedIndex = 0;
        }
        /// <summary>
        /// Offers the text "NONE", a single quote and a double quote. Index 0 is selected, so new
        /// mappings start with "NONE".
        /// </summary>
        private void SetComboBoxCsvQuote(ComboBox cb)
        {
            cb.Items.Clear();
            cb.Items.Add(new Component.ComboItem("NONE", "NONE"));
            cb.Items.Add(new Component.ComboItem("'", "'"));
            cb.Items.Add(new Component.ComboItem("\"", "\""));
            cb.SelectedIndex = 0;
        }
        /// <summary>
        /// Does nothing when no setting is given or its ConnectionID is empty. Otherwise it fills
        /// cb with the connection's tables, with a blank TableInfo first. includeViews and
        /// forceRefreshFromDB are passed through to StudioUtils.GetTableList along with the shared
        /// ConnectionTableListList. Errors are shown in a message box, and the refresh button and
        /// cursor are always restored.
        /// </summary>
        private void GetTableList(ConnectionTaskSetting setting, ComboBox cb, bool includeViews, Button btnTableRefresh, bool forceRefreshFromDB)
        {
            if (setting == null || String.IsNullOrEmpty(setting.ConnectionID)) return;

            // Show Loading
            pbLoading.Parent = cb.Parent;
            btnTableRefresh.Visible = false;
            pbLoading.Top = btnTableRefresh.Top;
            pbLoading.Left = btnTableRefresh.Left;
            pbLoading.Visible = true;
            // Processes pending window messages so the loading image is drawn before the blocking
            // table lookup starts.
            Application.DoEvents();

            try
            {                
                // Get Access
                var tmpCt = new ConnectionTask(setting, StudioUtils.SystemSettings);

                var lst = new List<TableInfo>();
                this.Cursor = Cursors.WaitCursor;

                // The list is filled through the ref parameter, with the shared
                // ConnectionTableListList and the config file path passed along beside the
                // database access object.
                StudioUtils.GetTableList(setting.ConnectionID,
                                        StudioUtils.ConnectionTableListList,
                                        ref lst,
                                        tmpCt.DbAccess, includeViews, false,
                                        StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                                        forceRefreshFromDB);

                // The empty TableInfo at index 0 gives the combo a blank first choice, as with the
                // connection and group lists.
                lst.Insert(0, new TableInfo());
                cb.DataSource = lst;

                StudioUtils.SetDefaultCmboBox(cb);
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
            finally
            {
                pbLoading.Visible = false;
                btnTableRefresh.Visible = true;
                this.Cursor = Cursors.Default;
            }
        }
        #endregion
    }
}
