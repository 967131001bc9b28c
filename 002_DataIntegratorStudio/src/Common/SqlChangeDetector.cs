/*
 * Decides whether edited SQL needs its result metadata reloaded. Both texts are normalized, and
 * identical results need no reload. Only three matching pairs can report no change: two simple
 * SELECTs with the same columns and source, two procedure calls with the same name, or two
 * function calls with the same name. Anything else, including an empty input, reports a change.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace DataIntegratorStudio.Common
{
    internal class SqlChangeDetector
    {
        /// <summary>
        /// Example: "select a from t -- x" and "SELECT a FROM t" normalize to the same text and
        /// return false.
        /// </summary>
        public static bool ShouldRefreshMetadata(string oldSql, string newSql)
        {
            if (string.IsNullOrEmpty(oldSql) || string.IsNullOrEmpty(newSql))
                return true;

            // 规范化SQL文本
            string oldNormalized = NormalizeSql(oldSql);
            string newNormalized = NormalizeSql(newSql);

            if (oldNormalized == newNormalized)
                return false;

            // 检查是否是复杂SQL
            if (IsComplexSql(oldNormalized) || IsComplexSql(newNormalized))
                return true;

            // 如果是简单SELECT，比较列部分
            if (IsSimpleSelect(oldNormalized) && IsSimpleSelect(newNormalized))
                return IsSelectColumnChanged(oldNormalized, newNormalized);

            // 检查是否是存储过程
            if (IsStoredProcedure(oldNormalized) && IsStoredProcedure(newNormalized))
                return GetProcedureName(oldNormalized) != GetProcedureName(newNormalized);

            // 检查是否是函数调用
            if (IsFunctionCall(oldNormalized) && IsFunctionCall(newNormalized))
                return GetFunctionName(oldNormalized) != GetFunctionName(newNormalized);

            // Mixed kinds, such as a SELECT against an EXEC, always count as changed.
            return true;
        }

        private static string NormalizeSql(string sql)
        {
            // 移除注释
            sql = Regex.Replace(sql, @"--.*?$", "", RegexOptions.Multiline);
            sql = Regex.Replace(sql, @"/\*.*?\*/", "", RegexOptions.Singleline);

            // 替换换行符为空格
            sql = sql.Replace(Environment.NewLine, " ");

            // 移除多余空格
            sql = Regex.Replace(sql, @"\s+", " ");

            // 统一大小写
            return sql.Trim().ToUpper();
        }

        private static bool IsComplexSql(string sql)
        {
            // 包含变量声明、INSERT、UPDATE、DELETE等关键词的复杂SQL
            return sql.Contains("DECLARE ") ||
                   sql.Contains("INSERT ") ||
                   sql.Contains("UPDATE ") ||
                   sql.Contains("DELETE ") ||
                   sql.Contains(" MERGE ") ||
                   sql.Contains(" EXEC ") ||
                   sql.Contains("EXECUTE ");
        }

        private static bool IsSimpleSelect(string sql)
        {
            // 简单SELECT以SELECT开头，且不是复杂SQL
            return sql.StartsWith("SELECT ") && !IsComplexSql(sql);
        }

        /// <summary>
        /// Compares the column list and the source after FROM as text; any change inside them, such
        /// as a reordering, a new alias or another table, counts as changed.
        /// </summary>
        private static bool IsSelectColumnChanged(string oldSql, string newSql)
        {
            // 简化处理：任一包含SELECT *，认为变化了
            if (oldSql.Contains("SELECT *") || newSql.Contains("SELECT *"))
                return true;

            // 提取列部分，比较列名
            // 简化处理：使用正则提取SELECT和FROM之间的内容
            // The source after FROM is taken up to WHERE, GROUP BY or ORDER BY, so another table,
            // view or function also counts as changed.
            string columnPattern = @"^SELECT\s+(.+?)\s+FROM\s+(.*?)(\s+(WHERE|GROUP BY|ORDER BY)\s|$)";

            // Example: "SELECT A, B FROM T WHERE X = 1" captures "A, B" and "T". The WHERE, GROUP
            // BY and ORDER BY tails are not compared, so edits there alone report no change.
            Match oldMatch = Regex.Match(oldSql, columnPattern, RegexOptions.Singleline);
            Match newMatch = Regex.Match(newSql, columnPattern, RegexOptions.Singleline);

            if (!oldMatch.Success || !newMatch.Success)
                return true;

            string oldColumns = oldMatch.Groups[1].Value;
            string newColumns = newMatch.Groups[1].Value;

            // A nested SELECT in the column list counts as a change, since its FROM can end the
            // lazy capture early.
            if (Regex.IsMatch(oldColumns, @"\bSELECT\b") || Regex.IsMatch(newColumns, @"\bSELECT\b"))
                return true;

            return oldColumns != newColumns || oldMatch.Groups[2].Value != newMatch.Groups[2].Value;
        }

        private static bool IsStoredProcedure(string sql)
        {
            // 检查是否以EXEC或EXECUTE开头（MS SQL Server语法）
            return Regex.IsMatch(sql, @"^\s*(EXEC|EXECUTE)\s+", RegexOptions.IgnoreCase);
        }

        private static string GetProcedureName(string sql)
        {
            // 提取存储过程名称
            Match match = Regex.Match(sql, @"^\s*(EXEC|EXECUTE)\s+([A-Z0-9_\.\[\]]+)", RegexOptions.IgnoreCase);
            if (!match.Success)
                return sql; // 如果无法提取，返回整个SQL

            return match.Groups[2].Value;
        }

        /// <summary>
        /// A pair of simple SELECTs has already returned, so this pair is tested only when one
        /// statement contains such a SELECT without starting with one.
        /// </summary>
        private static bool IsFunctionCall(string sql)
        {
            // 简化检查：以SELECT ... FROM function(...)形式
            return Regex.IsMatch(sql, @"SELECT\s+.*\s+FROM\s+[A-Z0-9_.]+\s*\(", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Takes the first "FROM name(" in the text. Example: "... FROM DBO.FN(1)" gives "DBO.FN",
        /// so the arguments are ignored.
        /// </summary>
        private static string GetFunctionName(string sql)
        {
            // 提取函数名
            Match match = Regex.Match(sql, @"FROM\s+([A-Z0-9_.]+)\s*\(", RegexOptions.IgnoreCase);
            if (!match.Success)
                return sql; // 如果无法提取，返回整个SQL

            return match.Groups[1].Value;
        }
    }
}
