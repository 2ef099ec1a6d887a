/*
 * Draws a block arrow inside a rectangle shape and adds two handles that size its head and shaft.
 * Draw walks the shape's outline with TravelDistance to find the head base, the tip at the middle
 * of the second side and the shaft corners. It then fills the eight-point polygon either through
 * the outline-text renderer or through the plain closed-vector path. GetControlPoints appends the
 * two handles after the base handles, and UpdateControlPoint turns a dragged handle back into the
 * two fractions, which the stream methods save and load.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using Lorbefen.BrimeNia.Core;

using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    //----------------------------------------------------------------
    // Arrow shape
    //----------------------------------------------------------------
    public class MediaArrowShape : MediaBaseRectShape
    {
        //----------------------------------------------------------------
        double _ArrowDelta = 0.2;
        /// <summary>
        /// Shaft half-width as a fraction of the side from point 3 to point 4. Draw uses it as
        /// stored, without clamping.
        /// </summary>
        double _ArrowSemiHeightDelta = 0.25;

        public MediaArrowShape()
            : base(PointReal.Empty, PointReal.Empty)
        {
            // Nothing to do
        }

        public MediaArrowShape(PointReal p1, PointReal p2)
            : base(p1, p2)
        {
            // Nothing to do
        }

        //----------------------------------------------------------------
        // Properties
        //----------------------------------------------------------------

        public double ArrowDelta
        {
            get { return _ArrowDelta; }
            set { _ArrowDelta = value; }
        }

        public double ArrowSemiHeightDelta
        {
            get { return _ArrowSemiHeightDelta; }
            set { _ArrowSemiHeightDelta = value; }
        }

        //----------------------------------------------------------------
        // Stream methods
        //----------------------------------------------------------------
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // The version is read to keep the stream aligned; the two fractions follow.
            short Version = reader.ReadInt16(); // Version in case of furhter changes

            _ArrowDelta = reader.ReadDouble();
            _ArrowSemiHeightDelta = reader.ReadDouble();
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short Version = 100; // Version in case of furhter changes
            writer.Write(Version);

            writer.Write(_ArrowDelta);
            writer.Write(_ArrowSemiHeightDelta);
        }
        //----------------------------------------------------------------
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            graphics.SmoothingMode = this.SmoothingMode;

            // True when no transform is applied, which is one condition for the outline-effect
            // branch below.
            bool translateToCenterOrigin =                    // Origin at zero
                this.TransformMatrix == null ||
                this.TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D);

            Vector points = GetDrawPoints();

            // Worked example for a 100 by 40 rectangle, with sides 0-1 and 2-3 long, t 0.2 and
            // semi-height 0.25. prArrowStart lies 80 along side 0-1, the tip pr1 is at the middle
            // of side 1-2, and pr2 is 20 into side 2-3.
            double t = Math.Min(1, Math.Max(0, _ArrowDelta));
            PointReal prArrowStart;
            int NumOrg, IndexSeg;

            // Distances are measured along the whole outline from point 0, so each target adds the
            // lengths of the earlier sides. A failed walk asserts in debug builds and draws
            // nothing.
            if(!points.TravelDistance(Globals.Dist2D(points[0],points[1])*(1.0 - t), out prArrowStart, out NumOrg, out IndexSeg))
            {
                Debug.Assert(false);
                return;
            }
            PointReal pr1;
            if (!points.TravelDistance(Globals.Dist2D(points[0], points[1]) + Globals.Dist2D(points[1], points[2]) / 2.0, out pr1, out NumOrg, out IndexSeg))
            {
                Debug.Assert(false);
                return;
            }
            PointReal pr2;
            if (!points.TravelDistance(Globals.Dist2D(points[0], points[1]) + Globals.Dist2D(points[1], points[2]) + Globals.Dist2D(points[2], points[3])*t, out pr2, out NumOrg, out IndexSeg))
            {
                Debug.Assert(false);
                return;
            }
            PointReal pr3;
            // In the example HalfWidth is 0.25 × 40 = 10, so pr3 lands 10 into side 3-4 and pr6
            // lands 30 into it.
            double Width = Globals.Dist2D(points[3], points[4]);
            double HalfWidth = Width * _ArrowSemiHeightDelta;

            if (!points.TravelDistance(Globals.Dist2D(points[0], points[1]) + Globals.Dist2D(points[1], points[2]) + Globals.Dist2D(points[2], points[3]) + Width / 2.0 - HalfWidth, out pr3, out NumOrg, out IndexSeg))
            {
                Debug.Assert(false);
                return;
            }

            PointReal pr4;
            // In the example pr4 and pr7 sit on side 1-2 at 30 and 10, across from pr3 and pr6.
            // The lines pr3–pr4 and pr6–pr7 are therefore the two shaft edges.
            if (!points.TravelDistance(Globals.Dist2D(points[0], points[1]) + Globals.Dist2D(points[1], points[2]) / 2.0 + HalfWidth, out pr4, out NumOrg, out IndexSeg))
            {
                Debug.Assert(false);
                return;
            }
            // pr5 comes from Globals.Perpend with pr2 and the shaft edge pr3–pr4, giving the shaft
            // corner under that head base point. pr8 does the same for prArrowStart on the other
            // edge.
            PointReal pr5 = Globals.Perpend(pr2, pr3, pr4);
            
            PointReal pr6;
            if (!points.TravelDistance(Globals.Dist2D(points[0], points[1]) + Globals.Dist2D(points[1], points[2]) + Globals.Dist2D(points[2], points[3]) + Width / 2.0 + HalfWidth, out pr6, out NumOrg, out IndexSeg))
            {
                Debug.Assert(false);
                return;
            }
            PointReal pr7;
            if (!points.TravelDistance(Globals.Dist2D(points[0], points[1])+ ( Width / 2.0 - HalfWidth), out pr7, out NumOrg, out IndexSeg))
            {
                Debug.Assert(false);
                return;
            }
            PointReal pr8 = Globals.Perpend(prArrowStart, pr6, pr7);
            //--------------------------------------------------

            if (translateToCenterOrigin && drawMode == ShapeDrawMode.Normal && OutlineEffect != OutlineEffect.None)
            {
                GraphicsPath GrPath = new GraphicsPath(FillMode.Winding);
                try
                {
                    // Polygon order: head base, tip, head base, shaft corner, two tail corners,
                    // shaft corner, and back to the start.
                    Point[] VGrPoints ={ grapher.RealToPoint(prArrowStart), grapher.RealToPoint(pr1), grapher.RealToPoint(pr2), grapher.RealToPoint(pr5),
                                grapher.RealToPoint(pr3), grapher.RealToPoint(pr6), grapher.RealToPoint(pr8), grapher.RealToPoint(prArrowStart)
                        };

                    Brush br = null;
                    // A linear gradient without a custom brush is built over the shape's pixel
                    // bounds, so it spans the whole arrow.
                    if (this.BrushStyle.CustomBrush == null && this.BrushStyle.Style == FillStyle.LinearGradient)
                    {
                        br = this.BrushStyle.CreateGradientBrush(this.BrushStyle.GradientParameters, grapher.RealToRect(this.Bounds));
                    }
                    else
                    {
                        br = this.BrushStyle.CreateBrush();
                    }
                    global::MediaDraw.TextDesigner.OutlineText OText = new global::MediaDraw.TextDesigner.OutlineText();
                    OText.EnableShadow(DropShadow.Visible);
                    // Shadow settings pick one style, in this order: extruded, then diffused, then
                    // plain.
                    if (DropShadow.Visible)
                    {
                        OText.SetNullShadow();
                        if (DropShadow.Extruded)
                        {
                            OText.Extrude(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                        else if (DropShadow.Diffused)
                        {
                            OText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                        else
                        {
                            OText.Shadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                    }
                    GrPath.AddPolygon(VGrPoints);

                    this.SetOutlineEffect(OText, br);
                    OText.DrawPath(graphics, GrPath, true);
                    if (br != null) br.Dispose();
                }
                finally
                {
                    if (GrPath != null) GrPath.Dispose();
                }
                DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
            }
            else
            {
                Brush br = null;
                if (this.BrushStyle.CustomBrush == null && this.BrushStyle.Style == FillStyle.LinearGradient)
                {
                    br = this.BrushStyle.CreateGradientBrush(this.BrushStyle.GradientParameters, grapher.RealToRect(this.Bounds));
                    // The gradient is installed as the custom brush only for the DrawClosed calls
                    // and removed after them, so the brush style is left as it was.
                    this.BrushStyle.CustomBrush = br;
                }
                Vector Points = new Vector(4);
                Points.AddRange(new PointReal[]{prArrowStart, pr1, pr2, pr5, pr3, pr6, pr8, prArrowStart});
                // Always drawn in normal mode first. A different requested mode is drawn as a
                // second pass over it.
                Points.DrawClosed(grapher, graphics, clipArea, this.Bounds, this.PenStyle, this.BrushStyle, this.TransformMatrix, ShapeDrawMode.Normal);

                if (drawMode != ShapeDrawMode.Normal)
                {
                    Points.DrawClosed(grapher, graphics, clipArea, this.Bounds, this.PenStyle, this.BrushStyle, this.TransformMatrix, drawMode);
                }
                if (br != null)
                {
                    br.Dispose();
                    this.BrushStyle.CustomBrush = null;
                }
                DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
            }
            //----------------------------------------------------------------
        }

        //----------------------------------------------------------------
        public override Vector GetControlPoints(Grapher grapher)
        {
            // Handles added here follow the base handles, and the code treats them as indices 10
            // and 11.
            Vector cp = base.GetControlPoints(grapher);

            Vector MyPoints = GetDrawPoints();             // Get points as they were drawn
            
            double MaxDist = Globals.Dist2D(MyPoints[2], MyPoints[3]);
            // The head handle lies the clamped ArrowDelta fraction into side 2-3, the same spot as
            // pr2 in Draw.
            double Dist = MaxDist * Math.Min(1, Math.Max(0, _ArrowDelta));

            PointReal pr;
            int NumOrg, IndexSeg;
            if(MyPoints.TravelDistance(Globals.Dist2D(MyPoints[0], MyPoints[1]) + Globals.Dist2D(MyPoints[1], MyPoints[2]) + Dist, out pr, out NumOrg, out IndexSeg))
            {
                cp.Add(pr);
            }
            double MaxHCion = Globals.Dist2D(MyPoints[3], MyPoints[4]);
            // The width handle sits HCion before the middle of side 3-4, matching pr3 in Draw.
            double HCion = MaxHCion * Math.Min(1, Math.Max(0, _ArrowSemiHeightDelta));
            if (MyPoints.TravelDistance(Globals.Dist2D(MyPoints[0], MyPoints[1]) + Globals.Dist2D(MyPoints[1], MyPoints[2]) + Globals.Dist2D(MyPoints[2], MyPoints[3]) + Globals.Dist2D(MyPoints[3], MyPoints[4])/2.0 - HCion, out pr, out NumOrg, out IndexSeg))
            {
                cp.Add(pr);
            }
            return cp;
        }
        //---------------------------------------------------------------
        public override ControlPointType GetControlPointType(int index)
        {
            // Indices above 9 are the two arrow handles, shown as solid diamonds.
            if (index > 9)
            {
                return ControlPointType.SolidDiamond;
            }
            return base.GetControlPointType(index);
        }
        //---------------------------------------------------------------
        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            if (index <= 9)
            {
                base.UpdateControlPoint(grapher, index, value);
            }
            else
            {
                Points.BeginUpdate();
                if (index == 10)
                {
                    Vector MyPoints = GetDrawPoints();             // Get points as they were drawn
                    // The dragged point is taken onto side 2-3, and its distance from point 2 over
                    // the side length gives the new fraction, clamped to 0..1. For example, 30
                    // along a side of 100 gives 0.3.
                    PointReal PrOrgToValue = Globals.Perpend(value, MyPoints[2], MyPoints[3]);
                    double MaxDist = Globals.Dist2D(MyPoints[3], MyPoints[2]);
                    double Dist = Globals.Dist2D(MyPoints[2], PrOrgToValue);
                    _ArrowDelta = Math.Max(0.0,Math.Min(1.0, Dist/MaxDist));
                }
                else if (index == 11)
                {
                    Vector MyPoints = GetDrawPoints();             // Get points as they were drawn
                    PointReal PrOrgToValue = Globals.Perpend(value, MyPoints[3], MyPoints[4]);
                    PointReal PrMid = new PointReal((MyPoints[3].X + MyPoints[4].X) / 2.0, (MyPoints[3].Y + MyPoints[4].Y) / 2.0);
                    double MaxDist = Globals.Dist2D(MyPoints[3], MyPoints[4]);
                    // Example: a projection 8 from the middle of a side of 40 gives 0.2.
                    double Dist = Globals.Dist2D(PrMid, PrOrgToValue);
                    // Distance from the side midpoint relative to the full side; clamped to
                    // 0.01..0.49 to match the width range.
                    _ArrowSemiHeightDelta = Math.Max(0.01, Math.Min(0.49, Dist / MaxDist));
                }
                Points.EndUpdate();
            }
        }
    }
}
