/*
 * Holds a non-negative length together with the unit it is measured in, and round-trips through
 * binary and XML; two units are equal only when both the number and the unit match.
 */
using System;
using System.IO;
using System.Xml;

namespace Lorbefen.BrimeNia.Core
{
	public struct Unit
	{
		private UnitType _unitType;
		private double _value;

		public UnitType UnitType
		{
			set{_unitType = value;}
			get{return _unitType;}
		}

		public double Value
		{
			// Negative values are rejected with ArgumentException, as in both constructors.
			set{if(value < 0) throw new ArgumentException();_value = value;}
			get{return _value;}
		}
        public Unit(double value)
        {
            if (value < 0) throw new ArgumentException();
            this._unitType = UnitType.World;
            this._value = Math.Abs(value);
        }

		public Unit(double value,UnitType unitType)
		{
			if(value < 0) throw new ArgumentException();
			this._unitType = unitType;
			this._value = Math.Abs(value);
		}

		public static Unit Empty
		{
			get {return new Unit(0.0,UnitType.World);}
		}

		public override bool Equals(object obj)
		{
			if(!(obj is Unit)) return false;
			return this.UnitType == ((Unit) obj).UnitType && 
				this.Value == ((Unit) obj).Value;
		}

		public override int GetHashCode()
		{
			// Hashes only the value; equal units share that value, so they still hash alike.
			return _value.GetHashCode();
		}

		public void LoadFromStream(BinaryReader reader)
		{
			// Reads a double and then one byte, the order SaveToStream writes; the fields are set
			// directly, so the non-negative check is not applied.
			_value = reader.ReadDouble();
			_unitType = (UnitType) reader.ReadByte();
		}

		public void LoadFromXml(XmlReader reader, string localName)
		{
			// Reads until the end tag named localName, matched ignoring case. Value and UnitType
			// children are matched ignoring case and other elements are skipped. An unknown unit
			// name makes Enum.Parse throw.
			while(reader.Read())
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						if (string.Compare(reader.LocalName,"Value",true) == 0)
							_value = XmlConvert.ToDouble(reader.ReadString());
						else if (string.Compare(reader.LocalName,"UnitType",true) == 0)
							_unitType = (UnitType) Enum.Parse(typeof(UnitType),reader.ReadString(),true);
						break;
					case XmlNodeType.EndElement:
						if(string.Compare(localName,reader.LocalName,true)==0) return;
						break;
				}
			}
		}

		public void SaveToXml(XmlWriter writer, string localName)
		{

			writer.WriteStartElement(localName);
			writer.WriteElementString("Value",XmlConvert.ToString(_value));
			writer.WriteElementString("UnitType",_unitType.ToString());
			writer.WriteEndElement();
		}

        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write(_value);
            byte unitType = (byte)_unitType;
            writer.Write(unitType);
        }
	}
}
