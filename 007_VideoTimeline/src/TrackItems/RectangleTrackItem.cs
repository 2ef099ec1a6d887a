/*
 * Keeps a rectangle as two diagonal corner points and derives a closed five-point outline from
 * them. The outline is cached in PolyPoints and rebuilt whenever bounds are updated. Editing goes
 * through three control points, two edge handles and a center handle, and each edit is turned back
 * into a pair of corners. ApplyTransform folds the transform matrix into the two stored corners
 * and resets the matrix.
 */
using System;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TracksCore;
using System.IO;

namespace VideoTimeline.TrackItems
{
  /// <summary>
  /// Defines a rectangle shape defined by 2 diagonal points.
  /// </summary>
  public class RectangleTrackItem : ClosedTrackItem
  {
    #region Privates

    /// <summary>
    /// The points of the rectangle.
    /// This two first points defines the rectangle ( diagonal ).
    /// </summary>
    protected Vector PolyPoints = null;

    #endregion

    #region Constructors

    public RectangleTrackItem()
      : this(PointReal.Empty,PointReal.Empty)
    {
    }

    public RectangleTrackItem(PointReal p1, PointReal p2)
      : base(new PointReal[] {p1, p2}, false)
    {
      // The corners are normalized before they are stored, and BeginUpdate/EndUpdate sit in
      // try/finally so the update is closed even if an assignment throws.
      RectReal rc = RectReal.Empty;
      rc.Emin = p1;
      rc.Emax = p2;
      rc.Normalize();

      this.BeginUpdate();

      try
      {
        this.Points[0] = rc.Emin;
        this.Points[1] = rc.Emax;
      }
      finally
      {
        this.EndUpdate();
      }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Calculates the rectangle points using the diagonal points
    /// in points[]
    /// </summary>
    /// <param name="temp"></param>
    /// <returns></returns>
    protected Vector CalcPolyPoints( Vector temp)
    {
      RectReal rc = RectReal.Empty;
      rc.Emin = Points[0];
      rc.Emax = Points[1];
      rc.Normalize();

      if (temp == null)
      {
        temp = new Vector(5);
      }
      else
      {
        temp.Clear();
      }

      // The outline goes min corner, (Xmax, Ymin), max corner, (Xmin, Ymax), then min corner
      // again, so the repeated point closes the loop; for example, (0,0)-(10,4) gives (0,0),
      // (10,0), (10,4), (0,4), (0,0).
      temp.Add(rc.Emin);
      temp.Add(rc.Xmax, rc.Ymin);
      temp.Add(rc.Emax);
      temp.Add(rc.Xmin, rc.Ymax);
      temp.Add(rc.Emin);

      return temp;
    }

    protected override Vector GetDrawPoints()
    {
      // Built lazily on first use; after that the cached vector is returned until UpdateBounds
      // rebuilds it.
      if (this.PolyPoints == null)
        this.PolyPoints = this.CalcPolyPoints(this.PolyPoints);

      return this.PolyPoints;
    }

    protected void MoveControlPoint(out PointReal movePt)
    {
      movePt = new PointReal(
        (this.Points[0].X + this.Points[1].X) / 2.0, 
        (this.Points[0].Y + this.Points[1].Y) / 2.0);
    }

    #endregion

    #region Shape Functions

    public override void LoadFromStream(BinaryReader r)
    {
      base.LoadFromStream(r);
      // Fixes the point count at two after loading, then rebuilds the outline and bounds from the
      // loaded corners.
      this.Points.CanGrow = false;
      this.UpdateBounds();
    }

    public override void SaveToStream(BinaryWriter w)
    {
      base.SaveToStream(w);
    }

    public override void UpdateBounds()
    {
      if (this.Points.Count < 2)
        return;

			this.PolyPoints = this.CalcPolyPoints(this.PolyPoints);

      // With a transform, the bounds are those of the transformed outline box; otherwise they are
      // the untransformed outline bounds.
      if (this.TransformMatrix != null)
				this.Bounds = MatrixReal.TransformBoundingBox2D(this.PolyPoints.Bounds, this.TransformMatrix);
			else
        this.Bounds = this.PolyPoints.Bounds;
    }

    public override void UpdateControlPoint(int index, PointReal value)
    {
      this.Points.BeginUpdate();

      MatrixReal mat;
      PointReal center;

      // Edits a fresh copy of the outline rather than the cached PolyPoints, then rebuilds the two
      // corners from it.
      Vector poly = this.CalcPolyPoints(null);           

      try
      {
        switch(index)
        {
          case 0:
            // top
            poly[3] = Globals.Perpend(value, poly[2], poly[3]);
            poly[0] = Globals.Perpend(value, poly[0], poly[1]);
            // Keeps the closing point equal to the first point after the first corner moves.
            poly[4] = poly[0];
            break;

          case 1:
            // side
            poly[1] = Globals.Perpend(value, poly[0], poly[1]);
            poly[2] = Globals.Perpend(value, poly[2], poly[3]);
            break;

          case 2:
            // center
            this.MoveControlPoint(out center);                

            // Example: corners (0,0)-(10,4) have center (5,2), so dragging the center to (8,3)
            // shifts every outline point by (3,1).
            mat = MatrixReal.Translate2D(value.X - center.X, value.Y - center.Y);					

            for (int i=0; i<poly.Count; i++)
            {
              poly[i] = MatrixReal.TransformPoint2D(poly[i], mat);
            }
            break;
        }

        RectReal rc = poly.Bounds;

        double cx = (rc.Emin.X + rc.Emax.X)/2;
        double cy = (rc.Emin.Y + rc.Emax.Y)/2;

        // The new corners are centred on the edited outline's bounds, with side lengths taken from
        // edges 0-1 and 0-3. In the drag example, cx 8, cy 3, dx 10 and dy 4 give the corners
        // (3,1) and (13,5).
        double dx = Globals.Dist2D(poly[0], poly[1]);
        double dy = Globals.Dist2D(poly[0], poly[3]);

        this.Points[0] = new PointReal(cx - dx/2, cy - dy/2);
        this.Points[1] = new PointReal(cx + dx/2, cy + dy/2);
      }
      finally
      {
        this.Points.EndUpdate();
      }
    }

    public override Vector GetControlPoints()
    {
      PointReal movePoint;
      PointReal[] rt = new PointReal[4];
      RectReal rc = RectReal.Empty;

      Vector pts = new Vector(10);

      rc.Emin = Points[0];
      rc.Emax = Points[1];
      rc = Globals.ReorderRect2D(rc);

      // Handle 0 is the midpoint of the Xmin edge, handle 1 is the midpoint of the Xmax edge, and
      // handle 2 is the center, matching the cases in UpdateControlPoint.
      rt[0] = rc.Emin;
      rt[1] = new PointReal(rc.Emax.X, rc.Emin.Y);
      rt[2] = rc.Emax;
      rt[3] = new PointReal(rc.Emin.X, rc.Emax.Y);

      //top
      pts.Add((rt[0].X + rt[3].X) / 2.0, (rt[0].Y + rt[3].Y) / 2.0);
      //side
      pts.Add((rt[1].X + rt[2].X) / 2.0, (rt[1].Y + rt[2].Y) / 2.0);
      // center
      this.MoveControlPoint(out movePoint);
      pts.Add(movePoint);

      return pts;
    }

    public override ControlPointType GetControlPointType(int index)
    {
      ControlPointType controlPointType = ControlPointType.Normal;

      // Only index 2, the center handle, reports Rotate; every other index reports Normal.
      if (index == 2)
      {
        controlPointType = ControlPointType.Rotate;
      }

      return controlPointType;
    }

    public override void ApplyTransform()
    {
      int counter;

      RectReal rc = RectReal.Empty;
      rc.Emin = Points[0];
      rc.Emax = Points[1];
      rc = Globals.ReorderRect2D(rc);

      PointReal[] tpt = new PointReal[4];
      tpt[0] = rc.Emin;
      tpt[1] = new PointReal(rc.Emax.X, rc.Emin.Y);
      tpt[2] = rc.Emax;
      tpt[3] = new PointReal(rc.Emin.X, rc.Emax.Y);

      PointReal center = new PointReal((rc.Xmin + rc.Xmax) / 2.0, (rc.Ymin + rc.Ymax) / 2.0);

      for (counter = 0; counter <= 3; counter++)
          tpt[counter] = MatrixReal.TransformPoint2D(tpt[counter], TransformMatrix);

      center = MatrixReal.TransformPoint2D(center, this.TransformMatrix);			

      // The transform is now carried by the corner points themselves, so the matrix is reset to
      // identity.
      this.TransformMatrix = MatrixReal.IDENTITY_MATRIX2D;

      this.BeginUpdate();
      // Only transformed corners 0 and 2 are kept, so a rotation collapses to the axis-aligned box
      // spanned by those two points.
      this.Points[0] = tpt[0];
      this.Points[1] = tpt[2];
      this.EndUpdate();
    }

    public override bool ContainsValidInfo()
    {
      // Valid only with exactly two diagonal points.
      return this.Points.Count == 2;
    }

    #endregion
  }
}
