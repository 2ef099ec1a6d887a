/*
 * Evaluates an SQL-style IN or NOT IN test: parameter 0 is the probe value and parameters 1 onward
 * are the candidate list. The probe's expression type picks how every candidate is read and
 * compared. The membership result is negated at the end when the predicate was built as NOT IN.
 */
namespace Lorbefen.BrimeNia.Core.Expressions
{
	public class SQLInPredicateExpr : Function
	{
		#region 变量

        /// <summary>
        /// Set once by the constructor; true inverts the membership result.
        /// </summary>
        private bool IsNotIn;

		#endregion 变量

        #region 属性

        #region AsBoolean 布尔值

        public override bool AsBoolean
		{
            get
            {
                int i;
                string s1;
                double f1;
                int n1;
                bool b1;
                // Stays false when nothing matches, when there are no candidates, or when the
                // probe's type is none of the four handled, so NOT IN returns true in each of
                // those cases.
                bool m_Result = false;

                // Candidates are read through the accessor that matches the probe's type, not
                // through their own type.
                switch (Param(0).ExpressionType)
                {
                    case ExpressionType.String:
                        s1 = Param(0).AsString;

                        // Case-sensitive, culture-aware comparison because ignoreCase is false;
                        // "abc" against "ABC" is no match.
                        for (i = 1; i < ParameterCount; i++)
                            if (string.Compare(s1, Param(i).AsString, false) == 0)
                            {
                                m_Result = true;
                                // This break leaves only the for loop; the break after the loop
                                // then exits the switch.
                                break;
                            }
                        break;
                    case ExpressionType.Float:
                        f1 = Param(0).AsFloat;

                        // Exact double equality, so 0.1 + 0.2 computed elsewhere does not match a
                        // literal 0.3.
                        for (i = 1; i < ParameterCount; i++)
                            if (f1 == Param(i).AsFloat)
                            {
                                m_Result = true;
                                break;
                            }
                        break;
                    case ExpressionType.Integer:
                        n1 = Param(0).AsInteger;

                        for (i = 1; i < ParameterCount; i++)
                            if (n1 == Param(i).AsInteger)
                            {
                                m_Result = true;
                                break;
                            }
                        break;
                    case ExpressionType.Boolean:
                        b1 = Param(0).AsBoolean;

                        for (i = 1; i < ParameterCount; i++)
                            if (b1 == Param(i).AsBoolean)
                            {
                                m_Result = true;
                                break;
                            }
                        break;
                }

                // Example: probe 5 with candidates 3 and 5 gives true for IN and false for NOT IN.
                return IsNotIn ? !m_Result : m_Result;
            }
        }

        #endregion AsBoolean 布尔值

        #region ExpressionType 类型

        public override ExpressionType ExpressionType
		{
            get
            {
                // Always Boolean whatever the operand types, so callers evaluate this through
                // AsBoolean.
                return ExpressionType.Boolean;
            }
        }

		#endregion ExpressionType 类型
		
		#endregion 属性

        #region 构造函数

        public SQLInPredicateExpr(ParameterCollection Parameters, bool isNotIn)
			:base(Parameters)
		{
            IsNotIn = isNotIn;
		}

        #endregion 构造函数
    }
}
