using System;
using System.Globalization;
using System.Text;

namespace SolleVik.Core.ScriptParser
{
    /// <summary>Receives the parser's error messages.</summary>
    public delegate void ErrorMsg(string message);

    /// <summary>A token of the typed-input language; kinds as Parser numbers them.</summary>
    public class Token
    {
        public int kind;
        public int pos;
        public int col;
        public int line;
        public string val;
    }

    /// <summary>Counts and reports the parser's errors.</summary>
    public static class Errors
    {
        public static int count;
        public static ErrorMsg ErrorMessage;
        public static Action<int, int, int> SynErr;

        public static void SemErr(int line, int col, string msg)
        {
            // The count goes up even when no ErrorMessage handler is attached; nothing in this
            // class resets it.
            count++;
            if (ErrorMessage != null)
                ErrorMessage(String.Format("-- line {0} col {1}: {2}", line, col, msg));
        }
    }

    /// <summary>
    /// Splits typed input into tokens: 1 ident, 2 number, 3 'string' or "string", 4 angle (a
    /// number with D ' " markers or a compass letter, or ending in R), 5 ",", 6 "@", 7 "&lt;",
    /// 8 ";", 9 "(", 10 ")", 11 anything else, 0 the end.
    /// </summary>
    public static class Scanner
    {
        private const int EOF = 0, IDENT = 1, NUMBER = 2, STRING = 3, ANGLE = 4, NOSYM = 11;
        private static string _Text = string.Empty;
        private static int _Pos;

        public static void Init(string text)
        {
            _Text = text ?? string.Empty;
            _Pos = 0;
        }

        public static Token Scan()
        {
            while (_Pos < _Text.Length && char.IsWhiteSpace(_Text[_Pos])) _Pos++;
            Token t = new Token { pos = _Pos, col = _Pos + 1, line = 1 };
            if (_Pos >= _Text.Length)
            {
                t.kind = EOF;
                t.val = string.Empty;
                return t;
            }
            char c = _Text[_Pos];
            int start = _Pos;
            // A sign starts a number only when a digit or '.' follows it, so "-5" is a number
            // while "-x" yields a single '-' token of kind 11.
            if (char.IsDigit(c) || c == '.' || ((c == '-' || c == '+') && _Pos + 1 < _Text.Length && (char.IsDigit(_Text[_Pos + 1]) || _Text[_Pos + 1] == '.')))
            {
                _Pos++;
                bool angle = false;
                while (_Pos < _Text.Length)
                {
                    char d = char.ToUpperInvariant(_Text[_Pos]);
                    // Digits and dots are taken with no check on how many dots there are, so
                    // "1.2.3" forms a single number token.
                    if (char.IsDigit(d) || d == '.') _Pos++;
                    else if (d == 'D' || d == '\'' || d == '"') { angle = true; _Pos++; }
                    else if ((d == 'N' || d == 'E' || d == 'S' || d == 'W' || d == 'R') && (_Pos + 1 >= _Text.Length || !char.IsLetter(_Text[_Pos + 1])))
                    {
                        // A compass letter or R ends the angle only when no letter follows it:
                        // "45N" is one angle token, while "45North" gives the number "45" and then
                        // the identifier "North".
                        angle = true;
                        _Pos++;
                        break;
                    }
                    else break;
                }
                t.val = _Text.Substring(start, _Pos - start);
                t.kind = angle ? ANGLE : NUMBER;
                return t;
            }
            if (c == '\'' || c == '"')
            {
                // An unclosed quote makes the string run to the end of the text.
                int end = _Text.IndexOf(c, _Pos + 1);
                if (end < 0) end = _Text.Length;
                t.val = _Text.Substring(_Pos + 1, end - _Pos - 1);
                // Skips the closing quote; the Min keeps the cursor at the text's end when the
                // string is unclosed.
                _Pos = Math.Min(end + 1, _Text.Length);
                t.kind = STRING;
                return t;
            }
            // Identifiers start with a letter or underscore and continue with letters, digits and
            // underscores.
            if (char.IsLetter(c) || c == '_')
            {
                while (_Pos < _Text.Length && (char.IsLetterOrDigit(_Text[_Pos]) || _Text[_Pos] == '_')) _Pos++;
                t.val = _Text.Substring(start, _Pos - start);
                t.kind = IDENT;
                return t;
            }
            // Any other character becomes a one-character token, and the cursor always advances,
            // so scanning cannot stall.
            _Pos++;
            t.val = c.ToString();
            switch (c)
            {
                case ',': t.kind = 5; break;
                case '@': t.kind = 6; break;
                case '<': t.kind = 7; break;
                case ';': t.kind = 8; break;
                case '(': t.kind = 9; break;
                case ')': t.kind = 10; break;
                default: t.kind = NOSYM; break;
            }
            return t;
        }
    }
}
