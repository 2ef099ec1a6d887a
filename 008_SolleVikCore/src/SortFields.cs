/*
 * Owns the ordered list of typed sort fields for one SortList, creating the field class that
 * matches each expression type.
 */
using System;
using System.Collections.Generic;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
	class SortFields
	{
		internal SortList SortList;
		private List<SortField> Items;

		internal int Count
		{
			get { return Items.Count; }
		}

		internal SortFields(SortList sortlist)
		{
			this.SortList = sortlist;
			Items = new List<SortField>();
		}

		/// <summary>
		/// Returns null and adds nothing for a type other than String, Float, Integer or Boolean;
		/// otherwise the new field's Index is its position in the list.
		/// </summary>
		internal SortField Add(ExpressionType datatype)
		{
			SortField Result = null;
			switch (datatype)
			{
				case ExpressionType.String:
					Result = new SortStringField(this);
					break;

				case ExpressionType.Float:
					Result = new SortFloatField(this);
					break;

				case ExpressionType.Integer:
					Result = new SortIntegerField(this);
					break;

				case ExpressionType.Boolean:
					Result = new SortBooleanField(this);
					break;
			}

			if (Result == null)
				return null;
			Result.Index = Items.Count;
			Items.Add(Result);
			return Result;
		}

		internal void Clear()
		{
			Items.Clear();
		}

		internal SortField this[int index]
		{
			get
			{
				return Items[index];
			}
		}
	}
}
