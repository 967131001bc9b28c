/*
 * Treats XML files in the configured file storage as tables, for reading, writing and structure
 * discovery. The SQL-oriented overrides return without doing anything. Reading goes through
 * `SelectDataFromFile`. Saving writes the table as XML to either a storage path or a temporary
 * work file, and a temporary file is then uploaded. Structure and column lists come from
 * downloading the file, parsing it into a `TreeNodeData` tree, and selecting the element named in
 * `XmlConfig`. Temporary files are cleared afterwards.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Connection;
using DataIntegratorCommon.Global;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using static DataIntegratorCommon.Global.GlobalUtility;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// Databaseアクセスクラスです.
    /// </summary>
    public class DatabaseAccessXml : DatabaseAccess
    {

        public DatabaseAccessXml(DbConnection dbConn) : base(dbConn)
        {
        }

        public DatabaseAccessXml(DbConnection dbConn,
                                    CommonEnums.DatabaseType dbType) : base(dbConn, dbType)
        {
        }

        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            return;
        }

        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
            return;
        }

        /// <summary>
        /// Reads `FileName` into `rsResult` according to the column mappings. Messages and the row
        /// count come back through the `ref` arguments.
        /// </summary>
        public void SelectXmlData(string FileName, List<ColumnMappingSetting> ColumnMappings, DataSet rsResult, ref string msg, ref int iRecordCount)
        {
            SelectDataFromFile(FileName, ColumnMappings, rsResult, ref msg, ref iRecordCount);
        }
        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
            return;
        }

        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            return;
        }

        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {
            return;
        }

        /// <summary>
        /// Writes `dtResult` as XML under `FileName`, using the root and row element names from
        /// `XmlSettingTo`. The path actually written is returned through `localFileFullName`.
        /// </summary>
        public void SaveXmlData(string FileName, DataTable dtResult, TableMappingSetting MappingSetting, ref string localFileFullName)
        {
            XmlSetting oSetting = MappingSetting.XmlSettingTo;

            DataTable dtSaveData = dtResult;

            if (MappingSetting != null)
            {
                //日付フォーマット対応のため、SelectしてきたDatatableに、ターゲット側のスキーマを当てはめて、
                //フォーマットを値に合わせて変換してから、派遣する。
                DataSet rsResult = new DataSet();

                // Copying through the mapping applies the target schema, so dates are converted
                // before they are written.
                CopyUpdateDataSetData(dtResult, rsResult, MappingSetting);

                dtSaveData = rsResult.Tables[0];
            }

            string saveFullPath = string.Empty;

            // File-system storage writes directly into the configured folder. Every remote storage
            // type writes a local temporary file first, and its name is kept in
            // `LastTempFileName`.
            if (
                FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem
                )
            {
                saveFullPath = Path.Combine(FileStorageConfig.File_FilePath, FileName);
            }
            else if (
                FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS
                )
            {
                this.LastTempFileName = GetTempWorkFileName(FileName);

                saveFullPath = this.LastTempFileName;

            }

            // `WriteXml` uses `TableName` for each row element and `DataSetName` for the root
            // element, so `dtSaveData` must belong to a `DataSet`.
            dtSaveData.TableName = oSetting.SaveTableElementName;
            dtSaveData.DataSet.DataSetName = oSetting.SaveRootElementName;
            dtSaveData.WriteXml(saveFullPath);

            if (
                FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS
                )
            {
                // Remote storage types upload the temporary file under `FileName`.
                UploadFile(saveFullPath, FileName);
            }

            //一時フォルダのローカルファイルパスを返却値に代入
            localFileFullName = saveFullPath;

            return;

        }

        /// <summary>
        /// Adds one `TableInfo` per file whose lower-cased path contains ".xml" after its first
        /// character. The table is registered under the bare file name.
        /// </summary>
        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            //カレントフォルダ配下のファイル一覧を取得する
            string[] xmlFiles = this.GetFileList();

            // CSVに対する判定がないので、xmlを対象にする
            for (int i = 0; i < xmlFiles.Count(); i++)
            {
                // A path starting with ".xml" gives index 0 and is therefore excluded.
                if (xmlFiles[i].ToLower().IndexOf(".xml".ToLower()) > 0)
                {
                    if (lstTables.FindIndex(n => n.TableName == xmlFiles[i]) < 0)
                    {
                        /// TableIofoはname2に名前を登録する
                        TableInfo table = new TableInfo("", Path.GetFileName(xmlFiles[i]));
                        lstTables.Add(table);
                    }
                }
            }
        }

        /// <summary>
        /// Derives the columns from the structure of a downloaded copy of the file. If the download
        /// yields no file, `lstColumns` is left unchanged and no temporary cleanup runs.
        /// </summary>
        public override void GetTableColumnList(TableInfo table, ref List<TableColumnInfo> lstColumns)
        {
            // 事前にXMLを一度ダウンロードしてきてStructureを取らないと、ターゲット側がS3とかの時にStructure取れないので、こうする。
            string fileName = this.GetDownloadRemoteFile(table.TableName);

            // XMLがダウンロードできなかったら、リストなし。
            if (!File.Exists(fileName))
            {
                return;
            }

            TreeNodeData rootData = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromFile(fileName);

            GetTableColumnListFromTreeNode(rootData, ref lstColumns);

            this.ClearTempFiles();
        }

        /// <summary>
        /// Finds the element chosen in `XmlConfig` by name and depth, then lists its columns,
        /// honouring the attribute and parent-node display options.
        /// </summary>
        public override void GetTableColumnListFromTreeNode(TreeNodeData rootData, ref List<TableColumnInfo> lstColumns)
        {
            TreeNodeData treeNodeData = rootData.FindSingleTreeNodeDataByName(rootData, this.XmlConfig.SelectedXmlElementName, this.XmlConfig.SelectedXmlElementDepth);
            GetTableColumnListFromTreeNote(treeNodeData, ref lstColumns,
                this.XmlConfig.ShowAttributes, this.XmlConfig.ShowParentNode, this.XmlConfig.SelectedXmlElementDepth, this.XmlConfig.SelectedXmlElementName);
            return;
        }

        public override TreeNodeData GetXmlTreeNodeStructureDataFomString(string stringContent)
        {
            return DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(stringContent);
        }

        /// <summary>
        /// Returns the parsed structure of the file behind `table`, or null when no local copy
        /// exists. Callers must handle null.
        /// </summary>
        public override TreeNodeData GetXmlTreeNodeStructureData(TableInfo table)
        {
            // XMLの場合は、リモートなら一旦一時フォルダにダウンロードして取得する。
            string fileName = this.GetDownloadRemoteFile(table.TableName);

            // XMLがダウンロードできなかったら、リストなし。
            if (!File.Exists(fileName))
            {
                return null;
            }

            TreeNodeData rootData = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromFile(fileName);

            // The tree is already in memory, so the downloaded copy can be removed before
            // returning.
            this.ClearTempFiles();

            return rootData;

        }
        public override void ConnectionTest()
        {
            // Delegates to the base-class connection test for this instance's `DbType`.
            ConnectionTest(this.DbType);
        }

    }
}
