/*
 * Builds a string with string.Format, using the first parameter as the format text and the
 * remaining parameters as the values for its placeholders, each read according to its own
 * expression type.
 */
namespace SolleVik.Core.Expressions
{
	public class FormatExpr : Function
	{
        #region 属性 公有

        #region AsString 字符串

        public override string AsString
		{
            get
            {
                // With no values after the format text the result is empty, even if the format has
                // no placeholders.
                if (ParameterCount <= 1)
                    return string.Empty;

                // Slot i-1 holds parameter i, so {0} refers to the second parameter; e.g.
                // "{0}-{1}" with 3 and "x" gives "3-x". A parameter of another type leaves its
                // slot null.
                object[] args = new object[ParameterCount - 1];

                for (int i = 1; i < ParameterCount; i++)
                {
                    switch (Param(i).ExpressionType)
                    {
                        case ExpressionType.String:
                            args[i - 1] = Param(i).AsString;
                            break;
                        case ExpressionType.Float:
                            args[i - 1] = Param(i).AsFloat;
                            break;
                        case ExpressionType.Integer:
                            args[i - 1] = Param(i).AsInteger;
                            break;
                        case ExpressionType.Boolean:
                            args[i - 1] = Param(i).AsBoolean;
                            break;
                    }
                }

                return string.Format(Param(0).AsString, args);
            }
		}

		#endregion AsString 字符串
		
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

		public FormatExpr(ParameterCollection Parameters) :
            base(Parameters)
		{
		}
		
		#endregion 构造函数
	}
}
