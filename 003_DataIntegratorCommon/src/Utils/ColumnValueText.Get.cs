using System.Globalization;

namespace DataIntegratorCommon.Utils
{
    public static partial class ColumnValueText
    {
        /// <summary>
        /// Returns the text for key in the current UI language (Japanese for any "ja" culture,
        /// English otherwise), formatted with args when any are given. A key without a text gives
        /// the key itself; for an enum key "Type.Member" that is the member name.
        /// </summary>
        public static string Get(string key, params object[] args)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out var pair))
                text = Japanese ? pair[0] : pair[1];
            else
                text = key == null ? "" : key.Substring(key.LastIndexOf('.') + 1);
            return args == null || args.Length == 0
                ? text
                : string.Format(CultureInfo.CurrentCulture, text, args);
        }
    }
}
