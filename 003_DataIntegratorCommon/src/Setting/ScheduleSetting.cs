/*
 * Defines when a schedule fires and which mapping tasks it runs, persisted through the
 * GardetraSettings base with ScheduleID as its value text. GetExecuteTime expands the start type
 * into concrete times for one date, and isTaskExecuteTime checks a moment against today's list.
 * The period applies in two ways: Daily, Weekly and Monthly compare whole date-times with
 * PeriodFrom..PeriodTo, while Hourly and Repeat compare only the time of day. The remaining
 * members describe file triggers, retries, execution order and cleanup, and Clone copies them all.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using DataIntegratorCommon.Utils;
using System.Linq;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Setting
{
    public class ScheduleSetting : GardetraSettings
    {
        public string ScheduleID
        {
            get;
            set;
        }

        public string ScheduleName
        {
            get;
            set;
        }

        public string ScheduleDescription
        {
            get;
            set;
        }

        // Group id
        public string GroupID
        {
            get;
            set;
        }

        public SchedulerIncrementalExeMode IncrementalExeMode
        {
            get;
            set;
        }
        public bool ScheduleSerialStopOnNoData { get; set; }

        public DateTime PeriodFrom
        {
            get;
            set;
        }

        public DateTime PeriodTo
        {
            get;
            set;
        }

        public DateTime StartTime
        {
            get;
            set;
        }

        public List<int> ScheduledDates
        {
            get;
            set;
        }

        public List<DayOfWeek> ScheduledDays
        {
            get;
            set;
        }


        public List<string> TargetMappingTasks
        {
            get;
            set;
        }

        public int RepeatIntervalMinutes
        {
            get;
            set;
        }

        public List<int> RepeatExcludeDates
        {
            get;
            set;
        }

        public List<DayOfWeek> RepeatExcludeDays
        {
            get;
            set;
        }

        public bool IsEnable
        {
            get;
            set;
        }

        public bool NeedRetry
        {
            get;
            set;
        }

        public int RetryCount
        {
            get;
            set;
        }

        public int RetryIntervalMinutes
        {
            get;
            set;
        }

        /// <summary>
        /// The first letter of the start type's name, uppercased: Hourly gives H, Repeat gives R,
        /// and the default Unknown gives U.
        /// </summary>
        public string StartTypeView
        {
            get
            {
                return ScheduleStartType.ToString().Substring(0, 1).ToUpper();
            }
        }

        public string FileTriggerFolder
        {
            get;
            set;
        }

        public string FileTriggerFileMask;

        public FileNameSearchPattern FileTriggerFileNameSearchPattern { get; set; }

        public bool FileTriggerCreate
        {
            get;
            set;
        }

        public bool FileTriggerUpdate
        {
            get;
            set;
        }

        public bool FileTriggerDelete
        {
            get;
            set;
        }

        public ScheduleType ScheduleStartType { get; set; } = ScheduleType.Unknown;

        // Schedule execute way
        public ScheduleExecuteWay ExecuteWay { get; set; } = ScheduleExecuteWay.Parallel;

        /// <summary>
        /// These defaults hold for a new object and for any element missing from the XML.
        /// </summary>
        public int ScheduleParallelDegree { get; set; } = 4;
        public bool ScheduleSerialStopOnError { get; set; } = true;

		public HighAvailabilityNode PreferredNode { get; set; } = HighAvailabilityNode.Primary;


		public TriggerFileClearSetting TriggerFileClearPolicy { get; set; } = new TriggerFileClearSetting();
 

		/// <summary>
		/// Compares targetTime, to the tick, with the times computed for today. The generated times
		/// have no fractional seconds, so a targetTime with milliseconds never matches, and a
		/// disabled schedule never matches either.
		/// </summary>
		public bool isTaskExecuteTime(DateTime targetTime)
        {
            if (!IsEnable)
                return false;

            DateTime today = DataIntegratorUtils.GetToday();
            List<DateTime> exeDateList = GetExecuteTime(today);
            for (int nTimeIdx = 0; nTimeIdx < exeDateList.Count; nTimeIdx++)
            {
                if (targetTime == exeDateList[nTimeIdx])
                    return true;
            }
            return false;
        }

        public List<DateTime> GetExecuteTime(DateTime targetDate)
        {
            List<DateTime> exeDateList = new List<DateTime>();
            DateTime exeDate;
            int nMonth;
            DayOfWeek dow;

            // Any start type not handled below, including Unknown, yields an empty list.
            switch (ScheduleStartType)
            {
                case ScheduleType.Hourly:
                    // Builds 24 candidates at StartTime's minute and second. With StartTime
                    // 00:15:00, PeriodFrom 09:00:00 and PeriodTo 11:00:00, it keeps 09:15:00 and
                    // 10:15:00, while 11:15:00 falls past the end.
                    for (int nHour = 0; nHour < 24; nHour++)
                    {
                        exeDate = new DateTime(targetDate.Year, targetDate.Month, targetDate.Day, nHour, StartTime.Minute, StartTime.Second);
                        
                        if (isInPeriodDaily(exeDate))
                            exeDateList.Add(exeDate);
                    }
                    break;

                case ScheduleType.Daily:
                    // One candidate at StartTime on the given date, kept only inside the full
                    // PeriodFrom..PeriodTo range, so the period's dates also bound the schedule.
                    exeDate = new DateTime(targetDate.Year, targetDate.Month, targetDate.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
                    if (isInPeriod(exeDate))
                        exeDateList.Add(exeDate);
                    break;

                case ScheduleType.Weekly:
                    dow = targetDate.DayOfWeek;
                    // ScheduledDays must be non-null for Weekly, and a day not listed yields no
                    // time.
                    if (ScheduledDays.IndexOf(dow) < 0) 
                        break;
                    exeDate = new DateTime(targetDate.Year, targetDate.Month, targetDate.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
                    if(isInPeriod(exeDate))
                        exeDateList.Add(exeDate);
                    break;

                case ScheduleType.Monthly:
                    // Here nMonth holds the day of the month, which is compared with the day
                    // numbers in ScheduledDates.
                    nMonth = targetDate.Day;
                    if (ScheduledDates.IndexOf(nMonth) < 0) 
                        break;
                    exeDate = new DateTime(targetDate.Year, targetDate.Month, targetDate.Day, StartTime.Hour, StartTime.Minute, StartTime.Second);
                    if (isInPeriod(exeDate))
                        exeDateList.Add(exeDate);
                    break;

                case ScheduleType.Repeat:
                    nMonth = targetDate.Day;
                    if (RepeatExcludeDates.IndexOf(nMonth) >= 0)
                        return exeDateList;
                    dow = targetDate.DayOfWeek;
                    if (RepeatExcludeDays.IndexOf(dow) >= 0)
                        return exeDateList;
                    // A zero or negative interval would never advance the loop below, so it yields
                    // no times.
                    if (RepeatIntervalMinutes <= 0)
                        return exeDateList;
                    // Starts at PeriodFrom's time of day and steps by the interval until
                    // targetDate plus one day. With PeriodFrom 08:00:00, PeriodTo 09:00:00 and 20
                    // minutes, it keeps 08:00, 08:20, 08:40 and 09:00; later steps are generated
                    // but filtered out.
                    exeDate = new DateTime(targetDate.Year, targetDate.Month, targetDate.Day, PeriodFrom.Hour, PeriodFrom.Minute, PeriodFrom.Second);
                    while(exeDate < targetDate.AddDays(1))
                    {
                        if (isInPeriodDaily(exeDate))
                            exeDateList.Add(exeDate);
                        exeDate = exeDate.AddMinutes(RepeatIntervalMinutes);
                    }
                    break;
            }


            return exeDateList;
        }

        private bool isInPeriod(DateTime exeDate)
        {
            // Both ends are inclusive, and the full date and time are compared.
            if (exeDate >= PeriodFrom && exeDate <= PeriodTo)
                return true;
            return false;
        }

        private bool isInPeriodDaily(DateTime exeDate)
        {
            string format = "HH:mm:ss";
            // Zero-padded 24-hour strings sort in time order, so string comparison matches time
            // comparison, with both ends inclusive. A window whose start is later than its end,
            // such as 22:00:00 to 02:00:00, matches nothing.
            if(exeDate.ToString(format).CompareTo(PeriodFrom.ToString(format)) >= 0)
            {
                if (exeDate.ToString(format).CompareTo(PeriodTo.ToString(format)) <= 0)
                    return true;
            }
            return false;
        }

        private int TimeDiff(DateTime t1, DateTime t2)
        {
            // Whole seconds from t1 to t2, truncated toward zero and negative when t2 is earlier.
            return (int)((t2 - t1).TotalSeconds);
        }

        public override string GetDisplayText()
        {
            return this.ScheduleName;
        }

        public override string GetValueText()
        {
            return this.ScheduleID;
        }

 

        public ScheduleSetting Clone()
        {
            // MemberwiseClone shares list references, so each list is copied (null stays null) and
            // the cleanup policy is cloned. This requires TriggerFileClearPolicy to be non-null.
            ScheduleSetting setting = (ScheduleSetting)this.MemberwiseClone();
            setting.ScheduledDates = this.ScheduledDates?.ToList();
            setting.ScheduledDays = this.ScheduledDays?.ToList();
            setting.TargetMappingTasks = this.TargetMappingTasks?.ToList();
            setting.RepeatExcludeDates = this.RepeatExcludeDates?.ToList();
            setting.RepeatExcludeDays = this.RepeatExcludeDays?.ToList();
            setting.TriggerFileClearPolicy = TriggerFileClearPolicy.Clone();
            return setting;
        }
    }
}
