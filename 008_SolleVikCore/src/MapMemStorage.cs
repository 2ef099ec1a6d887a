/*
 * Keeps a whole map in memory and persists it as a single binary file at Gis.FileName. The file
 * begins with the MapMemData block, followed by an Int32 layer count and then each layer's
 * MapMemLayer data in Gis.Layers order; Open and Save must keep that sequence in step. AddLayer
 * gives every layer its own MemLayerStorage, which owns the layer's shapes, columns and R-tree
 * pages. This class handles the map header and guides, starting a new map and removing layers.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SolleVik.Core
{
    /// <summary>
    /// Map storage holding the map's header in a MapMemData and each layer in a MemLayerStorage,
    /// read and written as one binary file named by Gis.FileName.
    /// </summary>
    public class MapMemStorage : BaseMapStorage
    {
        #region Members

        /// <summary>
        /// Initialize replaces this object wholesale when New starts a fresh map, while Close only
        /// clears its guides.
        /// </summary>
        private MapMemData _MemData;

        #endregion

        #region Public

        public MapMemStorage()
            : this(null)
        {
        }

        public MapMemStorage(Gis gis)
            : base(gis)
        {
            _MemData = new MapMemData();
        }

        public MapMemData Data
        {
            get { return _MemData; }
            set { _MemData = value; }
        }

        private void Initialize()
        {
            _MemData = new MapMemData();
        }

        public override object LoadMapHeader()
        {
            return LoadMapHeader(null, null);
        }

        /// <summary>
        /// Clears each non-null caller list and then copies the stored guides into it; a list
        /// passed as null is skipped. The return value is the live MapMemHeader instance, not a
        /// copy.
        /// </summary>
        public override object LoadMapHeader(List<double> hguides, List<double> vguides)
        {
            double d;

            if (hguides != null)
            {
                hguides.Clear();

                foreach (double e in _MemData.HorizontalGuides)
                {
                    d = (double)e;
                    hguides.Add(d);
                }
            }

            if (vguides != null)
            {
                vguides.Clear();

                foreach (double e in _MemData.VerticalGuides)
                {
                    d = (double)e;
                    vguides.Add(d);
                }
            }

            return _MemData.Header;
        }

        public override void SaveMapHeader(object header)
        {
            SaveMapHeader(header, null, null);
        }

        /// <summary>
        /// A non-null list replaces the stored guides for that direction entirely. Passing null
        /// leaves that direction's guides as they were.
        /// </summary>
        public override void SaveMapHeader(object header, List<double> hguides, List<double> vguides)
        {
            double d;

            if (hguides != null)
            {
                _MemData.HorizontalGuides.Clear();

                foreach (double e in hguides)
                {
                    d = (double)e;
                    _MemData.HorizontalGuides.Add(d);
                }
            }

            if (vguides != null)
            {
                _MemData.VerticalGuides.Clear();

                foreach (double e in vguides)
                {
                    d = (double)e;
                    _MemData.VerticalGuides.Add(d);
                }
            }
        }

        /// <summary>
        /// Returns silently when there is no Gis, no file name, or no file at that path. A map that
        /// is already open is closed first.
        /// </summary>
        public override void Open(ProgressEventHandler progress)
        {
            if (Gis == null || 
                string.IsNullOrEmpty(Gis.FileName) ||
                !File.Exists(Gis.FileName))
                return;

            if (Gis.IsOpened)
                Gis.Close();

            using (BinaryReader reader = new BinaryReader(File.OpenRead(Gis.FileName)))
            {
                _MemData.LoadFromStream(reader);
                // The layer count follows the map block. Each iteration rebuilds one layer from
                // its stored data.
                for (int i = reader.ReadInt32(); i > 0; i--)
                {
                    Layer layer = new Layer(Gis.Layers, null);
                    MemLayerStorage layerStorage = new MemLayerStorage(layer);
                    layer.Storage = layerStorage;
                    // The layer data must be loaded before PopulateCustomFields and
                    // LoadLayerHeader run, because both read from MapMemLayer.
                    layerStorage.MapMemLayer.LoadFromStream(reader);
                    layerStorage.PopulateCustomFields();
                    layer.UpdatePropertiesFromHeader(layerStorage.LoadLayerHeader());
                    layer.IsOpened = true;
                }
            }
        }

        public override void Save()
        {
            // Nothing is written unless the map is opened and has a file name.
            if (!Gis.IsOpened || string.IsNullOrEmpty(Gis.FileName))
                return;

            using (BinaryWriter writer = new BinaryWriter(File.Create(Gis.FileName)))
            {
                _MemData.SaveToStream(writer);
                writer.Write(Gis.Layers.Count);
                // Every layer's Storage must be a MemLayerStorage, or the cast throws. What is
                // written is whatever each MapMemLayer currently holds, so layer property changes
                // reach the file only after that storage's SaveLayerHeader has run.
                foreach (Layer layer in Gis.Layers)
                    ((MemLayerStorage)layer.Storage).MapMemLayer.SaveToStream(writer);
            }
        }
        
        public void Close()
        {
            _MemData.Clear();
        }

        /// <summary>
        /// Resets the Gis to an empty, opened map with Cartesian metre coordinates and no file
        /// name. Each graphic master's selection and view history is cleared before defaults are
        /// applied and the map data is replaced.
        /// </summary>
        public void New()
        {
            Gis.Close();

            Gis.OnOpening();

            Gis.CoordSystem = CoordSystem.Cartesian;
            Gis.CoordUnits = CoordUnits.m;
            Gis.FileName = string.Empty;

            for (int i = 0; i < Gis.GraphicMasters.Count; i++)
            {
                GraphicMaster grMaster = Gis.GraphicMasters[i];
                grMaster.Selection.Clear();
                grMaster.Grapher.ViewHistory.Clear();
            }

            Gis.SetDefaults();

            Initialize();

            Gis.IsOpened                = true;
            Gis.OnCurrentLayerChanged(Gis.CurrentLayerName);
        }

        public Layer AddLayer(string name)
        {
            return AddLayer(name, null);
        }

        public Layer AddLayer(string name, CustomFields fields)
        {
            // A read-only map gets no new layer, and the caller receives null.
            if (Gis.ReadOnly )
                return null;

            Layer layer = new Layer(Gis.Layers, name);

            MemLayerStorage layerStorage = new MemLayerStorage(layer);
            layer.Storage = layerStorage;
            layerStorage.MapMemLayer.Header.Name = name;
            // The layer starts with no fields. When a field list is given, each field becomes a
            // MapMemCustomField column typed through GetMemColumnTypeFromType, and the layer
            // copies the same definitions.
            layer.CustomFields.Clear();

            if (fields != null)
            {
                foreach (CustomField field in fields)
                {
                    MapMemCustomField col = new MapMemCustomField();
                    col.Name = field.FieldName;
                    col.Caption = field.Caption;
                    col.Type = layerStorage.GetMemColumnTypeFromType(field.DataType);

                    layerStorage.MapMemLayer.Columns.Add(col);
                }

                layer.CustomFields.CopyFrom(fields);
            }

            // Every new layer starts with an empty leaf page as its R-tree root; Parent -1 marks
            // that the page has no parent.
            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            page.IsLeaf = true;

            int oid  = layerStorage.MapMemLayer.AddRTreePage(page);

            layer.RTree.RootOid    = oid;
            layer.RTree.Depth      = 0;
            // 56 matches the number of entry slots MemLayerStorage copies for each page.
            layer.RTree.BucketSize = 56;
            layer.RTree.LowerBound = 20;

            // find next higher ZOrder value among all other layer ZOrder values
            int maxZOrder = 0;
            // The new layer is skipped if it already appears in Gis.Layers. With other layers at
            // ZOrder 1 and 3 the new layer gets 4; with no other layers, or only ones at zero or
            // below, it gets 1.
            foreach (Layer savedLayer in Gis.Layers)
            {
                if (savedLayer == layer) continue;

                maxZOrder = Math.Max(maxZOrder, savedLayer.ZOrder);
            }

            // place the new layer above all other layers
            layerStorage.MapMemLayer.Header.ZOrder = layer.ZOrder = maxZOrder + 1;

            layer.IsOpened = true;

            return layer;
        }

        public void DeleteLayer(string name)
        {
            // Nothing happens when the name yields no layer. Otherwise the layer is unselected in
            // every graphic master before it is removed by its index.
            Layer layer = Gis.Layers[name];
            if (layer == null)
                return;
            for (int i = 0; i < Gis.GraphicMasters.Count; i++)
            {
                Gis.GraphicMasters[i].Selection.UnselectLayer(layer);
            }
            Gis.Layers.RemoveAt(layer.Index);
        }

        #endregion
    }
}
