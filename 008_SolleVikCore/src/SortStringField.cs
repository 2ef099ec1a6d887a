/*
 * String sort field storing text through the owning list's field data; its numeric and boolean
 * views return defaults and ignore writes.
 */
using System;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
	class SortStringField:SortField
	{
		/// <summary>
		/// Gives String.Empty along with the false result when GetData reports no data.
		/// </summary>
		private bool GetValue(out string Value)
		{
			object Buffer;
			bool Result = GetData(out Buffer);
			Value = Result ? (string)Buffer : String.Empty;
			return Result;
		}
		public override string AsString
		{
			get 
			{	
				string Result; 
				return GetValue(out Result) ? Result : String.Empty; 
			}
			set { SetData(value); }
		}
		public override double AsFloat
		{
			get { return 0; }
			set { }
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
		internal SortStringField(SortFields afields)
			:base(afields)
		{
			Type = ExpressionType.String;
		}
	}
}
