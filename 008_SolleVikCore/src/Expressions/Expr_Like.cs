#region File Comments
//	 CLASS:				SQLLikeExpr
//	 DESCRIPTION:	SQL Like function
#endregion

using System;
using System.Collections.Generic;
using System.Text;

namespace SolleVik.Core.Expressions
{
	#region LikeItem

	internal class LikeItem
	{
		internal string		LikeText;
		internal LikePos	LikePos;
		internal LikeCode	LikeCode;
	}

	#endregion
    
	/// <summary>
	/// Param(0) is the value and Param(1) the pattern. An optional Param(2) supplies the escape
	/// character. The pattern is split at unescaped % into Left, Middle and Right pieces.
	/// Example: "ab%cd%ef" gives Left "ab", Middle "cd", Right "ef".
	/// </summary>
	public class SQLLikeExpr : Function
	{
		private bool IsNotLike;
		private List<LikeItem> LikeList = new List<LikeItem>();  
		// Stands in a piece for an unescaped '_', so an escaped '_' stays a plain character.
		private const char AnyChar = '\uFFFF';

		public SQLLikeExpr (ParameterCollection Parameters, bool isNotLike)
			: base (Parameters)
		{
			LikeList = new List<LikeItem>();
			IsNotLike = isNotLike;

			string 	s;
			int		i, j;
			char	p;
			bool	need;
			LikeItem item;
            
			// Only the first character of Param(2) is used. '\0' means no escape.
			char Esc = (ParameterCount > 2 && Param(2).AsString.Length > 0 ? Param(2).AsString[0] : '\0');

			s = Param(1).AsString;
			// With no wildcard, the pattern is compared as a whole, case-sensitively.
			if ((s.Length == 0) || ((s.IndexOf("%") < 0) && (s.IndexOf("_") < 0)))
			{
				item = new LikeItem();
				item.LikeText = s;
				item.LikePos  = LikePos.None;
				LikeList.Add(item);
			}
			else
			{
				bool only_underscores = false;
				bool has_percent = false;

				// The loop stops at the first %, so the underscore-only branch is taken only when
				// the pattern has no % at all (and no escape character: the loop below does that).
				for (i=0; i<s.Length; i++)
				{
					if (s[i] == '%') 
					{
						has_percent = true;
						break;
					}
					if (s[i] == '_')
						only_underscores = true;
				}

				if ((only_underscores == true) && (has_percent == false) && (Esc == '\0'))
				{
					item = new LikeItem();
					item.LikeText = s.Replace('_', AnyChar);
					item.LikePos  = LikePos.Left;
					item.LikeCode = LikeCode.OnlyUnderscores;
					LikeList.Add(item);
					return;
				}

				StringBuilder ls = new StringBuilder(8192);
				i = 0;
				j = 0;
				p = '\0';
				while (i<s.Length)
				{
					// A wildcard counts only if the previous character is not the escape. The
					// escape character itself is never copied into a piece. A % ends a piece; a _
					// stays in its piece as AnyChar.
					need = ((s[i] == '%') && (Esc == '\0')) || ((s[i] == '%') && (p != Esc));
					if (need == true)
					{
						if (ls.Length > 0)
						{
							// j counts % wildcards seen, so j == 0 means the piece starts the
							// pattern. A piece ends at a %, so its code is Multi.
							if (j == 0)
							{
								item = new LikeItem();
								item.LikeText = ls.ToString();
								item.LikePos = LikePos.Left;
								item.LikeCode = (s[i] == '_' ? LikeCode.Single : LikeCode.Multi);
								LikeList.Add(item);
							}
							else
							{
								item = new LikeItem();
								item.LikeText = ls.ToString();
								item.LikePos = LikePos.Middle;
								item.LikeCode = (s[i] == '_' ? LikeCode.None : LikeCode.Multi);
								LikeList.Add(item);
							}
						}
						ls = new StringBuilder();
						j++;
					}
					else if ((s[i] == '_') && ((Esc == '\0') || (p != Esc)))
						ls.Append(AnyChar);
					else
					{
						if ((Esc == '\0') || (s[i] != Esc))
							ls.Append(s[i]);
					}
					p = s[i];
					i++;
				}
				// With no % before it, the last piece is the whole pattern and must match the
				// whole value.
				if (ls.Length > 0)
				{
					item = new LikeItem();
					item.LikePos = (j == 0 ? LikePos.Left : LikePos.Right);
					item.LikeCode = (j == 0 ? LikeCode.OnlyUnderscores : LikeCode.Multi);
					item.LikeText = ls.ToString();
					LikeList.Add(item);
				}
			}
		}

		/// <summary>
		/// Searches Str from Start, with AnyChar in Substr matching any character. Returns int.MinValue
		/// when Str or Substr is empty, or when Substr is longer than Str.
		/// </summary>
		private int SQLPos(ref int Start, string Substr, string Str)
		{
			int		i, j, k, n, m, q, res;
			bool	flag;

			res  = int.MinValue;
			n    = Str.Length;
			m    = Substr.Length;

			if ((n == 0) || (m == 0) || (m > n)) return res;
			if ((Start == 0) && (Substr.IndexOf(AnyChar) < 0))
			{
				res = Str.IndexOf(Substr);
				if (res >= 0) Start = res + Substr.Length;
			}
			else
			{
				i = Start;
				while (i < n)
				{
					j = 0;
					k = 0;
					flag = true;
					while ((flag == true) && (i + k < n) && (k < m) && 
						((Substr[k] == AnyChar) || (Str[i + k] == Substr[k])))
					{
						j++;
						k++;
					}
					if (j == m) 
					{
						Start = i + Substr.Length;
						return i;
					} 
					i++;
				}
			}
			return (res < 0 ? int.MinValue : res);
		}

		public override bool AsBoolean
		{
			get 
			{
				int		i, j, n, pos;
				LikeItem item;
				string	s;
				bool	res, flag, flg;
				flag = false;
            
				s = Param(0).AsString;
				pos = 0;
				StringBuilder ls;
				// An underscore-only pattern must match from index 0 and be the same length as the
				// value. Example: "a_c" matches "abc" but not "abcd".
				if (LikeList.Count == 1)
				{
					item = LikeList[0];
					if (item.LikeCode == LikeCode.OnlyUnderscores)
					{
						ls = new StringBuilder(item.LikeText, 8192);
						flg = (SQLPos(ref pos, ls.ToString(), s) == 0);
						if ((flg == true) && (ls.Length != s.Length)) flg = false;
						flag = flg;
						if (IsNotLike) 
							flag = !flag;
						return flag;
					}
				}
				j = 0;
				flg = false;
				// Pieces share pos and are checked in order. The result is true only when every
				// piece matches, and NOT LIKE inverts it.
				for (i=0; i<LikeList.Count; i++)
				{
					item = LikeList[i];
					// This copy is to preserve the Item text!
					ls = new StringBuilder(item.LikeText, 8192);
					switch (item.LikePos)
					{
						case LikePos.None :
							flg = (String.Compare(s, ls.ToString(), false) == 0);
							break;
						case LikePos.Left :
							pos = 0;
							if (item.LikeCode == LikeCode.Single)
								ls.Append(AnyChar);
							flg = (SQLPos(ref pos, ls.ToString(), s) == 0);
							if ((flg == true) && (item.LikeCode == LikeCode.None) && (ls.Length != s.Length))
								flg = false;
							break;
						case LikePos.Middle :
							flg = (SQLPos(ref pos, ls.ToString(), s) >= 0);
							break;
						case LikePos.Right :
							// A Right piece must end exactly at the end of the value. It fails if
							// an earlier piece has already moved pos past n.
							n = s.Length - ls.Length;
							if (pos <= n)
							{
								pos = n;
								if (item.LikeCode == LikeCode.Single)
									ls.Insert(0, AnyChar);
								flg = (SQLPos(ref pos, ls.ToString(), s) == n);
								if ((flg == true) && (item.LikeCode == LikeCode.None) && (ls.Length != s.Length))
									flg = false;
							}
							else
								flg = false;
							break;
					}
					if (flg == true) j++;
				}
				res = (j == LikeList.Count);
				return (IsNotLike ? !res : res);
			}
		}

		public override ExpressionType ExpressionType
		{
			get{  return SolleVik.Core.Expressions.ExpressionType.Boolean;}
		}
	}    
}
