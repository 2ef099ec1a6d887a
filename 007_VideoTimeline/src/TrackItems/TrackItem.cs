/*
 * Abstract base for items placed on a timeline track: each item owns a point Vector (possibly
 * split into parts), an optional 2D transform matrix, cached bounds, selection state and a list of
 * events. Subclasses supply drawing, styles, draw points and control-point kinds through the
 * protected virtual getters and setters. Whenever the points change outside an update batch,
 * UpdateBounds recomputes the cached bounds, and the transform matrix is folded into them. Wrap
 * bulk edits in BeginUpdate/EndUpdate so that bounds are recomputed once at the end. Copying and
 * cloning go through the binary SaveToStream/LoadFromStream record, so anything a subclass
 * serializes is copied too.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;
using FontStyle = Lorbefen.BrimeNia.Core.FontStyle;

using VideoTimeline.Engine;
using VideoTimeline.RTreeCore;
using VideoTimeline.TracksCore;
using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.EventsDef;
using Lorbefen.BrimeNia.WinForms.TypeEditors;

namespace VideoTimeline.TrackItems
{
    /// <summary>
    /// Base type for track items; subclasses override the Get/Set hooks and Draw, and are built by
    /// TimelineGlobals.CreateTrackItem when cloned.
    /// </summary>
    public abstract class TrackItem : ICloneable
    {
        /// <summary>
        /// Identifier stored as the first field of the base binary record, after the version.
        /// </summary>
        private int _Oid;
        private bool _Enabled = true;
        private bool _Repeatable = false;
        private int _Tag2;
        private object _Tag;
        private string _Name;
        /// <summary>
        /// Geometry storage. Parts holds the start index of each part, and fewer than two entries
        /// means the whole vector is a single part.
        /// </summary>
        private Vector _Points;
        /// <summary>
        /// Cached extent; starts as RectReal.Invalid and is rewritten by UpdateBounds from the
        /// points and the transform.
        /// </summary>
        protected RectReal _Bounds;
        /// <summary>
        /// Vertex indices that DrawControlPoints draws with the larger marker.
        /// </summary>
        private IntegerList _SelectedVertices;
        /// <summary>
        /// Filter mask for DrawControlPoints; None shows every kind, otherwise a point is drawn
        /// only if its type shares a flag with this mask.
        /// </summary>
        private ControlPointType _ControlPointsToShow;
        private List<EventBase> _Events = new List<EventBase>();
        /// <summary>
        /// Null stands for the identity transform; the setter stores null instead of an identity
        /// matrix.
        /// </summary>
        private MatrixReal _TransformMatrix;

        /// <summary>
        /// Default id of -1; subclasses override to report their own kind.
        /// </summary>
        protected virtual int GetTrackItemID()
        { return -1; }
        public int TrackItemID { get { return GetTrackItemID(); } }


        //
        // Properties
        //
        public int Oid
        {
            get { return _Oid; }
            set { _Oid = value; }
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        public bool Repeatable
        {
            get { return _Repeatable; }
            set { _Repeatable = value; }
        }

        public List<EventBase> Events
        {
            get { return _Events; }
        }

        public int Tag2
        { 
            get { return _Tag2; }
            set { _Tag2 = value; }
        }

        public object Tag
        { 
            get { return _Tag; }
            set { _Tag = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public Vector Points
        {
            get { return _Points; }
            set { _Points = value; }
        }

        /// <summary>
        /// Bounds goes through these virtual hooks so a subclass can compute or intercept it;
        /// UpdateBounds writes through the setter too.
        /// </summary>
        protected virtual RectReal GetBounds()
        { return _Bounds; }
        protected virtual void SetBounds(RectReal value)
        { _Bounds = value; }
        public RectReal Bounds
        {
            get { return GetBounds(); }
            set { SetBounds(value); }
        }

        public IntegerList SelectedVertices
        {
            get { return _SelectedVertices; }
            set { _SelectedVertices = value; }
        }

        public ControlPointType ControlPointsToShow
        {
            get { return _ControlPointsToShow; }
            set { _ControlPointsToShow = value; }
        }

        //
        // Methods
        //
        public TrackItem(int numpts, bool cangrow)
        {
            // Bounds start Invalid until the first UpdateBounds, so relation tests before then
            // compare against an invalid rectangle.
            _Bounds = RectReal.Invalid;
            _Points = new Vector(numpts);
            _Points.CanGrow = cangrow;
            Initialize();
            // The change callback is attached only after Initialize, so the subclass's Initialize
            // runs before bounds tracking is hooked to the points.
            _Points.Change = new ValueChanged(this.UpdateBounds);
        }

        /// <summary>
        /// By default the drawn points are the raw, untransformed points; callers such as
        /// DrawControlPoints and PointCode apply TransformMatrix themselves.
        /// </summary>
        protected virtual Vector GetDrawPoints() { return _Points; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Vector DrawPoints { get { return GetDrawPoints(); } }

        /// <summary>
        /// Style hooks return null in the base class; only subclasses that have styles override
        /// them.
        /// </summary>
        protected virtual PenStyle GetPenStyle() { return null; }
        protected virtual void SetPenStyle(PenStyle value) { }
        public PenStyle PenStyle
        {
            get { return GetPenStyle(); }
            set { SetPenStyle(value); }
        }

        protected virtual BrushStyle GetBrushStyle() { return null; }
        protected virtual void SetBrushStyle(BrushStyle value) { }
        public BrushStyle BrushStyle
        {
            get { return GetBrushStyle(); }
        }

        protected virtual FontStyle GetFontStyle() { return null; }
        protected virtual void SetFontStyle(FontStyle value) { }
        public FontStyle FontStyle
        {
            get { return GetFontStyle(); }
            set { SetFontStyle(value); }
        }

        /// <summary>
        /// Rendering is left entirely to subclasses; the base draws nothing.
        /// </summary>
        public virtual void Draw(Track track, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode mode) { }

        #region Set Transformation Matrix
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public MatrixReal TransformMatrix
        {
            get { return _TransformMatrix; }
            set
            {
                // An identity matrix is stored as null, so HasTransform is true only for a real
                // transform.
                if (value == null || value.IsEqualTo(MatrixReal.IDENTITY_MATRIX2D))
                    _TransformMatrix = null;
                else
                {
                    // The item keeps its own matrix instance and fills it with CopyFrom rather
                    // than holding on to the caller's reference.
                    if (_TransformMatrix == null) _TransformMatrix = new MatrixReal(false);
                    _TransformMatrix.CopyFrom(value);
                }
                // Inside an update batch the bounds refresh is deferred; EndUpdate recomputes
                // them.
                if (!_Points.InUpdate()) UpdateBounds();
            }
        }

        #endregion
        //
        // Topological methods to find shape relationship and integration
        #region Topological methods to find shape relationship and integration

        public void SplitTo(List<TrackItem> items)
        {


            // Each part of the points becomes a separate clone of this item, appended to items in
            // part order. Example: Count 10 with Parts [0,4,7] yields clones holding points 0..3,
            // 4..6 and 7..9.
            if (items == null)
                return;
            int numParts = _Points.Parts.Count;
            // The clone carries every serialized property, including the transform; only its
            // points are replaced below.
            TrackItem ld = Clone() as TrackItem;

            // Clearing and refilling inside an update batch means the clone's bounds are
            // recomputed once, at EndUpdate.
            ld.BeginUpdate();
            {
                ld.Points.Clear();
            }
            int k, iFrom, iEnd;
            // A single-part vector (Parts with fewer than two entries) is copied whole.
            if (numParts < 2)
            {
                iFrom = 0;
                iEnd = _Points.Count - 1;
            }
            else
            {
                iFrom = _Points.Parts[0];
                iEnd = _Points.Parts[1] - 1;
            }
            for (k = iFrom; k <= iEnd; k++)
                ld.Points.Add(_Points[k]);
            ld.EndUpdate();
            items.Add(ld);
            if (numParts >= 2)
            {
                for (int i = 0; i < numParts - 1; i++)
                {
                    ld = Clone() as TrackItem;

                    ld.BeginUpdate();
                    {
                        ld.Points.Clear();
                    }
                    iFrom = _Points.Parts[i + 1];
                    // The last part runs to the end of the vector; every other part stops just
                    // before the next part's start index.
                    iEnd = (i + 1 < numParts - 1) ? _Points.Parts[i + 2] - 1 : _Points.Count - 1;

                    for (k = iFrom; k <= iEnd; k++)
                        ld.Points.Add(_Points[k]);

                    ld.EndUpdate();
                    items.Add(ld);
                }
            }
        }

        /// <summary>
        /// Appends the points of each item as a new part, recording its start index in Parts.
        /// Example: an empty item plus items of 3 and 4 points ends with Count 7 and Parts [0,3].
        /// </summary>
        public void IntegrateFrom(List<TrackItem> items, bool clearBefore)
        {
            if (items == null) return;
            BeginUpdate();

            try
            {
                if (clearBefore) _Points.Clear();
                for (int i = 0; i < items.Count; i++)
                {
                    _Points.Parts.Add(_Points.Count);
                    for (int j = 0; j < items[i].Points.Count; j++)
                        _Points.Add(items[i].Points[j]);
                }
                // With only one part recorded, Parts is emptied so the result follows the
                // single-part convention.
                if (_Points.Parts.Count < 2) _Points.Parts.Clear();
            }
            finally
            {
                // EndUpdate runs even if copying throws, so the batch is always closed and the
                // bounds recomputed.
                EndUpdate();
            }
        }

        #endregion
        // Transformation methods
        #region Transformation methods


        public void ResetTransform() { TransformMatrix = null; }

        /// <summary>
        /// Each transform helper creates the matrix on first use and pre-multiplies the new step,
        /// so the latest call is applied after the earlier ones. Unlike the TransformMatrix setter,
        /// these helpers do not call UpdateBounds.
        /// </summary>
        public void TranslateTransform(double tx, double ty)
        {
            if (_TransformMatrix == null) _TransformMatrix = new MatrixReal(true);
            MatrixReal.Matrix3x3PreMultiply(MatrixReal.Translate2D(tx, ty), _TransformMatrix);
        }

        public void RotateTransform(double angle, PointReal referencePoint)
        {
            if (_TransformMatrix == null) _TransformMatrix = new MatrixReal(true);
            MatrixReal.Matrix3x3PreMultiply(MatrixReal.Rotate2D(angle, referencePoint), TransformMatrix);
        }

        public void ScaleTransform(double sx, double sy, PointReal referencePt)
        {
            if (_TransformMatrix == null) _TransformMatrix = new MatrixReal(true);
            MatrixReal.Matrix3x3PreMultiply(MatrixReal.Scale2D(sx, sy, referencePt), TransformMatrix);
        }

        public void SkewTransform(double phix, double phiy)
        {
            if (_TransformMatrix == null) _TransformMatrix = new MatrixReal(true);
            MatrixReal.Matrix3x3PreMultiply(MatrixReal.Skew2D(phix, phiy), TransformMatrix);
        }

        public void ReflectionTransform()
        {

        }

        /// <summary>
        /// A null matrix leaves the transform unchanged.
        /// </summary>
        public void MatrixTransform(MatrixReal m)
        {
            if (m != null)
            {
                if (_TransformMatrix == null) _TransformMatrix = new MatrixReal(true);
                MatrixReal.Matrix3x3PreMultiply(m, TransformMatrix);
            }
        }


        /// <summary>
        /// Bakes the matrix into the point coordinates and then drops it, so the shape looks the
        /// same but HasTransform becomes false.
        /// </summary>
        public virtual void ApplyTransform()
        {
            if (_TransformMatrix == null) return;
            // If the caller already has an update batch open, this method neither opens nor closes
            // one and leaves the bounds refresh to the caller's EndUpdate.
            bool oldState = _Points.InUpdate();

            if (!oldState) _Points.BeginUpdate();
            for (int i = 0; i < _Points.Count; i++)
                _Points[i] = MatrixReal.TransformPoint2D(_Points[i], TransformMatrix);

            // Resetting before UpdateBounds matters: bounds are then taken from the baked points
            // without transforming them a second time. The setter's own refresh is skipped because
            // the batch is still open.
            ResetTransform();

            if (!oldState)
            {
                _Points.EndUpdate();
                UpdateBounds();
            }
        }

        #endregion
        // Measurement methods
        #region Measurement methods
        public virtual double Perimeter { get { return DrawPoints.Perimeter(false); } }
        /// <summary>
        /// Perimeter and Area are measured on DrawPoints, so they ignore TransformMatrix.
        /// </summary>
        public virtual double Area { get { return Globals.Area2D(DrawPoints); } }

        #endregion
        /// <summary>
        /// Copies only between items of exactly the same runtime type; otherwise it returns without
        /// changing anything.
        /// </summary>
        public void CopyFrom(TrackItem source)
        {
            if (!source.GetType().Equals(GetType())) return;
            // The transform is set first; because the base record does not contain the matrix,
            // loading cannot overwrite it.
            TransformMatrix = source.TransformMatrix;
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            BinaryReader reader = new BinaryReader(stream);
            try
            {
                // The source writes its record into a memory stream, which is rewound and read
                // back into this item. The base record includes Oid, Name, Enabled, points, events
                // and Repeatable, but not Tag, Tag2 or the selection fields.
                source.SaveToStream(writer);
                writer.BaseStream.Seek(0, SeekOrigin.Begin);
                this.LoadFromStream(reader);
                // Bounds are copied last, so they match the source even if loading recomputed
                // them.
                this.Bounds = source.Bounds;
            }
            finally
            {
                writer.Close();
                reader.Close();
                stream.Close();
            }
        }

        public void BeforeDelete(int oid)
        {

        }

        public void BeginUpdate()
        {
            // Must be paired with EndUpdate; until then UpdateBounds and the TransformMatrix
            // setter do not refresh the bounds.
            _Points.BeginUpdate();
        }

        /// <summary>
        /// Uses DrawPoints without the transform; the preference decides which centroid method
        /// Globals.FindCG uses.
        /// </summary>
        public virtual void Centroid(out PointReal p)
        { Globals.FindCG(GetDrawPoints(), out p, TimelineGlobals.Preferences.CentroidAsCG); }

        /// <summary>
        /// Compares every vertex pair with exact equality, so the cost is proportional to the
        /// product of the two point counts.
        /// </summary>
        private bool HasCommonPoint(TrackItem item)
        {
            int i, j;
            Vector pts = DrawPoints;
            Vector items = item.DrawPoints;
            for (i = 0; i < pts.Count; i++)
                for (j = 0; j < items.Count; j++)
                    if (pts[i] == items[j])
                        return true;
            return false;
        }

        private bool HasEdgeTouched(TrackItem item)
        {
            if (item.Contains(this) || this.Contains(item))
                return false;
            else if (!this.HasEdgeTouched(item))
            {
                double ptdist = 0;
                PointReal s = new PointReal(0, 0);
                PointReal t = new PointReal(0, 0);
                Globals.GetMinimumDistance2D(this.DrawPoints, item.DrawPoints, out ptdist, out s, out t);
                return ptdist <= 0.000001;
            }
            return false;
        }


        public virtual bool ContainsValidInfo() { return true; }

        /// <summary>
        /// Draws a marker for each visible control point: gradient-filled squares for nodes, and a
        /// filled square with an X and an outline for rotation handles. Disabled mode swaps all
        /// colors for the disabled pair from Preferences.
        /// </summary>
        internal void DrawControlPoints(bool showDisabled, Grapher grapher, Graphics graphics, RectReal visualWindow, bool transfPts, bool hideVertexNumber, Color penColor, Color fillColor)
        {
            PointReal data;
            int n;
            Point p, p2;
            Rectangle r;
            bool showDisabled_ = showDisabled;
            Color pen = showDisabled_ ?
                TimelineGlobals.Preferences.ControlPointsDisabledColor :
                TimelineGlobals.Preferences.ControlPointsPenColor;
            Color btStart = showDisabled_ ?
                TimelineGlobals.Preferences.ControlPointsDisabledFillColor :
                TimelineGlobals.Preferences.ControlPointNodeStartFillColor;
            Color btEnd = showDisabled_ ?
                TimelineGlobals.Preferences.ControlPointsDisabledFillColor :
                TimelineGlobals.Preferences.ControlPointNodeEndFillColor;
            Color brStart = showDisabled_ ?
                TimelineGlobals.Preferences.ControlPointsDisabledFillColor :
                TimelineGlobals.Preferences.ControlPointRotateStartFillColor;
            Color brEnd = showDisabled_ ?
                TimelineGlobals.Preferences.ControlPointsDisabledFillColor :
                TimelineGlobals.Preferences.ControlPointRotateEndFillColor;

            Vector ptstodraw = GetControlPoints();
            if (ptstodraw == null) return;
            // When the first and last points coincide, as in a closed ring, the last one is
            // skipped so the shared start node is not drawn twice.
            bool AutoIgnoreClosingNode = ptstodraw.Count > 1 && ptstodraw[0].FuzzEquals(ptstodraw[ptstodraw.Count - 1]);
            using (Pen pp = new Pen(pen, grapher.InchesToDistY(TimelineGlobals.Preferences.RubberPenWeight)))
            {
                // Half-width of a marker in pixels. Example: ControlPointsWidth 12 gives 6, and
                // the bold size is (int)(6*20/12) = 10, so the squares are 12 px and 20 px wide.
                int sqrPtsNormal = (TimelineGlobals.Preferences.ControlPointsWidth / 2);
                int sqrPtsBold = (int)(sqrPtsNormal * 20.0 / 12.0);
                Point ptZERO = new Point(0, 0);


                for (int i = 0; i < ptstodraw.Count; i++)
                {
                    if (AutoIgnoreClosingNode && i == ptstodraw.Count - 1) break;

                    // Points are transformed and tested against visualWindow in world coordinates;
                    // only then are they converted to pixels.
                    data = MatrixReal.TransformPoint2D(ptstodraw[i], TransformMatrix);
                    if (!Globals.IsPointInBox2D(data, visualWindow)) continue;
                    p = grapher.RealToPoint(data);

                    ControlPointType t = GetControlPointType(i);
                    // Points flagged Invalid are drawn only when transfPts is true.
                    if (((t & ControlPointType.Invalid) != 0) && !transfPts)


                        continue;
                    if (ControlPointsToShow != ControlPointType.None &&
                            (t & ControlPointsToShow) == ControlPointType.None)
                        continue;

                    // The enlarged marker is used only for plain nodes whose index is in
                    // SelectedVertices.
                    if (t == ControlPointType.Node && SelectedVertices != null && SelectedVertices.IndexOfValue(i) >= 0)
                        n = sqrPtsBold;
                    else
                        n = sqrPtsNormal;

                    if ((t & ControlPointType.Node) != 0)
                    {
                        // normal
                        p2 = new Point(p.X - n, p.Y - n);
                        r = new Rectangle(p2.X, p2.Y, n << 1, n << 1);
                        using (LinearGradientBrush bf = new LinearGradientBrush(r, btStart, btEnd, LinearGradientMode.Vertical))
                        {
                            graphics.FillRectangle(bf, r);
                        }
                    }
                    else if (t == ControlPointType.Rotation)
                    {
                        p2 = p;
                        // The rotation marker is one pixel larger on each side than a node square,
                        // and the X is drawn inside it.
                        r = new Rectangle(p2.X - n - 1, p2.Y - n - 1, (n << 1) + 2, (n << 1) + 2);
                        using (LinearGradientBrush bf = new LinearGradientBrush(r, brStart, brEnd, LinearGradientMode.Vertical))
                        {
                            graphics.FillRectangle(bf, r);
                        }
                        graphics.DrawLine(pp, new Point(p2.X - n, p2.Y - n), new Point(p2.X + n, p2.Y + n));
                        graphics.DrawLine(pp, new Point(p2.X - n, p2.Y + n), new Point(p2.X + n, p2.Y - n));
                        graphics.DrawRectangle(pp, r);
                        ptZERO = p;
                    }
                }
            }
        }

        public void EndUpdate()
        {
            // Ends the batch opened by BeginUpdate and recomputes the bounds once.
            _Points.EndUpdate();
            UpdateBounds();
        }

        /// <summary>
        /// By default every raw point is a control point of type Node; subclasses override both
        /// methods to add handles such as Rotation.
        /// </summary>
        public virtual Vector GetControlPoints() { return _Points; }

        public virtual ControlPointType GetControlPointType(int index)
        { return ControlPointType.Node; }

        public virtual void UpdateControlPoint(int index, PointReal value)
        {
            // Indices beyond the last point are ignored.
            if (index > _Points.Count - 1) return;
            _Points[index] = value;
        }

        public bool HasTransform()
        { return _TransformMatrix != null; }

        public virtual void Initialize()
        {

        }

        public bool IntersectShape(TrackItem item)
        {
            Vector ptsme = GetDrawPoints();
            Vector ptsot = item.DrawPoints;
            // Delegates the outline test to Globals.VectIntersect on the draw points of both
            // items.
            return Globals.VectIntersect(ptsot, ptsme, null, true, true);
        }
        public virtual bool IsClosed() { return false; }

        /// <summary>
        /// The relation tests from here to FullyOutside compare bounding rectangles only, not the
        /// actual outlines.
        /// </summary>
        public virtual bool FullyContains(TrackItem item)
        {
            return TrackRTree.Contains_rect(Bounds, item.Bounds);
        }

        public virtual bool Contains(TrackItem item)
        {
            return TrackRTree.Overlaps_rect(Bounds, item.Bounds);
        }

        public virtual bool Intersects(TrackItem item)
        {
            RectReal result = TrackRTree.Intersect_rect(Bounds, item.Bounds);
            // Rectangles that do not intersect are reported by Intersect_rect as RectReal.Invalid.
            return result != RectReal.Invalid;
        }

        /// <summary>
        /// True when the other item's centroid lies in this item's bounding box.
        /// </summary>
        public virtual bool ContainsCentroid(TrackItem item)
        {
            PointReal p1;
            item.Centroid(out p1);
            return Globals.IsPointInBox2D(p1, Bounds);
        }

        public virtual bool Outside(TrackItem item)
        {
            return TrackRTree.Disjoint_rect(Bounds, item.Bounds)
                || Intersects(item);
        }

        public virtual bool FullyOutside(TrackItem item)
        {
            return TrackRTree.Disjoint_rect(Bounds, item.Bounds);
        }

        /// <summary>
        /// Tests whether this shape lies inside item, part by part. A single-point shape is matched
        /// against a single point with a fuzzy compare, or against a closed outline. When neither
        /// shape is closed the result is false.
        /// </summary>
        public bool IsInsideShape(TrackItem item, bool fullInside)
        {
            int dir;
            int i, iFrom, iEnd, k, iMeFrom, iMeEnd, j, nms, iOtFrom, iOtEnd, nom, nms1, ndir;
            double dist;
            Vector ptsme, pts, ptshape, ptsot, cpts, ptsotcpy;
            bool btouch, bctouch, bson, atsa;
            double ldist = 0;
            double threshold = 0.00000001;
            bool retvalue = false;


            if ((_Points.Parts.Count < 2))
                if (_Points.Count == 1)
                {
                    if (item.Points.Count == 1)
                        return _Points[0].FuzzEquals(item.Points[0]);
                    else if (item is ClosedTrackItem && item.Points.Count > 1)
                        return item.DrawPoints.PointInPolygon2D(_Points[0], out ldist, 0, this.TransformMatrix) >= -2;
                    else
                        return false;
                }

            // A multi-part shape is tested on its raw points so that the Parts indices still
            // apply; a single-part shape uses DrawPoints.
            ptsme = _Points.Parts.Count < 2 ? DrawPoints : _Points;
            ptsot = item.Points.Parts.Count < 2 ? item.DrawPoints : item.Points;

            // For two closed shapes, nms1 counts this shape's parts that have every vertex inside
            // some part of item and no edge crossing that part's outline.
            if (this is ClosedTrackItem && item is ClosedTrackItem &&
                ptsme.Count > 2 && ptsot.Count > 2)
            {
                dist = 0;
                atsa = false;
                nms = ptsme.Parts.Count;
                nms1 = 0;
                if (nms < 2)
                {
                    iMeFrom = 0;
                    iMeEnd = ptsme.Count - 1;
                }
                else
                {
                    iMeFrom = ptsme.Parts[0];
                    iMeEnd = ptsme.Parts[1] - 1;
                }

                ndir = 0;
                bctouch = false;
                ptshape = new Vector(ptsme.Count);
                ptsotcpy = new Vector(ptsot.Count);
                cpts = new Vector(2); cpts.Add(PointReal.Empty); cpts.Add(PointReal.Empty);
                while (true) // for each part
                {
                    ptshape.Clear();
                    for (i = iMeFrom; i <= iMeEnd; i++)
                        ptshape.Add(ptsme[i]);
                    nom = ptsot.Parts.Count; k = 0;
                    if (nom < 2)
                    {
                        iOtFrom = 0;
                        iOtEnd = ptsot.Count - 1;
                    }
                    else
                    {
                        iOtFrom = ptsot.Parts[0];
                        iOtEnd = ptsot.Parts[1] - 1;
                    }

                    while (true)
                    {
                        ptsotcpy.Clear();
                        for (i = iOtFrom; i <= iOtEnd; i++)
                            ptsotcpy.Add(ptsot[i]);
                        btouch = false;
                        j = 0;
                        for (i = 0; i < ptshape.Count; i++)
                        {
                            dir = ptsotcpy.VertLineMethodPointInPolygon2D(ptshape[i], out dist, threshold);
                            if (dir >= -2)
                                j++;
                        }
                        if (j == ptshape.Count)
                        {
                            bson = false;
                            for (i = 0; i < ptshape.Count - 1; i++)
                            {
                                cpts[0] = ptshape[i]; cpts[1] = ptshape[i + 1];

                                // Passing false as the last argument here, unlike the other
                                // VectIntersect calls, changes how the edge-crossing test treats
                                // the segment.
                                if (Globals.VectIntersect(ptsotcpy, cpts, null, true, false))
                                {
                                    bson = true;
                                    break;
                                }
                            }
                            if (!bson)
                                nms1++;
                        }
                        if (nom < 2)
                            break;

                        if (++k >= nom) break;
                        iOtFrom = ptsot.Parts[k];
                        iOtEnd = k < nom - 1 ? ptsot.Parts[k + 1] - 1 : ptsot.Count - 1;
                        atsa = true;
                    }
                    if (nms < 2 || ndir >= nms - 1)
                        break;
                    ndir++;
                    iMeFrom = ptsme.Parts[ndir];
                    iMeEnd = ndir < nms - 1 ? ptsme.Parts[ndir + 1] - 1 : ptsme.Count - 1;
                    atsa = true;
                }
                if (fullInside)
                    retvalue = nms < 2 ? nms1 == 1 : nms == nms1;
            }
            else if (item is ClosedTrackItem)
            {
                bctouch = false;
                nms = ptsme.Parts.Count;
                nms1 = 0;
                ndir = 0;
                if (nms < 2)
                {
                    iMeFrom = 0;
                    iMeEnd = ptsme.Count - 1;
                }
                else
                {
                    iMeFrom = ptsme.Parts[0];
                    iMeEnd = ptsme.Parts[1] - 1;
                }
                while (true)
                {
                    btouch = false;
                    ldist = 0;
                    for (i = iMeFrom; i <= iMeEnd; i++)
                    {
                        dir = item.PointCode(ptsme[i], 0, ref ldist, true, true);
                        if (dir >= -2)
                        {
                            btouch = true;
                            break;
                        }
                    }
                    bson = true;
                    ptshape = new Vector(2);
                    pts = new Vector(4);
                    for (i = iMeFrom; i < iMeEnd; i++)
                    {
                        ptshape.Clear();
                        ptshape.Add(ptsme[i]); ptshape.Add(ptsme[i + 1]);
                        // nms1 is reused here as the index of item's part being tested against the
                        // segment.
                        nom = ptsot.Parts.Count; nms1 = 0;
                        if (nom < 2)
                        {
                            iOtFrom = 0;
                            iOtEnd = ptsot.Count - 1;
                        }
                        else
                        {
                            iOtFrom = ptsot.Parts[0];
                            iOtEnd = ptsot.Parts[1] - 1;
                        }

                        while (true)
                        {
                            pts.Clear();
                            for (j = iOtFrom; j <= iOtEnd; j++)
                                pts.Add(ptsot[j]);
                            if (Globals.VectIntersect(ptshape, pts, null, true, true))
                            {
                                bson = false;
                                break;
                            }

                            if (nom < 2)
                                break;

                            if (++nms1 >= nom) break;
                            iOtFrom = ptsot.Parts[nms1];
                            iOtEnd = nms1 < nom - 1 ? ptsot.Parts[nms1 + 1] - 1 : ptsot.Count - 1;
                            atsa = true;
                        }
                    }
                    // With fullInside the shape must touch and not cross. Otherwise a crossing
                    // alone also counts, and the loop stops at the first part that succeeds.
                    retvalue = fullInside ? btouch && bson :
                        btouch && bson || !bson;

                    if (retvalue || nms < 2 || ndir >= nms - 1)
                        break;
                    ndir++;
                    iMeFrom = ptsme.Parts[ndir];
                    iMeEnd = ndir < nms - 1 ? ptsme.Parts[ndir + 1] - 1 : ptsme.Count - 1;
                    atsa = true;
                }
            }


            return retvalue;
        }

        public bool IsPointInsideMe(PointReal p)
        {
            double ldist = 0;
            if (IsClosed())
            {
                // Closed shapes use a point-in-polygon test with a tiny tolerance; open shapes
                // count as hit when the point lies within TouchLimit of the polyline.
                return DrawPoints.PointInPolygon2D(new PointReal(p.X, p.Y), out ldist, 0.00000001, TransformMatrix) >= -2;
            }
            else
            {
                return DrawPoints.PointOnPolyLine2D(new PointReal(p.X, p.Y), ref ldist, TimelineGlobals.Preferences.TouchLimit, TransformMatrix) >= -1;
            }
        }

        /// <summary>
        /// Returns 0 for an empty item or a point inside a closed shape. Otherwise it returns the
        /// distance to the nearest vertex, not to the nearest edge.
        /// </summary>
        public double GetMinimumDistanceFrom(PointReal p)
        {
            if (_Points.Count == 0 || IsClosed() && IsPointInsideMe(p))
                return 0;
            else if (_Points.Count == 1)
                return Globals.Dist2D(p, _Points[0]);
            else
            {
                Vector v = DrawPoints;
                double minvertexdist = double.MaxValue;
                for (int i = 0; i < v.Count; i++)
                {
                    double d = Globals.Dist2D(v[i], p);
                    if (d < minvertexdist)
                    {
                        minvertexdist = d;
                    }
                }
                return minvertexdist;
            }

        }

        public bool IsVisibleInRect(RectReal Clip)
        {
            return Globals.IsRectVisible(Bounds, Clip);
        }

        protected void LoadBaseDataFromStream(BinaryReader reader)
        {
            // Reads fields in exactly the order SaveBaseDataToStream writes them: version, Oid,
            // name flag and optional name, enabled byte, points, a length-prefixed byte block,
            // event count with an index and data per event, and the Repeatable byte.
            short ver = reader.ReadInt16();
            _Oid = reader.ReadInt32();
            // A zero flag means no name was written, so a null or empty name loads back as
            // string.Empty.
            _Name = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;

            _Enabled = reader.ReadByte() == 0 ? (bool)false : (bool)true; ;

            _Points.LoadFromStream(reader);
            // Events are replaced rather than merged with existing ones.
            _Events.Clear();
            int n = reader.ReadInt32();
            byte[] bytes = reader.ReadBytes(n);
            MemoryStream mStream = new MemoryStream(bytes);
            try
            {
                n = reader.ReadInt32(); // # of events
                for (int i = 0; i < n; i++)
                {
                    int eventIndex = reader.ReadInt32();
                    // Events are rebuilt from their stored index. If no instance is created, no
                    // event data is read and a null entry is still added to Events.
                    EventBase ev = MediaGlobals.CreateShapeEventInstance(eventIndex, null, -1);
                    if (ev != null)
                        ev.LoadFromStream(reader);
                    _Events.Add(ev);
                }
            }
            finally
            {
                mStream.Dispose();
            }
            // Repeatable is read only for version 101, the version the saver writes.
            if (ver == 101)
                _Repeatable = reader.ReadByte() == 0 ? (bool)false : (bool)true;

        }

        public virtual void LoadFromStream(BinaryReader reader)
        {
            LoadBaseDataFromStream(reader);
        }

        protected void SaveBaseDataToStream(System.IO.BinaryWriter writer)
        {
            // Every record is written as version 101, which makes the loader read the trailing
            // Repeatable byte.
            short ver = 101;
            writer.Write(ver);

            writer.Write(_Oid);
            byte bNameString = !string.IsNullOrEmpty(Name) ? (byte)1 : (byte)0;
            writer.Write(bNameString);
            if (bNameString != 0) writer.Write(Name);
            bNameString = _Enabled ? (byte)1 : (byte)0;
            writer.Write(bNameString);

            _Points.SaveToStream(writer);
            MemoryStream mStream = new MemoryStream();
            try
            {
                byte[] bytes = mStream.ToArray();
                int n = bytes.Length;
                // The block is written as a length followed by bytes, matching the ReadInt32 and
                // ReadBytes pair in the loader.
                writer.Write(n);
                writer.Write(bytes);
                n = _Events.Count;
                writer.Write(n); // save number of events
                foreach (EventBase ev in _Events)
                {
                    // Each event's EventIndex is written before its data so the loader can create
                    // the right event instance.
                    int eventIndex = ev.EventIndex;
                    writer.Write(eventIndex);
                    ev.SaveToStream(writer);
                }
            }
            finally
            {
                mStream.Dispose();
            }

            bNameString = _Repeatable ? (byte)1 : (byte)0;
            writer.Write(bNameString);
        }

        public virtual void SaveToStream(System.IO.BinaryWriter writer)
        {
            SaveBaseDataToStream(writer);
        }

        /// <summary>
        /// Copies the two corners of Bounds into the four reference arguments.
        /// </summary>
        public void MaxMinExtents(ref double xmin, ref double ymin, ref double xmax, ref double ymax)
        {
            xmin = Bounds.Emin.X;
            ymin = Bounds.Emin.Y;
            xmax = Bounds.Emax.X;
            ymax = Bounds.Emax.Y;
        }

        /// <summary>
        /// Returns the index of the vertex nearest to point among those within the aperture, or -3
        /// if none is found. Example: aperture 2, vertex 0 at distance 1.5 and vertex 3 at 0.5
        /// gives 3. The winning index is also stored in the shared Preferences.GNumPoint.
        /// </summary>
        public virtual int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
        {
            int rc = -3;
            // Starting above the aperture lets the first accepted vertex always replace the
            // initial value.
            double mincode = aperture + 1;
            Vector pts = useDrawPoints ? DrawPoints : _Points;
            for (int i = 0; i < pts.Count; i++)
            {
                if (Globals.IsNearPoint2D(point, MatrixReal.TransformPoint2D(pts[i], TransformMatrix),
                    aperture, ref distance))
                {
                    if (distance < mincode)
                    {
                        rc = i;
                        mincode = distance;
                        TimelineGlobals.Preferences.GNumPoint = i;
                    }
                }
            }
            return rc;
        }

        public bool RotatesClockWise()
        { return _Points.RotatesClockWise(); }

        public bool TravelDistance(double Distance, out PointReal p, out int Index1, out int Index2)
        {
            return DrawPoints.TravelDistance(Distance, out p, out Index1, out Index2);
        }

        /// <summary>
        /// Skips the work while points are null or inside an update batch. Otherwise the
        /// transformed box of the point bounds is used when a matrix is set.
        /// </summary>
        public virtual void UpdateBounds()
        {
            if (_Points == null || _Points.InUpdate()) return;
            Bounds = TransformMatrix == null ? _Points.Bounds : MatrixReal.TransformBoundingBox2D(_Points.Bounds, TransformMatrix);
        }
        public virtual void UpdateExtensionFromControlPts()
        {
            UpdateBounds();
        }

        #region ICloneable Members

        public object Clone()
        {
            // A capacity of at least 1 is requested even for an empty item; all content then comes
            // through CopyFrom's stream round trip.
            TrackItem result = TimelineGlobals.CreateTrackItem(this.GetType(), Math.Max(1, _Points.Count));
            result.CopyFrom(this);
            return result;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
