/*
 * Places one library symbol at a single anchor point, scaled so the symbol's larger dimension
 * equals SymbolStyle.Height, and can show the place's own text in the symbol's first text shape.
 * The symbol comes from the shared Globals.Symbols list by SymbolStyle.Index, falling back to
 * entry 0 when the index is past the end. Draw, UpdateBounds and the control-point code all work
 * from a square of side Height around the anchor. Control-point edits and ApplyTransform change
 * only the anchor and the height, and the query methods test against Bounds or the anchor.
 * Serialization appends the style and an optional text after the base data.
 */
namespace Lorbefen.BrimeNia.Core
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.IO;

    public class PlaceShape : BaseShape
    {
        /// <summary>
        /// Text drawn in place of the symbol's own text shape; null or empty means the symbol's
        /// text is drawn unchanged.
        /// </summary>
        private string _text;
        /// <summary>
        /// Backing store for SymbolStyle, created on first read by GetSymbolStyle.
        /// </summary>
        private SymbolStyle _symbolStyle;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }


        /// <summary>
        /// Default construction puts the anchor at PointReal.Empty with symbol index 0 rather than
        /// the preference default.
        /// </summary>
        public PlaceShape()
            : this(PointReal.Empty, 0)
        { }

        public PlaceShape(PointReal p, Int16 Index)
            : base(1, false)
        {
            // Reading SymbolStyle goes through GetSymbolStyle, which creates the style object, so
            // only the index is set here and the other style fields keep SymbolStyle's own
            // defaults.
            this.SymbolStyle.Index = Index;
            this.Points.Add(p);
        }

        /// <summary>
        /// Takes only the symbol index from the global default style; Initialize copies the rest of
        /// that style.
        /// </summary>
        public PlaceShape(PointReal p)
            : this(p, Globals.Preferences.DefSymbolStyle.Index)
        { }

        protected override SymbolStyle GetSymbolStyle()
        {
            // Assigning null through SetSymbolStyle is allowed, because the next read creates a
            // fresh style.
            if (this._symbolStyle == null)
                this._symbolStyle = new SymbolStyle();

            return this._symbolStyle;
        }
        protected override void SetSymbolStyle(SymbolStyle value)
        {
            this._symbolStyle = value;
        }

        public override void Initialize()
        {
            // Copies the whole default style, overwriting any index given to the constructor.
            this.SymbolStyle.CopyFrom(Globals.Preferences.DefSymbolStyle);
        }

        public override bool ContainsValidInfo()
        {
            // A place is valid only with exactly one anchor point.
            return (this.Points.Count == 1);
        }

        /// <summary>
        /// Reads in the exact order SaveToStream writes: base data, symbol style, a flag byte, then
        /// the text only when the flag is nonzero.
        /// </summary>
        public override void LoadFromStream(BinaryReader r)
        {
            base.LoadFromStream(r);

            this.SymbolStyle.LoadFromStream(r);

            Byte HasText = r.ReadByte();
            // A place saved with empty text loads back with null text, since the writer stores
            // flag 0 for both.
            this._text = (HasText != 0 ? r.ReadString() : null);

            // freeze the size
            this.Points.CanGrow = false;

            // update bounding box
            UpdateBounds(null);
        }

        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);

            this.SymbolStyle.SaveToStream(w);

            // text
            Byte HasText = (Byte)(((this._text != null) && (this._text.Length > 0)) ? 1 : 0);
            // The flag byte tells LoadFromStream whether a string follows; the string is written
            // only when the flag is 1.
            w.Write(HasText);
            if (HasText != 0)
                w.Write((System.String)this._text);
        }

        #region MULTIPLE SELECTION INTERFACE
        /// <summary>
        /// Square of side SymbolStyle.Height centred on the anchor, without the insertion-point
        /// offset and matrix that UpdateBounds applies; anchor (100,100) with height 20 gives
        /// (90,90)-(110,110).
        /// </summary>
        private RectReal CalcBoundingBox()
        {
            PointReal p = this.Points[0];
            Double r = this.SymbolStyle.Height / 2.0;
            return Globals.Rect2D(p.X - r, p.Y - r, p.X + r, p.Y + r);
        }
        /// <summary>
        /// The move handle is the global rotate point when one is set, otherwise the centre of that
        /// square; the rotate handle lies on the same horizontal line two thirds of the way to the
        /// square's right edge, so (90,90)-(110,110) gives (100,100) and about (106.67,100).
        /// </summary>
        private void MoveAndRotateControlPts(out PointReal movePt, out PointReal rotatePt)
        {
            RectReal rc = CalcBoundingBox();

            if (!Globals.Preferences.GRotatePoint.IsInvalid())
                movePt = Globals.Preferences.GRotatePoint;
            else
            {
                movePt.X = (rc.Emin.X + rc.Emax.X) / 2.0;
                movePt.Y = (rc.Emin.Y + rc.Emax.Y) / 2.0;
            }

            rotatePt.Y = movePt.Y;
            Double Delta = (Math.Max(rc.Emin.X, rc.Emax.X) - movePt.X) * (2.0 / 3.0);
            rotatePt.X = movePt.X + Delta;
        }
        /// <summary>
        /// Handle order matches GetControlPointType and UpdateControlPoint: 0 the square's minimum
        /// corner, 1 the corner at minimum X and maximum Y, 2 move, 3 rotate.
        /// </summary>
        public override Vector GetControlPoints(Grapher grapher)
        {
            PointReal move, rotate;

            Vector rect = new Vector(4);

            // bounds
            RectReal rc = CalcBoundingBox();
            PointReal p = this.Points[0];
            rect.Add(rc.Emin);
            rect.Add(rc.Emin.X, rc.Emax.Y);

            // move point
            this.MoveAndRotateControlPts(out move, out rotate);
            rect.Add(move);

            // rotate point
            rect.Add(rotate);

            return rect;
        }

        public override ControlPointType GetControlPointType(Int32 index)
        {
            ControlPointType type = ControlPointType.Node;
            // Indexes 0 and 1 are both reported as nodes.
            if (index == 2)
                type = ControlPointType.Move;
            else if (index == 3)
                type = ControlPointType.Rotate;

            return type;
        }

        public override void UpdateControlPoint(Grapher grapher, Int32 index, PointReal value)
        {
            this.Points.BeginUpdate();
            // Handles are computed before the edit, so controlPoints[0] is the corner as it was
            // before the drag.
            Vector controlPoints = this.GetControlPoints(grapher);
            try
            {
                switch (index)
                {
                    case 1:
                        // Dragging handle 1 sets the height to its distance from corner 0, then
                        // places the anchor so corner 0 stays the minimum corner: corner (90,90)
                        // dragged to (90,120) gives height 30 and anchor (105,105).
                        this.SymbolStyle.Height = Globals.Dist2D(controlPoints[0], value);
                        Double v0 = this.SymbolStyle.Height / 2;
                        this.Points[0] = Globals.Point2D(controlPoints[0].X + v0, controlPoints[0].Y + v0);
                        break;

                    case 2:
                        // Handle 2 moves the anchor straight to the dragged point.
                        this.Points[0] = value;
                        break;

                    // Handles 0 and 3 change nothing; the finally block still closes the update
                    // bracket.
                    default:
                        return;
                }
            }
            finally
            {
                // Closes the bracket opened before the try, so the point list leaves update mode
                // on every path.
                this.Points.EndUpdate();
            }
        }
        #endregion

        #region APPLY TRANSFORM
        /// <summary>
        /// Bakes TransformMatrix into the anchor position and resets the matrix to identity; only
        /// Points[0] is written back, and SymbolStyle.Height keeps its value.
        /// </summary>
        public override void ApplyTransform(Grapher grapher)
        {
            PointReal[] p = new PointReal[2];
            MatrixReal m;
            Double h = 0;

            this.BeginUpdate();
            try
            {
                // control points
                p[0] = this.Points[0];

                h = this.SymbolStyle.Height;
                p[1] = Globals.Point2D(p[0].X + h / 2.0, p[0].Y);

                // apply transforms
                if (this.HasTransform())
                {
                    m = this.TransformMatrix;
                    for (Int32 i = 0; i <= 1; i++)
                        p[i] = Globals.TransformPoint2D(p[i], m);
                }

                // update the data
                this.Points[0] = p[0];

                // identity transform
                this.TransformMatrix = Globals.IDENTITY_MATRIX2D;
            }
            finally
            {
                // EndUpdate sits in finally so the shape leaves update mode even if a transform
                // call throws.
                this.EndUpdate(grapher);
            }
        }
        #endregion

        #region DRAW
        /// <summary>
        /// Draws the symbol with its insertion point moved onto the anchor; a zero height, an empty
        /// symbol list or a symbol with no shapes draws nothing.
        /// </summary>
        public override void Draw(Grapher grapher, ref Bitmap bitmap,
            Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            Double h = this.SymbolStyle.Height / 2.0;

            if (h == 0.0)
                return;

            if (Globals.Symbols.Count == 0)
                return;

            // Indexes past the end of the symbol list fall back to symbol 0; index 7 with 5
            // symbols draws symbol 0.
            Int16 SymIndex = ((this.SymbolStyle.Index > Globals.Symbols.Count - 1) ? (short)0 : this.SymbolStyle.Index);
            Symbol Sym = Globals.Symbols[SymIndex];

            if (Sym.Shapes.Count == 0)
                return;

            BaseShape TxtShape = null;
            String TxtValue = null;

            // The symbol object is shared by every place that uses it, so its first TextShape's
            // text is swapped for this place's text during the draw and restored on each later
            // return.
            if ((this._text != null) && (this._text.Length > 0))
            {
                for (Int32 i = 0; i < Sym.Count; i++)
                {
                    BaseShape CurShape = Sym[i];

                    if (CurShape is TextShape)
                    {
                        TxtShape = CurShape;
                        TxtValue = ((TextShape)CurShape).Text;
                        ((TextShape)CurShape).Text = this._text;

                        break;
                    }
                }
            }

            PointReal pt;

            if (this.HasTransform())
            {
                PointReal[] p = new PointReal[2];
                p[0] = this.Points[0];
                // With a transform, the half-size is the transformed distance from the anchor to a
                // point h to its right, so a matrix that doubles sizes turns h 5 into 10; this h
                // sizes only the visibility square, while scale below uses the untransformed
                // height.
                p[1] = Globals.Point2D(p[0].X + h, p[0].Y);

                MatrixReal m = this.TransformMatrix;
                for (Int32 i = 0; i <= 1; i++)
                    p[i] = Globals.TransformPoint2D(p[i], m);

                h = Globals.Dist2D(p[0], p[1]);
                pt = p[0];
            }
            else
                pt = Points[0];

            PointReal shapePt = Sym.InsertionPoint;
            Double xShift = (-shapePt.X + pt.X);
            Double yShift = (-shapePt.Y + pt.Y);
            Double maxDims = Math.Max((Sym.Bounds.Emax.X - Sym.Bounds.Emin.X), (Sym.Bounds.Emax.Y - Sym.Bounds.Emin.Y));
            // Scale makes the symbol's larger side equal the height: a symbol 40 wide and 20 tall
            // with height 10 gives 0.25.
            Double scale = (this.SymbolStyle.Height / maxDims);

            MatrixReal tMatrix = Globals.BuildTransformationMatrix(scale, scale, 0.0, xShift, yShift, shapePt);
            RectReal s = Globals.Rect2D(pt.X - h, pt.Y - h, pt.X + h, pt.Y + h);

            // Off-screen places return early, restoring the borrowed text first so the shared
            // symbol is left as it was.
            if (!Globals.IsRectVisible(s, clipArea))
            {
                if (TxtShape != null)
                    ((TextShape)TxtShape).Text = TxtValue;
                return;
            }

            // The symbol is drawn in Normal mode; selection is shown by the rectangle below.
            Sym.Draw(grapher, graphics, clipArea, tMatrix, ShapeDrawMode.Normal);

            // draw selection
            if ((drawMode == ShapeDrawMode.Selection) && !grapher.IsPrinter)
            {
                System.Drawing.Rectangle drawRc;

                // The selection box is the visibility square converted to device pixels and is
                // skipped on printers; the pen and brush are disposed by the using blocks.
                drawRc = grapher.RealToRect(s);
                using (Pen drawPen = new Pen(Globals.Preferences.SelectionPenColor, (float)Globals.Preferences.SelectionPenWidth))
                using (Brush drawBrush = new SolidBrush(Globals.Preferences.SelectionBrushColor))
                {
                    graphics.DrawRectangle(drawPen, drawRc);
                    graphics.FillRectangle(drawBrush, drawRc);
                }
            }

            // Restores the symbol's original text after a completed draw.
            if (TxtShape != null)
                ((TextShape)TxtShape).Text = TxtValue;
        }
        #endregion

        #region QUERY
        /// <summary>
        /// Hit test uses only Bounds: a point inside returns -2 and sets distance to 0, anything
        /// else returns -3 and leaves distance unchanged; aperture and the flags are not used.
        /// </summary>
        public override Int32 PointCode(PointReal point, Double aperture, ref Double distance, bool selectPickingInside, bool useDrawPoints)
        {
            Int32 result = -3;

            if (Globals.IsPointInBox2D(point, this.Bounds))
            {
                distance = 0;
                result = -2;
            }

            return result;
        }

        /// <summary>
        /// Bounds follow where the symbol is drawn: a square centred on the symbol centroid scaled
        /// onto the anchor, grown to include the anchor. Height 10, a 40 by 20 symbol, centroid
        /// (20,10) and insertion point (0,0) give scale 0.25 and shift (5,2.5), so anchor (100,100)
        /// yields (100,97.5)-(110,107.5).
        /// </summary>
        public override void UpdateBounds(Grapher grapher)
        {
            // Leaves Bounds untouched when there is no anchor or no symbol is loaded.
            if ((this.Points.Count == 0) || Globals.Symbols.Count == 0)
                return;

            Double h = this.SymbolStyle.Height;
            Double v = h / 2.0;
            Int16 SymIndex = ((this.SymbolStyle.Index > Globals.Symbols.Count - 1) ? (short)0 : this.SymbolStyle.Index);
            Symbol Sym = Globals.Symbols[SymIndex];

            if (!Sym.InsertionPoint.IsInvalid())
            {
                Double XScale = h / Math.Max(Sym.Bounds.Width, Sym.Bounds.Height);
                Double YScale = XScale;
                Double XShift = (Sym.Centroid.X - Sym.InsertionPoint.X) * XScale;
                Double YShift = (Sym.Centroid.Y - Sym.InsertionPoint.Y) * YScale;

                PointReal p = new PointReal(this.Points[0].X + XShift, this.Points[0].Y + YShift);
                this.Bounds = Globals.Rect2D(p.X - v, p.Y - v, p.X + v, p.Y + v);

                PointReal pMin = this.Bounds.Emin;
                PointReal pMax = this.Bounds.Emax;

                Globals.MaxBound(ref pMax, this.Points[0]);
                Globals.MinBound(ref pMin, this.Points[0]);

                this.Bounds = new RectReal(pMin, pMax);
            }
            else
                this.Bounds = Globals.Rect2D(this.Points[0].X - v, this.Points[0].Y - v, this.Points[0].X + v, this.Points[0].Y + v);

            // Any matrix is applied to the box last, so Bounds show the transformed shape while
            // Points stay untransformed until ApplyTransform.
            MatrixReal m = this.TransformMatrix;
            if (m != null)
                this.Bounds = Globals.TransformBoundingBox2D(this.Bounds, m);
        }

        /// <summary>
        /// With a single anchor the containment tests return false; the rectangle branch is taken
        /// only when more than one point is present.
        /// </summary>
        public override bool FullyContains(BaseShape shape)
        {
            if (this.Points.Count == 1)
                return false;
            else if (this.Points.Count > 1)
            {
                BaseShape s = new RectangleShape(this.Bounds.Emin, this.Bounds.Emax);
                return s.FullyContains(shape);
            }
            else
                return false;
        }

        public override bool Contains(BaseShape shape)
        {
            if (this.Points.Count == 1)
                return false;
            else if (this.Points.Count > 1)
            {
                BaseShape s = new RectangleShape(this.Bounds.Emin, this.Bounds.Emax);
                return s.Contains(shape);
            }
            else
                return false;
        }

        /// <summary>
        /// A single anchor intersects a one-point shape when the two points are fuzzily equal, and
        /// a shape with more points when PointOnPolyLine2D on its draw points returns -1.
        /// </summary>
        public override bool Intersects(BaseShape shape)
        {
            if (this.Points.Count == 1)
            {
                if (shape.Points.Count == 0)
                    return false;
                else if (shape.Points.Count == 1)
                    return (shape.Points[0].IsFuzzEqualTo(this.Points[0]));
                {
                    Double d = 0;
                    return (shape.DrawPoints.PointOnPolyLine2D(this.Points[0], ref d, 0.0, this.TransformMatrix) == -1);
                }
            }
            else if (this.Points.Count > 1)
            {
                BaseShape s = new RectangleShape(this.Bounds.Emin, this.Bounds.Emax);
                return s.IntersectShape(shape);
            }
            else
                return false;
        }

        /// <summary>
        /// The other shape's centroid is compared fuzzily with the anchor.
        /// </summary>
        public override bool ContainsCentroid(BaseShape shape)
        {
            PointReal sc = new PointReal();
            shape.Centroid(out sc.X, out sc.Y);

            if (this.Points.Count == 1)
                return sc.IsFuzzEqualTo(this.Points[0]);
            else if (this.Points.Count > 1)
            {
                BaseShape s = new RectangleShape(this.Bounds.Emin, this.Bounds.Emax);
                return s.Bounds.IsPointInside(sc);
            }
            else
                return false;
        }

        /// <summary>
        /// For a single anchor, empty, one-point and open shapes count as outside; a closed shape
        /// counts as outside when PointInPolygon2D returns -3 or -1.
        /// </summary>
        public override bool Outside(BaseShape shape)
        {
            if (this.Points.Count == 1)
            {
                if (shape.Points.Count == 0)
                    return true;
                else if (shape.Points.Count == 1)
                    return true;
                else
                {
                    Double v = 0;

                    if (shape.IsClosed())
                    {
                        Int32 result = shape.DrawPoints.PointInPolygon2D(this.Points[0], out v, 0.0, this.TransformMatrix);
                        return (result == -3 || result == -1);
                    }
                    else
                        return true;
                }
            }
            else if (this.Points.Count > 1)
            {
                BaseShape s = new RectangleShape(this.Bounds.Emin, this.Bounds.Emax);
                return s.Outside(shape);
            }
            else
                return false;
        }

        /// <summary>
        /// Unlike Intersects, a one-point shape is compared with exact inequality, and only a -3
        /// result from the polygon or polyline test counts as fully outside.
        /// </summary>
        public override bool FullyOutside(BaseShape shape)
        {
            if (this.Points.Count == 1)
            {
                if (shape.Points.Count == 0)
                    return true;
                else if (shape.Points.Count == 1)
                    return (shape.Points[0] != this.Points[0]);
                else
                {
                    Double v = 0;
                    if (shape.IsClosed())
                        return (shape.DrawPoints.PointInPolygon2D(this.Points[0], out v, 0.0, this.TransformMatrix) == -3);
                    else
                        return (shape.DrawPoints.PointOnPolyLine2D(this.Points[0], ref v, 0.0, this.TransformMatrix) == -3);
                }
            }
            else if (this.Points.Count > 1)
            {
                BaseShape s = new RectangleShape(this.Bounds.Emin, this.Bounds.Emax);
                return s.FullyOutside(shape);
            }

            return false;
        }
        #endregion
    }
}
