// Replacement for ExcelDataReader.DataSet's ExcelDataTableConfiguration (that package is not served
// here): how AsDataSet turns one sheet into a DataTable.
using System;

namespace ExcelDataReader
{
    public class ExcelDataTableConfiguration
    {
        /// <summary>
        /// Takes the column names from the header row; otherwise the columns are named Column0,
        /// Column1, ... and every row is data.
        /// </summary>
        public bool UseHeaderRow { get; set; }

        /// <summary>
        /// With UseHeaderRow: called with the reader on the sheet's first row; each Read() it makes
        /// moves the header one row down. Null takes the first row as the header.
        /// </summary>
        public Action<IExcelDataReader> ReadHeaderRow { get; set; }

        /// <summary>
        /// Called with the reader on each data row (Depth is its 0-based row number); the row is kept
        /// only when it returns true. Null keeps every row.
        /// </summary>
        public Func<IExcelDataReader, bool> FilterRow { get; set; }
    }
}
