// Replacement for ExcelDataReader.DataSet's AsDataSet extension (that package is not served here).
// It reads the sheets of an IExcelDataReader from the served ExcelDataReader package into DataTables.
using System;
using System.Collections.Generic;
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        private const string EmptyColumnNamePrefix = "Column";

        /// <summary>
        /// Reads every sheet that FilterSheet lets through into a table named after the sheet,
        /// starting from the reader's current sheet.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
        {
            configuration = configuration ?? new ExcelDataSetConfiguration();
            var result = new DataSet();
            int sheetIndex = 0;
            do
            {
                if (configuration.FilterSheet == null || configuration.FilterSheet(self, sheetIndex))
                {
                    var tableConfiguration = configuration.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
                    result.Tables.Add(ReadTable(self, tableConfiguration));
                }
                sheetIndex++;
            }
            while (self.NextResult());

            return result;
        }

        /// <summary>
        /// The columns come from the first row read (the header row, or the first row of data).
        /// Empty rows at the end of the sheet are dropped; empty rows between data rows are kept.
        /// A column whose values are all of one type gets that type, otherwise object.
        /// </summary>
        private static DataTable ReadTable(IExcelDataReader self, ExcelDataTableConfiguration configuration)
        {
            var names = new List<string>();
            var rows = new List<object[]>();
            int pendingEmptyRows = 0;
            bool first = true;

            while (self.Read())
            {
                if (first)
                {
                    first = false;
                    if (configuration.UseHeaderRow && configuration.ReadHeaderRow != null)
                    {
                        configuration.ReadHeaderRow(self);
                    }
                    for (int i = 0; i < self.FieldCount; i++)
                    {
                        names.Add(configuration.UseHeaderRow ? Convert.ToString(self.GetValue(i)) : null);
                    }
                    if (configuration.UseHeaderRow)
                    {
                        continue;
                    }
                }

                if (configuration.FilterRow != null && !configuration.FilterRow(self))
                {
                    continue;
                }

                var values = new object[names.Count];
                bool empty = true;
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = i < self.FieldCount ? self.GetValue(i) ?? DBNull.Value : DBNull.Value;
                    empty &= values[i] == DBNull.Value;
                }
                if (empty)
                {
                    pendingEmptyRows++;
                    continue;
                }
                for (; pendingEmptyRows > 0; pendingEmptyRows--)
                {
                    rows.Add(EmptyRow(names.Count));
                }
                rows.Add(values);
            }

            var table = new DataTable(self.Name);
            for (int i = 0; i < names.Count; i++)
            {
                string name = string.IsNullOrEmpty(names[i]) ? EmptyColumnNamePrefix + i : names[i];
                table.Columns.Add(new DataColumn(UniqueColumnName(table, name), ColumnType(rows, i)) { Caption = name });
            }
            table.BeginLoadData();
            foreach (object[] values in rows)
            {
                table.Rows.Add(values);
            }
            table.EndLoadData();
            return table;
        }

        private static object[] EmptyRow(int count)
        {
            var values = new object[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = DBNull.Value;
            }
            return values;
        }

        private static Type ColumnType(List<object[]> rows, int column)
        {
            Type type = null;
            foreach (object[] values in rows)
            {
                if (values[column] == DBNull.Value)
                {
                    continue;
                }
                if (type == null)
                {
                    type = values[column].GetType();
                }
                else if (type != values[column].GetType())
                {
                    return typeof(object);
                }
            }
            return type ?? typeof(object);
        }

        // A repeated header name gets "_1", "_2", ... appended.
        private static string UniqueColumnName(DataTable table, string name)
        {
            string unique = name;
            for (int n = 1; table.Columns.Contains(unique); n++)
            {
                unique = name + "_" + n;
            }
            return unique;
        }
    }
}
