/*
 * Persists the incremental-load position of one mapping: the last timestamp, kept as a
 * DateTimeOffset so its offset survives, an SCN, and a Mode value. XmlSerializer never sees the
 * DateTimeOffset itself; it writes and reads LastDateTimeOffsetText in round-trip format instead.
 * Readers get the timestamp either unchanged or converted into TimeZoneId's local time. The two
 * setters store either a UTC instant or a DB-local clock time, with the offset taken from a time
 * zone.
 */
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using System;
using System.Xml.Serialization;

namespace DataIntegratorCommon.Setting
{
public class Watermark : GardetraSettings
{
    // 利用するタスク名
    public string MappingID { get; set; }

    // 利用するソースシグネチャ
    public string WebApiSourceSignature { get; set; }

    #region Serialize # WebApiSourceSignature がnullならXML要素自体を書かない
    /// <summary>
    /// XmlSerializer にシリアライズ対象か問い合わせられます（メソッド名規約）。
    /// WebApiSourceSignature が null/空文字なら XML 要素を作らない。
    /// </summary>
    public bool ShouldSerializeWebApiSourceSignature()
    {
        // Whitespace-only text counts as present, so it is still written.
        return !string.IsNullOrEmpty(WebApiSourceSignature);
    }
    #endregion Serialize # WebApiSourceSignature がnullならXML要素自体を書かない

    // 利用する接続設定
    public string ConnectionID
    { get; set; }

    public string SourceKind { get; set; } = "";

    // 監視対象（すべてのパターンで共通なのでここに寄せる）
    public string SchemaName { get; set; } = "";
    public string TableName { get; set; } = "";
    public string ColumnName { get; set; } = "";

    public string TimeZoneId { get; set; } = "";
    public WatermarkMode Mode { get; set; }
    public enum WatermarkMode { Utc, DbTimeZone, Scn }

    [System.Xml.Serialization.XmlIgnore]
    public DateTimeOffset? LastDateTimeOffset { get; set; }

    // XML保存用（ラウンドトリップ形式。タイムゾーンオフセットを保持する。）
    [System.Xml.Serialization.XmlElement("LastDateTimeOffset")]
    public string LastDateTimeOffsetText
    {
        get
        {
            // The "o" format keeps the offset, for example "+09:00", so reading it back restores
            // the same instant and the same offset.
            return LastDateTimeOffset.HasValue
                ? LastDateTimeOffset.Value.ToString("o")
                : null;
        }
        set
        {
            // Blank text clears the value. Malformed text makes DateTimeOffset.Parse throw during
            // deserialization.
            if (!String.IsNullOrWhiteSpace(value))
                LastDateTimeOffset = DateTimeOffset.Parse(value, null, System.Globalization.DateTimeStyles.RoundtripKind);
            else
                LastDateTimeOffset = null;
        }
    }

    public long? LastScn { get; set; }

    // UTC基準で読む場合のヘルパー
    [System.Xml.Serialization.XmlIgnore]
    public DateTimeOffset? LastDateTimeOffsetUtc
    {
        get
        {
            // The stored offset is kept as it is, not shifted to +00:00.
            if (!LastDateTimeOffset.HasValue)
                return null;
            // Utcから読む場合でも、元のオフセットを含めて返す（比較は絶対時刻基準で行う）
            return LastDateTimeOffset.Value;
        }
    }

    // DB基準で読む場合のヘルパー（TimeZoneIdで変換する）
    [System.Xml.Serialization.XmlIgnore]
    public DateTime? LastDatetimeDbLocal
    {
        get
        {
            if (!LastDateTimeOffset.HasValue)
                return null;

            // TimeZoneId が未設定／解決できない場合は
            // 「変換せず、保存されたまま（ローカル日時部分だけ）」を返す（後方互換）。
            TimeZoneInfo tz = DataIntegratorUtils.GetTimeZoneInfoSafe(TimeZoneId);
            // Without a resolvable zone, the stored clock time is returned unchanged. Otherwise
            // the instant is converted: 10:00+00:00 with "Tokyo Standard Time" gives 19:00. Both
            // results have Unspecified kind.
            if (tz == null)
            {
                // 変換せず、保存されたまま返す（ローカル日時部分のみ）
                return DateTime.SpecifyKind(LastDateTimeOffset.Value.DateTime, DateTimeKind.Unspecified);
            }

            // 指定タイムゾーンに変換して返す
            return DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(LastDateTimeOffset.Value.UtcDateTime, tz), DateTimeKind.Unspecified);
        }
    }

    // UTC格納用ヘルパー
    // （戻り値：DateTimeOffset（オフセット込み） ：LastDateTimeOffsetプロパティ保存値に、呼んだタイムゾーンのオフセットを付けて格納する（実時刻=UTCのものなので、ConvertTimeでTimeZoneIdタイムゾーンへ変換して格納する））
    public void SetLastDateTimeUsingUtc(DateTimeOffset utcDateTimeOffset, string zoneId)
    {
        // Normalizing first makes the input offset irrelevant. For example, 01:00+00:00 with a
        // zone at +09:00 is stored as 10:00+09:00, the same instant.
        var utc = utcDateTimeOffset.ToUniversalTime();

        // tz 情報取得　Windows TimeZone ID でも通す
        var tz = DataIntegratorUtils.GetTimeZoneInfoSafe(zoneId);
        // When zoneId cannot be resolved, the UTC instant is stored with a zero offset.
        LastDateTimeOffset = tz == null ? utc : TimeZoneInfo.ConvertTime(utc, tz);
    }

    /// <summary>
    /// Unlike the reader, this setter throws when TimeZoneId is blank or unknown. For example,
    /// 12:00 with a +09:00 zone is stored as 12:00+09:00, and LastDatetimeDbLocal reads it back as
    /// 12:00.
    /// </summary>
    public void SetLastDateTimeDbLocal(DateTime dbLocalDateTime)
    {
        // ★重要：ここは TimeZoneId で“DB時刻を格納する意味”に統一する
        // （取得=LastDatetimeDbLocal と 格納=Offset付きDateTimeOffset の整合は、TimeZoneId基準で保つ）
        TimeZoneInfo tz = GetTimeZoneInfoOrThrow(TimeZoneId);

        // dbLocalDateTime が Unspecified なら「TimeZoneId のローカル時刻」として扱い、そのまま格納する
        var normalized = DateTime.SpecifyKind(dbLocalDateTime, DateTimeKind.Unspecified);

        // オフセットは TimeZoneId のルールから取得（日時比較は絶対時刻で行える）
        TimeSpan offset = tz.GetUtcOffset(normalized);

        // The kind is forced to Unspecified because the DateTimeOffset constructor rejects a Utc
        // or Local DateTime whose offset differs from the given one.
        LastDateTimeOffset = new DateTimeOffset(normalized, offset);
    }

    // TimeZoneId が未設定/不正なら例外にする（方針）
    private static TimeZoneInfo GetTimeZoneInfoOrThrow(string timeZoneId)
    {
        if (string.IsNullOrWhiteSpace(timeZoneId))
            throw new InvalidOperationException("TimeZoneId is not set.");
        try
        {
            // Any lookup failure is rethrown as InvalidOperationException, with the original
            // exception kept as the inner exception.
            return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException("Invalid TimeZoneId: " + timeZoneId, ex);
        }
    }

    /// <summary>
    /// Both the display text and the value text are the watched column name.
    /// </summary>
    public override string GetDisplayText()
    {
        return this.ColumnName;
    }

    public override string GetValueText()
    {
        return this.ColumnName;
    }

    public override string ToString()
    {
        return DataIntegratorUtils.ObjectToString(this);
    }

    public Watermark Clone()
    {
        // MemberwiseClone makes a shallow copy of every field.
        return (Watermark)this.MemberwiseClone();
    }
}
}
