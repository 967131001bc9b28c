// Stand-in for Oracle.ManagedDataAccess.Client.OracleTransaction (ODP.NET). Only a type to cast to:
// a transaction needs an open connection, which the stand-in never has.
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    public abstract class OracleTransaction : DbTransaction
    {
    }
}
