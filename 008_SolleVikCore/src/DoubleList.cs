/*
 * Provides two containers. DoubleList is a list of doubles that can be cut or padded to a count
 * and stored either in binary (an Int32 count, then each double) or as an XML element with one
 * Value child per number. SparseArray maps a fixed number of integer indices to objects through a
 * string key and stores only cells that are not null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
    /// <summary>
    /// A list of doubles stored the way IntegerList stores its values.
    /// </summary>
    public class DoubleList : List<double>
    {
        public DoubleList() { }

        /// <summary>
        /// A negative capacity is raised to 0, because List&lt;double&gt; throws on a negative
        /// capacity.
        /// </summary>
        public DoubleList(int capacity) : base(Math.Max(0, capacity)) { }

        /// <summary>Cuts the list or pads it with zeros to the given count.</summary>
        public void SetCount(int value)
        {
            // A negative count leaves the list unchanged. For example, with 5 items SetCount(3)
            // removes the last two, and SetCount(7) appends two zeros.
            if (value < 0) return;
            if (value < Count) RemoveRange(value, Count - value);
            while (Count < value) Add(0);
        }

        public void LoadFromStream(BinaryReader reader)
        {
            Clear();
            // The count is read first, in the same order SaveToStream writes it, so a count that
            // does not match the data misaligns every later read.
            int n = reader.ReadInt32();
            for (int i = 0; i < n; i++) Add(reader.ReadDouble());
        }

        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write(Count);
            for (int i = 0; i < Count; i++) writer.Write(this[i]);
        }

        public void LoadFromXml(XmlReader reader, string localName)
        {
            Clear();
            // Reading stops at the end tag named localName, compared without regard to case. If
            // that tag never comes, reading runs to the end of the document. XmlConvert parses in
            // invariant format.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && string.Compare(reader.LocalName, "Value", true) == 0)
                    Add(XmlConvert.ToDouble(reader.ReadString()));
                else if (reader.NodeType == XmlNodeType.EndElement && string.Compare(localName, reader.LocalName, true) == 0)
                    return;
            }
        }

        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            for (int i = 0; i < Count; i++)
                writer.WriteElementString("Value", XmlConvert.ToString(this[i]));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A sparse array of objects addressed by a fixed number of integer indices; unset cells read
    /// as null.
    /// </summary>
    public class SparseArray
    {
        private readonly int _Dimensions;
        private readonly Dictionary<string, object> _Items = new Dictionary<string, object>();

        public SparseArray(int dimensions)
        {
            _Dimensions = dimensions;
        }

        private string Key(int[] indices)
        {
            if (indices.Length != _Dimensions) throw new ArgumentException("Wrong number of indices.");
            // Indices are joined with commas, so {2, 10} becomes "2,10". Because every key has the
            // same number of parts, distinct index sets never share a key.
            return string.Join(",", Array.ConvertAll(indices, i => i.ToString()));
        }

        public object this[params int[] indices]
        {
            get
            {
                object value;
                return _Items.TryGetValue(Key(indices), out value) ? value : null;
            }
            set
            {
                // Assigning null removes the cell instead of storing it, so Count counts only the
                // cells that are set.
                if (value == null) _Items.Remove(Key(indices));
                else _Items[Key(indices)] = value;
            }
        }

        public int Count { get { return _Items.Count; } }

        public void Clear()
        {
            _Items.Clear();
        }
    }
}
