/*
 * Stores a position tween for particle actions (an Id, start and end points, and an optional
 * area-guide string at each end) and reads and writes it in one binary layout. SaveToStream writes
 * a 16-bit size field, then each string as a presence byte followed by the string only when that
 * byte is nonzero, with the two points between the start and end guides. LoadFromStream must
 * follow the same order; it discards the size field and turns any absent string into an empty one.
 */
using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.CustomParticles
{
	/// <summary>
	/// Tween to position action.
	/// </summary>
	public class TweenPositionInfo : ActionInfo
	{
		#region private data members

		string _Id = "Tween Position";

		string _StartAreaGuide;
		PointReal _Start;
		PointReal _End;
		string _EndAreaGuide;
		#endregion
		#region public properties

		/// <summary>
		/// Id of the action.
		/// </summary>
		public override string Id
		{
			get
			{
				return _Id;
			}
			set
			{
				_Id = value;
			}
		}

		public string StartAreaGuide
		{
			get => _StartAreaGuide;
			set => _StartAreaGuide = value;
		}

		public PointReal Start
		{
			get => _Start;
			set => _Start = value;
		}

		public PointReal End
		{
			get => _End;
			set => _End = value;
		}

		public string EndAreaGuide
		{
			get => _EndAreaGuide;
			set => _EndAreaGuide = value;
		}
#endregion
		#region serialization

		public override void LoadFromStream(BinaryReader reader)
		{
			// The size value is read only to move past it in the stream; nothing checks it against
			// the bytes that follow.
			short size = reader.ReadInt16();
			Id = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
			// start cond
			StartAreaGuide = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;

			// Each point is expected as two doubles, x then y, which must match what
			// PointReal.SaveToStream writes in SaveToStream.
			double x = reader.ReadDouble();
			double y = reader.ReadDouble();
			Start = new PointReal(x, y);
			x = reader.ReadDouble();
			y = reader.ReadDouble();
			End = new PointReal(x, y);
			// destination cond
			EndAreaGuide = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
		}

		public override void SaveToStream(BinaryWriter writer)
		{
			short initialSize = 100;
			writer.Write(initialSize);
			// A null Id and an empty Id both write flag 0, so either one loads back as
			// string.Empty.
			byte nonNull = (byte)(!string.IsNullOrEmpty(Id) ? 1 : 0);
			writer.Write(nonNull);
			if (nonNull != 0)
				writer.Write(Id);
			nonNull = (byte)(!string.IsNullOrEmpty(StartAreaGuide) ? 1 : 0);
			writer.Write(nonNull);
			if (nonNull != 0)
				writer.Write(StartAreaGuide);

			Start.SaveToStream(writer);
			End.SaveToStream(writer);
			nonNull = (byte)(!string.IsNullOrEmpty(EndAreaGuide) ? 1 : 0);
			writer.Write(nonNull);
			if (nonNull != 0)
				writer.Write(EndAreaGuide);
		}
#endregion

		public TweenPositionInfo()
			: base()
		{
		}
	}
}
