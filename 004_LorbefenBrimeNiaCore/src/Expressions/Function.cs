/*
 * Abstract base for expression functions that keep their argument expressions in a
 * ParameterCollection, read by index through Param.
 */
using System;
using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core.Expressions
{
  public abstract class Function : Expression
  {
    public Expression Param(int n)
    {
      return Parameters[n];
    }

    public ParameterCollection Parameters = new ParameterCollection(new Expression[0]);

    protected Function(ParameterCollection aParameters)
    {
      Parameters = aParameters;
    }

    public int ParameterCount
    {
      // A null collection, which the constructor accepts, counts as zero parameters.
      get { return (Parameters != null) ? Parameters.Count : 0; }
    }
  }
}
