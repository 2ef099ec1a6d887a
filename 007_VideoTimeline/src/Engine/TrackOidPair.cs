/*
 * Pairs a track with the id of an object in it, giving a value that sorts by track name and then
 * by id. As a rubber-draw target, it loads its object from the track on every draw.
 */
using System;
using System.Drawing;
using VideoTimeline;
using VideoTimeline.TracksCore;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TrackItems;


namespace VideoTimeline.Engine
{
    public struct TrackOidPair: IComparable, IRubberDraw
    {
        // Members
        private Track _Track;
        private int _Oid;
    
        // Properties 
        public Track Track
        {
            get { return _Track; }
            set { _Track = value; }
        }
    
        public int Oid
        {
            get { return _Oid; }
            set { _Oid = value; }
        }

        // Constructors
        public TrackOidPair(Track track, int oid)
        {
            _Track = track;
            _Oid = oid;
    
        }

        // Methodes

        public override string ToString()
        {
            // The key is the track name followed by the id padded to eight digits. For example,
            // track "V1" with id 42 gives "V100000042", and a null track gives only the digits.
            // The padding keeps non-negative ids of up to eight digits in numeric order within one
            // track.
            return string.Format("{0}{1:00000000}",
                _Track != null ? _Track.Name : string.Empty, _Oid);
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            if (obj is TrackOidPair)
            {
                TrackOidPair pair = (TrackOidPair)obj;
                // Compares the two key strings with string.CompareTo, which uses the current
                // culture. Anything other than a TrackOidPair throws ArgumentException.
                return this.ToString().CompareTo(pair.ToString());
            }
            else
                throw new ArgumentException("Object is not TrackOidPair");
        }

        int IComparable.CompareTo(object obj)
        {
            return CompareTo(obj);
        }

        #endregion

        #region IRubberDraw Members
    
        // Methods
        public void RubberDraw(Grapher grapher,
            Graphics graphics, RectReal viewArea)
        {
            if (_Track == null) return;
            // Does nothing when there is no track or the id loads no item. Otherwise the item is
            // drawn in normal mode with null as the first argument.
            TrackItem item = _Track.LoadTrackItem(_Oid);
            if (item == null) return;
            item.Draw(null, grapher, graphics, viewArea, ShapeDrawMode.dmNormal);
        }

        public bool TrackItemEquals(VideoTimeline.TrackItems.TrackItem shape)
        {
            // Both identity checks of this interface always return false for a pair.
            return false;
        }

        public bool TagEquals(int tag)
        {
            return false;
        }

        #endregion
    }
}
