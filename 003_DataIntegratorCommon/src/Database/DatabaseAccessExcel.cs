/*
 * Writes a DataTable as an Excel workbook and lists Excel files as tables, using the file-storage
 * support of the DatabaseAccess base. SaveExcelData picks a local path, which is the file-system
 * folder or, for remote storage kinds, a temp work file. It writes one worksheet with ClosedXML
 * and uploads the file afterwards when storage is remote. Reading goes through the base
 * SelectDataFromFile, and column listing goes through the shared Excel/CSV helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DataIntegratorCommon.Common;
using System.Data.Common;
using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Setting;
using System.IO;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// DataBase アクセスを管理クラス(Excel)
    /// </summary>
    public class DatabaseAccessExcel : DatabaseAccess
    {


        public DatabaseAccessExcel(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public DatabaseAccessExcel(DbConnection dbConn, CommonEnums.DatabaseType dbType)
            : base(dbConn, dbType)
        {
        }


        /// <summary>
        /// 指定したアドレスのデータを指定した次数分取得する
        /// </summary>
        /// <param name="sSelect"></param>
        /// <param name="rsResult"></param>
        /// <param name="iRecordCount"></param>
        /// <returns></returns>
        public override void SelectData(string sSelect,
                                        DataSet rsResult,
                                        ref int iRecordCount)
        {


        }

        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
        }

        #region excelファイル書込・読込

        public void SaveExcelData(string FileName,
                                DataTable dtResult,
                                TableMappingSetting MappingSetting,
                                ref string localFileFullName)
        {
            // Without MappingSetting this is the caller's own table, so the sheet rename below
            // also changes the caller's TableName. With it, a new mapped table from
            // CopyUpdateDataSetData is used.
            DataTable ImportDataSet = dtResult;

            if (MappingSetting != null)
            {
                DataSet dtDataSet = new DataSet();
                CopyUpdateDataSetData(dtResult, dtDataSet, MappingSetting);
                ImportDataSet = dtDataSet.Tables[0];
            }

            string fileFullPath = string.Empty;
            // The path choice matches SaveCsvData: FileSystem joins File_FilePath with FileName,
            // and the remote kinds use a temp work file remembered in LastTempFileName. The remote
            // list here must match the upload check below.
            if (FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
            {
                fileFullPath = Path.Combine(FileStorageConfig.File_FilePath, FileName);
            }
            else if (FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                LastTempFileName = GetTempWorkFileName(FileName);
                fileFullPath = LastTempFileName;
            }

            if (ExcelCsvConfig != null)
            {
                // ClosedXML names the worksheet after the DataTable's TableName, so a non-empty
                // SaveSheetName becomes the sheet name. Otherwise the table's existing name is
                // used.
                if (!string.IsNullOrEmpty(ExcelCsvConfig.SaveSheetName))
                {
                    ImportDataSet.TableName = ExcelCsvConfig.SaveSheetName;
                }
            }

            var wb = new ClosedXML.Excel.XLWorkbook();
            // AddWorksheet writes the table, with a header row, into a single new sheet. SaveAs
            // writes the whole workbook to the local path before any upload.
            wb.AddWorksheet(ImportDataSet); ;
            wb.SaveAs(fileFullPath);

            if (FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                // Uploads the saved local file under FileName. localFileFullName then reports the
                // local path, which for remote storage is the temp file.
                UploadFile(fileFullPath, FileName);
            }
            localFileFullName = fileFullPath;
        }



        public void SelectExcelData(string FileName,
                                    List<ColumnMappingSetting> ColumnMappings,
                                    DataSet rsResult,
                                    ref int iRecordCount)
        {
            string localFileFullName = string.Empty;

            // The local path from SelectDataFromFile is discarded; only rsResult and iRecordCount
            // reach the caller.
            SelectDataFromFile(FileName, ColumnMappings, rsResult, ref localFileFullName, ref iRecordCount);
        }



        /// <summary>
        /// 指定したアドレスのデータを指定した次数分取得する
        /// </summary>
        /// <param name="sSelect"></param>
        /// <param name="dtResult"></param>
        /// <param name="iRecordCount"></param>
        /// <returns></returns>
        public override void SelectLimitedData(string sSelect,
                                        DataTable dtResult,
                                        int iRecordCount)
        {

        }

        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {

        }

        /// <summary>
        /// クエリ(Insert Update Delete)を実行し、影響を受けた行数を返す
        /// </summary>
        /// <param name="sSql"></param>
        /// <returns></returns>
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {

        }

        public override void GetTableColumnList(TableInfo table,
                                 ref List<DataIntegratorStudio.Common.TableColumnInfo> lstColumns)
        {
            GetExcelCsvTableColumnList(table, ref lstColumns);

        }

        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            string[] excelFiles = GetFileList();

            for (int cntFile = 0; cntFile < excelFiles.Length; cntFile++)
            {
                // Matching is a case-insensitive substring test past the first character. Because
                // ".xlsx" and ".xlsb" both contain ".xls", the first test alone already accepts
                // them: "Book1.XLSX" becomes "book1.xlsx", where IndexOf(".xls") is 5. A name such
                // as "a.xls.tmp" matches too.
                if (excelFiles[cntFile].ToLower().IndexOf(".xls".ToLower()) > 0
                    || excelFiles[cntFile].ToLower().IndexOf(".xlsx".ToLower()) > 0
                    || excelFiles[cntFile].ToLower().IndexOf(".xlsb".ToLower()) > 0)
                {
                    // 登録済みのからチェック
                    if (lstTables.FindIndex(n => n.TableName == excelFiles[cntFile]) < 0)
                    {
                        // Reached only when no TableName in lstTables equals the entry string. The
                        // stored name is Path.GetFileName of the entry.
                        TableInfo tableInfo = new TableInfo("", Path.GetFileName(excelFiles[cntFile]));
                        lstTables.Add(tableInfo);
                    }
                }
            }
        }

        public override void ConnectionTest()
        {
            // Delegates the connection test to the base with DbType.
            ConnectionTest(DbType);
        }
        #endregion excelファイル書込・読込
    }
}
