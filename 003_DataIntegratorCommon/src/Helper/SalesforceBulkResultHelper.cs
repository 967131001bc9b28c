using System;

namespace DataIntegratorCommon.Helper
{
    /// <summary>
    /// This static class provides helper methods for processing Salesforce Bulk API results.
    /// </summary>
    public static class SalesforceBulkResultHelper
    {
        #region Count CSV data rows

        /// <summary>
        /// This method counts data rows in a CSV string,
        /// excluding the header row.
        /// </summary>
        /// <param name="csv">
        /// The CSV content as a string.
        /// </param>
        /// <returns>
        /// The number of data rows, or 0 if the string is empty or has only a header.
        /// </returns>
        public static int CountCsvDataRows(string csv)
        {
            if (string.IsNullOrWhiteSpace(csv))
                return 0;

            // This line splits the CSV content into lines, handling both LF and CRLF endings.
            string[] lines = csv.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            // This line subtracts 1 to exclude the header row from the count.
            if (lines.Length <= 1)
                return 0;

            // RemoveEmptyEntries drops zero-length lines, so a trailing line break is not counted.
            // For example, "Id\r\nA\r\nB\r\n" splits into 3 lines and returns 2. A line holding
            // only spaces is still counted.
            return lines.Length - 1;
        }

        #endregion
    }
}
