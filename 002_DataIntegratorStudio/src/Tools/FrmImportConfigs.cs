/*
 * Lists the connection settings found in a backup zip next to any current connection with the same
 * ID, and writes the selected ones into the live config folder. The constructor lays out the form.
 * Load shows the backup's name and write time, then calls LoadConfigList, which extracts the zip
 * into a temp folder, pairs each backup connection with a current one by ID, and binds a filtered
 * grid. Import writes every marked connection to disk, reloads the shared
 * StudioUtils.ConnectionSettingList, and rebuilds the list so the Current columns show the result.
 * BackupFileName must be set before Load, and the temp folder is deleted on close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using DataIntegratorStudio.Components;
using DataIntegratorStudio.Properties;
using static DataIntegratorCommon.Utils.DataIntegratorUtils;
using static DataIntegratorStudio.Common.StudioUtils;
using static DataIntegratorStudio.Common.StudioConsts;

namespace DataIntegratorStudio.Tools
{
    public partial class FrmImportConfigs : Form
    {
        #region Properties
        /// <summary>
        /// Path of the backup zip; Load reads its write time and extracts it, so it must be set
        /// before the form is shown.
        /// </summary>
        public string BackupFileName { get; set; }

        /// <summary>
        /// Temp "conf" folder that holds the extracted backup; it is wiped on every reload and on
        /// close.
        /// </summary>
        string sTempPath;

        List<ConnectionTaskSetting> ConnectionSettingListImport;
        /// <summary>
        /// One row per backup connection, unfiltered; the grid shows a filtered copy.
        /// </summary>
        List<ConfigImportSetting> LstConnnectionImport;
        SortableBindingList<ConfigImportSetting> LstConnnectionImportGrid = new SortableBindingList<ConfigImportSetting>();

        /// <summary>
        /// When true, the header cell of column 0 paints the checked image.
        /// </summary>
        bool isAllLineSelectedConnection = false;
        #endregion

        #region Forms Initialization

        public FrmImportConfigs()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it stores the designer button positions in
            // Tag and styles the grid.
            IniComponentsPosition();
        }

        #endregion

        #region Events handling

        private void FrmImportConfigs_Load(object sender, EventArgs e)
        {
            IniComponentsValue();
        }

        private void IniComponentsPosition()
        {
            StudioUtils.SetDefaultForm(this, false);
            SetInitPosition();

            StudioUtils.SetDefaultDataGridView(dgvConnections, StudioConsts.ColorConnection, false, false, true);
        }

        private void IniComponentsValue()
        {
            sTempPath = GetTempConfigDir();
            lblFile.Text = BackupFileName;
            DateTime LastUpdate = File.GetLastWriteTime(BackupFileName);
            lblUpdateTime.Text = $"{LastUpdate}";

            LoadConfigList();
        }

        private void LoadConfigList()
        {
            // Clearing first keeps files from an earlier extraction from loading alongside this
            // backup.
            DeleteAllFilesAndDirs(sTempPath);
            ExtractZipFile(BackupFileName, sTempPath, true);

            ConnectionSettingListImport = LoadConnectionSettingList(sTempPath);
            LstConnnectionImport = new List<ConfigImportSetting>();

            foreach (var conImp in ConnectionSettingListImport)
            {
                // IsImportTarget starts true, so every backup connection is marked for import by
                // default.
                ConfigImportSetting newImport = new ConfigImportSetting()
                {
                    ImportID = conImp.ConnectionID,
                    ImportName = conImp.ConnectionName,
                    ImportLastUpdateTime = ((GardetraSettings)conImp).LastUpdateTime,
                    IsImportTarget = true
                };

                ConnectionTaskSetting connection = new ConnectionTaskSetting();
                // With no current connection of the same ID, the Current fields keep their
                // defaults, and those columns show nothing to compare.
                if (DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, conImp.ConnectionID, ref connection))
                {
                    newImport.CurrentID   = connection.ConnectionID;
                    newImport.CurrentName  = connection.ConnectionName;
                    newImport.CurrentLastUpdateTime = ((GardetraSettings)connection).LastUpdateTime;
                }

                LstConnnectionImport.Add(newImport);
            }

            BindConnectionGrid();
        }



        private void BindConnectionGrid()
        {
            // Matches case-insensitively by upper-casing both sides; for example, filter "db"
            // matches "MainDB" because "MAINDB".IndexOf("DB") is 4. An empty filter gives index 0,
            // so every row is shown.
            LstConnnectionImportGrid = new SortableBindingList<ConfigImportSetting>(new List<ConfigImportSetting>(LstConnnectionImport.Where(x => x.ImportName.ToUpper().IndexOf(txtConnectionFilter.Text.ToUpper()) >= 0)));
            BindDataGridViewDatasource(dgvConnections, LstConnnectionImportGrid);
        }


        private string GetTempConfigDir()
        {
            string sTempPath = DataIntegratorUtils.GetTempDir();
            sTempPath = Path.Combine(sTempPath, "conf");
            if (!Directory.Exists(sTempPath))
            {
                Directory.CreateDirectory(sTempPath);
            }

            return sTempPath;
        }

        private void SetInitPosition()
        {
            // Tag keeps the designer Left value, so each resize offsets from the original position
            // and shifts don't add up.
            btnImport.Tag = btnImport.Left;
            btnExit.Tag = btnExit.Left;
        }

        private void SetPositionAfterResize()
        {
            try
            {
                // At width 1600, temp is 320 and each button moves 160 pixels right of its stored
                // Left; widths under 1280 move the buttons left.
                int temp = this.Width - 1280;
                // Any exception here, such as a null Tag, leaves the buttons where they are.
                btnImport.Left = int.Parse(btnImport.Tag.ToString()) + temp / 2;
                btnExit.Left = int.Parse(btnExit.Tag.ToString()) + temp / 2;
            }
            catch
            {
            }
        }

        private void FrmImportConfigs_SizeChanged(object sender, EventArgs e)
        {
            SetPositionAfterResize();
        }

        /// <summary>
        /// 選択された接続設定を現在の設定フォルダに書き込み、一覧の「現在」の列を読み直す。
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                string configFolder = StudioUtils.SystemSettings.WorkerBasicSetting.ConfigFilePath;
                foreach (var target in LstConnnectionImport.Where(x => x.IsImportTarget))
                {
                    // First throws if no backup setting has this ID; the catch below reports it.
                    var connection = ConnectionSettingListImport.First(x => x.ConnectionID == target.ImportID);
                    // The file name comes from the folder, the Connection type and the ID, so an
                    // import replaces the current file for the same ID.
                    string fileName = GetSettingFileName(configFolder, DataIntegratorCommon.Common.CommonEnums.SettingFileType.Connection, connection.ConnectionID);
                    CreateDirectoryOfFile(fileName);
                    connection.WriteToXml(fileName, typeof(ConnectionTaskSetting), StudioUtils.CurrentWorkerAgentSetting.WorkerAgentID);
                }
                // Reloading the shared list before LoadConfigList lets the Current columns pick up
                // the written files; LoadConfigList also re-extracts the zip and marks every row
                // as a target again.
                StudioUtils.ConnectionSettingList = DataIntegratorUtils.LoadConnectionSettingList(configFolder);
                LoadConfigList();
            }
            catch (Exception ex)
            {
                // Connections written before the failure stay on disk.
                StudioUtils.ShowErrorMsg(ex.Message);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FrmImportConfigs_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removes the extracted backup files.
            DeleteAllFilesAndDirs(sTempPath);
        }
        #endregion

        private void dgvConnections_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // A negative RowIndex means the header row; only column 0 gets the custom checkbox
            // image.
            if (e.RowIndex < 0 && e.ColumnIndex == 0)
            {
                PaintHeaderSelect(isAllLineSelectedConnection, e);
            }
        }

        private void PaintHeaderSelect(bool isAllLineSelected, DataGridViewCellPaintingEventArgs e)
        {

            e.PaintBackground(e.CellBounds, true); //Draw the Header Cell Theme background

            Image bitmap = DataIntegratorStudio.Properties.Resources.checkbox_unchecked;
            if (isAllLineSelectedConnection)
            {
                bitmap = DataIntegratorStudio.Properties.Resources.checkbox_checked;
            }

            //Get the position information of the Header Cell
            int X = e.CellBounds.Left + (e.CellBounds.Width - bitmap.Width) / 2;
            // Centers the image in the cell: a 125-pixel-wide cell and a 16-pixel image give Left
            // + 109 / 2 = Left + 54.
            int Y = e.CellBounds.Top + (e.CellBounds.Height - bitmap.Height) / 2;
            e.Graphics.DrawImage(bitmap, new Rectangle(X, Y, bitmap.Width, bitmap.Height));
            //Set this Cell Painting is completed
            e.Handled = true;
        }
        private void dgvConnections_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header rows have no bound item to read.
            if (e.RowIndex < 0)
                return;

            var dgvTemp = (DataGridView)sender;
            var row = dgvTemp.Rows[e.RowIndex];
            var connectionPkg = (ConfigImportSetting)(row.DataBoundItem);
            // Column 0 shows the row's IsImportTarget as a checkbox image in place of the column's
            // default blank image.
            if (e.ColumnIndex == 0)
            {
                if (connectionPkg.IsImportTarget)
                {
                    e.Value = DataIntegratorStudio.Properties.Resources.checkbox_checked;
                }
                else
                {
                    e.Value = DataIntegratorStudio.Properties.Resources.checkbox_unchecked;
                }

            }
        }

    }
}
