/*
 * Reads and writes XML files, treating each file in the configured storage as a table. SaveXmlData
 * maps the rows, then writes them as XML either straight into the file-system folder or into a
 * temporary work file that is uploaded to remote storage afterwards. GetTableList scans storage
 * for .xml names, while the column and tree lookups download a file, parse it into a TreeNodeData
 * tree, resolve the selected record path from XmlConfig and remove the temporary files.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Text;
using System.Xml.Serialization;
using static MySqlX.XDevAPI.Relational.Column;

namespace DataIntegratorCommon.Database
{
    public class DatabaseAccessXml : DatabaseAccess
    {
        public DatabaseAccessXml(DbConnection dbConn) : base(dbConn)
        {
        }

        public DatabaseAccessXml(DbConnection dbConn, DataIntegratorCommon.Common.CommonEnums.DatabaseType dbType) : base(dbConn, dbType)
        {
        }

        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
        }

        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
        }
        /// <summary>
        /// Passes every argument unchanged to the inherited SelectDataFromFile.
        /// </summary>
        public void SelectXmlData(string FileName, List<ColumnMappingSetting> ColumnMappings, DataSet rsResult, ref string msg, ref int iRecordCount)
        {
            this.SelectDataFromFile(FileName, ColumnMappings, rsResult, ref msg, ref iRecordCount);
        }
        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
        }

        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
        }

        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {

        }
        /// <summary>
        /// Writes dtResult as XML and hands back the local path written through localFileFullName;
        /// for remote storage that path is the temporary work file, also kept in LastTempFileName.
        /// </summary>
        public void SaveXmlData(string FileName, DataTable dtResult, TableMappingSetting MappingSetting, ref string localFileFullName)
        {
            var xmlSetting = MappingSetting.XmlSettingTo;
            var dtSaveTable = dtResult;
            if (MappingSetting != null)
            {
                var dsUpdate = new DataSet();
                // The mapped copy replaces dtResult, so the saved columns follow MappingSetting.
                this.CopyUpdateDataSetData(dtResult, dsUpdate, MappingSetting);
                dtSaveTable = dsUpdate.Tables[0];
            }

            var outFileFullName = string.Empty;
            if (FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.FileSystem)
            {
                outFileFullName = Path.Combine(FileStorageConfig.File_FilePath, FileName);
            }
            else if (FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.FTP ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.SFTP ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.AWSS3 ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.OCIOS ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.GCPCS ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                this.LastTempFileName = GetTempWorkFileName(FileName);
                outFileFullName = this.LastTempFileName;
            }

            // The table name becomes the element written for each row and the DataSet name becomes
            // the root element.
            dtSaveTable.TableName = xmlSetting.SaveTableElementName;
            dtSaveTable.DataSet.DataSetName = xmlSetting.SaveRootElementName;
            dtSaveTable.WriteXml(outFileFullName);

            if (FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.FTP ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.SFTP ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.AWSS3 ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.OCIOS ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.GCPCS ||
                FileStorageConfig.FileStorageType == DataIntegratorCommon.Common.CommonEnums.GardetraFileStorageType.AZUREBS)
            {
                // The upload starts only after WriteXml has finished the local file; FileName is
                // the name used at the destination.
                this.UploadFile(outFileFullName, FileName);
            }

            localFileFullName = outFileFullName;
        }

        /// <summary>
        /// Adds each storage entry whose lowercased name contains ".xml" after its first character,
        /// keeping only the file name; "data/Orders.XML" is added as "Orders.XML", while ".xml"
        /// alone is skipped.
        /// </summary>
        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            string[] xmlFiles = GetFileList();
            for (int i = 0; i < xmlFiles.Count(); i++)
            {
                if (xmlFiles[i].ToLower().IndexOf(".xml".ToLower()) > 0)
                {
                    if (lstTables.FindIndex(n => n.TableName == xmlFiles[i]) < 0)
                    {
                        var table = new TableInfo("", Path.GetFileName(xmlFiles[i]));
                        lstTables.Add(table);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves lstColumns unchanged when the downloaded file does not exist; otherwise parses
        /// it, collects columns from the selected record, then deletes temporary files.
        /// </summary>
        public override void GetTableColumnList(TableInfo table, ref List<TableColumnInfo> lstColumns)
        {
            var remoteFile = GetDownloadRemoteFile(table.TableName);
            if (!File.Exists(remoteFile))
            {
                return;
            }
            var rootData = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromFile(remoteFile);
            GetTableColumnListFromTreeNode(rootData,ref lstColumns);
            ClearTempFiles();
        }
        public override void GetTableColumnListFromTreeNode(TreeNodeData rootData, ref List<TableColumnInfo> lstColumns)
        {
            // The record path comes from the selected element name, depth, path and structure
            // content in XmlConfig; no match throws InvalidDataException with the
            // SelectedRecordMissing resource text.
            var selectablePath = JsonXmlRecordSelection.ResolvePath(rootData, XmlConfig.SelectedXmlElementName, XmlConfig.SelectedXmlElementDepth, XmlConfig.SelectedXmlElementPath, XmlConfig.XmlStructureFileContent);
            var matchingNodes = rootData.FindByRelativePath(selectablePath);
            if (matchingNodes == null)
            {
                throw new InvalidDataException(DataIntegratorCommon.Properties.Resources.ResourceManager.GetString("SelectedRecordMissing"));
            }
            // XmlConfig's ShowAttributes and ShowParentNode flags and the selected depth and name
            // are passed on to build the column list from the matched nodes.
            GetTableColumnListFromTreeNote(matchingNodes, ref lstColumns, XmlConfig.ShowAttributes, XmlConfig.ShowParentNode, XmlConfig.SelectedXmlElementDepth, XmlConfig.SelectedXmlElementName);
        }
        public override TreeNodeData GetXmlTreeNodeStructureDataFomString(string stringContent)
        {
            return DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(stringContent);
        }
        /// <summary>
        /// Returns null rather than throwing when the downloaded file does not exist, and deletes
        /// temporary files after parsing.
        /// </summary>
        public override TreeNodeData GetXmlTreeNodeStructureData(TableInfo table)
        {
            var remoteFile = GetDownloadRemoteFile(table.TableName);
            if (!File.Exists(remoteFile))
            {
                return null;
            }
            var rootData = DataIntegratorUtils.GetXmlTreeNodeDataStructureFromFile(remoteFile);
            ClearTempFiles();
            return rootData;
        }
        public override void ConnectionTest()
        {
            // Delegates to the inherited ConnectionTest overload with this instance's DbType.
            this.ConnectionTest(DbType);
        }

    }
}
