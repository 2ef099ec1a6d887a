using System;
using Lorbefen.BrimeNia.Core;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing;

namespace VideoTimeline.MediaDraw.Shapes
{
  /// <summary>
  /// Dotted highlight rectangle. It draws only when no bitmap is passed. Its spatial tests look
  /// only at its first corner, Points[0], and never report containing another shape.
  /// </summary>
  public class MediaHighlightShape : RectangleShape, IMediaShape
  {
    #region Members

    /// <summary>
    /// Text drop shadow parameters
    /// </summary>
    private TextDropShadow _DropShadow = new TextDropShadow();

    /// <summary>
    /// Text glow effect parameter
    /// </summary>
    private TextGlow _Glow = new TextGlow();

    /// <summary>
    /// Defines the text outline
    /// </summary>
    private OutlineEffect _TextEffect = OutlineEffect.None;

    /// <summary>
    /// The text is also hidden, when this is set to false
    /// </summary>
    private bool _Visible = true;

    /// <summary>
    /// Smoothing mode used for drawing this shape. Unfortunatelly we can not
    /// change this parameter on the fly and therefore it should be changed only
    /// via design interface (so that recreation follows the change !)
    /// </summary>
    SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the MediaHighlightShape class
    /// </summary>
    public MediaHighlightShape()
      : this(PointReal.Empty, PointReal.Empty)
    {
    }

    /// <summary>
    /// Initializes a new instance of the MediaHighlightShape class
    /// </summary>
    /// <param name="p1">First point</param>
    /// <param name="p2">Second point</param>
    public MediaHighlightShape(PointReal p1, PointReal p2)
      : base(p1, p2)
    {
      // The rectangle defaults to a dotted WhiteSmoke outline with a solid fill style. The
      // IMediaShape fill properties below ignore these values.
      PenStyle.Color = Color.WhiteSmoke;
      PenStyle.Style = LineStyle.Dashed;
      PenStyle.DashStyle = DashStyle.Dot;
      BrushStyle.Style = FillStyle.Solid;
    }

    /// <summary>
    /// We can not rotate it yet, otherwise SMPTE rextangle would behave
    /// strangely.
    /// </summary>
    public override bool CanRotate()
    {
      return false;
    }

    #endregion

    #region Drawing

    /// <summary>
    /// Draw to bitmap in memory
    /// </summary>
    public override void Draw(
      Grapher grapher,
      ref Bitmap bitmap,
      Graphics graphics,
      RectReal clipArea,
      Region region,
      ShapeDrawMode drawMode)
    {
      // Don't draw anything when drawing only usual shape
      if (bitmap == null)
        base.Draw(
          grapher,
          ref bitmap,
          graphics,
          clipArea,
          region,
          drawMode);
    }

    #endregion

    #region Persistence

    /// <summary>
    /// Load shape from stream
    /// </summary>
    public override void LoadFromStream(BinaryReader reader)
    {
      // The read order must mirror SaveToStream: base data, then an Int16 format version, then one
      // visibility byte.
      base.LoadFromStream(reader);

      // Format
      short version = reader.ReadInt16();

      // Any nonzero byte counts as visible.
      _Visible = reader.ReadByte() != 0;

      // Bounds are recomputed from the points just read by the base class.
      UpdateBounds(null);
    }

    /// <summary>
    /// Save shape to stream
    /// </summary>
    public override void SaveToStream(BinaryWriter writer)
    {
      base.SaveToStream(writer);

      // Format
      short version = 100;
      // The version goes before the visibility byte because LoadFromStream reads in that order.
      writer.Write(version);

      byte visible = _Visible ? (byte)1 : (byte)0;
      writer.Write(visible);
    }

    #endregion

    #region Spatial tests

    /// <summary>
    /// A highlight never reports containing another shape, fully or partly.
    /// </summary>
    public override bool FullyContains(BaseShape shape)
    {
      return false;
    }

    public override bool Contains(BaseShape shape)
    {
      return false;
    }

    public override bool Intersects(BaseShape shape)
    {
      // A shape with no points never intersects.
      if (shape.Points.Count == 0)
        return false;

      // A single point intersects only when it fuzz-equals this shape's first corner.
      if (shape.Points.Count == 1)
        return shape.Points[0].IsFuzzEqualTo(Points[0]);

      double distance = 0.0;
      // Only Points[0] is tested against the other shape's drawn polyline, with zero tolerance. A
      // result of -1 is taken as a hit.
      return shape.DrawPoints.PointOnPolyLine2D(Points[0], ref distance, 0.0, TransformMatrix) == -1;
    }

    public override bool ContainsCentroid(BaseShape shape)
    {
      // The centroid is written straight into the struct fields. It must fuzz-equal the first
      // corner to count.
      PointReal centroid = default(PointReal);
      shape.Centroid(out centroid.X, out centroid.Y);
      return Points[0].IsFuzzEqualTo(centroid);
    }

    public override bool Outside(BaseShape shape)
    {
      // A single-point shape is always treated as outside, and so is any open shape.
      if (shape.Points.Count == 1)
        return true;

      double distance = 0.0;
      if (shape.IsClosed())
      {
        int result = shape.DrawPoints.PointInPolygon2D(Points[0], out distance, 0.0, TransformMatrix);
        // A result of -3 or -1 from the polygon test counts as outside.
        return result == -3 || result == -1;
      }
      return true;
    }

    public override bool FullyOutside(BaseShape shape)
    {
      // An empty shape is fully outside. A single point is compared with exact inequality, not the
      // fuzzy test.
      if (shape.Points.Count == 0)
        return true;

      if (shape.Points.Count == 1)
        return shape.Points[0] != Points[0];

      double distance = 0.0;
      // Closed shapes use the polygon test and open ones the polyline test. Only -3 counts as
      // fully outside.
      if (shape.IsClosed())
        return shape.DrawPoints.PointInPolygon2D(Points[0], out distance, 0.0, TransformMatrix) == -3;
      return shape.DrawPoints.PointOnPolyLine2D(Points[0], ref distance, 0.0, TransformMatrix) == -3;
    }

    #endregion

    #region IMediaShape

    /// <summary>
    /// This may be null; it starts null.
    /// </summary>
    public OutlineEffect OutlineEffect
    {
      get { return _TextEffect; }
      set
      {
        _TextEffect = value;
      }
    }

    /// <summary>
    /// Enables drop shadow for text
    /// </summary>
    public TextDropShadow DropShadow
    {
      get { return _DropShadow; }
    }

    /// <summary>
    /// Enables glow effect for text
    /// </summary>
    public TextGlow Glow
    {
      get { return _Glow; }
    }

    /// <summary>
    /// The text is also hidden, when this is set to false
    /// </summary>
    public bool Visible
    {
      get { return _Visible; }
      set { _Visible = value; }
    }

    /// <summary>
    /// Smoothing mode used for drawing
    /// </summary>
    public SmoothingMode SmoothingMode
    {
      get { return _SmoothingMode; }
      set { _SmoothingMode = value; }
    }

    #region Not used at all for this shape

    /// <summary>
    /// Opacity
    /// </summary>
    public float FillOpacity
    {
      // Setters in this region discard their values, and getters return fixed defaults.
      set { }
      get { return 1.0f; }
    }

    /// <summary>
    /// Opacity
    /// </summary>
    public float FillOpacity2
    {
      set { }
      get { return 1.0f; }
    }

    /// <summary>
    /// Fill color
    /// </summary>
    public Color FillColor
    {
      set { }
      get { return Color.Empty; }
    }

    /// <summary>
    /// Fill color for gradients
    /// </summary>
    public Color FillColor2
    {
      set { }
      get { return Color.Empty; }
    }

    /// <summary>
    /// Fill style
    /// </summary>
    public Lorbefen.BrimeNia.Core.FillStyle FillStyle
    {
      set { }
      get { return FillStyle.Solid; }
    }

    /// <summary>
    /// Stroke color
    /// </summary>
    public Color StrokeColor
    {
      set { this.PenStyle.Color = value; }
      get { return this.PenStyle.Color; }
    }

    /// <summary>
    /// Stroke thickness
    /// </summary>
    public float StrokeThickness
    {
      set { this.PenStyle.Thickness = value; }
      get { return this.PenStyle.Thickness; }
    }

    /// <summary>
    /// Stroke line style
    /// </summary>
    public LineStyle StrokeStyle
    {
      set { this.PenStyle.Style = value; }
      get { return this.PenStyle.Style; }
    }

    /// <summary>
    /// Stroke opacity
    /// </summary>
    public float StrokeOpacity
    {
      // This maps 0–1 to alpha 0–255 and keeps the RGB. For example, 0.5 gives Round(127.5) = 128.
      // Values outside 0–1 make FromArgb throw.
      set { this.PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), PenStyle.Color); }
      // Alpha 128 reads back as about 0.502, so a round trip is not exact.
      get { return ((float)PenStyle.Color.A) / 255.0f; }
    }

    /// <summary>
    /// Gradient style used for filling the shape
    /// </summary>
    public GradientStyle FillGradientStyle
    {
      set { }
      get { return GradientStyle.Automatic; }
    }

    /// <summary>
    /// Defines the linear gradient filling of bitmap - direction
    /// </summary>
    public LinearGradientDirection FillLinearGradientDirection
    {
      set { }
      get { return LinearGradientDirection.Horizontal; }
    }

    /// <summary>
    /// Defines the radial gradient filling of bitmap - origin
    /// </summary>
    public RadialGradientPosition FillRadialGradientOrigin
    {
      set { }
      get { return RadialGradientPosition.MiddleCenter; }
    }

    /// <summary>
    /// Rotation angle in degrees
    /// </summary>
    public double RotateAngle
    {
      set { this.RotationAngle = value; }
      get { return this.RotationAngle; }
    }

    #endregion

    /// <summary>
    /// Set opacity for all visible shape parameters (in fact alpha 0 - 1 range)
    /// </summary>
    public void SetOpacity(float opacity)
    {
      // Alpha is replaced, not multiplied, so calling this twice does not compound. Both brush
      // colours get the same alpha.
      if (BrushStyle != null)
      {
        BrushStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255.0f), BrushStyle.Color);
        BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(opacity * 255.0f), BrushStyle.GradientParameters.ToColor);
      }
      
      if (PenStyle != null)
      {
        PenStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255.0f), PenStyle.Color);
      }

      // Text drop shadow
      DropShadow.Color = Color.FromArgb((int)Math.Round(opacity * 255.0f), DropShadow.Color);
      // Both glow outline colours follow the same alpha as the shape.
      Glow.OutlineColor1 = Color.FromArgb((int)Math.Round(opacity * 255.0f), Glow.OutlineColor1);
      Glow.OutlineColor2 = Color.FromArgb((int)Math.Round(opacity * 255.0f), Glow.OutlineColor2);
    }

    /// <summary>
    /// Width in meters
    /// </summary>
    public double RotatedWidth
    {
      // The side lengths come from corner-to-corner distances, so they hold under rotation.
      // DrawPoints must have at least three points.
      get { return Globals.Dist2D(DrawPoints[0], DrawPoints[1]); }
    }

    /// <summary>
    /// Height in meters
    /// </summary>
    public double RotatedHeight
    {
      get { return Globals.Dist2D(DrawPoints[1], DrawPoints[2]); }
    }

    #endregion
  }
}
