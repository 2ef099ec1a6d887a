/*
 * Picks a result by matching the first parameter against match values: after it come match/result
 * pairs, and the final parameter is the default. Each of the four typed getters runs the same
 * scan, comparing in the first parameter's own type and reading the chosen result in the getter's
 * type. The reported type is that of the first result. The constructor requires an even parameter
 * count: one selector, whole pairs and one default.
 */
using System;
using System.Resources;
using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core.Expressions
{
	/// <summary>
	/// Returns an object based on specific cases using the first parameter as the decison object.
	///		First Paramter		:	First argument to acces
	///		Middle Paramters	:	this is called for with the respective datatype given the first parameter
	///		Last Paramter		:	If no match is found... the last paramter is assumed to be the default value
	///	</summary>
	public class DecodeExpr : Function
	{
		#region Public Properties
		public override string AsString
		{
			get
			{
					int i = 1;
					bool bFound = false;
					string sRet = string.Empty;
					// Visits odd indexes only and stops before the default. Example: with
					// parameters (2, 1, "a", 2, "b", "z"), six in all, i=1 fails and i=3 matches,
					// so Param(4) "b" is returned; with selector 7 no pair matches and Param(5)
					// "z" comes back.
					while(i < ParameterCount - 1)
					{
						// Both sides are compared in the selector's type, so each match value is
						// converted to it; floats compare exactly, and a selector of any other
						// type never matches.
						switch(Param(0).ExpressionType)
						{
							case ExpressionType.String:
								if(Param(0).AsString == Param(i+0).AsString) bFound = true;
								break;
							case ExpressionType.Float: 
								if(Param(0).AsFloat == Param(i+0).AsFloat) bFound = true;
								break;
							case ExpressionType.Integer: 
								if(Param(0).AsInteger == Param(i+0).AsInteger) bFound = true;
								break;
							case ExpressionType.Boolean:
								if(Param(0).AsBoolean == Param(i+0).AsBoolean) bFound = true;
								break;
							default: break;
						}
						if(bFound)
						{
							sRet = Param(i+1).AsString;
							break;
						}
						else i += 2;
					}
					// Without a match, including when there are no pairs at all, the last
					// parameter is the answer.
					return (bFound == false) ? Param(ParameterCount-1).AsString : sRet;
			}
		}
		public override double AsFloat
		{
			get
			{
					int i = 1;
					bool bFound = false;
					double fRet = 0.0;
					// Same scan as AsString; only the chosen result or default is read as a float.
					while(i < ParameterCount - 1)
					{
						switch(Param(0).ExpressionType)
						{
							case ExpressionType.String: 
								if(Param(0).AsString == Param(i+0).AsString) bFound = true;
								break;
							case ExpressionType.Float: 
								if(Param(0).AsFloat == Param(i+0).AsFloat) bFound = true;
								break;
							case ExpressionType.Integer: 
								if(Param(0).AsInteger == Param(i+0).AsInteger) bFound = true;
								break;
							case ExpressionType.Boolean: 
								if(Param(0).AsBoolean == Param(i+0).AsBoolean) bFound = true;
								break;
							default: break;
						}
						if(bFound)
						{
							fRet = Param(i+1).AsFloat;
							break;
						}
						else i += 2;
					}
					return (bFound == false) ? Param(ParameterCount-1).AsFloat : fRet;
			}			
		}
		public override int AsInteger
		{
			get
			{
				int i = 1;
				bool bFound = false;
				int iRet = 0;
				// Same scan; the chosen result and the default are read as integers.
				while(i < ParameterCount - 1)
				{
					switch(Param(0).ExpressionType)
					{
						case ExpressionType.String: 
							if(Param(0).AsString == Param(i+0).AsString) bFound = true;
							break;
						case ExpressionType.Float: 
							if(Param(0).AsFloat == Param(i+0).AsFloat) bFound = true;
							break;
						case ExpressionType.Integer: 
							if(Param(0).AsInteger == Param(i+0).AsInteger) bFound = true;
							break;
						case ExpressionType.Boolean: 
							if(Param(0).AsBoolean == Param(i+0).AsBoolean) bFound = true;
							break;
						default: break;
					}
					if(bFound)
					{
						iRet = Param(i+1).AsInteger;
						break;
					}
					else i += 2;
				}
				return (bFound == false) ? Param(ParameterCount-1).AsInteger : iRet;
			}
		}
		public override bool AsBoolean
		{
			get
			{
				int i = 1;
				bool bFound = false;
				bool bRet = false;
				while(i < ParameterCount - 1)
				{
					switch(Param(0).ExpressionType)
					{
						case ExpressionType.String: 
							if(Param(0).AsString == Param(i+0).AsString) bFound = true;
							break;
						case ExpressionType.Float: 
							if(Param(0).AsFloat == Param(i+0).AsFloat) bFound = true;
							break;
						case ExpressionType.Integer: 
							if(Param(0).AsInteger == Param(i+0).AsInteger) bFound = true;
							break;
						case ExpressionType.Boolean: 
							if(Param(0).AsBoolean == Param(i+0).AsBoolean) bFound = true;
							break;
						default: break;
					}
					if(bFound)
					{
						bRet = Param(i+1).AsBoolean;
						break;
					}
					else i += 2;
				}
				return (bFound == false) ? Param(ParameterCount-1).AsBoolean : bRet;
			}
		}
		/// <summary>
		/// The whole decode reports the type of the first result.
		/// </summary>
		public override ExpressionType ExpressionType
		{
			get{return Param(2).ExpressionType;}
		}
		/// <summary>
		/// Rejects a null collection or an odd count, since one selector plus pairs plus one
		/// default always gives an even count.
		/// </summary>
		public DecodeExpr(ParameterCollection Parameters) : base(Parameters)
		{
			//check number of arguments
            if (Parameters == null || Parameters.Count % 2 != 0)
                Globals.GisError(string.Format(Strings.Expression_WrongArgs));
		}
		
		#endregion Public Properties
	}
}
