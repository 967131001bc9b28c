using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// Cung cấp các tiện ích để làm việc với tham số trong truy vấn SQL,
    /// bao gồm trích xuất bind variables và ánh xạ kiểu dữ liệu theo từng provider.
    /// </summary>
    public class DatabaseParameterUtils
    {
        #region TypeMap
        /// <summary>
        /// Bản đồ ánh xạ kiểu dữ liệu cho Microsoft SQL Server.
        /// </summary>
        /// <remarks>
        /// Dictionary ánh xạ đối tượng kiểu SqlDbType tương ứng,
        /// không phân biệt hoa/thường (OrdinalIgnoreCase).
        /// </remarks>
        public static readonly Dictionary<string, SqlDbType> SqlServerTypeMap = new(StringComparer.OrdinalIgnoreCase)
    {
        { "SqlDbType.BigInt", SqlDbType.BigInt },
        { "SqlDbType.Bit", SqlDbType.Bit },
        { "SqlDbType.Decimal", SqlDbType.Decimal },
        { "SqlDbType.Float", SqlDbType.Float },
        { "SqlDbType.Int", SqlDbType.Int },
        { "SqlDbType.Money", SqlDbType.Money },
        { "SqlDbType.Real", SqlDbType.Real },
        { "SqlDbType.SmallInt", SqlDbType.SmallInt },
        { "SqlDbType.SmallMoney", SqlDbType.SmallMoney },
        { "SqlDbType.TinyInt", SqlDbType.TinyInt },
        { "SqlDbType.Char", SqlDbType.Char },
        { "SqlDbType.NChar", SqlDbType.NChar },
        { "SqlDbType.NText", SqlDbType.NText },
        { "SqlDbType.NVarChar", SqlDbType.NVarChar },
        { "SqlDbType.Text", SqlDbType.Text },
        { "SqlDbType.VarChar", SqlDbType.VarChar },
        { "SqlDbType.Date", SqlDbType.Date },
        { "SqlDbType.Time", SqlDbType.Time },
        { "SqlDbType.DateTime", SqlDbType.DateTime },
        { "SqlDbType.SmallDateTime", SqlDbType.SmallDateTime },
        { "SqlDbType.DateTime2", SqlDbType.DateTime2 },
        { "SqlDbType.DateTimeOffset", SqlDbType.DateTimeOffset },
        { "SqlDbType.Xml", SqlDbType.Xml }
    };

        /// <summary>
        /// Bản đồ ánh xạ kiểu dữ liệu cho Oracle Database.
        /// </summary>
        /// <remarks>
        /// Dictionary ánh xạ đối tượng kiểu OracleDbType tương ứng,
        /// không phân biệt hoa/thường (OrdinalIgnoreCase).
        /// </remarks>
        public static readonly Dictionary<string, Oracle.ManagedDataAccess.Client.OracleDbType> OracleTypeMap = new(StringComparer.OrdinalIgnoreCase)
    {
        { "OracleDbType.Int16", Oracle.ManagedDataAccess.Client.OracleDbType.Int16 },
        { "OracleDbType.Int32", Oracle.ManagedDataAccess.Client.OracleDbType.Int32 },
        { "OracleDbType.Int64", Oracle.ManagedDataAccess.Client.OracleDbType.Int64 },
        { "OracleDbType.Decimal", Oracle.ManagedDataAccess.Client.OracleDbType.Decimal },
        { "OracleDbType.Double", Oracle.ManagedDataAccess.Client.OracleDbType.Double },
        { "OracleDbType.Single", Oracle.ManagedDataAccess.Client.OracleDbType.Single },
        { "OracleDbType.Char", Oracle.ManagedDataAccess.Client.OracleDbType.Char },
        { "OracleDbType.NChar", Oracle.ManagedDataAccess.Client.OracleDbType.NChar },
        { "OracleDbType.NVarchar2", Oracle.ManagedDataAccess.Client.OracleDbType.NVarchar2 },
        { "OracleDbType.Varchar2", Oracle.ManagedDataAccess.Client.OracleDbType.Varchar2 },
        { "OracleDbType.Date", Oracle.ManagedDataAccess.Client.OracleDbType.Date },
        { "OracleDbType.TimeStamp", Oracle.ManagedDataAccess.Client.OracleDbType.TimeStamp },
        { "OracleDbType.TimeStampLTZ", Oracle.ManagedDataAccess.Client.OracleDbType.TimeStampLTZ },
        { "OracleDbType.TimeStampTZ", Oracle.ManagedDataAccess.Client.OracleDbType.TimeStampTZ },
        { "OracleDbType.XmlType", Oracle.ManagedDataAccess.Client.OracleDbType.XmlType }
    };

        /// <summary>
        /// Bản đồ ánh xạ kiểu dữ liệu cho PostgreSQL.
        /// </summary>
        /// <remarks>
        /// Dictionary ánh xạ đối tượng kiểu NpgsqlDbType tương ứng,
        /// không phân biệt hoa/thường (OrdinalIgnoreCase).
        /// </remarks>
        public static readonly Dictionary<string, NpgsqlTypes.NpgsqlDbType> PostgreTypeMap = new(StringComparer.OrdinalIgnoreCase)
    {
        { "NpgsqlDbType.Smallint", NpgsqlTypes.NpgsqlDbType.Smallint },
        { "NpgsqlDbType.Integer", NpgsqlTypes.NpgsqlDbType.Integer },
        { "NpgsqlDbType.Bigint", NpgsqlTypes.NpgsqlDbType.Bigint },
        { "NpgsqlDbType.Numeric", NpgsqlTypes.NpgsqlDbType.Numeric },
        { "NpgsqlDbType.Money", NpgsqlTypes.NpgsqlDbType.Money },
        { "NpgsqlDbType.Real", NpgsqlTypes.NpgsqlDbType.Real },
        { "NpgsqlDbType.Double", NpgsqlTypes.NpgsqlDbType.Double },
        { "NpgsqlDbType.Boolean", NpgsqlTypes.NpgsqlDbType.Boolean },
        { "NpgsqlDbType.Char", NpgsqlTypes.NpgsqlDbType.Char },
        { "NpgsqlDbType.Varchar", NpgsqlTypes.NpgsqlDbType.Varchar },
        { "NpgsqlDbType.Text", NpgsqlTypes.NpgsqlDbType.Text },
        { "NpgsqlDbType.Date", NpgsqlTypes.NpgsqlDbType.Date },
        { "NpgsqlDbType.Time", NpgsqlTypes.NpgsqlDbType.Time },
        { "NpgsqlDbType.Timestamp", NpgsqlTypes.NpgsqlDbType.Timestamp },
        { "NpgsqlDbType.TimestampTz", NpgsqlTypes.NpgsqlDbType.TimestampTz },
        { "NpgsqlDbType.Xml", NpgsqlTypes.NpgsqlDbType.Xml }
    };

        /// <summary>
        /// Bản đồ ánh xạ kiểu dữ liệu cho MySQL.
        /// </summary>
        /// <remarks>
        /// Dictionary ánh xạ đối tượng kiểu MySqlDbType tương ứng,
        /// không phân biệt hoa/thường (OrdinalIgnoreCase).
        /// </remarks>
        public static readonly Dictionary<string, MySql.Data.MySqlClient.MySqlDbType> MySqlTypeMap = new(StringComparer.OrdinalIgnoreCase)
    {
        { "MySqlDbType.Byte", MySql.Data.MySqlClient.MySqlDbType.Byte },
        { "MySqlDbType.Int16", MySql.Data.MySqlClient.MySqlDbType.Int16 },
        { "MySqlDbType.Int24", MySql.Data.MySqlClient.MySqlDbType.Int24 },
        { "MySqlDbType.Int32", MySql.Data.MySqlClient.MySqlDbType.Int32 },
        { "MySqlDbType.Int64", MySql.Data.MySqlClient.MySqlDbType.Int64 },
        { "MySqlDbType.Decimal", MySql.Data.MySqlClient.MySqlDbType.Decimal },
        { "MySqlDbType.Float", MySql.Data.MySqlClient.MySqlDbType.Float },
        { "MySqlDbType.Double", MySql.Data.MySqlClient.MySqlDbType.Double },
        { "MySqlDbType.String", MySql.Data.MySqlClient.MySqlDbType.String },
        { "MySqlDbType.VarChar", MySql.Data.MySqlClient.MySqlDbType.VarChar },
        { "MySqlDbType.Text", MySql.Data.MySqlClient.MySqlDbType.Text },
        { "MySqlDbType.TinyText", MySql.Data.MySqlClient.MySqlDbType.TinyText },
        { "MySqlDbType.LongText", MySql.Data.MySqlClient.MySqlDbType.LongText },
        { "MySqlDbType.Date", MySql.Data.MySqlClient.MySqlDbType.Date },
        { "MySqlDbType.Newdate", MySql.Data.MySqlClient.MySqlDbType.Newdate },
        { "MySqlDbType.DateTime", MySql.Data.MySqlClient.MySqlDbType.DateTime },
        { "MySqlDbType.Timestamp", MySql.Data.MySqlClient.MySqlDbType.Timestamp },
        { "MySqlDbType.Time", MySql.Data.MySqlClient.MySqlDbType.Time },
        { "MySqlDbType.Year", MySql.Data.MySqlClient.MySqlDbType.Year }
    };

        /// <summary>
        /// Bản đồ ánh xạ kiểu dữ liệu cho IBM DB2.
        /// </summary>
        /// <remarks>
        /// Dictionary ánh xạ đối tượng kiểu DB2Type tương ứng,
        /// không phân biệt hoa/thường (OrdinalIgnoreCase).
        /// </remarks>
        public static readonly Dictionary<string, IBM.Data.DB2.DB2Type> DB2TypeMap = new(StringComparer.OrdinalIgnoreCase)
    {
        { "DB2Type.SmallInt", IBM.Data.DB2.DB2Type.SmallInt },
        { "DB2Type.Integer", IBM.Data.DB2.DB2Type.Integer },
        { "DB2Type.BigInt", IBM.Data.DB2.DB2Type.BigInt },
        { "DB2Type.Decimal", IBM.Data.DB2.DB2Type.Decimal },
        { "DB2Type.Double", IBM.Data.DB2.DB2Type.Double },
        { "DB2Type.Real", IBM.Data.DB2.DB2Type.Real },
        { "DB2Type.Char", IBM.Data.DB2.DB2Type.Char },
        { "DB2Type.VarChar", IBM.Data.DB2.DB2Type.VarChar },
        { "DB2Type.Date", IBM.Data.DB2.DB2Type.Date },
        { "DB2Type.Time", IBM.Data.DB2.DB2Type.Time },
        { "DB2Type.Timestamp", IBM.Data.DB2.DB2Type.Timestamp },
        { "DB2Type.Xml", IBM.Data.DB2.DB2Type.Xml }
    };

        /// <summary>
        /// Bản đồ ánh xạ kiểu dữ liệu cho ODBC.
        /// </summary>
        /// <remarks>
        /// Dictionary ánh xạ đối tượng kiểu OdbcType tương ứng,
        /// không phân biệt hoa/thường (OrdinalIgnoreCase).
        /// </remarks>
        public static readonly Dictionary<string, System.Data.Odbc.OdbcType> OdbcTypeMap = new(StringComparer.OrdinalIgnoreCase)
    {
        { "OdbcType.SmallInt", System.Data.Odbc.OdbcType.SmallInt },
        { "OdbcType.Int", System.Data.Odbc.OdbcType.Int },
        { "OdbcType.BigInt", System.Data.Odbc.OdbcType.BigInt },
        { "OdbcType.Decimal", System.Data.Odbc.OdbcType.Decimal },
        { "OdbcType.Numeric", System.Data.Odbc.OdbcType.Numeric },
        { "OdbcType.Real", System.Data.Odbc.OdbcType.Real },
        { "OdbcType.Double", System.Data.Odbc.OdbcType.Double },
        { "OdbcType.Bit", System.Data.Odbc.OdbcType.Bit },
        { "OdbcType.Char", System.Data.Odbc.OdbcType.Char },
        { "OdbcType.VarChar", System.Data.Odbc.OdbcType.VarChar },
        { "OdbcType.NChar", System.Data.Odbc.OdbcType.NChar },
        { "OdbcType.NVarChar", System.Data.Odbc.OdbcType.NVarChar },
        { "OdbcType.Date", System.Data.Odbc.OdbcType.Date },
        { "OdbcType.Time", System.Data.Odbc.OdbcType.Time },
        { "OdbcType.Timestamp", System.Data.Odbc.OdbcType.Timestamp }
    };
        #endregion TypeMap
        #region Functions
        /// <summary>
        /// Extracts bind variables from an SQL statement, supporting multiple database types.
        /// Automatically removes string literals and comments before extraction to avoid incorrect detections.
        /// </summary>
        /// <param name="sql">The SQL statement containing bind variables.</param>
        /// <param name="dbType">The database type to determine the parameter syntax.</param>
        /// <returns>A list of <see cref="BindParameterSetting"/> found in the SQL statement.</returns>
        public static List<BindParameterSetting> ExtractBindVariables(string sql, CommonEnums.DatabaseType dbType)
        {
            // Always returns a list, never null; blank SQL gives an empty list.
            var result = new List<BindParameterSetting>();
            if (string.IsNullOrWhiteSpace(sql)) return result;

            // Remove literals/comments to avoid mis-detecting tokens inside them
            string cleaned = StripSqlLiteralsAndComments(sql, dbType);

            // Names are compared case-sensitively, so :Id and :ID are both kept as separate
            // entries, while repeats of the same spelling are added only once.
            bool isAdd(BindParameterSetting p, List<BindParameterSetting> list)
            {
                return !list.Any(param => param.ParameterName == p.ParameterName);
            }

            // ORACLE: dùng dấu :name
            if (dbType == CommonEnums.DatabaseType.Oracle)
            {
                // The lookbehind rejects a colon preceded by another colon, so casts like x::int
                // are not read as parameter :int. Matches come back in order of first appearance,
                // which IsParameterChanged relies on.
                var matches = Regex.Matches(cleaned, @"(?<!:):([a-zA-Z_][\w]*)", RegexOptions.IgnoreCase);
                foreach (Match item in matches)
                {
                    string paramName = $":{item.Groups[1].Value}";
                    if (isAdd(new BindParameterSetting() { ParameterName = paramName }, result)) result.Add(new BindParameterSetting() { ParameterName = paramName });
                }
            }
            // DB2 appears in both this branch and the '?' branch below. For DB2, named @
            // parameters come first in the list, then the positional ones.
            if (dbType == CommonEnums.DatabaseType.SQLServer || dbType == CommonEnums.DatabaseType.MySQL || dbType == CommonEnums.DatabaseType.PostgreSQL || dbType == CommonEnums.DatabaseType.DB2)
            {
                // The lookbehind skips @@ tokens such as @@ROWCOUNT, so only single-@ names are
                // taken.
                var matches = Regex.Matches(cleaned, @"(?<!@)@([a-zA-Z_][\w]*)", RegexOptions.IgnoreCase);
                foreach (Match item in matches)
                {
                    string paramName = $"@{item.Groups[1].Value}";
                    if (isAdd(new BindParameterSetting() { ParameterName = paramName }, result)) result.Add(new BindParameterSetting() { ParameterName = paramName });
                }
            }

            // ODBC: dùng dấu ?
            if (dbType == CommonEnums.DatabaseType.ODBC || dbType == CommonEnums.DatabaseType.DB2)
            {
                // Positional markers are not deduplicated: each '?' yields its own entry, named by
                // 1-based position. For example, "a=? and b=?" gives ?1 and ?2.
                var matches = Regex.Matches(cleaned, @"\?(?!\w)");
                for (int i = 0; i < matches.Count; i++)
                {
                    string paramName = $"?{i + 1}";
                    result.Add(new BindParameterSetting() { ParameterName = paramName });
                }
            }

            return result;
        }

        /// <summary>
        /// Extracts bind variables and synchronizes them with an existing parameter mapping list.
        /// </summary>
        /// <param name="sql">The SQL statement containing bind variables.</param>
        /// <param name="paraMappings">Existing parameter mappings from another configuration section.</param>
        /// <param name="dbType">The database type to determine the parameter syntax.</param>
        /// <returns>
        /// A new list of <see cref="BindParameterSetting"/> based on detected bind variables if changed;
        /// otherwise, returns the existing <paramref name="paraMappings"/> list.
        /// </returns>
        public static List<BindParameterSetting> ExtractParameters(string sql, List<BindParameterSetting> paraMappings, CommonEnums.DatabaseType dbType)
        {
            // An existing mapping list is kept as is, with its other settings, when the names
            // match in order. On any difference it is replaced by bare entries holding only names,
            // so earlier settings for those parameters are dropped.
            List<BindParameterSetting> objectParams = ExtractBindVariables(sql, dbType);
            if (IsParameterChanged(objectParams, paraMappings))
            {
                var newParaMappings = new List<BindParameterSetting>();
                foreach (var item in objectParams)
                {
                    newParaMappings.Add(new BindParameterSetting() { ParameterName = item.ParameterName });
                }
                return newParaMappings;
            }
            return paraMappings;
        }

        /// <summary>
        /// Determines whether the number or names of bind variables have changed.
        /// </summary>
        /// <param name="bindVars">List of bind variables extracted from SQL.</param>
        /// <param name="paraMapping">Existing parameter mapping list.</param>
        /// <returns><c>true</c> if the bind variables are different; otherwise, <c>false</c>.</returns>
        public static bool IsParameterChanged(List<BindParameterSetting> bindVars, List<BindParameterSetting> paraMapping)
        {
            //check count changed
            if (bindVars.Count != paraMapping.Count) return true;

            // The comparison is positional and case-insensitive: the same names in a different
            // order count as a change, and :ID vs :id does not.
            for (int i = 0; i < bindVars.Count; i++)
            {
                // Both lists are indexed up to bindVars.Count; the count check above guarantees
                // paraMapping is at least that long.
                if (!string.Equals(bindVars[i].ParameterName, paraMapping[i].ParameterName, StringComparison.OrdinalIgnoreCase))
                    return true; // found different
            }
            return false; // same name
        }


        public static bool IsTableMappingParameterChanged(TableMappingSetting _TableMappingSetting, CommonEnums.DatabaseType DbTypeFrom)
        {
            string sql = string.Empty;
            // Any other select mode leaves sql empty. The extraction then yields no parameters, so
            // this reports a change whenever mappings exist.
            if (_TableMappingSetting.SelectMode == CommonEnums.SelectTableMode.Table)
                sql = _TableMappingSetting.TableFilterFrom;
            else if (_TableMappingSetting.SelectMode == CommonEnums.SelectTableMode.CustomeSql)
                sql = _TableMappingSetting.CustomSqlFrom;

            return IsParameterChanged(DatabaseParameterUtils.ExtractBindVariables(sql, DbTypeFrom),
                                       _TableMappingSetting.ParameterMappings);

        }

        /// <summary>
        /// Determines whether the given SQL statement contains any bind variables 
        /// based on the specified database type and placeholder syntax.
        /// </summary>
        /// <param name="sql">The SQL statement to check.</param>
        /// <param name="dbType">The type of database (e.g., SQLServer, Oracle, MySQL, etc.).</param>
        /// <returns>
        /// <c>true</c> if the SQL contains valid bind variables for the specified database type; 
        /// otherwise, <c>false</c>.
        /// </returns>
        public static bool HasBindVariables(string sql, CommonEnums.DatabaseType dbType)
        {
            if (string.IsNullOrWhiteSpace(sql))
                return false;

            // Remove literals/comments to avoid mis-detecting tokens inside them
            string cleaned = StripSqlLiteralsAndComments(sql, dbType);

            string sqlPattern ;
            switch (dbType)
            {
                case CommonEnums.DatabaseType.Oracle:
                    // Oracle dùng dấu :name
                    sqlPattern = @"(?<!:):[a-zA-Z_][a-zA-Z0-9_]*";
                    break;

                case CommonEnums.DatabaseType.MySQL:
                case CommonEnums.DatabaseType.SQLServer:
                case CommonEnums.DatabaseType.PostgreSQL:
                    // SQL Server, MySQL, PostgreSQL dùng @name
                    sqlPattern = @"(?<!@)@[a-zA-Z_][a-zA-Z0-9_]*";
                    break;

                case CommonEnums.DatabaseType.ODBC:
                    // ODBC dùng dấu ?
                    sqlPattern = @"\?(?!\w)";
                    break;
                case CommonEnums.DatabaseType.DB2:
                    // DB2 dùng @name hoặc dấu ?
                    sqlPattern = @"((?<!@)@[a-zA-Z_][a-zA-Z0-9_]*)|(\?(?!\w))";
                    break;
                // Database types with no known placeholder syntax are reported as having no
                // parameters rather than throwing.
                default:
                    return false;
            }

            // The search runs on the cleaned text, so markers inside quotes, comments or dollar
            // strings never count.
            return Regex.IsMatch(cleaned, sqlPattern, RegexOptions.IgnoreCase);
        }


        /// <summary>
        /// Removes all string literals (single quotes), quoted identifiers (double quotes),
        /// and both block (/* ... */) and line (--, and # for MySQL) comments from a SQL statement, 
        /// while preserving the original structure and whitespace alignment.
        /// </summary>
        /// <param name="sql">The original SQL statement to clean.</param>
        /// <param name="dbType">The database type; only MySQL reads '#' as a line comment.</param>
        /// <returns>
        /// A string where all literals and comments are replaced with spaces (or preserved newlines for line comments),
        /// ensuring the SQL remains identical in length and safe for bind variable extraction.
        /// </returns>
        private static string StripSqlLiteralsAndComments(string sql, CommonEnums.DatabaseType dbType)
        {
            // Null or empty input is returned as is; both callers already return early on blank
            // SQL.
            if (string.IsNullOrEmpty(sql)) return sql;

            var sb = new StringBuilder(sql.Length);
            bool inString = false;       // single-quoted string: 'abc'
            bool inDoubleQuoted = false; // double-quoted identifier: "abc"
            bool inLineComment = false;  // dùng cho: -- or #
            bool inBlockComment = false; // dùng cho: /* */
            bool inQuotedString = false; // Oracle style: q'[...]'
            char quoteEnd = '\0';        // kết thúc chuỗi q'[
            bool inDollarString = false; // cho PostgreSQL $$...$$ hoặc $tag$...$tag$
            string dollarTag = null;     // lưu tag $tag$

            // Single pass over the text with one state flag per construct; at most one flag is set
            // at a time, and each branch below handles its state and continues. Every input char
            // produces exactly one output char, so indexes in the cleaned text line up with the
            // original.
            for (int i = 0, len = sql.Length; i < len; i++)
            {
                char ch = sql[i];
                char next = (i + 1 < len) ? sql[i + 1] : '\0';

                // === Nếu đang ở trong string hoặc comment ===
                if (inString)
                {
                    sb.Append(' ');
                    // single quote escape: '' -> '
                    if (ch == '\'' && next == '\'')
                    {
                        sb.Append(' ');
                        i++;
                        continue;
                    }
                    if (ch == '\'') inString = false;
                    continue;
                }

                if (inDoubleQuoted)
                {
                    sb.Append(' ');
                    if (ch == '"') inDoubleQuoted = false;
                    continue;
                }

                if (inLineComment)
                {
                    // The line break itself is kept so line structure survives. If the comment
                    // runs to the end of the text, the state simply never closes.
                    if (ch == '\n' || ch == '\r')
                    {
                        inLineComment = false;
                        sb.Append(ch);
                    }
                    else
                        sb.Append(' ');
                    continue;
                }

                if (inBlockComment)
                {
                    sb.Append(' ');
                    if (ch == '*' && next == '/')
                    {
                        sb.Append(' ');
                        i++;
                        inBlockComment = false;
                    }
                    continue;
                }

                if (inQuotedString)
                {
                    sb.Append(' ');
                    // The string ends only when the closing delimiter is followed by a quote. A
                    // lone ']' or a lone quote inside the body does not end it.
                    if (ch == quoteEnd && next == '\'')
                    {
                        sb.Append(' ');
                        i++;
                        inQuotedString = false;
                    }
                    continue;
                }

                // === PostgreSQL $$...$$ hoặc $tag$...$tag$ ===
                if (inDollarString)
                {
                    // The closing tag must match the opening tag exactly, including the dollar
                    // signs (ordinal, case-sensitive). For example, $fn$ ... $fn$ ends the block,
                    // but $x$ inside it does not.
                    if (ch == '$' && dollarTag != null && (len - i) >= dollarTag.Length &&
                        string.Compare(sql, i, dollarTag, 0, dollarTag.Length, StringComparison.Ordinal) == 0)
                    {
                        // kết thúc chuỗi dollar
                        for (int j = 0; j < dollarTag.Length; j++)
                            sb.Append(' ');
                        // Skips the rest of the tag; the loop's i++ moves past the final '$'. For
                        // example, with tag "$fn$" (length 4) found at i=10, i becomes 13 and the
                        // next char read is at 14.
                        i += dollarTag.Length - 1;
                        inDollarString = false;
                        dollarTag = null;
                    }
                    else
                    {
                        sb.Append(' ');
                    }
                    continue;
                }

                // === Kiểm tra bắt đầu literal hoặc comment mới ===
                if (ch == '-' && next == '-')
                {
                    sb.Append(' '); sb.Append(' ');
                    i++;
                    inLineComment = true;
                    continue;
                }

                // '#' starts a line comment in MySQL only; elsewhere it belongs to names such as
                // SQL Server's #temp tables.
                if (ch == '#' && dbType == CommonEnums.DatabaseType.MySQL)
                {
                    sb.Append(' ');
                    inLineComment = true;
                    continue;
                }

                if (ch == '/' && next == '*')
                {
                    sb.Append(' '); sb.Append(' ');
                    i++;
                    inBlockComment = true;
                    continue;
                }

                // === Oracle q'[...]' hoặc q'(...)' ===
                if ((ch == 'q' || ch == 'Q') && next == '\'' && i + 2 < len)
                {
                    // The third character is the delimiter. The bracket pairs map to their closing
                    // mates; any other character closes itself, so q'!abc!' ends at "!'".
                    char opening = sql[i + 2];
                    char closing = opening;

                    switch (opening)
                    {
                        case '[': closing = ']'; break;
                        case '{': closing = '}'; break;
                        case '(': closing = ')'; break;
                        case '<': closing = '>'; break;
                    }

                    quoteEnd = closing;
                    inQuotedString = true;
                    sb.Append(' '); sb.Append(' '); sb.Append(' ');
                    // Consumes q, the quote and the opening delimiter: three chars, three spaces.
                    // The loop's i++ steps past the delimiter.
                    i += 2;
                    continue;
                }

                // === Nếu gặp quote bình thường ===
                if (ch == '\'')
                {
                    sb.Append(' ');
                    inString = true;
                    continue;
                }

                if (ch == '"')
                {
                    sb.Append(' ');
                    inDoubleQuoted = true;
                    continue;
                }

                // === PostgreSQL $$...$$ ===
                if (ch == '$')
                {
                    // Scans forward for a second '$' on the same line. Anything between the two
                    // dollars, including nothing ($$), becomes the tag. If no second '$' is found
                    // before a line break or the end, the '$' is kept as a plain character.
                    int j = i + 1;
                    while (j < len && sql[j] != '$' && sql[j] != '\r' && sql[j] != '\n')
                        j++;

                    if (j < len && sql[j] == '$')
                    {
                        // tìm thấy một dollar-tag mở hoặc $$ đơn
                        dollarTag = sql.Substring(i, j - i + 1);
                        inDollarString = true;
                        for (int k = 0; k < dollarTag.Length; k++)
                            sb.Append(' ');
                        // Jumps to the closing '$' of the tag; the loop's i++ then starts scanning
                        // the body of the dollar string.
                        i = j;
                        continue;
                    }
                }

                // === Giữ nguyên ký tự thường ===
                sb.Append(ch);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the database-specific .NET enum value corresponding to a given type name.
        /// </summary>
        /// <param name="typeName">
        /// The type name string representing the SQL or logical type. 
        /// This name must match one of the supported type identifiers within the specified provider map.
        /// For example: <c>"SqlDbType.Int"</c> for SQL Server (<see cref="SqlDbType.Int"/>), 
        /// <c>"NpgsqlDbType.Numeric"</c> for PostgreSQL (<see cref="NpgsqlTypes.NpgsqlDbType.Numeric"/>), 
        /// or <c>"MySqlDbType.VarChar"</c> for MySQL (<see cref="MySql.Data.MySqlClient.MySqlDbType.VarChar"/>).
        /// </param>
        /// <param name="provider">
        /// The database provider that determines which type map (e.g., SQL Server, Oracle, PostgreSQL, MySQL, DB2, or ODBC)
        /// will be used to resolve the type name. 
        /// Each provider includes its own mapping dictionary between logical type names and their corresponding 
        /// .NET data provider enum types.
        /// </param>
        /// <returns>
        /// An <see cref="object"/> representing the corresponding data provider–specific enumeration value 
        /// (e.g., <see cref="System.Data.SqlDbType"/>, <see cref="NpgsqlTypes.NpgsqlDbType"/>, 
        /// <see cref="MySql.Data.MySqlClient.MySqlDbType"/>, etc.) that can be directly assigned to a parameter.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown when the provided <paramref name="typeName"/> does not exist in the selected provider’s type map,
        /// indicating an unsupported or unrecognized data type for that database provider.
        /// </exception>
        public static object GetDbType(string typeName, CommonEnums.DatabaseType provider)
        {
            // Lookup keys carry the provider's enum-type prefix, e.g. "SqlDbType.Int", not the
            // bare member name. The maps ignore case, so "sqldbtype.int" also resolves.
            switch (provider)
            {
                case CommonEnums.DatabaseType.SQLServer:
                    if (SqlServerTypeMap.TryGetValue(typeName, out var sqlType))
                        return sqlType;
                    break;

                case CommonEnums.DatabaseType.Oracle:
                    if (OracleTypeMap.TryGetValue(typeName, out var oraType))
                        return oraType;
                    break;

                case CommonEnums.DatabaseType.PostgreSQL:
                    if (PostgreTypeMap.TryGetValue(typeName, out var pgType))
                        return pgType;
                    break;

                case CommonEnums.DatabaseType.MySQL:
                    if (MySqlTypeMap.TryGetValue(typeName, out var mySqlType))
                        return mySqlType;
                    break;

                case CommonEnums.DatabaseType.DB2:
                    if (DB2TypeMap.TryGetValue(typeName, out var db2Type))
                        return db2Type;
                    break;

                case CommonEnums.DatabaseType.ODBC:
                    if (OdbcTypeMap.TryGetValue(typeName, out var odbcType))
                        return odbcType;
                    break;
            }

            // This is reached both for unknown names and for providers with no map, so callers
            // cannot tell those two cases apart from the exception type.
            throw new ArgumentException($"Type {typeName} is not supported by provider {provider}.");
        }

        #endregion Functions
    }


}
