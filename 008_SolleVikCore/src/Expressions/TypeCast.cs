/*
 * Presents its first parameter under the expression type chosen at construction and converts on
 * read. String parameters are parsed with Convert, float values reach integers through
 * Convert.ToInt32, and string and boolean reads pass straight through.
 */
using System;

namespace SolleVik.Core.Expressions
{
	public class TypeCast:Function
	{
		private ExpressionType Operator;

		#region Value types conversions

		public override string AsString { get { return this.Param(0).AsString; } }
		public override double AsFloat { get  {return (this.Param(0).ExpressionType == ExpressionType.String ? Convert.ToDouble(this.Param(0).AsString) : this.Param(0).AsFloat); } }
		public override int AsInteger 
		{ 
			get 
			{
				// Convert.ToInt32 on a double rounds ties to the even integer, so 2.5 gives 2 and
				// 3.5 gives 4; a non-numeric string throws FormatException.
				if(this.Param(0).ExpressionType == ExpressionType.String) return Convert.ToInt32(this.Param(0).AsString); 
				else if(this.Param(0).ExpressionType == ExpressionType.Float) return Convert.ToInt32(this.Param(0).AsFloat); 
				else return this.Param(0).AsInteger;
			}
		}
		
		public override bool AsBoolean { get { return this.Param(0).AsBoolean; } }

		#endregion

		public override ExpressionType ExpressionType { get { return this.Operator; } }

		#region Constructors & Initialization

		public TypeCast(ParameterCollection aParameters,ExpressionType aOperator):base(aParameters)
		{
			this.Operator = aOperator;
		}
		#endregion	
	}
}
