// Shared base of the stand-in command parameters (OracleParameter, DB2Parameter, CdbcParameter),
// compiled into each stand-in library: the DbParameter properties, kept as set. Public only because
// a public class derives from it; its constructor is internal, and no project code names it.
using System.Data;
using System.Data.Common;

namespace StandIn
{
    public abstract class StandInParameter : DbParameter
    {
        internal StandInParameter()
        {
        }

        public override DbType DbType { get; set; } = DbType.String;

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        public override bool IsNullable { get; set; }

        public override string ParameterName { get; set; }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

        public override object Value { get; set; }

        public override void ResetDbType()
        {
            DbType = DbType.String;
        }
    }
}
