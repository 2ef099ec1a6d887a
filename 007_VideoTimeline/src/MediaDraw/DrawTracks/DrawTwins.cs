using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.CommanderCore;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.EventsDef;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;

namespace VideoTimeline.MediaDraw.DrawTracks
{
    /// <summary>
    /// An item of the draw-track editor: a TrackItem whose drawing and spatial tests take the
    /// editor's own DrawTrack and DrawTrackItem types. Each forwards to the TrackItem form, and
    /// the TrackItem forms reach the editor's overrides, so the item draws and tests the same
    /// whichever view holds it.
    /// </summary>
    public abstract class DrawTrackItem : TrackItem
    {
        protected DrawTrackItem(int numPoints, bool canGrow) : base(numPoints, canGrow) { }

        public virtual void Draw(DrawTrack track, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode mode) { }

        public override void Draw(Track track, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode mode)
        {
            Draw((DrawTrack)null, grapher, graphics, clipArea, mode);
        }

        public virtual bool FullyContains(DrawTrackItem item) { return base.FullyContains((TrackItem)item); }
        public virtual bool Contains(DrawTrackItem item) { return base.Contains((TrackItem)item); }
        public virtual bool Intersects(DrawTrackItem item) { return base.Intersects((TrackItem)item); }
        public virtual bool ContainsCentroid(DrawTrackItem item) { return base.ContainsCentroid((TrackItem)item); }
        public virtual bool Outside(DrawTrackItem item) { return base.Outside((TrackItem)item); }
        public virtual bool FullyOutside(DrawTrackItem item) { return base.FullyOutside((TrackItem)item); }

        /// <summary>Moves a control point knowing its kind; the plain form moves the point alone.</summary>
        public virtual void UpdateControlPoint(int index, ControlPointType pointType, PointReal value)
        {
            base.UpdateControlPoint(index, value);
        }

        public override void UpdateControlPoint(int index, PointReal value)
        {
            UpdateControlPoint(index, GetControlPointType(index), value);
        }
    }

    /// <summary>The item of one event row: a box from the event's delay to its end, in the row's band.</summary>
    public class DrawBaseTrackItem : DrawRectangleTrackItem
    {
        public DrawBaseTrackItem(PointReal p1, PointReal p2) : base(p1, p2) { }
    }

    /// <summary>
    /// One row of the draw-track editor: an event of a shape, kept in its shape's event list.
    /// The row's item spans the event's time (Delay to Delay + Duration) in the row's band;
    /// moving or sizing the item changes the event's times.
    /// </summary>
    public class DrawTrack
    {
        public DrawTrack(List<EventBase> events, int eventIndex, int trackIndex)
        {
            Events = events;
            EventIndex = eventIndex;
            TrackIndex = trackIndex;
        }

        public List<EventBase> Events { get; private set; }
        public int EventIndex { get; set; }
        public int TrackIndex { get; set; }
        public EventBase Event { get { return Events[EventIndex]; } }

        public DrawBaseTrackItem GetDrawTrackItem(DrawTrackControl control)
        {
            if (EventIndex < 0 || EventIndex >= Events.Count) return null;
            double y0, y1;
            control.GetDrawTrackItemYPos(TrackIndex, out y0, out y1);
            DrawBaseTrackItem item = new DrawBaseTrackItem(new PointReal(Event.Delay, y0), new PointReal(Event.Delay + Event.Duration, y1));
            item.Enabled = Event.Enabled;
            return item;
        }

        /// <summary>Takes the event's times from the item's box.</summary>
        public void UpdateTrackItem(TrackItem item)
        {
            RectReal b = item.Bounds;
            Event.Delay = b.Xmin;
            Event.Duration = b.Xmax - b.Xmin;
        }
    }

    /// <summary>A draw track and one of its item oids (the index of its event).</summary>
    public struct DrawTrackOidPair
    {
        public DrawTrackOidPair(DrawTrack track, int oid) { Track = track; Oid = oid; }
        public DrawTrack Track;
        public int Oid;
    }

    /// <summary>The row whose item is changing or changed, and its new box.</summary>
    public class DrawTrackChangeEventArgs : EventArgs
    {
        public DrawTrackChangeEventArgs(DrawTrack track, RectReal bounds) { Track = track; Bounds = bounds; }
        public DrawTrack Track { get; private set; }
        public RectReal Bounds { get; private set; }
    }

    /// <summary>
    /// The draw-track editor: the timeline of a shape's events, one row per event (time along X,
    /// rows downwards). It keeps its rows in Source and their selection, and tells when an item
    /// is being changed and when the change is done.
    /// </summary>
    public class DrawTrackControl : TrackControl
    {
        private readonly List<DrawTrack> _Source = new List<DrawTrack>();
        private readonly DrawTracksSelection _Selection;

        public DrawTrackControl()
        {
            _Selection = new DrawTracksSelection(this);
        }

        public List<DrawTrack> Source { get { return _Source; } }
        public new DrawTracksSelection Selection { get { return _Selection; } }
        public new double TrackHeight { get; set; } = 20;

        public event DrawTrackItemEventHandler DrawTrackItemDblClick;
        public event EventHandler<DrawTrackChangeEventArgs> TrackItemChanging;
        public event EventHandler<DrawTrackChangeEventArgs> TrackItemChanged;

        public void OnTrackitemDblClick(DrawTrack track, int oid)
        {
            if (DrawTrackItemDblClick != null) DrawTrackItemDblClick(this, new DrawTrackItemEventArgs(track));
        }

        public void OnTrackItemChanging(DrawTrack track, RectReal bounds)
        {
            if (TrackItemChanging != null) TrackItemChanging(this, new DrawTrackChangeEventArgs(track, bounds));
        }

        public void OnTrackItemChanged(DrawTrack track, RectReal bounds)
        {
            if (TrackItemChanged != null) TrackItemChanged(this, new DrawTrackChangeEventArgs(track, bounds));
        }

        /// <summary>The Y band of the row at the given index.</summary>
        public void GetDrawTrackItemYPos(int trackIndex, out double yMin, out double yMax)
        {
            yMax = -trackIndex * TrackHeight;
            yMin = yMax - TrackHeight;
        }

        /// <summary>The band of the row, across the visible time.</summary>
        public BackgroundTrack GetBackgroundTrack(DrawTrack track)
        {
            double yMin, yMax;
            GetDrawTrackItemYPos(track.TrackIndex, out yMin, out yMax);
            RectReal view = Grapher.CurrentParams.VisualWindow;
            return new BackgroundTrack(null, new RectReal(view.Xmin, yMin, view.Xmax, yMax));
        }

        public bool FindTrackItem(double x, double y, int aperture, string trackName, out DrawTrack track, out int oid, out int numPoint, List<DrawTrackOidPair> list, FindOptions options)
        {
            return Utils.DrawFindTrackItem(this, x, y, aperture, trackName, out track, out oid, out numPoint, list, options);
        }

        /// <summary>Draws the item of every row, selected rows with the selected look.</summary>
        protected override void DrawItems(Graphics graphics, RectReal clipArea)
        {
            foreach (DrawTrack track in _Source)
            {
                DrawBaseTrackItem item = track.GetDrawTrackItem(this);
                if (item != null)
                    item.Draw(track, Grapher, graphics, clipArea, _Selection.IsSelected(track) ? ShapeDrawMode.Selected : ShapeDrawMode.Normal);
            }
        }
    }

    /// <summary>A polyline of the draw-track editor (guide lines drawn while snapping).</summary>
    public class DrawPolylineTrackItem : DrawOpenedTrackItem
    {
        public DrawPolylineTrackItem() : this(2) { }
        public DrawPolylineTrackItem(int numpts) : base(numpts, true) { }
        public DrawPolylineTrackItem(PointReal[] points) : base(points, true) { }
    }

    /// <summary>
    /// An interactive command of a DrawTrackCommander: a TrackAction run by the draw-track
    /// editor's commander.
    /// </summary>
    public class DrawTrackAction : TrackAction
    {
        public new DrawTrackCommander Commander { get; set; }
        public new DrawTrackAction ChainedTo { get; set; }
    }

    public delegate void DrawTrackItemEventHandler(object sender, DrawTrackItemEventArgs e);
    public delegate void DrawTrackItemEnterEventHandler(object sender, DrawTrackItemEnterEventArgs e);

    /// <summary>The draw track whose item the pointer left.</summary>
    public class DrawTrackItemEventArgs : EventArgs
    {
        public DrawTrackItemEventArgs(DrawTrack track) { Track = track; }
        public DrawTrack Track { get; private set; }
    }

    /// <summary>The draw track whose item the pointer entered, and where.</summary>
    public class DrawTrackItemEnterEventArgs : DrawTrackItemEventArgs
    {
        public DrawTrackItemEnterEventArgs(DrawTrack track, PointReal point) : base(track) { Point = point; }
        public PointReal Point { get; private set; }
    }
}
