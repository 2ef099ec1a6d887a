/*
 * Boolean sort field that stores and reads a bool through the owning list's field data; its
 * integer and float views always return 0 and ignore writes.
 */
using System;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
	class SortBooleanField:SortField
	{
		public override string AsString
		{
			get 
			{
				object Buffer;
				bool v = GetData(out Buffer) ? (bool)Buffer : false;
				return v.ToString(); 
			}
			set
			{
				int len = value.Length;
				// Only a case-insensitive match with True stores true; any other text, empty
				// included, stores false.
				AsBoolean = len != 0 && String.Compare(value, "True", true) == 0;
			}
		}
		public override int AsInteger
		{
			get { return 0; }
			set { }
		}
		public override double AsFloat
		{
			get { return 0; }
			set { }
		}
		public override bool AsBoolean
		{
			get 
			{
				object Buffer;
				return GetData(out Buffer) ? (bool)Buffer : false;
			}
			set
			{
				bool v = value == true;
				SetData(v);
			}
		}
		internal SortBooleanField(SortFields afields)
			:base(afields)
		{
			Type = ExpressionType.Boolean;
		}
	}
}
