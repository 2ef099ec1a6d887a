/*
 * Evaluates one built-in math function, chosen at construction, over its parameter expressions.
 * Every value getter first runs CheckParameters to validate the argument count and types, then
 * dispatches on the operator. ExpressionType reports Integer for Trunc and Round and Float for
 * everything else, which decides whether callers read AsInteger or AsFloat.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;

namespace Lorbefen.BrimeNia.Core.Expressions
{
	#region public class MathExpression : Function
	
	public class MathExpression : Function
	{
		#region Operator

		private MathFunction Operator;
		
		#endregion

		public MathExpression(ParameterCollection aParameters, MathFunction aOperator) : base(aParameters)
		{
			Operator = aOperator;
		}

		/// <summary>
		/// Types are compared by enum order, so any parameter type whose value is at or above
		/// Float's passes.
		/// </summary>
		private void CheckParameters()
		{
			bool ok = true;
			switch (Operator)
			{
				case MathFunction.Abs:
				case MathFunction.ArcTan:
				case MathFunction.Cos:
				case MathFunction.Exp:
				case MathFunction.Frac:
				case MathFunction.Int:
				case MathFunction.Ln:
				case MathFunction.Sin:
				case MathFunction.Sqr:
				case MathFunction.Sqrt:
				case MathFunction.Trunc:
				case MathFunction.Round:
					ok = ((ParameterCount == 1) && Param(0).ExpressionType >= ExpressionType.Float);
					break;
				case MathFunction.Power:
					ok = ((ParameterCount == 2) && (Param(0).ExpressionType >= ExpressionType.Float)
						&& (Param(1).ExpressionType >= ExpressionType.Float));
					break;
				case MathFunction.Pi:
					ok = (ParameterCount == 0);
					break;
				// Operators not listed above always fail the check.
				default:
					ok = false;
					break;
			}
			if (!ok)
				Globals.GisError(string.Format(Lorbefen.BrimeNia.StringManager.Strings.Expression_InvalidParams, Operator));
		}
		
		#region Override
		
		public override double AsFloat
		{
			get	{	
				CheckParameters();
				switch(Operator)
				{					
					case MathFunction.Abs : return Math.Abs(Param(0).AsFloat);
					case MathFunction.ArcTan : return Math.Atan(Param(0).AsFloat);
					case MathFunction.Cos : return Math.Cos(Param(0).AsFloat);
					case MathFunction.Exp : return Math.Exp(Param(0).AsFloat);
					// The int cast truncates toward zero, so Frac(2.75) = 0.75 and Frac(-2.75) =
					// -0.75.
					case MathFunction.Frac : return Param(0).AsFloat - (int)(Param(0).AsFloat);
					// Truncates toward zero but still returns a double: Int(-2.7) = -2.
					case MathFunction.Int : return (int)(Param(0).AsFloat);
					case MathFunction.Ln : return Math.Log(Param(0).AsFloat);
					case MathFunction.Pi : return Math.PI;
					case MathFunction.Sin : return Math.Sin(Param(0).AsFloat);
					// Sqr squares its argument: Sqr(3) = 9.
					case MathFunction.Sqr : {double x = Param(0).AsFloat; return x*x;}
					case MathFunction.Sqrt : return Math.Sqrt(Param(0).AsFloat);
					// Computed with Math.Pow: Power(2, 3) = 8. Zero x with
					// positive y gives 0. Negative x with a non-integer y gives NaN.
					case MathFunction.Power : return Math.Pow(Param(0).AsFloat, Param(1).AsFloat);
					default : return base.AsFloat;
				}
			}
		}
	
		public override int AsInteger
		{
			get {	
				CheckParameters();
				switch(Operator)
				{
					case MathFunction.Trunc: return (int)(Param(0).AsFloat);
					// Math.Round defaults to rounding halves to even, so Round(2.5) = 2 and
					// Round(3.5) = 4.
					case MathFunction.Round: return (int)(Math.Round(Param(0).AsFloat));
					// Uses the parameter's integer value, unlike the Abs branch of AsFloat.
					case MathFunction.Abs : return Math.Abs(Param(0).AsInteger);
					default : return base.AsInteger;
				}
			}
		}

 		public override ExpressionType ExpressionType
		{
			get
			{
				switch(Operator)
				{
					case MathFunction.Trunc :
					case MathFunction.Round : return ExpressionType.Integer;
					default : return ExpressionType.Float;
				}
			}
		}
		
		#endregion
	}
	
	#endregion
}
