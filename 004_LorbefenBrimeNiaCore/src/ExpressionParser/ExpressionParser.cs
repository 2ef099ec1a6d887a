/*
 * Counts parse errors and writes their messages to a text stream, which is Console.Out unless
 * replaced. SynErr turns a numeric code into text: codes 0 to 104 name an expected token or
 * keyword, 105 to 117 name a rule that failed, and any other code becomes "error n". SemErr
 * reports free-text errors, while Warning writes in the same way without raising the count, so
 * count reflects errors only. FatalError is a plain exception that carries a message.
 */
using System;
using System.IO;

namespace Lorbefen.BrimeNia.Core.ExpressionParser {
public class Errors {
	public int count = 0;                                    // number of errors detected
	public TextWriter errorStream = Console.Out;   // error messages go to this stream
	public string errMsgFormat = "-- line {0} col {1}: {2}"; // 0=line, 1=column, 2=text

	public void SynErr (int line, int col, int n) {
		string s;
		switch (n) {
			case 0: s = "EOF expected"; break;
			case 1: s = "ident expected"; break;
			case 2: s = "number expected"; break;
			case 3: s = "string expected"; break;
			case 4: s = "\"select\" expected"; break;
			case 5: s = "\"top\" expected"; break;
			case 6: s = "\"*\" expected"; break;
			case 7: s = "\"from\" expected"; break;
			case 8: s = "\"where\" expected"; break;
			case 9: s = "\"order\" expected"; break;
			case 10: s = "\"by\" expected"; break;
			case 11: s = "\"and\" expected"; break;
			case 12: s = "\"or\" expected"; break;
			case 13: s = "\"xor\" expected"; break;
			case 14: s = "\">=\" expected"; break;
			case 15: s = "\"<=\" expected"; break;
			case 16: s = "\">\" expected"; break;
			case 17: s = "\"<\" expected"; break;
			case 18: s = "\"=\" expected"; break;
			case 19: s = "\"<>\" expected"; break;
			case 20: s = "\"not\" expected"; break;
			case 21: s = "\"between\" expected"; break;
			case 22: s = "\"in\" expected"; break;
			case 23: s = "\"like\" expected"; break;
			case 24: s = "\"escape\" expected"; break;
			case 25: s = "\"+\" expected"; break;
			case 26: s = "\"-\" expected"; break;
			case 27: s = "\"/\" expected"; break;
			case 28: s = "\"div\" expected"; break;
			case 29: s = "\"mod\" expected"; break;
			case 30: s = "\"exp\" expected"; break;
			case 31: s = "\"<<\" expected"; break;
			case 32: s = "\">>\" expected"; break;
			case 33: s = "\"shape\" expected"; break;
			case 34: s = "\"ltrim\" expected"; break;
			case 35: s = "\"(\" expected"; break;
			case 36: s = "\")\" expected"; break;
			case 37: s = "\"rtrim\" expected"; break;
			case 38: s = "\"trim\" expected"; break;
			case 39: s = "\"upper\" expected"; break;
			case 40: s = "\"lower\" expected"; break;
			case 41: s = "\"substring\" expected"; break;
			case 42: s = "\",\" expected"; break;
			case 43: s = "\"indexof\" expected"; break;
			case 44: s = "\"charindex\" expected"; break;
			case 45: s = "\"length\" expected"; break;
			case 46: s = "\"left\" expected"; break;
			case 47: s = "\"right\" expected"; break;
			case 48: s = "\"trunc\" expected"; break;
			case 49: s = "\"round\" expected"; break;
			case 50: s = "\"abs\" expected"; break;
			case 51: s = "\"arctan\" expected"; break;
			case 52: s = "\"cos\" expected"; break;
			case 53: s = "\"sin\" expected"; break;
			case 54: s = "\"frac\" expected"; break;
			case 55: s = "\"int\" expected"; break;
			case 56: s = "\"ln\" expected"; break;
			case 57: s = "\"pi\" expected"; break;
			case 58: s = "\"sqr\" expected"; break;
			case 59: s = "\"sqrt\" expected"; break;
			case 60: s = "\"power\" expected"; break;
			case 61: s = "\"format\" expected"; break;
			case 62: s = "\"decode\" expected"; break;
			case 63: s = "\"minof\" expected"; break;
			case 64: s = "\"maxof\" expected"; break;
			case 65: s = "\"cast\" expected"; break;
			case 66: s = "\"as\" expected"; break;
			case 67: s = "\"if\" expected"; break;
			case 68: s = "\".shape\" expected"; break;
			case 69: s = "\"true\" expected"; break;
			case 70: s = "\"false\" expected"; break;
			case 71: s = "\"string\" expected"; break;
			case 72: s = "\"float\" expected"; break;
			case 73: s = "\"integer\" expected"; break;
			case 74: s = "\"boolean\" expected"; break;
			case 75: s = "\".\" expected"; break;
			case 76: s = "\"case\" expected"; break;
			case 77: s = "\"else\" expected"; break;
			case 78: s = "\"end\" expected"; break;
			case 79: s = "\"when\" expected"; break;
			case 80: s = "\"then\" expected"; break;
			case 81: s = "\"vector\" expected"; break;
			case 82: s = "\"polyline\" expected"; break;
			case 83: s = "\"polygon\" expected"; break;
			case 84: s = "\"buffer\" expected"; break;
			case 85: s = "\";\" expected"; break;
			case 86: s = "\"width\" expected"; break;
			case 87: s = "\"spatial\" expected"; break;
			case 88: s = "\"filter\" expected"; break;
			case 89: s = "\"records\" expected"; break;
			case 90: s = "\"all\" expected"; break;
			case 91: s = "\"scope\" expected"; break;
			case 92: s = "\"nearest\" expected"; break;
			case 93: s = "\"distance\" expected"; break;
			case 94: s = "\"fullycontains\" expected"; break;
			case 95: s = "\"contains\" expected"; break;
			case 96: s = "\"fullycontained\" expected"; break;
			case 97: s = "\"contained\" expected"; break;
			case 98: s = "\"intersects\" expected"; break;
			case 99: s = "\"containscentroid\" expected"; break;
			case 100: s = "\"outside\" expected"; break;
			case 101: s = "\"fullyoutside\" expected"; break;
			case 102: s = "\"desc\" expected"; break;
			case 103: s = "\"asc\" expected"; break;
			case 104: s = "??? expected"; break;
			case 105: s = "invalid GNExpr"; break;
			case 106: s = "invalid GNExpr"; break;
			case 107: s = "invalid RelationalOp"; break;
			case 108: s = "invalid ExpressionConstant"; break;
			case 109: s = "invalid Factor"; break;
			case 110: s = "invalid Factor"; break;
			case 111: s = "invalid DefineVector"; break;
			case 112: s = "invalid GetExpressionType"; break;
			case 113: s = "invalid SpatialQuery"; break;
			case 114: s = "invalid SpatialQuery"; break;
			case 115: s = "invalid SpatialQuery"; break;
			case 116: s = "invalid SpatialQuery"; break;
			case 117: s = "invalid GetSpatialRelation"; break;

			// Codes with no case still produce a message and are still counted.
			default: s = "error " + n; break;
		}
		// Line, column and text fill placeholders {0}, {1} and {2} of errMsgFormat, so replacing
		// that format changes every positioned message.
		errorStream.WriteLine(errMsgFormat, line, col, s);
		count++;
	}

	public void SemErr (int line, int col, string s) {
		errorStream.WriteLine(errMsgFormat, line, col, s);
		count++;
	}

	/// <summary>
	/// Writes the text as it is, without errMsgFormat and with no position, but still counts it as
	/// an error.
	/// </summary>
	public void SemErr (string s) {
		errorStream.WriteLine(s);
		count++;
	}

	/// <summary>
	/// Uses the same format as errors but leaves count unchanged.
	/// </summary>
	public void Warning (int line, int col, string s) {
		errorStream.WriteLine(errMsgFormat, line, col, s);
	}

	public void Warning(string s) {
		errorStream.WriteLine(s);
	}
} // Errors

public class FatalError: Exception {
	public FatalError(string m): base(m) {}
}
}
