/*
 * A non-negative length paired with the unit it is measured in, with equality over both parts and
 * persistence to a binary stream (Value as a double, then UnitType as a byte) and to XML. The
 * constructors and the Value setter reject negative numbers, but the load methods assign the
 * fields directly without that check.
 */
using System;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
	/// <summary>
	/// 定义长度的单位,相当于浮点数加单位类型
    /// 主要应用于直接定义符号的长度,
    /// 的定义以实现符号的长度不随缩放而变化
	/// </summary>
	public struct Unit
	{
        #region 变量
      
        private UnitType _UnitType;

        private double _Value;

		#endregion 变量

        #region 属性

        #region UnitType 单位类型

        public UnitType UnitType
		{
			get { return _UnitType; }
			set { _UnitType = value; }
		}

		#endregion UnitType 单位类型
		
		#region Value 数据
		
		public double Value
		{
            get { return _Value; }
			set 
            {
                // A negative length throws ArgumentException; -0.0 passes because it is not less
                // than 0.
                if (value < 0)
                    throw new ArgumentException();
				_Value = value; 
            }
		}
		
		#endregion Value 数据
		
		#endregion 属性

        #region 构造函数
        
        public Unit(double value)
		{
            if (value < 0)
                throw new ArgumentException();
            
            _UnitType = UnitType.World;
			// Math.Abs changes only -0.0, which passed the check, into 0.0.
			_Value = Math.Abs(value);
		}
		
		public Unit(double value, UnitType unitType)
		{
            if (value < 0)
                throw new ArgumentException();
            
            _UnitType = unitType;
			_Value = Math.Abs(value);
		}
		
		#endregion 构造函数

        /// <summary>
        /// A zero-length World unit; default(Unit) instead has the unit type whose numeric value is
        /// 0.
        /// </summary>
        public static Unit Empty
        {
            get
            {
                return new Unit(0, UnitType.World);
            }
        }

        #region 重载

        #region Equals
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (object.ReferenceEquals(this, obj))
                return true;

            // Only another Unit can be equal, and both the unit type and the value must match, so
            // 1 World and 1 of another type are not equal.
            if (this.GetType() != obj.GetType())
                return false;

            return (this.UnitType == ((Unit)obj).UnitType) && (this.Value == ((Unit)obj).Value);
        }
        #endregion Equals
        
        #region GetHashCode
        public override int GetHashCode()
        {
            // Hashes the value only: equal Units share a value and so get equal hashes, while
            // units that differ only in type get the same hash.
            return _Value.GetHashCode();
        }
        #endregion GetHashCode

        #endregion 重载
		
        #region 方法 公有

        #region LoadFromStream 从数据流加载
        
        /// <summary>
        /// Reads in the same order SaveToStream writes. As a struct method it updates only the
        /// variable it is called on, so calling it on a copy returned by a property changes nothing
        /// that is stored.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            _Value = reader.ReadDouble();
            _UnitType = (UnitType)reader.ReadByte();
        }

        #endregion LoadFromStream 从数据流加载

        #region LoadFromXml 从Xml加载
        /// <summary>
        /// Reads the Value and UnitType children until the end tag named localName; a missing child
        /// keeps the current field value.
        /// </summary>
        public void LoadFromXml(XmlReader reader, string localName)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (string.Compare(reader.LocalName, "Value", true) == 0)
                            _Value = XmlConvert.ToDouble(reader.ReadString());
                        else if (string.Compare(reader.LocalName, "UnitType", true) == 0)
                            _UnitType = (UnitType)Enum.Parse(typeof(UnitType), reader.ReadString(), true);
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
        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            writer.WriteElementString("Value", XmlConvert.ToString(_Value));
            writer.WriteElementString("UnitType", _UnitType.ToString());

            writer.WriteEndElement();
        }

        #endregion SaveToXml 存到Xml

        #region SaveToStream 存盘
        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write(_Value);
            byte val = (byte)(int)_UnitType;
            writer.Write(val);
        }

        #endregion SaveToStream 存盘

        #endregion 方法 公有
    }
}
