/*
 * Keeps a whole project in memory and stores it as one binary file. MemSourceStorage owns a
 * MemSourceData. Open reads the file and wraps each MemTrack in a Track served by a
 * MemTrackStorage, and New builds default tracks the same way. The file holds a short version, the
 * source header, a track count, then for each track its version, header, id counters, columns,
 * item records and R-tree pages. Each LoadFromStream reads fields in exactly the order its
 * SaveToStream writes them, so a change to one needs the same change to the other. MemTrackStorage
 * edits its MemTrack directly, and transactions keep a serialized copy of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TracksCore;

namespace VideoTimeline
{
    /// <summary>
    /// Keeps a whole project (source header and every track with its items, custom fields and
    /// R-tree pages) in memory, and reads or writes it as one binary file named by
    /// TracksSource.FileName.
    /// </summary>
    public class MemSourceStorage : ISourceStorage
    {
        /// <summary>
        /// New replaces this instance, so a MemSourceData taken earlier from Data no longer belongs
        /// to the project afterwards.
        /// </summary>
        private MemSourceData _Data = new MemSourceData();

        public MemSourceStorage(TracksSource tracksSource)
        {
            TracksSource = tracksSource;
        }

        public TracksSource TracksSource { get; set; }

        public MemSourceData Data { get { return _Data; } }

        public object LoadSourceHeader()
        {
            // Returns the stored header object itself, so changes made to it are changes to the
            // project header.
            return _Data.Header;
        }

        public void SaveSourceHeader(object header)
        {
            // A header of any other type throws InvalidCastException here.
            _Data.Header = (MemTracksSourceHeader)header;
        }

        /// <summary>
        /// Reads the file named by TracksSource.FileName and builds its tracks; a missing file
        /// leaves the source as it is.
        /// </summary>
        public void Open(ProgressEventHandler progress)
        {
            // Returns without error when there is no source, no name or no file, so the tracks
            // already present stay.
            if (TracksSource == null || string.IsNullOrEmpty(TracksSource.FileName) || !File.Exists(TracksSource.FileName))
                return;
            _Data.LoadFromFile(TracksSource.FileName);
            // The source's tracks are cleared only after the whole file has been read without an
            // exception.
            TracksSource.Tracks.Clear();
            foreach (MemTrack memTrack in _Data.Tracks)
                AttachTrack(memTrack);
        }

        private Track AttachTrack(MemTrack memTrack)
        {
            // Links the track and its storage both ways: the storage reaches the track through its
            // base class, and the track reaches the storage through Storage.
            Track track = new Track(TracksSource.Tracks, memTrack.Header.Name);
            MemTrackStorage storage = new MemTrackStorage(track, memTrack);
            track.Storage = storage;
            // Custom fields come from the track's stored columns and are set before the header
            // properties are applied.
            storage.PopulateCustomFields();
            track.PropertiesFromHeader(storage.LoadTrackHeader());
            track.IsOpened = true;
            return track;
        }

        /// <summary>Writes the project to TracksSource.FileName; an unnamed project is not written.</summary>
        public void Save()
        {
            // An unnamed project is silently not written; no exception tells the caller.
            if (TracksSource == null || string.IsNullOrEmpty(TracksSource.FileName))
                return;
            _Data.SaveToFile(TracksSource.FileName);
        }

        /// <summary>
        /// Starts an empty, unnamed project with the default settings and DefaultTrackCount empty
        /// tracks named "Track 1", "Track 2", ...
        /// </summary>
        public void New()
        {
            // Closes the current project before swapping the data, so the old tracks do not
            // outlive it.
            TracksSource.Close();
            TracksSource.Storage = this;
            TracksSource.FileName = string.Empty;
            // A fresh MemSourceData means the tracks added below are the only ones a later Save
            // writes.
            _Data = new MemSourceData();
            TracksSource.SetDefaults();
            // With DefaultTrackCount 3 this makes "Track 1" to "Track 3" with ZOrder 1 to 3; a
            // count of 0 or less makes no tracks.
            for (int i = 1; i <= TracksSource.DefaultTrackCount; i++)
            {
                MemTrack memTrack = new MemTrack();
                memTrack.Header.Name = "Track " + i;
                memTrack.Header.ZOrder = i;
                // A new track starts with an empty leaf root page.
                RTreePage page = new RTreePage();
                // A Parent of -1 marks the root page, which has no parent page.
                page.Parent = -1;
                page.FullEntries = 0;
                page.IsLeaf = true;
                // On a fresh MemTrack the page counter goes from 0 to 1, so the root oid is 1.
                memTrack.Header.RootOid = memTrack.AddRTreePage(page);
                memTrack.Header.BucketSize = RTreePage.MaxEntries;
                // The lower bound is a third of the bucket size, truncated by integer division;
                // for example, 10 entries would give 3.
                memTrack.Header.LowerBound = RTreePage.MaxEntries / 3;
                memTrack.Header.Visible = memTrack.Header.Editable = memTrack.Header.Selectable = true;
                // Added to the data before being attached, so the storage and the saved file see
                // the same MemTrack object.
                _Data.Tracks.Add(memTrack);
                AttachTrack(memTrack);
            }
            TracksSource.IsOpened = true;
        }
    }

    /// <summary>The project in memory: its header and its tracks, in order.</summary>
    public class MemSourceData
    {
        public MemTracksSourceHeader Header = new MemTracksSourceHeader();
        /// <summary>
        /// List order is both the file order and the order in which Open attaches the tracks.
        /// </summary>
        public List<MemTrack> Tracks = new List<MemTrack>();

        public void LoadFromFile(string fileName)
        {
            // Errors from opening the file propagate, and a truncated file ends in
            // EndOfStreamException; the reader disposes the stream.
            using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
            {
                // The file version is read only to skip it; no value is checked.
                reader.ReadInt16(); // version
                Header.LoadFromStream(reader);
                Tracks.Clear();
                // A count of zero or less reads no tracks.
                for (int n = reader.ReadInt32(); n > 0; n--)
                {
                    MemTrack t = new MemTrack();
                    t.LoadFromStream(reader);
                    Tracks.Add(t);
                }
            }
        }

        public void SaveToFile(string fileName)
        {
            // File.Create truncates any existing file before anything is written.
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                // Written for LoadFromFile to skip; it does not affect how the rest is read.
                short version = 100;
                writer.Write(version);
                Header.SaveToStream(writer);
                writer.Write(Tracks.Count);
                foreach (MemTrack t in Tracks)
                    t.SaveToStream(writer);
            }
        }
    }

    public class MemTracksSourceHeader : ITracksSourceHeader
    {
        /// <summary>
        /// This default applies to a new header; LoadFromStream replaces it with the stored value.
        /// </summary>
        public short Version { get; set; } = 100;
        public double Xmin { get; set; }
        public double Ymin { get; set; }
        public double Xmax { get; set; }
        public double Ymax { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int DefaultTrackCount { get; set; }
        public string AspectRatio { get; set; }
        public double FrameRate { get; set; }
        public PixelFormat VideoPixelFormat { get; set; }
        public SmoothingMode SmoothingMode { get; set; }
        public int SampleRateAudio { get; set; }
        public string Description { get; set; }
        public Color BackColor { get; set; }
        public int PosterFrame { get; set; }
        public string PosterImage { get; set; }
        public string PosterImageUrl { get; set; }
        public string BackgroundCompositeOperation { get; set; }
        public string ShapesCompositeOperation { get; set; }

        /// <summary>
        /// Reads in the exact order SaveToStream writes; a missing or extra field shifts every
        /// later read.
        /// </summary>
        public void LoadFromStream(BinaryReader r)
        {
            Version = r.ReadInt16();
            Xmin = r.ReadDouble(); Ymin = r.ReadDouble(); Xmax = r.ReadDouble(); Ymax = r.ReadDouble();
            Width = r.ReadInt32(); Height = r.ReadInt32(); DefaultTrackCount = r.ReadInt32();
            AspectRatio = r.ReadString(); FrameRate = r.ReadDouble();
            VideoPixelFormat = (PixelFormat)r.ReadInt32(); SmoothingMode = (SmoothingMode)r.ReadInt32();
            // Colors travel as ARGB integers, so the channels come back but a named color returns
            // unnamed.
            SampleRateAudio = r.ReadInt32(); Description = r.ReadString(); BackColor = Color.FromArgb(r.ReadInt32());
            PosterFrame = r.ReadInt32(); PosterImage = r.ReadString(); PosterImageUrl = r.ReadString();
            BackgroundCompositeOperation = r.ReadString(); ShapesCompositeOperation = r.ReadString();
        }

        public void SaveToStream(BinaryWriter w)
        {
            w.Write(Version);
            w.Write(Xmin); w.Write(Ymin); w.Write(Xmax); w.Write(Ymax);
            w.Write(Width); w.Write(Height); w.Write(DefaultTrackCount);
            // Null strings are written as empty, so they load back as "" rather than null.
            w.Write(AspectRatio ?? string.Empty); w.Write(FrameRate);
            // Enums are written as their Int32 values and cast back on load.
            w.Write((int)VideoPixelFormat); w.Write((int)SmoothingMode);
            w.Write(SampleRateAudio); w.Write(Description ?? string.Empty); w.Write(BackColor.ToArgb());
            w.Write(PosterFrame); w.Write(PosterImage ?? string.Empty); w.Write(PosterImageUrl ?? string.Empty);
            w.Write(BackgroundCompositeOperation ?? string.Empty); w.Write(ShapesCompositeOperation ?? string.Empty);
        }
    }

    public class MemTrackHeader : ITrackHeader
    {
        public short Version { get; set; } = 100;
        public string Name { get; set; }
        public int ZOrder { get; set; }
        public double Xmin { get; set; }
        public double Ymin { get; set; }
        public double Xmax { get; set; }
        public double Ymax { get; set; }
        public bool Visible { get; set; }
        public bool Selectable { get; set; }
        public bool Editable { get; set; }
        public int RootOid { get; set; }
        public int Depth { get; set; }
        public int BucketSize { get; set; }
        public int LowerBound { get; set; }

        /// <summary>
        /// Same order as SaveToStream below, field for field.
        /// </summary>
        public void LoadFromStream(BinaryReader r)
        {
            Version = r.ReadInt16(); Name = r.ReadString(); ZOrder = r.ReadInt32();
            Xmin = r.ReadDouble(); Ymin = r.ReadDouble(); Xmax = r.ReadDouble(); Ymax = r.ReadDouble();
            Visible = r.ReadBoolean(); Selectable = r.ReadBoolean(); Editable = r.ReadBoolean();
            RootOid = r.ReadInt32(); Depth = r.ReadInt32(); BucketSize = r.ReadInt32(); LowerBound = r.ReadInt32();
        }

        public void SaveToStream(BinaryWriter w)
        {
            // A null Name is written as empty and loads back as "".
            w.Write(Version); w.Write(Name ?? string.Empty); w.Write(ZOrder);
            w.Write(Xmin); w.Write(Ymin); w.Write(Xmax); w.Write(Ymax);
            w.Write(Visible); w.Write(Selectable); w.Write(Editable);
            w.Write(RootOid); w.Write(Depth); w.Write(BucketSize); w.Write(LowerBound);
        }
    }

    /// <summary>One stored item record with its custom field values.</summary>
    public class MemTrackItem : ITrackItemStorage
    {
        /// <summary>
        /// Keys ignore case, so "Title" and "title" are one field.
        /// </summary>
        public Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public int ID { get; set; }
        public int TrackItemID { get; set; }
        public bool Deleted { get; set; }
        public double Xmin { get; set; }
        public double Ymin { get; set; }
        public double Xmax { get; set; }
        public double Ymax { get; set; }
        public int NumPoints { get; set; }
        public int NumParts { get; set; }
        public byte[] Geometry { get; set; }

        public void LoadFromStream(BinaryReader r)
        {
            ID = r.ReadInt32(); TrackItemID = r.ReadInt32(); Deleted = r.ReadBoolean();
            Xmin = r.ReadDouble(); Ymin = r.ReadDouble(); Xmax = r.ReadDouble(); Ymax = r.ReadDouble();
            NumPoints = r.ReadInt32(); NumParts = r.ReadInt32();
            // Geometry is length-prefixed; a null Geometry was saved as zero bytes and loads back
            // as an empty array, not null.
            Geometry = r.ReadBytes(r.ReadInt32());
            Values.Clear();
            // Each value is a key, a TypeCode byte, then a payload that depends on the code.
            for (int n = r.ReadInt32(); n > 0; n--)
            {
                string key = r.ReadString();
                TypeCode code = (TypeCode)r.ReadByte();
                object value = null;
                switch (code)
                {
                    // Empty means null with no payload; Object means a length-prefixed byte array;
                    // DateTime means the Int64 from ToBinary.
                    case TypeCode.Empty: break;
                    case TypeCode.Object: value = r.ReadBytes(r.ReadInt32()); break;
                    case TypeCode.DateTime: value = DateTime.FromBinary(r.ReadInt64()); break;
                    // Every other code is parsed from an invariant-culture string; a double 1.5 is
                    // written as "1.5" and read back as Double 1.5.
                    default: value = Convert.ChangeType(r.ReadString(), code, System.Globalization.CultureInfo.InvariantCulture); break;
                }
                Values[key] = value;
            }
        }

        public void SaveToStream(BinaryWriter w)
        {
            w.Write(ID); w.Write(TrackItemID); w.Write(Deleted);
            w.Write(Xmin); w.Write(Ymin); w.Write(Xmax); w.Write(Ymax);
            w.Write(NumPoints); w.Write(NumParts);
            byte[] g = Geometry ?? new byte[0];
            w.Write(g.Length); w.Write(g);
            w.Write(Values.Count);
            foreach (KeyValuePair<string, object> kv in Values)
            {
                w.Write(kv.Key);
                // A null value is coded Empty, a byte[] is coded Object, and anything else takes
                // the TypeCode of its runtime type.
                TypeCode code = kv.Value == null ? TypeCode.Empty : kv.Value is byte[] ? TypeCode.Object : Type.GetTypeCode(kv.Value.GetType());
                // Other object-coded values, such as a Guid, are stored as their string and so
                // load back as strings, not as their old type.
                if (code == TypeCode.Object && !(kv.Value is byte[])) code = TypeCode.String;
                w.Write((byte)code);
                if (code == TypeCode.Object) { w.Write(((byte[])kv.Value).Length); w.Write((byte[])kv.Value); }
                else if (code == TypeCode.DateTime) w.Write(((DateTime)kv.Value).ToBinary());
                else if (code != TypeCode.Empty) w.Write(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>A track in memory: header, item records, custom field definitions and R-tree pages.</summary>
    public class MemTrack
    {
        public MemTrackHeader Header = new MemTrackHeader();
        /// <summary>
        /// Sorted by ID, so records are walked and saved in ID order.
        /// </summary>
        public SortedDictionary<int, MemTrackItem> Items = new SortedDictionary<int, MemTrackItem>();
        public Dictionary<int, RTreePage> RTreePages = new Dictionary<int, RTreePage>();
        public List<KeyValuePair<string, Type>> Columns = new List<KeyValuePair<string, Type>>();
        /// <summary>
        /// The last item id and the last page oid issued; they only grow and are saved with the
        /// track, so ids are never reused, even after a reload.
        /// </summary>
        public int CurrentItemID, CurrentRTreePageID;

        public int AddRTreePage(RTreePage page)
        {
            // Pre-increment: a counter at 4 issues oid 5; Add throws ArgumentException if that key
            // is already taken.
            RTreePages.Add(++CurrentRTreePageID, page);
            return CurrentRTreePageID;
        }

        public void LoadFromStream(BinaryReader r)
        {
            // The track version is skipped, as in MemSourceData.
            r.ReadInt16(); // version
            Header.LoadFromStream(r);
            CurrentItemID = r.ReadInt32();
            CurrentRTreePageID = r.ReadInt32();
            Columns.Clear();
            for (int n = r.ReadInt32(); n > 0; n--)
            {
                string name = r.ReadString();
                // Type.GetType returns null for a type name it cannot resolve, so the column then
                // has a null type.
                Columns.Add(new KeyValuePair<string, Type>(name, Type.GetType(r.ReadString())));
            }
            Items.Clear();
            for (int n = r.ReadInt32(); n > 0; n--)
            {
                MemTrackItem item = new MemTrackItem();
                item.LoadFromStream(r);
                // A duplicate ID in the file makes Add throw ArgumentException.
                Items.Add(item.ID, item);
            }
            RTreePages.Clear();
            for (int n = r.ReadInt32(); n > 0; n--)
            {
                int id = r.ReadInt32();
                RTreePage page = new RTreePage();
                page.Parent = r.ReadInt32();
                page.IsLeaf = r.ReadBoolean();
                page.FullEntries = r.ReadInt32();
                // Only the used entries are stored; the rest of the page's entries keep the values
                // from its constructor.
                for (int i = 0; i < page.FullEntries; i++)
                {
                    // The four doubles come in the order SaveToStream writes them below: Xmin,
                    // Ymin, Xmax, Ymax.
                    page.Entries[i].R = new RectReal(r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
                    page.Entries[i].Child = r.ReadInt32();
                }
                RTreePages.Add(id, page);
            }
        }

        public void SaveToStream(BinaryWriter w)
        {
            short version = 100;
            w.Write(version);
            Header.SaveToStream(w);
            w.Write(CurrentItemID);
            w.Write(CurrentRTreePageID);
            w.Write(Columns.Count);
            // Column types are stored by assembly-qualified name for Type.GetType on load.
            foreach (KeyValuePair<string, Type> c in Columns) { w.Write(c.Key); w.Write(c.Value.AssemblyQualifiedName); }
            w.Write(Items.Count);
            // Deleted records are written too, with their Deleted flag; only Pack drops them.
            foreach (MemTrackItem item in Items.Values) item.SaveToStream(w);
            w.Write(RTreePages.Count);
            // Each page's oid is written with it, so the dictionary order here does not matter on
            // load.
            foreach (KeyValuePair<int, RTreePage> p in RTreePages)
            {
                w.Write(p.Key);
                w.Write(p.Value.Parent);
                w.Write(p.Value.IsLeaf);
                w.Write(p.Value.FullEntries);
                for (int i = 0; i < p.Value.FullEntries; i++)
                {
                    RectReal b = p.Value.Entries[i].R;
                    w.Write(b.Xmin); w.Write(b.Ymin); w.Write(b.Xmax); w.Write(b.Ymax);
                    w.Write(p.Value.Entries[i].Child);
                }
            }
        }
    }

    /// <summary>The storage of one track kept in a MemTrack.</summary>
    public class MemTrackStorage : BaseTrackStorage
    {
        private MemTrack _MemTrack;
        /// <summary>
        /// The serialized MemTrack taken by BeginTransaction; null when no transaction is open.
        /// </summary>
        private byte[] _Snapshot;

        public MemTrackStorage(Track track, MemTrack memTrack)
            : base(track)
        {
            _MemTrack = memTrack;
        }

        public MemTrack MemTrack { get { return _MemTrack; } }

        public override int GetObjectID(object xitem) { return ((MemTrackItem)xitem).ID; }

        /// <summary>
        /// Rebuilds the track's custom fields from the stored columns, keeping their order.
        /// </summary>
        public override void PopulateCustomFields()
        {
            Track.CustomFields.Clear();
            foreach (KeyValuePair<string, Type> c in _MemTrack.Columns)
                Track.CustomFields.Add(c.Key, c.Value, 0);
        }

        public override ITrackHeader LoadTrackHeader() { return _MemTrack.Header; }

        /// <summary>
        /// Copies the track's properties into the stored header, which Open reads back through
        /// LoadTrackHeader.
        /// </summary>
        public override void SaveTrackHeader() { Track.PropertiesToHeader(_MemTrack.Header); }

        public override int AddRTreePage(RTreePage page)
        {
            // Stores a copy, so later changes to the caller's page object do not alter the stored
            // page.
            RTreePage copy = new RTreePage();
            CopyPage(page, copy);
            return _MemTrack.AddRTreePage(copy);
        }

        private static void CopyPage(RTreePage from, RTreePage to)
        {
            to.Parent = from.Parent;
            to.IsLeaf = from.IsLeaf;
            to.FullEntries = from.FullEntries;
            // Copies every entry of the source array, including unused ones past FullEntries.
            Array.Copy(from.Entries, to.Entries, from.Entries.Length);
        }

        /// <summary>
        /// An unknown oid throws KeyNotFoundException, here and in UpdateRTreePage.
        /// </summary>
        public override void LoadRTreePage(int oid, RTreePage page) { CopyPage(_MemTrack.RTreePages[oid], page); }

        public override void UpdateRTreePage(int oid, RTreePage page) { CopyPage(page, _MemTrack.RTreePages[oid]); }

        /// <summary>
        /// Removing an unknown oid does nothing.
        /// </summary>
        public override void DeleteRTreePage(int oid) { _MemTrack.RTreePages.Remove(oid); }

        private ITrackItemStorageEnumerator Enumerate(IEnumerable<MemTrackItem> items, bool includeDeleted)
        {
            // Collects the records first, so records added or removed during a walk do not change
            // it; null slots from unknown oids are skipped.
            List<MemTrackItem> list = new List<MemTrackItem>();
            foreach (MemTrackItem item in items)
                if (item != null && (includeDeleted || !item.Deleted))
                    list.Add(item);
            return new MemTrackItemEnumerator(list);
        }

        public override ITrackItemStorageEnumerator GetStorageEnumerator(bool includeDeleted) { return Enumerate(_MemTrack.Items.Values, includeDeleted); }

        public override ITrackItemStorageEnumerator GetStorageEnumerator() { return GetStorageEnumerator(false); }

        /// <summary>
        /// A single oid also returns a deleted record; an unknown oid gives an empty walk.
        /// </summary>
        public override ITrackItemStorageEnumerator GetStorageEnumerator(int oid) { return Enumerate(new[] { (MemTrackItem)LoadTrackItemStorageObject(oid) }, true); }

        /// <summary>
        /// Records follow the order of the list, skipping deleted and unknown oids.
        /// </summary>
        public override ITrackItemStorageEnumerator GetStorageEnumerator(List<int> ol) { return Enumerate(ol.ConvertAll(oid => (MemTrackItem)LoadTrackItemStorageObject(oid)), false); }

        public override object InstantiateTrackItemStorageObject() { return new MemTrackItem(); }

        /// <summary>
        /// Overwrites any value stored under the same name, ignoring case.
        /// </summary>
        public override void SetCustomFieldValue(object xtrackItem, string fieldName, object value) { ((MemTrackItem)xtrackItem).Values[fieldName] = value; }

        public override object GetCustomFieldValue(object xtrackItem, string fieldName)
        {
            object value;
            // A missing field and a field stored as null both give null.
            return ((MemTrackItem)xtrackItem).Values.TryGetValue(fieldName, out value) ? value : null;
        }

        public override int AddTrackItemStorageObject(object xtrackItem)
        {
            MemTrackItem item = (MemTrackItem)xtrackItem;
            // The ID always comes from the counter, replacing any ID already set: with
            // CurrentItemID at 7 the record gets 8.
            item.ID = ++_MemTrack.CurrentItemID;
            _MemTrack.Items.Add(item.ID, item);
            return item.ID;
        }

        public override object LoadTrackItemStorageObject(int oid)
        {
            MemTrackItem item;
            // Unknown oids give null rather than an exception.
            return _MemTrack.Items.TryGetValue(oid, out item) ? item : null;
        }

        /// <summary>Records are kept by reference, so the update is already in place.</summary>
        public override bool UpdateTrackItemStorageObject(object xshape) { return _MemTrack.Items.ContainsKey(((MemTrackItem)xshape).ID); }

        public override void CopyCustomFields(int sourceID, int destID)
        {
            MemTrackItem source = (MemTrackItem)LoadTrackItemStorageObject(sourceID), dest = (MemTrackItem)LoadTrackItemStorageObject(destID);
            // Values are shared rather than cloned, so a byte[] value then belongs to both
            // records; fields that only the destination has are kept.
            foreach (KeyValuePair<string, object> kv in source.Values)
                dest.Values[kv.Key] = kv.Value;
        }

        /// <summary>Drops the deleted records.</summary>
        public override void Pack()
        {
            // Iterates over a copy, because removing from the SortedDictionary while walking its
            // Values would throw InvalidOperationException.
            foreach (MemTrackItem item in new List<MemTrackItem>(_MemTrack.Items.Values))
                if (item.Deleted)
                    _MemTrack.Items.Remove(item.ID);
        }

        public override void Zap()
        {
            // The id counters are not reset, so records and pages added afterwards continue the
            // old numbering.
            _MemTrack.Items.Clear();
            ZapRTree();
        }

        public override void ZapRTree() { _MemTrack.RTreePages.Clear(); }

        public override int GetRecordCount() { return _MemTrack.Items.Count; }

        public override void SwapCustomFields(object obj1, object obj2)
        {
            // Swaps the whole dictionaries without copying; each record keeps its ID, bounds and
            // geometry.
            MemTrackItem a = (MemTrackItem)obj1, b = (MemTrackItem)obj2;
            Dictionary<string, object> t = a.Values;
            a.Values = b.Values;
            b.Values = t;
        }

        public override List<int> GetAllTrackItemStorageObjectsIDs() { return new List<int>(_MemTrack.Items.Keys); }

        public override List<object> GetAllTrackItemStorageObjects() { return new List<object>(_MemTrack.Items.Values); }

        /// <summary>
        /// Unknown oids yield null at their position, unlike GetStorageEnumerator(List&lt;int&gt;),
        /// which skips them.
        /// </summary>
        public override List<object> LoadTrackItemStorageObjects(List<int> list) { return list.ConvertAll(oid => LoadTrackItemStorageObject(oid)); }

        /// <summary>Keeps a copy of the track so Rollback can bring it back.</summary>
        public override void BeginTransaction()
        {
            // Serializes the whole track (header, counters, columns, records and pages); a second
            // call replaces the earlier copy, so transactions do not nest.
            using (MemoryStream ms = new MemoryStream())
            {
                _MemTrack.SaveToStream(new BinaryWriter(ms));
                _Snapshot = ms.ToArray();
            }
        }

        public override void Rollback()
        {
            // Without an open transaction Rollback does nothing.
            if (_Snapshot == null)
                return;
            using (MemoryStream ms = new MemoryStream(_Snapshot))
                _MemTrack.LoadFromStream(new BinaryReader(ms));
            _Snapshot = null;
        }

        /// <summary>
        /// Keeps the current state by simply dropping the copy.
        /// </summary>
        public override void CommitTransaction() { _Snapshot = null; }

        /// <summary>Only the header: the records live in the source's data, written by MemSourceStorage.Save.</summary>
        public override void Save() { SaveTrackHeader(); }
    }

    /// <summary>Walks a fixed list of item records.</summary>
    public class MemTrackItemEnumerator : ITrackItemStorageEnumerator
    {
        private List<MemTrackItem> _Items;
        /// <summary>
        /// Starts at -1, before the first record; MoveNext must be called before Current gives a
        /// record.
        /// </summary>
        private int _Index = -1;

        public MemTrackItemEnumerator(List<MemTrackItem> items) { _Items = items; }

        /// <summary>
        /// Gives null before the first MoveNext and after the last record.
        /// </summary>
        public object Current { get { return _Index >= 0 && _Index < _Items.Count ? _Items[_Index] : null; } }
        /// <summary>
        /// Each call advances, even past the end; Reset puts the walk back before the first record.
        /// </summary>
        public bool MoveNext() { return ++_Index < _Items.Count; }
        public void Reset() { _Index = -1; }
        public void Dispose() { }
        /// <summary>
        /// The list is fixed and unshared, so the transaction calls have nothing to do.
        /// </summary>
        public void BeginTransaction() { }
        public void RollbackTransaction() { }
        public void CommitTransaction() { }
    }
}
