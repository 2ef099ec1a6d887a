using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using VideoTimeline.TracksCore;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;

namespace VideoTimeline.Undo
{
    /// <summary>
    /// Redo entries are kept newest last and capped by RedoLimit. A temporary file created here is
    /// deleted on Close.
    /// </summary>
    public class TrackRedoPool : IDisposable
    {
        TrackControl _TracksControl;
        private TrackRedoSingle _multi;

        private string _redoFileName;//temp file that store redo content
        private int _redoLimit;

        List<TrackRedoSingle> _list = new List<TrackRedoSingle>();

        //limits to redo stack size, in order to limit the file size and improve performance
        private void AdjustStack()
        {
            // When the count is above RedoLimit, the oldest entries (index 0) are dropped. For
            // example, 1003 entries with a limit of 1000 lose the first 3.
            if (_list.Count == 0) return;

            if (_list.Count > RedoLimit)
            {
                int excess = _list.Count - RedoLimit;
                for (int i = 0; i < excess; i++)
                {
                    TrackRedoSingle single = _list[0];//the first single
                    single.MustReset = false;
                    single.Close();
                    _list.RemoveAt(0);//remove the first single
                }
            }
        }

        public TrackRedoPool(TrackControl control)
        {
            _TracksControl = control;
            RedoLimit = 1000;

            //creates an empty file
            _redoFileName = Path.GetTempFileName();
            using (BinaryWriter bw = new BinaryWriter(new FileStream(_redoFileName, FileMode.Create, FileAccess.Write)))
            {
                int sz = 4;
                bw.Write(sz);//redo records count
            }
        }

        public void Dispose()
        {
            Close();
        }

        //if this function is not called (e.g. after System.Exit), the file will not delete
        internal void Close()
        {
            // Passes false because the file is deleted right after, so there is no need to rewrite
            // it.
            Clear(false);
            if (File.Exists(_redoFileName)) File.Delete(_redoFileName);
        }


       #region Main Methods

        /// <summary>
        /// The new entry becomes the current one. AddRedo and EndRedo act on it, and after EndRedo
        /// further AddRedo calls are ignored until the next BeginRedo.
        /// </summary>
        public void BeginRedo()
        {
            AdjustStack();
            TrackRedoSingle single = new TrackRedoSingle(_TracksControl);
            single.BeginRedo();
            _list.Add(single);
            _multi = single;
        }

        public void AddRedo(Track track, int oid, UndoAction action)
        {
            if (_multi == null) return;
            _multi.AddRedo(track, oid, action);
        }

        public void EndRedo()
        {
            if (_multi == null) return;

            _multi.EndRedo();
            _multi = null;
        }

        public bool CanRedo()
        {
            return _list.Count > 0;
        }

        public void Clear(bool clean)
        {
            // Entries are closed newest first.
            for (int i = _list.Count - 1; i >= 0; i--) _list[i].Close();
            
            _list.Clear();

            if (clean)//empty it
            {
                //creates an empty file
                using (BinaryWriter bw = new BinaryWriter(new FileStream(_redoFileName, FileMode.Create, FileAccess.Write)))
                {
                    int sz = 4;
                    bw.Write(sz);//redo records count
                }
            }
        }

        public string GetVerb()
        {
            if (_list.Count == 0) return "Cannot Redo";

            return "Redo";
        }

        /// <summary>
        /// Replays only the newest entry, then closes and removes it. An empty stack does nothing.
        /// </summary>
        public void Redo()
        {
            if (_list.Count == 0) return;

            TrackRedoSingle single = _list[_list.Count - 1];
            _list.RemoveAt(_list.Count - 1);//remove last
            List<TrackRedoSingle> older = _list;
            _list = new List<TrackRedoSingle>();//the undo entry the replay records clears this empty list, not the older steps
            single.Redo();
            single.Close();//close files
            _list = older;
        }
        #endregion


        //stack size
        public int RedoLimit
        {
            set
            {
                // Values below 1 are ignored and the previous limit is kept. Lowering the limit
                // trims the stack at once.
                if (value < 1) return;
                _redoLimit = value;
                AdjustStack();
            }
            get
            {
                return _redoLimit;
            }
        }

    }

}
