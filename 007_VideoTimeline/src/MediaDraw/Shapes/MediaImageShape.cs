/*
 * An image shape for the video timeline that adds chroma keying, an image filter, a text-style
 * shadow and outline around its polygon, a mirrored reflection below it, and an optional second
 * image painted over it. LoadFromStream and SaveToStream append this class's fields after the base
 * shape's data, in one fixed order, under a version number. Draw swaps base.Image for keyed,
 * filtered or freshly loaded images, calls base.Draw, then puts the original image back and
 * disposes the temporary ones. The IMediaShape members mostly forward to the base BrushStyle and
 * PenStyle, giving opacities as 0..1 over the 0..255 alpha channel.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Web;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using Lorbefen.BrimeNia.Core.Serialize;
using VideoTimeline.ImageFilter;
using System.Diagnostics.CodeAnalysis;
using VideoTimeline.Engine;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// Image shape with media effects
    /// </summary>
    public class MediaImageShape : ImageShape, IMediaShape
    {
        #region Fields
        /// <summary>
        /// Saved behind a flag byte and read back only from streams whose version is above 101; a
        /// null or empty value is written as flag 0 and loads as an empty string.
        /// </summary>
        private string _ImageUrl;
        private bool _AsDataUrl;
        /// <summary>
        /// Created once and never replaced; LoadFromStream fills this same instance, and Draw
        /// renders it into the image when its type is KeyGreen or KeyBlue.
        /// </summary>
        private VideoTimeline.Engine.ChromaKey _ChromaKey = new VideoTimeline.Engine.ChromaKey();
        /// <summary>
        /// Replaced as a whole on load by the object LoadImageFilterParams returns; Draw and
        /// SaveToStream read its FilterType directly.
        /// </summary>
        private ImageFilter.ImageFilterParams _ImageFilterParams = new ImageFilter.ImageFilterParams();
        /// <summary>
        /// A non-empty value makes IsBindingCaptionChannels true; saved behind a flag byte like the
        /// other strings.
        /// </summary>
        private string _FieldName = null;
        /// <summary>
        /// With _NewImage, selects the overlay: when either is set, Draw paints a second base pass
        /// with this name, that image and _NewOpacity in place of the shape's own values.
        /// </summary>
        private string _NewImageName;
        private Image _NewImage;
        /// <summary>
        /// Only the name and this opacity are saved; the _NewImage object itself is not written to
        /// the stream.
        /// </summary>
        private float _NewOpacity = 1.0f;
        private bool _Visible = true;
        /// <summary>
        /// Put on the Graphics for the image passes in Draw and swapped back to the caller's mode
        /// before the overlay pass.
        /// </summary>
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;
        /// <summary>
        /// Picks which OutlineText call SetOutlineEffect makes and how far below the shape the
        /// reflection starts; the outline pass is skipped when it is None or the shape is
        /// transformed.
        /// </summary>
        private OutlineEffect _OutlineEffect;
        /// <summary>
        /// Draw caps it at the scaled image height, and draws the reflection only in Normal mode
        /// with a rotation angle of zero.
        /// </summary>
        private int _MaxReflectionLength; //если 0, то не рисуется
        /// <summary>
        /// Shadow settings used by Draw's outline pass; SetOpacity also rewrites the alpha of its
        /// color.
        /// </summary>
        private TextDropShadow _DropShadow = new TextDropShadow();
        /// <summary>
        /// Supplies the outline colors and thicknesses for every outline effect and the extra gap
        /// added above the reflection.
        /// </summary>
        private TextGlow _Glow = new TextGlow();
        #endregion
        #region Constructors
        /// <summary>
        /// Empty constructor
        /// </summary>
        public MediaImageShape()
            : base()
        {
            // no code
        }

        /// <summary>
        /// Constructor which set start and end points
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="imageName"></param>
        public MediaImageShape(PointReal p1, PointReal p2, string imageName)
            : base(p1, p2, imageName)
        {
            // no code
        }

        /// <summary>
        /// Builds the shape from an Image object instead of an image name; Draw then uses that
        /// image without calling Globals.Preferences.GetImage.
        /// </summary>
        public MediaImageShape(PointReal p1, PointReal p2, Image image)
            : base(p1, p2, image)
        {
            // no code
        }
        #endregion
        #region Properties
        /// <summary>
        /// Длина отражения в пикселах
        /// </summary>
        public int MaxReflectionLength
        {
            get
            {
                return _MaxReflectionLength;
            }
            set
            {
                _MaxReflectionLength = value;
            }
        }

        public string ImageUrl
        {
            get
            {
                return _ImageUrl;
            }
            set
            {
                _ImageUrl = value;
            }
        }

        public bool AsDataUrl
        {
            get
            {
                return _AsDataUrl;
            }
            set
            {
                _AsDataUrl = value;
            }
        }

        /// <summary>
        /// Getter only, so callers change the key's settings in place on the one instance the shape
        /// owns.
        /// </summary>
        public ChromaKey ChromaKey
        {
            get
            {
                return _ChromaKey;
            }
        }

        /// <summary>
        /// SaveToStream writes the FilterType byte before the object's own data, and
        /// LoadImageFilterParams uses that byte to build a matching object on load.
        /// </summary>
        public ImageFilterParams ImageFilterParams
        {
            get
            {
                return _ImageFilterParams;
            }
            set
            {
                _ImageFilterParams = value;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Reads one filter type byte, asks Engine.Utils.GetImageFilterParams for an object of that
        /// type, and lets the object read its own data. When the factory gives null, no more bytes
        /// are read and null is returned.
        /// </summary>
        public static ImageFilter.ImageFilterParams LoadImageFilterParams(BinaryReader reader)
        {
            ImageFilter.ImageFilterType filterType = (ImageFilter.ImageFilterType)reader.ReadByte();
            ImageFilter.ImageFilterParams result = Engine.Utils.GetImageFilterParams(filterType);
            if (result != null)
                result.LoadFromStream(reader);
            return result;
        }

        /// <summary>
        /// Must read exactly what SaveToStream writes, in the same order, after the base data; any
        /// change on one side has to be made on the other, or every later field is read from the
        /// wrong offset.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {

            base.LoadFromStream(reader);

            //read version
            Int16 vers = reader.ReadInt16();
            // Any nonzero byte counts as true, not only 1.
            _Visible = reader.ReadByte() == 0 ? false : true;
            _SmoothingMode = (SmoothingMode)reader.ReadByte();
            // Each optional string has a flag byte in front of it; with a zero flag no string
            // follows and the field becomes an empty string, so a saved null comes back as empty.
            _NewImageName = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
            _NewOpacity = reader.ReadSingle();
            _OutlineEffect = (OutlineEffect)reader.ReadByte();
            _DropShadow.LoadFromStream(reader);
            _Glow.LoadFromStream(reader);
            _FieldName = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
            _ChromaKey.LoadFromStream(reader);
            // The filter data is the last block that every version has; newer fields follow it.
            this._ImageFilterParams = MediaImageShape.LoadImageFilterParams(reader);

            // Version 101 and up adds the reflection length and 102 and up adds the URL and
            // data-URL flag. For a version 100 stream both blocks are skipped, and those fields
            // keep the values they already had, which is 0, null and false on a new shape.
            if (vers > 100)
            {
               MaxReflectionLength = reader.ReadInt32();

            }
            if (vers > 101)
            {
                _ImageUrl = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
                _AsDataUrl = reader.ReadByte() == 0 ? false : true;
            }
        }

        /// <summary>
        /// Always writes version 102 and the full layout, so LoadFromStream takes both
        /// version-gated branches for anything saved here.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            Int16 vers = 102;
            writer.Write(vers);
            byte val;
            val = _Visible ? (byte)1 : (byte)0;
            writer.Write(val);
            val = (byte)_SmoothingMode;
            writer.Write(val);
            // Null and empty names both write flag 0 and no string, matching the reader's flag
            // check.
            val = (!string.IsNullOrEmpty(_NewImageName)) ? (byte)1 : (byte)0;
            writer.Write(val);
            if (val != 0) writer.Write(_NewImageName);
            writer.Write(_NewOpacity);
            val = (byte)_OutlineEffect;
            writer.Write(val);
            _DropShadow.SaveToStream(writer);
            _Glow.SaveToStream(writer);
            val = (!string.IsNullOrEmpty(_FieldName)) ? (byte)1 : (byte)0;
            writer.Write(val);
            if (val != 0) writer.Write(_FieldName);
            _ChromaKey.SaveToStream(writer);
            // The type byte goes first because LoadImageFilterParams needs it to build the right
            // params object before reading its data.
            val = (byte)_ImageFilterParams.FilterType;
            writer.Write(val);
            _ImageFilterParams.SaveToStream(writer);
            writer.Write(MaxReflectionLength);
            val = (!string.IsNullOrEmpty(_ImageUrl)) ? (byte)1 : (byte)0;
            writer.Write(val);
            if (val != 0) writer.Write(_ImageUrl);
            val = _AsDataUrl ? (byte)1 : (byte)0;
            writer.Write(val);
        }


        /// <summary>
        /// Turns _OutlineEffect into one OutlineText call, taking colors and thicknesses from Glow.
        /// A null brush makes the text fill BrushStyle.Color, otherwise pBrush fills it.
        /// GradientOutline gets one width, the sum of both thicknesses: with Thickness1 3 and
        /// Thickness2 2 it draws a 5-wide gradient. JustOutline uses no fill in either branch. A
        /// value not listed here, such as None, makes no call at all.
        /// </summary>
        public void SetOutlineEffect(global::MediaDraw.TextDesigner.OutlineText pOutlineText, Brush pBrush)
        {
            if (pBrush == null)
            {
                if (_OutlineEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2
                        , Glow.Thickness1, Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2
                        , Glow.Thickness1 + Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(BrushStyle.Color);
                }
                else if (_OutlineEffect == OutlineEffect.JustOutline)
                {
                    pOutlineText.TextOnlyOutline(Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2
                        , Glow.Thickness1, Glow.Thickness2);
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
                    pOutlineText.TextDblOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2
                        , Glow.Thickness1, Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2
                        , Glow.Thickness1 + Glow.Thickness2);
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
                    pOutlineText.TextDblGlow(pBrush, Glow.OutlineColor1, Glow.OutlineColor2
                        , Glow.Thickness1, Glow.Thickness2);
                }
            }
        }

        /// <summary>
        /// Draws in stages: outline and shadow, chroma key, filter, reflection, then base.Draw,
        /// then cleanup, then the overlay. The keying, filter and reflection stages run only in
        /// ShapeDrawMode.Normal.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public override void Draw(Grapher grapher, ref System.Drawing.Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            // Transformed means a matrix is set and differs from identity; such shapes skip the
            // outline pass.
            bool transformed = TransformMatrix != null && !TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D);
            // The drawn polygon in device pixels, used as the path that the outline and shadow are
            // drawn around.
            Point[] points = new Point[DrawPoints.Count];
            for (int i = 0; i < DrawPoints.Count; i++)
            {
                points[i] = grapher.RealToPoint(DrawPoints[i]);
            }
            Brush brush;

            if ((!transformed) && (_OutlineEffect != OutlineEffect.None))
            {
                brush = null;
                // A linear gradient without a custom brush is built over the shape's device bounds
                // so the gradient spans the shape; every other style uses CreateBrush.
                if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.LinearGradient)
                {
                    brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                }
                else
                {
                    brush = BrushStyle.CreateBrush();
                }

                using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
                {
                    global::MediaDraw.TextDesigner.OutlineText textRender = new global::MediaDraw.TextDesigner.OutlineText();
                    textRender.EnableShadow(DropShadow.Visible);
                    // The shadow is reset before one kind is chosen: Extruded wins over Diffused,
                    // and otherwise a plain shadow is drawn; all of them are offset by OffsetX and
                    // OffsetY.
                    if (DropShadow.Visible)
                    {
                        textRender.SetNullShadow();
                        if (DropShadow.Extruded)
                        {
                            textRender.Extrude(DropShadow.Color, DropShadow.Thickness,
                                new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                        else if (DropShadow.Diffused)
                        {
                            textRender.DiffusedShadow(DropShadow.Color, DropShadow.Thickness,
                                new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                        else
                        {
                            textRender.Shadow(DropShadow.Color, DropShadow.Thickness,
                                new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                    }
                    path.AddPolygon(points);

                    // The brush is released after the path is drawn, since this pass is its only
                    // user.
                    SetOutlineEffect(textRender, brush);

                    textRender.DrawPath(graphics, path, false);
                }
                if (brush != null)
                {
                    brush.Dispose();
                }
            }
            // Kept so the caller's mode can be restored after the image passes.
            SmoothingMode oldMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode;

            // загружать нужно картинку только один раз, но и загружать только тогда, когда она нужна
            bool imageLoaded = false;
            // When GetImage sets imageLoaded, the end of Draw clears base.Image and disposes
            // localImage, so an image loaded here lives only for this call.
            Image localImage = null;

            // The key is rendered into the bitmap itself and stored in base.Image, so an image the
            // shape already held stays keyed after this draw.
            if ((drawMode == ShapeDrawMode.Normal) && ((_ChromaKey.ChromaType == ImageFilter.ChromaKeyType.KeyGreen) || (_ChromaKey.ChromaType == ImageFilter.ChromaKeyType.KeyBlue)))
            {
                localImage = (base.Image != null) ? base.Image : Globals.Preferences.GetImage(base.ImageName, out imageLoaded);
                _ChromaKey.Render(localImage as Bitmap);
                base.Image = localImage;
            }
            // localImage is still null only when the chroma step did not run; the image is loaded
            // here so the filter has pixels to work on.
            if ((drawMode == ShapeDrawMode.Normal) && (localImage == null) && (_ImageFilterParams.FilterType != ImageFilterType.None))
            {
                localImage = (base.Image != null) ? base.Image : Globals.Preferences.GetImage(base.ImageName, out imageLoaded);
                base.Image = localImage;
            }

            Image unfilteredImage = null;
            Bitmap imageForFilter = null;
            // The original is kept in unfilteredImage and the filter works on a copy, so filtering
            // never changes the shape's own image.
            if ((drawMode == ShapeDrawMode.Normal) && (base.Image != null))
            {
                unfilteredImage = base.Image;
                // Only Bitmap images are copied; for any other Image type the filter is given
                // null.
                imageForFilter = (base.Image is Bitmap) ? new Bitmap(base.Image) : null;
                // The filter result stands in for base.Image during this Normal-mode draw only. Because of the
                // ref argument, ApplyFilter can substitute the bitmap it was given.
                base.Image = _ImageFilterParams.ApplyFilter(ref imageForFilter);
            }

            // A zero or negative length turns the reflection off, and a rotated shape never gets
            // one.
            if ((drawMode == ShapeDrawMode.Normal) && (this.MaxReflectionLength > 0) && (this.RotationAngle == 0))
            {
                System.Drawing.Rectangle rect = grapher.RealToRect(Bounds);
                // A zero-width or zero-height Bitmap cannot be created, so a shape that maps to no
                // pixels skips the reflection.
                if ((rect.Width != 0) && (rect.Height != 0))
                {
                    using (Bitmap tempBitmap = new Bitmap(rect.Width, rect.Height))
                    {
                        using (Graphics tempGraphics = Graphics.FromImage(tempBitmap))
                        {
                            //Если изображение не было загружено нужно принудительно это сделать, чтобы функции, которые устанавливают значения на его основании, получили правильные результаты.
                            if (localImage == null)
                            {
                                localImage = (base.Image != null) ? base.Image : Globals.Preferences.GetImage(base.ImageName, out imageLoaded);
                                base.Image = localImage;
                            }
                            // The whole current image, filtered if a filter ran, is scaled into a
                            // bitmap the size of the shape's device rectangle; the reflection is
                            // made from that.
                            tempGraphics.DrawImage(base.Image
                                , new Rectangle(0, 0, rect.Width, rect.Height)
                                , new Rectangle(0, 0, base.Image.Width, base.Image.Height)
                                , GraphicsUnit.Pixel);
                        }

                        // The reflection is no taller than the image: a height of 120 with a
                        // length of 50 gives 50, and with a length of 200 gives 120.
                        int thumbLength = Math.Min(tempBitmap.Height, this.MaxReflectionLength);

                        using (Bitmap reflectBitmap = ReflectedThumbnail.CreateReflectedBitmap(tempBitmap, thumbLength, 0))
                        {
                            // The reflection starts at the bottom edge plus the outline width, so
                            // it sits under the glow. For example, Top 10, Height 100 and
                            // DoubleOutline with thicknesses 4 and 2 give 116.
                            int zoneBot = rect.Top + rect.Height;
                            if ((this._OutlineEffect == OutlineEffect.SingleOutline)
                                || (this._OutlineEffect == OutlineEffect.TextGlow)
                                || (this._OutlineEffect == OutlineEffect.JustOutline)
                                )
                            {
                                zoneBot += Glow.Thickness1;
                            }
                            else if ((this._OutlineEffect == OutlineEffect.DoubleOutline)
                                || (this._OutlineEffect == OutlineEffect.GradientOutline)
                                || (this._OutlineEffect == OutlineEffect.DoubleTextGlow)
                                )
                            {
                                zoneBot += Glow.Thickness1 + Glow.Thickness2;
                            }
                            graphics.DrawImage(reflectBitmap, new Point(rect.Left, zoneBot));
                        }
                    }
                }
            }

            // The base class draws whatever base.Image holds at this point, which can be the keyed
            // or filtered image.
            base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);

            // The filter result is disposed when it is a new image, and the copy is disposed when
            // the filter did not return it; the original then goes back into base.Image.
            if (unfilteredImage != null)
            {
                if ((base.Image != null) && (base.Image != unfilteredImage)) base.Image.Dispose();
                if ((imageForFilter != null) && (imageForFilter != base.Image)) imageForFilter.Dispose();
                base.Image = unfilteredImage;
            }

            // Runs after the restore, so base.Image is localImage here; clearing it keeps the
            // shape from holding the image that is then disposed.
            if (imageLoaded)
            {
                base.Image = null;
                localImage.Dispose();
            }
            // Restored before the overlay, so the overlay pass uses the caller's smoothing mode.
            graphics.SmoothingMode = oldMode;

            // The overlay goes through base.Draw alone, with no keying, filter, outline or
            // reflection. The base opacity, image and name are swapped in and set back afterwards,
            // so the shape's own values are unchanged after Draw.
            if (((!string.IsNullOrEmpty(_NewImageName)) || (_NewImage != null)))
            {

                float oldOpacity = base.Opacity;
                Image oldImage = base.Image;
                string oldImageName = base.ImageName;

                base.Opacity = _NewOpacity;

                base.Image = _NewImage;
                base.ImageName = _NewImageName;

                base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);

                base.Opacity = oldOpacity;
                base.Image = oldImage;
                base.ImageName = oldImageName;
            }
        }
        #endregion

        #region IMediaShape
        /// <summary>
        /// The caption-channel field the picture is bound to; saved behind a flag byte, and null or
        /// empty means no binding.
        /// </summary>
        public string FieldName
        {
            get
            {
                return _FieldName;
            }
            set
            {
                _FieldName = value;

            }
        }

        /// <summary>The picture comes from a caption channel: a field name is set.</summary>
        public bool IsBindingCaptionChannels
        {
            get { return !string.IsNullOrEmpty(_FieldName); }
        }

        /// <summary>
        /// Saved with the shape; together with NewImage it turns on the overlay pass in Draw.
        /// </summary>
        public string NewImageName
        {
            get
            {
                return _NewImageName;
            }
            set
            {
                _NewImageName = value;
            }
        }

        /// <summary>
        /// Used as the base opacity for the overlay pass only; saved as a float.
        /// </summary>
        public float NewOpacity
        {
            get
            {
                return _NewOpacity;
            }
            set
            {
                _NewOpacity = value;
            }
        }

        /// <summary>
        /// Not saved; only NewImageName survives a save and load.
        /// </summary>
        public Image NewImage
        {
            get
            {
                return _NewImage;
            }
            set
            {
                _NewImage = value;
            }
        }

        /// <summary>
        /// Saved as one byte; changing it also moves the reflection down by the Glow thickness or
        /// thicknesses it uses.
        /// </summary>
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

        /// <summary>
        /// Можно показывать или скрывать 
        /// </summary>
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
        /// Another name for RotationAngle; any value other than zero stops Draw from painting a
        /// reflection.
        /// </summary>
        public double RotateAngle
        {
            get
            {
                return this.RotationAngle;
            }
            set
            {
                this.RotationAngle = value;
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
        /// Alpha of the fill color as 0..1. The setter rounds value * 255, so 0.5 gives alpha 128
        /// and keeps the RGB; Color.FromArgb throws for a result outside 0..255, so values outside
        /// 0..1 throw.
        /// </summary>
        public float FillOpacity
        {
            get
            {
                return this.BrushStyle.Color.A / 255.0f;
            }
            set
            {
                // 255 - 100%
                //  x  - value 
                this.BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255), this.BrushStyle.Color);
            }
        }

        /// <summary>
        /// Same as FillOpacity but for the gradient end color; 0.2 gives alpha 51.
        /// </summary>
        public float FillOpacity2
        {
            get
            {
                return this.BrushStyle.GradientParameters.ToColor.A / 255.0f;
            }
            set
            {
                // 255 - 100%
                //  x  - value 
                this.BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(value * 255), this.BrushStyle.GradientParameters.ToColor);
            }
        }

        /// <summary>
        /// Setting this replaces the alpha as well, undoing an earlier FillOpacity.
        /// </summary>
        public System.Drawing.Color FillColor
        {
            get
            {
                return this.BrushStyle.Color;
            }
            set
            {
                this.BrushStyle.Color = value;

            }
        }

        /// <summary>
        /// End color of the fill gradient; like FillColor, setting it also sets its alpha.
        /// </summary>
        public System.Drawing.Color FillColor2
        {
            get
            {
                return this.BrushStyle.GradientParameters.ToColor;
            }
            set
            {
                this.BrushStyle.GradientParameters.ToColor = value;

            }
        }

        /// <summary>
        /// Setting LinearGradient without a custom brush makes Draw's outline pass build a gradient
        /// brush over the shape bounds.
        /// </summary>
        public FillStyle FillStyle
        {
            get
            {
                return this.BrushStyle.Style;
            }
            set
            {
                this.BrushStyle.Style = value;
            }
        }

        /// <summary>
        /// Setting this also replaces the alpha that StrokeOpacity controls.
        /// </summary>
        public System.Drawing.Color StrokeColor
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

        /// <summary>
        /// Forwards to the base pen thickness.
        /// </summary>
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

        /// <summary>
        /// Alpha of the pen color as 0..1, rounded the same way as FillOpacity.
        /// </summary>
        public float StrokeOpacity
        {
            get
            {
                return this.PenStyle.Color.A / 255.0f;
            }
            set
            {
                // 255 - 100%
                //  x  - value 
                this.PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), this.PenStyle.Color);
            }
        }


        /// <summary>
        /// The next three properties pass straight through to BrushStyle.GradientParameters.
        /// </summary>
        public Lorbefen.BrimeNia.Core.GradientStyle FillGradientStyle
        {
            get
            {
                return this.BrushStyle.GradientParameters.GradientStyle;
            }
            set
            {
                this.BrushStyle.GradientParameters.GradientStyle = value;
            }
        }

        public LinearGradientDirection FillLinearGradientDirection
        {
            get
            {
                return this.BrushStyle.GradientParameters.LinearGradientDirection;
            }
            set
            {
                this.BrushStyle.GradientParameters.LinearGradientDirection = value;
            }
        }

        public RadialGradientPosition FillRadialGradientOrigin
        {
            get
            {
                return this.BrushStyle.GradientParameters.RadialGradientPosition;
            }
            set
            {
                this.BrushStyle.GradientParameters.RadialGradientPosition = value;
            }
        }

        /// <summary>
        /// Getter only; callers edit the shadow in place, and LoadFromStream fills this same
        /// instance.
        /// </summary>
        public TextDropShadow DropShadow
        {
            get
            {
                return _DropShadow;
            }
        }

        /// <summary>
        /// Getter only; its thicknesses drive both the outline and the reflection offset.
        /// </summary>
        public TextGlow Glow
        {
            get
            {
                return _Glow;
            }
        }


        /// <summary>
        /// Sets the shape's Opacity and gives the same alpha, keeping each RGB, to the fill,
        /// gradient end, pen, shadow and both glow colors. For example, 0.25 gives 63.75, which
        /// rounds to alpha 64. BrushStyle and PenStyle are skipped when null; the shadow and glow
        /// colors are always set.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            this.Opacity = opacity;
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


        /// <summary>
        /// The side from the first to the second draw point, measured by Globals.Dist2D along the
        /// polygon itself, so it follows rotation; needs at least two draw points.
        /// </summary>
        public double RotatedWidth
        {
            get
            {
                return Globals.Dist2D(this.DrawPoints[0], this.DrawPoints[1]);
            }
        }

        /// <summary>
        /// The side from the second to the third draw point, measured the same way; needs at least
        /// three draw points.
        /// </summary>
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
