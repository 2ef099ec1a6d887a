/*
 * A shape that holds a list of member shapes and edits them as one. Its own Points hold only the
 * two corners of the members' combined bounds, which UpdateBounds recomputes. Its control points
 * add a move point and a rotate point after those two corners. Saving writes the base shape, a
 * member count, and for each member its point count and ShapeIndex before the member's own data,
 * and loading reads the same order back. Transform, drawing and picking are passed on to the
 * members, and UpdateControlPoint rescales, moves or rotates them all depending on which control
 * point was dragged.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using System.Xml;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    public class GroupShape : BaseShape
    {
        private List<BaseShape> _shapes = new List<BaseShape>();
        public List<BaseShape> Shapes
        {
            get
            {
                return _shapes;
            }
        }

        /// <summary>
        /// The group's own Points later hold exactly the two corners that UpdateBounds writes.
        /// </summary>
        public GroupShape()
            : base(2, false)
        {
        }

        /// <summary>
        /// The move point is the preference's GRotatePoint when that is valid, and the shape's
        /// centroid otherwise.
        /// </summary>
        protected void MoveAndRotateControlPts(out PointReal movePt, out PointReal rotatePt)
        {
            if (!Globals.Preferences.GRotatePoint.IsInvalid())
                movePt = Globals.Preferences.GRotatePoint;
            else
            {
                Centroid(out movePt.X, out movePt.Y);
            }

            // The rotate point sits at the move point's Y, two thirds of the way to the right
            // edge. Example: move X 10 and Bounds.Emax.X 40 give 10 + 30 × 2/3 = 30.
            rotatePt = new PointReal(movePt.X + (Bounds.Emax.X - movePt.X) * 2.0 / 3.0, movePt.Y);
        }

        public void Clear()
        {
            // LoadFromStream calls this first, so a reload replaces the members instead of
            // appending to them.
            this.TransformMatrix = new MatrixReal(true);
            this.Shapes.Clear();
        }
        public void Add(BaseShape shape)
        {
            this.Shapes.Add(shape);
        }
        public int Count
        {
            get
            {
                return this.Shapes.Count;
            }
        }
        public void RemoveAt(int Index)
        {
            // An out-of-range index is ignored. On an empty list Count - 1 is -1, so every index
            // is rejected.
            if (this.Shapes == null || Index < 0 || Index > this.Shapes.Count - 1) return;
            this.Shapes.RemoveAt(Index);
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            Clear();

            // The base data comes before the members, the same order SaveToStream writes.
            base.LoadFromStream(reader);

            int count = reader.ReadInt32();
            // The loop runs count times. A count of zero or less loads no members.
            for (int i = 1; i <= count; i++)
            {
                int numPoints = reader.ReadInt32();
                int typeID = reader.ReadInt32();
                // The member is built from the type id and point count read just before, and only
                // then reads its own data, matching the three writes per member in SaveToStream.
                BaseShape shape = Globals.CreateShape(typeID, numPoints);
                shape.LoadFromStream(reader);
                Shapes.Add(shape);
            }
            Points.CanGrow = false;
            // The group's two corner points are rebuilt from the loaded members.
            UpdateBounds(null);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            int count = this.Count;
            writer.Write(count);
            for (int i = 0; i < count; i++)
            {
                BaseShape obj = this.Shapes[i];
                int numPoints = obj.Points.Count;
                writer.Write(numPoints);
                // ShapeIndex is written where LoadFromStream reads the type id, so it must be an
                // id that Globals.CreateShape accepts.
                writer.Write(obj.ShapeIndex);
                obj.SaveToStream(writer);
            }
        }

        public override void UpdateBounds(Grapher grapher)
        {
            // Each member's bounds widen the running rectangle through Min and Max. Example:
            // members (0,0)-(5,5) and (3,-2)-(8,4) give (0,-2)-(8,5). With no members, the Invalid
            // rectangle's corners are stored.
            RectReal rectF = RectReal.Invalid;
            for (int i = 0; i < this._shapes.Count; i++)
            {
                // Members are updated first so that their Bounds are current before they are
                // merged.
                Shapes[i].UpdateBounds(grapher);
                RectReal rectF2 = Shapes[i].Bounds;
                rectF.Emin.X = Math.Min(rectF.Emin.X, rectF2.Emin.X);
                rectF.Emin.Y = Math.Min(rectF.Emin.Y, rectF2.Emin.Y);
                rectF.Emax.X = Math.Max(rectF.Emax.X, rectF2.Emax.X);
                rectF.Emax.Y = Math.Max(rectF.Emax.Y, rectF2.Emax.Y);
            }
            // The two corners replace all points between BeginUpdate and EndUpdate, and
            // base.UpdateBounds then runs on those new points.
            Points.BeginUpdate();
            Points.Clear();
            Points.Add(rectF.Emin);
            Points.Add(rectF.Emax);
            Points.EndUpdate();

            base.UpdateBounds(grapher);
        }

        public override bool IsClosed()
        {
            return true;
        }
        public override void ApplyTransform(Grapher grapher)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Each member's own TransformMatrix is overwritten with the group's before it is
                // applied, and the base call then applies it to the group's two points.
                Shapes[i].TransformMatrix = this.TransformMatrix;
                Shapes[i].ApplyTransform(grapher);
            }
            base.ApplyTransform(grapher);
        }
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode mode)
        {
            for (int i = 0; i < this._shapes.Count; i++)
            {
                // Draw also overwrites each member's matrix with the group's. The group paints
                // nothing besides its members.
                this._shapes[i].TransformMatrix = this.TransformMatrix;
                this._shapes[i].Draw(grapher, ref bitmap, graphics, clipArea, region, mode);
            }
        }
        public override int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
        {
            // With no members, PICKED_NONE is returned.
            int num = PICKED_NONE;
            for (int i = 0; i < this.Count; i++)
            {
                num = this.Shapes[i].PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
                // The first member with a code of -2 or more ends the search. Otherwise the result
                // is the last member's code.
                if (num >= -2)
                {
                    break;
                }
            }
            // A hit on a member's vertex or outline counts as a hit on the group's outline.
            if (num > -2)
            {
                // Example: a member returning vertex 3 makes the group return -1 with GNumPoint 0.
                // A member returning -2 passes that code through unchanged.
                num = -1;
                Globals.Preferences.GNumPoint = 0;
            }
            return num;
        }

        /// <summary>
        /// Empties the members but, unlike Clear, keeps the TransformMatrix.
        /// </summary>
        internal void InternalClearList()
        {
            Shapes.Clear();
        }

        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            // Dragging corner 0 or 1 rescales every member. Example: old bounds (0,0)-(10,10) with
            // corner 1 moved to (20,15) give s1 2 and s2 1.5 about the old minimum, and a
            // translation of 0, 0.
            if (index == 0 || index == 1)
            {
                RectReal rectF = Points.Bounds;
                Points.BeginUpdate();
                Points[index] = value;
                Points.EndUpdate();

                RectReal rectF2 = Points.Bounds;
                double s1 = Math.Abs(rectF2.Emin.X - rectF2.Emax.X) / Math.Abs(rectF.Emin.X - rectF.Emax.X);
                double s2 = Math.Abs(rectF2.Emin.Y - rectF2.Emax.Y) / Math.Abs(rectF.Emin.Y - rectF.Emax.Y);
                double dx = (rectF2.Emin.X - rectF.Emin.X);
                double dy = (rectF2.Emin.Y - rectF.Emin.Y);

                MatrixReal mr = MatrixReal.MultiplyMatrix2D(MatrixReal.Translate2D(dx, dy),
                                                            MatrixReal.Scale2D(s1, s2, rectF.Emin));
                for (int i = 0; i < this.Count; i++)
                {
                    // Each member is transformed and its bounds refreshed before the group's
                    // corners are rebuilt from them.
                    Shapes[i].BeginUpdate();
                    Shapes[i].TransformMatrix = mr;
                    Shapes[i].ApplyTransform(grapher);
                    Shapes[i].EndUpdate();
                    Shapes[i].UpdateBounds(grapher);
                }
                UpdateBounds(null);
            }
            else if (index == 2)
            {
                PointReal movePt, rotatePt;
                MoveAndRotateControlPts(out movePt, out rotatePt);

                // The move offset is measured from the current move point. Example: a move point
                // at (10,10) dragged to (12,7) gives dx 2 and dy -3.
                double dx = (value.X - movePt.X);
                double dy = (value.Y - movePt.Y);
                MatrixReal mr = MatrixReal.Translate2D(dx, dy);
                for (int i = 0; i < this.Count; i++)
                {
                    Shapes[i].TransformMatrix = mr;
                    Shapes[i].ApplyTransform(grapher);
                    Shapes[i].UpdateBounds(grapher);
                }
                UpdateBounds(null);
            }
            else if (index == 3)
            {
                PointReal movePt;
                Centroid(out movePt.X, out movePt.Y);

                // The angle runs from the centroid to the dragged point and is narrowed to float
                // before the rotation matrix is built about the centroid.
                float angle = (float)Globals.Angle2D(movePt, value);
                MatrixReal mr = MatrixReal.Rotate2D(angle, movePt);
                for (int i = 0; i < this.Count; i++)
                {
                    // A rectangle is not rotated by matrix. Its RotationAngle grows by the angle,
                    // its centre is moved by the rotation, and its two points are placed around
                    // that centre with their half extents kept.
                    if (Shapes[i] is RectangleShape)
                    {
                        RectangleShape rec = (RectangleShape)Shapes[i];
                        rec.RotationAngle += angle;
                        rec.UpdateBounds(null);
                        PointReal recMovePt;
                        recMovePt = new PointReal((rec.Points[0].X + rec.Points[1].X) / 2, (rec.Points[0].Y + rec.Points[1].Y) / 2);
                        recMovePt = MatrixReal.TransformPoint2D(recMovePt, mr);

                        double hw = (rec.Points[1].X - rec.Points[0].X) / 2;
                        double hy = (rec.Points[1].Y - rec.Points[0].Y) / 2;
                        rec.Points[0] = new PointReal(recMovePt.X - hw, recMovePt.Y - hy);
                        rec.Points[1] = new PointReal(recMovePt.X + hw, recMovePt.Y + hy);
                    }
                    else
                    {
                        Shapes[i].TransformMatrix = mr;
                        Shapes[i].ApplyTransform(grapher);
                    }
                }
            }
        }
        /// <summary>
        /// The result has the two corners at indices 0 and 1, the move point at 2 and the rotate
        /// point at 3, the same indices UpdateControlPoint and GetControlPointType use.
        /// </summary>
        public override Vector GetControlPoints(Grapher grapher)
        {
            PointReal movePt, rotatePt;
            Vector controlPoints = null;
            controlPoints = new Vector(Points.Count + 2);
            controlPoints.CopyFrom(Points);
            MoveAndRotateControlPts(out movePt, out rotatePt);
            controlPoints.Add(movePt);
            controlPoints.Add(rotatePt);
            return controlPoints;
        }
        public override ControlPointType GetControlPointType(int Index)
        {
            // Index 2 is Move, index 3 is Rotate, and every other index is a Node.
            ControlPointType pointType = ControlPointType.Node;
            if (Index == 2)
                pointType = ControlPointType.Move;
            else if (Index == 3)
                pointType = ControlPointType.Rotate;
            return pointType;
        }
    }
}
