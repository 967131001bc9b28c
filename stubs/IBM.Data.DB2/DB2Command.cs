// Stand-in for IBM.Data.DB2.DB2Command. A command runs only on an open connection, and the
// stand-in connection never opens, so every Execute call fails.
using System;
using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    public sealed class DB2Command : DbCommand
    {
        private readonly DB2ParameterCollection parameters = new DB2ParameterCollection();

        public DB2Command()
        {
        }

        public DB2Command(string commandText, DB2Connection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new DB2Connection Connection { get; set; }

        public new DB2ParameterCollection Parameters => parameters;

        public new DB2Transaction Transaction { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (DB2Connection)value; }
        }

        protected override DbParameterCollection DbParameterCollection => parameters;

        protected override DbTransaction DbTransaction
        {
            get { return Transaction; }
            set { Transaction = (DB2Transaction)value; }
        }

        public override void Cancel()
        {
            // Nothing is ever running.
        }

        public override int ExecuteNonQuery()
        {
            throw NoOpenConnection();
        }

        public override object ExecuteScalar()
        {
            throw NoOpenConnection();
        }

        public override void Prepare()
        {
            throw NoOpenConnection();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            throw NoOpenConnection();
        }

        protected override DbParameter CreateDbParameter()
        {
            return new DB2Parameter();
        }

        private InvalidOperationException NoOpenConnection()
        {
            return Connection == null
                ? new InvalidOperationException("Connection property has not been initialized")
                : DB2Connection.NotOpen();
        }
    }
}
