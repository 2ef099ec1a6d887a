/*
 * Reads and writes one custom field's name, caption and data type as a binary record. SaveToStream
 * writes a fixed Int16 version of 100, then each string as a flag byte followed by a
 * length-prefixed string only when it is non-empty, then the type as an Int32. LoadFromStream must
 * consume exactly that sequence.
 */
using System;
using System.IO;

namespace SolleVik.Core
{
    public class MapMemCustomField
    {
        private String _Name;
        private String _Caption;
        private MapMemDataType _Type;

        public String Name { get { return _Name; } set { _Name = value; } }

        public String Caption { get { return _Caption; } set { _Caption = value; } }

        public MapMemDataType Type { get { return _Type; } set { _Type = value; } }


        /// <summary>
        /// The version value is read only to advance past its two bytes. Null and empty strings
        /// both come back as string.Empty, because the writer stores flag 0 for either.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            //读取版本
            Int16 version = reader.ReadInt16();
            //字段名
            _Name = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            //字段标题
            _Caption = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            //字段类型
            _Type = (MapMemDataType)reader.ReadInt32();
        }

        public void SaveToStream(BinaryWriter writer)
        {
            //写入版本
            Int16 version = 100;
            writer.Write(version);

            //字段名
            byte data = (!String.IsNullOrEmpty(_Name)) ? (byte)1 : (byte)0;
            writer.Write(data);
            if (data != 0) writer.Write(_Name);
            //字段标题
            data = (!String.IsNullOrEmpty(_Caption)) ? (byte)1 : (byte)0;
            writer.Write(data);
            if (data != 0) writer.Write(_Caption);
            //字段类型
            Int32 i = (Int32)_Type;
            writer.Write(i);
        }
    }
}
