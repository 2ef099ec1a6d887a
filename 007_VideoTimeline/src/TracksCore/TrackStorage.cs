/*
 * Declares the contracts for persisting one track: its header, its item records, its custom field
 * values and its R-tree pages. Storage implementations exchange item records as untyped objects
 * that InstantiateTrackItemStorageObject creates and that are then added, loaded and updated by
 * integer oid; R-tree pages are kept apart under their own oids. CustomFields is a list of
 * CustomField with lookup by name that ignores case, and each field reaches its track through the
 * list it was created for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.TracksCore
{
    /// <summary>The storage behind one track: its header, item records, custom fields and R-tree pages.</summary>
    public interface ITrackStorage
    {
        Track Track { get; set; }
        int GetObjectID(object xitem);
        void PopulateCustomFields();
        ITrackHeader LoadTrackHeader();
        void SaveTrackHeader();
        int AddRTreePage(RTreePage page);
        void LoadRTreePage(int oid, RTreePage page);
        void UpdateRTreePage(int oid, RTreePage page);
        void DeleteRTreePage(int oid);
        /// <summary>
        /// Overloads walk all records with or without deleted ones, a single oid, or a given list
        /// of oids.
        /// </summary>
        ITrackItemStorageEnumerator GetStorageEnumerator(bool includeDeleted);
        ITrackItemStorageEnumerator GetStorageEnumerator();
        ITrackItemStorageEnumerator GetStorageEnumerator(int oid);
        ITrackItemStorageEnumerator GetStorageEnumerator(List<int> ol);
        object InstantiateTrackItemStorageObject();
        void SetCustomFieldValue(object xtrackItem, string fieldName, object value);
        object GetCustomFieldValue(object xtrackItem, string fieldName);
        /// <summary>
        /// Returns the oid that the load, update and custom-field calls later take.
        /// </summary>
        int AddTrackItemStorageObject(object xtrackItem);
        object LoadTrackItemStorageObject(int oid);
        bool UpdateTrackItemStorageObject(object xshape);
        void CopyCustomFields(int sourceID, int destID);
        void Pack();
        void Zap();
        void ZapRTree();
        int GetRecordCount();
        void SwapCustomFields(object obj1, object obj2);
        List<int> GetAllTrackItemStorageObjectsIDs();
        List<object> GetAllTrackItemStorageObjects();
        List<object> LoadTrackItemStorageObjects(List<int> list);
        void BeginTransaction();
        void Rollback();
        void CommitTransaction();
        void Save();
    }

    /// <summary>The stored properties of a track (see Track.PropertiesToHeader).</summary>
    public interface ITrackHeader
    {
        short Version { get; set; }
        string Name { get; set; }
        int ZOrder { get; set; }
        double Xmin { get; set; }
        double Ymin { get; set; }
        double Xmax { get; set; }
        double Ymax { get; set; }
        bool Visible { get; set; }
        bool Selectable { get; set; }
        bool Editable { get; set; }
        int RootOid { get; set; }
        int Depth { get; set; }
        int BucketSize { get; set; }
        int LowerBound { get; set; }
    }

    /// <summary>One stored track item: its kind, bounds, point counts and serialized geometry.</summary>
    public interface ITrackItemStorage
    {
        int TrackItemID { get; set; }
        bool Deleted { get; set; }
        double Xmin { get; set; }
        double Ymin { get; set; }
        double Xmax { get; set; }
        double Ymax { get; set; }
        int NumPoints { get; set; }
        int NumParts { get; set; }
        byte[] Geometry { get; set; }
    }

    /// <summary>Walks stored track item records; Current is the storage object.</summary>
    public interface ITrackItemStorageEnumerator : IDisposable, IEnumerator
    {
        void BeginTransaction();
        void RollbackTransaction();
        void CommitTransaction();
    }

    /// <summary>A custom (data) field of a track's items.</summary>
    public sealed class CustomField
    {
        /// <summary>
        /// _Caption stays empty until it is set directly or until FieldName first receives a
        /// non-empty value.
        /// </summary>
        private string _FieldName, _Caption;

        public CustomField(CustomFields customFields, string fieldName, Type dataType, int maxLength)
        {
            CustomFields = customFields;
            FieldName = fieldName;
            DataType = dataType;
            Size = maxLength;
        }

        public CustomFields CustomFields { get; set; }
        /// <summary>
        /// Goes through CustomFields, so a field whose CustomFields is null throws here.
        /// </summary>
        public Track Track { get { return CustomFields.Track; } }
        public Type DataType { get; set; }
        public int Size { get; set; }
        public object DefaultValue { get; set; }

        public string FieldName
        {
            get { return _FieldName; }
            set
            {
                // The caption follows only the first non-empty name: after FieldName "Title" and
                // then "Name", Caption still reads "Title" unless it is set directly.
                _FieldName = value;
                if (string.IsNullOrEmpty(_Caption) && !string.IsNullOrEmpty(_FieldName))
                    _Caption = _FieldName;
            }
        }

        /// <summary>An empty caption reads as the field name.</summary>
        public string Caption
        {
            // Setting Caption to null or "" makes it read back as the field name again.
            get { return string.IsNullOrEmpty(_Caption) ? _FieldName : _Caption; }
            set { _Caption = value; }
        }

    }

    /// <summary>The custom fields of one track; names compare without case.</summary>
    public class CustomFields : List<CustomField>
    {
        public CustomFields(Track track)
        {
            Track = track;
        }

        public Track Track { get; private set; }

        public CustomField this[string fieldName]
        {
            get
            {
                // Comparison ignores case under the current culture; when names repeat, the first
                // match wins.
                int i = IndexOf(fieldName);
                // An unknown name gives null rather than throwing.
                return i < 0 ? null : this[i];
            }
        }

        public int IndexOf(string fieldName)
        {
            for (int i = 0; i < Count; i++)
                if (string.Compare(this[i].FieldName, fieldName, true) == 0)
                    return i;
            return -1;
        }

        /// <summary>
        /// No duplicate check is made; a second field with an existing name is never returned by
        /// the name indexer, since IndexOf stops at the first match.
        /// </summary>
        public CustomField Add(string fieldName, Type dataType, int size)
        {
            CustomField field = new CustomField(this, fieldName, dataType, size);
            // Overload resolution picks List<CustomField>.Add(CustomField) here, not this method,
            // so there is no recursion.
            Add(field);
            return field;
        }
    }
}
