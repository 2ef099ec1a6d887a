/*
 * Draws a rectangle whose two diagonal corner pairs can be rounded with separate radii, adds
 * optional outline, glow and shadow effects, and lays a text block over it. When both radii are
 * zero or negative, Draw either runs the shape's polygon through OutlineText or uses the inherited
 * rectangle drawing. Otherwise it builds a rounded GraphicsPath in device pixels and then either
 * fills and strokes it or hands it to OutlineText, and transformed or non-Normal draws go to
 * DrawPoints.DrawClosed instead. Every route ends in DrawText, which fits the text shape to the
 * draw points. Two extra control points on the Ymax edge let the user drag the radii, and
 * LoadFromStream and SaveToStream must keep one field order.
 */
using System;
using System.Drawing;
using Lorbefen.BrimeNia.Core;
using MediaDraw.TextDesigner;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    /// <summary>
    /// Rectangle shape with diagonally rounded corners, outline effects and attached text.
    /// </summary>
    public class MediaDiagonalRoundRectShape : RectangleShape, IMediaShape
    {
        #region Variables

        /// <summary>
        /// Radius for the diagonal pair Xmin/Ymax and Xmax/Ymin; the Xmin/Ymax corner is where the
        /// upper-left handle sits.
        /// </summary>
        private double _UpperLeftRadius;
        /// <summary>
        /// Radius for the other diagonal pair, Xmin/Ymin and Xmax/Ymax.
        /// </summary>
        private double _UpperRightRadius;
        /// <summary>
        /// Any value other than None sends an untransformed Normal draw through OutlineText instead
        /// of a plain fill and stroke, and it selects which OutlineText call SetOutlineEffect
        /// makes.
        /// </summary>
        private OutlineEffect _OutlineEffect;
        /// <summary>
        /// Created with the shape so DrawText and the stream methods always have an instance;
        /// LoadFromStream fills whichever instance is set at that moment.
        /// </summary>
        private MediaTextExShape _TextShape = new MediaTextExShape();
        /// <summary>
        /// Persisted as one byte, 1 for true and 0 for false.
        /// </summary>
        private bool _Visible = true;
        /// <summary>
        /// Copied onto the Graphics at the start of every Draw call, and persisted as one byte.
        /// </summary>
        private System.Drawing.Drawing2D.SmoothingMode _SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        /// <summary>
        /// Exposed only through the read-only DropShadow property; LoadFromStream fills this
        /// instance in place rather than replacing it.
        /// </summary>
        private TextDropShadow _DropShadow = new TextDropShadow();
        /// <summary>
        /// Supplies the colours and thicknesses for every outline style in SetOutlineEffect;
        /// SetOpacity changes the alpha of both colours.
        /// </summary>
        private TextGlow _Glow = new TextGlow();

        #endregion

        #region Constructors/destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public MediaDiagonalRoundRectShape()
            : base(PointReal.Empty, PointReal.Empty)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="p1">First point.</param>
        /// <param name="p2">Second point.</param>
        public MediaDiagonalRoundRectShape(PointReal p1, PointReal p2)
            : base(p1, p2)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the upper left vertex curvature radius. 
		/// A value of 0 creates a square corner.
		/// </summary>
        public double UpperLeftRadius
        {
            // Negative values are stored as given; Draw treats them as 0 and also caps them at a
            // third of the smaller side.
            get { return _UpperLeftRadius; }
            set { _UpperLeftRadius = value; }
        }

        /// <summary>
        /// Gets or sets the upper right vertex curvature radius. 
		/// A value of 0 creates a square corner.
		/// </summary>
        public double UpperRightRadius
        {
            get { return _UpperRightRadius; }
            set { _UpperRightRadius = value; }
        }

        /// <summary>
        /// Gets or sets the attached text.
        /// </summary>
        public MediaTextExShape TextShape
        {
            get { return _TextShape; }
            set { _TextShape = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the object state from the given binary reader stream.
        /// </summary>
        /// <param name="reader">BinaryReader object to read from.</param>
        public override void LoadFromStream(System.IO.BinaryReader reader)
        {
            // The base state comes first, and the fields below must be read in exactly the order
            // SaveToStream writes them, or every later value is misaligned.
            base.LoadFromStream(reader);
            // Consumes the two-byte version number so the reader is positioned at the radii.
            short version = reader.ReadInt16();
            _UpperLeftRadius = reader.ReadDouble();
            _UpperRightRadius = reader.ReadDouble();
            // Any non-zero byte counts as visible.
            _Visible = reader.ReadByte() != 0;
            // Casting to an enum does not validate, so a byte with no matching member is kept as
            // that raw value.
            _SmoothingMode = (System.Drawing.Drawing2D.SmoothingMode)reader.ReadByte();
            _OutlineEffect = (OutlineEffect)reader.ReadByte();
            // Shadow, glow and text each read their own section into the existing instances, in
            // the same order SaveToStream writes them.
            _DropShadow.LoadFromStream(reader);
            _Glow.LoadFromStream(reader);
            ((BaseShape)_TextShape).LoadFromStream(reader);
        }

        /// <summary>
        /// Writes the object state to the given binary writer stream.
        /// </summary>
        /// <param name="writer">BinaryWriter object to write to.</param>
        public override void SaveToStream(System.IO.BinaryWriter writer)
        {
            // Layout after the base state: Int16 version 100, two doubles for the radii, three
            // single bytes for visibility, smoothing mode and outline effect, then the shadow,
            // glow and text sections.
            base.SaveToStream(writer);
            short version = 100;
            writer.Write(version);

            writer.Write(_UpperLeftRadius);
            writer.Write(_UpperRightRadius);
            byte v = _Visible ? (byte)1 : (byte)0;
            writer.Write(v);
            // Each enum is narrowed to a single byte, so LoadFromStream must read a byte for it
            // too.
            v = (byte)_SmoothingMode;
            writer.Write(v);
            v = (byte)_OutlineEffect;
            writer.Write(v);
            _DropShadow.SaveToStream(writer);
            _Glow.SaveToStream(writer);
            ((BaseShape)_TextShape).SaveToStream(writer);
        }

        /// <summary>
        /// Maps a negative radian angle into range by adding one full turn, so -π/2 becomes 3π/2.
        /// The turn is added only once: an angle below -2π stays negative, and positive angles,
        /// even above 2π, come back unchanged.
        /// </summary>
        private double NormalizeAngle(double angle)
        {
            double ret = angle;
            if (ret < 0)
                ret += 2 * Math.PI;
            return ret;
        }

        /// <summary>
        /// Configures pOutlineText for the current outline style. When pBrush is null the fill
        /// comes from BrushStyle.Color; otherwise the given brush is passed. Glow supplies every
        /// outline colour and thickness. For None, or any value without a branch, no call is made
        /// and pOutlineText keeps its previous settings.
        /// </summary>
        public void SetOutlineEffect(OutlineText pOutlineText, Brush pBrush)
        {
            if (pBrush == null)
            {
                if (_OutlineEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.GradientOutline)
                {
                    // Gradient outline takes one width, the sum of both glow thicknesses; for
                    // example, 3 and 5 give 8.
                    pOutlineText.TextGradOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1 + Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(BrushStyle.Color);
                }
                else if (_OutlineEffect == OutlineEffect.JustOutline)
                {
                    // Only the outline is drawn, so neither a brush nor BrushStyle.Color is
                    // passed; the brush case below makes the same call.
                    pOutlineText.TextOnlyOutline(Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
            }
            else
            {
                if (_OutlineEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1 + Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(pBrush);
                }
                else if (_OutlineEffect == OutlineEffect.JustOutline)
                {
                    pOutlineText.TextOnlyOutline(Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
            }
        }

        /// <summary>
        /// Lays the attached text over the shape and draws it, and does nothing for null or empty
        /// text. The text box takes its width from draw points 0 to 1, its height from draw points
        /// 1 to 2, and its origin from draw point 3. For example, draw points (0,0), (90,0),
        /// (90,60) and (0,60) give a 90 by 60 box anchored at (0,60). The rotation is copied across
        /// before AdjustSize runs.
        /// </summary>
        protected void DrawText(Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode drawMode)
        {
            if (string.IsNullOrEmpty(((Lorbefen.BrimeNia.Core.TextShape)TextShape).Text))
                return;
            Vector vecCenter = GetDrawPoints();

            ((Lorbefen.BrimeNia.Core.TextShape)TextShape).Width = Globals.Dist2D(vecCenter[0], vecCenter[1]);
            TextShape.Height = Globals.Dist2D(vecCenter[1], vecCenter[2]);
            ((BaseShape)TextShape).Points[0] = vecCenter[3];
            TextShape.RotateAngle = RotateAngle;
            TextShape.AdjustSize(grapher, ((Lorbefen.BrimeNia.Core.TextShape)TextShape).Text);
            // Draw takes the bitmap by reference, so a local null variable is passed, and no
            // region is used.
            System.Drawing.Bitmap pBitmap = null;
            ((BaseShape)TextShape).Draw(grapher, ref pBitmap, graphics, clipArea, null, drawMode);
        }

        /// <summary>
        /// Draws the item.
        /// </summary>
        /// <param name="grapher">Grapher object.</param>
        /// <param name="bitmap">Bitmap where the draw surface resides. This bitmap is used when the shape is
        /// drawn for a Buffer save style.</param>
        /// <param name="graphics">Graphics object that represents the current draw surface.</param>
        /// <param name="clipArea">The area that should be drawn.</param>
        /// <param name="region">Specifies which areas should not be drawn. Pass null if not used.</param>
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            // Set before any branch chooses a route, so the shape's smoothing applies whichever
            // route draws it.
            graphics.SmoothingMode = SmoothingMode;

            // True when there is no transform or only the identity matrix; only then are device
            // coordinates built directly from the shape's points.
            bool bIdentity = (TransformMatrix == null || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D));

            Point ptShift = Point.Empty;
            RectReal rctEl;
            PointReal[] pts = null;
            PointReal[] inpts;
            MatrixReal rotmat = null;

            double x = 0;
            double y = 0;
            // Negative radii count as 0, so two negative radii take the square-corner route.
            double ulRadius = Math.Max(0, UpperLeftRadius);
            double urRadius = Math.Max(0, UpperRightRadius);
            if (ulRadius == 0 && urRadius == 0)
            {
                // OutlineText needs plain device points, so this route is taken only without a
                // transform, in Normal mode, and with an effect set.
                if (bIdentity && drawMode == ShapeDrawMode.Normal && OutlineEffect != OutlineEffect.None)
                {
                    // Converts every draw point to device pixels to form the polygon that
                    // OutlineText renders.
                    System.Drawing.Point[] arPoints = new System.Drawing.Point[DrawPoints.Count];
                    for (int d = 0; d < DrawPoints.Count; d++)
                    {
                        arPoints[d] = grapher.RealToPoint(DrawPoints[d]);
                    }
                    System.Drawing.Brush brush = null;
                    // A gradient fill is stretched over the device bounds; a custom brush or any
                    // other style goes through CreateBrush.
                    if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.GradientFill)
                    {
                        brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                    }
                    else
                    {
                        brush = BrushStyle.CreateBrush();
                    }
                    System.Drawing.Drawing2D.GraphicsPath drawPath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
                    try
                    {
                        OutlineText pOutlineText = new OutlineText();
                        // Shadow styles are exclusive: Extruded wins over Diffused, and plain
                        // Shadow is used when neither is set, always after SetNullShadow.
                        pOutlineText.EnableShadow(DropShadow.Visible);
                        if (DropShadow.Visible)
                        {
                            pOutlineText.SetNullShadow();
                            if (DropShadow.Extruded)
                            {
                                pOutlineText.Extrude(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                            else if (DropShadow.Diffused)
                            {
                                pOutlineText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                            else
                            {
                                pOutlineText.Shadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                        }
                        drawPath.AddPolygon(arPoints);
                        // The polygon path gets its fill and outline style from SetOutlineEffect
                        // before DrawPath renders it.
                        SetOutlineEffect(pOutlineText, brush);
                        pOutlineText.DrawPath(graphics, drawPath, true);
                    }
                    finally
                    {
                        // The path is released even if OutlineText throws.
                        if (drawPath != null) (drawPath as IDisposable).Dispose();
                    }
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                    DrawText(grapher, graphics, clipArea, drawMode);
                }
                else
                {
                    // Square shapes that are transformed, drawn in a non-Normal mode, or have no
                    // outline effect use the inherited rectangle drawing.
                    base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
                    DrawText(grapher, graphics, clipArea, drawMode);
                }
            }
            else
            {
                // Radii are capped against the bounds after any transformation.
                rctEl = (bIdentity ? Bounds : Globals.TransformRect2D(Bounds, TransformMatrix));
                // A radius reaching a third of either side is cut to a third of the smaller side.
                // Example: with 90 by 60 bounds, a radius of 25 meets 60/3 = 20, so it becomes
                // min(30, 20) = 20; a radius of 15 stays 15.
                if (ulRadius >= rctEl.Width / 3 || ulRadius >= rctEl.Height / 3)
                {
                    ulRadius = Math.Min(rctEl.Width / 3, rctEl.Height / 3);
                }
                if (urRadius >= rctEl.Width / 3 || urRadius >= rctEl.Height / 3)
                {
                    urRadius = Math.Min(rctEl.Width / 3, rctEl.Height / 3);
                }
                // The normalized rectangle through the two defining points is the frame for the
                // four arc centres.
                inpts = new PointReal[2];
                inpts[0] = (bIdentity ? Points[0] : Globals.TransformPoint2D(Points[0], TransformMatrix));
                inpts[1] = (bIdentity ? Points[1] : Globals.TransformPoint2D(Points[1], TransformMatrix));
                rctEl = new RectReal(inpts[0], inpts[1]);
                rctEl.Normalize();
                // pts holds the arc centres, each inset from its corner by that corner's radius:
                // ulRadius at Xmax/Ymin and Xmin/Ymax, urRadius at Xmin/Ymin and Xmax/Ymax.
                // Example: a 0..90 by 0..60 frame with ulRadius 20 and urRadius 10 gives (10,10),
                // (70,20), (80,50) and (20,40).
                pts = new PointReal[4];
                pts[0] = new PointReal(rctEl.Xmin + urRadius, rctEl.Ymin + urRadius);
                pts[1] = new PointReal(rctEl.Xmax - ulRadius, rctEl.Ymin + ulRadius);
                pts[2] = new PointReal(rctEl.Xmax - urRadius, rctEl.Ymax - urRadius);
                pts[3] = new PointReal(rctEl.Xmin + ulRadius, rctEl.Ymax - ulRadius);

                rotmat = null;

                // RotateTransform expects degrees, while RotateAngle is in radians.
                double RAD_TO_DEG = 180.0 / Math.PI;

                // Builds a rotation about the midpoint of the two defining points.
                if (RotateAngle != 0)
                {
                    x = (Points[0].X + Points[1].X) / 2;
                    y = (Points[0].Y + Points[1].Y) / 2;
                    rotmat = Globals.Rotate2D(RotateAngle, Globals.Point2D(x, y));
                }

                // Same test as bIdentity: only an untransformed Normal draw builds the
                // GraphicsPath by hand.
                if (drawMode == ShapeDrawMode.Normal && (TransformMatrix == null || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D)))
                {
                    System.Drawing.Drawing2D.GraphicsPath drawPath = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding);
                    try
                    {
                        ptShift = new Point(0, 0); // if not translate, then the transform is always from { 0, 0 }
                        // With rotation, the graphics transform is cleared and every path point is
                        // shifted by the device position of the shape centre, so the path sits
                        // around the origin. TranslateTransform later moves it back, and
                        // RotateTransform turns it about that centre. ResetTransform also drops
                        // any transform the caller had set.
                        if (RotateAngle != 0)
                        {
                            graphics.ResetTransform();
                            ptShift = grapher.RealToPoint(new PointReal((Points[0].X + Points[1].X) / 2, (Points[0].Y + Points[1].Y) / 2));
                        }

                        // First arc, around pts[3] at the Xmin/Ymax corner: its box is a square of
                        // side 2·ulRadius centred on the arc centre, with start angle 180 and
                        // sweep 90.
                        RectReal rect = new RectReal(new PointReal(pts[3].X - ulRadius, pts[3].Y - ulRadius)
                                                    , new PointReal(pts[3].X + ulRadius, pts[3].Y + ulRadius));

                        System.Drawing.Rectangle srect = grapher.RealToRect(rect);
                        srect.Offset(-ptShift.X, -ptShift.Y);
                        // A box that rounds to zero device width or height is skipped, leaving a
                        // square corner between the neighbouring lines.
                        if (srect.Width > 0 && srect.Height > 0)
                            drawPath.AddArc(srect, 180, 90);

                        // Top edge along Ymax, heading toward the Xmax/Ymax corner; the path links
                        // each segment to the start of the next.
                        System.Drawing.Point spoint = grapher.RealToPoint(new PointReal(pts[3].X, pts[3].Y + ulRadius));
                        spoint.Offset(-ptShift.X, -ptShift.Y);
                        System.Drawing.Point spoint2 = grapher.RealToPoint(new PointReal(pts[2].X - urRadius, pts[2].Y + urRadius));
                        spoint2.Offset(-ptShift.X, -ptShift.Y);
                        drawPath.AddLine(spoint, spoint2);


                        // Arc around pts[2], the Xmax/Ymax corner, using urRadius and start angle
                        // 270.
                        rect = new RectReal(new PointReal(pts[2].X - urRadius, pts[2].Y - urRadius)
                                           , new PointReal(pts[2].X + urRadius, pts[2].Y + urRadius));

                        srect = grapher.RealToRect(rect);
                        srect.Offset(-ptShift.X, -ptShift.Y);
                        if (srect.Width > 0 && srect.Height > 0)
                            drawPath.AddArc(srect, 270, 90);

                        // Right edge along Xmax, from Ymax - 2·urRadius to Ymin + 2·ulRadius.
                        System.Drawing.Point spoint3 = grapher.RealToPoint(new PointReal(pts[2].X + urRadius, pts[2].Y - urRadius));
                        spoint3.Offset(-ptShift.X, -ptShift.Y);
                        System.Drawing.Point spoint4 = grapher.RealToPoint(new PointReal(pts[1].X + ulRadius, pts[1].Y + ulRadius));
                        spoint4.Offset(-ptShift.X, -ptShift.Y);
                        drawPath.AddLine(spoint3, spoint4);

                        // Arc around pts[1], the Xmax/Ymin corner, using ulRadius and start angle
                        // 0.
                        rect = new RectReal(new PointReal(pts[1].X - ulRadius, pts[1].Y - ulRadius)
                                          , new PointReal(pts[1].X + ulRadius, pts[1].Y + ulRadius));

                        srect = grapher.RealToRect(rect);
                        srect.Offset(-ptShift.X, -ptShift.Y);
                        if (srect.Width > 0 && srect.Height > 0)
                            drawPath.AddArc(srect, 0, 90);

                        // Bottom edge along Ymin, from Xmax - 2·ulRadius to Xmin + 2·urRadius.
                        System.Drawing.Point spoint5 = grapher.RealToPoint(new PointReal(pts[1].X - ulRadius, pts[1].Y - ulRadius));
                        spoint5.Offset(-ptShift.X, -ptShift.Y);
                        System.Drawing.Point spoint6 = grapher.RealToPoint(new PointReal(pts[0].X + urRadius, pts[0].Y - urRadius));
                        spoint6.Offset(-ptShift.X, -ptShift.Y);
                        drawPath.AddLine(spoint5, spoint6);

                        // Arc around pts[0], the Xmin/Ymin corner, using urRadius and start angle
                        // 90.
                        rect = new RectReal(new PointReal(pts[0].X - urRadius, pts[0].Y - urRadius)
                                          , new PointReal(pts[0].X + urRadius, pts[0].Y + urRadius));

                        srect = grapher.RealToRect(rect);
                        srect.Offset(-ptShift.X, -ptShift.Y);
                        if (srect.Width > 0 && srect.Height > 0)
                            drawPath.AddArc(srect, 90, 90);

                        // Closing the figure draws the left edge back to the start of the first
                        // arc.
                        drawPath.CloseFigure();

                        // Custom pens and brushes belong to the style objects, so these flags keep
                        // them from being disposed here.
                        bool shouldDisposePen = true;
                        bool shouldDisposeBrush = true;

                        if (OutlineEffect != OutlineEffect.None)
                        {
                            // The rotation is applied before the brush is made, so the
                            // graphics.Transform passed to CreateGradientBrush already holds it.
                            if (RotateAngle != 0)
                            {
                                graphics.TranslateTransform(ptShift.X, ptShift.Y);
                                float fangle = (float)(-RotateAngle * RAD_TO_DEG);
                                graphics.RotateTransform(fangle);
                            }

                            System.Drawing.Brush brush = null;
                            if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.GradientFill)
                            {
                                brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds), graphics.Transform);
                            }
                            else
                            {
                                brush = BrushStyle.CreateBrush();
                            }

                            OutlineText pOutlineText = new OutlineText();
                            pOutlineText.EnableShadow(DropShadow.Visible);
                            if (DropShadow.Visible)
                            {
                                pOutlineText.SetNullShadow();
                                if (DropShadow.Extruded)
                                {
                                    pOutlineText.Extrude(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                                }
                                else if (DropShadow.Diffused)
                                {
                                    pOutlineText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                                }
                                else
                                {
                                    pOutlineText.Shadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                                }
                            }

                            SetOutlineEffect(pOutlineText, brush);
                            pOutlineText.DrawPath(graphics, drawPath, true);

                            if (brush != null)
                            {
                                brush.Dispose();
                            }

                            // Resets to the identity transform before the text is drawn.
                            if (RotateAngle != 0)
                            {
                                graphics.ResetTransform();
                            }
                            DrawText(grapher, graphics, clipArea, drawMode);
                            // Returning here skips the DrawText call after the finally block, so
                            // the text is drawn once; the finally still disposes the path.
                            return;
                        }

                        // Plain fill-and-stroke route for rounded shapes with no outline effect.
                        System.Drawing.Brush drawBrush = null;
                        if (BrushStyle.CustomBrush != null)
                        {
                            // A custom brush is used as it is and is not disposed.
                            drawBrush = BrushStyle.CustomBrush;
                            shouldDisposeBrush = false;
                        }
                        else
                        {
                            if (BrushStyle.Style == FillStyle.GradientFill)
                            {
                                // The gradient spans the device bounds shifted by the same offset
                                // as the path, so the two line up once the rotation is applied.
                                srect = grapher.RealToRect(Bounds);
                                srect.Offset(-ptShift.X, -ptShift.Y);
                                drawBrush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, srect);
                            }
                            else
                            {
                                drawBrush = BrushStyle.CreateBrush();
                            }
                        }

                        System.Drawing.Pen drawPen;
                        if (PenStyle.CustomPen != null)
                        {
                            shouldDisposePen = false;
                            drawPen = PenStyle.CustomPen;
                        }
                        else
                        {
                            // Pen thickness is converted from shape units to pixels through the
                            // grapher.
                            float thickness = grapher.GetPixelsForPen(PenStyle.Thickness);
                            drawPen = PenStyle.CreatePen(thickness);
                        }

                        // The rotation is applied only now, after the brush and pen exist.
                        if (RotateAngle != 0)
                        {
                            graphics.TranslateTransform(ptShift.X, ptShift.Y);
                            float fangle = (float)(-RotateAngle * RAD_TO_DEG);
                            graphics.RotateTransform(fangle);
                        }

                        // Fill first, then stroke, so the outline lies on top of the fill edge.
                        if (drawBrush != null)
                        {
                            graphics.FillPath(drawBrush, drawPath);
                        }
                        if (drawPen != null)
                        {
                            graphics.DrawPath(drawPen, drawPath);
                        }

                        // ResetTransform leaves the identity transform, not whatever transform was
                        // present before Draw.
                        if (RotateAngle != 0)
                        {
                            graphics.ResetTransform();
                        }

                        if (drawPen != null && shouldDisposePen)
                        {
                            drawPen.Dispose();
                        }
                        if (drawBrush != null && shouldDisposeBrush)
                        {
                            drawBrush.Dispose();
                        }
                    }
                    finally
                    {
                        if (drawPath != null) (drawPath as IDisposable).Dispose();
                    }
                }
                else
                {
                    // Transformed or non-Normal draws hand the draw points, pen, brush, transform
                    // and mode to DrawClosed; OutlineEffect plays no part here.
                    DrawPoints.DrawClosed(grapher, graphics, clipArea, clipArea, PenStyle, BrushStyle, TransformMatrix, drawMode);
                }
                // Draws the text for both the hand-built path and the DrawClosed route.
                DrawText(grapher, graphics, clipArea, drawMode);
            }
        }

        /// <summary>
        /// Returns the control points of the shape. 
        ///	Control points are used to adjust shapes by the user.
        ///	By default the control points are the 2 end points of the shape.
        /// </summary>
        /// <param name="grapher">Grapher object.</param>
        /// <returns></returns>
        public override Vector GetControlPoints(Grapher grapher)
        {
            // Starts from the base handles and appends two radius handles on the Ymax edge, which
            // GetControlPointType and UpdateControlPoint treat as the indices above 9. The first
            // sits at Xmin + UpperLeftRadius and the second at Xmax - UpperRightRadius. Example:
            // corners (0,0) and (90,60) with radii 20 and 10 give (20,60) and (80,60). The raw
            // property values are used, not the caps Draw applies.
            Vector vec = base.GetControlPoints(grapher);

            RectReal rct;
            rct.Emin = Points[0];
            rct.Emax = Points[1];
            rct = Globals.ReorderRect2D(rct);

            PointReal pt_rv = new PointReal(rct.Xmin + UpperLeftRadius, rct.Ymax);
            // When rotated, each handle is turned by RotationAngle about the centre that
            // MoveAndRotateControlPts reports, so it stays on the rotated edge.
            if (RotationAngle != 0)
            {
                PointReal center;
                PointReal end;
                MoveAndRotateControlPts(out center, out end);
                MatrixReal matRot = MatrixReal.Rotate2D(RotationAngle, center);
                pt_rv = MatrixReal.TransformPoint2D(pt_rv, matRot);
            }
            vec.Add(pt_rv);

            pt_rv = new PointReal(rct.Xmax - UpperRightRadius, rct.Ymax);
            if (RotationAngle != 0)
            {
                PointReal center;
                PointReal end;
                MoveAndRotateControlPts(out center, out end);
                MatrixReal matRot = MatrixReal.Rotate2D(RotationAngle, center);
                pt_rv = MatrixReal.TransformPoint2D(pt_rv, matRot);
            }
            vec.Add(pt_rv);

            return vec;
        }

        /// <summary>
        /// Gets the type of control point at the given index.
        /// </summary>
        /// <param name="index">Control point index.</param>
        /// <returns>Control point type.</returns>
        public override ControlPointType GetControlPointType(int index)
        {
            // Indices above 9 are the radius handles added by GetControlPoints.
            if (index > 9)
            {
                return ControlPointType.Transformation;
            }
            return base.GetControlPointType(index);
        }

        /// <summary>
        /// Updates the control point at the given position with the new specified value.
        /// </summary>
        /// <param name="grapher">Grapher object.</param>
        /// <param name="index">Control point index.</param>
        /// <param name="value">New value for the control point.</param>
        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            // Base handles keep their inherited behaviour.
            if (index <= 9)
            {
                base.UpdateControlPoint(grapher, index, value);
                return;
            }

            // Changes to Points are bracketed by BeginUpdate and EndUpdate; an index above 11
            // changes nothing between them.
            Points.BeginUpdate();
            Vector vec;
            PointReal pt;
            if (index == 10)
            {
                // The dragged value is taken to the point Globals.Perpend returns for the line
                // through vec[2] and vec[3]. The radius is the distance from vec[3] to that point,
                // capped at a third of that edge. Example: on an edge 90 long the cap is 30, so a
                // drag 40 along it sets 30 and a drag 12 along it sets 12.
                vec = CalcPolyPoints(null);
                pt = Globals.Perpend(value, vec[2], vec[3]);
                UpperLeftRadius = Math.Min(Globals.Dist2D(vec[3], pt), Globals.Dist2D(vec[2], vec[3]) / 3.0);
            }
            else if (index == 11)
            {
                vec = CalcPolyPoints(null);
                pt = Globals.Perpend(value, vec[2], vec[3]);
                // Same as the handle above, but measured from vec[2], so this handle's radius
                // grows as it moves away from the other end of the edge.
                UpperRightRadius = Math.Min(Globals.Dist2D(vec[2], pt), Globals.Dist2D(vec[2], vec[3]) / 3.0);
            }

            Points.EndUpdate();
        }

        #endregion

        #region IMediaShape Members

        public OutlineEffect OutlineEffect
        {
            get
            {
                return _OutlineEffect;
            }
            set
            {
                _OutlineEffect = value;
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

        /// <summary>
        /// Maps to the inherited RotationAngle, which Draw treats as radians.
        /// </summary>
        public double RotateAngle
        {
            get
            {
                return RotationAngle;
            }
            set
            {
                RotationAngle = value;
            }
        }

        public System.Drawing.Drawing2D.SmoothingMode SmoothingMode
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
        /// Opacity is the fill colour's alpha scaled to 0..1. The setter rounds value·255, so 0.5
        /// gives 128 because Math.Round rounds halves to even. Color.FromArgb throws for alpha
        /// outside 0..255, so values must stay within 0 to 1.
        /// </summary>
        public float FillOpacity
        {
            get
            {
                return BrushStyle.Color.A / 255.0f;
            }
            set
            {
                BrushStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(value * 255.0f), BrushStyle.Color);
            }
        }

        /// <summary>
        /// Same mapping and range rule, applied to the gradient's end colour.
        /// </summary>
        public float FillOpacity2
        {
            get
            {
                return BrushStyle.GradientParameters.ToColor.A / 255.0f;
            }
            set
            {
                BrushStyle.GradientParameters.ToColor = System.Drawing.Color.FromArgb((int)Math.Round(value * 255.0f)
                                                                           , BrushStyle.GradientParameters.ToColor);
            }
        }

        public System.Drawing.Color FillColor
        {
            get
            {
                return BrushStyle.Color;
            }
            set
            {
                BrushStyle.Color = value;
            }
        }

        public System.Drawing.Color FillColor2
        {
            get
            {
                return BrushStyle.GradientParameters.ToColor;
            }
            set
            {
                BrushStyle.GradientParameters.ToColor = value;
            }
        }

        /// <summary>
        /// With GradientFill and no custom brush, the hand-built Draw routes create a gradient
        /// brush instead of calling CreateBrush.
        /// </summary>
        public FillStyle FillStyle
        {
            get
            {
                return BrushStyle.Style;
            }
            set
            {
                BrushStyle.Style = value;
            }
        }

        public System.Drawing.Color StrokeColor
        {
            get
            {
                return PenStyle.Color;
            }
            set
            {
                PenStyle.Color = value;
            }
        }

        /// <summary>
        /// Stored in shape units; Draw converts it to pixels with GetPixelsForPen.
        /// </summary>
        public float StrokeThickness
        {
            get
            {
                return PenStyle.Thickness;
            }
            set
            {
                PenStyle.Thickness = value;
            }
        }

        public LineStyle StrokeStyle
        {
            get
            {
                return PenStyle.Style;
            }
            set
            {
                PenStyle.Style = value;
            }
        }

        /// <summary>
        /// Same 0..1 mapping and range rule as FillOpacity, applied to the pen colour.
        /// </summary>
        public float StrokeOpacity
        {
            get
            {
                return PenStyle.Color.A / 255.0f;
            }
            set
            {
                PenStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(value * 255.0f), PenStyle.Color);
            }
        }

        public GradientStyle FillGradientStyle
        {
            get
            {
                return BrushStyle.GradientParameters.GradientStyle;
            }
            set
            {
                BrushStyle.GradientParameters.GradientStyle = value;
            }
        }

        public LinearGradientDirection FillLinearGradientDirection
        {
            get
            {
                return BrushStyle.GradientParameters.LinearGradientDirection;
            }
            set
            {
                BrushStyle.GradientParameters.LinearGradientDirection = value;
            }
        }

        public RadialGradientPosition FillRadialGradientOrigin
        {
            get
            {
                return BrushStyle.GradientParameters.RadialGradientPosition;
            }
            set
            {
                BrushStyle.GradientParameters.RadialGradientPosition = value;
            }
        }

        #endregion

        #region Custom Part Related To The Text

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

        /// <summary>
        /// Sets one alpha on every colour the shape uses: fill, gradient end, stroke, shadow and
        /// both glow colours. The new alpha replaces each colour's old alpha rather than scaling
        /// it; for example, 0.25 gives alpha 64 everywhere. BrushStyle and PenStyle are skipped
        /// when null, while shadow and glow are created with the shape and never replaced in this
        /// class.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            if (BrushStyle != null)
            {
                BrushStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255.0f), BrushStyle.Color);
                BrushStyle.GradientParameters.ToColor = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255.0f), BrushStyle.GradientParameters.ToColor);
            }
            if (PenStyle != null)
            {
                PenStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255.0f), PenStyle.Color);
            }
            DropShadow.Color = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255.0f), DropShadow.Color);
            Glow.OutlineColor1 = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255.0f), Glow.OutlineColor1);
            Glow.OutlineColor2 = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255.0f), Glow.OutlineColor2);
        }

        /// <summary>
        /// Measured between draw points 0 and 1, matching the width DrawText gives the text box.
        /// </summary>
        public double RotatedWidth
        {
            get
            {
                return Globals.Dist2D(DrawPoints[0], DrawPoints[1]);
            }
        }

        /// <summary>
        /// Measured between draw points 1 and 2, matching the text box height.
        /// </summary>
        public double RotatedHeight
        {
            get
            {
                return Globals.Dist2D(DrawPoints[1], DrawPoints[2]);
            }
        }

        #endregion
    }
}
