/*
 * Holds the map-wide data of in-memory map storage, a MapMemHeader plus horizontal and vertical
 * guide positions, and reads or writes it as binary. The layout is an Int16 version, then the
 * header's own data, then each guide list as an Int32 count followed by that many doubles,
 * horizontal list first. LoadFromStream must consume exactly what SaveToStream writes, because
 * MapMemStorage places layer data right after this block in the same stream.
 */
using System.Collections.Generic;
using System.IO;

namespace SolleVik.Core
{
    public class MapMemData
    {
        #region Members

        private MapMemHeader _Header = new MapMemHeader();

        private List<double> _HorizontalGuides = new List<double>();

        private List<double> _VerticalGuides = new List<double>();

        #endregion

        #region Public

        /// <summary>
        /// Empties only the two guide lists; the header object keeps its values.
        /// </summary>
        public void Clear()
        {
            _HorizontalGuides.Clear();
            _VerticalGuides.Clear();
        }

        public MapMemHeader Header
        {
            get { return _Header; }
        }

        public List<double> HorizontalGuides
        {
            get { return _HorizontalGuides; }
        }

        public List<double> VerticalGuides
        {
            get { return _VerticalGuides; }
        }

        public void LoadFromStream(BinaryReader reader)
        {
            // The version written first by SaveToStream.
            reader.ReadInt16();
            _Header.LoadFromStream(reader);

            // Each list is stored as its count and then its values. For example, two horizontal
            // guides appear as the Int32 2 followed by 16 bytes of doubles.
            int count = reader.ReadInt32();

            _HorizontalGuides.Clear();
            for (int i = 0; i < count; i++)
            {
                _HorizontalGuides.Add(reader.ReadDouble());
            }

            count = reader.ReadInt32();

            _VerticalGuides.Clear();
            for (int i = 0; i < count; i++)
            {
                _VerticalGuides.Add(reader.ReadDouble());
            }
        }

        public void SaveToStream(BinaryWriter writer)
        {
            // Version 100 is written here, but LoadFromStream reads past it without checking it.
            short version = 100;

            writer.Write(version);

            _Header.SaveToStream(writer);

            int count = _HorizontalGuides.Count;
            writer.Write(count);

            for (int i = 0; i < _HorizontalGuides.Count; i++)
            {
                writer.Write(_HorizontalGuides[i]);
            }

            count = _VerticalGuides.Count;
            writer.Write(count);

            for (int i = 0; i < _VerticalGuides.Count; i++)
            {
                writer.Write(_VerticalGuides[i]);
            }
        }

        public void LoadFromFile(string path)
        {
            // An empty or missing path leaves the current data untouched instead of throwing.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;

            Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(stream);

            try
            {
                LoadFromStream(reader);
            }
            finally
            {
                stream.Close();
                reader.Close();
            }
        }

        public void SaveToFile(string path)
        {
            // FileMode.Create truncates an existing file, so the previous contents are fully
            // replaced.
            Stream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            BinaryWriter writer = new BinaryWriter(stream);

            try
            {
                SaveToStream(writer);
            }
            finally
            {
                stream.Close();
                writer.Close();
            }
        }

        #endregion
    }
}
