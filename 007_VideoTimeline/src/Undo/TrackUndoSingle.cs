/*
 * Writes undo records for track items into a shared binary file and replays them. The file starts
 * with a 4-byte offset. BeginUndo opens the file, seeks to the remembered group start _LastOffset
 * and clears redo. AddUndo appends one record per item, and EndUndo writes the end position into
 * the header and closes the stream. Undo seeks back to _LastOffset, reads _Count records in order
 * and applies the inverse of each to the named track while feeding the redo log, and Close writes
 * _LastOffset back into the header when MustReset is set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;
using VideoTimeline.Engine;

namespace VideoTimeline.Undo
{
    public class TrackUndoSingle : IDisposable
    {
        private TrackControl _TracksControl;
        /// <summary>
        /// Number of records written in the current group; Undo reads exactly this many records, so
        /// it must match what AddUndo wrote since BeginUndo reset it.
        /// </summary>
        private int _Count;
        private UndoAction _GlobalUndoAction;
        /// <summary>
        /// File position where the current group starts, read from the header in the constructor;
        /// EndUndo does not advance it, so Undo always rereads the group that starts here.
        /// </summary>
        private int _LastOffset;

        private Stream _Stream;
        private BinaryReader _Reader;
        private BinaryWriter _Writer;

        /// <summary>
        /// Defaults to true, so Dispose rewrites the header with _LastOffset unless a caller turns
        /// this off.
        /// </summary>
        private bool _MustReset = true;
        public bool MustReset
        {
            get { return _MustReset; }
            set { _MustReset = value; }
        }

        private void OpenUndoStream()
        {
            if (File.Exists(_TracksControl.Undo.UndoFileName))
            {
                // Reader and writer wrap the same stream and share one position, and
                // FileShare.ReadWrite lets the short-lived streams from GetUndoWriter and
                // GetUndoReader open the file at the same time.
                _Stream = new FileStream(_TracksControl.Undo.UndoFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                _Reader = new BinaryReader(_Stream);
                _Writer = new BinaryWriter(_Stream);
            }
            else
                _Stream = null;
        }

        internal void CloseUndoStream()
        {
            // A second call, or a call when OpenUndoStream found no file, does nothing.
            if (_Stream == null || _Reader == null) return;

            _Reader.Close();
            _Writer.Close();
            _Stream.Close();
            _Stream = null;
            _Reader = null;
            _Writer = null;
        }

        private BinaryWriter GetUndoWriter()
        {
            // A fresh stream starts at position 0, so Close's single Write overwrites the 4-byte
            // header.
            return new BinaryWriter(new FileStream(_TracksControl.Undo.UndoFileName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite));
        }

        private BinaryReader GetUndoReader()
        {
            try
            {
                return new BinaryReader(new FileStream(_TracksControl.Undo.UndoFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            }
            catch (Exception ex)
            {
                // The error is reported as non-fatal, and the null return makes the constructor
                // keep _LastOffset at 0.
                TimelineGlobals.Preferences.OnGeneralError(ex, false);
                return null;
            }
        }

        public TrackUndoSingle(TrackControl control)
        {
            _TracksControl = control;

            BinaryReader reader = GetUndoReader();
            if (reader == null) return;
            // The header int is the group start offset.
            _LastOffset = reader.ReadInt32();
            reader.Close();
        }

        public void Dispose()
        {
            Close();
        }

        internal void Close()
        {
            // Writing _LastOffset puts the header back to the group start, replacing the end
            // position EndUndo stored there.
            if (MustReset)
            {
                BinaryWriter writer = GetUndoWriter();
                writer.Write(_LastOffset);
                writer.Close();
            }

        }

        internal void UnDeleteFromSelection()
        {
            BeginUndo(UndoAction.Delete);
            try
            {
                foreach (KeyValuePair<Track, List<int>> membership in _TracksControl.Selection)
                {
                    Track track = membership.Key;
                    if (!track.IsOpened || !track.Unlocked) continue;      //Locked Track has no Undo

                    foreach (int oid in membership.Value)
                        AddUndo(track, oid, UndoAction.Delete);
                }
            }
            finally
            { EndUndo(); }
        }

        internal void AddUndo(Track track, int oid, UndoAction action)
        {
            // Records are written only between BeginUndo and EndUndo, while the stream is open.
            if (_Writer == null) return;
            TrackItem item = null;
            // Only Transform records carry item data; if the item cannot be loaded, nothing is
            // written and _Count stays unchanged.
            if (action == UndoAction.Transform)
            {
                item = track.LoadTrackItem(oid);
                if (item == null) return;
            }

            byte action_b = (byte)action;
            _Writer.Write(action_b);

            // Undo reads this byte back with ReadBoolean. For example, a Delete record for track
            // "A" and oid 5 takes 1 + 1 + 2 (length-prefixed string) + 4 = 8 bytes.
            byte name_len = !String.IsNullOrEmpty(track.Name) ? (byte)1 : (byte)0;
            _Writer.Write(name_len);
            if (name_len != 0) _Writer.Write(track.Name);

            _Writer.Write(oid);
            if (action == UndoAction.Transform)
            {
                // The point count comes before TrackItemID, and Undo reads them in the same order
                // and passes them to CreateTrackItem as type and count.
                _Writer.Write(item.Points.Count);
                _Writer.Write(item.TrackItemID);
                item.SaveToStream(_Writer);
            }
            _Count++;
        }

        internal void AddUnTransform(Track layer, int oid)
        {
            BeginUndo(UndoAction.Transform);
            try
            {
                AddUndo(layer, oid, UndoAction.Transform);
            }
            finally { EndUndo(); }
        }

        internal void UnTransformFromSelection()
        {
            BeginUndo(UndoAction.Transform);
            try
            {
                foreach (KeyValuePair<Track, List<int>> membership in _TracksControl.Selection)
                {
                    Track track = membership.Key;
                    if (!track.IsOpened || !track.Unlocked) continue;      //Locked Track has no Undo

                    foreach (int oid in membership.Value)
                        AddUndo(track, oid, UndoAction.Transform);
                }
            }
            finally
            { EndUndo(); }
        }

        internal void BeginUndo(UndoAction action)
        {
            // A nested BeginUndo is ignored, so the first action of the group stays in
            // _GlobalUndoAction.
            if (_Stream != null) return;
            _GlobalUndoAction = action;
            OpenUndoStream();
            if (_Stream == null) return;
            _Stream.Position = _LastOffset;
            _Count = 0;
            // Starting a new undo group clears the redo log.
            _TracksControl.Redo.Clear(true);
        }

        internal void EndUndo()
        {
            if (_Stream == null) return;
            // The end of the group goes into the header; for example, with a start of 4 and two
            // 8-byte records, 20 is written at position 0.
            int temp = (int)_Stream.Position;
            _Stream.Position = 0;
            _Writer.Write(temp);
            CloseUndoStream();
        }

        internal string GetVerb()
        {
            switch (_GlobalUndoAction)
            {
                case UndoAction.Delete:
                    return "Undo erase";
                case UndoAction.Insert:
                    return "Undo insert";
                case UndoAction.Transform:
                    return "Undo transform";
                default:
                    return "Cannot undo";
            }
        }

        internal void Undo()
        {
            // Nothing was recorded in the current group, so there is nothing to replay.
            if (_Count == 0) return;
            OpenUndoStream();
            if (_Stream == null) return;

            _TracksControl.Redo.BeginRedo();
            try
            {
                _Stream.Position = _LastOffset;
                TrackItem item;
                int type;
                for (int i = 1; i <= _Count; i++)
                {
                    UndoAction action = (UndoAction)_Reader.ReadByte();

                    string name;
                    // Despite its name, this flag says whether a track name follows.
                    bool updateGeometry = _Reader.ReadBoolean();
                    if (updateGeometry)
                        name = _Reader.ReadString();
                    else
                        name = string.Empty;

                    int oid = _Reader.ReadInt32();
                    item = null;
                    // A record without a name looks up the track by an empty string.
                    Track layer = _TracksControl.TracksSource.Tracks.TrackByName(name);
                    if (action == UndoAction.Transform)
                    {
                        int count = _Reader.ReadInt32();
                        type = _Reader.ReadInt32();
                        item = TimelineGlobals.CreateTrackItem(type, count);
                        item.LoadFromStream(_Reader);
                    }

                    // Skipping here is done only after the whole record is read, so the stream
                    // stays aligned for the records that follow.
                    if (layer == null) continue;

                    // AddRedo is called before the change is applied to the layer.
                    _TracksControl.Redo.AddRedo(layer, oid, action);
                    // Each record is undone by its inverse: a Delete is recalled, an Insert is
                    // deleted, and a Transform puts back the saved item.
                    switch (action)
                    {
                        case UndoAction.Delete:
                            layer.Recall(oid);
                            break;
                        case UndoAction.Insert:
                            layer.DeleteTrackItem(oid);
                            break;
                        case UndoAction.Transform:
                            layer.UpdateTrackItem(oid, item);
                            break;
                    }
                }
            }
            finally
            {
                // The redo group and the stream are closed even if reading a record throws.
                _TracksControl.Redo.EndRedo();
                CloseUndoStream();
            }
        }
    }
}
