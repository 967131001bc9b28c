/*
 * Edits one table mapping: a source connection (a table, custom SQL, CSV, Excel, JSON, XML or Web
 * API data) paired with a destination connection, plus a grid that pairs source columns with
 * destination columns. The constructor builds the designer controls, adds the value-details image
 * column, fills the connection and group combo boxes, stacks the per-type panels and records the
 * baseline positions that resize handling needs. It then snapshots the blank setting so that later
 * changes can be detected. The choices in the grid's source combo come from lstColumnFrom, which
 * RefreshApiBindSourceColumns rebuilds from the real columns plus one entry per {bind:name}
 * variable in a JSON Web API URL. UpdateApiBindButton and EditColumnValue both end by calling
 * RefreshApiBindSourceColumns, so the rows that reference such variables stay linked to the
 * current list entries.
 */
using DataIntegratorCommon;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using IBM.Data.DB2;
using MySql.Data.MySqlClient;
using log4net;
using Npgsql;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataIntegratorStudio.Properties;
using System.Text.RegularExpressions;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMapping : Form
    {
        private FileSystemWatcher _watcher;
        private FileSystemEventHandler _onChangedHandler, _onCreatedHandler, _onDeletedHandler;
        private System.Threading.Timer _debounceTimer;
        private readonly object _debounceGate = new object();

        /// <summary>差込値変数ボタン(初回表示時に生成)</summary>
        private Button btnApiBindValues;
        /// <summary>
        /// Stays false until SetInitPosition has copied each control's design-time Left into its
        /// Tag; before that, SetPositionAfterResize returns at once instead of parsing empty Tags.
        /// </summary>
        private bool isInitialized = false;
        public FormEditInfo EditInfo = new FormEditInfo();
        private TableMappingSetting _TableMappingSetting = new TableMappingSetting();
        /// <summary>
        /// Baseline taken at the end of IniComponentsValue with GetTableMappingSetting(false,
        /// true), for comparison with the current screen contents.
        /// </summary>
        private TableMappingSetting SavedTableMappingSetting = new TableMappingSetting();

        /// <summary>差込値変数のサンプル値</summary>
        private Dictionary<string, string> webApiSampleValues =
            new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>サンプル値を保持している接続(接続が変わったら破棄する)</summary>
        private string webApiSampleConnectionId = null;

        /// <summary>
        /// Created in code rather than by the designer; see InitializeColumnValueDetails.
        /// </summary>
        private DataGridViewImageColumn colColumnValueDetails;
        /// <summary>
        /// Four prebuilt icons indexed as 0 = no settings/enabled, 1 = configured/enabled, 2 = no
        /// settings/disabled, 3 = configured/disabled, matching the argument order used to build
        /// them.
        /// </summary>
        private Image[] columnValueDetailsImages;
        private string columnValueTargetIdentity;

        private bool isLoding;
        public bool isGroupEdited;
        private bool isAllLineSelected;

        private Color BackColorFromXmlAncestors = Color.FromArgb(232, 242, 254);

        /// <summary>
        /// Builds the details icons, adds the image column next to the destination column, widens
        /// both column-name columns and wires up tooltips and keyboard opening. It runs from the
        /// constructor after InitializeComponent, because it reads designer columns such as
        /// colMappingTarget and colColumnNameTo.
        /// </summary>
        private void InitializeColumnValueDetails()
        {
            columnValueDetailsImages = new Image[]
            {
                CreateColumnValueDetailsImage(false, true),
                CreateColumnValueDetailsImage(true, true),
                CreateColumnValueDetailsImage(false, false),
                CreateColumnValueDetailsImage(true, false)
            };
            // The bitmaps are created for this form alone, so they are disposed together with the
            // form.
            Disposed += delegate
            {
                foreach (Image image in columnValueDetailsImages) image.Dispose();
            };
            colMappingTarget.HeaderText = ColumnValueText.Get("MappingTarget");
            // The header width depends on the UI language: 64 px when ColumnValueText.Japanese is
            // true, 84 px otherwise.
            colMappingTarget.Width = ColumnValueText.Japanese ? 64 : 84;
            colMappingTarget.HeaderCell.ToolTipText = ColumnValueText.Get("MappingTargetHint");
            colColumnValueDetails = new DataGridViewImageColumn
            {
                Name = "colColumnValueDetails",
                HeaderText = ColumnValueText.Get("ValueTransforms"),
                Width = 65,
                ReadOnly = true,
                Image = columnValueDetailsImages[0],
                Description = ColumnValueText.Get("OpenValueDetails"),
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            colColumnValueDetails.HeaderCell.ToolTipText = ColumnValueText.Get("Title");
            colColumnValueDetails.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // A null NullValue makes cells without a value, such as the new-row line, draw nothing
            // instead of the image column's default placeholder picture.
            colColumnValueDetails.DefaultCellStyle.NullValue = null;
            dgvDetail.Columns.Add(colColumnValueDetails);
            // The column is added last, then moved to the display slot just left of the one the
            // destination name column held. The columns from that slot onward shift one place
            // right, so the details column ends up directly before the destination name column.
            colColumnValueDetails.DisplayIndex = colColumnNameTo.DisplayIndex - 1;
            // Both name columns share the leftover width equally (weight 50 each) and never shrink
            // below 120 px.
            colColumnNameFrom.AutoSizeMode = colColumnNameTo.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colColumnNameFrom.FillWeight = colColumnNameTo.FillWeight = 50;
            colColumnNameFrom.MinimumWidth = colColumnNameTo.MinimumWidth = 120;
            dgvDetail.CellToolTipTextNeeded += delegate(object sender, DataGridViewCellToolTipTextNeededEventArgs args)
            {
                // The target column shows the same hint on every cell, the header included, so
                // this check comes before the row-range check.
                if (args.ColumnIndex == colMappingTarget.Index)
                {
                    args.ToolTipText = ColumnValueText.Get("MappingTargetHint");
                    return;
                }
                // Header cells (row -1) and grid rows without a matching entry in
                // lstColumnMappings, such as the new-row line, get no details tooltip.
                if (args.RowIndex < 0 || args.RowIndex >= lstColumnMappings.Count ||
                    args.ColumnIndex != colColumnValueDetails.Index) return;
                args.ToolTipText = ColumnValueDetailsToolTip(lstColumnMappings[args.RowIndex]);
            };
            // 画像ボタン列は、Enter/Spaceでも直接開く
            dgvDetail.KeyDown += delegate(object sender, KeyEventArgs args)
            {
                // Only plain Enter or Space on the details column opens the dialog; modified keys
                // and other columns keep their normal grid behaviour.
                if (dgvDetail.CurrentCell?.ColumnIndex != colColumnValueDetails.Index || args.Modifiers != Keys.None)
                    return;
                if (args.KeyCode != Keys.Enter && args.KeyCode != Keys.Space) return;
                // Marking the key as handled stops Enter from also moving the current cell down a
                // row before the dialog opens.
                args.Handled = true;
                args.SuppressKeyPress = true;
                EditColumnValue(dgvDetail.CurrentCell.RowIndex);
            };
        }

        /// <summary>
        /// Draws the detail icon at (4,2) on a 24×20 canvas and, when configured, adds a 10×10
        /// checkbox in the bottom-right corner (14,10 to 24,20). For the disabled variant the
        /// finished picture is redrawn grayed onto a new bitmap with the given background colour,
        /// and the intermediate bitmap is disposed, so the caller owns exactly one image.
        /// </summary>
        private static Image CreateColumnValueDetailsImage(bool configured, bool enabled)
        {
            Bitmap normal = new Bitmap(24, 20);
            using (Graphics graphics = Graphics.FromImage(normal))
            {
                graphics.DrawImage(Resources.detail,
                    new Rectangle(4, 2, Resources.detail.Width, Resources.detail.Height),
                    0, 0, Resources.detail.Width, Resources.detail.Height, GraphicsUnit.Pixel);
                if (configured) graphics.DrawImage(Resources.checkbox_checked, new Rectangle(14, 10, 10, 10));
            }
            if (enabled) return normal;
            Bitmap disabled = new Bitmap(normal.Width, normal.Height);
            using (Graphics graphics = Graphics.FromImage(disabled))
            {
                ControlPaint.DrawImageDisabled(graphics, normal, 0, 0, Color.FromArgb(239, 240, 243));
            }
            normal.Dispose();
            return disabled;
        }

        /// <summary>
        /// Builds the details tooltip line by line. When MappingTarget is not 1, the first line
        /// asks the user to enable the target. Without ValueSettings the text is only that hint, or
        /// the no-settings text when the row is a target. Otherwise it gives the source label, then
        /// the enabled transforms joined by arrows. Example: a target row with enabled transforms A
        /// and C and a disabled B yields "source\nA → C".
        /// </summary>
        private static string ColumnValueDetailsToolTip(ColumnMapping mapping)
        {
            string target = mapping.MappingTarget == 1 ? "" :
                ColumnValueText.Get("EnableTargetForDetails");
            ColumnValueSettings settings = mapping.ValueSettings;
            if (settings == null)
                return target.Length == 0 ? ColumnValueText.Get("NoSettings") : target;
            string source = ColumnValueText.SourceLabel(mapping.TableColumnFrom, settings);
            string steps = string.Join(" → ", settings.Transforms.Where(s => s.Enabled)
                .Select(s => ColumnValueText.EnumLabel(s.Kind)));
            return (target.Length == 0 ? "" : target + "\n") + source +
                (steps.Length == 0 ? "" : "\n" + steps);
        }

        /// <summary>
        /// Identifies the destination as "connectionID|tablename" for RDB and SaaS types, and as
        /// "connectionID|FILE" for file types. With no connection selected the null ID concatenates
        /// as empty text, giving for example "|FILE".
        /// </summary>
        private string ColumnValueTargetIdentity()
        {
            ConnectionTaskSetting connection = cbConnectionTo.SelectedItem as ConnectionTaskSetting;
            DataIntegratorCommon.Database.TableInfo table = cbTableTo.SelectedItem as DataIntegratorCommon.Database.TableInfo;
            return connection?.ConnectionID + "|" +
                   (IsDatabaseTypeRDB(GetCurrentDatabaseTypeTo()) ||
                    IsDatabaseTypeSaaS(GetCurrentDatabaseTypeTo())
                        ? (table?.FullName ?? "")
                        : "FILE");
        }

        /// <summary>
        /// Opens the value dialog for one grid row, but only when the row exists and its
        /// MappingTarget is 1. EndEdit first commits any pending combo choice, so the dialog sees
        /// the row's current source.
        /// </summary>
        private void EditColumnValue(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= lstColumnMappings.Count ||
                lstColumnMappings[rowIndex].MappingTarget != 1) return;
            dgvDetail.EndEdit();
            ColumnMapping mapping = lstColumnMappings[rowIndex];
            using (FrmColumnValue dialog = new FrmColumnValue(mapping, lstColumnFrom))
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // Clones are stored so that the mapping shares no objects with the disposed
                // dialog.
                mapping.ValueSettings = dialog.ValueSettings?.Clone();
                mapping.TableColumnFrom = dialog.SelectedSource?.Clone();
                // The dialog may have chosen a Web API variable as the source, so the source list
                // is rebuilt and the row is relinked to the matching list entry before the grid
                // repaints.
                RefreshApiBindSourceColumns();
                SetDgvDetailReadonly();
                dgvDetail.Refresh();
            }
        }

        /// <summary>
        /// Web APIソースのURLに差込値変数があるときのみ、差込値変数ボタンを表示する。
        /// </summary>
        private void UpdateApiBindButton()
        {
            if (btnWebApiWatermark == null) return;
            if (btnApiBindValues == null)
            {
                btnApiBindValues = new Button();
                btnApiBindValues.Name = "btnApiBindValues";
                btnApiBindValues.Text = global::DataIntegratorStudio.Properties.Resources.ResourceManager.GetString("ApiBindVariablesButton");
                btnApiBindValues.UseVisualStyleBackColor = true;
                btnApiBindValues.Visible = false;
                btnApiBindValues.Click += btnBindValueSource_Click;
                txtFromXMLUrl.TextChanged += delegate { UpdateApiBindButton(); };
            }
            btnApiBindValues.Parent = btnWebApiWatermark.Parent;
            btnApiBindValues.Size = btnWebApiWatermark.Size;
            btnApiBindValues.Location = btnWebApiWatermark.Location;
            int gap = 5;
            btnApiBindValues.Top = btnRequestDetail.Bottom + gap;
            btnWebApiWatermark.Top = btnApiBindValues.Bottom + gap;
            btnRetrieveXmlJsonStructureFromFile.Top = btnWebApiWatermark.Bottom + gap;
            // Shown only for a web service source whose URL contains binding variables.
            btnApiBindValues.Visible = IsFromConncetionWebService() && WebApiEndpointTemplate.HasBindings(txtFromXMLUrl.Text);
            btnApiBindValues.BringToFront();
            string connectionId = (cbConnectionFrom.SelectedItem as ConnectionTaskSetting)?.ConnectionID;
            if (connectionId != webApiSampleConnectionId)
            {
                webApiSampleValues.Clear();
                webApiSampleConnectionId = connectionId;
            }
            // 消えた差込値のサンプル値が残らないよう整合させる
            MatchCollection refs = Regex.Matches(txtFromXMLUrl.Text, @"\{bind:([A-Za-z_][A-Za-z0-9_]*)\}");
            // Example: URL ".../items/{bind:id}" with stored samples for "id" and "page" leaves
            // only "id". The keys are copied into a list first because removing entries while
            // enumerating the dictionary would throw.
            var names = refs.Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            foreach (string key in webApiSampleValues.Keys.Where(k => !names.Contains(k)).ToList())
                webApiSampleValues.Remove(key);
            RefreshApiBindSourceColumns();
        }

        /// <summary>
        /// 差込値変数の列をソース列の選択肢へ載せる。
        /// </summary>
        private void RefreshApiBindSourceColumns()
        {
            if (lstColumnFrom == null || colColumnNameFrom == null) return;
            dgvDetail.EndEdit();
            // データソースを差し替える前にセルの選択値を解除する
            foreach (DataGridViewRow row in dgvDetail.Rows)
                row.Cells[colColumnNameFrom.Index].Value = null;
            // Builds a new list object containing only real columns; the bind entries are appended
            // below.
            lstColumnFrom = lstColumnFrom.Where(c => c.SourceKind == SourceColumnKind.Column).ToList();
            List<string> names = new List<string>();
            // Bind variables are offered only for a web service source of JSON type. A URL that
            // GetNames rejects with FormatException leaves the list without bind entries.
            if (IsFromConncetionWebService() &&
                GetCurrentDatabaseTypeFrom() == CommonEnums.DatabaseType.JSON)
            {
                try { names = WebApiEndpointTemplate.GetNames(txtFromXMLUrl.Text); }
                catch (FormatException) { }
            }
            foreach (string name in names)
                lstColumnFrom.Add(new TableColumnInfo
                {
                    ColumnName = "BIND:" + name,
                    ColumnType = "String",
                    SourceKind = SourceColumnKind.ApiBind,
                    BindParameterName = name
                });
            // 一覧に無い差込値変数への参照は未解決として残す
            foreach (ColumnMapping mapping in lstColumnMappings.Where(m => m.TableColumnFrom != null &&
                m.TableColumnFrom.SourceKind == SourceColumnKind.ApiBind))
            {
                // Repoints the mapping at the list's own entry with the same variable name. A
                // missing name gets one cloned entry marked SourceUnavailable, and a second
                // mapping with that name then finds this clone instead of adding another.
                TableColumnInfo existing = lstColumnFrom.FirstOrDefault(c =>
                    c.SourceKind == SourceColumnKind.ApiBind &&
                    c.BindParameterName == mapping.TableColumnFrom.BindParameterName);
                if (existing == null)
                {
                    existing = mapping.TableColumnFrom.Clone();
                    existing.SourceUnavailable = true;
                    lstColumnFrom.Add(existing);
                }
                mapping.TableColumnFrom = existing;
            }
            colColumnNameFrom.DisplayMember = "SourceDisplayName";
            colColumnNameFrom.ValueMember = "ColumnName";
            colColumnNameFrom.DataSource = lstColumnFrom;
        }

        /// <summary>
        /// Reading builds a fresh setting from the screen on every call rather than returning a
        /// stored object.
        /// </summary>
        public TableMappingSetting TableMapping
        {
            get
            {
                return GetTableMappingSetting();
            }
            set
            {
                LoadTableMappingSetting(value);
                // 読込直後の画面内容から現在の設定を再構成する
                CurrentDetailTableMappingSetting =
                    GetTableMappingSetting(false, false);
            }
        }

        DataIntegratorCommon.Common.CommonEnums.DatabaseType CurrentDbTypeTo = (DataIntegratorCommon.Common.CommonEnums.DatabaseType)999;
        /// <summary>
        /// One entry per grid row; handlers index it with the grid's row index.
        /// </summary>
        List<ColumnMapping> lstColumnMappings = new List<ColumnMapping>();
        private List<TableColumnInfo> lstColumnFrom = new List<TableColumnInfo>();
        private List<TableColumnInfo> lstColumnTo = new List<TableColumnInfo>();
        /// <summary>
        /// Both connection lists hold a blank ConnectionTaskSetting at index 0 as the "nothing
        /// selected" choice.
        /// </summary>
        private BindingList<ConnectionTaskSetting> LstConnnectionSettingFrom;
        private BindingList<ConnectionTaskSetting> LstConnnectionSettingTo;

        BindingList<GroupSetting> LstGroupSetting;

        /// <summary>
        /// Assigned by the TableMapping setter from the screen contents right after loading.
        /// </summary>
        DataIntegratorCommon.Setting.TableMappingSetting CurrentDetailTableMappingSetting;

        /// <summary>
        /// Order matters: the designer controls must exist before the details column is added, the
        /// combo boxes are filled and snapshotted next, and positioning runs last so that
        /// SetInitPosition records the final layout and sets isInitialized.
        /// </summary>
        public FrmMapping()
        {
            InitializeComponent();

            InitializeColumnValueDetails();
            IniComponentsValue();
            IniComponentsPosition();
        }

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

        /// <summary>
        /// Initialize the Position of Components
        /// </summary>
        private void IniComponentsPosition()
        {

            pnlFromTable.Parent = pnlFromTableQueryFile;
            pnlFromTable.Location = new Point(0, 0);

            // pnlTableFromIncremental
            pnlTableFromIncremental.Parent = gbRetrievalMode;
            // The incremental panel sits inside the retrieval-mode box, aligned with the filter
            // panel, and stays hidden until a retrieval mode shows it.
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

            // Assigning UIFonts alone replaces the box's other language options, such as automatic
            // font switching.
            txtTableFilterFrom.LanguageOption = RichTextBoxLanguageOptions.UIFonts;

            // The SCN and timestamp watermark panels occupy the same spot at the watermark
            // button's height; both start hidden.
            pnlWatermarkSCN.Parent = pnlTableFromIncremental;
            pnlWatermarkSCN.Left = 0;
            pnlWatermarkSCN.Top = btnSetUpdateDateTime.Top;

            pnlWatermarkTimestamp.Parent = pnlTableFromIncremental;
            pnlWatermarkTimestamp.Location = pnlWatermarkSCN.Location;

            pnlWatermarkSCN.Visible = false;
            pnlWatermarkTimestamp.Visible = false;

            // Must follow all the reparenting above, because it records the current Left values as
            // the resize baseline.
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

            dgvDetail.AutoGenerateColumns = false;
            dgvDetail.RowTemplate.Height = 32;
            dgvDetail.BackgroundColor = StudioConsts.DgvBackgroundColor;
            dgvDetail.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgvDetail.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgvDetail.GridColor = StudioConsts.DgvGridColor;
            // Selection colours equal to the normal header colours keep the row and column headers
            // from highlighting when cells are selected.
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

            tcFromType.Visible = false;
            SetFromTableCustomSqlVisible();
            SetToTableCustomSqlVisible();

            // Initial Copy（新規でも ID を振っておく：ID が無いと設定を文字列にできず、変更が検出されない）
            SavedTableMappingSetting = GetTableMappingSetting(false, true);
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

        #region Initial Combobox
        /// <summary>
        /// Offers sheet numbers 1 to 50, each with text and value equal to the number, and selects
        /// 1.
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
        /// Offers a comma or "TAB" as the delimiter, with the comma selected.
        /// </summary>
        private void SetComboBoxCsvDelimiter(ComboBox cb)
        {
            cb.Items.Clear();
            cb.Items.Add(new Component.ComboItem(",", ","));
            cb.Items.Add(new Component.ComboItem("TAB", "TAB"));
            cb.SelectedIndex = 0;
        }
        /// <summary>
        /// Offers "NONE", a single quote or a double quote, with "NONE" selected.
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
        /// Fills a table combo for one connection and does nothing when the setting or its
        /// ConnectionID is missing. The loading picture temporarily replaces the refresh button,
        /// and DoEvents lets it paint before the blocking lookup on the UI thread.
        /// StudioUtils.GetTableList uses the shared ConnectionTableListList and, when
        /// forceRefreshFromDB is set, queries the database again.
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
            Application.DoEvents();

            try
            {                
                // Get Access
                var tmpCt = new ConnectionTask(setting, StudioUtils.SystemSettings);

                var lst = new List<TableInfo>();
                this.Cursor = Cursors.WaitCursor;

                StudioUtils.GetTableList(setting.ConnectionID,
                                        StudioUtils.ConnectionTableListList,
                                        ref lst,
                                        tmpCt.DbAccess, includeViews, false,
                                        StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath,
                                        forceRefreshFromDB);

                // A blank TableInfo at index 0 is the "no table" choice.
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
                // Runs on success and failure alike, so the refresh button and normal cursor
                // always come back.
                pbLoading.Visible = false;
                btnTableRefresh.Visible = true;
                this.Cursor = Cursors.Default;
            }
        }
        #endregion
    }
}
