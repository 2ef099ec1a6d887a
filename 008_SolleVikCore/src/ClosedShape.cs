/*
 * Adds a fill to an opened shape so it can be drawn, picked and tested as a closed area. A
 * per-instance brush style is filled from preference defaults by Initialize, saved and loaded
 * after the base data, and used by Draw. PointCode and FullyContains walk multipart point lists
 * using Parts as the start index of each part. Contains, Intersects and the Outside tests combine
 * IntersectShape with FullyContains, the latter in either direction.
 */
using System;
using System.Collections.Generic;

namespace SolleVik.Core
{
    public abstract class ClosedShape : OpenedShape
    {
        #region declarations
        /// <summary>
        /// Starts as a fresh BrushStyle so Initialize can copy defaults into it in place;
        /// SetBrushStyle swaps in the given instance instead.
        /// </summary>
        private BrushStyle _brushStyle=new BrushStyle();
        #endregion
        protected override BrushStyle GetBrushStyle()
        {
            return this._brushStyle;
        }
        protected override void SetBrushStyle(BrushStyle value)
        {
            this._brushStyle=value;
        }
        /// <summary>
        /// Constructs with numPoints points.
        /// </summary>
        /// <param name="numPoints">Number of points.</param>
        /// <param name="canGrow">Points can grow.</param>
        public ClosedShape(int numPoints, bool canGrow) : base(numPoints, canGrow)
		{
		}

		public ClosedShape(PointReal[] points, bool canGrow) : base(points, canGrow)
		{
		}
		public override void Draw(Grapher grapher, System.Drawing.Graphics graphics, RectReal clipArea, DrawMode drawMode)
		{
			System.Drawing.Brush brush=null;
			// A gradient brush depends on the device rectangle of Bounds, so it is built for this
			// draw only and set as CustomBrush; a CustomBrush already set is used as is.
			if (this.BrushStyle.CustomBrush==null && this.BrushStyle.Style==FillStyle.Gradient)
			{
				brush=this.BrushStyle.CreateGradientBrush(this.BrushStyle.GradientParameters,
					grapher.RealToRect(Bounds));
				this.BrushStyle.CustomBrush=brush;
			}

			// Normal drawing always happens first; any other mode is drawn a second time over it.
			DrawPoints.DrawAsClosed(grapher, graphics, clipArea, Bounds,
				this.PenStyle, this.BrushStyle, TransformMatrix, DrawMode.Normal);
			if (drawMode != DrawMode.Normal)
				DrawPoints.DrawAsClosed(grapher, graphics, clipArea, Bounds,
					this.PenStyle, this.BrushStyle, TransformMatrix, drawMode);

			// Only a brush built above is disposed and cleared, so the next draw builds one for
			// the bounds then current.
			if (brush!=null)
			{
				brush.Dispose();
				this.BrushStyle.CustomBrush=null;
			}
		}

		public override void Initialize()
		{
			base.Initialize();
			this.BrushStyle.CopyFrom(Globals.Preferences.DefBrushStyle);
		}

		public override bool IsClosed()
		{
			return true;
		}

		public override int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
		{
			int result=base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
			// The base result stands when it already reaches PICKED_INTERIOR or interior picking
			// is off; otherwise the filled area is tested.
			if (result>=Globals.PICKED_INTERIOR || !selectPickingInside) return result;
			Vector pts=useDrawPoints?DrawPoints:Points;
			if (pts.Parts.Count<2)
				result=pts.PointInPolygon2D(point, out distance, aperture, TransformMatrix);
			else
			{
				// this is a multipatch object
				int c, begin, end;
				// A part runs from its start to one before the next start, the last to the list
				// end: Parts {0, 4, 9} with 12 points gives 0-3, 4-8, 9-11.
				c=0; begin=pts.Parts[0]; end=pts.Parts[1]-1;
				Vector v=new Vector(4);
				while (true)
				{
					v.Clear();
					for (int i=begin; i<=end; i++)
						v.Add(pts[i]);
					result=v.PointInPolygon2D(point, out distance, aperture, TransformMatrix);
					// The first part giving -2 or more decides; if none does, the last part's
					// result is returned.
					if (result>=-2 || c>=pts.Parts.Count-1)
						return result;
					else
					{
						c++;
						begin=pts.Parts[c]; end=(c<pts.Parts.Count-1)?pts.Parts[c+1]-1:pts.Count-1;
					}
				}
			}
			return result;
		}
        /// <summary>
        /// Loads from a reader.
        /// </summary>
        /// <param name="reader">Reader.</param>
        public override void LoadFromStream(System.IO.BinaryReader reader)
		{
			// Brush data follows the base data, in the order SaveToStream writes it; changing
			// either side's order breaks reading.
			base.LoadFromStream(reader);
			this.BrushStyle.LoadFromStream(reader);
		}
        /// <summary>
        /// Saves to a writer.
        /// </summary>
        /// <param name="writer">Writer.</param>
        public override void SaveToStream(System.IO.BinaryWriter writer)
		{
			base.SaveToStream(writer);
			this.BrushStyle.SaveToStream(writer);
		}

		#region Contains methods

		public override bool FullyContains(Shape shape)
		{
			double d=0.0;
			// Each point must give -2 against at least one ring of this shape, tested with the
			// identity matrix.
			if (CheckIsOnePoint(shape))
			{
				List<Vector> l1=Globals.GetListOfVectors((Shape)this);
				int c=0;
				d=0.0;
                for (int j = 0; j < shape.Points.Count; j++)
                {
                    for (int i = 0; i < l1.Count; i++)
                        if (l1[i].PointInPolygon2D(shape.Points[j], out d, Globals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D) == -2)
                        {
                            c++;
                            break;
                        }
                }
				return c==shape.Points.Count;
			}

			if (shape.Points.Count>1)
			{
				// For an open shape, any crossing of the outlines fails at once; then every vertex
				// must give -2.
				if (!shape.IsClosed())
				{
					if (Points.Parts.Count<2 && shape.Points.Parts.Count<2)
					{
						if (Globals.VectIntersect(this.DrawPoints, shape.DrawPoints, null, true, false))
						{
							return false;
						}
						else
						{
							int c=0, j;
							for (j=0; j<shape.DrawPoints.Count; j++)
								if (this.DrawPoints.PointInPolygon2D(shape.DrawPoints[j], out d, Globals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D)==-2) c++;
							return c==shape.DrawPoints.Count;
						}
					}
					else
					{
						// Every ring pair is checked for crossings, then each vertex of the
						// other's rings must give -2 in some ring; n is their total.
						List<Vector> l1=Globals.GetListOfVectors((Shape)this);
						List<Vector> l2=Globals.GetListOfVectors(shape);
						for (int i=0; i<l1.Count; i++)
							for (int j=0; j<l2.Count; j++)
								if (Globals.VectIntersect(l1[i], l2[j], null, true, false))
								{
									return false;
								}
						int c=0, n=0;
						for (int j=0; j<l2.Count; j++)
						{
							Vector v=l2[j];
							n+=v.Count;
							for (int k=0; k<v.Count; k++)
							{
								for (int i=0; i<l1.Count; i++)
									if (l1[i].PointInPolygon2D(v[k], out d, Globals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D)==-2)
									{
										c++;
										break;
									}
							}
						}
						return c==n;
					}
				}
				else
				{
					// For a closed shape, each part of the other is compared with each part of
					// this one.
					Vector pts1=((Points.Parts.Count<2)?DrawPoints:Points);
					Vector pts2=((shape.Points.Parts.Count<2)?shape.DrawPoints:shape.Points);
					int parts1=pts1.Parts.Count,parts2;
					int count,begin,end,k;
					int c=0;
					int j;
					count=0;
					if (parts1<2)
					{
						begin=0; end=pts1.Count-1;
					}
					else
					{
						begin=pts1.Parts[0]; end=pts1.Parts[1]-1;
					}
					Vector v1=new Vector(pts1.Count), v2=new Vector(pts2.Count);
					Vector two=new Vector(2);
					two.Add(PointReal.Invalid);
					two.Add(PointReal.Invalid);
					while (true)
					{
						v1.Clear();
						for (j=begin; j<=end; j++) v1.Add(pts1[j]);
						double eps=1e-8;
						parts2=pts2.Parts.Count;
						int begin2, end2;
						k=0;
						if (parts2<2)
						{
							begin2=0; end2=pts2.Count-1;
						}
						else
						{
							begin2=pts2.Parts[0]; end2=pts2.Parts[1]-1;
						}
						while (true)
						{
							v2.Clear();										
							for (j=begin2; j<=end2; j++) v2.Add(pts2[j]);

							int t=0;
							for (int w=0; w<v2.Count; w++)
								if (v1.VertLineMethodPointInPolygon2D(v2[w], out d, eps)>=-2)
								{
									t++;
								}

							// A part of the other counts in c when all its vertices give -2 or
							// more and either the outlines do not cross or no single edge of it
							// crosses v1.
							if (t==v2.Count)
							{
								
								if (!Globals.VectIntersect(v1, v2, null, true, false)) // must be not intersect each other!!!
								{
									c++;
								}
								else
								{
									bool fl=false;
									for (int w=0; w<v2.Count-1; w++)
									{
										two[0]=v2[w]; two[1]=v2[w+1];
										if (Globals.VectIntersect(v1, two, null, true, false))
										{
											fl=true;
											break;
										}
									}
									if (!fl) c++;
								}
							}

							if (parts2<2) break;
							else
							{
								k++;
								if (k >=parts2) break;
								else
								{
									begin2=pts2.Parts[k]; end2=(k<parts2-1)?pts2.Parts[k+1]-1:pts2.Count-1;
								}
							}
						}
						// c is not reset between parts of this shape; success needs it to equal 1
						// for a single-part shape, else the other's part count.
						if (c>0)
						{
							if (parts2<2)
							{
								if (c==1) return true;
							}
							else
								if (c==parts2) return true;
						}
							
						if (parts1<2 || count>=parts1-1)	break;
						else
						{
							count++;
							begin=pts1.Parts[count]; end=(count<parts1-1)?pts1.Parts[count+1]-1:pts1.Count-1;
						}
					}
					return (parts2<2)?c==1:c==parts2;
				}
			}
			return false;
		}

		public override bool Contains(Shape shape)
		{
			return IntersectShape(shape) // they are intersecting....
				|| FullyContains(shape); // or the other is fully inside me
		}

		public override bool Intersects(Shape shape)
		{
			return IntersectShape(shape);
		}

		public override bool ContainsCentroid(Shape shape)
		{
			double X, Y;
			shape.Centroid(out X, out Y);
			double distance;
			// Only the centroid is tested, with zero aperture, so the rest of the shape may lie
			// outside.
			return DrawPoints.PointInPolygon2D(new PointReal(X, Y), out distance, 0, TransformMatrix) >= Globals.PICKED_INTERIOR;
		}

		public override bool Outside(Shape shape)
		{
			// True whenever the other shape does not fully contain this one, overlaps included.
			return !shape.FullyContains(this); // not just the same thing btw
		}

		public override bool FullyOutside(Shape shape)
		{
			// Stricter than Outside: any crossing of the outlines also makes it false.
			return !IntersectShape(shape) && !shape.FullyContains(this);
		}

		#endregion
    }
}
