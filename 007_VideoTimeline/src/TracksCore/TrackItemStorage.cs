/*
 * Wraps a track and an enumerator over the track's storage objects, exposing the object at the
 * enumerator's current position. Read properties cast Current to ITrackItemStorage or pass it to
 * the track's Storage. LoadTrackItem deserializes its Geometry bytes into a TrackItem, and the
 * indexers read and write custom field values and raise PropertyChanged. After Dispose the
 * enumerator is null, so the guarded members return -1, null, 0, RectReal.Empty or false or do
 * nothing. The indexers and transaction methods have no such guard and need a wrapper that has not
 * been disposed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using VideoTimeline.Engine;
using VideoTimeline.TrackItems;
using Lorbefen.BrimeNia.Symbology;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms.Map;
using Lorbefen.BrimeNia.WinForms.Layers;
using Lorbefen.BrimeNia.WinForms;

namespace VideoTimeline.TracksCore
{
    // This helper class wraps the enumerator.
    // Then only one client with access to
    // this class can do simultaneous work with the enumerator.
    // If it is not needed any more then use the Dispose method.
    // This will dispose the enumerator.

    public class TrackItemStorage : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Owned by this wrapper: Dispose disposes it and sets it to null, which the null checks
        /// below rely on.
        /// </summary>
        private ITrackItemStorageEnumerator _Enumerator;
        private Track _Track;

        public TrackItemStorage(Track track, ITrackItemStorageEnumerator enumerator)
        {
            _Track = track;
            _Enumerator = enumerator;
        }

        // Properties providing access to the current trackitem storage object

        public Track Track
        {
            get { return _Track; }
        }

        public int Oid
        {
            // The object ID comes from the track's storage, not from the storage object itself.
            get { return _Enumerator != null ? _Track.Storage.GetObjectID(_Enumerator.Current) : -1; }
        }

        public object StorageObject
        {
            get { return _Enumerator != null ? _Enumerator.Current : null; }
        }

        public int TrackItemID
        {
            // Members with a direct cast require Current to implement ITrackItemStorage; otherwise
            // an InvalidCastException is thrown.
            get { return _Enumerator != null ? ((ITrackItemStorage)_Enumerator.Current).TrackItemID : -1; }
        }

        public int NumPoints
        {
            get { return _Enumerator != null ? ((ITrackItemStorage)_Enumerator.Current).NumPoints : 0; }
        }

        public RectReal Bounds
        {
            get
            {
                if (_Enumerator == null)
                    return RectReal.Empty;

                ITrackItemStorage tis = (ITrackItemStorage)_Enumerator.Current;

                return new RectReal(tis.Xmin, tis.Ymin, tis.Xmax, tis.Ymax);
            }
        }

        public bool IsDeleted
        {
            get { return _Enumerator != null ? ((ITrackItemStorage)_Enumerator.Current).Deleted : false; }
        }

        // Load the trackitem for the current storage enumerator

        public TrackItem LoadTrackItem()
        {
            if (_Enumerator == null)
                return null;

            ITrackItemStorage tis = _Enumerator.Current as ITrackItemStorage;

            TrackItem trackItem = LoadTrackItem(tis.TrackItemID, tis.NumPoints, tis.Geometry);

            return trackItem;
        }

        private TrackItem LoadTrackItem(int itemID, int numPoints, byte[] buffer)
        {

            // A point count of 0 or less is raised to 1, so the item always has at least one point
            // before its data is loaded.
            TrackItem trackItem = TimelineGlobals.CreateTrackItem(itemID, Math.Max(1, numPoints));

            // use a memory stream to read the serialized data
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                BinaryReader reader = new BinaryReader(stream);
                // load from the memory stream
                trackItem.LoadFromStream(reader);
            }

            return trackItem;
        }

        // Load into the given trackitem

        public void LoadTrackItem(TrackItem item)
        {
            // Unlike the parameterless overload, this fills an existing item from the Geometry
            // bytes and creates nothing.
            if (_Enumerator == null)
                return;

            // read buffer from current storage object
            byte[] buffer = ((ITrackItemStorage)_Enumerator.Current).Geometry;

            // Load from buffer

            // use a memory stream to read the serialized data
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                BinaryReader reader = new BinaryReader(stream);
                // load from the memory stream
                item.LoadFromStream(reader);
            }
        }

        public void UpdateTrackItem(TrackItem trackItem)
        {
            if (_Enumerator == null)
                return;

            // Writing back goes through the Track, which receives the current storage object along
            // with the item.
            _Track.UpdateTrackItem(_Enumerator.Current, trackItem, null);
        }

        public void UpdateObject()
        {
            if (_Enumerator == null)
                return;

            // Unlike UpdateTrackItem, this hands only the storage object to the track's Storage,
            // with no TrackItem.
            _Track.Storage.UpdateTrackItemStorageObject(_Enumerator.Current);
        }

        // Indexers to access the current storage object using a custom field name, index or custom field

        public object this[string columnName]
        {
            get
            {
                // Nothing checks that the column exists; the lookup is left entirely to the
                // track's storage.
                return _Track.Storage.GetCustomFieldValue(_Enumerator.Current, columnName);
            }
            set
            {
                _Track.Storage.SetCustomFieldValue(_Enumerator.Current, columnName, value);

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(columnName));
                }
            }
        }

        public object this[int index]
        {
            get
            {
                // An index outside CustomFields yields null here and turns the setter into a
                // silent no-op, whereas the CustomField indexer throws.
                if (index < 0 || index >= _Track.CustomFields.Count)
                    return null;
                return _Track.Storage.GetCustomFieldValue(_Enumerator.Current, _Track.CustomFields[index].FieldName);
            }
            set
            {
                if (index < 0 || index >= _Track.CustomFields.Count)
                    return;
                CustomField field = _Track.CustomFields[index];

                _Track.Storage.SetCustomFieldValue(_Enumerator.Current, field.FieldName, value);

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(field.FieldName));
                }
            }
        }

        public object this[CustomField field]
        {
            get
            {
                // Membership is by reference identity, so a different CustomField instance with
                // the same FieldName is rejected with an ArgumentException.
                if (_Track.CustomFields.Find(delegate(CustomField test) { return (object)test == (object)field; }) == null)
                    throw new ArgumentException("CustomField does not belong to the collection");

                return _Track.Storage.GetCustomFieldValue(_Enumerator.Current, field.FieldName);
            }
            set
            {
                if (_Track.CustomFields.Find(delegate(CustomField test) { return (object)test == (object)field; }) == null)
                    throw new ArgumentException("CustomField does not belong to the collection");

                _Track.Storage.SetCustomFieldValue(_Enumerator.Current, field.FieldName, value);

                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(field.FieldName));
                }
            }
        }

        // Wrap enumerator methods

        public void BeginTransaction()
        {
            // Transaction calls pass straight to the enumerator; committing or rolling back is
            // left to the caller.
            _Enumerator.BeginTransaction();
        }

        public void RollbackTransaction()
        {
            _Enumerator.RollbackTransaction();
        }

        public void CommitTransaction()
        {
            _Enumerator.CommitTransaction();
        }

        public void Dispose()
        {
            // A second call does nothing, because the enumerator is already null.
            if (_Enumerator != null)
            {
                _Enumerator.Dispose();
                _Enumerator = null;
            }
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised only by the indexer setters, with the name of the field that was written.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
