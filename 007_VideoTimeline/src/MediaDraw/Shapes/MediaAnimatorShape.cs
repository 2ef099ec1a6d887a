/*
 * Draws a rectangle shape that hosts its own in-memory CAD document and paints that document's
 * layers inside its bounds, treating the area as a movie frame of MovieWidth by MovieHeight units.
 * Both constructors call InitCad, which creates the CAD with a single "Canvas" layer and sets the
 * movie defaults. LoadFromStream and SaveToStream keep one field order: base data, version, size,
 * aspect flag, colour, map data, named layers, then fields gated by version. Draw fills the
 * background, walks every visible layer's geometries through the CAD and layer paint hooks, and
 * then may draw the shape's own outline effect on top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes.MoreShapes;

using VideoTimeline.MemCad;

namespace VideoTimeline.MediaDraw.Shapes {
  public class MediaAnimatorShape : MediaBaseRectShape {
    #region Private member variables

    /// <summary>
    /// In-memory CAD document whose layers are painted inside the shape; LoadFromStream closes and
    /// replaces it with one built from the stream.
    /// </summary>
    private MemoryCad _Cad;
    /// <summary>
    /// When null at Draw time, a temporary grapher is built for that call and cleared afterwards; a
    /// grapher assigned from outside is used as given and kept.
    /// </summary>
    private Grapher _MyGrapher;
    private Int32 _Width;
    private Int32 _Height;
    /// <summary>
    /// Persisted only from stream version 102 onwards and not read by Draw.
    /// </summary>
    private Double _Duration;
    private Boolean _PreserveAspectRatio;
    private Color _BackColor;
    #endregion Private member variables

    #region Constructors and destructors
    public MediaAnimatorShape()
      : base(PointReal.Empty, PointReal.Empty) {
      InitCad();
    }
    public MediaAnimatorShape(
         PointReal p1,
         PointReal p2)
      : base(p1, p2) {
      InitCad();
    }
    #endregion Constructors and destructors

    #region Public MediaBaseRectShape methods

    public override Boolean CanRotate() {
      return false;
    }
    #endregion Public MediaBaseRectShape methods

    #region Public MediaAnimatorShape properties
    /// <summary>
    /// Builds a CAD with one layer named "Canvas" that has a single byte-array column "Events", and
    /// makes that layer current. It then sets the defaults: a 480 by 360 movie, Duration 7000,
    /// aspect ratio preserved and a black background.
    /// </summary>
    private void InitCad() {
      _Cad = new MemoryCad();
      _Cad.MapControlColor = Color.FromKnownColor(KnownColor.Window);
      _Cad.GridSeparation = new PointReal(10, 10);
      _Cad.GridSnap = new PointReal(5, 5);
      _Cad.CoordSystem = CoordSystem.NoGeoRef;
      _Cad.CoordUnits = CoordUnits.Meters;
      _Cad.GridOffset = new PointReal(0, 0);
      _Cad.Bounds = RectReal.Invalid;
      _Cad.AerialViewLayerName = string.Empty;
      DBColumnCollection dbc = new DBColumnCollection();
      dbc.Add("Events", typeof(Byte[]), 0);
      _Cad.AddLayer("Canvas", dbc);
      _Cad.CurrentLayerName = "Canvas";

      this.MovieWidth = 480;
      this.MovieHeight = 360;
      this.Duration = 7000;
      this.PreserveAspectRatio = true;
      this.BackColor = Color.Black;
    }

    public int MovieWidth {
      get { return _Width; }
      set { _Width = value; }
    }

    public int MovieHeight {
      get { return _Height; }
      set { _Height = value; }
    }

    public double Duration {
      get { return _Duration; }
      set { _Duration = value; }
    }

    public bool PreserveAspectRatio {
      get { return _PreserveAspectRatio; }
      set { _PreserveAspectRatio = value; }
    }

    public Color BackColor {
      get { return _BackColor; }
      set { _BackColor = value; }
    }

    public MemoryCad Cad {
      get { return _Cad; }
      set { _Cad = value; }
    }
    public Grapher MyGrapher {
      get { return _MyGrapher; }
      set { _MyGrapher = value; }
    }


    #endregion Public MediaAnimatorShape properties

    #region Public MediaAnimatorShape methods

    #region Load Save methods
    /// <summary>
    /// Reads fields in the exact order SaveToStream writes them, so any change to one side must be
    /// made on the other.
    /// </summary>
    public override void LoadFromStream(BinaryReader reader) {
      base.LoadFromStream(reader);
      Int16 version = reader.ReadInt16();
      this.MovieWidth = reader.ReadInt32();
      this.MovieHeight = reader.ReadInt32();
      this.PreserveAspectRatio = reader.ReadByte() != 0;
      this.BackColor = Color.FromArgb(reader.ReadInt32());

      // The CAD built by the constructor, including its "Canvas" layer, is discarded, so after
      // loading the layers come only from the stream.
      if (_Cad != null) { _Cad.Close(); _Cad.Dispose(); _Cad = null; }

      _Cad = new MemoryCad();
      _Cad.MapData.LoadFromStream(reader);

      Int32 count = reader.ReadInt32();
      for (Int32 i = 0; i < count; i++) {
        // Each layer is preceded by a flag byte, then a name if the flag is set. A layer saved
        // without a name is read and then left out, so the reader stays in step.
        String name = (reader.ReadByte() != 0) ? reader.ReadString() : String.Empty;

        MemoryLayer layer = new MemoryLayer();
        layer.LoadFromStream(reader);
        if (String.IsNullOrEmpty(name))
          continue;

        _Cad.MemoryLayers.Add(name, layer);
      }
      _Cad.DoOpen();
      // A stream at version 100 carries neither trailing field, and one at version 101 has the
      // clipping shape but no duration; a missing field keeps its current value, for example
      // Duration 7000 from InitCad.
      if (version > 100) {
        _Cad.ClippingShape = (reader.ReadByte() != 0) ? reader.ReadString() : String.Empty;
      }
      if (version > 101) {
        this.Duration = reader.ReadDouble();
      }
    }

    public override void SaveToStream(BinaryWriter writer) {
      base.SaveToStream(writer);

      // Writing version 102 makes LoadFromStream read both the clipping shape and the duration
      // back.
      Int16 version = 102;
      writer.Write(version);

      writer.Write(this.MovieWidth);
      writer.Write(this.MovieHeight);

      // Stored as one byte, and the reader treats any nonzero byte as true.
      Byte b = (this.PreserveAspectRatio) ? (Byte)1 : (Byte)0;
      writer.Write(b);
      writer.Write(this.BackColor.ToArgb());

      if (_Cad != null) {
        _Cad.UpdateDataTables();
        _Cad.MapData.SaveToStream(writer);

        Int32 count = _Cad.MemoryLayers.Count;
        writer.Write(count);

        // Each layer is written as a flag byte, its name when the flag is 1, and then the layer
        // body, matching the read loop in LoadFromStream.
        foreach (MemoryLayer sl in _Cad.MemoryLayers.Values) {
          b = (String.IsNullOrEmpty(sl.Header.Name)) ? (Byte)0 : (Byte)1;
          writer.Write(b);
          if (b != 0) writer.Write(sl.Header.Name);
          sl.SaveToStream(writer);
        }
      }
      b = (String.IsNullOrEmpty(_Cad.ClippingShape)) ? (Byte)0 : (Byte)1;
      writer.Write(b);
      if (b != 0) writer.Write(_Cad.ClippingShape);
      writer.Write(this.Duration);
    }
    #endregion Load Save methods

    #region Draw methods
    /// <summary>
    /// Maps the window from 0 to MovieWidth and from 0 to MovieHeight onto the shape's screen
    /// rectangle, so inner geometries stored in movie units land inside the shape. For example, a
    /// 480 by 360 movie shown in a 240 by 180 pixel rectangle is drawn at half scale. The method
    /// returns at once on an empty Bounds or clip area.
    /// </summary>
    public override void Draw(
                          Grapher                 grapher,
                      ref Bitmap                  bitmap,
                          System.Drawing.Graphics graphics,
                          RectReal                clipArea,
                          Region                  region,
                          ShapeDrawMode           drawMode) {
      if (Bounds.IsEmpty() || clipArea.IsEmpty())
        return;

      Rectangle Rect = grapher.RealToRect(Bounds);
      Boolean setWindow = false;

      // The flag records that this grapher was built here, so it is dropped after drawing and the
      // next call rebuilds it from the current Bounds and settings.
      if (MyGrapher == null) {
        MyGrapher = new Grapher(graphics.DpiX, graphics.DpiY);
        MyGrapher.SetViewPort(Rect);

        MyGrapher.PreserveAspectRatio = this.PreserveAspectRatio;
        MyGrapher.SetWindow(0, MovieWidth, 0, MovieHeight);

        setWindow = true;
      }

      // Drawing is clipped to the shape rectangle, narrowed to the caller's region if one is
      // given. The clip is reset once the layers are drawn.
      using (Region region2 = new Region(Rect)) {
        graphics.SetClip(region2, CombineMode.Replace);
        if (region != null) {
          graphics.SetClip(region, CombineMode.Intersect);
        }

        using (Brush brush = new SolidBrush(this.BackColor))
          graphics.FillRectangle(brush, Rect);

        // The CAD-level hook flags are read once and then applied to every geometry of every
        // layer.
        Boolean fCadBeforeSH = Cad.OnIsBeforePaintShape();
        Boolean fCadAfterSH = Cad.OnIsAfterPaintShape();
        RectReal spsr = MyGrapher.CurrentParams.VisualWindow;
        Cad.OnBeforePaintLayers(spsr, graphics, MyGrapher);

        // Holds one reusable shape object per registered shape type, indexed by ShapeIndex. Each
        // object is created on first use with that geometry's point count, and LoadShape then
        // overwrites it for every later geometry of the same type.
        BaseShape[] shapes = new BaseShape[Globals.RegisteredShapes.Count];
        Int32 shapeIndex;

        for (Int32 i = 0; i < Cad.Layers.Count; i++) {
          Layer layer = Cad.Layers[i];

          // A layer is skipped when it is not opened, is hidden, or is outside its zoom range for
          // the inner grapher.
          if (!layer.IsOpened || !layer.Visible || !layer.IsInZoomRange(MyGrapher))
            continue;

          if (layer.OnIsBeforePaintLayer()) {
            Boolean cont = true;
            // When the hook sets cont to false, the whole layer is skipped, including its
            // after-paint hook.
            layer.OnBeforePaintLayer(MyGrapher, graphics, spsr, ref cont);
            if (cont == false)
              continue;
          }

          Boolean flBeforeSH = layer.OnIsBeforePaintShape();
          Boolean flAfterSH = layer.OnIsAfterPaintShape();
          IShapeEnumerator geomEnum = layer.GetEnumerator();

          geomEnum.Reset();
          while (geomEnum.MoveNext()) {
            if (geomEnum.IsDeleted)
              continue;

            Int32 oid = geomEnum.Oid;
            shapeIndex = geomEnum.ShapeIndex;
            if (shapes[shapeIndex] == null) {
              shapes[shapeIndex] = Globals.CreateShape(shapeIndex, geomEnum.NumPoints);
            }
            BaseShape shape = shapes[shapeIndex];

            geomEnum.LoadShape(shape);

            // The CAD hook runs before the layer hook. If either one vetoes, the shape is not
            // drawn and neither after-paint hook runs for it.
            if (fCadBeforeSH) {
              Boolean cont = true;
              Cad.OnBeforePaintShape(layer, oid, shape, MyGrapher, graphics, spsr, ShapeDrawMode.Default, ref cont);
              if (cont == false)
                continue;
            }
            if (flBeforeSH) {
              Boolean cont = true;
              layer.OnBeforePaintShape(layer, oid, shape, MyGrapher, graphics, spsr, ShapeDrawMode.Default, ref cont);
              if (cont == false)
                continue;
            }
            // The inner shape is clipped to region2, the shape rectangle, and is given the
            // caller's clipArea unchanged.
            shape.Draw(MyGrapher, ref bitmap, graphics, clipArea, region2, ShapeDrawMode.Default);

            if (fCadAfterSH)
              Cad.OnAfterPaintShape(layer, oid, shape, MyGrapher, graphics, spsr, ShapeDrawMode.Default);
            if (flAfterSH)
              layer.OnAfterPaintShape(layer, oid, shape, MyGrapher, graphics, spsr, ShapeDrawMode.Default);
          }
          if (layer.OnIsAfterPaintLayer())
            layer.OnAfterPaintLayer(MyGrapher, graphics, spsr);
        }
        Cad.OnAfterPaintLayers(spsr, graphics, MyGrapher);
        graphics.ResetClip();
      }

      if (setWindow)
        MyGrapher = null;

      // The outline effect is drawn only when the transform is absent or the identity matrix and
      // an effect is selected. Its polygon is DrawPoints converted with the caller's grapher, not
      // the inner one.
      Boolean noTransformMatrix = (TransformMatrix == null || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D));
      Point[] pointarray = new Point[DrawPoints.Count];

      for (int i = 0; i < DrawPoints.Count; i++) {
        pointarray[i] = grapher.RealToPoint(DrawPoints[i]);
      }
      if (noTransformMatrix &&
          OutlineEffect != VideoTimeline.MediaDraw.Shapes.OutlineEffect.None) {

        Brush fillBrush = null;
        // A linear gradient without a custom brush is sized to the shape's screen rectangle; every
        // other style uses CreateBrush.
        if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.LinearGradientFill) {
          fillBrush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters,
                                               grapher.RealToRect(this.Bounds));
        }
        else {
          fillBrush = BrushStyle.CreateBrush();
        }
        using (GraphicsPath gp = new GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding)) {

          global::MediaDraw.TextDesigner.OutlineText outlineText = new global::MediaDraw.TextDesigner.OutlineText();
          outlineText.EnableShadow(DropShadow.Visible);
          if (DropShadow.Visible) {
            outlineText.SetNullShadow();

            // Extruded takes precedence over Diffused, and a plain shadow is used when neither is
            // set.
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
          outlineText.DrawPath(graphics, gp, false);
        }
        if (fillBrush != null) { fillBrush.Dispose(); }
      }
    }
    #endregion Draw methods
    #endregion Public MediaAnimatorShape methods
  }
}
