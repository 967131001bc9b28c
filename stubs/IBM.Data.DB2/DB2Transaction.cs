// Stand-in for IBM.Data.DB2.DB2Transaction. Only a type to cast to: a transaction needs an open
// connection, which the stand-in never has.
using System.Data.Common;

namespace IBM.Data.DB2
{
    public abstract class DB2Transaction : DbTransaction
    {
    }
}
