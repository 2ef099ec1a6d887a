using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;
using VideoTimeline.Engine;
using VideoTimeline.Undo;

namespace VideoTimeline
{
    /// <summary>The lane of one track as the timeline control shows it.</summary>
    public class BackgroundTrack
    {
        public BackgroundTrack(Track track, RectReal bounds) { Track = track; Bounds = bounds; }
        public Track Track { get; private set; }
        public RectReal Bounds { get; private set; }
    }

    /// <summary>
    /// The timeline editor control: it shows the tracks of its TracksSource as lanes (time on X in
    /// milliseconds), keeps the selection, the undo/redo pools and the rubber items (outlines drawn
    /// while an action runs), and finds items under the pointer. A TrackCommander drives it.
    /// </summary>
    public class TrackControl : UserControl
    {
        private List<TrackItem> _RubberList = new List<TrackItem>();

        public TrackControl()
        {
            Grapher = new Grapher(96, 96);
            Selection = new TracksSelection(this);
            Undo = new TrackUndoPool(this);
            Redo = new TrackRedoPool(this);
        }

        public TracksSource TracksSource { get; set; }
        public Grapher Grapher { get; set; }
        public TracksSelection Selection { get; private set; }
        public TrackUndoPool Undo { get; private set; }
        public TrackRedoPool Redo { get; private set; }
        public bool HideVertexNumber { get; set; }
        public bool StackedSelect { get; set; }
        public bool SnapToGrid { get; set; }
        public bool SnapToGuides { get; set; }
        public double GridSnapSepX { get; set; } = 100;
        public double GridSnapSepY { get; set; } = 1;
        public Point GuideSnapAperture { get; set; } = new Point(5, 5);
        public double TrackHeight { get { return TracksSource != null ? TracksSource.TrackHeight : 50; } }

        public event EventHandler SelectionChanged;
        /// <summary>Raised after the control and its rubber items are painted.</summary>
        public event PaintEventHandler AfterPaint;

        public bool OnIsSelectionChanged() { return SelectionChanged != null; }

        public void OnSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>The lane of a track: the full width of the source bounds, in the track's Y band.</summary>
        public BackgroundTrack GetBackgroundTrack(Track track)
        {
            double yMin, yMax;
            TracksSource.GetTrackItemYPos(track.Index, out yMin, out yMax);
            RectReal b = TracksSource.Bounds;
            return new BackgroundTrack(track, new RectReal(b.IsInvalid() ? 0 : b.Xmin, yMin, b.IsInvalid() ? 0 : b.Xmax, yMax));
        }

        /// <summary>The only selected item, or null when the selection holds none or several.</summary>
        public TrackItem GetCurrentOneSelectedTrackItem(out Track track, out int oid)
        {
            track = null;
            oid = -1;
            if (Selection.SelectedCount != 1)
                return null;
            foreach (KeyValuePair<Track, List<int>> m in Selection)
                foreach (int id in m.Value)
                {
                    track = m.Key;
                    oid = id;
                    return track.LoadTrackItem(oid);
                }
            return null;
        }

        public bool FindTrackItem(double x, double y, int aperture, string trackName, out Track track, out int oid, out int numPoint, List<TrackOidPair> list, FindOptions options)
        {
            return Miscel.FindTrackItem(TracksSource, Grapher, Grapher.CurrentParams.VisualWindow, x, y, aperture, trackName, out track, out oid, out numPoint, list, options, null, null);
        }

        public void Add2RubberList(TrackItem item, bool locked, bool showControlPoints, bool showVertexNumbers)
        {
            _RubberList.Add(item);
        }

        public void Add2RubberList(TrackItem item)
        {
            _RubberList.Add(item);
        }

        public void Add2RubberList(List<TrackItem> items, bool locked, bool showControlPoints, bool showVertexNumbers)
        {
            _RubberList.AddRange(items);
        }

        public void ClearRubberList() { _RubberList.Clear(); }

        public void InvalidateIfRubberList() { if (_RubberList.Count > 0) Invalidate(); }

        public void RefreshIfRubberList() { if (_RubberList.Count > 0) Refresh(); }

        public void Repaint() { Invalidate(); }

        public void RepaintRect(RectReal rect) { RefreshRect(rect); }

        /// <summary>Moves the visible window by dx, dy map units.</summary>
        public void Panning(double dx, double dy)
        {
            RectReal w = Grapher.CurrentParams.VisualWindow;
            Grapher.SetWindow(w.Xmin + dx, w.Xmax + dx, w.Ymin + dy, w.Ymax + dy);
            Invalidate();
        }

        /// <summary>Raised when an item is double-clicked.</summary>
        public event TrackItemEventHandler TrackItemDoubleClick;

        public void OnTrackitemDblClick(Track track, int oid)
        {
            if (TrackItemDoubleClick != null)
                TrackItemDoubleClick(this, new TrackItemEventArgs(track, oid));
        }

        public void RefreshRect(RectReal rect) { Invalidate(Grapher.RealToRect(rect)); }

        /// <summary>Draws the rubber items over the tracks.</summary>
        public void DrawRubberItems(Graphics graphics)
        {
            foreach (TrackItem item in _RubberList)
                item.Draw(null, Grapher, graphics, Grapher.CurrentParams.VisualWindow, ShapeDrawMode.RubberPen);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawRubberItems(e.Graphics);
            if (AfterPaint != null) AfterPaint(this, e);
        }
    }

    /// <summary>Hit tests of timeline items.</summary>
    public static class Miscel
    {
        /// <summary>
        /// Finds the item under (x, y) within aperture pixels, in the named track (any track when
        /// empty) or the listed ones. With a list, every hit is added to it; the result is the first hit.
        /// </summary>
        public static bool FindTrackItem(TracksSource source, Grapher grapher, RectReal visualWindow, double x, double y, int aperture, string trackName,
            out Track resultTrack, out int resultOid, out int resultNumPoint, List<TrackOidPair> list, FindOptions options, List<string> selectedLayers, List<int> discardShapes)
        {
            resultTrack = null;
            resultOid = -1;
            resultNumPoint = -1;
            double d = grapher.DistToRealX(aperture);
            PointReal p = new PointReal(x, y);
            foreach (Track track in source.Tracks)
            {
                if (!track.Visible || (!string.IsNullOrEmpty(trackName) && string.Compare(track.Name, trackName, true) != 0)
                    || (selectedLayers != null && !selectedLayers.Contains(track.Name)))
                    continue;
                using (TrackItemStorageEnumerator e = track.GetTrackItemStorageEnumerator(new RectReal(x - d, y - d, x + d, y + d)))
                    foreach (TrackItemStorage tis in e)
                    {
                        if (tis.IsDeleted || (discardShapes != null && discardShapes.Contains(tis.Oid)))
                            continue;
                        TrackItem item = tis.LoadTrackItem();
                        double distance = 0;
                        int code = item.PointCode(p, d, ref distance, TimelineGlobals.Preferences.SelectPickingInside, false);
                        if (code == -3 && !item.Bounds.IsPointInside(p))
                            continue;
                        if (resultTrack == null)
                        {
                            resultTrack = track;
                            resultOid = tis.Oid;
                            resultNumPoint = code;
                        }
                        if (list == null)
                            return true;
                        list.Add(new TrackOidPair(track, tis.Oid));
                    }
            }
            return resultTrack != null;
        }

        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, Grapher grapher, RectReal visualWindow, double x, double y, int aperture, string trackName,
            out MediaDraw.DrawTracks.DrawTrack resultTrack, out int resultOid, out int resultNumPoint, List<MediaDraw.DrawTracks.DrawTrackOidPair> list, FindOptions options, List<string> selectedLayers, List<int> discardShapes)
        {
            List<TrackOidPair> hits = list != null ? new List<TrackOidPair>() : null;
            Track track;
            bool found = FindTrackItem(gm.TracksSource, grapher, visualWindow, x, y, aperture, trackName, out track, out resultOid, out resultNumPoint, hits, options, selectedLayers, discardShapes);
            resultTrack = track as MediaDraw.DrawTracks.DrawTrack;
            if (hits != null)
                foreach (TrackOidPair h in hits)
                    list.Add(new MediaDraw.DrawTracks.DrawTrackOidPair(h.Track as MediaDraw.DrawTracks.DrawTrack, h.Oid));
            return found;
        }
    }
}

namespace VideoTimeline.MediaDraw.DrawTracks
{
    using VideoTimeline.Engine;

    /// <summary>A track of the draw-track editor: a Track under the name its editor files use.</summary>
    public class DrawTrack : Track
    {
        public DrawTrack(Tracks tracks, string name) : base(tracks, name) { }
    }

    /// <summary>A draw track and one of its item oids.</summary>
    public struct DrawTrackOidPair
    {
        public DrawTrackOidPair(DrawTrack track, int oid) { Track = track; Oid = oid; }
        public DrawTrack Track;
        public int Oid;
    }

    /// <summary>The draw-track editor control: a TrackControl under the name its editor files use.</summary>
    public class DrawTrackControl : TrackControl
    {
    }
}
