/*
 * Models a rectangle as two opposite corners kept in Points plus a rotation angle about their
 * midpoint, so the stored corners describe the unrotated box. CalcPolyPoints expands them into a
 * closed five-point outline turned by the angle, cached in PolyPoints for drawing and bounds.
 * UpdateControlPoint edits a copy of that outline by moving corners, edge midpoints or the whole
 * outline, then derives a new angle and a new unrotated corner pair from it. ApplyTransform folds
 * TransformMatrix into the corners and angle and resets the matrix to identity. The angle is
 * serialized after the base data.
 */
namespace Lorbefen.BrimeNia.Core
{
    using System;
    using System.IO;
    using System.Drawing.Drawing2D;

    public class RectangleShape : ClosedShape
    {
        /// <summary>
        /// Rotation about the centre of Points[0] and Points[1]; zero means the outline is
        /// axis-aligned.
        /// </summary>
        private Double _RotationAngle;
        /// <summary>
        /// Cached outline returned by GetDrawPoints and recalculated by UpdateBounds.
        /// </summary>
        protected Vector PolyPoints;
        
        public Double RotationAngle
        {
            get { return this._RotationAngle; }
            set { this._RotationAngle = value; }
        }

        public RectangleShape()
            : this(PointReal.Empty, PointReal.Empty)
        { }

        /// <summary>
        /// The corners pass through RectReal.Normalize before being stored, so Points[0] gets the
        /// normalized Emin and Points[1] the Emax, inside an update bracket.
        /// </summary>
        public RectangleShape(PointReal p1, PointReal p2)
            : base(new PointReal[] { p1, p2 }, false)
        {
            RectReal rcReal;

            rcReal.Emin = p1;
            rcReal.Emax = p2;
            rcReal.Normalize();

            this.BeginUpdate();
            try
            {
                this.Points[0] = rcReal.Emin;
                this.Points[1] = rcReal.Emax;
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Refills temp when one is given, so the cache is reused. Corners (0,0) and (4,2) give
        /// (0,0),(4,0),(4,2),(0,2),(0,0), the repeated first point closing the outline; with a
        /// nonzero angle each point is then rotated about (2,1).
        /// </summary>
        protected Vector CalcPolyPoints(Vector temp)
        {
            RectReal rcReal;
            rcReal.Emin = this.Points[0];
            rcReal.Emax = this.Points[1];
            rcReal.Normalize();

            if (temp == null)
                temp = new Vector(5);
            else
                temp.Clear();

            temp.Add(rcReal.Emin);
            temp.Add(rcReal.Xmax, rcReal.Ymin);
            temp.Add(rcReal.Emax);
            temp.Add(rcReal.Xmin, rcReal.Ymax);
            temp.Add(rcReal.Emin);

            if (this._RotationAngle != 0.0)
            {
                Double cx = (this.Points[0].X + this.Points[1].X) / 2.0;
                Double cy = (this.Points[0].Y + this.Points[1].Y) / 2.0;
                MatrixReal m = Globals.Rotate2D(this._RotationAngle, Globals.Point2D(cx, cy));

                for (Int32 i = 0; i < temp.Count; i++)
                    temp[i] = Globals.TransformPoint2D(temp[i], m);
            }

            return temp;
        }

        protected override Vector GetDrawPoints()
        {
            // Builds the outline only on first use; after the corners change, the cached outline
            // reflects them once UpdateBounds has recalculated it.
            if (this.PolyPoints == null)
                this.PolyPoints = this.CalcPolyPoints(this.PolyPoints);
            
            return this.PolyPoints;
        }

        /// <summary>
        /// Move handle at the global rotate point or the corner midpoint, rotate handle two thirds
        /// of the way to the right edge: corners (0,0) and (6,2) give (3,1) and (5,1). With an
        /// angle, the rotate handle is then turned about the move handle.
        /// </summary>
        protected void MoveAndRotateControlPts(out PointReal movePt, out PointReal rotatePt)
        {
            if (!Globals.Preferences.GRotatePoint.IsInvalid())
                movePt = Globals.Preferences.GRotatePoint;
            else
            {
                movePt.X = (this.Points[0].X + this.Points[1].X) / 2.0;
                movePt.Y = (this.Points[0].Y + this.Points[1].Y) / 2.0;
            }

            rotatePt.Y = movePt.Y;
            rotatePt.X = movePt.X + (Math.Max(this.Points[0].X, this.Points[1].X) - movePt.X) * (2.0 / 3.0);

            if (this._RotationAngle != 0.0)
            {
                MatrixReal m = Globals.Rotate2D(this._RotationAngle, movePt);
                rotatePt = Globals.TransformPoint2D(rotatePt, m);
            }
        }

        /// <summary>
        /// Subclasses return false to drop the rotate handle and force the angle to zero in
        /// ApplyTransform; UpdateControlPoint then leaves the angle as it was.
        /// </summary>
        public virtual Boolean CanRotate()
        {
            return true;
        }

        #region SERIALIZATION
        /// <summary>
        /// Must read in SaveToStream's order: base data, then the angle as a double.
        /// </summary>
        public override void LoadFromStream(BinaryReader r)
        {
            base.LoadFromStream(r);

            this._RotationAngle = r.ReadDouble();

            // freeze the size
            this.Points.CanGrow = false;

            // update bounding box
            this.UpdateBounds(null);
        }

        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);

            w.Write((System.Double)this._RotationAngle);
        }
        #endregion

        #region MULTIPLE SELECTION INTERFACE
        public override void UpdateBounds(Grapher grapher)
        {
            // Fewer than two points leave Bounds and the cached outline unchanged.
            if (this.Points.Count < 2)
                return;

            this.PolyPoints = this.CalcPolyPoints(this.PolyPoints);
            // Bounds come from the rotated outline, transformed by TransformMatrix when one is
            // set.
            this.Bounds = ((this.TransformMatrix != null) ?
                Globals.TransformBoundingBox2D(this.PolyPoints.Bounds, this.TransformMatrix) : this.PolyPoints.Bounds);
        }

        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            this.Points.BeginUpdate();

            // get points
            Vector v = this.CalcPolyPoints(null);
            try
            {
                MatrixReal m;
                PointReal p1, p2;

                switch (index)
                {
                    // Corner handles set the dragged corner and recompute its two neighbours with
                    // Perpend; v[4] is kept equal to v[0] so the outline stays closed.
                    case 0: // top-left
                        v[0] = value;
                        v[4] = value;
                        v[3] = Globals.Perpend(value, v[2], v[3]);
                        v[1] = Globals.Perpend(value, v[1], v[2]);
                        break;

                    // Midpoint handles move only the two corners of their edge.
                    case 1: //left-middle
                        v[0] = Globals.Perpend(value, v[0], v[3]);
                        v[4] = v[0];
                        v[1] = Globals.Perpend(value, v[1], v[2]);
                        break;

                    case 2: // top-right
                        v[1] = value;
                        v[2] = Globals.Perpend(value, v[2], v[3]);
                        v[0] = Globals.Perpend(value, v[0], v[3]);
                        v[4] = v[0];
                        break;

                    case 3: //top-middle
                        v[1] = Globals.Perpend(value, v[0], v[1]);
                        v[2] = Globals.Perpend(value, v[2], v[3]);
                        break;

                    case 4: // bottom-right
                        v[2] = value;
                        v[1] = Globals.Perpend(value, v[0], v[1]);
                        v[3] = Globals.Perpend(value, v[0], v[3]);
                        break;

                    case 5: //right-middle
                        v[2] = Globals.Perpend(value, v[1], v[2]);
                        v[3] = Globals.Perpend(value, v[0], v[3]);
                        break;

                    case 6: // bottom-left
                        v[3] = value;
                        v[0] = Globals.Perpend(value, v[0], v[1]);
                        v[4] = v[0];
                        v[2] = Globals.Perpend(value, v[1], v[2]);
                        break;

                    case 7: // bottom-middle
                        v[3] = Globals.Perpend(value, v[2], v[3]);
                        v[0] = Globals.Perpend(value, v[0], v[1]);
                        v[4] = v[0];
                        break;

                    case 8: // move point
                        MoveAndRotateControlPts(out p1, out p2);
                        // Translates the whole outline by the offset from the current move handle
                        // to the dragged point.
                        m = Globals.Translate2D(value.X - p1.X, value.Y - p1.Y);

                        for (Int32 i = 0; i < v.Count; i++)
                            v[i] = Globals.TransformPoint2D(v[i], m);

                        break;

                    case 9: // rotate points
                        MoveAndRotateControlPts(out p1, out p2);
                        // Rotates the outline about the move handle by the change in angle of the
                        // rotate handle around it.
                        Double oldAngle = Globals.Angle2D(p2, p1);
                        Double newAngle = Globals.Angle2D(value, p1);
                        m = Globals.Rotate2D(newAngle - oldAngle, p1);

                        for (Int32 i = 0; i < v.Count; i++)
                            v[i] = Globals.TransformPoint2D(v[i], m);

                        break;
                }

                // The angle is read from the outline's first edge, v[0] to v[1].
                if (this.CanRotate())
                    this._RotationAngle = Globals.Angle2D(v[0], v[1]);

                // establish new bounding box data
                RectReal rc = v.Bounds;
                Double xc = (rc.Emin.X + rc.Emax.X) / 2.0;
                Double yc = (rc.Emin.Y + rc.Emax.Y) / 2.0;
                Double d1 = Globals.Dist2D(v[0], v[1]);
                Double d2 = Globals.Dist2D(v[0], v[3]);

                // The new corners form an unrotated box centred on the outline's bounding-box
                // centre, with width |v0v1| and height |v0v3|; the unrotated outline
                // (0,0),(4,0),(4,2),(0,2) gives (0,0) and (4,2). An index outside 0 to 9 leaves v
                // unchanged, so only this step runs.
                this.Points[0] = Globals.Point2D(xc - (d1 / 2.0), yc - (d2 / 2.0));
                this.Points[1] = Globals.Point2D(xc + (d1 / 2.0), yc + (d2 / 2.0));
            }
            finally
            {
                this.Points.EndUpdate();
            }
        }

        /// <summary>
        /// Handle order matches UpdateControlPoint: 0, 2, 4 and 6 are the corners, 1, 3, 5 and 7
        /// the midpoints between them, 8 the move handle and 9 the rotate handle, added only when
        /// CanRotate is true, giving 9 or 10 handles.
        /// </summary>
        public override Vector GetControlPoints(Grapher grapher)
        {
            PointReal move, rotate;

            PointReal[] pts = new PointReal[4];
            RectReal rcReal;
            rcReal.Emin = this.Points[0];
            rcReal.Emax = this.Points[1];
            rcReal = Globals.ReorderRect2D(rcReal);
            pts[0] = rcReal.Emin;
            pts[1] = Globals.Point2D(rcReal.Emax.X, rcReal.Emin.Y);
            pts[2] = rcReal.Emax;
            pts[3] = Globals.Point2D(rcReal.Emin.X, rcReal.Emax.Y);

            if (this._RotationAngle != 0.0)
            {
                Double cx = (this.Points[0].X + this.Points[1].X) / 2.0;
                Double cy = (this.Points[0].Y + this.Points[1].Y) / 2.0;
                MatrixReal m = Globals.Rotate2D(this._RotationAngle, Globals.Point2D(cx, cy));

                for (Int32 i = 0; i <= 3; i++)
                    pts[i] = Globals.TransformPoint2D(pts[i], m);
            }

            Vector rect = new Vector(10);

            // corners
            rect.Add(pts[0]);
            rect.Add((pts[0].X + pts[1].X) / 2.0, (pts[0].Y + pts[1].Y) / 2.0);
            rect.Add(pts[1]);
            rect.Add((pts[1].X + pts[2].X) / 2.0, (pts[1].Y + pts[2].Y) / 2.0);
            rect.Add(pts[2]);
            rect.Add((pts[2].X + pts[3].X) / 2.0, (pts[2].Y + pts[3].Y) / 2.0);
            rect.Add(pts[3]);
            rect.Add((pts[0].X + pts[3].X) / 2.0, (pts[0].Y + pts[3].Y) / 2.0);

            // move point
            this.MoveAndRotateControlPts(out move, out rotate);
            rect.Add(move);

            // rotate point
            if (this.CanRotate())
                rect.Add(rotate);

            return rect;
        }

        /// <summary>
        /// Index 9 is reported as Rotate even when CanRotate leaves that handle out.
        /// </summary>
        public override ControlPointType GetControlPointType(Int32 index)
        {
            ControlPointType type = ControlPointType.Node;
            if (index == 8)
                type = ControlPointType.Move;
            else if (index == 9)
                type = ControlPointType.Rotate;

            return type;
        }
        #endregion

        #region APPLY TRANFORM
        /// <summary>
        /// The corners are rotated to their real positions about their centre, then TransformMatrix
        /// is applied to them and to the centre. The new angle is read from the first edge, and the
        /// corners are rotated back by that angle about the transformed centre, giving an unrotated
        /// box again.
        /// </summary>
        public override void ApplyTransform(Grapher grapher)
        {
            // control points
            PointReal[] p = new PointReal[4];
            RectReal rc;
            rc.Emin = this.Points[0];
            rc.Emax = this.Points[1];
            rc = Globals.ReorderRect2D(rc);
            p[0] = rc.Emin;
            p[1] = Globals.Point2D(rc.Emax.X, rc.Emin.Y);
            p[2] = rc.Emax;
            p[3] = Globals.Point2D(rc.Emin.X, rc.Emax.Y);

            // to absorb the rotate angle
            // let RC be the bounding box defined by the actual control points,
            // c = rc center, O = annulation point, r = rotate angle, M = the transform matrix
            // T1(O) = all control points translated to be located in absolute coord system
            // T2(c) = all control points translated to have their center at O
            // R(r) = the transformation to absorb the rotate angle
            // T2'(c) = the inverse transformation of T2(c)
            // T1'(O) = the inverse transformation of T1(O)
            MatrixReal m;
            PointReal a;
            a.X = (rc.Xmin + rc.Xmax) / 2.0;
            a.Y = (rc.Ymin + rc.Ymax) / 2.0;

            if (this.CanRotate() && (this._RotationAngle != 0.0))
            {
                m = Globals.Rotate2D(this._RotationAngle, a); // T1(O) and T2(c)
                for (Int32 i = 0; i <= 3; i++) p[i] = Globals.TransformPoint2D(p[i], m);
            }

            // apply transforms
            for (Int32 i = 0; i <= 3; i++) p[i] = Globals.TransformPoint2D(p[i], this.TransformMatrix);
            a = Globals.TransformPoint2D(a, this.TransformMatrix);

            this._RotationAngle = Globals.Angle2D(p[0], p[1]);

            // resume rotate angle for the non-tranformed shape
            if (this._RotationAngle != 0.0)
            {
                m = Globals.Rotate2D(-this._RotationAngle, a);
                for (Int32 i = 0; i <= 3; i++) p[i] = Globals.TransformPoint2D(p[i], m);
            }
            // Without rotation support the angle is discarded after the corners are rotated back.
            if (!this.CanRotate())
                this._RotationAngle = 0.0;

            this.TransformMatrix = Globals.IDENTITY_MATRIX2D;

            this.BeginUpdate();
            // Only the opposite corners p[0] and p[2] are stored; the other two follow from them.
            this.Points[0] = p[0];
            this.Points[1] = p[2];
            this.EndUpdate(grapher);
        }
        #endregion

        public override Boolean ContainsValidInfo()
        {
            // Exactly two corner points are required.
            return (this.Points.Count == 2);
        }
    }
}
