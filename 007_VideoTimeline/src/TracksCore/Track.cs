using System;
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using VideoTimeline.RTreeCore;
using VideoTimeline.TrackItems;
using System.IO;
using VideoTimeline.Engine;

namespace VideoTimeline.TracksCore
{
    /// <summary>
    /// Track is a sequence of <see cref="TrackItem"/>s to represent the 
    /// an aspect of a phenomena in a geographic region. Track can be a
    /// map, time-series, etc.
    /// </summary>
    public class Track : IComparable
    {
        /// <summary>
        /// Creates a track and registers it in the given tracks list.
        /// </summary>
        /// <param name="name"></param>
        public Track(Tracks tracks, string name)
        {
            // An empty name, or one already in the list, leaves the track unregistered, with no
            // custom fields, tree or bounds set up.
            if (string.IsNullOrEmpty(name) ||
                (tracks != null && tracks.IndexOf(name) >= 0))
                return;

            _Tracks = tracks;
            _Name = name;
            _Tracks.Add(this);

            _CustomFields = new CustomFields(this);

            _RTree = new TrackRTree(this);
            // Starts as Invalid, the seed that AddTrackItem folds item bounds into.
            _Bounds = RectReal.Invalid;
            _Visible = true;
            _Unlocked = true;
        }

        /// <summary>
        /// Resets default properties.
        /// </summary>
        public void SetDefaults()
        {
            // Unlike the constructor, this uses Empty; AddTrackItem turns an empty extent back
            // into Invalid before folding.
            _Bounds = RectReal.Empty;
            _Visible = true;
            _Unlocked = true;
        }

        /// <summary>
        /// Updates the supplied header with this track's properties.
        /// </summary>
        public void PropertiesToHeader(ITrackHeader header)
        {
            // Version 100 is always written, whatever version was read.
            header.Version = 100;
            header.Name = Name;
            header.ZOrder = ZOrder;
            header.Xmin = Bounds.Xmin;
            header.Ymin = Bounds.Ymin;
            header.Xmax = Bounds.Xmax;
            header.Ymax = Bounds.Ymax;
            header.Visible = Visible;
            header.Selectable = Unlocked;
            header.Editable = Unlocked;
            header.RootOid = RTree.RootOid;
            header.Depth = RTree.Depth;
            header.BucketSize = RTree.BucketSize;
            header.LowerBound = RTree.LowerBound;
        }

        /// <summary>
        /// Updates this track's properties with the given header's values.
        /// </summary>
        public void PropertiesFromHeader(ITrackHeader header)
        {
            ZOrder = header.ZOrder;
            // Only the X range is taken from the header; Y is fixed to 0..1. A header with Xmin 5
            // and Xmax 20 gives bounds (5, 0) to (20, 1).
            Bounds = new RectReal(header.Xmin, 0, header.Xmax, 1);
            Visible = header.Visible;
            // Unlocked is read back from Editable only, while PropertiesToHeader writes it to both
            // Selectable and Editable.
            Unlocked = header.Editable;

            // The tree state is restored so the tree resumes on its existing root page.
            RTree.RootOid = header.RootOid;
            RTree.Depth = header.Depth;
            RTree.BucketSize = header.BucketSize;
            RTree.LowerBound = header.LowerBound;            
        }

        /// <summary>
        /// Gets / sets the tracks list that this track belongs to.
        /// </summary>
        public Tracks Tracks
        {
            get { return _Tracks; }
            set { _Tracks = value; }
        }

        /// <summary>
        /// Retrieves an iterator of <see cref="TrackItem"/>s in this track.
        /// </summary>
        public TrackItemStorageEnumerator GetTrackItemStorageEnumerator(bool includeDeleted)
        {
            return new TrackItemStorageEnumerator(this, includeDeleted);
        }

        /// <summary>
        /// Retrieves an iterator of <see cref="TrackItem"/>s in this track.
        /// </summary>
        /// <returns></returns>        
        public TrackItemStorageEnumerator GetTrackItemStorageEnumerator()
        {
            return new TrackItemStorageEnumerator(this);
        }

        /// <summary>
        /// Returns the storage accessor for a given TrackItem
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public TrackItemStorage GetTrackItemStorage(int oid)
        {
            // Returns null when no storage is attached or when the oid yields no record.
            if (_Storage == null)
                return null;

            ITrackItemStorageEnumerator e = _Storage.GetStorageEnumerator(oid);
            if (!e.MoveNext()) return null;
            return new TrackItemStorage(this, e);
        }

        /// <summary>
        /// Returns an enumerator for the given wracknumbers
        /// </summary>
        /// <param name="oids"></param>
        /// <returns></returns>
        public TrackItemStorageEnumerator GetTrackItemStorageEnumerator(List<int> oids)
        {
            return new TrackItemStorageEnumerator(this, oids);
        }

        /// <summary>
        /// Search this track and return all items that intersects the given
        /// <paramref name="polyon"/>.
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public TrackItemStorageEnumerator GetTrackItemStorageEnumerator(PolygonTrackItem polygon,
            SpatialRelation relation)
        {
            return new TrackItemStorageEnumerator(this, polygon, relation);
        }

        /// <summary>
        /// Search this track and return all items that intersects the given
        /// <paramref name="polyline"/>.
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public TrackItemStorageEnumerator GetTrackItemStorageEnumerator(PolylineTrackItem polyline)
        {
            return new TrackItemStorageEnumerator(this, polyline);
        }

        /// <summary>
        /// Search this track and return all items that intersects the given
        /// <paramref name="extent"/>.
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public TrackItemStorageEnumerator GetTrackItemStorageEnumerator(RectReal area)
        {
            return new TrackItemStorageEnumerator(this, area);
        }

        /// <summary>
        /// Returns a resultset containing only track items that intersects the given
        /// <paramref name="extent"/>.
        /// </summary>
        /// <param name="area"></param>
        /// <param name="withMinDrawLimits"></param>
        /// <returns></returns>
        public TrackItemStorageEnumerator GetTrackItemStorageEnumerator(RectReal area,
            bool withMinDrawLimits)
        {
            return new TrackItemStorageEnumerator(this, area, withMinDrawLimits);            
        }

        /// <summary>
        /// Returns a resultset containing all track item in this track that
        /// intersects the given <paramref name="extent"/>.
        /// </summary>
        /// <param name="xmin"></param>
        /// <param name="ymin"></param>
        /// <param name="xmax"></param>
        /// <param name="ymax"></param>
        /// <returns></returns>
        public TrackItemStorageEnumerator GetTrackItemStorageEnumerator(double xmin, double ymin, 
            double xmax, double ymax, SpatialRelation relation)
        {
            return new TrackItemStorageEnumerator(this, xmin, ymin, xmax, ymax, relation);
        }

        /// <summary>
        /// Gets the extention property collection.
        /// </summary>
        public CustomFields CustomFields
        {
            get { return _CustomFields; }
        }

        /// <summary>
        /// Adds the given track item to this track, assigning default values for
        /// the track item's custom fields.
        /// </summary>
        /// <param name="item"></param>
        public int AddTrackItem(TrackItem item)
        {
            return AddTrackItem(item, null);
        }

        private TracksSource TracksSource
        {
            get { return _Tracks.TracksSource; }
        }

        /// <summary>
        /// Adds the given track item to this track, assigning the given values
        /// for the respective values. 
        /// </summary>
        public int AddTrackItem(TrackItem item, Dictionary<string, object> fieldValues)
        {
            // Returns -1 and stores nothing when the item lacks valid info.
            if (!item.ContainsValidInfo())
                return -1;

            // ensure we don't have double-back polygons
            if (item is PolygonTrackItem)
                TimelineGlobals.NormalizePolygon(item);

            RectReal rect = item.Bounds;
            int oid = -1;

            // The backend supplies the record object. The untyped reference is kept for the custom
            // field calls, and the typed one for the fixed columns.
            object obj = Storage.InstantiateTrackItemStorageObject();
            ITrackItemStorage record = obj as ITrackItemStorage;

            record.TrackItemID = item.TrackItemID;
            record.Deleted = false;

            record.Xmin = rect.Xmin;
            record.Ymin = rect.Ymin;
            record.Xmax = rect.Xmax;
            record.Ymax = rect.Ymax;
            // NumPoints is stored so LoadTrackItem can size the item before reading the geometry
            // bytes.
            record.NumPoints = item.Points.Count;
            record.NumParts = item.Points.Parts.Count;

            // store the geometry
            Stream stream = new MemoryStream();
            BinaryWriter bw;
            BinaryReader br;
            try
            {
                bw = new BinaryWriter(stream);
                item.SaveToStream(bw);

                // Rewinds before reading, since the writer leaves the position at the end of the
                // stream.
                stream.Seek(0, SeekOrigin.Begin);
                br = new BinaryReader(stream);
                record.Geometry = br.ReadBytes((int)stream.Length);
            }
            finally
            {
                if (stream != null) stream.Dispose();
            }

            // set the custom fields
            if (fieldValues != null)
            {
                foreach (KeyValuePair<string, object> kvp in fieldValues)
                {
                    // Values for names that are not custom fields of this track are skipped
                    // silently.
                    if (CustomFields[kvp.Key] == null) continue;
                    Storage.SetCustomFieldValue(obj, kvp.Key, kvp.Value);                    
                }
            }

            // store the location into the database
            oid = Storage.AddTrackItemStorageObject(obj);
            // The oid assigned by storage is written back to the item and becomes its key in the
            // tree.
            item.Oid = oid;

            // add the oid to the RTree
            RTree.Insert(rect, oid);

            // update this tracl bounds
            RectReal newBounds = Bounds;
            // An empty extent is swapped for Invalid before folding, so adding items only ever
            // grows the bounds from the same seed a new track starts with.
            if (newBounds.IsEmpty()) newBounds = RectReal.Invalid;
            Globals.MaxBound(ref newBounds.Emax, item.Bounds.Emax);
            Globals.MinBound(ref newBounds.Emin, item.Bounds.Emin);
            Bounds = newBounds;

            // update the tracks source bound range
            newBounds = this.TracksSource.Bounds;
            if (newBounds.IsEmpty()) newBounds = RectReal.Invalid;
            Globals.MaxBound(ref newBounds.Emax, rect.Emax);
            Globals.MinBound(ref newBounds.Emin, rect.Emin);
            this.TracksSource.Bounds = newBounds;

            return oid;
        }

        /// <summary>
        /// Returns true if the track items were able to be deleted, false
        /// for any errors.
        /// </summary>
        public bool DeleteTrackItem(int oid)
        {
            // Deletion only sets a flag on the record. Recall can undo it, and Pack reclaims the
            // space.
            object obj = Storage.LoadTrackItemStorageObject(oid);
            if (obj == null) return false;

            ITrackItemStorage item = obj as ITrackItemStorage;

            // A second delete returns false, so the tree entry is removed only once.
            if (
                item.Deleted == true)
                return false;

            item.Deleted = true;
            Storage.UpdateTrackItemStorageObject(obj);

            RectReal rex = new RectReal(item.Xmin, item.Ymin,
                                        item.Xmax, item.Ymax);
            RTree.Delete(rex, oid);
            // The bounds are recomputed from the tree root after removal, so they can shrink,
            // unlike AddTrackItem.
            Bounds = RTree.RootExtent();
            this.TracksSource.UpdateBoundsWithRtree();
            this.TracksSource.OnTrackItemDeleted(this, oid);
            return true;
        }

        /// <summary>
        /// Gets the itemID for this oid
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public int GetTrackItemID(int oid)
        {
            ITrackItemStorage item = Storage.LoadTrackItemStorageObject(oid) as ITrackItemStorage;
            // Returns -1 for a missing record; deleted records still return their ID.
            return (item != null) ? item.TrackItemID : -1;
        }
        /// <summary>
        /// Returns the bounding box of the given track item.
        /// </summary>
        public RectReal GetTrackItemBounds(int oid)
        {
            object obj = Storage.LoadTrackItemStorageObject(oid);
            // Returns Empty for a missing record; deleted records still return their stored
            // rectangle.
            if (obj == null)
                return RectReal.Empty;

            ITrackItemStorage item = obj as ITrackItemStorage;
            return new RectReal(item.Xmin, item.Ymin, item.Xmax, item.Ymax);
        }

        /// <summary>
        /// Returns true if the given track item has been deleted.
        /// </summary>
        public bool IsDeleted(int oid)
        {
            object obj = Storage.LoadTrackItemStorageObject(oid);
            ITrackItemStorage item = obj as ITrackItemStorage;
            // A missing record counts as not deleted.
            if (item == null || !item.Deleted) return false;
            return item.Deleted;
        }

        /// <summary>
        /// The X range comes from each record, and the Y range is forced to the lane band that
        /// TracksSource reports for this track. Returns Invalid for a null or empty list.
        /// </summary>
        public RectReal GetBoundsForRecords(List<int> list)
        {
            RectReal rect = RectReal.Invalid;
            if (list == null || list.Count == 0) return rect;

            TrackItemStorageEnumerator e = GetTrackItemStorageEnumerator(list);
            double yMin;
            double yMax;
            this._Tracks.TracksSource.GetTrackItemYPos(this.Index, out yMin, out yMax);
            RectReal bounds;

            foreach (TrackItemStorage tis in e)
            {
                if (tis.IsDeleted) continue;

                TrackItem ti = tis.LoadTrackItem();
                // Sub-item i of a group is placed in lane Index + i. In a track at index 3,
                // sub-item 2 takes the Y band of lane 5.
                if (ti is GroupTrackItem)
                {
                    for (int i = 0; i < ((GroupTrackItem)ti).TrackItems.Count; i++)
                    {
                        TrackItem subItem = ((GroupTrackItem)ti).TrackItems[i];
                        double tmpYMin, tmpYMax;
                        this._Tracks.TracksSource.GetTrackItemYPos(this.Index+i, out tmpYMin, out tmpYMax);
                        bool updateNeeded = false;
                        if (subItem.Bounds.Ymin != tmpYMin || subItem.Bounds.Ymax != tmpYMax)
                        {
                            // Only two-point sub-items are snapped to their lane band. Sub-items
                            // with other point counts keep their own Y range.
                            if (subItem.Points.Count == 2)
                            {
                                subItem.BeginUpdate();
                                // The first point takes the band's Ymin and the second its Ymax.
                                subItem.Points[0] = new PointReal(subItem.Points[0].X, tmpYMin);
                                subItem.Points[1] = new PointReal(subItem.Points[1].X, tmpYMax);
                                subItem.EndUpdate();
                                updateNeeded = true;
                            }
                        }
                        // The whole group is rewritten to storage only when at least one sub-item
                        // moved.
                        if (updateNeeded)
                        {
                            ti.UpdateBounds();
                            tis.UpdateTrackItem(ti);
                        }
                        bounds = ti.Bounds;
                        
                        Globals.MaxBound(ref rect.Emax, bounds.Emax);
                        Globals.MinBound(ref rect.Emin, bounds.Emin);
                    }
                }
                else
                {
                    // Non-group items use their stored X range with the lane's Y band.
                    bounds = tis.Bounds;
                    bounds.Ymin = yMin;
                    bounds.Ymax = yMax;
                    
                    Globals.MaxBound(ref rect.Emax, bounds.Emax);
                    Globals.MinBound(ref rect.Emin, bounds.Emin);
                }
            }
            return rect;
        }

        /// <summary>
        /// Track this track down by one level.
        /// </summary>
        /// <returns>1 - moved down; 0 - can't move down more</returns>
        public int TrackDown()
        {
            return _Tracks.TrackDown(this.Index);
        }

        /// <summary>
        /// Track this track up by one.
        /// </summary>
        /// <returns>1 - ok; 0 - can't move up more</returns>
        public int TrackUp()
        {
            return _Tracks.TrackUp(this.Index);
        }

        ///**** special methods on track items (usefull to labeling) ****//

        /// <summary>
        /// Loads a track item from its given oid.
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public TrackItem LoadTrackItem(int oid)
        {
            object obj = Storage.LoadTrackItemStorageObject(oid);
            if (obj == null) return null;

            ITrackItemStorage item = obj as ITrackItemStorage;
            // Deleted records load as null, the same as missing ones.
            if (item.Deleted) return null;

            return LoadTrackItem(item.TrackItemID, item.NumPoints, item.Geometry);
        }

        private TrackItem LoadTrackItem(int itemID, int numPoints, byte[] buffer)
        {
            // The item is created with room for at least one point, even when the record stores
            // zero.
            TrackItem item = TimelineGlobals.CreateTrackItem(itemID, Math.Max(1, numPoints));

            using (MemoryStream stream = new MemoryStream(buffer))
            {
                BinaryReader br = new BinaryReader(stream);
                item.LoadFromStream(br);
            }
            return item;
        }

        public void MaxMinBounds(out double minx, out double miny, out double maxx, out double maxy)
        {
            minx = _Bounds.Xmin;
            miny = _Bounds.Ymin;
            maxx = _Bounds.Xmax;
            maxy = _Bounds.Ymax;
        }

        /// <summary>
        /// This does the same full pass over every record as UpdateBounds.
        /// </summary>
        public RectReal QuickUpdateBounds()
        {
            return this.UpdateBounds();
        }

        public void OnLayerProgress(ProgressEventHandler progress, ProgressStage stage, string message, int min, int max, int position)
        {
            // Without a handler, no progress is reported.
            if (progress != null)
                progress(this, new ProgressEventArgs(stage, message, min, max, position));
        }

        public void RebuildTree(ProgressEventHandler progress)
        {
            // Nothing happens unless the tracks source is open.
            if (!this.TracksSource.IsOpened)
                return;

            // Clearing and refilling run in one transaction. Any exception is rolled back and not
            // rethrown, so the caller sees no failure.
            Storage.BeginTransaction();
            try
            {
                OnLayerProgress(progress, ProgressStage.Initialize, "Zapping R-Tree", 0, 0, 0);
                Storage.ZapRTree();

                // A fresh empty leaf root at depth 0, the same state Zap creates.
                RTreePage page = new RTreePage();
                page.Parent = -1;
                page.FullEntries = 0;
                page.IsLeaf = true;
                int ptrRoot = Storage.AddRTreePage(page);
                RTree.RootOid = ptrRoot;
                RTree.Depth = 0;

                // This list is used only as the progress maximum.
                List<int> list = Storage.GetAllTrackItemStorageObjectsIDs();

                TrackItemStorageEnumerator e = GetTrackItemStorageEnumerator();
                int position = 0;
                RectReal rect;
                foreach (TrackItemStorage tis in e)
                {
                    // Position counts every enumerated record, including deleted ones that are
                    // then skipped.
                    position++;
                    OnLayerProgress(progress, ProgressStage.Processing, "Processing...", 0, list.Count, position);
                    if (tis.IsDeleted) continue;
                    rect = tis.Bounds;
                    RTree.Insert(rect, tis.Oid);
                }
                Storage.CommitTransaction();
                OnLayerProgress(progress, ProgressStage.Finish, "Finished", 0, 0, 0);
            }
            catch
            {
                Storage.Rollback();
            }
        }

        public void Recall(int oid)
        {
            object obj = Storage.LoadTrackItemStorageObject(oid);
            ITrackItemStorage item = obj as ITrackItemStorage;
            // Only deleted records are restored; a missing or live oid is a no-op.
            if (item == null || !item.Deleted)
                return;

            item.Deleted = false;
            Storage.UpdateTrackItemStorageObject(obj);

            RectReal rex = new RectReal(item.Xmin, item.Ymin,
                                        item.Xmax, item.Ymax);
            // The item is re-inserted with its stored rectangle, and the extents are recomputed
            // from the tree.
            RTree.Insert(rex, oid);
            Bounds = RTree.RootExtent();
            this.TracksSource.UpdateBoundsWithRtree();
        }

        /// <summary>
        /// Send this track to back.
        /// </summary>
        /// <returns>True for success, false otherwise</returns>
        public int SendToBack()
        {
            return _Tracks.SendToBack(this.Index);
        }

        public void UpdateTrackItem(int oid, TrackItem trackItem)
        {
            UpdateTrackItem(oid, trackItem, null);
        }

        /// <summary>
        /// An invalid item or an unknown oid changes nothing and raises no change notification.
        /// </summary>
        public void UpdateTrackItem(int oid, TrackItem item, CustomFields fields)
        {
            // security check
            if (!item.ContainsValidInfo())
                return;

            object obj = Storage.LoadTrackItemStorageObject(oid);
            if (obj == null) return;

            UpdateTrackItem(obj, item, fields);
            this.TracksSource.OnTrackItemChanged(this, oid);
        }

        /// <summary>
        /// Deleted records are left untouched. The caller must pass a storage object that
        /// implements ITrackItemStorage.
        /// </summary>
        internal void UpdateTrackItem(object obj, TrackItem item, CustomFields fields)
        {
            ITrackItemStorage record = obj as ITrackItemStorage;

            // if this item is deleted, bail out
            if (record.Deleted)
                return;

            // The tree is keyed by the storage object ID, and the old bounds must be read before
            // the record fields are overwritten, or the tree entry could not be found.
            int objID = Storage.GetObjectID(obj);
            int itemID = item.TrackItemID;

            // ensure we don't have double-back polygons
            if (item is PolygonTrackItem)
                TimelineGlobals.NormalizePolygon(item);

            RectReal oldBounds = new RectReal(
                Convert.ToDouble(record.Xmin),
                Convert.ToDouble(record.Ymin),
                Convert.ToDouble(record.Xmax),
                Convert.ToDouble(record.Ymax));
            RectReal newBounds = item.Bounds;

            // update the item...
            record.TrackItemID = itemID;
            record.Deleted = false;
            record.Xmin = newBounds.Xmin;
            record.Ymin = newBounds.Ymin;
            record.Xmax = newBounds.Xmax;
            record.Ymax = newBounds.Ymax;
            record.NumPoints = item.Points.Count;
            record.NumParts = item.Points.Parts.Count;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(stream);
                item.SaveToStream(bw);

                stream.Seek(0, SeekOrigin.Begin);
                BinaryReader br = new BinaryReader(stream);
                record.Geometry = br.ReadBytes((int)stream.Length);
            }

            // set the custom fields, assigning their extention properties
            // default values.
            if (fields != null)
            {
                // Every listed field is reset to its default value rather than to any current
                // value held in fields.
                for (int i = 0; i < fields.Count; i++)
                {
                    Storage.SetCustomFieldValue(record, fields[i].FieldName, fields[i].DefaultValue);
                }
            }


            // re-insert the item in the tree if necessary
            if (oldBounds != newBounds)
            {
                // The tree and the extents change only when the bounds move. The record itself is
                // saved in every case.
                RTree.Update(oldBounds, objID, newBounds);
                Bounds = RTree.RootExtent();
                this.TracksSource.UpdateBoundsWithRtree();
            }

            Storage.UpdateTrackItemStorageObject(record);
        }

        /// <summary>
        /// Rebuilds each record's stored rectangle from its geometry, with Y forced to the lane
        /// band, and writes every record back. Returns Invalid when there are no records.
        /// </summary>
        public RectReal UpdateBounds()
        {
            RectReal rect = RectReal.Invalid;

            List<int> ids = _Storage.GetAllTrackItemStorageObjectsIDs();
            int total = ids.Count;
            if (total > 0)
            {
                // Progress is shown only when records exist, and the finally block ends it even if
                // a record fails to load.
                this.TracksSource.StartProgress(String.Format("Updating extension for {0}", this.Name), 1, total);
            }
            int counter = 0;
            try
            {
                double yMin;
                double yMax;
                this._Tracks.TracksSource.GetTrackItemYPos(this.Index, out yMin, out yMax);

                foreach (int oid in ids)
                {
                    object obj = _Storage.LoadTrackItemStorageObject(oid);
                    if (obj == null) continue;

                    ITrackItemStorage record = obj as ITrackItemStorage;
                    // Records that fail to load are skipped and do not advance the counter.
                    counter++;
                    this.TracksSource.UpdateProgress(counter);
                    TrackItem item = LoadTrackItem(record.TrackItemID, Convert.ToInt32(record.NumPoints), record.Geometry);
                    item.UpdateBounds();

                    RectReal bounds = item.Bounds;
                    bounds.Ymin = yMin;
                    bounds.Ymax = yMax;

                    record.Xmin = bounds.Xmin;
                    record.Ymin = bounds.Ymin;
                    record.Xmax = bounds.Xmax;
                    record.Ymax = bounds.Ymax;
                    Storage.UpdateTrackItemStorageObject(obj);

                    Globals.MaxBound(ref rect.Emax, bounds.Emax);
                    Globals.MinBound(ref rect.Emin, bounds.Emin);
                }
            }
            finally
            {
                if (total > 0)
                {
                    this.TracksSource.EndProgress();
                }
            }
            Bounds = rect;
            return rect;
        }

        /// <summary>
        /// Insert the given page in disk. Returns the page oid.
        /// </summary>
        public int RTreePageInsert(RTreePage page)
        {
            return Storage.AddRTreePage(page);
        }

        /// <summary>
        /// Returns the page associated with the given oid.
        /// </summary>
        public RTreePage RTreePageRead(int oid)
        {
            RTreePage page = new RTreePage();
            Storage.LoadRTreePage(oid, page);
            return page;
        }

        public void RTreeWriteHeader()
        {
            Storage.SaveTrackHeader();            
        }

        public void RTreePageUpdate(int oid, RTreePage page)
        {
            Storage.UpdateRTreePage(oid, page);
        }

        /// <summary>
        /// Deletes the given page from disk.
        /// </summary>
        internal void RTreePageDelete(int oid)
        {
            Storage.DeleteRTreePage(oid);
        }

        /// <summary>
        /// Removes all records from the data repository.
        /// </summary>
        public void Zap()
        {
            // A root page is recreated at once so the tree always has a root, then the empty
            // extents are saved.
            Storage.Zap();

            // create the rook-tree root page
            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            page.IsLeaf = true;
            int ptrRoot = Storage.AddRTreePage(page);
            RTree.RootOid = ptrRoot;
            RTree.Depth = 0;
            
            Bounds = RTree.RootExtent();
            this.TracksSource.UpdateBoundsWithRtree();
            this.TracksSource.Save();
        }

        /// <summary>
        /// Packs this track to reclaim marked space.
        /// </summary>
        public void Pack()
        {
            Storage.Pack();
        }

        /// <summary>
        /// Gets the position where this track is found, grater than zero.
        /// </summary>
        public int Index
        {
            // Looked up by name on each access, so it follows any reordering of the list.
            get { return _Tracks.IndexOf(_Name); }
        }

        /// <summary>
        /// Gets / sets the extension for this track.
        /// </summary>
        public RectReal Bounds
        {
            get { return _Bounds; }
            set { _Bounds = value; }
        }

        /// <summary>
        /// Gets / sets whether track editing is allowed.
        /// </summary>
        public bool Unlocked
        {
            get { return _Unlocked; }
            set { _Unlocked = value; }
        }

        /// <summary>
        /// Gets / sets whether data belonging to this track should be drawn.
        /// </summary>
        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }

        /// <summary>
        /// Gets / sets whether this track was opened.
        /// </summary>
        public bool IsOpened
        {
            get { return _IsOpened; }
            set { _IsOpened = value; }
        }

        /// <summary>
        /// Gets the number of items in this track.
        /// </summary>
        public int RecordCount
        {
            get { return Storage.GetRecordCount(); }
        }
        
        private void UpdateTracksSourceBounds(Lorbefen.BrimeNia.Core.RectReal bounds)
        {
            TracksSource source = _Tracks.TracksSource;
            Lorbefen.BrimeNia.Core.RectReal bbox = source.Bounds;
            Globals.MaxBound(ref bbox.Emax, bounds.Emax);
            Globals.MinBound(ref bbox.Emin, bounds.Emin);
            source.Bounds = bbox;            
        }

        public void CopyFrom(Track source)
        {
            // Only the bounds, visibility and lock state are copied; the name, z-order, tree and
            // storage stay as they are.
            _Bounds = source.Bounds;
            _Visible = source.Visible;
            _Unlocked = source.Unlocked;
        }

        public void Save()
        {
            Storage.SaveTrackHeader();
        }

        public int BringTrackItemToFront(int oid)
        {
            return SendTrackItem(oid, false, false, true);
        }

        /// <summary>
        /// Brings the track item down to back. The object with the given oid is
        /// swapped with the item right behind it till it is the last, and then
        /// swapped with the item right ahead of it till it is the firsts item.
        /// Returns the oid of the first/last item.
        /// </summary>
        private int SendTrackItem(int oid, bool justOne, bool sendBack, bool forced)
        {
            // Stacking works on the items whose stored rectangles overlap this one, taken in
            // ascending oid order. Returns -1 when the record is missing or deleted, when it is
            // absent from that set, or, unless forced, when fewer than two items overlap.
            object gotobj = Storage.LoadTrackItemStorageObject(oid);
            if (gotobj == null) return -1;

            ITrackItemStorage gotitem = gotobj as ITrackItemStorage;
            if (gotitem.Deleted)
                return -1;

            List<int> list = new List<int>();
            RectReal rect = new RectReal(gotitem.Xmin, gotitem.Ymin,
                                         gotitem.Xmax, gotitem.Ymax);
            RTree.Search(rect, list);

            // sort the list
            list.Sort();
            
            // here we give up if there is only one item
            if (!forced && list.Count < 2) return -1;

            int idx = list.IndexOf(oid);
            if (idx < 0) return -1;

            int stopIndex;
            if (justOne)
            {
                if (sendBack)
                {
                    if (idx == 0) return -1;
                    stopIndex = idx;
                }
                else
                {
                    if (idx == list.Count - 1) return -1;
                    stopIndex = idx;
                }
            }
            else
            {                
                if (sendBack)
                {
                    stopIndex = 1; // skip underlining object for labeling purpose                    
                }
                else
                {
                    stopIndex = list.Count-2; // skip underlining object for labelling purpose
                }
            }

            
            // Each step swaps the item at i with its neighbour toward the stop end. With overlaps
            // [4, 7, 9, 12] and oid 9 sent back, steps run at i = 2 and i = 1, pairing with 7 and
            // then 4, and 4 is returned. If idx is already past stopIndex, no swap happens.
            for (int i = idx; sendBack ? i >= stopIndex : i <= stopIndex; )
            {
                // first take the items to swap
                object obj1 = Storage.LoadTrackItemStorageObject(list[i]);
                ITrackItemStorage tis1 = obj1 as ITrackItemStorage;

                int pos = sendBack ? i - 1 : i + 1;
                object obj2 = Storage.LoadTrackItemStorageObject(list[pos]);
                ITrackItemStorage tis2 = obj2 as ITrackItemStorage;

                RectReal rex1 = new RectReal(tis1.Xmin, tis1.Ymin, tis1.Xmax, tis1.Ymax);
                RectReal rex2 = new RectReal(tis2.Xmin, tis2.Ymin, tis2.Xmax, tis2.Ymax);

                // Only custom fields change places; the records' stored bounds columns are not
                // rewritten in this loop.
                Storage.SwapCustomFields(obj1, obj2);

                 // Each tree entry keeps the rectangle stored in its own record, so the tree stays
                 // in step with the records' bounds.
                 RTree.Update(rex1, list[i], rex1);
                 RTree.Update(rex2, list[pos], rex2);

                 if (sendBack) i--; else i++;
            }
            // With justOne this is the neighbour that was swapped with; otherwise it is the oid at
            // the far end of the sorted overlap list.
            return justOne ? list[sendBack ? idx - 1 : idx + 1] : list[sendBack ? 0 : list.Count - 1];
        }

        public int SendTrackItemToBack(int oid)
        {
            return SendTrackItem(oid, false, true, true);
        }

        public int MoveTrackItemForward(int oid)
        {
            return SendTrackItem(oid, true, false, false);
        }

        public int MoveTrackItemBackwards(int oid)
        {
            return SendTrackItem(oid, true, true, false);
        }

        /// <summary>
        /// Brings this track to theh fornt of paint.
        /// </summary>
        /// <returns></returns>
        public int BringToTop()
        {
            return _Tracks.BringToTop(this.Index);
        }

        public void CopyCustomFields(int sourceOid, int destOid)
        {
            Storage.CopyCustomFields(sourceOid, destOid);
        }

        public TrackRTree RTree
        {
            get { return _RTree; }
            set { _RTree = value; }
        }

        public int ZOrder
        {
            get { return _ZOrder; }
            set { _ZOrder = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }        

        public BaseTrackStorage Storage
        {
            get { return _Storage; }
            set 
            {
                // Keeps the storage's back-reference pointing at this track.
                if (value != null && !object.ReferenceEquals(value.Track, this))
                    value.Track = this;
                _Storage = value; 
            }
        }

        /// <summary>
        /// Compares the name of this track against the given name.
        /// </summary>
        public int CompareTo(object obj)
        {
            // obj must be a string name; any other type throws InvalidCastException. A track with
            // an empty name compares equal to anything.
            return (!string.IsNullOrEmpty(_Name)) ? Name.CompareTo((string)obj) : 0;
        }

        private Tracks _Tracks;
        private CustomFields _CustomFields;
        private RectReal _Bounds;
        private bool _Visible = true;
        private bool _Unlocked = true;
        private bool _IsOpened;
        private TrackRTree _RTree;
        private int _ZOrder;
        private string _Name;
        private BaseTrackStorage _Storage;
    }
}
