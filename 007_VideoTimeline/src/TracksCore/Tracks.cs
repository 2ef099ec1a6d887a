using System.Collections.Generic;

namespace VideoTimeline.TracksCore
{
    public class Tracks : List<Track>
    {
        /// <summary>
        /// Source that every reordering method except IndexOf and TrackByName notifies through
        /// OnTracksCountChanged; the constructor stores it as given.
        /// </summary>
        private TracksSource _TracksSource;

        public Tracks(TracksSource trackSource)
        {
            _TracksSource = trackSource;
        }

        public TracksSource TracksSource
        {
            get { return _TracksSource; }
            set { _TracksSource = value; }
        }

        public Track this[string name]
        {
            get { return TrackByName(name); }
        }

        /// <summary>
        /// Compares names case-insensitively and returns the first match, so with duplicate names
        /// later tracks are never found; -1 when there is no match.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < this.Count; i++)
                if (string.Compare(this[i].Name, name, true) == 0)
                    return i;

            return -1;
        }

        public Track TrackByName(string name)
        {
            int index = IndexOf(name);

            return index < 0 ? null : this[index];
        }

        /// <summary>
        /// Moves the track to the last slot by shifting each later track down one place. With four
        /// tracks and index 1, tracks 2 and 3 move to slots 1 and 2, and the moved track lands at
        /// 3, which is returned.
        /// </summary>
        public int BringToTop(int index)
        {
            if (index >= 0 && index == Count - 1)
                return index;

            // The top index was handled above, so this returns 0 without notifying for a negative
            // index or one past the end.
            if (index < 0 || index >= Count - 1)
                return 0;

            Track td = this[index];

            for (int i = index; i < Count - 1; i++)
                this[i] = this[i + 1];
            
            this[Count - 1] = td;
            
            _TracksSource.OnTracksCountChanged();

            return Count - 1;
        }

        /// <summary>
        /// Has no range check of its own; an out-of-range index throws from the list indexer.
        /// </summary>
        public void Exchange(int index1, int index2)
        {
            Track td = this[index1];
            this[index1] = this[index2];
            this[index2] = td;
            _TracksSource.OnTracksCountChanged();
        }

        public void ChangePosition(int fromIndex, int toIndex)
        {
            if (fromIndex == toIndex || fromIndex < 0 || fromIndex > Count - 1 || toIndex < 0 || toIndex > Count - 1)
                return;

            Track track = this[fromIndex];
            
            // Inserting at toIndex + 1 before removing makes up for the shift that the removal
            // causes. With four tracks moving 0 to 2: insert at 3, remove 0, and the track ends at
            // 2.
            if (toIndex > fromIndex)
            {
                Insert(toIndex + 1, track);
                RemoveAt(fromIndex);
            }
            else
            {
                RemoveAt(fromIndex);
                Insert(toIndex, track);
            }
            _TracksSource.OnTracksCountChanged();
        }

        public int TrackUp(int index)
        {
            if (index <= 0 || index > Count - 1)
                return -1;
            
            int moveToIndex = index - 1;

            Exchange(index, moveToIndex);
            _TracksSource.OnTracksCountChanged();
            return moveToIndex;
        }

        public int TrackDown(int index)
        {
            if (index < 0 || index >= Count - 1)
                return -1;

            int moveToIndex = index + 1;
            Exchange(index, moveToIndex);
            _TracksSource.OnTracksCountChanged();

            return moveToIndex;
        }

        /// <summary>
        /// Clears the target list first, then copies the tracks in order.
        /// </summary>
        public void PopulateList(List<Track> list)
        {
            list.Clear();

            Track td;
            for (int i = 0; i < Count; i++)
            {
                td = this[i];
                list.Add(td);                
            }

            _TracksSource.OnTracksCountChanged();
        }

        /// <summary>
        /// Shifts earlier tracks up one slot to free slot 0; an index at or past Count throws from
        /// the indexer.
        /// </summary>
        public int SendToBack(int index)
        {
            if (Count == 0 || index < 0)
                return 0;

            Track td = this[index];

            for (int i = index; i > 0; i--)
                this[i] = this[i - 1];

            this[0] = td;

            _TracksSource.OnTracksCountChanged();

            return 0;
        }
    }
}
