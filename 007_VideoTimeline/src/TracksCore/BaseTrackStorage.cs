/*
 * Abstract base for a track's backing store. It keeps the owning Track, which the constructor sets
 * and the Track property can change. It declares the abstract ITrackStorage operations that each
 * concrete storage must supply. These cover the track header, R-tree pages, track item storage
 * objects with named custom fields, enumerators over those objects, bulk loads, packing and
 * clearing, and transactions with save.
 */
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.TracksCore
{
    //track and track item temporal storage

    //needed for each underling storage
    public abstract class BaseTrackStorage : ITrackStorage
    {
        private Track _Track;
        public Track Track
        {
            get { return _Track; }
            set { _Track = value; }
        }       
       
        #region Abstract Methods

        public abstract int GetObjectID(object xitem);
        public abstract void PopulateCustomFields();

        public abstract ITrackHeader LoadTrackHeader();
        public abstract void SaveTrackHeader();

        public abstract int AddRTreePage(RTreePage page);
        public abstract void LoadRTreePage(int oid, RTreePage page);
        public abstract void UpdateRTreePage(int oid, RTreePage page);
        public abstract void DeleteRTreePage(int oid);

        /// <summary>
        /// Enumerator overloads cover all items with or without deleted ones, a single oid, or a
        /// list of oids.
        /// </summary>
        public abstract ITrackItemStorageEnumerator GetStorageEnumerator(bool includeDeleted);
        public abstract ITrackItemStorageEnumerator GetStorageEnumerator();
        public abstract ITrackItemStorageEnumerator GetStorageEnumerator(int oid);
        public abstract ITrackItemStorageEnumerator GetStorageEnumerator(List<int> ol);

        /// <summary>
        /// Storage objects are passed as object, so each subclass chooses and casts its own record
        /// type; custom fields are read and written on them by name.
        /// </summary>
        public abstract object InstantiateTrackItemStorageObject();
        public abstract void SetCustomFieldValue(object xtrackItem, string fieldName, object value);
        public abstract object GetCustomFieldValue(object xtrackItem, string fieldName);
        public abstract int AddTrackItemStorageObject(object xtrackItem);
        public abstract object LoadTrackItemStorageObject(int oid); 
        public abstract bool UpdateTrackItemStorageObject(object xshape);
        public abstract void CopyCustomFields(int sourceID, int destID);
        public abstract void Pack();
        public abstract void Zap();
        public abstract void ZapRTree();

        public abstract int GetRecordCount();
        public abstract void SwapCustomFields(object obj1, object obj2);

        public abstract List<int> GetAllTrackItemStorageObjectsIDs();
        public abstract List<object> GetAllTrackItemStorageObjects(); //needed for undo
        public abstract List<object> LoadTrackItemStorageObjects(List<int> list);

        public abstract void BeginTransaction();
        public abstract void Rollback();
        public abstract void CommitTransaction();
        public abstract void Save();

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the track; no storage is opened here.
        /// </summary>
        public BaseTrackStorage(Track track)
        {
            _Track = track;
        }

        #endregion
    }
}
