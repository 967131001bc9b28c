using System.ComponentModel;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// Represents the flags for operation.
    /// </summary>
    public enum OperationFlag
    {
        /// <summary>
        /// Represents the operation flag for Operation.
        /// </summary>
        Operation = 0,

        /// <summary>
        /// Represents the operation flag for Mapping Task.
        /// </summary>
        MappingTask = 1,

        /// <summary>
        /// Represents the operation flag for Open Connection.
        /// </summary>
        OpenConnection = 5,

        /// <summary>
        /// Represents the operation flag for Preprocessor Of Extract.
        /// </summary>
        [Description("OperationFlag_PreprocessorOfExtract")]
        PreprocessorOfExtract = 10,

        /// <summary>
        /// Represents the operation flag for Extract.
        /// </summary>
        Extract = 20,

        /// <summary>
        /// Represents the operation flag for Postprocessor Of Extract.
        /// </summary>
        [Description("OperationFlag_PostprocessorOfExtract")]
        PostprocessorOfExtract = 30,

        /// <summary>
        /// Represents the operation flag for Prepare Staging Table.
        /// </summary>
        [Description("OperationFlag_PrepareStagingTable")]
        PrepareStagingTable = 40,

        /// <summary>
        /// Processor step immediately before bulk-load.
        /// </summary>
        ProcessorBeforeLoadIntoStagingTable = 45,

        /// <summary>
        /// Represents the operation flag for Load Into Staging Table.
        /// </summary>
        [Description("OperationFlag_LoadIntoStagingTable")]
        LoadIntoStagingTable = 50,

        /// <summary>
        /// Represents the operation flag for Preprocessor Of Data Update.
        /// </summary>
        [Description("OperationFlag_PreprocessorOfDataUpdate")]
        PreprocessorOfDataUpdate = 60,

        /// <summary>
        /// Represents the operation flag for Data Update.
        /// </summary>
        DataUpdate = 70,

        /// <summary>
        /// Represents the operation flag for deleting target table before update.
        /// </summary>
        DeleteTargetTableBeforeUpdate = 71,

        /// <summary>
        /// Represents the operation flag for Data Upodate (Merge).
        /// </summary>
        DataUpdate_Merge = 72,

        /// <summary>
        /// Represents the operation flag for Data Upodate (Append).
        /// </summary>
        DataUpdate_Append = 73,

        /// <summary>
        /// Represents the operation flag for Data Upodate (Custom).
        /// </summary>
        DataUpdate_Custom = 74,

        /// <summary>
        /// Represents the operation flag for Data Upodate (CSV).
        /// </summary>
        DataUpdate_CSV = 75,

        /// <summary>
        /// Represents the operation flag for Data Upodate (Excel).
        /// </summary>
        DataUpdate_Excel = 76,

        /// <summary>
        /// Represents the operation flag for Data Upodate (JSON).
        /// </summary>
        DataUpdate_JSON = 77,

        /// <summary>
        /// Represents the operation flag for Data Upodate (XML).
        /// </summary>
        DataUpdate_XML = 78,

        /// <summary>
        /// Represents the operation flag for Data Upodate (Upsert).
        /// </summary>
        DataUpdate_Upsert = 79,

        /// <summary>
        /// Represents the operation flag for Postprocessor Of Data Update.
        /// </summary>
        [Description("OperationFlag_PostprocessorOfDataUpdate")]
        PostprocessorOfDataUpdate = 80,

        /// <summary>
        /// Represents the operation flag for Begin Transaction.
        /// </summary>
        BeginTransaction = 81,

        /// <summary>
        /// Represents the operation flag for Commit Transaction.
        /// </summary>
        CommitTransaction = 82,

        /// <summary>
        /// Represents the operation flag for Rollback Transaction.
        /// </summary>
        RollbackTransaction = 83,

        /// <summary>
        /// Represents the operation flag for Drop Staging Table.
        /// </summary>
        DropStagingTable = 90,

        /// <summary>
        /// Represents the operation flag for Truncate Staging Table.
        /// </summary>
        TruncateStagingTable = 91,

        /// <summary>
        /// Represents the operation flag for Close Connection.
        /// </summary>
        CloseConnection = 95,

        /// <summary>
        /// Represents the operation flag for Processor On Success.
        /// </summary>
        [Description("OperationFlag_ProcessorOnSuccess")]
        ProcessorOnSuccess = 110,

        /// <summary>
        /// Represents the operation flag for Send Mail On Success.
        /// </summary>
        [Description("OperationFlag_SendMailOnSuccess")]
        SendMailOnSuccess = 111,

        /// <summary>
        /// Represents the operation flag for File Operation On Success.
        /// </summary>
        [Description("OperationFlag_FileOperationOnSuccess")]
        FileOperationOnSuccess = 112,

        /// <summary>
        /// Represents the operation flag for Processor On Failure.
        /// </summary>
        [Description("OperationFlag_ProcessorOnFailure")]
        ProcessorOnFailure = 120,

        /// <summary>
        /// Represents the operation flag for Send Mail On Failure.
        /// </summary>
        [Description("OperationFlag_SendMailOnFailure")]
        SendMailOnFailure = 121,

        /// <summary>
        /// Represents the operation flag for File Operation On Failure.
        /// </summary>
        [Description("OperationFlag_FileOperationOnFailure")]
        FileOperationOnFailure = 122,

        /// <summary>
        /// Represents the operation flag for Processor On No Data.
        /// </summary>
        [Description("OperationFlag_ProcessorOnNoData")]
        ProcessorOnNoData = 130,

        /// <summary>
        /// Represents the operation flag for Send Mail On No Data.
        /// </summary>
        [Description("OperationFlag_SendMailOnNoData")]
        SendMailOnNoData = 131,

        /// <summary>
        /// Represents the operation flag for File Operation On No Data.
        /// </summary>
        [Description("OperationFlag_FileOperationOnNoData")]
        FileOperationOnNoData = 132,

        /// <summary>
        /// Represents the operation flag for saving a Salesforce results file.
        /// </summary>
        SaveSalesforceResultFile = 141,

        /// <summary>
        /// Represents the operation flag for Salesforce Id sync.
        /// </summary>
        SalesforceIdSync = 142,

        /// <summary>
        /// Represents the operation flag for skip.
        /// </summary>
        Skip = 200,
    }

    /// <summary>
    /// Represents the status of an operation.
    /// </summary>
    public enum OperationStatus
    {
        /// <summary>
        /// Indicates that the operation has started.
        /// </summary>
        Started = 0,

        /// <summary>
        /// Indicates that the operation has succeeded.
        /// </summary>
        Succeeded = 1,

        /// <summary>
        /// Indicates that the operation has ended with warning.
        /// </summary>
        Ended_With_Warnning = 2,

        /// <summary>
        /// Indicates that the operation has failed.
        /// </summary>
        Failed = -1
    }
}
