/*
 * Defines a closed polygon whose segments are each drawn straight, as an arc through three
 * consecutive nodes, or as a cubic Bezier curve with two handles. UpdateBounds turns the nodes,
 * the arc start list and the Bezier list into a cached draw vector. GetDrawPoints returns that
 * vector in place of the raw nodes, and the bounds are computed from it. Editing methods move
 * nodes and handles together. When a handle changes, the facing handle of a neighbouring
 * Tangent-type curve is kept in line across the shared node. Both loaders end with UpdateBounds so
 * the cache matches the loaded data.
 */
namespace SolleVik.Core {
	public class PolygonShape : ClosedShape {
		private const int DefaultNumPts = 4;
		
		/// <summary>
		/// Node indices at which an arc through that node and the next two begins. AddArcStart
		/// keeps the list sorted, so UpdateBounds can walk it in step with the nodes.
		/// </summary>
		private IntegerList _ArcsStartIndex = new IntegerList();
		/// <summary>
		/// One entry per curved segment, keyed by the index of its start node (Index). Each entry
		/// holds two handles and a tangent type.
		/// </summary>
		private BezierPointList _BezierList = new BezierPointList();
		/// <summary>
		/// Expanded outline built by UpdateBounds when arcs or curves exist; null means the raw
		/// nodes are drawn.
		/// </summary>
		private Vector _DrawVector;
		protected override int GetTypeID()
		{
			return 4;
		}

		public IntegerList ArcsStartIndex
		{
			get
			{
				return _ArcsStartIndex;
			}
		}
	
		public BezierPointList BezierList
		{
			get
			{
				return _BezierList;
			}
		}
		// constructors
		public PolygonShape () : this(DefaultNumPts){}
		public PolygonShape (int numpts):base(numpts,true){}
		public PolygonShape (PointReal[] pts) : base(pts,true){}
		public PolygonShape (Vector vector) : base(vector.Count,true)
		{
			Points.CopyFrom(vector);
		}
		/// <summary>
		/// Copies the source's drawn outline, so arcs and curves of the source arrive here as plain
		/// nodes.
		/// </summary>
		public PolygonShape (Shape shape) : base (shape.DrawPoints.Count,true)
		{
			Points.CopyFrom(shape.DrawPoints);
		}

		protected override Vector GetDrawPoints()
		{
			// Falls back to the raw nodes whenever no expanded outline has been built.
			return (_DrawVector == null) ? Points : _DrawVector;
		}

		// I/O and Serialization      
		public override void LoadFromStream(System.IO.BinaryReader r)
		{
			base.LoadFromStream (r);
			// Both lists are cleared first, so a reload never keeps segments from earlier data.
			ArcsStartIndex.Clear();
			BezierList.Clear();
			int y, x, i;
			// Layout after the base data: a flag, and only if it is set, an int count followed by
			// that many arc indices, then an int count followed by that many Bezier records.
			bool existsArcsOrBeziers = r.ReadBoolean();
			if (existsArcsOrBeziers)
			{
				i = r.ReadInt32();
				if (i > 0)
				{
					// Preallocation is capped by the bytes left in the stream, so a large count
					// read from the data cannot reserve more entries than the remaining bytes
					// could hold.
					ArcsStartIndex.Capacity = StreamCapacity(r, i, sizeof(int));
					for (x = 1; x <= i; x++)
					{
						y = r.ReadInt32();
						ArcsStartIndex.Add(y);
					}
				}
				i = r.ReadInt32();
				if (i > 0)
				{
					// With an item size of 1, the cap is simply the number of remaining bytes.
					BezierList.Capacity = StreamCapacity(r, i, 1);
					for (x = 1; x <= i; x++)
					{
						BezierPoint bzp = new BezierPoint();
						bzp.LoadFromStream(r);
						BezierList.Add(bzp);
					}
				}
			}
			// Rebuilds the draw cache and bounds from the loaded nodes and lists.
			UpdateBounds();
		}

		/// <summary>
		/// Returns min(count, remaining bytes / itemSize). For example, count 1000 with 40 bytes
		/// left and itemSize 4 gives 10. A stream that cannot seek gives 0, which means no
		/// preallocation.
		/// </summary>
		private static int StreamCapacity(System.IO.BinaryReader r, int count, int itemSize)
		{
			System.IO.Stream s = r.BaseStream;
			if (s == null || !s.CanSeek) return 0;
			long remaining = (s.Length - s.Position) / itemSize;
			if (remaining < 0) remaining = 0;
			return (int)System.Math.Min((long)count, remaining);
		}

		/// <summary>
		/// Reads child elements until the closing PolygonInfo tag, comparing names
		/// case-insensitively. Unlike the stream loader, it does not clear the lists first, and an
		/// empty element leaves its list unchanged.
		/// </summary>
		public override void LoadFromXml(System.Xml.XmlReader reader)
		{
			base.LoadFromXml (reader);
			while (reader.Read())
			{
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement && string.Compare("PolygonInfo", reader.LocalName, true) ==0 )
				{
					break;
				} 
				else if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					if (string.Compare(reader.LocalName,"ArcsStartIndex", true) ==0  )
					{
						if (!reader.IsEmptyElement) ArcsStartIndex.LoadFromXml(reader, "ArcsStartIndex");
					}
					else if (string.Compare(reader.LocalName, "BezierList", true)==0 )
					{
						if (!reader.IsEmptyElement) BezierList.LoadFromXml(reader, "BezierList");
					}
				}
			}
			UpdateBounds();
		}

		public override void SaveToXml(System.Xml.XmlWriter writer)
		{
			base.SaveToXml (writer);
			// The lists are wrapped in a PolygonInfo element whose end tag is where LoadFromXml
			// stops reading.
			writer.WriteStartElement("PolygonInfo");
			ArcsStartIndex.SaveToXml(writer, "ArcsStartIndex");
			BezierList.SaveToXml(writer, "BezierList");
			writer.WriteEndElement();
		}

		public override void SaveToStream(System.IO.BinaryWriter w)
		{
			base.SaveToStream (w);
			int x, i;
			// The flag is written as true only when either list has entries, matching the reader,
			// which reads the counts only when the flag is set.
			bool containAcarsOrBezier = ContainsArcs() || ContainsBeziers();
			w.Write(containAcarsOrBezier);
			if (containAcarsOrBezier)
			{
				i = ArcsStartIndex.Count;
				w.Write(i);
				if (i > 0)
				{
					for (x = 0; x < ArcsStartIndex.Count; x++)
					{
						int elem = ArcsStartIndex[x];
						w.Write(elem);
					}
				}
				i = BezierList.Count;
				w.Write(i);
				if (i > 0)
				{
					for (x = 0; x < BezierList.Count; x++)
					{
						BezierPoint bzp = BezierList[x];
						bzp.SaveToStream(w);
					}
				}
			}
		}

        public override Vector GetControlPoints()
        {
            // Two handles per Bezier entry are appended after the base control points.
            // UpdateControlPoint's index arithmetic assumes these handles start at Points.Count +
            // 2.
            Vector v = base.GetControlPoints();
            if (ContainsBeziers())
            {
                for (int x = 0; x < BezierList.Count; x++)
                {
                    for (int i = 0; i <= 1; i++) v.Add(BezierList[x].ControlPoints[i]);
                }
            }
            return v;
        }
        public override ControlPointType GetControlPointType(int Index)
        {
            // Any index above Points.Count + 1 is a Bezier handle; lower indices are classified by
            // the base shape.
            return (Index > Points.Count + 1) ? ControlPointType.Bezier : base.GetControlPointType(Index);
        }
        public override void UpdateControlPoint(int Index, PointReal Value)
        {
            // EndUpdate sits in finally, so the point list's update bracket is closed even if an
            // edit throws.
            Points.BeginUpdate();
            try
            {
                bool b;
                MatrixReal m;
                PointReal center, rotateJoint;
                double a1, a2;
                int x;
                int i, j;
                BezierPoint bzp;
                int offset;
                switch (GetControlPointType(Index))
                {
                    case ControlPointType.Node:
                        if (ContainsBeziers())
                        {
                            // The offset is taken from the node's old position, so it must be
                            // computed before the node is overwritten below. The segment starting
                            // at the node moves its first handle, and the segment ending there
                            // moves its second.
                            m = MatrixReal.Translate2D(Value.X - Points[Index].X, Value.Y - Points[Index].Y);
                            for (x = 0; x < BezierList.Count; x++)
                            {
                                if (Index == BezierList[x].Index)
                                {
                                    bzp = (BezierPoint)BezierList[x];
                                    bzp.ControlPoints[0] = MatrixReal.TransformPoint2D(bzp.ControlPoints[0], m);
                                    BezierList[x] = bzp;
                                }
                                if (Index == BezierList[x].Index + 1)
                                {
                                    bzp = (BezierPoint)BezierList[x];
                                    bzp.ControlPoints[1] = MatrixReal.TransformPoint2D(bzp.ControlPoints[1], m);
                                    BezierList[x] = bzp;
                                }
                            }
                        }
                        if (Index == 0)
                        {
                            // When the first and last nodes coincide, moving either one moves the
                            // other too, so the ring stays closed.
                            b = Globals.EqualPoint2D(Points[0], Points[Points.Count - 1]);
                            Points[0] = Value;
                            if (b) Points[Points.Count - 1] = Value;
                        }
                        else if (Index == Points.Count - 1)
                        {
                            b = Globals.EqualPoint2D(Points[0], Points[Points.Count - 1]);
                            Points[Points.Count - 1] = Value;
                            if (b) Points[0] = Value;
                        }
                        else if (Index > 0 && Index < Points.Count - 1)
                            Points[Index] = Value;
                        break;
                    case ControlPointType.Move:
                        MoveAndRotateControlPts(out center, out rotateJoint);
                        // Translates every node and handle so that the centre given by
                        // MoveAndRotateControlPts lands on Value.
                        m = MatrixReal.Translate2D(Value.X - center.X, Value.Y - center.Y);
                        for (x = 0; x < Points.Count; x++)
                            Points[x] = MatrixReal.TransformPoint2D(Points[x], m);
                        if (ContainsBeziers())
                        {
                            for (x = 0; x < BezierList.Count; x++)
                            {
                                bzp = (BezierPoint)BezierList[x];
                                for (i = 0; i <= 1; i++)
                                    bzp.ControlPoints[i] = MatrixReal.TransformPoint2D(bzp.ControlPoints[i], m);
                                BezierList[x] = bzp;
                            }
                        }
                        break;
                    case ControlPointType.Rotate:
                        MoveAndRotateControlPts(out center, out rotateJoint);
                        // The rotation is the angle between the rotate joint and Value, both
                        // measured from the centre, and it is applied about the centre to nodes
                        // and handles alike.
                        a1 = Globals.Angle2D(rotateJoint, center);
                        a2 = Globals.Angle2D(Value, center);
                        m = MatrixReal.Rotate2D(a2 - a1, center);
                        for (x = 0; x < Points.Count; x++)
                            Points[x] = MatrixReal.TransformPoint2D(Points[x], m);
                        if (ContainsBeziers())
                        {
                            for (x = 0; x < BezierList.Count; x++)
                            {
                                bzp = (BezierPoint)BezierList[x];
                                for (i = 0; i <= 1; i++)
                                    bzp.ControlPoints[i] = MatrixReal.TransformPoint2D(bzp.ControlPoints[i], m);
                                BezierList[x] = bzp;
                            }
                        }
                        break;
                    case ControlPointType.Bezier:
                        if (ContainsBeziers() && Index > Points.Count + 1)
                        {
                            // Index maps to Bezier entry j and handle offset. For example, with 5
                            // nodes, Index 9 gives 9 - 7 = 2, so j = 1 and offset = 0, the first
                            // handle of the second entry.
                            j = (Index - (Points.Count + 2)) / 2;
                            offset = (Index - (Points.Count + 2)) % 2;
                            AdjustBezierControlPoint(j, offset, Value);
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
            // Needs at least three nodes.
            return (Points.Count > 2);
        }
        public override void UpdateBounds()
        {
            if (Points == null) return;
            int j, i, x, start, y;
            Shape shp;

            bool updatemore = ContainsArcs();
            bool updatebeziers = ContainsBeziers();
            // A multi-part outline, or one with no arcs or curves, drops the cache and both lists,
            // so arcs and curves only survive on single-part shapes.
            if ((!updatemore && !updatebeziers) || Points.Parts.Count > 1)
            {
                // Only Polylines
                if (_DrawVector != null) _DrawVector = null;
                ArcsStartIndex.Clear();
                BezierList.Clear();
            }
            else
            {
                // A non-positive segments-per-curve preference is reset to 50 before it is used
                // for sizing.
                if (!(Globals.Preferences.SegmentCurvePoints > 0))
                    Globals.Preferences.SegmentCurvePoints = 50;
                bool existarc, existbz;
                int capacity = 0;
                if (_DrawVector == null)
                {
                    // Capacity estimate: for example, 2 arcs with ArcSegs 20 and 3 curves at 50
                    // points each add 40 + 150 slots beyond the node count.
                    if (updatemore) capacity = ArcsStartIndex.Count * Globals.Preferences.ArcSegs;
                    if (updatebeziers) capacity += BezierList.Count * Globals.Preferences.SegmentCurvePoints;
                    _DrawVector = new Vector(Points.Count+capacity);
                }
                else _DrawVector.Clear();

                i = 0;
                j = 0;// initializing Arcs order checker.
                x = 0;// initializing Bezier order checker.

                while (i < Points.Count)
                {
                    existarc = false;
                    existbz = false;
                    while (j < ArcsStartIndex.Count && ArcsStartIndex[j] < i) j++;
                    while (x < BezierList.Count && BezierList[x].Index < i) x++;
                    // Both lists are sorted, so j and x only move forward past entries before node
                    // i. An arc starting at node i takes priority over a curve at the same node.
                    if (updatemore && j < ArcsStartIndex.Count && i == ArcsStartIndex[j]) existarc = true;
                    else if (updatebeziers && x < BezierList.Count && i == BezierList[x].Index) existbz = true;
                    if (existarc)
                    {
                        // An arc needs nodes i, i+1 and i+2, so a recorded start at either of the
                        // last two nodes is drawn as a plain node.
                        if (j < ArcsStartIndex.Count && i == ArcsStartIndex[j] && i < Points.Count - 2)
                        {

                            start = ArcsStartIndex[j];
                            shp = new ArcShape(Points[start], Points[start + 1], Points[start + 2]);
                            shp.UpdateBounds();
                            for (y = 0; y < shp.DrawPoints.Count; y++)
                                _DrawVector.Add(shp.DrawPoints[y]);
                            // The arc already draws its first two nodes, so they are skipped; its
                            // end node begins the next segment.
                            i += 2;
                            j++;
                        }
                        else
                        {
                            _DrawVector.Add(Points[i]);
                            i++;
                        }
                    }
                    else if (existbz)
                    {

                        // A curve needs a following node. Globals.Bezier appends the curve points,
                        // and i advances by one so the end node starts the next segment.
                        if (x < BezierList.Count && i == BezierList[x].Index && i < Points.Count - 1)
                        {

                            start = BezierList[x].Index;

                            Globals.Bezier(_DrawVector, Points[start], BezierList[x].ControlPoints[0],
                                             BezierList[x].ControlPoints[1], Points[start + 1]);
                            i++;
                            x++;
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
            // Bounds come from the draw points, mapped through TransformMatrix when one is set.
            this.Bounds = (base.TransformMatrix == null ? this.DrawPoints.Bounds : MatrixReal.TransformBoundingBox2D(this.DrawPoints.Bounds, base.TransformMatrix));
        }

        public override void Draw
            (Grapher grapher,
            System.Drawing.Graphics graphics,
            RectReal clipArea,
            DrawMode mode)
        {
            if (grapher.IsPrinter)
			{
				// For printer output the cache is discarded and rebuilt from scratch before
				// drawing.
				if (_DrawVector != null) _DrawVector = null;
				UpdateBounds();
			}
			base.Draw (grapher, graphics, clipArea, mode);
			// In RubberPen mode, one line is added from each curved segment's start node to its
			// first handle and one from its end node to its second handle. Entries with no
			// following node are skipped.
			if (mode == DrawMode.RubberPen && ContainsBeziers() && Points.Count > 1)
			{
				Shape shp = new  PolylineShape(BezierList.Count*2);
				int i = 0;
				while (i < BezierList.Count) 
				{
					int index = BezierList[i].Index;
					if (index < 0 || index >= Points.Count - 1 )
					{
						// Do not draw control points
					}
					else
					{
						for (int j = 0; j <= 1; j++)
						{
							// Each part starts at the current point count, so every node-to-handle
							// pair is drawn as a separate line.
							shp.Points.Parts.Add(shp.Points.Count);
							shp.Points.Add(Points[index + j]);
							shp.Points.Add(BezierList[i].ControlPoints[j]);
						}
					}
					i++;
				}
				shp.Draw(grapher, graphics, clipArea, mode);
			}
        }

        public override void ApplyTransform()
        {
            // Handles are mapped through the current TransformMatrix before the base method runs,
            // so they move with the nodes.
            if (ContainsBeziers())
            {
                BezierPoint bp;
                for (int i = 0; i < BezierList.Count; i++)
                {
                    bp = (BezierPoint)BezierList[i];
                    for (int j = 0; j <= 1; j++)
                        bp.ControlPoints[j] = MatrixReal.TransformPoint2D(bp.ControlPoints[j], TransformMatrix);
                    BezierList[i] = bp;
                }
            }
            base.ApplyTransform();
        }

		// methods
		public bool ContainsArcs()
		{
			return (ArcsStartIndex.Count > 0);
		}

        public bool ContainsBeziers()
        {
            return (BezierList.Count > 0);
        }

        public void AddArcStart(int index)
        {
            // Only accepted when two nodes follow index. A curve on that segment is removed, a
            // repeated index is written over rather than added twice, and the list is re-sorted
            // for UpdateBounds.
            if (index < 0 || index > Points.Count - 3) return;
            if (ContainsBeziers() && BezierList.IndexOfSegment(index) >= 0) BezierList.RemoveAt(BezierList.IndexOfSegment(index));
            if (ArcsStartIndex.IndexOfValue(index) >= 0) ArcsStartIndex[ArcsStartIndex.IndexOfValue(index)] = index;
            else ArcsStartIndex.Add(index);
            ArcsStartIndex.Sort();
        }

        public bool AddCurve(int Index)
        {
            BezierPoint bzp = new BezierPoint();
            // Valid start nodes run from 0 to Points.Count - 2, since a curve needs a following
            // node. An arc starting at the same node is removed.
            if (Index < 0 || Index > Points.Count - 2) return false;
            else
            {
                if (ContainsArcs() && ArcsStartIndex.IndexOfValue(Index) >= 0) ArcsStartIndex.RemoveAt(ArcsStartIndex.IndexOfValue(Index));
                bzp.Index = Index;
                PointReal ctl0, ctl3;
                ctl0 = Points[Index];
                ctl3 = Points[Index + 1];

                double d, a, a2;
                // Handles start on the straight segment, at a quarter and three quarters of its
                // length from the start node; for a segment of length 8 that is 2 and 6.
                d = Globals.Dist2D(ctl0, ctl3);
                a = Globals.Angle2D(ctl0, ctl3);
                ctl3 = new PointReal(ctl0.X + (d * 0.75) * System.Math.Cos(a), ctl0.Y + (d * 0.75) * System.Math.Sin(a));
                ctl0 = new PointReal(ctl0.X + (d * 0.25) * System.Math.Cos(a), ctl0.Y + (d * 0.25) * System.Math.Sin(a));

                bzp.ControlPoints[0] = ctl0;
                bzp.ControlPoints[1] = ctl3;
                bzp.TangentType = BezierTangentType.Tangent;
                // An existing curve on the segment is replaced rather than added twice, and the
                // list is re-sorted so lookups by segment stay ordered.
                if (BezierList.IndexOfSegment(Index) >= 0) BezierList[BezierList.IndexOfSegment(Index)] = bzp;
                else BezierList.Add(bzp);
                BezierList.Sort();

                // The handles are then turned off the straight line by the fixed angle a, in
                // opposite directions, each about its own end node.
                a = 0.17453292519943295;
                bzp.ControlPoints[0] = MatrixReal.TransformPoint2D(bzp.ControlPoints[0],
                                       MatrixReal.Rotate2D(-a, Points[Index]));
                bzp.ControlPoints[1] = MatrixReal.TransformPoint2D(bzp.ControlPoints[1],
                                       MatrixReal.Rotate2D(a, Points[Index + 1]));
                int i;
                // The entry's position is looked up again after sorting, and both handles are
                // reapplied through AdjustBezierControlPoint so that Tangent-type neighbours are
                // realigned.
                int j = BezierList.IndexOfSegment(Index);
                for (i = 0; i <= 1; i++) AdjustBezierControlPoint(j, i, bzp.ControlPoints[i]);

                return true;
            }
        }

        public void AllToCurve()
        {
            AllToLinear();
            // Starts from an all-straight outline, then gives every segment i (node i to node i+1)
            // a default curve; each added curve can realign the handles of the one before it.
            for (int i = 0; i < Points.Count - 1; i++) AddCurve(i);
        }

        public void AllToLinear()
        {
            if (ContainsBeziers()) BezierList.Clear();
            if (ContainsArcs()) ArcsStartIndex.Clear();
        }
		/// <summary>
		/// Sets one handle of Bezier entry numbp. If the neighbouring curve across the shared node
		/// is of Tangent type, its facing handle is rotated by the same angle about that node. If
		/// the handles are still not collinear, that handle is moved onto the line through the new
		/// handle and the node, at its previous distance from the node.
		/// </summary>
		public void AdjustBezierControlPoint(int numbp, int NumControl, PointReal Value)
        {
            PointReal bzp;
            double a1, a2, d;
            int j, k;
            BezierPoint bzpTmp = new BezierPoint();
            BezierPoint bzpTmp2 = new BezierPoint();
            bzpTmp = BezierList[numbp];
            if (NumControl == 0)
            {
                j = BezierList[numbp].Index;
                // The angle the first handle swings through around its start node j, measured
                // before the handle is replaced.
                a1 = Globals.Angle2D(Points[j], Value) - Globals.Angle2D(Points[j], bzpTmp.ControlPoints[0]);
                bzpTmp.ControlPoints[0] = Value;
                if (j > 0 && BezierList.IndexOfSegment(j - 1) >= 0 &&
                    BezierList[BezierList.IndexOfSegment(j - 1)].TangentType == BezierTangentType.Tangent)
                {
                    k = BezierList.IndexOfSegment(j - 1);
                    if (k >= 0)
                    {
                        bzpTmp2 = (BezierPoint)BezierList[k];
                        bzpTmp2.ControlPoints[1] = MatrixReal.TransformPoint2D(bzpTmp2.ControlPoints[1],
                                                   MatrixReal.Rotate2D(a1, Points[j]));
                        a2 = Globals.Angle2D(bzpTmp.ControlPoints[0], Points[j]);
                        // The tolerance of 1e-8 radians absorbs rounding, so a rotation that
                        // already gave collinear handles is kept as is.
                        if (System.Math.Abs(Globals.Angle2D(bzpTmp.ControlPoints[0], bzpTmp2.ControlPoints[1]) - a2) > 1e-8)
                        {
                            d = Globals.Dist2D(Points[j], bzpTmp2.ControlPoints[1]);
                            bzpTmp2.ControlPoints[1] = new  PointReal(
                                Points[j].X + (d * System.Math.Cos(a2)),
                                Points[j].Y + (d * System.Math.Sin(a2)));
                        }
                        BezierList[k] = bzpTmp2;
                    }
                }
                else if (j == 0)
                {
                    // For the first node, the preceding segment is the last one (start index
                    // Points.Count - 2), treating the outline as closed.
                    k = BezierList.IndexOfSegment(Points.Count - 2);
                    if (k >= 0 && BezierList[k].TangentType == BezierTangentType.Tangent)
                    {
                        bzpTmp2 = (BezierPoint)BezierList[k];
                        bzpTmp2.ControlPoints[1] = MatrixReal.TransformPoint2D(bzpTmp2.ControlPoints[1],
                                                   MatrixReal.Rotate2D(a1, Points[j]));
                        a2 = Globals.Angle2D(bzpTmp.ControlPoints[0], Points[j]);
                        if (System.Math.Abs(Globals.Angle2D(bzpTmp.ControlPoints[0], bzpTmp2.ControlPoints[1]) - a2) > 1e-8)
                        {
                            d = Globals.Dist2D(Points[j], bzpTmp2.ControlPoints[1]);
                            bzpTmp2.ControlPoints[1] = new  PointReal(
                                Points[j].X + (d * System.Math.Cos(a2)),
                                Points[j].Y + (d * System.Math.Sin(a2)));
                        }
                        BezierList[k] = bzpTmp2;
                    }
                }
            }
            else
            {
                // The old second handle is kept so the swing angle around node j + 1 can be
                // measured.
                bzp = bzpTmp.ControlPoints[1];
                bzpTmp.ControlPoints[1] = Value;
                j = BezierList[numbp].Index;
                if (j < Points.Count - 1)
                {
                    k = BezierList.IndexOfSegment(j + 1);
                    if (k >= 0 && BezierList[k].TangentType == BezierTangentType.Tangent)
                    {
                        a1 = Globals.Angle2D(Points[j + 1], Value) - Globals.Angle2D(Points[j + 1], bzp);
                        bzpTmp2 = (BezierPoint)BezierList[k];
                        bzpTmp2.ControlPoints[0] = MatrixReal.TransformPoint2D(bzpTmp2.ControlPoints[0],
                                                   MatrixReal.Rotate2D(a1, Points[j + 1]));
                        a2 = Globals.Angle2D(bzpTmp.ControlPoints[1], Points[j + 1]);
                        if (System.Math.Abs(Globals.Angle2D(bzpTmp.ControlPoints[1], bzpTmp2.ControlPoints[0]) - a2) > 1e-8)
                        {
                            d = Globals.Dist2D(Points[j + 1], bzpTmp2.ControlPoints[0]);
                            bzpTmp2.ControlPoints[0] = new  PointReal(
                                Points[j + 1].X + (d * System.Math.Cos(a2)),
                                Points[j + 1].Y + (d * System.Math.Sin(a2)));
                        }
                        BezierList[k] = bzpTmp2;
                    }
                    else if (j == Points.Count - 2)
                    {
                        k = BezierList.IndexOfSegment(0);
                        if (k >= 0 && BezierList[k].TangentType == BezierTangentType.Tangent)
                        {
                            a1 = Globals.Angle2D(Points[0], Value) - Globals.Angle2D(Points[0], bzp);
                            bzpTmp2 = (BezierPoint)BezierList[k];
                            bzpTmp2.ControlPoints[0] = MatrixReal.TransformPoint2D(bzpTmp2.ControlPoints[0],
                                                       MatrixReal.Rotate2D(a1, Points[0]));
                            a2 = Globals.Angle2D(bzpTmp.ControlPoints[1], Points[0]);
                            if (System.Math.Abs(Globals.Angle2D(bzpTmp.ControlPoints[1], bzpTmp2.ControlPoints[0]) - a2) > 1e-8)
                            {
                                d = Globals.Dist2D(Points[0], bzpTmp2.ControlPoints[0]);
                                bzpTmp2.ControlPoints[0] = new  PointReal(
                                    Points[0].X + (d * System.Math.Cos(a2)),
                                    Points[0].Y + (d * System.Math.Sin(a2)));
                            }
                            BezierList[k] = bzpTmp2;
                        }
                    }
                }
            }
            // The edited entry is written back last; any neighbour was written back when it was
            // changed.
            BezierList[numbp] = bzpTmp;
        }
    }
}
