/*
 * Ordered list of strings with an optional parallel list of objects, in which lines of the form
 * name=value can be looked up and edited by name. When objects are enabled, each mutation keeps
 * _Objects the same length and order as _Data, so index i matches in both, and sorting swaps both
 * together. Name lookups scan linearly and split each line at its first '=', so a name cannot
 * contain '=' but a value can. Text joins the lines, while Lines and CopyFrom replace the whole
 * content.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SolleVik.Core
{
    public class StringList
    {
        /// <summary>
        /// Only the first '=' in a line separates name from value; "a=b=c" has name "a" and value
        /// "b=c".
        /// </summary>
        const string VALUE_SEPARATOR = "=";
        private List<string> _Data = new List<string>();
        /// <summary>
        /// Null unless objects were enabled. GetObject(int) indexes it directly, so it throws when
        /// objects are disabled.
        /// </summary>
        private List<object> _Objects = null;

        #region Construtores

        public StringList()
        {
        }

        public StringList(bool allowObjects)
        {
            if (allowObjects)
                _Objects = new List<object>();
        }

        #endregion Construtores



        #region Métodos públicos

        /// <summary>
        /// A plain line gets a null object slot so the two lists stay aligned.
        /// </summary>
        public void Add(string s)
        {
            _Data.Add(s);
            if (_Objects != null)
                _Objects.Add(null);
        }

        public void Add(string name, string value)
        {
            Add(name, value, null);
        }

        /// <summary>
        /// Stores "name=value"; e.g. Add("a", "1") stores "a=1". A name containing '=' would split
        /// at that earlier '=' on lookup.
        /// </summary>
        public void Add(string name, string value, object Object)
        {
            if (_Objects != null)
                _Objects.Add(Object);
            _Data.Add(string.Format("{0}={1}", name, value));
        }

        /// <summary>
        /// If sl has objects and this list does not, objects are switched on here, with a null slot
        /// for each existing line. When both have objects, sl's objects are appended and then its
        /// lines. When only this list has objects, lines go through Add(string), which appends null
        /// slots.
        /// </summary>
        public void Add(StringList sl) 
        {
            if (sl._Objects != null && _Objects == null)
                _Objects = new List<object>(new object[_Data.Count]);

            if (_Objects != null && sl._Objects != null)
                for (int i = 0; i < sl.Count; i++)
                    _Objects.Add(sl._Objects[i]);

            for (int i = 0; i < sl.Count; i++)
                if (_Objects != null && sl._Objects != null)
                    _Data.Add(sl[i]);
                else
                    Add(sl[i]);
        }

        /// <summary>
        /// The name becomes the whole line, with no '=', so name lookups miss it; GetObject(string)
        /// and IndexOf find it by whole-line match.
        /// </summary>
        public void Add(string name, Object Object)
        {
            if (_Objects != null)
                _Objects.Add(Object);
            _Data.Add(name);
        }


        public void Insert(int index, String s)
        {
            Insert(index, s, null);
        }

        /// <summary>
        /// The object is inserted at the same index, keeping both lists aligned.
        /// </summary>
        public void Insert(int index, String s, Object Object)
        {
            _Data.Insert(index, s);

            if (_Objects != null)
                _Objects.Insert(index, Object);
        }

        public void RemoveAt(int index)
        {
            _Data.RemoveAt(index);
            if (_Objects != null)
                _Objects.RemoveAt(index);
        }


        /// <summary>
        /// Without objects the list uses List.Sort. With objects it uses its own quicksort so each
        /// object moves together with its line. Lists of 0 or 1 lines are left alone.
        /// </summary>
        public void Sort()
        {
            if (_Objects == null)
                _Data.Sort();
            else
                if (_Data.Count > 1)
                    QuickSort(0, _Data.Count - 1);
        }

        /// <summary>
        /// Hoare-style quicksort on the inclusive range [l, r]. It partitions around the middle
        /// element, recurses into the left part and loops on the right. E.g. ["c", "a", "b"]: the
        /// pivot "a" swaps indexes 0 and 1, giving ["a", "c", "b"]. The loop then sorts [1, 2] with
        /// pivot "c", swapping to ["a", "b", "c"].
        /// </summary>
        private void QuickSort(int l, int r)
        {
            int i;
            do
            {
                i = l;
                int j = r;
                // (l + r) >> 1 picks the middle index of the range.
                string p = _Data[(l + r) >> 1];

                do
                {
                    while (string.Compare(_Data[i], p, false) < 0)
                        i++;
                    while (string.Compare(_Data[j], p, false) > 0)
                        j--;
                    if (i <= j)
                    {
                        string tmp = _Data[i];
                        _Data[i] = _Data[j];
                        _Data[j] = tmp;
                        // The object moves with its line; this is the only reason a custom sort
                        // exists.
                        object o = _Objects[i];
                        _Objects[i] = _Objects[j];
                        _Objects[j] = o;
                        i++;
                        j--;
                    }
                }
                while (i <= j);
                if (l < j)
                    QuickSort(l, j);
                l = i;
            }
            while (i < r);
        }




        #endregion Métodos públicos

        #region Propriedadades públicas

        public String this[int index]
        {
            get { return _Data[index]; }
            set { _Data[index] = value; }
        }
        /// <summary>
        /// A missing name gives an empty string on get and is ignored on set; it never adds a line.
        /// </summary>
        public String this[string name]
        {
            get
            {
                int i = IndexOfName(name);
                if (i < 0)
                    return string.Empty;
                else
                    return GetValue(i);
            }
            set
            {
                int i = IndexOfName(name);
                if (i < 0)
                    return;
                SetValue(i, value);
            }
        }

        /// <summary>
        /// Compares by reference with ==, so only the same instance matches.
        /// </summary>
        public int IndexOfObject(Object obj)
        {
            if (_Objects == null)
                return -1;
            else
            {
                for (int i = 0; i < _Objects.Count; i++)
                {
                    if (_Objects[i] == obj)
                        return i;
                }
                return -1;
            }
        }

        /// <summary>
        /// Case-sensitive exact match on the part before the first '='; lines without '=' never
        /// match.
        /// </summary>
        public int IndexOfName(string name)
        {
            int i = 0;
            while (i < _Data.Count)
            {
                string s = _Data[i];
                int p = s.IndexOf(VALUE_SEPARATOR);
                if (p >= 0 && name.Equals(s.Substring(0, p)))
                    return i;
                i++;
            }
            return -1;
        }



        /// <summary>
        /// Whole-line match ignoring case, unlike the name lookups.
        /// </summary>
        public int IndexOf(string value)
        {
            for (int i = 0; i < _Data.Count; i++)
                if (String.Compare(_Data[i], value, true) == 0)
                    return i;

            return -1;
        }

        /// <summary>
        /// Returns null when the name is absent, whereas the string indexer returns an empty
        /// string.
        /// </summary>
        public string GetValue(string name)
        {
            int i = 0;

            while (i < _Data.Count)
            {
                string s = _Data[i];
                int p = s.IndexOf(VALUE_SEPARATOR);
                if (p >= 0 && name.Equals(s.Substring(0, p)))
                    return s.Substring(p + 1);
                i++;
            }
            return null;
        }

        /// <summary>
        /// The getter returns a copy. The setter clears everything, objects included, then re-adds
        /// each line with a null object slot.
        /// </summary>
        public String[] Lines
        {
            get
            {
                String[] ls = new String[_Data.Count];
                for (int i = 0; i < _Data.Count; i++)
                    ls[i] = _Data[i];
                return ls;
            }
            set
            {
                Clear();
                for (int i = 0; i < value.Length; i++)
                    Add(value[i]);
            }
        }

        /// <summary>
        /// Out of range gives an empty string, and a line without '=' is returned whole.
        /// </summary>
        public string GetValue(int Index)
        {
            if (Index < 0 || Index >= _Data.Count)
                return string.Empty;
            else
            {
                string s = _Data[Index];
                int p = s.IndexOf(VALUE_SEPARATOR);
                if (p < 0)
                    return s;
                else
                    return s.Substring(p + 1);
            }
        }

        public object GetObject(int index)
        {
            return _Objects[index];
        }

        /// <summary>
        /// Matches either the whole line ignoring case, as stored by Add(name, Object), or the name
        /// before '=' with case.
        /// </summary>
        public object GetObject(string name)
        {
            if (_Objects == null)
                return null;
            else
            {

                int i = 0;
                while (i < _Data.Count)
                {
                    string s = _Data[i];

                    if (String.Compare(name, s, true) == 0)
                        return _Objects[i];

                    int p = s.IndexOf(VALUE_SEPARATOR);
                    if (p >= 0 && name.Equals(s.Substring(0, p)))
                        return _Objects[i];
                    i++;

                }
                return null;
            }
        }


        public int Count
        {
            get { return _Data.Count; }
        }

        /// <summary>
        /// Rebuilds the first matching line as name=value; does nothing when the name is absent.
        /// </summary>
        public void SetValue(string name, string value)
        {
            int i = 0;
            while (i < _Data.Count)
            {
                string s = _Data[i];
                int p = s.IndexOf(VALUE_SEPARATOR);
                if (p >= 0 && name.Equals(s.Substring(0, p)))
                {
                    _Data[i] = name + VALUE_SEPARATOR + value;
                    return;
                }
                i++;
            }
        }

        /// <summary>
        /// Keeps the existing name; e.g. "a=1" set to "2" becomes "a=2". A line without '=' is
        /// replaced whole. Out-of-range indexes are ignored.
        /// </summary>
        public void SetValue(int index, string value)
        {
            if ((index < 0) || (index >= _Data.Count))
                return;

            string s = _Data[index];
            int p = s.IndexOf(VALUE_SEPARATOR);

            if (p < 0) //no name
            {
                _Data[index] = value;
            }
            else
            {
                _Data[index] =
                    s.Substring(0, p) +
                    VALUE_SEPARATOR + value;
            }
        }

        /// <summary>
        /// Does nothing when the name is absent or objects are disabled.
        /// </summary>
        public void SetObject(string name, object value)
        {
            int i = 0;
            while (i < _Data.Count)
            {
                string s = _Data[i];
                int p = s.IndexOf(VALUE_SEPARATOR);
                if (p >= 0 && name.Equals(s.Substring(0, p)))
                {
                    if (_Objects != null)
                        _Objects[i] = value;
                    return;
                }
                i++;
            }
        }

        public void Clear()
        {
            _Data.Clear();
            if (_Objects != null)
                _Objects.Clear();
        }




        /// <summary>
        /// A newline goes between lines but not after the last one; an empty list gives "".
        /// </summary>
        public String Text
        {
            get
            {
                StringBuilder text = new StringBuilder(1024 * 8);
                for (int i = 0; i < _Data.Count; i++)
                    text.Append(i < _Data.Count - 1 ? _Data[i] + Environment.NewLine : _Data[i]);

                return text.ToString();
            }
        }

        /// <summary>
        /// Clears first, so objects become null slots and only the lines are copied. Passing this
        /// list itself leaves it empty, and null or other types also leave it empty.
        /// </summary>
        public void CopyFrom(object o)
        {
            Clear();
            if (o == null)
                return;
            if (o is StringList)
            {
                StringList sl = (StringList)o;
                for (int i = 0; i < sl.Count; i++)
                    Add(sl._Data[i]);
            }
            else if (o is string[])
            {
                String[] ls = (String[])o;
                for (int i = ls.GetLowerBound(0); i <= ls.GetUpperBound(0); i++)
                    Add(ls[i]);
            }
        }

        #endregion Propriedadades públicas
    }
}
