/*
 * Folds all parameters, each read as a float, into their minimum or maximum, as chosen by the
 * constructor flag.
 */
using System;

using SolleVik.StringManager;

namespace SolleVik.Core.Expressions
{
	public class MinMaxOfExpr : Function
	{
		#region 变量

		private bool IsMin;

		#endregion 变量

        #region 属性

        #region AsFloat 浮点数值
        
        public override double AsFloat
		{
            get
            {
                double m_FirstNumber = Param(0).AsFloat;

                // Starts from the first value and compares each later one in turn; e.g. 3, 1, 2
                // gives 1 for min and 3 for max.
                for (int i = 1; i < ParameterCount; i++)
                    m_FirstNumber = IsMin ? Math.Min(m_FirstNumber, Param(i).AsFloat) : Math.Max(m_FirstNumber, Param(i).AsFloat);

                return m_FirstNumber;
            }
		}

		#endregion AsFloat 浮点数值
		
		#region ExpressionType 类型

		public override ExpressionType ExpressionType
		{
            get
            {
                return ExpressionType.Float;
            }
		}

		#endregion ExpressionType 类型
		
		#endregion 属性

        #region 构造函数

        public MinMaxOfExpr(ParameterCollection Parameters, bool ismin) :
            base(Parameters)
		{
            // At least one parameter is required because AsFloat reads Param(0) unconditionally.
            if (Parameters == null || Parameters.Count < 1)
                Globals.GisError(SolleVik.StringManager.Strings.Expression_WrongArgs);

            IsMin = ismin;
		}
		
		#endregion 构造函数
	}
}
