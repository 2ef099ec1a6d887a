using System.Drawing;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.Engine
{
    public delegate void SolveExpressionEventHandler(object sender, SolveExpressionEventArgs e);

    /// <summary>
    /// A point in double precision, despite the name.
    /// </summary>
    public struct FloatPoint
    {
        public double X;
        public double Y;
    }

    /// <summary>
    /// Draws temporary rubber-band feedback and identifies which track item or tag it stands for.
    /// </summary>
    public interface IRubberDraw
    {
        void RubberDraw(Grapher grapher, Graphics graphics, RectReal viewArea);

        bool TrackItemEquals(VideoTimeline.TrackItems.TrackItem item);
        bool TagEquals(int tag);
    }

    public delegate void TrackEventHandler(object sender, TrackEventArgs e);
    public delegate void TrackNameEventHandler(object sender, TrackNameEventArgs e);
    public delegate void TrackItemEventHandler(object sender, TrackItemEventArgs e);
    public delegate void TrackItemDragDropEventHandler(object sender, TrackItemDragDropEventArgs e);
    public delegate void TrackedItemDrawnEventHandler(object sender, TrackedItemDrawnEventArgs e);
    public delegate void TrackItemEnterEventHandler(object sender, TrackItemEnterEventArgs e);
    public delegate void TrackItemSelectEventHandler(object sender, TrackItemEventArgs e);
    public delegate void AfterCommandEventHandler(object sender, AfterCommandEventArgs e);

    /// <summary>
    /// The values are flag-like powers of two, but the enum has no [Flags] attribute, so combining
    /// them relies on the receiver testing bits.
    /// </summary>
    public enum FindOptions
    {
        None = 0,
        IncludeNonSelectables = 1,
        HasTooltipRenderer = 2
    }


    /// <summary>
    /// Video containers are listed first, then device presets, then audio-only formats.
    /// </summary>
    public enum MediaOutputFormat
    {
        Avi,
        Mpeg,
        Flv,
        Wmv,
        /// <summary>
        /// Apple QuickTime MOV format
        /// </summary>
        Mov,
        /// <summary>
        /// iPhone device
        /// </summary>
        MovIphone,
        /// <summary>
        /// PlayStation Portable
        /// </summary>
        Mp4Psp,
        /// <summary>
        /// 3GP format for mobile phones
        /// </summary>
        F3gp,
        /// <summary>
        /// DivX AVI format
        /// </summary>
        Divx,
        /// <summary>
        /// Animated gif
        /// </summary>
        Gif,
        /// <summary>
        /// MP3 format
        /// </summary>
        Mp3,
        /// <summary>
        /// Audio WAV file
        /// </summary>
        Wav,
        /// <summary>
        /// Audio AAC file
        /// </summary>
        Aac,
        /// <summary>
        /// Audio OGG file
        /// </summary>
        Ogg,
        /// <summary>
        /// Audio FLAC file
        /// </summary>
        Flac
    }
}
