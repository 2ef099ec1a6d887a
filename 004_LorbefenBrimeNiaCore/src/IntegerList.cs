using System;
using System.Xml;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// A list of integers.
	/// </summary>
	public class IntegerList : System.Collections.Generic.List<int>
	{
		/// <summary>
		/// Constructor with no parameter. 
		/// </summary>
		public IntegerList()
		{
		}

		/// <summary>
		/// Constructor with one tell how many integers should be managed.
		/// </summary>
		public IntegerList(int capacity) : base(capacity)
		{	
		}

		/// <summary>
		/// Constructor with an initial array of integers.
		/// </summary>
		public IntegerList(int[] list)
            : base(list != null ? list.Length : 0)
		{
			// The list parameter must not be null. The base call allows for null, but this loop
			// reads list.Length.
			for (int i = 0; i < list.Length; i ++)
                this.Add(list[i]);
		}

        /// <summary>
        /// Copy a list from another list.
        /// </summary>
        /// <param name="list">The list to copy from.</param>
        public void CopyFrom(System.Collections.Generic.List<int> list)
        {
            this.Clear();
            this.AddRange(list);
        }

        /// <summary>
        /// Copy array to from this list.
        /// </summary>
        /// <param name="partStart">The array to copy from.</param>
		public void CopyFrom(int[] partStart)
		{
			this.Clear();
			for (int i = 0; i < partStart.Length; i ++)
                this.Add(partStart[i]);
		}

		/// <summary>
		/// Exchange the position of two integers.
		/// </summary>
		/// <param name="index1">The index of the first integer to exchange.</param>
		/// <param name="index2">The index of the second integer to exchange.</param>
        public void Exchange(int index1, int index2)
        {
            int k = this[index1];
            this[index1] = this[index2];
            this[index2] = k;
        }

		private int _compare;
		/// <summary>
		/// Finds the index of an integer that is equals the value.
		/// </summary>
		/// <param name="value">The integer to search for in the list.</param>
		/// <returns>The 0-based index.</returns>
		public int IndexOfValue(int value)
		{
			// The search value is kept in a field for SearchPredicate. Two searches running at the
			// same time on one list would share it.
			_compare = value;
			return this.FindIndex(new Predicate<int>(SearchPredicate));
		}

		/// <summary>
		/// Deletes the integer that is indentified by a value.
		/// </summary>
		public void DeleteValue(int value)
		{
			int index = IndexOfValue(value);
			if (index < 0)
				return;
			this.RemoveAt(index);
		}

		private bool SearchPredicate(int item)
		{
			return item == _compare;
		}

		public bool Find(int value, ref int index)
		{
			// The search moves right when the middle item is smaller than the value, so it finds
			// values in a list sorted in ascending order, as Sort leaves it. For example, in [4,7,9]
			// searching for 9 looks at 7, moves right and gives index 2.
			int half, l = 0, r = this.Count-1;
			index = -1;
			while (l <= r)
			{
				half = (l + r) / 2;
                if (this[half] < value)
					l = half + 1;
                else if (this[half] > value)
					r = half - 1;
				else 
				{
					index = half;
					return true;
				}
			}
			return false;
		}

		///<summary>
		///Load the integers from stream
		///</summary>
		///<param name="Reader">reading stream</param>
		public void LoadFromStream(BinaryReader Reader)
		{
			this.Clear();
			// The count comes first, followed by that many 32-bit integers.
			int ItemsSize = Reader.ReadInt32();
            if (ItemsSize > 0)
                this.Capacity = InitialCapacity(Reader, ItemsSize);
            for (int i = 1; i <= ItemsSize; i++)
                this.Add(Reader.ReadInt32());
		}

		private int InitialCapacity(BinaryReader reader, int count)
		{
			Stream stream = reader.BaseStream;
			if (!stream.CanSeek)
				return this.Capacity;
			// Example: 40 bytes left gives room for 10 integers, so a count of 1000000 reserves
			// only 10.
			long available = Math.Max(0L, (stream.Length - stream.Position) / sizeof(int));
			return (int)Math.Min((long)count, available);
		}
    
		///<summary>
		///Save the integers to stream
		///</summary>
		///<param name="Writer">writing stream</param>
		public void SaveToStream(BinaryWriter Writer)
		{
			int count = this.Count;
			Writer.Write(count);
			for (int i = 0; i < count; i++)
			{
				int value = this[i];
				Writer.Write(value);
			}
		}

		/// <summary>
		/// Load from Xml element
		/// </summary>
		/// <param name="reader">the reader at start element for data</param>
		/// <param name="localName">local name</param>
		public void LoadFromXml(XmlReader reader, string localName)
		{
			this.Clear();
			while (reader.Read())
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (string.Compare(reader.LocalName, "Value", true) == 0)
							this.Add(XmlConvert.ToInt32(reader.ReadString()));					
						break;
					case XmlNodeType.EndElement:
						if (string.Compare(localName, reader.LocalName, true) == 0)
							return;
						break;
				}
		}
	
		/// <summary>
		/// Save to Xml element
		/// </summary>
		/// <param name="writer">The writer at which to write start element for the data</param>
		/// <param name="localName">local name</param>
		public void SaveToXml(XmlWriter writer, string localName)
		{
			writer.WriteStartElement(localName);
			for (int i = 0; i < this.Count; i++)
				writer.WriteElementString("Value", XmlConvert.ToString(this[i]));
			writer.WriteEndElement();
		}

		///<summary>
		///Load the integers from a file specified by the file name
		///</summary>
		///<param name="FileName">Input file path</param>
		public void LoadFromFile(string FileName)
		{
			FileStream stream = new FileStream(
				FileName, FileMode.Open, FileAccess.Read);
			BinaryReader reader = new BinaryReader(stream);
			try
			{
				this.LoadFromStream(reader);
			}
			finally
			{
				reader.Close();
				stream.Close();
			}
		}

		///<summary>
		///Save the integers to a file specified by the file name
		///</summary>
		///<param name="FileName">Output file name</param>
		public void SaveToFile(string FileName)
		{
			FileStream stream = new FileStream(
				FileName, FileMode.Create, FileAccess.ReadWrite);
			BinaryWriter writer = new BinaryWriter(stream);
			try
			{
				this.SaveToStream(writer);
			}
			finally
			{
				stream.Close();
				writer.Close();
			}
		}

		/// <summary>
		/// Regenerates indexes(starting from 0).
		/// </summary>
		public void Reindex()
		{
			if (this.Count == 0)
				return;
			int n = 0;
			// Runs of equal neighboring values become one index, counting up from 0. For example,
			// [5,5,9,2,2] becomes [0,0,1,2,2]. Equal values that are not next to each other get
			// different indexes.
			int old = this[0]; //Backup
			for (int i = 0; i < this.Count; i ++)
			{
				if (old != this[i])
				{
					n ++;
					old = this[i];
				}
				this[i] = n;
			}
		}
	}

}
