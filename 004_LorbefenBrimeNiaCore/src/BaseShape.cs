using System;
using System.Drawing;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Base of every shape of a layer: its points (a Vector, possibly of several parts), bounds, transformation
    /// matrix and styles; the shape classes draw it, hit-test it and store it.
    /// </summary>
    public abstract class BaseShape : ICloneable
    {
        /// <summary>PointCode result when the point does not touch the shape.</summary>
        public const int PICKED_NONE = -3;

        private Vector _Points;
        private RectReal _Bounds = RectReal.Invalid;
        private MatrixReal _TransformMatrix = new MatrixReal(true);
        private int _Oid = -1;
        private string _Name = string.Empty;

        protected BaseShape(int numPts, bool canGrow)
        {
            _Points = new Vector(Math.Max(numPts, 1));
            _Points.CanGrow = canGrow;
            _Points.Change = new ValueChanged(PointsChanged);
        }

        private bool _InPointsChanged;

        /// <summary>The bounds follow the points: every change of the point list updates them.</summary>
        private void PointsChanged()
        {
            if (_InPointsChanged) return;
            _InPointsChanged = true;
            try
            {
                UpdateBounds(null);
            }
            finally
            {
                _InPointsChanged = false;
            }
        }

        protected BaseShape(Shapes type, bool canGrow) : this(1, canGrow)
        {
        }

        protected BaseShape(PointReal[] points, bool canGrow) : this(points.Length, true)
        {
            _Points.AddPoints(points);
            _Points.CanGrow = canGrow;
        }

        #region Properties

        public Vector Points
        {
            get { return _Points; }
            set
            {
                _Points = value;
                if (_Points != null) _Points.Change = new ValueChanged(PointsChanged);
            }
        }

        /// <summary>The points the shape is drawn with (curves and texts compute them from Points).</summary>
        public Vector DrawPoints
        {
            get { return GetDrawPoints(); }
        }

        public RectReal Bounds
        {
            get { return _Bounds; }
            set { _Bounds = value; }
        }

        /// <summary>The pending transformation. The shape keeps a copy of the matrix it is given, so changing it in place
        /// (MatrixTransform, ApplyTransform, loading) never touches a matrix shared with others, such as the identity.</summary>
        public MatrixReal TransformMatrix
        {
            get { return _TransformMatrix; }
            set { _TransformMatrix = value == null ? new MatrixReal(true) : new MatrixReal(value); }
        }

        /// <summary>The record number of the shape in its layer (-1 when not stored).</summary>
        public int Oid
        {
            get { return _Oid; }
            set { _Oid = value; }
        }

        /// <summary>How the shape is composed over what is drawn before it, as a canvas composite operation.</summary>
        public string CompositeOperation
        {
            get { return _CompositeOperation; }
            set { _CompositeOperation = string.IsNullOrEmpty(value) ? "source-over" : value; }
        }

        private string _CompositeOperation = "source-over";

        public string Name
        {
            get { return _Name; }
            set { _Name = value ?? string.Empty; }
        }

        /// <summary>The slot of the shape's class in Globals.RegisteredShapes; 0 for a shape without geometry.</summary>
        public int ShapeIndex
        {
            get { return Math.Max(0, Globals.GetShapeIndex(GetType())); }
        }

        public int TypeID
        {
            get { return ShapeIndex; }
        }

        public PenStyle PenStyle
        {
            get { return GetPenStyle(); }
            set { SetPenStyle(value); }
        }

        public BrushStyle BrushStyle
        {
            get { return GetBrushStyle(); }
            set { SetBrushStyle(value); }
        }

        public SymbolStyle SymbolStyle
        {
            get { return GetSymbolStyle(); }
            set { SetSymbolStyle(value); }
        }

        public FontStyle FontStyle
        {
            get { return GetFontStyle(); }
        }

        #endregion

        #region Overridables

        protected virtual Vector GetDrawPoints() { return _Points; }
        protected virtual PenStyle GetPenStyle() { return null; }
        protected virtual void SetPenStyle(PenStyle value) { }
        protected virtual BrushStyle GetBrushStyle() { return null; }
        protected virtual void SetBrushStyle(BrushStyle value) { }
        protected virtual SymbolStyle GetSymbolStyle() { return null; }
        protected virtual void SetSymbolStyle(SymbolStyle value) { }
        protected virtual FontStyle GetFontStyle() { return null; }

        /// <summary>Takes the default styles of the preferences.</summary>
        public virtual void Initialize() { }

        /// <summary>Draws the shape; a shape without geometry draws nothing.</summary>
        public virtual void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode) { }

        public virtual bool IsClosed() { return false; }

        public virtual bool ContainsValidInfo() { return _Points.Count > 0; }

        /// <summary>Bounds of the transformed draw points.</summary>
        public virtual void UpdateBounds(Grapher grapher)
        {
            Vector pts = DrawPoints;
            if (pts == null || pts.Count == 0)
            {
                _Bounds = RectReal.Invalid;
                return;
            }
            RectReal r = RectReal.Invalid;
            for (int i = 0; i < pts.Count; i++)
            {
                PointReal p = MatrixReal.TransformPoint2D(pts[i], _TransformMatrix);
                Globals.MinBound(ref r.Emin, p);
                Globals.MaxBound(ref r.Emax, p);
            }
            _Bounds = r;
        }

        /// <summary>Bounds without a grapher (the sizes of texts are not measured).</summary>
        public void UpdateBounds()
        {
            UpdateBounds(null);
        }

        /// <summary>Adds a transformation to the shape's pending matrix (applied before it).</summary>
        public void MatrixTransform(MatrixReal m)
        {
            if (m != null) MatrixReal.Matrix3x3PreMultiply(m, TransformMatrix);
        }

        /// <summary>Moves the points by the transformation matrix and resets it.</summary>
        public virtual void ApplyTransform(Grapher grapher)
        {
            if (_TransformMatrix.IsEqualTo(MatrixReal.IDENTITY_MATRIX2D)) return;
            for (int i = 0; i < _Points.Count; i++)
                _Points[i] = MatrixReal.TransformPoint2D(_Points[i], _TransformMatrix);
            _TransformMatrix.SetToIdentity();
            UpdateBounds(grapher);
        }

        public virtual Vector GetControlPoints(Grapher grapher)
        {
            return new Vector(_Points);
        }

        public virtual ControlPointType GetControlPointType(int index)
        {
            return (index >= 0 && index < _Points.Count) ? ControlPointType.Node : ControlPointType.None;
        }

        public virtual void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            if (index >= 0 && index < _Points.Count)
            {
                _Points[index] = value;
                UpdateBounds(grapher);
            }
        }

        public virtual void UpdateExtensionFromControlPts(Grapher grapher)
        {
            UpdateBounds(grapher);
        }

        /// <summary>Computes the draw points of a shape placed by one point (texts).</summary>
        public virtual void DoPolyPoints(Grapher grapher, PointReal xy, bool byCenter) { }

        /// <summary>The centre of gravity of the draw points (of the bounds when there are none).</summary>
        public virtual void Centroid(out double x, out double y)
        {
            Vector pts = DrawPoints;
            PointReal c;
            if (pts.Count == 0)
                c = _Bounds.Center;
            else
            {
                Globals.FindCG(pts, out c, IsClosed() && pts.Count > 2);
                c = MatrixReal.TransformPoint2D(c, _TransformMatrix);
            }
            x = c.X;
            y = c.Y;
        }

        /// <summary>
        /// Hit test: the index of a control point near <paramref name="point"/>, or PICKED_NONE (-3) when none is;
        /// the shape classes then test their segments and interior.
        /// </summary>
        public virtual int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
        {
            Vector pts = useDrawPoints ? DrawPoints : _Points;
            for (int i = 0; i < pts.Count; i++)
            {
                double d = 0;
                if (Globals.IsNearPoint2D(point, MatrixReal.TransformPoint2D(pts[i], _TransformMatrix), aperture, ref d))
                {
                    distance = d;
                    return i;
                }
            }
            return PICKED_NONE;
        }

        public virtual bool FullyContains(BaseShape shape) { return false; }
        public virtual bool Contains(BaseShape shape) { return false; }
        public virtual bool Intersects(BaseShape shape) { return false; }
        public virtual bool ContainsCentroid(BaseShape shape) { return false; }
        public virtual bool Outside(BaseShape shape) { return false; }
        public virtual bool FullyOutside(BaseShape shape) { return false; }

        #endregion

        #region Helpers

        /// <summary>True when the transformation matrix is not the identity.</summary>
        public bool HasTransform()
        {
            return !_TransformMatrix.IsEqualTo(MatrixReal.IDENTITY_MATRIX2D);
        }

        public void BeginUpdate()
        {
            _Points.BeginUpdate();
        }

        public void EndUpdate()
        {
            _Points.EndUpdate();
            UpdateBounds(null);
        }

        public void EndUpdate(Grapher grapher)
        {
            _Points.EndUpdate();
            UpdateBounds(grapher);
        }

        /// <summary>Takes the geometry and styles of another shape of the same class.</summary>
        public virtual void CopyFrom(BaseShape shape)
        {
            using (MemoryStream st = new MemoryStream())
            {
                BinaryWriter w = new BinaryWriter(st);
                shape.SaveToStream(w);
                st.Seek(0, SeekOrigin.Begin);
                LoadFromStream(new BinaryReader(st));
            }
        }

        /// <summary>The area of a closed shape (Globals.Area2D over its parts); 0 for an open one.</summary>
        public double Area
        {
            get
            {
                return IsClosed() ? Math.Abs(Globals.Area2D(DrawPoints)) : 0;
            }
        }

        /// <summary>The length of the outline (closed parts include their closing side).</summary>
        public double Perimeter
        {
            get
            {
                double l = 0;
                foreach (Vector v in Globals.GetListOfVectors(this))
                {
                    for (int i = 1; i < v.Count; i++) l += Globals.Dist2D(v[i - 1], v[i]);
                    if (IsClosed() && v.Count > 2 && v[0] != v[v.Count - 1]) l += Globals.Dist2D(v[v.Count - 1], v[0]);
                }
                return l;
            }
        }

        /// <summary>True when the point lies inside the outline or on it.</summary>
        protected bool IsPointInsideMe(double x, double y)
        {
            double d;
            return DrawPoints.PointInPolygon2D(new PointReal(x, y), out d, 0, TransformMatrix) >= -2;
        }

        /// <summary>Tests this shape against another by a spatial relation.</summary>
        public bool CompareTo(BaseShape shape, SpatialRelation relation)
        {
            switch (relation)
            {
                case SpatialRelation.Intersects: return Intersects(shape);
                case SpatialRelation.Contains: return Contains(shape);
                case SpatialRelation.Contained: return shape.Contains(this);
                case SpatialRelation.FullyContains: return FullyContains(shape);
                case SpatialRelation.FullyContained: return shape.FullyContains(this);
                case SpatialRelation.ContainsCentroid: return ContainsCentroid(shape);
                case SpatialRelation.Outside: return Outside(shape);
                case SpatialRelation.FullyOutside: return FullyOutside(shape);
            }
            return false;
        }

        public bool IsVisibleInRect(RectReal clipArea)
        {
            return Globals.IsRectVisible(_Bounds, clipArea);
        }

        /// <summary>
        /// Draws the control points as small filled squares (the move/rotate handles only when
        /// <paramref name="showTransformPoints"/>, points of no type only when <paramref name="showDisabled"/>),
        /// numbered unless <paramref name="hideNumbers"/>.
        /// </summary>
        public virtual void DrawControlPoints(bool showDisabled, Grapher grapher, Graphics graphics, RectReal clipArea,
            bool showTransformPoints, bool hideNumbers, Color penColor, Color fillColor)
        {
            Vector cps = GetControlPoints(grapher);
            int half = Math.Max(2, Globals.Preferences.ControlPointsWidth / 2);
            using (Pen pen = new Pen(penColor))
            using (Brush brush = new SolidBrush(fillColor))
            using (Font font = new Font(FontFamily.GenericSansSerif, 7))
                for (int i = 0; i < cps.Count; i++)
                {
                    ControlPointType type = GetControlPointType(i);
                    if (type == ControlPointType.None && !showDisabled) continue;
                    if ((type == ControlPointType.Move || type == ControlPointType.Rotate) && !showTransformPoints) continue;
                    PointReal pr = MatrixReal.TransformPoint2D(cps[i], _TransformMatrix);
                    if (!Globals.IsPointInBox2D(pr, clipArea)) continue;
                    Point p = grapher.RealToPoint(pr);
                    Rectangle r = new Rectangle(p.X - half, p.Y - half, 2 * half, 2 * half);
                    graphics.FillRectangle(brush, r);
                    graphics.DrawRectangle(pen, r);
                    if (!hideNumbers) graphics.DrawString(i.ToString(), font, Brushes.Black, r.Right, r.Bottom);
                }
        }

        protected bool CheckIsOnePoint(BaseShape shape)
        {
            return shape.Points.Count == 1;
        }

        /// <summary>True when the outlines of both shapes cross (or the one-point shape lies on this outline).</summary>
        public bool IntersectShape(BaseShape shape)
        {
            if (!_Bounds.Overlaps(shape.Bounds)) return false;
            if (CheckIsOnePoint(shape))
            {
                double dist = 0;
                return DrawPoints.PointOnPolyLine2D(shape.Points[0], ref dist, Globals.Preferences.TouchLimit, TransformMatrix) == -1;
            }
            foreach (Vector a in Globals.GetListOfVectors(this))
                foreach (Vector b in Globals.GetListOfVectors(shape))
                {
                    Vector va = a, vb = b;
                    if (IsClosed() && va.Count > 0 && va[0] != va[va.Count - 1]) { va = new Vector(va); va.Add(va[0]); }
                    if (shape.IsClosed() && vb.Count > 0 && vb[0] != vb[vb.Count - 1]) { vb = new Vector(vb); vb.Add(vb[0]); }
                    if (Globals.VectIntersect(va, vb, null, true, false)) return true;
                }
            return false;
        }

        public virtual object Clone()
        {
            BaseShape shape = Globals.CreateShape(GetType(), Math.Max(1, _Points.Count));
            using (MemoryStream st = new MemoryStream())
            {
                BinaryWriter w = new BinaryWriter(st);
                SaveToStream(w);
                st.Seek(0, SeekOrigin.Begin);
                shape.LoadFromStream(new BinaryReader(st));
            }
            shape.Oid = _Oid;
            shape.Name = _Name;
            return shape;
        }

        #endregion

        #region I/O

        public virtual void SaveToStream(BinaryWriter w)
        {
            _Points.SaveToStream(w);
            _TransformMatrix.SaveToStream(w);
            w.Write(_Name);
        }

        public virtual void LoadFromStream(BinaryReader r)
        {
            bool canGrow = _Points.CanGrow;
            _Points.CanGrow = true;
            _Points.LoadFromStream(r);
            _Points.CanGrow = canGrow;
            _TransformMatrix.LoadFromStream(r);
            _Name = r.ReadString();
            UpdateBounds(null);
        }

        #endregion
    }
}
