/*
 * A rectangle shape that draws as a dashed, unfilled outline and exposes the IMediaShape property
 * set. Stroke properties map onto the inherited PenStyle, while fill and gradient properties
 * return fixed values and ignore assignments. The constructors run Init to set up the pen and
 * brush, and serialization appends a short and a visibility byte after the base data.
 * LoadFromStream must read them in the same order that SaveToStream writes them.
 */
using System;
using Lorbefen.BrimeNia.Core;
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging;
using AForge.Imaging.Filters;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;

namespace VideoTimeline.MediaDraw.Shapes
{
  //枠
  public class MediaAreaGuideShape : RectangleShape, IMediaShape
  {
    /// <summary>
    /// Delegates with empty points so that Init still runs for shapes created before they are
    /// loaded from a stream.
    /// </summary>
    public MediaAreaGuideShape() : this(PointReal.Empty, PointReal.Empty)
    {
    }
    private TextDropShadow _DropShadow = new TextDropShadow();
    private TextGlow _Glow = new TextGlow();
    private OutlineEffect _TextEffect;
    private bool _Visible = false;
    private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;

    public MediaAreaGuideShape(PointReal p1, PointReal p2)
      : base(p1, p2)
    {
      Init();
    }

    /// <summary>
    /// Runs after the base constructor, so these settings replace any pen and brush defaults set
    /// there.
    /// </summary>
    private void Init()
    {
      // An empty fill leaves only the outline visible, which matches the fixed fill values
      // reported further down.
      BrushStyle.Style = FillStyle.Empty;
      PenStyle.Style = LineStyle.Solid;
      PenStyle.DashStyle = DashStyle.Dash;
      PenStyle.Thickness = 2f;
      PenStyle.Color = System.Drawing.Color.WhiteSmoke;
    }

    public override void Draw(Grapher grapher, ref System.Drawing.Bitmap bitmap,
      Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
    {
      // Draws only through the base; the dashed guide look comes from the styles that Init set.
      base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);

    }

    public override void LoadFromStream(BinaryReader reader)
    {
      base.LoadFromStream(reader);
      // Reads and discards the short that SaveToStream writes, so that the stream position is
      // correct for the visibility byte.
      short z1 = reader.ReadInt16();
      // Any nonzero byte counts as visible.
      _Visible = (reader.ReadByte() != 0);
    }

    public override void SaveToStream(BinaryWriter writer)
    {
      base.SaveToStream(writer);
      // A fixed value of 100 precedes the visibility byte, giving three bytes after the base data.
      short z1 = 100;
      writer.Write(z1);
      byte b0 = _Visible ? (byte)1 : (byte)0;
      writer.Write(b0);
    }


    #region IMediaShape
    public OutlineEffect OutlineEffect
    {
      get
      {
        return _TextEffect;
      }
      set
      {
        _TextEffect = value;
      }
    }
    public TextDropShadow DropShadow
    {
      get
      {
        return _DropShadow;
      }
    }
    public TextGlow Glow
    {
      get
      {
        return _Glow;
      }
    }
    public bool Visible
    {
      get
      {
        return _Visible;
      }
      set
      {
        _Visible = value;
      }
    }

    public SmoothingMode SmoothingMode
    {
      get
      {
        return _SmoothingMode;
      }
      set
      {
        _SmoothingMode = value;
      }
    }
    /// <summary>
    /// Returns 1 and discards assignments, because this shape has no fill to make transparent.
    /// </summary>
    public float FillOpacity
    {
      get
      {
        return 1f;
      }
      set
      {
      }
    }
    public float FillOpacity2
    {
      get
      {
        return 1f;
      }
      set
      {
      }
    }

    #region Colors
    /// <summary>
    /// Reports Color.Empty and ignores assignments, which is consistent with the empty fill style.
    /// </summary>
    public Color FillColor
    {
      get
      {
        return System.Drawing.Color.Empty;

      }
      set
      {
      }
    }
    public Color FillColor2
    {
      get
      {
        return System.Drawing.Color.Empty;
      }
      set
      {
      }
    }
    public FillStyle FillStyle
    {
      get
      {
        return FillStyle.Empty;
      }
      set
      {
      }
    }
    public Color StrokeColor
    {
      get
      {
        return this.PenStyle.Color;
      }
      set
      {
        this.PenStyle.Color = value;
      }
    }
    public float StrokeThickness
    {
      get
      {
        return this.PenStyle.Thickness;
      }
      set
      {
        this.PenStyle.Thickness = value;
      }
    }
    public LineStyle StrokeStyle
    {
      get
      {
        return this.PenStyle.Style;
      }
      set
      {
        this.PenStyle.Style = value;
      }
    }
    public float StrokeOpacity
    {
      get
      {
        // Derived from the alpha channel, so an alpha of 128 gives about 0.502.
        return (float)this.PenStyle.Color.A / 255F;
      }
      set
      {
        // Keeps the RGB and replaces only the alpha; 0.5 gives 127.5, which Math.Round takes to
        // the even value 128. Values outside 0 to 1 give an alpha that FromArgb rejects with
        // ArgumentException.
        this.PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), this.PenStyle.Color);
      }
    }
    #endregion

    #region Gradients
    public GradientStyle FillGradientStyle
    {
      set
      {
      }
      get
      {
        return GradientStyle.None;
      }
    }

    public LinearGradientDirection FillLinearGradientDirection
    {
      set
      {
      }
      get
      {
        return LinearGradientDirection.Horizontal;
      }
    }

    public RadialGradientPosition FillRadialGradientOrigin
    {
      set
      {
      }
      get
      {
        return RadialGradientPosition.Center;
      }
    }
    #endregion

    /// <summary>
    /// Passes straight through to the inherited RotationAngle.
    /// </summary>
    public double RotateAngle
    {
      set
      {
        this.RotationAngle = value;
      }
      get
      {
        return this.RotationAngle;
      }
    }

    /// <summary>
    /// Sets an absolute alpha on the brush colors, the pen color, the shadow color and the glow
    /// colors, keeping their RGB. Calling it twice with 0.5 therefore still leaves an alpha of 128.
    /// </summary>
    public void SetOpacity(float opacity)
    {
      if (this.BrushStyle != null)
      {
        this.BrushStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255), this.BrushStyle.Color);
        this.BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(opacity * 255), this.BrushStyle.GradientParameters.ToColor);
      }
      if (this.PenStyle != null)
      {
        this.PenStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255), this.PenStyle.Color);
      }
      this.DropShadow.Color = Color.FromArgb((int)Math.Round(opacity * 255), this.DropShadow.Color);
      this.Glow.OutlineColor1 = Color.FromArgb((int)Math.Round(opacity * 255), this.Glow.OutlineColor1);
      this.Glow.OutlineColor2 = Color.FromArgb((int)Math.Round(opacity * 255), this.Glow.OutlineColor2);
    }

    public double RotatedWidth
    {
      get
      {
        // Measures the distance between the first two draw points, so corners at (0,0) and (3,4)
        // give 5. RotatedHeight uses the second and third points, so both need DrawPoints to hold
        // the corners in order.
        return Globals.Dist2D(this.DrawPoints[0], this.DrawPoints[1]);
      }
    }
    public double RotatedHeight
    {
      get
      {
        return Globals.Dist2D(this.DrawPoints[1], this.DrawPoints[2]);
      }
    }
    #endregion
  }
}
