/*
 * Base of the typed sort fields: each keeps its position, type and sort direction, and routes
 * every value read or write through its SortFields to the owning SortList, which supplies the
 * current row's data.
 */
using System;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
	abstract class SortField
	{
		private SortFields fields;
		public abstract string AsString { get; set; }
		public abstract double AsFloat { get; set; }
		public abstract int AsInteger { get; set; }
		public abstract bool AsBoolean { get; set; }
		internal int Index;
		internal ExpressionType Type;
		internal bool Desc;

		protected bool GetData(out object Buffer)
		{
			return fields.SortList.GetFieldData(this, out Buffer);
		}
		protected void SetData(object Buffer)
		{
			fields.SortList.SetFieldData(this, Buffer);
		}
		internal SortField(SortFields afields)
		{
			fields = afields;
		}
	}
}
