/*
 * Sorts rows in place over 1-based row numbers, with subclasses supplying field access, row count
 * and Exchange, which swaps two rows. Oid is a row cursor: fields read values from the row it
 * names, so each comparison sets it first. Sort orders all rows by the first field, then for each
 * later field sorts every run of adjacent rows whose earlier fields give the same concatenated
 * AsString text.
 */
using System;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
	abstract class SortList
	{
		internal SortFields Fields;
		internal int Oid;
		internal abstract bool GetFieldData(SortField Field, out object Buffer);
		internal abstract void SetFieldData(SortField Field, object Buffer);
		protected abstract void SetSourceOid(int value);
		protected abstract int GetSourceOid();
		protected abstract int GetRowCount();
		internal abstract void Insert();
		internal abstract void Exchange(int oid1, int oid2);
		internal abstract void Clear();

		internal SortList()
		{
			Fields = new SortFields(this);
			// -1 means no row is selected yet.
			Oid = -1;
		}

		internal void AddField(ExpressionType pDataType, bool pDescending)
		{
			SortField sf = Fields.Add(pDataType);
			sf.Desc = pDescending;
		}

		/// <summary>
		/// Reads row recno's field and returns -1, 0 or 1 for its order against Value, reversed
		/// when descending; the float, integer and boolean versions below do the same, with false
		/// before true.
		/// </summary>
		private int Compare_S(int recno, string Value, int Idx, bool IsDesc)
		{
			Oid = recno;
			string s = Fields[Idx].AsString;
			if (String.Compare(s, Value) == 0)
				return 0;

			return IsDesc ? (s.CompareTo(Value) < 0 ? 1 : -1) : (s.CompareTo(Value) < 0 ? -1 : 1);
		}
		private int Compare_F(int recno, double Value, int Idx, bool IsDesc)
		{
			Oid = recno;
			double F = Fields[Idx].AsFloat;
			if (F == Value)
				return 0;

			return IsDesc ? F < Value ? 1 : -1 : F < Value ? -1 : 1;
		}
		private int Compare_I(int recno, int Value, int Idx, bool IsDesc)
		{
			Oid = recno;
			int i = Fields[Idx].AsInteger;
			if (i == Value)
				return 0;
			return IsDesc ? (i < Value ? 1 : -1) : (i < Value ? -1 : 1);
		}
		private int Compare_B(int recno, bool Value, int Idx, bool IsDesc)
		{
			Oid = recno;
			int b = Fields[Idx].AsBoolean ? 1 : 0;
			int v = Value ? 1 : 0;
			if (b == v)
				return 0;

			return IsDesc ? b < v ? 1 : -1 : b < v ? -1 : 1;
		}

		/// <summary>
		/// Hoare partitioning of rows L..R around the middle row's value, read once before swaps
		/// move rows; P is (L + R) &gt;&gt; 1 because + binds tighter, so 1 and 10 give 5. The left
		/// part is sorted recursively, the right part by looping.
		/// </summary>
		private void QuickSort(int L, int R, int Idx, ExpressionType DataType, bool IsDesc)
		{
			int I, J, P;
			string S = String.Empty;
			double F = 0;
			int Int = 0;
			bool Bool = false;
			do
			{
				I = L;
				J = R;
				P = L + R >> 1;
				Oid = P;

				switch (DataType)
				{
					case ExpressionType.String:
						S = Fields[Idx].AsString;
						break;
					case ExpressionType.Float:
						F = Fields[Idx].AsFloat;
						break;
					case ExpressionType.Integer:
						Int = Fields[Idx].AsInteger;
						break;
					case ExpressionType.Boolean:
						Bool = Fields[Idx].AsBoolean;
						break;
				}

				do
				{
					Oid = I;
					switch (DataType)
					{
						case ExpressionType.String:
							while (Compare_S(I, S, Idx, IsDesc) < 0)
								I++;
							break;
						case ExpressionType.Float:
							while (Compare_F(I, F, Idx, IsDesc) < 0)
								I++;
							break;
						case ExpressionType.Integer:
							while (Compare_I(I, Int, Idx, IsDesc) < 0)
								I++;
							break;
						case ExpressionType.Boolean:
							while (Compare_B(I, Bool, Idx, IsDesc) < 0)
								I++;
							break;
					}

					switch (DataType)
					{
						case ExpressionType.String:
							while (Compare_S(J, S, Idx, IsDesc) > 0)
								J--;
							break;
						case ExpressionType.Float:
							while (Compare_F(J, F, Idx, IsDesc) > 0)
								J--;
							break;
						case ExpressionType.Integer:
							while (Compare_I(J, Int, Idx, IsDesc) > 0)
								J--;
							break;
						case ExpressionType.Boolean:
							while (Compare_B(J, Bool, Idx, IsDesc) > 0)
								J--;
							break;
					}
					if (I <= J)
					{
						Exchange(I, J);
						I++;
						J--;
					}
				} while (I <= J);
				if (L < J)
					QuickSort(L, J, Idx, DataType, IsDesc);
				L = I;
			} while (I < R);
		}

		internal void Sort()
		{
			if (Fields.Count == 0 || GetRowCount() == 0)
				return;

			int i;
			int Idx = 0;
			ExpressionType DataType = Fields[0].Type;
			bool IsDesc = Fields[0].Desc;

			QuickSort(1, GetRowCount(), Idx, DataType, IsDesc);

			for (Idx = 1; Idx < Fields.Count; Idx++)
			{
				Oid = 1;
				DataType = Fields[Idx].Type;
				IsDesc = Fields[Idx].Desc;
				int i1 = 1;
				int i2 = 1;

				string astr = String.Empty;
				for (i = 0; i < Idx; i++)
					astr += Fields[i].AsString;

				while (i1 <= GetRowCount())
				{
					Oid = i1;
					string bstr = String.Empty;
					for (i = 0; i < Idx; i++)
						bstr += Fields[i].AsString;
					// A key change at row i1 closes run i2..i1-1, sorted only when it has two or
					// more rows; i1 is set one back so the increment lands on the new run's first
					// row. Example: keys A, A, B sort rows 1..2, then row 3 starts a run.
					if (astr != bstr)
					{
						if (i1 - 1 > i2)
							QuickSort(i2, i1 - 1, Idx, DataType, IsDesc);
						i2 = i1;
						Oid = i2;
						astr = bstr;
						i1 = i2 - 1;
					}
					i1++;
				}

				// Sorts the final run, which no key change closed.
				if (i1 - 1 <= GetRowCount() && i1 - 1 > i2)
					QuickSort(i2, i1 - 1, Idx, DataType, IsDesc);
			}
		}

		internal int Count
		{
			get { return GetRowCount(); }
		}
		internal int SourceOid
		{
			get { return GetSourceOid(); }
			set { SetSourceOid(value); }
		}
	}
}
