/*
 * Shows a single frame of a video file as an image shape on the timeline canvas, and also shows
 * live frames handed in from outside. Draw resolves the video path, falling back to the media
 * folder in the preferences. It gets a FrameGrabber, which is cached globally during sequential
 * playback and otherwise created and disposed on each call. It grabs one frame and applies the
 * chroma key and image filter to it, then lends it to the base ImageShape.Draw and disposes it
 * afterwards. SaveToStream and LoadFromStream write and read the shape's own settings after the
 * base fields, in one fixed order under a version number. The live-frames members let a paint hook
 * set Image directly through RenderWarpTrasparentImage and then call Invalidate.
 */
using System;
using System.ComponentModel;
using AForge.Imaging.Filters;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using AForge.Imaging;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;
using VideoTimeline.ImageFilter;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// Most Category properties below only pass through to the base pen and brush styles; the
    /// fields below hold the video settings and the text-effect objects this shape keeps itself.
    /// </summary>
    public class MediaVideoShape : ImageShape, IMediaShape
    {
        #region data
        private string _VideoUrl;
        private bool _UseSampleTime = false;
        /// <summary>
        /// Created once and never replaced: the ChromaKey property has no setter and LoadFromStream
        /// reads into this same instance, so references taken from the property stay current after
        /// a load.
        /// </summary>
        private ChromaKey _ChromaKey = new ChromaKey();
        /// <summary>
        /// Unlike the chroma key, this object is replaced on every load with the one
        /// MediaImageShape.LoadImageFilterParams returns.
        /// </summary>
        private ImageFilterParams _ImageFilterParams = new ImageFilterParams();
        /// <summary>
        /// Draw grabs the frame at this time only when _UseSampleTime is true; the range check in
        /// Draw compares against it either way.
        /// </summary>
        private TimeSpan _SampleTime = TimeSpan.Zero;
        private bool _AudioOn = false;
        private bool _Reverse = false;
        private double _SpeedFactor = 1;
        private bool _Visible = true;
        private System.Drawing.Drawing2D.SmoothingMode _SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        private string _FieldName;
        /// <summary>
        /// Saved as a single byte, so its enum values must fit in 0–255 to survive a save and load.
        /// </summary>
        private OutlineEffect _OutlineEffect;
        private TextDropShadow _DropShadow = new TextDropShadow();
        private TextGlow _Glow = new TextGlow();
        #endregion data
        #region constructors
        /// <summary>
        /// Leaves every field at the defaults above; LoadFromStream can then fill them from a
        /// stream.
        /// </summary>
        public MediaVideoShape()
        {

        }

        /// <summary>
        /// The file name goes to the base as the image name, and Draw treats ImageName as the path
        /// of the video to decode.
        /// </summary>
        public MediaVideoShape(PointReal p1, PointReal p2, string fileName)
            :
            base(p1, p2, fileName)
        {


        }
        #endregion constructors

        #region implementation
        public string VideoUrl
        {
            get
            {
                return _VideoUrl;
            }
            set
            {
                _VideoUrl = value;
            }
        }
        public ChromaKey ChromaKey
        {
            get
            {
                return _ChromaKey;
            }
        }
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
        public TimeSpan SampleTime
        {
            get
            {
                return _SampleTime;
            }
            set
            {
                _SampleTime = value;
            }
        }
        public bool UseSampleTime
        {
            get
            {
                return _UseSampleTime;
            }
            set
            {
                _UseSampleTime = value;
            }
        }
        public bool AudioOn
        {
            get
            {
                return _AudioOn;
            }
            set
            {
                _AudioOn = value;
            }
        }
        public bool Reverse
        {
            get
            {
                return _Reverse;
            }
            set
            {
                _Reverse = value;
            }
        }
        public double SpeedFactor
        {
            get
            {
                return _SpeedFactor;
            }
            set
            {
                _SpeedFactor = value;
            }
        }
        /// <summary>
        /// Reads exactly the sequence SaveToStream writes, base fields first; any change to one
        /// side must be mirrored in the other or every later field is misread.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            short version = reader.ReadInt16();

            // Any nonzero byte counts as true, matching the 1/0 bytes SaveToStream writes.
            _Visible = reader.ReadByte() == (byte)0 ? false : true;
            this._SmoothingMode = (SmoothingMode)reader.ReadByte();
            _OutlineEffect = (OutlineEffect)reader.ReadByte();
            _DropShadow.LoadFromStream(reader);
            _Glow.LoadFromStream(reader);
            // A zero flag means no string follows; the field then becomes "" rather than null, so
            // a null FieldName comes back as empty after a round trip.
            _FieldName = reader.ReadByte() == 0 ? "" : reader.ReadString();
            _AudioOn = reader.ReadByte() == (byte)0 ? false : true;
            _ChromaKey.LoadFromStream(reader);
            // SaveToStream writes a filter-type byte before the filter parameters, so this read
            // has to take in that byte as well to keep the stream aligned.
            _ImageFilterParams = MediaImageShape.LoadImageFilterParams(reader);
            _Reverse = !(reader.ReadByte() == (byte)0);
            _SpeedFactor = reader.ReadDouble();
            // Version 101 streams end with the video URL; older streams stop after the speed
            // factor, and _VideoUrl then keeps whatever value it had.
            if (version > 100)
            {
                _VideoUrl = reader.ReadByte() == 0 ? "" : reader.ReadString();
            }
        }

        /// <summary>
        /// Always stamps version 101; LoadFromStream uses that number to decide whether the
        /// trailing VideoUrl block is present.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short version = 101;
            writer.Write(version);
            // Booleans go out as one byte, 1 or 0.
            byte bval = _Visible ? (byte)1 : (byte)0;
            writer.Write(bval);
            bval = (byte)_SmoothingMode;
            writer.Write(bval);
            bval = (byte)_OutlineEffect;
            writer.Write(bval);
            this._DropShadow.SaveToStream(writer);
            this._Glow.SaveToStream(writer);
            // Null and empty names both write flag 0 with no string after it.
            bval = !string.IsNullOrEmpty(_FieldName) ? (byte)1 : (byte)0;
            writer.Write(bval);
            if (bval == 1)
                writer.Write(_FieldName);
            bval = (byte)(_AudioOn ? 1 : 0);
            writer.Write(bval);
            _ChromaKey.SaveToStream(writer);
            bval = (byte)_ImageFilterParams.FilterType;
            writer.Write(bval);
            _ImageFilterParams.SaveToStream(writer);
            bval = (byte)(_Reverse ? 1 : 0);
            writer.Write(bval);
            // Written as a raw 8-byte double and read back with ReadDouble.
            writer.Write(_SpeedFactor);
            bval = !string.IsNullOrEmpty(_VideoUrl) ? (byte)1 : (byte)0;
            writer.Write(bval);
            if (bval == 1)
                writer.Write(_VideoUrl);
        }
        /// <summary>
        /// Draws the shape.
        /// </summary>
        /// <param name="grapher">Grapher instance into which the shape draws itself.</param> 
        /// <param name="bitmap">Output bitmap.</param> 
        /// <param name="graphics">Output graphics.</param> 
        /// <param name="clipArea">Clipping area.</param>
        /// <param name="region">Clipping region.</param>
        /// <param name="drawMode">Drawing mode.</param> 
        public override void Draw(
            Grapher grapher,
            ref Bitmap bitmap,
            Graphics graphics,
            RectReal clipArea,
            Region region,
            ShapeDrawMode drawMode)
        {
            // If ImageName has no directory part or does not exist, the bare file name is looked
            // up in the media folder; for example "old/clip.mp4" that is missing becomes MediaPath
            // combined with "clip.mp4".
            string dname = System.IO.Path.GetDirectoryName(ImageName);
            string fname;
            if (string.IsNullOrEmpty(dname) || !File.Exists(ImageName))
            {
                fname = Path.Combine(TimelineGlobals.Preferences.MediaPath, Path.GetFileName(ImageName));
            }
            else 
            {
                fname = ImageName;
            }

            // When neither path exists, nothing is drawn and no error is raised.
            if (File.Exists(fname))
            {
                FrameGrabber fg;
                // During sequential playback the grabber is kept in a global dictionary keyed by
                // the resolved path, so later draws of the same file reuse it; otherwise a fresh
                // grabber is made for this call and disposed at the end.
                if (TimelineGlobals.PlayingSequentially)
                {
                    //assume that if we are playing whole timeline in sequential order then it is true playback  
                     //and we can (and should for better performance) reuse frame grabber between playbacks
                    if (!TimelineGlobals.CachedFrameGrabbers.TryGetValue(fname, out fg))
                    {
                        fg = new FrameGrabber(fname);
                        TimelineGlobals.CachedFrameGrabbers.Add(fname, fg);
                    }
                }
                else
                {
                    fg = new FrameGrabber(fname);
                }

                // MediaLength is in seconds, so it is scaled to milliseconds for the compare: a 10
                // s clip accepts a SampleTime up to 10000 ms, and a 12 s SampleTime skips drawing
                // entirely.
                if (SampleTime.TotalMilliseconds <= fg.MediaLength * 1000)
                {
                    // Without a sample time the middle of the clip is used, e.g. 5 s for a 10 s
                    // clip; GetImageAtTime is given seconds, hence the division by 1000.
                    TimeSpan t = _UseSampleTime ? _SampleTime : TimeSpan.FromSeconds(fg.MediaLength / 2);
                    System.Drawing.Image image = fg.GetImageAtTime(t.TotalMilliseconds / 1000);

                    if (image != null)
                    {
                        // The caller's Graphics is shared, so its smoothing mode is saved here and
                        // restored after the base draw.
                        SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
                        graphics.SmoothingMode = SmoothingMode;
                        // Image is set only for the span of this draw so the base ImageShape.Draw
                        // paints this frame; the chroma key then changes that bitmap in place, and
                        // only for the green and blue key types.
                        Image = image;
                        if (_ChromaKey.ChromaType == ChromaKeyType.KeyGreen || _ChromaKey.ChromaType == ChromaKeyType.KeyBlue)
                        {
                            _ChromaKey.Render(Image as Bitmap);
                        }
                        // ApplyFilter receives the bitmap by reference and its result becomes the
                        // Image the base draws; a frame that is not a Bitmap reaches it as null.
                        if (Image != null)
                        {
                            Bitmap bmp = Image as Bitmap;

                            Image = _ImageFilterParams.ApplyFilter(ref bmp);
                        }
                        base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
                        // The shape holds no frame between draws: Image is cleared and the grabbed
                        // frame disposed, so code reading Image outside Draw sees null.
                        Image = null;
                        image.Dispose();
                        image = null;
                        graphics.SmoothingMode = oldSmoothingMode;
                    }
                }
                // Cached grabbers are left open because the global dictionary owns them; only the
                // one made for this call is disposed.
                if (!TimelineGlobals.PlayingSequentially)
                {
                    IDisposable disposableGrabber = fg as IDisposable;
                    if (disposableGrabber != null)
                        disposableGrabber.Dispose();
                }
            }
        }
        #region properties
        /// <summary>
        /// Saved and loaded with the shape but not read during drawing here.
        /// </summary>
        [Category("Text")]
        [Description("if it is not null then timeline will get text from input data record by the field name (use 'Add Field Text' command from context menu to add new MediaTextShape with autoupdating from the specified data field")]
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
        [Category("Text")]
        [Description("defines text outline")]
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
        [Category("Image")]
        [Description("shows/hides shape")]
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
        /// Exposes the base RotationAngle under another name in the Image category.
        /// </summary>
        [Category("Image")]
        [Description("shape rotation angle")]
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
        [Category("Image")]
        [Description("controls graphics quality")]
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
        [Category("Fill")]
        [Description("controls fill opacity")]
        public float FillOpacity
        {
            // Opacity maps to the brush colour's alpha: the getter divides it by 255, and the
            // setter rounds value×255, so 0.5 gives 128 (127.5 rounds to even). Values outside 0–1
            // yield an alpha outside 0–255, which Color.FromArgb rejects with an exception.
            get
            {
                return (float)this.BrushStyle.Color.A/255f;
            }
            set
            {
                this.BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255), this.BrushStyle.Color);
            }
        }
        /// <summary>
        /// Same mapping as FillOpacity, applied to the gradient's end colour.
        /// </summary>
        [Category("Fill")]
        [Description("controls fill top opacity")]
        public float FillOpacity2
        {
            get
            {
                return (float)this.BrushStyle.GradientParameters.ToColor.A/255f ;
            }
            set
            {
                this.BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(value * 255), this.BrushStyle.GradientParameters.ToColor);
            }
        }
        [Category("Fill")]
        [Description("controls fill base color")]
        public Color FillColor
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
        [Category("Fill")]
        [Description("controls fill top color")]
        public Color FillColor2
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
        [Category("Fill")]
        [Description("Controls fill style")]
        public Lorbefen.BrimeNia.Core.FillStyle FillStyle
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
        [Category("Stroke")]
        [Description("controls outline color")]
        public Color StrokeColor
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
        [Category("Stroke")]
        [Description("controls outline thickness")]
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
        [Category("Stroke")]
        [Description("controls outline style")]
        public Lorbefen.BrimeNia.Core.LineStyle StrokeStyle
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
        [Category("Stroke")]
        [Description("controls outline opacity")]
        public float StrokeOpacity
        {
            get
            {
                return (float)this.PenStyle.Color.A/255f;
            }
            set
            {
                this.PenStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(value * 255), this.PenStyle.Color);
            }
        }
        [Category("Fill")]
        [Description("controls fill gradient style")]
        public Lorbefen.BrimeNia.Core.GradientStyle FillGradientStyle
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
        [Category("Fill")]
        [Description("controls gradient direction")]
        public Lorbefen.BrimeNia.Core.LinearGradientDirection FillLinearGradientDirection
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
        [Category("Fill")]
        [Description("controls gradient origin")]
        public Lorbefen.BrimeNia.Core.RadialGradientPosition FillRadialGradientOrigin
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
        [Category("Text")]
        [Description("controls drop showdow parameters")]
        public TextDropShadow DropShadow
        {
            get
            {
                return _DropShadow;
            }
        }
        [Category("Text")]
        [Description("controls glow effect parameters")]
        public TextGlow Glow
        {
            get
            {
                return _Glow;
            }
        }
        #endregion properties
        /// <summary>
        /// Applies one alpha to the base Opacity, the fill, the gradient end, the pen, the drop
        /// shadow and both glow colours, keeping each colour's RGB; 0.25 gives alpha 64 (63.75
        /// rounded). Brush and pen are null-checked, while shadow and glow are always constructed
        /// with the shape.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            Opacity = opacity;
            if (this.BrushStyle!=null)
            {
                this.BrushStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255), this.BrushStyle.Color);
                this.BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(opacity * 255), this.BrushStyle.GradientParameters.ToColor);
            }
            if (this.PenStyle!=null)
            {
                this.PenStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255), this.PenStyle.Color);
            }
            
            DropShadow.Color = Color.FromArgb((int)Math.Round(opacity * 255), DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb((int)Math.Round(opacity * 255), Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb((int)Math.Round(opacity * 255), Glow.OutlineColor2);
        }
        /// <summary>
        /// Edge lengths of the drawn outline after rotation: width spans draw points 0 and 1 and
        /// height spans points 1 and 2, so DrawPoints needs at least three points.
        /// </summary>
        public double RotatedWidth
        {
            get
            {
                return Lorbefen.BrimeNia.Core.Globals.Dist2D(DrawPoints[0], DrawPoints[1]);                
            }
        }
        public double RotatedHeight
        {
            get
            {
                return Lorbefen.BrimeNia.Core.Globals.Dist2D(DrawPoints[1], DrawPoints[2]);
            }
        }


        #region live frames
        /// <summary>The position of this shape's decoder among the open video readers; -1 when it has none.</summary>
        public int Id { get; set; } = -1;

        /// <summary>The kind of content the paint hook gives the shape: frames for Image.</summary>
        public Lorbefen.BrimeNia.Core.Shapes Type { get; set; } = Lorbefen.BrimeNia.Core.Shapes.Image;

        /// <summary>The project time span in which the shape shows live frames.</summary>
        public TimeInterval Interval { get; } = new TimeInterval();

        /// <summary>Whether the copyright text is written over each live frame.</summary>
        public bool UseCopyright { get; set; }

        /// <summary>
        /// The text written over live frames when UseCopyright is true.
        /// </summary>
        public string CopyRightText { get; set; }

        /// <summary>
        /// Takes a live frame as the picture the shape shows, keyed with the shape's chroma key
        /// like the frames it decodes itself.
        /// </summary>
        public void RenderWarpTrasparentImage(Image frame)
        {
            // A frame that is not a Bitmap is still shown, just without keying. The key is applied
            // to the caller's frame in place, and the shape keeps that reference without disposing
            // it, unlike the frames Draw decodes itself.
            Bitmap bmp = frame as Bitmap;
            if (bmp != null && (_ChromaKey.ChromaType == ChromaKeyType.KeyGreen || _ChromaKey.ChromaType == ChromaKeyType.KeyBlue))
                _ChromaKey.Render(bmp);
            Image = frame;
        }

        /// <summary>Lays the shape out again after its picture changed.</summary>
        public void Invalidate()
        {
            // Meant to follow RenderWarpTrasparentImage: the frame is set first, then the base
            // bounds update runs again with a null argument.
            UpdateBounds(null);
        }
        #endregion live frames

        #endregion implementation
    }
}
