/*
 * Represents an audio clip on the timeline, holding its file name, URL, field name, volume,
 * fade-in and fade-out fractions and start cut. It serializes these after the base item's data in
 * a versioned binary layout. It draws the clip as a styled box with a music icon, its elided name
 * and a five-point volume envelope between two dotted guide lines. GetVolumePeaks builds that
 * envelope from the stored volume and fades, and SetVolumePeaks reads an edited envelope back into
 * them. Both use the same band: a fifth of the track height in from the top.
 */
using System;
using System.IO;
using VideoTimeline.Engine;
using Lorbefen.BrimeNia.Core;
using System.Drawing;

namespace VideoTimeline.TrackItems
{
    public class AudioTrackItem: BaseTrackItem
    {
        protected override int GetTrackItemID()
        {
            return (4);
        }

        /// <summary>
        /// Gives an item with an empty file name spanning 0 to 1000 ms at height 1.0.
        /// </summary>
        public AudioTrackItem()
            : this(string.Empty, TimeSpan.FromMilliseconds(0), TimeSpan.FromMilliseconds(1000), 1.0)
        {
        }


        private string _FileName;
        private string _AudioUrl;
        private string _FieldName;

        /// <summary>
        /// Full volume with no fades until set; the two fade values are fractions of the item's
        /// width, so 0.25 means a quarter of it.
        /// </summary>
        private float _Volume = 1.0f;
        private double _FadeInPercent = 0.0;
        private double _FadeOutPercent = 0.0;
        private TimeSpan _CutFromStart = TimeSpan.FromMilliseconds(0);

        public AudioTrackItem(string fileName, TimeSpan start, TimeSpan end, double height)
            : base(start, end, height)
        {
            // Goes through the property rather than the field so Name is set from the path as
            // well.
            FileName = fileName;
        }

        public string FileName
        {
            get { return (_FileName);}
            set
            {
                _FileName = value;
                // Keeps only the last path segment as the display name, e.g. "C:\music\song.mp3"
                // gives "song.mp3".
                Name = System.IO.Path.GetFileName(_FileName);
            }
        }

        public string AudioUrl
        {
            get
            {
                return _AudioUrl;
            }
            set
            {
                _AudioUrl = value;
            }
        }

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
        public float Volume
        {
            get {return (_Volume);}
            set { _Volume = value; }
        }
        public double FadeInPercent
        {
            get {return (_FadeInPercent);}
            set { _FadeInPercent = value; }
        }
        public double FadeOutPercent
        {
            get {return (_FadeOutPercent);}
            set { _FadeOutPercent = value; }
        }
        public TimeSpan CutFromStart
        {
            get {return (_CutFromStart);}
            set { _CutFromStart = value; }
        }

        /// <summary>
        /// Reads fields in exactly the order SaveToStream writes them, after the base class data.
        /// Each string is preceded by a flag byte, and a zero flag yields string.Empty.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            short version = reader.ReadInt16();
            _FileName = (reader.ReadByte() != 0 ? reader.ReadString() : string.Empty);
            _Volume = reader.ReadSingle();
            // The cut is stored as a double count of milliseconds.
            _CutFromStart = TimeSpan.FromMilliseconds(reader.ReadDouble());
            _FadeInPercent = reader.ReadDouble();
            _FadeOutPercent = reader.ReadDouble();

            _FieldName = (reader.ReadByte() != 0 ? reader.ReadString() : string.Empty);

            // AudioUrl is present only in streams of version 101 or later; older streams leave the
            // field unchanged.
            if (version > 100)
            {
                _AudioUrl = (reader.ReadByte() != 0 ? reader.ReadString() : string.Empty);
            }
        }

        /// <summary>
        /// Any change here must be mirrored in LoadFromStream, and a new field should come with a
        /// higher version number.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short version = 101;
            writer.Write(version);
            // Null and empty both write a zero flag with no string, so both come back as
            // string.Empty.
            byte isnotempty = (!string.IsNullOrEmpty(_FileName) ? (byte)1 : (byte)0);
            writer.Write(isnotempty);
            if (isnotempty != 0)
                writer.Write(_FileName);

            writer.Write(_Volume);
            writer.Write(_CutFromStart.TotalMilliseconds);
            writer.Write(_FadeInPercent);
            writer.Write(_FadeOutPercent);

            isnotempty = (!string.IsNullOrEmpty(_FieldName) ? (byte)1 : (byte)0);
            writer.Write(isnotempty);
            if (isnotempty != 0)
                writer.Write(_FieldName);

            isnotempty = (!string.IsNullOrEmpty(_AudioUrl) ? (byte)1 : (byte)0);
            writer.Write(isnotempty);
            if (isnotempty != 0)
                writer.Write(_AudioUrl);
        }

        public override void Draw(VideoTimeline.TracksCore.Track track, Lorbefen.BrimeNia.Core.Grapher grapher, 
            System.Drawing.Graphics graphics, Lorbefen.BrimeNia.Core.RectReal clipArea, Lorbefen.BrimeNia.Core.ShapeDrawMode mode)
        {
            // Copies the audio preference styles onto this item before the base draw uses them for
            // the background box.
            PenStyle.CopyFrom(TimelineGlobals.Preferences.AudioBackgroundPenStyle);
            BrushStyle.CopyFrom(TimelineGlobals.Preferences.AudioBackgroundBrushStyle);

            base.Draw(track, grapher, graphics, clipArea, mode);
            if (mode == Lorbefen.BrimeNia.Core.ShapeDrawMode.Normal ||
                mode == Lorbefen.BrimeNia.Core.ShapeDrawMode.Selected)
            {
                // Makes a square icon box whose side is the visible height, capped at the width
                // and inset 2 px per side; a 200x30 rectangle gives a 26x26 icon at its top-left
                // plus 2 px.
                System.Drawing.Rectangle r = grapher.RealToRect(Globals.ClipBoxToArea(Bounds, clipArea));
                System.Drawing.Rectangle r1 = new Rectangle(r.Left, r.Top, r.Height, r.Height);
                if (r1.Width > r.Width)
                    r1.Width = r.Width;
                r1.Inflate(-2, -2);
                System.Reflection.Assembly assembly = typeof(TracksSource).Assembly;
                using (System.IO.Stream stream = assembly.GetManifestResourceStream("VideoTimeline.Resources.Music.png"))
                {
                    // If the resource is missing, no icon is drawn, but the text still leaves room
                    // for it.
                    if (stream != null)
                    {
                        using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(stream))
                        {
                            graphics.DrawImage(bmp, r1);
                        }
                        stream.Close();
                    }
                }
                DrawLeftArrow(track, grapher, graphics, clipArea, mode);
                // The inset icon width (26 in the example) plus 2 px becomes the text's left
                // offset.
                int leftrightpad = r1.Width;
                r1 = r;
                string name = this.Name;
                r1.Offset(leftrightpad + 2, 0); // box that is enough to hold with white space.
                // now what fits in r?
                if (r1.Left < r.Right)
                {
                    using (System.Drawing.Brush textbrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
                    {
                        using (System.Drawing.Font font = new System.Drawing.Font("Tahoma", 8, System.Drawing.GraphicsUnit.Point))
                        {
                            System.Drawing.SizeF szstr = graphics.MeasureString(name, font);
                            // The offset box still has the full width and so overruns r on the
                            // right. It is cut back only when the measured name would overflow,
                            // and the ellipsis trimming handles the rest.
                            if (r1.Left + szstr.Width > r.Right)
                                r1.Width = r.Right - r1.Left;
                            System.Drawing.StringFormat format = new System.Drawing.StringFormat();
                            format.Alignment = System.Drawing.StringAlignment.Near;
                            // Far line alignment puts the name at the bottom of the box, on one
                            // line.
                            format.LineAlignment = System.Drawing.StringAlignment.Far;
                            format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;
                            format.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
                            graphics.DrawString(name, font, textbrush, r1, format);
                        }
                    }
                }
            }

            // The envelope and guides are drawn in every mode, not only in Normal or Selected.
            if (track != null)
            {
                double miny;
                double maxy;
                PolylineTrackItem vol = GetVolumePeaks(track, out miny, out maxy);
                vol.PenStyle.Style = LineStyle.Solid;
                vol.PenStyle.Color = System.Drawing.Color.FromArgb(124, 124, 124);
                vol.PenStyle.Thickness = 2;
                vol.Draw(track, grapher, graphics, clipArea, mode);

                // With a track height of 50 the tick is 10, so the guides sit 10 units inside the
                // top and bottom of the background track.
                double tickHeight = track.Tracks.TracksSource.TrackHeight / 5.0;
                TrackControl tracks = track.Tracks.TracksSource.TrackControl;
                BackgroundTrack back = tracks.GetBackgroundTrack(track);
                PolylineTrackItem pl = new PolylineTrackItem(new PointReal(Bounds.Xmin, back.Bounds.Ymin + tickHeight),
                    new PointReal(Bounds.Xmax, back.Bounds.Ymin + tickHeight));
                pl.PenStyle.Style = LineStyle.Dashed;
                pl.PenStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                pl.PenStyle.Color = Color.Gray;
                pl.PenStyle.Thickness = 0;
                pl.Draw(track, grapher, graphics, clipArea, mode);

                // Reuses the same polyline for the second guide by replacing its two end points.
                pl.Points[0] = new PointReal(Bounds.Xmin, back.Bounds.Ymax - tickHeight);
                pl.Points[1] = new PointReal(Bounds.Xmax, back.Bounds.Ymax - tickHeight);
                pl.Draw(track, grapher, graphics, clipArea, mode);

                if (mode == ShapeDrawMode.Selected)
                {
                    // Draw the envelope nodes as in edit mode
                    Color origNodePenColor = TimelineGlobals.Preferences.ControlPointsPenColor;
                    // These colours are global preferences, so they are swapped only for this call
                    // and restored right after, leaving the drawing of other items unchanged.
                    TimelineGlobals.Preferences.ControlPointsPenColor = Color.FromArgb(124, 124, 124);
                    Color origNodeStartColor = TimelineGlobals.Preferences.ControlPointNodeStartFillColor;
                    TimelineGlobals.Preferences.ControlPointNodeStartFillColor = Color.FromArgb(124, 124, 124);
                    Color origNodeEndColor = TimelineGlobals.Preferences.ControlPointNodeEndFillColor;
                    TimelineGlobals.Preferences.ControlPointNodeEndFillColor = Color.FromArgb(171, 171, 171);

                    vol.DrawControlPoints(false, grapher, graphics, clipArea, false, true, 
                        vol.PenStyle.Color, Color.Transparent);

                    TimelineGlobals.Preferences.ControlPointsPenColor = origNodePenColor;
                    TimelineGlobals.Preferences.ControlPointNodeStartFillColor = origNodeStartColor;
                    TimelineGlobals.Preferences.ControlPointNodeEndFillColor = origNodeEndColor;
                }
            }
        }

        /// <summary>
        /// Inverts GetVolumePeaks and expects its point layout: point 1 marks the end of the
        /// fade-in and sets the volume height, and point 3 marks the start of the fade-out.
        /// </summary>
        public void SetVolumePeaks(VideoTimeline.TracksCore.Track track, PolylineTrackItem peaks)
        {
            TrackControl tracks = track.Tracks.TracksSource.TrackControl;
            BackgroundTrack back = tracks.GetBackgroundTrack(track);

            double tickHeight = tracks.TracksSource.TrackHeight / 5.0;

            // With Xmin 100, width 200 and point 1 at x 150, the fade-in is (150-100)/200 = 0.25;
            // neither fade fraction is clamped.
            _FadeInPercent = (peaks.Points[1].X - Bounds.Xmin) / Bounds.Width;
            _FadeOutPercent = (Bounds.Xmax - peaks.Points[3].X) / Bounds.Width;
            // Height above the lower guide over three ticks, clamped to 0..1; with Ymin 0, tick 10
            // and y 25 this gives (25-10)/30 = 0.5.
            _Volume = (float)Math.Max(0.0, Math.Min(1.0, (float)((peaks.Points[1].Y - (back.Bounds.Ymin + tickHeight)) / (tickHeight * 3))));
        }

        /// <summary>
        /// Builds the envelope as five points: baseline start, fade-in end, middle, fade-out start
        /// and baseline end. The three inner points sit at baseline + 3 ticks x volume, so y grows
        /// with volume. miny and maxy report the guide band.
        /// </summary>
        public PolylineTrackItem GetVolumePeaks(VideoTimeline.TracksCore.Track track, out double miny, out double maxy)
        {
            TrackControl tracks = track.Tracks.TracksSource.TrackControl;
            BackgroundTrack back = tracks.GetBackgroundTrack(track);

            PolylineTrackItem pl = new PolylineTrackItem(5);

            double tickHeight = tracks.TracksSource.TrackHeight / 5.0;

            pl.Points.Add(new PointReal(Bounds.Xmin,back.Bounds.Ymin + tickHeight));
            double fadeInX = Bounds.Width * _FadeInPercent;
            double fadeOutX = Bounds.Width * _FadeOutPercent;
            // With width 200, fade-in 0.25 and fade-out 0.1, fadeInX is 50, fadeOutX is 20 and
            // rest is 130. At Xmin 100 this places the inner points at x 150, 215 and 280.
            double rest = (Bounds.Width - fadeInX - fadeOutX);
            pl.Points.Add(new PointReal(Bounds.Xmin + fadeInX, back.Bounds.Ymin + tickHeight + (tickHeight * 3) * _Volume));
            pl.Points.Add(new PointReal(Bounds.Xmin + fadeInX + rest / 2, back.Bounds.Ymin + tickHeight + (tickHeight * 3) * _Volume));
            pl.Points.Add(new PointReal(Bounds.Xmin + fadeInX + rest, back.Bounds.Ymin + tickHeight + (tickHeight * 3) * _Volume));
            pl.Points.Add(new PointReal(Bounds.Xmax, back.Bounds.Ymin + tickHeight));
            miny = back.Bounds.Ymin + tickHeight;
            maxy = back.Bounds.Ymax - tickHeight;
            return (pl);
        }

        /// <summary>
        /// Leaves the bitmap untouched, so this item adds nothing when frames are blended.
        /// </summary>
        public override void BlendImageAtSampleTime(TracksSource source, VideoTimeline.TracksCore.Track track, 
            int trackno, Grapher grapher, Graphics graphics, TimeSpan tsabs, BaseTrackItem overlap, bool forceFull, ref Bitmap bitmap)
        {
        }
    }
}
