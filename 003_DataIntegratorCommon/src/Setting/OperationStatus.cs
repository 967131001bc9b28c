/*
 * Failed is -1, while Started, Succeeded and Ended_With_Warnning count 0, 1 and 2.
 */
namespace DataIntegratorCommon.Setting
{
    public enum OperationStatus
    {
        Started,
        Succeeded,
        Ended_With_Warnning,
        Failed = -1,
    }

    public enum SourceColumnKind
    {
        Column,
        ApiBind,
        ColumnValue
    }
}
