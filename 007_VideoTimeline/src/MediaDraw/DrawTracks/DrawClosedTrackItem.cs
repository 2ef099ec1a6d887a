using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;

namespace VideoTimeline.MediaDraw.DrawTracks
{
    
    /// <summary>
    /// Represents a track item that is a 2D or 3D ParentClosed Curve.
    /// </summary>
    /// <remarks>Use this class to represent 2D or 3D ParentClosed Curves.</remarks>
    public class DrawClosedTrackItem : DrawOpenedTrackItem
    {
        /// <summary>
        /// Gets the brush for filling the track item inside.
        /// </summary>
        /// <value>A Brush instance representing the brush for additional filling when
        /// painting the track item.</value>
        /// <remarks>Not used for Open tracks as polyline, point, label and
        /// multipoint.</remarks>
        protected override BrushStyle GetBrushStyle()
        {
            return _BrushStyle;
        }

        /// <summary>
        /// Sets the brush for filling the track item inside.
        /// </summary>
        /// <param name="value">Not used for Open tracks as polyline, point, label and
        /// multipoint. </param>
        protected override void SetBrushStyle(BrushStyle value)
        {
            _BrushStyle = value;
        }

        /// <summary>
        /// The brush for filling the track item inside.
        /// </summary>
        private BrushStyle _BrushStyle = new BrushStyle();

        /// <summary>
        /// Initializes a new instance of the <b>DrawClosedTrackItem</b> class.
        /// </summary>
        /// <param name="numPoints">Number of points on the track item.</param>
        /// <param name="canGrow">Specifies if new points can be added to the item.</param>
        public DrawClosedTrackItem(int numPoints, bool canGrow)
            : base(numPoints, canGrow)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>DrawClosedTrackItem</b> class by specifying
        /// an array of Points and a <see cref="bool"/> indicating whether new points can be
        /// added to item.
        /// </summary>
        /// <param name="points">The array of points for the ParentClosed Curve.</param>
        /// <param name="canGrow">Boolean indicating if new points can be added to the
        /// item.</param>
        /// <remarks><para>This constructor uses the AddPoints method of
        /// <see cref="Vector"/> class to add an array of points in the closed
        /// curve</para></remarks>
        public DrawClosedTrackItem(PointReal[] points, bool canGrow)
            : base(points, canGrow)
        {
        }

        /// <summary>
        /// Draws the track settings on the specified graphics area.
        /// </summary>
        /// <param name="track">A parameter of DrawTrack type which is not used here.</param>
        /// <param name="grapher">The Grapher object used in drawing the closed curve.</param>
        /// <param name="graphics">The Graphics object to be used in drawing the track item.</param>
        /// <param name="clipArea">The outline of the viewport in World coordinates.</param>
        /// <param name="mode">The drawing mode used.</param>
        public override void Draw(DrawTrack track, Grapher grapher, Graphics graphics, RectReal clipArea, 
            ShapeDrawMode mode)
        {
            Brush jb = null;
            // A gradient brush is built for the pixel rectangle of the current bounds on each
            // normal or central-projection draw, stored as the custom brush, and released again
            // below.
            if ((mode == ShapeDrawMode.DrawNormal || mode == ShapeDrawMode.DrawCentralProject) && BrushStyle.CustomBrush == null
                && BrushStyle.Style == FillStyle.GradientFill)
            {
                jb = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                BrushStyle.CustomBrush = jb;
            }
            // In other modes the fill is first drawn in normal mode; the requested
            // mode is then drawn on top.
            if (mode != ShapeDrawMode.DrawNormal)
                DrawPoints.DrawClosed(grapher, graphics, clipArea, Bounds, 
                    PenStyle, BrushStyle, TransformMatrix, ShapeDrawMode.DrawNormal);

            if (mode == ShapeDrawMode.DrawNormal)
            {
                DrawPoints.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle,
                    BrushStyle, TransformMatrix, mode);
            }
            else if (mode != ShapeDrawMode.DrawNormal)
            {
                DrawPoints.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle, BrushStyle,
                    TransformMatrix, mode);
            }
            // Only a brush made in this call is disposed and cleared; a custom brush set by the
            // caller is left in place.
            if (jb != null)
            {
                jb.Dispose();
                BrushStyle.CustomBrush = null;
            }
        }
       
        /// <summary>
        /// Initializes an already created track item.
        /// </summary>
        public override void Initialize()
        {
            // The base call copies the default pen and this one adds the default brush.
            base.Initialize();
            BrushStyle.CopyFrom(TimelineGlobals.Preferences.Default.BrushStyle);
        }
        
        /// <summary>
        /// Specifies if the track item is closed.
        /// </summary>
        /// <returns>A Boolean indicating whether the track item is closed.</returns>
        /// <remarks>Since a ParentClosed Curve is a closed item, this method returns <b>true</b> always.
        /// This method is overridden from DrawTrackItem base class.</remarks>
        public override bool IsClosed()
        {
            return true;
        }

        /// <summary>
        /// Return the Point code from the closed curve.
        /// </summary>
        /// <param name="point">The point in World Coordinates that we use to point code.
        /// </param>
        /// <param name="aperture">The minimum distance in World Coordinates.</param>
        /// <param name="distance">Returns a double that specifies the min distance from
        /// track item.</param>
        /// <param name="selectPickingInside">A Boolean value indicating whether if we use
        /// picking inside rule.</param>
        /// <param name="useDrawPoints">Indicates if we use the draw points method or normal points. 
        /// In some cases we need to use the normal points method, for example when we point testing to select a shape!</param>
        /// <returns>Returns a <see cref="PointCodes"/> that specifies the relative 
        /// position of the item.</returns>
        public override int PointCode(PointReal point, double aperture, 
            ref double distance, bool selectPickingInside, bool useDrawPoints)
        {
            int result = base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
            
            // Inside tests are done only when picking inside is asked for; otherwise the edge
            // result from the base stands.
            if (result >= -2 || !selectPickingInside)
                return result;
            else
            {
                Vector drw = useDrawPoints ? DrawPoints : Points;
                if (drw.Parts.Count < 2) //doesn't contain parts
                    result = drw.PointInPolygon2D(point, out distance, aperture, TransformMatrix);
                else
                {
                    // Parts holds the start index of each ring; ring n runs up to the next start
                    // minus one, and the last ring runs to the end. For example, with Parts {0,5}
                    // and 9 points the rings are 0-4 and 5-8.
                    int lastIndex = 0;
                    int top = drw.Parts[0];
                    int bottom = drw.Parts[1] - 1;
                    Vector aux = new Vector(4);
                    
                    while (true)
                    {
                        aux.Clear();
                        for (int i = top; i <= bottom; i++)
                            aux.Add(drw[i]);

                        result =  aux.PointInPolygon2D(point, out distance, aperture, TransformMatrix);

                        // The first ring that holds the point answers; when none does, the result
                        // from the last ring is returned.
                        if (result >= -2 || lastIndex >= drw.Parts.Count - 1)
                            return result;
                        else
                        {
                            lastIndex++;
                            top = drw.Parts[lastIndex];
                            bottom = lastIndex < drw.Parts.Count - 1 ? drw.Parts[lastIndex + 1] - 1 : drw.Count - 1;
                        }
                    }
                }
                return result;
            }
        }

        #region IReadable Members

        /// <summary>
        /// Loads the track item from a stream given by a binary reader.
        /// </summary>
        /// <param name="r">A <see cref="BinaryReader"/> that loads the track item from
        /// the stream</param>
        /// <remarks>The <i>r</i> param is a reference to an already created instance of
        /// BinaryReader</remarks>
        public override void LoadFromStream(BinaryReader r)
        {
            // The brush follows the pen and base data in the stream, so loading and saving must
            // keep this order.
            base.LoadFromStream(r);
            BrushStyle.LoadFromStream(r);
        }

        /// <summary>
        /// Saves the track item to a stream given by a binary writer.
        /// </summary>
        /// <param name="w">A <see cref="BinaryWriter"/> used for saving the track item. </param>
        /// <remarks>The <i>w</i> param is a reference to an already created instance of 
        /// BinaryWriter.</remarks>
        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);
            BrushStyle.SaveToStream(w);
        }
        #endregion

        #region ParentClosed Curve Selection Members
        /// <summary>
        /// Specifies if the track item fully contains another item.
        /// </summary>
        /// <param name="item">The track item to be checked if contained by this one.</param>
        /// <returns>A boolean indicating whether the track item fully contains @item</returns>
        public override bool FullyContains(DrawTrackItem item)
        {
            double dist = 0;
            if (!item.IsClosed())
            {
                if (Points.Parts.Count < 2 && item.Points.Parts.Count < 2)
                {
                    // The true flag on this intersect test is set here, unlike in the open-line
                    // checks; a crossing edge means the open line cannot be fully inside.
                    if (Globals.VectIntersect(DrawPoints, item.DrawPoints, null, true, false))
                        return false;

                    // Every point of the open item must test as something other than -2 for the
                    // item to count as fully contained.
                    int tPoints = 0;
                    for (int j = 0; j < item.DrawPoints.Count; j++)
                        if (DrawPoints.PointInPolygon2D(item.DrawPoints[j], out dist, TimelineGlobals.Preferences.TouchLimit, 
                            MatrixReal.IDENTITY_MATRIX2D) != -2)
                            tPoints++;
                    return tPoints == item.DrawPoints.Count;
                }
                else
                {
                    List<Vector> v1 = TimelineGlobals.DrawGetListOfVectors(this);
                    List<Vector> v2 = TimelineGlobals.DrawGetListOfVectors(item);
                    for (int i = 0; i < v1.Count; i++)
                        for (int j = 0; j < v2.Count; j++)
                            if (Globals.VectIntersect(v1[i], v2[j], null, true, false))
                                return false;
                    int tPoints = 0;
                    
                    dist = 0;
                    for (int i = 0; i < v1.Count; i++)
                        for (int j = 0; j < v2.Count; j++)
                        {
                            Vector temp = v1[i];
                            for (int k = 0; k < temp.Count; k++)
                                if (v2[j].PointOnPolyLine2D(temp[k], ref dist, TimelineGlobals.Preferences.TouchLimit, 
                                    MatrixReal.IDENTITY_MATRIX2D) != -1)
                                    tPoints++;
                        }
                    // Hits are counted over all part pairs and compared with the total drawn point
                    // count of the item.
                    return tPoints == item.DrawPoints.Count;
                }
            }
            else
            {
                //ParentClosed on ParentClosed
                Vector first = (Points.Parts.Count < 2) ? DrawPoints : Points;
                Vector last = (item.Points.Parts.Count < 2) ? item.DrawPoints : item.Points;

                int numParts = first.Parts.Count;
                int top;
                int bottom;
                int partIndex = 0;

                if (numParts < 2)
                {
                    top = 0;
                    bottom = first.Count - 1;
                }
                else
                {
                    top = first.Parts[0];
                    bottom = first.Parts[1] - 1;
                }

                int intPart = 0;
                Vector v1 = new Vector(first.Count);
                Vector v2 = new Vector(last.Count);
                Vector vcp = new Vector(2);
                vcp.Add(PointReal.Empty);
                vcp.Add(PointReal.Empty);
             
                while (true)
                {
                    v1.Clear();
                    for (int i = top; i <= bottom; i++)
                        v1.Add(first[i]);

                    // A tiny tolerance, so the vertical-line inside test is almost exact here
                    // instead of using the touch limit.
                    double p = 0.00000001;
                    int lNumParts = last.Parts.Count;
                    int kAux, kAux_ = 0;
                    int k = 0;
                    
                    if (lNumParts < 2)
                    {
                        kAux = 0;
                        kAux_ = last.Count - 1;
                    }
                    else
                    {
                        kAux = last.Parts[0];
                        kAux_ = last.Parts[1] - 1;
                    }
                    int paux;
                    while (true)
                    {
                        v2.Clear();
                        for (int i = kAux; i <= kAux_; i++)
                            v2.Add(last[i]);

                        paux = 0;
                        for (int i = 0; i < v2.Count; i++)
                            if (v1.VertLineMethodPointInPolygon2D(v2[i], out dist,
                                p) >= -2)
                            {
                                paux++;
                            }

                        // A ring of the other item counts as contained only when all its points
                        // are inside this ring and none of its edges cross it.
                        if (paux == v2.Count)
                        {
                            if (!Globals.VectIntersect(v1, v2, null, true, false))
                            {
                                intPart++;
                            }
                            else
                            {
                                // intersection found, but maybe isn't true.
                                bool blnNext = false;
                                for (int i = 0; i < v2.Count-1; i++)
                                {
                                    vcp[0] = v2[i];
                                    vcp[1] = v2[i + 1];

                                    if (Globals.VectIntersect(v1, vcp, null, true, false))
                                    {
                                        blnNext = true;
                                        break;
                                    }
                                }
                                if (!blnNext)
                                    intPart++;
                            }
                        }
                        if (lNumParts < 2) //doesn't contain parts
                        {
                            break;
                        }
                        else
                        {
                            k++;
                            if (k >= lNumParts)
                            {
                                break;
                            }
                            else
                            {
                                kAux = last.Parts[k];
                                kAux_ = k < lNumParts - 1 ? last.Parts[k + 1] - 1 : last.Count - 1;
                            }
                        }
                    }
                    // The other item is contained once the number of contained rings equals its
                    // ring count, or equals 1 when it has a single part. The count builds up
                    // across this item's rings, so different rings may each hold part of the other
                    // item.
                    if (intPart > 0)
                    {
                        if (last.Parts.Count < 2)
                        {
                            if (intPart == 1)
                                return true;
                        }
                        else if (intPart == last.Parts.Count)
                            return true;
                    }
                    if (numParts < 2) //doesn't contain parts
                    {
                        break;
                    }
                    else
                    {
                        partIndex++;
                        if (partIndex >= numParts)
                        {
                            break;
                        }
                        else
                        {
                            top = first.Parts[partIndex];
                            bottom = partIndex < numParts - 1 ? first.Parts[partIndex + 1] - 1 : first.Count - 1;
                        }
                    }
                }
                return last.Parts.Count < 2 ? intPart == 1 : intPart == last.Parts.Count;
            }
        }

        /// <summary>
        /// Specifies if the track item contains another one.
        /// </summary>
        /// <param name="item">The track item to be checked if contained.</param>
        /// <returns>A boolean indicating whether the track item contains @item</returns>
        public override bool Contains(DrawTrackItem item)
        {
            return IntersectShape(item) || FullyContains(item);
        }

        /// <summary>
        /// Specifies if the track item intersects an item.
        /// </summary>
        /// <param name="item">The track item to be checked if intersects this one.</param>
        /// <returns>A boolean indicating whether the track item intersects @item</returns>
        public override bool Intersects(DrawTrackItem item)
        {
            return IntersectShape(item);
        }

        /// <summary>
        /// Specifies if the item contains a centroid (centre of gravity).
        /// </summary>
        /// <param name="item">The track item to be checked if contained by this one.</param>
        /// <returns>A boolean indicating whether the track item is inside the
        /// item</returns>
        public override bool ContainsCentroid(DrawTrackItem item)
        {
            PointReal p;
            item.Centroid(out p);
            return IsPointInsideMe(p);
        }

        /// <summary>
        /// Specify if a certain track item is completely or partially outside the closed
        /// curve.
        /// </summary>
        /// <param name="item">The track item that we are checking if is outside some item.</param>
        /// <returns>A boolean indicating whether the track item is outside the
        /// item</returns>
        public override bool Outside(DrawTrackItem item)
        {
            // Outside is true unless the other item fully contains this one, so a partial overlap
            // also counts as outside.
            return !(item.FullyContains(this));
        }

        /// <summary>
        /// Specify if a certain track item is fully outside the closed curve.
        /// </summary>
        /// <param name="item">The track item that we are checking if is fully outside.</param>
        /// <returns>A boolean indicating whether the track item is fully outside 
        /// track.</returns>
        public override bool FullyOutside(DrawTrackItem item)
        {
            // Fully outside requires both no edge crossing and not being enclosed by the other
            // item.
            return (!IntersectShape(item) && !(item.FullyContains(this)));
        }
        #endregion
    }
    
    /// <summary>
    /// Represents a track item that is a polygon.
    /// </summary>
    /// <remarks>Use this class to represent a polygon track item.</remarks>
    public class DrawPolygonTrackItem : DrawClosedTrackItem
    {
        #region Constructors

        public DrawPolygonTrackItem() : this(4)
        {
        }

        public DrawPolygonTrackItem(int numpts) : base(numpts, true)
        {
        }

        public DrawPolygonTrackItem(PointReal[] pts) : base(pts, true)
        {
        }

        public DrawPolygonTrackItem(Vector vector) : base(vector.Count, true)
        {
            // The constructor copies the vector into the stored points; the drawn points are those
            // same points.
            this.Points.CopyFrom(vector);
        }

        public DrawPolygonTrackItem(DrawTrackItem item) : base(item.DrawPoints.Count, true)
        {
            this.Points.CopyFrom(item.DrawPoints);
        }

        #endregion

        #region Overriden Methods
        protected override Vector GetDrawPoints()
        {
            // A polygon is drawn straight from its stored points, with no derived outline.
            return Points;
        }

        /// <summary>
        /// Loads the track item from stream and updates its <see cref="TrackItem.Bounds"/> property.
        /// </summary>
        /// <param name="r"> A <see cref="BinaryReader"/> that loads the track item
        /// from the stream.</param>
        /// <remarks>The reader param is a reference to an already created instance
        /// of BinaryReader.</remarks>
        public override void LoadFromStream(BinaryReader r)
        {
            base.LoadFromStream(r);
            // Bounds are recomputed after loading because the loaded points may differ from the
            // ones the bounds were last taken from.
            UpdateBounds();
        }

        public override void UpdateControlPoint(int index, ControlPointType pttype, PointReal Value)
        {
            Points.BeginUpdate();
            try
            {
                switch (pttype)
                {
                    case ControlPointType.ItemPoint:
                        bool lastIsFirst;
                        if (index == 0)
                        {
                            // When the ring is closed, with the last point equal to the first,
                            // moving either end moves both so the ring stays closed.
                            lastIsFirst = Points[0] == Points[Points.Count - 1];
                            Points[0] = Value;
                            if (lastIsFirst)
                                Points[Points.Count - 1] = Value;
                        }
                        else if (index == Points.Count - 1)
                        {
                            lastIsFirst = Points[0] == Points[Points.Count - 1];
                            Points[Points.Count - 1] = Value;
                            if (lastIsFirst)
                                Points[0] = Value;
                        }
                        else if ((index > 0) && (index < Points.Count - 1))
                            Points[index] = Value;
                        break;
                    case ControlPointType.Move:
                        PointReal movePt;
                        MoveControlPoint(out movePt);
                        // A move shifts every vertex by the offset from the current centroid to
                        // the new position.
                        MatrixReal change = MatrixReal.Translate2D(Value.X - movePt.X, Value.Y - movePt.Y);

                        for (int i = 0; i < Points.Count; i++)
                            Points[i] = MatrixReal.TransformPoint2D(Points[i], change);
                        break;
                }
            }
            finally
            {
                // EndUpdate is in finally, so updates are turned back on even when an edit throws.
                Points.EndUpdate();
            }
        }

        public override bool ContainsValidInfo()
        {
            // A polygon needs at least three points to be valid.
            return Points.Count > 2;
        }

        public override void UpdateBounds()
        {
            if (Points == null) return;
            if (TransformMatrix == null)
                Bounds = DrawPoints.Bounds;
            else
            Bounds = MatrixReal.TransformBoundingBox2D(DrawPoints.Bounds,
                TransformMatrix);
        }
        #endregion
    }
    
    /// <summary>
    /// Represents a track item that is a Rectangle.
    /// </summary>
    /// <remarks>Use this class to represent a 2D or 3D rectangle track item.</remarks>
    public class DrawRectangleTrackItem : DrawClosedTrackItem
    {
        #region Constructors
        //Default Constructor
        public DrawRectangleTrackItem()
            : this(PointReal.Empty, PointReal.Empty)
        {
        }

        //Prametrized Constructor
        public DrawRectangleTrackItem(PointReal p1, PointReal p2)
            : base(new PointReal[] { p1, p2 }, false)
        {
            // Only two opposite corners are stored, normalized so that Points[0] is the minimum
            // and Points[1] the maximum corner.
            RectReal r = RectReal.Empty;
            r.Emin = p1;
            r.Emax = p2;
            r.Normalize();
            BeginUpdate();
            try
            {
                Points[0] = r.Emin;
                Points[1] = r.Emax;
            }
            finally
            {
                EndUpdate();
            }
        }

        #endregion

        #region Methods
        protected Vector CalcPolyPoints(Vector temp)
        {
            RectReal r = RectReal.Empty;
            r.Emin = Points[0];
            r.Emax = Points[1];
            r.Normalize();

            if (temp == null)
            {
                temp = new Vector(5);
            }
            else
            {
                temp.Clear();
            }
            // The outline is the four corners plus the first corner again: min, (xmax,ymin), max,
            // (xmin,ymax), min.
            temp.Add(r.Emin);
            temp.Add(r.Xmax, r.Ymin);
            temp.Add(r.Emax);
            temp.Add(r.Xmin, r.Ymax);
            temp.Add(r.Emin);
            return temp;
        }

        protected override Vector GetDrawPoints()
        {
            // The outline is cached; UpdateBounds rebuilds it, so changes to Points must go
            // through UpdateBounds.
            if (PolyPoints == null)
                PolyPoints = CalcPolyPoints(PolyPoints);
            return PolyPoints;
        }

        protected void MoveControlPoint(out PointReal movePt)
        {
            movePt = new PointReal((Points[0].X + Points[1].X) / 2, (Points[0].Y + Points[1].Y) / 2);
        }

        protected Vector PolyPoints;

        /// <summary>
        /// Loads from stream.
        /// </summary>
        /// <param name="r">The <see cref="BinaryReader"/> used to load the track item from
        /// stream.</param>
        public override void LoadFromStream(BinaryReader r)
        {
            base.LoadFromStream(r);
            // The rectangle keeps exactly two points, so growth is turned off again after loading.
            Points.CanGrow = false;
            UpdateBounds();
        }

        /// <summary>
        /// Saves to Stream.
        /// </summary>
        /// <param name="w">The <see cref="BinaryWriter"/> used to save the track item.</param>
        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);
        }

        /// <summary>
        /// Update the <see cref="TrackItem.Bounds"/> of the rectangle track item, after one of the
        /// points is updated, due to transforms or other things like that.
        /// </summary>
        public override void UpdateBounds()
        {
            if (Points.Count < 2) return;

            PolyPoints = CalcPolyPoints(PolyPoints);
            if (TransformMatrix != null)
                Bounds = MatrixReal.TransformBoundingBox2D(PolyPoints.Bounds,
                    TransformMatrix);
            else
                Bounds = PolyPoints.Bounds;
        }

        /// <summary>
        /// Updates the control point at the specified index, using the control point
        /// type.
        /// </summary>
        /// <param name="index">The index of control point we are updating.</param>
        /// <param name="pttype">The type of control point we are updating.</param>
        /// <param name="value">The position the control point is moved to.</param>
        public override void UpdateControlPoint(int index, ControlPointType pttype, PointReal value)
        {
            Points.BeginUpdate();//disableupdate
            try
            {
                Vector polyPoints = CalcPolyPoints(null);
                switch (index)
                {
                    case 0:
                        // Handle 0 is the left edge: its two corners are projected toward the
                        // dragged point along the horizontal edges, and the closing point is kept
                        // equal to the first.
                        polyPoints[3] = Globals.Perpend(value, polyPoints[2], polyPoints[3]);
                        polyPoints[0] = Globals.Perpend(value, polyPoints[0], polyPoints[1]);
                        polyPoints[4] = polyPoints[0];
                        break;
                    case 1:
                        // Handle 1 is the right edge and moves corners 1 and 2 in the same way.
                        polyPoints[1] = Globals.Perpend(value, polyPoints[0], polyPoints[1]);
                        polyPoints[2] = Globals.Perpend(value, polyPoints[2], polyPoints[3]);
                        break;
                    case 2:
                        PointReal movePt;
                        MoveControlPoint(out movePt);
                        MatrixReal change = MatrixReal.Translate2D(value.X - movePt.X,
                            value.Y - movePt.Y);
                        for (int i = 0; i < polyPoints.Count; i++)
                        {
                            polyPoints[i] = MatrixReal.TransformPoint2D(polyPoints[i], change);
                        }
                        break;
                }

                // The corners are turned back into a new min and max pair, taken from the center
                // and the side lengths; for example, a center of (5,5) with sides 4 and 2 gives
                // (3,4) and (7,6).
                RectReal r = polyPoints.Bounds;
                double centerX = (r.Emin.X + r.Emax.X) / 2;
                double centerY = (r.Emin.Y + r.Emax.Y) / 2;
                double halfWidth = Globals.Dist2D(polyPoints[0],polyPoints[1]) / 2;
                double halfHeight = Globals.Dist2D(polyPoints[0], polyPoints[3]) / 2;
                Points[0] = new PointReal(centerX - halfWidth, centerY - halfHeight);
                Points[1] = new PointReal(centerX + halfWidth, centerY + halfHeight);
            }
            finally
            {
                Points.EndUpdate();
            }
        }

        /// <summary>
        /// Gets the control points for a rectangle track item.
        /// </summary>
        /// <returns>The control points for the rectangle track item.</returns>
        /// <remarks>When a track item is selected under a <i>Edit</i> editor mode we
        /// have to provide some control points to move and resize the track
        /// item. This method returns those specific control points.</remarks>
        public override Vector GetControlPoints()
        {
            PointReal movePt;

            //first we get the rectangle points!
            PointReal[] rectPoints = new PointReal[4];
            RectReal r = RectReal.Empty;
            r.Emin = Points[0];
            r.Emax = Points[1];
            r = Globals.ReorderRect2D(r); //Not strictly necessary, but it doesn't hurt
            rectPoints[0] = r.Emin;
            rectPoints[1] = new PointReal(r.Emax.X, r.Emin.Y);
            rectPoints[2] = r.Emax;
            rectPoints[3] = new PointReal(r.Emin.X, r.Emax.Y);

            /* Control points are returned in the following order:
             * 1 - First control point on the editing band, the left, center one.
             * 2 - Second control point on the editing band, the right, center one.
             * 3 - The control point we use for moving, located at the center of the rectangle.
             */

            Vector result = new Vector();
            // The left and right handles sit at the middle points of the vertical edges, and the
            // move handle comes last at index 2.
            result.Add((rectPoints[0].X + rectPoints[3].X) / 2, (rectPoints[0].Y + rectPoints[3].Y) / 2);
            result.Add((rectPoints[1].X + rectPoints[2].X) / 2, (rectPoints[1].Y + rectPoints[2].Y) / 2);
            MoveControlPoint(out movePt);
            result.Add(movePt);

            return result;
        }

        public override ControlPointType GetControlPointType(int Index)
        {
            var type = ControlPointType.ItemPoint;
            if (Index == 2)
                type = ControlPointType.Move;
            return type;
        }

        public override void ApplyTransform()
        {
            //this method calculates the new TransformMatrix after a transformation was applied to the item.

            PointReal[] rectPoints = new PointReal[4];
            
            // 1 - we have to get the rect points of this item.
            RectReal r = RectReal.Empty;
            r.Emin = Points[0];
            r.Emax = Points[1];
            r = Globals.ReorderRect2D(r);
            rectPoints[0] = r.Emin;
            rectPoints[1] = new PointReal(r.Emax.X, r.Emin.Y);
            rectPoints[2] = r.Emax;
            rectPoints[3] = new PointReal(r.Emin.X, r.Emax.Y);

            // we must calculate more 1 thing: the rect center
            PointReal center = new PointReal((r.Xmin + r.Xmax) / 2, (r.Ymin + r.Ymax) / 2);

            // 2 - transform the points to the new Transform Matrix.
            for (int I = 0; I <= 3; I++)
                rectPoints[I] = MatrixReal.TransformPoint2D(rectPoints[I], TransformMatrix);
            // transform the center rect point.
            center = MatrixReal.TransformPoint2D(center, TransformMatrix);

            // 3 - then we reset the transform matrix.
            TransformMatrix = MatrixReal.IDENTITY_MATRIX2D;

            // update the 2 base points, that are always Emin and Emax.
            BeginUpdate(); // disable update
            // Only the min and max corners are kept, so any rotation in the matrix is lost and
            // only an axis-aligned box remains.
            Points[0] = rectPoints[0];
            Points[1] = rectPoints[2];
            EndUpdate(); //reenable update
        }

        public override bool ContainsValidInfo()
        {
            return Points.Count == 2;
        }

        #endregion
    }
}
