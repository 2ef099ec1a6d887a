/*
 * A timeline item backed by a media file: it keeps per-item transition, speed, reverse, source
 * offset, zoom and audio/video settings, and draws itself on its track as a small thumbnail
 * followed by the file name. It saves and loads these settings in a versioned binary layout. At
 * render time, BlendImageAtSampleTime turns the absolute time into a position inside the source,
 * and GetImageAtSampleTime resolves the file path, maps that position through speed and reverse,
 * and grabs a frame. The frame is chroma-keyed if needed, passed to ImageTrackItem's shared
 * blending routine together with the transition settings, then disposed.
 */
using System;
using System.Linq;
using System.Drawing;
using Lorbefen.BrimeNia.Core;
using System.IO;
using VideoTimeline.TracksCore;
using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.Transitions;
using VideoTimeline.Engine;
using VideoTimeline.ImageFilter;

namespace VideoTimeline.TrackItems
{
    public class VideoTrackItem : BaseTrackItem
    {
        TransEffects _TransitionStart = TransEffects.Fade;
        TransEffects _TransitionEnd = TransEffects.Fade;

        TimeSpan _TransitionDurationStart = TimeSpan.Zero;
        TimeSpan _TransitionDurationEnd = TimeSpan.Zero;

        /// <summary>
        /// 1.0 plays at normal rate; GetImageAtSampleTime treats zero or negative values the same
        /// as 1.0.
        /// </summary>
        double _SpeedFactor = 1.0;

        VideoAudioSelection _VideoAudioSelection = VideoAudioSelection.Both;

        bool _Reverse;
        /// <summary>
        /// Offset into the source added to the item-relative time; e.g. an item starting at 10 s
        /// with a 2 s cut shows source second 5 at absolute second 13.
        /// </summary>
        TimeSpan _CutFromStart = TimeSpan.FromMilliseconds(0);
        ZoomMode _ZoomMode;

        string _FileName;
        bool _ApplyRandomTransitionAtStart;
        bool _ApplyRandomTransitionAtEnd;
        /// <summary>
        /// The thumbnail is kept as encoded BMP bytes rather than an Image so it can be written to
        /// the stream as-is; null means no thumbnail.
        /// </summary>
        byte[] _Buffer;

        public VideoTrackItem() : this(string.Empty, TimeSpan.FromMilliseconds(0), TimeSpan.FromMilliseconds(1000), 1.0)
        {
        }

        public VideoTrackItem(string fileName, TimeSpan start, TimeSpan end, double height): base(start, end, height)
        {
            // The shape must exist before any load or blend, since LoadFromStream and
            // BlendImageAtSampleTime use it without a null check.
            _ImageShape = new MediaImageShape();
            FileName = fileName;
        }

        protected override int GetTrackItemID()
        {
            return 3;
        }

        public TransEffects TransitionStart { get { return _TransitionStart; } set { _TransitionStart = value; } }
        public TransEffects TransitionEnd { get { return _TransitionEnd; } set { _TransitionEnd = value; } }

        public TimeSpan TransitionDurationStart { get { return _TransitionDurationStart; } set { _TransitionDurationStart = value; } }
        public TimeSpan TransitionDurationEnd { get { return _TransitionDurationEnd; } set { _TransitionDurationEnd = value; } }

        public double SpeedFactor { get { return _SpeedFactor; } set { _SpeedFactor = value; } }

        public bool Reverse { get { return _Reverse; } set { _Reverse = value; } }
        public ZoomMode ZoomMode { get { return _ZoomMode; } set { _ZoomMode = value; } }

        public VideoAudioSelection VideoAudioSelection { get { return _VideoAudioSelection; } set { _VideoAudioSelection = value; } }

        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
            }
        }

        MediaImageShape _ImageShape;
        public MediaImageShape ImageShape { get { return _ImageShape; } set { _ImageShape = value; } }


        public TimeSpan CutFromStart
        {
            get { return _CutFromStart; }
            set { _CutFromStart = value;}
        }

        public bool ApplyRandomTransitionAtStart { get { return _ApplyRandomTransitionAtStart; } set { _ApplyRandomTransitionAtStart = value; } }
        public bool ApplyRandomTransitionAtEnd { get { return _ApplyRandomTransitionAtEnd; } set { _ApplyRandomTransitionAtEnd = value; } }

        public Image Thumbnail
        {
            get
            {
                // Each read decodes a new Bitmap that the caller owns and must dispose, as Draw
                // does. Copying into a new Bitmap lets the memory stream close, because an image
                // from Image.FromStream needs its stream to stay open.
                Image imgret = null;
                if (_Buffer != null)
                {
                    using (MemoryStream mstream = new MemoryStream(_Buffer))
                    using (Image src = Image.FromStream(mstream))
                    {
                        imgret = new Bitmap(src);
                    }
                }
                return imgret;
            }
            set
            {
                if (value == null)
                    _Buffer = null;
                else
                {
                    // Any input is squeezed to 32x32 without keeping the aspect ratio; the passed
                    // image is not disposed and stays the caller's.
                    Image img1 = new Bitmap(32, 32);
                    using (Graphics fGr = Graphics.FromImage(img1))
                        fGr.DrawImage(value, new Rectangle(0, 0, 32, 32));

                    using (MemoryStream mstream = new MemoryStream())
                    {
                        img1.Save(mstream, System.Drawing.Imaging.ImageFormat.Bmp);
                        _Buffer = mstream.ToArray();
                    }
                    img1.Dispose();
                }
            }
        }

        public override void Draw(Track track, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode mode)
        {
            // Styles are re-copied from preferences on every draw, so changed preferences show up
            // on the next repaint.
            PenStyle.CopyFrom(TimelineGlobals.Preferences.VideoBackgroundPenStyle);
            BrushStyle.CopyFrom(TimelineGlobals.Preferences.VideoBackgroundBrushStyle);

            base.Draw(track, grapher, graphics, clipArea, mode);

            // The thumbnail and name are drawn only in these two modes; other modes get just the
            // base drawing.
            if (mode == ShapeDrawMode.Full || mode == ShapeDrawMode.ExportAvi)
            {
                // The icon square's side equals the visible height, capped at the visible width,
                // then shrunk by 2 px on each side; e.g. a 200x40 area gives a 36x36 square, and a
                // 20x40 area gives 16x36.
                Rectangle sqarea = grapher.RealToRect(Globals.ClipBoxToArea(this.Bounds, clipArea));
                Rectangle square = new Rectangle(sqarea.Left, sqarea.Top, sqarea.Height, sqarea.Height);
                if (square.Width > sqarea.Width)
                    square.Width = sqarea.Width;
                square.Inflate(-2, -2);

                // Same fallback as GetImageAtSampleTime: with no directory or no file at that
                // path, look for the bare file name under MediaPath. Here the result only supplies
                // the displayed name.
                string dir = Path.GetDirectoryName(_FileName);
                string path;
                if (string.IsNullOrEmpty(dir) || !File.Exists(_FileName))
                    path = Path.Combine(TimelineGlobals.Preferences.MediaPath, Path.GetFileName(_FileName));
                else
                    path = _FileName;

                Image img = Thumbnail;
                try
                {
                    if (img == null)
                    {
                        // Without a stored thumbnail, an embedded icon is used, copied into a new
                        // Bitmap so the resource stream can be closed.
                        System.Reflection.Assembly asm = typeof(TracksSource).Assembly;
                        Stream s = asm.GetManifestResourceStream("VideoTimeline.Resources.movie.png");
                        if (s != null)
                        {
                            using (Bitmap src = new Bitmap(s))
                                img = new Bitmap(src);
                            s.Close();
                        }
                    }
                    // Because the arrow is drawn inside the try, an exception there also discards
                    // the image, so a plain black rectangle is drawn instead.
                    DrawLeftArrow(track, grapher, graphics, clipArea, mode);
                }
                catch { if (img != null) { img.Dispose(); img = null; } }

                if (img != null)
                {
                    graphics.DrawImage(img, square);
                    img.Dispose();
                    img = null;
                }
                else
                    using (Pen pen = new Pen(Color.Black))
                        graphics.DrawRectangle(pen, square);

                // The name starts 2 px to the right of the square; e.g. a 36 px square puts the
                // text at the area's left plus 38, with its width trimmed to end at the area's
                // right edge.
                if (!string.IsNullOrEmpty(_FileName))
                {
                    string str = System.IO.Path.GetFileName(path);
                    int po = square.Width;
                    square = sqarea;
                    square.Offset(po + 2, 0);
                    if (square.Left < sqarea.Right)
                        using (Brush br = new SolidBrush(Color.Black))
                            using (Font font = new Font("Tahoma", 8, GraphicsUnit.Point))
                            {
                                SizeF size = graphics.MeasureString(str, font);
                                if (square.Left + size.Width > sqarea.Right)
                                    square.Width = sqarea.Right - square.Left;

                                // Bottom-aligned, single-line text, cut with an ellipsis when it
                                // does not fit.
                                StringFormat format = new StringFormat();
                                format.Alignment = StringAlignment.Near;
                                format.LineAlignment = StringAlignment.Far;
                                format.FormatFlags |= StringFormatFlags.NoWrap;
                                format.Trimming = StringTrimming.EllipsisCharacter;
                                graphics.DrawString(str, font, br, square, format);
                            }
                }
            }
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            // Version 101 adds speed and reverse; version 102 adds the random-transition flags.
            // For older versions those fields keep whatever values the object already had.
            Int16 ver = reader.ReadInt16();

            // A flag byte says whether a name string follows; 0 gives an empty name.
            _FileName = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
            _ImageShape.LoadFromStream(reader);

            _TransitionStart = (TransEffects)reader.ReadByte();
            _TransitionEnd = (TransEffects)reader.ReadByte();

            // Durations and the cut offset are stored as millisecond doubles, so TotalMilliseconds
            // round-trips through FromMilliseconds.
            _TransitionDurationStart = TimeSpan.FromMilliseconds(reader.ReadDouble());
            _TransitionDurationEnd = TimeSpan.FromMilliseconds(reader.ReadDouble());

            _ZoomMode = (ZoomMode)reader.ReadByte();
            _CutFromStart = TimeSpan.FromMilliseconds(reader.ReadDouble());
            _VideoAudioSelection = (VideoAudioSelection)reader.ReadByte();

            // The thumbnail is length-prefixed; a length of 0 or less loads as no thumbnail.
            int lness = reader.ReadInt32();
            _Buffer = lness > 0 ? reader.ReadBytes(lness) : null;

            if (ver >= 101)
            {
                _SpeedFactor = reader.ReadDouble();
                _Reverse = reader.ReadByte() != 0;
            }

            if (ver >= 102)
            {
                _ApplyRandomTransitionAtStart = reader.ReadByte() != 0;
                _ApplyRandomTransitionAtEnd = reader.ReadByte() != 0;
            }
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            // This method always writes version 102 with every field. The write order must match
            // LoadFromStream exactly, or later fields are read from the wrong bytes.
            Int16 ver = 102;
            writer.Write(ver);

            byte data = !string.IsNullOrEmpty(_FileName) ? (byte)1 : (byte)0;
            writer.Write(data);
            if (data != 0)
                writer.Write(_FileName);

            _ImageShape.SaveToStream(writer);

            data = (byte)_TransitionStart;
            writer.Write(data);
            data = (byte)_TransitionEnd;
            writer.Write(data);

            writer.Write(_TransitionDurationStart.TotalMilliseconds);
            writer.Write(_TransitionDurationEnd.TotalMilliseconds);

            data = (byte)_ZoomMode;
            writer.Write(data);
            writer.Write(_CutFromStart.TotalMilliseconds);
            data = (byte)_VideoAudioSelection;
            writer.Write(data);

            int lness = _Buffer != null ? _Buffer.Length : 0;
            writer.Write(lness);
            if (lness > 0)
                writer.Write(_Buffer);

            writer.Write(_SpeedFactor);
            data = _Reverse ? (byte)1 : (byte)0;
            writer.Write(data);
            data = _ApplyRandomTransitionAtStart ? (byte)1 : (byte)0;
            writer.Write(data);
            data = _ApplyRandomTransitionAtEnd ? (byte)1 : (byte)0;
            writer.Write(data);            
        }

        public override Image GetImageAtSampleTime(TimeSpan tsrel, out bool dispose)
        {
            // Audio-only items contribute no picture; dispose is false because nothing is
            // returned.
            if (_VideoAudioSelection == VideoAudioSelection.AudioOnly)
            {
                dispose = false;
                return null;
            }

            string path;
            string pdir = Path.GetDirectoryName(_FileName);
            if (string.IsNullOrEmpty(pdir) || !File.Exists(_FileName))
                path = Path.Combine(TimelineGlobals.Preferences.MediaPath, Path.GetFileName(_FileName));
            else
                path = _FileName;

            if (File.Exists(path))
            {
                FrameGrabber fgrab;
                // During sequential playback, grabbers are kept in a global cache keyed by the
                // resolved path and are not released here. Otherwise each call owns its grabber
                // and must release it on every exit path.
                bool ownGrab = !TimelineGlobals.PlayingSequentially;
                // Grabbers are cached by path only during sequential playback. Otherwise a new
                // grabber is created on every call and released after use.
                if (!ownGrab)
                {
                    if (!TimelineGlobals.CachedFrameGrabbers.TryGetValue(path, out fgrab))
                    {
                        fgrab = new FrameGrabber(path);
                        TimelineGlobals.CachedFrameGrabbers.Add(path, fgrab);
                    }
                }
                else
                {
                    fgrab = new FrameGrabber(path);
                }

                // A position past the media's length yields no frame; an owned grabber is released
                // first.
                if (tsrel.TotalSeconds > fgrab.MediaLength)
                {
                    if (ownGrab)
                        ReleaseGrabber(fgrab);
                    dispose = false;
                    return null;
                }

                Image img = null;

                // calc pos
                double ol;
                // The speed scales the source position; e.g. 4 s into the item at speed 2 reads
                // source second 8, and at speed 0.5 it reads source second 2.
                if (_SpeedFactor == 1.0 || _SpeedFactor <= 0)
                    ol = tsrel.TotalSeconds;
                else
                    ol = tsrel.TotalSeconds * _SpeedFactor;

                // Reverse counts from the end; e.g. in 10 s of media, position 3 becomes 7. A
                // scaled position beyond the length is passed on unchanged.
                if (_Reverse)
                {
                    if (ol <= fgrab.MediaLength)
                    {
                        ol = fgrab.MediaLength - ol;
                    }
                }

                img = fgrab.GetImageAtTime(ol);
                if (ownGrab)
                    ReleaseGrabber(fgrab);

                // Keying is applied in place on the grabbed bitmap, only for the blue and green
                // key types.
                if (_ImageShape.ChromaKey.ChromaType == ChromaKeyType.KeyBlue || _ImageShape.ChromaKey.ChromaType == ChromaKeyType.KeyGreen)
                    _ImageShape.ChromaKey.Render(img as Bitmap);

                // A returned frame is always a fresh image owned by the caller, so dispose is true
                // whenever it is non-null.
                dispose = (img != null);
                return img;
            }

            dispose = false;
            return null;
        }

        private static void ReleaseGrabber(FrameGrabber grab)
        {
            // Casting through object lets this compile whatever FrameGrabber's declared interfaces
            // are; the grabber is disposed only if it implements IDisposable.
            IDisposable d = (object)grab as IDisposable;
            if (d != null)
                d.Dispose();
        }

        public override void BlendImageAtSampleTime(TracksSource source, Track track, int trackno, Grapher grapher, Graphics graphics, TimeSpan tsabs, BaseTrackItem overlap, bool forceFull, ref Bitmap bitmap)
        {
            bool dispose;
            // The source time is CutFromStart plus the time since TrackStart; e.g. a track start
            // of 10 s, a cut of 1 s and tsabs of 12 s request source second 3.
            _ImageShape.Image = GetImageAtSampleTime(CutFromStart + (tsabs - TrackStart), out dispose);
            if (_ImageShape.Image != null)
            {
                // The blending, zoom and start/end transitions are delegated to ImageTrackItem's
                // shared routine, so video and still items blend the same way.
                ImageTrackItem.DoBlendImageAtSampleTime(source, track, trackno, grapher, graphics, this, _ImageShape, _ZoomMode, TrackStart,
                    TrackEnd, tsabs, overlap, forceFull, ref bitmap, _TransitionStart, _TransitionEnd, _TransitionDurationStart, _TransitionDurationEnd);
                // The frame is freed and cleared right after blending, so the shape does not keep
                // a disposed or stale image into the next sample.
                if (dispose)
                {
                    _ImageShape.Image.Dispose();
                    _ImageShape.Image = null;
                }
            }
        }
    }
}
