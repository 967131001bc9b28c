// Stand-in for IBM.Data.DB2.DB2Parameter: a parameter with its DB2Type.
using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    public sealed class DB2Parameter : DbParameter
    {
        public DB2Type DB2Type { get; set; } = DB2Type.VarChar;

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
            DB2Type = DB2Type.VarChar;
        }
    }
}
