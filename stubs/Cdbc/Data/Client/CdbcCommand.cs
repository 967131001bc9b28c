// Stand-in for Cdbc.Data.Client.CdbcCommand. A command runs only on an open connection, and the
// stand-in connection never opens, so every Execute call fails.
using System;
using System.Data;
using System.Data.Common;

namespace Cdbc.Data.Client
{
    public sealed class CdbcCommand : DbCommand
    {
        private readonly CdbcParameterCollection parameters = new CdbcParameterCollection();

        public CdbcCommand(string commandText, CdbcConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new CdbcConnection Connection { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (CdbcConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection => parameters;

        // No transaction can exist: it would need an open connection.
        protected override DbTransaction DbTransaction { get; set; }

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
            return new CdbcParameter();
        }

        private InvalidOperationException NoOpenConnection()
        {
            return Connection == null
                ? new InvalidOperationException("Connection property has not been initialized")
                : CdbcConnection.NotOpen();
        }
    }
}
