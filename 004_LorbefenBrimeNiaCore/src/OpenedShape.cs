/*
 * Base for shapes drawn as polylines. It holds a pen style over the points kept by BaseShape,
 * draws the line, hit tests by distance to the line and answers containment tests, which for a
 * line enclosing no area are mostly negative. Control points are the vertices followed by a move
 * handle and a rotate handle. The pen is saved and loaded right after the BaseShape data.
 */
using System;
using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core
{
    public abstract class OpenedShape : BaseShape
    {
        #region declarations
        private PenStyle _PenStyle=new PenStyle();
        #endregion

        protected override PenStyle GetPenStyle()
        {
            return this._PenStyle;
        }

        protected override void SetPenStyle(PenStyle value)
        {
            this._PenStyle=value;
        }

        public OpenedShape(int numPts, bool canGrow) : base(numPts, canGrow)
		{
		}

		/// <summary>
		/// The shape is built with growth allowed so every array point can be added, then switched
		/// to the caller's canGrow; the count is the array length, taken from its bounds.
		/// </summary>
		public OpenedShape(PointReal[] points, bool canGrow) : base(points.GetUpperBound(0)-points.GetLowerBound(0)+1, true)
		{
			Points.BeginUpdate();
			Points.AddPoints(points);
			Points.EndUpdate();
			Points.CanGrow=canGrow;
		}
		public OpenedShape(Vector vector, bool canGrow) : base(vector.Count, true)
		{
			Points.CopyFrom(vector);
			Points.CanGrow=canGrow;
		}

		public override void Draw(Grapher grapher, ref System.Drawing.Bitmap bitmap, 
			System.Drawing.Graphics graphics, RectReal clipArea, 
			System.Drawing.Region region, ShapeDrawMode drawMode)
		{
			DrawPoints.DrawOpened(grapher, graphics, clipArea, Bounds,
				this.PenStyle, TransformMatrix, ShapeDrawMode.Normal);
			if (drawMode != ShapeDrawMode.Normal)
				DrawPoints.DrawOpened(grapher, graphics, clipArea, Bounds,
					this.PenStyle, TransformMatrix, drawMode);
		}

		public override bool FullyContains(BaseShape shape)
		{
			return false;
		}

		public override bool Contains(BaseShape shape)
		{
			return false;
		}

		public override bool Intersects(BaseShape shape)
		{
			return this.IntersectShape(shape);
		}

		public override bool ContainsCentroid(BaseShape shape)
		{
			PointReal c;
			shape.Centroid(out c.X, out c.Y);
			double dummy=0.0;
			// The centroid counts only when it lies on the line itself, scoring -1 with zero
			// aperture.
			return (DrawPoints.PointOnPolyLine2D(c, ref dummy, 0.0, TransformMatrix)==-1);
		}

		public override bool Outside(BaseShape shape)
		{
			return IntersectShape(shape) // they are intersecting....
				|| FullyOutside(shape); // or the other is fully inside me
		}
		public override bool FullyOutside(BaseShape shape)
		{
			double d;
			// A point-like shape is outside unless one of its points lies on some part of this
			// line within TouchLimit.
			if (CheckIsOnePoint(shape))
			{
				List<Vector> l1=Globals.GetListOfVectors((BaseShape)this);
				for (int i=0; i<l1.Count; i++)
					for (int j=0; j<shape.Points.Count; j++)
					{
						d=0.0;
						if (l1[i].PointOnPolyLine2D(shape.Points[j], ref d, Globals.Preferences.TouchLimit, Globals.IDENTITY_MATRIX2D)==-1) return false;
					}
				return true;
			}

			// Against another open shape, outside just means no part of one crosses a part of the
			// other.
			if (!shape.IsClosed())
			{
				if (Points.Parts.Count<2 && shape.Points.Parts.Count<2)
				{
					return !Globals.VectIntersect(this.DrawPoints, shape.DrawPoints, null, false, false);
				}
				else
				{
					List<Vector> l1=Globals.GetListOfVectors((BaseShape)this);
					List<Vector> l2=Globals.GetListOfVectors(shape);
					for (int i=0; i<l1.Count; i++)
						for (int j=0; j<l2.Count; j++)
							if (Globals.VectIntersect(l1[i], l2[j], null, false, false))
								return false;
					return true;
				}
			}
			else // the other object is a closed shape
			{
				// Against a closed shape only this line's vertices are tested; any vertex scoring
				// -2 or more against the other shape's outline, or any of its parts, makes the
				// result false.
				if (Points.Parts.Count<2 && shape.Points.Parts.Count<2)
				{
					for (int i=0; i<DrawPoints.Count; i++)
						if (shape.DrawPoints.PointInPolygon2D(DrawPoints[i], out d, Globals.Preferences.TouchLimit, Globals.IDENTITY_MATRIX2D)>=-2) return false;
					return true;
				}
				else
				{
					List<Vector> l1=Globals.GetListOfVectors((BaseShape)this);
					List<Vector> l2=Globals.GetListOfVectors(shape);
					for (int i=0; i<l1.Count; i++)
					{
						Vector v1=l1[i];
						for (int j=0; j<v1.Count; j++)
							for (int k=0; k<l2.Count; k++)
								if (l2[k].PointInPolygon2D(v1[j], out d, Globals.Preferences.TouchLimit, Globals.IDENTITY_MATRIX2D)>=-2) return false;
					}
					return true;
				}
			}
		}
		public override Vector GetControlPoints(Grapher grapher)
		{
			PointReal movePt, rotatePt;
			// Vertices first, then the move point at index Count and the rotate point at Count+1.
			// With 3 vertices, indices 0-2 are nodes, 3 moves and 4 rotates; other indices are
			// None.
			Vector cpArr=new Vector(Points.Count+2);
			cpArr.CopyFrom(Points);
			MoveAndRotateControlPts(out movePt, out rotatePt);
			cpArr.Add(movePt);
			cpArr.Add(rotatePt);
			return cpArr;
		}
		public override ControlPointType GetControlPointType(int index)
		{
			ControlPointType result=ControlPointType.None;
			if(index>=0 && index<Points.Count) result=ControlPointType.Node;
			else if(index==Points.Count) result=ControlPointType.Move;
			else if(index==Points.Count+1) result=ControlPointType.Rotate;
			return result;
		}

		public override void Initialize()
		{
			this.PenStyle.CopyFrom(Globals.Preferences.DefPenStyle);
		}

		public override void LoadFromStream(System.IO.BinaryReader r)
		{
			base.LoadFromStream(r);
			this.PenStyle.LoadFromStream(r);
		}

		protected void MoveAndRotateControlPts(out PointReal movePt, out PointReal rotatePt)
		{
			// The move handle is the global rotate point when valid, else the centroid. The rotate
			// handle sits at the same Y, two thirds of the way to the right bound: move X 10 and
			// Emax.X 40 give X 30.
			if (!Globals.Preferences.GRotatePoint.IsInvalid())
				movePt=Globals.Preferences.GRotatePoint;
			else
				Centroid(out movePt.X, out movePt.Y);
			rotatePt.Y=movePt.Y;
			rotatePt.X=movePt.X + (Bounds.Emax.X-movePt.X)*0.6666666666666666;
		}

		public override int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
		{
			int i=base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
			// A base hit of -2 or more wins; otherwise the point is tested for distance to the
			// line within aperture.
			if (i>=-2) return i;
			Vector pts=useDrawPoints?this.DrawPoints:this.Points;
			return pts.PointOnPolyLine2D(point, ref distance, aperture, TransformMatrix);
		}

		public override void SaveToStream(System.IO.BinaryWriter w)
		{
			base.SaveToStream(w);
			this.PenStyle.SaveToStream(w);
		}
    }
}
