/*
 * Holds delimited-text options for spreadsheet data: delimiter, quote, encoding name (UTF-8 by
 * default) and a header flag, along with a sheet number, an output sheet name and a start row.
 * Delimiter, Quote and FileEncoding turn the stored text into usable values in the same way as
 * CsvSetting. CsvConfig packs these values, the header flag and a quoting rule into a new
 * invariant-culture CsvConfiguration each time it is read.
 */
using System;
using CsvHelper.Configuration;
using System.Globalization;

namespace DataIntegratorCommon.Setting
{
    public class ExcelSetting: FileStorageBaseSetting
    {
        public const string CSV_DISPLAY_Delimiter_TAB = "TAB";
        public const string CSV_DISPLAY_Delimiter_Comma = ",";
        public const string CSV_DISPLAY_Quote_None = "NONE";
        public const string CSV_DISPLAY_Quote_SingleQuote = "'";
        public const string CSV_DISPLAY_Quote_DoubleQuote = "\"";
        // ***********************************************
        // Csv設定
        // ***********************************************
        public string CsvDelimiter { get; set; }  // デリミタ
        public string CsvQuote { get; set; }       // クオーテーション
        public string EncodingName { get; set; } = "UTF-8";
        public bool UseHeaderRow { get; set; } = true;
        public int SheetIndex { get; set; } = 1;  // シート番号（1始まり）
        public string SaveSheetName { get; set; }  // 出力シート名
        public int StartRow { get; set; } = 1;    // データの開始行（1始まり）
        public string Delimiter
        {
            get
            {
                if (CsvDelimiter == CSV_DISPLAY_Delimiter_TAB)
                {
                    return "\t"; // タブ
                }
                return CsvDelimiter;
            }
        }
        public char Quote
        {
            get
            {
                if (CsvQuote == CSV_DISPLAY_Quote_None)
                {
                    return '\0';
                }

                // Throws for null or for any value that is not exactly one character.
                return Convert.ToChar(CsvQuote);
            }
        }

        /// <summary>
        /// False only for exactly "NONE"; any other value, including null or empty, turns quoting
        /// on.
        /// </summary>
        public bool ShouldQuote
        {
            get
            {
                if (CsvQuote == CSV_DISPLAY_Quote_None)
                {
                    return false;
                }

                return true;
            }
        }

        public System.Text.Encoding FileEncoding
        {
            get
            {
                return System.Text.Encoding.GetEncoding(EncodingName);
            }
        }

        public CsvConfiguration CsvConfig
        {
            get
            {
                var csvConfiguration = new CsvConfiguration(CultureInfo.InvariantCulture);
                csvConfiguration.HasHeaderRecord = UseHeaderRow;
                csvConfiguration.Delimiter = this.Delimiter;
                csvConfiguration.Quote = this.Quote;
                // The callback ignores its context and returns the same flag for every field, so
                // output quotes either all fields or none; because it captures this object, the
                // flag is read when the callback runs, not when CsvConfig is built.
                csvConfiguration.ShouldQuote = (context) => ShouldQuote;
                csvConfiguration.Encoding = this.FileEncoding;

                return csvConfiguration;
            }
        }

        public ExcelSetting Clone()
        {
            return (ExcelSetting)this.MemberwiseClone();
        }

    }

}
