/*
 * Draws a four-pointed star inside the shape's box as the union of two diamonds that cross at the
 * box's centre. The points of each diamond are the midpoints of two opposite box edges plus two
 * inner points, whose distance from the centre is scaled by CenterDelta. Draw renders the union
 * either through the outline-text effect or as a plain closed vector, and then draws the shape's
 * text. An extra control point lets the user drag CenterDelta; its position is computed with the
 * same geometry as Draw, and UpdateControlPoint turns a drag back into a ratio clamped between 0
 * and 1.
 */
using System;
using System.Collections.Generic;
using System.IO;


using Lorbefen.BrimeNia.Core;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using VideoTimeline.MediaDraw.Shapes.MoreShapes;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes {
  /// <summary>
  ///  Dessin d'une étoile à 4 pointes
  /// </summary>
  public class MediaFourPointStarShape : MediaBaseRectShape {

    #region Private member variables
    /// <summary>
    /// Distance entre le point de donnée du centre et le centre du trait le plus intérieur
    /// </summary>
    private Double _CenterDelta = 0.5;

    #endregion Private member variables

    #region Constructors and destructors
    public MediaFourPointStarShape()
      : base(PointReal.Empty, PointReal.Empty) {
    }
    public MediaFourPointStarShape(
         PointReal p1,
         PointReal p2)
      : base(p1, p2) {
    }

    /// <summary>
    /// UpdateControlPoint keeps the value between 0 and 1, but this setter stores any value as
    /// given.
    /// </summary>
    public Double CenterDelta {
      get { return _CenterDelta; }
      set { _CenterDelta = value; }
    }
    #endregion Constructors and destructors

    #region Load Save methods
    /// <summary>
    /// Reads the version and then the delta, the order SaveToStream writes with version 100.
    /// </summary>
    public override void LoadFromStream(BinaryReader reader) {
      base.LoadFromStream(reader);
      Int16 version = reader.ReadInt16();
      _CenterDelta = reader.ReadDouble()   ;
    }

    public override void SaveToStream(BinaryWriter writer) {
      base.SaveToStream(writer);
      Int16 version = 100;
      writer.Write(version);
      writer.Write(_CenterDelta);
    }
    #endregion Load Save methods

    #region Draw methods
    public override void Draw(
                            Grapher                 grapher,
                        ref Bitmap                  bitmap, 
                            Graphics                graphics,
                            RectReal                clipArea,
                            Region                  region,
                            ShapeDrawMode           drawMode) {
      // Réglage du mode de lissage non encore réalisé en mode XOR (Flip/UnFlip)
      graphics.SmoothingMode = SmoothingMode;

      Boolean noTransformMatrix = (TransformMatrix == null || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D));

      // The code reads points 0 through 4, taking the midpoints of edges 0-1, 1-2, 2-3 and 3-4.
      Vector points = GetDrawPoints();
      PointReal ptCG;
      Globals.FindCG(points, out ptCG, Globals.Preferences.CentroidAsCG);

      // Example with edge 0-1 of length 100 and edge 1-2 of length 60: dblSegment1 is 50 and
      // dblSegment2 is 30, so CenterDelta 0.5 gives dblR = 15 and dblr = 50/30 × 15 = 25. In a
      // rectangle, the midpoint of edge 0-1 lies 30 from the centre and that of edge 1-2 lies 50
      // from it, so both inner points sit halfway toward their midpoints.
      Double dblSegment1 = Globals.Dist2D(points[0], points[1]) / 2.0;
      Double dblSegment2 = Globals.Dist2D(points[1], points[2]) / 2.0;
      Double dblR = _CenterDelta * dblSegment2;
      Double dblr = (dblSegment1 / dblSegment2) * dblR;

      PointReal pt12 = new PointReal((points[0].X + points[1].X) / 2.0, (points[0].Y + points[1].Y) / 2.0);	// milieu du segment 1
      PointReal pt23 = new PointReal((points[1].X + points[2].X) / 2.0, (points[1].Y + points[2].Y) / 2.0);	// milieu du segment 2
      PointReal pt34 = new PointReal((points[2].X + points[3].X) / 2.0, (points[2].Y + points[3].Y) / 2.0);	// milieu du segment 3
      PointReal pt45 = new PointReal((points[3].X + points[4].X) / 2.0, (points[3].Y + points[4].Y) / 2.0);	// milieu du segment 4

      Double alpha = Globals.Angle2D(ptCG, pt12);
      PointReal pt1r = new PointReal(ptCG.X + Math.Cos(alpha) * dblR, ptCG.Y + Math.Sin(alpha) * dblR);

      alpha = Globals.Angle2D(ptCG, pt23);
      PointReal pt2r = new PointReal(ptCG.X + Math.Cos(alpha) * dblr, ptCG.Y + Math.Sin(alpha) * dblr);

      alpha = Globals.Angle2D(ptCG, pt34);
      PointReal pt3r = new PointReal(ptCG.X + Math.Cos(alpha) * dblR, ptCG.Y + Math.Sin(alpha) * dblR);

      alpha = Globals.Angle2D(ptCG, pt45);
      PointReal pt4r = new PointReal(ptCG.X + Math.Cos(alpha) * dblr, ptCG.Y + Math.Sin(alpha) * dblr);

      // Two crossing diamonds, each running through two opposite edge midpoints and two inner
      // points. Their union gives the four-pointed outline.
      PolygonShape sp1 = new PolygonShape(new PointReal[] { pt12, pt2r, pt34, pt4r, pt12 });
      PolygonShape sp2 = new PolygonShape(new PointReal[] { pt1r, pt23, pt3r, pt45, pt1r });
      ShapeList s1 = new ShapeList();
      ShapeList s2 = new ShapeList();
      ShapeList s = new ShapeList();

      s1.Add(sp1);
      s2.Add(sp2);
      // The two diamonds are merged into s with a union operation.
      ClipPolygon.PolygonClip(PolygonClipOperation.Union, s1, s2, s, null);

      // Nothing is drawn, text included, when the union returns no polygon, for example on
      // a degenerate box.
      if (s.Count == 0)
        return;

      // Only the first polygon of the union is drawn.
      Vector vects = s[0].Points;
      // The outline effect is used only in Default mode with no transform other than the identity;
      // every other case takes the plain drawing branch.
      if (noTransformMatrix && 
          drawMode == ShapeDrawMode.Default &&
          OutlineEffect != VideoTimeline.MediaDraw.Shapes.OutlineEffect.None) {
        using (GraphicsPath gp = new GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding)) {

          List<Point> points2 = new List<Point>();
          foreach (PointReal pt in vects) {
            points2.Add(grapher.RealToPoint(pt));
          }
          Point[] pointarray = points2.ToArray();

          // Brush de remplissage
          Brush fillBrush = null;
          if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.LinearGradientFill) {
            fillBrush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters,
                                                 grapher.RealToRect(this.Bounds));
          }
          else {
            fillBrush = BrushStyle.CreateBrush();
          }

          // Atttribut d'écriture pour OutlineText
          global::MediaDraw.TextDesigner.OutlineText outlineText = new global::MediaDraw.TextDesigner.OutlineText();
          outlineText.EnableShadow(DropShadow.Visible);
          if (DropShadow.Visible) {
            outlineText.SetNullShadow();

            if (DropShadow.Extruded) {
              outlineText.Extrude(
                    DropShadow.Color,
                    DropShadow.Thickness,
                    new Point(DropShadow.OffsetX, DropShadow.OffsetY));
            }
            else if (DropShadow.Diffused) {
              outlineText.DiffusedShadow(
                    DropShadow.Color,
                    DropShadow.Thickness,
                    new Point(DropShadow.OffsetX, DropShadow.OffsetY));
            }
            else {
              outlineText.Shadow(
                    DropShadow.Color,
                    DropShadow.Thickness,
                    new Point(DropShadow.OffsetX, DropShadow.OffsetY));

            }
          }
          gp.AddPolygon(pointarray);
          SetOutlineEffect(outlineText, fillBrush);
          outlineText.DrawPath(graphics, gp, true);
          if (fillBrush != null) { fillBrush.Dispose(); }
        }
        // Text is drawn after the star, so it appears on top of the fill.
        DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
      }
      else {
        Brush fillBrush = null;
        // The gradient is set as CustomBrush only for the duration of these calls, so DrawClosed
        // fills with it. It is then disposed and cleared, which returns the brush style to having
        // no custom brush.
        if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.LinearGradientFill) {
          fillBrush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters,
                                               grapher.RealToRect(this.Bounds));
          BrushStyle.CustomBrush = fillBrush;
        }
        vects.DrawClosed(grapher,
             graphics,
             clipArea,
                     Bounds,
                     PenStyle,
                     BrushStyle,
                     TransformMatrix,
                     ShapeDrawMode.Default);

        // In a non-default mode, the polygon is drawn a second time with that mode, after the
        // normal pass.
        if (drawMode != ShapeDrawMode.Default) {
          vects.DrawClosed(grapher,
                           graphics,
                           clipArea,
                           Bounds,
                           PenStyle,
                           BrushStyle,
                           TransformMatrix,
                           drawMode);
        }
        if (fillBrush != null) { fillBrush.Dispose(); BrushStyle.CustomBrush = null; }
        DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
      }
    }

    #region Internal MediaBaseRectShape methods

    /// <summary>
    /// Adds one handle to the base control points at the inner point on the way to the midpoint of
    /// edge 2-3, which is where Draw places pt3r. Indexes above 9 are treated as this extra handle.
    /// </summary>
    public override Vector GetControlPoints(Grapher grapher) {
      Vector vects = base.GetControlPoints(grapher);
      Vector pts = this.GetDrawPoints();

      // Eléments relatifs à la position des points de passage
      PointReal ptCG;
      Globals.FindCG(pts, out ptCG, Globals.Preferences.CentroidAsCG);

      Double dblSegment1 = Globals.Dist2D(pts[0], pts[1]) / 2.0;        
      Double dblSegment2 = Globals.Dist2D(pts[1], pts[2]) / 2.0;	        
      Double dblR = _CenterDelta * dblSegment2;
      Double dblr = (dblSegment1 / dblSegment2) * dblR;

      PointReal pt34 = new PointReal((pts[2].X + pts[3].X) / 2.0, (pts[2].Y + pts[3].Y) / 2.0);	// milieu du segment 3

      Double alpha = Globals.Angle2D(ptCG, pt34);
      PointReal pt3r = new PointReal(ptCG.X + Math.Cos(alpha) * dblR, ptCG.Y + Math.Sin(alpha) * dblR);

      vects.Add(pt3r);
      return vects;
    }

    public override ControlPointType GetControlPointType(int index) {
      if (index > 9)
        return ControlPointType.Custom;
      else
        return base.GetControlPointType(index);
    }

    /// <summary>
    /// Index 10 sets CenterDelta from the dragged position; any other index above 9 only wraps an
    /// empty point update.
    /// </summary>
    public override void UpdateControlPoint(Grapher grapher, int index, PointReal value) {
      if (index > 9) {
        base.Points.BeginUpdate();

        if (index == 10) {
          Vector pts = this.GetDrawPoints();

          PointReal ptCG;
          Globals.FindCG(pts, out ptCG, Globals.Preferences.CentroidAsCG);

          Double dblSegment1 = Globals.Dist2D(pts[0], pts[1]) / 2.0;	        
          Double dblSegment2 = Globals.Dist2D(pts[1], pts[2]) / 2.0;	        
          Double dblR = _CenterDelta * dblSegment2;
          Double dblr = (dblSegment1 / dblSegment2) * dblR;

          PointReal pt34 = new PointReal((pts[2].X + pts[3].X) / 2.0, (pts[2].Y + pts[3].Y) / 2.0);	// milieu du segment 3

          Double angle = Globals.Angle2D(ptCG, pt34);
          
          // The dragged position is projected onto the line from the centre to the midpoint of
          // edge 2-3, and the ratio is the projection's distance from the centre over the
          // centre-to-midpoint length. For example, a midpoint 30 from the centre and a projection
          // 12 from it give 0.4. Because distances are unsigned, a projection past the centre on
          // the opposite side also gives a positive ratio, and a projection beyond the midpoint is
          // clamped to 1.
          PointReal proj = Globals.Perpend(value, ptCG, pt34);
          Double dblD = Globals.Dist2D(ptCG, proj);
          Double dblL = Globals.Dist2D(ptCG, pt34); 

          _CenterDelta = Math.Max(0.00, Math.Min(1.00, (dblD / dblL)));
        }
        
        base.Points.EndUpdate();
      }
      else {
        base.UpdateControlPoint(grapher, index, value);
      }
    }

    #endregion Internal MediaBaseRectShape methods
    #endregion Draw methods
  }
}
