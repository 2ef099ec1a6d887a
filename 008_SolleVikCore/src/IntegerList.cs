/*
 * A growable list of ints that adds lookup and removal by value, binary search over an ascending
 * list, compaction of sorted values into dense ranks, and persistence to binary streams, files and
 * XML. The binary form is an Int32 count followed by that many Int32 values. The file methods wrap
 * the stream methods, and each load clears the list first.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
	public class IntegerList : List<int>
    {
        #region 构造函数

        public IntegerList()
        {
        }

        public IntegerList(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// A null array gives an empty list; otherwise capacity is set to the array length before
        /// the values are copied.
        /// </summary>
        public IntegerList(int[] list)
            : base(list != null ? list.Length : 0)
        {
            if (list != null)
                for (int i = 0; i < list.Length; i++)
                    Add(list[i]);
        }

        #endregion 构造函数

        #region 方法 公有
        
		#region CopyFrom 复制内容

		/// <summary>
		/// Passing this list itself leaves it empty, because Clear runs before the copy.
		/// </summary>
		public void CopyFrom(List<int> list)
		{
			Clear();
			AddRange(list);
		}
		
		public void CopyFrom(int[] partStart)
		{
			Clear();
			for (int i = 0; i < partStart.Length; i++)
                Add(partStart[i]);
		}

		#endregion CopyFrom 复制内容

        #region Exchange 交换两个节点

        public void Exchange(int index1, int index2)
        {
            int temp = base[index1];
            base[index1] = base[index2];
            base[index2] = temp;
        }
        #endregion Exchange 交换两个节点

        #region IndexOfValue 值所在的索引

        public int IndexOfValue(int value)
        {
            return FindIndex(delegate(int item) { return item == value; });
        }
        #endregion IndexOfValue 值所在的索引

        #region DeleteValue 删一个值

        /// <summary>
        /// Removes only the first occurrence; a value that is not present is ignored.
        /// </summary>
        public void DeleteValue(int value)
        {
            int index = IndexOfValue(value);
            if (index < 0)
                return;

            RemoveAt(index);
        }
        #endregion DeleteValue 删一个值

		#region Find 二分查找

		/// <summary>
		/// Binary search of a list in ascending order, as Sort leaves it. index is -1 when the
		/// value is not found.
		/// </summary>
		public bool Find(int value, ref int index)
		{
		    int l=0;
		    int r=Count-1;
		    index=-1;
		    while(l<=r)
		    {
		        // Example: searching [1,3,5,7] for 5, m=1 finds 3<5 and sets l=2, then m=2 matches
		        // and index becomes 2.
		        int m=(l+r)/2;
		        if(base[m]<value)
			        l=m+1;
		        else if(base[m]>value)
			        r=m-1;	
		        else
		        {
			        index=m;
			        return true;
		        }
		    }
		    return false;
		}

		#endregion Find 二分查找

		#region LoadFromStream 从数据流加载
		
		public void LoadFromStream(BinaryReader Reader)
		{
			Clear();
			// A zero or negative count leaves the list empty; capacity is reserved only for a
			// positive count.
			int n = Reader.ReadInt32();

			if(n > 0)
				Capacity = n;
			
			for (int i = 1; i <= n; i++)
				Add(Reader.ReadInt32());
		}
		
		#endregion LoadFromStream 从数据流加载

		#region SaveToStream 存盘数据流
		
		public void SaveToStream(BinaryWriter Writer)
		{
			int num = Count;
			Writer.Write(num);
			
			for (int i = 0; i < num; i++)
			{
				int val = base[i];
                Writer.Write(val);
			}
		}
		
		#endregion SaveToStream 存盘数据流

        #region LoadFromXml 从Xml加载

        /// <summary>
        /// Every element named Value (case-insensitive) found at any depth before the end tag named
        /// localName is added. Reading stops with the reader on that end tag.
        /// </summary>
        public void LoadFromXml(XmlReader reader, string localName)
        {
            Clear();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (string.Compare(reader.LocalName, "Value", true) == 0)
                            Add(XmlConvert.ToInt32(reader.ReadString()));
                        break;
                    case XmlNodeType.EndElement:
                        if (string.Compare(localName, reader.LocalName, true) == 0)
                            return;
                        break;
                }
            }
        }
        #endregion LoadFromXml 从Xml加载

        #region SaveToXml 存到Xml

        /// <summary>
        /// Writes one Value child per item, in list order, which is the form LoadFromXml reads
        /// back.
        /// </summary>
        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            for (int i = 0; i < Count; i++)
                writer.WriteElementString("Value", XmlConvert.ToString(base[i]));

            writer.WriteEndElement();
        }
        #endregion SaveToXml 存到Xml

		#region LoadFromFile 从文件加载
		
		public void LoadFromFile(string FileName)
		{
			FileStream fileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
			BinaryReader reader = new BinaryReader(fileStream);

			try
			{
				LoadFromStream(reader);
			}
			finally
			{
                reader.Close();
                fileStream.Close();
			}
		}
		
		#endregion LoadFromFile 从文件加载

		#region SaveToFile 保存到文件
		
		public void SaveToFile(string FileName)
		{
			// FileMode.Create replaces any existing file of that name.
			FileStream fileStream = new FileStream(FileName, FileMode.Create, FileAccess.ReadWrite);
			BinaryWriter writer = new BinaryWriter(fileStream);

			try
			{
				SaveToStream(writer);
			}
			finally
			{
                fileStream.Close();
                writer.Close();
			}
		}
		
		#endregion SaveToFile 保存到文件

        #region Reindex (必须是顺序表,重编索引)
        
        /// <summary>
        /// Replaces each value with its rank among the distinct values by counting runs of equal
        /// neighbours, so equal values share a rank only when the list is sorted: [5,5,9,12,12]
        /// becomes [0,0,1,2,2].
        /// </summary>
        public void Reindex()
        {
            if (Count == 0)
                return;

            int val = 0;
            int num = base[0];
            int index = 0;
            while (index < Count)
            {
                if (num != base[index])
                {
                    ++val;
                    num = base[index];
                }
                base[index] = val;
                ++index;
            }
        }

        #endregion Reindex (必须是顺序表,重编索引)
        #endregion 方法
    }
}
