/*
 * Turns the column-value expression settings of a table mapping into plain columns.
 * ValidateMapping checks a mapping before use. The constructor works out which source columns and
 * bind parameters the expressions read, and lists them in ExtractionColumns under generated
 * aliases so the reader fetches them. Apply takes the fetched table, gathers each row's referenced
 * values, evaluates every expression into a new temporary column, and returns mappings rewritten
 * to read those columns. AnnotateJson is separate: it copies scalar values from a JSON document
 * onto a matching tree of nodes.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace DataIntegratorCommon.Utils
{
    public sealed class ColumnValueRuntime
    {
        private readonly DataIntegratorCommon.Setting.TableMappingSetting definition;
        private readonly CommonEnums.DatabaseType sourceType;
        /// <summary>
        /// When true, Apply returns the source table untouched and the constructor extracts only
        /// the outputs' own source columns.
        /// </summary>
        private readonly bool inputOnly;
        private readonly List<DataIntegratorCommon.Setting.ColumnMappingSetting> outputs;
        /// <summary>
        /// Both maps are filled only by the non-input constructor path. This one holds the
        /// generated alias of each reference, and its keys drive the per-row reads in Apply.
        /// </summary>
        private readonly Dictionary<ColumnValueReference, string> rawNames = new Dictionary<ColumnValueReference, string>();
        /// <summary>
        /// Holds the resolved source column name of each reference, used by Apply when the column
        /// was not renamed to its alias.
        /// </summary>
        private readonly Dictionary<ColumnValueReference, string> actualNames = new Dictionary<ColumnValueReference, string>();
        public List<DataIntegratorCommon.Setting.ColumnMappingSetting> ExtractionColumns { get; private set; }
        public bool HasValues => outputs.Any(c => c.ValueSettings != null);

        /// <summary>
        /// Throws ColumnValueException at the first invalid column mapping. With sources false, the
        /// check that each reference resolves to a source is skipped.
        /// </summary>
        public static void ValidateMapping(DataIntegratorCommon.Setting.TableMappingSetting mapping, bool sources = true)
        {
            foreach (var column in mapping.ColumnMappings ?? new List<DataIntegratorCommon.Setting.ColumnMappingSetting>())
            {
                if (column.SourceKind != SourceColumnKind.Column && column.SourceKind != SourceColumnKind.ApiBind)
                    throw new ColumnValueException(ColumnValueText.Get("Invalid", ColumnValueText.Get("Source")));
                // A column that requires value settings but has none fails here with the same
                // "Version" message used for a wrong version.
                if (column.RequiresValueSettings && column.ValueSettings == null)
                    throw new ColumnValueException(ColumnValueText.Get("Version"));
                if (column.ValueSettings == null) continue;
                if (column.ValueSettings.Version != 1)
                    throw new ColumnValueException(ColumnValueText.Get("Version"));
                // Only expression targets get the engine, privacy, not-null and source checks
                // below.
                if (column.MappingTarget != MappingTargetKind.ColumnValueExpression) continue;
                ColumnValueEngine.Validate(column.ValueSettings);
                var target = mapping.ColumnsListTo?.FirstOrDefault(c => c.ColumnName == column.ColumnNameTo);
                ColumnValuePrivacy.ValidateTarget(column.ValueSettings, target?.ColumnType);
                // For a graph, a null constant reaches the target only when the output operand is
                // in Origin mode.
                bool targetIsDestination = !column.ValueSettings.IsGraph ||
                    column.ValueSettings.OutputValue?.Mode == ColumnOperandMode.Origin;
                // A NOT NULL target is rejected if the expression could write null: a null
                // constant reaching the target, an error action of Null, or a Default error action
                // whose default is null.
                if (target?.NotNull == true && ((targetIsDestination && column.ValueSettings.Mode == ColumnValueMode.Constant && column.ValueSettings.Constant.Type == ColumnValueType.Null) ||
                    column.ValueSettings.ErrorAction == ColumnValueErrorAction.Null ||
                    (column.ValueSettings.ErrorAction == ColumnValueErrorAction.Default && column.ValueSettings.DefaultValue.Type == ColumnValueType.Null)))
                    throw new ColumnValueException(ColumnValueText.Get("NotNull"));
                if (!sources) continue;
                foreach (var reference in References(column)) Descriptor(mapping, reference, column);
            }
        }

        private static ColumnValueReference BaseReference(DataIntegratorCommon.Setting.ColumnMappingSetting column) => new ColumnValueReference
        {
            Kind = column.SourceKind == SourceColumnKind.ApiBind ? ColumnOperandMode.Bind : ColumnOperandMode.Column,
            Name = column.SourceKind == SourceColumnKind.ApiBind ? column.BindParameterName : column.ColumnNameFrom
        };

        /// <summary>
        /// Yields the mapping's own source only when there are no settings or the mode is Source,
        /// then every reference the expression reads.
        /// </summary>
        private static IEnumerable<ColumnValueReference> References(DataIntegratorCommon.Setting.ColumnMappingSetting column)
        {
            if (column.ValueSettings == null || column.ValueSettings.Mode == ColumnValueMode.Source)
                yield return BaseReference(column);
            if (column.ValueSettings == null) yield break;
            foreach (var reference in ColumnValueEngine.References(column.ValueSettings)) yield return reference;
        }

        /// <summary>
        /// Resolves a reference to a mapping that can extract it, or throws when it cannot be
        /// found.
        /// </summary>
        private static DataIntegratorCommon.Setting.ColumnMappingSetting Descriptor(DataIntegratorCommon.Setting.TableMappingSetting mapping,
            ColumnValueReference reference, DataIntegratorCommon.Setting.ColumnMappingSetting fallback = null)
        {
            if (string.IsNullOrEmpty(reference.Name)) throw new ColumnValueException(ColumnValueText.Get("SourceRequired"));
            if (reference.Kind == ColumnOperandMode.Bind)
            {
                // A bind name must appear in the endpoint template of TableNameFrom, compared
                // case-sensitively.
                if (!WebApiEndpointTemplate.GetNames(mapping.TableNameFrom).Contains(reference.Name, StringComparer.Ordinal))
                    throw new ColumnValueException(ColumnValueText.Get("Missing", reference));
                return new DataIntegratorCommon.Setting.ColumnMappingSetting
                { SourceKind = SourceColumnKind.ApiBind, BindParameterName = reference.Name, ColumnNameFrom = "BIND:" + reference.Name };
            }
            var columns = (mapping.ColumnsListFrom ?? new List<TableColumnInfo>()).Where(c => c.SourceKind == SourceColumnKind.Column && !c.SourceUnavailable).ToList();
            // An exact name match wins. Otherwise a case-insensitive match is accepted only if it
            // is unique, so "id" finds "ID" but not when both "Id" and "ID" exist.
            TableColumnInfo column = columns.FirstOrDefault(c => c.ColumnName == reference.Name) ??
                (columns.Where(c => string.Equals(c.ColumnName, reference.Name, StringComparison.OrdinalIgnoreCase)).ToList().Count == 1 ?
                columns.Where(c => string.Equals(c.ColumnName, reference.Name, StringComparison.OrdinalIgnoreCase)).Single() : null);
            if (column != null) return new DataIntegratorCommon.Setting.ColumnMappingSetting
            {
                ColumnNameFrom = column.ColumnName,
                XmlElementNameFrom = column.XmlElementName, XmlElementDepthFrom = column.XmlElementDepth,
                XmlElementAttributeNameFrom = column.XmlElementAttributeName, XmlElementPathFrom = column.XmlElementPath
            };
            var direct = (mapping.ColumnMappings ?? new List<DataIntegratorCommon.Setting.ColumnMappingSetting>()).FirstOrDefault(c =>
                c.SourceKind == SourceColumnKind.Column && c.ColumnNameFrom == reference.Name && (c.ValueSettings == null || c.ValueSettings.Mode == ColumnValueMode.Source));
            // Falls back to an existing plain mapping only when no usable source columns are
            // listed at all.
            if (columns.Count == 0 && direct != null)
            {
                var clone = direct.Clone(); clone.ValueSettings = null; return clone;
            }
            throw new ColumnValueException(ColumnValueText.Get("Missing", reference));
        }

        public ColumnValueRuntime(DataIntegratorCommon.Setting.TableMappingSetting mapping, CommonEnums.DatabaseType type, bool forInput = false)
        {
            definition = mapping.Clone();
            sourceType = type;
            inputOnly = forInput;
            // Only expression-target mappings are kept, and they are cloned, so later changes
            // leave the caller's mapping alone.
            outputs = mapping.ColumnMappings.Where(c => c.MappingTarget == MappingTargetKind.ColumnValueExpression).Select(c => c.Clone()).ToList();
            ExtractionColumns = new List<DataIntegratorCommon.Setting.ColumnMappingSetting>();
            var used = new HashSet<string>(outputs.Select(c => c.ColumnNameFrom).Concat((mapping.ColumnsListFrom ?? new List<TableColumnInfo>()).Select(c => c.ColumnName)), StringComparer.OrdinalIgnoreCase);
            int next = 0;
            if (forInput)
            {
                // The input path strips the settings and extracts each output's own source column
                // by name.
                foreach (var kv in outputs.Where(c => !string.IsNullOrEmpty(c.ColumnNameFrom)))
                {
                    var column = kv.Clone(); column.ValueSettings = null; ExtractionColumns.Add(column);
                }
            }
            else foreach (var output in outputs)
            {
                // Outputs without settings are extracted unchanged and get no alias.
                if (output.ValueSettings == null) { ExtractionColumns.Add(output.Clone()); continue; }
                foreach (var reference in References(output))
                {
                    // A reference already given an alias, for example one read by two outputs, is
                    // extracted only once.
                    if (rawNames.ContainsKey(reference)) continue;
                    var column = Descriptor(mapping, reference, output);
                    // Loop until the name is new. The used set holds output source names and
                    // source column names, compared ignoring case. For example, if a source
                    // already has "__GARDETRA_VALUE_SOURCE_0", the reference gets
                    // "__GARDETRA_VALUE_SOURCE_1".
                    string raw; do { raw = "__GARDETRA_VALUE_SOURCE_" + next++; } while (!used.Add(raw));
                    rawNames[reference] = raw; actualNames[reference] = column.ColumnNameFrom; column.ColumnNameTo = raw;
                    // For JSON, XML and bind sources the extracted column itself is renamed to the
                    // alias and the original name kept in RawSourceColumnName, which is why Apply
                    // looks these up by alias.
                    if (type == CommonEnums.DatabaseType.JSON || type == CommonEnums.DatabaseType.XML || column.SourceKind == SourceColumnKind.ApiBind)
                    { column.RawSourceColumnName = column.ColumnNameFrom; column.ColumnNameFrom = raw; column.PreserveRawSourceValue = true; }
                    ExtractionColumns.Add(column);
                }
            }
            // When nothing else is extracted, the first source column is added for every source
            // type except JSON, XML, CSV and Excel. A mapping without one fails with
            // SourceRequired.
            if (ExtractionColumns.Count == 0 && type != CommonEnums.DatabaseType.JSON && type != CommonEnums.DatabaseType.XML &&
                type != CommonEnums.DatabaseType.CSV && type != CommonEnums.DatabaseType.Excel)
            {
                var first = mapping.ColumnsListFrom?.FirstOrDefault(c => c.SourceKind == SourceColumnKind.Column)
                    ?? throw new ColumnValueException(ColumnValueText.Get("SourceRequired"));
                ExtractionColumns.Add(new DataIntegratorCommon.Setting.ColumnMappingSetting { ColumnNameFrom = first.ColumnName, ColumnNameTo = first.ColumnName });
            }
        }

        public DataTable Apply(DataTable source, ColumnValueContext context, out List<DataIntegratorCommon.Setting.ColumnMappingSetting> mappings)
        {
            // Clones of the outputs are returned on every path, so the caller may change them
            // freely.
            mappings = outputs.Select(c => c.Clone()).ToList();
            // In these cases the very same table instance is returned, not a copy.
            if (inputOnly || !HasValues) return source;
            // Copy keeps row order, so result.Rows[i] matches rows[i] below.
            var result = source.Copy();
            var rows = new List<ColumnValueRow>();
            for (int i = 0; i < source.Rows.Count; i++)
            {
                var row = new ColumnValueRow { Context = context };
                foreach (var reference in rawNames.Keys)
                {
                    // This must pick the same name the constructor gave the extracted column: the
                    // alias for JSON, XML and bind, the real column name otherwise.
                    string name = sourceType == CommonEnums.DatabaseType.JSON || sourceType == CommonEnums.DatabaseType.XML || reference.Kind == ColumnOperandMode.Bind ? rawNames[reference] : actualNames[reference];
                    var data = source.Columns.Cast<DataColumn>().Where(c => string.Equals(c.ColumnName, name, StringComparison.OrdinalIgnoreCase)).ToList();
                    // The same exact-then-unique case-insensitive rule as in Descriptor. A column
                    // that is not found aborts the whole call.
                    DataColumn found = data.FirstOrDefault(c => c.ColumnName == name) ?? (data.Count == 1 ? data[0] : null);
                    if (found == null) throw new ColumnValueException(ColumnValueText.Get("Missing", reference));
                    row.Values[reference] = source.Rows[i][found];
                }
                rows.Add(row);
            }
            int suffix = 0;
            foreach (var output in mappings.Where(c => c.ValueSettings != null))
            {
                var values = new List<object>();
                for (int i = 0; i < rows.Count; i++)
                    values.Add(ColumnValueEngine.Evaluate(output.ValueSettings,
                        output.ValueSettings.Mode == ColumnValueMode.Source ? rows[i].Read(BaseReference(output)) : DBNull.Value, rows[i], output.ColumnNameTo, i + 1, null));
                string temporary; do { temporary = "__GARDETRA_VALUE_OUTPUT_" + suffix++; } while (result.Columns.Contains(temporary));
                // If every non-null result has one type, say Int32, the column gets that type.
                // Mixed types, or all nulls, give typeof(object).
                var types = values.Where(v => !ColumnValueEngine.IsNull(v)).Select(v => v.GetType()).Distinct().ToList();
                var column = result.Columns.Add(temporary, types.Count == 1 ? types[0] : typeof(object));
                for (int i = 0; i < values.Count; i++) result.Rows[i][column] = values[i] ?? DBNull.Value;
                // The mapping now reads the computed column as a plain source column. Its
                // expression and XML paths are cleared so nothing is evaluated twice.
                output.ColumnNameFrom = temporary; output.SourceKind = SourceColumnKind.Column; output.BindParameterName = null; output.ValueSettings = null;
                output.IsColumnValueOutput = true; output.XmlElementNameFrom = null; output.XmlElementPathFrom = null; output.XmlElementAttributeNameFrom = null;
            }
            return result;
        }

        public static void AnnotateJson(DataIntegratorCommon.Common.TreeNode.TreeNodeData root, string json)
        {
            // DateParseHandling.None keeps date-like strings as the original text instead of
            // turning them into DateTime.
            JToken token; using (var reader = new JsonTextReader(new System.IO.StringReader(json))) { reader.DateParseHandling = DateParseHandling.None; token = JToken.ReadFrom(reader); }
            // A root that is not an object, such as an array, is wrapped under a "Data" property
            // so it can be walked like an object.
            if (!(token is JObject)) token = new JObject(new JProperty("Data", token));
            Annotate(root, token);
        }

        private static void Annotate(DataIntegratorCommon.Common.TreeNode.TreeNodeData node, JToken value)
        {
            // A JSON null or undefined value is stored as DBNull.Value, so it is still marked as
            // having a raw value.
            if (value is JValue scalar) { node.HasRawValue = true; node.RawValue = scalar.Type == JTokenType.Null || scalar.Type == JTokenType.Undefined ? DBNull.Value : scalar.Value; return; }
            // An array reached directly, not as a property value, is not descended into.
            var obj = value as JObject; if (obj == null) return;
            foreach (var property in obj.Properties())
            {
                // Child nodes may carry the XML-encoded name, for example "a b" becomes
                // "a_x0020_b", so both forms are matched.
                string encoded = System.Xml.XmlConvert.EncodeLocalName(property.Name);
                var children = node.Children.Where(c => c.Name == property.Name || c.Name == encoded).ToList();
                // Array elements are paired with matching children by position up to the shorter
                // count. Otherwise only the first matching child is annotated.
                if (property.Value is JArray array) { for (int i = 0; i < Math.Min(children.Count, array.Count); i++) Annotate(children[i], array[i]); }
                else if (children.Count > 0) Annotate(children[0], property.Value);
            }
        }
    }
}
