using System;
using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// A data column of a layer. A column of a layer reads and writes the value of the layer's current row;
    /// a free column (of a collection handed to AddShape/UpdateShape) holds the value given to it.
    /// </summary>
    public class DBColumn
    {
        private object _value;

        public DBColumn(string columnName, Type dataType, int size)
        {
            ColumnName = columnName;
            DataType = dataType;
            Size = size;
            Caption = columnName;
        }

        public string ColumnName { get; set; }
        public Type DataType { get; set; }
        public int Size { get; set; }
        public string Caption { get; set; }

        /// <summary>The layer whose rows the column reads; null for a free column.</summary>
        public Layer Layer { get; set; }

        public object Value
        {
            get { return Layer == null ? _value : Layer.DataSource.LayerCurrentRowGetColumnValue(Layer, ColumnName, Layer.EnumData); }
            set
            {
                if (Layer == null) _value = value;
                else Layer.DataSource.LayerCurrentRowSetColumnValue(Layer, ColumnName, value, Layer.EnumData);
            }
        }

        /// <summary>The value at the row an enumerator stands on.</summary>
        public object GetValue(EnumeratorData enumData)
        {
            return Layer == null ? _value : Layer.DataSource.LayerCurrentRowGetColumnValue(Layer, ColumnName, enumData);
        }
    }

    /// <summary>The data columns of a layer.</summary>
    public class DBColumnCollection : List<DBColumn>
    {
        private Layer _layer;

        public DBColumnCollection() { }

        public DBColumnCollection(Layer layer)
        {
            _layer = layer;
        }

        public DBColumn this[string name]
        {
            get { return Find(c => string.Compare(c.ColumnName, name, true) == 0); }
        }

        public DBColumn Add(string columnName, Type dataType)
        {
            return Add(columnName, dataType, 0);
        }

        public DBColumn Add(string columnName, Type dataType, int size)
        {
            DBColumn col = new DBColumn(columnName, dataType, size);
            col.Layer = _layer;
            Add(col);
            return col;
        }

        public void CopyFrom(DBColumnCollection columns)
        {
            Clear();
            foreach (DBColumn c in columns)
                Add(c.ColumnName, c.DataType, c.Size).Caption = c.Caption;
        }
    }

    /// <summary>A list of doubles (guides, thematic thresholds, widths).</summary>
    public class DoubleList : List<double>
    {
        public DoubleList() { }

        public DoubleList(int capacity) : base(capacity) { }

        /// <summary>Grows (with zeros) or shrinks the list to <paramref name="count"/> values.</summary>
        public void SetCount(int count)
        {
            if (count < Count) RemoveRange(count, Count - count);
            while (Count < count) Add(0);
        }

        public void LoadFromStream(System.IO.BinaryReader r)
        {
            Clear();
            int n = r.ReadInt32();
            for (int i = 0; i < n; i++) Add(r.ReadDouble());
        }

        public void SaveToStream(System.IO.BinaryWriter w)
        {
            w.Write(Count);
            foreach (double d in this) w.Write(d);
        }
    }

    /// <summary>Oids marked by a spatial query: key the oid, value true when the oid matched.</summary>
    public class SparseArray : System.Collections.Hashtable
    {
        public SparseArray(int capacity) : base(capacity) { }

        /// <summary>A cell of a two-dimensional sparse array (the row and column make one key).</summary>
        public object this[int row, int col]
        {
            get { return this[((long)row << 32) | (uint)col]; }
            set { this[((long)row << 32) | (uint)col] = value; }
        }
    }
}
