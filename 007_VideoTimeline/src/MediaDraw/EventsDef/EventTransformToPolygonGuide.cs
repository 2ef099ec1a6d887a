using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes;
namespace VideoTimeline.MediaDraw.EventsDef
{
   /// <summary>
   /// Maps an image or video onto a guide polygon using 4 points.
   /// The placement of the video is dynmically constructed based on the shapes
   /// locations.
   /// </summary>
   public class EventTransformToPolygonGuide : EventBase
	{
		#region Fields
		private string _PolygonGuide;
	   private Vector _original;
	   private bool _Setup;
		private bool _Init;
		private List<double> _DeltaX = new List<double>();
		private List<double> _DeltaY = new List<double>();
		private List<double> _PreviousTx = new List<double>();
		private List<double> _PreviousTy = new List<double>();
		#endregion

		#region Public methods
		public EventTransformToPolygonGuide(Layer layer, int oid)
			: base(layer, oid)
		{}

		protected override string GetDescription() { return "Transform to Polygon Guide"; }

		public string PolygonGuide
		{
			get { return _PolygonGuide; }
			set { _PolygonGuide = value; }
		}

		public override void LoadFromStream(BinaryReader reader)
		{
			base.LoadFromStream(reader);
			Int16 iVersion = reader.ReadInt16();
			_PolygonGuide = reader.ReadByte() != (Byte)0 ? reader.ReadString() : string.Empty;
		}

		public override void SaveToStream(BinaryWriter writer)
		{
			base.SaveToStream(writer);
			const Int16 iVersion = 100;
			writer.Write(iVersion);
			Byte btemp = !string.IsNullOrEmpty(_PolygonGuide) ? (Byte)1 : (Byte)0;
			writer.Write(btemp);
			if (btemp != (Byte)0) writer.Write(_PolygonGuide);
		}

		/// <summary>
		/// The shape's points are recorded every run, but the per-corner offsets to the guide are
		/// worked out only on the first run.
		/// </summary>
		public override void BeforeStart()
		{
			BaseShape s = Layer.LoadShape(Oid);
			if (s == null) throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));
		    // Only warp shapes are accepted because Update moves their first four points as
		    // corners.
		    if (!(s is MediaImageWarpShape) && !(s is MediaVideoWarpShape)) throw new ArgumentException(string.Format("Shape is not an image or video warp shape {0}.{1}", Layer.Name, Oid));

		    _original = new Vector(s.Points.Count);
			_original.CopyFrom(s.Points);
			
			if (!_Setup)
			{
				// get the list of points we need to apply as a delta to this image.
				Layer outlayer;
				int outIndex;
				BaseShape child = Layer.Layers.DataSource.FindShapeByName(_PolygonGuide, out outlayer, out outIndex);
				
				if (child == null) throw new ArgumentException("Polygon guide shape not found !", _PolygonGuide);
				// Only the guide's first four points are used; any extra points are ignored.
				if (child.Points.Count < 4) throw new ArgumentException("Polygon with insufficient points !", _PolygonGuide);

				for (Int32 i = 0; i < 4; i++)
				{
					// Per-corner offset from the warp shape to the guide at setup, scaled by
					// position in Update. Example: offset 100 at position 0.5 moves the corner 50.
					_DeltaX.Add(child.Points[i].X - s.Points[i].X);
					_DeltaY.Add(child.Points[i].Y - s.Points[i].Y);

					_PreviousTx.Add(0);
					_PreviousTy.Add(0);
				}
				// Set only now, so a guide not found throws again on the next call.
				_Setup = true;
			}
			_Init = false;
			base.BeforeStart();
		}

		public override void Update(TimeSpan t, double position, Graphics graphics)
		{
			// pull the image from the layer.
			BaseShape s = Layer.LoadShape(Oid);

			// update the 4 corner points and store the previous for each in another collection.
			for (Int32 i = 0; i < 4; i++)
			{
				// The offset reached at this position; only the change since the last frame is
				// added, since the shape keeps the earlier moves.
				double dx = _DeltaX[i] * position;
				double dy = _DeltaY[i] * position;
				double xx = 0, yy = 0;

				// set the previous coordinates we need to apply to the object based
				// on t = 0
				if (!_Init)
				{
					// On the first frame of a run there is no previous step, so the full scaled
					// offset is applied.
					xx = dx;
					yy = dy;
				}
				else
				{
					// we already have a position - subtract the old position.
					xx = dx - _PreviousTx[i];
					// Example: scaled offsets of 30 then 50 add 30 and then 20.
					yy = dy - _PreviousTy[i];
				}

				_PreviousTx[i] = dx;
				_PreviousTy[i] = dy;

				// apply the new point position.
				s.Points[i] = new PointReal(s.Points[i].X + xx, s.Points[i].Y + yy);
			}
			
			// copy the last one to the first end
			s.Points[s.Points.Count - 1] = s.Points[0];

			// Without refreshed bounds the warp would render with the bounds it had before the
			// corners moved.
			s.UpdateBounds(Grapher);	// this is important for rendering.
			Layer.UpdateShape(Oid, s);
			
			_Init = true;

			base.Update(t, position, graphics);
		}

		public override void AfterFinish()
		{
			// Clearing _Setup and the lists means the next run works out four fresh offsets,
			// which Update then reads.
			_Setup = false;
			_DeltaX.Clear();
			_DeltaY.Clear();
			_PreviousTx.Clear();
			_PreviousTy.Clear();
			base.AfterFinish();
		}
		#endregion
	}
}
