/*
 * Forms the abstract base of every node in a parsed expression tree. Each node states its
 * ExpressionType, and the four As getters convert between types by default. A node overrides the
 * getter of its own type, and the base version of that getter reports a GisError, because reaching
 * it means the override is absent. ResultType and CommonType decide, while an operator node is
 * being built, which type its result will have, so type mismatches are reported while parsing.
 */
using System;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core.Expressions
{
  public abstract class Expression
  {
    public abstract ExpressionType ExpressionType
    {
      get;
    }

    private string _Alias = null;
    public string Alias
    {
      get { return _Alias; }
      set { _Alias = value; }
    }

    private bool _Descending = false;
    public bool Descending
    {
      get { return _Descending; }
      set { _Descending = value; }
    }

    /// <summary>
    /// Reports, through Globals.GisError, an operator that is not defined for the operand type.
    /// </summary>
    private static void NotAppropriate(Operator Operator, ExpressionType OperandType)
    {
      Globals.GisError(
        string.Format(Strings.Expression_OpIncompatible, Strings.Expression_OpIncompatible, Operator, OperandType));
    }

    /// <summary>
    /// Maps an operator and the common operand type to a result type. For example, Integer with
    /// Divide or Exp gives Float, Integer with DIV gives Integer, and any comparison gives Boolean.
    /// Operators outside a type's list, such as DIV on Float or minus on Boolean, are reported; on
    /// those paths the String default is returned if GisError comes back.
    /// </summary>
    internal static ExpressionType ResultType(Operator Operator, ExpressionType OperandType)
    {
      ExpressionType Result = ExpressionType.String;
      switch (OperandType)
      {
        case ExpressionType.String:
          switch (Operator)
          {
            case Operator.Plus:
              Result = ExpressionType.String;
              break;
            case Operator.EQ:
            case Operator.NEQ:
            case Operator.LT:
            case Operator.GT:
            case Operator.LTE:
            case Operator.GTE:
              Result = ExpressionType.Boolean;
              break;
            default:
              NotAppropriate(Operator, OperandType);
              break;
          }
          break;
        case ExpressionType.Float:
          switch (Operator)
          {
            case Operator.Exp:
            case Operator.Mult:
            case Operator.Divide:
            case Operator.Plus:
            case Operator.Minus:
              Result = ExpressionType.Float;
              break;
            case Operator.EQ:
            case Operator.NEQ:
            case Operator.LT:
            case Operator.GT:
            case Operator.LTE:
            case Operator.GTE:
              Result = ExpressionType.Boolean;
              break;
            default:
              NotAppropriate(Operator, OperandType);
              break;
          }
          break;
        case ExpressionType.Integer:
          switch (Operator)
          {
            case Operator.Not:
            case Operator.Mult:
            case Operator.Div:
            case Operator.Mod:
            case Operator.And:
            case Operator.Shl:
            case Operator.Shr:
            case Operator.Plus:
            case Operator.Minus:
            case Operator.Or:
            case Operator.Xor:
              Result = ExpressionType.Integer;
              break;
            case Operator.Exp:
            case Operator.Divide:
              Result = ExpressionType.Float;
              break;
            case Operator.EQ:
            case Operator.NEQ:
            case Operator.LT:
            case Operator.GT:
            case Operator.LTE:
            case Operator.GTE:
              Result = ExpressionType.Boolean;
              break;
            default:
              NotAppropriate(Operator, OperandType);
              break;
          }
          break;
        case ExpressionType.Boolean:
          switch (Operator)
          {
            case Operator.Not:
            case Operator.And:
            case Operator.Or:
            case Operator.Xor:
            case Operator.EQ:
            case Operator.NEQ:
              Result = ExpressionType.Boolean;
              break;
            default:
              NotAppropriate(Operator, OperandType);
              break;
          }
          break;
      }
      return Result;
    }

    /// <summary>
    /// Picks whichever type has the lower value in ExpressionType's declaration order, so the
    /// result depends on how that enum is ordered.
    /// </summary>
    internal static ExpressionType CommonType(ExpressionType Op1Type, ExpressionType Op2Type)
    {
      return (Op1Type < Op2Type) ? Op1Type : Op2Type;
    }

    internal static void InternalError(int Code)
    {
      Globals.GisError(
        string.Format(Strings.Expression_ParseError, Code));
    }

    /// <summary>
    /// Gives the text of a numeric or boolean node via ToString, which for double and int follows
    /// the current culture.
    /// </summary>
    public virtual string AsString
    {
      get
      {
        switch (ExpressionType)
        {
          case ExpressionType.String:
            Globals.GisError(
              string.Format(Strings.Expression_WrongString, ExpressionType));
            break;
          case ExpressionType.Float:
            return AsFloat.ToString();
          case ExpressionType.Integer:
            return AsInteger.ToString();
          case ExpressionType.Boolean:
            return AsBoolean.ToString();
        }
        // Reached after the String error, or for a type outside the four cases, and gives an empty
        // string.
        return string.Empty;
      }
    }

    public virtual double AsFloat
    {
      get
      {
        switch (ExpressionType)
        {
          case ExpressionType.String:
            return Convert.ToDouble(AsString);
          case ExpressionType.Float:
            Globals.GisError(
              string.Format(Strings.Expression_WrongFloat, ExpressionType));
            break;
          case ExpressionType.Integer:
            return Convert.ToDouble(AsInteger);
          case ExpressionType.Boolean:
            return AsBoolean ? 1 : 0;
        }
        return 0;
      }
    }

    public virtual int AsInteger
    {
      get
      {
        switch (ExpressionType)
        {
          case ExpressionType.String:
            // Float is refused here as well as Integer, so a float is never truncated to an
            // integer; the caller gets the error instead.
            return Convert.ToInt32(AsString);
          case ExpressionType.Float:
          case ExpressionType.Integer:
            Globals.GisError(
              string.Format(Strings.Expression_WrongInt, ExpressionType));
            break;
          case ExpressionType.Boolean:
            return AsBoolean ? 1 : 0;
        }
        return 0;
      }
    }

    public virtual bool AsBoolean
    {
      get
      {
        // No type converts to boolean, so any node without its own AsBoolean override reports an
        // error when read as one.
        Globals.GisError(
          string.Format(Strings.Expression_Bool, ExpressionType));
        return false;
      }
    }

    public bool CanReadAs(ExpressionType expressionType)
    {
      // Compares by the enum's declaration order, the same ordering that CommonType uses.
      return ExpressionType >= expressionType;
    }
  }
}
