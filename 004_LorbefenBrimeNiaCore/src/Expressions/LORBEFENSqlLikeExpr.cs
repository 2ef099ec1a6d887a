/*
 * Evaluates an SQL LIKE or NOT LIKE test of the first parameter's text against the pattern in the
 * second. An optional escape character is the first character of the third parameter. The
 * constructor splits the pattern once into LikeItems, each a literal piece tagged with where it
 * must occur: the whole value, the start, anywhere after the previous piece, or the end. AsBoolean
 * walks those items in order over the value, carrying a search position from piece to piece, and
 * reports a match only when every item matched. Comparisons are case-sensitive.
 */
using System.Collections.Generic;
using System.Text;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    /// <summary>
    /// One parsed pattern piece: LikeText is the literal text with AnyChar for each unescaped '_'
    /// and LikePos says where it must match. LikeCode picks special handling in AsBoolean:
    /// OnlyUnderscores forces a whole-length match and Single adds one AnyChar.
    /// </summary>
    public class LikeItem
    {
        public string LikeText;
        public LikePos LikePos;
        public LikeCode LikeCode;
        
        public LikeItem()
        {
        }
    }

    /// <summary>
    /// Ordered pattern pieces; order matters because AsBoolean matches them left to right. Add
    /// appends an empty item for the caller to fill in.
    /// </summary>
    public class LikeList
    {
        public int Count => fItems.Count;
        public LikeItem this[int index] => fItems[index];

        private List<LikeItem> fItems = new List<LikeItem>();

        public LikeItem Add()
        {
            LikeItem item = new LikeItem();
            fItems.Add(item);
            return item;
        }

        public void Clear() 
        { 
            fItems.Clear(); 
        }
        public void Delete(int index) 
        { 
            fItems.RemoveAt(index); 
        }
    }

    public class SQLLikeExpr : Function
    {
        private bool IsNotLike;
        private LikeList LikeList = new LikeList();
        // Stands in a piece for an unescaped '_', so an escaped '_' stays a plain character.
        private const char AnyChar = '\uFFFF';

        public SQLLikeExpr(ParameterCollection Parameters, bool isNotLike)
            : base(Parameters)
        {
            LikeList = new LikeList();

            IsNotLike = isNotLike;

            string Str1;
            int i, j;
            char esc;
            char EscapeChar = (char)0;

            // The escape character stays '\0', meaning none, unless a non-empty third parameter is
            // given, and only its first character counts.
            if (ParameterCount > 2 && Param(2).AsString.Length > 0)
                EscapeChar = Param(2).AsString[0];

            Str1 = Param(1).AsString;

            LikeItem LikeItem;

            // A pattern with no '%' and no '_', or an empty one, becomes one None item compared
            // for exact equality; any escape characters in it are kept as literal text.
            if(Str1.Length == 0 || ((Str1.IndexOf("%") < 0) && (Str1.IndexOf("_") < 0)))
            {
                LikeItem = LikeList.Add();
                LikeItem.LikeText = Str1;
                LikeItem.LikePos = LikePos.None;
            }
            else
            {
                bool foundUnderscores = false;
                bool foundPercent = false;
                // The scan stops at the first '%'. Only patterns made of literals and '_' are
                // treated as one fixed-length match; with an escape character the loop below does it.
                for (i = 0; i < Str1.Length; i++)
                {
                    if (Str1[i] == '%')
                    {
                        foundPercent = true;
                        break;
                    }
                    else if (Str1[i] == '_')
                        foundUnderscores = true;
                }
                // Example: "a_c" with no escape becomes one Left item "a", AnyChar, "c" marked
                // OnlyUnderscores, which must match at position 0 with the value's exact length,
                // so "abc" matches and "abcd" does not.
                if (foundUnderscores && !foundPercent && EscapeChar == '\0')
                {
                    LikeItem = LikeList.Add();
                    LikeItem.LikeText = Str1.Replace('_', AnyChar);
                    LikeItem.LikePos = LikePos.Left;
                    LikeItem.LikeCode = LikeCode.OnlyUnderscores;
                    return;
                }


                // Example with escape '!': in "10!%%" the '!' is dropped and recorded in esc, so
                // the next '%' is appended as text; the last '%' follows a '%', not '!', so it
                // ends the piece and gives one Left item "10%", meaning the value must start with
                // "10%".
                StringBuilder Substr = new StringBuilder(8192);
                i = 0;
                j = 0;
                esc = '\0';
                while (i < Str1.Length)
                {
                    // A wildcard is literal when it directly follows the escape character. With no
                    // escape character set, every '%' and '_' is a wildcard. A '%' ends a piece;
                    // a '_' stays in its piece as AnyChar.
                    if (((Str1[i] == '%') && (EscapeChar == '\0'))
                        || ((Str1[i] == '%') && (esc != EscapeChar)))
                    {
                        // An empty piece, from a leading '%' or from "%%", adds no item, but j
                        // still counts the '%', so the next piece is not treated as the first;
                        // "%ab" thus yields one Right item.
                        if (Substr.Length > 0)
                        {
                            // The text before the first '%' must match at the start (Left).
                            // Later pieces may match anywhere after the previous one (Middle).
                            if (j == 0)
                            {
                                LikeItem = LikeList.Add();
                                LikeItem.LikeText = Substr.ToString();
                                LikeItem.LikePos = LikePos.Left;
                                LikeItem.LikeCode = (Str1[i] == '_') ? LikeCode.Single : LikeCode.Multiple;
                            }    
                            else
                            {
                                LikeItem = LikeList.Add();
                                LikeItem.LikeText = Substr.ToString();
                                LikeItem.LikePos = LikePos.Middle;
                                LikeItem.LikeCode = (Str1[i] == '_') ? LikeCode.Single : LikeCode.Multiple;
                            }
                        }
                        Substr = new StringBuilder();
                        j++;
                    }
                    else if ((Str1[i] == '_') && ((EscapeChar == '\0') || (esc != EscapeChar)))
                        Substr.Append(AnyChar);
                    else
                    {
                        // The escape character itself is never appended, so it only ever affects
                        // the character after it.
                        if ((EscapeChar == '\0') || (Str1[i] != EscapeChar))
                            Substr.Append(Str1[i]);
                    }
                    // esc keeps the previous raw character so the next step can tell whether its
                    // character is escaped.
                    esc = Str1[i];
                    i++;
                }
                // The trailing literal must match at the end of the value; with no '%' before it,
                // it is the whole pattern and must match the whole value.
                if (Substr.Length > 0)
                {
                    // For "ab%cd%ef" the items are Left "ab", Middle "cd" and Right "ef".
                    LikeItem = LikeList.Add();
                    LikeItem.LikePos = (j == 0) ? LikePos.Left : LikePos.Right;
                    LikeItem.LikeCode = (j == 0) ? LikeCode.OnlyUnderscores : LikeCode.Multiple;
                    LikeItem.LikeText = Substr.ToString();
                }
            }


        }

        /// <summary>
        /// Returns the match index or int.MinValue. On success, Start is moved to the end of the
        /// match. AnyChar in Substr matches any one character.
        /// </summary>
        private int SQLPos(ref int Start, string Substr, string Str)
        {
            int i, j, found, lenStr, lenSubstr;
            bool not_hit;
            int RetPos = int.MinValue;

            lenStr = Str.Length;
            lenSubstr = Substr.Length;

            // Because of this check an empty value fails every item except a None item.
            if (lenStr == 0 || lenSubstr == 0 || lenSubstr > lenStr)
                return int.MinValue;

            // From position zero with no AnyChar, the search falls back to a plain IndexOf.
            if ((Start == 0) && Substr.IndexOf(AnyChar) < 0)
            {
                // IndexOf gives the first occurrence; callers that need a match at the start
                // compare the result with 0.
                RetPos = Str.IndexOf(Substr);
                if (RetPos >= 0)
                    Start = RetPos + Substr.Length;
            }
            else
            {
                // Each position from Start is tried in turn and compared character by character,
                // AnyChar accepting any character; the first full match wins and moves Start past
                // it.
                for (i = Start; i < lenStr; i++)
                {
                    found = 0;
                    j = 0;
                    not_hit = true;
                    while (not_hit && (i + j < lenStr) && (j < lenSubstr) && (Substr[j] == AnyChar || Str[i + j] == Substr[j]))
                    {
                        found++;
                        j++;
                    }
                    if (found == lenSubstr)
                    {
                        Start = i + Substr.Length;
                        return i;
                    }
                }
            }
            return (RetPos < 0) ? int.MinValue : RetPos;
        }

        /// <summary>
        /// j counts matched items and the result is true only if all matched, inverted for NOT
        /// LIKE. start carries the end of the previous match into the following Middle and Right
        /// searches, so pieces must appear in pattern order without overlapping.
        /// </summary>
        public override bool AsBoolean
        {
            get
            {
                int i, j, start, LenStr;
                LikeItem LikeItem;

                string Str;
                bool v;
                bool result = false;

                Str = Param(0).AsString;

                start = 0;

                // A lone OnlyUnderscores item is a whole-value match: it must be found at 0 and
                // have the value's length.
                if (LikeList.Count == 1)
                {
                    LikeItem = LikeList[0];
                    if (LikeItem.LikeCode == LikeCode.OnlyUnderscores)
                    {
                        StringBuilder Str1 = new StringBuilder(LikeItem.LikeText, 8192);
                        v = SQLPos(ref start, Str1.ToString(), Str) == 0;
                        if (v && Str1.Length != Str.Length)
                            v = false;

                        result = v;
                        if (IsNotLike) result = !result;

                        return result;
                    }
                }

                j = 0; v = false;
                for (i = 0; i < LikeList.Count; i++)
                {
                    LikeItem = LikeList[i];
                    StringBuilder Str1 = new StringBuilder(LikeItem.LikeText, 8192);
                    switch (LikeItem.LikePos)
                    {
                        case LikePos.None:
                            v = string.Compare(Str, Str1.ToString(), false) == 0;
                            break;

                        case LikePos.Left:
                            // A Left item always restarts at 0 and must match there; for Single
                            // one AnyChar is appended, so one more character must follow the text.
                            start = 0;
                            if (LikeItem.LikeCode == LikeCode.Single)
                                Str1.Append(AnyChar);
                            v = SQLPos(ref start, Str1.ToString(), Str) == 0;
                            if (v && LikeItem.LikeCode == 0 && Str1.Length != Str.Length)
                                v = false;
                            break;

                        case LikePos.Middle:
                            // A Middle item may match anywhere from the end of the previous match;
                            // on success start moves past it.
                            v = SQLPos(ref start, Str1.ToString(), Str) >= 0;
                            break;

                        case LikePos.Right:
                            // Example: value "abXcdYef" with Right piece "ef" gives LenStr 6; the
                            // Middle match of "cd" ended at 5, so 5 <= 6 and "ef" must be found
                            // exactly at 6. A previous match ending beyond LenStr would overlap
                            // the piece, so the item fails.
                            LenStr = Str.Length - Str1.Length;
                            if (start <= LenStr)
                            {
                                start = LenStr;
                                if (LikeItem.LikeCode == LikeCode.Single)
                                    Str1.Insert(0, AnyChar);
                                v = SQLPos(ref start, Str1.ToString(), Str) == LenStr;
                                if (v && LikeItem.LikeCode == 0 && Str1.Length != Str.Length)
                                    v = false;
                            }
                            else
                                v = false;
                            break;
                    }
                    if (v)
                        j++;
                }

                result = j == LikeList.Count;

                return IsNotLike ? !result : result;
            }
        }

        public override ExpressionType ExpressionType => ExpressionType.Boolean;
    }
}
