using System;
using System.IO;
using VideoTimeline.Engine;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;

namespace VideoTimeline.Undo
{
    /// <summary>
    /// One redo step: the records an undo replaced (same layout as TrackUndoSingle's), kept in
    /// memory; Redo applies them again.
    /// </summary>
    public class TrackRedoSingle : IDisposable
    {
        private TrackControl _TracksControl;
        private MemoryStream _Stream;
        private BinaryWriter _Writer;
        private int _Count;

        public TrackRedoSingle(TrackControl control)
        {
            _TracksControl = control;
        }

        public bool MustReset { get; set; } = true;

        public void BeginRedo()
        {
            _Stream = new MemoryStream();
            _Writer = new BinaryWriter(_Stream);
            _Count = 0;
        }

        /// <summary>Records the item as it is now, before the undo changes it.</summary>
        public void AddRedo(Track track, int oid, UndoAction action)
        {
            TrackItem item = null;
            if (action == UndoAction.Transform)
            {
                item = track.LoadTrackItem(oid);
                if (item == null) return;
            }
            _Writer.Write((byte)action);
            _Writer.Write(track.Name ?? string.Empty);
            _Writer.Write(oid);
            if (action == UndoAction.Transform)
            {
                _Writer.Write(item.Points.Count);
                _Writer.Write(item.TrackItemID);
                item.SaveToStream(_Writer);
            }
            _Count++;
        }

        public void EndRedo()
        {
            _Writer.Flush();
        }

        /// <summary>Deletes again what the undo brought back, brings back what it deleted, and restores transformed items,
        /// recording each step as a new undo entry.</summary>
        public void Redo()
        {
            if (_Stream == null) return;
            _Stream.Position = 0;
            BinaryReader reader = new BinaryReader(_Stream);
            for (int i = 0; i < _Count; i++)
            {
                UndoAction action = (UndoAction)reader.ReadByte();
                if (i == 0) _TracksControl.Undo.BeginUndo(action);
                Track track = _TracksControl.TracksSource.Tracks.TrackByName(reader.ReadString());
                int oid = reader.ReadInt32();
                TrackItem item = null;
                if (action == UndoAction.Transform)
                {
                    int count = reader.ReadInt32();
                    item = TimelineGlobals.CreateTrackItem(reader.ReadInt32(), count);
                    item.LoadFromStream(reader);
                }
                if (track == null) continue;
                // Each step goes into the undo history before it is applied again, as Undo records its redo.
                _TracksControl.Undo.AddUndo(track, oid, action);
                switch (action)
                {
                    case UndoAction.Delete: track.DeleteTrackItem(oid); break;
                    case UndoAction.Insert: track.Recall(oid); break;
                    case UndoAction.Transform: track.UpdateTrackItem(oid, item); break;
                }
            }
            _TracksControl.Undo.EndUndo();
        }

        public void Close()
        {
            if (_Stream != null) _Stream.Dispose();
            _Stream = null;
            _Writer = null;
        }

        public void Dispose() { Close(); }
    }
}
