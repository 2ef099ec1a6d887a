/*
 * Defines the three constant leaf nodes of an expression tree, holding a string, a double or an
 * int. Each one reports its fixed ExpressionType and overrides only the conversions it supports.
 * Integers also convert to float and string, and floats convert to string.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;

namespace Lorbefen.BrimeNia.Core.Expressions
{
	#region public class StringLiteral : Expression
	
	public class StringLiteral : Expression
	{
		#region Value
		
		private string _AsString;
		
		#endregion
		
		#region Override
		
		public override string AsString
		{
			get	{return _AsString;}
		}
		
		public override ExpressionType ExpressionType
		{
			get {return ExpressionType.String;}
		}
		
		#endregion
		
		public StringLiteral(string aAsString) : base()
		{
			// Strips the first and last characters, the literal's delimiters: the token 'abc',
			// quotes included, becomes abc. Input shorter than two characters makes Substring
			// throw.
			_AsString = aAsString.Substring(1, aAsString.Length - 2);
		}	
	}
	
	#endregion


	#region public class FloatLiteral : Expression
	
	public class FloatLiteral : Expression
	{
		#region Value
		
		private double _AsFloat;
		
		#endregion
		
		#region Override
		
		public override string AsString
		{
			// Convert.ToString uses the current culture, so the decimal separator depends on the
			// machine's settings.
			get {return Convert.ToString(_AsFloat);}
		}
		
		public override double AsFloat
		{
			get {return _AsFloat;}
		}
		
		public override ExpressionType ExpressionType
		{
			get {return ExpressionType.Float;}
		}
		#endregion
		
		public FloatLiteral(double aAsFloat) : base()
		{
			_AsFloat = aAsFloat;
		}
	}
	
	#endregion


	#region public class IntegerLiteral : Expression
	
	public class IntegerLiteral : Expression
	{
		#region Value
		
		private int _AsInteger;
		
		#endregion
		
		#region Override
		
		public override string AsString
		{
			get {return Convert.ToString(_AsInteger);}
		}

		public override double AsFloat
		{
			get	{return Convert.ToDouble(_AsInteger);}
		}
		
		public override int AsInteger
		{
			get {return _AsInteger;}
		}
		
		public override ExpressionType ExpressionType
		{
			get {return ExpressionType.Integer;}
		}
		#endregion

		public IntegerLiteral(int aAsInteger) : base()
		{
			_AsInteger = aAsInteger;
		}
	}
	
	#endregion
}
