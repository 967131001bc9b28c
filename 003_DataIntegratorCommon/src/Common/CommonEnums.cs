/*
 * Groups the enumerations shared across the integrator as nested types of CommonEnums. They cover
 * data source kinds, connection and authentication methods, schedules, table selection and update
 * modes, logging and mail, licensing, high availability, setting file kinds, file storage and Web
 * API options. Every member has an explicit number, so adding or reordering members leaves
 * existing numbers as they are, while editing a value changes what any stored or compared number
 * maps to. Several enums start above zero or leave gaps, and default(T) is 0, so an unset field
 * holds a named member only where some member is declared as 0.
 */
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using System;

namespace DataIntegratorCommon.Common
{
    public class CommonEnums
    {
        public CommonEnums() { }

        /// <summary>
        /// Oracle, SQLServer, PostgreSQL, MySQL, DB2, Salesforce and Unknown carry the same numbers
        /// here and in DataSourceProductName, so an int cast between the two enums keeps those
        /// names. ODBC, CSV, Excel, JSON, XML and OData have no counterpart there.
        /// </summary>
        public enum DatabaseType
        {
            Oracle = 101,
            SQLServer = 103,
            PostgreSQL = 104,
            MySQL = 102,
            DB2 = 201,
            ODBC = 301,
            CSV = 401,
            Excel = 402,
            JSON = 403,
            XML = 404,
            OData = 405,
            Salesforce = 501,
            Unknown = 999,
        }

        public enum AccessWay
        {
            Cdbc = 1010,
            Local = 1020,
            File = 1030,
            SaaS = 1040
        }
        /// <summary>
        /// Synapse, BigQuery, Snowflake, Symfoware and SAP use numbers that match no member of
        /// DatabaseType, so casting one of them to DatabaseType yields an unnamed value.
        /// </summary>
        public enum DataSourceProductName
        {
            Oracle = 101,
            SQLServer = 103,
            Synapse = 1031,

            PostgreSQL = 104,
            MySQL = 102,
            DB2 = 201,
            BigQuery = 301001,
            Snowflake = 301002,
            Symfoware = 301003,
            Salesforce = 501,

            SAP = 405001,
            Unknown = 999
        }

        public enum LocalDatabaseConnectionSet
        {
            Basic = 1050,
            URL = 1060,
            CloudWallet = 1070,
            WindowsAuthentication = 1080
        }

        public enum CdbcUserAuthMethod
        {
            None = 1310,
            Basic = 1320,
            UserPsk = 1330
        }

        public enum CdbcApplicationAuthMethod
        {
            None = 1410,
            ApplicationPsk = 1420,
        }

        public enum ScheduleType
        {
            Hourly = 1510,
            Daily = 1520,
            Weekly = 1530,
            Monthly = 1540,
            Repeat = 1550,
            FileTrigger = 1560,
            Unknown = 1570,
        }

        public enum ScheduleExecuteWay
        {
            Serial = 1610,
            Parallel = 1620,
        }

        /// <summary>
        /// Unknown is 9999 here and in DataUpdateMode but 999 in most other enums, so a test for an
        /// unknown value must use the member itself and not a shared number.
        /// </summary>
        public enum SelectTableMode
        {
            Table = 1210,
            CustomeSql = 1220,
            CSV = 1230,
            Excel = 1240,
            JSON = 1250,
            XML = 1260,
            ODATA = 1270,
            Unknown = 9999,
        }
        public enum DataUpdateMode
        {
            Append = 1110,
            Merge = 1120,
            Custom = 1130,
            OverWrite = 1140,
            UpsertBySalesforceID = 1150,
            UpsertByExternalID = 1160,
            Unknown = 9999,
        }

        /// <summary>
        /// AllData is 0, so an uninitialised TableRetrievalMode field reads as AllData.
        /// </summary>
        public enum TableRetrievalMode
        {
            AllData = 0,
            Filter = 1,
            Incremental = 2,
            Unknown = 999,
        }

        public enum MergeKeyStrategy
        {
            ByPrimaryKey = 1110,
            ByColumns = 1120
        }

        public enum GardetraLogType
        {
            ExecutionLog = 1,
            SystemLog = 2,
            FileBackup = 3,
            ExportedFileHashCode = 4,
            SalesforceResult = 5,
        }

        /// <summary>
        /// Levels rise with severity, so a numeric comparison such as level &gt;= Warn selects both
        /// Warn and Error.
        /// </summary>
        public enum SystemMailLevel
        {
            Info = 0,
            Warn = 1,
            Error = 2,
        }

        public enum MailMessageParameter
        {
            DateTime = 1,
            WorkerAgentName = 2,
            MappingId = 1003,
            MappingName = 1004,
            SchedulerId = 1005,
            SchedulerName = 1006,
            AddInformation1 = 1009,
            AddInformation2 = 1010,
            AddInformation3 = 1011,
            OutputFile = 1021,
            ErrorMessage = 2001,
            Message = 2002,
        }

        /// <summary>
        /// Only HaveData is above zero and only Error is below it, so the sign of the value alone
        /// tells the three outcomes apart.
        /// </summary>
        public enum MappingWorkResult
        {
            Error = -1,
            NoData = 0,
            HaveData = 1
        }
        /// <summary>
        /// The numbers do not rise with the limits in CommonConsts. Developer (0) allows 100
        /// mappings, which is more than Express (1) or Standard (2).
        /// </summary>
        public enum LicenseEdition
        {
            Developer = 0,
            Express = 1,
            Standard = 2,
            Enterprise = 3
        }

        /// <summary>
        /// The value 2 is not assigned. NotActive and WindowsServiceStoped are the only negative
        /// members, so a check for a value below zero catches exactly those two.
        /// </summary>
        public enum ServiceAgentStatus
        {
            Stopped = 0,
            Standby = 1,
            Running = 3,
            NotActive = -1,
            WindowsServiceStoped = -2
        }
        public enum ClusterHighAvailabilityMode
        {
            ActiveStandby = 1,
            ActiveActive = 2,
        }
        public enum HighAvailabilityNode
        {
            Single = 0,
            Primary = 1,
            Secondary = 2
        }

        public enum SettingFileType
        {
            Connection = 1,
            Mapping = 2,
            Schedule = 3,
            MailTemplate = 4,
            WorkerAgent = 5,
            WorkerAgentStatus = 6,
            WorkerAgentInstruction = 7,
            Group = 8,
            ConnectionTableList = 9,
            Watermark = 10,
            Lock = 11
        }

        public enum GardetraFileStorageType
        {
            FileSystem = 10,
            FTP = 20,
            SFTP = 30,
            AWSS3 = 40,
            OCIOS = 50,
            WEBSERVICEAPI = 60,
            GCPCS = 70,
            AZUREBS = 80,
            Unknown = 999,
        }

        public enum GardetraWebServiceApiAuthentication
        {
            Anonymous = 10,
            Basic = 20,
            ApiKey = 30,
            JWT = 40,
            Digest = 50,
            Unknown = 999,
        }

        /// <summary>
        /// Member names are lower case with an underscore, so ToString returns exactly
        /// "client_credentials" or "password", matching the OAuth 2.0 grant_type values.
        /// </summary>
        public enum GardetraWebServiceApiJwtGrantType
        {
            client_credentials = 10,
            password = 20,
            Unknown = 999,
        }
        public enum SalesforceAuthType
        {
            JwtPrivatePem = 0,
            JwtCertificate = 1,
            ClientCredentials = 2,
        }
        public enum FileListType
        {
            SingleFile = 1,
            FilePattern = 2,
        }

        /// <summary>
        /// Unknown is 0, so an unset FileNameSearchPattern reads as Unknown and not as WildCard.
        /// </summary>
        public enum FileNameSearchPattern
        {
            WildCard = 1,
            Regex = 2,
            Unknown = 0,
        }

        public enum FileOperationType
        {
            /// <summary>
            /// DoNothing is 0 and is therefore the value of an unset field. The same holds for
            /// SameFileName, InputDataFile, paging None, Body and UnifiedWatermark in the enums
            /// below.
            /// </summary>
            DoNothing = 0,
            Move = 1,
            Delete = 2,
        }

        public enum FileSortBy
        {
            Default = 1,
            FileName = 2,
            UpdateDatetime = 3,
        }

        public enum FileSortAction
        {
            ASC = 1,
            DESC = 2,

        }

        public enum FileRenameType
        {
            SameFileName = 0,
            AddPrefix = 1,
            AddMiddle = 2,
            AddSuffix = 3,
        }

        public enum WebRequestBodyType
        {
            Text = 1,
            DbSelect = 2,
            Unknown = 999,
        }

        public enum WorkerAgentInstructionType
        {
            RunTaskScheduleInstruction = 100,
            LoadConfigInstructionTime = 200,
            Unknown = 9999,
        }

        public enum TriggerFileUsage
        {
            InputDataFile = 0,
            StartupTriggerFile = 1
        }
        public enum WebServiceApiPagingMode
        {
            None = 0,
            PageNumber = 1,
            OffsetLimit = 2,
            Link = 3,
            Cursor = 4
        }
        public enum WebServiceApiNextSource
        {
            Body = 0,
            HttpHeader = 1
        }

        public enum SchedulerIncrementalExeMode
        {
            UnifiedWatermark = 0,
            PerTaskWatermark = 1
        }

        /// <summary>
        /// Oracle のステージング表の種類。既定は Global (グローバル一時表)。
        /// </summary>
        public enum OracleTemporaryTableType
        {
            Global = 0,
            Private = 1
        }

        /// <summary>
        /// BindParameterSetting.BindTarget の値。SQL (1) のマッピングだけが SQL のパラメータになる。
        /// </summary>
        public enum BindTargetType
        {
            SQL = 1
        }
    }
}
