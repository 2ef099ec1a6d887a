/*
 * Defines timeline items that paint onto a video frame and persist themselves to a binary stream.
 * Each SaveToStream writes the base item's data, a short marker of 100, then its own payload, and
 * each LoadFromStream reads back in that same order while discarding the marker, so the two sides
 * must change together. A group item recreates its sub-items from a kind id and point count stored
 * ahead of each one. BlendImageAtSampleTime is the per-frame painting hook: groups forward it to
 * the sub-items that cover the time, the animation item runs its shapes' events and then draws the
 * shapes, and the text and GIF items draw their single shape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.EventsDef;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MemCad;
using VideoTimeline.TracksCore;

namespace VideoTimeline.TrackItems
{
    /// <summary>Items kept together; sub-item i lies in lane Index + i of its track (see Track.GetBoundsForRecords).</summary>
    public abstract class GroupTrackItem : BaseTrackItem
    {
        /// <summary>
        /// Created once and never replaced: LoadFromStream clears it instead of assigning a new
        /// list, so a list obtained earlier through TrackItems stays the live collection.
        /// </summary>
        private List<TrackItem> _TrackItems = new List<TrackItem>();

        public List<TrackItem> TrackItems { get { return _TrackItems; } }

        /// <summary>The sub-items, each as its kind id, point count and stream.</summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // Skips the marker that SaveToStream writes; its value is not checked, so any short is
            // accepted here.
            reader.ReadInt16();
            _TrackItems.Clear();
            // The count comes first; a zero or negative count leaves the group empty.
            for (int n = reader.ReadInt32(); n > 0; n--)
            {
                // Arguments are evaluated left to right, so the first int is the kind id and the
                // second the point count, matching the write order in SaveToStream; the new item
                // then reads its own data from the same reader.
                TrackItem item = TimelineGlobals.CreateTrackItem(reader.ReadInt32(), reader.ReadInt32());
                item.LoadFromStream(reader);
                _TrackItems.Add(item);
            }
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write((short)100);
            writer.Write(_TrackItems.Count);
            foreach (TrackItem item in _TrackItems)
            {
                // Kind id and point count go ahead of the item's data so the loader can build the
                // right type with the right number of points before asking it to read itself.
                writer.Write(item.TrackItemID);
                writer.Write(item.Points.Count);
                item.SaveToStream(writer);
            }
        }

        /// <summary>Each sub-item that is a timed item is blended in turn.</summary>
        public override void BlendImageAtSampleTime(TracksSource source, Track track, int trackno, Grapher grapher, Graphics graphics,
            TimeSpan tsabs, BaseTrackItem overlap, bool forceFull, ref Bitmap bitmap)
        {
            foreach (TrackItem item in _TrackItems)
            {
                // Sub-items that are not timed items are skipped. The range is inclusive at both
                // ends: an item ending at 5000 ms is still painted at tsabs 5000. Sub-items always
                // get null for overlap.
                BaseTrackItem bti = item as BaseTrackItem;
                if (bti != null && tsabs >= bti.TrackStart && tsabs <= bti.TrackEnd)
                    bti.BlendImageAtSampleTime(source, track, trackno, grapher, graphics, tsabs, null, forceFull, ref bitmap);
            }
        }
    }

    /// <summary>A video with its sound: TrackItems[0] is the video item, TrackItems[1] the audio item.</summary>
    public class VideoAudioTrackItem : GroupTrackItem
    {
        protected override int GetTrackItemID() { return 2; }
    }

    /// <summary>
    /// An animation: a drawing (Cad) whose shapes carry events. At each time the shapes' events
    /// are run on the stored drawing, then its shapes are painted over the frame.
    /// </summary>
    public class AnimatorTrackItem : BaseTrackItem
    {
        /// <summary>
        /// Replaced as a whole when the item is loaded, so references to the old drawing stop
        /// reflecting this item.
        /// </summary>
        private MemoryCad _Cad;

        protected override int GetTrackItemID() { return 5; }

        public AnimatorTrackItem()
        {
            // A new item starts with an empty drawing holding one "Canvas" layer with a byte-array
            // "Events" column, the column LoadShapeEvents reads; bounds stay invalid until shapes
            // exist.
            _Cad = new MemoryCad();
            _Cad.CoordSystem = CoordSystem.NoGeoRef;
            _Cad.Bounds = RectReal.Invalid;
            DBColumnCollection dbc = new DBColumnCollection();
            dbc.Add("Events", typeof(byte[]), 0);
            _Cad.AddLayer("Canvas", dbc);
            _Cad.CurrentLayerName = "Canvas";
        }

        public MemoryCad Cad { get { return _Cad; } set { _Cad = value; } }

        /// <summary>
        /// The events stored in the "Events" column of the enumerator's current row: a count, then
        /// for each its registered event index and its own stream.
        /// </summary>
        public static List<EventBase> LoadShapeEvents(Layer layer, IShapeEnumerator enumerator)
        {
            List<EventBase> events = new List<EventBase>();
            // The `as` cast turns a value that is not a byte array into null, which is then
            // treated like an empty column.
            byte[] data = layer.DataSource.LayerCurrentRowGetColumnValue(layer, "Events", enumerator.EnumData) as byte[];
            // Shapes without events give an empty list instead of an error.
            if (data == null || data.Length == 0)
                return events;
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                for (int n = reader.ReadInt32(); n > 0; n--)
                {
                    // The registered index precedes each event's own data; the layer and the
                    // shape's Oid tie the new event to its shape.
                    EventBase e = MediaGlobals.CreateShapeEventInstance(reader.ReadInt32(), layer, enumerator.Oid);
                    e.LoadFromStream(reader);
                    events.Add(e);
                }
            }
            return events;
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            reader.ReadInt16();
            // A fresh drawing is built instead of reusing the constructor's, so the "Canvas" layer
            // exists after loading only if it was saved. DoOpen runs only after every layer has
            // been added.
            _Cad = new MemoryCad();
            _Cad.MapData.LoadFromStream(reader);
            for (int n = reader.ReadInt32(); n > 0; n--)
            {
                string name = reader.ReadString();
                MemoryLayer layer = new MemoryLayer();
                layer.LoadFromStream(reader);
                _Cad.MemoryLayers.Add(name, layer);
            }
            _Cad.DoOpen();
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write((short)100);
            _Cad.UpdateDataTables();
            _Cad.MapData.SaveToStream(writer);
            writer.Write(_Cad.MemoryLayers.Count);
            // Name then layer, the count written first, mirroring the loop in LoadFromStream.
            foreach (KeyValuePair<string, MemoryLayer> l in _Cad.MemoryLayers)
            {
                writer.Write(l.Key);
                l.Value.SaveToStream(writer);
            }
        }

        /// <summary>
        /// Runs every enabled event of every shape at the time since the item's start, then paints
        /// the visible layers' shapes (Cad.BeforePaintShape handlers may take over a shape).
        /// </summary>
        public override void BlendImageAtSampleTime(TracksSource source, Track track, int trackno, Grapher grapher, Graphics graphics,
            TimeSpan tsabs, BaseTrackItem overlap, bool forceFull, ref Bitmap bitmap)
        {
            // Time relative to the item: an item starting at 2000 ms sampled at tsabs 3500 gives t
            // = 1.5 s.
            TimeSpan t = tsabs - TrackStart;
            // Events are collected from every non-deleted shape on every layer, hidden ones
            // included, and all of them run before any painting, so the paint pass sees their
            // effect. They are rebuilt from the stored bytes on each call.
            List<EventBase> events = new List<EventBase>();
            foreach (Layer layer in _Cad.Layers)
            {
                IShapeEnumerator e = layer.GetEnumerator();
                e.Reset();
                while (e.MoveNext())
                    if (!e.IsDeleted)
                        events.AddRange(LoadShapeEvents(layer, e));
            }
            foreach (EventBase ev in events)
            {
                if (!ev.Enabled)
                    continue;
                // Each enabled event is started with this frame's context, then advanced to t.
                ev.Start(source, this, grapher, bitmap);
                ev.AnimateAt(t, graphics);
            }

            RectReal visual = grapher.CurrentParams.VisualWindow;
            // Asked once per frame, not per shape, whether any BeforePaintShape handler is
            // attached.
            bool beforePaint = _Cad.OnIsBeforePaintShape();
            foreach (Layer layer in _Cad.Layers)
            {
                if (!layer.Visible)
                    continue;
                IShapeEnumerator e = layer.GetEnumerator();
                e.Reset();
                while (e.MoveNext())
                {
                    if (e.IsDeleted)
                        continue;
                    BaseShape shape = e.LoadShape();
                    // Null shapes are skipped, and so are media shapes whose Visible is false;
                    // other shapes are always drawn.
                    if (shape == null || (shape is IMediaShape && !((IMediaShape)shape).Visible))
                        continue;
                    if (beforePaint)
                    {
                        // A handler that sets cont to false keeps the default Draw from running
                        // for that shape.
                        bool cont = true;
                        _Cad.OnBeforePaintShape(layer, e.Oid, shape, grapher, graphics, visual, ShapeDrawMode.Default, ref cont);
                        if (!cont)
                            continue;
                    }
                    shape.Draw(grapher, ref bitmap, graphics, visual, null, ShapeDrawMode.Default);
                }
            }
        }
    }

    /// <summary>A block of text shown over the frame.</summary>
    public class MultilineTextTrackItem : BaseTrackItem
    {
        /// <summary>
        /// Created with the item and loaded in place, so the reference returned by TextShape never
        /// changes.
        /// </summary>
        private MediaTextExShape _TextShape = new MediaTextExShape();

        protected override int GetTrackItemID() { return 6; }

        public MediaTextExShape TextShape { get { return _TextShape; } }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            reader.ReadInt16();
            _TextShape.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write((short)100);
            _TextShape.SaveToStream(writer);
        }

        public override void BlendImageAtSampleTime(TracksSource source, Track track, int trackno, Grapher grapher, Graphics graphics,
            TimeSpan tsabs, BaseTrackItem overlap, bool forceFull, ref Bitmap bitmap)
        {
            // Draw gets no time argument, so this call paints the shape the same way whatever
            // tsabs is.
            _TextShape.Draw(grapher, ref bitmap, graphics, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Default);
        }
    }

    /// <summary>An animated GIF shown over the frame.</summary>
    public class GifTrackItem : BaseTrackItem
    {
        private MediaAnimatedGifShape _ImageShape = new MediaAnimatedGifShape();

        protected override int GetTrackItemID() { return 7; }

        public MediaAnimatedGifShape ImageShape { get { return _ImageShape; } }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            reader.ReadInt16();
            _ImageShape.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write((short)100);
            _ImageShape.SaveToStream(writer);
        }

        public override void BlendImageAtSampleTime(TracksSource source, Track track, int trackno, Grapher grapher, Graphics graphics,
            TimeSpan tsabs, BaseTrackItem overlap, bool forceFull, ref Bitmap bitmap)
        {
            // As with the text item, tsabs is not passed to Draw.
            _ImageShape.Draw(grapher, ref bitmap, graphics, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Default);
        }
    }
}
