/*
 * Holds a shape's points in a List<PointReal>, with an optional Parts list of start indexes that
 * splits them into separate runs. It also serializes, edits, tests, clips and draws those points
 * through GDI+. Nearly every walk over the points uses the same loop: the first range is Parts[0]
 * to Parts[1]-1, or the whole list when Parts has fewer than two entries; that range is processed,
 * then the loop moves to the next start until Parts runs out. Most edits call Changed, which
 * raises the Change delegate unless _DisabledEvents is set by BeginUpdate or by a bulk method.
 * Bulk methods save and restore that flag in try/finally, so at most one final Changed reaches
 * handlers. Insert, RemoveAt and RemoveDuplicates keep the Parts starts in step with the shifted
 * point indexes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Xml;
using SolleVik.Core.ScriptParser;
using SolleVik.Core;
using SolleVik.StringManager;

namespace SolleVik.Core
{
    /// <summary>
    /// Represents a vector (list of <strong>PointReal</strong> structures) of a shape.<br/>
    /// <br/>
    /// This structure of data does not support <em>sub-shapes</em>. Use the method <see cref="Shape.AddSubShape"/>
    /// to create a multi-part polygon.
    /// </summary>
    [Description("The list of points for the shape.")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Vector : List<PointReal>
    {
        /// <summary>
        /// Sentinel distance left in Dist when a point does not project onto a segment, or when
        /// PointInPolygon2D finds the point outside every part.
        /// </summary>
        private const Double DistanceNotComputed = 1e+100;

        /// <summary>
        /// Start index of each part, in point order; this list is cleared together with the points
        /// by Clear.
        /// </summary>
        private IntegerList _Parts;
        /// <summary>
        /// When false, CopyFrom, AddVector and AddPoints call Globals.GisError if the incoming
        /// point count exceeds the current Count.
        /// </summary>
        private bool _CanGrow = true;

        /// <summary>
        /// While true, Changed and Add raise no Change notification; bulk operations save this
        /// value, set it, and restore the saved value in finally, so nested updates keep the
        /// caller's state.
        /// </summary>
        private bool _DisabledEvents = false;

        /// <summary>
        /// Occurs when the list has been changed.
        /// </summary>
        public ValueChanged Change;

        /// <summary>
        /// True if the length of the vector can grow.
        /// </summary>
        public bool CanGrow
        {
            get { return _CanGrow; }
            set { _CanGrow = value; }
        }

        /// <summary>
        /// Suspends visual updating.
        /// </summary>
        public void BeginUpdate()
        {
            _DisabledEvents = true;
        }

        /// <summary>
        /// Returns true if not doing visual updating.
        /// </summary>
        /// <returns></returns>
        public bool InUpdate()
        {
            return _DisabledEvents;
        }

        /// <summary>
        /// Resumes visual updating.
        /// </summary>
        public void EndUpdate()
        {
            // Turning events back on does not raise Changed, so anything edited between
            // BeginUpdate and EndUpdate is not announced unless the caller calls Changed
            // afterwards.
            if (_DisabledEvents) _DisabledEvents = false;
        }

        /// <summary>
        /// Part i covers points Parts[i] through Parts[i+1]-1, and the last part runs to Count-1.
        /// Zero or one entries are treated everywhere as a single part covering all points; for
        /// example, {0,3} on 6 points gives parts 0..2 and 3..5.
        /// </summary>
        public IntegerList Parts
        {
            get { return _Parts; }
        }

        /// <summary>
        /// Create a new empty instance.
        /// </summary>
        public Vector()
        {
            // Every constructor creates Parts, so the rest of the class can read Parts.Count
            // without a null check.
            _Parts = new IntegerList();
        }

        /// <summary>
        /// Create a new  instance with a predefined length.
        /// </summary>
        /// <param name="capacity"></param>
        public Vector(Int32 capacity) : base(capacity)
        {
            _Parts = new IntegerList();
        }

        /// <summary>
        /// Create a new  instance and load it with the points array passed.
        /// </summary>
        public Vector(PointReal[] source) : this(source.Length)
        {
            // Change is still null inside a constructor, so the per-point Add notifications and
            // the final Changed raise nothing here.
            for (int i = 0; i < source.Length; i++) Add(source[i]);
            Changed();
        }

        /// <summary>
        /// Create a new  instance and load it with the points list passed.
        /// </summary>
        /// <param name="source"></param>
        public Vector(List<PointReal> source) : this(source.Count)
        {
            for (int i = 0; i < source.Count; i++) Add(source[i]);
            Changed();
        }

        /// <summary>
        /// Create a new  instance and load it with a <see cref="Vector"/> passed.
        /// </summary>
        /// <param name="source"></param>
        public Vector(Vector source) : this(source.Count)
        {
            for (int i = 0; i < source.Count; i++) Add(source[i]);
            Changed();
        }

        /// <summary>
        /// Access the points of the vector.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public new PointReal this[Int32 index]
        {
            get { return ((List<PointReal>)this)[index]; }
            set
            {
                // A write past the end pads the list first. For example, with Count 2, setting
                // index 4 calls SetCount(5), which fills indexes 2..4 with copies of point 1;
                // index 4 is then overwritten. Parts is not touched.
                if (Count <= index) SetCount(index + 1);
                ((List<PointReal>)this)[index] = value;
                // One notification per write, unlike SetCount, which raises none itself.
                Changed();
            }
        }

        /// <summary>
        /// The extent of the vector (rectangle enclosing the vector).
        /// </summary>
        public RectReal Bounds
        {
            get
            {
                // Starts from RectReal.Invalid and widens each edge to every point's X and Y; an
                // empty vector returns RectReal.Invalid unchanged.
                RectReal bounds = RectReal.Invalid;
                for (Int32 i = 0; i < Count; i++)
                {
                    PointReal p = this[i];
                    if (p.X > bounds.Emax.X) bounds.Emax.X = p.X;
                    if (p.X < bounds.Emin.X) bounds.Emin.X = p.X;
                    if (p.Y > bounds.Emax.Y) bounds.Emax.Y = p.Y;
                    if (p.Y < bounds.Emin.Y) bounds.Emin.Y = p.Y;
                }

                return bounds;
            }
        }

        /// <summary>
        /// Set the length of the vector.
        /// </summary>
        /// <remarks>If the length is decreased, the excess points are removed. 
        /// If the length is increased, the vector is filled with copies of the last point (or with (0,0) if the vector is empty).</remarks>
        public void SetCount(Int32 value)
        {
            // A negative length is reported through Globals.GisError and the vector is left as it
            // is.
            if (value < 0)
            {
                Globals.GisError(Strings.Vector_OutOfBounds);
                return;
            }

            // Raising Capacity once up front keeps the padding loop below from reallocating as it
            // grows.
            if (value > Capacity) Capacity = value;

            // Shrinking drops the tail; for example, Count 7 with value 4 removes the range
            // starting at 4 with length 3. Parts is not adjusted.
            if (value < Count) RemoveRange(value, Count - value);
            else
                if (Count < value)
                {
                    // The fill point is captured once, so every new slot repeats the point that
                    // was last before growth, or (0,0) on an empty vector.
                    PointReal p = Count > 0 ? (this[Count - 1]) : new PointReal(0.0, 0.0);
                    Int32 n = Count;
                    // base.Add is used so no Change notification fires per padded point.
                    for (Int32 j = n; j < value; j++) base.Add(p);
                }
        }

        public void Changed()
        {
            // Fires only when events are enabled and at least one handler is attached.
            if (!_DisabledEvents && Change != null) Change();
        }

        // Save/Load RAW

        public void LoadFromStream(BinaryReader reader)
        {
            // A single PointReal is reused as a buffer: each iteration loads into it and adds it.
            // This relies on PointReal being a value type, which the new PointReal(...) with
            // struct-style field writes elsewhere in this class suggests.
            PointReal p = new PointReal(0.0, 0.0);

            // Events stay off during the load, and the saved state is restored afterwards; no
            // Changed is raised when the load finishes.
            bool old = _DisabledEvents;
            _DisabledEvents = true;
            try
            {
                // Clear also empties Parts, so stream data replaces any existing parts rather than
                // appending to them.
                Clear();

                // The stream layout is an Int32 part count, then that many Int32 starts only when
                // the count is above 1, then an Int32 point count followed by the points. This
                // matches SaveToStream, which writes 0 for a single-entry Parts.
                Int32 nparts = reader.ReadInt32();
                if (nparts > 1)
                {
                    // The pre-allocation is capped by what the stream can still hold, so a large
                    // count read from the stream does not reserve more memory than the remaining
                    // bytes could fill.
                    Int32 partsCapacity = CapacityForStream(reader, nparts, sizeof(Int32));
                    if (partsCapacity > Parts.Capacity) Parts.Capacity = partsCapacity;
                    for (Int32 i = 0; i < nparts; i++)
                        Parts.Add(reader.ReadInt32());
                }

                Int32 npoints = reader.ReadInt32();
                if (npoints > 0)
                {
                    // An item size of 1 caps the point capacity at the remaining byte count,
                    // because the byte size of a PointReal is not known here.
                    Int32 pointsCapacity = CapacityForStream(reader, npoints, 1);
                    if (pointsCapacity > Capacity) Capacity = pointsCapacity;

                    for (Int32 i = 0; i < npoints; i++)
                    {
                        p.LoadFromStream(reader);
                        Add(p);
                    }
                }
            }
            finally
            {
                _DisabledEvents = old;
            }
        }

        /// <summary>
        /// Returns min(requested, remaining bytes / itemSize). For example, 100 bytes left with 50
        /// Int32 requested at size 4 gives 25. Non-seekable streams return 0, which leaves the
        /// capacity unchanged at the call site.
        /// </summary>
        private static Int32 CapacityForStream(BinaryReader reader, Int32 requested, Int32 itemSize)
        {
            Stream stream = reader.BaseStream;
            if (stream == null || !stream.CanSeek) return 0;
            long available = (stream.Length - stream.Position) / itemSize;
            if (available < 0) available = 0;
            return (Int32)Math.Min((long)requested, available);
        }

        public void SaveToStream(BinaryWriter writer)
        {
            Int32 np = Parts.Count;
            // A single part start is written as a count of 0, so the loader skips reading parts
            // and the vector reloads with an empty Parts list, which is treated the same as one
            // part.
            if (np == 1) np = 0; 			// by convention
            writer.Write(np);
            for (Int32 i = 0; i < np; i++) writer.Write(Parts[i]);

            np = Count;
            writer.Write(np);
            for (Int32 i = 0; i < np; i++) this[i].SaveToStream(writer);
        }

        // Save/Load XML

        private void LoadPointsFromXml(XmlReader reader, String localName)
        {
            // Reads until the closing tag named localName, comparing names without regard to case.
            // Elements other than Point are skipped, and the method returns early if the reader
            // runs out of input.
            bool ready = false;

            while (!ready)
            {
                if (!reader.Read()) return;

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (String.Compare(reader.LocalName, "Point", true) == 0)
                        {
                            PointReal point = new PointReal();
                            // PointReal.LoadFromXml reads the Point element's content from the
                            // current reader position.
                            point.LoadFromXml(reader, "Point");
                            Add(point);
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (String.Compare(localName, reader.LocalName, true) == 0) 
                            ready = true;
                        break;
                }
            }
        }

        public void LoadFromXml(XmlReader reader, String localName)
        {
            // Events are suppressed while loading, and no Changed is raised at the end; the
            // finally block restores the prior state even on the early return when the reader runs
            // out.
            bool old = _DisabledEvents;
            _DisabledEvents = true;
            try
            {
                Clear();

                bool ready = false;
                while (!ready)
                {
                    if (!reader.Read()) return;

                    if (reader.NodeType == XmlNodeType.EndElement && 
                        String.Compare(localName, reader.LocalName, true) == 0) 
                    {
                        ready = true;
                    }
                    else
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (String.Compare(reader.LocalName, "Parts", true) == 0)
                            {
                                // Empty <Parts/> or <PointList/> elements have no end tag, so the
                                // nested readers, which wait for an end element, are only called
                                // for non-empty ones.
                                if (!reader.IsEmptyElement)
                                    Parts.LoadFromXml(reader, "Parts");
                            }
                            else
                                if (String.Compare(reader.LocalName, "PointList", true) == 0)
                                {
                                    if (!reader.IsEmptyElement) LoadPointsFromXml(reader, "PointList");
                                }
                        }
                }
            }
            finally
            {
                _DisabledEvents = old;
            }
        }

        public void SaveToXml(XmlWriter writer, String localName)
        {
            writer.WriteStartElement(localName);

            // Parts is always written, even when it is empty; LoadFromXml then skips the empty
            // element.
            Parts.SaveToXml(writer, "Parts");

            SavePointsToXml(writer, "PointList");

            writer.WriteEndElement();
        }

        private void SavePointsToXml(XmlWriter writer, String localName)
        {
            writer.WriteStartElement(localName);

            for (Int32 i = 0; i < Count; i++)
                this[i].SaveToXml(writer, "Point");

            writer.WriteEndElement();
        }

        public new void Add(PointReal item)
        {
            base.Add(item);

            // Per-point notification; bulk callers set _DisabledEvents first, so only their final
            // Changed fires.
            if (!_DisabledEvents) Changed();
        }

        public void Add(Double x, Double y)
        {
            Add(new PointReal(x, y));
        }

        /// <summary>
        /// Copy all points from <paramref name="source"/>.
        /// </summary>
        /// <param name="source"></param>
        public void CopyFrom(List<PointReal> source)
        {
            // Wraps the list in a temporary Vector so the Vector overload handles the CanGrow
            // check, event suppression and the single notification.
            Vector vect = new Vector(source.Count);
            foreach (PointReal point in source) {
                vect.Add(point);
            }
            CopyFrom(vect);
        }

        /// <summary>
        /// Copy all points from <paramref name="source"/>.
        /// </summary>
        /// <param name="source"></param>
        public void CopyFrom(Vector source)
        {
            // With CanGrow false, a longer source is reported through Globals.GisError before the
            // copy below.
            if (!CanGrow && (source.Count > Count))
            {
                Globals.GisError(Strings.Vector_OutOfBounds);
            }

            var old = _DisabledEvents;
            _DisabledEvents = true;
            // Clear runs with events off, so handlers see only the final Changed and not an
            // intermediate empty state.
            Clear();
            try
            {
                for (Int32 i = 0; i < source.Count; i++) Add(source[i]);
                for (Int32 i = 0; i < source.Parts.Count; i++)
                    Parts.Add(source.Parts[i]);
            }
            finally
            {
                _DisabledEvents = old;
            }
            // CanGrow is copied after the points are added, so a source with CanGrow false still
            // fills this vector fully.
            CanGrow = source.CanGrow;
            Changed();
        }

        /// <summary>
        /// Return a copy of this instance.
        /// </summary>
        /// <returns>The vector clone.</returns>
        public Vector Clone()
        {
            // The clone gets the points and then the part starts; CanGrow keeps its default.
            Vector clone = new Vector(Count);
            // AddVector raises one Changed on the clone, which has no handlers yet; the part
            // starts are then copied as-is.
            clone.AddVector(this);
            for (Int32 i = 0; i < Parts.Count; i++)
                clone.Parts.Add(Parts[i]);
            return clone;
        }

        public void AddVector(Vector vector)
        {
            // The CanGrow check compares the incoming count with the current Count, not with the
            // combined length after appending.
            if ((!CanGrow) && (vector.Count > Count))
            {
                Globals.GisError(Strings.Vector_OutOfBounds);
            }
            bool old = _DisabledEvents;
            _DisabledEvents = true;
            try
            {
                // Points are appended after the existing ones, and Parts is not extended, so the
                // appended points join the last existing part.
                for (Int32 i = 0; i < vector.Count; i++) Add(vector[i]);
            }
            finally
            {
                _DisabledEvents = old;
            }
            Changed();
        }

        /// <summary>
        /// The params form allows calls such as AddPoints(a, b, c); as with AddVector, one Changed
        /// is raised after all points are in.
        /// </summary>
        public void AddPoints(params PointReal[] items)
        {
            if ((!CanGrow) && (items.Length > Count))
            {
                Globals.GisError(Strings.Vector_OutOfBounds);
            }
            var old = _DisabledEvents;
            _DisabledEvents = true;
            try
            {
                // Walks the array by its declared bounds and appends in order.
                for (Int32 i = items.GetLowerBound(0); i <= items.GetUpperBound(0); i++) Add(items[i]);
            }
            finally
            {
                _DisabledEvents = old;
            }
            Changed();
        }

        /// <summary>
        /// Add points to the end of the vector.
        /// </summary>
        /// <param name="items"></param>
        public void AddPoints(Vector items)
        {
            if ((!CanGrow) && (items.Count > Count))
            {
                Globals.GisError(Strings.Vector_OutOfBounds);
            }
            var old = _DisabledEvents;
            _DisabledEvents = true;
            try
            {
                for (Int32 i = 0; i < items.Count; i++) this.Add(items[i]);
            }
            finally
            {
                _DisabledEvents = old;
            }
            Changed();
        }

        /// <summary>
        /// Picks the point with the smallest Y, and among equal Y values the largest X. That point
        /// lies on the convex hull, so the turn at it shows the orientation of the whole ring. It
        /// reads this[0] first, so the vector must not be empty.
        /// </summary>
        private Int32 FindLR()
        {
            // Find the lowest rightmost point.
            PointReal xyLR = new PointReal(this[0].X, this[0].Y);
            int jLR = 0;
            for (int i = 0; i < Count; i++)
            {
                PointReal pi = this[i];
                if (((pi.Y < xyLR.Y)) ||
                  ((pi.Y == xyLR.Y) && (pi.X > xyLR.X)))
                {
                    jLR = i;
                    xyLR.X = pi.X;
                    xyLR.Y = pi.Y;
                }
            }

            return jLR;
        }

        /// <summary>
        /// Gives the sign of the cross product of the neighbours around vertex m, with indexes
        /// wrapping at both ends. For example, neighbours (0,0) and (1,1) around (1,0) give c = 1,
        /// a left turn, so the result is 1. Collinear neighbours give 0.
        /// </summary>
        private Int32 Ccw(Int32 m)
        {
            Int32 n = Count;
            // Adding n-1 instead of subtracting 1 keeps the modulo non-negative when m is 0.
            Int32 mm1 = (m + (n - 1)) % n;
            Int32 mp1 = (m + 1) % n;
            PointReal xyM = (PointReal)this[mm1];
            PointReal xy = (PointReal)this[m];
            PointReal xyP = (PointReal)this[mp1];
            double c = xyM.X * xy.Y
              - xyM.Y * xy.X
              + xyM.Y * xyP.X
              - xyM.X * xyP.Y
              + xy.X * xyP.Y
              - xyP.X * xy.Y;
            if (c > 0.0)
            {
                return 1;
            }
            if (c < 0.0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Returns true if the vector rotates clockwise.
        /// </summary>
        public Boolean RotatesClockWise()
        {
            // A collinear or right turn at the lowest-rightmost point counts as clockwise. With
            // two points both neighbours are the same point, so c is 0 and the result is true;
            // fewer than two points gives false.
            return Count > 1 ? (Ccw(FindLR()) != 1) : false;
        }

        /// <summary>
        /// Removes all the items in the vector.
        /// </summary>
        public new void Clear()
        {
            // Parts is cleared along with the points, so Clear always leaves a single-part, empty
            // vector.
            base.Clear();
            Parts.Clear();
            if (!_DisabledEvents) Changed();
        }

        /// <summary>
        /// The RemoveAt() method deletes only interior points.
        /// </summary>
        /// <param name="index">Interior index of the point to remove.</param>
        public new void RemoveAt(Int32 index)
        {
            // An out-of-range index is reported through Globals.GisError.
            if (index < 0 || index >= Count)
            {
                Globals.GisError(Strings.Vector_OutOfBounds);
            }

            base.RemoveAt(index);

            // With zero or one part starts there is nothing to reindex.
            if (Parts.Count <= 1)
            {
                Changed();
                return;
            }

            // Update the parts list.

            IntegerList indexes = new IntegerList();

            // Create an index list from the parts list.
            Int32 i = 0;
            // The index list is built from the old parts after the point is removed, so the last
            // part ends at Count, the old last index; for example parts {0,3} on 6 points give
            // part IDs 0,0,0,1,1,1 before the removed entry is dropped.
            Int32 endIndex1 = Parts[i];
            // Together with endIndex1, bounds the index range of the current part while its part
            // id is written into indexes.
            Int32 endIndex2 = Parts[(i + 1)] - 1;
            Int32 k;
            do
            {
                for (k = endIndex1; k <= endIndex2; k++)
                    indexes.Add(i);
                i++;
                if (i >= Parts.Count) break;

                endIndex1 = Parts[i];
                // The last part runs to Count, the old last index, because Count has already
                // dropped by one; this gives exactly one id per point that existed before the
                // removal.
                endIndex2 = (i < (Parts.Count - 1)) ? (Parts[(i + 1)] - 1) : Count;
            }
            while (true);

            // Dropping the removed point's id makes indexes line up with the points that remain.
            indexes.RemoveAt(index);
            Globals.ReindexParts(indexes);

            // Recreate the parts list from the index list.

            Parts.Clear();

            // If every point is gone, Parts stays empty and the method returns without raising
            // Changed.
            if (indexes.Count == 0) return;

            // Rebuild: a part start is recorded wherever the id changes. For example, ids
            // 0,0,1,1,1 give Parts {0,2}, so removing index 1 from 6 points with parts {0,3} moves
            // the second start down to 2.
            Parts.Add(0);

            i = (Int32)indexes[0];

            for (k = 1; k < indexes.Count; k++)
                if (i != indexes[k])
                {
                    Parts.Add(k);
                    i = (Int32)indexes[k];
                }

            // If only one start survives, Parts is emptied, because a single entry means the same
            // as no parts.
            if (Parts.Count < 2)
            {
                Parts.Clear();
            }

            Changed();
        }

        /// <summary>
        /// Insert point at given index.
        /// </summary>
        /// <param name="index">Index to add point at.</param>
        /// <param name="item"></param>
        public new void Insert(Int32 index, PointReal item)
        {
            // The index must be an existing position, from 0 to Count-1, so this check does not
            // allow appending at Count.
            if (index < 0 || index >= Count)
            {
                Globals.GisError(Strings.Vector_OutOfBounds);
            }

            bool old = _DisabledEvents;
            _DisabledEvents = true;
            try
            {
                if (Parts.Count > 1)
                {
                    // Create an index list from the parts list.

                    IntegerList indexes = new IntegerList();

                    Int32 i = 0;
                    Int32 endIndex1 = Parts[i];
                    Int32 endIndex2 = Parts[(i + 1)] - 1;
                    do
                    {
                        for (Int32 k = endIndex1; k <= endIndex2; k++)
                            indexes.Add(i);
                        i++;
                        if (i >= Parts.Count) break;
                        endIndex1 = Parts[i];
                        // Unlike RemoveAt, the list is built before the point goes in, so the last
                        // part ends at Count-1 and indexes has exactly Count entries.
                        endIndex2 = (i < (Parts.Count - 1)) ? (Parts[(i + 1)] - 1) : (Count - 1);
                    }
                    while (true);

                    // The new point joins the part of the point before it, or the first part when
                    // inserting at 0. For example, inserting at 3 into 6 points with parts {0,3}
                    // gives ids 0,0,0,0,1,1,1 and Parts {0,4}, so the inserted point extends part
                    // 0.
                    Int32 j = (index - 1);
                    if (j < 0) j = 0;
                    Int32 part = indexes[j];
                    indexes.Insert(index, part);

                    Globals.ReindexParts(indexes);

                    // Recreate the parts list from the index list.

                    Parts.Clear();

                    Parts.Add(0);
                    i = (Int32)indexes[0];
                    for (j = 1; j < indexes.Count; j++)
                        if (i != (Int32)indexes[j])
                        {
                            Parts.Add(j);
                            i = (Int32)indexes[j];
                        }

                    if (Parts.Count < 2) Parts.Clear();
                }

                // Insert the point in the Vectors.
                base.Insert(index, item);
            }
            finally
            {
                _DisabledEvents = old;
            }
            Changed();
        }

        /// <summary>
        /// Delete repeated points.
        /// </summary>
        public void RemoveDuplicates()
        {
            bool changed = false;
            // Walking backwards lets base.RemoveAt shift only points already checked; part start
            // indexes after a removed point move down by one.
            for (Int32 i = Count - 1; i >= 1; i--)
                if ((this[i - 1]).Equals(this[i]))
                {
                    // base.RemoveAt is used instead of the override, so the parts rebuild is
                    // skipped and starts are shifted by hand. For example, with parts {0,3} and
                    // equal points 1 and 2, removing 2 turns the start 3 into 2.
                    base.RemoveAt(i);
                    for (Int32 j = 0; j < Parts.Count; j++)
                        if (Parts[j] > i) Parts[j]--;
                    changed = true;
                }

            // At most one notification, and only if something was removed.
            if (changed) Changed();
        }

        /// <summary>
        /// Draw the shape as being closed.
        /// </summary>
        /// <param name="grapher"></param>
        /// <param name="graphics"></param>
        /// <param name="clip"></param>
        /// <param name="extent"></param>
        /// <param name="pen"></param>
        /// <param name="brush"></param>
        /// <param name="matrix"></param>
        /// <param name="mode"></param>
        public void DrawAsClosed(Grapher grapher,
                               Graphics graphics, RectReal clip,
                               RectReal extent, PenStyle pen, BrushStyle brush,
                               MatrixReal matrix, DrawMode mode)
        {
            Int32 j, k, endPoint;
            Int32 part = 0;
            PointReal p1 = PointReal.Empty, p2 = PointReal.Empty;
            ClipCodes cl = new ClipCodes();
            // Falls back to an outline when there are fewer than 3 points, or when a normal-mode
            // fill would be invisible. A fill is invisible when the brush is null, or when its
            // style is None or its colour is transparent and it has no CustomBrush. Fewer than 2
            // points draws nothing.
            if (Count < 3 || (mode == DrawMode.Normal) && (brush == null || (brush.Style == FillStyle.None || brush.Color == Color.Transparent) && brush.CustomBrush == null))
            {
                if (Count > 1)
                    DrawAsOpened(grapher, graphics, clip, extent, pen, matrix, mode);
                return;
            }

            // Skipping the transform for a null or identity matrix lets the loops read the stored
            // points directly.
            Boolean noRotation = (matrix == null || matrix.IsEqualTo(MatrixReal.IDENTITY_MATRIX2D));

            // points aliases this vector unless the simplifier below replaces it; part indexes are
            // only used on the unsimplified list.
            List<PointReal> points = this;

            if (Parts.Count < 2)
            {
                if ((Globals.PolyReductionParams.Enabled) &&
                    (points.Count >= Globals.PolyReductionParams.MinPoints))
                {
                    // Only single-part shapes are simplified. The tolerance is a pixel count
                    // converted to world units by PixelsToRealY, so the reduction follows the
                    // current zoom.
                    points = DouglasPeuckerLineSimplifier.Simplify(points, grapher.PixelsToRealY(Globals.PolyReductionParams.Pixeles), null);
                }
                j = 0;
                endPoint = points.Count - 1;
            }
            else
            {
                j = Parts[0];
                endPoint = Parts[1] - 1;
            }

            // When the whole extent lies inside the clip, clipping is skipped and points go
            // straight to screen coordinates.
            Boolean fullInside = extent.IsFullInsideRect(clip);

            Pen gPen = null;
            // The flag is true for pens created in this method, which are disposed at the end; a
            // PenStyle.CustomPen is used as given and not disposed here.
            bool usingCachedPen = true;
            switch (mode)
            {
                case DrawMode.Normal:
                    if (pen.CustomPen != null)
                    {
                        usingCachedPen = false;
                        gPen = pen.CustomPen;
                    }
                    else
                    {
                        float l = grapher.GetPenWeight(pen.Weight);
                        gPen = pen.CreatePen(l);
                    }
                    break;
                case DrawMode.RubberPen:
                    gPen = Globals.Preferences.CreateRubberPen();
                    usingCachedPen = true;
                    break;
                case DrawMode.Selection:
                    gPen = Globals.Preferences.CreateSelectionPen();
                    usingCachedPen = true;
                    break;
            }

            Brush gBrush = null;
            // The same rule applies to brushes: only brushes created here are disposed, and a
            // BrushStyle.CustomBrush is left alone.
            bool usingCachedBrush = true;
            switch (mode)
            {
                case DrawMode.Normal:
                    if (brush.CustomBrush != null)
                    {
                        gBrush = brush.CustomBrush;
                        usingCachedBrush = false;
                    }
                    else
                        gBrush = brush.CreateBrush();
                    break;
                case DrawMode.RubberPen:
                    gBrush = Globals.Preferences.CreateRubberBrush();
                    usingCachedBrush = true;
                    break;
                case DrawMode.Selection:
                    gBrush = Globals.Preferences.CreateSelectionBrush();
                    usingCachedBrush = true;
                    break;
            }

            // pl1 collects screen points for the fill, pl2 holds the polygon after the left/right
            // clip pass, and pr accumulates outline runs when clipping is active.
            List<Point> pl1 = new List<Point>();
            List<PointReal> pl2 = new List<PointReal>();
            List<Point> pr = new List<Point>();

            while (true)
            {
                if (fullInside)
                {
                    for (k = j; k <= endPoint; k++)
                    {
                        p1 = noRotation ? points[k] : MatrixReal.TransformPoint2D(points[k], matrix);
                        pl1.Add(grapher.RealToPoint(p1));
                    }
                }
                else
                {
                    for (k = j; k <= endPoint; k++)
                    {
                        // Each edge includes the closing edge from the last point back to the
                        // part's first point, so the polygon is clipped as a closed ring.
                        p1 = noRotation ? points[k] : MatrixReal.TransformPoint2D(points[k], matrix);
                        if (k < endPoint)
                            p2 = noRotation ? points[(k + 1)] : MatrixReal.TransformPoint2D(points[(k + 1)], matrix);
                        else
                            p2 = noRotation ? points[j] : MatrixReal.TransformPoint2D(points[j], matrix);

                        // The first pass clips against the left and right sides. Bits in the
                        // returned ClipCodes decide whether the start point and the clipped end
                        // point are kept in pl2.
                        cl = Globals.ClipLineLeftRight2D(clip, ref p1, ref p2);
                        if ((cl & ClipCodes.CodeC1Excluded) == 0) pl2.Add(p1);
                        if ((cl & ClipCodes.CodeC2Excluded) != 0) pl2.Add(p2);
                    }

                    if (pl2.Count > 0)
                    {
                        // Repeating the first point closes the left/right-clipped ring, so the
                        // top/bottom pass below also walks its closing edge.
                        pl2.Add(pl2[0]);

                        for (k = 0; k <= (pl2.Count - 2); k++)
                        {
                            p1 = pl2[k]; p2 = pl2[(k + 1)];

                            // The second pass clips the same ring against the top and bottom edges
                            // and converts the surviving points to screen coordinates.
                            cl = Globals.ClipLineUpBottom2D(clip, ref p1, ref p2);
                            if ((cl & ClipCodes.CodeC1Excluded) == 0)
                                pl1.Add(grapher.RealToPoint(p1));
                            if ((cl & ClipCodes.CodeC2Excluded) != 0)
                                pl1.Add(grapher.RealToPoint(p2));
                        }
                    }
                }

                if (pl1.Count > 1)
                    if (gBrush != null)
                    {
                        Point[] plArray = pl1.ToArray();
                        // The Alternate (even-odd) fill mode decides which regions are filled when
                        // a ring crosses itself.
                        graphics.FillPolygon(gBrush, plArray, System.Drawing.Drawing2D.FillMode.Alternate);
                        // When nothing was clipped, the outline is drawn as an open polyline over
                        // the same screen points, so the edge from the last point back to the
                        // first is not stroked.
                        if (fullInside && (gPen != null))
                            graphics.DrawLines(gPen, plArray);
                    }

                if (!fullInside)
                {
                    // With clipping active, the outline is clipped segment by segment with
                    // ClipLine2D. Each time the CodeC2Excluded bit is set, the end point is
                    // appended and the current run is drawn and restarted.
                    for (k = j + 1; k <= endPoint; k++)
                    {
                        if (noRotation)
                        {
                            p1 = points[(k - 1)];
                            p2 = points[k];
                        }
                        else
                        {
                            p1 = MatrixReal.TransformPoint2D(points[(k - 1)], matrix);
                            p2 = MatrixReal.TransformPoint2D(points[(k)], matrix);
                        }
                        cl = Globals.ClipLine2D(clip, ref p1, ref p2);
                        if ((cl & ClipCodes.CodeC1Excluded) == 0) pr.Add(grapher.RealToPoint(p1));
                        if ((cl & ClipCodes.CodeC2Excluded) != 0)
                        {
                            pr.Add(grapher.RealToPoint(p2));
                            if ((pr.Count > 1) && (gPen != null))
                            {
                                graphics.DrawLines(gPen, pr.ToArray());
                                pr.Clear();
                            }
                        }
                    }
                    // The last segment's clip code decides whether its end point finishes the
                    // final run before that run is drawn.
                    if ((cl & ClipCodes.CodeC1Excluded) == 0)
                        pr.Add(grapher.RealToPoint(p2));
                    if (pr.Count > 1 && gPen != null)
                    {
                        graphics.DrawLines(gPen, pr.ToArray());
                        pr.Clear();
                    }
                }

                if (Parts.Count < 2) break;

                part++;
                if (part >= Parts.Count) break;

                j = Parts[part];
                // The last part ends at points.Count-1; in the multi-part case points is this
                // vector, because simplification only runs for single parts.
                endPoint = (part < Parts.Count - 1) ? (Parts[(part + 1)] - 1) : (points.Count - 1);

                // The per-part buffers are emptied so points from one part never join the next
                // part's polygon.
                pl1.Clear();
                pl2.Clear();
            }

            if (usingCachedPen && gPen != null) 
            {
                gPen.Dispose();
            }
            if (usingCachedBrush && gBrush != null)
            {
                gBrush.Dispose();
            }
        }

        /// <summary>
        /// Draws the shape as being opened (connected points).
        /// </summary>
        /// <param name="grapher"></param>
        /// <param name="graphics"></param>
        /// <param name="clip"></param>
        /// <param name="extent"></param>
        /// <param name="pen"></param>
        /// <param name="matrix"></param>
        /// <param name="mode"></param>
        public void DrawAsOpened(Grapher grapher, Graphics graphics, RectReal clip,
                               RectReal extent, PenStyle pen,
                               MatrixReal matrix, DrawMode mode)
        {
            // Nothing is drawn for fewer than 2 points, for a normal-mode pen that is null or
            // styled None without a CustomPen, or for a pen colour with zero alpha.
            if ((Count < 2) || (mode == DrawMode.Normal) && (pen == null || (pen.Style == LineStyle.None && pen.CustomPen == null)) || pen.Color.A == 0) return;
            
            Int32 k;
            Int32 part = 0;
            PointReal p1 = new PointReal(0, 0), p2 = new PointReal(0, 0);
            ClipCodes cl = new ClipCodes();

            Int32 startPoint;
            Int32 endPoint;
            if (Parts.Count < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[0];
                endPoint = Parts[1] - 1;
            }

            Pen gPen = null;
            bool usingCachedPen = true;
            switch (mode)
            {
                case DrawMode.Normal:
                        if (pen.CustomPen != null)
                        {
                            usingCachedPen = false;
                            gPen = pen.CustomPen;
                        }
                        else
                        {
                            float l = grapher.GetPenWeight(pen.Weight);
                            gPen = pen.CreatePen(l);
                        }
                    break;
                case DrawMode.RubberPen:
                    gPen = Globals.Preferences.CreateRubberPen();
                    usingCachedPen = true;
                    break;
                case DrawMode.Selection:
                    gPen = Globals.Preferences.CreateSelectionPen();
                    usingCachedPen = true;
                    break;
            }

            // A mode outside the three handled above leaves no pen, so nothing is drawn.
            if (gPen == null) return;
            Boolean fullInside = extent.IsFullInsideRect(clip);

            try
            {
                List<Point> pl = new List<Point>(Count);
                Boolean noRotation = (matrix == null || matrix.IsEqualTo(MatrixReal.IDENTITY_MATRIX2D));
                while (true)
                {
                    if (fullInside)
                    {
                        for (k = startPoint; k <= endPoint; k++)
                        {
                            p1 = noRotation ? this[k] : MatrixReal.TransformPoint2D(this[k], matrix);
                            pl.Add(grapher.RealToPoint(p1));
                        }
                    }
                    else
                    {
                        // Each segment is clipped separately. A set CodeC2Excluded bit appends the
                        // end point and flushes the run, so the visible pieces of a line that
                        // leaves and re-enters the clip are drawn as separate polylines.
                        for (k = startPoint + 1; k <= endPoint; k++)
                        {
                            if (noRotation)
                            {
                                p1 = this[k - 1];
                                p2 = this[k];
                            }
                            else
                            {
                                p1 = MatrixReal.TransformPoint2D(this[k - 1], matrix);
                                p2 = MatrixReal.TransformPoint2D(this[k], matrix);
                            }
                            cl = Globals.ClipLine2D(clip, ref p1, ref p2);
                            if ((cl & ClipCodes.CodeC1Excluded) == 0) pl.Add(grapher.RealToPoint(p1));
                            if ((cl & ClipCodes.CodeC2Excluded) != 0)
                            {
                                pl.Add(grapher.RealToPoint(p2));
                                if (pl.Count > 1) graphics.DrawLines(gPen, pl.ToArray());
                                pl.Clear();
                            }
                        }
                        // After the loop, cl and p2 hold the last segment's clip code and end
                        // point; the end point is added when that segment's start was kept.
                        if ((cl & ClipCodes.CodeC1Excluded) == 0) pl.Add(grapher.RealToPoint(p2));
                    }

                    // Flushes whatever remains of the part, either the full polyline in the
                    // unclipped case or the last clipped run.
                    if (pl.Count > 1)
                    {
                        graphics.DrawLines(gPen, pl.ToArray());
                        pl.Clear();
                    }

                    if (Parts.Count < 2) break;
                    part++;
                    if (part >= Parts.Count) break;
                    startPoint = Parts[part];
                    endPoint = (part < Parts.Count - 1) ? (Parts[(part + 1)] - 1) : (Count - 1);
                }
            }
            finally
            {
                if (usingCachedPen && gPen != null)
                {
                    gPen.Dispose();
                }
            }
        }

        /// <summary>
        /// Determine whether the given frame crosses an edge.
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public Boolean CrossFrame(RectReal frame, MatrixReal matrix)
        {
            Int32 part = 0;

            if (Count == 0) return false;

            // Bounds is computed from the stored points without the matrix, while the segment
            // tests below do apply it.
            Boolean fullInside = Bounds.IsFullInsideRect(frame);

            // A vector lying entirely inside the frame counts as crossing it.
            if (fullInside) return true;

            Int32 startPoint, endPoint;

            if (Parts.Count < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[part];
                endPoint = Parts[(part + 1)] - 1;
            }

            while (true)
            {
                for (Int32 k = startPoint + 1; k <= endPoint; k++)
                {
                    PointReal p1 = MatrixReal.TransformPoint2D(this[k - 1], matrix);
                    PointReal p2 = MatrixReal.TransformPoint2D(this[k], matrix);
                    ClipCodes cl = Globals.ClipLine2D(frame, ref p1, ref p2);
                    // The first segment whose clip code keeps its start point, or has the
                    // CodeC2Excluded bit set, makes the result true; if no segment in any part
                    // does, the result is false.
                    if ((cl & ClipCodes.CodeC1Excluded) == 0 || (cl & ClipCodes.CodeC2Excluded) != 0) return true;
                }

                if (Parts.Count < 2) return false;

                part++;
                if (part >= Parts.Count) return false;
                startPoint = Parts[part];
                endPoint = (part < Parts.Count - 1) ? (Parts[(part + 1)] - 1) : (Count - 1);
            }
        }

        /// <summary>
        /// Finds the segment nearest to P within Aperture, measured after transforming by T. Dist
        /// starts at Aperture and shrinks to each closer hit, so later segments must be strictly no
        /// farther to replace an earlier one.
        /// </summary>
        public Int32 PointOnPolyLine2D(PointReal P, ref Double Dist, Double Aperture, MatrixReal T)
        {
            Double d = 0;
            PointReal p2;
            Int32 result = (Int32)PointStatus.ptsOutside;
            // Globals.Preferences.GNumPoint is reset to ptsOutside, cast to Int32, and ends up
            // holding the start index of the closest segment, or stays at that reset value when
            // nothing is in range.
            Globals.Preferences.GNumPoint = (Int32)PointStatus.ptsOutside;
            Dist = Aperture;
            Int32 startPoint, endPoint, part = 0;
            if (Parts.Count < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[0];
                endPoint = Parts[1] - 1;
            }

            do
            {
                PointReal p1 = MatrixReal.TransformPoint2D(this[Convert.ToInt32(startPoint)], T);
                for (Int32 k = startPoint + 1; k <= endPoint; k++)
                {
                    p2 = MatrixReal.TransformPoint2D(this[Convert.ToInt32(k)], T);
                    // The bool returned by Globals.PointLineDistance2D must be true, and d within
                    // the current best, for the segment to win.
                    if (Globals.PointLineDistance2D(P, p1, p2, ref d) && (d <= Dist))
                    {
                        result = (Int32)PointStatus.ptsInsidePolyLine;
                        Dist = d;
                        // The value stored is the absolute index of the segment's first point.
                        Globals.Preferences.GNumPoint = k - 1;
                    }

                    // The previous transformed end point is reused as the next start, so each
                    // point is transformed only once per part.
                    p1 = p2;
                }

                if (Parts.Count < 2) break;
                part++;
                if (part >= Parts.Count) break;
                startPoint = Parts[part];
                endPoint = (part < Parts.Count - 1) ? (Parts[part + 1] - 1) : (Count - 1);
            }
            while (true);

            return result;
        }

        /// <summary>
        /// Determines whether X is on the right of P, then return true.
        /// </summary>
        internal static Boolean RightIntersection2D(PointReal P, PointReal P1, PointReal P2)
        {
            // Half-open test: the edge counts only when P.Y lies in [P1.Y, P2.Y) or [P2.Y, P1.Y).
            // A vertex shared by two edges is therefore counted once, and horizontal edges never
            // count, which also keeps the division below from dividing by zero.
            Boolean cross = (((P.Y >= P1.Y)) && (P.Y < P2.Y)) ||
                          ((P.Y < P1.Y) && (P.Y >= P2.Y));
            if (!cross) return false;
            // The edge's X at height P.Y. For example, P=(0,1), P1=(2,0) and P2=(2,2) give p =
            // 1*0/2+2 = 2, and since 0 <= 2 the crossing lies to the right of P.
            Double p = (P.Y - P1.Y) * (P2.X - P1.X) / (P2.Y - P1.Y) + P1.X;
            return (P.X <= p);
        }

        /// <summary>
        /// Determines whether P is on a segment and the distance from P to this segment.
        /// </summary>
        internal static Boolean PointSegmentDistance2D(PointReal P, PointReal P1, PointReal P2, out Double Dist)
        {
            Double x, Den;
            Boolean onSegment = false;
            Dist = DistanceNotComputed;

            Double dx = P2.X - P1.X;
            Double dy = P2.Y - P1.Y;

            Double vL = (Double)Math.Sqrt(dx * dx + dy * dy);
            // A zero-length segment has no direction, so it returns false and Dist keeps the
            // DistanceNotComputed sentinel.
            if (vL == 0) return onSegment;      // P1 e P2 are coincident.

            Den = vL * vL;
            // Solve for the coefficient "r" equation.
            x = ((P1.Y - P.Y) * (-dy) - (P1.X - P.X) * dx) / Den;
            // x is the projection parameter of P on P1→P2, where 0 is P1 and 1 is P2; only
            // projections that fall between the end points count.
            onSegment = ((x >= 0) && (x <= 1));
            if (!onSegment) return onSegment;

            // The perpendicular distance is the cross product divided by the length. For example,
            // P1=(0,0), P2=(4,0) and P=(1,3) give x = 0.25 and Dist = 12/4 = 3.
            Dist = Math.Abs(((P1.Y - P.Y) * dx - (P1.X - P.X) * dy) / vL);

            return onSegment;
        }

        /// <summary>
        /// Determines whether P is in polygon or not.
        /// </summary>
        public Int32 VertLineMethodPointInPolygon2D(PointReal P, out Double Dist, Double Aperture)
        {
            PointReal P1, P2;
            Int32 startPoint, endPoint, part;

            Int32 result = (Int32)PointStatus.ptsOutside;
            Dist = Aperture;
            if (Count == 0) return result;

            part = 0;
            if (Parts.Count < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[0];
                endPoint = Parts[1] - 1;
            }

            Int32 k;
            PointReal Temp;
            Double t;
            Vector PT, VT;
            do
            {
                // Only edges between consecutive points of the part are tested, from startPoint to
                // endPoint-1 paired with the next point; any point within Aperture of an edge
                // returns ptsInsidePolyLine at once.
                for (k = startPoint; k < endPoint; ++k)
                {
                    P1 = this[k]; P2 = this[k + 1];
                    if (Globals.PointIsOnSegment2D(P, P1, P2, out t) && (t <= Aperture))
                    {
                        Dist = t;
                        return (Int32)PointStatus.ptsInsidePolyLine;
                    }
                }

                // result is not changed inside the loop, so this ray test runs for every part that
                // gets this far.
                if (result == (Int32)PointStatus.ptsOutside)
                {
                    PT = new Vector(2);
                    PT.Add(P);
                    RectReal Ver = Bounds;
                    // The downward probe runs from P to 1 unit below the inflated bounds, so it
                    // ends outside the shape.
                    Ver.Inflate(1, 1);
                    Temp = new PointReal(P.X, Ver.Emin.Y);
                    PT.Add(Temp);
                    VT = new Vector(5);

                    // The probe is intersected with the whole vector, not only the current part;
                    // VT.Count is taken as the number of crossings, and an odd count means P is
                    // inside.
                    if (Globals.VectIntersect(PT, this, VT, true, false))
                        if (VT.Count % 2 != 0) return (Int32)PointStatus.ptsInside;
                }

                // Breaks after the single part or after the last part; with an empty Parts list,
                // part 0 >= -1 also ends the loop.
                if (Parts.Count == 1 || part >= Parts.Count - 1) break;

                part++;
                startPoint = Parts[part];
                endPoint = (part < Parts.Count - 1) ? (Parts[part + 1] - 1) : (Count - 1);
            }
            while (true);

            return result;
        }

        /// <summary>
        /// Determines whether P is in polygon or not.
        /// </summary>
        public Int32 PointInPolygon2D(PointReal P, out Double Dist, Double Aperture, MatrixReal matrix)
        {
            Double Temp;
            Int32 countRight;
            PointReal P1, P2;
            Int32 result = (Int32)PointStatus.ptsOutside;
            Dist = Aperture;
            if (Count == 0) return result;

            countRight = 0;
            Int32 startPoint, endPoint, part = 0;
            if (Parts.Count < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[0];
                endPoint = Parts[1] - 1;
            }

            // Goes through all the polygon edges.
            do
            {
                // P1 and P2 both start at the transformed first point of the part, and P1 follows
                // the previous end as the loop walks the edges.
                P2 = P1 = MatrixReal.TransformPoint2D(this[Convert.ToInt32(startPoint)], matrix);
                for (Int32 k = startPoint + 1; k <= endPoint; k++)
                {
                    P2 = MatrixReal.TransformPoint2D(this[Convert.ToInt32(k)], matrix);
                    // First it tests if the point is on the border, in this case it is on.
                    if (PointSegmentDistance2D(P, P1, P2, out Temp) && (Temp <= Dist))
                    {
                        // Dist never exceeds Aperture here, because it starts at Aperture and only
                        // shrinks, so any hit in this branch marks the border.
                        if (Temp <= Aperture) result = (Int32)PointStatus.ptsInsidePolyLine;
                        Dist = Temp;
                    }
                    else
                        if (RightIntersection2D(P, P1, P2)) countRight++;

                    P1 = P2;
                }

                if (Parts.Count < 2 || part >= Parts.Count - 1) break;

                part++;
                startPoint = Parts[part];
                endPoint = (part < Parts.Count - 1) ? (Parts[part + 1] - 1) : (Count - 1);
            }
            while (true);

            // The crossing parity decides only when no border hit was found; an odd count puts P
            // inside with Dist reset to Aperture, and an even count leaves it outside with the
            // sentinel distance.
            if (result == (Int32)PointStatus.ptsOutside)
            {
                if (countRight % 2 != 0)
                {
                    result = (Int32)PointStatus.ptsInside;
                    Dist = Aperture;
                }
                else
                    Dist = DistanceNotComputed;
            }

            return result;
        }

        /// <summary>
        /// Revert the direction of the vector - exchange the first with the last and so on.
        /// </summary>
        public void RevertDirection()
        {
            // The scratch arrays are sized a few slots beyond what is needed; only the first Count
            // and Parts.Count entries are used.
            Int32 maxPnts = (Count + 4);
            Int32 maxParts = (Parts.Count + 2);

            PointReal[] temp = new PointReal[maxPnts];
            Int32[] tempParts = new Int32[maxParts];
            Int32 i;

            for (i = 0; i < Count; i++)
                temp[i] = (this[i]);
            // Writing through base[] avoids the indexer's per-point Changed and its SetCount
            // check; one notification follows at the end.
            for (i = 0; i < Count; i++)
                base[i] = temp[Count - i - 1];

            if (Parts.Count > 1)
            {
                for (i = 0; i < Parts.Count; i++)
                    tempParts[i] = Convert.ToInt32(Parts[i]);
                // Part i now starts just after the mirror of the old end of its matching part; for
                // example 10 points with parts {0,4} become {0,6}. Part 0 stays 0.
                for (i = 1; i < Parts.Count; i++)
                    this.Parts[i] = (Count - tempParts[Parts.Count - i]);
            }

            Changed();
        }

        public override Boolean Equals(object obj)
        {
            if (obj == null) return false;

            if (Object.ReferenceEquals(this, obj)) return true;

            // The exact runtime type must match, so a Vector never equals an instance of a derived
            // type.
            if (GetType() != obj.GetType()) return false;

            Vector vectorObj = obj as Vector;

            // Part starts are compared before points, and both must match in count and in order.
            if (Parts.Count != vectorObj.Parts.Count) return false;

            for (Int32 j = 0; j < _Parts.Count; j++)
                if (_Parts[j] != vectorObj.Parts[j])
                    return false;

            if (Count != vectorObj.Count) return false;

            for (Int32 i = 0; i < Count; i++)
                if (this[i] != vectorObj[i])
                {
                    return false;
                }

            GetHashCode();
            return true;
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Same order of checks as Equals, but points are compared with PointReal.FuzzEquals, and
        /// the argument must not be null.
        /// </summary>
        public Boolean IsFuzzEqualTo(Vector vector)
        {
            if (Parts.Count != vector.Parts.Count)
                return false;

            for (Int32 j = 0; j < Parts.Count; j++)
                if (Parts[j] != vector.Parts[j])
                    return false;

            if (Count != vector.Count)
                return false;

            for (Int32 i = 0; i < Count; i++)
                if (!this[i].FuzzEquals(vector[i]))
                    return false;

            return true;
        }

        /// <summary>
        /// Rebuilds this vector as points at fixed steps along a single-part source. Each step is
        /// perim/numSegs, or the successive entries of widthList. indexList receives the index in
        /// this vector of each step point, starting with 0 for the first source point.
        /// </summary>
        public void SplitEquidistant(Vector source, Int32 numSegs, IntegerList indexList, DoubleList widthList)
        {
            Double d, side, width;
            PointReal p1, p2, np;
            Double theta;
            Int32 s1, widthsIndex;
            Double currWidth, perim;

            perim = source.Perimeter(false);

            // Nothing happens for a zero-length source, zero segments, fewer than 2 points, a
            // multi-part source or an empty width list; this vector is left unchanged.
            if (perim == 0.0 ||
            numSegs == 0 ||
            source.Count < 2 ||
            source.Parts.Count > 1 ||
            (widthList != null && widthList.Count == 0)) return;

            if (widthList == null)
                currWidth = perim / numSegs;
            else
                currWidth = (Double)widthList[0];

            if (currWidth == 0.0) return;

            // Clear is the only notifying call here; every later append uses base.Add, so no
            // Changed follows the rebuild.
            Clear();
            if (indexList != null) indexList.Clear();
            base.Add(source[0]);
            if (indexList != null) indexList.Add(0);
            width = currWidth;
            s1 = 0;
            // side is the distance along the source to the start of segment s1, and width is the
            // running target distance where the next step point goes.
            side = 0.0;
            widthsIndex = 0;
            d = Globals.Dist2D(source[s1], source[s1 + 1]);

            do
            {
                // Skips whole segments that end before the target, copying each passed source
                // vertex unless it equals the last output point, so the result keeps the source's
                // corners.
                while (side + d < width)
                {
                    side += d;
                    s1++;
                    if (s1 >= source.Count - 1) break;

                    d = Globals.Dist2D(source[s1], source[s1 + 1]);
                    if (!source[s1].Equals(this[Count - 1]))
                        base.Add(source[s1]);
                }

                if (s1 >= source.Count - 1) break;

                p1 = source[s1];
                p2 = source[s1 + 1];
                np = p1;

                // Axis-aligned segments move along one coordinate only; other directions step by
                // the cosine and sine of Globals.Angle2D(p1, p2).
                if (p1.X == p2.X)	// vertical line
                {
                    if (p1.Y < p2.Y)
                        np.Y += (width - side);
                    else
                        np.Y -= (width - side);
                }
                else
                    if (p1.Y == p2.Y) // horinzontal line
                    {
                        if (p1.X < p2.X)
                            np.X += (width - side);
                        else
                            np.X -= (width - side);
                    }
                    else			// inclined line
                    {
                        theta = Globals.Angle2D(p1, p2);
                        np.X += ((width - side) * Math.Cos(theta));
                        np.Y += ((width - side) * Math.Sin(theta));
                    }
                // For example, a source from (0,0) to (10,0) with numSegs 4 gives step points at
                // 2.5, 5 and 7.5, then stops because width reaches 10; the end point below
                // completes (0,0),(2.5,0),(5,0),(7.5,0),(10,0).
                base.Add(np);
                if (indexList != null) indexList.Add(Count - 1);

                if (widthList != null)
                {
                    widthsIndex++;
                    // With a width list, running out of entries ends the split even before the
                    // perimeter is covered.
                    if (widthsIndex > widthList.Count - 1) break;

                    currWidth = (Double)widthList[widthsIndex];
                }

                width += currWidth;
            }
            while (width < perim);

            // The source end point is appended unless the last step point already equals it.
            if (!(this[Count - 1]).Equals(source[source.Count - 1]))
                base.Add(source[source.Count - 1]);
        }

        /// <summary>
        /// Places p at the given distance along the polyline from the first part's start, crossing
        /// into later parts when one runs out. index1 and index2 are set from the first part's
        /// first segment. The method returns true whenever there are at least 2 points.
        /// </summary>
        public Boolean TravelDistance(Double distance, ref PointReal p, ref Int32 index1, ref Int32 index2)
        {
            if (Count < 2) return false;

            PointReal point1, point2;
            Int32 n, startPoint, endPoint, part = 0;
            Double alpha;
            Double sideLen;

            Int32 numParts = Parts.Count;
            if (numParts < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[0];
                endPoint = Parts[1] - 1;
            }
            index1 = startPoint;
            index2 = startPoint + 1;

            if (distance == 0)
            {
                p = this[(index1)];
                return true;
            }

            sideLen = Globals.Dist2D(this[index1], this[index2]);
            Double totalLen = 0;
            // n is the index of the segment where the point falls; it starts at the first segment
            // when that one is long enough, and at the next one otherwise.
            n = sideLen >= distance ? index1 : (index1 + 1);

            if (totalLen + sideLen < distance)
            {
                while (true)
                {
                    if (n >= endPoint)
                    {
                        if (numParts < 2) break;
                        part++;
                        if (part >= numParts) break;
                        n = Parts[part];
                        endPoint = (part < numParts - 1) ? (Parts[(part + 1)] - 1) : (Count - 1);
                    }

                    // totalLen accumulates the lengths of finished segments, so it always measures
                    // up to the start of segment n. For example, points (0,0),(3,0),(3,4) and
                    // distance 5 stop at n = 1 with totalLen 3.
                    totalLen += sideLen;
                    sideLen = Globals.Dist2D(this[n], this[n + 1]);
                    if (totalLen + sideLen >= distance) break;

                    n++;
                }
            }

            // If the walk ran out of points, the last segment is used and p is extended past the
            // end along it. For example, distance 10 on the path above gives (3,7).
            if (n >= endPoint)
            {
                point1 = this[endPoint - 1];
                point2 = this[endPoint];
            }
            else
            {
                point1 = this[n];
                point2 = this[(n + 1)];
            }

            p = point1;

            if (point1.X == point2.X)	// vertical line
            {
                // Axis-aligned segments advance along one coordinate; for the example distance 5
                // this gives (3, 0+2) = (3,2).
                if (point1.Y < point2.Y)
                    p.Y += (distance - totalLen);
                else
                    p.Y -= (distance - totalLen);
            }
            else
                if (point1.Y == point2.Y)	// horinzontal line
                {
                    if (point1.X < point2.X)
                        p.X += (distance - totalLen);
                    else
                        p.X -= (distance - totalLen);
                }
                else			// inclined line
                {
                    alpha = Globals.Angle2D(point1, point2);
                    p.X += ((distance - totalLen) * Math.Cos(alpha));
                    p.Y += ((distance - totalLen) * Math.Sin(alpha));
                }

            return true;
        }

        public override string ToString()
        {
            // Joins the Lines entries with no extra separator, so points appear as "(x, y),(x, y)"
            // and parts as ";".
            string[] szLines = Lines;
            StringBuilder st = new StringBuilder(1024);
            for (int i = 0; i < szLines.Length; i++)
            {
                st.Append(szLines[i]);
            }
            return st.ToString();
        }

        /// <summary>
        /// Access to Lines
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public string[] Lines
        {
            get
            {
                Int32 part = 0;
                Int32 k, startPoint, endPoint, numParts = Parts.Count;
                Double x, y;
                string[] data;

                if (numParts < 2)
                {
                    data = new string[Count];
                    startPoint = 0;
                    endPoint = Count - 1;
                }
                else
                {
                    // Each part boundary adds two entries, ";" and an empty string. For example, 4
                    // points with parts {0,2} give "(x, y),", "(x, y)", ";", "", "(x, y),", "(x,
                    // y)", which is 4 + 2 = 6.
                    data = new string[Count + (Parts.Count - 1) * 2];
                    startPoint = Parts[0];
                    endPoint = Parts[1] - 1;
                }

                Int32 index = 0;
                do
                {
                    for (k = startPoint; k <= endPoint; k++)
                    {
                        x = this[k].X;
                        y = this[k].Y;
                        // String.Format uses the current culture, so the number format follows the
                        // thread's culture settings.
                        data[index] = String.Format((k < endPoint) ? "({0}, {1})," : "({0}, {1})", x, y);
                        index++;
                    }
                    if (numParts < 2) break;
                    part++;
                    if (part >= numParts) break;
                    data[index] = ";";
                    index++;
                    data[index] = String.Empty;
                    index++;
                    startPoint = Parts[part];
                    endPoint = (part < numParts - 1) ? (Parts[(part + 1)] - 1) : (Count - 1);
                }
                while (true);

                return data;
            }

            set
            {
                // A null or empty array leaves the vector unchanged.
                if (value == null || value.Length == 0) return;

                Int32 size = 0;
                for (Int32 i = 0; i < value.Length; i++)
                    size += value[i].Length + 1;
                StringBuilder textBuffer = new StringBuilder(size);
                // The lines are concatenated with no separator before parsing.
                for (Int32 i = 0; i < value.Length; i++)
                    textBuffer.Append(value[i]);

                // The parser is configured through static members, so this order matters: the
                // error handlers are set, the scanner is loaded with the text, a fresh ParsedData
                // is attached, and the error count is reset to 0 before Parse runs.
                Errors.ErrorMessage = SemSynError;
                Scanner.Init(textBuffer.ToString());
                ParsedData pdata = new ParsedData();
                Parser.DataSource = null;
                Parser.ParsedData = pdata;
                Parser.ErrorMessage = SemSynError;
                Errors.count = 0;
                Parser.Parse();
                // Any parse error leaves the vector unchanged; only a clean parse replaces the
                // points and parts, through CopyFrom.
                if (Errors.count > 0) return;
                CopyFrom(pdata.Vector);
            }
        }

        public static explicit operator Vector(string value)
        {
            // The explicit cast parses a single string through the Lines setter; a parse error
            // yields an empty Vector.
            Vector v = new Vector();
            v.Lines = new string[] { value };
            return v;
        }

        private void SemSynError(string msg)
        {
            Globals.GisError(msg);
        }

        public Double Perimeter(Boolean MustClose)
        {
            return DoPerimeter(MustClose);
        }

        public Double Perimeter()
        {
            return DoPerimeter(false);
        }

        /// <summary>
        /// Sums segment lengths part by part, never across part boundaries. With mustClose, each
        /// part also adds the edge from its last point back to its first; for example, a unit
        /// square of 4 points gives 3 open and 4 closed.
        /// </summary>
        private Double DoPerimeter(Boolean mustClose)
        {
            Int32 l, startPoint, endPoint, part, nParts;
            PointReal p1, p2;
            Double vPerim = 0;

            part = 0;
            // Fewer than 2 points give a perimeter of 0.
            if (Count < 2) return vPerim;
            nParts = Parts.Count;
            if (nParts < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[0];
                endPoint = Parts[1] - 1;
            }

            do
            {
                p1 = this[startPoint];
                for (l = startPoint + 1; l <= endPoint; l++)
                {
                    p2 = this[l];
                    vPerim += Globals.Dist2D(p1, p2);
                    p1 = p2;
                }

                if (mustClose)
                    vPerim += Globals.Dist2D(this[startPoint], this[endPoint]);

                if (nParts < 2 || part >= nParts - 1) break;

                part++;
                startPoint = Parts[part];
                endPoint = (part < nParts - 1) ? (Parts[part + 1] - 1) : (Count - 1);
            }
            while (true);

            return vPerim;
        }

        /// <summary>
        /// One Liang-Barsky boundary test. When p &lt; 0 the line enters the clip region at t =
        /// q/p, which may raise u1; when p &gt; 0 it leaves, which may lower u2. When p == 0 the
        /// line is parallel to the boundary and is rejected only if q &lt; 0, meaning it lies
        /// outside. A false result means u1 would pass u2, so nothing is visible.
        /// </summary>
        private Boolean ClipTest(Double p, Double q, ref Double u1, ref Double u2)
        {
            Double t;
            Boolean result = true;

            if (p < 0)
            {
                t = q / p;
                if (t > u2)
                    result = false;
                else if (t > u1) u1 = t;
            }
            else if (p > 0)
            {
                t = q / p;
                if (t < u1)
                    result = false;
                else if (t < u2) u2 = t;
            }
            else if (q < 0) result = false;

            return result;
        }

        private Boolean ClipLine(RectReal clipArea, Vector result, ref PointReal p1, ref PointReal p2)
        {
            Double u1, u2, p, q;
            Boolean drawn = false;

            // (p,q) wrt (u1,u2) in reference to the clipping region.
            u1 = 0;
            u2 = 1;
            p = p2.X - p1.X;

            // The four boundaries are tested in the order left, right, bottom, top. For example,
            // p1=(-5,0) and p2=(5,0) clipped to X 0..10 and Y -1..1 give u1 = 0.5, so p1 moves to
            // (0,0) and p2 stays at (5,0).
            if (ClipTest(-p, p1.X - clipArea.Emin.X, ref u1, ref u2) && ClipTest(p, clipArea.Emax.X - p1.X, ref u1, ref u2))
            {
                q = p2.Y - p1.Y;

                if (ClipTest(-q, p1.Y - clipArea.Emin.Y, ref u1, ref u2) && ClipTest(q, clipArea.Emax.Y - p1.Y, ref u1, ref u2))
                {
                    if (u1 > 0)
                    {
                        // p1 moves first and p2 is then worked out from the moved p1, so u2 - u1
                        // scales the offset from the new start.
                        p1.X += u1 * p;
                        p1.Y += u1 * q;
                    }

                    if (u2 < 1)
                    {
                        // p2 is measured from the already-moved p1, so the factor is u2-u1 and not
                        // u2.
                        p2.X = p1.X + (u2 - u1) * p;
                        p2.Y = p1.Y + (u2 - u1) * q;
                    }

                    drawn = true;
                }
            }

            return drawn;
        }

        /// <summary>
        /// Faz o recorte usando a rotina de Liang-Barsky
        /// </summary>
        public void ClipLiangBarsky(RectReal clipArea, Vector result)
        {
            Int32 part = 0;
            Int32 startPoint, endPoint;
            if (Parts.Count < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[0];
                endPoint = Parts[1] - 1;
            }

            // Each clipped segment joins the previous run in result when its start is fuzz-equal
            // to result's last point; otherwise its start index is added to result.Parts, opening
            // a new part.
            do
            {
                PointReal p1, p2;
                for (Int32 k = startPoint + 1; k <= endPoint; k++)
                {
                    p1 = this[k - 1];
                    p2 = this[k];
                    if (ClipLine(clipArea, result, ref p1, ref p2) && (result != null))
                        if (result.Count > 0 && Globals.FuzzEqualPoint2D(result[result.Count - 1], p1))
                            result.Add(p2);
                        else
                        {
                            // The new part's start is taken before its two points are added, so it
                            // points at the first of them; the first run therefore records start
                            // 0.
                            result.Parts.Add(result.Count);
                            result.Add(p1); result.Add(p2);
                        }
                }

                if (Parts.Count < 2) break;
                part++;
                if (part >= Parts.Count) break;
                startPoint = Parts[part];
                endPoint = (part < Parts.Count - 1) ? (Parts[part + 1] - 1) : (Count - 1);
            }
            while (true);
        }

        /// <summary>
        /// Uses the same two-pass ring clipping as DrawAsClosed, left/right then top/bottom, but
        /// keeps world coordinates. It returns one array per part that keeps at least 2 points,
        /// with no simplification and no drawing.
        /// </summary>
        public List<PointReal[]> GetClippedPoints(RectReal Clip, RectReal Extent, MatrixReal m)
        {
            Int32 part = 0;
            PointReal P1, P2;
            ClipCodes cl;

            List<PointReal[]> result = new List<PointReal[]>();
            Boolean noRotation = (m == null || m.IsEqualTo(MatrixReal.IDENTITY_MATRIX2D));

            Int32 k, startPoint, endPoint;
            if (Parts.Count < 2)
            {
                startPoint = 0;
                endPoint = Count - 1;
            }
            else
            {
                startPoint = Parts[0];
                endPoint = Parts[1] - 1;
            }

            List<PointReal> pl1 = new List<PointReal>();
            List<PointReal> pl2 = new List<PointReal>();

            while (true)
            {
                if (Extent.IsFullInsideRect(Clip))
                {
                    for (k = startPoint; k <= endPoint; k++)
                        pl1.Add(noRotation ? this[k] : MatrixReal.TransformPoint2D(this[k], m));
                }
                else
                {
                    for (k = startPoint; k <= endPoint; k++)
                    {
                        P1 = noRotation ? this[k] : MatrixReal.TransformPoint2D(this[k], m);
                        if (k < endPoint)
                            P2 = noRotation ? this[(k + 1)] : MatrixReal.TransformPoint2D(this[(k + 1)], m);
                        else
                            P2 = noRotation ? this[startPoint] : MatrixReal.TransformPoint2D(this[startPoint], m);

                        cl = Globals.ClipLineLeftRight2D(Clip, ref P1, ref P2);
                        if ((cl & ClipCodes.CodeC1Excluded) == 0) pl2.Add(P1);
                        if ((cl & ClipCodes.CodeC2Excluded) != 0) pl2.Add(P2);
                    }

                    if (pl2.Count > 0)
                    {
                        // Closing the left/right result lets the top/bottom pass also clip the
                        // edge from its last point back to its first.
                        pl2.Add(pl2[0]);
                        for (k = 0; k < (pl2.Count - 1); k++)
                        {
                            P1 = pl2[k]; P2 = pl2[(k + 1)];
                            cl = Globals.ClipLineUpBottom2D(Clip, ref P1, ref P2);
                            if ((cl & ClipCodes.CodeC1Excluded) == 0) pl1.Add(P1);
                            if ((cl & ClipCodes.CodeC2Excluded) != 0) pl1.Add(P2);
                        }
                    }
                }

                if (pl1.Count > 1)
                {
                    PointReal[] p1 = new PointReal[pl1.Count];
                    for (int i = 0; i < pl1.Count; ++i)
                        p1[i] = pl1[i];
                    result.Add(p1);
                }

                if (Parts.Count < 2) break;

                part++;
                if (part >= Parts.Count) break;

                startPoint = Parts[part];
                endPoint = (part < Parts.Count - 1) ? (Parts[(part + 1)] - 1) : (Count - 1);

                // Both buffers are cleared so each part's points stay in their own array.
                pl1.Clear();
                pl2.Clear();
            }

            return result;
        }
    }
}
