/*
 * Keeps one layer in memory as a header plus two id-keyed dictionaries, one for shapes and one for
 * R-tree pages, each with its own running id counter. AddShape and AddRTreePage hand out the next
 * id. LoadFromStream and SaveToStream write the counters before the data, so ids keep increasing
 * after a reload.
 */
using System.Collections.Generic;
using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MemCad
{
    /// <summary>
    /// Layer mémoire.
    /// </summary>
    public class MemoryLayer
    {
        //
        // Layer infos
        private LayerHeader _Header = new LayerHeader();
        public LayerHeader Header { get { return _Header; } }
        //
        // R-tree
        private int _CurrentRTreePageID = 0;
        /// <summary>
        /// The last id handed out; setting it below an existing key makes the next AddRTreePage
        /// throw, because Dictionary.Add rejects duplicate keys.
        /// </summary>
        public int CurrentRTreePageID { get { return _CurrentRTreePageID; } set { _CurrentRTreePageID = value; } }
        private Dictionary<int, RTreePage> _RTreePages = new Dictionary<int, RTreePage>();
        public Dictionary<int, RTreePage> RTreePages { get { return _RTreePages; } }
        public int AddRTreePage(RTreePage page)
        {
            // Incremented before use, so the first page gets id 1.
            _CurrentRTreePageID++;
            _RTreePages.Add(_CurrentRTreePageID, page);
            return _CurrentRTreePageID;
        }
        //
        // Shape
        private int _CurrentShapeID = 0;
        public int CurrentShapeID { get { return _CurrentShapeID; } set { _CurrentShapeID = value; } }
        private Dictionary<int, MemoryShape> _Shapes = new Dictionary<int, MemoryShape>();
        public Dictionary<int, MemoryShape> Shapes { get { return _Shapes; } }
        public int AddShape(MemoryShape xshape)
        {
            _CurrentShapeID++;
            // The id is also stamped onto the shape, so the shape's ID and its dictionary key
            // match.
            xshape.ID = _CurrentShapeID;
            _Shapes.Add(_CurrentShapeID, xshape);
            return _CurrentShapeID;
        }

        /// <summary>
        /// Clear all shapes and r-tree
        /// </summary>
        public void Clear()
        {
            // The counters are not reset, so ids added after Clear continue from the last one
            // handed out.
            _Shapes.Clear();
            _RTreePages.Clear();
        }

        #region Load / Save

        /// <summary>
        /// Layout: Int16 version, the two counters, the header, a shape count with id and shape
        /// pairs, then a page count with id and page pairs; both dictionaries are cleared before
        /// they are filled.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            short ver = reader.ReadInt16();
            _CurrentRTreePageID = reader.ReadInt32();
            _CurrentShapeID = reader.ReadInt32();
            // headers
            _Header.LoadFromStream(reader);
            // shapes
            _Shapes.Clear();
            int nbShapes = reader.ReadInt32();
            for (int i = 0; i < nbShapes; i++)
            {
                int id = reader.ReadInt32();
                MemoryShape xshape = new MemoryShape();
                xshape.LoadFromStream(reader);
                // ID is set after the shape's own load, so the stored key decides it.
                xshape.ID = id;
                _Shapes.Add(id, xshape);
            }
            // rtree
            _RTreePages.Clear();
            nbShapes = reader.ReadInt32();
            for (int i = 0; i < nbShapes; i++)
            {
                int id = reader.ReadInt32();
                RTreePage xshape = new RTreePage();
                xshape.LoadFromStream(reader);
                _RTreePages.Add(id, xshape);
            }
        }

        /// <summary>
        /// Mirrors LoadFromStream field for field; entries are written in dictionary enumeration
        /// order, each key before its value.
        /// </summary>
        public void SaveToStream(BinaryWriter writer)
        {
            short ver = 100;
            writer.Write(ver);
            writer.Write(_CurrentRTreePageID);
            writer.Write(_CurrentShapeID);
            // headers
            _Header.SaveToStream(writer);
            // shapes
            int nbShapes = _Shapes.Count;
            writer.Write(nbShapes);
            foreach (KeyValuePair<int, MemoryShape> p in _Shapes)
            {
                writer.Write(p.Key);
                MemoryShape xshape = p.Value;
                xshape.SaveToStream(writer);
            }
            // rtree
            nbShapes = _RTreePages.Count;
            writer.Write(nbShapes);
            foreach (KeyValuePair<int, RTreePage> p in _RTreePages)
            {
                writer.Write(p.Key);
                p.Value.SaveToStream(writer);
            }
        }
        #endregion

    }
}
