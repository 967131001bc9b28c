// Stand-in for Oracle.ManagedDataAccess.Client.OracleDataReader (ODP.NET). Only a type to cast to:
// no reader is ever made, because no command runs on the stand-in connection.
using System.Data.Common;
using Oracle.ManagedDataAccess.Types;

namespace Oracle.ManagedDataAccess.Client
{
    public abstract class OracleDataReader : DbDataReader
    {
        /// <summary>The NUMBER value at column i, at Oracle's full precision.</summary>
        public abstract OracleDecimal GetOracleDecimal(int i);
    }
}
