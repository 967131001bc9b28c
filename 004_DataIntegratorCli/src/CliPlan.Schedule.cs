using System;
using System.Linq;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
namespace DataIntegratorCli {
internal static partial class CliPlan {
    /// <summary>
    /// Checks a schedule, built from a plan or read from Schedule/&lt;id&gt;.config, before its run
    /// times are computed or its enabled flag is changed. Only the time-based types are handled:
    /// a file-trigger or unknown type ends with exit code 9. GetExecuteTime reads the day, date and
    /// exclusion lists without a null check, so a stored setting missing the list its type needs,
    /// or a repeat interval that is not positive, ends with exit code 4.
    /// </summary>
    internal static void ValidateSchedule(ScheduleSetting s) {
        Require(s != null, "SCHEDULE_NOT_FOUND", "Schedulerが見つかりません。");
        Require(s.ScheduleStartType != CommonEnums.ScheduleType.FileTrigger, "UNSUPPORTED_FEATURE", "ファイルトリガー設定はこの操作で扱えません。");
        Require(new[] { CommonEnums.ScheduleType.Hourly, CommonEnums.ScheduleType.Daily, CommonEnums.ScheduleType.Weekly, CommonEnums.ScheduleType.Monthly, CommonEnums.ScheduleType.Repeat }.Contains(s.ScheduleStartType), "UNSUPPORTED_FREQUENCY", "Scheduler種別はhourly/daily/weekly/monthly/repeatです。");
        bool valid = s.ScheduleStartType == CommonEnums.ScheduleType.Weekly ? s.ScheduledDays != null && s.ScheduledDays.Count > 0
            : s.ScheduleStartType == CommonEnums.ScheduleType.Monthly ? s.ScheduledDates != null && s.ScheduledDates.Count > 0
            : s.ScheduleStartType != CommonEnums.ScheduleType.Repeat || (s.RepeatExcludeDates != null && s.RepeatExcludeDays != null && s.RepeatIntervalMinutes > 0);
        if (!valid) throw new CliException("INVALID_SCHEDULE", "Schedulerの曜日・日番号・繰り返し間隔の設定を確認してください。", 4);
    }
}
}
