/*
 * Holds an XML-serialized watermark setting tied to a mapping and connection: the schema, table
 * and column it tracks, plus its last recorded datetime, offset timestamp or numeric position,
 * with a mode selector.
 */
using DataIntegratorCommon.Utils;
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace DataIntegratorCommon.Setting
{
    public class Watermark : GardetraSettings
    {
        public string MappingID { get; set; }
        public string ConnectionID { get; set; }

        public enum WatermarkMode { Utc, DbTimeZone, Scn }
        public WatermarkMode Mode { get; set; }

        public string SchemaName { get; set; } = "";
        public string TableName { get; set; } = "";
        public string ColumnName { get; set; } = "";

        public DateTime? LastDatetimeDbLocal { get; set; }

        public long? LastScn { get; set; }

        [XmlIgnore]
        public DateTimeOffset? LastDateTimeOffsetUtc { get; set; }

        /// <summary>
        /// The UTC value is written in round-trip "o" format; blank text reads back as null, and
        /// other text must parse or Parse throws.
        /// </summary>
        [XmlElement("LastDateTimeOffsetUTC")]
        public string LastDateTimeOffsetUtcText
        {
            get => LastDateTimeOffsetUtc?.ToString("o");
            set => LastDateTimeOffsetUtc = string.IsNullOrWhiteSpace(value) ? (DateTimeOffset?)null : DateTimeOffset.Parse(value, null, DateTimeStyles.RoundtripKind);
        }

        /// <summary>
        /// Display and value text both come from the column name.
        /// </summary>
        public override string GetDisplayText()
        {
            return ColumnName;
        }

        public override string GetValueText()
        {
            return ColumnName;
        }

        public override string ToString()
        {
            return DataIntegratorUtils.ObjectToString(this);
        }

        /// <summary>
        /// Shallow copy; the properties declared here are strings or value types, so changing the
        /// clone's values leaves this instance unchanged.
        /// </summary>
        public Watermark Clone()
        {
            return (Watermark)this.MemberwiseClone();
        }
    }
}
