/*
 * Keeps sort rows in memory for SortList. Each row stores a source object id and one value slot
 * per sort field. The inherited Oid acts as a 1-based cursor: Insert appends a row and moves the
 * cursor onto it. The field and source-oid accessors then read or write that current row. Exchange
 * swaps two rows by position, and Clear drops all rows and fields and parks the cursor where no
 * row matches.
 */
using System;
using System.Collections.Generic;

namespace SolleVik.Core
{
  internal class MemSortList : SortList
  {
    /// <summary>
    /// One row: Oid is the id of the source object the row was built from, and Data holds one value
    /// per sort field, indexed by SortField.Index.
    /// </summary>
    class MemSortData
    { 
      public int Oid;
      public object[] Data;
    }

    private List<MemSortData> _bufferList;

    /// <summary>
    /// Converts the 1-based cursor to a list index; for example Oid 3 gives _bufferList[2]. Any
    /// cursor outside 1..Count, such as the -1 set by Clear, gives null.
    /// </summary>
    private MemSortData ActiveBuffer()
    {
      return (Oid >= 1 && Oid <= _bufferList.Count) ? _bufferList[Oid - 1] : null;
    }

    /// <summary>
    /// Returns false only when there is no current row. An unhandled field type still returns true,
    /// with a null buffer. Each cast unboxes the stored object, so the slot must hold exactly that
    /// type.
    /// </summary>
    internal override bool GetFieldData(SortField Field, out object Buffer)
    {
      MemSortData Data = ActiveBuffer();
      if (Data == null)
      {
        Buffer = null;
        return false;
      }
      switch (Field.Type)
      {
        case SolleVik.Core.Expressions.ExpressionType.String:
          Buffer = (string)Data.Data[Field.Index];
          break;
        case SolleVik.Core.Expressions.ExpressionType.Float:
          Buffer = (double)Data.Data[Field.Index];
          break;
        case SolleVik.Core.Expressions.ExpressionType.Integer:
          Buffer = (int)Data.Data[Field.Index];
          break;
        case SolleVik.Core.Expressions.ExpressionType.Boolean:
          Buffer = (bool)Data.Data[Field.Index];
          break;
        default:
          Buffer = null;
          break;
      }
      return true;
    }

    /// <summary>
    /// Does nothing without a current row or with a null buffer, so a slot cannot be cleared back
    /// to null through this method.
    /// </summary>
    internal override void SetFieldData(SortField Field, object Buffer)
    {
      MemSortData Data = ActiveBuffer();
      if (Data == null || Buffer == null) return;
      switch (Field.Type)
      {
        case SolleVik.Core.Expressions.ExpressionType.String:
          Data.Data[Field.Index] = (string)Buffer;
          break;
        case SolleVik.Core.Expressions.ExpressionType.Float:
          Data.Data[Field.Index] = (double)Buffer;
          break;
        case SolleVik.Core.Expressions.ExpressionType.Integer:
          Data.Data[Field.Index] = (int)Buffer;
          break;
        case SolleVik.Core.Expressions.ExpressionType.Boolean:
          Data.Data[Field.Index] = (bool)Buffer;
          break;
      }
    }

    /// <summary>
    /// Yields 0 when the cursor is not on a row.
    /// </summary>
    protected override int GetSourceOid()
    {
      MemSortData Data = ActiveBuffer();
      return Data != null ? Data.Oid : 0;
    }

    protected override void SetSourceOid(int Value)
    {
      MemSortData Data = ActiveBuffer();
      if (Data == null) return;
      Data.Oid = Value;
    }

    protected override int GetRowCount()
    {
      return _bufferList.Count;
    }

    internal MemSortList()
      : base()
    {
      _bufferList = new List<MemSortData>();
    }

    /// <summary>
    /// The slot array is sized from Fields.Count at the moment of insertion. The cursor becomes the
    /// new row's position; for example, the third Insert sets Oid to 3.
    /// </summary>
    internal override void Insert()
    {
      MemSortData mm = new MemSortData();
      mm.Data = new object[Fields.Count];
      _bufferList.Add(mm);
      Oid = _bufferList.Count;
    }

    /// <summary>
    /// Both arguments are 1-based positions. The whole row moves, including its source oid, and the
    /// cursor is left unchanged.
    /// </summary>
    internal override void Exchange(int oid1, int oid2)
    {
      MemSortData mp = _bufferList[oid1 - 1];
      _bufferList[oid1 - 1] = _bufferList[oid2 - 1];
      _bufferList[oid2 - 1] = mp;
    }

    /// <summary>
    /// Setting the cursor to -1 makes ActiveBuffer return null until the next Insert.
    /// </summary>
    internal override void Clear()
    {
      _bufferList.Clear();
      Fields.Clear();
			Oid = -1;
    }
  }
}
