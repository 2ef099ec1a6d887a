using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
    /// <summary>
    /// Base of every vector shape: its points, its bounds, its transform and its styles. Derived
    /// classes give the type id, the drawing and the spatial relations.
    /// </summary>
    public abstract class Shape
    {
        private Vector _Points;
        private RectReal _Bounds = RectReal.Invalid;
        private MatrixReal _TransformMatrix = new MatrixReal(true);
        private string _Text = string.Empty;

        protected Shape() : this(1, true) { }

        protected Shape(int numpts, bool cangrow)
        {
            _Points = new Vector(Math.Max(numpts, 1));
            _Points.CanGrow = cangrow;
            _Points.Change = new ValueChanged(this.UpdateBounds);
        }

        #region Properties

        /// <summary>The points as stored.</summary>
        public Vector Points
        {
            get { return _Points; }
            protected set
            {
                _Points = value;
                if (_Points.Change == null) _Points.Change = new ValueChanged(this.UpdateBounds);
            }
        }

        /// <summary>The points as drawn (curves and arcs expanded); the stored points by default.</summary>
        public Vector DrawPoints
        {
            get { return GetDrawPoints(); }
        }

        public RectReal Bounds
        {
            get { return _Bounds; }
            set { _Bounds = value; }
        }

        public MatrixReal TransformMatrix
        {
            get { return _TransformMatrix; }
            set { _TransformMatrix = value ?? new MatrixReal(true); UpdateBounds(); }
        }

        /// <summary>A name the user gives the shape (groups and blocks are found by it).</summary>
        public string Name
        {
            get { return _Text; }
            set { _Text = value ?? string.Empty; }
        }

        public int TypeID
        {
            get { return GetTypeID(); }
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

        public MarkerStyle MarkerStyle
        {
            get { return GetMarkerStyle(); }
            set { SetMarkerStyle(value); }
        }

        #endregion

        #region Overridables

        protected abstract int GetTypeID();

        protected virtual Vector GetDrawPoints() { return _Points; }

        protected virtual PenStyle GetPenStyle() { return null; }
        protected virtual void SetPenStyle(PenStyle value) { }
        protected virtual BrushStyle GetBrushStyle() { return null; }
        protected virtual void SetBrushStyle(BrushStyle value) { }
        protected virtual MarkerStyle GetMarkerStyle() { return null; }
        protected virtual void SetMarkerStyle(MarkerStyle value) { }

        /// <summary>Takes the default styles from the preferences.</summary>
        public virtual void Initialize() { }

        public abstract void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode);

        public virtual bool IsClosed() { return false; }

        public virtual bool CanRotate() { return true; }

        public virtual bool ContainsValidInfo() { return _Points.Count > 0; }

        /// <summary>
        /// Bounds of the drawn points after the transform.
        /// </summary>
        public virtual void UpdateBounds()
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
                if (p.X < r.Emin.X) r.Emin.X = p.X;
                if (p.Y < r.Emin.Y) r.Emin.Y = p.Y;
                if (p.X > r.Emax.X) r.Emax.X = p.X;
                if (p.Y > r.Emax.Y) r.Emax.Y = p.Y;
            }
            _Bounds = r;
        }

        /// <summary>
        /// Moves the transform into the points and resets it to identity.
        /// </summary>
        public virtual void ApplyTransform()
        {
            if (_TransformMatrix.IsEqualTo(MatrixReal.IDENTITY_MATRIX2D)) return;
            bool inUpdate = _Points.InUpdate();
            _Points.BeginUpdate();
            for (int i = 0; i < _Points.Count; i++)
                _Points[i] = MatrixReal.TransformPoint2D(_Points[i], _TransformMatrix);
            if (!inUpdate) _Points.EndUpdate();
            _TransformMatrix.SetToIdentity();
            UpdateBounds();
        }

        public virtual Vector GetControlPoints()
        {
            return new Vector(_Points);
        }

        public virtual ControlPointType GetControlPointType(int index)
        {
            return (index >= 0 && index < _Points.Count) ? ControlPointType.Node : ControlPointType.None;
        }

        public virtual void UpdateControlPoint(int index, PointReal value)
        {
            if (index >= 0 && index < _Points.Count)
            {
                _Points[index] = value;
                UpdateBounds();
            }
        }

        public virtual void UpdateExtensionFromControlPts()
        {
            UpdateBounds();
        }

        /// <summary>Rebuilds the points from an anchor (text and box shapes).</summary>
        public virtual void CalcPolyPoints(PointReal xy, bool byCenter) { }

        /// <summary>
        /// Center of the points (vertex average; the bounds center when there are none).
        /// </summary>
        public virtual void Centroid(out PointReal c)
        {
            Vector pts = DrawPoints;
            if (pts.Count == 0)
            {
                c = _Bounds.Center;
                return;
            }
            double x = 0, y = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                x += pts[i].X;
                y += pts[i].Y;
            }
            c = MatrixReal.TransformPoint2D(new PointReal(x / pts.Count, y / pts.Count), _TransformMatrix);
        }

        /// <summary>True when the points run clockwise.</summary>
        public bool RotatesClockWise()
        {
            return _Points.RotatesClockWise();
        }

        /// <summary>True when the transform is not the identity.</summary>
        public bool HasTransform()
        {
            return !_TransformMatrix.IsEqualTo(MatrixReal.IDENTITY_MATRIX2D);
        }

        /// <summary>Centroid as two coordinates.</summary>
        public void Centroid(out double x, out double y)
        {
            PointReal c;
            Centroid(out c);
            x = c.X;
            y = c.Y;
        }

        /// <summary>Suspends bounds updates while the points are edited.</summary>
        public void BeginUpdate()
        {
            _Points.BeginUpdate();
        }

        /// <summary>Ends an edit and updates the bounds.</summary>
        public void EndUpdate()
        {
            _Points.EndUpdate();
            UpdateBounds();
        }

        /// <summary>
        /// Hit test: PICKED_NONE (-3) here; derived shapes test their outline and interior.
        /// </summary>
        public virtual int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
        {
            return Globals.PICKED_NONE;
        }

        // Spatial relations of shapes that define none of their own (groups, blocks): by bounds.
        public virtual bool FullyContains(Shape shape) { return shape.Bounds.IsFullInsideRect(Bounds); }
        public virtual bool Contains(Shape shape) { return Bounds.Contains(shape.Bounds); }
        public virtual bool Intersects(Shape shape) { return Bounds.Intersects(shape.Bounds); }
        public virtual bool ContainsCentroid(Shape shape) { PointReal c; shape.Centroid(out c); return Bounds.Contains(c); }
        public virtual bool Outside(Shape shape) { return !shape.Bounds.Contains(Bounds); }
        public virtual bool FullyOutside(Shape shape) { return !Bounds.Intersects(shape.Bounds); }

        #endregion

        #region Helpers for derived shapes

        /// <summary>True when the other shape is a single point.</summary>
        protected bool CheckIsOnePoint(Shape shape)
        {
            return shape.Points.Count == 1;
        }

        /// <summary>
        /// True when the outlines of the two shapes cross or touch.
        /// </summary>
        public bool IntersectShape(Shape shape)
        {
            if (!Bounds.Intersects(shape.Bounds)) return false;
            if (CheckIsOnePoint(shape))
            {
                double dist = 0;
                return DrawPoints.PointOnPolyLine2D(shape.Points[0], ref dist, Globals.Preferences.TouchLimit, TransformMatrix) == -1;
            }
            Vector a = DrawPoints, b = shape.DrawPoints;
            if (IsClosed() && a.Count > 0 && a[0] != a[a.Count - 1]) { a = new Vector(a); a.Add(a[0]); }
            if (shape.IsClosed() && b.Count > 0 && b[0] != b[b.Count - 1]) { b = new Vector(b); b.Add(b[0]); }
            return Globals.VectIntersect(a, b, null, true, false);
        }

        #endregion

        #region I/O

        /// <summary>
        /// Takes the points, transform and styles of a shape of the same type (through its
        /// stream form) and its name.
        /// </summary>
        public virtual void CopyFrom(Shape source)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter w = new BinaryWriter(ms);
                source.SaveToStream(w);
                w.Flush();
                ms.Position = 0;
                LoadFromStream(new BinaryReader(ms));
            }
            Name = source.Name;
        }

        /// <summary>A new shape of the same type holding a copy of this one.</summary>
        public Shape Clone()
        {
            Shape shape = Globals.CreateShape(GetType(), _Points.Count);
            shape.CopyFrom(this);
            return shape;
        }

        /// <summary>
        /// Writes the points and the transform; derived shapes append their own data.
        /// </summary>
        public virtual void SaveToStream(BinaryWriter w)
        {
            w.Write(Globals.CURRENT_SHAPE_VERSION);
            _Points.SaveToStream(w);
            _TransformMatrix.SaveToStream(w);
        }

        public virtual void LoadFromStream(BinaryReader r)
        {
            r.ReadByte();
            bool canGrow = _Points.CanGrow;
            _Points.CanGrow = true;
            _Points.LoadFromStream(r);
            _Points.CanGrow = canGrow;
            _TransformMatrix.LoadFromStream(r);
            UpdateBounds();
        }

        public virtual void SaveToXml(XmlWriter writer)
        {
            _Points.SaveToXml(writer, "Points");
        }

        public virtual void LoadFromXml(XmlReader reader)
        {
            bool canGrow = _Points.CanGrow;
            _Points.CanGrow = true;
            _Points.LoadFromXml(reader, "Points");
            _Points.CanGrow = canGrow;
            UpdateBounds();
        }

        #endregion
    }
}
