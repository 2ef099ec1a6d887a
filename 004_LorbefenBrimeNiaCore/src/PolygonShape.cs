/*
 * Extends a closed polygon so that single segments can be drawn as circular arcs through three
 * vertices or as cubic Bezier curves with two handles. Arc starts and curve entries live in sorted
 * lists. UpdateBounds walks the vertices once and flattens them into a cached outline, which
 * GetDrawPoints returns in place of the raw points. The edit methods keep handles attached to
 * their vertices and keep tangent-type neighbours aligned, and the binary form appends both lists
 * after the base shape data.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using System.Data.SqlTypes;

namespace Lorbefen.BrimeNia.Core
{
	public class PolygonShape : ClosedShape
	{
		/// <summary>
		/// Sorted vertex indexes where an arc begins; each arc uses that vertex and the next two.
		/// </summary>
		private IntegerList _ArcsStartIndex = new IntegerList();
		/// <summary>
		/// Each entry's Index is a segment's start vertex; ControlPoints[0] is the handle leaving
		/// that vertex, and ControlPoints[1] is the handle entering the next vertex.
		/// </summary>
		private BezierPointList _BezierList = new BezierPointList();
		/// <summary>
		/// Holds the flattened outline built by UpdateBounds; it is null while the polygon has no
		/// arcs or curves.
		/// </summary>
		private Vector _DrawVector;

        public IntegerList ArcsStartIndex
		{
            get { return _ArcsStartIndex; }
		}

		public BezierPointList BezierList
		{
			get {return _BezierList;}
		}

		public PolygonShape(int NumPts) : base(NumPts,true)
		{
		}

		public PolygonShape(PointReal[] Pts) : base(Pts,true)
        {
		}

		public PolygonShape(Vector v) : base(v.Count,true)
		{
            Points.CopyFrom(v);
		}

        public PolygonShape(BaseShape p) : base(p.DrawPoints.Count, true)
		{
			Points.CopyFrom(p.DrawPoints);
		}

        protected override Vector GetDrawPoints()
		{				 
			return _DrawVector == null ? Points : _DrawVector;
		}

		public override void LoadFromStream(BinaryReader r)
		{
			base.LoadFromStream(r);
			ArcsStartIndex.Clear();
			BezierList.Clear();

			int i, value2, value3 ;
			// After the base data the stream holds a flag, then an int count of arc starts and
			// that many ints, then an int count of curves and that many serialized entries; the
			// counts are present only when the flag is true.
			bool contieneEspeciales = r.ReadBoolean();
			if(!contieneEspeciales)
			{
				UpdateBounds(null);
				return;
			}

			value3 = r.ReadInt32();
			if(value3 > 0) 
			{
				// Capacity is capped by the bytes left in the stream, so a huge count cannot force
				// a huge allocation up front; the loop still reads the full count.
				ArcsStartIndex.Capacity = BoundedCapacity(r, value3, sizeof(int)); 
				for(i = 1; i <= value3; i++)
				{                                            
					value2 = r.ReadInt32();
					ArcsStartIndex.Add(value2);
				}
			}

			value3 = r.ReadInt32();
			if(value3 > 0) 
			{
				BezierList.Capacity = BoundedCapacity(r, value3, 1); 

				for(i = 1; i <= value3; i++)
				{                                            
					BezierPoint node = new BezierPoint();
					node.LoadFromStream(r);
					BezierList.Add(node);
				}
			}

            UpdateBounds(null);
		}

		/// <summary>
		/// Returns the largest number of items of at least minItemSize bytes that could still fit
		/// in the stream, never more than count. Example: count 1,000,000 with 40 bytes left and
		/// size 4 gives 10. It returns 0 for a stream that cannot seek, and the list then grows as
		/// it reads.
		/// </summary>
		private static int BoundedCapacity(BinaryReader r, int count, int minItemSize)
		{
			Stream s = r.BaseStream;
			if (!s.CanSeek) return 0;
			// Max guards against a position past the end, which would otherwise give a negative
			// capacity.
			long remaining = Math.Max(0L, s.Length - s.Position);
			return (int)Math.Min((long)count, remaining / minItemSize);
		}

		public override void SaveToStream(BinaryWriter w)
		{
			base.SaveToStream(w);

			int i, value1, value2;
			
            // Must write in the same order that LoadFromStream reads, with the flag first.
            bool containsEspeciales = ContainsArcs() || ContainsBeziers();
			w.Write(containsEspeciales);
            if (!containsEspeciales) return;

			value2 = ArcsStartIndex.Count;
			w.Write(value2);
            if (value2 > 0)
            {
				for(i = 0; i < ArcsStartIndex.Count; i++)
				{                                            
					value1 = ArcsStartIndex[i];
					w.Write(value1);
                }
			}
		
			value2 = BezierList.Count;
			w.Write(value2);
			if(value2 > 0)
			{
				for(i = 0; i < BezierList.Count; i++)
				{                                            
					BezierPoint node = BezierList[i];
					node.SaveToStream(w);
				}
			}
		}

		/// <summary>
		/// Handles follow the base control points, two per curve in list order; GetControlPointType
		/// and UpdateControlPoint rely on this numbering.
		/// </summary>
		public override Vector GetControlPoints(Grapher grapher)
		{

			Vector tmpControlPoints = base.GetControlPoints(grapher);

			if(ContainsBeziers()) 
			{
				for(int i = 0; i < BezierList.Count; i++)
				{ 
					for (int j = 0; j <= 1; j++) 
					{
						tmpControlPoints.Add(BezierList[i].ControlPoints[j]);
					}
				}
			}

			return tmpControlPoints;
		}

        public override ControlPointType GetControlPointType(int index)
		{
			// Indexes from Points.Count + 2 upward are curve handles; lower indexes go to the
			// base.
			return index > Points.Count + 1 ? ControlPointType.Bezier : base.GetControlPointType(index);
		}

        public override void UpdateControlPoint(Grapher grapher,int index, PointReal Value)
		{
			// The finally block ends the update even if a transform throws.
			Points.BeginUpdate();

			try 
			{
				switch(GetControlPointType(index))
				{
					case ControlPointType.Node:
						bool b;
						MatrixReal A;
                        MatrixReal B;
                        PointReal C;
                        BezierPoint node;

                        PointReal TT;
						double d;
						double R;
                        int i, j, n;

						if(ContainsBeziers()) 
						{
							// The offset is taken before the vertex is overwritten, so each handle
							// attached to the vertex moves by the same amount: the first handle of
							// the curve starting here and the second handle of the curve ending
							// here.
							A = Globals.Translate2D(Value.X - Points[index].X,Value.Y - Points[index].Y);

							for(i = 0; i < BezierList.Count; i++)
							{                                            
								if(index == BezierList[i].Index) 
								{
									BezierPoint node1 = BezierList[i];
									node1.ControlPoints[0] = Globals.TransformPoint2D(node1.ControlPoints[0],A);
									BezierList[i] = node1;
								}

								if(index == BezierList[i].Index + 1) 
								{
									BezierPoint node2 = BezierList[i];
									node2.ControlPoints[1] = Globals.TransformPoint2D(node2.ControlPoints[1],A);
									BezierList[i] = node2;
								}
							}
						}

						if(index == 0) 
						{
							// On a ring whose first and last points coincide, moving either end
							// also moves the other, so the outline stays closed.
							b = Globals.EqualPoint2D(Points[0],Points[Points.Count - 1]);

							Points[0] = Value;
							if(b) Points[Points.Count - 1] = Value;
						}
						else if(index == Points.Count - 1)
						{
							b = Globals.EqualPoint2D(Points[0],Points[Points.Count - 1]);

							Points[Points.Count - 1] = Value;
							if(b) Points[0] = Value;
						}
						else if(index > 0 && index < Points.Count - 1) Points[index] = Value;
						break;

					case ControlPointType.Move:
						// Every vertex and handle shifts by the offset from C, as returned by
						// MoveAndRotateControlPts, to the new value.
						MoveAndRotateControlPts(out C, out TT);
                        A = Globals.Translate2D(Value.X - C.X, Value.Y - C.Y);
						for(i = 0; i < Points.Count; i++) Points[i] = Globals.TransformPoint2D(Points[i],A);
				
						if(ContainsBeziers()) 
						{
							for(i = 0; i < BezierList.Count; i++)
							{                                            
                                node = BezierList[i];
								for (j = 0; j <= 1; j++) node.ControlPoints[j] = Globals.TransformPoint2D(node.ControlPoints[j],A);
                                BezierList[i] = node;
							}
						}
						break;

					case ControlPointType.Rotate:
						MoveAndRotateControlPts(out C, out TT);

						// The turn is the angle of the new value about C minus the angle of TT
						// about C, so the shape turns around C by the angle the handle was
						// dragged.
						R = Globals.Angle2D(TT,C);
						d = Globals.Angle2D(Value,C);
						B = Globals.Rotate2D(d - R, C);
				
						for(i = 0; i < Points.Count; i++) Points[i] = Globals.TransformPoint2D(Points[i],B);
				
						if(ContainsBeziers()) 
						{
							for(i = 0; i < BezierList.Count; i++)
							{                                            
                                node = BezierList[i];
								for (j = 0; j <= 1; j++) node.ControlPoints[j] = Globals.TransformPoint2D(node.ControlPoints[j],B);
                                BezierList[i] = node;
							}
						}
						break;

					case ControlPointType.Bezier:
						if(ContainsBeziers() && index > Points.Count + 1) 
						{
							// An offset past the base numbering maps to curve n and handle m.
							// Example: 5 points and index 9 give offset 2, so n = 1 and m = 0, the
							// first handle of the second curve.
							n = (index - (Points.Count + 2)) / 2; 
							int m = (index - (Points.Count + 2)) % 2;
							
							AdjustBezierControlPoint(n,m,Value);
						}
						break;
				}
			} 
			finally 
			{
				Points.EndUpdate();
			}
		}

		public override bool ContainsValidInfo()
		{
			return Points.Count > 2;
		}
 
		public override void UpdateBounds(Grapher grapher)
		{
            if (Points == null) return;

			int index, numv, i, j, k;
            BaseShape shp;
            bool containsArcs = ContainsArcs();
            bool containsBeziers = ContainsBeziers();

			// With no arcs or curves, or with more than one part, the shape is drawn from raw
			// points; the lists are cleared here, so a multi-part polygon loses its arcs and
			// curves.
			if(!containsArcs && !containsBeziers || Points.Parts.Count > 1) 
			{
				if(_DrawVector != null) _DrawVector = null;
                ArcsStartIndex.Clear();
                BezierList.Clear();
                Bounds = TransformMatrix == null ? DrawPoints.Bounds : Globals.TransformBoundingBox2D(DrawPoints.Bounds, TransformMatrix);
			}
			else 
			{
				// A curve resolution of zero or less is replaced by 50 before it sizes the buffer.
				if(Globals.Preferences.SegmentCurvePoints <= 0) Globals.Preferences.SegmentCurvePoints = 50;

                bool contieneArc, contieneCurvaBezier;
                int tam = 0;

				if(_DrawVector == null) 
				{					
					// The capacity estimate is the vertices plus ArcSegs per arc plus
					// SegmentCurvePoints per curve; an existing buffer is cleared and reused
					// instead.
					if(containsArcs)  tam = ArcsStartIndex.Count * Globals.Preferences.ArcSegs;
					if(containsBeziers) tam += BezierList.Count * Globals.Preferences.SegmentCurvePoints;
					_DrawVector = new Vector(Points.Count + tam);
				}
				else _DrawVector.Clear();

				k = 0;
				index = 0;
				numv = 0;

				// Makes one pass with two cursors, numv over the arcs and index over the curves;
				// both lists are sorted, so each cursor only moves forward past entries behind k.
				// Example: with 5 points and an arc at 1, k = 0 adds a point, k = 1 adds the arc
				// through points 1 to 3 and jumps to 3, then points 3 and 4 are added.
				while(k < Points.Count)
				{
					contieneArc = false;
					contieneCurvaBezier = false;
					while (numv < ArcsStartIndex.Count && ArcsStartIndex[numv] < k) numv++;
					while (index < BezierList.Count && BezierList[index].Index < k) index++;


					// When an arc and a curve start at the same vertex, only the arc is drawn.
					if(containsArcs && numv < ArcsStartIndex.Count && k == ArcsStartIndex[numv])
						contieneArc = true;
					else if(containsBeziers && index < BezierList.Count && k == BezierList[index].Index)
						contieneCurvaBezier = true;

					if(contieneArc)
					{
						// An arc needs two more vertices after k; nearer the end, the vertex is
						// added as a plain point.
						if(numv < ArcsStartIndex.Count && k == ArcsStartIndex[numv] && k < Points.Count - 2)
						{
							i = ArcsStartIndex[numv];
							shp = new ArcShape(Points[i],Points[i+1],Points[i+2]);
                            shp.UpdateBounds(grapher);

							for(j = 0; j < shp.DrawPoints.Count; j++) _DrawVector.Add(shp.DrawPoints[j]);
							// An arc draws its first two points; its end point begins the next
							// segment.
							k += 2;
							numv++;			  
						}
						else
						{
							_DrawVector.Add(Points[k]); 
							k++;
						}
					}
					else if(contieneCurvaBezier) 
					{	                                            
						// A curve needs a following vertex; k advances by one so that the end
						// vertex is visited on the next pass.
						if(index < BezierList.Count && k == BezierList[index].Index && k < Points.Count - 1)
						{
							i = BezierList[index].Index;
							Globals.Bezier(_DrawVector,Points[i],BezierList[index].ControlPoints[0],BezierList[index].ControlPoints[1],Points[i+1]);
							k++;     
							index++;    
						}
						else
						{
							_DrawVector.Add(Points[k]); 
							k++;
						}
					}
					else
					{
						_DrawVector.Add(Points[k]);
						k++;
					}
				}

                Bounds = TransformMatrix == null ? DrawPoints.Bounds : Globals.TransformBoundingBox2D(DrawPoints.Bounds, TransformMatrix);

			}
		}

        public override void Draw(Grapher grapher,ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
		{
			// For printing, the outline is rebuilt with the printer's grapher instead of being
			// taken from the cache.
			if(grapher.IsPrinter) 
			{
                if(_DrawVector != null) _DrawVector = null;
                UpdateBounds(grapher);
			}
            base.Draw(grapher,ref bitmap, graphics,  clipArea, region, drawMode);

            // In rubber-pen mode the handles are drawn as guide lines, one two-point part per
            // handle, from its vertex to the handle; entries without an end vertex are skipped.
            if (drawMode == ShapeDrawMode.RubberPen && ContainsBeziers() && Points.Count > 1)
            {
				BaseShape pl = new PolylineShape(BezierList.Count * 2);
				int i, p1;
				
				for(i = 0; i < BezierList.Count; i++)
				{
					p1 = BezierList[i].Index;
                    if (p1 < 0 || p1 >= Points.Count - 1)
                    {
						continue;
					}
					else 
					{
						for (int j = 0; j <= 1; j++)
						{
							pl.Points.Parts.Add(pl.Points.Count);
							pl.Points.Add(Points[p1 + j]);
                            pl.Points.Add(BezierList[i].ControlPoints[j]);

						}
					}
				}
                pl.Draw(grapher,ref bitmap,graphics,clipArea,region,drawMode);
			}
		}

		public override void ApplyTransform(Grapher grapher)
		{
			// Handles are not stored in Points, so they get the same TransformMatrix here before
			// the base call.
			if(ContainsBeziers()) 
			{
				BezierPoint b;

				for(int i = 0; i < BezierList.Count; i++)
				{                                            
					b = BezierList[i];
					for (int j = 0; j <= 1; j++) b.ControlPoints[j] = Globals.TransformPoint2D(b.ControlPoints[j],TransformMatrix);
					BezierList[i] = b;
				}
			}

			base.ApplyTransform(grapher); 
		}
 
		public bool ContainsArcs()
		{
            return ArcsStartIndex.Count > 0;
		}
		 
		public bool ContainsBeziers()
		{
			return BezierList.Count > 0;
		}

        public void AddArcStart(int index)
        {
            // An arc spans three vertices, so it must start no later than Count - 3.
            if (index < 0 || index > Points.Count - 3) return;
            
            // A segment is either an arc or a curve, so any curve on this segment is removed.
            if(ContainsBeziers() && BezierList.IndexOfSegment(index) >= 0) 
				BezierList.RemoveAt(BezierList.IndexOfSegment(index));

			// An existing start is rewritten with the same value, so no duplicate is added;
			// sorting keeps the order that the cursor walk in UpdateBounds expects.
			if(ArcsStartIndex.IndexOfValue(index) >= 0) 
				ArcsStartIndex[ArcsStartIndex.IndexOfValue(index)] = index;
			else ArcsStartIndex.Add(index);

			ArcsStartIndex.Sort();
		}

		public bool AddCurve(int Index)
		{
			BezierPoint node = new BezierPoint();
            // A curve spans one segment, so it must start no later than Count - 2; any arc
            // starting there is dropped.
            if (Index < 0 || Index > Points.Count - 2) return false;
			
			if(ContainsArcs() && ArcsStartIndex.IndexOfValue(Index) >= 0) 
				ArcsStartIndex.RemoveAt(ArcsStartIndex.IndexOfValue(Index));

			node.Index = Index;

			PointReal P1 = Points[Index];
			PointReal P2 = Points[Index + 1];
			double R = Globals.Dist2D(P1,P2);
			double alfa = Globals.Angle2D(P1,P2);
			
			// The initial handles sit a quarter and three quarters along the segment, and P2 is
			// computed before P1 is reassigned. Example: (0,0) to (8,0) gives handles (2,0) and
			// (6,0).
			P2 = Globals.Point2D(P1.X + R * 0.75 * Math.Cos(alfa), P1.Y + R * 0.75 * Math.Sin(alfa));
			P1 = Globals.Point2D(P1.X + R * 0.25 * Math.Cos(alfa),P1.Y + R * 0.25 * Math.Sin(alfa));
			
			node.ControlPoints[0] = P1;
			node.ControlPoints[1] = P2;
			node.TangentType = BezierTangentType.Tangent;

			// Replaces an existing curve on this segment instead of adding a second one.
			if(BezierList.IndexOfSegment(Index) >= 0) 
                BezierList[BezierList.IndexOfSegment(Index)] = node;
            else 
                BezierList.Add(node);
			
			BezierList.Sort();

			// The handles are turned by PI/18, ten degrees, about their own vertices in opposite
			// directions. Each one is then applied through AdjustBezierControlPoint on the stored
			// entry, so a tangent-type neighbour is realigned too.
			R = Math.PI / 18;
			node.ControlPoints[0] = Globals.TransformPoint2D(node.ControlPoints[0],Globals.Rotate2D(-R,Points[Index]));
			node.ControlPoints[1] = Globals.TransformPoint2D(node.ControlPoints[1],Globals.Rotate2D(R,Points[Index+1]));

            int i, numBezP;

			numBezP = BezierList.IndexOfSegment(Index);
            for(i = 0; i <= 1; i++) AdjustBezierControlPoint(numBezP,i,node.ControlPoints[i]);
	
			return true;
		}

		public void AllToCurve()
		{
			// Clearing first means every segment is rebuilt as a fresh curve, which replaces any
			// arcs.
			AllToLinear();
			for(int i = 0; i < Points.Count - 1; i++) AddCurve(i);
		}

		public void AllToLinear()
		{
			if(ContainsBeziers()) BezierList.Clear();
			if(ContainsArcs()) ArcsStartIndex.Clear();
		}

		/// <summary>
		/// Moves one handle of curve numbp (0 leaves the start vertex, 1 enters the end vertex).
		/// When the curve across the shared vertex has TangentType Tangent, that curve's facing
		/// handle turns by the same angle about the vertex. If the two handles are then out of
		/// line, the neighbour's handle moves to the far side of the vertex at its own distance. On
		/// a ring, the first and last segments count as neighbours, and the edited entry is written
		/// back at the end.
		/// </summary>
		public void AdjustBezierControlPoint(int numbp, int NumControl, PointReal Value)
		{
			PointReal controlOpuesto;
            double R, d, alfa;
            int index, closingIndex;
            BezierPoint neighbour = new BezierPoint();
            BezierPoint Node = new BezierPoint();

			Node = BezierList[numbp];

			if (NumControl == 0) 
			{
				index = BezierList[numbp].Index;
				
				// R is how far the handle turned about its vertex, so it must be taken before the
				// handle is replaced.
				R = Globals.Angle2D(Points[index],Value) - 
					Globals.Angle2D(Points[index],Node.ControlPoints[0]);
				Node.ControlPoints[0] = Value;
				
				if(index > 0 && 
					BezierList.IndexOfSegment(index - 1) >= 0 &&
					BezierList[BezierList.IndexOfSegment(index - 1)].TangentType == BezierTangentType.Tangent)
				{
					closingIndex = BezierList.IndexOfSegment(index - 1);
					if(closingIndex >= 0)						
					{
						neighbour = BezierList[closingIndex];

						neighbour.ControlPoints[1] = Globals.TransformPoint2D(
							neighbour.ControlPoints[1],Globals.Rotate2D(R,Points[index]));

						// alfa is the direction from the new handle through the vertex. Example:
						// vertex (0,0), handle now at (-1,0) and neighbour at distance 3 give alfa
						// 0, and the neighbour's handle goes to (3,0).
						alfa = Globals.Angle2D(Node.ControlPoints[0],Points[index]);

						if(Math.Abs(Globals.Angle2D(Node.ControlPoints[0],
							neighbour.ControlPoints[1]) - alfa) > Globals.TOL_EPSILON)
						{
							d = Globals.Dist2D(Points[index],neighbour.ControlPoints[1]);
							neighbour.ControlPoints[1] = Globals.Point2D(
								Points[index].X + d * Math.Cos(alfa),
								Points[index].Y + d * Math.Sin(alfa));
						}
						BezierList[closingIndex] = neighbour;
					}
				} 
				else if(index == 0) 
				{
					// For the first vertex, the neighbour is the curve on the last segment,
					// Points.Count - 2.
					closingIndex = BezierList.IndexOfSegment(Points.Count - 2);
					if(closingIndex >= 0 && BezierList[closingIndex].TangentType == BezierTangentType.Tangent)						
					{
						neighbour = BezierList[closingIndex];

						neighbour.ControlPoints[1] = Globals.TransformPoint2D(
							neighbour.ControlPoints[1],
							Globals.Rotate2D(R,Points[index]));

						alfa = Globals.Angle2D(Node.ControlPoints[0],Points[index]);

						if(Math.Abs(Globals.Angle2D(Node.ControlPoints[0],neighbour.ControlPoints[1]) - alfa) > Globals.TOL_EPSILON)
						{
							d = Globals.Dist2D(Points[index],neighbour.ControlPoints[1]);
							neighbour.ControlPoints[1] = Globals.Point2D(Points[index].X + d * Math.Cos(alfa),Points[index].Y + d * Math.Sin(alfa));
						}
						BezierList[closingIndex] = neighbour;
					}
				}
			}
			else  
			{
				// The old position is kept because the rotation angle is measured against it.
				controlOpuesto = Node.ControlPoints[1];

				Node.ControlPoints[1] = Value;

				index = BezierList[numbp].Index;
				if(index < Points.Count - 1)
				{
					closingIndex = BezierList.IndexOfSegment(index + 1);
					
					
					if(closingIndex >= 0 && BezierList[closingIndex].TangentType == BezierTangentType.Tangent)						
					{	
						R = Globals.Angle2D(Points[index + 1],Value) - Globals.Angle2D(Points[index + 1],controlOpuesto);

						neighbour = BezierList[closingIndex];
						
						neighbour.ControlPoints[0] = Globals.TransformPoint2D(neighbour.ControlPoints[0],Globals.Rotate2D(R,Points[index + 1]));
                        alfa = Globals.Angle2D(Node.ControlPoints[1], Points[index + 1]);
                        if (Math.Abs(Globals.Angle2D(Node.ControlPoints[1], neighbour.ControlPoints[0]) - alfa) > Globals.TOL_EPSILON)
						{
							d = Globals.Dist2D(Points[index + 1],neighbour.ControlPoints[0]);	
							neighbour.ControlPoints[0] = Globals.Point2D(Points[index + 1].X + d * Math.Cos(alfa),Points[index + 1].Y + d * Math.Sin(alfa));			
						}
						BezierList[closingIndex] = neighbour;	
					}
					else if(index == Points.Count - 2) 
					{
						// From the last segment, the wrap-around neighbour is the curve on segment
						// 0.
						closingIndex = BezierList.IndexOfSegment(0);
                        if (closingIndex >= 0 && BezierList[closingIndex].TangentType == BezierTangentType.Tangent)						
						{

							R = Globals.Angle2D(Points[0],Value) - Globals.Angle2D(Points[0],controlOpuesto);

							neighbour = BezierList[closingIndex];
						
							neighbour.ControlPoints[0] = Globals.TransformPoint2D(neighbour.ControlPoints[0],Globals.Rotate2D(R,Points[0]));
                            alfa = Globals.Angle2D(Node.ControlPoints[1], Points[0]);
                            if (Math.Abs(Globals.Angle2D(Node.ControlPoints[1], neighbour.ControlPoints[0]) - alfa) > Globals.TOL_EPSILON)
							{
								d = Globals.Dist2D(Points[0],neighbour.ControlPoints[0]);	
								neighbour.ControlPoints[0] = Globals.Point2D(Points[0].X + d * Math.Cos(alfa),Points[0].Y + d * Math.Sin(alfa));	
							}
							BezierList[closingIndex] = neighbour;
						}
					}
				}
			}
			BezierList[numbp] = Node;
		}
	} 
}
