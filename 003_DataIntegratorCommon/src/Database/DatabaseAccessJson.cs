/*
 * Stores and reads tabular data as JSON files rather than through SQL. Saving optionally maps a
 * DataTable's columns, serializes it with Json.NET and writes the file. For file-system storage it
 * writes the file under the configured path. For the listed remote storage types it writes a
 * registered temp file and then uploads it. Listing treats JSON file names as tables. Column
 * discovery and tree reads parse a downloaded local copy into a TreeNodeData tree, filtered by the
 * selection settings in JsonConfig, then clear temp files.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Dynamic;
using System.IO;
using System.Linq;


namespace DataIntegratorCommon.Database
{
    // This class is in the early stages of development and is subject to change.
    public class DatabaseAccessJson : DatabaseAccess
    {
        public DatabaseAccessJson(DbConnection dbConn) : base(dbConn) { }
        public DatabaseAccessJson(DbConnection dbConn, CommonEnums.DatabaseType dbType) : base(dbConn, dbType) { }

        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {

        }

        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, System.Data.DataSet rsInput, System.Collections.Generic.List<BindParameterSetting> ParameterMappings)
        {

        }

        /// <summary>
        /// Save Json Data to File
        /// </summary>
        /// <param name="FileName">File name or pathname of the file to create.</param>
        /// <param name="dtResult">The Data Table to Save</param>
        /// <param name="MappingSetting">The Mapping Setting</param>
        public void SaveJsonData(string FileName, DataTable dtResult, TableMappingSetting MappingSetting, ref string localFileFullName)
        {
            // jSetting is null whenever MappingSetting is null, which sends serialization to the
            // plain branch below.
            JsonSetting jSetting = MappingSetting?.JsonSettingTo;
            DataTable dtSaveData = dtResult;

            //copy Column Mappings
            if (MappingSetting != null)
            {
                // Mapped rows go into a new DataSet and its first table is what gets saved.
                // Without a mapping, dtSaveData is the caller's own table, so the root-key rename
                // below changes dtResult.TableName.
                DataSet rsMappedData = new DataSet();

                CopyUpdateDataSetData(dtResult, rsMappedData, MappingSetting);
                dtSaveData = rsMappedData.Tables[0];
            }

            //write data to json file
            string JsonFullFileName = string.Empty;
            // File-system storage writes straight to the configured folder. Each remote type
            // instead writes to a temp file registered through AddTempFile, and that file is
            // uploaded after writing.
            if (FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FileSystem)
            {
                JsonFullFileName = Path.Combine(FileStorageConfig.File_FilePath, FileName);
            }
            else if (FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                string localTempFileFullName = GetTempWorkFileName(FileName);
                AddTempFile(localTempFileFullName);
                JsonFullFileName = localTempFileFullName;
            }

            string saveData = "";

            // A root key name wraps the table in a one-entry dictionary. With key "Items" the
            // output is {"Items": [ {row}, ... ]}, whereas the else branch writes the DataTable as
            // a bare array of row objects.
            if (jSetting != null && !string.IsNullOrEmpty(jSetting.SaveRootKeyName))
            {
                dtSaveData.TableName = jSetting.SaveRootKeyName;
                Dictionary<string, Object> saveKeys = new Dictionary<string, object>();
                saveKeys[dtSaveData.TableName] = dtSaveData;

                saveData = JsonConvert.SerializeObject(saveKeys, Newtonsoft.Json.Formatting.Indented);
            }
            else
            {
                saveData = JsonConvert.SerializeObject(dtSaveData, Newtonsoft.Json.Formatting.Indented);
            }

            File.WriteAllText(JsonFullFileName, saveData);

            //upload to remote file server
            if (FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.FTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.SFTP
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AWSS3
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.OCIOS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.GCPCS
                || FileStorageConfig.FileStorageType == CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                // The local temp file is the upload source and FileName is the remote name.
                UploadFile(JsonFullFileName, FileName);
            }

            // For remote storage this reports the temp file's path, not the remote location.
            localFileFullName = JsonFullFileName;
        }
        public void SelectJsonData(string FileName, List<ColumnMappingSetting> ColumnMappings, DataSet rsResult, ref string msg, ref int iRecordCount)
        {
            SelectDataFromFile(FileName, ColumnMappings, rsResult, ref msg, ref iRecordCount);
        }

        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {

        }
        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings) { }

        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {

        }

        public override void GetTableColumnList(TableInfo table, ref List<TableColumnInfo> lstColumns)
        {
            // GetDownloadRemoteFile supplies a local path. If no file is there, lstColumns is
            // returned unchanged and temp files are not cleared.
            string remoteFile = GetDownloadRemoteFile(table.TableName);
           
            if (!File.Exists(remoteFile))
            {
                return;
            }

            TreeNodeData root = DataIntegratorUtils.GetJsonTreeNodeDataStructureFromFile(remoteFile);
            GetTableColumnListFromTreeNode(root, ref lstColumns);


            ClearTempFiles();
        }

        public override void GetTableColumnListFromTreeNode(TreeNodeData rootData, ref List<TableColumnInfo> lstColumns)
        {
            // Finds the single node matching the selected element name at the selected depth, then
            // derives columns from it using the same JsonConfig attribute, parent-node and depth
            // settings.
            TreeNodeData parsingData = rootData.FindSingleTreeNodeDataByName(rootData, JsonConfig.SelectedXmlElementName, JsonConfig.SelectedXmlElementDepth);
            GetTableColumnListFromTreeNote(parsingData, ref lstColumns, JsonConfig.ShowAttributes, JsonConfig.ShowParentNode, JsonConfig.SelectedXmlElementDepth, JsonConfig.SelectedXmlElementName);
        }

        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            string[] jsonFiles = GetFileList();

            for (int i = 0; i < jsonFiles.Count(); i++)
            {
                // Case-insensitive match on ".json" at any position after the first character. For
                // example, "Orders.JSON" lowers to "orders.json", where IndexOf returns 6, so it
                // is kept; a name starting with ".json" returns 0 and is skipped.
                if (jsonFiles[i].ToLower().IndexOf(".json".ToLower()) > 0)
                {
                    // The duplicate check compares existing TableName values with the entry
                    // exactly as GetFileList returned it. The new TableInfo gets an empty schema
                    // and only the file-name part of the entry.
                    int findIdx = lstTables.FindIndex(n => n.TableName == jsonFiles[i]);

                    if (findIdx < 0)
                    {
                        TableInfo tbl = new TableInfo("", Path.GetFileName(jsonFiles[i]));
                        lstTables.Add(tbl);
                    }

                }
            }

        }
        public override TreeNodeData GetXmlTreeNodeStructureDataFomString(string stringContent)
        {
            return DataIntegratorUtils.GetJsonTreeNodeDataStructureFromString(stringContent);
        }

        /// <summary>
        /// Returns null when no local file exists; otherwise the parsed tree is returned after temp
        /// files are cleared.
        /// </summary>
        public override TreeNodeData GetXmlTreeNodeStructureData(TableInfo table)
        {
            string remoteFile = GetDownloadRemoteFile(table.TableName);

            if (!File.Exists(remoteFile))
            {
                return null;
            }

            TreeNodeData root = DataIntegratorUtils.GetJsonTreeNodeDataStructureFromFile(remoteFile);
            ClearTempFiles();

            return root;
        }
        public override void ConnectionTest()
        {
            ConnectionTest(DbType);
        }
    }
}
