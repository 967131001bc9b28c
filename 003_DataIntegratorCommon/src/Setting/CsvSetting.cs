/*
 * Turns stored delimited-text choices, each kept as display text, into the values CsvHelper needs.
 * Delimiter maps "TAB" to a tab character, Quote maps "NONE" to '\0', and CsvEncoding resolves the
 * encoding name. CsvConfig combines all three into a new invariant-culture CsvConfiguration on
 * every read, so it reflects the settings at that moment.
 */
using System;
using System.Text;
using CsvHelper.Configuration;
using System.Globalization;

namespace DataIntegratorCommon.Setting
{
    public class CsvSetting: FileStorageBaseSetting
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
        public string CsvEncodingName { get; set; } //文字コード Shift_JIS　ｼﾌﾄｼﾞｺｰﾄﾞ UTF-8 utf8
        /// <summary>
        /// Any value other than exactly "TAB" passes through unchanged, so a comma is stored and
        /// used as ","; null stays null.
        /// </summary>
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
        /// <summary>
        /// The comparison is case-sensitive, and Convert.ToChar needs exactly one character: null
        /// throws ArgumentNullException, and "none" or any longer text throws FormatException.
        /// </summary>
        public char Quote
        {
            get
            {
                if(CsvQuote == CSV_DISPLAY_Quote_None)
                {
                    return '\0';
                }

                return Convert.ToChar(CsvQuote);
            }
        }
        /// <summary>
        /// An unknown or null name makes Encoding.GetEncoding throw when this is read.
        /// </summary>
        public System.Text.Encoding CsvEncoding
        {
            get
            {
                return System.Text.Encoding.GetEncoding(CsvEncodingName);
            }
        }
    
        public CsvConfiguration CsvConfig
        {
            get
            {
                var csvConfiguration = new CsvConfiguration(CultureInfo.InvariantCulture);
                csvConfiguration.Delimiter = this.Delimiter;
                csvConfiguration.Quote = this.Quote;
                csvConfiguration.Encoding = this.CsvEncoding;
                return csvConfiguration;
            }
        }

        public CsvSetting Clone()
        {
            return (CsvSetting)this.MemberwiseClone();
        }
    }

}
