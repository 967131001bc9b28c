/*
 * Expands each {…} placeholder in a string into date/time text. Only a fixed set of expression
 * shapes is evaluated; anything else is written back in braces. EvaluateAndReplaceString runs a
 * single regex replacement, and each match is tried in this order: the watermark branch (which
 * needs a WebApiWatermarkContext), a bare format string, a DateTime.Now/UtcNow/Today root, and a
 * DateTime(y, m, d) constructor. The local functions ApplyChain, ResolveToken and NowLocal close
 * over the time zone and context captured at the start of the call, so every placeholder in one
 * input shares them. Dow serves ApplyChain's StartOfWeek step.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DataIntegratorCommon.Utils
{
    internal class TemplateSafeEval
    {
        /// <summary>
        /// Runs without a watermark context, so any placeholder naming a LastWatermark variable
        /// makes the watermark branch throw FormatException.
        /// </summary>
        public static string EvaluateAndReplaceString(string input)
        {
            return EvaluateAndReplaceString(input, (WebApiWatermarkContext)null);
        }

        public static string EvaluateAndReplaceString(string input, WebApiWatermarkContext context)
        {
            // Null and empty input come back unchanged and skip the final watermark check.
            if (string.IsNullOrEmpty(input)) return input;

            // Captured once so that NowLocal converts every "now" in this call through the same
            // zone.
            var tz = TimeZoneInfo.Local;

            // Non-greedy, so "{a}{b}" gives two matches; a match stops at the first closing brace
            // and cannot span a line break, and an unclosed "{" stays as plain text.
            var re = new Regex(@"\{(.*?)\}", RegexOptions.Compiled | RegexOptions.CultureInvariant);

            // 参照を許可するルート（ホワイトリスト）
            var RootNowRe = new Regex(@"^DateTime\.(?<root>Now|UtcNow|Today)(?<ops>.*)$",
                                      RegexOptions.Compiled | RegexOptions.CultureInvariant);
            // Year accepts one to four digits and month/day one or two, or else a today/now/utc
            // property. IgnoreCase lets "Today.Year" match, and ResolveToken lowercases before
            // checking the prefix. Value ranges are only checked later by the DateTime
            // constructor.
            var RootCtorRe = new Regex(@"^DateTime\((?<y>(?:\d{1,4}|(?:today|now|utc)\.Year))\s*,\s*" +
                                       @"(?<m>(?:\d{1,2}|(?:today|now|utc)\.Month))\s*,\s*" +
                                       @"(?<d>(?:\d{1,2}|(?:today|now|utc)\.Day))\s*\)(?<ops>.*)$",
                                       RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);

            // ToString に直接書かれているフォーマット文字列のみを“安全”としてそのまま扱う
            // 日本語の年月日時分秒なども含める
            var SafeFormatOnlyRe = new Regex(@"^[yMdHhmsftzK:/\-\._\s'TZ年月日時分秒]+$",
                                             RegexOptions.Compiled | RegexOptions.CultureInvariant);

            // The evaluator either returns text, returns the placeholder rebuilt as "{expr}" with
            // its inner whitespace trimmed, or throws FormatException for a watermark expression
            // it cannot evaluate.
            string result = re.Replace(input, m =>
            {
                string expr = m.Groups[1].Value.Trim();

                // Watermark references are checked first, so they never fall through to the other
                // branches; unlike those branches, a failure here throws instead of restoring the
                // braces.
                if (WebApiWatermarkHelper.ReferencesWatermark(expr))
                {
                    // The expression must start with one of the two watermark roots, and the word
                    // boundary rejects a root followed by more letters. Any other expression that
                    // mentions a watermark, such as one inside DateTime(...), is refused.
                    var sourceTime = System.Text.RegularExpressions.Regex.Match(expr, @"^(?<root>LastWatermarkLocalTime|LastWatermarkUTCTime)\b(?<ops>.*)$");
                    if (!sourceTime.Success || context == null)
                    {
                        throw new FormatException("A valid Web API watermark context is required: " + expr);
                    }
                    // LastWatermarkUTCTime has Kind Utc while LastWatermarkLocalTime has Kind
                    // Unspecified; in watermark mode, ApplyChain's ToLocalTime and ToUniversalTime
                    // steps rely on that difference.
                    var sourceDate = sourceTime.Groups["root"].Value == "LastWatermarkUTCTime"
                        ? context.LastWatermarkUTCTime
                        : context.LastWatermarkLocalTime;
                    // Passing true makes ApplyChain convert through the context's zone and return
                    // null for a property that is not the last part of the chain.
                    string sourceOutput = ApplyChain(sourceDate, sourceTime.Groups["ops"].Value, true);
                    if (sourceOutput == null)
                    {
                        throw new FormatException("Invalid watermark expression: " + expr);
                    }
                    return sourceOutput;
                }

                // 1) フォーマット文字列のみ → 現在時刻をその書式で出力
                if (SafeFormatOnlyRe.IsMatch(expr))
                {
                    // The whole expression is used as a custom format on the current local time,
                    // e.g. {yyyyMMdd} gives eight digits with no separators. The character class
                    // admits only format letters and separators, so words such as Now, Add or Date
                    // go on to the later branches.
                    var now = NowLocal();
                    return now.ToString(expr, CultureInfo.InvariantCulture);
                }

                // 2) DateTime.Now / UtcNow / Today からの連鎖
                var mRoot = RootNowRe.Match(expr);
                if (mRoot.Success)
                {
                    var rootName = mRoot.Groups["root"].Value;
                    // UtcNow is read straight from the clock with Kind Utc, while Now and Today go
                    // through NowLocal; Today drops the time part, so it prints midnight.
                    DateTime dt =
                        rootName == "UtcNow" ? DateTime.UtcNow :
                        rootName == "Today" ? NowLocal().Date :
                        NowLocal();
                    // A null result means some step was not recognised, and the placeholder is
                    // then written back unchanged.
                    return ApplyChain(dt, mRoot.Groups["ops"].Value) ?? $"{{{expr}}}";
                }

                // 3) DateTime(y,m,d) 形式（数値または today/now/utc の Year/Month/Day）
                var mCtor = RootCtorRe.Match(expr);
                if (mCtor.Success)
                {
                    // Any failure, such as month 13, day 31 in a 30-day month, or a number too
                    // large to parse in the chain, restores the placeholder instead of throwing.
                    try
                    {
                        int y = ResolveYear(mCtor.Groups["y"].Value);
                        int mo = ResolveMonth(mCtor.Groups["m"].Value);
                        int dd = ResolveDay(mCtor.Groups["d"].Value);
                        var baseDt = new DateTime(y, mo, dd);
                        return ApplyChain(baseDt, mCtor.Groups["ops"].Value) ?? $"{{{expr}}}";
                    }
                    catch
                    {
                        return $"{{{expr}}}";
                    }
                }

                // 上記以外は一切評価しない
                return $"{{{expr}}}";
            });
            // The brace regex above only captures closed placeholders, so a watermark name left in
            // the output, e.g. after an unclosed "{LastWatermarkUTCTime", is rejected here rather
            // than passed on as literal text.
            if (WebApiWatermarkHelper.ContainsVariable(result))
            {
                throw new FormatException("Invalid watermark expression: " + input);
            }
            return result;

            // 秒/分/時/日/月/年 などの連鎖を順に適用
            string ApplyChain(DateTime dt, string ops, bool watermarkExpression = false)
            {
                // 末尾の .ToString("...") 付きも許容（フォーマット文字列を検出して外す）
                string? formatInFinal = null;
                // ApplyChain consumes the text after the root one step at a time while updating
                // dt. It returns the formatted date, a single property value, or null when a step
                // is not recognised; callers treat null as "leave unevaluated" or, for watermarks,
                // as an error. Invariant culture applies unless the final ToString names another.
                var fmtCulture = CultureInfo.InvariantCulture;

                // A trailing .ToString("fmt") or .ToString("fmt", "culture") is split off first.
                // For ".AddDays(-1).ToString("yyyy/MM/dd")" the loop sees only ".AddDays(-1)", and
                // the format is applied at the end. The format must be non-empty, and an unknown
                // culture name makes GetCultureInfo throw.
                var mFinal = Regex.Match(ops ?? string.Empty, @"(?:\.ToString\(""(?<fmt>[^""]+)""(?:,\s*""(?<cul>[^""]+)"")?\))$", RegexOptions.CultureInvariant);
                if (mFinal.Success)
                {
                    formatInFinal = mFinal.Groups["fmt"].Value;
                    if (mFinal.Groups["cul"].Success)
                        fmtCulture = CultureInfo.GetCultureInfo(mFinal.Groups["cul"].Value);
                    // Cut at the match index so only the steps before the ToString remain.
                    ops = ops.Substring(0, mFinal.Index);
                }

                // 残りの ops はホワイトリスト型の連鎖を逐次消費
                string cur = ops ?? string.Empty;
                // Each pass must consume one step anchored at the start of cur; whitespace between
                // steps is trimmed away.
                while (!string.IsNullOrEmpty(cur))
                {
                    // Compared at the end of the pass to detect progress. A pass that only trimmed
                    // spaces still counts as progress, and the next pass decides.
                    string before = cur;
                    cur = cur.TrimStart();

                    // StartOfWeek([曜日])
                    // 例) .StartOfWeek() / .StartOfWeek("Mon") / .StartOfWeek("月")
                    var mSow = Regex.Match(cur, @"^\.StartOfWeek\(\s*(?:""(?<dow>Mon|Tue|Wed|Thu|Fri|Sat|Sun|月|火|水|木|金|土|日)""\s*)?\)");

                    if (mSow.Success)
                    {
                        string dowName = mSow.Groups["dow"].Success ? mSow.Groups["dow"].Value : "Mon"; // デフォルト: 月曜
                        int wantedDow = Dow(dowName); // 0=Sun..6=Sat
                        int curDow = (int)dt.DayOfWeek; // 0=Sun..6=Sat
                        // Days to step back to reach the wanted weekday. From Wednesday (3) to
                        // Monday (1): (7 + 2) % 7 = 2. From Sunday (0) to Monday: (7 - 1) % 7 = 6,
                        // the previous Monday. The same weekday gives 0, so the date stays.
                        int delta = (7 + (curDow - wantedDow)) % 7;
                        // Date resets the time to midnight before moving back.
                        dt = dt.Date.AddDays(-delta);
                        cur = cur.Substring(mSow.Length);
                        continue;
                    }

                    // ---- StartOfMonth / EndOfMonth / Date / ToLocalTime/UTC / Add(Years|Months|Days|Hours|Minutes|Seconds|Milliseconds|Ticks) の処理 ----
                    var mSom = Regex.Match(cur, @"^\.StartOfMonth\(\)");
                    if (mSom.Success)
                    {
                        // The result has no time part and Kind Unspecified, whatever the input's
                        // Kind was.
                        dt = new DateTime(dt.Year, dt.Month, 1);
                        cur = cur.Substring(mSom.Length);
                        continue;
                    }

                    var mEom = Regex.Match(cur, @"^\.EndOfMonth\(\)");
                    if (mEom.Success)
                    {
                        // First of the month, plus one month, minus one day: mid-February in a
                        // leap year gives the 1st, then the 1st of March, then the 29th. The time
                        // part becomes midnight.
                        dt = new DateTime(dt.Year, dt.Month, 1).AddMonths(1).AddDays(-1);
                        cur = cur.Substring(mEom.Length);
                        continue;
                    }

                    var mDate = Regex.Match(cur, @"^\.Date");
                    if (mDate.Success)
                    {
                        dt = dt.Date;
                        cur = cur.Substring(mDate.Length);
                        continue;
                    }

                    var mLocal = Regex.Match(cur, @"^\.ToLocalTime\(\)");
                    if (mLocal.Success)
                    {
                        // In watermark mode only a Utc value is converted, through the zone
                        // captured in the context; the Unspecified local watermark already holds
                        // local wall time and is kept. Outside watermark mode,
                        // DateTime.ToLocalTime uses the machine zone.
                        dt = watermarkExpression
                            ? (dt.Kind == DateTimeKind.Utc ? TimeZoneInfo.ConvertTimeFromUtc(dt, context.LocalTimeZone) : dt)
                            : dt.ToLocalTime();
                        cur = cur.Substring(mLocal.Length);
                        continue;
                    }

                    var mUtc = Regex.Match(cur, @"^\.ToUniversalTime\(\)");
                    if (mUtc.Success)
                    {
                        // In watermark mode an Unspecified value, such as LastWatermarkLocalTime
                        // or anything after StartOfMonth, is read as wall time in the context's
                        // zone. A Utc value passes through ToUniversalTime unchanged.
                        dt = watermarkExpression && dt.Kind == DateTimeKind.Unspecified
                            ? TimeZoneInfo.ConvertTimeToUtc(dt, context.LocalTimeZone)
                            : dt.ToUniversalTime();
                        cur = cur.Substring(mUtc.Length);
                        continue;
                    }

                    // Years, months and ticks take whole numbers only; the day, hour, minute,
                    // second and millisecond steps also accept a decimal part, such as
                    // AddDays(1.5).
                    var mAY = Regex.Match(cur, @"^\.AddYears\((-?\d+)\)");
                    if (mAY.Success)
                    {
                        dt = dt.AddYears(int.Parse(mAY.Groups[1].Value, CultureInfo.InvariantCulture));
                        cur = cur.Substring(mAY.Length);
                        continue;
                    }

                    var mAM = Regex.Match(cur, @"^\.AddMonths\((-?\d+)\)");
                    if (mAM.Success)
                    {
                        dt = dt.AddMonths(int.Parse(mAM.Groups[1].Value, CultureInfo.InvariantCulture));
                        cur = cur.Substring(mAM.Length);
                        continue;
                    }

                    var mAD = Regex.Match(cur, @"^\.AddDays\((-?\d+(?:\.\d+)?)\)");
                    if (mAD.Success)
                    {
                        // Parsing with the invariant culture keeps "." as the decimal separator
                        // whatever the machine locale.
                        dt = dt.AddDays(double.Parse(mAD.Groups[1].Value, CultureInfo.InvariantCulture));
                        cur = cur.Substring(mAD.Length);
                        continue;
                    }

                    var mAH = Regex.Match(cur, @"^\.AddHours\((-?\d+(?:\.\d+)?)\)");
                    if (mAH.Success)
                    {
                        dt = dt.AddHours(double.Parse(mAH.Groups[1].Value, CultureInfo.InvariantCulture));
                        cur = cur.Substring(mAH.Length);
                        continue;
                    }

                    var mAMin = Regex.Match(cur, @"^\.AddMinutes\((-?\d+(?:\.\d+)?)\)");
                    if (mAMin.Success)
                    {
                        dt = dt.AddMinutes(double.Parse(mAMin.Groups[1].Value, CultureInfo.InvariantCulture));
                        cur = cur.Substring(mAMin.Length);
                        continue;
                    }

                    var mAS = Regex.Match(cur, @"^\.AddSeconds\((-?\d+(?:\.\d+)?)\)");
                    if (mAS.Success)
                    {
                        dt = dt.AddSeconds(double.Parse(mAS.Groups[1].Value, CultureInfo.InvariantCulture));
                        cur = cur.Substring(mAS.Length);
                        continue;
                    }

                    var mAMS = Regex.Match(cur, @"^\.AddMilliseconds\((-?\d+(?:\.\d+)?)\)");
                    if (mAMS.Success)
                    {
                        dt = dt.AddMilliseconds(double.Parse(mAMS.Groups[1].Value, CultureInfo.InvariantCulture));
                        cur = cur.Substring(mAMS.Length);
                        continue;
                    }

                    var mAT = Regex.Match(cur, @"^\.AddTicks\((-?\d+)\)");
                    if (mAT.Success)
                    {
                        dt = dt.AddTicks(long.Parse(mAT.Groups[1].Value, CultureInfo.InvariantCulture));
                        cur = cur.Substring(mAT.Length);
                        continue;
                    }

                    // TimeSpan.From* 経由
                    var mAddTs = Regex.Match(cur, @"^\.Add\(\s*TimeSpan\.From(Days|Hours|Minutes|Seconds|Milliseconds)\((-?\d+(?:\.\d+)?)\)\s*\)");
                    if (mAddTs.Success)
                    {
                        var unit = mAddTs.Groups[1].Value;
                        var v = double.Parse(mAddTs.Groups[2].Value, CultureInfo.InvariantCulture);
                        // The regex admits only five unit names, so the discard arm always means
                        // Milliseconds.
                        dt = unit switch
                        {
                            "Days" => dt.Add(TimeSpan.FromDays(v)),
                            "Hours" => dt.Add(TimeSpan.FromHours(v)),
                            "Minutes" => dt.Add(TimeSpan.FromMinutes(v)),
                            "Seconds" => dt.Add(TimeSpan.FromSeconds(v)),
                            _ => dt.Add(TimeSpan.FromMilliseconds(v)),
                        };
                        cur = cur.Substring(mAddTs.Length);
                        continue;
                    }

                    var mSubTs = Regex.Match(cur, @"^\.Subtract\(\s*TimeSpan\.From(Days|Hours|Minutes|Seconds|Milliseconds)\((-?\d+(?:\.\d+)?)\)\s*\)");
                    if (mSubTs.Success)
                    {
                        var unit = mSubTs.Groups[1].Value;
                        var v = double.Parse(mSubTs.Groups[2].Value, CultureInfo.InvariantCulture);
                        dt = unit switch
                        {
                            "Days" => dt.Subtract(TimeSpan.FromDays(v)),
                            "Hours" => dt.Subtract(TimeSpan.FromHours(v)),
                            "Minutes" => dt.Subtract(TimeSpan.FromMinutes(v)),
                            "Seconds" => dt.Subtract(TimeSpan.FromSeconds(v)),
                            _ => dt.Subtract(TimeSpan.FromMilliseconds(v)),
                        };
                        cur = cur.Substring(mSubTs.Length);
                        continue;
                    }

                    // 曜日や主要プロパティを切り出す：.DayOfWeek / .Year / .Month / ... （TimeSpan の Days は対象外）
                    // 例: .DayOfWeek  |  .DayOfWeek.ToString("d")  |  .DayOfWeek.ToString("dddd")
                    var mDow = Regex.Match(cur, @"^\.DayOfWeek(?:\.ToString\(""(?<efmt>[^""]*)""(?:,\s*""(?<cul>[^""]+)"")?\))?");
                    if (mDow.Success)
                    {
                        // A property step ends evaluation by returning. In watermark mode it must
                        // be the last text in the chain; otherwise null makes the caller throw.
                        if (watermarkExpression && mDow.Length != cur.Length)
                            return null;

                        // The trailing ToString was already removed by the final-format step, so
                        // ".DayOfWeek.ToString("dddd")" usually arrives with its format in
                        // formatInFinal. The inline group mainly catches ToString(""), which the
                        // final-format pattern does not match, and that yields the enum name.
                        var efmt = mDow.Groups["efmt"].Success ? mDow.Groups["efmt"].Value : formatInFinal;
                        var cul = mDow.Groups["cul"].Success ? CultureInfo.GetCultureInfo(mDow.Groups["cul"].Value) : fmtCulture;

                        // 返却ロジック：
                        // 1) 指定なし → 列挙名
                        // 2) ToString("d") → 数値 0..6
                        // 3) その他 → 日付に対して ToString(format, culture)
                        if (string.IsNullOrEmpty(efmt))
                            return dt.DayOfWeek.ToString();                   // 列挙名（ToString()）でOK
                        // Here "d" means the weekday number, Sunday 0 to Saturday 6, not the
                        // short-date format it would be for a DateTime.
                        if (efmt == "d")
                            return ((int)dt.DayOfWeek).ToString(CultureInfo.InvariantCulture);
                        // Other formats apply to the whole date, so "dddd" with a named culture
                        // gives that culture's day name.
                        return dt.ToString(efmt, cul);
                    }

                    // .Year/.Month/.Day/.Hour/.Minute/.Second/.Millisecond/.DayOfYear/.Ticks
                    var mProp = Regex.Match(cur, @"^\.(Year|Month|DayOfYear|Day|Hour|Minute|Second|Millisecond|Ticks)");
                    if (mProp.Success)
                    {
                        if (watermarkExpression && mProp.Length != cur.Length)
                            return null;

                        string prop = mProp.Groups[1].Value;
                        // Every value widens to long so that Ticks fits alongside the int
                        // properties.
                        long val = prop switch
                        {
                            "Year" => dt.Year,
                            "Month" => dt.Month,
                            "Day" => dt.Day,
                            "Hour" => dt.Hour,
                            "Minute" => dt.Minute,
                            "Second" => dt.Second,
                            "Millisecond" => dt.Millisecond,
                            "DayOfYear" => dt.DayOfYear,
                            _ => dt.Ticks
                        };
                        cur = cur.Substring(mProp.Length);
                        return val.ToString(CultureInfo.InvariantCulture);
                    }

                    // 未知のメソッドで消費できなかったらループ回避（安全側）
                    if (cur == before) return null;
                }

                // ToString が無い場合はインバリアントカルチャの既定表示
                return formatInFinal == null
                    ? dt.ToString(CultureInfo.InvariantCulture)
                    : dt.ToString(formatInFinal, fmtCulture);
            }

            // 文字列の年/月/日（定数 or today/now/utc のプロパティ）を int 化
            int ResolveToken(string token, Func<DateTime, int> sel)
            {
                // A literal number is used as given; only the DateTime constructor checks its
                // range.
                if (int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out var lit))
                    return lit;

                var low = token.ToLowerInvariant();
                // The prefix picks the clock: utc reads UTC, while now and today both use NowLocal
                // and share the same Year, Month and Day, since Date only clears the time.
                var basis =
                    low.StartsWith("utc.") ? DateTime.UtcNow :
                    low.StartsWith("now.") ? NowLocal() :
                    low.StartsWith("today.") ? NowLocal().Date : NowLocal();
                return sel(basis);
            }
            int ResolveYear(string token) => ResolveToken(token, t => t.Year);
            int ResolveMonth(string token) => ResolveToken(token, t => t.Month);
            int ResolveDay(string token) => ResolveToken(token, t => t.Day);

            DateTime NowLocal()
            {
                // Converting UtcNow into tz gives the local wall time; tz is TimeZoneInfo.Local
                // captured at the start of the call.
                return TimeZoneInfo.ConvertTime(DateTime.UtcNow, tz);
            }
        }

        // ====== 曜日ユーティリティ ======
        // 日本語/英語の曜日名 → .NET の DayOfWeek（0=Sun..6=Sat）
        internal static int Dow(string name)
        {
            // Accepts the same English abbreviations and Japanese characters that the StartOfWeek
            // pattern allows. Any other name falls back to Monday (1), the same default
            // StartOfWeek uses when no day is given.
            switch (name)
            {
                case "Sun":
                case "日": return 0;
                case "Mon":
                case "月": return 1;
                case "Tue":
                case "火": return 2;
                case "Wed":
                case "水": return 3;
                case "Thu":
                case "木": return 4;
                case "Fri":
                case "金": return 5;
                case "Sat":
                case "土": return 6;
                default: return 1; // デフォルト: 月曜
            }
        }
    }
}
