/*
 * Holds the last watermark as UTC and exposes it as UTC and local DateTime values. It also records
 * when the first request started.
 */
using System;

namespace DataIntegratorCommon.Utils
{
    public sealed class WebApiWatermarkContext
    {
        public DateTimeOffset LastWatermarkUtc { get; }
        public TimeZoneInfo LocalTimeZone { get; }
        public DateTimeOffset? RequestStartedUtc { get; private set; }

        public WebApiWatermarkContext(DateTimeOffset lastWatermarkUtc)
        {
            // ToUniversalTime normalizes any offset, so both getters below start from the same
            // instant.
            LastWatermarkUtc = lastWatermarkUtc.ToUniversalTime();
            LocalTimeZone = TimeZoneInfo.Local;
        }

        public DateTime LastWatermarkUTCTime => LastWatermarkUtc.UtcDateTime;
        /// <summary>
        /// The local zone is captured at construction.
        /// </summary>
        public DateTime LastWatermarkLocalTime => TimeZoneInfo.ConvertTime(LastWatermarkUtc, LocalTimeZone).DateTime;

        public void MarkRequestStarted()
        {
            // Only the first call records a time. Later calls keep it.
            if (!RequestStartedUtc.HasValue)
                RequestStartedUtc = DateTimeOffset.UtcNow;
        }
    }
}
