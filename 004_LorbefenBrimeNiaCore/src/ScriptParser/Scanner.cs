/*
 * Turns script text into tokens for the parser. Init stores the text and resets the read position;
 * each Scan skips whitespace and returns the next token, with kind 0 on every call once the text
 * is used up. Number tokens are rewritten in the current culture, angle tokens keep their raw text
 * and strings lose their quotes. The static Errors class counts errors and forwards semantic ones.
 */
using System;
using System.Globalization;
using System.Text;

namespace Lorbefen.BrimeNia.Core.ScriptParser
{
    /// <summary>Receives the message of a syntax or semantic error.</summary>
    public delegate void ErrorMsg(string msg);

    /// <summary>Handler of numbered syntax errors.</summary>
    public delegate void SynErrHandler(int n, int line, int col);

    /// <summary>A token of the point script: its kind (see Scanner), text and position.</summary>
    public class Token
    {
        /// <summary>
        /// Kind code from the table in the Scanner summary.
        /// </summary>
        public int kind;
        public int pos;
        /// <summary>
        /// One-based character offset set by Scan; line keeps its default of 1 because Scan never
        /// sets it.
        /// </summary>
        public int col = 1;
        public int line = 1;
        public string val = string.Empty;
    }

    /// <summary>Counts the errors of a parse and passes them on.</summary>
    public static class Errors
    {
        /// <summary>
        /// Reset by Parser.Parse and raised by both Parser.SynErr and SemErr.
        /// </summary>
        public static int count;
        public static ErrorMsg ErrorMessage;
        public static SynErrHandler SynErr;

        public static void SemErr(int line, int col, string msg)
        {
            count++;
            if (ErrorMessage != null) ErrorMessage(string.Format("-- line {0} col {1}: {2}", line, col, msg));
        }
    }

    /// <summary>
    /// Splits a point script into tokens. Kinds: 0 end, 1 identifier, 2 number, 3 "string", 4 angle
    /// (a number with a D, ' or " marker, e.g. 30d15'), 5 ",", 6 "@", 7 "&lt;", 8 ";", 9 "(", 10 ")", 11 anything else.
    /// </summary>
    public static class Scanner
    {
        private static string _text = string.Empty;
        private static int _pos;

        public static void Init(string text)
        {
            // A null text scans as empty, so Scan returns end of input at once.
            _text = text ?? string.Empty;
            _pos = 0;
        }

        public static Token Scan()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos])) _pos++;
            Token t = new Token();
            t.pos = _pos;
            t.col = _pos + 1;
            if (_pos >= _text.Length) { t.kind = 0; return t; }
            char c = _text[_pos];
            int start = _pos;
            // A number starts with a digit, or with a sign or point followed by a digit or point,
            // e.g. -2.5, +3 or .5; a lone - falls through to kind 11.
            if (char.IsDigit(c) || ((c == '-' || c == '+' || c == '.') && _pos + 1 < _text.Length && (char.IsDigit(_text[_pos + 1]) || _text[_pos + 1] == '.')))
            {
                _pos++;
                while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.')) _pos++;
                // An e or E counts as an exponent only when a digit or sign follows, e.g. 1e5 or
                // 2E-3; the marker and that character are skipped together.
                if (_pos < _text.Length && (_text[_pos] == 'e' || _text[_pos] == 'E') && _pos + 1 < _text.Length && (char.IsDigit(_text[_pos + 1]) || _text[_pos + 1] == '-' || _text[_pos + 1] == '+'))
                {
                    _pos += 2;
                    while (_pos < _text.Length && char.IsDigit(_text[_pos])) _pos++;
                }
                t.kind = 2;
                // An angle goes on with degree, minute and second markers and their numbers.
                while (_pos < _text.Length && "dD'\"".IndexOf(_text[_pos]) >= 0)
                {
                    t.kind = 4;
                    _pos++;
                    while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.')) _pos++;
                }
                // A hemisphere letter may end an angle, e.g. 30d15'N.
                if (t.kind == 4 && _pos < _text.Length && "NnSsEeWw".IndexOf(_text[_pos]) >= 0) _pos++;
                t.val = _text.Substring(start, _pos - start);
                if (t.kind == 2)
                    t.val = double.Parse(t.val, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture);
                return t;
            }
            if (c == '"')
            {
                StringBuilder sb = new StringBuilder();
                _pos++;
                while (_pos < _text.Length && _text[_pos] != '"') sb.Append(_text[_pos++]);
                // There are no escapes: the text runs to the next quote, or to the end when none
                // follows.
                if (_pos < _text.Length) _pos++;
                t.kind = 3;
                t.val = sb.ToString();
                return t;
            }
            if (char.IsLetter(c) || c == '_')
            {
                while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_')) _pos++;
                t.kind = 1;
                t.val = _text.Substring(start, _pos - start);
                return t;
            }
            // Any other character is a one-character token.
            _pos++;
            t.val = c.ToString();
            switch (c)
            {
                case ',': t.kind = 5; break;
                case '@': t.kind = 6; break;
                case '<': t.kind = 7; break;
                case ';': t.kind = 8; break;
                case '(': t.kind = 9; break;
                case ')': t.kind = 10; break;
                default: t.kind = 11; break;
            }
            return t;
        }
    }
}
