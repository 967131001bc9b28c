/*
 * Holds a start and an end time, set once by the constructor and stored as given, with no check on
 * their order.
 */
using System;

namespace DataIntegratorStudio.Common
{
    /// <summary>
    /// ログ表示の対象期間。StartTime を含み EndTime を含まない半開区間として使う。
    /// </summary>
    public class TimeRange
    {
        public DateTime StartTime { get; }
        public DateTime EndTime { get; }

        public TimeRange(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
        }
    }
}
