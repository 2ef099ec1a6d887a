/*
 * Returns the trailing characters of the first parameter's string, as many as the integer second
 * parameter asks for.
 */
using System;

namespace SolleVik.Core.Expressions
{
    public class RightExpr : Function
    {
        #region 属性

        public override string AsString
        {
            get
            {
                // The start index is clamped at 0: "hello" with 3 starts at 2 and gives "llo";
                // with 10 it gives the whole string.
                int left = Math.Max(0, Param(0).AsString.Length - Param(1).AsInteger);
                return Param(0).AsString.Substring(left);
            }
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.String;
            }
        }

        #endregion 属性

        #region 构造函数

        public RightExpr(ParameterCollection Parameters)
            : base(Parameters)
        {
        }
        
        #endregion 构造函数
    }
}
