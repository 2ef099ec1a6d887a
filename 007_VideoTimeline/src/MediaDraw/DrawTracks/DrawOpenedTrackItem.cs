using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;

namespace VideoTimeline.MediaDraw.DrawTracks
{
    /// <summary>
    /// Represents a track item that is a 2D or 3D polyline.
    /// </summary>
    /// <remarks>Use this class to represent 2D or 3D polyline tracks.</remarks>
    public class DrawOpenedTrackItem : DrawTrackItem
    {
        /// <summary>
        /// Gets the pen for painting an outlined line.
        /// </summary>
        /// <value>A <see cref="Pen"/> instance representing the pen for drawing this
        /// track item.<para>Not <b>null</b></para></value>
        protected override PenStyle GetPenStyle()
        {
            return _PenStyle;
        }

        /// <summary>
        /// Sets the pen for painting an outlined line.
        /// </summary>
        /// <param name="value"> The <see cref="Pen"/> instance representing the pen for
        /// drawing the item. <para>Not <b>null</b></para></param>
        protected override void SetPenStyle(PenStyle value)
        {
            _PenStyle = value;
        }


        /// <summary>
        /// The pen for painting an outlined line.
        /// </summary>
        private PenStyle _PenStyle = new PenStyle();


        /// <summary>
        /// Initializes a new instance of the <b>DrawOpenedTrackItem</b> class.
        /// </summary>
        /// <param name="numpts">Number of Points in the item.</param>
        /// <param name="cangrow">A bool indicating if new points can be added to the item.</param>
        /// <remarks>This constructor is used when you want to add points to a new instance of
        /// a line. Initially, no points are created.<br/>For example: <code>DrawOpenedTrackItem a =
        /// new DrawOpenedTrackItem(0,true);</code></remarks>
        public DrawOpenedTrackItem(int numpts, bool cangrow)
            : base(numpts, cangrow)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>DrawOpenedTrackItem</b> class specifying an
        /// array of points and a bool indicating if new points can be added to it.
        /// </summary>
        /// <param name="points">An array of points specifying the polyline.</param>
        /// <param name="canGrow">Boolean indicating if new points can be added to item.</param>
        public DrawOpenedTrackItem(PointReal[] points, bool canGrow)
            : base(points.GetUpperBound(0) - points.GetLowerBound(0) + 1, true)
        {
            // BeginUpdate/EndUpdate wrap the batch add so the points are added as one update;
            // CanGrow is set only afterwards because the base was built with growth on, which
            // AddPoints needs.
            Points.BeginUpdate();
            Points.AddPoints(points);
            Points.EndUpdate();
            Points.CanGrow = canGrow;
        }

        /// <summary>
        /// Initializes a new instance of the <b>DrawOpenedTrackItem</b> class specifying a
        /// <see cref="Vector"/> of points and a bool indicating if new points can be added to it.
        /// </summary>
        /// <param name="vector">A <see cref="Vector"/> containing the points of the polyline.</param>
        /// <param name="canGrow">Boolean indicating if new points can be added to item.</param>
        public DrawOpenedTrackItem(Vector vector, bool canGrow)
            : base(vector.Count, true)
        {
            // The base is sized to vector.Count with growth on so CopyFrom can fill it; the
            // caller's canGrow is applied only after the copy.
            Points.CopyFrom(vector);
            Points.CanGrow = canGrow;
        }

        /// <summary>
        /// Start point of the polypolyline track item.
        /// </summary>
        /// <returns>Returns a <see cref="PointReal"/> representing the start point of the polyline.</returns>
        public PointReal? From
        {
            get
            {
                // With no points there is no start point and null is returned.
                if (Points.Count > 0)
                    return Points[0];
                else
                    return null;
            }
        }

        /// <summary>
        /// Final point of the polyline track item.
        /// </summary>
        /// <returns>Returns a <see cref="PointReal"/> representing the final point of the polyline.</returns>
        public PointReal? To
        {
            get
            {
                // A single point has a start but no end, so To needs at least two points; with one
                // point To is null while From is not.
                if (Points.Count > 1)
                    return Points[Points.Count - 1];
                else
                    return null;
            }
        }

        #region IDrawItem Members
        
        /// <summary>
        /// Draws the track item.
        /// </summary>
        /// <param name="track">A paraterer of the DrawTrack type that is not used.</param>
        /// <param name="grapher">The Grapher object used in drawing the polyline.</param>
        /// <param name="graphics">The Graphics object to be used in drawing the track item.</param>
        /// <param name="clipArea"> The outline of the viewport in World coordinates.</param>
        /// <param name="mode">The drawing mode used.</param>
        public override void Draw(DrawTrack track, Grapher grapher, Graphics graphics, RectReal clipArea,
                                  ShapeDrawMode mode)
        {
            DrawPoints.DrawOpened(grapher, graphics, clipArea, Bounds, PenStyle, TransformMatrix, mode);
        }

        /// <summary>
        /// Draw an arrow on the polyline which indicates the left direction.
        /// </summary>
        /// <param name="track"><see cref="DrawTrack"/> reference.</param>
        /// <param name="grapher">The Grapher object used in drawing the polyline.</param>
        /// <param name="graphics">The Graphics object to be used in drawing the track item.</param>
        /// <param name="clipArea"> The outline of the viewport in World coordinates.</param>
        /// <param name="mode">The drawing mode used.</param>
        public void DrawLeftArrow(DrawTrack track, Grapher grapher, Graphics graphics, RectReal clipArea,
                                  ShapeDrawMode mode)
        {
            // The box is clipped horizontally only; the full vertical extent is restored so the
            // arrow keeps the item's height.
            RectReal r = Globals.ClipBoxToArea(Bounds, clipArea);
            r.Ymin = Bounds.Ymin;
            r.Ymax = Bounds.Ymax;
            Rectangle newRect = grapher.RealToRect(r);
            // The arrow box is a square with the height's side, anchored at the left edge,
            // narrowed to the visible width, then shrunk by 2 pixels on each side; for example, 20
            // by 100 pixels becomes 16 by 16 at (2, 2).
            Rectangle newRect2 = new Rectangle(newRect.Left, newRect.Top,
                newRect.Height, newRect.Height);
            if (newRect2.Width > newRect.Width)
                newRect2.Width = newRect.Width;
            newRect2.Inflate(-2, -2);

            // The arrow is drawn only when the left end was clipped away, meaning the line goes on
            // past the left side of the view.
            if (r.Xmin != Bounds.Xmin)
            {
                string s = "VideoTimeline.Resources.left_arrow.png";
                System.Reflection.Assembly a = typeof (TracksSource).Assembly;
                System.IO.Stream stream = a.GetManifestResourceStream(s);
                // When the embedded image resource is not found, nothing is drawn.
                if (stream != null)
                {
                    using (Image img = new Bitmap(stream))
                    {
                        graphics.DrawImage(img, newRect2.Left, newRect2.Top);
                        stream.Close();
                        stream.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing since polyline cannot fully contain any other track item.
        /// </summary>
        /// <param name="item">A track item that we checking if can be contained in the first.</param>
        /// <returns>A <see cref="bool"/> that indicates whether the polyline contains @item.</returns>
        /// <remarks>Polylines cannot contain any track item. This method is overridden
        /// from the <see cref="DrawTrackItem"/> base class.</remarks>
        public override bool FullyContains(DrawTrackItem item)
        {
            return false;
        }

        /// <summary>
        /// Does nothing since polyline cannot contain any other track item.
        /// </summary>
        /// <param name="item">A track item that we checking if can be contained in the first.</param>
        /// <returns>A <see cref="bool"/> that indicates whether the polyline contains @item.</returns>
        /// <remarks>Polylines cannot contain any track item. This method is overridden
        /// from the <see cref="DrawTrackItem"/> base class.</remarks>
        public override bool Contains(DrawTrackItem item)
        {
            return false;
        }

        /// <summary>
        /// Force polylines to use intersection mode.
        /// </summary>
        /// <param name="item">A track item that we checking if intersects the
        /// polyline.</param>
        /// <returns>A <see cref="bool"/> that indicates whether the polyline intersects @item.</returns>
        /// <remarks>This method overrides the base class method to force polylines to use
        /// intersection mode.</remarks>
        public override bool Intersects(DrawTrackItem item)
        {
            return IntersectShape(item);
        }
        #endregion

        #region Selection Members
        /// <summary>
        /// Checks whether the first point of the polyline lies outside its own drawn line.
        /// </summary>
        /// <param name="item">The track item being checked.</param>
        /// <returns>A <see cref="bool"/> with the result of the check.</returns>
        public override bool ContainsCentroid(DrawTrackItem item)
        {
            double dist = 0;

            // This tests only the item's own first point against its own line and ignores the item
            // argument; -1 is the result that counts as "not on the line".
            return DrawPoints.PointOnPolyLine2D(Points[0], ref 
                dist, 0, TransformMatrix) == -1;
        }

        /// <summary>
        /// Specifies if track item is outside an item.
        /// </summary>
        /// <param name="item">A track item that we're checking if we're outside </param>
        /// <returns>Returns a <see cref="bool"/> that indicates whether @item 
        /// intersects or or is fully outside the track item.</returns>
        public override bool Outside(DrawTrackItem item)
        {
            return (IntersectShape(item) || FullyOutside(item));
        }

        /// <summary>
        /// Specifies if the track item is fully outside an item.
        /// </summary>
        /// <param name="item">A track item that we're checking if we're fully outside </param>
        /// <returns>Returns a <see cref="bool"/> that indicates whether @item is fully outside the
        /// track item.</returns>
        public override bool FullyOutside(DrawTrackItem item)
        {
            double dist;
            List<Vector> v1;
            List<Vector> v2;
            if (!item.IsClosed())
            {
                // The fast path applies only when neither shape has more than one part; otherwise
                // every part of one is tested against every part of the other.
                if (Points.Parts.Count < 2 && item.Points.Parts.Count < 2)
                {
                    // Two open shapes are fully apart exactly when their lines do not cross.
                    return !Globals.VectIntersect(DrawPoints, item.DrawPoints, null, false, false);
                }
                else
                {
                    v1 = TimelineGlobals.DrawGetListOfVectors(this);
                    v2 = TimelineGlobals.DrawGetListOfVectors(item);
                    for (int i = 0; i < v1.Count; i++)
                        for (int j = 0; j < v2.Count; j++)
                            if (Globals.VectIntersect(v1[i], v2[j], null, false, false))
                                return false;
                    return true;
                }
            }
            else
            {
                // When the other item is closed, any of this line's points inside or touching it
                // (code at least -2) means this line is not fully outside.
                if (Points.Parts.Count < 2 && item.Points.Parts.Count < 2)
                {
                    for (int i = 0; i < DrawPoints.Count; i++)
                        if (item.DrawPoints.PointInPolygon2D(DrawPoints[i], out dist,
                            TimelineGlobals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D) >= -2)
                            return false;
                    return true;
                }
                else
                {
                    v1 = TimelineGlobals.DrawGetListOfVectors(this);
                    v2 = TimelineGlobals.DrawGetListOfVectors(item);
                    for (int i = 0; i < v1.Count; i++)
                    {
                        Vector vect = v1[i];
                        for (int j = 0; j < vect.Count; j++)
                            for (int k = 0; k < v2.Count; k++)
                                if (
                                    v2[k].PointInPolygon2D(vect[j], out dist, TimelineGlobals.Preferences.TouchLimit,
                                        MatrixReal.IDENTITY_MATRIX2D) >= -2)
                                    return false;
                    }
                    return true;
                }
            }
        }
        #endregion

        #region Control Points Methods
        /// <summary>
        /// Gets control points to be used in Edit mode for polylines.
        /// </summary>
        /// <returns>The Control Points to be used during Edit mode.</returns>
        /// <remarks>When polylines are selected, we provide them with their points and
        /// one extra control point to drag.</remarks>
        public override Vector GetControlPoints()
        {
            PointReal movePt;
            // The vertices come first and the move point is appended, so its index equals
            // Points.Count, which GetControlPointType relies on.
            Vector result = new Vector(Points.Count + 2);
            result.CopyFrom(Points);
            MoveControlPoint(out movePt);
            result.Add(movePt);
            
            return result;
        }

        /// <summary>
        /// Gets the type of a control point with the specified Index.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        /// <returns>Returns a <see cref="ControlPointType"/> that specifies the specified 
        /// control points type.</returns>
        public override ControlPointType GetControlPointType(int index)
        {
            var type = ControlPointType.ItemPoint;
            // Only the index right after the last vertex is the move handle; every other index is
            // treated as a vertex.
            if (index == Points.Count)
                type = ControlPointType.Move;
            return type;
        }

        /// <summary>
        /// Initializes an already created polyline track item.
        /// </summary>
        public override void Initialize()
        {
            PenStyle.CopyFrom(TimelineGlobals.Preferences.Default.PenStyle);
        }
        
        /// <summary>
        /// Calculates the Move control point of polylines.
        /// </summary>
        /// <param name="movePt">The position to move the control point to (Out).</param>
        /// <remarks>This method returns the centroid of the polyline,
        /// during Edit mode.</remarks>
        protected void MoveControlPoint(out PointReal movePt)
        {
            Centroid(out movePt);
        }
        #endregion

        #region Picking Members

        /// <summary>
        /// Overriden, in order to point code polyline in a different way.
        /// </summary>
        /// <param name="point">The point in World Coordinates.</param>
        /// <param name="aperture">The minimum distance (aperture) in World Coordinates.</param>
        /// <param name="distance">Returns the minimum distance to the track item (Out).</param>
        /// <param name="selectPickingInside">
        /// A Boolean value indicating whether if we use
        /// picking inside rule.</param>
        /// <param name="useDrawPoints">Indicates if we use the draw points method or normal points. In some cases we need to use
        /// the normal points method, for example when we point testing to select a shape!</param>
        /// <returns>A <see cref="PointCodes"/> indicating the relative position of the
        /// point.</returns>
        public override int PointCode(PointReal point, double aperture, 
            ref double distance, bool selectPickingInside, bool useDrawPoints)
        {
            int result = base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
            
            // A base code of at least -2 is a final answer; lower codes fall through to testing
            // distance to the line.
            if (result >= -2)
                return result;
            else
            {
                // Picking may use the stored Points instead of the drawn points, for example when
                // selecting a shape.
                Vector drw = useDrawPoints ? DrawPoints : Points;
                return drw.PointOnPolyLine2D(point, ref distance, aperture, TransformMatrix);
            }
        }

        #endregion

        #region IReadable Implementations

        /// <summary>
        /// Loads the track item from stream and updates its <see cref="TrackItem.Bounds"/> property.
        /// </summary>
        /// <param name="reader"> A <see cref="BinaryReader"/> that loads the track item 
        /// from the stream.</param>
        /// <remarks>The reader param is a reference to an already created instance of
        /// BinaryReader.</remarks>
        public override void LoadFromStream(BinaryReader reader)
        {
            // The pen is read after the base data, so it must be written in that same order in
            // SaveToStream.
            base.LoadFromStream(reader);
            PenStyle.LoadFromStream(reader);
        }

        /// <summary>
        /// Saves the curve to stream @writer.
        /// </summary>
        /// <param name="writer">A <see cref="BinaryWriter"/> used for saving the track item.</param>
        /// <remarks>The <i>writer</i> is a refference to an already created instance of 
        /// BinaryWriter.</remarks>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            PenStyle.SaveToStream(writer);
        }

        #endregion
    }
}
