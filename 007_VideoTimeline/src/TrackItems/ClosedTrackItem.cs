/*
 * Adds a fill brush to the outlined track item and treats the shape as a closed region: drawing
 * fills the interior, picking can hit inside the outline, and containment tests reason about areas
 * as well as lines. Multi-part point vectors are handled part by part. Parts holds the start index
 * of each part, and a part ends just before the next start or at the last point. The brush style
 * is serialized right after the base data, so loading must read in the same order.
 */
using System;
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;
using System.Drawing;
using VideoTimeline.TracksCore;
using VideoTimeline.Engine;
using System.IO;

namespace VideoTimeline.TrackItems
{
  /// <summary>
  /// A shape is a base class for the closed shapes with a fill colour.
  /// Defines common properties and methods used by shapes.
  /// </summary>
  public abstract class ClosedTrackItem : OpenedTrackItem
  {
    #region Privates

    /// <summary>
    /// The brush style used to fill the interior of the shape.
    /// </summary>
    private BrushStyle _BrushStyle = new BrushStyle();
	
    #endregion

    #region Protected Methods

    protected override BrushStyle GetBrushStyle()
    {
      return _BrushStyle;
    }

    protected override void SetBrushStyle(BrushStyle value)
    {
      _BrushStyle = value;
    }
	
    #endregion

    #region Constructors

    public ClosedTrackItem(int numPoints, bool canGrow)
      : base(numPoints, canGrow)
    {
    }

    public ClosedTrackItem(PointReal[] points, bool canGrow)
      : base(points,canGrow)
    {
    }

    #endregion

    #region Shape Functions

    public override void Draw(Track track, Grapher grapher, 
      Graphics graphics, RectReal clipArea, ShapeDrawMode mode)
    {
      // Set only when a gradient brush is built in this call, so it marks the one brush this call
      // must dispose and clear.
      Brush newBrush = null;

      if ((mode == ShapeDrawMode.Draw || mode == ShapeDrawMode.DrawFast))
      {
        if (this.BrushStyle.CustomBrush == null)
        {
          if (this.BrushStyle.Style == FillStyle.LinearGradient)
          {
            // The gradient is sized to the item's bounds in screen coordinates and is installed as
            // the custom brush only for this draw.
            newBrush = this.BrushStyle.CreateGradientBrush(
              this.BrushStyle.GradientParameters, 
              grapher.RealToRect(this.Bounds));

            this.BrushStyle.CustomBrush = newBrush;
          }
        }
      }
      
      // In other modes the item is first drawn in normal mode; the requested mode is then drawn
      // on top.
      if (mode != ShapeDrawMode.Draw)
        DrawPoints.DrawClosed(grapher, graphics, clipArea, this.Bounds, 
          this.PenStyle, this.BrushStyle, 
          this.TransformMatrix, ShapeDrawMode.Draw);

      if (mode == ShapeDrawMode.Draw)
      {
        DrawPoints.DrawClosed(grapher, graphics, clipArea, this.Bounds, 
          this.PenStyle, this.BrushStyle, 
          this.TransformMatrix, mode);
      }
      else if (mode != ShapeDrawMode.Draw)
      {
        DrawPoints.DrawClosed(grapher, graphics, clipArea, this.Bounds, 
          this.PenStyle, this.BrushStyle, 
          this.TransformMatrix, mode);
      }

      if (newBrush != null)
      {
        // Disposing and clearing afterwards makes the next draw build a fresh gradient for its own
        // bounds.
        newBrush.Dispose();
        this.BrushStyle.CustomBrush = null;
      }
    }

		public override void Initialize()
		{
			base.Initialize();
      // Copies the default preference brush after base initialization, so each new closed item
      // starts with the default fill.
      this.BrushStyle.CopyFrom(VideoTimeline.Engine.TimelineGlobals.Preferences.Default.BrushStyle);
		}

    public override bool IsClosed()
    {
      return true;
    }

    public override int PointCode(PointReal point, double aperture, 
      ref double distance, bool selectPickingInside, bool useDrawPoints)
    {
      int code = base.PointCode(point, aperture, ref distance, 
        selectPickingInside, useDrawPoints);

      // A base code of -2 or higher is returned unchanged, and so is any code when interior
      // picking is off; only otherwise is the interior tested.
      if (code >= -2 || !selectPickingInside)
          return code;

      Vector poly = (useDrawPoints)?this.DrawPoints:this.Points;

      if (poly.Parts.Count < 2)
      {
        code = poly.PointInPolygon2D(point, out distance, aperture, this.TransformMatrix);
      }
      else
      {
        // Each pass copies one part into holePoly and tests it. The first part with a code of -2
        // or higher ends the search; otherwise the last part's code is returned.
        int index = 0;           
        int startIndex = poly.Parts[0];
        int endIndex = poly.Parts[1] - 1;

        Vector holePoly = new Vector(4);

        while(true)
        {
          holePoly.Clear();              

          for (int j=startIndex; j<=endIndex; j++)
            holePoly.Add(poly[j]);

          code = holePoly.PointInPolygon2D(point, out distance, aperture, this.TransformMatrix);

          if (code >= -2 || index >= poly.Parts.Count - 1)
            return code;                

          index++;
          startIndex = poly.Parts[index];
          // The last part runs to the final point, since no later start index exists.
          endIndex = (index < poly.Parts.Count - 1) ? poly.Parts[index + 1] - 1 : poly.Count - 1;
        }
      }

      return code;
    }

    public override void LoadFromStream(BinaryReader r)
    {
      base.LoadFromStream(r);
      // Must follow base loading to match the write order in SaveToStream.
      this.BrushStyle.LoadFromStream(r);
    }

    public override void SaveToStream(BinaryWriter w)
    {
      base.SaveToStream(w);
      this.BrushStyle.SaveToStream(w);
    }

    public override bool FullyContains(TrackItem item)
    {
      double closelimit = 0.0;

      // the item is not closed
      if (!item.IsClosed())
      {
        //
        // Shape2 is not closed
        //

        if (this.Points.Parts.Count < 2 && item.Points.Parts.Count < 2)
        {
          // Any crossing of the two outlines means the item is not fully inside.
          if (Globals.VectIntersect(this.DrawPoints, item.DrawPoints, null, true, false))
            return false;

          int countPts = 0;                       

          for (int i=0; i<item.DrawPoints.Count; i++)
          {
            if (this.DrawPoints.PointInPolygon2D(
              item.DrawPoints[i], out closelimit, 
              TimelineGlobals.Preferences.TouchLimit, 
              MatrixReal.IDENTITY_MATRIX2D) != -2)
            {
              countPts++;
            }
          }

          // All of the item's draw points must test as something other than -2. An item with no
          // draw points gives 0 == 0 and counts as contained.
          if (countPts == item.DrawPoints.Count)
            return true;

          return false;
        }

        //
        // Shape2 has a hole
        //

        List<Vector> polys1 = TimelineGlobals.GetListOfVectors(this);
        List<Vector> polys2 = TimelineGlobals.GetListOfVectors(item);

        // Every part of this shape is checked against every part of the item, and a single
        // crossing fails the test.
        for (int i= 0; i<polys1.Count; i++)
        {
          for (int j=0; j<polys2.Count; j++)
          {
            // intersect: curve, bounds are checked too
            if (Globals.VectIntersect(polys1[i], polys2[j], null, true, false))
                return false;
          }
        }
          
        int ptCount = 0;
        int totalPts = 0;
        closelimit = 0.0;

        for (int j=0; j<polys2.Count; j++)
        {
          Vector poly = polys2[j];

          for (int k=0; k<poly.Count; k++)
          {
            // Counts the item's vertices that lie inside this shape and compares that
            // count with the item's point count.
            totalPts++;
            if (IsPointInsideMe(poly[k]))
            {
              ptCount++;
            }
          }
        }

        // Also true when the item has no vertices, since both counts stay zero.
        if (ptCount == totalPts)
          return true;

        return false;
      }            
      else
      {
        // Shape1 is closed Shape2 may be or not be closed
        Vector poly1 = (this.Points.Parts.Count < 2)? 
          this.DrawPoints : this.Points;

        Vector poly2 = (item.Points.Parts.Count < 2)? 
          item.DrawPoints : item.Points;

        // Single-part shapes use their draw points and multi-part shapes their raw points. The
        // outer loop walks the parts of this shape, and the inner loop walks the parts of the
        // item.
        int counter1 = poly1.Parts.Count;
        int startIndex;
        int endIndex;

        int counter = 0;

        if (counter1 < 2)
        {
          startIndex = 0;
          endIndex = poly1.Count - 1;
        }
        else
        {
          startIndex = poly1.Parts[0];
          endIndex = poly1.Parts[1] - 1;
        }

        // numContains is not reset between parts of this shape, so contained item parts found
        // under different parts of this shape add together.
        int numContains = 0;
        Vector subPoly1 = new Vector(poly1.Count);
        Vector subPoly2 = new Vector(poly2.Count);
        Vector end_pts = new Vector(2);
        end_pts.Add(PointReal.Empty);
        end_pts.Add(PointReal.Empty);

        while(true)
        {
          subPoly1.Clear();

          for (int i=startIndex; i<=endIndex; i++)
            subPoly1.Add(poly1[i]);

          //------- other poly ---------
          double limit = 0.00000001;
          int counter2 = poly2.Parts.Count;
          int index = 0;
          int startIndex2;
          int endIndex2;

          if (counter2 < 2)
          {
            startIndex2 = 0;
            endIndex2 = poly2.Count - 1;
          }
          else
          {
            startIndex2 = poly2.Parts[0];
            endIndex2 = poly2.Parts[1] - 1;
          }

          int numtouch;

          while(true)
          {
            subPoly2.Clear();

            for (int j=startIndex2; j<=endIndex2; j++)
              subPoly2.Add(poly2[j]);

            numtouch = 0;

            for (int k=0; k<subPoly2.Count; k++)
            {
              // A vertex counts when the vertical-line test with a 1e-8 tolerance returns -2 or
              // higher.
              if (subPoly1.VertLineMethodPointInPolygon2D(
                subPoly2[k], out closelimit, limit) >= -2)
                numtouch++;
            }

            if (numtouch == subPoly2.Count)
            {
              if (!Globals.VectIntersect(subPoly1, subPoly2, null, true, false))
              {
                numContains++;
              }
              else
              {
                // When the whole outlines cross, the part still counts if none of its consecutive
                // two-point edges, tested one by one through end_pts, crosses this part.
                bool intersects = false;

                for (int k=0; k<subPoly2.Count - 1; k++)
                {
                  end_pts[0] = subPoly2[k];
                  end_pts[1] = subPoly2[k+1];

                  if (Globals.VectIntersect(subPoly1, end_pts, null, true, false))
                  {
                    intersects = true;
                    break;
                  }
                }

                if (!intersects)
                  numContains++;
              }
            }

            if (counter2 < 2)
              break;

            index++;

            if (index >= counter2)
              break;

            startIndex2 = poly2.Parts[index];
            endIndex2 = (index < counter2-1) ? 
              poly2.Parts[index + 1] - 1 : poly2.Count - 1;
          }            

          // Example: an item with three parts returns true once three contained parts are counted,
          // while a single-part item needs exactly one.
          if (numContains > 0)
          {
            if (poly2.Parts.Count < 2)
            {
              if (numContains == 1)
                return true;
            }
            else if (numContains == poly2.Parts.Count)
              return true;
          }

          if (counter1 < 2 || counter >= counter1 - 1)
            break;

          counter++;
          startIndex = poly1.Parts[counter];
          endIndex = (counter < counter1 - 1) ? 
            poly1.Parts[counter + 1] - 1 : poly1.Count - 1;

        }

        // Applies the same test as inside the loop, after the last part of this shape has been
        // walked.
        return (poly2.Parts.Count < 2) ? numContains == 1 : numContains == poly2.Parts.Count;
      }
    }

    public override bool Contains(TrackItem item)
    {
      // True when the outlines cross or the item lies wholly inside, so a partial overlap also
      // counts.
      return this.IntersectShape(item) || this.FullyContains(item);
    }

    public override bool Intersects(TrackItem item)
    {
      return this.IntersectShape(item);
    }

    public override bool ContainsCentroid(TrackItem item)
    {
      // Only the item's centroid is tested, so an item can pass while much of it lies outside.
      PointReal pt;
      item.Centroid(out pt);
      return IsPointInsideMe(pt);
    }

    public override bool Outside(TrackItem item)
    {
      // y don't consider the case when they touch.
      return !item.FullyContains(this);
    }

    public override bool FullyOutside(TrackItem item)
    {
      // True only when the outlines do not cross and the item does not wholly enclose this shape.
      return !this.IntersectShape(item) && !item.FullyContains(this);
    }
    
    #endregion

  }
}
