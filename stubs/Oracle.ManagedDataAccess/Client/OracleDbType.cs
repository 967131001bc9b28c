// Stand-in for Oracle.ManagedDataAccess.Client.OracleDbType (ODP.NET): the Oracle column types the
// project binds, with ODP.NET's numbers.
namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        Blob = 102,
        Char = 104,
        Date = 106,
        Decimal = 107,
        Double = 108,
        Int16 = 111,
        Int32 = 112,
        Int64 = 113,
        NChar = 117,
        NVarchar2 = 119,
        Single = 122,
        TimeStamp = 123,
        TimeStampLTZ = 124,
        TimeStampTZ = 125,
        Varchar2 = 126,
        XmlType = 127,
    }
}
