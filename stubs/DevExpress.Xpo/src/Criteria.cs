// Stand-in for DevExpress.Data.Filtering (CriteriaOperator and its operators): parses the criteria
// strings the program writes and evaluates them in memory against persistent objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// The DevExpress enum also has arithmetic and bitwise operator types; this stub has none of
    /// them, so the parser below reads no +, *, / or % between operands.
    /// </summary>
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like }
    public enum GroupOperatorType { And, Or }
    public enum UnaryOperatorType { Not, IsNull }
    public enum Aggregate { Exists, Count }

    public abstract class CriteriaOperator
    {
        /// <summary>Evaluates the operator on one object (the values of its properties).</summary>
        public abstract object Evaluate(object target);

        public bool Fit(object target)
        {
            object v = Evaluate(target);
            return v is bool && (bool)v;
        }

        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            if (string.IsNullOrWhiteSpace(criteria)) return null;
            return new CriteriaParser(criteria, parameters).ParseAll();
        }

        public static CriteriaOperator And(params CriteriaOperator[] operands) { return GroupOperator.Combine(GroupOperatorType.And, operands); }
        public static CriteriaOperator Or(params CriteriaOperator[] operands) { return GroupOperator.Combine(GroupOperatorType.Or, operands); }

        /// <summary>Values a path gives when it runs through a collection: the test holds if any of them fits.</summary>
        internal sealed class Many : List<object> { }
    }

    public class OperandValue : CriteriaOperator
    {
        public object Value;
        public OperandValue() { }
        public OperandValue(object value) { Value = value; }
        public override object Evaluate(object target) { return Value; }
        public override string ToString() { return Value is string ? "'" + Value + "'" : Convert.ToString(Value, CultureInfo.InvariantCulture); }
    }

    public class OperandProperty : CriteriaOperator
    {
        public string PropertyName;
        public OperandProperty(string propertyName) { PropertyName = propertyName.Trim().TrimStart('[').TrimEnd(']'); }

        public override object Evaluate(object target)
        {
            object current = target;
            foreach (string part in PropertyName.Split('.'))
                current = Step(current, part);
            return current;
        }

        static object Step(object current, string name)
        {
            if (current == null) return null;
            if (current is Many)
            {
                var many = new Many();
                foreach (object o in (Many)current) { object v = Step(o, name); if (v is Many) many.AddRange((Many)v); else many.Add(v); }
                return many;
            }
            if (current is IEnumerable && !(current is string) && !(current is byte[]))
            {
                var many = new Many();
                foreach (object o in (IEnumerable)current) many.Add(o);
                return Step(many, name);
            }
            PropertyInfo pi = current.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (pi == null)
                throw new DevExpress.Xpo.Exceptions.InvalidPropertyPathException(
                    string.Format("The '{0}' property of '{1}' does not exist.", name, current.GetType().Name));
            return pi.GetValue(current, null);
        }

        public override string ToString() { return "[" + PropertyName + "]"; }
    }

    public class BinaryOperator : CriteriaOperator
    {
        public CriteriaOperator LeftOperand, RightOperand;
        public BinaryOperatorType OperatorType;

        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type) { LeftOperand = left; RightOperand = right; OperatorType = type; }
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type) : this(new OperandProperty(propertyName), new OperandValue(value), type) { }
        public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal) { }

        public override object Evaluate(object target)
        {
            object l = LeftOperand.Evaluate(target), r = RightOperand.Evaluate(target);
            if (l is Many) return ((Many)l).Any(x => Test(x, r));
            return Test(l, r);
        }

        bool Test(object l, object r)
        {
            switch (OperatorType)
            {
                case BinaryOperatorType.Equal: return ValueComparer.AreEqual(l, r);
                case BinaryOperatorType.NotEqual: return !ValueComparer.AreEqual(l, r);
                case BinaryOperatorType.Like:
                    if (l == null || r == null) return false;
                    string pattern = "^" + System.Text.RegularExpressions.Regex.Escape(r.ToString()).Replace("%", ".*").Replace("_", ".") + "$";
                    return System.Text.RegularExpressions.Regex.IsMatch(l.ToString(), pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
            if (l == null || r == null) return false;
            int c = ValueComparer.Compare(l, r);
            switch (OperatorType)
            {
                case BinaryOperatorType.Greater: return c > 0;
                case BinaryOperatorType.Less: return c < 0;
                case BinaryOperatorType.GreaterOrEqual: return c >= 0;
                default: return c <= 0;
            }
        }

        /// <summary>
        /// The operator is written by its enum name, as in "[Age] Greater 18", which Parse here
        /// cannot read back. DevExpress writes criteria text that parses again, as in "[Age] &gt;
        /// 18".
        /// </summary>
        public override string ToString() { return LeftOperand + " " + OperatorType + " " + RightOperand; }
    }

    public class InOperator : CriteriaOperator
    {
        public CriteriaOperator LeftOperand;
        public List<CriteriaOperator> Operands = new List<CriteriaOperator>();

        public InOperator(CriteriaOperator left, IEnumerable<CriteriaOperator> operands) { LeftOperand = left; Operands.AddRange(operands); }
        public InOperator(string propertyName, params CriteriaOperator[] operands) : this(new OperandProperty(propertyName), operands) { }
        public InOperator(string propertyName, ICollection values)
        {
            LeftOperand = new OperandProperty(propertyName);
            foreach (object v in values) Operands.Add(v as CriteriaOperator ?? new OperandValue(v));
        }

        public override object Evaluate(object target)
        {
            object l = LeftOperand.Evaluate(target);
            var values = Operands.Select(o => o.Evaluate(target)).ToList();
            if (l is Many) return ((Many)l).Any(x => values.Any(v => ValueComparer.AreEqual(x, v)));
            return values.Any(v => ValueComparer.AreEqual(l, v));
        }
    }

    /// <summary>
    /// Unlike this class's siblings, GroupOperator has no ToString override, so it prints only its
    /// type name. This is also what FixedFilterString returns for a combined filter, while the
    /// DevExpress class prints the whole group as criteria text.
    /// </summary>
    public class GroupOperator : CriteriaOperator
    {
        public GroupOperatorType OperatorType;
        public List<CriteriaOperator> Operands = new List<CriteriaOperator>();

        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands.AddRange(operands.Where(o => !ReferenceEquals(o, null))); }

        internal static CriteriaOperator Combine(GroupOperatorType type, CriteriaOperator[] operands)
        {
            var list = operands.Where(o => !ReferenceEquals(o, null)).ToArray();
            if (list.Length == 0) return null;
            return list.Length == 1 ? list[0] : new GroupOperator(type, list);
        }

        public override object Evaluate(object target)
        {
            return OperatorType == GroupOperatorType.And ? Operands.All(o => o.Fit(target)) : Operands.Any(o => o.Fit(target));
        }
    }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperatorType OperatorType;
        public CriteriaOperator Operand;
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand) { OperatorType = type; Operand = operand; }
        public UnaryOperator(UnaryOperatorType type, string propertyName) : this(type, new OperandProperty(propertyName)) { }

        public override object Evaluate(object target)
        {
            if (OperatorType == UnaryOperatorType.Not) return !Operand.Fit(target);
            object v = Operand.Evaluate(target);
            return v == null || v is DBNull;
        }
    }

    /// <summary>Collection[condition] (exists) and Collection[condition].Count(); with no collection, Count() of the objects filtered.</summary>
    public class AggregateOperand : CriteriaOperator
    {
        public OperandProperty CollectionProperty;
        public CriteriaOperator Condition;
        public Aggregate AggregateType;

        public AggregateOperand(OperandProperty collection, Aggregate type, CriteriaOperator condition) { CollectionProperty = collection; AggregateType = type; Condition = condition; }

        public override object Evaluate(object target)
        {
            IEnumerable items = ReferenceEquals(CollectionProperty, null) ? target as IEnumerable : CollectionProperty.Evaluate(target) as IEnumerable;
            int count = 0;
            if (items != null)
                foreach (object o in items)
                    if (ReferenceEquals(Condition, null) || Condition.Fit(o)) count++;
            return AggregateType == Aggregate.Exists ? (object)(count > 0) : count;
        }
    }

    static class ValueComparer
    {
        static object Key(object v)
        {
            var p = v as DevExpress.Xpo.PersistentBase;
            return p != null ? p.ClassInfo.KeyProperty.GetValue(p) : v;
        }

        static bool IsNumber(object v) { return v is IConvertible && !(v is string) && !(v is DateTime) && !(v is bool) && !(v is char) || v is Enum; }

        public static bool AreEqual(object l, object r)
        {
            if (l is DevExpress.Xpo.PersistentBase && r is DevExpress.Xpo.PersistentBase) return ReferenceEquals(l, r);
            l = Key(l); r = Key(r);
            if (l == null || r == null) return l == null && r == null;
            if (IsNumber(l) && IsNumber(r)) return Convert.ToDecimal(l) == Convert.ToDecimal(r);
            if (l is Guid || r is Guid) return string.Equals(l.ToString(), r.ToString(), StringComparison.OrdinalIgnoreCase);
            if (l is bool && r is bool) return (bool)l == (bool)r;
            return Equals(l, r) || string.Equals(Convert.ToString(l, CultureInfo.InvariantCulture), Convert.ToString(r, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        public static int Compare(object l, object r)
        {
            l = Key(l); r = Key(r);
            if (IsNumber(l) && IsNumber(r)) return Convert.ToDecimal(l).CompareTo(Convert.ToDecimal(r));
            if (l is DateTime && r is DateTime) return ((DateTime)l).CompareTo((DateTime)r);
            return string.CompareOrdinal(Convert.ToString(l, CultureInfo.InvariantCulture), Convert.ToString(r, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Reads the criteria language: properties ([A.B] or A.B), values ('text', numbers, #date#, True/False/Null, ?),
    /// comparisons (= == <> != &lt; &lt;= &gt; &gt;= Like), In (...), Not, IsNull(x), And/Or (&amp;&amp; ||), Coll[cond] and Count().</summary>
    class CriteriaParser
    {
        readonly List<string> tokens = new List<string>();
        readonly object[] parameters;
        int pos, nextParameter;

        public CriteriaParser(string text, object[] parameters)
        {
            this.parameters = parameters ?? new object[0];
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (c == '\'')
                {
                    var sb = new StringBuilder("'");
                    i++;
                    while (i < text.Length) { if (text[i] == '\'') { if (i + 1 < text.Length && text[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } break; } sb.Append(text[i++]); }
                    i++;
                    tokens.Add(sb.ToString());
                    continue;
                }
                if (c == '#') { i = text.IndexOf('#', i + 1) + 1; tokens.Add(text.Substring(start, i - start)); continue; }
                if (c == '[' ) { int e = text.IndexOf(']', i); string inner = text.Substring(i + 1, e - i - 1); i = e + 1; tokens.Add("[" + inner); continue; }
                if (char.IsLetterOrDigit(c) || c == '_' || c == '^')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.' || text[i] == '^')) i++;
                    tokens.Add(text.Substring(start, i - start));
                    continue;
                }
                string two = i + 1 < text.Length ? text.Substring(i, 2) : null;
                if (two == "==" || two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "&&" || two == "||") { tokens.Add(two); i += 2; continue; }
                tokens.Add(c.ToString());
                i++;
            }
        }

        string Peek { get { return pos < tokens.Count ? tokens[pos] : null; } }
        bool Is(string t) { return Peek != null && string.Equals(Peek, t, StringComparison.OrdinalIgnoreCase); }
        void Expect(string t) { if (!Is(t)) throw new DevExpress.Data.Filtering.Exceptions.CriteriaParserException("'" + t + "' expected at '" + Peek + "'"); pos++; }

        public CriteriaOperator ParseAll()
        {
            var result = ParseOr();
            if (Peek != null) throw new DevExpress.Data.Filtering.Exceptions.CriteriaParserException("Unexpected '" + Peek + "'");
            return result;
        }

        CriteriaOperator ParseOr()
        {
            var left = ParseAnd();
            while (Is("Or") || Is("||")) { pos++; left = new GroupOperator(GroupOperatorType.Or, left, ParseAnd()); }
            return left;
        }

        CriteriaOperator ParseAnd()
        {
            var left = ParseNot();
            while (Is("And") || Is("&&")) { pos++; left = new GroupOperator(GroupOperatorType.And, left, ParseNot()); }
            return left;
        }

        CriteriaOperator ParseNot()
        {
            if (Is("Not") || Is("!")) { pos++; return new UnaryOperator(UnaryOperatorType.Not, ParseNot()); }
            return ParseComparison();
        }

        CriteriaOperator ParseComparison()
        {
            var left = ParsePrimary();
            if (Is("In"))
            {
                pos++; Expect("(");
                var list = new List<CriteriaOperator>();
                while (!Is(")")) { list.Add(ParsePrimary()); if (Is(",")) pos++; }
                pos++;
                return new InOperator(left, list);
            }
            BinaryOperatorType type;
            switch ((Peek ?? "").ToLowerInvariant())
            {
                case "=": case "==": type = BinaryOperatorType.Equal; break;
                case "<>": case "!=": type = BinaryOperatorType.NotEqual; break;
                case "<": type = BinaryOperatorType.Less; break;
                case "<=": type = BinaryOperatorType.LessOrEqual; break;
                case ">": type = BinaryOperatorType.Greater; break;
                case ">=": type = BinaryOperatorType.GreaterOrEqual; break;
                case "like": type = BinaryOperatorType.Like; break;
                default: return left;
            }
            pos++;
            return new BinaryOperator(left, ParsePrimary(), type);
        }

        CriteriaOperator ParsePrimary()
        {
            string t = Peek;
            if (t == null) throw new DevExpress.Data.Filtering.Exceptions.CriteriaParserException("Unexpected end of criteria");
            pos++;
            if (t == "(") { var inner = ParseOr(); Expect(")"); return inner; }
            if (t == "-") { var v = (OperandValue)ParsePrimary(); v.Value = -Convert.ToDecimal(v.Value); return v; }
            if (t == "?") { if (nextParameter >= parameters.Length) throw new DevExpress.Data.Filtering.Exceptions.CriteriaParserException("Too few parameters"); return new OperandValue(parameters[nextParameter++]); }
            if (t[0] == '\'') return new OperandValue(t.Substring(1));
            if (t[0] == '#') return new OperandValue(DateTime.Parse(t.Trim('#'), CultureInfo.InvariantCulture));
            if (char.IsDigit(t[0]))
            {
                if (t.Contains(".")) return new OperandValue(double.Parse(t, CultureInfo.InvariantCulture));
                long n = long.Parse(t, CultureInfo.InvariantCulture);
                return new OperandValue(n <= int.MaxValue ? (object)(int)n : n);
            }
            if (string.Equals(t, "True", StringComparison.OrdinalIgnoreCase)) return new OperandValue(true);
            if (string.Equals(t, "False", StringComparison.OrdinalIgnoreCase)) return new OperandValue(false);
            if (string.Equals(t, "Null", StringComparison.OrdinalIgnoreCase)) return new OperandValue(null);
            if (Is("("))
            {
                pos++;
                if (string.Equals(t, "IsNull", StringComparison.OrdinalIgnoreCase)) { var arg = ParseOr(); Expect(")"); return new UnaryOperator(UnaryOperatorType.IsNull, arg); }
                if (string.Equals(t, "Count", StringComparison.OrdinalIgnoreCase)) { Expect(")"); return new AggregateOperand(null, Aggregate.Count, null); }
                // Only IsNull and Count are known as functions here; any other name followed by
                // "(" throws. The DevExpress criteria language also has many other functions, such
                // as Upper and Len.
                throw new DevExpress.Data.Filtering.Exceptions.CriteriaParserException("Unknown function " + t);
            }
            var prop = new OperandProperty(t);
            if (Peek != null && Peek.StartsWith("[") && t[0] != '[')
            {
                // Coll[condition], optionally followed by .Count()
                string inner = tokens[pos].Substring(1);
                pos++;
                var cond = string.IsNullOrWhiteSpace(inner) ? null : new CriteriaParser(inner, parameters.Skip(nextParameter).ToArray()).ParseAll();
                if (Is("."))
                {
                    pos++; Expect("Count"); Expect("("); Expect(")");
                    return new AggregateOperand(prop, Aggregate.Count, cond);
                }
                return new AggregateOperand(prop, Aggregate.Exists, cond);
            }
            return prop;
        }
    }
}

namespace DevExpress.Data.Filtering.Exceptions
{
    public class CriteriaParserException : Exception { public CriteriaParserException(string message) : base(message) { } }
}
