/*
 * Resolves time zone ids with a fallback to the machine's local zone and formats a zone as its
 * standard UTC offset plus IANA id for display; TimeZoneItem wraps one zone as a settings entry.
 */
using DataIntegratorCommon.Setting;
using System;
using TimeZoneConverter;

namespace DataIntegratorCommon.Utils
{
    public class TimeZoneUtils
    {
        /// <summary>
        /// A blank id, or any lookup failure such as an unknown id, yields TimeZoneInfo.Local
        /// instead of throwing.
        /// </summary>
        public static TimeZoneInfo GetTimeZoneInfoSafe(string timeZoneId)
        {
            if (string.IsNullOrWhiteSpace(timeZoneId))
            {
                return TimeZoneInfo.Local;
            }

            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch
            {
                return TimeZoneInfo.Local;
            }
        }

        public static string FormatForDisplay(TimeZoneInfo timeZone)
        {
            if (timeZone == null)
            {
                return string.Empty;
            }

            // BaseUtcOffset ignores daylight saving, so the standard offset is shown; an offset of
            // -03:30 gives sign '-' and '03:30'.
            TimeSpan offset = timeZone.BaseUtcOffset;
            string sign = offset >= TimeSpan.Zero ? "+" : "-";
            TimeSpan absoluteOffset = offset.Duration();

            // A Windows id is converted to IANA when TZConvert knows it; otherwise the id is shown
            // unchanged.
            if (!TZConvert.TryWindowsToIana(timeZone.Id, out string ianaId))
            {
                ianaId = timeZone.Id;
            }

            return $"{sign}{absoluteOffset.Hours:00}:{absoluteOffset.Minutes:00} {ianaId}";
        }

        public static string FormatForDisplay(string timeZoneID)
        {
            return FormatForDisplay(GetTimeZoneInfoSafe(timeZoneID));
        }
    }

    public class TimeZoneItem : GardetraSettings
    {
        public string Id { get; set; }
        public string TimeZoneDisplayText { get; set; }
        public TimeZoneInfo TimeZoneInfo { get; set; }
        public override string GetDisplayText()
        {
            return TimeZoneDisplayText;
        }

        public override string GetValueText()
        {
            return Id;
        }
    }
}
