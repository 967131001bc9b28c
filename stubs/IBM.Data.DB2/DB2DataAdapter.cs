// Stand-in for IBM.Data.DB2.DB2DataAdapter. Fill and FillSchema come from DbDataAdapter; they open
// the command's connection, which fails with DB2Exception.
using System.Data.Common;

namespace IBM.Data.DB2
{
    public sealed class DB2DataAdapter : DbDataAdapter
    {
        public DB2DataAdapter(DB2Command selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }
}
