/*
 * Provides function-call expressions that evaluate over a list of argument expressions. Function
 * stores the ParameterCollection and gives indexed access to it. UdfExpr forwards each evaluation
 * to the Gis object's OnUdfSolve handler, together with the current shape's Oid taken from the
 * solver. DecodeExpr picks a result by matching its first argument against a series of search
 * values. DecodeExpr reads its arguments through Param on every access, so nothing is cached
 * between reads.
 */
using System;
using SolleVik.StringManager;

namespace SolleVik.Core.Expressions
{
  public abstract class Function : Expression
  {
    /// <summary>
    /// n must lie between 0 and ParameterCount - 1; unlike ParameterCount, this method does not
    /// check for a null collection.
    /// </summary>
    public Expression Param(int n)
    {
      return Parameters[n];
    }

    /// <summary>
    /// The empty collection is only a starting value: the constructor always replaces it with its
    /// argument, which may be null, and that is why ParameterCount guards against null.
    /// </summary>
    public ParameterCollection Parameters = new ParameterCollection(new Expression[0]);

    protected Function(ParameterCollection aParameters)
    {
      Parameters = aParameters;
    }

    public int ParameterCount
    {
      get { return (Parameters != null) ? Parameters.Count : 0; }
    }
  }

  /// <summary>
  /// Delegates evaluation of a user-defined function to Gis.OnUdfSolve. Each accessor seeds a
  /// default result string, lets the handler overwrite it by reference, then converts the string to
  /// the requested type. When no Gis is set the default passes straight through; for example,
  /// AsInteger then gives Convert.ToInt32("0") = 0.
  /// </summary>
  public class UdfExpr : Function
  {
    private Layer _Layer;
    private Gis _Gis;
    private string _Identifier;
    private ExpressionType _DataType;
    private ExpressionSolver _Solver;

    public override string AsString
    {
      get
      {
        string Result = string.Empty;
        // The solver's current ShapeItem is read before the Gis null check, so the solver needs a
        // shape item even when no Gis is set; the handler receives that Oid as the object to
        // evaluate.
        int Index = _Solver.ShapeItem.Oid;
        if (_Gis != null)
          _Gis.OnUdfSolve(_Identifier, Parameters, _Layer, Index, ref Result, _Solver);
        return Result;
      }
    }

    public override double AsFloat
    {
      get
      {
        string Result = "0";
        int Index = _Solver.ShapeItem.Oid;
        if (_Gis != null)
          _Gis.OnUdfSolve(_Identifier, Parameters, _Layer, Index, ref Result, _Solver);
        return Convert.ToDouble(Result);
      }
    }

    public override int AsInteger
    {
      get
      {
        string Result = "0";
        int Index = _Solver.ShapeItem.Oid;
        if (_Gis != null)
          _Gis.OnUdfSolve(_Identifier, Parameters, _Layer, Index, ref Result, _Solver);
        return Convert.ToInt32(Result);
      }
    }

    public override bool AsBoolean
    {
      get
      {
        // Seeded with "false", which Convert.ToBoolean accepts. The handler must write "true" or
        // "false" (in any letter case) for the conversion to succeed.
        string Result = "false";
        int Index = _Solver.ShapeItem.Oid;
        if (_Gis != null)
          _Gis.OnUdfSolve(_Identifier, Parameters, _Layer, Index, ref Result, _Solver);
        return Convert.ToBoolean(Result);
      }
    }

    /// <summary>
    /// Returns the type declared at construction rather than one inferred from the handler's
    /// output, so the handler's text has to parse as that type.
    /// </summary>
    public override ExpressionType ExpressionType
    {
      get
      {
        return _DataType;
      }
    }

    public UdfExpr(ParameterCollection parameters, 
                    Gis gis, Layer layer, 
                    string identifier, 
                    ExpressionType dataType, 
                    ExpressionSolver solver)
      : base(parameters)
    {
      _Layer = layer;
      _Gis = gis;
      _Identifier = identifier;
      _DataType = dataType;
      _Solver = solver;
    }
  }

  /// <summary>
  /// Evaluates a decode list laid out as value, search1, result1, ..., searchN, resultN, default.
  /// The first search value equal to the value selects the result that follows it; if none matches,
  /// the last argument is used. The four accessors repeat the same search and differ only in how
  /// they read the chosen argument.
  /// </summary>
  public class DecodeExpr : Function
  {
    public override string AsString
    {
      get
      {
        int i = 1;
        bool found = false;
        string tmp = string.Empty;

        // i walks the search positions 1, 3, 5, ... and stops before the last argument, which is
        // the default. With six arguments (value, s1, r1, s2, r2, default), i takes 1 and then 3;
        // at 5 the loop ends because 5 equals Count - 1.
        while (i < ParameterCount - 1)
        {
          // The comparison uses the first argument's type, so each search value is read through
          // that type's accessor. For example, an Integer value is compared against
          // search.AsInteger, and Float equality is exact.
          switch (this.Param(0).ExpressionType)
          {
            case ExpressionType.String:
              if (this.Param(0).AsString == this.Param(i).AsString)
                found = true;
              break;
            case ExpressionType.Float:
              if (this.Param(0).AsFloat == this.Param(i).AsFloat)
                found = true;
              break;
            case ExpressionType.Integer:
              if (this.Param(0).AsInteger == this.Param(i).AsInteger)
                found = true;
              break;
            case ExpressionType.Boolean:
              if (this.Param(0).AsBoolean == this.Param(i).AsBoolean)
                found = true;
              break;
          }

          if (found)
          {
            tmp = this.Param(i + 1).AsString;
            break;
          }
          else
            i = i + 2;
        }

        // If no search value matched, the default at Count - 1 is read. With only two arguments
        // the loop never runs and the default is always returned.
        return found ? tmp : this.Param(ParameterCount - 1).AsString;
      }
    }

    public override double AsFloat
    {
      get
      {
        double tmp = 0;
        bool found = false;
        int i = 1;

        while (i < ParameterCount - 1)
        {
          switch (this.Param(0).ExpressionType)
          {
            case ExpressionType.String:
              if (this.Param(0).AsString == this.Param(i).AsString)
                found = true;
              break;
            case ExpressionType.Float:
              if (this.Param(0).AsFloat == this.Param(i).AsFloat)
                found = true;
              break;
            case ExpressionType.Integer:
              if (this.Param(0).AsInteger == this.Param(i).AsInteger)
                found = true;
              break;
            case ExpressionType.Boolean:
              if (this.Param(0).AsBoolean == this.Param(i).AsBoolean)
                found = true;
              break;
          }

          if (found)
          {
            tmp = this.Param(i + 1).AsFloat;
            break;
          }
          else
            i = i + 2;
        }

        return found ? tmp : this.Param(ParameterCount - 1).AsFloat;
      }
    }

    public override int AsInteger
    {
      get
      {
        int tmp = 0;
        bool found = false;
        int i = 1;

        while (i < ParameterCount - 1)
        {
          switch (this.Param(0).ExpressionType)
          {
            case ExpressionType.String:
              if (this.Param(0).AsString == this.Param(i).AsString)
                found = true;
              break;
            case ExpressionType.Float:
              if (this.Param(0).AsFloat == this.Param(i).AsFloat)
                found = true;
              break;
            case ExpressionType.Integer:
              if (this.Param(0).AsInteger == this.Param(i).AsInteger)
                found = true;
              break;
            case ExpressionType.Boolean:
              if (this.Param(0).AsBoolean == this.Param(i).AsBoolean)
                found = true;
              break;
          }

          if (found)
          {
            tmp = this.Param(i + 1).AsInteger;
            break;
          }
          else
            i = i + 2;
        }

        return found ? tmp : this.Param(ParameterCount - 1).AsInteger;
      }
    }

    public override bool AsBoolean
    {
      get
      {
        bool tmp = false;
        bool found = false;
        int i = 1;

        while (i < ParameterCount - 1)
        {
          switch (this.Param(0).ExpressionType)
          {
            case ExpressionType.String:
              if (this.Param(0).AsString == this.Param(i).AsString)
                found = true;
              break;
            case ExpressionType.Float:
              if (this.Param(0).AsFloat == this.Param(i).AsFloat)
                found = true;
              break;
            case ExpressionType.Integer:
              if (this.Param(0).AsInteger == this.Param(i).AsInteger)
                found = true;
              break;
            case ExpressionType.Boolean:
              if (this.Param(0).AsBoolean == this.Param(i).AsBoolean)
                found = true;
              break;
          }

          if (found)
          {
            tmp = this.Param(i + 1).AsBoolean;
            break;
          }
          else
            i = i + 2;
        }

        return found ? tmp : this.Param(ParameterCount - 1).AsBoolean;
      }
    }

    /// <summary>
    /// Reports the type of the first result argument, at index 2, so the result arguments and the
    /// default are expected to share that type.
    /// </summary>
    public override ExpressionType ExpressionType
    {
      get { return Param(2).ExpressionType; }
    }

    public DecodeExpr(ParameterCollection Parameters)
      : base(Parameters)
    {
      // An even count is required: the value and the default, plus one argument for each search
      // value and each result, always add up to an even number. A null collection is rejected as
      // well.
      if (Parameters == null || Parameters.Count % 2 != 0)
        Globals.GisError(
          string.Format(
            Strings.Expression_WrongArgs, new object[] { }));
    }
  }

}
