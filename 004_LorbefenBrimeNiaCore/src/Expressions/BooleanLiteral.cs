/*
 * Wraps a fixed bool as an expression value, readable as text, as 1 or 0, or as 1.0 or 0.0.
 */
using System;

namespace Lorbefen.BrimeNia.Core.Expressions
{
	public class BooleanLiteral : Expression
	{
		private bool _AsBoolean;

		public override string AsString
		{
			get { return _AsBoolean.ToString(); }
		}

		public override double AsFloat
		{
			// Goes through AsInteger, so true gives 1.0 and false gives 0.0.
			get { return Convert.ToDouble(AsInteger); }
		}

		public override int AsInteger
		{
			get { return _AsBoolean == true ? 1 : 0; }
		}

		public override bool AsBoolean
		{
			get { return _AsBoolean; }
		}

		public override ExpressionType ExpressionType
		{
            get { return Lorbefen.BrimeNia.Core.Expressions.ExpressionType.Boolean; }
		}

		public BooleanLiteral(bool aAsBoolean)
		{
			_AsBoolean = aAsBoolean;
		}
	}
}
