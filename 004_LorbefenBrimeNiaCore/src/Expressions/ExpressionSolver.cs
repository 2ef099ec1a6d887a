/*
 * Turns expression text into a tree of Expression nodes and binds that tree to a layer's rows.
 * ParseExpression creates a Parser, whose constructor reads the first token; recursive-descent
 * methods then run from ParseOr down to ParsePrimary, each calling Next to advance. Nodes that
 * read row data receive the solver's single SolverEnumerator. That enumerator looks up Enumerator
 * on every call, so a tree built once follows later changes to Enumerator. Operator nodes fix
 * their type when they are built, while UdfExpr asks the data source on each read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    /// <summary>
    /// Parses an expression over a layer's rows and keeps its tree; Expression then gives the value at the row the
    /// solver stands on (the Enumerator's row, or the layer's current row when no enumerator is set).
    /// Grammar (case-insensitive keywords):
    ///   OR/XOR &lt; AND &lt; NOT &lt; comparisons (= &lt;&gt; &lt; &lt;= &gt; &gt;=, [NOT] LIKE p [ESCAPE e], [NOT] BETWEEN a AND b, [NOT] IN (a, ...))
    ///   &lt; + - &lt; * / DIV MOD SHL (&lt;&lt;) SHR (&gt;&gt;) &lt; ^ (EXP) &lt; unary - ; literals 12, 1.5, 'text', TRUE, FALSE;
    ///   column names (or [column name], column.Property); function calls NAME(args).
    /// Functions: the math functions of MathFunction, DECODE, IIF (IF), ARGB, DISTANCE, OID, the shape values of ShapeOperator
    /// (AREA(layer), ...), QUERY_LAYER(layer, relation, ...), QUERY_VECTOR(layer, relation, VECTOR(...)),
    /// QUERY_SCOPE(layer), VECTOR/POLYGON(x1, y1, ...), BUFFER(width, x1, y1, ...); any other name is offered to the
    /// data source as a user function (UdfCheck / UdfSolve).
    /// </summary>
    public class ExpressionSolver
    {
        /// <summary>
        /// The layer that names resolve against and whose data source answers user functions.
        /// </summary>
        private Layer _Layer;
        private IShapeEnumerator _Enumerator;
        private Expression _Expression;
        /// <summary>
        /// Created once per solver and shared by every node that reads the row. It looks up
        /// _Enumerator on each call, so reassigning Enumerator redirects a tree that is already
        /// built.
        /// </summary>
        private SolverEnumerator _Current;

        public ExpressionSolver(Layer layer) : this(layer, null)
        {
        }

        public ExpressionSolver(Layer layer, IShapeEnumerator enumerator)
        {
            _Layer = layer;
            _Enumerator = enumerator;
            _Current = new SolverEnumerator(this);
        }

        public Layer Layer { get { return _Layer; } }

        /// <summary>The row source the expression reads; null reads the layer's current row.</summary>
        public IShapeEnumerator Enumerator
        {
            get { return _Enumerator; }
            set { _Enumerator = value; }
        }

        public Expression Expression { get { return _Expression; } }

        /// <summary>The row the solver stands on.</summary>
        public IShapeEnumerator ShapeItem { get { return _Current; } }

        /// <summary>Parses <paramref name="text"/>; a syntax error is reported through Globals.GisError.</summary>
        public bool ParseExpression(string text)
        {
            // Cleared first, so a failed or empty parse leaves Expression null; a syntax error
            // leaves through the FormatException thrown by the parser.
            _Expression = null;
            // Null, empty or all-blank text returns false without running the parser.
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0) return false;
            Parser p = new Parser(this, text);
            _Expression = p.Parse();
            return _Expression != null;
        }

        #region row source

        /// <summary>Forwards to the solver's enumerator, or to the layer's current row when there is none.</summary>
        private class SolverEnumerator : IShapeEnumerator
        {
            private ExpressionSolver _s;

            public SolverEnumerator(ExpressionSolver solver) { _s = solver; }

            private IShapeEnumerator E { get { return _s._Enumerator; } }
            private Layer L { get { return _s._Layer; } }

            public EnumeratorData EnumData { get { return E != null ? E.EnumData : L.EnumData; } }
            public int Oid { get { return E != null ? E.Oid : L.CurrentRow.Oid; } }
            public bool IsDeleted { get { return E != null ? E.IsDeleted : L.CurrentRow.IsDeleted; } }
            public int ShapeIndex { get { return E != null ? E.ShapeIndex : L.CurrentRow.ShapeIndex; } }
            public int NumPoints { get { return E != null ? E.NumPoints : L.CurrentRow.NumPoints; } }
            public RectReal Bounds { get { return E != null ? E.Bounds : L.CurrentRow.Bounds; } }
            public BaseShape LoadShape() { return E != null ? E.LoadShape() : L.CurrentRow.LoadShape(); }
            /// <summary>
            /// Without an enumerator, the shape is loaded through the data source for the layer's
            /// current row and its EnumData.
            /// </summary>
            public void LoadShape(BaseShape shape) { if (E != null) E.LoadShape(shape); else L.DataSource.LayerCurrentRowLoadShape(L, shape, L.EnumData); }
            public void UpdateShape(BaseShape shape) { if (E != null) E.UpdateShape(shape); else L.CurrentRow.UpdateShape(shape); }
            /// <summary>
            /// Without an enumerator there is nothing to advance: MoveNext reports false, Reset
            /// does nothing, and neither moves the layer's current row.
            /// </summary>
            public bool MoveNext() { return E != null && E.MoveNext(); }
            public void Reset() { if (E != null) E.Reset(); }
            public void CancelFilter() { if (E != null) E.CancelFilter(); else L.CancelFilter(); }
            public void SetGraphicFilter(RectReal visualArea) { if (E != null) E.SetGraphicFilter(visualArea); else L.SetGraphicFilter(visualArea); }
            /// <summary>
            /// Without an enumerator the layer is called with the area alone, so useMinDrawLimit
            /// reaches only an enumerator.
            /// </summary>
            public void SetGraphicFilter(RectReal visualArea, bool useMinDrawLimit) { if (E != null) E.SetGraphicFilter(visualArea, useMinDrawLimit); else L.SetGraphicFilter(visualArea); }
        }

        #endregion

        #region parser

        /// <summary>
        /// Keywords such as AND, DIV or LIKE arrive as Ident tokens and are recognised by
        /// IsKeyword; Op holds only the symbolic operators.
        /// </summary>
        private enum Tok { End, Number, Str, Ident, Op, LPar, RPar, Comma }

        /// <summary>
        /// A recursive-descent parser with one token of lookahead: _tok and _val hold the current
        /// token, and _pos is the index just past it. Each parse method leaves the first token it
        /// does not consume as the current token for its caller.
        /// </summary>
        private class Parser
        {
            private ExpressionSolver _s;
            private string _text;
            private int _pos;
            private Tok _tok;
            private string _val;

            public Parser(ExpressionSolver solver, string text)
            {
                _s = solver;
                _text = text;
                // Reads the first token so that Parse can inspect _tok straight away.
                Next();
            }

            private void Error(string what)
            {
                Globals.GisError(string.Format(Strings.Expression_ParseError, what + " (" + _text + ")"));
                // Throwing after the report ends the whole parse at the first error, so no parse
                // method checks a return value for failure.
                throw new FormatException(what);
            }

            /// <summary>
            /// Skips whitespace and reads one token into _tok and _val. At the end of the text it
            /// yields End with an empty value, so repeated calls stay at End.
            /// </summary>
            private void Next()
            {
                while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos])) _pos++;
                if (_pos >= _text.Length) { _tok = Tok.End; _val = string.Empty; return; }
                char c = _text[_pos];
                int start = _pos;
                // A number starts with a digit, or with a dot followed by a digit: ".5" is a
                // number, while a lone "." falls through to the unexpected-character error.
                if (char.IsDigit(c) || (c == '.' && _pos + 1 < _text.Length && char.IsDigit(_text[_pos + 1])))
                {
                    while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.')) _pos++;
                    // Digits and dots are gathered together, so "1.2.3" becomes one token that
                    // double.Parse later rejects; an exponent such as "2E-3" stays part of the
                    // token.
                    if (_pos < _text.Length && (_text[_pos] == 'e' || _text[_pos] == 'E'))
                    {
                        _pos++;
                        if (_pos < _text.Length && (_text[_pos] == '+' || _text[_pos] == '-')) _pos++;
                        while (_pos < _text.Length && char.IsDigit(_text[_pos])) _pos++;
                    }
                    _tok = Tok.Number; _val = _text.Substring(start, _pos - start);
                }
                else if (c == '\'' || c == '"')
                {
                    // Quotes may be single or double. Inside, a doubled delimiter stands for one,
                    // so 'it''s' reads as it's and "say ""hi""" as say "hi". Text that ends before
                    // the closing quote is an error.
                    StringBuilder sb = new StringBuilder();
                    _pos++;
                    while (true)
                    {
                        if (_pos >= _text.Length) Error("unterminated string");
                        if (_text[_pos] == c)
                        {
                            if (_pos + 1 < _text.Length && _text[_pos + 1] == c) { sb.Append(c); _pos += 2; continue; }
                            _pos++;
                            break;
                        }
                        sb.Append(_text[_pos++]);
                    }
                    _tok = Tok.Str; _val = sb.ToString();
                }
                else if (c == '[')
                {
                    // A bracketed name runs to the first ']', so it can hold spaces: [Pop Total]
                    // gives "Pop Total". The loop below appends each dotted part, so [Pop
                    // Total].Max gives "Pop Total.Max".
                    int end = _text.IndexOf(']', _pos);
                    if (end < 0) Error("missing ]");
                    _tok = Tok.Ident; _val = _text.Substring(_pos + 1, end - _pos - 1);
                    _pos = end + 1;
                    while (_pos < _text.Length && _text[_pos] == '.')
                    {
                        int s = ++_pos;
                        while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_')) _pos++;
                        _val += "." + _text.Substring(s, _pos - s);
                    }
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_' || _text[_pos] == '.')) _pos++;
                    // Dots belong to plain names, so Towns.Name is a single token that Identifier
                    // splits later.
                    _tok = Tok.Ident; _val = _text.Substring(start, _pos - start);
                }
                else if (c == '(') { _pos++; _tok = Tok.LPar; _val = "("; }
                else if (c == ')') { _pos++; _tok = Tok.RPar; _val = ")"; }
                else if (c == ',') { _pos++; _tok = Tok.Comma; _val = ","; }
                else
                {
                    // Two-character operators are tried first, so "<=" is not read as "<" then
                    // "="; "!=" is stored as "<>" so that later code checks only one spelling.
                    string two = _pos + 1 < _text.Length ? _text.Substring(_pos, 2) : string.Empty;
                    if (two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == "<<" || two == ">>") { _pos += 2; _tok = Tok.Op; _val = two == "!=" ? "<>" : two; }
                    else if ("=<>+-*/^".IndexOf(c) >= 0) { _pos++; _tok = Tok.Op; _val = c.ToString(); }
                    else Error("unexpected character " + c);
                }
            }

            private bool IsKeyword(string k)
            {
                // Keyword tests ignore case, so and, And and AND are the same operator.
                return _tok == Tok.Ident && string.Compare(_val, k, true) == 0;
            }

            private bool IsOp(string o)
            {
                return _tok == Tok.Op && _val == o;
            }

            public Expression Parse()
            {
                Expression e = ParseOr();
                // Text left over after a full expression is rejected: "a = 1)" fails with
                // "unexpected )".
                if (_tok != Tok.End) Error("unexpected " + _val);
                return e;
            }

            private Expression ParseOr()
            {
                Expression e = ParseAnd();
                // OR and XOR share one level and group to the left: a OR b XOR c is (a OR b) XOR
                // c.
                while (IsKeyword("OR") || IsKeyword("XOR"))
                {
                    Operator op = IsKeyword("OR") ? Operator.Or : Operator.Xor;
                    Next();
                    // BinaryOp settles its result type in its constructor, so an operator misused
                    // on a type is reported during parsing.
                    e = new BinaryOp(op, e, ParseAnd());
                }
                return e;
            }

            private Expression ParseAnd()
            {
                Expression e = ParseNot();
                while (IsKeyword("AND"))
                {
                    Next();
                    e = new BinaryOp(Operator.And, e, ParseNot());
                }
                return e;
            }

            private Expression ParseNot()
            {
                // NOT binds more loosely than comparisons, so NOT a = 1 means NOT (a = 1);
                // repeated NOTs nest.
                if (IsKeyword("NOT"))
                {
                    Next();
                    return new UnaryOp(Operator.Not, ParseNot());
                }
                return ParseRelation();
            }

            private Expression ParseRelation()
            {
                Expression e = ParseAdd();
                bool not = false;
                // A NOT that follows an operand must start NOT LIKE, NOT BETWEEN or NOT IN; "a NOT
                // = 1" is an error.
                if (IsKeyword("NOT")) { Next(); not = true; if (!IsKeyword("LIKE") && !IsKeyword("BETWEEN") && !IsKeyword("IN")) Error("LIKE, BETWEEN or IN expected"); }
                if (IsKeyword("BETWEEN"))
                {
                    Next();
                    // The bounds are read with ParseAdd, below the AND level, so the next AND is
                    // taken as the separator. Thus x BETWEEN 1 AND 5 AND y = 2 parses as (x
                    // BETWEEN 1 AND 5) AND (y = 2).
                    Expression low = ParseAdd();
                    if (!IsKeyword("AND")) Error("AND expected");
                    Next();
                    return new BetweenExpr(new ParameterCollection(e, low, ParseAdd()), not);
                }
                if (IsKeyword("IN"))
                {
                    Next();
                    if (_tok != Tok.LPar) Error("( expected");
                    // ParseArguments consumes the '(' itself, which is why its presence is only
                    // checked here. The tested value goes in front, so x IN (1, 2) yields the
                    // parameters x, 1, 2.
                    ParameterCollection list = ParseArguments("IN");
                    list.Insert(0, e);
                    return new SQLInPredicateExpr(list, not);
                }
                if (IsKeyword("LIKE"))
                {
                    Next();
                    ParameterCollection pc = new ParameterCollection(e, ParseAdd());
                    if (IsKeyword("ESCAPE")) { Next(); pc.Add(ParseAdd()); }
                    return new SQLLikeExpr(pc, not);
                }
                // Only one comparison is taken, so in a < b < c parsing stops at the second '<'
                // and Parse reports it as unexpected.
                if (_tok == Tok.Op)
                {
                    Operator op;
                    switch (_val)
                    {
                        case "=": op = Operator.EQ; break;
                        case "<>": op = Operator.NEQ; break;
                        case "<": op = Operator.LT; break;
                        case "<=": op = Operator.LTE; break;
                        case ">": op = Operator.GT; break;
                        case ">=": op = Operator.GTE; break;
                        default: return e;
                    }
                    Next();
                    return new RelationalOp(op, e, ParseAdd());
                }
                return e;
            }

            private Expression ParseAdd()
            {
                Expression e = ParseMul();
                while (IsOp("+") || IsOp("-"))
                {
                    Operator op = IsOp("+") ? Operator.Plus : Operator.Minus;
                    Next();
                    e = new BinaryOp(op, e, ParseMul());
                }
                return e;
            }

            private Expression ParseMul()
            {
                Expression e = ParsePower();
                while (true)
                {
                    Operator op;
                    // The keyword forms and << >> share the level of * and /, above + and -: 1 + 2
                    // SHL 3 is 1 + (2 SHL 3) = 17.
                    if (IsOp("*")) op = Operator.Mult;
                    else if (IsOp("/")) op = Operator.Divide;
                    else if (IsKeyword("DIV")) op = Operator.Div;
                    else if (IsKeyword("MOD")) op = Operator.Mod;
                    else if (IsKeyword("SHL") || IsOp("<<")) op = Operator.Shl;
                    else if (IsKeyword("SHR") || IsOp(">>")) op = Operator.Shr;
                    else return e;
                    Next();
                    e = new BinaryOp(op, e, ParsePower());
                }
            }

            private Expression ParsePower()
            {
                Expression e = ParseUnary();
                if (IsOp("^") || IsKeyword("EXP"))
                {
                    Next();
                    // Recursing on the right makes ^ group rightward: 2 ^ 3 ^ 2 = 2 ^ 9 = 512. The
                    // unary sign is read first and binds tighter, so -2 ^ 2 is (-2) ^ 2 = 4.
                    return new BinaryOp(Operator.Exp, e, ParsePower());
                }
                return e;
            }

            private Expression ParseUnary()
            {
                if (IsOp("-")) { Next(); return new UnaryOp(Operator.Minus, ParseUnary()); }
                if (IsOp("+")) { Next(); return ParseUnary(); }
                return ParsePrimary();
            }

            private Expression ParsePrimary()
            {
                switch (_tok)
                {
                    case Tok.Number:
                        {
                            string v = _val;
                            Next();
                            int i;
                            // Only plain digits that fit an int become an IntegerLiteral;
                            // 3000000000, 1.0 and 1E2 become FloatLiteral. The invariant culture
                            // keeps '.' as the decimal point whatever the locale.
                            if (v.IndexOf('.') < 0 && v.IndexOfAny(new char[] { 'e', 'E' }) < 0 && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                                return new IntegerLiteral(i);
                            return new FloatLiteral(double.Parse(v, CultureInfo.InvariantCulture));
                        }
                    case Tok.Str:
                        {
                            string v = _val;
                            Next();
                            // The literal takes the text with its delimiters.
                            return new StringLiteral("'" + v + "'");
                        }
                    case Tok.LPar:
                        {
                            Next();
                            Expression e = ParseOr();
                            if (_tok != Tok.RPar) Error(") expected");
                            Next();
                            return e;
                        }
                    case Tok.Ident:
                        {
                            string name = _val;
                            Next();
                            // A name directly followed by '(' is a function call; otherwise it is
                            // a literal word, a column or a user function.
                            if (_tok == Tok.LPar) return ParseFunction(name);
                            return Identifier(name);
                        }
                }
                // Reached for an operator, a comma, a ')' or the end of text where an operand was
                // expected.
                Error("unexpected " + (_tok == Tok.End ? "end" : _val));
                return null;
            }

            /// <summary>
            /// Called with '(' as the current token, which it consumes. It returns an empty
            /// collection for "()" and passes each argument's position to ParseArgument.
            /// </summary>
            private ParameterCollection ParseArguments(string name)
            {
                ParameterCollection pc = new ParameterCollection();
                Next();
                if (_tok == Tok.RPar) { Next(); return pc; }
                while (true)
                {
                    pc.Add(ParseArgument(name, pc.Count));
                    if (_tok == Tok.Comma) { Next(); continue; }
                    if (_tok != Tok.RPar) Error(") expected");
                    Next();
                    return pc;
                }
            }

            /// <summary>Layer names and spatial relations stand as arguments of the layer functions.</summary>
            private Expression ParseArgument(string function, int index)
            {
                // Layer positions are the first argument of every layer function and also the
                // third argument of QUERY_LAYER, so QUERY_LAYER(A, r, B) reads both A and B as
                // layers.
                bool layerArg = IsLayerFunction(function) && (index == 0 || (index == 2 && function.ToUpperInvariant() == "QUERY_LAYER"));
                if (_tok == Tok.Ident && layerArg)
                {
                    Layer layer = FindLayer(_val);
                    if (layer != null)
                    {
                        string save = _val;
                        int savePos = _pos;
                        Next();
                        // The name counts as a layer only when it fills the whole argument.
                        // Otherwise the saved token and position are put back; since _pos already
                        // pointed past the name, the argument is reparsed as an ordinary
                        // expression.
                        if (_tok == Tok.Comma || _tok == Tok.RPar)
                            return new ShapeExpr(new ParameterCollection(), layer, layer == _s._Layer ? _s._Current : null);
                        _pos = savePos; _tok = Tok.Ident; _val = save;
                    }
                }
                // The second argument of the query functions may be a spatial relation name,
                // matched without regard to case; any other name falls through to ParseOr.
                if (_tok == Tok.Ident && index == 1 && IsQueryFunction(function))
                {
                    SpatialRelation rel;
                    if (TryRelation(_val, out rel))
                    {
                        Next();
                        return new SpatialRelationExpr(new ParameterCollection(), rel);
                    }
                }
                return ParseOr();
            }

            private static bool IsQueryFunction(string name)
            {
                string n = name.ToUpperInvariant();
                return n == "QUERY_LAYER" || n == "QUERY_VECTOR";
            }

            private static bool IsLayerFunction(string name)
            {
                ShapeOperator so;
                // Besides the three QUERY functions, any name that parses as a ShapeOperator
                // member counts, ignoring case.
                return IsQueryFunction(name) || name.ToUpperInvariant() == "QUERY_SCOPE" || Enum.TryParse(name, true, out so);
            }

            private static bool TryRelation(string name, out SpatialRelation rel)
            {
                return Enum.TryParse(name, true, out rel) && Enum.IsDefined(typeof(SpatialRelation), rel);
            }

            private Layer FindLayer(string name)
            {
                // Searches the own layer first and then its Layers list, ignoring case; without an
                // own layer, no name resolves.
                Layer own = _s._Layer;
                if (own == null) return null;
                if (string.Compare(own.Name, name, true) == 0) return own;
                return own.Layers == null ? null : own.Layers.Find(l => string.Compare(l.Name, name, true) == 0);
            }

            private Expression ParseFunction(string name)
            {
                // Arguments are parsed before the name is dispatched, with the name steering only
                // ParseArgument. Fixed names win over MathFunction members, which win over
                // ShapeOperator members; any name left over becomes a user function.
                ParameterCollection pc = ParseArguments(name);
                string n = name.ToUpperInvariant();
                MathFunction mf;
                ShapeOperator so;
                switch (n)
                {
                    case "DECODE": return new DecodeExpr(pc);
                    case "IIF":
                    case "IF": return new Conditional(pc);
                    case "ARGB": return new ArgbExpr(pc);
                    case "DISTANCE": return new DistanceExpr(pc);
                    case "OID": return new CurrentRowOidExpr(pc, _s._Layer, _s._Current);
                    case "LIKE": return new SQLLikeExpr(pc, false);
                    case "QUERY_LAYER": return new QueryLayerExpr(pc, _s._Current);
                    case "QUERY_VECTOR": return new QueryVectorExpr(pc, null, _s._Current);
                    case "QUERY_SCOPE": return new QueryScopeExpr(pc, _s._Current);
                    case "VECTOR": return MakeVector(pc, VectorType.Polyline, 0, 0);
                    case "POLYGON": return MakeVector(pc, VectorType.Polygon, 0, 0);
                    // The first argument of BUFFER is the width, and its points start at index 1:
                    // BUFFER(5, 0, 0, 10, 0) gives width 5 and the points (0,0) and (10,0).
                    case "BUFFER": return MakeVector(pc, VectorType.Buffer, pc.Count > 0 ? pc.AsFloat(0) : 0, 1);
                }
                // The round trip through ToString accepts only a name equal to the member's own
                // name, ignoring case.
                if (Enum.TryParse(n, true, out mf) && mf.ToString().Equals(n, StringComparison.OrdinalIgnoreCase))
                    return new MathExpression(pc, mf);
                if (Enum.TryParse(n, true, out so) && so.ToString().Equals(n, StringComparison.OrdinalIgnoreCase))
                {
                    // Called without arguments, a shape operator works on the solver's own layer
                    // at its current row.
                    if (pc.Count == 0) pc.Add(new ShapeExpr(new ParameterCollection(), _s._Layer, _s._Current));
                    return new ShapeOpExpr(pc, so, _s._Current);
                }
                return Udf(name, pc);
            }

            private Expression MakeVector(ParameterCollection pc, VectorType type, double width, int first)
            {
                // Counts only the coordinates from first onward; they must come in x, y pairs,
                // with at least one pair.
                if ((pc.Count - first) < 2 || (pc.Count - first) % 2 != 0)
                    Globals.GisError(string.Format(Strings.Expression_InvalidParams, type.ToString().ToUpperInvariant()));
                Vector v = new Vector();
                // Coordinates are evaluated once, here, while parsing, so a column argument gives
                // its value at the row current at that moment; an unpaired last value is never
                // read.
                for (int i = first; i + 1 < pc.Count; i += 2)
                    v.Add(new PointReal(pc.AsFloat(i), pc.AsFloat(i + 1)));
                return new VectorExpr(pc, v, type, width);
            }

            private Expression Identifier(string name)
            {
                string upper = name.ToUpperInvariant();
                // These words are tested before columns, so even [True] means the constant, and a
                // column with such a name cannot be reached by name.
                if (upper == "TRUE") return new BooleanLiteral(true);
                if (upper == "FALSE") return new BooleanLiteral(false);
                if (upper == "PI") return new MathExpression(new ParameterCollection(), MathFunction.Pi);
                Layer layer = _s._Layer;
                // A name may be qualified by its layer: "Towns.Name".
                int layerDot = name.IndexOf('.');
                // The prefix is taken as a layer only if it names one and the full dotted text is
                // not itself a column of the own layer. With no column "Towns.Name", Towns.Name
                // reads column Name of layer Towns.
                if (layerDot > 0 && FindLayer(name.Substring(0, layerDot)) != null && (layer == null || layer.Columns[name] == null))
                {
                    layer = FindLayer(name.Substring(0, layerDot));
                    name = name.Substring(layerDot + 1);
                }
                if (layer != null)
                {
                    string column = name, path = null;
                    DBColumn col = layer.Columns[column];
                    int dot = name.IndexOf('.');
                    // A name still not found is split at its first dot into column and path, so
                    // Geo.X reads column Geo with path X, which is passed on to NativeExpr.
                    if (col == null && dot > 0)
                    {
                        column = name.Substring(0, dot);
                        path = name.Substring(dot + 1);
                        col = layer.Columns[column];
                    }
                    if (col != null)
                        return new NativeExpr(new ParameterCollection(), layer, col, path, layer == _s._Layer ? _s._Current : null);
                }
                // Any name left over, including every name when the solver has no layer, is
                // offered as a user function with no arguments.
                return Udf(name, new ParameterCollection());
            }

            /// <summary>An unknown name becomes a user function when the data source accepts it.</summary>
            private Expression Udf(string name, ParameterCollection pc)
            {
                Layer layer = _s._Layer;
                // The type stays String unless the check handler sets it. With no data source,
                // accept stays false and the name is an error.
                ExpressionType type = ExpressionType.String;
                bool accept = false;
                if (layer != null && layer.DataSource != null)
                    layer.DataSource.OnUdfCheck(layer.Name, name, pc, ref type, ref accept, _s._Current);
                if (!accept) Error("unknown identifier " + name);
                return new UdfExpr(pc, layer, name, type, _s);
            }
        }

        #endregion
    }

    /// <summary>Arithmetic, logical and bitwise operators on two operands.</summary>
    public class BinaryOp : Expression
    {
        private Operator _op;
        private Expression _a, _b;
        private ExpressionType _type;

        public BinaryOp(Operator op, Expression a, Expression b)
        {
            _op = op;
            _a = a;
            _b = b;
            // The type is fixed here. 7 / 2 has common type Integer and Divide gives Float, so the
            // node yields 3.5; 7 DIV 2 stays Integer and yields 3.
            _type = ResultType(op, CommonType(a.ExpressionType, b.ExpressionType));
        }

        public override ExpressionType ExpressionType { get { return _type; } }

        public override string AsString
        {
            get
            {
                if (_type == ExpressionType.String) return _a.AsString + _b.AsString;
                return base.AsString;
            }
        }

        public override double AsFloat
        {
            get
            {
                if (_type != ExpressionType.Float) return base.AsFloat;
                double a = _a.AsFloat, b = _b.AsFloat;
                switch (_op)
                {
                    case Operator.Plus: return a + b;
                    case Operator.Minus: return a - b;
                    case Operator.Mult: return a * b;
                    // Double division follows IEEE rules: dividing by zero gives infinity or NaN
                    // rather than an exception.
                    case Operator.Divide: return a / b;
                    case Operator.Exp: return Math.Pow(a, b);
                }
                return 0;
            }
        }

        public override int AsInteger
        {
            get
            {
                if (_type != ExpressionType.Integer) return base.AsInteger;
                int a = _a.AsInteger, b = _b.AsInteger;
                switch (_op)
                {
                    case Operator.Plus: return a + b;
                    case Operator.Minus: return a - b;
                    case Operator.Mult: return a * b;
                    // Integer DIV and MOD truncate toward zero, so -7 DIV 2 = -3 and -7 MOD 2 =
                    // -1; a zero divisor throws DivideByZeroException.
                    case Operator.Div: return a / b;
                    case Operator.Mod: return a % b;
                    case Operator.And: return a & b;
                    case Operator.Or: return a | b;
                    case Operator.Xor: return a ^ b;
                    // C# masks the shift count to its low five bits, so 1 SHL 33 gives 2.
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
                if (_type != ExpressionType.Boolean) return base.AsBoolean;
                switch (_op)
                {
                    // && and || skip the right operand once the left one decides the result.
                    case Operator.And: return _a.AsBoolean && _b.AsBoolean;
                    case Operator.Or: return _a.AsBoolean || _b.AsBoolean;
                    case Operator.Xor: return _a.AsBoolean ^ _b.AsBoolean;
                }
                return false;
            }
        }
    }

    /// <summary>NOT and unary minus.</summary>
    public class UnaryOp : Expression
    {
        private Operator _op;
        private Expression _a;

        public UnaryOp(Operator op, Expression a)
        {
            _op = op;
            _a = a;
            // For NOT, the result type is computed only for its check, which reports NOT on Float
            // or String; unary minus is not checked.
            if (op == Operator.Not) ResultType(op, a.ExpressionType);
        }

        /// <summary>
        /// The node keeps its operand's type, so NOT on an Integer is the bitwise complement (NOT 5
        /// = -6), while on a Boolean it is logical negation.
        /// </summary>
        public override ExpressionType ExpressionType { get { return _a.ExpressionType; } }

        public override string AsString
        {
            get { return _a.ExpressionType == ExpressionType.String ? _a.AsString : base.AsString; }
        }

        public override double AsFloat
        {
            get { return ExpressionType == ExpressionType.Float ? -_a.AsFloat : base.AsFloat; }
        }

        public override int AsInteger
        {
            get
            {
                if (ExpressionType != ExpressionType.Integer) return base.AsInteger;
                return _op == Operator.Not ? ~_a.AsInteger : -_a.AsInteger;
            }
        }

        public override bool AsBoolean
        {
            get { return ExpressionType == ExpressionType.Boolean ? !_a.AsBoolean : base.AsBoolean; }
        }
    }

    /// <summary>
    /// Function whose value comes from the host: every read asks the data source (UdfSolve) with the identifier,
    /// the arguments, the layer and the oid of the solver's row. The type is the one the host declared in UdfCheck.
    /// </summary>
    public class UdfExpr : Function
    {
        private Layer _Layer;
        private string _Identifier;
        private ExpressionType _DataType;
        private ExpressionSolver _Solver;

        public UdfExpr(ParameterCollection parameters, Layer layer, string identifier, ExpressionType dataType, ExpressionSolver solver)
            : base(parameters)
        {
            _Layer = layer;
            _Identifier = identifier;
            _DataType = dataType;
            _Solver = solver;
        }

        /// <summary>
        /// initial is returned when there is no data source or the handler leaves result untouched,
        /// so AsFloat and AsInteger then give 0 and AsBoolean gives false.
        /// </summary>
        private string Solve(string initial)
        {
            string result = initial;
            if (_Layer != null && _Layer.DataSource != null)
                _Layer.DataSource.OnUdfSolve(_Identifier, Parameters, _Layer, _Solver.ShapeItem.Oid, ref result, _Solver.ShapeItem);
            return result;
        }

        public override ExpressionType ExpressionType { get { return _DataType; } }
        public override string AsString { get { return Solve(string.Empty); } }
        /// <summary>
        /// Text from the host is converted with the invariant culture, so "1.5" reads as 1.5
        /// everywhere. Text that does not parse throws FormatException, and AsBoolean accepts only
        /// true or false, in any case.
        /// </summary>
        public override double AsFloat { get { return Convert.ToDouble(Solve("0"), CultureInfo.InvariantCulture); } }
        public override int AsInteger { get { return Convert.ToInt32(Solve("0"), CultureInfo.InvariantCulture); } }
        public override bool AsBoolean { get { return Convert.ToBoolean(Solve("false")); } }
    }

    /// <summary>
    /// QUERY_SCOPE(layer): the records of the layer's current scope (its filtered rows); true for a row among them.
    /// </summary>
    public class QueryScopeExpr : Function
    {
        private Layer _primaryLayer;
        private SparseArray _recordList = new SparseArray(1);
        private IShapeEnumerator _enumerator;

        public QueryScopeExpr(ParameterCollection parameters, IShapeEnumerator enumerator) : base(parameters)
        {
            // Requires exactly one argument: a layer name that was parsed as a ShapeExpr.
            if (parameters == null || parameters.Count != 1 || !(parameters[0] is ShapeExpr))
                Globals.GisError(string.Format(Strings.Expression_InvalidParams, "QUERY_SCOPE"));
            _enumerator = enumerator;
            _primaryLayer = ((ShapeExpr)parameters[0]).Layer;
            // The scope is captured once, here, and deleted rows are left out. Walking from First
            // to Eof moves the layer's current row and leaves it at Eof, and later filter changes
            // go unseen until the text is parsed again.
            _primaryLayer.First();
            while (!_primaryLayer.Eof())
            {
                if (!_primaryLayer.CurrentRow.IsDeleted) _recordList[_primaryLayer.CurrentRow.Oid] = true;
                _primaryLayer.Next();
            }
        }

        public Layer PrimaryLayer { get { return _primaryLayer; } }
        public SparseArray RecordList { get { return _recordList; } }

        public override ExpressionType ExpressionType { get { return ExpressionType.Boolean; } }

        public override bool AsBoolean
        {
            get
            {
                // The oid comes from the enumerator, or from the layer's current row when there is
                // none; a null entry gives false.
                object value = _recordList[_enumerator == null ? _primaryLayer.CurrentRow.Oid : _enumerator.Oid];
                return value != null && (bool)value;
            }
        }
    }
}
