/*
 * Holds process-wide constants: configuration and version file names, default root folders for
 * configuration and logs, the names under which GardetraMemoryCaches creates its MemoryCache
 * instances, XML read and write retry settings, per-edition mapping and connection limits, log
 * folder name formats and default timeouts. Because they are const, each value is compiled into
 * the code that reads it.
 */
using DataIntegratorCommon.Utils;
using System.Security.Policy;
using static DataIntegratorCommon.Utils.DataIntegratorUtils;

namespace DataIntegratorCommon.Common
{
    public class CommonConsts
    {
        public const string SystemSettingFileName = "GardetraSystem.config";
        public const string WorkerAgentSettingFileName = "GardetraWorkerBasic.config";
        public const string ConfigVersionFileName = "GardetraConfigVersion.config";


        public const string KeyConfigRootPath = "ConfigRootPath";
        public const string KeyLogRootPath = "LogRootPath";
        /// <summary>
        /// These are verbatim string literals, so each backslash is a path separator and not an
        /// escape.
        /// </summary>
        public const string ConfigDefaultRootPath = @"C:\conf\ixreren\gardetra";
        public const string LogDefaultRootPath = @"C:\logs\ixreren\gardetra";
        public const string gardetraSettings = "gardetraSettings";
        public const string ConfigFileNameExt = ".config";
        /// <summary>
        /// Each of these seven names is passed to one MemoryCache constructor in
        /// GardetraMemoryCaches, giving one separate cache per name.
        /// </summary>
        public const string MemoryCacheNameExcutingTasks = "SimpleDataIntegratorExcutingTasks";
        public const string MemoryCacheNameExecuteMessages = "SimpleDataIntegratorExeMessages";
        public const string MemoryCacheNameRetryTasks = "SimpleDataIntegratorRetryTasks";
        public const string MemoryCacheNameExcutingTimes = "SimpleDataIntegratorMemoryExcutingTimes";
        public const string MemoryCacheNameFileTriggerQueue = "SimpleDataIntegratorMemoryFileTriggerQueue";
        public const string MemoryCacheNameFileTriggerLastExecute = "SimpleDataIntegratorMemoryFileTriggerLastExecute";
        public const string MemoryCacheNameWatermark = "SimpleDataIntegratorWatermark";

        public const string Log4NetNameSystem = "system";

        /// <summary>
        /// Count and interval settings come in pairs for XML writing and for XML reading, and both
        /// directions use 5 attempts with an interval of 100.
        /// </summary>
        public const int WriteXmlRetryCount = 5;
        public const int WriteXmlRetryInterval = 100;
        public const int ReadXmlRetryCount = 5;
        public const int ReadXmlRetryInterval = 100;

        public const string WorkerServiceName = "SimpleDataIntegratorWorker";
        public const string AgentNameStudio = "GardetraStudio";
        public const string AgentNameCli = " GardetraCli";
        public const string AgentIdStudio = "GardetraStudio"; 
        public const string AgentIdCli = " GardetraCli";
        public const string ScheduleNameManual = "";
        /// <summary>
        /// Limits are named after the LicenseEdition members: Express allows 5 mappings and 2
        /// connections, Standard 50 and 5, Enterprise 300 and 20, and Developer 100 and 10.
        /// </summary>
        public const int MappingCountLimitDeveloper = 100;
        public const int MappingCountLimitExpress = 5;
        public const int MappingCountLimitStandard = 50;
        public const int MappingCountLimitEnterprise = 300;
        public const int ConnectionCountLimitDeveloper = 10;
        public const int ConnectionCountLimitExpress = 2;
        public const int ConnectionCountLimitStandard = 5;
        public const int ConnectionCountLimitEnterprise = 20;

        public const string CdbcServiceICdbcServiceSsl = "CdbcService.ICdbcService.ssl";
        public const string CdbcServiceICdbcService = "CdbcService.ICdbcService";

        /// <summary>
        /// Format strings for dated log folders: "yyyyMMdd" gives eight digits for year, month and
        /// day run together, and "HH" gives the hour on a 24-hour clock, such as "19" for 7 p.m.
        /// </summary>
        public const string LogFolderDateFormat = "yyyyMMdd";
        public const string LogFolderDateFormatHour = "HH";

        /// <summary>
        /// Also sets the 60-second lifetime of retry entries and execution-time markers in
        /// GardetraMemoryCaches.
        /// </summary>
        public const int TimerRecoverySeconds = 60;

        public const int DefaultCommandTimeout = 600;
        public const int DefaultOdbcConnectionTimeout = 30;

        public const int DefaultApiMaxPages = 1000;

        public const string OracleScnToken = "___ORACLE_SCN___";

        public CommonConsts()
        {
        }
    }
}
