/*
 * Lets a web API address carry {bind:name} tokens in its path, filled from mapped source values.
 * GetNames checks where tokens sit, and ValidateMapping and ValidateSourceColumns check that each
 * token has exactly one source column and that bound columns name real tokens.
 * PrepareRuntimeColumns gives bound columns generated names. FromRow reads token values from a
 * row, Resolve builds the escaped address, AddBindColumns writes the values into the response
 * table, and AppendResult merges result tables into one.
 */
using DataIntegratorStudio.Common;
using DataIntegratorCommon.Setting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DataIntegratorCommon.Utils
{
    public static class WebApiEndpointTemplate
    {
        /// <summary>
        /// A name starts with a letter or underscore, then letters, digits or underscores;
        /// "{bind:1x}" does not match.
        /// </summary>
        private static readonly Regex Token = new Regex(@"\{bind:([A-Za-z_][A-Za-z0-9_]*)\}", RegexOptions.CultureInvariant);
        public static bool HasBindings(string text) => (text ?? "").IndexOf("{bind:", StringComparison.Ordinal) >= 0;
        public static string GetMessage(string key, params object[] arguments) { var value = Properties.Resources.ResourceManager.GetString(key, System.Globalization.CultureInfo.CurrentUICulture); return arguments.Length == 0 ? value : string.Format(System.Globalization.CultureInfo.CurrentCulture, value, arguments); }
        public static List<string> GetNames(string text)
        {
            text = text ?? "";
            var matches = Token.Matches(text).Cast<Match>().ToList();
            // Any "{bind:" left after the well-formed tokens are removed is a malformed token,
            // such as "{bind:}" or "{bind:a-b}".
            if (HasBindings(Token.Replace(text, ""))) throw new FormatException(GetMessage("ApiBindInvalidToken"));
            int end = text.IndexOfAny(new[] { '?', '#' }); if (end < 0) end = text.Length;
            // With a scheme, the path starts at the first "/" after "://"; without one, the whole
            // text before "?" or "#" counts as path.
            int schemeEnd = text.IndexOf("://", StringComparison.Ordinal); int pathStart = schemeEnd < 0 ? 0 : text.IndexOf('/', schemeEnd + 3);
            foreach (var m in matches) if (pathStart < 0 || m.Index < pathStart || m.Index >= end) throw new FormatException(GetMessage("ApiBindPathOnly"));
            return matches.Select(m => m.Groups[1].Value).Distinct(StringComparer.Ordinal).ToList();
        }
        public static void ValidateMapping(TableMappingSetting mapping)
        {
            ValidateSourceColumns(mapping, true);
            var names = GetNames(mapping.TableNameFrom); if (names.Count == 0) return;
            // A template with tokens needs input mapping in "Batch" or "PerRow" mode, since values
            // come only from mapped input rows.
            if (!mapping.HaveInputMapping || (mapping.BindParameterProcessingMode != "Batch" && mapping.BindParameterProcessingMode != "PerRow")) throw new InvalidOperationException(GetMessage("ApiBindMappingRequired"));
            foreach (var name in names)
            {
                var bindings = mapping.ParameterMappings.Where(m => m.ParameterName == name).ToList();
                // A name mapped twice or with a blank column throws here, which FromRow relies on
                // when it calls Single.
                if (bindings.Count != 1 || string.IsNullOrWhiteSpace(bindings[0].SourceColumnName)) throw new InvalidOperationException(GetMessage("ApiBindColumnRequired", name));
            }
        }
        public static void ValidateSourceColumns(TableMappingSetting mapping, bool isWebApi)
        {
            foreach (var c in (mapping.ColumnMappings ?? new List<ColumnMappingSetting>()).Where(c => c.MappingTarget == 1))
            {
                // Only columns whose value comes from the source are checked; any other value mode
                // skips the source kind.
                if (c.ValueSettings != null && c.ValueSettings.Mode != ColumnValueMode.Source) continue;
                if (c.SourceKind == SourceColumnKind.Column) continue;
                // An ApiBind column passes only for a web API and only when its parameter appears
                // in TableNameFrom; the message falls back to the column name when there is no
                // parameter name.
                if (c.SourceKind != SourceColumnKind.ApiBind || !isWebApi || string.IsNullOrEmpty(c.BindParameterName) || !GetNames(mapping.TableNameFrom).Contains(c.BindParameterName, StringComparer.Ordinal)) throw new InvalidOperationException(GetMessage("ApiBindSourceInvalid", c.BindParameterName ?? c.ColumnNameFrom));
            }
        }
        public static void PrepareRuntimeColumns(TableMappingSetting mapping, bool isWebApi)
        {
            ValidateSourceColumns(mapping, isWebApi);
            // The guard looks at every ApiBind column, while the list below leaves out those whose
            // value mode is not Source.
            if (!mapping.ColumnMappings.Any(c => c.MappingTarget == 1 && c.SourceKind == SourceColumnKind.ApiBind)) return;
            var apiBindColumns = mapping.ColumnMappings.Where(c => c.MappingTarget == 1 && c.SourceKind == SourceColumnKind.ApiBind && (c.ValueSettings == null || c.ValueSettings.Mode == ColumnValueMode.Source)).ToList();
            // Reserved names hold both mapped source columns and listed source columns, so a
            // generated name cannot collide with either.
            var used = new HashSet<string>(mapping.ColumnMappings.Where(c => c.SourceKind == SourceColumnKind.Column).Select(c => c.ColumnNameFrom).Concat((mapping.ColumnsListFrom ?? new List<TableColumnInfo>()).Where(c => c.SourceKind == SourceColumnKind.Column).Select(c => c.ColumnName)), StringComparer.OrdinalIgnoreCase);
            int next = 0;
            foreach (var group in apiBindColumns.GroupBy(c => c.BindParameterName, StringComparer.Ordinal))
            {
                string physical;
                // Generated names skip any real source column name, compared case-insensitively.
                // If "__GARDETRA_API_BIND_0" exists, the first parameter gets "__GARDETRA_API_BIND_1".
                do { physical = "__GARDETRA_API_BIND_" + (next++); } while (!used.Add(physical));
                // Columns that share a parameter share one generated name, and the matching
                // ColumnsListFrom entries are renamed the same way, so both views keep agreeing.
                foreach (var column in group) column.ColumnNameFrom = physical;
                foreach (var info in (mapping.ColumnsListFrom ?? new List<TableColumnInfo>()).Where(c => c.SourceKind == SourceColumnKind.ApiBind && c.BindParameterName == group.Key)) info.ColumnName = physical;
            }
        }
        public static void AddBindColumns(System.Data.DataSet result, TableMappingSetting mapping, IDictionary<string, string> values)
        {
            if (result.Tables.Count == 0) return;
            var table = result.Tables[0];
            // Grouping by ColumnNameFrom, after PrepareRuntimeColumns, adds one column per
            // parameter. Columns.Add throws on a name already in the table, which the generated
            // names avoid.
            foreach (var id in mapping.ColumnMappings.Where(c => c.MappingTarget == 1 && c.SourceKind == SourceColumnKind.ApiBind).GroupBy(c => c.ColumnNameFrom, StringComparer.Ordinal))
            {
                if (values == null || !values.TryGetValue(id.First().BindParameterName, out var value)) throw new InvalidOperationException(GetMessage("ApiBindValueRequired", id.First().BindParameterName));
                table.Columns.Add(id.Key, typeof(string));
                // Every row of the first table gets the same value, because one response belongs
                // to one set of token values.
                foreach (System.Data.DataRow row in table.Rows) row[id.Key] = value;
            }
        }
        public static Dictionary<string, string> FromRow(TableMappingSetting mapping, System.Data.DataRow row)
        {
            ValidateMapping(mapping);
            var result = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var name in GetNames(mapping.TableNameFrom))
            {
                string column = mapping.ParameterMappings.Single(m => m.ParameterName == name).SourceColumnName;
                // The column lookup uses == on ColumnName, so it is case-sensitive; "Id" does not
                // match "ID".
                if (!row.Table.Columns.Cast<System.Data.DataColumn>().Any(c => c.ColumnName == column)) throw new InvalidOperationException(GetMessage("ApiBindColumnMissing", column));
                object value = row[column];
                // Nulls and collections other than strings are refused; a byte[] counts as a
                // collection.
                if (value == null || value == DBNull.Value || value is System.Collections.IEnumerable && !(value is string)) throw new InvalidOperationException(GetMessage("ApiBindScalarRequired", name));
                // Dates use the round-trip "o" format and the rest use invariant culture, so 1.5
                // becomes "1.5" under any culture.
                result[name] = value is DateTime ? ((DateTime)value).ToString("o", System.Globalization.CultureInfo.InvariantCulture) : value is DateTimeOffset ? ((DateTimeOffset)value).ToString("o", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return result;
        }
        public static string Resolve(string template, IDictionary<string, string> values, WebApiWatermarkContext context = null)
        {
            // Called only for its checks, so a token outside the path throws before anything is
            // built.
            GetNames(template);
            var result = new System.Text.StringBuilder(); int last = 0;
            foreach (Match m in Token.Matches(template ?? ""))
            {
                // Only the literal text between tokens goes through EvaluateAndReplaceString;
                // bound values are never evaluated.
                result.Append(DataIntegratorUtils.EvaluateAndReplaceString(template.Substring(last, m.Index - last), context));
                string name = m.Groups[1].Value;
                if (values == null || !values.TryGetValue(name, out string value) || string.IsNullOrWhiteSpace(value)) throw new InvalidOperationException(GetMessage("ApiBindValueRequired", name));
                // A value may fill only one path segment, so slashes are refused rather than
                // escaped.
                if (value.IndexOfAny(new[] { '/', '\\' }) >= 0) throw new InvalidOperationException(GetMessage("ApiBindSeparatorUnsupported", name));
                // EscapeDataString turns "a b" into "a%20b" but leaves dots, so a value ".."
                // reaches the segment check below.
                result.Append(Uri.EscapeDataString(value));
                last = m.Index + m.Length;
            }
            result.Append(DataIntegratorUtils.EvaluateAndReplaceString((template ?? "").Substring(last), context));
            string final = result.ToString();
            int queryIndex = final.IndexOfAny(new[] { '?', '#' });
            // Only the part before "?" or "#" is checked, so "/a/../b" throws while "?x=.." is
            // allowed.
            if ((queryIndex < 0 ? final : final.Substring(0, queryIndex)).Split('/').Any(segment => segment == "." || segment == "..")) throw new InvalidOperationException(GetMessage("ApiBindDotSegmentUnsupported"));
            return final;
        }
        public static void AppendResult(System.Data.DataSet source, System.Data.DataSet destination)
        {
            if (source.Tables.Count == 0) return;
            var sourceTable = source.Tables[0];
            if (destination.Tables.Count == 0)
            {
                // The first result is copied whole, so its schema becomes the one later results
                // must match.
                destination.Tables.Add(sourceTable.Copy());
                return;
            }
            var target = destination.Tables[0];
            // Columns are compared by position, exact name and type, so reordered or renamed
            // columns count as a changed schema.
            if (sourceTable.Columns.Count != target.Columns.Count || sourceTable.Columns.Cast<System.Data.DataColumn>().Where((c, i) => c.ColumnName != target.Columns[i].ColumnName || c.DataType != target.Columns[i].DataType).Any()) throw new InvalidOperationException(GetMessage("ApiBindSchemaChanged"));
            foreach (System.Data.DataRow row in sourceTable.Rows) target.ImportRow(row);
        }
        public static void ValidateJsonSample(string fileName)
        {
            var token = Newtonsoft.Json.Linq.JToken.Parse(System.IO.File.ReadAllText(fileName));
            var arrays = token.SelectTokens("$..*").OfType<Newtonsoft.Json.Linq.JArray>().ToList();
            // "$..*" yields only descendants, so a root array is added by hand.
            if (token is Newtonsoft.Json.Linq.JArray) arrays.Add((Newtonsoft.Json.Linq.JArray)token);
            // A sample with no values at all, or whose arrays are all empty, has no record shape
            // to learn; {"a":1} passes because it has no arrays.
            if (!token.HasValues || (arrays.Count > 0 && arrays.All(array => array.Count == 0))) throw new InvalidOperationException(GetMessage("ApiBindEmptyStructure"));
        }
    }
}
