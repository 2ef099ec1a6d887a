/*
 * Integer sort field storing an int through the owning list's field data; its float and boolean
 * views are inert.
 */
using System;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
	class SortIntegerField:SortField
	{
		public override string AsString
		{
			get 
			{
				object Buffer;
				int v = GetData(out Buffer) ? (int)Buffer : 0;
				return v.ToString();
			}
			// Unlike the float field, empty text is not taken as 0: int.Parse throws for it.
			set { AsInteger = int.Parse(value); }
		}
		public override int AsInteger
		{
			get
			{
				object Buffer;
				return GetData(out Buffer) ? (int)Buffer : 0;
			}
			set { SetData(value); }
		}
		public override double AsFloat
		{
			get { return 0; }
			set { }
		}
		public override bool AsBoolean
		{
			get { return false; }
			set { }
		}
		internal SortIntegerField(SortFields afields)
			:base(afields)
		{
			Type = ExpressionType.Integer;
		}
	}
}
