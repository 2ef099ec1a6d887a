/*
 * A timeline track item that holds text to be spoken along with a voice token, a volume and an
 * output audio format. It saves these in a versioned binary layout after the base item's data and
 * reads them back in the same order. It draws itself as the base box in the preference colours,
 * with a voice icon, an arrow and a single line of text.
 */
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms.Forms;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using VideoTimeline.Engine;
using VideoTimeline.TracksCore;
using VideoTimeline.Encoders;

namespace VideoTimeline.TrackItems
{
    public class TextToSpeechTrackItem : BaseTrackItem
    {
        private string _Text = null;
        private string _BindingText = null;
        private string _SpeechToken = null;
        private int _SpeechVolume = 100;
        /// <summary>
        /// Default output format is 44100 samples per second, 8 bits per sample, stereo; the two
        /// enum settings are saved as single bytes.
        /// </summary>
        private int _SamplesPerSecond = 44100;
        private System.Speech.AudioFormat.AudioBitsPerSample _BitsPerSample = System.Speech.AudioFormat.AudioBitsPerSample.Eight;
        private System.Speech.AudioFormat.AudioChannel _Channel = System.Speech.AudioFormat.AudioChannel.Stereo;
    
        protected override int GetTrackItemID()
        {
            return 9;
        }

        /// <summary>
        /// Creates an item with empty text that spans 0 to 1000 ms at height 1.0.
        /// </summary>
        public TextToSpeechTrackItem()
            : this(string.Empty, TimeSpan.FromMilliseconds(0), TimeSpan.FromMilliseconds(1000), 1.0)
        {
        }

        public TextToSpeechTrackItem(string text, TimeSpan start, TimeSpan end, double height)
            : base(start, end, height)
        {
            _Text = text;
        }


        public string Text { get { return _Text; } set { _Text = value; } }
        public string BindingText { get { return _BindingText; } set { _BindingText = value; } }
        public string SpeechToken { get { return _SpeechToken; } set { _SpeechToken = value; } }
        public int SpeechVolume { get { return _SpeechVolume; } set { _SpeechVolume = value; } }




        public int SamplesPerSecond { get { return _SamplesPerSecond; } set { _SamplesPerSecond = value; } }
        public System.Speech.AudioFormat.AudioBitsPerSample BitsPerSample { get { return _BitsPerSample; } set { _BitsPerSample = value; } }
        public System.Speech.AudioFormat.AudioChannel Channel { get { return _Channel; } set { _Channel = value; } }

        /// <summary>
        /// The field order must match LoadFromStream exactly. Each optional string is preceded by a
        /// flag byte, so both null and empty are written as flag 0 with no string and read back as
        /// string.Empty.
        /// </summary>
        public override void SaveToStream(System.IO.BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short version = (short)101;
            writer.Write(version);
            byte flag = (!String.IsNullOrEmpty(_Text)) ? (byte)1 : (byte)0;
            writer.Write(flag);
            if (flag != 0) writer.Write(_Text);
            flag = (!String.IsNullOrEmpty(_SpeechToken)) ? (byte)1 : (byte)0;
            writer.Write(flag);
            if (flag != 0) writer.Write(_SpeechToken);

            writer.Write(_SpeechVolume);



            writer.Write(_SamplesPerSecond);
            // Casting to byte stores only the low byte of the enum value, which LoadFromStream
            // casts back.
            flag = (byte)_BitsPerSample;
            writer.Write(flag);
            flag = (byte)_Channel;
            writer.Write(flag);
            // BindingText is written last so that streams stamped version 100, which end after the
            // channel byte, stay readable.
            flag = (!String.IsNullOrEmpty(_BindingText)) ? (byte)1 : (byte)0;
            writer.Write(flag);
            if (flag != 0) writer.Write(_BindingText);

        }

        public override void LoadFromStream(System.IO.BinaryReader reader)
        {
            base.LoadFromStream(reader);

            // The version is read before any field but is only checked for the trailing
            // BindingText.
            short version = reader.ReadInt16();
            _Text = (reader.ReadByte() != 0) ? Text = reader.ReadString() : string.Empty;
            _SpeechToken = (reader.ReadByte() != 0) ? SpeechToken = reader.ReadString() : string.Empty;

            _SpeechVolume = reader.ReadInt32();

            _SamplesPerSecond = reader.ReadInt32();
            _BitsPerSample = (System.Speech.AudioFormat.AudioBitsPerSample)reader.ReadByte();
            _Channel = (System.Speech.AudioFormat.AudioChannel)reader.ReadByte();
            // For version 100 data the binding text is not read and keeps whatever value the item
            // already had.
            if (version > 100)
            {
                _BindingText = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            }

        }

        public override void Draw(VideoTimeline.TracksCore.Track track, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode mode)
        {
            // Copying the preference styles before the base call makes the base background use the
            // text-to-speech pen and brush.
            this.PenStyle.CopyFrom(TimelineGlobals.Preferences.Text2SpeechBackgroundPenStyle);
            this.BrushStyle.CopyFrom(TimelineGlobals.Preferences.Text2SpeechBackgroundBrushStyle);

            base.Draw(track, grapher, graphics, clipArea, mode);

            if (mode == Lorbefen.BrimeNia.Core.ShapeDrawMode.Normal || mode == Lorbefen.BrimeNia.Core.ShapeDrawMode.Select)
            {
                // The item bounds are clipped to the visible area and converted to pixels. The
                // icon is then a square as tall as that rectangle, capped at its width and shrunk
                // by 2 px on each side. For example, a 100x20 rectangle gives a 16x16 icon at
                // (Left+2, Top+2).
                System.Drawing.Rectangle r = grapher.RealToRect(Lorbefen.BrimeNia.Core.Globals.ClipBoxToArea(this.Bounds, clipArea));
                Rectangle imageRect = new Rectangle(r.Left, r.Top, r.Height, r.Height);
                if (imageRect.Width > r.Width) imageRect.Width = r.Width;
                imageRect.Inflate(-2, -2);

                System.Reflection.Assembly mya_assembly = typeof(VideoTimeline.TracksSource).Assembly;

                // The icon is loaded from an embedded resource on every draw; if the resource is
                // absent, the icon is simply skipped.
                System.IO.Stream myStream = mya_assembly.GetManifestResourceStream("VideoTimeline.Resources.voice.png");

                if (myStream != null)
                {
                    using (Bitmap img = new Bitmap(myStream))
                    {
                        graphics.DrawImage(img, imageRect);
                    }
                    myStream.Close();
                }

                DrawLeftArrow(track, grapher, graphics, clipArea, mode);

                // Text starts after the shrunk icon width plus 2 px. With the 16 px icon, the text
                // begins 18 px right of r.Left while textRect keeps r's full width.
                int left = imageRect.Width;
                Rectangle textRect = r;
                textRect.Offset(left + 2, 0);

                // When the icon fills the visible width, the text start lies past the right edge
                // and no text is drawn.
                if (textRect.Left < r.Right)
                {
                    using (Brush brByTest = new SolidBrush(Color.Black))
                    {
                        using (Font fTest = new Font("Tahoma", 8, System.Drawing.GraphicsUnit.Point))
                        {
                            SizeF sz = graphics.MeasureString(_Text, fTest);
                            // The width is cut back to r.Right only when the measured text would
                            // overflow. For example, with r.Right at 100, textRect.Left at 18 and
                            // text 120 px wide, the width becomes 82.
                            if (textRect.Left + sz.Width > r.Right) textRect.Width = r.Right - textRect.Left;

                            // Text is drawn left-aligned at the bottom on one unwrapped line, with
                            // an ellipsis where it is cut.
                            StringFormat SF = new StringFormat();
                            SF.Alignment = StringAlignment.Near;
                            SF.LineAlignment = StringAlignment.Far;
                            SF.FormatFlags = SF.FormatFlags | StringFormatFlags.NoWrap;
                            SF.Trimming = StringTrimming.EllipsisCharacter;

                            graphics.DrawString(_Text, fTest, brByTest, textRect, SF);
                        }
                    }
                }
            }
        }

        public override void BlendImageAtSampleTime(TracksSource source, VideoTimeline.TracksCore.Track track, int trackno, Grapher grapher, Graphics graphics, TimeSpan tsabs, BaseTrackItem overlap, bool forceFull, ref Bitmap bitmap)
        {
      
        }
    }

}
