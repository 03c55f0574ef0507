// Stand-in for the data library's filter criteria: the operator tree the grid builds, its text
// form, a parser for filter strings (comparisons, Between, In, Like, Is Null, functions such as
// Contains and StartsWith, And/Or/Not, [field] names, 'strings', numbers, #dates#) and evaluation
// against a row's field values.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Data;

namespace DevExpress.Data.Filtering.Exceptions
{
    public class CriteriaParserException : FormatException
    {
        public CriteriaParserException(string message) : base(message) { }
    }
}

namespace DevExpress.Data.Filtering
{
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like, Plus, Minus, Multiply, Divide, Modulo }
    public enum GroupOperatorType { And, Or }
    public enum UnaryOperatorType { Not, IsNull, Minus }
    /// <summary>
    /// This stub knows only these functions, and Primary throws "Unknown function" for any other
    /// name, while the library's criteria language also has functions such as Iif, Trim and Concat.
    /// </summary>
    public enum FunctionOperatorType { Contains, StartsWith, EndsWith, ToDouble, ToStr, Upper, Lower, IsNullOrEmpty, Len }

    public abstract class CriteriaOperator
    {
        /// <summary>The value of the criteria for a row whose field values the callback gives.</summary>
        public abstract object Evaluate(Func<string, object> field);

        public static CriteriaOperator And(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.And, operands);
        public static CriteriaOperator And(IEnumerable<CriteriaOperator> operands) => And(operands.ToArray());
        public static CriteriaOperator Or(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.Or, operands);

        /// <summary>
        /// This stub's Parse takes no parameter values, so each ? in the text parses to a null
        /// value, while the library's Parse(string, params object[]) fills each ? from its
        /// arguments in order.
        /// </summary>
        public static CriteriaOperator Parse(string text) => new Parser(text).Parse();

        public static CriteriaOperator TryParse(string text)
        {
            try { return string.IsNullOrWhiteSpace(text) ? null : Parse(text); }
            catch (FormatException) { return null; }
        }

        public static implicit operator CriteriaOperator(string value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(DateTime value) => new OperandValue(value);
        public static implicit operator CriteriaOperator(TimeSpan value) => new OperandValue(value);

        public override bool Equals(object obj) => obj is CriteriaOperator other && other.GetType() == GetType() && other.ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();

        internal static int Compare(object a, object b) => GridDataController.CompareValues(Normalize(a), Normalize(b));

        static object Normalize(object value) => value is Enum e ? Convert.ToInt32(e) : value;

        internal static bool AreEqual(object a, object b)
        {
            if (a == null || b == null) return a == null && b == null;
            return Compare(a, b) == 0;
        }
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) => PropertyName = propertyName;
        public string PropertyName { get; }
        public override object Evaluate(Func<string, object> field) => field(PropertyName);
        public override string ToString() => $"[{PropertyName}]";
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) => Value = value;
        public object Value { get; }
        public override object Evaluate(Func<string, object> field) => Value;
        public override string ToString() => Value switch
        {
            null => "Null",
            string s => "'" + s.Replace("'", "''") + "'",
            bool b => b ? "True" : "False",
            DateTime d => "#" + d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture) + (Value is decimal ? "m" : ""),
            _ => "'" + Value + "'",
        };
    }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType operatorType)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
            OperatorType = operatorType;
        }
        public BinaryOperator(string propertyName, object value, BinaryOperatorType operatorType = BinaryOperatorType.Equal)
            : this(new OperandProperty(propertyName), new OperandValue(value), operatorType) { }
        public CriteriaOperator LeftOperand { get; }
        public CriteriaOperator RightOperand { get; }
        public BinaryOperatorType OperatorType { get; }

        public override object Evaluate(Func<string, object> field)
        {
            var a = LeftOperand.Evaluate(field);
            var b = RightOperand.Evaluate(field);
            switch (OperatorType)
            {
                case BinaryOperatorType.Equal: return AreEqual(a, b);
                case BinaryOperatorType.NotEqual: return !AreEqual(a, b);
                case BinaryOperatorType.Like:
                    return a != null && b != null && Regex.IsMatch(a.ToString(), "^" + Regex.Escape(b.ToString()).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }
            if (a == null || b == null) return OperatorType <= BinaryOperatorType.GreaterOrEqual ? false : null;
            switch (OperatorType)
            {
                case BinaryOperatorType.Greater: return Compare(a, b) > 0;
                case BinaryOperatorType.Less: return Compare(a, b) < 0;
                case BinaryOperatorType.LessOrEqual: return Compare(a, b) <= 0;
                case BinaryOperatorType.GreaterOrEqual: return Compare(a, b) >= 0;
                case BinaryOperatorType.Plus when a is string || b is string: return a.ToString() + b;
            }
            var x = Convert.ToDecimal(a, CultureInfo.InvariantCulture);
            var y = Convert.ToDecimal(b, CultureInfo.InvariantCulture);
            return OperatorType switch
            {
                BinaryOperatorType.Plus => x + y,
                BinaryOperatorType.Minus => x - y,
                BinaryOperatorType.Multiply => x * y,
                BinaryOperatorType.Divide => y == 0 ? null : x / y,
                _ => y == 0 ? null : x % y,
            };
        }

        static readonly string[] Symbols = { "=", "<>", ">", "<", "<=", ">=", "Like", "+", "-", "*", "/", "%" };
        public override string ToString() => $"{LeftOperand} {Symbols[(int)OperatorType]} {RightOperand}";
    }

    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator(CriteriaOperator testExpression, CriteriaOperator beginExpression, CriteriaOperator endExpression)
        {
            TestExpression = testExpression;
            BeginExpression = beginExpression;
            EndExpression = endExpression;
        }
        public BetweenOperator(string propertyName, CriteriaOperator beginExpression, CriteriaOperator endExpression)
            : this(new OperandProperty(propertyName), beginExpression, endExpression) { }
        public CriteriaOperator TestExpression { get; }
        public CriteriaOperator BeginExpression { get; }
        public CriteriaOperator EndExpression { get; }
        public override object Evaluate(Func<string, object> field)
        {
            var value = TestExpression.Evaluate(field);
            return value != null && Compare(value, BeginExpression.Evaluate(field)) >= 0 && Compare(value, EndExpression.Evaluate(field)) <= 0;
        }
        public override string ToString() => $"{TestExpression} Between({BeginExpression}, {EndExpression})";
    }

    public class InOperator : CriteriaOperator
    {
        public InOperator(CriteriaOperator leftOperand, IEnumerable<CriteriaOperator> operands)
        {
            LeftOperand = leftOperand;
            Operands = operands.ToList();
        }
        public CriteriaOperator LeftOperand { get; }
        public IList<CriteriaOperator> Operands { get; }
        public override object Evaluate(Func<string, object> field)
        {
            var value = LeftOperand.Evaluate(field);
            return Operands.Any(o => AreEqual(value, o.Evaluate(field)));
        }
        public override string ToString() => $"{LeftOperand} In ({string.Join(", ", Operands)})";
    }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand)
        {
            OperatorType = operatorType;
            Operand = operand;
        }
        public UnaryOperatorType OperatorType { get; }
        public CriteriaOperator Operand { get; }
        public override object Evaluate(Func<string, object> field)
        {
            var value = Operand.Evaluate(field);
            return OperatorType switch
            {
                UnaryOperatorType.Not => value is bool b ? !b : null,
                UnaryOperatorType.IsNull => value == null || value is DBNull,
                _ => value == null ? null : -Convert.ToDecimal(value, CultureInfo.InvariantCulture),
            };
        }
        public override string ToString() => OperatorType switch
        {
            UnaryOperatorType.Not => $"Not {Operand}",
            UnaryOperatorType.IsNull => $"{Operand} Is Null",
            _ => $"-{Operand}",
        };
    }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType operatorType, params CriteriaOperator[] operands)
        {
            OperatorType = operatorType;
            Operands = operands.ToList();
        }
        public GroupOperatorType OperatorType { get; }
        public IList<CriteriaOperator> Operands { get; }

        internal static CriteriaOperator Combine(GroupOperatorType type, CriteriaOperator[] operands)
        {
            var parts = operands.Where(o => o is not null).ToArray();
            return parts.Length switch { 0 => null, 1 => parts[0], _ => new GroupOperator(type, parts) };
        }

        public override object Evaluate(Func<string, object> field) => OperatorType == GroupOperatorType.And
            ? Operands.All(o => Equals(o.Evaluate(field), true))
            : Operands.Any(o => Equals(o.Evaluate(field), true));

        public override string ToString() => string.Join(OperatorType == GroupOperatorType.And ? " And " : " Or ",
            Operands.Select(o => o is GroupOperator ? $"({o})" : o.ToString()));
    }

    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(FunctionOperatorType operatorType, params CriteriaOperator[] operands)
        {
            OperatorType = operatorType;
            Operands = operands.ToList();
        }
        public FunctionOperatorType OperatorType { get; }
        public IList<CriteriaOperator> Operands { get; }

        public override object Evaluate(Func<string, object> field)
        {
            var values = Operands.Select(o => o.Evaluate(field)).ToArray();
            string Text(int i) => values[i] is IFormattable f ? f.ToString(null, CultureInfo.CurrentCulture) : values[i]?.ToString();
            switch (OperatorType)
            {
                case FunctionOperatorType.Contains: return Text(0)?.Contains(Text(1) ?? "", StringComparison.CurrentCultureIgnoreCase) ?? false;
                case FunctionOperatorType.StartsWith: return Text(0)?.StartsWith(Text(1) ?? "", StringComparison.CurrentCultureIgnoreCase) ?? false;
                case FunctionOperatorType.EndsWith: return Text(0)?.EndsWith(Text(1) ?? "", StringComparison.CurrentCultureIgnoreCase) ?? false;
                case FunctionOperatorType.ToDouble:
                    return values[0] is string s ? (double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out var d) ? d : null) : values[0] == null ? null : Convert.ToDouble(values[0], CultureInfo.InvariantCulture);
                case FunctionOperatorType.ToStr: return Text(0);
                case FunctionOperatorType.Upper: return Text(0)?.ToUpper(CultureInfo.CurrentCulture);
                case FunctionOperatorType.Lower: return Text(0)?.ToLower(CultureInfo.CurrentCulture);
                case FunctionOperatorType.IsNullOrEmpty: return string.IsNullOrEmpty(Text(0));
                case FunctionOperatorType.Len: return Text(0)?.Length;
                default: return Equals(values[0], true) ? values[1] : values[2];
            }
        }

        public override string ToString() => $"{OperatorType}({string.Join(", ", Operands)})";
    }

    /// <summary>Splits a criteria joined with And into the parts about each column.</summary>
    public static class CriteriaColumnAffinityResolver
    {
        /// <summary>Each part keyed by the first column it names; parts about the same column are joined with And.</summary>
        public static Dictionary<OperandProperty, CriteriaOperator> SplitByColumnsWithOptionalLegacyFallback(CriteriaOperator criteria)
        {
            var result = new Dictionary<OperandProperty, CriteriaOperator>();
            var parts = criteria is GroupOperator { OperatorType: GroupOperatorType.And } and ? and.Operands : criteria is null ? new List<CriteriaOperator>() : new List<CriteriaOperator> { criteria };
            foreach (var part in parts)
            {
                var key = FirstProperty(part) ?? new OperandProperty(string.Empty);
                result[key] = result.TryGetValue(key, out var existing) ? CriteriaOperator.And(existing, part) : part;
            }
            return result;
        }

        static OperandProperty FirstProperty(CriteriaOperator criteria) => criteria switch
        {
            OperandProperty p => p,
            BinaryOperator b => FirstProperty(b.LeftOperand) ?? FirstProperty(b.RightOperand),
            BetweenOperator b => FirstProperty(b.TestExpression),
            InOperator i => FirstProperty(i.LeftOperand),
            UnaryOperator u => FirstProperty(u.Operand),
            GroupOperator g => g.Operands.Select(FirstProperty).FirstOrDefault(p => p != null),
            FunctionOperator f => f.Operands.Select(FirstProperty).FirstOrDefault(p => p != null),
            _ => null,
        };
    }

    /// <summary>Reads the text form that ToString writes (and the usual hand-written variants).</summary>
    sealed class Parser
    {
        static readonly Regex Token = new(@"\G(?:(?<num>\d+(?:\.\d+)?[mMfFdD]?)|(?<str>'(?:[^']|'')*')|(?<date>#[^#]*#)|(?<field>\[[^\]]*\])|(?<op><>|!=|<=|>=|==|&&|\|\||[=<>(),+\-*/%!?])|(?<id>[A-Za-z_\p{L}][\w.\p{L}]*))", RegexOptions.Compiled);
        readonly List<(string kind, string text)> tokens = new();
        int position;

        public Parser(string text)
        {
            var index = 0;
            while (index < text.Length)
            {
                if (char.IsWhiteSpace(text[index])) { index++; continue; }
                var match = Token.Match(text, index);
                if (!match.Success)
                    throw new Exceptions.CriteriaParserException($"Unexpected text at {index}: {text[index..]}");
                var kind = new[] { "num", "str", "date", "field", "op", "id" }.First(k => match.Groups[k].Success);
                tokens.Add((kind, match.Groups[kind].Value));
                index = match.Index + match.Length;
            }
        }

        (string kind, string text) Peek => position < tokens.Count ? tokens[position] : ("end", "");
        bool IsWord(string word) => Peek.kind == "id" && string.Equals(Peek.text, word, StringComparison.OrdinalIgnoreCase);
        bool IsOp(params string[] ops) => Peek.kind == "op" && ops.Contains(Peek.text);
        string Next() => tokens[position++].text;

        void Expect(string op)
        {
            if (!IsOp(op)) throw new Exceptions.CriteriaParserException($"'{op}' expected");
            position++;
        }

        public CriteriaOperator Parse()
        {
            var result = Or();
            if (position != tokens.Count) throw new Exceptions.CriteriaParserException($"Unexpected '{Peek.text}'");
            return result;
        }

        CriteriaOperator Or()
        {
            var left = And();
            while (IsWord("Or") || IsOp("||")) { position++; left = CriteriaOperator.Or(left, And()); }
            return left;
        }

        CriteriaOperator And()
        {
            var left = Not();
            while (IsWord("And") || IsOp("&&")) { position++; left = CriteriaOperator.And(left, Not()); }
            return left;
        }

        CriteriaOperator Not()
        {
            if (IsWord("Not") || IsOp("!")) { position++; return new UnaryOperator(UnaryOperatorType.Not, Not()); }
            return Comparison();
        }

        CriteriaOperator Comparison()
        {
            var left = Additive();
            var ops = new Dictionary<string, BinaryOperatorType>
            {
                ["="] = BinaryOperatorType.Equal, ["=="] = BinaryOperatorType.Equal, ["<>"] = BinaryOperatorType.NotEqual, ["!="] = BinaryOperatorType.NotEqual,
                ["<"] = BinaryOperatorType.Less, ["<="] = BinaryOperatorType.LessOrEqual, [">"] = BinaryOperatorType.Greater, [">="] = BinaryOperatorType.GreaterOrEqual,
            };
            if (Peek.kind == "op" && ops.TryGetValue(Peek.text, out var type)) { position++; return new BinaryOperator(left, Additive(), type); }
            if (IsWord("Like")) { position++; return new BinaryOperator(left, Additive(), BinaryOperatorType.Like); }
            if (IsWord("Between"))
            {
                position++;
                Expect("(");
                var begin = Additive();
                Expect(",");
                var end = Additive();
                Expect(")");
                return new BetweenOperator(left, begin, end);
            }
            if (IsWord("In"))
            {
                position++;
                Expect("(");
                var items = new List<CriteriaOperator> { Additive() };
                while (IsOp(",")) { position++; items.Add(Additive()); }
                Expect(")");
                return new InOperator(left, items);
            }
            if (IsWord("Is"))
            {
                position++;
                var not = IsWord("Not");
                if (not) position++;
                if (!IsWord("Null")) throw new Exceptions.CriteriaParserException("'Null' expected");
                position++;
                var isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return not ? new UnaryOperator(UnaryOperatorType.Not, isNull) : isNull;
            }
            return left;
        }

        CriteriaOperator Additive()
        {
            var left = Multiplicative();
            while (IsOp("+", "-")) left = new BinaryOperator(left, Multiplicative(), Next() == "+" ? BinaryOperatorType.Plus : BinaryOperatorType.Minus);
            return left;
        }

        CriteriaOperator Multiplicative()
        {
            var left = Unary();
            while (IsOp("*", "/", "%"))
            {
                var op = Next();
                left = new BinaryOperator(left, Unary(), op == "*" ? BinaryOperatorType.Multiply : op == "/" ? BinaryOperatorType.Divide : BinaryOperatorType.Modulo);
            }
            return left;
        }

        CriteriaOperator Unary()
        {
            if (IsOp("-"))
            {
                position++;
                var operand = Unary();
                return operand is OperandValue { Value: decimal or int or double } v
                    ? new OperandValue(v.Value switch { decimal m => -m, int i => -i, double d => -d, _ => null })
                    : new UnaryOperator(UnaryOperatorType.Minus, operand);
            }
            return Primary();
        }

        CriteriaOperator Primary()
        {
            var (kind, text) = Peek;
            switch (kind)
            {
                case "num":
                    position++;
                    var suffix = char.ToLowerInvariant(text[^1]);
                    var digits = char.IsLetter(text[^1]) ? text[..^1] : text;
                    if (suffix == 'm') return new OperandValue(decimal.Parse(digits, CultureInfo.InvariantCulture));
                    if (suffix == 'f' || suffix == 'd') return new OperandValue(double.Parse(digits, CultureInfo.InvariantCulture));
                    return new OperandValue(digits.Contains('.') ? decimal.Parse(digits, CultureInfo.InvariantCulture) : int.TryParse(digits, out var i) ? i : long.Parse(digits));
                case "str":
                    position++;
                    return new OperandValue(text[1..^1].Replace("''", "'"));
                case "date":
                    position++;
                    return new OperandValue(DateTime.Parse(text[1..^1], CultureInfo.InvariantCulture));
                case "field":
                    position++;
                    return new OperandProperty(text[1..^1]);
                case "op" when text == "(":
                    position++;
                    var inner = Or();
                    Expect(")");
                    return inner;
                case "op" when text == "?":
                    position++;
                    return new OperandValue(null);
                case "id":
                    position++;
                    if (text.Equals("True", StringComparison.OrdinalIgnoreCase)) return new OperandValue(true);
                    if (text.Equals("False", StringComparison.OrdinalIgnoreCase)) return new OperandValue(false);
                    if (text.Equals("Null", StringComparison.OrdinalIgnoreCase)) return new OperandValue(null);
                    if (!IsOp("(")) return new OperandProperty(text);
                    if (!Enum.TryParse<FunctionOperatorType>(text, true, out var function)) throw new Exceptions.CriteriaParserException($"Unknown function {text}");
                    position++;
                    var args = new List<CriteriaOperator>();
                    if (!IsOp(")"))
                    {
                        args.Add(Or());
                        while (IsOp(",")) { position++; args.Add(Or()); }
                    }
                    Expect(")");
                    return new FunctionOperator(function, args.ToArray());
            }
            throw new Exceptions.CriteriaParserException(kind == "end" ? "Unexpected end of the criteria" : $"Unexpected '{text}'");
        }
    }
}
