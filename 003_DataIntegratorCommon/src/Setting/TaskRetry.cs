/*
 * Holds one retry request: mapping ID, retry count, schedule ID and run ID from the constructor,
 * plus ConfigFilePath, which the constructor leaves null for callers to set.
 */
namespace DataIntegratorCommon.Setting
{
    public class TaskRetry
    {
        public string  MappingId { get; set; }
        public int RetryNumberOfTimes { get; set; }
        public  string ScheduleID { get; set; }
        public  string RunId { get; set; }
        public  string ConfigFilePath { get; set; }
        public TaskRetry(string mappingId,int retryNumberOfTimes, string scheduleID, string runId)
        {
            MappingId = mappingId;
            RetryNumberOfTimes = retryNumberOfTimes;
            ScheduleID = scheduleID;
            RunId = runId;
        }
    }
}
