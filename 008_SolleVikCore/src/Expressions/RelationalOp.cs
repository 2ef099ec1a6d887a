/*
 * Boolean comparison node that evaluates two operand expressions and compares them with EQ, NEQ,
 * LT, LTE, GT or GTE. AsBoolean chooses a comparison domain from Expression.CommonType of the two
 * operand types. It then reads both operands through that domain's accessor, so operands are
 * evaluated again on every call. The string and numeric views of the result are all derived from
 * AsBoolean.
 */
using System;
using SolleVik.StringManager;

namespace SolleVik.Core.Expressions
{
	public class RelationalOp : Expression
	{
        private Expression fOperand1;
        private Expression fOperand2;
        private Operator fOperator;

        public override string AsString
        {
            // Gives "True" or "False" from bool.ToString.
            get { return AsBoolean.ToString(); }
        }

        public override double AsFloat
        {
            // A true comparison reads as 1 and a false one as 0, here and in AsInteger.
            get { return AsBoolean ? 1 : 0; }
        }

        public override int AsInteger
        {
            get { return AsBoolean ? 1 : 0; }
        }

        public override bool AsBoolean
        {
            get
            {
                // Each domain reads the operands only through its own accessor; a common type
                // outside the four handled here falls through to false.
                switch (Expression.CommonType(fOperand1.ExpressionType, fOperand2.ExpressionType))
                {
                    case ExpressionType.Boolean:
                        // Booleans support only equality; ordering operators are reported through
                        // Globals.GisError, and the result is then false.
                        switch (fOperator)
                        {
                            case Operator.EQ:
                                return fOperand1.AsBoolean == fOperand2.AsBoolean;
                            case Operator.NEQ:
                                return fOperand1.AsBoolean != fOperand2.AsBoolean;
                            default:
                                Globals.GisError(String.Format(Strings.Expression_WrongForBool, fOperator));
                                return false;
                        }
                    case ExpressionType.Integer:
                        // Both operands are read with AsInteger; an operator not handled in this
                        // domain gives false without any error report.
                        switch (fOperator)
                        {
                            case Operator.LT:
                                return fOperand1.AsInteger < fOperand2.AsInteger;
                            case Operator.LTE:
                                return fOperand1.AsInteger <= fOperand2.AsInteger;
                            case Operator.GT:
                                return fOperand1.AsInteger > fOperand2.AsInteger;
                            case Operator.GTE:
                                return fOperand1.AsInteger >= fOperand2.AsInteger;
                            case Operator.EQ:
                                return fOperand1.AsInteger == fOperand2.AsInteger;
                            case Operator.NEQ:
                                return fOperand1.AsInteger != fOperand2.AsInteger;
                            default:
                                return false;
                        }
                    case ExpressionType.Float:
                        switch (fOperator)
                        {
                            case Operator.LT:
                                // Uses exact double comparison, so NaN on either side makes EQ
                                // false and NEQ true.
                                return fOperand1.AsFloat < fOperand2.AsFloat;
                            case Operator.LTE:
                                return fOperand1.AsFloat <= fOperand2.AsFloat;
                            case Operator.GT:
                                return fOperand1.AsFloat > fOperand2.AsFloat;
                            case Operator.GTE:
                                return fOperand1.AsFloat >= fOperand2.AsFloat;
                            case Operator.EQ:
                                return fOperand1.AsFloat == fOperand2.AsFloat;
                            case Operator.NEQ:
                                return fOperand1.AsFloat != fOperand2.AsFloat;
                            default:
                                return false;
                        }
                    case ExpressionType.String:
                        switch (fOperator)
                        {
                            case Operator.LT:
                                // String.CompareTo uses the current culture: "apple" sorts before
                                // "Banana" here, although an ordinal comparison would put it after
                                // because 'a' has a higher code than 'B'.
                                return fOperand1.AsString.CompareTo(fOperand2.AsString) < 0;
                            case Operator.LTE:
                                return fOperand1.AsString.CompareTo(fOperand2.AsString) <= 0;
                            case Operator.GT:
                                return fOperand1.AsString.CompareTo(fOperand2.AsString) > 0;
                            case Operator.GTE:
                                return fOperand1.AsString.CompareTo(fOperand2.AsString) >= 0;
                            case Operator.EQ:
                                return fOperand1.AsString.CompareTo(fOperand2.AsString) == 0;
                            case Operator.NEQ:
                                return fOperand1.AsString.CompareTo(fOperand2.AsString) != 0;
                            default:
                                return false;
                        }
                }
                return false;
            }
        }

        public override ExpressionType ExpressionType
        {
            // Always Boolean, so an enclosing RelationalOp or solver reads this node through
            // AsBoolean.
            get { return ExpressionType.Boolean; }
        }

        /// <summary>
        /// The fields are assigned before validation; an operator that shares no bit with the six
        /// relational flags is passed to Globals.GisError.
        /// </summary>
        public RelationalOp(Operator aOperator, Expression aOperand1, Expression aOperand2)
		{
            fOperator = aOperator;
            fOperand1 = aOperand1;
            fOperand2 = aOperand2;
            if ((fOperator & (Operator.EQ | Operator.NEQ | Operator.LT | Operator.GT | Operator.LTE | Operator.GTE)) == 0)
            {
                Globals.GisError(String.Format(Strings.Expression_NotRelationalOp, fOperator));
            }
        }
	}
}
