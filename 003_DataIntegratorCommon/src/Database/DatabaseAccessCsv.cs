/*
 * Writes a DataTable to a CSV file and lists CSV or text files as tables, using the file-storage
 * support in the DatabaseAccess base. SaveCsvData first picks a local path: the file-system
 * folder, or a temp work file for the remote storage kinds. It then writes the rows with CsvHelper
 * and uploads the temp file only after the writer has closed. Reading goes through the base
 * SelectDataFromFile, and column listing goes through the shared Excel/CSV helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using CsvHelper;
using CsvHelper.Configuration;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Common;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// DataBase アクセスを管理クラス(csv)
    /// </summary>
    public class DatabaseAccessCsv : DatabaseAccess
    {


        public DatabaseAccessCsv(DbConnection dbConn)
            : base(dbConn)
        {
        }

        public DatabaseAccessCsv(DbConnection dbConn, CommonEnums.DatabaseType dbType)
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



        public void SaveCsvData(string FileName,
                                DataTable dtResult,
                                TableMappingSetting MappingSetting,
                                ref string localFileFullName)
        {
            // Without MappingSetting the caller's table is written as is. With it,
            // CopyUpdateDataSetData fills a new DataSet and that set's first table is written
            // instead.
            DataTable dt = dtResult;
            if (MappingSetting != null)
            {
                DataSet dtDataSet = new DataSet();
                CopyUpdateDataSetData(dtResult, dtDataSet, MappingSetting);
                dt = dtDataSet.Tables[0];
            }

            string fileFullPath = string.Empty;
            // The storage kind decides the path: FileSystem joins File_FilePath and FileName,
            // while the remote kinds write to a temp work file that is also kept in
            // LastTempFileName. The remote kinds listed here must stay the same as in the upload
            // check below.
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

            // By default every field is quoted with double quotes, the file is UTF-8, and values
            // are formatted with the invariant culture.
            var csvConfig = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Quote = '"',
                ShouldQuote = context => true,
                Encoding = Encoding.UTF8,
            };

            // A configured ExcelCsvConfig replaces the whole default object, so none of the
            // defaults above apply. Its Encoding then also sets the StreamWriter's encoding.
            if (ExcelCsvConfig != null)
            {
                csvConfig = ExcelCsvConfig.CsvConfig;
            }

            // The file is overwritten rather than appended to. The nested using blocks flush and
            // close it before the upload below reads it.
            using (var fileWriter = new StreamWriter(fileFullPath, false, csvConfig.Encoding))
            using (var csv = new CsvWriter(fileWriter, csvConfig, false))
            {
                // When enabled, the header row lists dt's column names in column order, matching
                // the field order of every data row written below.
                if (csvConfig.HasHeaderRecord)
                {
                    foreach (DataColumn col in dt.Columns)
                    {
                        csv.WriteField(col.ColumnName);
                    }
                    csv.NextRecord();
                }
                foreach (DataRow row in dt.Rows)
                {
                    for (int col = 0; col < dt.Columns.Count; col++)
                    {
                        // Values are written by column index in dt.Columns order, one record per
                        // DataRow.
                        csv.WriteField(row[col]);
                    }
                    csv.NextRecord();
                }
            }

            if (FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                // Uploads the finished temp file under FileName.
                UploadFile(fileFullPath, FileName);
            }
            // For remote storage this is the temp work file's path, not the remote name.
            localFileFullName = fileFullPath;

        }

        public void SelectCsvData(string FileName,
                            List<ColumnMappingSetting> ColumnMappings,
                            DataSet rsResult,
                            ref int iRecordCount)
        {
            string localFileFullName = string.Empty;

            // The local file path reported by SelectDataFromFile is discarded; only rsResult and
            // iRecordCount reach the caller.
            SelectDataFromFile(FileName, ColumnMappings, rsResult, ref localFileFullName,  ref iRecordCount);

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
            // An entry is kept if its lower-cased text contains ".csv" or ".txt" after the first
            // character, wherever that appears. "Sales.CSV" gives IndexOf 5 and is kept, and
            // "notes.txt.bak" also matches. An entry that starts with ".csv" gives 0 and is
            // skipped.
            string[] csvFiles = GetFileList();

            for (int cntFile = 0; cntFile < csvFiles.Length; cntFile++)
            {
                if (csvFiles[cntFile].ToLower().IndexOf(".csv".ToLower()) > 0
                    || csvFiles[cntFile].ToLower().IndexOf(".txt".ToLower()) > 0)
                {
                    // 登録済みのからチェック
                    if (lstTables.FindIndex(n => n.TableName == csvFiles[cntFile]) < 0)
                    {
                        // Reached only when no TableName in lstTables equals the entry string, so
                        // repeated calls do not add the same entry twice. The stored name is
                        // Path.GetFileName of the entry.
                        TableInfo tableInfo = new TableInfo("", Path.GetFileName(csvFiles[cntFile]));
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
    }
}
