/*
 * Holds a two-language table of display strings for column value and transformation settings and
 * uses it to turn enum values and column value settings into labels. The static constructor fills
 * the shared dictionary once, before any member of ColumnValueText is first used, so every lookup
 * sees the complete table. Each entry is a two-element array whose first element is the Japanese
 * text and whose second is the English text. EnumLabel builds a "TypeName.Member" key for lookup,
 * and ColumnValueEnumConverter routes enum-to-string and string-to-enum conversions through it.
 * ColumnValueReference is a small value-equality pair of operand kind and name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;

namespace DataIntegratorCommon.Utils
{
    public static partial class ColumnValueText
    {
        /// <summary>
        /// Maps a key such as "Title" or "ColumnTrimSide.Both" to a two-element array: index 0
        /// holds the Japanese text and index 1 the English text. Entries are written only in the
        /// static constructor, but the arrays stay mutable, and the constructor itself edits some
        /// of them in place.
        /// </summary>
        private static readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

        /// <summary>
        /// Order matters here because later assignments overwrite earlier ones through the indexer.
        /// The plain entries are loaded first, then the enum labels, then the targeted overrides
        /// that replace or patch those enum entries.
        /// </summary>
        static ColumnValueText()
        {
            // Each literal is "key|Japanese|English". No text contains a '|', so every split
            // yields exactly three parts.
            foreach (var value in new[] {
                "Title|列の値・変換設定|Column value and transformations",
                "SubstringOutOfRange|取得範囲が文字数を超えた場合|When the requested range exceeds the text length",
                "SplitOutOfRange|指定位置の項目がない場合|When the requested item does not exist",
                "OutOfRangeHint|入力データの範囲外の場合だけ適用します。NULLを返した後も、後続の変換手順を実行できます。開始位置や文字数などの設定不備は対象外です。|Applies only when the input data is out of range. Later transformations can process the returned NULL. Invalid position or length settings are not covered.",
                "DeleteRow|この行を削除|Delete this row",
                "DeleteRowConfirm|この行を削除します。よろしいですか？|Are you sure you want to delete this row?",
                "DeleteStepOutputConfirm|この手順を削除します。\n出力する値を「{0}」に変更します。\nよろしいですか？|Delete this step?\nThe value to output will change to \"{0}\".",
                "ResetConfirm|この列の値・変換設定を解除します。よろしいですか？|Remove the value and transformation settings for this column?",
                "StepLabel|手順{0}：{1}|Step {0}: {1}",
                "StepId|手順ID|Step ID",
                "ResultName|結果名|Result name",
                "OutputValue|出力する値|Value to output",
                "StepInput|入力する値|Input value",
                "GraphSteps|変換手順（参照する結果を順に計算）|Transformations (resolve referenced results)",
                "GraphInvalid|変換手順の設定を確認してください：{0}|Check the transformation configuration: {0}",
                "GraphReference|「{0}」の参照先を確認してください。参照できるのは前にある有効な手順だけです。|Check references in {0}. Only earlier enabled steps can be referenced.",
                "GraphInUse|この手順は他の手順または出力で使用されています。先に参照先を変更してください。|This step is referenced by another step or the output. Change those references first.",
                "NotUsed|未使用（選択された処理では不要）|Not used by the selected path",
                "Rule|条件設定|Conditions",
                "Comparison|比較方法|Comparison",
                "Left|左の値|Left value",
                "Right|右の値|Right value",
                "Negate|結果を反転（NOT）|Negate (NOT)",
                "Children|グループ内の条件|Conditions in group",
                "AllConditions|すべて成立（AND）|All conditions (AND)",
                "AnyConditions|いずれか成立（OR）|Any condition (OR)",
                "AddCondition|条件を追加|Add condition",
                "AddGroup|グループを追加|Add group",
                "EditValue|値を設定…|Set value…",
                "LegacyExpression|保存済みの式|Saved expression",
                "LegacyRule|保存済みの条件式|Saved condition expression",
                "UseRule|選択式の条件を設定…|Configure conditions…",
                "InputResult|手順への入力|Step input",
                "ReplacementValue|置換後の値（列・変換結果も指定可）|Replacement value (supports references)",
                "StartValue|開始位置の値|Start position value",
                "LengthValue|文字数の値|Length value",
                "DigitsValue|小数桁数の値|Precision value",
                "SearchValue|検索文字の値|Search text value",
                "ReplaceWithValue|置換後の値|Replacement text value",
                "ConditionMode|条件の種類|Condition type",
                "ValueConfiguration|値の設定|Value configuration",
                "StepOptions|処理の設定|Transformation options",
                "SampleValues|サンプル入力|Sample input",
                "PreviewResults|変換結果|Conversion results",
                "MappingTarget|対象|Include",
                "MappingTargetHint|チェックした列をデータ更新の対象にします。|Checked columns are included in data updates.",
                "OpenValueDetails|値・変換の詳細を開きます。|Open column value and transformation details.",
                "EnableTargetForDetails|詳細を設定するには、対象にチェックしてください。|Check Include to edit value and transformation details.",
                "Target|ターゲット|Target",
                "Origin|元の値|Value source",
                "Source|ソースカラム|Source column",
                "ConstantType|固定値の型|Constant type",
                "Text|値|Value",
                "System|システム値|System value",
                "Expression|式|Expression",
                "ExpressionHelp|列参照は [列名]、BIND参照は bind(\"変数名\")。concat / coalesce / if / trim / upper / lower / replace / substring / round / isNull / isEmpty / toString / toNumber を使用できます。|Column references: [column]. Bind references: bind(\"name\"). Functions: concat / coalesce / if / trim / upper / lower / replace / substring / round / isNull / isEmpty / toString / toNumber.",
                "Steps|変換手順（上から順に実行）|Transformations (in order)",
                "Add|追加|Add",
                "Delete|削除|Delete",
                "Up|上へ|Up",
                "Down|下へ|Down",
                "Reset|詳細設定を解除|Remove value settings",
                "Enabled|有効|Enabled",
                "Operation|処理|Operation",
                "Settings|設定|Settings",
                "ValueTransforms|値・変換|Transform",
                "Detail|詳細…|Details…",
                "Configured|詳細 ✓|Details ✓",
                "ErrorAction|変換失敗時|On conversion error",
                "DefaultType|既定値の型|Default type",
                "DefaultText|既定値|Default value",
                "Preview|プレビュー|Preview",
                "PreviewRun|変換を確認|Preview conversion",
                "Reference|参照先|Reference",
                "InputType|入力の型|Input type",
                "InputText|サンプル入力|Sample input",
                "Result|結果|Result",
                "OK|OK|OK",
                "Cancel|キャンセル|Cancel",
                "Input|入力|Input",
                "Output|最終結果|Output",
                "NoSource|未設定|Not selected",
                "Fixed|固定値: {0}|Constant: {0}",
                "NoSettings|設定なし|No value settings",
                "Version|未対応の変換設定バージョンです。対応するSDIを使用してください。|Unsupported value settings version. Use a compatible GARDETRA version.",
                "Invalid|変換設定が正しくありません: {0}|Invalid transformation setting: {0}",
                "Missing|参照するソースが存在しません: {0}|Referenced source does not exist: {0}",
                "SourceRequired|ソースカラムを指定してください。|Select a source column.",
                "ExpressionInvalid|式が正しくありません。位置: {0}|Invalid expression at position {0}.",
                "FunctionUnknown|未対応の関数または引数の数です: {0}|Unsupported function or argument count: {0}",
                "PaddingRequired|埋める文字を1文字指定してください。|Specify exactly one padding character.",
                "PaddingHint|0、A、_、半角スペースなどを1文字指定します。複数文字の貼り付けはできません。|Enter one character, such as 0, A, _, or a space. Pasting multiple characters is not allowed.",
                "ClipboardBusy|クリップボードを読み取れません。もう一度貼り付けてください。|Cannot read the clipboard. Try pasting again.",
                "DefaultTargets|置換する対象|Replace when",
                "DefaultNull|NULL|NULL",
                "DefaultEmpty|空文字|Empty string",
                "DefaultWhitespace|空白のみ|Whitespace only",
                "DefaultTargetsRequired|置換する対象を1つ以上選択してください。|Select at least one value type to replace.",
                "MaskMode|マスキング方式|Masking mode",
                "MaskKeepStart|残す先頭文字数|Leading characters to keep",
                "MaskKeepEnd|残す末尾文字数|Trailing characters to keep",
                "MaskCharacter|マスク文字（1文字）|Mask character (1 character)",
                "MaskCharacterRequired|マスク文字を1文字指定してください。|Specify exactly one mask character.",
                "MaskCountRequired|残す文字数を0以上の整数で指定してください。|Specify a nonnegative integer for the number of characters to keep.",
                "MaskUnicode|入力に正しくないUnicode文字が含まれています。|The input contains invalid Unicode characters.",
                "MaskHint|文字数はUnicodeコードポイント単位です。残す文字数の合計が入力文字数以上の場合は全体をマスクします。|Lengths count Unicode code points. If the total characters to keep reaches the input length, the entire value is masked.",
                "HashAlgorithm|ハッシュ方式|Hash algorithm",
                "HashKeySource|使用する鍵|Key source",
                "HashKeyDerivationVersion|鍵導出バージョン|Key derivation version",
                "HashHint|UTF-8で計算し、小文字の16進数64文字を出力します。HMACはSDI管理鍵を利用し、追加の鍵登録は不要です。|Hashes UTF-8 text into 64 lowercase hex characters. HMAC uses the GARDETRA management key; no additional key registration is needed.",
                "HashVersion|未対応のハッシュ鍵の設定・導出バージョンです。|Unsupported hash key source or derivation version.",
                "HashKeyUnavailable|ハッシュ用のSDI管理鍵を利用できません。SDI設定と管理鍵の登録を確認してください。|The GARDETRA management key for hashing is unavailable. Check GARDETRA settings and management key registration.",
                "HashTargetLength|ハッシュ値の出力先には64文字以上を保存できる文字列列を指定してください。|Use a string destination that can store at least 64 characters for the hash value.",
                "HashTargetType|ハッシュ値の出力先には文字列列を指定してください。|Use a string destination for the hash value.",
                "SplitIndexOutOfRange|{0}番目の値を取得できません。分割結果は{1}項目です。取得位置を1～{1}に変更してください。|Cannot retrieve item {0}. The split result contains {1} items. Set the item index to a value from 1 to {1}.",
                "Range|位置・桁数・文字数の設定を確認してください。|Check the position, length and precision settings.",
                "NoMatch|変換条件に一致する値がありません。|No matching conversion value was found.",
                "InvalidDate|指定された書式で日時を解析できません。|The date/time does not match the configured format.",
                "Zone|タイムゾーンの設定を確認してください。|Check the time zone settings.",
                "Type|指定された型に変換できません。|The value cannot be converted to the selected type.",
                "Format|日時の書式設定を確認してください。|Check the date/time format settings.",
                "Failed|列「{0}」の{1}行目、処理「{2}」で変換に失敗しました。{3}|Conversion failed for column \"{0}\", row {1}, step \"{2}\". {3}",
                "Raw|Rawファイル出力では列の値・変換設定を使用できません。|Column value settings cannot be used with raw-file output.",
                "NotNull|NULL禁止列にはNULLの出力を設定できません。|NULL output cannot be configured for a non-nullable column.",
                "Search|検索文字・正規表現|Search text / pattern",
                "ReplaceWith|置換後の文字列|Replacement text",
                "IgnoreCase|大文字小文字を区別しない|Ignore case",
                "TrimSide|空白除去の位置|Trim side",
                "Width|出力文字数|Output length",
                "Padding|埋める文字（1文字）|Padding character (1 character)",
                "Start|開始位置（1から）|Start position (1-based)",
                "Length|取得文字数|Length",
                "Group|取得グループ（0は全体）|Group (0 for entire match)",
                "Parts|結合する値|Values to concatenate",
                "Separator|区切り文字|Separator",
                "SkipNulls|NULLの要素を除外する|Skip null elements",
                "Index|取得位置（1から）|Item index (1-based)",
                "TargetType|変換先の型|Output type",
                "Culture|ロケール（空欄は標準）|Culture (empty for invariant)",
                "AllowThousands|数値の桁区切りを許可|Allow numeric group separators",
                "InputMode|入力書式の種類|Input format mode",
                "InputFormat|入力書式|Input format",
                "DateOnly|日付のみ|Date only",
                "InputTimeZone|入力タイムゾーン|Input time zone",
                "OutputTimeZone|出力タイムゾーン|Output time zone",
                "OutputMode|出力方法|Output mode",
                "OutputFormat|出力書式|Output format",
                "AddYears|加算する年数|Years to add",
                "AddMonths|加算する月数|Months to add",
                "AddDays|加算する日数|Days to add",
                "AddHours|加算する時間|Hours to add",
                "AddMinutes|加算する分数|Minutes to add",
                "AddSeconds|加算する秒数|Seconds to add",
                "Arithmetic|演算|Arithmetic operation",
                "Operand|相手の値|Operand",
                "Digits|小数桁数|Decimal places",
                "RoundMode|丸め方式|Rounding mode",
                "Condition|条件式|Condition expression",
                "WhenTrue|成立時の値|Value when true",
                "WhenFalse|不成立時の値|Value when false",
                "Codes|コード対応表|Code mapping",
                "Unmatched|未一致時の動作|Action when unmatched",
                "Replacement|置換する値|Replacement value",
                "Mode|取得方法|Value mode",
                "Name|参照名|Reference name",
                "Literal|固定値|Literal",
                "From|変換前のコード|Input code",
                "To|変換後の値|Output value",
                "TimeHint|日時書式は.NET形式です。MM=月、mm=分、HH=24時間。入力のオフセットを優先します。タイムゾーン: UTC / Tokyo Standard Time / Keep（出力のみ）。Z付き出力にはUTCを指定してください。|Use .NET date formats: MM=month, mm=minute, HH=24-hour. Input offsets take precedence. Time zones: UTC / Tokyo Standard Time / Keep (output only). Select UTC for Z-suffixed output.",
                "PreviewHint|サンプル値のみで確認します。API通信・DB更新・設定保存は行いません。|Preview uses sample values only. No API calls, database updates or configuration writes.",
                "ExpressionDocs|対応する式|Supported expressions"
            })
            {
                var item = value.Split('|');
                // Uses the indexer rather than Add, so a repeated key keeps its last value instead
                // of throwing.
                texts[item[0]] = new[] { item[1], item[2] };
            }
            // From here on, labels come from Enums, which stores the member name itself as the
            // English text. For example, "ColumnValueMode.Source" becomes ["ソースカラム", "Source"].
            Enums("ColumnValueMode", "Source|Constant|System|Expression",
                "ソースカラム|固定値|システム値|式");
            Enums("ColumnValueType", "String|Number|Boolean|DateTime|Null",
                "文字列|数値|真偽値|日時|NULL");
            Enums("ColumnSystemValue", "MappingStartTime|RowUuid|RunUuid",
                "実行開始時刻|UUID（行単位）|UUID（実行単位）");
            Enums("ColumnValueErrorAction", "Fail|Null|Default",
                "エラーにする|NULLにする|既定値にする");
            Enums("ColumnTransformKind",
                "NullDefault|EmptyDefault|WhiteSpaceDefault|Trim|Upper|Lower|PadLeft|PadRight|Replace|RegexReplace|Substring|RegexExtract|Concat|Split|ConvertType|DateTime|Calculate|Round|Ceiling|Floor|Condition|CodeMap|Coalesce|ConditionResult",
                "NULLの補完|空文字の補完|空白のみの補完|空白除去|大文字化|小文字化|左埋め|右埋め|文字列置換|正規表現置換|部分文字列|正規表現抽出|文字列結合|文字列分割|型変換|日時変換|四則演算|丸め|切上げ|切捨て|条件による切替|コード変換|最初のNULL以外の値|条件判定");
            // Runs after the ColumnTransformKind entries are built, so the three default kinds
            // lose their separate Japanese labels and all share one label. ValueDefault is not in
            // the Enums list above and gets its entry only here.
            foreach (var name in new[] { "NullDefault", "EmptyDefault", "WhiteSpaceDefault", "ValueDefault" })
                texts["ColumnTransformKind." + name] = new[] { "空白・NULLの置換", "Replace blanks and NULL" };
            texts["ColumnTransformKind.Mask"] = new[] { "マスキング", "Masking" };
            texts["ColumnTransformKind.Hash"] = new[] { "ハッシュ化", "Hashing" };
            Enums("ColumnMaskMode", "All|KeepStart|KeepEnd|KeepEnds",
                "全体を隠す|先頭を残す|末尾を残す|先頭と末尾を残す");
            // Enums filled the English slot with the raw member names, so these four lines patch
            // index 1 of the arrays it created with readable English. They must stay after the
            // Enums call, or the keys would not exist yet.
            texts["ColumnMaskMode.All"][1] = "Mask all";
            texts["ColumnMaskMode.KeepStart"][1] = "Keep leading";
            texts["ColumnMaskMode.KeepEnd"][1] = "Keep trailing";
            texts["ColumnMaskMode.KeepEnds"][1] = "Keep leading and trailing";
            texts["ColumnHashAlgorithm.HmacSha256"] = new[] { "HMAC-SHA256（SDI管理鍵）", "HMAC-SHA256 (GARDETRA management key)" };
            texts["ColumnHashAlgorithm.Sha256"] = new[] { "SHA-256（鍵なし）", "SHA-256 (unkeyed)" };
            texts["ColumnHashKeySource.ClientId"] = new[] { "SDI管理鍵", "GARDETRA management key" };
            Enums("ColumnArithmetic", "Add|Subtract|Multiply|Divide|Remainder",
                "加算|減算|乗算|除算|剰余");
            Enums("ColumnOperandMode", "Literal|Column|Bind|Current|Origin|StepResult",
                "固定値|ソースカラム|BIND変数|手順への入力|元の値|変換結果");
            Enums("ColumnConditionMode", "Compare|All|Any", "比較条件|すべて成立（AND）|いずれか成立（OR）");
            Enums("ColumnComparison",
                "Equal|NotEqual|Greater|GreaterOrEqual|Less|LessOrEqual|IsNull|IsNotNull|IsEmpty|IsNotEmpty",
                "等しい|等しくない|より大きい|以上|より小さい|以下|NULLである|NULLではない|空文字である|空文字ではない");
            Enums("ColumnUnmatchedAction", "Fail|Keep|Null|Default", "エラーにする|元の値を維持|NULLにする|既定値にする");
            // Only Fail and Null get labels for this type. Any other member would produce a key
            // with no entry here.
            texts["ColumnOutOfRangeAction.Fail"] = new[] { "エラーにする", "Raise an error" };
            texts["ColumnOutOfRangeAction.Null"] = new[] { "NULLを返す", "Return NULL" };
            Enums("ColumnDateInput", "Iso8601|Exact", "ISO 8601|書式指定");
            Enums("ColumnDateOutput", "Typed|String", "日時型|文字列");
            Enums("ColumnTrimSide", "Both|Start|End", "両端|先頭|末尾");
            Enums("ColumnRoundMode", "AwayFromZero|ToEven", "四捨五入|偶数丸め");
        }

        /// <summary>
        /// Pairs the i-th name with the i-th Japanese label and stores [Japanese, name] under
        /// "type.name". Both lists must have the same number of '|'-separated parts. A shorter
        /// Japanese list makes values[index] throw, and extra Japanese labels are ignored.
        /// </summary>
        private static void Enums(
            string type,
            string names,
            string japanese)
        {
            var keys = names.Split('|');
            var values = japanese.Split('|');
            for (var index = 0;
                index < keys.Length;
                index++)
            {
                texts[type + "." + keys[index]] =
                    new[] { values[index], keys[index] };
            }
        }

        /// <summary>
        /// Read fresh on every access from the current thread's UI culture, so changing
        /// CurrentUICulture changes the result on the next read. Any "ja-*" culture counts because
        /// only the two-letter language code is compared.
        /// </summary>
        public static bool Japanese =>
            System.Globalization
                .CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja";

        /// <summary>
        /// A null value yields an empty string. Otherwise the key is the runtime type's short Name
        /// plus the value's ToString. For example, ColumnTrimSide.Start gives
        /// "ColumnTrimSide.Start", which the constructor registered.
        /// </summary>
        public static string EnumLabel(object value)
        {
            return value == null
                ? ""
                : Get(value.GetType().Name + "." + value, new object[] { });
        }

        /// <summary>
        /// Describes where a column's value comes from. With no setting or Source mode it shows the
        /// source column's display name. Expression and System modes get their own labels, and
        /// every other mode falls through to the constant description.
        /// </summary>
        public static string SourceLabel(
            TableColumnInfo source,
            ColumnValueSettings setting)
        {
            if (setting == null || setting.Mode == ColumnValueMode.Source)
                return source?.SourceDisplayName ?? "";
            if (setting.Mode == ColumnValueMode.Expression)
                return Get("Expression");
            if (setting.Mode == ColumnValueMode.System)
                return EnumLabel(setting.SystemValue);
            // A NULL-typed constant shows the bare word "NULL" rather than going through the Fixed
            // template.
            if (setting.Constant?.Type == ColumnValueType.Null)
                return "NULL";
            var value = setting.Constant?.Text ?? "";
            // Keeps the label short by cutting longer text to 35 characters plus "…". For example,
            // 40 characters become the first 35 followed by the ellipsis, so 36 characters in all.
            // The cut happens before quoting, so the quotes added below are not counted.
            if (value.Length > 35)
                value = value.Substring(0, 35) + "…";
            // The constant's text goes in as the argument for the Fixed entry's {0} placeholder.
            // String constants are wrapped in double quotes, and each CR or LF becomes a space so
            // a multi-line value stays on one line. Other types, such as numbers, are shown
            // unquoted.
            return Get(
                "Fixed",
                setting.Constant?.Type == ColumnValueType.String
                    ? "\"" +
                        value.Replace("\r", " ").Replace("\n", " ") + "\""
                    : value);
        }
    }

    /// <summary>
    /// Converter for the column setting enums that shows and accepts the labels from
    /// ColumnValueText instead of the raw member names.
    /// </summary>
    public class ColumnValueEnumConverter : EnumConverter
    {
        public ColumnValueEnumConverter(Type type) : base(type)
        {
        }

        /// <summary>
        /// Conversions to string ignore the culture argument and use EnumLabel. Every other target
        /// type falls back to the base EnumConverter behaviour.
        /// </summary>
        public override object ConvertTo(
            ITypeDescriptorContext c,
            CultureInfo culture,
            object value,
            Type target)
        {
            return target == typeof(string)
                ? ColumnValueText.EnumLabel(value)
                : base.ConvertTo(c, culture, value, target);
        }

        /// <summary>
        /// Tries to match the text against each member's label by exact, case-sensitive comparison,
        /// in Enum.GetValues order. The first hit wins, so for the transform kinds that share one
        /// label, the earliest of them in that order is returned. Text matching no label, such as a
        /// raw member name, is passed to the base converter.
        /// </summary>
        public override object ConvertFrom(
            ITypeDescriptorContext c,
            CultureInfo culture,
            object value)
        {
            if (value is string text)
            {
                foreach (var item in Enum.GetValues(EnumType))
                {
                    if (ColumnValueText.EnumLabel(item) == text)
                        return item;
                }
            }
            return base.ConvertFrom(c, culture, value);
        }
    }

    /// <summary>
    /// Identifies a value source by its operand mode and name. Two instances with the same pair
    /// compare equal, so the class can be used as a dictionary key or in distinct-value checks.
    /// Kind and Name both feed the hash, so they should not change while an instance is stored in a
    /// hash-based collection.
    /// </summary>
    public sealed class ColumnValueReference
        : IEquatable<ColumnValueReference>
    {
        public ColumnOperandMode Kind { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Compares Name by ordinal string equality, so references differing only in case are
        /// different. Two null names are equal, but a null name and an empty name are not.
        /// </summary>
        public bool Equals(ColumnValueReference other)
        {
            return other != null &&
                Kind == other.Kind &&
                Name == other.Name;
        }

        public override bool Equals(object other)
        {
            return Equals(other as ColumnValueReference);
        }

        public override int GetHashCode()
        {
            // The multiplier spreads Kind values apart before they are combined with the name's
            // hash. A null Name hashes like an empty string, which is consistent with Equals
            // because unequal objects may still share a hash.
            return ((int)Kind * 397) ^ (Name ?? "").GetHashCode();
        }

        public override string ToString()
        {
            // Only Bind references get a "BIND:" prefix, so a bind variable "id" reads "BIND:id".
            // Every other kind returns Name alone, which may be null.
            return Kind == ColumnOperandMode.Bind
                ? "BIND:" + Name
                : Name;
        }
    }
}
