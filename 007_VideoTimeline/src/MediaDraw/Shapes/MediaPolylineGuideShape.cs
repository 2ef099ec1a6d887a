using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VideoTimeline.MediaDraw.Shapes
{
  /// <summary>
  /// User-drawn editable guideline with no snapping
  /// </summary>
  public class MediaPolylineGuideShape : MediaBasePolylineShape
  {
    /// <summary>
    /// Shared by every constructor, after the base has set the points, so each guide starts hidden
    /// with the same dashed, 2-pixel WhiteSmoke pen. Callers must set Visible to show it.
    /// </summary>
    private void Init()
    {
      Visible = false;
      PenStyle.Style = LineStyle.Dashed;
      PenStyle.DashStyle = DashStyle.Dash;
      PenStyle.Color = Color.WhiteSmoke;
      PenStyle.Thickness = 2.0f;
    }

    /// <summary>
    /// Construct from number of points
    /// </summary>
    public MediaPolylineGuideShape(int numPts)
      : base(numPts)
    {
      Init();
    }

    /// <summary>
    /// Construct from point array
    /// </summary>
    public MediaPolylineGuideShape(PointReal[] pts)
      : base(pts)
    {
      Init();
    }

    /// <summary>
    /// Construct from vector
    /// </summary>
    public MediaPolylineGuideShape(Vector vector)
      : base(vector)
    {
      Init();
    }

    /// <summary>
    /// Construct from BaseShape
    /// </summary>
    public MediaPolylineGuideShape(BaseShape shape)
      : base(shape.DrawPoints)
    {
      Init();
    }
  }
}
