/*
 * Represents a still image placed on a timeline track. It paints itself in the timeline editor,
 * writes its settings to a binary stream and reads them back, and composites its picture onto a
 * rendered video frame for a given time. BlendImageAtSampleTime hands the instance's shape, zoom
 * mode, span and transition settings to the static DoBlendImageAtSampleTime. That method
 * temporarily stretches the shape to the full frame, then applies a start or end transition, a
 * cross-transition with an overlapping item, or a plain draw, and finally restores the shape's
 * geometry. A 32x32 BMP thumbnail kept as a byte buffer is shared by the Thumbnail property, Draw
 * and the stream methods. LoadFromStream must consume fields in exactly the order SaveToStream
 * writes them.
 */
using System;
using Lorbefen.BrimeNia.Core;
using System.Drawing;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using VideoTimeline.Transitions;
using VideoTimeline.TracksCore;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.TrackItems
{
    /// <summary>
    /// Holds one MediaImageShape plus separate transition settings for the item's beginning and
    /// end; the base class supplies the time span, bounds and drawing styles.
    /// </summary>
    public class ImageTrackItem : BaseTrackItem
    {
        #region members

        /// <summary>
        /// Created in the constructor with the file name, so it is non-null unless ImageShape is
        /// set to null later.
        /// </summary>
        private MediaImageShape _ImageShape;

        /// <summary>
        /// Both effects default to Fade, but the durations below start at zero, so neither Draw nor
        /// the blend code shows a transition until a duration is set.
        /// </summary>
        TransEffects _TransitionStart = TransEffects.Fade;
        TransEffects _TransitionEnd = TransEffects.Fade;
        TimeSpan _TransitionDurationStart = TimeSpan.Zero;
        TimeSpan _TransitionDurationEnd = TimeSpan.Zero;

        /// <summary>
        /// Chooses the branch taken in DoBlendImageAtSampleTime; ZoomFullVideoSize and
        /// StretchToFrame are the values that code tests.
        /// </summary>
        private ZoomMode _ZoomMode;

        /// <summary>
        /// These two flags are only carried through SaveToStream and LoadFromStream, and they are
        /// read back only from data whose version is 101 or higher.
        /// </summary>
        private bool _ApplyRandomTransitionAtStart;
        private bool _ApplyRandomTransitionAtEnd;

        /// <summary>
        /// BMP-encoded 32x32 thumbnail bytes, or null when there is no thumbnail; SaveToStream
        /// writes it with a length prefix.
        /// </summary>
        private byte[] _Buffer;

        #endregion

        #region constructors and initializers

        /// <summary>
        /// Constant identifier reported to the base class for this item type.
        /// </summary>
        protected override int GetTrackItemID()
        {
            return 1;
        }

        /// <summary>
        /// Defaults to an empty file name, a span from 0 to 1000 ms and a height of 1.
        /// </summary>
        public ImageTrackItem()
            : this(string.Empty, TimeSpan.FromMilliseconds(0), TimeSpan.FromMilliseconds(1000), 1)
        {

        }

        /// <summary>
        /// The base stores the span and height; the shape is created here because LoadFromStream,
        /// SaveToStream and the blend path dereference _ImageShape without a null check.
        /// </summary>
        public ImageTrackItem(string fileName, TimeSpan start, TimeSpan end, double height): base(start, end, height)
        {
            _ImageShape = new MediaImageShape();
            _ImageShape.ImageName = fileName;
        }

        #endregion

        #region properties

        /// <summary>
        /// The setter accepts null; after that FieldName reads as empty and ignores writes, while
        /// the stream and blend methods still need a non-null shape.
        /// </summary>
        public MediaImageShape ImageShape
        {
            get { return _ImageShape; }
            set { _ImageShape = value; }
        }

        /// <summary>
        /// Forwards to the shape and tolerates a null shape; Draw adds a small database icon when
        /// this value is non-empty.
        /// </summary>
        public string FieldName
        {
            get
            {
                return _ImageShape != null ? _ImageShape.FieldName : string.Empty;
            }
            set
            {
                if (_ImageShape == null)
                {
                    return;
                }
                _ImageShape.FieldName = value;
            }
        }

        /// <summary>
        /// When another image item starts inside this item's span, DoBlendImageAtSampleTime on the
        /// earlier item reads this value from the overlapping item to choose the cross-transition
        /// effect.
        /// </summary>
        public TransEffects TransitionStart
        {
            get { return _TransitionStart; }
            set { _TransitionStart = value; }
        }

        public TransEffects TransitionEnd
        {
            get { return _TransitionEnd; }
            set { _TransitionEnd = value; }
        }

        /// <summary>
        /// Draw adds TotalMilliseconds directly to Bounds.Xmin, so the dashed ramp's width is in
        /// the same units as the bounds' x-coordinates.
        /// </summary>
        public TimeSpan TransitionDurationStart
        {
            get { return _TransitionDurationStart; }
            set { _TransitionDurationStart = value; }
        }

        public TimeSpan TransitionDurationEnd
        {
            get { return _TransitionDurationEnd; }
            set { _TransitionDurationEnd = value; }
        }

         /// <summary>
         /// In DoBlendImageAtSampleTime, if bounds are non-empty, forceFull is false and the mode
         /// is neither ZoomFullVideoSize nor StretchToFrame, nothing is drawn.
         /// </summary>
         public ZoomMode ZoomMode
        {
            get { return _ZoomMode; }
            set { _ZoomMode = value; }
        }
    
        /// <summary>
        /// Persisted with the item, but only from stream version 101 onward.
        /// </summary>
        public bool ApplyRandomTransitionAtStart
        {
            get
            { return _ApplyRandomTransitionAtStart; }
            set
            { _ApplyRandomTransitionAtStart = value; }
        }

        public bool ApplyRandomTransitionAtEnd
        {
            get
            { return _ApplyRandomTransitionAtEnd; }
            set
            { _ApplyRandomTransitionAtEnd = value; }
        }

        /// <summary>
        /// The getter decodes a new Image on every call, so each caller owns the result and must
        /// dispose it, as Draw does. The setter keeps no reference to the value it is given.
        /// </summary>
        public Image Thumbnail
        {
            get
            {
                Image im = null;
                // A null or zero-length buffer yields null, and Draw then falls back to an
                // embedded icon.
                if (_Buffer != null && _Buffer.Length > 0)
                {
                    using (MemoryStream ms = new MemoryStream(_Buffer))
                    {
                        im = Image.FromStream(ms);
                    }
                }
                return im;
            }
            set
            {
                // Clearing the buffer makes SaveToStream write a length of 0, which LoadFromStream
                // reads back as null.
                if (value == null)
                {
                    _Buffer = null;
                    return;
                }
                // The source is scaled into 32x32 regardless of its aspect ratio; for example, a
                // 64x32 image is squeezed to half its width.
                Image im = new Bitmap(32, 32);
                using (Graphics g = Graphics.FromImage(im))
                {
                    g.DrawImage(value, new Rectangle(0, 0, 32, 32));
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    // Storing encoded bytes rather than the Bitmap lets SaveToStream write the
                    // thumbnail as a plain length-prefixed block.
                    im.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    _Buffer = ms.ToArray();
                }
                // Only the temporary bitmap is disposed; the caller keeps ownership of the value
                // that was passed in.
                im.Dispose();
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Paints the item in the timeline. The base background is always drawn. In DrawFull and
        /// DrawObject modes it then adds an icon, the base left arrow, the file name, and dashed
        /// ramps for the start and end transitions.
        /// </summary>
        public override void Draw(VideoTimeline.TracksCore.Track track
            , Lorbefen.BrimeNia.Core.Grapher grapher
            , System.Drawing.Graphics graphics
            , Lorbefen.BrimeNia.Core.RectReal clipArea
            , Lorbefen.BrimeNia.Core.ShapeDrawMode mode
            )
        {
            // The preference styles are copied before base.Draw so the background uses the image
            // colours, and every repaint picks up changed preferences.
            PenStyle.CopyFrom(TimelineGlobals.Preferences.ImageBackgroundPenStyle);
            BrushStyle.CopyFrom(TimelineGlobals.Preferences.ImageBackgroundBrushStyle);
            base.Draw(track, grapher, graphics, clipArea, mode);
            if (mode == ShapeDrawMode.DrawFull ||
                mode == ShapeDrawMode.DrawObject)
            {
                // Only the horizontal extent is clipped to the visible area; restoring Ymin and
                // Ymax keeps the icon size tied to the item's full height.
                RectReal CurrentBounds = Globals.ClipBoxToArea(Bounds, clipArea);
                CurrentBounds.Ymin = Bounds.Ymin;
                CurrentBounds.Ymax = Bounds.Ymax;
                Rectangle clip = grapher.RealToRect(CurrentBounds);
                // Square icon box as tall as the item, narrowed to the visible width, with a 2 px
                // margin. Example: a clip of 100x40 gives a 40x40 box that becomes 36x36; a clip
                // of 30x40 gives 30x40, which becomes 26x36.
                Rectangle rc = new Rectangle(clip.Left, clip.Top, clip.Height, clip.Height);
                if (rc.Width > clip.Width) rc.Width = clip.Width;
                rc.Inflate(-2, -2);
                Stream stTn;
                Assembly assm;
                // Thumbnail returns a freshly decoded image, which this method disposes after
                // drawing.
                Image im = this.Thumbnail;
                try
                {
                    // With no thumbnail, the embedded image.png from the assembly that contains
                    // TracksSource is used as a generic icon.
                    if (im == null)
                    {
                        assm = typeof(TracksSource).Assembly;
                        stTn = assm.GetManifestResourceStream("VideoTimeline.Resources.image.png");
                        if (stTn != null)
                        {
                            im = new Bitmap(stTn);
                            stTn.Close();
                            stTn.Dispose();
                        }
                    }
                }
                catch
                {
                    // Any failure while loading the fallback leaves im null, so the outlined
                    // placeholder rectangle is drawn instead.
                    if (im != null)
                    {
                        im.Dispose();
                        im = null;
                    }
                }

                if (im != null)
                {
                    graphics.DrawImage(im, rc);
                    // Moves the box right by the icon's pixel width plus 2, then releases the icon
                    // so im can be reused for the database marker.
                    rc.Offset(im.Width + 2, 0);
                    im.Dispose();
                    im = null;
                    // A non-empty FieldName adds the database.png resource at half the box size;
                    // for example, a 36x36 box gives an 18x18 marker.
                    if (!string.IsNullOrEmpty(this.FieldName))
                    {
                        assm = typeof(TracksSource).Assembly;
                        stTn = assm.GetManifestResourceStream("VideoTimeline.Resources.database.png");
                        if (stTn != null)
                        {
                            im = new Bitmap(stTn);
                            stTn.Close();
                            stTn.Dispose();
                            rc.Width = rc.Width / 2;
                            rc.Height = rc.Height / 2;
                            graphics.DrawImage(im, rc);
                            im.Dispose();
                            im = null;
                        }
                    }
                }
                else
                {
                    // Without any icon, a black outline marks where the icon would be.
                    using (Pen pn = new Pen(Color.Black))
                    {
                        graphics.DrawRectangle(pn, rc);
                    }
                }
                base.DrawLeftArrow(track, grapher, graphics, clipArea, mode);
                // Only the file name is shown, without its directory.
                string text = Path.GetFileName(this.ImageShape.ImageName);
                // The text box is the clip moved right by the last icon box width plus 2. Example:
                // for a clip from 0 to 100 and a width of 36, the text starts at 38.
                int offset = rc.Width;
                rc = clip;
                rc.Offset(offset + 2, 0);
                // Text is skipped entirely when the icon already fills the visible width.
                if (rc.Left < clip.Right)
                {
                    using (Brush br = new SolidBrush(Color.Black))
                    {
                        using (Font ft = new Font("Tahoma", 8, GraphicsUnit.Point))
                        {
                            SizeF sz = graphics.MeasureString(text, ft);
                            // The width is trimmed so the text never passes the clip's right edge.
                            // Example: text starting at 38 and measuring 80 would end at 118, so
                            // the width becomes 62 and the ellipsis trims the rest.
                            if (rc.Left + sz.Width > clip.Right) rc.Width = clip.Right - rc.Left;
                            StringFormat sf = new StringFormat();
                            sf.Alignment = StringAlignment.Near;
                            // A single line aligned to the bottom-left, trimmed with an ellipsis
                            // instead of wrapping.
                            sf.LineAlignment = StringAlignment.Far;
                            sf.FormatFlags |= StringFormatFlags.NoWrap;
                            sf.Trimming = StringTrimming.EllipsisCharacter;
                            graphics.DrawString(text, ft, br, rc, sf);
                        }
                    }
                }
                bool skip;
                TrackItemStorageEnumerator enm;
                TrackItemStorage st;
                BaseTrackItem item;
                // The transition markers need the track so they can check the other items on it.
                if (track != null)
                {
                    // The start ramp is omitted when any enabled, non-deleted item ends strictly
                    // inside this item's span. This is the same rule the blend code uses to skip
                    // the start transition. The item itself never matches, because the comparison
                    // with its own TrackEnd is strict.
                    if (TransitionDurationStart != TimeSpan.Zero)
                    {
                        skip = false;
                        enm = track.GetTrackItemStorageEnumerator();
                        // The using block disposes the enumerator even when the loop breaks early.
                        using (enm)
                        {
                            foreach (TrackItemStorage st_0 in enm)
                            {
                                st = st_0;
                                if (st.IsDeleted) continue;
                                item = st.LoadTrackItem() as BaseTrackItem;
                                if (item == null) continue;
                                if (!item.Enabled) continue;
                                if (item.TrackEnd > this.TrackStart && item.TrackEnd < this.TrackEnd)
                                {
                                    skip = true;
                                    break;
                                }
                            }
                        }
                        if (!skip)
                        {
                            PointReal[] pts = new PointReal[2];
                            // The diagonal runs from a third of the way down the left edge to the
                            // bottom, one duration further right. Example: with Xmin 1000, Ymin 0,
                            // height 30 and 500 ms, it goes from (1000,10) to (1500,30).
                            pts[0] = new PointReal(this.Bounds.Xmin, this.Bounds.Ymin + this.Bounds.Height/3);
                            pts[1] = new PointReal(this.Bounds.Xmin + this.TransitionDurationStart.TotalMilliseconds, this.Bounds.Ymax);
                            VideoTimeline.TrackItems.PolylineTrackItem item0 = new VideoTimeline.TrackItems.PolylineTrackItem(pts);
                            item0.PenStyle.Style = (LineStyle)eLineStyle.eDash;
                            item0.PenStyle.Color = Color.Black;
                            item0.PenStyle.Thickness = 0;
                            item0.Draw(track, grapher, graphics, clipArea, mode);
                        }
                    }
                    // The end ramp is omitted when any enabled, non-deleted item starts strictly
                    // inside this span. The item itself fails the strict TrackStart comparison.
                    if (TransitionDurationEnd != TimeSpan.Zero)
                    {
                        skip = false;
                        enm = track.GetTrackItemStorageEnumerator();
                        using (enm)
                        {
                            foreach (TrackItemStorage st_0 in enm)
                            {
                                st = st_0;
                                if (st.IsDeleted) continue;
                                item = st.LoadTrackItem() as BaseTrackItem;
                                if (item == null) continue;
                                if (!item.Enabled) continue;
                                if (item.TrackStart > this.TrackStart && item.TrackStart < this.TrackEnd)
                                {
                                    skip = true;
                                    break;
                                }
                            }
                        }
                        if (!skip)
                        {
                            PointReal[] pts = new PointReal[2];
                            // This mirrors the start ramp: it runs from the right edge leftwards
                            // by the end duration.
                            pts[0] = new PointReal(this.Bounds.Xmax, this.Bounds.Ymin + this.Bounds.Height/3);
                            pts[1] = new PointReal(this.Bounds.Xmax - this.TransitionDurationEnd.TotalMilliseconds, this.Bounds.Ymax);
                            VideoTimeline.TrackItems.PolylineTrackItem item0 = new VideoTimeline.TrackItems.PolylineTrackItem(pts);
                            item0.PenStyle.Style = (LineStyle)eLineStyle.eDash;
                            item0.PenStyle.Color = Color.Black;
                            item0.PenStyle.Thickness = 0;
                            item0.Draw(track, grapher, graphics, clipArea, mode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the fields in the order SaveToStream writes them: version, shape, two effect
        /// bytes, two millisecond doubles, zoom byte, length-prefixed thumbnail, field-name slot,
        /// and then the two random flags when present.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // The version decides whether the two random-transition flags follow. Data below
            // version 101 leaves them at their current values.
            short version = reader.ReadInt16();
            this._ImageShape.LoadFromStream(reader);
            this._TransitionStart = (TransEffects)reader.ReadByte();
            this._TransitionEnd = (TransEffects)reader.ReadByte();

            this._TransitionDurationStart = TimeSpan.FromMilliseconds(reader.ReadDouble());
            this._TransitionDurationEnd = TimeSpan.FromMilliseconds(reader.ReadDouble());
            _ZoomMode = (ZoomMode)reader.ReadByte();
            Int32 bfLen = reader.ReadInt32();
            // A length of zero or less gives a null buffer, matching the 0 the writer emits for a
            // missing thumbnail.
            _Buffer = bfLen > 0 ? reader.ReadBytes(bfLen) : null;
            // The presence byte and optional string are consumed so that the fields after them
            // stay aligned in the stream.
            var fieldName = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
            if (version >= 101)
            {
                this._ApplyRandomTransitionAtStart = reader.ReadByte() != 0;
                this._ApplyRandomTransitionAtEnd = reader.ReadByte() != 0;
            }
        }

        /// <summary>
        /// Must stay in step with LoadFromStream. The version is always written as 101, so data
        /// written here always includes the random-transition flags.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            Int16 version = 101;
            writer.Write(version);
            this._ImageShape.SaveToStream(writer);
            byte bTmp = (byte)this._TransitionStart;
            writer.Write(bTmp);
            bTmp = (byte)this._TransitionEnd;
            writer.Write(bTmp);
            // Durations are written as fractional milliseconds; for example, 1.5 s is stored as
            // 1500.0.
            writer.Write(this._TransitionDurationStart.TotalMilliseconds);
            writer.Write(this._TransitionDurationEnd.TotalMilliseconds);
            bTmp = (byte)this._ZoomMode;
            writer.Write(bTmp);
            // Null and empty buffers both write a length of 0 and no bytes, and both load back as
            // null.
            Int32 bfLen = _Buffer != null ? _Buffer.Length : 0;
            writer.Write(bfLen);
            if (bfLen > 0)
                writer.Write(_Buffer);
            var fieldName = string.Empty;
            // The presence byte is 1 only for a non-empty string, and the string follows only
            // then; with the empty local value, 0 is written and nothing follows.
            bTmp = (byte)(!string.IsNullOrEmpty(fieldName) ? 1 : 0);
            writer.Write(bTmp);
            if (bTmp != 0) writer.Write(fieldName);
            // The booleans are stored as 0 or 1 bytes, which the loader turns back into bools by
            // testing for non-zero.
            bTmp = (byte)(this._ApplyRandomTransitionAtStart ? 1 : 0);
            writer.Write(bTmp);
            bTmp = (byte)(this._ApplyRandomTransitionAtEnd ? 1 : 0);
            writer.Write(bTmp);
        }

        /// <summary>
        /// The sample time is not used, because a still image looks the same throughout. A cached
        /// shape image is returned with dispose false, so the caller must not dispose it. Otherwise
        /// the preferences load the image by name and set the dispose flag.
        /// </summary>
        public override Image GetImageAtSampleTime(TimeSpan tsrel, out bool dispose)
        {
            dispose = false;
            Image im = _ImageShape.Image != null ? _ImageShape.Image : Globals.Preferences.GetImage(_ImageShape.ImageName, out dispose);
            return im;
        }

        /// <summary>
        /// Renders one frame of an image onto bitmap at absolute time tsabs. All settings arrive as
        /// parameters, and trackItem may also be a VideoTrackItem, so the work is not tied to this
        /// instance's fields.
        /// </summary>
        public static void DoBlendImageAtSampleTime(TracksSource source
            , Track track
            , int trackno
            , Grapher grapher
            , Graphics graphics
            , BaseTrackItem trackItem
            , MediaImageShape imageShape
            , ZoomMode frameUsage
            , TimeSpan trackStart
            , TimeSpan trackEnd
            , TimeSpan tsabs
            , BaseTrackItem overlap
            , bool forceFull
            , ref System.Drawing.Bitmap bitmap
            , TransEffects transitionStart
            , TransEffects transitionEnd
            , TimeSpan transitionDurationStart
            , TimeSpan transitionDurationEnd
            )
        {
            // The full-frame path runs when forced, when the shape has no bounds of its own, or
            // when the zoom mode is ZoomFullVideoSize with real bounds.
            if (forceFull || 
                !imageShape.Bounds.IsEmpty() && frameUsage == ZoomMode.ZoomFullVideoSize ||
                 imageShape.Bounds.IsEmpty()
                )
            {
                RectReal rcSave = imageShape.Bounds;
                PointReal ptSave1 = imageShape.Points[0];
                PointReal ptSave2 = imageShape.Points[1];
                double angleSave = imageShape.RotateAngle;
                imageShape.Points.BeginUpdate();
                imageShape.Points[0] = new PointReal(0, 0);
                imageShape.Points[1] = new PointReal(source.Width, source.Height);
                imageShape.Points.EndUpdate();
                imageShape.RotateAngle = 0;
                imageShape.UpdateBounds(grapher);
                // imDispose records whether the preferences handed over ownership of a lazily
                // loaded image, so it can be disposed and cleared at the end.
                bool imDispose = false;
                if (imageShape.Image == null)
                {
                    imageShape.Image = Globals.Preferences.GetImage(imageShape.ImageName, out imDispose);
                }
                Image imageMask = null;
                bool imMaskDispose = false;
                Image imageSave = null;
                // Builds a zoomed frame. The image is first stretched to the frame; then the area
                // that the saved bounds cover is scaled up to fill the frame over the background
                // colour. Example: in a 640x480 source, a 320x240 region at (160,120) is enlarged
                // twice.
                if (!forceFull && !rcSave.IsEmpty() && frameUsage == ZoomMode.ZoomFullVideoSize)
                {
                    imageMask = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    using (Graphics gt = Graphics.FromImage(imageMask))
                    {
                        gt.Clear(source.BackColor);
                        Rectangle rcClip = grapher.RealToRect(rcSave);
                        using (Image imCopy = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                        {
                            using (Graphics gm = Graphics.FromImage(imCopy))
                            {
                                gm.DrawImage(imageShape.Image, new Rectangle(0, 0, source.Width, source.Height));
                            }
                            gt.DrawImage(imCopy, new Rectangle(0, 0, source.Width, source.Height), rcClip, GraphicsUnit.Pixel);
                        }
                    }
                    imMaskDispose = true;
                    imageSave = imageShape.Image;
                    imageShape.Image = imageMask;
                }

                // Without an overlapping image or video item, this item's own start and end
                // transitions apply; otherwise the frame is crossed over into the overlapping
                // item.
                if (overlap == null ||
                    overlap != null &&
                    !(overlap is ImageTrackItem) &&
                    !(overlap is VideoTrackItem))
                {
                    bool applied = false;
                    // The start window is open at both ends. Example: with a start of 10 s and 1 s
                    // duration, 10.5 s qualifies, but exactly 10 s or 11 s does not.
                    if (imageShape.Image != null &&
                        transitionStart != TransEffects.None && transitionDurationStart != TimeSpan.Zero &&
                        tsabs > trackStart && tsabs < trackStart + transitionDurationStart)
                    {
                        // This uses the same rule as Draw: the start transition is skipped when an
                        // enabled item ends strictly inside this span.
                        TrackItemStorageEnumerator enm = track.GetTrackItemStorageEnumerator();
                        bool skip2 = false;
                        foreach (TrackItemStorage st in enm)
                        {
                            TrackItemStorage st0 = st;
                            if (st0.IsDeleted) continue;
                            BaseTrackItem item = st0.LoadTrackItem() as BaseTrackItem;
                            if (item == null) continue;
                            if (!item.Enabled) continue;
                            if (item.TrackEnd > trackStart && item.TrackEnd < trackEnd)
                            {
                                skip2 = true;
                                break;
                            }
                        }
                        if (!skip2)
                        {
                            applied = true;
                            Image imFilterSave = imageShape.Image;
                            if (imageShape.Image != null)
                            {
                                // Only a Bitmap image is filtered, and only through a clone, so
                                // the original stays untouched. If the filter returns a different
                                // object, the clone is disposed.
                                Bitmap bm = imageShape.Image is Bitmap ? (Bitmap)imageShape.Image.Clone() : null;
                                if (trackItem is ImageTrackItem && bm != null)
                                {
                                    imageShape.Image = (Image)imageShape.ImageFilterParams.ApplyFilter(ref bm);
                                }
                                else if (trackItem is VideoTrackItem && bm != null)
                                {
                                    imageShape.Image = (Image)imageShape.ImageFilterParams.ApplyFilter(ref bm);
                                }
                                if (bm != null && bm != imageShape.Image)
                                {
                                    bm.Dispose();
                                }
                            }
                            // The transition goes from a blank frame in the background colour to a
                            // copy of the current frame with the image drawn over it. The result
                            // is written into bitmap, and the elapsed time since the item's start
                            // sets its progress.
                            using (Image imChange = new Bitmap(source.Width, source.Height, source.VideoPixelFormat))
                            {
                                using (Graphics gg = Graphics.FromImage(imChange))
                                {
                                    gg.Clear(source.BackColor);
                                }
                                using (Image br = bitmap.Clone() as Image)
                                {
                                    using (Graphics gb = Graphics.FromImage(br))
                                    {
                                        gb.DrawImage(imageShape.Image,
                                            new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                            new Rectangle(0, 0, imageShape.Image.Width, imageShape.Image.Height),
                                            GraphicsUnit.Pixel);
                                    }
                                    using (Image brm = new Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                                    {
                                        using (Graphics gm = Graphics.FromImage(brm))
                                        {
                                            gm.DrawImage(br,
                                                new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                                new Rectangle(0, 0, br.Width, br.Height),
                                                GraphicsUnit.Pixel);
                                            VideoTimeline.Transitions.ImageTransitionEffects t = new VideoTimeline.Transitions.ImageTransitionEffects(
                                                transitionStart,
                                                imChange,
                                                brm,
                                                bitmap,
                                                20,
                                                transitionDurationStart,
                                                source.FrameRate
                                                );
                                            // Example: an item starting at 10 s rendered at 10.25
                                            // s is advanced 0.25 s into its transition.
                                            t.Update(tsabs - trackItem.TrackStart);
                                            t.Dispose();
                                        }
                                    }
                                }
                            }
                            // The filtered copy is disposed and the unfiltered image restored, so
                            // later frames filter from the original again.
                            if (imageShape.Image != imFilterSave)
                            {
                                if (imageShape.Image != null) imageShape.Image.Dispose();
                                imageShape.Image = imFilterSave;
                            }
                        }
                    }
                    // The end window is closed at both ends. Example: with an end of 20 s and 2 s
                    // duration, any time from 18 s to 20 s qualifies. On a short item both windows
                    // can match, and the start transition runs first.
                    if (imageShape.Image != null &&
                        transitionEnd != TransEffects.None && transitionDurationEnd != TimeSpan.Zero &&
                        tsabs >= trackEnd - transitionDurationEnd && tsabs <= trackEnd)
                    {
                        TrackItemStorageEnumerator enm = track.GetTrackItemStorageEnumerator();
                        bool skip2 = false;
                        foreach (TrackItemStorage st in enm)
                        {
                            TrackItemStorage st0 = st;
                            if (st0.IsDeleted) continue;
                            BaseTrackItem item = st0.LoadTrackItem() as BaseTrackItem;
                            if (item == null) continue;
                            if (!item.Enabled) continue;
                            // The end transition is skipped when an enabled item starts strictly
                            // inside this span, matching the end-ramp rule in Draw.
                            if (item.TrackStart > trackStart && item.TrackStart < trackEnd)
                            {
                                skip2 = true;
                                break;
                            }
                        }
                        if (!skip2)
                        {
                            applied = true;
                            Image imFilterSave = imageShape.Image;
                            if (imageShape.Image != null)
                            {
                                Bitmap bm = imageShape.Image is Bitmap ? (Bitmap)imageShape.Image.Clone() : null;
                                if (trackItem is ImageTrackItem && bm != null)
                                {
                                    imageShape.Image = (Image)imageShape.ImageFilterParams.ApplyFilter(ref bm);
                                }
                                else if (trackItem is VideoTrackItem && bm != null)
                                {
                                    imageShape.Image = (Image)imageShape.ImageFilterParams.ApplyFilter(ref bm);
                                }
                                if (bm != null && bm != imageShape.Image)
                                {
                                    bm.Dispose();
                                }
                            }
                            // Unlike the start case, the image is drawn alone, without the
                            // existing frame, and the transition runs from it to a blank
                            // background-coloured frame.
                            using (Image brm = new Bitmap(source.Width, source.Height, source.VideoPixelFormat))
                            {
                                using (Graphics gm = Graphics.FromImage(brm))
                                {
                                    gm.DrawImage(imageShape.Image,
                                        new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                        new Rectangle(0, 0, imageShape.Image.Width, imageShape.Image.Height),
                                        GraphicsUnit.Pixel);

                                }
                                using (Image imChange = new Bitmap(source.Width, source.Height, source.VideoPixelFormat))
                                {
                                    using (Graphics gr = Graphics.FromImage(imChange))
                                    {
                                        gr.Clear(source.BackColor);

                                        VideoTimeline.Transitions.ImageTransitionEffects t = new VideoTimeline.Transitions.ImageTransitionEffects(
                                            transitionEnd,
                                            brm,
                                            imChange,
                                            bitmap,
                                            20,
                                            transitionDurationEnd,
                                            source.FrameRate
                                            );
                                        // Progress counts from the start of the end window.
                                        // Example: with an end of 20 s and 2 s duration, a frame
                                        // at 19 s is 1 s in.
                                        t.Update(tsabs - (trackEnd - transitionDurationEnd));
                                        t.Dispose();
                                    }
                                }
                            }
                            if (imageShape.Image != imFilterSave)
                            {
                                if (imageShape.Image != null) imageShape.Image.Dispose();
                                imageShape.Image = imFilterSave;
                            }
                        }
                    }
                    // When neither transition ran, the shape is drawn normally over the frame.
                    if (!applied)
                    {
                        imageShape.Draw(grapher, ref bitmap, graphics, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.DrawFull);
                    }
                }
                else
                {
                    // The effect comes from the overlapping item's start transition. With None,
                    // the overlap's frame simply covers the whole bitmap.
                    TransEffects effect = TransEffects.None;
                    if (overlap is ImageTrackItem)
                    {
                        effect = ((ImageTrackItem)overlap).TransitionStart;
                    }
                    else if (overlap is VideoTrackItem)
                    {
                        effect = ((VideoTrackItem)overlap).TransitionStart;
                    }
                    bool disp;
                    Image imPrew = overlap.GetImageAtSampleTime(tsabs - overlap.TrackStart, out disp);
                    if (imPrew != null)
                    {
                        if (effect == TransEffects.None)
                        {
                            graphics.DrawImage(imPrew, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                        }
                        else
                        {
                            using (Image imCur = bitmap.Clone() as Image)
                            {
                                using (Graphics g = Graphics.FromImage(imCur))
                                {
                                    if (imageShape.Image != null)
                                    {
                                        g.DrawImage(imageShape.Image,
                                            new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                            new Rectangle(0, 0, imageShape.Image.Width, imageShape.Image.Height),
                                            GraphicsUnit.Pixel);
                                    }
                                }
                                using (Image imCurM = new Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                                {
                                    using (Graphics gm = Graphics.FromImage(imCurM))
                                    {
                                        gm.DrawImage(imPrew,
                                            new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                            new Rectangle(0, 0, imPrew.Width, imPrew.Height),
                                            GraphicsUnit.Pixel);
                                        // The transition goes from this item's image over the
                                        // current frame to the overlap's frame, lasting the length
                                        // of the overlap. Example: this item ends at 20 s and the
                                        // overlap starts at 18 s, so the duration is 2 s, and 19 s
                                        // is halfway.
                                        VideoTimeline.Transitions.ImageTransitionEffects t = new VideoTimeline.Transitions.ImageTransitionEffects(
                                            effect,
                                            imCur,
                                            imCurM,
                                            bitmap,
                                            20,
                                            trackItem.TrackEnd - overlap.TrackStart,
                                            source.FrameRate
                                            );
                                        t.Update(tsabs - overlap.TrackStart);
                                        t.Dispose();
                                    }
                                }
                            }
                        }
                        // The overlap's frame is disposed only when GetImageAtSampleTime reported
                        // that ownership passed to the caller.
                        if (disp)
                        {
                            imPrew.Dispose();
                            imPrew = null;
                        }
                    }
                }
                // The original image is restored before the mask is disposed, so the shape never
                // points at a disposed mask.
                if (imMaskDispose)
                {
                    imageShape.Image = imageSave;
                    imageMask.Dispose();
                    imageMask = null;
                }
                // This runs after the mask restore, so when both apply, the preference-loaded
                // image is disposed and not the mask.
                if (imDispose)
                {
                    imageShape.Image.Dispose();
                    imageShape.Image = null;
                }
                // Restores the saved points and rotation, then recomputes the bounds from them.
                imageShape.Points.BeginUpdate();
                imageShape.Points[0] = ptSave1;
                imageShape.Points[1] = ptSave2;
                imageShape.Points.EndUpdate();
                imageShape.RotateAngle = angleSave;
                imageShape.UpdateBounds();
            }
            else if (frameUsage == ZoomMode.StretchToFrame)
            {
                // With StretchToFrame and real bounds, the shape is drawn at its own position and
                // size, with no resizing or transitions.
                imageShape.Draw(grapher, ref bitmap, graphics, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.DrawFull);
            }
        }

        /// <summary>
        /// Passes this item's state to the shared routine. Because trackStart here equals
        /// TrackStart, the start-transition progress calculated inside that routine uses the same
        /// origin.
        /// </summary>
        public override void BlendImageAtSampleTime(TracksSource source
            , Track track
            , int trackno
            , Grapher grapher
            , Graphics graphics
            , TimeSpan tsabs
            , BaseTrackItem overlap
            , bool forceFull
            , ref System.Drawing.Bitmap bitmap)
        {
            DoBlendImageAtSampleTime(source
                , track
                , trackno
                , grapher
                , graphics
                , this
                , _ImageShape
                , _ZoomMode
                , this.TrackStart
                , this.TrackEnd
                , tsabs
                , overlap
                , forceFull
                , ref bitmap
                , _TransitionStart
                , _TransitionEnd
                , _TransitionDurationStart
                , _TransitionDurationEnd
                );
        }
        #endregion
    }
}
