/*
 * Shows, saves or deletes the stored incremental-read position of one mapping. The caller sets
 * IsWebApi, TableMapping and CurrentDatabaseProductname before showing it. On Load the form
 * rejects unsaved mappings, enables either the SCN box or the date picker, and fills both from the
 * stored watermark. Save writes either a Web API watermark under a lock or a database watermark
 * with a mode of Scn, Utc or DbTimeZone. Clear deletes the file. Both the Web API write and the
 * delete are taken under the same mapping lock.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    /// <summary>
    /// マッピングの増分取得ウォーターマーク（前回取得位置）を表示し、設定・クリアする画面。
    /// OK で保存したときだけ DialogResult.OK を返す。
    /// </summary>
    public sealed class FrmWatermark : Form
    {
        /// <summary>Web API（URL/本文の LastWatermark 変数）のウォーターマークを扱う</summary>
        public bool IsWebApi { get; set; }

        /// <summary>対象のマッピング（MappingID・接続・テーブル・増分キー列を使う）</summary>
        public TableMappingSetting TableMapping { get; set; }

        /// <summary>取り込み元の製品名（増分キー列がタイムゾーン付きかの判定に使う）</summary>
        public CommonEnums.DataSourceProductName CurrentDatabaseProductname { get; set; } = CommonEnums.DataSourceProductName.Unknown;

        /// <summary>
        /// An incremental key column equal to this text, ignoring case, switches the form to SCN
        /// input.
        /// </summary>
        private const string OracleScnKey = "___ORACLE_SCN___";
        private static bool Japanese { get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja"; } }
        private static string TextFor(string en, string ja) { return Japanese ? ja : en; }

        private readonly Label lblTarget = new Label();
        private readonly Label lblCurrent = new Label();
        private readonly Label lblBasis = new Label();
        private readonly DateTimePicker dtpWatermark = new DateTimePicker();
        private readonly NumericUpDown numScn = new NumericUpDown();
        private readonly Button btnOK = new Button();
        private readonly Button btnClear = new Button();
        private readonly Button btnCancel = new Button();

        public FrmWatermark()
        {
            Text = TextFor("Watermark", "ウォーターマーク");
            Size = new Size(560, 300);
            MinimumSize = Size;
            MaximizeBox = false;
            // Five fixed 34-pixel rows hold the fields, and the last row takes the remaining
            // height for the buttons.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(12), ColumnCount = 2, RowCount = 6 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int i = 0; i < 5; i++) layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            AddRow(layout, 0, TextFor("Target", "対象"), lblTarget);
            AddRow(layout, 1, TextFor("Last watermark", "前回のウォーターマーク"), lblCurrent);
            AddRow(layout, 2, TextFor("Time basis", "時刻の基準"), lblBasis);
            dtpWatermark.Format = DateTimePickerFormat.Custom;
            dtpWatermark.CustomFormat = "yyyy/MM/dd HH:mm:ss";
            dtpWatermark.Width = 200;
            AddRow(layout, 3, TextFor("New watermark", "新しいウォーターマーク"), dtpWatermark);
            // The upper limit is decimal.MaxValue, but Save casts to long. A larger value makes
            // that cast throw, and the catch shows it as an error.
            numScn.Maximum = decimal.MaxValue;
            numScn.Width = 200;
            AddRow(layout, 4, "SCN", numScn);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            btnCancel.Text = TextFor("Cancel", "キャンセル");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.AutoSize = true;
            btnOK.Text = TextFor("Save", "保存");
            btnOK.AutoSize = true;
            btnOK.Click += btnOK_Click;
            btnClear.Text = TextFor("Clear (read all next time)", "クリア（次回は全件取得）");
            btnClear.AutoSize = true;
            btnClear.Click += btnClear_Click;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            // With right-to-left flow, Cancel sits at the right edge, Save to its left and Clear
            // leftmost.
            buttons.Controls.Add(btnClear);
            layout.Controls.Add(buttons, 0, 5);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            StudioUtils.SetDefaultForm(this, true);
            // The work is deferred to Load so the properties set after construction are in place.
            Load += FrmWatermark_Load;
        }

        /// <summary>
        /// Puts a caption label in column 0 and the control in column 1. Label values are made to
        /// fill the cell and cut long text with an ellipsis.
        /// </summary>
        private static void AddRow(TableLayoutPanel layout, int row, string caption, Control control)
        {
            layout.Controls.Add(new Label { Text = caption, AutoSize = false, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft }, 0, row);
            if (control is Label label)
            {
                label.AutoSize = false;
                label.Dock = DockStyle.Fill;
                label.TextAlign = ContentAlignment.MiddleLeft;
                label.AutoEllipsis = true;
            }
            layout.Controls.Add(control, 1, row);
        }

        private string ConfigFolder => StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath;

        /// <summary>
        /// Always false for Web API, and false when TableMapping is null.
        /// </summary>
        private bool IsScn => !IsWebApi && string.Equals(TableMapping?.TableIncrementalKeyFrom, OracleScnKey, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// タイムゾーン付きの列（または Web API）は UTC の時刻、それ以外は増分キーのタイムゾーンの時刻
        /// </summary>
        private bool HasTimeZone => IsWebApi || DataIntegratorUtils.HasTimeZone(TableMapping.ColumnsListFrom, TableMapping.TableIncrementalKeyFrom, CurrentDatabaseProductname);

        private void FrmWatermark_Load(object sender, EventArgs e)
        {
            // A mapping without an ID has no watermark file name. Setting Cancel here ends the
            // dialog before anything is shown.
            if (TableMapping == null || string.IsNullOrEmpty(TableMapping.MappingID))
            {
                StudioUtils.ShowWarningMsg(TextFor("Save the mapping before setting its watermark.", "ウォーターマークを設定する前にマッピングを保存してください。"));
                DialogResult = DialogResult.Cancel;
                return;
            }
            lblTarget.Text = IsWebApi
                ? TableMapping.MappingName + " : " + TableMapping.TableNameFrom
                : TableMapping.MappingName + " : " + TableMapping.TableNameFromFullNameNoQuote + "." + TableMapping.TableIncrementalKeyFrom;

            // Exactly one of the two inputs is enabled, according to the mode.
            numScn.Enabled = IsScn;
            dtpWatermark.Enabled = !IsScn;
            lblBasis.Text = IsScn ? "SCN"
                : IsWebApi ? TextFor("Local time of this PC (saved in UTC)", "このPCの時刻（UTCで保存）")
                : TimeZoneUtils.FormatForDisplay(TableMapping.TimeZoneIdTableIncrementalKeyFrom);

            Watermark current = LoadCurrent();
            // The defaults, "not set" and the current time, stay unless the stored watermark holds
            // a value for this mode.
            lblCurrent.Text = Properties.Resources.CaptionWatermarkNotSet;
            dtpWatermark.Value = DateTime.Now;
            if (current == null) return;
            if (IsScn)
            {
                if (current.LastScn.HasValue)
                {
                    lblCurrent.Text = current.LastScn.Value.ToString();
                    numScn.Value = current.LastScn.Value;
                }
            }
            else if (current.LastDateTimeOffset.HasValue)
            {
                // For Web API the stored offset is shown in this PC's time: 09:00 +00:00 on a
                // UTC+9 PC shows 18:00. Otherwise the stored database-local time is used, falling
                // back to the offset's clock time.
                DateTime shown = IsWebApi
                    ? current.LastDateTimeOffset.Value.ToLocalTime().DateTime
                    : current.LastDatetimeDbLocal ?? current.LastDateTimeOffset.Value.DateTime;
                // The label shows the UTC value for Web API or time-zone columns, and the
                // database-local time otherwise.
                lblCurrent.Text = IsWebApi || HasTimeZone ? current.LastDateTimeOffsetUtc.ToString() : shown.ToString();
                // Out-of-range values would throw on assignment to the picker, so such values
                // leave it at the current time.
                if (shown >= dtpWatermark.MinDate && shown <= dtpWatermark.MaxDate) dtpWatermark.Value = shown;
            }
        }

        /// <summary>
        /// 今のマッピングに対する保存済みのウォーターマーク。無い・別のマッピング向けのときは null。
        /// </summary>
        private Watermark LoadCurrent()
        {
            // Read failures are written to the console and treated as no watermark, so the form
            // then shows "not set".
            try
            {
                if (IsWebApi)
                {
                    return WebApiWatermarkHelper.Load(ConfigFolder, TableMapping, null, false);
                }
                Watermark watermark = DataIntegratorUtils.LoadWatermark(ConfigFolder, TableMapping.MappingID);
                return DataIntegratorUtils.IsWatermarkValidForMapping(watermark, TableMapping) ? watermark : null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Used both to create the folder before a database save and to locate the file for
        /// deletion.
        /// </summary>
        private string WatermarkFile => DataIntegratorUtils.GetSettingFileName(ConfigFolder, CommonEnums.SettingFileType.Watermark, TableMapping.MappingID);

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsWebApi)
                {
                    var connection = StudioUtils.ConnectionSettingList.Find(c => c.ConnectionID == TableMapping.ConnectionIDFrom);
                    // The picker value is read as this PC's local time using the offset in force
                    // at that moment, then converted: 18:00 on a UTC+9 PC becomes 09:00 UTC.
                    DateTime local = DateTime.SpecifyKind(dtpWatermark.Value, DateTimeKind.Unspecified);
                    var utc = new DateTimeOffset(local, TimeZoneInfo.Local.GetUtcOffset(local)).ToUniversalTime();
                    // The connection may not be found; the null-conditionals then pass a null API
                    // setting.
                    Watermark webWatermark = WebApiWatermarkHelper.CreateWatermark(TableMapping, utc, connection?.FileStorageConfig?.File_WebServiceApiSetting);
                    // 実行中のマッピングと同時に書かないようロックを取る
                    using (WebApiWatermarkHelper.AcquireLock(ConfigFolder, TableMapping.MappingID))
                    {
                        WebApiWatermarkHelper.WriteAtomic(WatermarkFile, webWatermark);
                    }
                }
                else
                {
                    // Records the source identity beside the value; null schema, table and column
                    // names are stored as empty strings.
                    var watermark = new Watermark
                    {
                        MappingID = TableMapping.MappingID,
                        ConnectionID = TableMapping.ConnectionIDFrom,
                        SchemaName = TableMapping.SchemaNameFrom ?? string.Empty,
                        TableName = TableMapping.TableNameFrom ?? string.Empty,
                        ColumnName = TableMapping.TableIncrementalKeyFrom ?? string.Empty,
                        TimeZoneId = TableMapping.TimeZoneIdTableIncrementalKeyFrom,
                        LastUpdateTime = DateTime.Now
                    };
                    if (IsScn)
                    {
                        watermark.Mode = Watermark.WatermarkMode.Scn;
                        watermark.LastScn = (long)numScn.Value;
                        // SCN mode also stamps the current time into LastDateTimeOffset.
                        watermark.LastDateTimeOffset = DateTimeOffset.Now;
                    }
                    else
                    {
                        // The mode is Utc when the key column carries a time zone and DbTimeZone
                        // otherwise; in both cases the picker value is passed as database-local
                        // time.
                        watermark.Mode = HasTimeZone ? Watermark.WatermarkMode.Utc : Watermark.WatermarkMode.DbTimeZone;
                        // 入力は増分キー列のタイムゾーンの時刻
                        watermark.SetLastDateTimeDbLocal(dtpWatermark.Value);
                    }
                    // Creates the folder first so the write does not fail on a new configuration
                    // folder.
                    Directory.CreateDirectory(Path.GetDirectoryName(WatermarkFile));
                    DataIntegratorUtils.WriteWatermark(ConfigFolder, TableMapping.MappingID, watermark);
                }
                // Reached only after a successful write; any exception keeps the dialog open with
                // an error message.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        /// <summary>
        /// Runs only after confirmation. It returns OK even when no file existed, since the result,
        /// no watermark, is the same.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            if (!StudioUtils.ShowConfirmMsg(TextFor("Clear the watermark? The next run reads all data.", "ウォーターマークをクリアしますか？次回の実行は全件を取得します。")))
            {
                return;
            }
            try
            {
                if (IsWebApi)
                {
                    using (WebApiWatermarkHelper.AcquireLock(ConfigFolder, TableMapping.MappingID))
                    {
                        if (File.Exists(WatermarkFile)) File.Delete(WatermarkFile);
                    }
                }
                else if (File.Exists(WatermarkFile))
                {
                    File.Delete(WatermarkFile);
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }
    }
}
