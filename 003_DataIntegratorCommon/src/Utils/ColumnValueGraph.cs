using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils
{
    // Step-graph contract: save-time checks of step IDs and references (a step may only read
    // enabled steps before it), plus runtime memoized execution (each step at most once per
    // row, in dependency order).
    public static class ColumnValueGraph
    {
        /// <summary>
        /// Builds, but does not throw, the exception for a malformed graph; callers write "throw
        /// Invalid(...)", and the detail text is wrapped in the "GraphInvalid" message.
        /// </summary>
        static ColumnValueException Invalid(string detail) => new ColumnValueException(
            ColumnValueText.Get("GraphInvalid", detail));

        /// <summary>
        /// Uses the 1-based position in Transforms plus ResultName, or the Kind's label when
        /// ResultName is blank. For example, the third step with no ResultName gets position 3 and
        /// its Kind label; a step missing from the list gets position 0, because IndexOf returns
        /// -1.
        /// </summary>
        public static string Label(ColumnValueSettings value, ColumnTransformStep step) =>
            ColumnValueText.Get("StepLabel", value.Transforms.IndexOf(step) + 1,
                string.IsNullOrWhiteSpace(step.ResultName) ? ColumnValueText.EnumLabel(step.Kind) : step.ResultName);
        public static ColumnValueOperand PreviousInput(ColumnValueSettings value, ColumnTransformStep step)
        {
            // Takes the last enabled step before this one, passing over disabled steps. For steps
            // A (enabled), B (disabled), C, the input of C is A's result; the first enabled step,
            // or a step not in the list (Take(-1) is empty), falls back to Origin.
            var previous = value.Transforms.Take(value.Transforms.IndexOf(step)).LastOrDefault(s => s.Enabled);
            return previous == null
                ? new ColumnValueOperand { Mode = ColumnOperandMode.Origin }
                : new ColumnValueOperand { Mode = ColumnOperandMode.StepResult, StepId = previous.Id };
        }

        // One-way upgrade of linear steps to graph wiring: stable IDs, explicit prior inputs and
        // migration of internal "current" references.
        public static void Upgrade(ColumnValueSettings value, Func<ColumnTransformStep, string> id = null)
        {
            // Only settings version 1 is understood; any other version is rejected before anything
            // is changed.
            if (value.Version != 1) throw Invalid(ColumnValueText.Get("Version"));
            if (value.IsGraph) return; // already graph: never rewrite
            // IDs are assigned in a separate first pass because PreviousInput reads previous.Id in
            // the next loop. When the callback is null or returns null, a GUID in "N" form (32 hex
            // digits, no hyphens) is used.
            foreach (var s in value.Transforms) s.Id = id?.Invoke(s) ?? Guid.NewGuid().ToString("N");
            foreach (var step in value.Transforms)
            {
                // Wires each step to the result of the enabled step before it, which is the linear
                // order the old format implied.
                step.Input = PreviousInput(value, step);
                // ToList takes a snapshot before mutating, because Operands is lazy and its
                // UsesInput check reads the very Current modes being rewritten here. The Input
                // object itself is excluded by reference.
                foreach (var operand in Operands(step).Where(o => !ReferenceEquals(o, step.Input) && o.Mode == ColumnOperandMode.Current).ToList())
                {
                    // Each former "current" reference becomes a copy of the step's explicit input,
                    // so it points at the same origin or step result.
                    operand.Mode = step.Input.Mode;
                    operand.StepId = step.Input.StepId;
                    operand.Name = step.Input.Name;
                }
            }
            // The output becomes the last enabled step's result, or the origin when no step is
            // enabled, which keeps the result the linear chain produced.
            var final = value.Transforms.LastOrDefault(s => s.Enabled);
            value.OutputValue = final == null
                ? new ColumnValueOperand { Mode = ColumnOperandMode.Origin }
                : new ColumnValueOperand { Mode = ColumnOperandMode.StepResult, StepId = final.Id };
        }

        /// <summary>
        /// Lists the operands of a condition tree in order. A null node, or nesting deeper than 16,
        /// throws instead of recursing without limit.
        /// </summary>
        static IEnumerable<ColumnValueOperand> RuleOperands(ColumnCondition rule, int depth = 0)
        {
            if (rule == null || depth > 16)
                throw Invalid(ColumnValueText.Get("Rule"));
            if (rule.Mode == ColumnConditionMode.Compare)
            {
                if (rule.Left != null) yield return rule.Left;
                // Only comparisons at or below LessOrEqual in the enum read a right-hand operand;
                // the others (such as the null and empty tests handled in Test) are one-sided.
                if (rule.Comparison <= ColumnComparison.LessOrEqual
                    && rule.Right != null) yield return rule.Right;
            }
            else foreach (var child in rule.Children ?? new List<ColumnCondition>()) foreach (var operand in RuleOperands(child, depth + 1)) yield return operand;
        }

        /// <summary>
        /// Decides whether a step needs its Input wired and evaluated. Concat and Coalesce need it
        /// only if a part is a Current operand.
        /// </summary>
        public static bool UsesInput(ColumnTransformStep step)
        {
            if (step.Kind == ColumnTransformKind.Concat || step.Kind == ColumnTransformKind.Coalesce)
                return (step.Parts ?? new List<ColumnValueOperand>()).Any(p => p.Mode == ColumnOperandMode.Current);
            if (step.Kind == ColumnTransformKind.Condition || step.Kind == ColumnTransformKind.ConditionResult)
            {
                // A Condition without a structured Rule relies on the Condition expression, so its
                // input is counted as used.
                if (step.Rule == null)
                    return true;
                if (RuleOperands(step.Rule).Any(p => p.Mode == ColumnOperandMode.Current))
                    return true;
                return step.Kind == ColumnTransformKind.Condition
                    && (step.WhenTrue?.Mode == ColumnOperandMode.Current || step.WhenFalse?.Mode == ColumnOperandMode.Current);
            }
            // Every other kind transforms the incoming value, so it counts as using the input.
            return true;
        }

        /// <summary>
        /// Yields, lazily, every operand a step reads: the input (when used), the parts, the
        /// Calculate operand, the rule operands, the branches, then the dynamic parameter operands.
        /// This single list drives upgrading, validation, reference collection and HasGraphFields.
        /// </summary>
        public static IEnumerable<ColumnValueOperand> Operands(ColumnTransformStep step)
        {
            if (UsesInput(step) && step.Input != null) yield return step.Input;
            if (step.Kind == ColumnTransformKind.Concat || step.Kind == ColumnTransformKind.Coalesce)
                foreach (var operand in step.Parts ?? new List<ColumnValueOperand>()) if (operand != null) yield return operand;
            if (step.Kind == ColumnTransformKind.Calculate && step.Operand != null) yield return step.Operand;
            if (step.Kind == ColumnTransformKind.Condition || step.Kind == ColumnTransformKind.ConditionResult)
            {
                if (step.Rule != null)
                    foreach (var operand in RuleOperands(step.Rule)) yield return operand;
                if (step.Kind == ColumnTransformKind.Condition)
                {
                    if (step.WhenTrue != null) yield return step.WhenTrue;
                    if (step.WhenFalse != null) yield return step.WhenFalse;
                }
            }
            // Dynamic parameters are included only when their ShouldSerialize method reports them
            // as set.
            if (step.ShouldSerializeReplacementValue()) yield return step.ReplacementValue;
            if (step.ShouldSerializeStartValue()) yield return step.StartValue;
            if (step.ShouldSerializeLengthValue()) yield return step.LengthValue;
            if (step.ShouldSerializeDigitsValue()) yield return step.DigitsValue;
            if (step.ShouldSerializeSearchValue()) yield return step.SearchValue;
            if (step.ShouldSerializeReplaceWithValue()) yield return step.ReplaceWithValue;
        }

        /// <summary>
        /// A non-graph (linear) definition must not carry any graph-only field; any non-null
        /// OutputValue counts as graph data on its own.
        /// </summary>
        public static bool HasGraphFields(ColumnValueSettings value)
        {
            // With no output, the definition is still graph-like if any step has an ID, input,
            // result name, rule, value operand, a graph-only kind, or an operand pointing at
            // Origin or a step result.
            if (value.OutputValue == null)
                return value.Transforms.Any(s => s.Input != null || s.Id != null || s.ResultName != null || s.Rule != null
                    || s.ReplacementValue != null || s.StartValue != null || s.LengthValue != null || s.DigitsValue != null || s.SearchValue != null || s.ReplaceWithValue != null || s.Kind == ColumnTransformKind.Coalesce || s.Kind == ColumnTransformKind.ConditionResult || Operands(s).Any(o => o.Mode == ColumnOperandMode.Origin || o.Mode == ColumnOperandMode.StepResult));
            return true;
        }

        public static void Validate(ColumnValueSettings value)
        {
            if (value.Version != 1) throw new ColumnValueException(ColumnValueText.Get("Version"));
            // Linear definitions need only the mixed-format check; the ID and reference rules
            // below apply to graphs.
            if (!value.IsGraph)
            {
                if (HasGraphFields(value)) throw Invalid(ColumnValueText.Get("OutputValue"));
                return;
            }
            var known = new Dictionary<string, ColumnTransformStep>(StringComparer.Ordinal);
            foreach (var step in value.Transforms)
            {
                // IDs must be non-empty, at most 128 characters and unique under ordinal,
                // case-sensitive comparison. Disabled steps are checked too, since every step is a
                // key in Evaluate's lookup.
                if (string.IsNullOrEmpty(step.Id) || step.Id.Length > 128 || known.ContainsKey(step.Id)) throw Invalid(ColumnValueText.Get("StepId"));
                known.Add(step.Id, step);
            }
            // Holds the IDs of enabled steps already passed. A reference is valid only if its ID
            // is in this set, so forward references, self references and references to disabled
            // steps all fail.
            var prior = new HashSet<string>(StringComparer.Ordinal);
            foreach (var step in value.Transforms)
            {
                if (step.Rule != null)
                {
                    int count = 0;
                    // The rule's shape is checked for disabled steps as well, but its operand
                    // values only when the step is enabled. The node count is shared across the
                    // whole tree.
                    ValidateRule(step.Rule, 0, ref count, step.Enabled);
                }
                if (!step.Enabled) continue;
                // A step that consumes its input must name one explicitly; the error names the
                // step by its Label.
                if (UsesInput(step) && step.Input == null) throw Invalid(Label(value, step));
                foreach (var operand in Operands(step)) CheckReference(operand, known, prior, Label(value, step));
                // The step's ID is added only after its own operands are checked; this order is
                // what rejects a step reading itself.
                prior.Add(step.Id);
            }
            // The final value may only be the origin or a step result, never a column, literal or
            // Current.
            if (value.OutputValue == null || (value.OutputValue.Mode != ColumnOperandMode.Origin && value.OutputValue.Mode != ColumnOperandMode.StepResult))
                throw Invalid(ColumnValueText.Get("OutputValue"));
            CheckReference(value.OutputValue, known, prior, ColumnValueText.Get("OutputValue"));
        }

        /// <summary>
        /// Checks an operand's own fields through the engine, then requires a step reference to
        /// point at a known, earlier, enabled step; consumer names the reader in the error.
        /// </summary>
        static void CheckReference(ColumnValueOperand operand, Dictionary<string, ColumnTransformStep> known,
            HashSet<string> prior, string consumer)
        {
            ColumnValueEngine.ValidateOperand(operand);
            if (operand.Mode != ColumnOperandMode.StepResult) return;
            if (!known.ContainsKey(operand.StepId) || !prior.Contains(operand.StepId))
                throw new ColumnValueException(ColumnValueText.Get("GraphReference", consumer));
        }

        static void ValidateRule(ColumnCondition rule, int depth, ref int count, bool values)
        {
            // Limits the tree to depth 16 and 128 nodes in total; count is passed by ref so
            // siblings and nested groups share one budget.
            if (rule == null || depth > 16 || ++count > 128 || !Enum.IsDefined(typeof(ColumnConditionMode), rule.Mode))
                throw Invalid(ColumnValueText.Get("Rule"));
            if (rule.Mode == ColumnConditionMode.Compare)
            {
                if (!Enum.IsDefined(typeof(ColumnComparison), rule.Comparison))
                    throw Invalid(ColumnValueText.Get("Comparison"));
                if (values) ColumnValueEngine.ValidateOperand(rule.Left);
                if (values && rule.Comparison <= ColumnComparison.LessOrEqual)
                    ColumnValueEngine.ValidateOperand(rule.Right);
            }
            else
            {
                // A group must have a children list of at most 100 entries. An empty group is
                // tolerated only on a disabled step, where values is false.
                if (rule.Children == null || (values && rule.Children.Count == 0) || rule.Children.Count > 100)
                    throw Invalid(ColumnValueText.Get("Rule"));
                foreach (var child in rule.Children) ValidateRule(child, depth + 1, ref count, values);
            }
        }

        /// <summary>
        /// Collects the column and bind references of enabled steps, in step order and without
        /// removing duplicates. A Condition with no Rule contributes the references parsed from its
        /// Condition expression.
        /// </summary>
        public static IEnumerable<ColumnValueReference> References(ColumnValueSettings value)
        {
            foreach (var step in value.Transforms.Where(s => s.Enabled))
            {
                foreach (var operand in Operands(step))
                    if (operand.Mode == ColumnOperandMode.Column || operand.Mode == ColumnOperandMode.Bind)
                        yield return new ColumnValueReference { Kind = operand.Mode, Name = operand.Name };
                if (step.Kind == ColumnTransformKind.Condition && step.Rule == null)
                    foreach (var reference in new ColumnValueExpression(step.Condition).References) yield return reference;
            }
        }

        public static bool Test(ColumnCondition rule, Func<ColumnValueOperand, object> read)
        {
            bool result;
            // All of an empty group is true and Any of an empty group is false, following LINQ;
            // both stop at the first deciding child.
            if (rule.Mode == ColumnConditionMode.All) result = rule.Children.All(c => Test(c, read));
            else if (rule.Mode == ColumnConditionMode.Any) result = rule.Children.Any(c => Test(c, read));
            else
            {
                var value = read(rule.Left);
                if (rule.Comparison == ColumnComparison.IsNull) result = ColumnValueEngine.IsNull(value);
                else if (rule.Comparison == ColumnComparison.IsNotNull) result = !ColumnValueEngine.IsNull(value);
                else if (rule.Comparison == ColumnComparison.IsEmpty) result = !ColumnValueEngine.IsNull(value) && ColumnValueEngine.String(value).Length == 0;
                else if (rule.Comparison == ColumnComparison.IsNotEmpty) result = !ColumnValueEngine.IsNull(value) && ColumnValueEngine.String(value).Length != 0;
                else
                {
                    // The right operand is read only for two-sided comparisons, so a one-sided
                    // test never evaluates its Right step.
                    var compare = ColumnValueEngine.Compare(value, read(rule.Right));
                    result = rule.Comparison == ColumnComparison.Equal ? compare == 0
                        : rule.Comparison == ColumnComparison.NotEqual ? compare != 0
                        : rule.Comparison == ColumnComparison.Greater ? compare > 0
                        : rule.Comparison == ColumnComparison.GreaterOrEqual ? compare >= 0
                        : rule.Comparison == ColumnComparison.Less ? compare < 0 : compare <= 0;
                }
            }
            // Negate flips the final result for groups and comparisons alike.
            return rule.Negate ? !result : result;
        }

        /// <summary>
        /// Converts a dynamic numeric parameter to an int. For example, 3.0 becomes 3, while 2.5
        /// throws the "Range" error; a whole number outside int range makes the decimal cast throw
        /// OverflowException.
        /// </summary>
        static int Integer(object value)
        {
            var number = ColumnValueEngine.Number(value);
            if (number != decimal.Truncate(number)) throw new ColumnValueException(ColumnValueText.Get("Range"));
            return (int)number;
        }

        static ColumnTransformStep Materialize(ColumnTransformStep step, Func<ColumnValueOperand, object> read)
        {
            // Returns the step object itself when no dynamic Start, Length, Digits, Search or
            // ReplaceWith operand is set.
            if (!step.ShouldSerializeStartValue() && !step.ShouldSerializeLengthValue() && !step.ShouldSerializeDigitsValue()
                && !step.ShouldSerializeSearchValue() && !step.ShouldSerializeReplaceWithValue()) return step;
            // The resolved values are written to the object Clone returns, so the definition's
            // step keeps its operands for the next row.
            var copy = step.Clone();
            if (step.ShouldSerializeStartValue()) copy.Start = Integer(read(step.StartValue));
            if (step.ShouldSerializeLengthValue()) copy.Length = Integer(read(step.LengthValue));
            if (step.ShouldSerializeDigitsValue()) copy.Digits = Integer(read(step.DigitsValue));
            if (step.ShouldSerializeSearchValue()) copy.Search = ColumnValueEngine.String(read(step.SearchValue));
            if (step.ShouldSerializeReplaceWithValue()) copy.ReplaceWith = ColumnValueEngine.String(read(step.ReplaceWithValue));
            // Clearing the operand fields leaves a step with fixed parameters only, which
            // ValidateStep then checks the same way it would check a static step.
            copy.StartValue = copy.LengthValue = copy.DigitsValue = copy.SearchValue = copy.ReplaceWithValue = null;
            ColumnValueEngine.ValidateStep(copy);
            return copy;
        }

        public static object Evaluate(ColumnValueSettings definition, object source, ColumnValueRow input, string target,
            int number, List<ColumnValueTrace> trace)
        {
            // Runs before the try block, so a readiness failure propagates as is and is never
            // replaced by the ErrorAction fallback.
            ColumnValuePrivacy.RequireReady(definition, input.Context);
            // Tracks the label of the part currently running, so a failure message can name it; it
            // starts at the origin.
            var step = ColumnValueText.Get("Origin");
            try
            {
                // The origin is computed from the base value settings alone, without transforms,
                // and on a row with no Current value.
                var origin = ColumnValueEngine.Evaluate(new ColumnValueSettings
                {
                    Mode = definition.Mode, Constant = definition.Constant, SystemValue = definition.SystemValue,
                    Expression = definition.Expression
                }, source, new ColumnValueRow { Context = input.Context, RowUuid = input.RowUuid, Values = input.Values }, target, number);
                // Memoizes each step's result for this row by ID, so a step that several operands
                // read runs once.
                var cache = new Dictionary<string, object>(StringComparer.Ordinal);
                // ToDictionary needs unique, non-null IDs, which is what Validate requires of
                // graph steps.
                var byId = definition.Transforms.ToDictionary(s => s.Id, StringComparer.Ordinal);
                // Holds the IDs currently being resolved; meeting one of them again means a cycle,
                // and the call throws instead of recursing forever.
                var visiting = new HashSet<string>(StringComparer.Ordinal);
                // read is declared before resolve so the resolve lambda can capture it; it is
                // assigned further down, before it is first called.
                Func<ColumnValueOperand, object, object> read = null;
                Func<string, object> resolve = id =>
                {
                    if (cache.TryGetValue(id, out var memo)) return memo;
                    // Unknown and disabled steps are rejected at run time as well, with the same
                    // "StepId" error as a cycle.
                    if (!byId.TryGetValue(id, out var current) || !current.Enabled || !visiting.Add(id))
                        throw Invalid(ColumnValueText.Get("StepId"));
                    step = Label(definition, current);
                    // A Current-mode Input resolves to the origin; a step that does not use its
                    // input sees DBNull.
                    var previous = UsesInput(current) ? read(current.Input, origin) : DBNull.Value;
                    var row = new ColumnValueRow { Context = input.Context, RowUuid = input.RowUuid, Values = input.Values, Current = previous };
                    // Inside this step, Current operands read this step's own input value, not the
                    // origin.
                    row.OperandReader = operand => read(operand, previous);
                    object result;
                    if (current.Rule != null && (current.Kind == ColumnTransformKind.Condition || current.Kind == ColumnTransformKind.ConditionResult))
                    {
                        var condition = Test(current.Rule, row.OperandReader);
                        // Only the chosen branch is read, so a step used solely by the other
                        // branch does not run and appears as skipped in the trace.
                        result = current.Kind == ColumnTransformKind.ConditionResult ? (object)condition
                            : row.OperandReader(condition ? current.WhenTrue : current.WhenFalse);
                    }
                    else if (current.Kind == ColumnTransformKind.Coalesce)
                    {
                        // Coalesce returns the first part that is not null; if every part is null,
                        // the result is DBNull.
                        result = DBNull.Value;
                        foreach (var part in current.Parts)
                        {
                            var candidate = row.OperandReader(part);
                            if (!ColumnValueEngine.IsNull(candidate)) { result = candidate; break; }
                        }
                    }
                    else
                    {
                        // With a null input, the dynamic parameters are not resolved, and Apply
                        // receives the step as defined.
                        var materialized = ColumnValueEngine.IsNull(previous) ? current : Materialize(current, row.OperandReader);
                        // The label is set again because Materialize may have resolved other
                        // steps, each of which overwrote step with its own label.
                        step = Label(definition, current);
                        result = ColumnValueEngine.Apply(materialized, previous, row);
                    }
                    // The ID is removed only on success; a failure aborts the whole evaluation, so
                    // the set is not reused.
                    visiting.Remove(id);
                    // A null result is stored as DBNull, so ContainsKey-style lookups and the
                    // trace can tell "ran and produced null" from "never ran".
                    cache.Add(id, result ?? DBNull.Value);
                    return result ?? DBNull.Value;
                };
                // Origin, step results, Current, literals and everything else (columns and
                // bindings) are dispatched here; the last group is read from the input row.
                read = (operand, current) =>
                    operand.Mode == ColumnOperandMode.Origin ? origin : operand.Mode == ColumnOperandMode.StepResult ? resolve(operand.StepId)
                    : operand.Mode == ColumnOperandMode.Current ? current
                    : operand.Mode == ColumnOperandMode.Literal ? ColumnValueEngine.Typed(operand.Literal)
                    : input.Read(new ColumnValueReference { Kind = operand.Mode, Name = operand.Name });
                // Evaluation is driven from the output, so only steps reachable from OutputValue
                // run, each at most once.
                var output = read(definition.OutputValue, origin);
                if (trace != null)
                {
                    trace.Add(new ColumnValueTrace { Step = ColumnValueText.Get("Origin"), Value = origin });
                    foreach (var current in definition.Transforms.Where(s => s.Enabled))
                    {
                        // A step absent from the cache did not run for this row; it is traced as
                        // skipped with a null value.
                        var ran = cache.TryGetValue(current.Id, out var value);
                        trace.Add(new ColumnValueTrace { Step = Label(definition, current), Value = value, IsSkipped = !ran });
                    }
                }
                return output ?? DBNull.Value;
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException) && !(ex is System.Threading.ThreadAbortException) && !(ex is ColumnHashKeyException))
            {
                // Because the trace entries are written only after the output succeeds, a trace on
                // this path holds just the ErrorAction entry for this row.
                if (definition.ErrorAction != ColumnValueErrorAction.Fail)
                {
                    var fallback = definition.ErrorAction == ColumnValueErrorAction.Null ? DBNull.Value
                        : ColumnValueEngine.Typed(definition.DefaultValue);
                    trace?.Add(new ColumnValueTrace { Step = ColumnValueText.Get("ErrorAction"), Value = fallback });
                    return fallback;
                }
                // Under Fail, the error names the target, the row number and the label of the
                // failing part. Engine messages are kept, while other exceptions get the generic
                // "Type" text.
                throw new ColumnValueException(ColumnValueText.Get("Failed", target, number, step, ex is ColumnValueException ? ex.Message : ColumnValueText.Get("Type")));
            }
        }
    }
}
