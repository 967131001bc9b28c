// Stand-in for the Cdbc relay client's error: raised when the stand-in connection cannot reach a
// CDBC service.
using System.Data.Common;

namespace Cdbc.Common
{
    public sealed class CdbcException : DbException
    {
        internal CdbcException(string message)
            : base(message)
        {
        }
    }
}
