/*
 * Parses one line of script input into the shared ParsedData and keeps all state in static fields,
 * so only one parse can run at a time. Parse resets the error state, reads the first lookahead
 * token and enters GNScript, which calls ProcessOne while the next token can start an item. Each
 * ProcessOne overwrites ParsedData.Command with the kind of the last item read: a single value, a
 * point, a point list or a string. DataSource and ErrorMessage are optional and must be set before
 * Parse; ParsedData is dereferenced directly and must not be null.
 */
using System;
using SolleVik.StringManager;

namespace SolleVik.Core.ScriptParser
{
    /// <summary>
    /// An autogenereted simple recursive descent parser.
    /// </summary>
    /// <remarks>
    /// The parser syntax is here briefly:
    /// 
    /// GNScript = ProcessOne {ProcessOne}.
    /// ProcessOne = (number | angle) ["," (number | angle)] | "@" (number | angle) ("," | "<") (number | angle) | PointsList {";" PointsList} | string.
    /// PointsList = DefinePoint {"," DefinePoint}.
    /// DefinePoint = "(" number "," number ")".
    /// </remarks>
    public class Parser
    {
        /// <summary>
        /// Highest token kind the grammar knows; Get skips any scanned token with a higher kind.
        /// </summary>
        private const int maxT = 11;
        private const bool T = true;
        private const bool x = false;

        /// <summary>
        /// Number of tokens that must be consumed after an error before another error is reported,
        /// so one mistake does not cascade.
        /// </summary>
        private const int minErrDist = 2;
        /// <summary>
        /// Row 0 holds kind 0 (end of input) and serves as the recovery set in WeakSeparator. Row 1
        /// holds kinds 2, 3, 4, 6 and 9, the tokens that can begin a ProcessOne.
        /// </summary>
        private static bool[,] set =
					{
							{T,x,x,x, x,x,x,x, x,x,x,x, x},
							{x,x,T,T, T,x,T,x, x,T,x,x, x}
					}
				;
        private static int errDist = minErrDist;

        // the current token 
        private static Token token;

        // the lookahead token 
        private static Token t;

        public static ErrorMsg ErrorMessage;
        public static Gis DataSource;
        public static ParsedData ParsedData;

        /// <summary>
        /// Reports a syntax error only if enough tokens have passed since the last one. It resets
        /// the distance either way, so for the next two consumed tokens further errors are silent.
        /// </summary>
        private static void Error(int n)
        {
            if (errDist >= minErrDist)
                Errors.SynErr(n, t.line, t.col);
            errDist = 0;
        }

        public static void SemErr(string msg)
        {
            if (errDist >= minErrDist)
                Errors.SemErr(token.line, token.col, msg);
            errDist = 0;
        }

        /// <summary>
        /// Shifts the lookahead into token and scans a new lookahead. Each accepted token raises
        /// errDist by one, which re-enables error reporting after recovery.
        /// </summary>
        private static void Get()
        {
            for (; ; )
            {
                token = t;
                t = Scanner.Scan();
                if (t.kind <= maxT) { ++errDist; break; }
                t = token;
            }
        }

        private static void Expect(int n)
        {
            if (t.kind == n) Get();
            else Error(n);
        }

        private static bool StartOf(int s)
        {
            return set[s, t.kind];
        }

        /// <summary>
        /// On a missing token, reports it and then skips input until a token in the given follow
        /// set appears.
        /// </summary>
        private static void ExpectWeak(int n, int follow)
        {
            if (t.kind == n) Get();
            else
            {
                Error(n);
                while (!StartOf(follow)) Get();
            }
        }


        /// <summary>
        /// Returns true when the separator is present. If instead the next token can start another
        /// repetition, it returns false with no error. Otherwise it skips to a token in the union
        /// of both follow sets and end of input, and returns whether that token may follow the
        /// list.
        /// </summary>
        private static bool WeakSeparator(int n, int syFol, int repFol)
        {
            bool[] s = new bool[maxT + 1];
            bool result;

            if (t.kind == n) { Get(); result = true; }
            else if (StartOf(repFol)) result = false;
            else
            {
                for (int i = 0; i <= maxT; i++)
                {
                    s[i] = set[syFol, i] || set[repFol, i] || set[0, i];
                }
                Error(n);
                while (!s[t.kind]) Get();
                result = StartOf(syFol);
            }
            return result;
        }

        private static void GNScript()
        {
            ProcessOne();
            while (StartOf(1))
            {
                ProcessOne();
            }

        }

        private static void ProcessOne()
        {
            double fx = 0.0D, fy = 0.0D;
            bool isRel = false;
            bool isPolar = false;
            bool isAngle = false;
            bool isAngle2 = false;
            // A bare number or angle, with an optional second value after a comma.
            if (t.kind == 2 || t.kind == 4)
            {
                if (t.kind == 2)
                {
                    Get();
                    fx = Convert.ToDouble(token.val);
                }
                else
                {
                    Get();
                    // The angle text goes through Globals.DMSToRad, and the result is scaled by
                    // 180/π, so fx holds degrees.
                    fx = Globals.DMSToRad(token.val) * (180.0D / Math.PI);
                    isAngle = true;
                }
                if (t.kind == 5)
                {
                    Get();
                    isRel = true;
                    if (t.kind == 2)
                    {
                        Get();
                        fy = Convert.ToDouble(token.val);
                    }
                    else if (t.kind == 4)
                    {
                        Get();
                        fy = Globals.DMSToRad(token.val) * (180.0D / Math.PI);
                        isAngle2 = true;
                    }
                    else
                        Error(12);
                }

                // Two values give a point; a single value is stored in FloatValue.
                if (isRel)
                {
                    ParsedData.Command = InputType.PointValue;
                    ParsedData.PointValue = new PointReal(fx, fy);
                }
                else
                {
                    ParsedData.Command = InputType.FloatValue;
                    ParsedData.FloatValue = fx;
                }

                // This branch always clears IsPolar and IsRelative; only the @ branch sets them.
                ParsedData.IsPolar = false;
                ParsedData.IsRelative = false;
                ParsedData.IsAngle = isAngle;
                ParsedData.IsAngle2 = isAngle2;
            }
            else if (t.kind == 6)
            {
                Get();
                if (t.kind == 2)
                {
                    Get();
                    fx = Convert.ToDouble(token.val);
                }
                else if (t.kind == 4)
                {
                    Get();
                    fx = Globals.DMSToRad(token.val) * (180.0D / Math.PI);
                    isAngle = true;
                }
                else
                    Error(13);
                if (t.kind == 5)
                {
                    Get();
                    isPolar = false;
                }
                else if (t.kind == 7)
                {
                    Get();
                    isPolar = true;
                }
                else
                    Error(14);

                if (t.kind == 2)
                {
                    Get();
                    fy = Convert.ToDouble(token.val);
                }
                else if (t.kind == 4)
                {
                    Get();
                    fy = Globals.DMSToRad(token.val) * (180.0D / Math.PI);
                    isAngle2 = true;
                }
                else
                    Error(15);

                ParsedData.Command = InputType.PointValue;
                ParsedData.PointValue = new PointReal(fx, fy);
                ParsedData.IsPolar = isPolar;
                ParsedData.IsRelative = true;
                ParsedData.IsAngle = isAngle;
                ParsedData.IsAngle2 = isAngle2;
            }
            else if (t.kind == 9)
            {
                PointsList(ParsedData.Vector);
                ParsedData.Command = InputType.PointList;
                // Each ";" starts a new part, and Parts records the index where it begins. For
                // "(0,0),(1,1);(2,2)", the first list adds two points; the semicolon makes Parts
                // [0,2], and the third point then follows.
                while (t.kind == 8)
                {
                    Get();
                    if (ParsedData.Vector.Parts.Count == 0)
                        ParsedData.Vector.Parts.Add(0);
                    ParsedData.Vector.Parts.Add(ParsedData.Vector.Count);
                    PointsList(ParsedData.Vector);
                }
            }
            else if (t.kind == 3)
            {
                Get();
                ParsedData.Command = InputType.StringValue;
                ParsedData.StringValue = token.val;
            }
            else
                Error(16);
        }

        /// <summary>
        /// A comma-separated run of one or more "(x,y)" points appended to the vector.
        /// </summary>
        private static void PointsList(Vector vector)
        {
            DefinePoint(vector);
            while (t.kind == 5)
            {
                Get();
                DefinePoint(vector);
            }
        }

        private static void DefinePoint(Vector vector)
        {
            Expect(9);
            Expect(2);
            double x = Convert.ToDouble(token.val);
            Expect(5);
            Expect(2);
            double y = Convert.ToDouble(token.val);
            Expect(10);
            PointReal pt = new PointReal(x, y);
            // Passes the point by reference, so OnRevertPoint can replace the coordinates before
            // they are stored.
            if (DataSource != null)
                DataSource.OnRevertPoint(ref pt);
            ParsedData.Vector.Add(pt);
        }


        /// <summary>
        /// Starting errDist at minErrDist lets the first error of a fresh parse be reported. The
        /// placeholder Token becomes token on the first Get, which loads the real lookahead.
        /// </summary>
        public static void Parse()
        {
            errDist = minErrDist;
            Errors.count = 0;
            Errors.SynErr = SynErr;
            t = new Token();

            Get();
            GNScript();
        }
        /// <summary>
        /// Counts every syntax error even when no ErrorMessage handler is attached. The text is a
        /// line/column header followed by what was expected; codes 12 to 16 all mark a malformed
        /// ProcessOne.
        /// </summary>
        private static void SynErr(int n, int line, int col)
        {
            Errors.count++;
            String s = String.Format("-- line {0} col {1}: \n", line, col);
            switch (n)
            {
                case 0: s += "EOF expected"; break;
                case 1: s += "ident expected"; break;
                case 2: s += "number expected"; break;
                case 3: s += "string expected"; break;
                case 4: s += "angle expected"; break;
                case 5: s += ", expected"; break;
                case 6: s += "@ expected"; break;
                case 7: s += "< expected"; break;
                case 8: s += "; expected"; break;
                case 9: s += "( expected"; break;
                case 10: s += ") expected"; break;
                case 11: s += "??? expected"; break;
                case 12: s += "invalid ProcessOne"; break;
                case 13: s += "invalid ProcessOne"; break;
                case 14: s += "invalid ProcessOne"; break;
                case 15: s += "invalid ProcessOne"; break;
                case 16: s += "invalid ProcessOne"; break;
                default: s += "error " + n; break;
            }
            if ((ErrorMessage != null))
                ErrorMessage(s);
        }
    }
}
