/*
 * Evaluates the SQL-style BETWEEN test built by the expression parser. The first parameter is
 * compared against an inclusive low bound and high bound, both read in the first parameter's own
 * type, and the result is inverted for NOT BETWEEN.
 */
namespace Lorbefen.BrimeNia.Core.Expressions
{
	public class BetweenExpr : Function
	{
		#region 变量

		/// <summary>
		/// Set once from the NOT flag the parser passes in; it flips the result of the comparison.
		/// </summary>
		private bool IsNotBetween;

		#endregion 变量

        #region 属性

        #region AsBoolean 布尔值
		
		public override bool AsBoolean
		{
            get
            {
                string s ;
                double d ;
                int n ;
                bool Result = false;

                // The bounds are read with the getter that matches the tested value's type, so 5
                // BETWEEN 1 AND 10 compares integers and holds, while BETWEEN 10 AND 1 matches
                // nothing.
                switch (Param(0).ExpressionType)
                {
                    case ExpressionType.String:
                        s = Param(0).AsString;
                        // The string order comes from String.CompareTo, which is a
                        // culture-sensitive comparison.
                        Result = (s.CompareTo(Param(1).AsString) >= 0) && (s.CompareTo(Param(2).AsString) <= 0);
                        break;
                    case ExpressionType.Float:
                        d = Param(0).AsFloat;
                        Result = (d >= Param(1).AsFloat) && (d <= Param(2).AsFloat);
                        break;
                    case ExpressionType.Integer:
                        n = Param(0).AsInteger;
                        Result = (n >= Param(1).AsInteger) && (n <= Param(2).AsInteger);
                        break;
                    case ExpressionType.Boolean:
                        // Booleans map to 0 and 1, so FALSE sorts below TRUE: TRUE BETWEEN FALSE
                        // AND TRUE holds.
                        int n1 = Param(0).AsBoolean ? 1 : 0;
                        int n2 = Param(1).AsBoolean ? 1 : 0;
                        int n3 = Param(2).AsBoolean ? 1 : 0;
                        return (n1 >= n2) && (n1 <= n3);
                    default:
                        Result = false;
                        break;
                }

                return IsNotBetween ? !Result : Result;
            }
		}
		
		#endregion AsBoolean 布尔值

        #region ExpressionType 类型
		
		public override ExpressionType ExpressionType
		{
            get
            {
                return ExpressionType.Boolean;
            }
		}
		
		#endregion ExpressionType 类型
			
		#endregion 属性

        #region 构造函数

        public BetweenExpr(ParameterCollection Parameters, bool isNotBetween)
			:base(Parameters)
		{
            IsNotBetween = isNotBetween;
		}

        #endregion 构造函数
    }
}
