using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// This class stores one typed literal value used by a transformation operand.
    /// The type is explicit, so a string "10" and a number 10 are not treated the same.
    /// </summary>
    public class ColumnTypedValue
    {
        /// <summary>
        /// This property stores the literal data type.
        /// </summary>
        public ColumnValueType Type { get; set; }

        /// <summary>
        /// This property stores the literal value as text.
        /// </summary>
        public string Text { get; set; } = "";

        /// <summary>
        /// This method creates a copy of the literal value.
        /// </summary>
        public ColumnTypedValue Clone()
        {
            // Type and Text are each copied as a single value, so the copy shares only the Text
            // string, which cannot change in place. A property holding a changeable object would
            // need its own copy here.
            return (ColumnTypedValue)MemberwiseClone();
        }
    }

    /// <summary>
    /// This class identifies where one transformation operand comes from.
    /// </summary>
    public class ColumnValueOperand
    {
        /// <summary>
        /// This property selects the source type for the operand.
        /// </summary>
        public ColumnOperandMode Mode { get; set; }

        /// <summary>
        /// This property stores the referenced column name when Mode is Column.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This property stores the referenced transformation step ID when Mode is StepResult.
        /// </summary>
        public string StepId { get; set; }

        /// <summary>
        /// This property stores the typed literal value when Mode is Literal.
        /// </summary>
        public ColumnTypedValue Literal { get; set; } = new ColumnTypedValue();

        /// <summary>
        /// This method keeps step references clean when an operand mode does not need a step ID.
        /// </summary>
        public bool ShouldSerializeStepId()
        {
            // XmlSerializer calls ShouldSerialize{Name} before writing each member, so StepId is
            // written only for StepResult operands. A step ID left over after the mode changes is
            // dropped on save and reloads as null.
            return Mode == ColumnOperandMode.StepResult;
        }

        /// <summary>
        /// This method creates a copy of the operand.
        /// </summary>
        public ColumnValueOperand Clone()
        {
            // MemberwiseClone shares Literal with the original, so it gets its own copy below. A
            // null Literal stays null.
            ColumnValueOperand clone = (ColumnValueOperand)MemberwiseClone();
            clone.Literal = Literal?.Clone();

            return clone;
        }
    }

    /// <summary>
    /// This class stores one incoming and outgoing pair for code mapping.
    /// </summary>
    public class ColumnCodePair
    {
        /// <summary>
        /// This property stores the incoming value for the code.
        /// </summary>
        public string From { get; set; } = "";

        /// <summary>
        /// This property stores the outgoing typed value for the code.
        /// </summary>
        public ColumnTypedValue To { get; set; } = new ColumnTypedValue();

        /// <summary>
        /// This method creates a copy of the pair.
        /// </summary>
        public ColumnCodePair Clone()
        {
            // The pair is built field by field, so a property added to this class is not copied
            // until it is listed here. To gets its own copy, so editing the clone leaves the
            // original unchanged.
            return new ColumnCodePair
            {
                From = From,
                To = To?.Clone()
            };
        }
    }

    /// <summary>
    /// This class stores one transformation step for a transformed column.
    /// A step can work in a fluent chain or from Input to Output.
    /// </summary>
    public class ColumnTransformStep
    {
        /// <summary>
        /// This property stores the unique step ID used by Input and StepResult references.
        /// </summary>
        [XmlAttribute("id")]
        public string Id { get; set; }

        /// <summary>
        /// This property stores an optional result name for the step.
        /// </summary>
        public string ResultName { get; set; }

        /// <summary>
        /// This property stores the source operand for the step.
        /// Null means the previous step output, or the source column when this is the first step.
        /// </summary>
        public ColumnValueOperand Input { get; set; }

        /// <summary>
        /// This property stores the structured rule evaluated by the Condition step.
        /// </summary>
        public ColumnCondition Rule { get; set; }

        /// <summary>
        /// This property stores the default value used by the Default step.
        /// </summary>
        public ColumnValueOperand ReplacementValue { get; set; }

        /// <summary>
        /// This property stores the start position operand used by the Substring step.
        /// </summary>
        public ColumnValueOperand StartValue { get; set; }

        /// <summary>
        /// This property stores the length operand used by the Substring step.
        /// </summary>
        public ColumnValueOperand LengthValue { get; set; }

        /// <summary>
        /// This property stores the decimal-places operand used by the Round step.
        /// </summary>
        public ColumnValueOperand DigitsValue { get; set; }

        /// <summary>
        /// This property stores the search operand used by the Replace step.
        /// </summary>
        public ColumnValueOperand SearchValue { get; set; }

        /// <summary>
        /// This property stores the replacement operand used by the Replace step.
        /// </summary>
        public ColumnValueOperand ReplaceWithValue { get; set; }

        /// <summary>
        /// This property selects the transformation made by the step.
        /// </summary>
        [XmlAttribute]
        public ColumnTransformKind Kind { get; set; }

        /// <summary>
        /// This property indicates whether the step is enabled.
        /// </summary>
        [XmlAttribute]
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// This method keeps Mask settings clean when they are not used.
        /// </summary>
        public bool ShouldSerializeMaskMode()
        {
            // Mask fields are written only for Mask steps. When they are omitted, loading leaves
            // the initial values: keep 2, keep 4 and "*".
            return Kind == ColumnTransformKind.Mask;
        }

        /// <summary>
        /// This property stores which masking mode is used.
        /// </summary>
        public ColumnMaskMode MaskMode { get; set; }

        /// <summary>
        /// This method hides the leading keep count when the chosen mode does not use it.
        /// </summary>
        public bool ShouldSerializeMaskKeepStart()
        {
            // Only the KeepStart and KeepEnds modes write this count. Under any other mode an
            // edited value is lost on save and reloads as 2.
            return ShouldSerializeMaskMode()
                && (MaskMode == ColumnMaskMode.KeepStart || MaskMode == ColumnMaskMode.KeepEnds);
        }

        /// <summary>
        /// This method hides the trailing keep count when the chosen mode does not use it.
        /// </summary>
        public bool ShouldSerializeMaskKeepEnd()
        {
            // Only the KeepEnd and KeepEnds modes write this count. Under any other mode an edited
            // value is lost on save and reloads as 4.
            return ShouldSerializeMaskMode()
                && (MaskMode == ColumnMaskMode.KeepEnd || MaskMode == ColumnMaskMode.KeepEnds);
        }

        /// <summary>
        /// This method hides the mask character when masking is not used.
        /// </summary>
        public bool ShouldSerializeMaskCharacter()
        {
            return ShouldSerializeMaskMode();
        }

        /// <summary>
        /// This property stores how many leading characters stay visible.
        /// </summary>
        public int MaskKeepStart { get; set; } = 2;

        /// <summary>
        /// This property stores how many trailing characters stay visible.
        /// </summary>
        public int MaskKeepEnd { get; set; } = 4;

        /// <summary>
        /// This property stores the single replacement character.
        /// </summary>
        public string MaskCharacter { get; set; } = "*";

        /// <summary>
        /// This method hides Hash settings when hashing is not used.
        /// </summary>
        public bool ShouldSerializeHashAlgorithm()
        {
            return Kind == ColumnTransformKind.Hash;
        }

        /// <summary>
        /// This property stores which hash algorithm is used.
        /// </summary>
        public ColumnHashAlgorithm HashAlgorithm { get; set; }

        /// <summary>
        /// This method hides the keyed-hash key source when the configured hash algorithm is not HMAC-SHA256.
        /// </summary>
        public bool ShouldSerializeHashKeySource()
        {
            // The key source and derivation version are written only for HMAC-SHA256. For other
            // algorithms they reload with the class's initial values, and the version reloads as
            // 1.
            return ShouldSerializeHashAlgorithm()
                && HashAlgorithm == ColumnHashAlgorithm.HmacSha256;
        }

        /// <summary>
        /// This property stores where the HMAC-SHA256 key material is read from.
        /// </summary>
        public ColumnHashKeySource HashKeySource { get; set; }

        /// <summary>
        /// This method hides the derivation version when the configured hash algorithm is not HMAC-SHA256.
        /// </summary>
        public bool ShouldSerializeHashKeyDerivationVersion()
        {
            return ShouldSerializeHashKeySource();
        }

        /// <summary>
        /// This property stores the key derivation version used for keyed hashing.
        /// </summary>
        public int HashKeyDerivationVersion { get; set; } = 1;

        /// <summary>
        /// This property identifies steps that handle missing or blank replacements.
        /// </summary>
        [XmlIgnore]
        public bool IsValueDefault
        {
            // Four kinds count as defaulting steps. ValueDefault lets its three switches choose
            // which cases to replace; each of the other three kinds handles exactly one case.
            get { return Kind == ColumnTransformKind.ValueDefault || Kind == ColumnTransformKind.NullDefault || Kind == ColumnTransformKind.EmptyDefault || Kind == ColumnTransformKind.WhiteSpaceDefault; }
        }

        /// <summary>
        /// This property identifies ValueDefault steps that replace null values.
        /// </summary>
        [XmlIgnore]
        public bool DefaultsNull
        {
            // A fixed kind always defaults its case whatever the switch says; ReplaceNull matters
            // only for ValueDefault. The next two properties follow the same rule.
            get { return Kind == ColumnTransformKind.NullDefault || (Kind == ColumnTransformKind.ValueDefault && ReplaceNull); }
        }

        /// <summary>
        /// This property identifies ValueDefault steps that replace empty strings.
        /// </summary>
        [XmlIgnore]
        public bool DefaultsEmpty
        {
            get { return Kind == ColumnTransformKind.EmptyDefault || (Kind == ColumnTransformKind.ValueDefault && ReplaceEmptyString); }
        }

        /// <summary>
        /// This property identifies ValueDefault steps that replace whitespace strings.
        /// </summary>
        [XmlIgnore]
        public bool DefaultsWhitespace
        {
            get { return Kind == ColumnTransformKind.WhiteSpaceDefault || (Kind == ColumnTransformKind.ValueDefault && ReplaceWhitespace); }
        }

        /// <summary>
        /// This method hides default switches when the default kind is fixed.
        /// </summary>
        public bool ShouldSerializeReplaceNull()
        {
            // The three switches are written only for ValueDefault, because the fixed kinds ignore
            // them. When omitted they reload as true.
            return Kind == ColumnTransformKind.ValueDefault;
        }

        /// <summary>
        /// This method hides the string switch when the default kind is fixed.
        /// </summary>
        public bool ShouldSerializeReplaceEmptyString()
        {
            return ShouldSerializeReplaceNull();
        }

        /// <summary>
        /// This method hides the whitespace switch when the default kind is fixed.
        /// </summary>
        public bool ShouldSerializeReplaceWhitespace()
        {
            return ShouldSerializeReplaceNull();
        }

        /// <summary>
        /// This property stores whether null values use the replacement.
        /// </summary>
        public bool ReplaceNull { get; set; } = true;

        /// <summary>
        /// This property stores whether empty strings use the replacement.
        /// </summary>
        public bool ReplaceEmptyString { get; set; } = true;

        /// <summary>
        /// This property stores whether strings with only whitespace use the replacement.
        /// </summary>
        public bool ReplaceWhitespace { get; set; } = true;

        /// <summary>
        /// This method hides the replacement value for steps that do not default or map values.
        /// </summary>
        public bool ShouldSerializeReplacement()
        {
            // Replacement is written for every defaulting kind and for CodeMap. ReplacementValue
            // has its own narrower rule, so a step can carry both.
            return IsValueDefault || Kind == ColumnTransformKind.CodeMap;
        }

        /// <summary>
        /// This property stores the replacement value written when a qualifying default condition matches.
        /// </summary>
        public ColumnTypedValue Replacement { get; set; } = new ColumnTypedValue();

        /// <summary>
        /// This method hides Trim settings when Trim is not used.
        /// </summary>
        public bool ShouldSerializeTrimSide()
        {
            return Kind == ColumnTransformKind.Trim;
        }

        /// <summary>
        /// This property stores which side to trim.
        /// </summary>
        public ColumnTrimSide TrimSide { get; set; }

        /// <summary>
        /// This method hides padding settings for steps that do not use left or right padding.
        /// </summary>
        public bool ShouldSerializeWidth()
        {
            // Width and Padding are written together, only for PadLeft and PadRight. Elsewhere
            // they reload as 8 and "0".
            return Kind == ColumnTransformKind.PadLeft || Kind == ColumnTransformKind.PadRight;
        }

        /// <summary>
        /// This method hides padding settings for steps that do not use left or right padding.
        /// </summary>
        public bool ShouldSerializePadding()
        {
            return ShouldSerializeWidth();
        }

        /// <summary>
        /// This property stores the minimum result width after padding.
        /// </summary>
        public int Width { get; set; } = 8;

        /// <summary>
        /// This property stores the string used until the width is reached.
        /// </summary>
        public string Padding { get; set; } = "0";

        /// <summary>
        /// This method hides Replace settings for steps that do not use search text.
        /// </summary>
        public bool ShouldSerializeSearch()
        {
            // RegexExtract needs the pattern but no replacement text, which is why Search and
            // ReplaceWith have separate rules.
            return Kind == ColumnTransformKind.Replace || Kind == ColumnTransformKind.RegexReplace || Kind == ColumnTransformKind.RegexExtract;
        }

        /// <summary>
        /// This method hides replacement text for steps that do not replace text.
        /// </summary>
        public bool ShouldSerializeReplaceWith()
        {
            return Kind == ColumnTransformKind.Replace || Kind == ColumnTransformKind.RegexReplace;
        }

        /// <summary>
        /// This method hides ignore-case for steps that do not compare values.
        /// </summary>
        public bool ShouldSerializeIgnoreCase()
        {
            // CodeMap also compares text, so it keeps IgnoreCase even though it writes no Search.
            return ShouldSerializeSearch() || Kind == ColumnTransformKind.CodeMap;
        }

        /// <summary>
        /// This property stores the search text or pattern.
        /// </summary>
        public string Search { get; set; } = "";

        /// <summary>
        /// This property stores the replacement text.
        /// </summary>
        public string ReplaceWith { get; set; } = "";

        /// <summary>
        /// This property stores whether text comparison ignores case.
        /// </summary>
        public bool IgnoreCase { get; set; }

        /// <summary>
        /// This method hides Substring settings for steps that do not use character ranges.
        /// </summary>
        public bool ShouldSerializeStart()
        {
            // Start and Length are written only for Substring. When omitted they reload as 1 and
            // 1.
            return Kind == ColumnTransformKind.Substring;
        }

        /// <summary>
        /// This method hides Substring settings for steps that do not use character ranges.
        /// </summary>
        public bool ShouldSerializeLength()
        {
            return ShouldSerializeStart();
        }

        /// <summary>
        /// This property stores what happens when a character range or item position is out of range. The fail action is the default.
        /// </summary>
        [System.ComponentModel.DefaultValue(ColumnOutOfRangeAction.Fail)]
        public ColumnOutOfRangeAction OutOfRangeAction { get; set; }

        /// <summary>
        /// This method hides the out-of-range action for steps that do not use character ranges or split items.
        /// </summary>
        public bool ShouldSerializeOutOfRangeAction()
        {
            // Both this method and the DefaultValue attribute must allow writing. The action is
            // written only for Substring and Split, and only when it differs from Fail. A missing
            // element on load leaves the property at its type's default value.
            return Kind == ColumnTransformKind.Substring || Kind == ColumnTransformKind.Split;
        }

        /// <summary>
        /// This property stores the 1-based start position.
        /// </summary>
        public int Start { get; set; } = 1;

        /// <summary>
        /// This property stores the number of characters to keep.
        /// </summary>
        public int Length { get; set; } = 1;

        /// <summary>
        /// This method hides the capture group for steps that do not extract text.
        /// </summary>
        public bool ShouldSerializeGroup()
        {
            // Group is written only for RegexExtract and reloads as 1 when missing.
            return Kind == ColumnTransformKind.RegexExtract;
        }

        /// <summary>
        /// This property stores which regular-expression capture group is returned.
        /// </summary>
        public int Group { get; set; } = 1;

        /// <summary>
        /// This method hides concatenated operands for steps that do not combine operands.
        /// </summary>
        public bool ShouldSerializeParts()
        {
            // Concat and Coalesce share Parts, and the list order is the operand order. For other
            // kinds the list is dropped on save and reloads empty.
            return Kind == ColumnTransformKind.Concat || Kind == ColumnTransformKind.Coalesce;
        }

        /// <summary>
        /// This property stores ordered operands used by Concat and Coalesce.
        /// </summary>
        public List<ColumnValueOperand> Parts { get; set; } = new List<ColumnValueOperand>();

        /// <summary>
        /// This method hides separator settings for steps that do not split or combine text.
        /// </summary>
        public bool ShouldSerializeSeparator()
        {
            // Concat and Split share Separator. Its default of one space is whitespace-only text,
            // which the xml:space marker on ColumnValueSettings covers.
            return Kind == ColumnTransformKind.Concat || Kind == ColumnTransformKind.Split;
        }

        /// <summary>
        /// This property stores the text between concatenated values.
        /// </summary>
        public string Separator { get; set; } = " ";

        /// <summary>
        /// This method hides SkipNulls when Concat is not used.
        /// </summary>
        public bool ShouldSerializeSkipNulls()
        {
            return Kind == ColumnTransformKind.Concat;
        }

        /// <summary>
        /// This property stores whether null values are omitted from Concat.
        /// </summary>
        public bool SkipNulls { get; set; } = true;

        /// <summary>
        /// This method hides split indexes for steps that do not split text.
        /// </summary>
        public bool ShouldSerializeIndex()
        {
            // Index is written only for Split and reloads as 1 when missing.
            return Kind == ColumnTransformKind.Split;
        }

        /// <summary>
        /// This property stores the 1-based item position selected by Split.
        /// </summary>
        public int Index { get; set; } = 1;

        /// <summary>
        /// This method hides conversion settings when type conversion is not used.
        /// </summary>
        public bool ShouldSerializeTargetType()
        {
            return Kind == ColumnTransformKind.ConvertType;
        }

        /// <summary>
        /// This method hides the culture setting when culture is not used.
        /// </summary>
        public bool ShouldSerializeCulture()
        {
            return Kind == ColumnTransformKind.ConvertType || Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores the culture name used to read and write dates and numbers.
        /// </summary>
        public string Culture { get; set; } = "";

        /// <summary>
        /// This property stores the type produced by conversion.
        /// </summary>
        public ColumnValueType TargetType { get; set; }

        /// <summary>
        /// This method hides AllowThousands when conversion is not used.
        /// </summary>
        public bool ShouldSerializeAllowThousands()
        {
            return Kind == ColumnTransformKind.ConvertType;
        }

        /// <summary>
        /// This property stores whether numeric text may contain grouping separators.
        /// </summary>
        public bool AllowThousands { get; set; }

        /// <summary>
        /// This property stores how an input date value should be interpreted.
        /// </summary>
        public ColumnDateInput InputMode { get; set; }

        /// <summary>
        /// This method hides date input settings when conversion or date processing is not used.
        /// </summary>
        public bool ShouldSerializeInputMode()
        {
            // Date input fields depend on TargetType as well as Kind. A ConvertType step writes
            // InputMode, InputFormat, DateOnly and InputTimeZone only while its target is
            // DateTime, so changing the target drops them on the next save.
            return Kind == ColumnTransformKind.DateTime || (Kind == ColumnTransformKind.ConvertType && TargetType == ColumnValueType.DateTime);
        }

        /// <summary>
        /// This method hides the input format when text input is not used.
        /// </summary>
        public bool ShouldSerializeInputFormat()
        {
            return ShouldSerializeInputMode();
        }

        /// <summary>
        /// This property stores the format used when InputMode is Text.
        /// </summary>
        public string InputFormat { get; set; } = "yyyyMMdd";

        /// <summary>
        /// This property stores whether the date should be read as a calendar day without a clock part.
        /// </summary>
        public bool DateOnly { get; set; }

        /// <summary>
        /// This method hides DateOnly when date input controls are not available.
        /// </summary>
        public bool ShouldSerializeDateOnly()
        {
            return ShouldSerializeInputMode();
        }

        /// <summary>
        /// This property stores the time zone used to interpret input dates before conversion.
        /// </summary>
        public string InputTimeZone { get; set; } = "UTC";

        /// <summary>
        /// This method hides the input time zone when date input controls are not available.
        /// </summary>
        public bool ShouldSerializeInputTimeZone()
        {
            return ShouldSerializeInputMode();
        }

        /// <summary>
        /// This property stores the destination time zone, or Keep for no display conversion.
        /// </summary>
        public string OutputTimeZone { get; set; } = "Keep";

        /// <summary>
        /// This method hides the output time zone when date processing is not used.
        /// </summary>
        public bool ShouldSerializeOutputTimeZone()
        {
            // The output time zone, output mode, output format and the six Add offsets are written
            // only for DateTime steps. A ConvertType step to DateTime never persists them.
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores whether the date becomes text or stays a date value.
        /// </summary>
        public ColumnDateOutput OutputMode { get; set; } = ColumnDateOutput.String;

        /// <summary>
        /// This method hides date output settings when date processing is not used.
        /// </summary>
        public bool ShouldSerializeOutputMode()
        {
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores the output format used when OutputMode is String.
        /// </summary>
        public string OutputFormat { get; set; } = "yyyy-MM-dd";

        /// <summary>
        /// This method hides the output format when text output is not used.
        /// </summary>
        public bool ShouldSerializeOutputFormat()
        {
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores the calendar years added after this date step.
        /// </summary>
        public int AddYears { get; set; }

        /// <summary>
        /// This method hides date adjustment fields when date processing is not used.
        /// </summary>
        public bool ShouldSerializeAddYears()
        {
            // The Add offsets reload as 0 when omitted, and adding 0 leaves the date as it is.
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores the calendar months added after this date step.
        /// </summary>
        public int AddMonths { get; set; }

        /// <summary>
        /// This method hides date adjustment fields when date processing is not used.
        /// </summary>
        public bool ShouldSerializeAddMonths()
        {
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores the days added after this date step.
        /// </summary>
        public int AddDays { get; set; }

        /// <summary>
        /// This method hides date adjustment fields when date processing is not used.
        /// </summary>
        public bool ShouldSerializeAddDays()
        {
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores the hours added after this date step.
        /// </summary>
        public int AddHours { get; set; }

        /// <summary>
        /// This method hides date adjustment fields when date processing is not used.
        /// </summary>
        public bool ShouldSerializeAddHours()
        {
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores the minutes added after this date step.
        /// </summary>
        public int AddMinutes { get; set; }

        /// <summary>
        /// This method hides date adjustment fields when date processing is not used.
        /// </summary>
        public bool ShouldSerializeAddMinutes()
        {
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This property stores the seconds added after this date step.
        /// </summary>
        public int AddSeconds { get; set; }

        /// <summary>
        /// This method hides date adjustment fields when date processing is not used.
        /// </summary>
        public bool ShouldSerializeAddSeconds()
        {
            return Kind == ColumnTransformKind.DateTime;
        }

        /// <summary>
        /// This method hides arithmetic settings when calculation is not used.
        /// </summary>
        public bool ShouldSerializeArithmetic()
        {
            return Kind == ColumnTransformKind.Calculate;
        }

        /// <summary>
        /// This property stores the binary operation used by Calculate.
        /// </summary>
        public ColumnArithmetic Arithmetic { get; set; } = ColumnArithmetic.Multiply;

        /// <summary>
        /// This method hides the calculation operand when arithmetic is not used.
        /// </summary>
        public bool ShouldSerializeOperand()
        {
            // With the default Multiply and the Number literal "1", a new Calculate step returns
            // its input unchanged until edited: x * 1 = x.
            return ShouldSerializeArithmetic();
        }

        /// <summary>
        /// This property stores the value combined with the input.
        /// </summary>
        public ColumnValueOperand Operand { get; set; } = new ColumnValueOperand
        {
            Literal = new ColumnTypedValue
            {
                Type = ColumnValueType.Number,
                Text = "1"
            }
        };

        /// <summary>
        /// This method hides rounding settings when rounding is not used.
        /// </summary>
        public bool ShouldSerializeDigits()
        {
            return Kind == ColumnTransformKind.Round;
        }

        /// <summary>
        /// This method hides the rounding mode for steps that do not round.
        /// </summary>
        public bool ShouldSerializeRoundMode()
        {
            // Digits and RoundMode are written only for Round. When omitted, Digits reloads as 2.
            return ShouldSerializeDigits();
        }

        /// <summary>
        /// This property stores how values are rounded at the given decimal places.
        /// </summary>
        public ColumnRoundMode RoundMode { get; set; }

        /// <summary>
        /// This property stores the number of decimal places.
        /// </summary>
        public int Digits { get; set; } = 2;

        /// <summary>
        /// This method hides the Condition expression when a structured rule is used.
        /// </summary>
        public bool ShouldSerializeCondition()
        {
            // For a Condition step, the text expression and the structured Rule are never both
            // written: the text is written only while Rule is null, and the Rule whenever it is
            // set. A ConditionResult step can write its Rule but never the text.
            return Kind == ColumnTransformKind.Condition && Rule == null;
        }

        /// <summary>
        /// This method hides the structured rule until a valid condition tree exists.
        /// </summary>
        public bool ShouldSerializeRule()
        {
            return (Kind == ColumnTransformKind.Condition || Kind == ColumnTransformKind.ConditionResult) && Rule != null;
        }

        /// <summary>
        /// This property stores the boolean expression used by Condition.
        /// </summary>
        public string Condition { get; set; } = "value() == null";

        /// <summary>
        /// This method hides WhenTrue for steps that are not Condition steps.
        /// </summary>
        public bool ShouldSerializeWhenTrue()
        {
            // Only Condition steps write WhenTrue and WhenFalse; ConditionResult writes neither.
            // When omitted, WhenFalse reloads with Mode Current.
            return Kind == ColumnTransformKind.Condition;
        }

        /// <summary>
        /// This property stores the result when Condition is true.
        /// </summary>
        public ColumnValueOperand WhenTrue { get; set; } = new ColumnValueOperand();

        /// <summary>
        /// This method hides WhenFalse for steps that are not Condition steps.
        /// </summary>
        public bool ShouldSerializeWhenFalse()
        {
            return Kind == ColumnTransformKind.Condition;
        }

        /// <summary>
        /// This property stores the result when Condition is false.
        /// </summary>
        public ColumnValueOperand WhenFalse { get; set; } = new ColumnValueOperand
        {
            Mode = ColumnOperandMode.Current
        };

        /// <summary>
        /// This method hides code mappings when they are not used.
        /// </summary>
        public bool ShouldSerializeCodes()
        {
            return Kind == ColumnTransformKind.CodeMap;
        }

        /// <summary>
        /// This property stores the pairs used by CodeMap.
        /// </summary>
        public List<ColumnCodePair> Codes { get; set; } = new List<ColumnCodePair>();

        /// <summary>
        /// This method hides CodeMap unmatched behavior when it is not used.
        /// </summary>
        public bool ShouldSerializeUnmatched()
        {
            // Unmatched is written under the same rule as Codes, so only CodeMap writes either.
            return ShouldSerializeCodes();
        }

        /// <summary>
        /// This property stores what CodeMap does with values that match no pair.
        /// </summary>
        public ColumnUnmatchedAction Unmatched { get; set; }

        /// <summary>
        /// This method hides the default operand when CodeMap does not use it.
        /// </summary>
        public bool ShouldSerializeReplacementValue()
        {
            // ReplacementValue is written only when it is set and the step is either a defaulting
            // kind or a CodeMap whose Unmatched is Default. With any other Unmatched action it is
            // dropped on save.
            return ReplacementValue != null
                && (IsValueDefault || (Kind == ColumnTransformKind.CodeMap && Unmatched == ColumnUnmatchedAction.Default));
        }

        /// <summary>
        /// This method hides the Substring start operand when it is not used.
        /// </summary>
        public bool ShouldSerializeStartValue()
        {
            // The operand forms are written only when set and the Kind matches exactly.
            // RegexReplace never writes SearchValue or ReplaceWithValue.
            return StartValue != null && Kind == ColumnTransformKind.Substring;
        }

        /// <summary>
        /// This method hides the Substring length operand when it is not used.
        /// </summary>
        public bool ShouldSerializeLengthValue()
        {
            return LengthValue != null && Kind == ColumnTransformKind.Substring;
        }

        /// <summary>
        /// This method hides the Round digits operand when it is not used.
        /// </summary>
        public bool ShouldSerializeDigitsValue()
        {
            return DigitsValue != null && Kind == ColumnTransformKind.Round;
        }

        /// <summary>
        /// This method hides the Replace search operand when it is not used.
        /// </summary>
        public bool ShouldSerializeSearchValue()
        {
            return SearchValue != null && Kind == ColumnTransformKind.Replace;
        }

        /// <summary>
        /// This method hides the Replace replacement operand when it is not used.
        /// </summary>
        public bool ShouldSerializeReplaceWithValue()
        {
            return ReplaceWithValue != null && Kind == ColumnTransformKind.Replace;
        }

        /// <summary>
        /// This method hides the input operand for the first fluent step.
        /// </summary>
        public bool ShouldSerializeInput()
        {
            // A null Input is left out, so it reloads as null and keeps its meaning of the
            // previous step or the source column.
            return Input != null;
        }

        /// <summary>
        /// This method hides ResultName when no result name is set.
        /// </summary>
        public bool ShouldSerializeResultName()
        {
            // Null and empty names are both omitted, so an empty ResultName reloads as null.
            return !String.IsNullOrEmpty(ResultName);
        }

        /// <summary>
        /// This method creates a copy of the transformation step.
        /// </summary>
        public ColumnTransformStep Clone()
        {
            // MemberwiseClone copies value fields and shares every reference. Each reference-type
            // property below gets its own copy so the clone can be edited without touching the
            // original. A new reference-type property must be added to this list.
            ColumnTransformStep clone = (ColumnTransformStep)MemberwiseClone();
            clone.Input = Input?.Clone();
            clone.Rule = Rule?.Clone();
            clone.ReplacementValue = ReplacementValue?.Clone();
            clone.StartValue = StartValue?.Clone();
            clone.LengthValue = LengthValue?.Clone();
            clone.DigitsValue = DigitsValue?.Clone();
            clone.SearchValue = SearchValue?.Clone();
            clone.ReplaceWithValue = ReplaceWithValue?.Clone();
            clone.Replacement = Replacement?.Clone();
            // Lists are rebuilt one element at a time, and Clone is called on each element, so
            // every element must be non-null.
            clone.Parts = Parts?.Select(p => p.Clone()).ToList();
            clone.Operand = Operand?.Clone();
            clone.WhenTrue = WhenTrue?.Clone();
            clone.WhenFalse = WhenFalse?.Clone();
            clone.Codes = Codes?.Select(p => p.Clone()).ToList();

            return clone;
        }
    }

    /// <summary>
    /// This class stores how one column's value is created.
    /// </summary>
    public class ColumnValueSettings
    {
        /// <summary>
        /// This property stores the XML space preservation marker.
        /// </summary>
        [XmlAttribute("space", Namespace = "http://www.w3.org/XML/1998/namespace")]
        public string XmlSpace
        {
            // This is always written as "preserve", which under the XML standard marks
            // whitespace-only text, such as a one-space Separator, as significant.
            get { return "preserve"; }
            // Any value read in is discarded. The setter must still exist because XmlSerializer
            // serializes only properties with a public setter.
            set { }
        }

        /// <summary>
        /// This property stores which schema shape is present; version 2 is read as version 1.
        /// </summary>
        [XmlAttribute("version")]
        public int Version { get { return version; } set { version = value == 2 ? 1 : value; } }

        /// <summary>
        /// A file with no version attribute keeps this initial value of 1.
        /// </summary>
        private int version = 1;

        /// <summary>
        /// This property identifies graph-style value settings.
        /// </summary>
        [XmlIgnore]
        public bool IsGraph
        {
            // Graph style depends only on OutputValue being non-null, not on Mode or Version.
            get { return OutputValue != null; }
        }

        /// <summary>
        /// This property selects which value source the column uses.
        /// </summary>
        public ColumnValueMode Mode { get; set; }

        /// <summary>
        /// This method keeps a clean XML file by hiding constant settings for other value modes.
        /// </summary>
        public bool ShouldSerializeConstant()
        {
            // Constant, SystemValue and Expression are each written only for their own Mode.
            // Transforms has no such rule and is always written.
            return Mode == ColumnValueMode.Constant;
        }

        /// <summary>
        /// This property stores the constant value and its data type.
        /// </summary>
        public ColumnTypedValue Constant { get; set; } = new ColumnTypedValue();

        /// <summary>
        /// This method keeps a clean XML file by hiding system-value settings for other value modes.
        /// </summary>
        public bool ShouldSerializeSystemValue()
        {
            return Mode == ColumnValueMode.System;
        }

        /// <summary>
        /// This property stores which GARDETRA runtime value is used.
        /// </summary>
        public ColumnSystemValue SystemValue { get; set; }

        /// <summary>
        /// This method keeps a clean XML file by hiding expression settings for other value modes.
        /// </summary>
        public bool ShouldSerializeExpression()
        {
            return Mode == ColumnValueMode.Expression;
        }

        /// <summary>
        /// This property stores the expression text.
        /// </summary>
        public string Expression { get; set; } = "";

        /// <summary>
        /// This property stores ordered transformation steps.
        /// </summary>
        public List<ColumnTransformStep> Transforms { get; set; } = new List<ColumnTransformStep>();

        /// <summary>
        /// This method hides OutputValue when graph mode is not in use.
        /// </summary>
        public bool ShouldSerializeOutputValue()
        {
            return OutputValue != null;
        }

        /// <summary>
        /// This property selects how errors are handled at the column level.
        /// </summary>
        public ColumnValueErrorAction ErrorAction { get; set; }

        /// <summary>
        /// This method keeps a clean XML file by hiding column default settings for other error actions.
        /// </summary>
        public bool ShouldSerializeDefaultValue()
        {
            // DefaultValue is written only when ErrorAction is Default. Otherwise it reloads as a
            // new empty typed value.
            return ErrorAction == ColumnValueErrorAction.Default;
        }

        /// <summary>
        /// This property stores the output operand for ordered transformations.
        /// </summary>
        public ColumnValueOperand OutputValue { get; set; }

        /// <summary>
        /// This property stores the value used when the column's transformation or expression fails.
        /// </summary>
        public ColumnTypedValue DefaultValue { get; set; } = new ColumnTypedValue();

        /// <summary>
        /// This method creates a copy of the column value settings.
        /// </summary>
        public ColumnValueSettings Clone()
        {
            // The same rule as in the step clone applies here. Shared references are replaced, and
            // Transforms is copied through each step's Clone, so the copy shares no operand with
            // the original.
            ColumnValueSettings clone = (ColumnValueSettings)MemberwiseClone();
            clone.OutputValue = OutputValue?.Clone();
            clone.Constant = Constant?.Clone();
            clone.Transforms = Transforms?.Select(s => s.Clone()).ToList();
            clone.DefaultValue = DefaultValue?.Clone();

            return clone;
        }
    }

    /// <summary>
    /// This class stores the structured rule used by condition transformations.
    /// Leaf rules compare an operand with another operand; group rules combine child rules.
    /// </summary>
    public class ColumnCondition
    {
        /// <summary>
        /// This property selects a structured condition mode. Compare is a single leaf comparison; other modes use Children.
        /// </summary>
        public ColumnConditionMode Mode { get; set; }

        /// <summary>
        /// This property inverts either a leaf comparison or a group.
        /// </summary>
        public bool Negate { get; set; }

        /// <summary>
        /// This method hides leaf comparison fields for group conditions.
        /// </summary>
        public bool ShouldSerializeLeft()
        {
            return Mode == ColumnConditionMode.Compare;
        }

        /// <summary>
        /// This method hides right operands on leaves whose comparison does not use one.
        /// </summary>
        public bool ShouldSerializeRight()
        {
            // This relies on the enum's declaration order. Comparisons declared up to and
            // including LessOrEqual write a right operand; later ones do not. A new comparison that
            // needs a right operand must be declared at or before LessOrEqual.
            return Mode == ColumnConditionMode.Compare
                && Comparison <= ColumnComparison.LessOrEqual;
        }

        /// <summary>
        /// This method hides the comparison selector for group conditions.
        /// </summary>
        public bool ShouldSerializeComparison()
        {
            return Mode == ColumnConditionMode.Compare;
        }

        /// <summary>
        /// This method hides child rules for leaf conditions.
        /// </summary>
        public bool ShouldSerializeChildren()
        {
            // Groups write Children but not Left, Comparison or Right, and leaves write the
            // reverse. Negate is written for both.
            return Mode != ColumnConditionMode.Compare;
        }

        /// <summary>
        /// This property stores the left side of a comparison leaf.
        /// </summary>
        public ColumnValueOperand Left { get; set; } = new ColumnValueOperand
        {
            Mode = ColumnOperandMode.Current
        };

        /// <summary>
        /// This property selects how a leaf comparison is evaluated.
        /// </summary>
        public ColumnComparison Comparison { get; set; } = ColumnComparison.IsNull;

        /// <summary>
        /// This property stores the right side of a comparison leaf.
        /// </summary>
        public ColumnValueOperand Right { get; set; } = new ColumnValueOperand();

        /// <summary>
        /// This property stores child rules when the condition is a group.
        /// </summary>
        public List<ColumnCondition> Children { get; set; } = new List<ColumnCondition>();

        /// <summary>
        /// This method creates a copy of the condition tree.
        /// </summary>
        public ColumnCondition Clone()
        {
            // The copy is built field by field and recurses through Children, so a whole tree is
            // copied. A property added to this class must be added here, and child entries must be
            // non-null.
            return new ColumnCondition
            {
                Mode = Mode,
                Left = Left?.Clone(),
                Comparison = Comparison,
                Right = Right?.Clone(),
                Negate = Negate,
                Children = Children?.Select(c => c.Clone()).ToList()
            };
        }

    }
}
