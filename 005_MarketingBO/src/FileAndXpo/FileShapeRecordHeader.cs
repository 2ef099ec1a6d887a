/*
 * Holds the fixed header of one shape record and reads or writes it as 24 bytes through a binary
 * reader or writer.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using SolleVik.Core;

namespace MarketingBO.FileAndXpo
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FileShapeRecordHeader
	{
		private int _TypeID;
		private int _NumPoints;
		private int _NumParts;
		private int _RecNumber;
		private Int64 _RecLength;

		public int TypeID
		{
			get { return _TypeID; }
			set { _TypeID = value; }
		}

		public int NumPoints
		{
			get { return _NumPoints; }
			set { _NumPoints = value; }
		}

		public int NumParts
		{
			get { return _NumParts; }
			set { _NumParts = value; }
		}

		public int RecNumber
		{
			get { return _RecNumber; }
			set { _RecNumber = value; }
		}

		public Int64 RecLength
		{
			get { return _RecLength; }
			set { _RecLength = value; }
		}

		/// <summary>
		/// The stream order is RecNumber, an 8-byte RecLength, then TypeID, NumPoints and NumParts,
		/// which differs from the field declaration order. SaveToStream must keep this same order.
		/// </summary>
		public void LoadFromStream(BinaryReader r)
		{
			_RecNumber = r.ReadInt32();
			_RecLength = r.ReadInt64();
			_TypeID = r.ReadInt32();
			_NumPoints = r.ReadInt32();
			_NumParts = r.ReadInt32();
		}

		public void SaveToStream(BinaryWriter w)
		{
			w.Write(_RecNumber);
			w.Write(_RecLength);
			w.Write(_TypeID);
			w.Write(_NumPoints);
			w.Write(_NumParts);
		}
	}
}
