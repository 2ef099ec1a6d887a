/*
 * Keeps a stack of TrackUndoSingle entries for a TrackControl, each pushed by one of the Begin,
 * UnTransform or Undelete calls, with the newest entry at the end of the list. BeginUndo opens an
 * entry as _Multi. AddUndo records into it only until EndUndo closes it. Undo applies and discards
 * the newest entry, and AdjustStack drops the oldest entries before each push. The class also
 * copies and pastes selected track items through the clipboard in a private binary format, and it
 * manages a temporary file that is created on construction, rewritten by Clear(true) and deleted
 * by Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VideoTimeline;
using VideoTimeline.Engine;
using System.Windows.Forms;

using VideoTimeline.TracksCore;
using Lorbefen.BrimeNia.WinForms;

namespace VideoTimeline.Undo
{
    public class TrackUndoPool : IDisposable 
    {
        private string _UndoFileName;
        private TrackControl _TracksControl;
        private TrackUndoSingle _Multi;
        private int _UndoLimit;

        public string UndoFileName
        {
            get { return _UndoFileName; }
        }
        /// <summary>
        /// Trimming runs before a push rather than after it, so the list can hold UndoLimit + 1
        /// entries right after adding. Example: with a limit of 1000 and 1000 entries nothing is
        /// trimmed, and the push makes 1001.
        /// </summary>
        private void AdjustStack()
        {
            if (_List.Count == 0)
                return;
            if (_List.Count > UndoLimit)
            {
                int excess = _List.Count - UndoLimit;
                for (int i = 0; i < excess; i++)
                {
                    // The oldest entries sit at index 0 and are closed before they are removed.
                    TrackUndoSingle s = _List[0];
                    s.MustReset = false;
                    s.Close();
                    _List.RemoveAt(0);
                }
            }
        }
        private List<TrackUndoSingle> _List = new List<TrackUndoSingle>();

        public TrackUndoPool(TrackControl control)
        {
            _TracksControl = control;
            _UndoLimit = 1000;
            _UndoFileName = System.IO.Path.GetTempFileName();
            // GetTempFileName already creates an empty file. FileMode.Create truncates it, and the
            // file then gets the same four-byte header that Clear(true) writes.
            System.IO.Stream s = new System.IO.FileStream(_UndoFileName, System.IO.FileMode.Create, FileAccess.Write);
            BinaryWriter w = new BinaryWriter(s);
            try
            {
                int v = 4;
                w.Write(v);
            }
            finally
            {
                s.Close();
                w.Close();
            }
            
        }
        public void Dispose()
        {
            Close();
        }

        internal void Close()
        {
            
            // Passing false skips rewriting the file because the file is deleted next.
            Clear(false);
            _List = null;
            if (System.IO.File.Exists(_UndoFileName))
                System.IO.File.Delete(_UndoFileName);
        }

        public void UndeleteFromSelection()
        {
            // The undelete runs as its own one-off entry and does not touch _Multi, so it cannot
            // receive AddUndo calls.
            AdjustStack();
            TrackUndoSingle single = new TrackUndoSingle(_TracksControl);
            single.UnDeleteFromSelection();
            _List.Add(single);
        }

        public void AddUndo(TracksCore.Track track, int oid, UndoAction action)
        {
            // Outside a BeginUndo/EndUndo bracket the record is silently dropped.
            if (_Multi == null)
                return;
            _Multi.AddUndo(track, oid, action);
        }

        public void UnTransform(TracksCore.Track track, int oid)
        {
            AdjustStack();
            TrackUndoSingle single = new TrackUndoSingle(_TracksControl);
            single.AddUnTransform(track, oid);
            _List.Add(single);
        }

        public void UnTransformFromSelection()
        {
            AdjustStack();
            TrackUndoSingle single = new TrackUndoSingle(_TracksControl);
            single.UnTransformFromSelection();
            _List.Add(single);
        }

        public void BeginUndo(UndoAction action)
        {
            AdjustStack();
            TrackUndoSingle single = new TrackUndoSingle(_TracksControl);

            single.BeginUndo(action);
            _List.Add(single);
            // A second BeginUndo before EndUndo makes the new entry current and leaves the earlier
            // one on the stack unfinished.
            _Multi = single;

        }

        public bool CanPaste()
        {
            IDataObject dataObj = Clipboard.GetDataObject();
            // The format name has to match the one used by CopyToClipboardFromSelection and
            // PasteFromClipboardTo.
            return (dataObj !=null) && (dataObj.GetDataPresent("TIMELINE_CLIPBD_FORMAT_BIN"));
        }
        public bool CanUndo()
        {
            return (_List.Count > 0);
        }
        public void Clear(bool clean)
        {
            _List.Clear();
            if (clean)
            {
                System.IO.Stream s = new System.IO.FileStream(_UndoFileName, System.IO.FileMode.Create, FileAccess.Write);
                BinaryWriter w = new BinaryWriter(s);
                try
                {
                    int v = 4;
                    w.Write(v);
                }
                finally
                {
                    w.Close();
                }
            }
        }
        
        public void CopyToClipboardFromSelection()
        {
            if (_TracksControl.Selection.Count == 0)
                return;
            TracksCore.Track track1;

            // Layout: an Int32 item count, then for each item its track index, point count, item
            // ID and the item's own serialised data. PasteFromClipboardTo reads these in the same
            // order.
            Stream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            int nbObj = 0;
            // The count is written as 0 here and overwritten at the end, once the number of
            // written items is known.
            w.Write(nbObj);
                 
            foreach (KeyValuePair<TracksCore.Track,List<int>> pair in _TracksControl.Selection)            
            {
    
                track1 = pair.Key;
                // Items on tracks that are not opened are not copied.
                if (!track1.IsOpened)
                    continue;
                // The index stays -1 if the track is not in TracksSource.Tracks.
                int trackIndex = -1;
                for (int i = 0; i < _TracksControl.TracksSource.Tracks.Count; i++)
                {
                    if (track1 == _TracksControl.TracksSource.Tracks[i])
                    {
                        trackIndex = i;
                        break;
                    }
                }
              
                TracksCore.TrackItemStorageEnumerator enu= track1.GetTrackItemStorageEnumerator(pair.Value);
    
                foreach (TracksCore.TrackItemStorage item in enu)
                {
					TrackItems.TrackItem ti = item.LoadTrackItem();
                    // Items that fail to load are skipped and left out of nbObj.
                    if (ti == null)
                        continue;
                    w.Write(trackIndex);

                    w.Write(ti.Points.Count);
                    w.Write(ti.TrackItemID);
                    ti.SaveToStream(w);
                    nbObj++;
                }
            }
            // The writer seeks back to the start to replace the placeholder count. The stream is
            // left open because the clipboard data object holds it.
            w.BaseStream.Position = 0;
                w.Write(nbObj);
            IDataObject dataObj = new DataObject();
                dataObj.SetData("TIMELINE_CLIPBD_FORMAT_BIN", false, s);
            // With copy set to false, the clipboard data is not kept after the application exits.
            Clipboard.SetDataObject(dataObj,false);
        }

        public void EndUndo()
        {
            if (_Multi == null)
                return;
            _Multi.EndUndo();
            _Multi = null;
        }

        public string GetVerb()
        {
            if (_List.Count == 0)
                return "Cannot undo";
            // The verb always comes from the entry that Undo would apply next.
            return _List[_List.Count - 1].GetVerb();
        }

        public void PasteFromClipboard(TimeSpan start)
        {
            PasteFromClipboardTo(null, start);
        }

        public void PasteFromClipboardTo(TracksCore.Track track, TimeSpan start)
        {
              int v,trackIndex=-1;
            if (!CanPaste())
                return;
			int nbTrackItems, trackItemID;
			TrackItems.TrackItem ti;
            Lorbefen.BrimeNia.Core.Grapher g = (_TracksControl != null) ? _TracksControl.Grapher : null;
            IDataObject oldObj = Clipboard.GetDataObject();
            if (!oldObj.GetDataPresent("TIMELINE_CLIPBD_FORMAT_BIN"))
                return;
            MemoryStream mem = oldObj.GetData("TIMELINE_CLIPBD_FORMAT_BIN") as MemoryStream;
            BinaryReader r = new BinaryReader(mem);
            // The previous selection is replaced by the items being pasted.
            _TracksControl.Selection.Clear();
            mem.Position = 0;
            int nbObj = r.ReadInt32();
            // This default is overwritten for every item at the line that picks the source track,
            // so items always land on the track index they were copied from.
            if (track == null)
                track = _TracksControl.TracksSource.Tracks[0];
            for (v = 1; v <= nbObj; v++)
            {
                int trackIndexSrc = r.ReadInt32();

                nbTrackItems = r.ReadInt32();
                trackItemID = r.ReadInt32();
                ti = TimelineGlobals.CreateTrackItem(trackItemID, nbTrackItems);

                ti.LoadFromStream(r);
                if ((start != TimeSpan.Zero) && (ti is TrackItems.BaseTrackItem))
                {
                    // Duration is read before TrackStart is set and written back afterward, so the
                    // item keeps the length it was copied with. Every pasted item is placed at the
                    // same start time, and a zero start keeps the stored positions.
                    TimeSpan ts = ((TrackItems.BaseTrackItem)ti).Duration;
                    ((TrackItems.BaseTrackItem)ti).TrackStart = start;
                    ((TrackItems.BaseTrackItem)ti).Duration = ts;
                }
                ti.UpdateBounds();
                track = _TracksControl.TracksSource.Tracks[trackIndexSrc];
                // AddTrackItem returns the index that is then used to select the new item.
                trackIndex = track.AddTrackItem(ti);
                _TracksControl.Selection.Add(track, trackIndex);
            }
        }


        public void Pop()
        {
            if (_List.Count == 0)
                return;
            // The newest entry is discarded without being applied.
            _List[_List.Count - 1].Close();
            _List.RemoveAt(_List.Count - 1);
        }

        public void Undo()
        {
            if (_List.Count == 0)
                return;
            TrackUndoSingle o = _List[_List.Count - 1];
            // The entry is applied before it is closed and removed, and the selection is cleared
            // afterward.
            o.Undo();
            o.Close();
            _List.RemoveAt(_List.Count - 1);
            _TracksControl.Selection.Clear();
        }

        public int UndoLimit
        {
            get { return _UndoLimit; }
            set
            {
                // Values below 1 are ignored. Lowering the limit trims the stack immediately.
                if (value < 1)
                    return;
                _UndoLimit = value;
                AdjustStack();
            }
        }

    }
}
