// Stand-in for DevExpress WinForms: DevExpress.Data (column and summary enums, highlight ranges)
// and DevExpress.Data.Filtering (criteria trees: group, not, unary, binary, function, property and
// value operands; a parser for the filter strings the callers build, such as
// "[Code] LIKE '%a%' AND [Qty] >= 2"; and evaluation of a criteria against a row), plus the
// mask settings types of DevExpress.Data.Mask. Written from the callers in this repository.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
    public enum SummaryMode { AllRows, Selection, Mixed }

    public class DisplayTextHighlightRange
    {
        public DisplayTextHighlightRange(int start, int length) { Start = start; Length = length; }
        public int Start { get; }
        public int Length { get; }
    }
}

namespace DevExpress.Data.Filtering
{
    public enum GroupOperatorType { And, Or }
    public enum UnaryOperatorType { Not, IsNull, Minus, Plus }
    /// <summary>
    /// The real DevExpress BinaryOperatorType also has arithmetic and bitwise members such as Plus,
    /// Minus, Multiply, Divide and Modulo. This stub has only comparisons and Like, so its parser
    /// reads no arithmetic.
    /// </summary>
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like }
    /// <summary>
    /// The real FunctionOperatorType has many more members, such as Iif, Trim and Len. Here there
    /// are only these six, and the parser looks for function names only among them, so any other
    /// function name fails to parse.
    /// </summary>
    public enum FunctionOperatorType { Contains, StartsWith, EndsWith, IsNullOrEmpty, Lower, Upper }

    /// <summary>A filter criteria tree node. Parse reads a filter string; Evaluate tests it on a row.</summary>
    public abstract class CriteriaOperator
    {
        public static CriteriaOperator Parse(string text) => string.IsNullOrWhiteSpace(text) ? null : new CriteriaParser(text).ParseAll();

        public static string ToString(CriteriaOperator criteria) => criteria?.ToString() ?? "";

        /// <summary>Value of this node for a row whose properties getProperty reads.</summary>
        public abstract object Evaluate(Func<string, object> getProperty);

        /// <summary>
        /// Evaluate and Fit belong only to this stub. The real CriteriaOperator has no method that
        /// evaluates it against a property getter; the library evaluates criteria through
        /// ExpressionEvaluator.
        /// </summary>
        public bool Fit(Func<string, object> getProperty) => Evaluate(getProperty) is true;

        internal static bool IsNull(object v) => v == null || v is DBNull;

        internal static string Text(object v) => IsNull(v) ? null : Convert.ToString(v, CultureInfo.InvariantCulture);

        internal static int Compare(object a, object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b) ? 0 : IsNull(a) ? -1 : 1;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            if (IsNumber(a) || IsNumber(b))
            {
                if (decimal.TryParse(Text(a), NumberStyles.Any, CultureInfo.InvariantCulture, out var da)
                    && decimal.TryParse(Text(b), NumberStyles.Any, CultureInfo.InvariantCulture, out var db))
                    return da.CompareTo(db);
            }
            if (a is DateTime ta && b is DateTime tb) return ta.CompareTo(tb);
            if (a is DateTime t1 && DateTime.TryParse(Text(b), out var t2)) return t1.CompareTo(t2);
            if (a is bool || b is bool) return string.Compare(Text(a), Text(b), StringComparison.OrdinalIgnoreCase);
            return string.Compare(Text(a), Text(b), StringComparison.CurrentCulture);
        }

        private static bool IsNumber(object v) => v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint
            || v is long || v is ulong || v is float || v is double || v is decimal;

        internal static bool Like(string value, string pattern)
        {
            if (value == null || pattern == null) return false;
            var rx = new StringBuilder("^");
            foreach (char c in pattern)
                rx.Append(c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
            rx.Append('$');
            return Regex.IsMatch(value, rx.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty() { }
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
        public override object Evaluate(Func<string, object> getProperty) => getProperty(PropertyName);
        public override string ToString() => "[" + PropertyName + "]";
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue() { }
        public OperandValue(object value) { Value = value; }
        public object Value { get; set; }
        public override object Evaluate(Func<string, object> getProperty) => Value;
        public override string ToString() => Value switch
        {
            null => "null",
            string s => "'" + s.Replace("'", "''") + "'",
            bool b => b ? "True" : "False",
            DateTime d => "#" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#",
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => Value.ToString()
        };
    }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator() { }
        public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            Operands.AddRange(operands.Where(o => o is not null));
        }
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }
        public GroupOperator(params CriteriaOperator[] operands) : this(GroupOperatorType.And, operands) { }
        public GroupOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();

        public static CriteriaOperator And(CriteriaOperator left, CriteriaOperator right) => Combine(GroupOperatorType.And, left, right);
        public static CriteriaOperator Or(CriteriaOperator left, CriteriaOperator right) => Combine(GroupOperatorType.Or, left, right);
        public static CriteriaOperator Combine(GroupOperatorType type, CriteriaOperator left, CriteriaOperator right)
        {
            if (left is null) return right;
            if (right is null) return left;
            return new GroupOperator(type, left, right);
        }

        public override object Evaluate(Func<string, object> getProperty)
        {
            if (Operands.Count == 0) return true;
            return OperatorType == GroupOperatorType.And
                ? Operands.All(o => o.Evaluate(getProperty) is true)
                : Operands.Any(o => o.Evaluate(getProperty) is true);
        }

        public override string ToString() => "(" + string.Join(OperatorType == GroupOperatorType.And ? " And " : " Or ", Operands) + ")";
    }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator() { }
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand) { OperatorType = type; Operand = operand; }
        public UnaryOperatorType OperatorType { get; set; }
        public CriteriaOperator Operand { get; set; }

        public override object Evaluate(Func<string, object> getProperty)
        {
            object v = Operand?.Evaluate(getProperty);
            return OperatorType switch
            {
                UnaryOperatorType.Not => !(v is true),
                UnaryOperatorType.IsNull => IsNull(v),
                UnaryOperatorType.Minus => IsNull(v) ? null : -Convert.ToDecimal(v),
                _ => v
            };
        }

        public override string ToString() => OperatorType switch
        {
            UnaryOperatorType.Not => "Not " + Operand,
            UnaryOperatorType.IsNull => Operand + " Is Null",
            UnaryOperatorType.Minus => "-" + Operand,
            _ => Operand?.ToString()
        };
    }

    public class NotOperator : UnaryOperator
    {
        public NotOperator() { OperatorType = UnaryOperatorType.Not; }
        public NotOperator(CriteriaOperator operand) : base(UnaryOperatorType.Not, operand) { }
    }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator() { }
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type)
        {
            LeftOperand = left; RightOperand = right; OperatorType = type;
        }
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type = BinaryOperatorType.Equal)
            : this(new OperandProperty(propertyName), new OperandValue(value), type) { }
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }

        public override object Evaluate(Func<string, object> getProperty)
        {
            object l = LeftOperand?.Evaluate(getProperty), r = RightOperand?.Evaluate(getProperty);
            switch (OperatorType)
            {
                case BinaryOperatorType.Like: return Like(Text(l), Text(r));
                // Equal and NotEqual go through Compare, which ranks null as equal to null and as
                // less than any value. So [X] = null is true when X is null or DBNull. The
                // ordering operators below return false when either side is null.
                case BinaryOperatorType.Equal: return Compare(l, r) == 0;
                case BinaryOperatorType.NotEqual: return Compare(l, r) != 0;
            }
            if (IsNull(l) || IsNull(r)) return false;
            int c = Compare(l, r);
            return OperatorType switch
            {
                BinaryOperatorType.Greater => c > 0,
                BinaryOperatorType.Less => c < 0,
                BinaryOperatorType.GreaterOrEqual => c >= 0,
                _ => c <= 0
            };
        }

        public override string ToString()
        {
            string op = OperatorType switch
            {
                BinaryOperatorType.Equal => "=",
                BinaryOperatorType.NotEqual => "<>",
                BinaryOperatorType.Greater => ">",
                BinaryOperatorType.Less => "<",
                BinaryOperatorType.GreaterOrEqual => ">=",
                BinaryOperatorType.LessOrEqual => "<=",
                _ => "Like"
            };
            return LeftOperand + " " + op + " " + RightOperand;
        }
    }

    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator() { }
        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands)
        {
            OperatorType = type;
            Operands.AddRange(operands);
        }
        public FunctionOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();

        public override object Evaluate(Func<string, object> getProperty)
        {
            var values = Operands.Select(o => Text(o?.Evaluate(getProperty))).ToList();
            string a = values.Count > 0 ? values[0] : null, b = values.Count > 1 ? values[1] : null;
            return OperatorType switch
            {
                FunctionOperatorType.Contains => a != null && b != null && a.IndexOf(b, StringComparison.CurrentCultureIgnoreCase) >= 0,
                FunctionOperatorType.StartsWith => a != null && b != null && a.StartsWith(b, StringComparison.CurrentCultureIgnoreCase),
                FunctionOperatorType.EndsWith => a != null && b != null && a.EndsWith(b, StringComparison.CurrentCultureIgnoreCase),
                FunctionOperatorType.IsNullOrEmpty => string.IsNullOrEmpty(a),
                FunctionOperatorType.Lower => a?.ToLower(),
                _ => a?.ToUpper()
            };
        }

        public override string ToString() => OperatorType + "(" + string.Join(", ", Operands) + ")";
    }

    /// <summary>Reads the criteria language of filter strings: [Property], 'text', numbers, True/False,
    /// null, #date#, comparisons (= == &lt;&gt; != &lt; &lt;= &gt; &gt;= Like), Is Null, And/Or/Not,
    /// parentheses and the functions Contains/StartsWith/EndsWith/IsNullOrEmpty.</summary>
    internal sealed class CriteriaParser
    {
        private readonly string s;
        private int p;

        public CriteriaParser(string text) { s = text; }

        public CriteriaOperator ParseAll()
        {
            var c = ParseOr();
            Skip();
            if (p < s.Length) throw new FormatException("Unexpected text in criteria at " + p + ": " + s);
            return c;
        }

        private void Skip() { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

        private bool Word(string w)
        {
            Skip();
            if (string.Compare(s, p, w, 0, w.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            int end = p + w.Length;
            if (char.IsLetter(w[0]) && end < s.Length && (char.IsLetterOrDigit(s[end]) || s[end] == '_')) return false;
            p = end;
            return true;
        }

        private CriteriaOperator ParseOr()
        {
            var left = ParseAnd();
            while (Word("Or") || Word("||")) left = GroupOperator.Or(left, ParseAnd());
            return left;
        }

        private CriteriaOperator ParseAnd()
        {
            var left = ParseNot();
            while (Word("And") || Word("&&")) left = GroupOperator.And(left, ParseNot());
            return left;
        }

        private CriteriaOperator ParseNot()
        {
            if (Word("Not") || Word("!")) return new NotOperator(ParseNot());
            return ParseComparison();
        }

        /// <summary>
        /// The real criteria language also has In and Between operators and arithmetic. This stub
        /// reads only Is [Not] Null, the comparison operators and Like, so a string that uses the
        /// others throws FormatException here.
        /// </summary>
        private CriteriaOperator ParseComparison()
        {
            var left = ParseOperand();
            if (Word("Is"))
            {
                bool not = Word("Not");
                if (!Word("Null")) throw new FormatException("Null expected after Is: " + s);
                var isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return not ? new NotOperator(isNull) : isNull;
            }
            string[] ops = { "==", "<>", "!=", "<=", ">=", "=", "<", ">", "Like" };
            foreach (var op in ops)
            {
                if (!Word(op)) continue;
                var right = ParseOperand();
                var type = op switch
                {
                    "==" or "=" => BinaryOperatorType.Equal,
                    "<>" or "!=" => BinaryOperatorType.NotEqual,
                    "<=" => BinaryOperatorType.LessOrEqual,
                    ">=" => BinaryOperatorType.GreaterOrEqual,
                    "<" => BinaryOperatorType.Less,
                    ">" => BinaryOperatorType.Greater,
                    _ => BinaryOperatorType.Like
                };
                return new BinaryOperator(left, right, type);
            }
            return left;
        }

        private CriteriaOperator ParseOperand()
        {
            Skip();
            if (p >= s.Length) throw new FormatException("Operand expected: " + s);
            char c = s[p];
            if (c == '(')
            {
                p++;
                var inner = ParseOr();
                Expect(')');
                return inner;
            }
            if (c == '[')
            {
                int end = s.IndexOf(']', p);
                if (end < 0) throw new FormatException("] expected: " + s);
                var prop = new OperandProperty(s.Substring(p + 1, end - p - 1));
                p = end + 1;
                return prop;
            }
            if (c == '\'')
            {
                var sb = new StringBuilder();
                p++;
                while (p < s.Length)
                {
                    if (s[p] == '\'')
                    {
                        if (p + 1 < s.Length && s[p + 1] == '\'') { sb.Append('\''); p += 2; continue; }
                        break;
                    }
                    sb.Append(s[p++]);
                }
                Expect('\'');
                return new OperandValue(sb.ToString());
            }
            if (c == '#')
            {
                int end = s.IndexOf('#', p + 1);
                if (end < 0) throw new FormatException("# expected: " + s);
                var d = DateTime.Parse(s.Substring(p + 1, end - p - 1), CultureInfo.InvariantCulture);
                p = end + 1;
                return new OperandValue(d);
            }
            if (char.IsDigit(c) || c == '-' || c == '.')
            {
                int start = p++;
                while (p < s.Length && (char.IsDigit(s[p]) || s[p] == '.')) p++;
                string num = s.Substring(start, p - start);
                if (p < s.Length && "mMfFdDlL".IndexOf(s[p]) >= 0) p++;
                if (num.Contains('.')) return new OperandValue(decimal.Parse(num, CultureInfo.InvariantCulture));
                return new OperandValue(long.TryParse(num, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)
                    ? (l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l)
                    : decimal.Parse(num, CultureInfo.InvariantCulture));
            }
            if (Word("True")) return new OperandValue(true);
            if (Word("False")) return new OperandValue(false);
            if (Word("Null")) return new OperandValue(null);
            foreach (FunctionOperatorType f in Enum.GetValues(typeof(FunctionOperatorType)))
            {
                int save = p;
                if (Word(f.ToString()) && Peek('('))
                {
                    p++;
                    var args = new List<CriteriaOperator>();
                    if (!Peek(')'))
                    {
                        do { args.Add(ParseOr()); } while (Accept(','));
                    }
                    Expect(')');
                    return new FunctionOperator(f, args.ToArray());
                }
                p = save;
            }
            // A bare name is a property.
            int st = p;
            while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_' || s[p] == '.')) p++;
            if (p == st) throw new FormatException("Unexpected character '" + c + "' in criteria: " + s);
            return new OperandProperty(s.Substring(st, p - st));
        }

        private bool Peek(char c) { Skip(); return p < s.Length && s[p] == c; }
        private bool Accept(char c) { if (!Peek(c)) return false; p++; return true; }
        private void Expect(char c) { if (!Accept(c)) throw new FormatException("'" + c + "' expected in criteria: " + s); }
    }
}

namespace DevExpress.Data.Mask
{
    /// <summary>Marker type named in mask settings ("MaskManagerType").</summary>
    public class NumericMaskManager { }
}

namespace DevExpress.Data.Mask.Internal
{
    /// <summary>Typed mask settings; Numeric is the number mask (edit mask and its options).</summary>
    public class MaskSettings<TMaskType>
    {
        public class Numeric : DevExpress.XtraEditors.Mask.MaskSettings.Numeric
        {
        }
    }
}
