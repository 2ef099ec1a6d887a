/*
 * A timeline item holding a list of timed subtitles and one MediaTextExShape used to show them on
 * the video. Draw paints the item's strip on the timeline: a frame and dialog text for each
 * subtitle in the visible range, an icon, and a "Subtitles" label. BlendImageAtSampleTime finds
 * the subtitles active at a given time, then resizes and draws the shared text shape for each one.
 * The speech settings and SubtitleSelection are saved and loaded with the item, and in speech mode
 * nothing is drawn onto the frame.
 */
using System;
using System.Linq;
using Lorbefen.BrimeNia.Core;
using System.IO;
using System.Speech.AudioFormat;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.Shapes;
using System.Drawing;
using VideoTimeline.TracksCore;
using System.Reflection;

namespace VideoTimeline.TrackItems
{
    public class SubtitlesTrackItem : BaseTrackItem
    {
        private Subtitles _Subtitles = new Subtitles();
        /// <summary>
        /// One shape is shared by every subtitle; BlendImageAtSampleTime changes its text and size
        /// before each draw.
        /// </summary>
        private MediaTextExShape _TextShape = null;
        private SubtitleSelection _SubtitleSelection;
        private string _SpeechToken = null;
        private int _SpeechVolume = 100;
        private int _SamplesPerSecond = 44100;
        private AudioBitsPerSample _BitsPerSample = AudioBitsPerSample.Eight;
        private AudioChannel _Channel = AudioChannel.Stereo;

        protected override int GetTrackItemID()
        {
            return 11;
        }

        public SubtitlesTrackItem()
            : this(TimeSpan.Zero, TimeSpan.Zero, 1)
        {
        }

        public SubtitlesTrackItem(TimeSpan start, TimeSpan end, double height)
            : base(start, end, height)
        {
            // Every new item starts with a placeholder text shape, so saving or drawing never
            // finds it null.
            _TextShape = new MediaTextExShape();
            _TextShape.Text = "Sample Subtitles";
        }

        public MediaTextExShape TextShape
        {
            get
            {
                return _TextShape;
            }
            set
            {
                _TextShape = value;
            }
        }

        public SubtitleSelection SubtitleSelection
        {
            get
            {
                return _SubtitleSelection;
            }
            set
            {
                _SubtitleSelection = value;
            }
        }

        public Subtitles Subtitles
        {
            get
            {
                return _Subtitles;
            }
            set
            {
                _Subtitles = value;
            }
        }

        public string SpeechToken
        {
            get
            {
                return _SpeechToken;
            }
            set
            {
                _SpeechToken = value;
            }
        }

        public int SpeechVolume
        {
            get
            {
                return _SpeechVolume;
            }
            set
            {
                _SpeechVolume = value;
            }
        }

        public int SamplesPerSecond
        {
            get
            {
                return _SamplesPerSecond;
            }
            set
            {
                _SamplesPerSecond = value;
            }
        }

        public AudioBitsPerSample BitsPerSample
        {
            get
            {
                return _BitsPerSample;
            }
            set
            {
                _BitsPerSample = value;
            }
        }

        public AudioChannel Channel
        {
            get
            {
                return _Channel;
            }
            set
            {
                _Channel = value;
            }
        }

        /// <summary>
        /// Field order must match LoadFromStream exactly, and the text shape's own versioned block
        /// comes last. A null or empty speech token writes only a 0 flag byte.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            Int16 version = 100;
            writer.Write(version);
            _Subtitles.SaveToStream(writer);
            Byte touched = (!String.IsNullOrEmpty(_SpeechToken)) ? (Byte)1 : (Byte)0;
            writer.Write((Byte)touched);
            if (touched != 0)
                writer.Write((String)_SpeechToken);
            writer.Write((Int32)_SpeechVolume);
            writer.Write((Int32)_SamplesPerSecond);
            touched = ((Byte)_BitsPerSample);
            writer.Write((Byte)touched);
            touched = ((Byte)_Channel);
            writer.Write((Byte)touched);
            touched = ((Byte)_SubtitleSelection);
            writer.Write((Byte)touched);
            _TextShape.SaveToStream(writer);
        }

        /// <summary>
        /// The version is read but nothing depends on it, so every stream must have all the fields.
        /// A missing speech token loads as String.Empty, not null.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            Int16 version = reader.ReadInt16();
            _Subtitles.LoadFromStream(reader);
            _SpeechToken = (reader.ReadByte() != 0) ? (String)reader.ReadString() : String.Empty;
            _SpeechVolume = (Int32)reader.ReadInt32();
            _SamplesPerSecond = (Int32)reader.ReadInt32();
            _BitsPerSample = (AudioBitsPerSample)((Byte)reader.ReadByte());
            _Channel = (AudioChannel)((Byte)reader.ReadByte());
            _SubtitleSelection = (SubtitleSelection)reader.ReadByte();
            _TextShape.LoadFromStream(reader);
        }

        public override void Draw(VideoTimeline.TracksCore.Track track, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode mode)
        {
            // The item's pen and brush are overwritten from the preferences on every draw, so
            // changes made to them per item do not last.
            PenStyle.CopyFrom(TimelineGlobals.Preferences.SubtitlesBackgroundPenStyle);
            BrushStyle.CopyFrom(TimelineGlobals.Preferences.SubtitlesBackgroundBrushStyle);
            base.Draw(track, grapher, graphics, clipArea, mode);
            if (mode == ShapeDrawMode.Normal || mode == ShapeDrawMode.SelectionHighlight)
            {
                double xmin = this.Bounds.Xmin;
                // The item's X axis is in milliseconds, and subtitle times are relative to the
                // item's left edge. Example: Xmin = 5000 and a clip of 6000 to 9000 give a window
                // of 1000 to 4000 ms. A subtitle from 3500 to 4500 overlaps that window and is
                // drawn from X 8500 to 9500.
                TimeSpan start = TimeSpan.FromMilliseconds(clipArea.Xmin - xmin);
                TimeSpan end = TimeSpan.FromMilliseconds(clipArea.Xmax - xmin);
                var subs = _Subtitles.Where(s => s.Start <= end && start <= s.End);
                StringFormat sf = new StringFormat();
                using (System.Drawing.Brush brush = new SolidBrush(Color.Black))
                using (Pen pen = new Pen(Color.Black))
                using (Font font = new Font("Tahoma", 8, GraphicsUnit.Point))
                {
                    foreach (Subtitle subtitle in subs)
                    {
                        RectReal area = new RectReal(subtitle.Start.TotalMilliseconds + xmin, Bounds.Ymin, subtitle.End.TotalMilliseconds + xmin, Bounds.Ymax);
                        if (!clipArea.Overlaps(area))
                            continue;
                        Rectangle rect = grapher.RealToRect(area);
                        // The frame is inset 2 pixels top and bottom, and the text inside it
                        // another 2 on every side. The text is bottom-aligned and cut with an
                        // ellipsis.
                        rect.Inflate(0, -2);
                        graphics.DrawRectangle(pen, rect);
                        sf.Alignment = StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Far;
                        sf.Trimming = StringTrimming.EllipsisCharacter;
                        rect.Inflate(-2, -2);
                        graphics.DrawString(subtitle.Dialog, font, brush, rect, sf);
                    }
                }
                Rectangle r = grapher.RealToRect(Globals.ClipBoxToArea(this.Bounds, clipArea));
                // The icon is a square as tall as the visible part of the strip, narrowed when the
                // strip is narrower, then inset by 2 pixels.
                Rectangle image = new Rectangle(r.Left, r.Top, r.Height, r.Height);
                if (image.Width > r.Width)
                    image.Width = r.Width;
                image.Inflate(-2, -2);
                Assembly a = typeof(TracksSource).Assembly;
                // The embedded icon is read again on every draw; if the resource cannot be found,
                // no icon is drawn.
                Stream stream = a.GetManifestResourceStream("VideoTimeline.Resources.subtitle.png");
                if (stream != null)
                {
                    using (Bitmap vr = new Bitmap(stream))
                        graphics.DrawImage(vr, image);
                    stream.Close();
                }
                // Draw left arrow
                DrawLeftArrow(track, grapher, graphics, clipArea, mode);
                // The label starts 2 pixels past the icon and is drawn only if it starts inside
                // the visible strip. Its width is cut to the strip's right edge.
                int indent = image.Width;
                image = r;
                image.Offset(indent + 2, 0);
                string text = "Subtitles";
                if (image.Left < r.Right)
                {
                    using (System.Drawing.Brush brush = new SolidBrush(Color.Black))
                    using (Font font = new Font("Tahoma", 8, GraphicsUnit.Point))
                    {
                        SizeF vr = graphics.MeasureString(text, font);
                        if (image.Left + vr.Width > r.Right)
                            image.Width = r.Right - image.Left;
                        sf.Alignment = StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Far;
                        // The StringFormat is shared with the subtitle loop above; NoWrap is added
                        // only here, after that loop has finished.
                        sf.FormatFlags |= StringFormatFlags.NoWrap;
                        sf.Trimming = StringTrimming.EllipsisCharacter;
                        graphics.DrawString(text, font, brush, image, sf);
                    }
                }
            }
        }

        /// <summary>
        /// In Speech mode the subtitles are not drawn onto the frame at all.
        /// </summary>
        public override void BlendImageAtSampleTime(TracksSource source, TracksCore.Track track, int trackno, Grapher grapher, Graphics graphics, TimeSpan tsabs, BaseTrackItem overlap, bool forceFull, ref Bitmap bitmap)
        {
            if (_SubtitleSelection == VideoTimeline.TrackItems.SubtitleSelection.Speech)
                return;
            // Turns the absolute sample time into a time relative to the item start. Both ends are
            // inclusive, so a subtitle is active at its exact Start and End times.
            TimeSpan test = tsabs - TimeSpan.FromMilliseconds(Bounds.Xmin);
            var subs = _Subtitles.Where(s => test >= s.Start && test <= s.End);
            foreach (Subtitle subtitle in subs)
            {
                // The size is fitted to the new dialog before drawing. Overlapping subtitles are
                // drawn one after another through the same shape, at its anchor corner.
                _TextShape.AdjustSize(grapher, subtitle.Dialog);
                _TextShape.Text = subtitle.Dialog;
                _TextShape.Draw(grapher, ref bitmap, graphics, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Normal);
            }
        }
    }
}
