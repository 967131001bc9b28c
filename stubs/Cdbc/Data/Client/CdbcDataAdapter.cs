// Stand-in for Cdbc.Data.Client.CdbcDataAdapter. Fill, FillSchema and Update come from
// DbDataAdapter (StandInDataAdapter); the multi-command queue runs selects and updates in one go.
// Every path opens the command's connection, which fails with CdbcException.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using StandIn;

namespace Cdbc.Data.Client
{
    public sealed class CdbcDataAdapter : StandInDataAdapter<CdbcCommand>
    {
        // Queued commands in order; true marks an update (non-query), false a select.
        private readonly List<KeyValuePair<CdbcCommand, bool>> multiCommands = new List<KeyValuePair<CdbcCommand, bool>>();

        public CdbcDataAdapter()
        {
        }

        public CdbcDataAdapter(CdbcCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public void AddMultiSelectCommand(CdbcCommand command)
        {
            multiCommands.Add(new KeyValuePair<CdbcCommand, bool>(command, false));
        }

        public void AddMultiUpdateCommand(CdbcCommand command)
        {
            multiCommands.Add(new KeyValuePair<CdbcCommand, bool>(command, true));
        }

        /// <summary>
        /// Runs the queued commands in queue order: a select fills its rows into dataSet, an update
        /// runs as a non-query. Returns one count per command, in queue order: rows filled or rows
        /// affected. Connections opened here are closed afterwards.
        /// </summary>
        public int[] MultiFillWithUpdate(DataSet dataSet)
        {
            var results = new int[multiCommands.Count];
            var openedHere = new List<DbConnection>();
            try
            {
                for (int i = 0; i < multiCommands.Count; i++)
                {
                    CdbcCommand command = multiCommands[i].Key;
                    if (command.Connection.State != ConnectionState.Open)
                    {
                        command.Connection.Open();
                        openedHere.Add(command.Connection);
                    }

                    if (multiCommands[i].Value)
                    {
                        results[i] = command.ExecuteNonQuery();
                    }
                    else
                    {
                        results[i] = new CdbcDataAdapter(command).Fill(dataSet);
                    }
                }
            }
            finally
            {
                foreach (DbConnection connection in openedHere)
                {
                    connection.Close();
                }
            }
            return results;
        }
    }
}
