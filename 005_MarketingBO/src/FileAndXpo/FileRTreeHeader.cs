/*
 * Holds the header of a file-based R-tree index as seven 32-bit integers and moves it to and from
 * a binary stream. LoadFromStream and SaveToStream use the same field order, so a header written
 * by one reads back unchanged through the other. Clear resets every field to zero.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using SolleVik.Core;

namespace MarketingBO.FileAndXpo
{
	/// <summary>
	/// Sequential layout with Pack = 1 and seven int fields gives a 28-byte struct with no padding,
	/// in the same field order as the stream.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FileRTreeHeader
	{
		private int _RootNode;
		private int _Depth;
		private int _PageCount;
		private int _Version; 
		private int _BucketSize; 
		private int _LowerBound; 
		private int _NextAvail;

		public int RootOid
		{
			get { return _RootNode; }
			set { _RootNode = value; }
		}

		public int Depth
		{
			get { return _Depth; }
			set { _Depth = value; }
		}

		public int PageCount
		{
			get { return _PageCount; }
			set { _PageCount = value; }
		}

		public int Version
		{
			get { return _Version; }
			set { _Version = value; }
		}

		public int BucketSize
		{
			get { return _BucketSize; }
			set { _BucketSize = value; }
		}

		public int LowerBound
		{
			get { return _LowerBound; }
			set { _LowerBound = value; }
		}

		public int NextAvail
		{
			get { return _NextAvail; }
			set { _NextAvail = value; }
		}

		public void Clear()
		{
			_RootNode = 0;
			_Depth = 0;
			_PageCount = 0;
			_Version = 0;
			_BucketSize = 0;
			_LowerBound = 0;
			_NextAvail = 0;
		}

		/// <summary>
		/// Reads exactly 28 bytes. A shorter stream makes BinaryReader throw, after the fields read
		/// so far have already been overwritten.
		/// </summary>
		public void LoadFromStream(BinaryReader reader)
		{
			_RootNode = reader.ReadInt32();
			_Depth = reader.ReadInt32();
			_PageCount = reader.ReadInt32();
			_Version = reader.ReadInt32();
			_BucketSize = reader.ReadInt32();
			_LowerBound = reader.ReadInt32();
			_NextAvail = reader.ReadInt32();
		}

		public void SaveToStream(BinaryWriter writer)
		{
			writer.Write(_RootNode);
			writer.Write(_Depth);
			writer.Write(_PageCount);
			writer.Write(_Version);
			writer.Write(_BucketSize);
			writer.Write(_LowerBound);
			writer.Write(_NextAvail);
		}
	}
}
