#region File Comments
//	 CLASS:				Literals
//	 DESCRIPTION:	Generic literal expression classes
#endregion

namespace SolleVik.Core.Expressions
{	
	#region class StringLiteral

	/// <summary>
	/// Summary description for StringLiteral.
	/// </summary>
	public class StringLiteral : Expression
	{
		/// <summary>
		/// Holds the literal's text with its enclosing delimiters already removed.
		/// </summary>
		private string _AsString;

		public StringLiteral(string aAsString)
		{
			// Drops the first and last character, so "'abc'" becomes "abc"; a null argument
			// throws, and so does a string shorter than two characters, because Length-2 goes
			// negative.
			_AsString = aAsString.Substring(1, aAsString.Length-2);
		}
		
		public override string AsString
		{
			get { return _AsString; }
		}

		public override ExpressionType ExpressionType
		{
			get{ return SolleVik.Core.Expressions.ExpressionType.String;}
		}
	}

	#endregion

	#region class FloatLiteral

	/// <summary>
	/// Summary description for FloatLiteral.
	/// </summary>
	public class FloatLiteral : Expression
	{
		private double _AsFloat;

		public FloatLiteral(double aAsFloat)
		{
			_AsFloat = aAsFloat;
		}

		public override string AsString
		{
			// Convert.ToString(double) formats with the current culture, so 2.5 may come out as
			// "2,5".
			get { return System.Convert.ToString(_AsFloat); }
		}

		public override double AsFloat
		{
			get { return _AsFloat; }
		}

		public override ExpressionType ExpressionType
		{
			get{ return SolleVik.Core.Expressions.ExpressionType.Float;}
		}
	}

	#endregion

	#region class IntegerLiteral

	/// <summary>
	/// Summary description for IntegerLiteral.
	/// </summary>
	public class IntegerLiteral : Expression
	{
		private int _AsInteger;

		public IntegerLiteral(int aAsInteger)
		{
			_AsInteger = aAsInteger;
		}

		public override string AsString
		{
			get { return System.Convert.ToString(_AsInteger); }
		}

		public override double AsFloat
		{
			// Every int converts to double exactly, so AsFloat never loses precision here.
			get { return System.Convert.ToDouble(_AsInteger); }
		}
			
		public override int AsInteger
		{
			get { return _AsInteger; }
		}

		public override ExpressionType ExpressionType
		{
			get{ return SolleVik.Core.Expressions.ExpressionType.Integer;}
		}
	}

	#endregion
	
	#region class BooleanLiteral

	/// <summary>
	/// Summary description for BooleanLiteral.
	/// </summary>
	public class BooleanLiteral : Expression
	{
		private bool _AsBoolean;

		public BooleanLiteral(bool aAsBoolean)
		{
			_AsBoolean = aAsBoolean;
		}

		public override string AsString
		{
			// bool.ToString gives "True" or "False", not "1" or "0".
			get { return _AsBoolean.ToString(); }
		}
		
		public override double AsFloat
		{
			// Goes through AsInteger, so true gives 1.0 and false gives 0.0.
			get { return System.Convert.ToDouble(this.AsInteger); }
		}

		public override int AsInteger
		{
			get { return (_AsBoolean ? 1 : 0); }
		}

		public override bool AsBoolean
		{
			get { return _AsBoolean; }
		}

		public override ExpressionType ExpressionType
		{
			get{ return SolleVik.Core.Expressions.ExpressionType.Boolean;}
		}
	}

	#endregion
}
