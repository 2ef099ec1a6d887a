/*
 * Compares two operand expressions with one relational operator and gives a boolean, which is also
 * offered as text, as a 1/0 float and as a 1/0 integer. Each read finds the operands' common type
 * through Expression.CommonType and compares them as booleans, integers, floats or strings. The
 * operands are evaluated again on every read, so the result follows any change in what they
 * evaluate to. The constructor stores the operator and operands, then reports through
 * Globals.GisError when the operator carries none of the six relational flags.
 */
using System;
using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    #region RelationalOp
    /// <summary>
    /// Provides relational operators evaluation. <see cref="Operator"/>
    /// </summary>
    public class RelationalOp:Expression
    {
        #region  Class private vriables
        /// <summary>
        /// The first operand
        /// </summary>
        private Expression fOperand1;

        /// <summary>
        /// The second operand
        /// </summary>
        private Expression fOperand2;

        /// <summary>
        /// Relational operator to apply
        /// </summary>
        private Operator fOperator;
        #endregion

        #region  Public properties
        /// <summary>
        /// See <see cref="Expression.AsString"/>
        /// </summary>
        public override string AsString
        {
            // The text is Boolean.ToString of the result, so "True" or "False".
            get { return AsBoolean.ToString();}
        }

        /// <summary>
        /// See <see cref="Expression.AsFloat"/>
        /// </summary>
        public override double AsFloat
        {
            // The result becomes a number so it can feed arithmetic: true gives 1.0, false gives
            // 0.0.
            get  { return ((AsBoolean)? 1.0 : 0.0); }
        }

        /// <summary>
        /// See <see cref="Expression.AsInteger"/>
        /// </summary>
        public override int AsInteger
        {
            get  { return (AsBoolean? 1 : 0 ); }
        }

        /// <summary>
        /// See <see cref="Expression.AsBoolean"/>
        /// </summary>
        public override bool AsBoolean
        {
            get 
            {
                // The branch depends on the type both operands are brought to together, not on
                // either operand's own type.
                ExpressionType commonType=Lorbefen.BrimeNia.Core.Expressions.Expression.CommonType(fOperand1.ExpressionType,fOperand2.ExpressionType);
                switch (commonType)
                {
                    case Lorbefen.BrimeNia.Core.Expressions.ExpressionType.Boolean:
                    {
                        // Booleans have no order here, so only EQ and NEQ are accepted; any other
                        // operator is reported through Globals.GisError and gives false.
                        switch (fOperator) 
                        {
                            case Operator.EQ:
                                return(fOperand1.AsBoolean==fOperand2.AsBoolean);
                            case Operator.NEQ:
                                return (fOperand1.AsBoolean!=fOperand2.AsBoolean);
                            default :
                                Globals.GisError(string.Format(Lorbefen.BrimeNia.StringManager.Strings.Expression_WrongForBool,fOperator));
                                return false;
                        }
                    }
                    case Lorbefen.BrimeNia.Core.Expressions.ExpressionType.Integer:
                    {
                        switch (fOperator) 
                        {
                            case Operator.LT:
                                return (fOperand1.AsInteger < fOperand2.AsInteger);
                            case Operator.LTE:
                                return (fOperand1.AsInteger <=fOperand2.AsInteger);
                            case Operator.GT:
                                return (fOperand1.AsInteger > fOperand2.AsInteger);
                            case Operator.GTE:
                                return (fOperand1.AsInteger >=fOperand2.AsInteger);
                            case Operator.EQ:
                                return (fOperand1.AsInteger==fOperand2.AsInteger);
                            case Operator.NEQ:
                                return (fOperand1.AsInteger!=fOperand2.AsInteger);
                            default :
                                // In the integer, float and string branches an operator outside
                                // the six relational ones gives false without a report.
                                return false;
                        }
                    }
                    case Lorbefen.BrimeNia.Core.Expressions.ExpressionType.Float :
                    {
                        switch (fOperator) 
                        {
                            case Operator.LT:
                                return (fOperand1.AsFloat < fOperand2.AsFloat);
                            case Operator.LTE:
                                return (fOperand1.AsFloat <=fOperand2.AsFloat);
                            case Operator.GT:
                                return (fOperand1.AsFloat > fOperand2.AsFloat);
                            case Operator.GTE:
                                return (fOperand1.AsFloat >=fOperand2.AsFloat);
                            case Operator.EQ:
                                // This is an exact double comparison, so 0.1+0.2 EQ 0.3 gives
                                // false.
                                return (fOperand1.AsFloat==fOperand2.AsFloat);
                            case Operator.NEQ:
                                return (fOperand1.AsFloat!=fOperand2.AsFloat);
                            default :
                                return false;
                        }
                    }
                    case Lorbefen.BrimeNia.Core.Expressions.ExpressionType.String : 
                    {
                        switch (fOperator) 
                        {
                            case Operator.LT:
                                // String.CompareTo compares by the current culture, so order
                                // follows culture rules rather than raw character codes; each case
                                // tests the sign of its result against zero.
                                return (fOperand1.AsString.CompareTo(fOperand2.AsString) < 0);
                            case Operator.LTE:
                                return (fOperand1.AsString.CompareTo(fOperand2.AsString) <=0);
                            case Operator.GT:
                                return (fOperand1.AsString.CompareTo(fOperand2.AsString) >0);
                            case Operator.GTE:
                                return (fOperand1.AsString.CompareTo(fOperand2.AsString) >=0);
                            case Operator.EQ:
                                return (fOperand1.AsString.CompareTo(fOperand2.AsString)==0);
                            case Operator.NEQ:
                                return (fOperand1.AsString.CompareTo(fOperand2.AsString)!=0);
                            default :
                                return false;
                        }
                    }
                }
                // A common type other than the four handled gives false.
                return false;
            }
        }

        /// <summary>
        /// Always Boolean whatever the operand types, so a parent expression treats a comparison as
        /// a boolean.
        /// </summary>
        public override ExpressionType ExpressionType
        { get { return ExpressionType.Boolean; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor with all the parameter
        /// </summary>
        /// <param name="aOperator">Operator to apply</param>
        /// <param name="aOperand1">The first operand</param>
        /// <param name="aOperand2">The second operand</param>
        public RelationalOp(Operator aOperator,Expression aOperand1, Expression aOperand2)
        {
             fOperator=aOperator;
             fOperand1 = aOperand1;
             fOperand2 = aOperand2;

            // The operator is tested as bit flags: the AND is zero only when none of the six
            // relational flags is set. The operands are stored before the test, whatever its
            // outcome.
            if (((fOperator & (Operator.EQ|Operator.NEQ|Operator.LT|Operator.GT|Operator.LTE|Operator.GTE))==0)) 
            { 
                Globals.GisError(string.Format(Lorbefen.BrimeNia.StringManager.Strings.Expression_NotRelationalOp, fOperator));
            }
        
        }

        #endregion
    }
    #endregion

  
  
}
