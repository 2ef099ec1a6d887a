/*
 * Holds a video project's frame settings and tracks and passes persistence through Storage. Open
 * closes the current project, opens Storage and copies the stored header into the properties; Save
 * copies the properties back into that header and then saves every track and the storage itself.
 * Bounds is the union of item extents with X in milliseconds, and TotalTime and TotalFrames derive
 * from it; UpdateBoundsWithRtree rebuilds it from the tracks' R-trees. Events relay item changes,
 * progress and expression solving to the program. Progress calls belong in Start, Update, End
 * order, because Update and End reuse the caption and range that Start saved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;
using VideoTimeline.TracksCore;

namespace VideoTimeline
{
    /// <summary>
    /// A video project: its frame settings and its tracks of timed items. Item X coordinates are
    /// milliseconds; track i takes the Y band from -(i+1)*TrackHeight to -i*TrackHeight. Storage
    /// (e.g. MemSourceStorage) opens and saves it.
    /// </summary>
    public partial class TracksSource
    {
        private int _Width = 640;
        private int _Height = 480;
        private double _FrameRate = 25;
        private PixelFormat _VideoPixelFormat = PixelFormat.Format32bppArgb;
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;
        private Color _BackColor = Color.Black;
        private List<TrackSavedInfo> _RestoreList = new List<TrackSavedInfo>();
        private Tracks _Tracks;
        /// <summary>
        /// Invalid means no extent is known; TotalTime then reads as zero.
        /// </summary>
        private RectReal _Bounds = RectReal.Invalid;

        /// <summary>Open video readers by file name, read by the paint hook of video shapes.</summary>
        internal static Dictionary<string, FfMpegReader> readers = new Dictionary<string, FfMpegReader>();

        public TracksSource()
        {
            _Tracks = new Tracks(this);
            // Repeats the field initializers and also sets the properties that have none, such as
            // DefaultTrackCount and AspectRatio.
            SetDefaults();
        }

        public Tracks Tracks { get { return _Tracks; } }
        public ISourceStorage Storage { get; set; }
        public string FileName { get; set; }
        public bool IsOpened { get; set; }
        public TrackControl TrackControl { get; set; }
        /// <summary>
        /// Lane height in Y units; lanes stack toward negative Y.
        /// </summary>
        public double TrackHeight { get; set; } = 50;

        public int Width { get { return _Width; } set { _Width = value; } }
        public int Height { get { return _Height; } set { _Height = value; } }
        public double FrameRate { get { return _FrameRate; } set { _FrameRate = value; } }
        public PixelFormat VideoPixelFormat { get { return _VideoPixelFormat; } set { _VideoPixelFormat = value; } }
        public SmoothingMode SmoothingMode { get { return _SmoothingMode; } set { _SmoothingMode = value; } }
        public Color BackColor { get { return _BackColor; } set { _BackColor = value; } }
        public int DefaultTrackCount { get; set; }
        public string AspectRatio { get; set; }
        public int SampleRateAudio { get; set; }
        public string Description { get; set; }
        public int PosterFrame { get; set; }
        public string PosterImage { get; set; }
        public string PosterImageUrl { get; set; }
        public string BackgroundCompositeOperation { get; set; }
        public string ShapesCompositeOperation { get; set; }

        /// <summary>The union of the tracks' item bounds (X in milliseconds).</summary>
        public RectReal Bounds { get { return _Bounds; } set { _Bounds = value; } }

        /// <summary>The end of the last item.</summary>
        public TimeSpan TotalTime
        {
            // Invalid bounds or Xmax ≤ 0 give zero; Xmax 12500 gives 12.5 s.
            get { return _Bounds.IsInvalid() || _Bounds.Xmax <= 0 ? TimeSpan.Zero : TimeSpan.FromMilliseconds(_Bounds.Xmax); }
        }

        public int TotalFrames
        {
            // At 25 fps and 12.5 s this is 312.5, which Math.Round's default to-even rounding
            // turns into 312.
            get { return (int)Math.Round(_FrameRate * TotalTime.TotalSeconds); }
        }

        public void SetDefaults()
        {
            _Width = 640;
            _Height = 480;
            _FrameRate = 25;
            _VideoPixelFormat = PixelFormat.Format32bppArgb;
            _SmoothingMode = SmoothingMode.AntiAlias;
            _BackColor = Color.Black;
            DefaultTrackCount = 5;
            AspectRatio = "4:3";
            SampleRateAudio = 44100;
            Description = string.Empty;
            PosterFrame = 0;
            PosterImage = PosterImageUrl = string.Empty;
            BackgroundCompositeOperation = ShapesCompositeOperation = "source-over";
            // Bounds are reset as well, so calling this on an open project drops its extent until
            // it is recomputed.
            _Bounds = RectReal.Invalid;
        }

        /// <summary>The Y band (lane) of the track at the given index.</summary>
        public void GetTrackItemYPos(int trackIndex, out double yMin, out double yMax)
        {
            // With TrackHeight 50, index 0 gives the band -50..0 and index 2 gives -150..-100.
            yMax = -trackIndex * TrackHeight;
            yMin = yMax - TrackHeight;
        }

        /// <summary>Opens the project file through Storage and reads its header.</summary>
        public void Open(string fileName, ProgressEventHandler progress)
        {
            // Close clears the tracks and bounds but keeps the frame settings. Storage must be
            // assigned before this call; it receives only the progress handler, and FileName is
            // set ahead of it.
            Close();
            FileName = fileName;
            Storage.Open(progress);
            // Without a header of this type the properties are not loaded, so the previous
            // project's frame settings stay in place, since Close does not reset them.
            ITracksSourceHeader header = Storage.LoadSourceHeader() as ITracksSourceHeader;
            if (header != null)
                PropertiesFromHeader(header);
            // Set even when no header was read.
            IsOpened = true;
        }

        /// <summary>Writes the header, every track header and the data through Storage.</summary>
        public void Save()
        {
            // Without Storage nothing is written, and SaveAs then only changes FileName.
            if (Storage == null)
                return;
            // The stored header is loaded and overwritten, not created; if there is none, it is
            // not written but the tracks and storage are still saved.
            ITracksSourceHeader header = Storage.LoadSourceHeader() as ITracksSourceHeader;
            if (header != null)
            {
                PropertiesToHeader(header);
                Storage.SaveSourceHeader(header);
            }
            // Track data goes out before the final Storage.Save.
            foreach (Track track in _Tracks)
                track.Save();
            Storage.Save();
        }

        /// <summary>Saves the project under another file name.</summary>
        public void SaveAs(string fileName)
        {
            // Only the name changes; the same Storage object does the writing.
            FileName = fileName;
            Save();
        }

        public void Close()
        {
            _Tracks.Clear();
            _RestoreList.Clear();
            _Bounds = RectReal.Invalid;
            IsOpened = false;
        }

        private void PropertiesToHeader(ITracksSourceHeader h)
        {
            // Version is always written as 100, while PropertiesFromHeader never reads it.
            h.Version = 100;
            h.Xmin = _Bounds.Xmin; h.Ymin = _Bounds.Ymin; h.Xmax = _Bounds.Xmax; h.Ymax = _Bounds.Ymax;
            h.Width = _Width; h.Height = _Height; h.DefaultTrackCount = DefaultTrackCount;
            h.AspectRatio = AspectRatio; h.FrameRate = _FrameRate; h.VideoPixelFormat = _VideoPixelFormat;
            h.SmoothingMode = _SmoothingMode; h.SampleRateAudio = SampleRateAudio; h.Description = Description;
            h.BackColor = _BackColor; h.PosterFrame = PosterFrame; h.PosterImage = PosterImage; h.PosterImageUrl = PosterImageUrl;
            h.BackgroundCompositeOperation = BackgroundCompositeOperation; h.ShapesCompositeOperation = ShapesCompositeOperation;
        }

        private void PropertiesFromHeader(ITracksSourceHeader h)
        {
            // Bounds are taken as stored, not recomputed; UpdateBoundsWithRtree refreshes them.
            _Bounds = new RectReal(h.Xmin, h.Ymin, h.Xmax, h.Ymax);
            _Width = h.Width; _Height = h.Height; DefaultTrackCount = h.DefaultTrackCount;
            AspectRatio = h.AspectRatio; _FrameRate = h.FrameRate; _VideoPixelFormat = h.VideoPixelFormat;
            _SmoothingMode = h.SmoothingMode; SampleRateAudio = h.SampleRateAudio; Description = h.Description;
            _BackColor = h.BackColor; PosterFrame = h.PosterFrame; PosterImage = h.PosterImage; PosterImageUrl = h.PosterImageUrl;
            BackgroundCompositeOperation = h.BackgroundCompositeOperation; ShapesCompositeOperation = h.ShapesCompositeOperation;
        }

        /// <summary>Recomputes Bounds from the R-trees of all tracks.</summary>
        public void UpdateBoundsWithRtree()
        {
            // Tracks whose R-tree extent is invalid are skipped; if every track is skipped, Bounds
            // ends up invalid and TotalTime reads zero.
            RectReal bounds = RectReal.Invalid;
            foreach (Track track in _Tracks)
            {
                RectReal b = track.RTree.RootExtent();
                if (b.IsInvalid())
                    continue;
                bounds = bounds.IsInvalid() ? b : bounds.BoxOutBox2D(b);
            }
            _Bounds = bounds;
        }

        #region Events

        /// <summary>Asks the program for the value of a template expression (a field name or "[placeholder]").</summary>
        public event SolveExpressionEventHandler SolveExpression;
        public event TrackItemEventHandler TrackItemChanged;
        public event TrackItemEventHandler TrackItemDeleted;
        public event TrackItemEventHandler TrackItemTransformed;
        public event EventHandler TracksCountChanged;
        public event ProgressEventHandler Progress;

        /// <summary>Caption channels ("[name]") translated at paint time; set by the program.</summary>
        public static event SolveExpressionEventHandler TranslateCaption;

        /// <summary>Raises SolveExpression; solved tells whether a handler gave a result, which then replaces text.</summary>
        internal void OnSolveExpression(string expression, ref string text, out bool solved)
        {
            SolveExpressionEventArgs e = new SolveExpressionEventArgs(expression);
            if (SolveExpression != null)
                SolveExpression(this, e);
            // A null Result means unsolved and text is left alone; an empty string counts as
            // solved and clears text.
            solved = e.Result != null;
            if (solved)
                text = e.Result;
        }

        internal static void OnTranslateCaption(string inChannel, out string outChannelMessage, out bool translated)
        {
            SolveExpressionEventArgs e = new SolveExpressionEventArgs(inChannel);
            // The static event is raised with a null sender; with no handler, translated is false
            // and the message is null.
            if (TranslateCaption != null)
                TranslateCaption(null, e);
            translated = e.Result != null;
            outChannelMessage = e.Result;
        }

        public void OnTrackItemChanged(Track track, int oid)
        {
            if (TrackItemChanged != null)
                TrackItemChanged(this, new TrackItemEventArgs(track, oid));
        }

        public void OnTrackItemDeleted(Track track, int oid)
        {
            if (TrackItemDeleted != null)
                TrackItemDeleted(this, new TrackItemEventArgs(track, oid));
        }

        /// <summary>Whether anyone listens for transformed items.</summary>
        public bool OnIsTrackItemTransformed()
        {
            // Lets callers skip preparing transform notifications when nobody is listening.
            return TrackItemTransformed != null;
        }

        public void OnTrackItemTransformed(Track track, int oid)
        {
            if (TrackItemTransformed != null)
                TrackItemTransformed(this, new TrackItemEventArgs(track, oid));
        }

        public void OnTracksCountChanged()
        {
            if (TracksCountChanged != null)
                TracksCountChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saved by StartProgress so later updates report the same caption and range.
        /// </summary>
        private int _ProgressMin, _ProgressMax;
        private string _ProgressCaption;

        public void StartProgress(string caption, int min, int max)
        {
            _ProgressCaption = caption; _ProgressMin = min; _ProgressMax = max;
            if (Progress != null)
                Progress(this, new ProgressEventArgs(ProgressStage.Starting, caption, min, max, min));
        }

        public void UpdateProgress(int position)
        {
            if (Progress != null)
                Progress(this, new ProgressEventArgs(ProgressStage.Updating, _ProgressCaption, _ProgressMin, _ProgressMax, position));
        }

        public void EndProgress()
        {
            // The ending report gives max as the position, whatever the last update reported.
            if (Progress != null)
                Progress(this, new ProgressEventArgs(ProgressStage.Ending, _ProgressCaption, _ProgressMin, _ProgressMax, _ProgressMax));
        }

        #endregion
    }
}
