// Stand-in for Oracle.ManagedDataAccess.Client.OracleDbType (ODP.NET): the Oracle column types the
// project binds.
namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType
    {
        Blob,
        Char,
        Date,
        Decimal,
        Double,
        Int16,
        Int32,
        Int64,
        NChar,
        NVarchar2,
        Single,
        TimeStamp,
        TimeStampLTZ,
        TimeStampTZ,
        Varchar2,
        XmlType,
    }
}
