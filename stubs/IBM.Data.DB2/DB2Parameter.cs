// Stand-in for IBM.Data.DB2.DB2Parameter: a parameter with its DB2Type.
using StandIn;

namespace IBM.Data.DB2
{
    public sealed class DB2Parameter : StandInParameter
    {
        public DB2Type DB2Type { get; set; } = DB2Type.VarChar;

        public override void ResetDbType()
        {
            base.ResetDbType();
            DB2Type = DB2Type.VarChar;
        }
    }
}
