// Stand-in for Oracle.ManagedDataAccess.Types.OracleDecimal (ODP.NET): an Oracle NUMBER value, as
// returned by OracleDataReader.GetOracleDecimal. ToString gives the number's text.
namespace Oracle.ManagedDataAccess.Types
{
    public struct OracleDecimal
    {
        private readonly decimal value;

        public OracleDecimal(decimal value)
        {
            this.value = value;
        }

        public decimal Value => value;

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
