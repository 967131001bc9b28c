// Stand-in for IBM.Data.DB2.DB2Type: the Db2 column types the project binds.
namespace IBM.Data.DB2
{
    public enum DB2Type
    {
        SmallInt,
        Integer,
        BigInt,
        Real,
        Double,
        Decimal,
        Char,
        VarChar,
        Date,
        Time,
        Timestamp,
        Xml,
    }
}
