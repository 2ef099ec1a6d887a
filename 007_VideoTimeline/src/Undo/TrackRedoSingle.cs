using System.IO;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;
using VideoTimeline.Engine;

namespace VideoTimeline.Undo
{
    /// <summary>
    /// One redo step: the records an undo step replaced, kept in memory in the layout the undo
    /// records use (action, track name, oid, and for Transform the item as it was before the undo).
    /// Redo applies them again: an undone delete is deleted again, an undone insert is recalled,
    /// an undone transform gets its item back.
    /// </summary>
    public class TrackRedoSingle
    {
        private TrackControl _TracksControl;
        private MemoryStream _Stream;
        private BinaryWriter _Writer;
        private int _Count;
        private bool _Open;

        private bool _MustReset = true;
        public bool MustReset
        {
            get { return _MustReset; }
            set { _MustReset = value; }
        }

        public TrackRedoSingle(TrackControl control)
        {
            _TracksControl = control;
            _Stream = new MemoryStream();
            _Writer = new BinaryWriter(_Stream);
        }

        internal void BeginRedo()
        {
            _Open = true;
        }

        internal void AddRedo(Track track, int oid, UndoAction action)
        {
            if (!_Open) return;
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

        internal void EndRedo()
        {
            _Open = false;
        }

        internal void Redo()
        {
            _Stream.Position = 0;
            BinaryReader reader = new BinaryReader(_Stream);
            for (int i = 0; i < _Count; i++)
            {
                UndoAction action = (UndoAction)reader.ReadByte();
                string name = reader.ReadString();
                int oid = reader.ReadInt32();
                TrackItem item = null;
                if (action == UndoAction.Transform)
                {
                    int count = reader.ReadInt32();
                    int type = reader.ReadInt32();
                    item = TimelineGlobals.CreateTrackItem(type, count);
                    item.LoadFromStream(reader);
                }
                Track track = _TracksControl.TracksSource.Tracks.TrackByName(name);
                if (track == null) continue;
                switch (action)
                {
                    case UndoAction.Delete:
                        track.DeleteTrackItem(oid);
                        break;
                    case UndoAction.Insert:
                        track.Recall(oid);
                        break;
                    case UndoAction.Transform:
                        track.UpdateTrackItem(oid, item);
                        break;
                }
            }
        }

        internal void Close()
        {
            _Writer.Close();
            _Count = 0;
        }
    }
}
