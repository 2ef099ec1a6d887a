/*
 * Float sort field storing a double through the owning list's field data; its integer and boolean
 * views are inert.
 */
using System;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
	class SortFloatField:SortField
	{
		public override string AsString
		{
			get 
			{
				object Buffer;
				bool Result = GetData(out Buffer);
				double v = Result ? (double)Buffer : 0;
				return v.ToString();
			}
			// Empty text stores 0; other text goes to double.Parse with the current culture and
			// throws if it cannot be parsed.
			set { AsFloat = value.Length == 0 ? 0 : double.Parse(value); }
		}
		public override double AsFloat
		{
			get 
			{
				object Buffer;
				return GetData(out Buffer) ? (double)Buffer : 0;
			}
			set { SetData(value); }
		}
		public override int AsInteger
		{
			get { return 0; }
			set { }
		}
		public override bool AsBoolean
		{
			get { return false; }
			set { }
		}
		internal SortFloatField(SortFields afields)
			:base(afields)
		{
			Type = ExpressionType.Float;
		}
	}
}
