/*
 * Timeline event that rotates a layer's shape by RotationAngle degrees scaled by playback
 * position. The pivot is the center of the shape or of a named guide shape. BeforeStart resolves
 * the pivot and resets the angle tracking, and each Update applies only the change since the
 * previous call.
 */
#region Imports

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using Lorbefen.BrimeNia.Core;

#endregion

namespace VideoTimeline.MediaDraw.EventsDef
{
	public class EventRotate : EventBase
	{
		double _RotationAngle;
		double _PreviousAngle = 0;
		bool _Setup = false;
		/// <summary>
		/// Set once the pivot is resolved. AfterFinish does not reset it, so later runs keep the
		/// first pivot.
		/// </summary>
		bool read = false;
		bool _Init;
		PointReal _RefPt;
		string ei;
		#region Constructors
		public EventRotate(Lorbefen.BrimeNia.Core.Layer layer, int oid)
			: base(layer, oid)
		{}
		#endregion
		protected override string GetDescription()
		{
			return "Rotate Shape";
		}

		public string AreaGuideShapeName
		{
			get { return ei; }
			set { ei = value; }
		}

		public double RotationAngle
		{
			get { return _RotationAngle; }
			set { _RotationAngle = value; }
		}
		#region LoadFromStream
		public override void LoadFromStream(BinaryReader reader)
		{

			base.LoadFromStream(reader);
			short code = reader.ReadInt16();
			// Records with code 100 hold a byte, the angle, another byte and two doubles, and the
			// bytes and doubles are discarded. Any other code is read in the layout that
			// SaveToStream writes.
			if (code == (short) 100)
			{
				byte l;
				l = reader.ReadByte();
				_RotationAngle = reader.ReadDouble();
				l = reader.ReadByte();
				double Y = reader.ReadDouble();
				double X = reader.ReadDouble();
			}
			else
			{
				_RotationAngle = reader.ReadDouble();
				#region HasArena

				// A non-zero byte means a name string follows.
				AreaGuideShapeName = (reader.ReadByte() != 0) ? reader.ReadString() : string .Empty ;
				#endregion

			}
		}
		#endregion
		#region SaveToStream
		public override void SaveToStream(BinaryWriter writer)
		{
			base.SaveToStream(writer);
			short code = (short) 101;
			writer.Write(code);
			writer.Write(_RotationAngle);
			byte flag = (string .IsNullOrEmpty(AreaGuideShapeName)) ? (byte) 0 : ((byte) 1);
			writer.Write(flag);
			if (flag != 0)
				writer.Write(AreaGuideShapeName);
		}
		#endregion
		public override void BeforeStart()
		{
			BaseShape shape = null;
			if (!_Setup)
			{
				if (!read)
				{
					shape = Layer.LoadShape(Oid);
					if (shape == null)
						throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));
					read = true;
					// The pivot defaults to the shape's center. If a guide shape is named and
					// found, its center is used instead.
					_RefPt = shape.Bounds.Center;
					if (!string.IsNullOrEmpty(AreaGuideShapeName))
					{
						int fIndex;
						Layer fLayer;
						BaseShape aShape = Layer.Layers.DataSource.FindShapeByName(AreaGuideShapeName, out fLayer, out fIndex);
						if (aShape != null)
						{
							_RefPt = aShape.Bounds.Center;
						}
					}
				}
				_PreviousAngle = 0;
				_Setup = true;
			}
			else
			{
				shape = Layer.LoadShape(Oid);
			}

			_PreviousAngle = 0;
			_Init = false;
			VideoTimeline.MediaDraw.Shapes.IMediaShape mediaShape = shape as VideoTimeline.MediaDraw.Shapes.IMediaShape;
			base.BeforeStart();
		}

		public override void Update(TimeSpan t, double position, System.Drawing.Graphics graphics)
		{
			double a = RotationAngle;

			double rotationValue = a * position;
			// For example, with an angle of 90 at positions 0.25 and then 0.5, the first call
			// rotates 22.5 and the second rotates a further 22.5, for a total of 45.
			a = (_Init) ? (rotationValue - _PreviousAngle) : (rotationValue);
			_PreviousAngle = rotationValue;
			_Init = true;


			BaseShape shape = Layer.LoadShape(Oid);

			// The angle is in degrees and is converted to radians for the rotation matrix.
			MatrixReal m = Globals.Rotate2D(a * (Math.PI / 180), _RefPt);
			shape.MatrixTransform(m);
			shape.ApplyTransform(Grapher);
			Layer.UpdateShape(Oid, shape);
			base.Update(t, position, graphics);
		}



		public override void AfterFinish()
		{
			// Clearing this makes the next BeforeStart reset the angle without reloading the
			// pivot.
			_Setup = false;
			base.AfterFinish();
		}

	}
}
