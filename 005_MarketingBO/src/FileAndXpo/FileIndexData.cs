/*
 * Holds one packed index record for a stored object (offset, object id, type id, extent rectangle
 * and a deletion flag) and converts it to and from a binary stream. LoadFromStream reads the
 * fields in exactly the order SaveToStream writes them, and Size reports the byte length that this
 * layout is meant to take.
 */
using System.Runtime.InteropServices;
using System.IO;
using SolleVik.Core;

namespace MarketingBO.FileAndXpo {
    /// <summary>
    /// 文件索引结果
    /// </summary>
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public struct FileIndexData {

        long _Offset;

        /// <summary>
        /// 对应对象的唯一标识符
        /// </summary>
        int _Oid;

        /// <summary>
        /// 对象的类型ID
        /// </summary>
        int _TypeID;

        /// <summary>
        /// 范围
        /// </summary>
        RectReal _Extension;

        /// <summary>
        /// BinaryWriter stores this flag as a single byte.
        /// </summary>
        bool _IsDeleted;

        public long Offset {
            get { return _Offset; }
            set { _Offset = value; }
        }

        public int Oid {
            get { return _Oid; }
            set { _Oid = value; }
        }

        public int TypeID {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public RectReal Extension {
            get { return _Extension; }
            set { _Extension = value; }
        }

        public bool IsDeleted {
            get { return _IsDeleted; }
            set { _IsDeleted = value; }
        }

        /// <summary>
        /// bool类型按1字节算，Marshal中按4字节计。
        /// </summary>
        public static int Size() {
            // Marshal sizes a bool as 4 bytes, but the stream holds it as 1 byte, so this swaps
            // those 4 for 1. Pack=1 keeps padding out of the other fields.
            return Marshal.SizeOf(typeof(FileIndexData)) - Marshal.SizeOf(typeof(bool)) + 1;
        }

        /// <summary>
        /// 从流中读取
        /// </summary>
        public void LoadFromStream(BinaryReader reader) {
            // This order must match SaveToStream, or every later field is read from the wrong
            // bytes.
            _Offset = reader.ReadInt64();
            _Oid = reader.ReadInt32();
            _TypeID = reader.ReadInt32();
            _Extension.LoadFromStream(reader);
            _IsDeleted = reader.ReadBoolean();
        }

        /// <summary>
        /// 保存到流中
        /// </summary>
        public void SaveToStream(BinaryWriter writer) {
            writer.Write(_Offset);
            writer.Write(_Oid);
            writer.Write(_TypeID);
            _Extension.SaveToStream(writer);
            writer.Write(_IsDeleted);
        }
    }
}
