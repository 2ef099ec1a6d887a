using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.CommanderCore;
using VideoTimeline.Engine;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;
using VideoTimeline.Undo;

namespace VideoTimeline
{
    /// <summary>The band of one track on the timeline: the track's lane across the view.</summary>
    public class BackgroundTrack
    {
        public BackgroundTrack(Track track, RectReal bounds) { Track = track; Bounds = bounds; }
        public Track Track { get; private set; }
        public RectReal Bounds { get; private set; }
    }

    /// <summary>
    /// The timeline view of a TracksSource: each track is a lane (time along X, in milliseconds),
    /// its items are drawn in it, selected ones with their selected look. A TrackCommander listens
    /// to its mouse, key and paint events; actions draw their temporary items through the rubber
    /// list. The control keeps the selection and the undo and redo pools of the edits made on it.
    /// </summary>
    public class TrackControl : UserControl
    {
        private class RubberEntry
        {
            public TrackItem Item;
            public bool ShowDisabled, ShowControlPoints, ShowTransformPoints;
        }

        private readonly Grapher _Grapher = new Grapher(96, 96);
        private readonly TracksSelection _Selection;
        private readonly TrackUndoPool _Undo;
        private readonly TrackRedoPool _Redo;
        private readonly List<RubberEntry> _RubberList = new List<RubberEntry>();
        private TracksSource _TracksSource;

        public TrackControl()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            _Selection = new TracksSelection(this);
            _Undo = new TrackUndoPool(this);
            _Redo = new TrackRedoPool(this);
            GridSnapSepX = GridSnapSepY = 1000;
            GuideSnapAperture = new Point(4, 4);
            _Grapher.SetViewPort(new Size(Math.Max(1, Width), Math.Max(1, Height)));
        }

        public Grapher Grapher { get { return _Grapher; } }
        public TracksSelection Selection { get { return _Selection; } }
        public TrackUndoPool Undo { get { return _Undo; } }
        public TrackRedoPool Redo { get { return _Redo; } }
        public bool HideVertexNumber { get; set; }
        public bool SnapToGuides { get; set; }
        public bool SnapToGrid { get; set; }
        public bool StackedSelect { get; set; }
        public double GridSnapSepX { get; set; }
        public double GridSnapSepY { get; set; }
        /// <summary>Half size, in pixels, of the box around item edges that snaps the pointer.</summary>
        public Point GuideSnapAperture { get; set; }
        public double TrackHeight { get { return TracksSource != null ? TracksSource.TrackHeight : 50; } }
        /// <summary>The time being played, shown as the play-head line across the tracks.</summary>
        public TimeSpan PlayingTimeline { get; set; }

        /// <summary>The project shown; it learns its control so items can reach the lanes.</summary>
        public TracksSource TracksSource
        {
            get { return _TracksSource; }
            set
            {
                _TracksSource = value;
                if (value != null) value.TrackControl = this;
                _Selection.Clear();
                Invalidate();
            }
        }

        public event PaintEventHandler AfterPaint;
        public event EventHandler SelectionChanged;
        public event TrackItemEventHandler TrackItemDblClick;

        public bool OnIsSelectionChanged() { return SelectionChanged != null; }
        public void OnSelectionChanged() { if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); }

        public void OnTrackitemDblClick(Track track, int oid)
        {
            if (TrackItemDblClick != null) TrackItemDblClick(this, new TrackItemEventArgs(track, oid));
        }

        /// <summary>The lane of the track, across the visible time.</summary>
        public BackgroundTrack GetBackgroundTrack(Track track)
        {
            double yMin, yMax;
            _TracksSource.GetTrackItemYPos(track.Index, out yMin, out yMax);
            RectReal view = _Grapher.CurrentParams.VisualWindow;
            return new BackgroundTrack(track, new RectReal(view.Xmin, yMin, view.Xmax, yMax));
        }

        public bool FindTrackItem(double x, double y, int aperture, string trackName, out Track track, out int oid, out int nPoint, List<TrackOidPair> list, FindOptions options)
        {
            return Utils.FindTrackItem(this, x, y, aperture, trackName, out track, out oid, out nPoint, list, options);
        }

        /// <summary>The item when exactly one is selected, else null.</summary>
        public TrackItem GetCurrentOneSelectedTrackItem(out Track track, out int oid)
        {
            track = null;
            oid = -1;
            if (_Selection.SelectedCount != 1) return null;
            foreach (KeyValuePair<Track, List<int>> pair in _Selection)
            {
                if (pair.Value.Count == 0) continue;
                track = pair.Key;
                oid = pair.Value[0];
                return track.LoadTrackItem(oid);
            }
            return null;
        }

        public void Add2RubberList(TrackItem item, bool showDisabledControlPoints, bool showControlPoints, bool showTransformPoints)
        {
            _RubberList.Add(new RubberEntry { Item = item, ShowDisabled = showDisabledControlPoints, ShowControlPoints = showControlPoints, ShowTransformPoints = showTransformPoints });
        }

        public void Add2RubberList(List<TrackItem> items, bool showDisabledControlPoints, bool showControlPoints, bool showTransformPoints)
        {
            foreach (TrackItem item in items)
                Add2RubberList(item, showDisabledControlPoints, showControlPoints, showTransformPoints);
        }

        /// <summary>Adds an outline only (no control points).</summary>
        public void Add2RubberList(TrackItem item)
        {
            Add2RubberList(item, false, false, false);
        }

        public void ClearRubberList() { _RubberList.Clear(); }
        public void InvalidateIfRubberList() { if (_RubberList.Count > 0) Invalidate(); }
        public void RefreshIfRubberList() { if (_RubberList.Count > 0) Refresh(); }

        /// <summary>Draws the whole view again.</summary>
        public void Repaint() { Refresh(); }

        /// <summary>Draws the given world area again, at the next paint.</summary>
        public void RepaintRect(RectReal area)
        {
            if (area.IsInvalid()) return;
            Rectangle r = _Grapher.RealToRect(Globals.ReorderRect2D(area));
            r = Rectangle.FromLTRB(Math.Min(r.Left, r.Right), Math.Min(r.Top, r.Bottom), Math.Max(r.Left, r.Right), Math.Max(r.Top, r.Bottom));
            r.Inflate(2, 2);
            Invalidate(r);
        }

        /// <summary>Draws the given world area again now.</summary>
        public void RefreshRect(RectReal area)
        {
            RepaintRect(area);
            Update();
        }

        /// <summary>Moves the view by the given world distances.</summary>
        public void Panning(double deltaX, double deltaY)
        {
            RectReal view = _Grapher.CurrentParams.VisualWindow;
            _Grapher.SetViewTo(new RectReal(view.Xmin + deltaX, view.Ymin + deltaY, view.Xmax + deltaX, view.Ymax + deltaY));
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            RectReal view = _Grapher.CurrentParams.VisualWindow;
            _Grapher.SetViewPort(new Size(Math.Max(1, Width), Math.Max(1, Height)));
            if (!view.IsInvalid()) _Grapher.SetViewTo(view);
            base.OnResize(e);
        }

        /// <summary>Draws the items of the visible tracks, selected ones with the selected look.</summary>
        protected virtual void DrawItems(Graphics graphics, RectReal clipArea)
        {
            if (_TracksSource != null)
            {
                foreach (Track track in _TracksSource.Tracks)
                {
                    if (!track.IsOpened || !track.Visible) continue;
                    TrackItemStorageEnumerator items = track.GetTrackItemStorageEnumerator();
                    try
                    {
                        foreach (TrackItemStorage storage in items)
                        {
                            if (storage.IsDeleted) continue;
                            TrackItem item = storage.LoadTrackItem();
                            ShapeDrawMode mode = _Selection.IsSelected(track, storage.Oid) ? ShapeDrawMode.Selected : ShapeDrawMode.Normal;
                            item.Draw(track, _Grapher, graphics, clipArea, mode);
                        }
                    }
                    finally
                    {
                        items.Dispose();
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            RectReal clipArea = _Grapher.RectToReal(e.ClipRectangle);
            DrawItems(g, clipArea);
            base.OnPaint(e);
            int x = _Grapher.RealToPoint(new PointReal(PlayingTimeline.TotalMilliseconds, 0)).X;
            using (Pen playHead = new Pen(Color.Red))
                g.DrawLine(playHead, x, 0, x, Height);
            foreach (RubberEntry r in _RubberList)
            {
                r.Item.Draw(null, _Grapher, g, clipArea, ShapeDrawMode.Normal);
                if (r.ShowControlPoints)
                    r.Item.DrawControlPoints(r.ShowDisabled, _Grapher, g, clipArea, r.ShowTransformPoints, HideVertexNumber,
                        TimelineGlobals.Preferences.ControlPointsPenColor, TimelineGlobals.Preferences.ControlPointNodeStartFillColor);
            }
            if (AfterPaint != null) AfterPaint(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _Undo.Dispose();
                _Redo.Dispose();
            }
            base.Dispose(disposing);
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

        /// <summary>
        /// Finds the event row under (x, y) within aperture pixels in a draw-track editor: the
        /// first row whose item is hit. The oid of a row is the index of its event. With a list,
        /// every hit is added to it.
        /// </summary>
        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, Grapher grapher, RectReal visualWindow, double x, double y, int aperture, string trackName,
            out MediaDraw.DrawTracks.DrawTrack resultTrack, out int resultOid, out int resultNumPoint, List<MediaDraw.DrawTracks.DrawTrackOidPair> list, FindOptions options, List<string> selectedLayers, List<int> discardShapes)
        {
            resultTrack = null;
            resultOid = -1;
            resultNumPoint = -1;
            double d = grapher.DistToRealX(aperture);
            PointReal p = new PointReal(x, y);
            foreach (MediaDraw.DrawTracks.DrawTrack track in gm.Source)
            {
                if (discardShapes != null && discardShapes.Contains(track.EventIndex))
                    continue;
                TrackItem item = track.GetDrawTrackItem(gm);
                if (item == null || !item.Bounds.IsPointInside(p))
                    continue;
                double distance = 0;
                int code = item.PointCode(p, d, ref distance, true, false);
                if (resultTrack == null)
                {
                    resultTrack = track;
                    resultOid = track.EventIndex;
                    resultNumPoint = code;
                }
                if (list == null)
                    return true;
                list.Add(new MediaDraw.DrawTracks.DrawTrackOidPair(track, track.EventIndex));
            }
            return resultTrack != null;
        }
    }
}
