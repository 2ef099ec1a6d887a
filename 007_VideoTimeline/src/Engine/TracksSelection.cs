/*
 * Keeps the selection as a map from each track to the ids of its selected objects; a track whose
 * list becomes empty is removed. Single-item changes go through AddItem or Unselect, which notify
 * the owning TrackControl only when no update is open. BeginUpdate and EndUpdate batch many
 * changes into one notification, which fires only if TrackControl.OnIsSelectionChanged returns
 * true. Selection bounds merge the record bounds of each open track. They can be padded by a pixel
 * margin and combined with the grapher's visual window, and the result drives repainting. Enabled
 * false stops Add, CopyFrom and Toggle, but the Unselect methods, Clear and DeleteSelection still
 * work.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoTimeline;
using VideoTimeline.TracksCore;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TrackItems;

namespace VideoTimeline.Engine
{
    public class TracksSelection : Dictionary<Track, List<int>>
    {
    
        // Members
        TrackControl _TrackControl;
        bool _Enabled;
        /// <summary>
        /// A plain flag, not a counter, so the first EndUpdate ends any nesting. Callers that may
        /// run inside an open update save its state first and end only an update they opened
        /// themselves.
        /// </summary>
        bool _InUpdate;

        // Properties
        public TrackControl TrackControl
        {
            get
            {
                return _TrackControl;
            }
            set
            {
                _TrackControl = value;
            }
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }
    
        /// <summary>
        /// Setting this directly changes the flag without raising any notification.
        /// </summary>
        public bool InUpdate
        {
            get
            {
                return _InUpdate;
            }
            set
            {
                _InUpdate = value;
            }
        }
    
        /// <summary>
        /// Total objects in selection list
        /// </summary>
        public int SelectedCount
        {
            get
            {
                // Sums the id counts over all tracks. AddItem never stores an id twice, so each
                // selected object counts once.
                int count = 0;
                foreach(List<int> i in this.Values)
                {
                    count += i.Count;
                }
                return count;
            }        
        }
        public TracksSelection(TrackControl control)
        {
            this.TrackControl = control;
            Enabled = true;
        }

        /// <summary>
        /// With no TrackControl, no notifications are raised and the bounds methods return
        /// RectReal.Invalid.
        /// </summary>
        public TracksSelection()
            : this((TrackControl)null)
        {
        }

        // Methods . Add/Remove
        public void Add(Track track, int oid)
        {
            // Ignored when the selection is disabled or the track is locked.
            if (!Enabled || !track.Unlocked) return;
            List<int> list;
            if (!TryGetValue(track, out list))
            {
                list = new List<int>();
                // base.Add is needed here, because this class declares its own Add(Track,
                // List<int>), which would treat the list as ids to select.
                base.Add(track, list);
            }
            // AddItem appends only an id not already present, so the list cannot be empty here.
            AddItem(track, list, oid);
            if (list.Count == 0)
                Remove(track);
        }

        private void AddItem(Track track, List<int> list, int oid)
        {
            // Duplicate ids are skipped with a linear search. Outside an update, each added id
            // gives TrackControl a separate chance to notify.
            if (list.IndexOf(oid) >= 0) return;
            list.Add(oid);
            if (!_InUpdate && this.TrackControl != null && this.TrackControl.OnIsSelectionChanged())
                this.TrackControl.OnSelectionChanged();
        }

        public void Add(Track track, List<int> sourceList)
        {
            if (!Enabled || !track.Unlocked) return;
            List<int> list;
            if (!TryGetValue(track, out list))
            {
                list = new List<int>();
                base.Add(track, list);
            }
        
            // The earlier update state is remembered so that a caller's open update is left open
            // and the caller's EndUpdate does the notifying. An empty sourceList leaves the newly
            // created list empty, so it is removed again right away.
            bool inUpdate = _InUpdate;
            if (!inUpdate)
                BeginUpdate();
        
            foreach (int oid in sourceList)
            {
                AddItem(track, list, oid);
            }
            if (list.Count == 0)
                Remove(track);

            if (!inUpdate)
                EndUpdate();
        }

        public void CopyFrom(TracksSelection source)
        {
            if (!Enabled) return;
            this.Clear();
            // The control is taken from the source only when this selection already has one, so a
            // selection with no control keeps none.
            if (this.TrackControl != null)
                this.TrackControl = source.TrackControl;
        
            // Clear has already run and may have notified on its own. The copy then runs inside
            // one update, so the copied ids give one notification. Entries are copied without the
            // Unlocked check that Add makes.
            BeginUpdate();
            foreach (KeyValuePair<Track, List<int>> item in source)
            {
                List<int> list;
                if (!TryGetValue(item.Key, out list))
                {
                    list = new List<int>();
                    base.Add(item.Key, list);
                }
                foreach (int oid in item.Value)
                {
                    AddItem(item.Key, list, oid);
                }
                if (list.Count == 0)
                    Remove(item.Key);
            }
            EndUpdate();
        }

        public void BeginUpdate()
        {
            _InUpdate = true;
        }

        // Remove all selected tracks
        new public void Clear()
        {
            // An empty selection returns early, so no notification is raised. Because the method
            // is declared with new, a call through a plain Dictionary reference runs the base
            // Clear and bypasses this.
            if (this.Count == 0) return;
            bool alreadyActive = _InUpdate;
            if (!alreadyActive)
                BeginUpdate();
            // The finally block ends the update even if the base Clear throws.
            try
            {
                base.Clear();
            }
            finally
            {
                if (!alreadyActive)
                    EndUpdate();
            }
        }

        /// <summary>
        /// Unselect track object by its id
        /// </summary>
        /// <param name="track">the track</param>
        /// <param name="oid">id of the object</param>
        public void Unselect(Track track, int oid)
        {         
            List<int> list;
            // Unknown tracks and ids are ignored. Removing the last id removes the track entry, so
            // no empty lists stay in the map.
            if (!TryGetValue(track, out list)) return;
            int index = list.IndexOf(oid);
            if (index == -1) return;
            list.RemoveAt(index);
            if (list.Count == 0)
                Remove(track);
            if (!_InUpdate && this.TrackControl != null && this.TrackControl.OnIsSelectionChanged())
                this.TrackControl.OnSelectionChanged();
        }

        public void Unselect(Track track, List<int> sourceList)
        {
        
            List<int> list;
            if (!TryGetValue(track, out list)) return;
        
            // Unlike Add, this does not check whether an update is already open. EndUpdate in the
            // finally block clears the flag and may notify either way. A null sourceList removes
            // nothing.
            BeginUpdate();
            try
            {
                if (sourceList != null)
                {
                    foreach (int oid in sourceList)
                        list.Remove(oid);
                }
                if (list.Count == 0)
                    Remove(track);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Unselects all the objects, concerning given track
        /// </summary>
        /// <param name="track"></param>
        public void UnselectTrack(Track track)
        {
            List<int> list;
            if (!TryGetValue(track, out list)) return;
        
            this.BeginUpdate();
            // The whole entry is dropped and one notification check follows in EndUpdate.
            base.Remove(track);
            this.EndUpdate();
        }

        /// <summary>
        /// Deletes all the selected shapes
        /// </summary>
        public void DeleteSelection()
        {
            // Each selected object is deleted through its own track before the selection is
            // cleared. No update is opened around the deletes, and Clear then notifies once.
            foreach (KeyValuePair<Track, List<int>> i in this)
            {
                foreach (int j in i.Value)
                {
                    i.Key.DeleteTrackItem(j);
                }
            }
            Clear();
        }

        public void EndUpdate()
        {
            // Does nothing unless an update is open, so extra calls raise no notification.
            if (!_InUpdate)
                return;
            _InUpdate = false;
            if (this.TrackControl != null && this.TrackControl.OnIsSelectionChanged())
                this.TrackControl.OnSelectionChanged();
        }

        public void EndUpdate(bool raiseEvent)
        {
            if (!_InUpdate)
                return;
            _InUpdate = false;
            // With raiseEvent false, the batch ends without notifying.
            if (raiseEvent && this.TrackControl != null && this.TrackControl.OnIsSelectionChanged())
                this.TrackControl.OnSelectionChanged();
        }
    
        /// <summary>
        /// Returns bound rectangle of selected shapes
        /// </summary>
        /// <param name="marginSize">margin area size, used to widen bounds a little</param>
        /// <param name="exactArea">if True, don't compare bounds to visual window</param>
        /// <returns></returns>
        public RectReal GetBounds(int marginSize, bool exactArea)
        {
            return DoGetBounds(marginSize, exactArea, false);
        }

        public RectReal GetBounds()
        {
            // Default form: 4-pixel margin, combined with the visual window.
            return DoGetBounds(4, false, false);
        }

        /// <summary>
        /// Same as GetBounds(int), but returns exact bound rectangle of selected shapes
        /// only, not far parents - for animation purposes
        /// </summary>
        /// <param name="marginSize">margin area size, used to widen bounds a little</param>
        /// <param name="exactArea">if True, don't compare bounds to visual window</param>
        /// <returns></returns>
        public RectReal GetExactBounds(int marginSize, bool exactArea)
        {
            return DoGetBounds(marginSize, exactArea, true);
        }

        private RectReal DoGetBounds(int marginSize, bool exactArea, bool exactBounds)
        {
            // The result starts as RectReal.Invalid and is returned unchanged when there is no
            // control or nothing is selected. Closed tracks and tracks whose record bounds are
            // invalid are skipped. Every other track's bounds are merged into the result's corners
            // through Globals.MaxBound and Globals.MinBound.
            RectReal result = RectReal.Invalid;
            if (TrackControl == null || this.Count == 0)
                return result;
            RectReal bounds = RectReal.Empty;
            RectReal visualWindow = RectReal.Empty;
            if (!exactArea)
            {
                visualWindow = TrackControl.Grapher.CurrentParams.VisualWindow;
            }
            bool boundExist = false;
            foreach (KeyValuePair<Track, List<int>> ii in this)
            {
                if (!ii.Key.IsOpened)
                {
                    continue;
                }
                bounds = ii.Key.GetBoundsForRecords(ii.Value);
                if (bounds.IsInvalid()) continue;
                
                PointReal pmax = result.Emax;
                PointReal pmin = result.Emin;
                Globals.MaxBound(ref pmax, bounds.Emax);
                result.Emax = pmax;
                Globals.MinBound(ref pmin, bounds.Emin);
                result.Emin = pmin;
                boundExist = true;
            }
            // The margin is given in screen pixels and converted to real distances by the grapher
            // on each axis; it is applied only if some track gave bounds. Then the visual window
            // is chosen if visualWindow.IsFullInsideBounds(result), the padded result is kept if
            // result.IsFullInsideBounds(visualWindow), and otherwise IntersectRect of the two is
            // returned.
            if (!exactArea)
            {
                // Here we make margin areas
                if (boundExist)
                {
                    double dx = TrackControl.Grapher.DistToRealX((float)marginSize);
                    double dy = TrackControl.Grapher.DistToRealY((float)marginSize);
                    result.Emin.X -= dx;
                    result.Emax.X += dx;
                    result.Emin.Y -= dy;
                    result.Emax.Y += dy;
                }
                if (visualWindow.IsFullInsideBounds(result))
                    result = visualWindow;
                else if (result.IsFullInsideBounds(visualWindow))
                { }
                else
                    result = visualWindow.IntersectRect(result);
            }
            return result;
        }

        /// <summary>
        /// Is object specified by id seleceted ?
        /// </summary>
        /// <param name="track">the track</param>
        /// <param name="oid">id of the object</param>
        public bool IsSelected(Track track, int oid)
        {
            List<int> list;
            // False for a track with no selection, otherwise a linear search of its ids.
            return (TryGetValue(track, out list)) && (list.IndexOf(oid) >= 0);
        }

        /// <summary>
        /// Total objects in selection list for given track
        /// </summary>
        public int TrackSelectedCount(Track track)
        {
            List<int> list;
            if (TryGetValue(track, out list))
                return list.Count;
            else
                return 0;
        }

        /// <summary>
        /// Repaints area of current selection
        /// </summary>
        public void RepaintSelectionArea()
        {
            if (TrackControl == null || this.Count == 0)
                return;
            // Repaints the 4-pixel-padded bounds combined with the visual window.
            TrackControl.RefreshRect(GetBounds(4, false));
        }

        /// <summary>
        /// Repaints area of current selection
        /// </summary>
        /// <param name="marginSize">margin area size</param>
        public void RepaintSelectionArea(int marginSize)
        {
            if (TrackControl == null || this.Count == 0)
                return;
            TrackControl.RefreshRect(GetBounds(marginSize, false));
        }

        /// <summary>
        /// Toggles track object selection by its id
        /// </summary>
        /// <param name="track">the track</param>
        /// <param name="oid">id of the object</param>
        public void Toggle(Track track, int oid)
        {
            if (!Enabled)
                return;
            // Checks Enabled but not Unlocked, unlike Add. An id not yet selected is added, and a
            // selected one goes through Unselect. Unselect raises no notification here, because
            // the update is open. At most one notification follows, and only if this call opened
            // the update.
            bool alreadyActive = _InUpdate;
            if (!alreadyActive)
                BeginUpdate();
            try
            {
                List<int> list;
                if (!TryGetValue(track, out list))
                {
                    // A new list is stored for the track and filled here.
                    list = new List<int>();
                    base.Add(track, list);
                    AddItem(track, list, oid);
                    if (list.Count == 0)
                        Remove(track);
                }
                else if (list.IndexOf(oid) >= 0)
                {
                    Unselect(track, oid);
                }
                else
                {
                    AddItem(track, list, oid);
                }
            }
            finally
            {
                if (!alreadyActive)
                    EndUpdate();
            }
        }

        /// <summary>
        /// Unselects all selected and repaints the area they occupy
        /// </summary>
        public void UnselectAndRepaint()
        {
            if (this.Count == 0)
                return;
            // The bounds must be taken before Clear, because afterwards the selection is empty and
            // GetBounds returns Invalid. Nothing is repainted when the area is invalid.
            RectReal area = GetBounds(4, false);
            this.Clear();
            if (TrackControl != null && !area.IsInvalid())
                TrackControl.RefreshRect(area);
        }
    }
}
