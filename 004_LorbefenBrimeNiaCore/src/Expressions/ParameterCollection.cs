#region File Comments
//	 CLASS:				ParameterCollection
//	 DESCRIPTION:	Generic expression function classes
#endregion

using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core.Expressions
{	
	#region class ParameterCollection

	/// <summary>
	/// Summary description for ParametersCollection.
	/// </summary>
	public class ParameterCollection : List<Expression>
	{
		/// <summary>
		/// Copies the arguments in their given order; with no arguments the list starts empty.
		/// </summary>
		public ParameterCollection(params Expression[] list)
		{
			for (int i = 0; i < list.Length; i++)
				this.Add(list[i]);
		}

		/// <summary>
		/// Each typed accessor reads the matching As property of the expression at index n; an
		/// out-of-range n throws ArgumentOutOfRangeException from the list indexer.
		/// </summary>
		public string AsString(int n)
		{
			return this[n].AsString;
		}

		public double AsFloat(int n)
		{
			return this[n].AsFloat;
		}

		public int AsInteger(int n)
		{
			return this[n].AsInteger;
		}

		public bool AsBoolean(int n)
		{
			return this[n].AsBoolean;
		}

		public ExpressionType ExpressionType(int n)
		{
			return this[n].ExpressionType;
		}
		
		/// <summary>
		/// Hides the List indexer, and casting to the base type sends get and set straight to List
		/// storage.
		/// </summary>
		public new Expression this[int index]
		{
			get { return ((List<Expression>)this)[index]; }
			set { ((List<Expression>)this)[index] = value; }
		}
	}

	#endregion
}
