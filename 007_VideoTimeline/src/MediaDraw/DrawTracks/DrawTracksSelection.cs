/*
 * Keeps the list of selected timeline tracks for a DrawTrackControl and tells that control when
 * the selection changes. Clear and Toggle wrap their changes in a BeginUpdate/EndUpdate pair, and
 * the control is told about the change at EndUpdate only if it reports that the selection changed.
 * The bounds methods build a rectangle in real (timeline) units around the selected events. That
 * rectangle is used to repaint the selection area and can be padded by a pixel margin and fitted
 * to the control's visual window.
 */
namespace VideoTimeline.MediaDraw.DrawTracks
{
    #region Using Directives

    using System.Collections.Generic;

    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    using Lorbefen.BrimeNia.Core;
    
    #endregion

    /// <summary>
    /// Selected track list
    /// </summary>
    public class DrawTracksSelection: List<DrawTrack>
    {
        private DrawTrackControl _TrackControl;
        /// <summary>
        /// Gates only Add and Toggle. Unselect, Clear and DeleteSelection still work when it is
        /// false.
        /// </summary>
        private bool _Enabled;
        /// <summary>
        /// A single flag, not a counter. Clear and Toggle save its old value and call EndUpdate
        /// only when they set it themselves, so only the outermost caller raises the change
        /// notification.
        /// </summary>
        private bool _InUpdate;

        public DrawTrackControl TrackControl
        {
            get { return _TrackControl; }
            set { _TrackControl = value; }
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        public bool InUpdate
        {
            get { return _InUpdate; }
            set { _InUpdate = value; }
        }

        public DrawTracksSelection(DrawTrackControl control)
            : base()
        {
            TrackControl = control;
            Enabled = true;
        }

        public DrawTracksSelection()
            : this (null)
        {
        }

        /// <summary>
        /// Hides List.Add so a disabled selection ignores the call and a track already in the list
        /// is not added a second time.
        /// </summary>
        public void Add(DrawTrack track)
        {
            if (!Enabled || IndexOf(track) >= 0) return;
            base.Add(track);
        }

        public void BeginUpdate()
        {
            _InUpdate = true;
        }

        public void Clear()
        {
            if (Count == 0) return;
            bool oldInUpdate = _InUpdate;
            if (!oldInUpdate) BeginUpdate();
            try
            {
                base.Clear();
            }
            finally
            {
                if (!oldInUpdate) EndUpdate();
            }
        }

        /// <summary>
        /// Calls the base Remove directly, so no update bracket is opened and no change
        /// notification is raised here.
        /// </summary>
        public void Unselect(DrawTrack track)
        {
            if (IndexOf(track) < 0) return;
            Remove(track);
        }

        public void DeleteSelection()
        {
            // all items must be removed from their tracks
            List<DrawTrack> items = new List<DrawTrack>(this);
            // Sorting by EventIndex from highest to lowest keeps later removals valid when several
            // entries share one Events list. For example, with indices 2 and 5, removing 5 first
            // leaves index 2 still pointing at the right event.
            items.Sort((a, b) => b.EventIndex.CompareTo(a.EventIndex));
            foreach (DrawTrack track in items)
            {
                // Each entry removes the event at its own EventIndex from its track, highest index
                // first, and this happens before the selection is emptied.
                track.Events.RemoveAt(track.EventIndex);
            }
            // and of course remove them from selection as well
            Clear();
        }

        public void EndUpdate()
        {
            // Without an open update there is nothing to close, so a stray EndUpdate raises no
            // event.
            if (!_InUpdate) return;
            _InUpdate = false;
            // by default we must send the OnSelectionChanged event to the TrackControl only if there are no 
            // more nested BeginUpdate.. EndUpdates
            if (TrackControl != null && TrackControl.OnIsSelectionChanged()) TrackControl.OnSelectionChanged();
        }

        public void EndUpdate(bool raiseEvent)
        {
            if (!_InUpdate) return;
            _InUpdate = false;
            // we may override the default raiseEvent behaviour
            if (raiseEvent && TrackControl != null && TrackControl.OnIsSelectionChanged()) TrackControl.OnSelectionChanged();
        }

        public RectReal GetBounds(int marginSize, bool exactArea)
        {
            return DoGetBounds(marginSize, exactArea, false);
        }

        /// <summary>
        /// Same as GetBounds(4, false): a 4-pixel margin, fitted to the visual window.
        /// </summary>
        public RectReal GetBounds()
        {
            return DoGetBounds(4, false, false);
        }

        public RectReal GetExactBounds(int marginSize, bool exactArea)
        {
            return DoGetBounds(marginSize, exactArea, true);
        }

        private RectReal DoGetBounds(int marginSize, bool exactArea, bool exactBounds)
        {
            // Starts as Invalid, which is also what comes back when there is no control or the
            // selection is empty.
            RectReal res = RectReal.Invalid;

            if (TrackControl == null || Count == 0)
            {
                return res;
            }

            RectReal eltReal = RectReal.Empty;
            RectReal canvasReal = RectReal.Empty;
            if (!exactArea)
            {
                canvasReal = TrackControl.Grapher.CurrentParams.VisualWindow;
            }

            bool isSelEmpty = true;

            foreach (DrawTrack track in this)
            {
                // add element borders
                double y0, y1;
                TrackControl.GetDrawTrackItemYPos(track.TrackIndex, out y0, out y1);
                // Each event spans Delay to Delay + Duration across its track row. For example,
                // Delay 2 and Duration 3 give x from 2 to 5.
                eltReal = new RectReal(track.Event.Delay, y0, track.Event.Delay + track.Event.Duration, y1);
                // grow out the current bouding box
                PointReal emaxT = res.Emax;
                PointReal eminT = res.Emin;
                Globals.MaxBound(ref emaxT, eltReal.Emax);
                res.Emax = emaxT;
                Globals.MinBound(ref eminT, eltReal.Emin);
                res.Emin = eminT;
                isSelEmpty = false; // found at least one element in the bounding box
            }

            if (!exactArea)
            {
                // extend the selected range only if we don't request the exact area
                if (!isSelEmpty)
                {
                    // The pixel margin is turned into real-unit distances per axis and added to
                    // every side.
                    double xw = TrackControl.Grapher.DistToRealX((float)marginSize);
                    double yh = TrackControl.Grapher.DistToRealY((float)marginSize);
                    res.Emin.X -= xw; res.Emax.X += xw;
                    res.Emin.Y -= yh; res.Emax.Y += yh;
                }

                // The result is replaced by the visual window or cut to its intersection with it,
                // depending on how the two rectangles contain each other. Otherwise it stays as
                // computed.
                if (canvasReal.IsFullInsideBounds(res))
                    res = canvasReal;
                else if (!res.IsFullInsideBounds(canvasReal))
                    res = canvasReal.IntersectRect(res);
            }
            
            return res;
        }

        public bool IsSelected(DrawTrack track)
        {
            return IndexOf(track) >= 0;
        }

        public void RepaintSelectionArea()
        {
            if (TrackControl == null || Count == 0) return;
            TrackControl.RefreshRect(GetBounds(4, false));
        }

        public void RepaintSelectionArea(int marginSize)
        {
            if (TrackControl == null || Count == 0) return;
            TrackControl.RefreshRect(GetBounds(marginSize, false));
        }

        public void Toggle(DrawTrack track)
        {
            if (!Enabled) return;
            bool oldInUpdate = _InUpdate;
            if (!oldInUpdate) BeginUpdate();
            try
            {
                // Removing through RemoveAt(i) and adding through base.Add skip the Enabled and
                // duplicate checks in Add, which are not needed here.
                int i = IndexOf(track);
                if (i >= 0)
                    RemoveAt(i);
                else
                    base.Add(track);
            }
            finally
            {
                if (!oldInUpdate) EndUpdate();
            }
        }

        public void UnselectAndRepaint()
        {
            if (Count == 0) return;

            // The bounds must be taken before Clear, because once the list is empty DoGetBounds
            // returns Invalid.
            RectReal rectSel = GetBounds(4, false);
            Clear();
            // The rectangle is only refreshed when it is valid, which needs a control to be
            // present.
            if (TrackControl != null && !rectSel.IsInvalid()) TrackControl.RefreshRect(rectSel);
        }
    }

}
