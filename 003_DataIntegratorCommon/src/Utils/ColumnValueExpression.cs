/*
 * Parses the formula language once into a tree of closures, then evaluates that tree against any
 * number of rows. Next reads one token at a time into token and kind. Conditional, Binary, Unary
 * and Primary form a recursive-descent parser in rising precedence. Column names in brackets and
 * bind("name") calls are recorded as references while parsing. Text length, token count, nesting
 * depth and argument count are all capped, so hostile or runaway input fails quickly. The same
 * file defines the exception, the per-run context that caches parsed expressions, the per-row
 * value holder and the trace entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using DataIntegratorCommon.Setting;
using Newtonsoft.Json;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// One parsed expression. After construction only Evaluate and References are used; the parser
    /// fields are no longer needed.
    /// </summary>
    internal sealed class ColumnValueExpression
    {
        private readonly string text;
        private readonly List<ColumnValueReference> references = new List<ColumnValueReference>();
        /// <summary>
        /// Index of the next unread character. It also appears in error messages as the failure
        /// position.
        /// </summary>
        private int position;
        /// <summary>
        /// The token just read and its kind ("end", "string", "column", "number", "id" or "op") are
        /// the parser's only lookahead.
        /// </summary>
        private string token;
        private string kind;
        /// <summary>
        /// Counts tokens read, to enforce the 2048-token cap.
        /// </summary>
        private int tokens;
        /// <summary>
        /// Current nesting level of Conditional and Unary calls, capped at 64 to bound recursion.
        /// </summary>
        private int depth;
        private Node root;
        public IReadOnlyList<ColumnValueReference> References => references;

        /// <summary>
        /// Empty text and text longer than 8192 characters are rejected. Parsing must use up all
        /// input, so "1 2" fails on the second token.
        /// </summary>
        public ColumnValueExpression(string expression)
        {
            text = expression ?? "";
            if (text.Length == 0 || text.Length > 8192) throw Error();
            Next();
            root = Conditional();
            if (kind != "end") throw Error();
        }

        public object Evaluate(ColumnValueRow row) { return root.Run(row); }
        /// <summary>
        /// The reported position is just past the failing token, not its start.
        /// </summary>
        private FormatException Error() { return new ColumnValueException(ColumnValueText.Get("ExpressionInvalid", position)); }

        private void Next()
        {
            // The token cap is checked on every read, including the final end token.
            if (++tokens > 2048) throw Error();
            while (position < text.Length && char.IsWhiteSpace(text[position])) position++;
            if (position == text.Length) { kind = "end"; token = ""; return; }
            char c = text[position++];
            if (c == '\'' || c == '"')
            {
                StringBuilder sb = new StringBuilder();
                bool closed = false;
                while (position < text.Length)
                {
                    char n = text[position++];
                    if (n == c) { closed = true; break; }
                    // The only escapes allowed are \n, \r, \t, \\, \' and \"; any other escape
                    // fails.
                    if (n == '\\') { if (position >= text.Length) throw Error(); n = text[position++]; n = n == 'n' ? '\n' : n == 'r' ? '\r' : n == 't' ? '\t' : n == '\\' || n == '\'' || n == '"' ? n : throw Error(); }
                    sb.Append(n);
                }
                if (!closed) throw Error();
                kind = "string"; token = sb.ToString(); return;
            }
            if (c == '[')
            {
                StringBuilder sb = new StringBuilder();
                bool closed = false;
                while (position < text.Length)
                {
                    char n = text[position++];
                    // A doubled "]]" stands for one literal "]", so "[a]]b]" names the column
                    // "a]b". An empty "[]" is rejected.
                    if (n == ']') { if (position < text.Length && text[position] == ']') { sb.Append(']'); position++; continue; } closed = true; break; }
                    sb.Append(n);
                }
                if (!closed || sb.Length == 0) throw Error();
                kind = "column"; token = sb.ToString(); return;
            }
            int start = position - 1;
            // Digits and dots are taken greedily, with an optional exponent. Primary later checks
            // the text with decimal.TryParse, so "1.2.3" is read as one token but fails there.
            if (char.IsDigit(c) || (c == '.' && position < text.Length && char.IsDigit(text[position])))
            {
                while (position < text.Length && (char.IsDigit(text[position]) || text[position] == '.')) position++;
                if (position < text.Length && (text[position] == 'e' || text[position] == 'E'))
                {
                    position++;
                    if (position < text.Length && (text[position] == '+' || text[position] == '-')) position++;
                    while (position < text.Length && char.IsDigit(text[position])) position++;
                }
                kind = "number"; token = text.Substring(start, position - start); return;
            }
            if (char.IsLetter(c) || c == '_')
            {
                while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_')) position++;
                kind = "id"; token = text.Substring(start, position - start); return;
            }
            kind = "op";
            token = c.ToString();
            // A two-character operator is tried first, so a lone "=", "&" or "|" fails the list
            // check below.
            if (position < text.Length && new[] { "==", "!=", ">=", "<=", "&&", "||" }.Contains(token + text[position])) token += text[position++];
            if (!new[] { "+", "-", "*", "/", "%", "(", ")", ",", "?", ":", "!", "==", "!=", ">=", "<=", ">", "<", "&&", "||" }.Contains(token)) throw Error();
        }

        private bool Eat(string value)
        {
            // Only operator tokens match, so a string literal "(" is never taken for a
            // parenthesis.
            if (token != value || kind != "op") return false;
            Next();
            return true;
        }

        private void Need(string value) { if (!Eat(value)) throw Error(); }
        /// <summary>
        /// Literal marks a constant node so that bind can require a string literal argument at
        /// parse time.
        /// </summary>
        private Node Literal(object value) { return new Node { Literal = true, LiteralValue = value, Run = row => value }; }
        private Node Conditional()
        {
            // The ternary is right-associative, so a ? b : c ? d : e parses as a ? b : (c ? d :
            // e).
            if (++depth > 64) throw Error();
            Node node = Binary(1);
            if (Eat("?"))
            {
                Node first = node, second = Conditional();
                Need(":");
                Node third = Conditional();
                node = ConditionalNode(first, second, third);
            }
            depth--;
            return node;
        }
        /// <summary>
        /// Only the chosen branch runs.
        /// </summary>
        private static Node ConditionalNode(Node condition, Node yes, Node no) { return new Node { Run = row => ColumnValueEngine.Boolean(condition.Run(row)) ? yes.Run(row) : no.Run(row) }; }

        /// <summary>
        /// Any token that is not a binary operator, such as ")", ":" or ",", gets 0, which ends
        /// Binary's loop.
        /// </summary>
        private static int Precedence(string op)
        {
            switch (op)
            {
                case "||": return 1;
                case "&&": return 2;
                case "==":
                case "!=": return 3;
                case "<":
                case "<=":
                case ">":
                case ">=": return 4;
                case "+":
                case "-": return 5;
                case "*":
                case "/":
                case "%": return 6;
                default: return 0;
            }
        }

        private Node Binary(int minimum)
        {
            Node left = Unary();
            while (kind == "op" && Precedence(token) >= minimum)
            {
                string op = token;
                int precedence = Precedence(op);
                Next();
                // Parsing the right side at precedence + 1 makes operators of equal rank group
                // from the left, so 10 - 3 - 2 gives (10 - 3) - 2 = 5. before captures this
                // iteration's left node, because left is reassigned.
                Node right = Binary(precedence + 1), before = left;
                left = new Node { Run = row => ApplyBinary(op, before, right, row) };
            }
            return left;
        }

        private static object ApplyBinary(string op, Node left, Node right, ColumnValueRow row)
        {
            object a = left.Run(row);
            // && and || short-circuit: the right side is not evaluated when the left side decides
            // the result.
            if (op == "&&") return ColumnValueEngine.Boolean(a) && ColumnValueEngine.Boolean(right.Run(row));
            if (op == "||") return ColumnValueEngine.Boolean(a) || ColumnValueEngine.Boolean(right.Run(row));
            object b = right.Run(row);
            // Comparisons use ColumnValueEngine.Compare, where null sorts lowest, so null == null
            // is true.
            if (op == "==") return ColumnValueEngine.Compare(a, b) == 0;
            if (op == "!=") return ColumnValueEngine.Compare(a, b) != 0;
            if (op == ">") return ColumnValueEngine.Compare(a, b) > 0;
            if (op == "<") return ColumnValueEngine.Compare(a, b) < 0;
            if (op == ">=") return ColumnValueEngine.Compare(a, b) >= 0;
            if (op == "<=") return ColumnValueEngine.Compare(a, b) <= 0;
            // Arithmetic with any null operand returns null. A + with a string operand joins text,
            // so "a" + 1 gives "a1".
            if (ColumnValueEngine.IsNull(a) || ColumnValueEngine.IsNull(b)) return DBNull.Value;
            if (op == "+" && (a is string || b is string)) return ColumnValueEngine.String(a) + ColumnValueEngine.String(b);
            decimal x = ColumnValueEngine.Number(a), y = ColumnValueEngine.Number(b);
            switch (op) { case "+": return x + y; case "-": return x - y; case "*": return x * y; case "/": return x / y; case "%": return x % y; default: throw new InvalidOperationException(); }
        }

        private Node Unary()
        {
            if (++depth > 64) throw Error();
            // The finally block restores depth even when parsing throws.
            try { return UnaryCore(); }
            finally { depth--; }
        }

        private Node UnaryCore()
        {
            if (Eat("!")) { Node node = Unary(); return new Node { Run = row => !ColumnValueEngine.Boolean(node.Run(row)) }; }
            if (Eat("-")) { Node node = Unary(); return new Node { Run = row => -ColumnValueEngine.Number(node.Run(row)) }; }
            // Unary plus converts its operand to a number.
            if (Eat("+")) { Node node = Unary(); return new Node { Run = row => ColumnValueEngine.Number(node.Run(row)) }; }
            return Primary();
        }

        private Node Primary()
        {
            if (Eat("("))
            {
                Node node = Conditional();
                Need(")");
                return node;
            }
            if (kind == "string") { string value = token; Next(); return Literal(value); }
            if (kind == "number")
            {
                decimal number;
                if (!decimal.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) throw Error();
                Next(); return Literal(number);
            }
            if (kind == "column")
            {
                ColumnValueReference reference = new ColumnValueReference { Kind = ColumnOperandMode.Column, Name = token };
                references.Add(reference);
                Next();
                return new Node { Run = row => row.Read(reference) };
            }
            if (kind != "id") throw Error();
            // Keywords and function names are case-insensitive, so TRUE and Upper(x) both work.
            string name = token.ToLowerInvariant();
            Next();
            if (name == "null") return Literal(DBNull.Value);
            if (name == "true") return Literal(true);
            if (name == "false") return Literal(false);
            Need("(");
            List<Node> arguments = new List<Node>();
            if (!Eat(")"))
            {
                do { arguments.Add(Conditional()); if (arguments.Count > 64) throw Error(); }
                while (Eat(","));
                Need(")");
            }
            int count = arguments.Count;
            // Arity table: value takes none, concat and coalesce take one or more, if, replace and
            // substring take three, round takes two, and the listed one-argument functions take
            // exactly one.
            bool valid = name == "value" && count == 0
                || (name == "concat" || name == "coalesce") && count > 0
                || (name == "if" || name == "replace" || name == "substring") && count == 3
                || name == "round" && count == 2
                || new[] { "upper", "lower", "trim", "isnull", "isempty", "tostring", "tonumber", "bind" }.Contains(name) && count == 1;
            if (!valid) throw new ColumnValueException(ColumnValueText.Get("FunctionUnknown", name));
            if (name == "bind")
            {
                // The bind name must be a string literal, so the reference is known at parse time
                // and can be listed in References.
                if (!arguments[0].Literal || !(arguments[0].LiteralValue is string)) throw Error();
                ColumnValueReference reference = new ColumnValueReference { Kind = ColumnOperandMode.Bind, Name = (string)arguments[0].LiteralValue };
                references.Add(reference);
                return new Node { Run = row => row.Read(reference) };
            }
            return new Node { Run = row => Function(name, arguments, row) };
        }

        private static object Function(string name, List<Node> args, ColumnValueRow row)
        {
            if (name == "value") return row.Current;
            // if and coalesce evaluate arguments only as needed. concat turns nulls into "".
            if (name == "if") return ColumnValueEngine.Boolean(args[0].Run(row)) ? args[1].Run(row) : args[2].Run(row);
            if (name == "coalesce") { foreach (Node node in args) { object value = node.Run(row); if (!ColumnValueEngine.IsNull(value)) return value; } return DBNull.Value; }
            if (name == "concat") return string.Concat(args.Select(a => ColumnValueEngine.String(a.Run(row))));
            object input = args[0].Run(row);
            // isnull and isempty handle null themselves. Every later function returns null for
            // null input.
            if (name == "isnull") return ColumnValueEngine.IsNull(input);
            if (name == "isempty") return !ColumnValueEngine.IsNull(input) && ColumnValueEngine.String(input).Length == 0;
            if (ColumnValueEngine.IsNull(input)) return DBNull.Value;
            string text = ColumnValueEngine.String(input);
            switch (name)
            {
                case "upper": return text.ToUpperInvariant();
                case "lower": return text.ToLowerInvariant();
                case "trim": return text.Trim();
                case "tostring": return text;
                case "tonumber": return ColumnValueEngine.Number(input);
                case "replace": return text.Replace(ColumnValueEngine.String(args[1].Run(row)), ColumnValueEngine.String(args[2].Run(row)));
                // Start is 1-based, so substring("abcdef", 2, 3) gives "bcd". Fractional arguments
                // are truncated by the int casts.
                case "substring": return text.Substring((int)ColumnValueEngine.Number(args[1].Run(row)) - 1, (int)ColumnValueEngine.Number(args[2].Run(row)));
                // Always rounds midpoints away from zero, so round(2.5, 0) gives 3, unlike the
                // Round step's ToEven option.
                case "round": return Math.Round(ColumnValueEngine.Number(input), (int)ColumnValueEngine.Number(args[1].Run(row)), MidpointRounding.AwayFromZero);
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Run evaluates the node for a row. Literal and LiteralValue are read only by the bind
        /// argument check.
        /// </summary>
        internal sealed class Node { internal Func<ColumnValueRow, object> Run; internal bool Literal; internal object LiteralValue; }
    }

    /// <summary>Represents invalid expression syntax, an unknown function or a missing reference.</summary>
    public sealed class ColumnValueException : FormatException
    {
        /// <summary>Initializes the expression exception.</summary>
        /// <param name="text">Human-readable error description.</param>
        public ColumnValueException(string text) : base(text) { }
    }

    /// <summary>Shares run identity and parsed expressions between row evaluations of one run.</summary>
    public sealed class ColumnValueContext : IDisposable
    {
        /// <summary>
        /// Parsed expressions keyed by their exact text, compared ordinally. A null text is stored
        /// under "".
        /// </summary>
        internal readonly Dictionary<string, ColumnValueExpression> Expressions = new Dictionary<string, ColumnValueExpression>(StringComparer.Ordinal);
        internal byte[] HashKey;
        /// <summary>Gets or sets the randomly generated identity for this run.</summary>
        public Guid RunUuid { get; set; } = Guid.NewGuid();
        /// <summary>Gets or sets the UTC instant when the run began.</summary>
        public DateTimeOffset StartTime { get; set; } = DateTimeOffset.UtcNow;
        /// <summary>Clears the hash key.</summary>
        public void Dispose() { if (HashKey != null) { Array.Clear(HashKey, 0, HashKey.Length); HashKey = null; } }
        internal ColumnValueExpression Expression(string text)
        {
            ColumnValueExpression expression;
            // Only a successful parse is cached, so invalid text is parsed again and throws on
            // each call.
            if (!Expressions.TryGetValue(text ?? "", out expression)) Expressions[text ?? ""] = expression = new ColumnValueExpression(text);
            return expression;
        }
    }

    /// <summary>Provides current row values and a unique identity to one column expression evaluation.</summary>
    public sealed class ColumnValueRow
    {
        /// <summary>Gets or sets the randomly generated identity for this evaluated row.</summary>
        public Guid RowUuid { get; set; } = Guid.NewGuid();
        /// <summary>Gets or sets the shared run identity instance.</summary>
        public ColumnValueContext Context { get; set; } = new ColumnValueContext();
        /// <summary>Gets or sets the value addressed by <c>Value</c>.</summary>
        public object Current { get; set; }
        /// <summary>Gets or sets references that have already been resolved for this row.</summary>
        public Dictionary<ColumnValueReference, object> Values { get; set; } = new Dictionary<ColumnValueReference, object>();
        /// <summary>
        /// When set, this resolves every step operand in place of the built-in literal, Current and
        /// Values lookups.
        /// </summary>
        internal Func<ColumnValueOperand, object> OperandReader { get; set; }

        /// <summary>Returns a prepared reference's value or throws if it was not supplied for the row.</summary>
        /// <param name="reference">Column or bound value to retrieve.</param>
        public object Read(ColumnValueReference reference) { object value; if (!Values.TryGetValue(reference, out value)) throw new ColumnValueException(ColumnValueText.Get("Missing", reference)); return value ?? DBNull.Value; }
    }

    /// <summary>Names a processing step and the value it produced.</summary>
    public sealed class ColumnValueTrace
    {
        /// <summary>Gets or sets the step name.</summary>
        public string Step { get; set; }
        /// <summary>Gets or sets the value after that step.</summary>
        public object Value { get; set; }
        /// <summary>Gets or sets whether the step was skipped.</summary>
        public bool IsSkipped { get; set; }
    }
}
