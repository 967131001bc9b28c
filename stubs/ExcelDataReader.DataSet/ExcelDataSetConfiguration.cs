// Replacement for ExcelDataReader.DataSet's ExcelDataSetConfiguration (that package is not served
// here): which sheets AsDataSet reads and how each becomes a table.
using System;

namespace ExcelDataReader
{
    public class ExcelDataSetConfiguration
    {
        /// <summary>
        /// Gives the table settings of the sheet the reader is on. Null, or a null result, reads the
        /// sheet without a header row.
        /// </summary>
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }

        /// <summary>
        /// Called with the reader on a sheet and the sheet's 0-based index; the sheet is read only
        /// when it returns true. Null reads every sheet.
        /// </summary>
        public Func<IExcelDataReader, int, bool> FilterSheet { get; set; }
    }
}
