/*
 * Pairs a connection ID with a list of TableInfo entries; TableList is a public field that starts
 * empty, and both display and value texts are the ID.
 */
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Common;

using System.Collections.Generic;

namespace DataIntegratorCommon.Setting
{
    public class ConnectionTableList: GardetraSettings
    {
        public string ConnectionID { get; set; }
        public List<TableInfo> TableList = new List<TableInfo>();

        public override string GetDisplayText()
        {
            return ConnectionID;
        }

        public override string GetValueText()
        {
            return ConnectionID;
        }


    }

}
