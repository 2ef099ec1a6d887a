/*
 * Models an open polyline whose segments can be straight, three-node arcs or cubic Bézier curves.
 * Points holds the nodes, ArcsStartIndex lists the node where each arc through nodes n, n+1 and
 * n+2 begins, and BezierList holds two control points for each curved segment. UpdateBounds
 * flattens all of this into _DrawVector, which GetDrawPoints serves instead of the raw nodes, so
 * it has to run after nodes or curve lists change; both loaders call it at the end. Node, move and
 * rotate edits carry the Bézier handles along, and AdjustBezierControlPoint keeps adjoining curves
 * tangent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace SolleVik.Core
{
	public class PolylineShape : OpenedShape
	{
        #region Members

        /// <summary>
        /// Flattened outline with arcs and curves expanded; it is null while the shape has neither,
        /// so the nodes are drawn as they are.
        /// </summary>
        Vector _DrawVector;
		/// <summary>
		/// Node indices where arcs begin, kept sorted by AddArcStart so UpdateBounds can walk them
		/// in step with the nodes.
		/// </summary>
		IntegerList _ArcsStartIndex = new IntegerList();
		/// <summary>
		/// One entry per curved segment, keyed by the segment's start node index; AddCurve sorts it
		/// for the same walk.
		/// </summary>
		BezierPointList _BezierList = new BezierPointList();


        #endregion

        #region Constructors

        public PolylineShape() : this(2)
        {
        }

        public PolylineShape(int numpts) : base(numpts, true)
		{
        }

        public PolylineShape(PointReal[] pts) : base(pts, true)
        {
		}

        public PolylineShape(Vector vector) : base(vector, true)
        {
        }

        public PolylineShape(Shape p) : base(p.DrawPoints, true)
        {
        }

        #endregion

        #region Virtual Methods

        protected override int GetTypeID()
        {
			return 3;
        }

        protected override Vector GetDrawPoints()
		{
			return (_DrawVector != null ? _DrawVector : Points);
        }

        #endregion

        #region Serialize Methods

        public override void LoadFromStream(BinaryReader r)
        {
			base.LoadFromStream(r);

			// Cleared first so a reload replaces any existing arcs and curves instead of appending
			// to them.
			ArcsStartIndex.Clear();
			BezierList.Clear();

			int i, j, n;
			BezierPoint bz;
			// Stream layout after the base data is a flag and, only when it is set, the arc count
			// with that many ints, then the Bézier count with that many serialized BezierPoints.
			bool containsarcs = r.ReadBoolean();

			if (containsarcs)
            {
				n = r.ReadInt32();
				if (n > 0)
                {
					// Capacity is capped by the bytes left in the stream, so a count larger than
					// the data can hold does not preallocate a huge list.
					ArcsStartIndex.Capacity = BoundedCapacity(r, n, sizeof(int));
					for (i = 1; i <= n; i++)
                    {
						j = r.ReadInt32();
						ArcsStartIndex.Add(j);
                    }
                }

				n = r.ReadInt32();
				if (n > 0)
                {
					// One byte per item is used as the lower bound, because BezierPoint's
					// serialized size is not fixed here.
					BezierList.Capacity = BoundedCapacity(r, n, 1);
					for (i = 1; i <= n; i++)
                    {
						bz = new BezierPoint();
						bz.LoadFromStream(r);
						BezierList.Add(bz);
                    }
                }
            }

			UpdateBounds();
        }

        /// <summary>
        /// Caps a preallocation by what the remaining stream could hold: with 40 bytes left, 4-byte
        /// items and a count of 1000, it returns 10. A stream that cannot seek gives 0, and the
        /// list then grows as items are added; a position past the end also gives 0 through
        /// Math.Max.
        /// </summary>
        private static int BoundedCapacity(BinaryReader r, int count, int minItemSize)
        {
			Stream s = r.BaseStream;
			if (!s.CanSeek) return 0;
			long available = (s.Length - s.Position) / minItemSize;
			return (int)Math.Min((long)count, Math.Max(0L, available));
        }

        public override void LoadFromXml(XmlReader reader)
        {
			base.LoadFromXml(reader);

			while (reader.Read())
            {
				// Stops at the closing PlineInfo tag written by SaveToXml, matched ignoring case.
				if((reader.NodeType == XmlNodeType.EndElement) && (String.Compare("PlineInfo", reader.LocalName, true) == 0))
					break;

				if(reader.NodeType == XmlNodeType.Element)
                {
					// An empty element is skipped, which leaves that list as it is.
					if (String.Compare(reader.LocalName, "ArcsStartIndex", true) == 0)
						{ if (!reader.IsEmptyElement) ArcsStartIndex.LoadFromXml(reader, "ArcsStartIndex"); }
					else if (String.Compare(reader.LocalName, "BezierList", true) == 0)
						{ if (!reader.IsEmptyElement) BezierList.LoadFromXml(reader, "BezierList"); }
				}
			}

			UpdateBounds();
        }

        public override void SaveToXml(XmlWriter writer)
        {
			base.SaveToXml(writer);

			writer.WriteStartElement("PlineInfo");
			
			ArcsStartIndex.SaveToXml(writer, "ArcsStartIndex");
			BezierList.SaveToXml(writer, "BezierList");

			writer.WriteEndElement();
        }

        public override void SaveToStream(BinaryWriter w)
        {
			base.SaveToStream(w);

			int i, j, n;
			BezierPoint bz;
			// The flag is set when either list has entries; e.g. one arc at node 2 and no curves
			// writes true, 1, 2, 0.
			bool containsarcs = ContainsArcs() || ContainsBeziers();
			w.Write(containsarcs);
			if (containsarcs)
            {
				n = ArcsStartIndex.Count;
				w.Write(n);
				if (n > 0)
					for (i = 0; i <= n - 1; i++)
                    {
						j = ArcsStartIndex[i];
						w.Write(j);
					}

				n = BezierList.Count;
				w.Write(n);
				if (n > 0)
					for (i = 0; i <= n - 1; i++)
                    {
						bz = BezierList[i];
						bz.SaveToStream(w);
					}
            }
        }

        #endregion

        #region Control Points

        public override Vector GetControlPoints()
		{
			Vector ctrlPts = base.GetControlPoints();

			if (ContainsBeziers())
            {
				for (int i = 0; i < BezierList.Count; i++)
					for (int j = 0; j <= 1; j++)
						ctrlPts.Add(BezierList[i].ControlPoints[j]);
            }

			return ctrlPts;
        }

        public override ControlPointType GetControlPointType(int Index)
        {
			// Indices past Points.Count + 1 are the Bézier handles appended by GetControlPoints,
			// two per curve in list order.
			if (Index > Points.Count + 1)
				return ControlPointType.Bezier;
			else
				return base.GetControlPointType(Index);
        }

        public override void UpdateControlPoint(int Index, PointReal Value)
        {
			// EndUpdate sits in finally so the point list leaves update mode even if an edit
			// throws.
			Points.BeginUpdate();
			try
			{
				MatrixReal matrix;
				PointReal pt1, pt2;
				double ang1, ang2;
				int i, j, sg;
				BezierPoint bz;

				switch (GetControlPointType(Index))
				{
					case ControlPointType.Node:
						//handle beziers:
						if (ContainsBeziers())
						{
							// Shifts the handles attached to the moved node by the same offset, so
							// their curves keep their shape. These are the first handle of the
							// curve that starts there and the second handle of the curve that ends
							// there.
							matrix = MatrixReal.Translate2D(Value.X - Points[Index].X, Value.Y - Points[Index].Y);
							for (i = 0; i < BezierList.Count; i++)
							{
								if (Index == BezierList[i].Index)
								{
									bz = BezierList[i];
									bz.ControlPoints[0] = MatrixReal.TransformPoint2D(bz.ControlPoints[0], matrix);
									BezierList[i] = bz;
								}
								if (Index == BezierList[i].Index + 1)
								{
									bz = BezierList[i];
									bz.ControlPoints[1] = MatrixReal.TransformPoint2D(bz.ControlPoints[1], matrix);
									BezierList[i] = bz;
								}
							}
						}
						Points[Index] = Value;
						break;
					case ControlPointType.Move:
						MoveAndRotateControlPts(out pt1, out pt2);
						// Moves the whole shape so the handle pt1 lands on Value, carrying every
						// node and Bézier handle by the same offset.
						matrix = MatrixReal.Translate2D(Value.X - pt1.X, Value.Y - pt1.Y);
						for (i = 0; i < Points.Count; i++) Points[i] = MatrixReal.TransformPoint2D(Points[i], matrix);
						if (ContainsBeziers())
						{
							for (i = 0; i < BezierList.Count; i++)
							{
								bz = BezierList[i];
								for (j = 0; j <= 1; j++)
									bz.ControlPoints[j] = MatrixReal.TransformPoint2D(bz.ControlPoints[j], matrix);
								BezierList[i] = bz;
							}
						}
						break;
					case ControlPointType.Rotate:
						MoveAndRotateControlPts(out pt1, out pt2); //pt1 = index 0
						ang1 = Globals.Angle2D(pt2, pt1);
						ang2 = Globals.Angle2D(Value, pt1);
						// Turns everything about pt1 by the change in direction between pt1-to-pt2
						// and pt1-to-Value.
						matrix = MatrixReal.Rotate2D(ang2 - ang1, pt1);
						for (i = 0; i < Points.Count; i++) Points[i] = MatrixReal.TransformPoint2D(Points[i], matrix);
						if (ContainsBeziers())
						{
							for (i = 0; i < BezierList.Count; i++)
							{
								bz = BezierList[i];
								for (j = 0; j <= 1; j++)
									bz.ControlPoints[j] = MatrixReal.TransformPoint2D(bz.ControlPoints[j], matrix);
								BezierList[i] = bz;
							}
						}
						break;
					case ControlPointType.Bezier:
						if (ContainsBeziers() && Index > Points.Count + 1)
						{
							// Maps the index back to a curve and a handle: with 4 nodes, index 9
							// is 3 past the first handle index 6, which gives curve 1 and handle
							// 1.
							j = (Index - (Points.Count + 2)) / 2;
							sg = (Index - (Points.Count + 2)) % 2;
							AdjustBezierControlPoint(j, sg, Value);
						}
						break;
				}
			}
			finally { Points.EndUpdate(); }
        }

        #endregion

        #region Others

        public override Boolean ContainsValidInfo()
        {
			// At least two nodes are needed for one drawable segment.
			return Points.Count > 1;
        }

        public override void UpdateBounds()
        {
			if (Points == null) return;

			int i, j, e, n;
			Shape tempshp;
			Boolean arcs = ContainsArcs(), bezier = ContainsBeziers();

			//if there's more than one part, arcs or beziers not supported:
			if ((!arcs  &&  !bezier)  ||  (Points.Parts.Count > 1))
            {
				if (_DrawVector != null) _DrawVector = null;
				// This also drops any arcs or curves once the nodes form more than one part.
				ArcsStartIndex.Clear();
				BezierList.Clear();
            }
			else
            {
				// A non-positive setting is replaced by 50 in the shared preferences, not just for
				// this call.
				if (!(Globals.Preferences.SegmentCurvePoints > 0))
					Globals.Preferences.SegmentCurvePoints = 50;

				Boolean isarcs, isbezier;
				n = 0;

				if (_DrawVector == null)
                {
					if (arcs) n = ArcsStartIndex.Count * Globals.Preferences.ArcSegs;
					if (bezier) n += BezierList.Count * Globals.Preferences.SegmentCurvePoints;
					// Capacity estimate is the nodes plus ArcSegs per arc plus SegmentCurvePoints
					// per curve; e.g. 6 nodes, one arc with ArcSegs 20 and one curve with 50 give
					// 76.
					_DrawVector = new Vector(Points.Count + n);
                }
				else _DrawVector.Clear();

				//construct the internal points:
				i = 0;
				j = 0;
				e = 0;
				// i walks the nodes while j and e point at the next unused arc and curve; an arc
				// that starts at the same node as a curve wins.
				while (i < Points.Count)
				{
					isarcs = false;
					isbezier = false;
					//is this the start of an arc:
					if (arcs && j < ArcsStartIndex.Count && i == ArcsStartIndex[j])
						isarcs = true;
					else if (bezier && e < BezierList.Count && i == BezierList[e].Index)
						isbezier = true;

					if (isarcs)
					{
						// An arc needs nodes i to i+2; a start too close to the end falls to the
						// else branch, and the node is added as a plain point.
						if (j < ArcsStartIndex.Count && i == ArcsStartIndex[j] && i < Points.Count - 2)
						{
							n = ArcsStartIndex[j];
							tempshp = new ArcShape(Points[n], Points[n + 1], Points[n + 2]);
							tempshp.UpdateBounds();

							for (int k = 0; k < tempshp.DrawPoints.Count; k++)
								_DrawVector.Add(tempshp.DrawPoints[k]);

							// If another arc or a curve starts at i+2, the walk stops on that
							// shared node so it begins the next segment; otherwise it moves past
							// the arc's end node. With arcs at 0 and 2 over 6 nodes this draws arc
							// 0-2, then arc 2-4, then node 5 as a plain point.
							j++;
							//next arc ?
							if ((j < ArcsStartIndex.Count && ArcsStartIndex[j] == i + 2) || (bezier && e < BezierList.Count && BezierList[e].Index == i + 2))
								i = i + 2;
							else
								i = i + 3;
						}
						else
						{
							_DrawVector.Add(Points[i]);
							i++;
						}
					}
					else if (isbezier)
					{
						if (e < BezierList.Count && i == BezierList[e].Index && i < Points.Count - 1)
						{
							n = BezierList[e].Index;
							// Appends the cubic curve from node n through both handles to node
							// n+1; i then moves to n+1, which either starts the next curve or is
							// added plainly.
							Globals.Bezier(_DrawVector,
								Points[n],
								BezierList[e].ControlPoints[0],
								BezierList[e].ControlPoints[1],
								Points[n + 1]);
							e++;
							i++;
						}
						else
						{
							_DrawVector.Add(Points[i]);
							i++;
						}
					}
					else
					{
						_DrawVector.Add(Points[i]);
						i++;
					}
				}
			}

			// Bounds come from the drawn outline, mapped through TransformMatrix when one is set.
			Bounds = TransformMatrix == null ? DrawPoints.Bounds : MatrixReal.TransformBoundingBox2D(DrawPoints.Bounds, TransformMatrix);
        }
        
        public override void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode)
        {
			// For a printer, the flattened outline is discarded and rebuilt from the nodes before
			// drawing.
			if (grapher.IsPrinter)
			{
				if (_DrawVector != null) _DrawVector = null;
				UpdateBounds();
			}

			base.Draw(grapher, graphics, clipArea, mode);

			// While rubber-banding, dotted guide lines join each curve's end nodes to their
			// handles.
			if ((mode == DrawMode.RubberPen) && ContainsBeziers() && (Points.Count > 1))
            {
				Shape vark = new PolylineShape(BezierList.Count * 2);
				for (int i = 0; i < BezierList.Count; i++)
                {
					int bindex = BezierList[i].Index;
					// Curves whose start index has no following node are skipped, so Points[bindex
					// + 1] stays in range.
					if (bindex < 0 || bindex >= Points.Count - 1)
						continue;

					//it is assumed that each indexed bezier point will not be directly next to another bezier (i.e., has no tangent point w/another bezier):
					for (int j = 0; j <= 1; j++)
					{
						// Each guide line is its own two-point part, so the four lines per curve
						// are not joined to each other.
						vark.Points.Parts.Add(vark.Points.Count);
						vark.Points.Add(Points[bindex + j]);
						vark.Points.Add(BezierList[i].ControlPoints[j]);
					}
                }

				vark.PenStyle.CopyFrom(this.PenStyle);
				vark.PenStyle.Style = LineStyle.UseDashStyle;
				vark.PenStyle.DashStyle = DashStyle.Dot;

				vark.Draw(grapher, graphics, clipArea, mode);
            }
        }

        /// <summary>
        /// Bézier handles are mapped through TransformMatrix here, before base.ApplyTransform runs.
        /// </summary>
        public override void ApplyTransform()
        {
			//null transform, just update bezier points:
			if (ContainsBeziers())
				for (int i = 0; i < BezierList.Count; i++)
                {
					BezierPoint bz = BezierList[i];
					for (int j = 0; j <= 1; j++)
						bz.ControlPoints[j] = MatrixReal.TransformPoint2D(bz.ControlPoints[j], TransformMatrix);
					BezierList[i] = bz;
                }

			base.ApplyTransform();
        }
        #endregion

        #region Properties

        public IntegerList ArcsStartIndex
        {
			get { return _ArcsStartIndex; }
        }

        public BezierPointList BezierList
        {
			get { return _BezierList; }
        }

        public Boolean ContainsArcs()
        {
			return ArcsStartIndex.Count > 0;
        }

        public Boolean ContainsBeziers()
        {
			return BezierList.Count > 0;
        }
        #endregion

        #region Methods

        /// <summary>Adds an arc to the shape - the index is the start index for the arc, end is automatically +2 from start</summary>
        public Boolean AddArcStart(int Index)
        {
			// An arc spans three nodes, so its start must be 0 to Count - 3; with 5 nodes that is
			// 0, 1 or 2.
			if (Index < 0 || Index > Points.Count - 3)
				return false;
			else
            {
				//can't have a bezier and ark pt at same location:
				if (ContainsBeziers() && (BezierList.IndexOfSegment(Index) >= 0))
					BezierList.RemoveAt(BezierList.IndexOfSegment(Index));

				if (ArcsStartIndex.IndexOfValue(Index) >= 0)
					ArcsStartIndex[ArcsStartIndex.IndexOfValue(Index)] = Index;
				else
					ArcsStartIndex.Add(Index);

				// Sorting keeps the order that UpdateBounds relies on when it matches arc starts
				// against the node walk.
				ArcsStartIndex.Sort();
				return true;
            }
        }

        /// <summary>Heart of Bezier code: inserts the index and bezier control points into the bezier index, and the
		/// calls the tangent matching routine to adjust the tangents on either side of the curve</summary>
        public Boolean AddCurve(int Index)
        {
			BezierPoint newbx = new BezierPoint();

			// A curve spans one segment, so Index must be 0 to Count - 2.
			if (Index < 0 || Index > Points.Count - 2)
				return false;
			else
            {
				//can't have a bezier and ark pt at same location:
				if (ContainsArcs() && ArcsStartIndex.IndexOfValue(Index) >= 0)
					ArcsStartIndex.RemoveAt(ArcsStartIndex.IndexOfValue(Index));

				newbx.Index = Index;

				PointReal apt, bpt;
				apt = Points[Index];
				bpt = Points[Index + 1];
				double dist = Globals.Dist2D(apt, bpt);
				double ang = Globals.Angle2D(apt, bpt);

				// Handles start on the straight segment at a quarter and three quarters of its
				// length: nodes (0,0) and (8,0) give (2,0) and (6,0).
				bpt = new PointReal(apt.X + dist * 0.75 * Math.Cos(ang), apt.Y + dist * 0.75 * Math.Sin(ang));
				apt = new PointReal(apt.X + dist * 0.25 * Math.Cos(ang), apt.Y + dist * 0.25 * Math.Sin(ang));

				newbx.ControlPoints[0] = apt;
				newbx.ControlPoints[1] = bpt;
				newbx.TangentType = BezierTangentType.Tangent;

				// An existing curve on this segment is replaced, which keeps one entry per
				// segment.
				if (BezierList.IndexOfSegment(Index) >= 0)
					BezierList[BezierList.IndexOfSegment(Index)] = newbx;
				else
					BezierList.Add(newbx);

				BezierList.Sort();

				//offset the curve so it's not a straight line:
				ang = (double)(10 * 3.1415926535897931 / 180.0);
				// The angle is 10 degrees in radians, about 0.1745; its sign follows
				// RotatesClockWise, so the side the curve bows toward depends on the shape's
				// winding.
				if (RotatesClockWise()) ang = -ang;

				// Turns the first handle about the start node and the second about the end node,
				// in opposite directions.
				newbx.ControlPoints[0] = MatrixReal.TransformPoint2D(newbx.ControlPoints[0], MatrixReal.Rotate2D(-ang, Points[Index]));
				newbx.ControlPoints[1] = MatrixReal.TransformPoint2D(newbx.ControlPoints[1], MatrixReal.Rotate2D(ang, Points[Index + 1]));

				//Go through and update the tangents:
				int indx = BezierList.IndexOfSegment(Index);
				// Each rotated handle goes through AdjustBezierControlPoint, which stores it and
				// realigns neighbouring curves that use Tangent joins.
				for (int j = 0; j <= 1; j++)
					AdjustBezierControlPoint(indx, j, newbx.ControlPoints[j]);

				return true;
            }
        }

        /// <summary>All segments become bezier curves, w/program-defined tangents</summary>
        public void AllToCurve()
        {
			// Segments that already have a curve keep it. Every other segment gets one, including
			// segments that start an arc, which AddCurve removes.
			for (int i = 0; i < Points.Count - 1; i++)
				if (BezierList.IndexOfSegment(i) < 0) AddCurve(i);
        }

        /// <summary>All segments become linear </summary>
        public void AllToLinear()
        {
			if (ContainsBeziers()) BezierList.Clear();
			if (ContainsArcs()) ArcsStartIndex.Clear();
		}

        /// <summary>Updates the bezier tangents such that the two adjoining lines are always tangent to the curve:
		/// beziers whose tangent type is not Tangent don't get updated.</summary>
		public void AdjustBezierControlPoint(int numbp, int numControl, PointReal value)
        {
			PointReal opt;
			double ang, newAng, dist;
			int bindex, bindex2;
			// numbp is a position in BezierList, not a node index; numControl 0 means the start
			// handle, and any other value means the end handle.
			BezierPoint newbz = BezierList[numbp];
			BezierPoint outbz;

			if (numControl == 0)
            {
				bindex = BezierList[numbp].Index;
				// This is the rotation the start handle undergoes around its node; it is applied
				// next to the previous curve's end handle.
				ang = Globals.Angle2D(Points[bindex], value) - Globals.Angle2D(Points[bindex], newbz.ControlPoints[0]);
				newbz.ControlPoints[0] = value;

				//update previous bezier, if there is one:
				if (bindex > 0 && BezierList.IndexOfSegment(bindex - 1) >= 0 &&
					BezierList[BezierList.IndexOfSegment(bindex - 1)].TangentType == BezierTangentType.Tangent)
                {
					bindex2 = BezierList.IndexOfSegment(bindex - 1);
					if (bindex2 >= 0)
					{
						outbz = BezierList[bindex2];
						outbz.ControlPoints[1] = MatrixReal.TransformPoint2D(outbz.ControlPoints[1], MatrixReal.Rotate2D(ang, Points[bindex]));
						// newAng is the direction from the new handle through the node; the
						// previous curve's end handle must lie along it for a smooth join.
						newAng = Globals.Angle2D(newbz.ControlPoints[0], Points[bindex]);
						if (Math.Abs(Globals.Angle2D(newbz.ControlPoints[0], outbz.ControlPoints[1]) - newAng) > 0.000000001)
                        {
							dist = Globals.Dist2D(Points[bindex], outbz.ControlPoints[1]);
							// If rotation left that handle off the line by more than 1e-9, it is
							// put on the line at its existing distance: new handle (2,0), node
							// (0,0) and distance 3 give (-3,0).
							outbz.ControlPoints[1] = new PointReal(Points[bindex].X + dist * Math.Cos(newAng), Points[bindex].Y + dist * Math.Sin(newAng));
						}
						BezierList[bindex2] = outbz;
					}
				}
            }
			else
            {
				opt = newbz.ControlPoints[1];
				newbz.ControlPoints[1] = value;

				bindex = BezierList[numbp].Index;
				//update next bezier if there is one:
				if (bindex < Points.Count - 1)
                {
					bindex2 = BezierList.IndexOfSegment(bindex + 1);
					// As in the start case, this side checks the tangent type of the neighbouring
					// curve, here the following one.
					if (bindex2 >= 0 && BezierList[bindex2].TangentType == BezierTangentType.Tangent)
                    {
						// Same as the start case, mirrored about the end node Points[bindex + 1]
						// and the next curve's start handle.
						ang = Globals.Angle2D(Points[bindex + 1], value) - Globals.Angle2D(Points[bindex + 1], opt);
						outbz = BezierList[bindex2];
						outbz.ControlPoints[0] = MatrixReal.TransformPoint2D(outbz.ControlPoints[0], MatrixReal.Rotate2D(ang, Points[bindex + 1]));
						newAng = Globals.Angle2D(newbz.ControlPoints[1], Points[bindex + 1]);
						if (Math.Abs(Globals.Angle2D(newbz.ControlPoints[1], outbz.ControlPoints[0]) - newAng) > 0.000000001)
                        {
							dist = Globals.Dist2D(Points[bindex + 1], outbz.ControlPoints[0]);
							outbz.ControlPoints[0] = new PointReal(Points[bindex + 1].X + dist * Math.Cos(newAng), Points[bindex + 1].Y + dist * Math.Sin(newAng));
						}
						BezierList[bindex2] = outbz;
                    }
                }
            }
			BezierList[numbp] = newbz;
        }
        #endregion
    }
}
