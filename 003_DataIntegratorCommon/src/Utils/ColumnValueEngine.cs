/*
 * Works out a column's output value for each row. It picks a starting value: the source value, a
 * typed constant, a run or row identity, the run start time, or a parsed expression. Each enabled
 * transform step then runs on that value in list order, and the result of one step becomes the
 * input to the next. Validate checks the settings before rows are processed, and References lists
 * the column and bind names each row must have ready in ColumnValueRow.Values. Graph-shaped
 * settings go to ColumnValueGraph. DBNull.Value stands for null throughout, and per-row failures
 * are settled by the settings' ErrorAction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils
{
    public static class ColumnValueEngine
    {
        /// <summary>
        /// Builds the exception that every validation and conversion failure in this class throws,
        /// using localized text looked up by key.
        /// </summary>
        static ColumnValueException Error(string key, params object[] args) =>
            new ColumnValueException(ColumnValueText.Get(key, args));

        /// <summary>
        /// Both a null reference and DBNull.Value count as null, so callers never need to tell the
        /// two apart.
        /// </summary>
        public static bool IsNull(object value) => value == null || value == DBNull.Value;

        /// <summary>
        /// Null becomes "". Dates use the round-trip "o" format, so a DateTimeOffset of 2024-01-02
        /// 03:04:05 at offset zero gives "2024-01-02T03:04:05.0000000+00:00". Other values use the
        /// invariant culture, so decimal 1.5 is always "1.5".
        /// </summary>
        public static string String(object value)
        {
            if (IsNull(value)) return "";
            if (value is DateTimeOffset) return ((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture);
            if (value is DateTime) return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uses the invariant culture, so the result does not depend on the thread culture. A value
        /// that cannot be converted throws, and Evaluate's catch turns that into the configured
        /// error action.
        /// </summary>
        public static decimal Number(object value) =>
            Convert.ToDecimal(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Accepts a real bool, the texts "1" and "0", and anything bool.TryParse accepts, such as
        /// "True" or "false". Any other value throws Type, and so does null, because String turns
        /// it into "".
        /// </summary>
        public static bool Boolean(object value)
        {
            if (value is bool) return (bool)value;
            string text = String(value);
            if (text == "1") return true;
            if (text == "0") return false;
            bool output;
            if (bool.TryParse(text, out output)) return output;
            throw Error("Type");
        }

        public static int Compare(object a, object b)
        {
            // Null sorts before every non-null value, and two nulls are equal. For example,
            // Compare(DBNull.Value, 5) is -1.
            if (IsNull(a) || IsNull(b)) return IsNull(a) ? (IsNull(b) ? 0 : -1) : 1;
            // Only two strings compare as text. A string against a number goes to the numeric
            // path, so "10" against 9 compares 10 with 9, and a non-numeric string throws.
            if (a is string && b is string) return string.CompareOrdinal((string)a, (string)b);
            // If either side is a bool, both sides are read as booleans, so true and "1" compare
            // equal.
            if (a is bool || b is bool) return Boolean(a).CompareTo(Boolean(b));
            return Number(a).CompareTo(Number(b));
        }

        /// <summary>
        /// A blank name means the invariant culture. An unknown name throws, which is why
        /// validation calls this without using the result.
        /// </summary>
        static CultureInfo Culture(string culture) =>
            string.IsNullOrWhiteSpace(culture) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(culture);

        /// <summary>
        /// Turns a stored typed constant into its runtime value. A Number text is parsed with
        /// NumberStyles.Float in the invariant culture, so "1e3" gives 1000 but a thousands
        /// separator fails. A DateTime text is parsed through a freshly made DateTime step, so it
        /// follows that step's default input settings. Validation calls this only so that a bad
        /// constant throws.
        /// </summary>
        public static object Typed(ColumnTypedValue value)
        {
            if (value == null) throw Error("Invalid", ColumnValueText.Get("ConstantType"));
            switch (value.Type)
            {
                case ColumnValueType.Null: return DBNull.Value;
                case ColumnValueType.String: return value.Text ?? "";
                case ColumnValueType.Number:
                    return decimal.Parse(value.Text ?? "", NumberStyles.Float, CultureInfo.InvariantCulture);
                case ColumnValueType.Boolean: return Boolean(value.Text);
                case ColumnValueType.DateTime:
                    return ParseDate(value.Text, new ColumnTransformStep { Kind = ColumnTransformKind.DateTime });
                default: throw Error("Type");
            }
        }

        /// <summary>
        /// Rejects an enum value that names no member, such as an integer cast to the enum.
        /// </summary>
        static void Defined<T>(T value) where T : struct
        {
            if (!Enum.IsDefined(typeof(T), value)) throw Error("Invalid", typeof(T).Name);
        }

        /// <summary>
        /// Checks only what the operand's mode needs. A Literal must convert, StepResult needs a
        /// StepId, Column and Bind need a Name, and any other mode needs nothing extra.
        /// </summary>
        internal static void ValidateOperand(ColumnValueOperand value)
        {
            if (value == null) throw Error("Invalid", ColumnValueText.Get("Operand"));
            Defined(value.Mode);
            if (value.Mode == ColumnOperandMode.Literal) Typed(value.Literal);
            else if (value.Mode == ColumnOperandMode.StepResult)
            {
                if (string.IsNullOrEmpty(value.StepId)) throw Error("Invalid", ColumnValueText.Get("StepId"));
            }
            else if (value.Mode == ColumnOperandMode.Column || value.Mode == ColumnOperandMode.Bind)
            {
                if (string.IsNullOrEmpty(value.Name)) throw Error("SourceRequired");
            }
        }

        /// <summary>
        /// Null settings pass, meaning no setting. Only version 1 is accepted.
        /// </summary>
        public static void Validate(ColumnValueSettings value)
        {
            if (value == null) return;
            if (value.Version != 1) throw Error("Version");
            Defined(value.Mode);
            Defined(value.ErrorAction);
            if (value.Mode == ColumnValueMode.Constant) Typed(value.Constant);
            if (value.Mode == ColumnValueMode.System) Defined(value.SystemValue);
            if (value.Mode == ColumnValueMode.Expression)
            {
                // The expression is parsed only so that a syntax error throws here instead of on
                // the first row; the parsed tree is discarded.
                new ColumnValueExpression(value.Expression);
            }
            // The default value is converted here so that a bad default fails now and not inside
            // Evaluate's catch.
            if (value.ErrorAction == ColumnValueErrorAction.Default) Typed(value.DefaultValue);
            // The step list must exist even when empty, and it holds at most 100 steps.
            if (value.Transforms == null || value.Transforms.Count > 100)
            {
                throw Error("Invalid", ColumnValueText.Get("Steps"));
            }
            foreach (var step in value.Transforms)
            {
                if (step == null) throw Error("Invalid", ColumnValueText.Get("Steps"));
                Defined(step.Kind);
                // A disabled step has only its Kind checked, so its other settings may be
                // incomplete.
                if (step.Enabled) ValidateStep(step);
            }
            // After the linear checks, the whole settings object also goes through
            // ColumnValueGraph.Validate.
            ColumnValueGraph.Validate(value);
        }

        /// <summary>
        /// Runs the checks for one step kind, each matching what Apply will later read for that
        /// kind. Kinds that have no case here need no settings.
        /// </summary>
        internal static void ValidateStep(ColumnTransformStep step)
        {
            // OutOfRangeAction is checked only when ShouldSerializeOutOfRangeAction reports it as
            // set.
            if (step.ShouldSerializeOutOfRangeAction()) Defined(step.OutOfRangeAction);
            switch (step.Kind)
            {
                case ColumnTransformKind.Mask:
                    Defined(step.MaskMode);
                    // Keep counts may be left unset, but any count that is set must not be
                    // negative.
                    if ((step.ShouldSerializeMaskKeepStart() && step.MaskKeepStart < 0) ||
                        (step.ShouldSerializeMaskKeepEnd() && step.MaskKeepEnd < 0))
                        throw Error("MaskCountRequired");
                    // The mask character must be exactly one char that is not half of a surrogate
                    // pair.
                    if (step.MaskCharacter == null || step.MaskCharacter.Length != 1 ||
                        char.IsSurrogate(step.MaskCharacter[0])) throw Error("MaskCharacterRequired");
                    break;
                case ColumnTransformKind.Hash:
                    Defined(step.HashAlgorithm);
                    // SHA-256 hashing requires the ClientId key source with derivation version 1.
                    if (step.HashAlgorithm == ColumnHashAlgorithm.Sha256 &&
                        (step.HashKeySource != ColumnHashKeySource.ClientId ||
                         step.HashKeyDerivationVersion != 1)) throw Error("HashVersion");
                    break;
                case ColumnTransformKind.ValueDefault:
                    if (!step.ReplaceNull && !step.ReplaceEmptyString && !step.ReplaceWhitespace)
                    {
                        throw Error("DefaultTargetsRequired");
                    }
                    // ValueDefault first requires at least one of null, empty or whitespace as a
                    // target. It then shares the replacement check with the single-target kinds.
                    goto case ColumnTransformKind.NullDefault;
                case ColumnTransformKind.NullDefault:
                case ColumnTransformKind.EmptyDefault:
                case ColumnTransformKind.WhiteSpaceDefault:
                    // An operand replacement takes priority over the typed constant, in the same
                    // order Apply uses.
                    if (step.ReplacementValue != null) ValidateOperand(step.ReplacementValue);
                    else Typed(step.Replacement);
                    break;
                case ColumnTransformKind.Trim:
                    Defined(step.TrimSide);
                    break;
                case ColumnTransformKind.PadLeft:
                case ColumnTransformKind.PadRight:
                    // Width may be 0 to 1,000,000. Apply pads with Padding[0], so the padding must
                    // be one non-surrogate char.
                    if (step.Width < 0 || step.Width > 1000000) throw Error("Range");
                    if (step.Padding == null || step.Padding.Length != 1 ||
                        char.IsSurrogate(step.Padding[0])) throw Error("PaddingRequired");
                    break;
                case ColumnTransformKind.Replace:
                    if (step.SearchValue == null && string.IsNullOrEmpty(step.Search)) throw Error("Invalid", ColumnValueText.Get("Search"));
                    break;
                case ColumnTransformKind.RegexReplace:
                case ColumnTransformKind.RegexExtract:
                    if (string.IsNullOrEmpty(step.Search) || step.Group < 0) throw Error("Invalid", ColumnValueText.Get("Search"));
                    // The pattern is built here so that an invalid regex fails at validation.
                    Regex(step);
                    break;
                case ColumnTransformKind.Substring:
                    // Start is 1-based. The constant Start and Length are checked only when no
                    // StartValue or LengthValue operand replaces them.
                    if ((step.StartValue == null && step.Start < 1) || (step.LengthValue == null && step.Length < 0)) throw Error("Range");
                    break;
                case ColumnTransformKind.Concat:
                case ColumnTransformKind.Coalesce:
                    // Concat and Coalesce take 1 to 100 parts, and each part is checked as an
                    // operand.
                    if (step.Parts == null || step.Parts.Count == 0 || step.Parts.Count > 100) throw Error("Invalid", ColumnValueText.Get("Parts"));
                    foreach (var part in step.Parts) ValidateOperand(part);
                    break;
                case ColumnTransformKind.Split:
                    // Index is 1-based, so Index 1 selects the first piece.
                    if (string.IsNullOrEmpty(step.Separator) || step.Index < 1) throw Error("Range");
                    break;
                case ColumnTransformKind.ConvertType:
                    Defined(step.TargetType);
                    // Called only so that an unknown culture name throws.
                    Culture(step.Culture);
                    if (step.TargetType == ColumnValueType.DateTime) ValidateDate(step);
                    break;
                case ColumnTransformKind.DateTime: ValidateDate(step); break;
                case ColumnTransformKind.Calculate:
                    Defined(step.Arithmetic);
                    ValidateOperand(step.Operand);
                    break;
                case ColumnTransformKind.Round:
                    // Round digits are limited to 0 to 28, the largest decimal scale, unless a
                    // DigitsValue operand is given.
                    if (step.DigitsValue == null && (step.Digits < 0 || step.Digits > 28)) throw Error("Range");
                    Defined(step.RoundMode);
                    break;
                case ColumnTransformKind.Condition:
                    // The condition text is parsed only when no Rule is attached.
                    if (step.Rule == null) new ColumnValueExpression(step.Condition);
                    ValidateOperand(step.WhenTrue);
                    ValidateOperand(step.WhenFalse);
                    break;
                case ColumnTransformKind.ConditionResult:
                    if (step.Rule == null) throw Error("Invalid", ColumnValueText.Get("Rule"));
                    break;
                case ColumnTransformKind.CodeMap:
                    Defined(step.Unmatched);
                    if (step.Codes == null || step.Codes.Count == 0) throw Error("Invalid", ColumnValueText.Get("Codes"));
                    // The same comparer Apply uses for lookup checks for duplicates. With
                    // IgnoreCase on, "A" and "a" are duplicates and the step is rejected.
                    var codeComparer = step.IgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;
                    var codes = new HashSet<string>(codeComparer);
                    foreach (var pair in step.Codes)
                    {
                        if (pair == null || pair.From == null || !codes.Add(pair.From)) throw Error("Invalid", ColumnValueText.Get("Codes"));
                        Typed(pair.To);
                    }
                    if (step.Unmatched == ColumnUnmatchedAction.Default &&
                        step.ReplacementValue == null) Typed(step.Replacement);
                    break;
            }
        }

        /// <summary>
        /// Checks a date step's settings against the rules that ParseDate and Date rely on.
        /// </summary>
        static void ValidateDate(ColumnTransformStep step)
        {
            Defined(step.InputMode); Defined(step.OutputMode);
            var culture = Culture(step.Culture);
            if (step.InputMode == ColumnDateInput.Exact &&
                string.IsNullOrEmpty(step.InputFormat)) throw Error("Format");
            // A date-only step never reads the input zone, so only non-date-only steps resolve it.
            if (!step.DateOnly) Zone(step.InputTimeZone);
            if (step.Kind == ColumnTransformKind.DateTime && step.OutputTimeZone != "Keep")
                Zone(step.OutputTimeZone);
            // A date-only value carries no time of day or zone, so zone conversion and hour,
            // minute and second shifts are rejected.
            if (step.DateOnly && (step.OutputTimeZone != "Keep" || step.AddHours != 0 ||
                 step.AddMinutes != 0 || step.AddSeconds != 0)) throw Error("Invalid", ColumnValueText.Get("DateOnly"));
            if (step.Kind == ColumnTransformKind.DateTime && step.OutputMode == ColumnDateOutput.String)
            {
                if (string.IsNullOrEmpty(step.OutputFormat)) throw Error("Format");
                // Formats a sample instant with the output format and culture so that an invalid
                // format throws now and not per row.
                new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.Zero)
                    .ToString(step.OutputFormat, culture);
                // A format that ends in Z, bare or quoted, needs output zone UTC so that the Z
                // suffix matches the real offset.
                if (System.Text.RegularExpressions.Regex.IsMatch(step.OutputFormat, "(?:Z|'Z'|\"Z\")\\s*$") &&
                    step.OutputTimeZone != "UTC") throw Error("Zone");
            }
        }

        /// <summary>
        /// Collects the distinct column and bind references that each row must supply before
        /// Evaluate runs. On top of the main expression, only enabled Concat, Calculate and
        /// Condition steps are scanned. Graph settings take their references from ColumnValueGraph.
        /// </summary>
        public static IReadOnlyList<ColumnValueReference> References(ColumnValueSettings value)
        {
            var refs = new List<ColumnValueReference>();
            if (value == null) return refs;
            if (value.Mode == ColumnValueMode.Expression)
                refs.AddRange(new ColumnValueExpression(value.Expression).References);
            if (value.IsGraph)
            {
                refs.AddRange(ColumnValueGraph.References(value));
                return refs.Distinct().ToList();
            }
            foreach (var step in value.Transforms.Where(s => s.Enabled))
            {
                if (step.Kind == ColumnTransformKind.Concat)
                    foreach (var part in step.Parts) AddReference(part, refs);
                if (step.Kind == ColumnTransformKind.Calculate) AddReference(step.Operand, refs);
                if (step.Kind == ColumnTransformKind.Condition)
                {
                    refs.AddRange(new ColumnValueExpression(step.Condition).References);
                    AddReference(step.WhenTrue, refs);
                    AddReference(step.WhenFalse, refs);
                }
            }
            return refs.Distinct().ToList();
        }

        /// <summary>
        /// Only Column and Bind operands read row data. Literal and Current operands add nothing.
        /// </summary>
        static void AddReference(ColumnValueOperand operand, List<ColumnValueReference> refs)
        {
            if (operand.Mode == ColumnOperandMode.Column || operand.Mode == ColumnOperandMode.Bind)
                refs.Add(new ColumnValueReference { Kind = operand.Mode, Name = operand.Name });
        }

        /// <summary>
        /// When the row has an OperandReader, it resolves every operand and nothing else is tried.
        /// Otherwise a Literal is converted, Current returns the value before this step, and any
        /// other mode is read from row.Values, which throws Missing if the value was not prepared.
        /// </summary>
        static object Operand(ColumnValueOperand operand, ColumnValueRow row)
        {
            if (row.OperandReader != null) return row.OperandReader(operand);
            if (operand.Mode == ColumnOperandMode.Literal) return Typed(operand.Literal);
            if (operand.Mode == ColumnOperandMode.Current) return row.Current;
            return row.Read(new ColumnValueReference
            {
                Kind = operand.Mode,
                Name = operand.Name
            });
        }

        /// <summary>
        /// Produces one row's value for a target column. Each step's result is stored in
        /// row.Current before the next step, so operands and value() read the latest intermediate
        /// value. When a trace list is given, it records the starting value and the result after
        /// each step.
        /// </summary>
        public static object Evaluate(ColumnValueSettings value, object source, ColumnValueRow row,
            string target, int rowNumber, List<ColumnValueTrace> trace = null)
        {
            // The privacy readiness check runs before anything else, including graph evaluation.
            ColumnValuePrivacy.RequireReady(value, row.Context);
            if (value.IsGraph) return ColumnValueGraph.Evaluate(value, source, row, target,
                rowNumber, trace);
            // step holds the label of the stage in progress, so a failure message can say where it
            // happened.
            string step = ColumnValueText.Get("Origin");
            try
            {
                // A null source becomes DBNull, so it is the starting value when the mode
                // overrides nothing.
                object current = source ?? DBNull.Value;
                switch (value.Mode)
                {
                    case ColumnValueMode.Constant: current = Typed(value.Constant); break;
                    case ColumnValueMode.System:
                        // The run and row identities are returned as strings. Any other system
                        // value gives the run's StartTime.
                        current = value.SystemValue == ColumnSystemValue.RunUuid
                            ? (object)row.Context.RunUuid.ToString()
                            : value.SystemValue == ColumnSystemValue.RowUuid
                                ? (object)row.RowUuid.ToString()
                                : row.Context.StartTime; break;
                    case ColumnValueMode.Expression:
                        // Setting Current first lets value() inside the expression read the source
                        // value.
                        row.Current = current;
                        // The parsed expression is cached in the run context, so each distinct
                        // expression text is parsed once per run.
                        current = row.Context.Expression(value.Expression).Evaluate(row);
                        break;
                }
                trace?.Add(new ColumnValueTrace { Step = step, Value = current });
                foreach (var transform in value.Transforms.Where(s => s.Enabled))
                {
                    step = ColumnValueText.EnumLabel(transform.Kind);
                    row.Current = current;
                    current = Apply(transform, current, row);
                    trace?.Add(new ColumnValueTrace { Step = step, Value = current });
                }
                return current ?? DBNull.Value;
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException) &&
                !(ex is System.Threading.ThreadAbortException) && !(ex is ColumnHashKeyException))
            {
                // Out-of-memory, thread-abort and hash-key exceptions propagate. Every other
                // failure is handled by ErrorAction: Null returns DBNull, and Default returns the
                // typed default.
                if (value.ErrorAction == ColumnValueErrorAction.Null)
                {
                    trace?.Add(new ColumnValueTrace { Step = ColumnValueText.Get("ErrorAction"), Value = DBNull.Value });
                    return DBNull.Value;
                }
                if (value.ErrorAction == ColumnValueErrorAction.Default)
                {
                    var value2 = Typed(value.DefaultValue);
                    trace?.Add(new ColumnValueTrace { Step = ColumnValueText.Get("DefaultText"), Value = value2 });
                    return value2;
                }
                // Any other action throws Failed with the target, row number and step label. A
                // message that is not from ColumnValueException is replaced with the generic Type
                // text.
                throw Error("Failed", target, rowNumber, step,
                    ex is ColumnValueException ? ex.Message : ColumnValueText.Get("Type"));
            }
        }

        /// <summary>
        /// Builds a new regex on each call, with a one-second match timeout. A timeout throws, and
        /// Evaluate handles it like any other failure.
        /// </summary>
        static Regex Regex(ColumnTransformStep step) =>
            new Regex(step.Search, RegexOptions.CultureInvariant | (step.IgnoreCase
                ? RegexOptions.IgnoreCase : RegexOptions.None), TimeSpan.FromSeconds(1));

        /// <summary>
        /// Runs one step on the current value. Most kinds return DBNull for null input, but
        /// value-default, Condition and Concat steps still run on null.
        /// </summary>
        internal static object Apply(ColumnTransformStep step, object value, ColumnValueRow row)
        {
            if (step.IsValueDefault)
            {
                // Null counts as missing only if DefaultsNull is set. "" needs DefaultsEmpty and "
                // " needs DefaultsWhitespace. Non-string values are never missing.
                bool missing = IsNull(value) ? step.DefaultsNull :
                    value is string && (((string)value).Length == 0 ? step.DefaultsEmpty :
                        string.IsNullOrWhiteSpace((string)value) && step.DefaultsWhitespace);
                if (!missing) return value;
                if (step.ReplacementValue != null) return Operand(step.ReplacementValue, row);
                return Typed(step.Replacement);
            }
            if (step.Kind == ColumnTransformKind.Condition)
                return Operand(Boolean(row.Context.Expression(step.Condition).Evaluate(row)) ? step.WhenTrue : step.WhenFalse, row);
            if (step.Kind == ColumnTransformKind.Concat)
            {
                var parts = step.Parts.Select(p => Operand(p, row)).ToList();
                // Without SkipNulls, any null part makes the whole result null. With it, parts
                // "a", null and "b" joined by "-" give "a-b".
                if (!step.SkipNulls && parts.Any(IsNull)) return DBNull.Value;
                return string.Join(step.Separator ?? "", parts.Where(p => !step.SkipNulls || !IsNull(p)).Select(String));
            }
            if (IsNull(value)) return DBNull.Value;
            string text = String(value);
            switch (step.Kind)
            {
                case ColumnTransformKind.Mask: return ColumnValuePrivacy.Mask(text, step);
                case ColumnTransformKind.Hash: return ColumnValuePrivacy.Hash(text, step, row.Context);
                case ColumnTransformKind.Trim:
                    return step.TrimSide == ColumnTrimSide.Start ? text.TrimStart() :
                        step.TrimSide == ColumnTrimSide.End ? text.TrimEnd() : text.Trim();
                case ColumnTransformKind.Upper: return text.ToUpperInvariant();
                case ColumnTransformKind.Lower: return text.ToLowerInvariant();
                case ColumnTransformKind.PadLeft: return text.PadLeft(step.Width, step.Padding[0]);
                case ColumnTransformKind.PadRight: return text.PadRight(step.Width, step.Padding[0]);
                case ColumnTransformKind.Replace:
                    if (!step.IgnoreCase)
                    {
                        return text.Replace(step.Search, step.ReplaceWith ?? "");
                    }
                    // The search text is escaped and the replacement is given through a match
                    // evaluator, so "$" and other regex characters in either are taken literally.
                    return System.Text.RegularExpressions.Regex.Replace(text,
                        System.Text.RegularExpressions.Regex.Escape(step.Search),
                        match => step.ReplaceWith ?? "", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant,
                        TimeSpan.FromSeconds(1));
                // Unlike Replace, ReplaceWith here is a regex substitution, so "$1" inserts group
                // 1.
                case ColumnTransformKind.RegexReplace: return Regex(step).Replace(text, step.ReplaceWith ?? "");
                case ColumnTransformKind.Substring:
                {
                    // Start is 1-based, so Start 1 with Length 3 on "abcdef" gives "abc". If
                    // OutOfRangeAction is not Null, an out-of-range request makes Substring throw.
                    // For "abc" with Start 3 and Length 2, index is 2 and 2 > 3 - 2, so the result
                    // is DBNull.
                    int index = step.Start - 1;
                    if (step.OutOfRangeAction == ColumnOutOfRangeAction.Null &&
                        (index > text.Length || step.Length > text.Length - index)) return DBNull.Value;
                    return text.Substring(index, step.Length);
                }
                case ColumnTransformKind.RegexExtract:
                {
                    var match = Regex(step).Match(text);
                    // Group 0 is the whole match. No match, a group number past the pattern's
                    // groups, or a group that did not take part throws NoMatch.
                    if (!match.Success || step.Group >= match.Groups.Count ||
                        !match.Groups[step.Group].Success) throw Error("NoMatch");
                    return match.Groups[step.Group].Value;
                }
                case ColumnTransformKind.Split:
                {
                    // Empty pieces are kept, so "a,,b" split on "," with Index 2 gives "".
                    var parts = text.Split(new[] { step.Separator }, StringSplitOptions.None);
                    if (step.Index > parts.Length)
                    {
                        if (step.OutOfRangeAction == ColumnOutOfRangeAction.Null) return DBNull.Value;
                        throw Error("SplitIndexOutOfRange", step.Index, parts.Length);
                    }
                    return parts[step.Index - 1];
                }
                case ColumnTransformKind.ConvertType:
                {
                    if (step.TargetType == ColumnValueType.Null) return DBNull.Value;
                    if (step.TargetType == ColumnValueType.String) return text;
                    // The original value is passed and not the text, so a bool stays a bool.
                    if (step.TargetType == ColumnValueType.Boolean) return Boolean(value);
                    if (step.TargetType == ColumnValueType.Number)
                    {
                        // Only string input uses the step culture and the optional thousands
                        // separator. Other values go through the invariant Number conversion.
                        return value is string
                            ? decimal.Parse(text, NumberStyles.Float |
                                NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                                (step.AllowThousands ? NumberStyles.AllowThousands : 0), Culture(step.Culture))
                            : Number(value);
                    }
                    var date = ParseDate(value, step);
                    // A date-only result is midnight of that date with an unspecified kind.
                    return step.DateOnly ? (object)DateTime.SpecifyKind(date.Date, DateTimeKind.Unspecified) : date;
                }
                case ColumnTransformKind.DateTime: return Date(value, step);
                case ColumnTransformKind.Calculate:
                {
                    object right = Operand(step.Operand, row);
                    // A null right operand makes the result null, while a null left value was
                    // already returned as null above. Dividing by zero throws.
                    if (IsNull(right)) return DBNull.Value;
                    decimal left = Number(value), number = Number(right);
                    switch (step.Arithmetic)
                    {
                        case ColumnArithmetic.Add: return left + number;
                        case ColumnArithmetic.Subtract: return left - number;
                        case ColumnArithmetic.Multiply: return left * number;
                        case ColumnArithmetic.Divide: return left / number;
                        // Every arithmetic value other than the four above takes the remainder.
                        default: return left % number;
                    }
                }
                case ColumnTransformKind.Round:
                    // For 2.5 with 0 digits, ToEven gives 2 and AwayFromZero gives 3.
                    return Math.Round(Number(value), step.Digits,
                        step.RoundMode == ColumnRoundMode.ToEven
                            ? MidpointRounding.ToEven : MidpointRounding.AwayFromZero);
                case ColumnTransformKind.Ceiling: return Math.Ceiling(Number(value));
                case ColumnTransformKind.Floor: return Math.Floor(Number(value));
                case ColumnTransformKind.CodeMap:
                {
                    // The first pair whose From matches wins, compared ordinally or ignoring case
                    // the same way validation checked for duplicates.
                    var match = step.Codes.FirstOrDefault(p => string.Equals(p.From, text,
                        step.IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
                    if (match != null) return Typed(match.To);
                    switch (step.Unmatched)
                    {
                        // Keep returns the original value unchanged, not its text form.
                        case ColumnUnmatchedAction.Keep: return value;
                        case ColumnUnmatchedAction.Null: return DBNull.Value;
                        case ColumnUnmatchedAction.Default:
                            if (step.ReplacementValue != null) return Operand(step.ReplacementValue, row);
                            return Typed(step.Replacement);
                        // Any other unmatched action throws NoMatch.
                        default: throw Error("NoMatch");
                    }
                }
                // Any kind with no case above fails with Invalid, naming the kind.
                default: throw Error("Invalid", step.Kind);
            }
        }

        /// <summary>
        /// "UTC" maps directly to TimeZoneInfo.Utc. "Asia/Tokyo" and "JST" map to the Windows id
        /// "Tokyo Standard Time". Any other name goes to FindSystemTimeZoneById, and any failure,
        /// including a null name, becomes the Zone error.
        /// </summary>
        static TimeZoneInfo Zone(string name)
        {
            if (name == "UTC") return TimeZoneInfo.Utc;
            if (name == "Asia/Tokyo" || name == "JST") name = "Tokyo Standard Time";
            try { return TimeZoneInfo.FindSystemTimeZoneById(name ?? ""); }
            catch { throw Error("Zone"); }
        }

        /// <summary>
        /// Attaches the zone's offset to a wall-clock time. A time that falls in a daylight-saving
        /// gap or overlap is rejected instead of resolved by guessing.
        /// </summary>
        static DateTimeOffset InZone(DateTime wall, TimeZoneInfo zone)
        {
            wall = DateTime.SpecifyKind(wall, DateTimeKind.Unspecified);
            if (zone.IsInvalidTime(wall) || zone.IsAmbiguousTime(wall)) throw Error("Zone");
            return new DateTimeOffset(wall, zone.GetUtcOffset(wall));
        }

        /// <summary>
        /// True when the text ends in Z, z or ±hh:mm, for example "2024-01-02T03:04+09:00".
        /// </summary>
        static bool ExplicitOffset(string text) =>
            System.Text.RegularExpressions.Regex.IsMatch(text ?? "", "(?:[zZ]|[+-]\\d{2}:\\d{2})$");

        /// <summary>
        /// Reads a value as an instant. DateTimeOffset passes through. A DateTime with Utc or Local
        /// kind keeps its own offset, and an Unspecified one is read in InputTimeZone. Date-only
        /// results are midnight at offset zero whatever the zone.
        /// </summary>
        static DateTimeOffset ParseDate(object value, ColumnTransformStep step)
        {
            if (value is DateTimeOffset) return (DateTimeOffset)value;
            if (value is DateTime)
            {
                var dt = (DateTime)value;
                if (step.DateOnly) return new DateTimeOffset(DateTime.SpecifyKind(dt.Date, DateTimeKind.Unspecified), TimeSpan.Zero);
                if (dt.Kind == DateTimeKind.Utc) return new DateTimeOffset(dt, TimeSpan.Zero);
                if (dt.Kind == DateTimeKind.Local) return new DateTimeOffset(dt);
                return InZone(dt, Zone(step.InputTimeZone));
            }
            string s = String(value);
            var culture = Culture(step.Culture);
            if (step.InputMode == ColumnDateInput.Iso8601)
            {
                // ISO mode accepts only a date, optionally followed by a time to minutes, seconds
                // or up to seven fraction digits, with an optional offset.
                if (!System.Text.RegularExpressions.Regex.IsMatch(s, "^\\d{4}-\\d{2}-\\d{2}(?:T\\d{2}:\\d{2}(?::\\d{2}(?:\\.\\d{1,7})?)?(?:[zZ]|[+-]\\d{2}:\\d{2})?)?$"))
                    throw Error("InvalidDate");
                if (ExplicitOffset(s))
                {
                    DateTimeOffset offsetOutput;
                    if (!DateTimeOffset.TryParse(s, culture, DateTimeStyles.None, out offsetOutput)) throw Error("InvalidDate");
                    return offsetOutput;
                }
                DateTime wallOutput;
                // Text without an offset must match one of these exact shapes and is then read as
                // wall time in the input zone. With input zone UTC, "2024-01-02T03:04" becomes
                // 03:04 at +00:00.
                if (!DateTime.TryParseExact(s, new[] { "yyyy-MM-dd", "yyyy-MM-dd'T'HH:mm", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF" }, culture, DateTimeStyles.None, out wallOutput)) throw Error("InvalidDate");
                if (step.DateOnly) return new DateTimeOffset(DateTime.SpecifyKind(wallOutput.Date, DateTimeKind.Unspecified), TimeSpan.Zero);
                return InZone(wallOutput, Zone(step.InputTimeZone));
            }
            else
            {
                if (ExplicitOffset(s))
                {
                    DateTimeOffset output;
                    // In exact mode, an offset-bearing text is parsed with InputFormat.
                    // AssumeUniversal gives offset zero if the format never reads the offset.
                    if (DateTimeOffset.TryParseExact(s, step.InputFormat, culture, DateTimeStyles.AssumeUniversal, out output)) return output;
                    throw Error("InvalidDate");
                }
                DateTime parsed;
                if (!DateTime.TryParseExact(s, step.InputFormat, culture, DateTimeStyles.None, out parsed)) throw Error("InvalidDate");
                if (step.DateOnly) return new DateTimeOffset(DateTime.SpecifyKind(parsed.Date, DateTimeKind.Unspecified), TimeSpan.Zero);
                return InZone(parsed, Zone(step.InputTimeZone));
            }
        }

        /// <summary>
        /// Carries out a DateTime step: parse, shift the wall clock, pick the offset, convert the
        /// zone, then format. Shifts apply in order: years, months, days, hours, minutes, seconds.
        /// AddMonths clamps the day, so January 31 plus one month lands on the last day of
        /// February.
        /// </summary>
        static object Date(object value, ColumnTransformStep step)
        {
            var date = ParseDate(value, step);
            var wall = date.DateTime;
            wall = wall.AddYears(step.AddYears);
            wall = wall.AddMonths(step.AddMonths).AddDays(step.AddDays)
                .AddHours(step.AddHours).AddMinutes(step.AddMinutes).AddSeconds(step.AddSeconds);
            // Input is naive when it is an Unspecified DateTime or a string without an explicit
            // offset.
            bool naiveWall = value as DateTime? != null && ((DateTime)value).Kind == DateTimeKind.Unspecified || value is string && !ExplicitOffset((string)value);
            // A naive value is placed in the input zone again after shifting, so a shift across a
            // daylight-saving change gets the new offset. Other values keep the offset they were
            // parsed with.
            date = naiveWall && !step.DateOnly ? InZone(wall, Zone(step.InputTimeZone)) : new DateTimeOffset(wall, date.Offset);
            if (!step.DateOnly && step.OutputTimeZone != "Keep")
                date = TimeZoneInfo.ConvertTime(date, Zone(step.OutputTimeZone));
            if (step.OutputMode == ColumnDateOutput.String)
                return date.ToString(step.OutputFormat, Culture(step.Culture));
            // Without string output, the result is a DateTimeOffset, or an unspecified midnight
            // DateTime for date-only steps.
            return step.DateOnly
                ? (object)DateTime.SpecifyKind(date.Date, DateTimeKind.Unspecified) : date;
        }
    }
}
