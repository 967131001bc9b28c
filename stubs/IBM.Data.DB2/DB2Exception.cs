// Stand-in for IBM.Data.DB2.DB2Exception: the error raised when the stand-in connection cannot
// reach a server.
using System.Data.Common;

namespace IBM.Data.DB2
{
    public sealed class DB2Exception : DbException
    {
        internal DB2Exception(string message)
            : base(message)
        {
        }
    }
}
