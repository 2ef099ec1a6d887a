/*
 * Returns the leading characters of the first parameter's string, as many as the integer second
 * parameter asks for.
 */
using System;

namespace SolleVik.Core.Expressions
{
	public class LeftExpr : Function
	{
        #region 属性 公有
        
        #region AsString 字符串值
        
        public override string AsString
		{
            get
            {
                string text = Param(0).AsString;
                // The count is clamped to the text length, so "abc" with 5 gives "abc" and with 2
                // gives "ab".
                return text.Substring(0, Math.Min(Param(1).AsInteger, text.Length));
            }
        }

        #endregion AsString 字符串值

        #region ExpressionType 类型
        
        public override ExpressionType ExpressionType
		{
            get
            {
                return ExpressionType.String;
            }
        }

        #endregion ExpressionType 类型
		
		#endregion 属性

        #region 构造函数

        public LeftExpr(ParameterCollection Parameters) :
            base(Parameters)
        {
        }

        #endregion 构造函数
	}
}
