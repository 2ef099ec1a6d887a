/*
 * Moves a shape along the points of another, named shape during a timeline event. BeforeStart
 * loads the target shape and looks up the path shape until one run finds it. It then copies the
 * path's points into a working list, reversed if asked, shifts the list or the shape according to
 * AnimationType, and adds up the segment lengths. Update turns the position value into a distance
 * along that polyline and finds the point there. It moves the shape by the change since the last
 * call and can turn it to the segment's direction. AfterFinish empties the list, so Update returns
 * at once until BeforeStart runs again.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes;
namespace VideoTimeline.MediaDraw.EventsDef
{
	/// <summary>
	/// Sets how the path relates to the shape's start; members begin at 1 and are saved as one
	/// byte.
	/// </summary>
	public enum AnimationType
	{
		Normal = 1,
		UseObjectAsFirstAnimatePoint,
		FlyToObjectPosition,
		FlyFromObjectPosition
	}

	public class EventAnimate : EventBase
	{
		#region Fields
		private AnimationType _AnimationType;
		private string _AnimationPath;
		
		private bool _AutoShowObject;
		private bool _FollowPathAngle;
		private bool _Reverse;
		private BaseShape _Path;
		private bool _Setup;
		private double _t1 = 0.3;
		private double _t2 = 0.6;

		/// <summary>
		/// Working copy of the path, rebuilt by each BeforeStart; _PathLen is its total length and
		/// _LastPoint the point the shape was last moved to.
		/// </summary>
		private List<PointReal> _MyPath = new List<PointReal>();
		private double _PathLen = 0;
		private PointReal _LastPoint = PointReal.Empty;
		#endregion

		#region Public methods
		public EventAnimate(Layer layer, int oid)
			: base(layer, oid)
		{
			EasingFunction = EasingFunction.EaseInSine;
		}

		protected override string GetDescription() { return "Animate Shape"; }

		public override bool HasReference(string reference)
		{
			// Reports a dependency when the given name equals the path shape's name, ignoring
			// case.
			return string.Compare(_AnimationPath, reference, true) == 0;
		}

		public AnimationType AnimationType
		{
			get { return _AnimationType; }
			set { _AnimationType = value; }
		}

		public string AnimationPath
		{
			get { return _AnimationPath; }
			set { _AnimationPath = value; }
		}

		public bool AutoShowObject
		{
			get { return _AutoShowObject; }
			set { _AutoShowObject = value; }
		}

		public bool FollowPathAngle
		{
			get { return _FollowPathAngle; }
			set { _FollowPathAngle = value; }
		}

		public bool Reverse
		{
			get { return _Reverse; }
			set { _Reverse = value; }
		}

		public double t1
		{
			get { return _t1; }
			set { _t1 = value; }
		}

		public double t2
		{
			get { return _t2; }
			set { _t2 = value; }
		}

		public override void LoadFromStream(BinaryReader reader)
		{
			base.LoadFromStream(reader);
			Int16 iVersion = reader.ReadInt16();
			_AnimationType = (AnimationType)reader.ReadByte();
			_AnimationPath = reader.ReadByte() != (Byte)0 ? reader.ReadString() : string.Empty;
			// Each flag is one byte and any nonzero value means true, matching the 0 or 1 bytes
			// that SaveToStream writes.
			_AutoShowObject = reader.ReadByte() != (Byte)0;
			_FollowPathAngle = reader.ReadByte() != (Byte)0;
			_Reverse = reader.ReadByte() != (Byte)0;
			_t1 = reader.ReadDouble();
			_t2 = reader.ReadDouble();
		}

		public override void SaveToStream(BinaryWriter writer)
		{
			base.SaveToStream(writer);
			const Int16 iVersion = 100;
			writer.Write(iVersion);
			Byte btemp = (Byte)_AnimationType;
			writer.Write(btemp);

			btemp = !string.IsNullOrEmpty(_AnimationPath) ? (Byte)1 : (Byte)0;
			writer.Write(btemp);
			if (btemp != (Byte)0) writer.Write(_AnimationPath);

			btemp = _AutoShowObject ? (Byte)1 : (Byte)0;
			writer.Write(btemp);
			btemp = _FollowPathAngle ? (Byte)1 : (Byte)0;
			writer.Write(btemp);
			btemp = _Reverse ? (Byte)1 : (Byte)0;
			writer.Write(btemp);
			writer.Write(_t1);
			writer.Write(_t2);
		}

		public override void BeforeStart()
		{
			BaseShape s = Layer.LoadShape(Oid);
			// The path shape is looked up only until a run finds it, so renaming or deleting it
			// later is not noticed until a new instance is made.
			if (!_Setup)
			{
				if (s == null) throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));
				int lIndex;
				Layer sLay;
				_Path = Layer.Layers.DataSource.FindShapeByName(_AnimationPath, out sLay, out lIndex);
				if (_Path == null) throw new ArgumentException("Animation path not found", _AnimationPath);
				_Setup = true;
			}
			// Resetting first makes each run start from the path shape's current points, not from
			// the last run's shifted copy.
			_MyPath.Clear();
			_PathLen = 0;
			_LastPoint = PointReal.Empty;
			IMediaShape ss = s as IMediaShape;
			// AutoShowObject makes the shape visible at full opacity before it moves, and stores
			// it back so later loads from the layer see the change.
			if (_AutoShowObject)
			{
				ss.Visible = true;
				ss.SetOpacity(1.0f);
				Layer.UpdateShape(Oid, s);
			}

			int i;
			int j;
			int k = _Path.Points.Count;
			for (i = 0; i < k; i++)
			{
				// With Reverse set, j runs from the last point down; for 4 points, i = 0,1,2,3
				// reads j = 3,2,1,0.
				j = !Reverse ? i : k - i - 1;
				_MyPath.Add(new PointReal(_Path.Points[j].X, _Path.Points[j].Y));
			}

			double dx, dy;
			MatrixReal mx;
			// Moves are measured from the bounding-box centre, so the centre is what travels along
			// the path.
			double xo = s.Bounds.Center.X;
			double yo = s.Bounds.Center.Y;
			switch (_AnimationType)
			{
				case AnimationType.Normal:
					// Moves the shape so its centre sits on the first path point; a centre at
					// (10,10) and a first point at (50,30) give a move of (40,20).
					dx = _MyPath[0].X - xo;
					dy = _MyPath[0].Y - yo;
					mx = Globals.Translate2D(dx, dy);
					s.MatrixTransform(mx);
					s.ApplyTransform(Grapher);
					Layer.UpdateShape(Oid, s);
					break;
				case AnimationType.UseObjectAsFirstAnimatePoint:
					// The shape stays where it is and the path gains a leading segment from its
					// centre to the first path point.
					_MyPath.Insert(0, new PointReal(xo, yo));
					break;
				case AnimationType.FlyToObjectPosition:
					// Shifts the whole path so its last point lands on the shape centre, then
					// moves the shape to the shifted first point; the shape ends the run where it
					// began.
					dx = xo - _MyPath[_MyPath.Count - 1].X;
					dy = yo - _MyPath[_MyPath.Count - 1].Y;
					mx = Globals.Translate2D(dx, dy);
					for (i = 0; i < _MyPath.Count; i++)
					{
						_MyPath[i] = Globals.TransformPoint2D(_MyPath[i], mx);
					}
					dx = _MyPath[0].X - xo;
					dy = _MyPath[0].Y - yo;
					mx = Globals.Translate2D(dx, dy);
					s.MatrixTransform(mx);
					s.ApplyTransform(Grapher);
					Layer.UpdateShape(Oid, s);
					break;
				case AnimationType.FlyFromObjectPosition:
					// Shifts the path so its first point lands on the shape centre; the shape
					// itself is not moved.
					dx = xo - _MyPath[0].X;
					dy = yo - _MyPath[0].Y;
					mx = Globals.Translate2D(dx, dy);
					for (i = 0; i < _MyPath.Count; i++)
					{
						_MyPath[i] = Globals.TransformPoint2D(_MyPath[i], mx);
					}
					break;
			}

			// The total length is the sum of the straight segments; points (0,0), (3,4), (3,10)
			// give 5 + 6 = 11.
			_PathLen = 0;
			for (i = 1; i < _MyPath.Count; i++)
			{
				double d = Globals.Dist2D(_MyPath[i - 1], _MyPath[i]);
				_PathLen += d;
			}
			// Each of the four named types leaves the shape centre on _MyPath[0], and Update's
			// moves are deltas from this point.
			_LastPoint = new PointReal(_MyPath[0].X, _MyPath[0].Y);
			base.BeforeStart();
		}

		public override void Update(TimeSpan ts, double position, Graphics graphics)
		{
			if (_MyPath.Count == 0) return;
			double d = position;
			// dpos is the distance along the path; with _PathLen 11 and position 0.5 it is 5.5.
			double dpos = _PathLen * d;
			double x, y, a, d1, d2;
			int lPos;
			int lCount = _MyPath.Count - 1;
			
			PointReal p1 = PointReal.Empty;
			PointReal p2 = PointReal.Empty;
			if (dpos == 0)
			{
				x = _MyPath[0].X;
				y = _MyPath[0].Y;
			}
			else
			{
				d2 = Globals.Dist2D(_MyPath[0], _MyPath[1]);
				d1 = 0.0;
				// The walk keeps d1 as the distance to the current segment's start and d2 as that
				// segment's length, and stops at the first segment where d1 + d2 reaches dpos; for
				// the points above and dpos 5.5 it stops at lPos 1 with d1 = 5.
				lPos = d2 >= dpos ? 0 : 1;
				if (d1 + d2 < dpos)
				{
					while (true)
					{
						// Running off the end steps back to the last segment, so a dpos beyond the
						// total length extends along that segment past the final point.
						if (lPos >= lCount) { lPos--; break; }
						d1 += d2;
						d2 = Globals.Dist2D(_MyPath[lPos], _MyPath[lPos + 1]);
						if (d1 + d2 >= dpos) break;
						lPos++;
					}
				}
				p1 = _MyPath[lPos];
				p2 = _MyPath[lPos + 1];
				x = p1.X;
				y = p1.Y;
				// For the example, p1 (3,4) and p2 (3,10) form a vertical segment, giving y = 4 +
				// (5.5 - 5) = 4.5.
				if (p1.X == p2.X)
				{
					// vertical
					if (p1.Y < p2.Y) y += dpos - d1; else y -= dpos - d1;
				}
				else if (p1.Y == p2.Y)
				{
					// horizontal
					if (p1.X < p2.X)
					{
						x += dpos - d1;
					}
					else
					{
						x -= dpos - d1;
					}
				}
				else
				{
					// Otherwise it moves dpos - d1 from p1 along the segment's direction, using
					// the angle from Angle2D with its cosine and sine.
					a = Globals.Angle2D(p1, p2);
					x += (dpos - d1) * Math.Cos(a);
					y += (dpos - d1) * Math.Sin(a);
				}
			}

			// Shifts the shape by the change from the previous point rather than placing it
			// outright, so _LastPoint must match the shape centre.
			double dx = x - _LastPoint.X;
			double dy = y - _LastPoint.Y;
			_LastPoint.X = x;
			_LastPoint.Y = y;
			if (dx != 0 || dy != 0)
			{
				BaseShape s = Layer.LoadShape(Oid);
				IMediaShape ms = s as IMediaShape;
				MatrixReal mx = Globals.Translate2D(dx, dy);
				s.MatrixTransform(mx);
				s.ApplyTransform(Grapher);
				if (_FollowPathAngle)
				{
					// The turn is the segment angle minus the shape's current RotateAngle, applied
					// about the centre after the move.
					a = Globals.Angle2D(p1, p2) - ms.RotateAngle;
					PointReal c = s.Bounds.Center;
					mx = Globals.Rotate2D(a, c);
					s.MatrixTransform(mx);
					s.ApplyTransform(Grapher);
				}
				Layer.UpdateShape(Oid, s);
			}
			base.Update(ts, position, graphics);
		}

		public override void AfterFinish()
		{
			_MyPath.Clear();
			base.AfterFinish();
		}
		#endregion
	}
}
