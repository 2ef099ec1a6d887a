/*
 * Turns the text of a layer query into a tree of Expression nodes and defines OperatorExpr, the
 * node used for operators. ParseExpression resets the state, Tokenize splits the whole text into
 * _Tokens ending with an End token, and the Parse methods then consume tokens through _Pos, from
 * the lowest precedence (OR) down to single operands. Bare names are resolved in a fixed order:
 * TRUE, FALSE and PI, then the layer's custom fields, then spatial relations, then functions.
 * Every syntax error goes through ParseError. ROWID and OID nodes receive the ShapeItem that is
 * set when parsing runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SolleVik.StringManager;

namespace SolleVik.Core.Expressions
{
    /// <summary>
    /// Parses a query expression of a layer into an Expression tree and evaluates it against the
    /// record set in ShapeItem. The language: literals ('text', numbers, TRUE, FALSE), field
    /// names (plain or in [brackets]), + - * / DIV MOD ^ SHL SHR, = &lt;&gt; &lt; &gt; &lt;= &gt;=,
    /// NOT AND OR XOR, [NOT] BETWEEN a AND b, [NOT] IN (...), [NOT] LIKE p [ESCAPE e], the
    /// built-in functions and, last, user functions the host accepts through Gis.UdfCheck. A
    /// trailing ORDER BY e1 [DESC], ... fills OrderByList.
    /// </summary>
    public class ExpressionSolver
    {
        /// <summary>
        /// May be null; field lookup and user functions are then skipped.
        /// </summary>
        private readonly Layer _Layer;
        private Expression _Expression;
        private readonly List<Expression> _OrderByList = new List<Expression>();
        private ShapeItem _ShapeItem;

        /// <summary>
        /// Built by Tokenize and always ends with one End token.
        /// </summary>
        private List<Tok> _Tokens;
        /// <summary>
        /// Index of the next token; Next never moves past End, so Peek always has a token to
        /// return.
        /// </summary>
        private int _Pos;

        public ExpressionSolver(Layer layer)
        {
            _Layer = layer;
        }

        public Layer Layer { get { return _Layer; } }

        /// <summary>The parsed expression; null before parsing or for an empty text.</summary>
        public Expression Expression { get { return _Expression; } }

        public List<Expression> OrderByList { get { return _OrderByList; } }

        /// <summary>The record the expression is evaluated against.</summary>
        public ShapeItem ShapeItem
        {
            get { return _ShapeItem; }
            set { _ShapeItem = value; }
        }

        /// <summary>Parses the text; a syntax error raises a GisException.</summary>
        public void ParseExpression(string text)
        {
            // Results of the previous parse are cleared first so they cannot mix with the new
            // ones.
            _Expression = null;
            _OrderByList.Clear();
            _Tokens = Tokenize(text ?? string.Empty);
            _Pos = 0;
            // A text that starts with ORDER has no filter; Expression stays null and only the sort
            // list is read.
            if (!IsWord("ORDER"))
                _Expression = ParseOr();
            if (IsWord("ORDER"))
            {
                Next();
                ExpectWord("BY");
                do
                {
                    Expression e = ParseOr();
                    // DESC sets Descending on that key; ASC is consumed and changes nothing.
                    if (IsWord("DESC")) { Next(); e.Descending = true; }
                    else if (IsWord("ASC")) Next();
                    _OrderByList.Add(e);
                } while (Accept(","));
            }
            // Leftover tokens are an error at their position: in "A = 1 B" it is reported at B.
            if (Peek.Kind != TokKind.End) Fail();
        }

        #region Tokens

        private enum TokKind { End, Number, Text, Ident, Symbol }

        private struct Tok
        {
            public TokKind Kind;
            public string Value;
            public int Pos;
        }

        /// <summary>
        /// Scans by character kind: "[My Field] &gt;= 10.5e2" gives Ident "My Field", Symbol
        /// "&gt;=", Number "10.5e2" and End.
        /// </summary>
        private static List<Tok> Tokenize(string s)
        {
            List<Tok> list = new List<Tok>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                // A number starts with a digit, or with a dot followed by a digit, so ".5" is a
                // number while a lone "." becomes a Symbol.
                if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    // An optional exponent is kept in the token: in "1.5E-3" the E, the sign and
                    // the digits all belong to it.
                    if (i < s.Length && (s[i] == 'e' || s[i] == 'E'))
                    {
                        i++;
                        if (i < s.Length && (s[i] == '+' || s[i] == '-')) i++;
                        while (i < s.Length && char.IsDigit(s[i])) i++;
                    }
                    list.Add(new Tok { Kind = TokKind.Number, Value = s.Substring(start, i - start), Pos = start });
                }
                else if (c == '\'' || c == '"')
                {
                    // Either quote opens a text, and the same quote doubled inside it stands for
                    // one: 'it''s' gives it's. A text with no closing quote is reported at its
                    // opening quote.
                    StringBuilder sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= s.Length) throw ParseError(string.Format(Strings.Expression_ParseError, start));
                        if (s[i] == c)
                        {
                            if (i + 1 < s.Length && s[i + 1] == c) { sb.Append(c); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Tok { Kind = TokKind.Text, Value = sb.ToString(), Pos = start });
                }
                else if (c == '[')
                {
                    // A bracketed name runs to the first ']' with no escape, so it may hold spaces
                    // and symbols but not ']'; the brackets are not part of the value.
                    int end = s.IndexOf(']', i);
                    if (end < 0) throw ParseError(string.Format(Strings.Expression_ParseError, start));
                    list.Add(new Tok { Kind = TokKind.Ident, Value = s.Substring(i + 1, end - i - 1), Pos = start });
                    i = end + 1;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.')) i++;
                    // Dots stay in the name, so Towns.POP is a single token; MakeIdentifier
                    // removes the layer prefix.
                    list.Add(new Tok { Kind = TokKind.Ident, Value = s.Substring(start, i - start), Pos = start });
                }
                else
                {
                    // Two-character operators are tested first so that "<=" is not split into "<"
                    // and "="; any other character becomes a one-character Symbol, which the
                    // grammar rejects if no rule takes it.
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    if (two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "<<" || two == ">>")
                    {
                        list.Add(new Tok { Kind = TokKind.Symbol, Value = two, Pos = start });
                        i += 2;
                    }
                    else
                    {
                        list.Add(new Tok { Kind = TokKind.Symbol, Value = c.ToString(), Pos = start });
                        i++;
                    }
                }
            }
            // The End token sits at the text length, so an error at the end of the text reports
            // that position.
            list.Add(new Tok { Kind = TokKind.End, Value = string.Empty, Pos = s.Length });
            return list;
        }

        private Tok Peek { get { return _Tokens[_Pos]; } }

        private Tok Next()
        {
            Tok t = _Tokens[_Pos];
            if (t.Kind != TokKind.End) _Pos++;
            return t;
        }

        private bool IsWord(string word)
        {
            // Keywords match without regard to case. Since bracketed names are Ident tokens too,
            // [ORDER] or [and] also count as keywords.
            return Peek.Kind == TokKind.Ident && string.Compare(Peek.Value, word, true) == 0;
        }

        private bool IsWordAt(int offset, string word)
        {
            int p = _Pos + offset;
            // Looks ahead without consuming; an offset past the list gives false.
            return p < _Tokens.Count && _Tokens[p].Kind == TokKind.Ident && string.Compare(_Tokens[p].Value, word, true) == 0;
        }

        private bool IsSymbol(string symbol)
        {
            return Peek.Kind == TokKind.Symbol && Peek.Value == symbol;
        }

        private bool Accept(string symbol)
        {
            if (!IsSymbol(symbol)) return false;
            Next();
            return true;
        }

        private void Expect(string symbol)
        {
            if (!Accept(symbol)) Fail();
        }

        private void ExpectWord(string word)
        {
            if (!IsWord(word)) Fail();
            Next();
        }

        /// <summary>Reports the error as the library does (Globals.GisError) and gives the exception to throw.</summary>
        private static Exception ParseError(string message)
        {
            // The message is reported here, before the caller throws the returned exception.
            Globals.GisError(message);
            return new GisException();
        }

        private void Fail()
        {
            throw ParseError(string.Format(Strings.Expression_ParseError, Peek.Pos));
        }

        #endregion

        #region Grammar

        /// <summary>
        /// Precedence climbs from OR through XOR, AND, NOT, comparisons, + and -, the
        /// multiplicative operators and ^ to unary signs. The while loops make binary operators
        /// left-associative: a OR b OR c becomes (a OR b) OR c.
        /// </summary>
        private Expression ParseOr()
        {
            Expression left = ParseXor();
            while (IsWord("OR")) { Next(); left = new OperatorExpr(Operator.Or, left, ParseXor()); }
            return left;
        }

        private Expression ParseXor()
        {
            Expression left = ParseAnd();
            while (IsWord("XOR")) { Next(); left = new OperatorExpr(Operator.Xor, left, ParseAnd()); }
            return left;
        }

        private Expression ParseAnd()
        {
            Expression left = ParseNot();
            while (IsWord("AND")) { Next(); left = new OperatorExpr(Operator.And, left, ParseNot()); }
            return left;
        }

        private Expression ParseNot()
        {
            // NOT is a prefix and may repeat (NOT NOT x). It binds more loosely than comparisons,
            // so NOT A = 1 means NOT (A = 1).
            if (IsWord("NOT")) { Next(); return new OperatorExpr(Operator.Not, ParseNot(), null); }
            return ParseRelation();
        }

        private Expression ParseRelation()
        {
            Expression left = ParseAdd();
            bool not = false;
            // A NOT after an operand is taken only when BETWEEN, IN or LIKE follows it; the
            // two-token lookahead is needed to tell this case from a NOT that starts an operand.
            if (IsWord("NOT") && (IsWordAt(1, "BETWEEN") || IsWordAt(1, "IN") || IsWordAt(1, "LIKE")))
            {
                Next();
                not = true;
            }
            if (IsWord("BETWEEN"))
            {
                Next();
                // The bounds are read with ParseAdd, so the next AND is taken as the BETWEEN
                // separator: X BETWEEN 1 AND 5 AND Y = 2 becomes (X BETWEEN 1 AND 5) AND (Y = 2).
                Expression low = ParseAdd();
                ExpectWord("AND");
                Expression high = ParseAdd();
                return new BetweenExpr(new ParameterCollection(left, low, high), not);
            }
            if (IsWord("IN"))
            {
                Next();
                Expect("(");
                // The tested value is the first parameter and the list items follow; items may be
                // full expressions because the parentheses delimit them.
                ParameterCollection p = new ParameterCollection(left);
                do p.Add(ParseOr()); while (Accept(","));
                Expect(")");
                return new SQLInPredicateExpr(p, not);
            }
            if (IsWord("LIKE"))
            {
                Next();
                ParameterCollection p = new ParameterCollection(left, ParseAdd());
                // The ESCAPE expression becomes an optional third parameter.
                if (IsWord("ESCAPE")) { Next(); p.Add(ParseAdd()); }
                return new SQLLikeExpr(p, not);
            }
            Operator op;
            // Only one comparison is read here, so in 1 < 2 < 3 the second "<" is left over and
            // ParseExpression reports it.
            switch (Peek.Kind == TokKind.Symbol ? Peek.Value : null)
            {
                case "=": op = Operator.EQ; break;
                // Both <> and != give NEQ.
                case "<>": case "!=": op = Operator.NEQ; break;
                case "<": op = Operator.LT; break;
                case ">": op = Operator.GT; break;
                case "<=": op = Operator.LTE; break;
                case ">=": op = Operator.GTE; break;
                // With no comparison operator, the operand is returned unchanged.
                default: return left;
            }
            Next();
            return new RelationalOp(op, left, ParseAdd());
        }

        private Expression ParseAdd()
        {
            Expression left = ParseMult();
            while (true)
            {
                if (Accept("+")) left = new OperatorExpr(Operator.Plus, left, ParseMult());
                else if (Accept("-")) left = new OperatorExpr(Operator.Minus, left, ParseMult());
                else return left;
            }
        }

        private Expression ParseMult()
        {
            Expression left = ParsePower();
            while (true)
            {
                Operator op;
                // The symbols % << >> are accepted as alternatives to MOD, SHL and SHR.
                if (IsSymbol("*")) op = Operator.Mult;
                else if (IsSymbol("/")) op = Operator.Divide;
                else if (IsWord("DIV")) op = Operator.Div;
                else if (IsWord("MOD") || IsSymbol("%")) op = Operator.Mod;
                else if (IsWord("SHL") || IsSymbol("<<")) op = Operator.Shl;
                else if (IsWord("SHR") || IsSymbol(">>")) op = Operator.Shr;
                else return left;
                Next();
                left = new OperatorExpr(op, left, ParsePower());
            }
        }

        private Expression ParsePower()
        {
            Expression left = ParseUnary();
            // Right recursion makes ^ right-associative, so 2^3^2 is 2^(3^2) = 512; unary signs
            // bind tighter, so -2^2 is (-2)^2.
            if (Accept("^")) return new OperatorExpr(Operator.Exp, left, ParsePower());
            return left;
        }

        private Expression ParseUnary()
        {
            // Unary minus is an OperatorExpr with a null second operand; a unary plus is dropped.
            if (Accept("-")) return new OperatorExpr(Operator.Minus, ParseUnary(), null);
            if (Accept("+")) return ParseUnary();
            return ParsePrimary();
        }

        private Expression ParsePrimary()
        {
            Tok t = Peek;
            switch (t.Kind)
            {
                case TokKind.Number:
                    Next();
                    int i;
                    // Only digit-only tokens that fit an int become IntegerLiteral; "2.0", "1e3"
                    // and "3000000000" all become FloatLiteral.
                    if (t.Value.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && int.TryParse(t.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                        return new IntegerLiteral(i);
                    return new FloatLiteral(double.Parse(t.Value, CultureInfo.InvariantCulture));
                case TokKind.Text:
                    Next();
                    // StringLiteral takes the token with its quotes.
                    return new StringLiteral("'" + t.Value + "'");
                case TokKind.Symbol:
                    if (Accept("("))
                    {
                        Expression e = ParseOr();
                        Expect(")");
                        return e;
                    }
                    break;
                case TokKind.Ident:
                    Next();
                    // A name followed by "(" is a call; "()" gives an empty parameter collection.
                    if (IsSymbol("("))
                    {
                        Next();
                        ParameterCollection p = new ParameterCollection();
                        if (!IsSymbol(")"))
                            do p.Add(ParseOr()); while (Accept(","));
                        Expect(")");
                        return MakeFunction(t.Value, p);
                    }
                    return MakeIdentifier(t.Value);
            }
            // Any other token where an operand is expected, such as ")" or End, is an error at
            // that token.
            Fail();
            return null;
        }

        private Expression MakeIdentifier(string name)
        {
            // TRUE, FALSE and PI are tested before fields, and fields before spatial relations and
            // functions, so a field named Contains hides the spatial relation of that name.
            string upper = name.ToUpperInvariant();
            if (upper == "TRUE") return new BooleanLiteral(true);
            if (upper == "FALSE") return new BooleanLiteral(false);
            if (upper == "PI") return new MathExpression(new ParameterCollection(), MathFunction.Pi);
            if (_Layer != null)
            {
                // A field may be qualified with its layer's name: Towns.POP.
                if (name.StartsWith(_Layer.Name + ".", StringComparison.OrdinalIgnoreCase))
                    name = name.Substring(_Layer.Name.Length + 1);
                // A missing field is signalled by a null from the indexer and falls through to the
                // next checks.
                CustomField field = _Layer.CustomFields[name];
                if (field != null) return new CustomFieldExpr(new ParameterCollection(), _Layer, field, this);
            }
            // Spatial relations match by enum name without regard to case, e.g. "contains".
            foreach (SpatialRelation r in Enum.GetValues(typeof(SpatialRelation)))
                if (string.Compare(r.ToString(), name, true) == 0)
                    return new SpatialRelationExpr(new ParameterCollection(), r);
            // Any other bare name is treated as a function with no arguments, so it ends in a
            // user-function check or an error.
            return MakeFunction(name, new ParameterCollection());
        }

        private Expression MakeFunction(string name, ParameterCollection p)
        {
            switch (name.ToUpperInvariant())
            {
                case "IIF":
                case "IF": return new Conditional(p);
                case "FORMAT": return new FormatExpr(p);
                case "DECODE": return new DecodeExpr(p);
                case "ARGB":
                case "RGB": return new ArgbExpr(p);
                case "DISTANCE": return new DistanceExpr(p);
                case "LEFT": return new LeftExpr(p);
                case "RIGHT": return new RightExpr(p);
                case "MINOF": return new MinMaxOfExpr(p, true);
                case "MAXOF": return new MinMaxOfExpr(p, false);
                case "SHAPE": return new ShapeExpr(p, _Layer, this);
                case "ROWID":
                case "OID": return new CurrentRowOidExpr(p, _Layer, _ShapeItem);
                case "STR":
                case "TOSTRING": return new TypeCast(p, ExpressionType.String);
                case "FLOAT":
                case "TOFLOAT": return new TypeCast(p, ExpressionType.Float);
                case "INT":
                case "INTEGER":
                // Parameter types are known at parse time: INT of one Float argument becomes
                // MathFunction.Int, anything else an integer cast.
                case "TOINTEGER": return p.Count == 1 && p[0].ExpressionType == ExpressionType.Float
                        ? (Expression)new MathExpression(p, MathFunction.Int) : new TypeCast(p, ExpressionType.Integer);
                case "BOOL":
                case "TOBOOLEAN": return new TypeCast(p, ExpressionType.Boolean);
            }
            // Math functions match their enum names without regard to case; INT never gets here
            // because the switch above handles it.
            foreach (MathFunction f in Enum.GetValues(typeof(MathFunction)))
                if (string.Compare(f.ToString(), name, true) == 0)
                    return new MathExpression(p, f);
            Gis gis = _Layer != null ? _Layer.Gis : null;
            if (gis != null)
            {
                // The event is created with ExpressionType.String and false; only if the host sets
                // Accept does a UdfExpr follow, typed with the DataType the host left in the
                // event.
                UdfCheckEventArgs e = new UdfCheckEventArgs(_Layer.Name, name, p, ExpressionType.String, false, this);
                gis.OnUdfCheck(e);
                if (e.Accept) return new UdfExpr(p, gis, _Layer, name, e.DataType, this);
            }
            // A name that no step accepts is an error naming that function.
            throw ParseError(string.Format(Strings.Expression_InvalidParams, name));
        }

        #endregion
    }

    /// <summary>
    /// An arithmetic, bitwise or logical operator on one (Operand2 null) or two operands; the
    /// result type follows Expression.ResultType for the operands' common type.
    /// </summary>
    internal class OperatorExpr : Expression
    {
        private readonly Operator _Operator;
        private readonly Expression _Operand1;
        private readonly Expression _Operand2;
        private readonly ExpressionType _Type;
        /// <summary>
        /// The type the operands are read as; for a unary operator it is the operand's own type.
        /// </summary>
        private readonly ExpressionType _OperandType;

        public OperatorExpr(Operator op, Expression operand1, Expression operand2)
        {
            _Operator = op;
            _Operand1 = operand1;
            _Operand2 = operand2;
            // Types are computed once here, so a node's type is fixed when the tree is built.
            _OperandType = operand2 == null ? operand1.ExpressionType : CommonType(operand1.ExpressionType, operand2.ExpressionType);
            _Type = ResultType(op, _OperandType);
        }

        public override ExpressionType ExpressionType { get { return _Type; } }

        public override string AsString
        {
            get
            {
                if (_Type != ExpressionType.String) return base.AsString;
                // A String result joins the two operands' texts; for other types the base class
                // gives the value.
                return _Operand1.AsString + _Operand2.AsString;
            }
        }

        public override double AsFloat
        {
            get
            {
                if (_Type != ExpressionType.Float) return base.AsFloat;
                double a = _Operand1.AsFloat;
                // With no second operand the float result is the negation of the first.
                if (_Operand2 == null) return -a;
                double b = _Operand2.AsFloat;
                switch (_Operator)
                {
                    case Operator.Plus: return a + b;
                    case Operator.Minus: return a - b;
                    case Operator.Mult: return a * b;
                    case Operator.Divide: return a / b;
                    case Operator.Exp: return Math.Pow(a, b);
                }
                // A float operator with no case here, such as DIV or MOD, gives 0.
                return 0;
            }
        }

        public override int AsInteger
        {
            get
            {
                if (_Type != ExpressionType.Integer) return base.AsInteger;
                int a = _Operand1.AsInteger;
                // Unary NOT on an integer is the bitwise complement (NOT 5 = -6); the other unary
                // case negates.
                if (_Operand2 == null) return _Operator == Operator.Not ? ~a : -a;
                int b = _Operand2.AsInteger;
                switch (_Operator)
                {
                    case Operator.Plus: return a + b;
                    case Operator.Minus: return a - b;
                    case Operator.Mult: return a * b;
                    // Integer division truncates toward zero: 7 DIV 2 = 3 and -7 DIV 2 = -3; a
                    // zero divisor throws DivideByZeroException.
                    case Operator.Div: return a / b;
                    case Operator.Mod: return a % b;
                    case Operator.And: return a & b;
                    case Operator.Or: return a | b;
                    case Operator.Xor: return a ^ b;
                    // C# uses only the low five bits of the shift count, so 1 SHL 33 gives 2.
                    case Operator.Shl: return a << b;
                    case Operator.Shr: return a >> b;
                }
                return 0;
            }
        }

        public override bool AsBoolean
        {
            get
            {
                if (_Type != ExpressionType.Boolean) return base.AsBoolean;
                bool a = _Operand1.AsBoolean;
                switch (_Operator)
                {
                    case Operator.Not: return !a;
                    // AND and OR short-circuit: the second operand is not evaluated when the first
                    // already decides the result.
                    case Operator.And: return a && _Operand2.AsBoolean;
                    case Operator.Or: return a || _Operand2.AsBoolean;
                    case Operator.Xor: return a ^ _Operand2.AsBoolean;
                    case Operator.EQ: return a == _Operand2.AsBoolean;
                    case Operator.NEQ: return a != _Operand2.AsBoolean;
                }
                // Boolean operators with no case here give false.
                return false;
            }
        }
    }
}
