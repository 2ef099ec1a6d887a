/*
 * Holds a tween-to-zone action, an Id plus a zone that defaults to a point zone, and reads and
 * writes it in a binary layout. Saving writes a 16-bit size field, a presence byte and the Id, a
 * byte naming the zone's kind, and then lets the zone write its own data. Loading reads the same
 * order, builds a zone of the named kind and has that zone read its data.
 */
using System.IO;
using VideoTimeline.MediaDraw.EventsDef;

namespace VideoTimeline.MediaDraw.CustomParticles
{
	/// <summary>
	/// Tween to zone action.
	/// </summary>
	public class TweenToZoneInfo : ActionInfo
	{
		#region private data members

		string _Id = "Tween To Zone";

		ZoneInfo _Zone = new PointZoneInfo();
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


		/// <summary>
		/// Zone to tween to.
		/// </summary>
		public ZoneInfo Zone
		{
			get
			{
				return _Zone;
			}
			set
			{
				_Zone = value;
			}
		}
		#endregion

		#region serialization

		public override void LoadFromStream(BinaryReader reader)
		{
			short size = reader.ReadInt16();
			Id = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
			ZoneId zoneId = (ZoneId)reader.ReadByte();
			// Cleared first so that a kind byte matching no case below leaves Zone null and no
			// zone data is read.
			Zone = null;
			switch (zoneId)
			{
				case (ZoneId.Point):
					{
						Zone = new PointZoneInfo();
						break;
					}
				case (ZoneId.Disc):
					{
						Zone = new DiscZoneInfo();
						break;
					}
				case (ZoneId.DiscSector):
					{
						Zone = new DiscSectorZoneInfo();
						break;
					}
				case (ZoneId.Line):
					{
						Zone = new LineZoneInfo();
						break;
					}
				case (ZoneId.LinearRectangle):
					{
						Zone = new LinearRectangleZoneInfo();
						break;
					}
				case (ZoneId.MultiZone):
					{
						Zone = new MultiZoneInfo();
						break;
					}
				case (ZoneId.Rectangle):
					{
						Zone = new RectangleZoneInfo();
						break;
					}
			}
			if (Zone != null)
				Zone.LoadFromStream(reader);
		}

		public override void SaveToStream(BinaryWriter writer)
		{
			short initialSize = 100;
			writer.Write(initialSize);
			byte nonNull = (byte)(!string.IsNullOrEmpty(Id) ? 1 : 0);
			writer.Write(nonNull);
			if (nonNull != 0)
				writer.Write(Id);
			// The kind byte goes before the zone data so that LoadFromStream can pick the class
			// before the zone reads itself.
			ZoneId zoneId = CustomParticleUtils.GetZoneId(Zone);
			writer.Write((byte)zoneId);
			Zone.SaveToStream(writer);
		}

		#endregion
	}
}
