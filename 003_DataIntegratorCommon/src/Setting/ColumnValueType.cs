/*
 * Enumerations that name the choices for column value settings: value source and type, comparisons
 * and condition modes, arithmetic, error and range actions, date handling, trimming, rounding,
 * masking, hashing, operands and transform kinds. Each carries the same TypeConverter attribute,
 * so any conversion through TypeDescriptor goes through ColumnValueEnumConverter. None sets
 * explicit values, so members are numbered from 0 in declaration order and an unset field holds
 * the first member.
 */
namespace DataIntegratorCommon.Setting
{
    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnValueMode
    {
        Source,
        Constant,
        System,
        Expression
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnValueType
    {
        String,
        Number,
        Boolean,
        DateTime,
        Null
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnSystemValue
    {
        MappingStartTime,
        RowUuid,
        RunUuid
    }

    /// <summary>
    /// Ten members, from Equal (0) to IsNotEmpty (9). Inserting a member shifts every later number
    /// wherever the values are kept as numbers.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnComparison
    {
        Equal,
        NotEqual,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnConditionMode
    {
        Compare,
        All,
        Any
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnArithmetic
    {
        Add,
        Subtract,
        Multiply,
        Divide,
        Remainder
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnValueErrorAction
    {
        Fail,
        Null,
        Default
    }

    /// <summary>
    /// Unlike ColumnValueErrorAction, this set has no Default member, only Fail and Null.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnOutOfRangeAction
    {
        Fail,
        Null
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnUnmatchedAction
    {
        Fail,
        Keep,
        Null,
        Default
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnDateInput
    {
        Iso8601,
        Exact
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnDateOutput
    {
        Typed,
        String
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnTrimSide
    {
        Both,
        Start,
        End
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnRoundMode
    {
        AwayFromZero,
        ToEven
    }

    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnMaskMode
    {
        All,
        KeepStart,
        KeepEnd,
        KeepEnds
    }

    /// <summary>
    /// HmacSha256 is listed first, so it is the value an unset field holds.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnHashAlgorithm
    {
        HmacSha256,
        Sha256
    }

    /// <summary>
    /// ClientId is the only member, and it is also the value 0 held by any unset field.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnHashKeySource
    {
        ClientId
    }

    /// <summary>
    /// Six members, from Literal (0) to StepResult (5).
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnOperandMode
    {
        Literal,
        Column,
        Bind,
        Current,
        Origin,
        StepResult
    }

    /// <summary>
    /// 27 members, from NullDefault (0) to Hash (26). DateTime here is 15 and has no link to
    /// ColumnValueType.DateTime, which is 3.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(DataIntegratorCommon.Utils.ColumnValueEnumConverter))]
    public enum ColumnTransformKind
    {
        NullDefault,
        EmptyDefault,
        WhiteSpaceDefault,
        Trim,
        Upper,
        Lower,
        PadLeft,
        PadRight,
        Replace,
        RegexReplace,
        Substring,
        RegexExtract,
        Concat,
        Split,
        ConvertType,
        DateTime,
        Calculate,
        Round,
        Ceiling,
        Floor,
        Condition,
        CodeMap,
        Coalesce,
        ConditionResult,
        ValueDefault,
        Mask,
        Hash
    }
}
