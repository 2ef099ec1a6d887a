using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Manages a list of strings.
	/// </summary>
	[System.ComponentModel.Description("A list of strings")]
	public class StringList
	{
		/// <summary>
        /// Holds the list of strings.
		/// </summary>
		private List<string> _data = new List<string>();
        /// <summary>
        /// List of associated objects for each string.
        /// </summary>
        private List<object> _objects = null;

		/// <summary>
		/// Items in the form "name=value" are split at the first "=". Items without one have no
		/// name.
		/// </summary>
		private const string VALUE_SEPARATOR = "=";

		/// <summary>
		/// Constructor of StringList.
		/// </summary>
		public StringList()
		{
		}

		/// <summary>
		/// Constructor of StringList.
		/// </summary>
        /// <param name="allow_objects">if true, allows to create associated objects list.</param>
        public StringList(bool allow_objects)
        {
            // When objects are allowed, _objects always holds exactly one entry for each string,
            // at the same index. Every method that adds or removes a string must update both
            // lists.
            if (allow_objects)
                this._objects = new List<object>();
        }
 
		/// <summary>
		/// Append a string to the current list.
		/// </summary>
		/// <param name="s">The string to add.</param>
		public void Add(string s)
		{
			this._data.Add(s);
            // A plain string gets a null object so that the two lists stay aligned by index.
            if (this._objects != null)
                this._objects.Add(null);
		}

		/// <summary>
		/// Appends a string with name and value separated by an equal sign.
		/// </summary>
		/// <param name="name">The name of the string.</param>
		/// <param name="value">The value of the string.</param>
		public void Add(string name, string value)
		{
			this.Add(name, value, null);
		}

        /// <summary>
        /// Appends a string with name and value separated by an equal sign.
        /// </summary>
        /// <param name="name">The name of the string.</param>
        /// <param name="value">The value of the string.</param>
        /// <param name="Object">The object paired with the string.</param>
        public void Add(string name, string value, object Object)
        {
            if (this._objects != null)
                this._objects.Add(Object);
            this._data.Add(string.Format("{0}={1}", name, value));
        }

        /// <summary>
        /// Add another StringList to the current list.
        /// </summary>
		public void Add(StringList sl)
		{
            // If only the source carries objects, this list first fills nulls for its existing
            // strings so that the indexes match.
            if (sl._objects != null && this._objects == null)
            {
                this._objects = new List<object>();
                for (int i = 0; i < this._data.Count; i++)
                    this._objects.Add(null);
            }

            // When both lists carry objects, the objects are copied above and the strings are
            // added directly, so that Add(string) does not add a second null for each.
            bool objectsCopied = this._objects != null && sl._objects != null;
            if (objectsCopied)
                for (int i = 0; i < sl.Count; i++)
                    this._objects.Add(sl._objects[i]);
			for (int i = 0; i < sl.Count; i ++)
            {
                if (objectsCopied)
                    this._data.Add(sl[i]);
                else
                    this.Add(sl[i]);
            }
		}

        public void Add(string name, object Object)
        {
            if (this._objects != null)
                this._objects.Add(Object);
            this._data.Add(name);
        }
		/// <summary>
		/// Insert a string at a specific position in the list.
		/// </summary>
		/// <param name="index">The index in the list to insert the string.</param>
		/// <param name="s">The string to be inserted.</param>
		public void Insert(int index, string s)
		{
			this.Insert(index, s, null);
		}
        /// <summary>
        /// Insert an object at a specific position in the list.
        /// </summary>
        /// <param name="index">The index in the list to insert the string.</param>
        /// <param name="s">The string to be inserted.</param>
        /// <param name="Object">The object paired with the string.</param>
        public void Insert(int index, string s, object Object)
        {
            this._data.Insert(index, s);
            if (this._objects != null)
                this._objects.Insert(index, Object);
        }

		/// <summary>
		/// Remove the item indexed by a specific value.
		/// </summary>
		/// <param name="index">The index of the item to remove.</param>
		public void RemoveAt(int index)
		{
			this._data.RemoveAt(index);
            if (this._objects != null)
                this._objects.RemoveAt(index);
		}

		/// <summary>
		/// Sorts the StringList.
		/// </summary>
		public void Sort()
        {
            // Without objects, List.Sort is enough. With objects, the quicksort swaps each string
            // and its object together so the pairs stay matched.
            if (this._objects == null)
				this._data.Sort();
            else if (this._data.Count > 1) //Quick sort.
                QuickSort(0, this._data.Count-1);
		}

        private void QuickSort(int l, int r)
        {
            int i;
            do
            {
                i = l; 
                int j = r;
                // The middle element is the pivot, for example index 3 when l=0 and r=7. The
                // comparison is case-sensitive.
                string x = this._data[ (l+r) >> 1 ];
                do
                {
                    while (string.Compare(_data[i], x, false) < 0)
                        i ++;
                    while (string.Compare(_data[j], x, false) > 0)
                        j --;
                    if (i <= j)
                    {
                        string s = _data[i];
                        _data[i] = _data[j];
                        _data[j] = s;
                        object o = _objects[i];
                        _objects[i] = _objects[j];
                        _objects[j] = o;
                        i ++; 
                        j --;
                    }
                } while (i <= j);
                // The recursion goes only into the left part. The outer loop then handles the
                // right part by moving l to i.
                if (l < j)
                    QuickSort(l, j);
                l = i;
            } while (i < r);
        }

		/// <summary>
		/// Gets or sets the string indexed by a given value.
		/// </summary>
		public string this[int index]
		{
			get
			{
				return this._data[index];
			}
			set
			{
				this._data[index] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value of an item as identified by its name.
		/// </summary>
		public string this[string name]
		{
			get
			{
				int index = this.IndexOfName(name);
				if (index < 0)
					return string.Empty;
				else
					return this.GetValue(index);
			}
			set
			{
				int index = this.IndexOfName(name);
				// Setting a name that is not in the list does nothing; it does not add an item.
				if (index < 0)
					return;
				else
					this.SetValue(index, value);
			}
		}

        /// <summary>
        /// Find the item index for a given object data.
        /// </summary>
        public int IndexOfObject(object obj)
        {
            if (this._objects == null)
                return -1;
            for (int i = 0; i < this._objects.Count; i ++)
            {
                // Objects are matched by reference, not by Equals.
                if (this._objects[i] == obj)
                    return i;
            }
            return -1;
        }

		/// <summary>
		/// Gets the index of a string indicated by its name
		/// </summary>
		/// <param name="name">The name to match/search.</param>
		/// <returns>If successful, the zero based index of the string. Otherwise, returns -1.</returns>
		public int IndexOfName(string name)
		{
			for (int i = 0; i < this._data.Count; i++)
			{
				string s = this._data[i];
				int pos = s.IndexOf(VALUE_SEPARATOR);
				if (pos < 0)
					continue;
				// Names match with ordinal, case-sensitive equality. IndexOf(string) compares
				// whole strings without regard to case.
				if (name.Equals(s.Substring(0, pos)))
					return i;
			}
			return -1;
		}
		
        /// <summary>
        /// Find the index of a specified string.
        /// </summary>
        /// <param name="value">The string to search for.</param>
        /// <returns>The index of the item if found.  Otherwise -1.</returns>
		public int IndexOf(string value)
		{
            for (int i = 0; i < this._data.Count; i ++)
                if (string.Compare(this._data[i], value, true) == 0)
                    return i;
            return -1;
		}

		/// <summary>
		/// Gets the value of a string indicated by its name.
		/// </summary>
		/// <param name="name">The name to search for.</param>
		/// <returns>If successful, the value of the string indicates by the name. Otherwise, return NULL.</returns>
		public string GetValue(string name)
		{
			for (int i = 0; i < this._data.Count; i++)
			{
				string s = this._data[i];
				int pos = s.IndexOf(VALUE_SEPARATOR);
				if (pos < 0)
					continue;
				if (name.Equals(s.Substring(0, pos)))
					return s.Substring(pos + 1);
			}
			return null;
		}

        /// <summary>
        /// Gets or sets the collection of strings.
        /// </summary>
		public string[] Lines
		{
			get
			{
                string[] ls = new string[this._data.Count];
                for (int i = 0; i < this._data.Count; i++)
                    ls[i] = this._data[i];
                return ls;
			}
			set
			{
                // The strings are replaced here, and each new string gets a null object.
                this.Clear();
                for (int i = 0; i < value.Length; i ++)
                    this.Add(value[i]);
			}
		}

		/// <summary>
		/// Gets the value of the item specifed by its index.
		/// </summary>
		/// <param name="Index">The size number to search for.</param>
		/// <returns>The value of item specified by the index.</returns>
		public string GetValue(int Index)
		{
			if (Index < 0 || Index >= this._data.Count)
				return string.Empty;
			string s = this._data[Index];
			int i = s.IndexOf(VALUE_SEPARATOR);
			// An item with no "=" returns the whole string as its value.
			if (i < 0)
				return s;
			return s.Substring(i + 1);
		}

        /// <summary>
        /// Find the object associated with a specified string.
        /// </summary>
        public object GetObject(int index)
        {
            return this._objects[index];
        }

        /// <summary>
        /// Finds the object associated with a specified string.
        /// </summary>
        public object GetObject(string name)
        {
            if (this._objects == null)
                return null;
            for (int i = 0; i < this._data.Count; i++)
            {
                string s = _data[i];
                // An item matches either when the whole string equals name, ignoring case, or when
                // its name part equals name exactly.
                if (string.Compare(name, s, true) == 0)
                    return this._objects[i];

                int pos = s.IndexOf(VALUE_SEPARATOR);
                if (pos < 0)
                    continue;
                if (name.Equals(s.Substring(0, pos)))
                    return this._objects[i];
            }
            return null;
        }

        /// <summary>
        /// Count of items in the current list. 
        /// </summary>
		public int Count
		{
			get
			{
				return this._data.Count;
			}
		}

		/// <summary>
		/// Set the value of a string by its name.
		/// </summary>
		/// <param name="name">The name to use for searching.</param>
		/// <param name="value">The value for replacing the old one.</param>
		public void SetValue(string name, string value)
		{
			for (int i = 0; i < this._data.Count; i++)
			{
				string s = this._data[i];
				int pos = s.IndexOf(VALUE_SEPARATOR);
				if (pos < 0)
					continue;
				if (name.Equals(s.Substring(0, pos)))
				{
					_data[i] = name + VALUE_SEPARATOR + value;
					return;
				}
			}
		}

		/// <summary>
		/// Set the value of a string by its index
		/// </summary>
		/// <param name="index">The index to use for searching.</param>
		/// <param name="value">The value for replacing the old one.</param>
		public void SetValue(int index, string value)
		{
			if (index < 0 || index >= this._data.Count)
				return;
			string s = this._data[index];
			int pos = s.IndexOf(VALUE_SEPARATOR);
			// An item without "=" is replaced by the value alone. An item with "=" keeps its name.
			if (pos < 0)
				this._data[index] = value;
			else
				this._data[index] = s.Substring(0, pos) + VALUE_SEPARATOR + value;
		}

		/// <summary>
		/// Set an object for a specified string.
		/// </summary>
		public void SetObject(string name, object value)
		{
			for (int i = 0; i < this._data.Count; i++)
			{
				string s = this._data[i];
				int pos = s.IndexOf(VALUE_SEPARATOR);
				if (pos < 0)
					continue;
				if (name.Equals(s.Substring(0, pos)))
				{
					if (this._objects != null)
						this._objects[i] = value;
					return;
				}
			}
		}

        /// <summary>
        /// Clears all item in the current list. 
        /// </summary>
		public void Clear()
		{
			this._data.Clear();
            if (this._objects != null)
                this._objects.Clear();
		}

		/// <summary>
		/// Gets the text of the string data held in this StringList object.
		/// </summary>
		public string Text
		{
			get
			{
				StringBuilder s = new StringBuilder(8192);
				for (int i = 0; i < this._data.Count; i ++)
				{
					// Lines are joined with Environment.NewLine, and there is no line break after
					// the last one.
					s.Append(i < this._data.Count - 1 ? 
						this._data[i] + Environment.NewLine : this._data[i]);
				}
				return s.ToString();
			}
		}

		/// <summary>
		/// Copies a StringList from an existing object.
		/// </summary>
		/// <param name="o">The source object to copy from.</param>
		public void CopyFrom(object o)
		{
			// Only strings are copied. An argument of any other type leaves this list empty.
			this.Clear();
			if (o is StringList)
			{
                StringList source = (StringList)o;
                for (int i = 0; i < source.Count; i++)
                    this.Add(source._data[i]);
			}
			else if (o is string[])
			{
                string[] source = o as string[];
                for (int i = source.GetLowerBound(0); i <= source.GetUpperBound(0); i ++)
                    this.Add((string)source[i]); 
			}
		}

        /// <summary>
        /// Saves the StringList to an output stream, persist it. 
        /// </summary>
		public void SaveToStream(Stream stream)
		{
			// The writer is flushed but not closed, so the caller keeps ownership of the stream.
			StreamWriter w = new StreamWriter(stream);
			for (int i = 0; i < this._data.Count; i++)
			{
				string s = this._data[i];
				w.WriteLine(s);
			}
			w.Flush();
		}

        /// <summary>
        /// Loads the StringList from an input stream, un-persist it.
        /// </summary>
		public void LoadFromStream(Stream stream)
		{
			StreamReader r = new StreamReader(stream);
			// Clear empties the objects too. Each line then gets a null object so the two lists
			// stay aligned.
			Clear();
            string s;
            while ((s = r.ReadLine()) != null)
            {
                _data.Add(s);
                if (this._objects != null)
                    this._objects.Add(null);
            }
		}
	}
}
