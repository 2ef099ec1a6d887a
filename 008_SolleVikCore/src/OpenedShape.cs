using System;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
	/// <summary>
	/// Defines the class that manages the capabilities of a shape without final segment connection.
	/// </summary>
	/// <seealso cref="Shape"/>
	public abstract class OpenedShape : Shape
	{
		protected override PenStyle GetPenStyle()
		{
			return _PenStyle;
		}

		protected override void SetPenStyle(PenStyle value)
		{
			_PenStyle = value;
		}

		/// <summary>
		/// Stores the configuration for the pen.
		/// </summary>
		/// <seealso cref="Pen"/>
		private PenStyle _PenStyle = new PenStyle();

		public OpenedShape(int numpts, bool cangrow) : base(numpts, cangrow) {}

		/// <summary>
		/// Initializes a new instance of OpenedShape class, specifying its points and whether the points can grow or not.
		/// Do not call this constructor directly but through derived classes constructors.
		/// </summary>
		/// <param name="points">Points to initialize the shape.</param>
		/// <param name="canGrow">Defines whether the points can be added or removed from the shape.</param>
		public OpenedShape(PointReal[] points, bool canGrow) : base(points.GetUpperBound(0) - points.GetLowerBound(0) + 1, true)
		{
			// The base is created with growth allowed so these points can be added; the caller's
			// canGrow is applied only afterwards.
			Points.BeginUpdate();
			Points.AddPoints(points);
			Points.EndUpdate();
			Points.CanGrow = canGrow;
		}

		/// <summary>
		/// Initializes a new instance of OpenedShape class, specifying its points and whether the points can grow or not.
		/// Do not call this constructor directly but through derived classes constructors.
		/// </summary>
		/// <param name="vector">Points to initialize the shape.</param>
		/// <param name="canGrow">Defines whether the points can be added or removed from the shape.</param>
		public OpenedShape(Vector vector, bool canGrow) : base(vector.Count, true)
		{
			// As above, growth stays enabled while copying and canGrow takes effect only once the
			// points are in place.
			Points.CopyFrom(vector);
			Points.CanGrow = canGrow;
		}

		/// <summary>
		/// Defines the origin for this shape.
		/// </summary>
		public PointReal? From
		{
			get
			{
				// Null when the shape has no points.
				return (Points.Count > 0) ? new PointReal?(Points[0]) : null;
			}
		}

		/// <summary>
		/// Defines the destination for this shape.
		/// </summary>
		public PointReal? To
		{
			get
			{
				// Needs at least two points, so a one-point shape has a From but no To.
				return (Points.Count > 1) ? new PointReal?(Points[Points.Count - 1]) : null;
			}
		}

		public override void Draw(Grapher grapher, System.Drawing.Graphics graphics, RectReal clipArea, DrawMode mode)
		{
			DrawPoints.DrawAsOpened(grapher, graphics, clipArea, this.Bounds, this.PenStyle, this.TransformMatrix, mode);
		}

		public override bool FullyContains(Shape shape)
		{
			// An open line encloses no area, so it never contains or fully contains another shape.
			return false;
		}

		public override bool Contains(Shape shape)
		{
			return false;
		}

		public override bool Intersects(Shape shape)
		{
			return this.IntersectShape(shape);
		}

		public override bool ContainsCentroid(Shape shape)
		{
			double distance = 0;
			PointReal center;
			shape.Centroid(out center);
			return this.DrawPoints.PointOnPolyLine2D(center, ref distance, 0.0, this.TransformMatrix) == -1;
		}

		public override bool Outside(Shape shape)
		{
			// Crossing the other shape also counts as outside, not only lying wholly clear of it.
			return this.IntersectShape(shape) || this.FullyOutside(shape);
		}

		public override bool FullyOutside(Shape shape)
		{
			// Three cases follow: the other shape is a single point, an open shape, or a closed
			// shape.
			if (this.CheckIsOnePoint(shape))
			{
				System.Collections.Generic.List<Vector> thisList = Globals.GetListOfVectors(this);
				for (int j = 0; j < thisList.Count; j++)
				{
					for (int i = 0; i < shape.Points.Count; i++)
					{
						double distance = 0;
						// A result of -1 means the point lies on this part within TouchLimit,
						// which rules out fully outside.
						if (thisList[j].PointOnPolyLine2D(shape.Points[i], ref distance, Globals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D) == -1) return false;
					}
				}
				return true;
			}
			else if (!shape.IsClosed())
			{
				// Shapes with several parts are split so each pair of parts is tested on its own
				// rather than as one joined line.
				if (this.Points.Parts.Count < 2 && shape.Points.Parts.Count < 2)
				{
					return !Globals.VectIntersect(this.DrawPoints, shape.DrawPoints, null, false, false);
				}
				else
				{
					System.Collections.Generic.List<Vector> thisList = Globals.GetListOfVectors(this);
					System.Collections.Generic.List<Vector> shapeList = Globals.GetListOfVectors(shape);
					for (int j = 0; j < thisList.Count; j++)
						for (int i = 0; i < shapeList.Count; i++)
							if (Globals.VectIntersect(thisList[j], shapeList[i], null, false, false)) return false;
					return true;
				}
			}
			else
			{
				if (this.Points.Parts.Count < 2 && shape.Points.Parts.Count < 2)
				{
					double distance = 0;
					// Any vertex of this shape inside the closed shape or within TouchLimit of it
					// (a result of -2 or above) means not fully outside.
					for (int i = 0; i < this.DrawPoints.Count; i++)
						if (shape.DrawPoints.PointInPolygon2D(this.DrawPoints[i], out distance, Globals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D) >= -2) return false;
					return true;
				}
				else
				{
					System.Collections.Generic.List<Vector> thisList = Globals.GetListOfVectors(this);
					System.Collections.Generic.List<Vector> shapeList = Globals.GetListOfVectors(shape);
					for (int thisIdx = 0; thisIdx < thisList.Count; thisIdx++)
					{
						Vector v = thisList[thisIdx];
						for (int i = 0; i < v.Count; i++)
						{
							double distance = 0;
							for (int j = 0; j < shapeList.Count; j++)
								if (shapeList[j].PointInPolygon2D(v[i], out distance, Globals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D) >= -2) return false;
						}
					}
					return true;
				}
			}
		}

		public override Vector GetControlPoints()
		{
			PointReal movePt;
			PointReal rotatePt;
			// Layout is the nodes, then the move point, then the rotate point; GetControlPointType
			// relies on this order.
			Vector p = new Vector(this.Points.Count + 2);
			p.CopyFrom(this.Points);
			this.MoveAndRotateControlPts(out movePt, out rotatePt);
			p.Add(movePt);
			p.Add(rotatePt);
			return p;
		}

		public override ControlPointType GetControlPointType(int Index)
		{
			ControlPointType t = ControlPointType.None;
			// Negative indices and indices past the rotate point give None.
			if (Index >= 0 && Index < this.Points.Count) t = ControlPointType.Node;
			else if (Index == this.Points.Count) t = ControlPointType.Move;
			else if (Index == this.Points.Count + 1) t = ControlPointType.Rotate;
			return t;
		}

		public override void Initialize()
		{
			this.PenStyle.CopyFrom(Globals.Preferences.Default.PenStyle);
		}

		public override void LoadFromStream(BinaryReader r)
		{
			// Base data is read first and the pen style after it, matching SaveToStream; changing
			// either order breaks existing files.
			base.LoadFromStream(r);
			this.PenStyle.LoadFromStream(r);
		}

		public override void LoadFromXml(XmlReader reader)
		{
			base.LoadFromXml(reader);
			this.PenStyle.LoadFromXml(reader, "PenStyle");
		}

		public override void SaveToXml(XmlWriter writer)
		{
			base.SaveToXml(writer);
			this.PenStyle.SaveToXml(writer, "PenStyle");
		}

		protected void MoveAndRotateControlPts(out PointReal movePt, out PointReal rotatePt)
		{
			// A global rotate point, when set, overrides the centroid as the move handle position.
			if (Globals.Preferences.GRotatePoint.HasValue) movePt = Globals.Preferences.GRotatePoint.Value;
			else{ PointReal center; Centroid(out center); movePt = center; }        
			double y = movePt.Y, x = movePt.X;
			PointReal Emax = Bounds.Emax;
			rotatePt = new PointReal(x + (Emax.X - movePt.X) * 0.6666666666666666, y);
		}

		public override int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
		{
			// A base hit code of -2 or above takes precedence, so the line itself is tested only
			// when the base finds nothing.
			int res = base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
			if (res >= -2) return res;
			// useDrawPoints selects the drawn coordinates instead of the stored ones.
			Vector tmp = useDrawPoints ? this.DrawPoints : this.Points;
			return tmp.PointOnPolyLine2D(point, ref distance, aperture, this.TransformMatrix);
		}

		public override void SaveToStream(BinaryWriter w)
		{
			base.SaveToStream(w);
			this.PenStyle.SaveToStream(w);
		}
	}
}
