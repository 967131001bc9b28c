/*
 * Codes for operation steps. Only Operation (0) and MappingTask (1) take implicit values; every
 * other member has an explicit, distinct value.
 */
namespace DataIntegratorCommon.Setting
{
    public enum OperationFlag
    {
        Operation,
        MappingTask,
        OpenConnection = 5,
        PreprocessorOfExtract = 10,
        Extract = 20,
        PostprocessorOfExtract = 30,
        PrepareStagingTable = 40,
        ProcessorBeforeLoadIntoStagingTable = 45,
        LoadIntoStagingTable = 50,
        PreprocessorOfDataUpdate = 60,
        /// <summary>
        /// DataUpdate is 70 and its variants take 71 through 79, all below
        /// PostprocessorOfDataUpdate at 80.
        /// </summary>
        DataUpdate = 70,
        DeleteTargetTableBeforeUpdate = 71,
        DataUpdate_Merge = 72,
        DataUpdate_Append = 73,
        DataUpdate_Custom = 74,
        DataUpdate_CSV = 75,
        DataUpdate_Excel = 76,
        DataUpdate_JSON = 77,
        DataUpdate_XML = 78,
        DataUpdate_Upsert = 79,
        PostprocessorOfDataUpdate = 80,
        BeginTransaction = 81,
        CommitTransaction = 82,
        RollbackTransaction = 83,
        DropStagingTable = 90,
        TruncateStagingTable = 91,
        CloseConnection = 95,
        ProcessorOnSuccess = 110,
        SendMailOnSuccess = 111,
        FileOperationOnSuccess = 112,
        ProcessorOnFailure = 120,
        SendMailOnFailure = 121,
        FileOperationOnFailure = 122,
        ProcessorOnNoData = 130,
        SendMailOnNoData = 131,
        FileOperationOnNoData = 132,
        SaveSalesforceResultFile = 141,
        SalesforceIdSync = 142,
        /// <summary>
        /// Skip is 200, the highest value.
        /// </summary>
        Skip = 200,
    }
}
