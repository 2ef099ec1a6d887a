/*
 * Exercises MapStorage, which keeps a Gis map's layers in XPO tables over a per-test SQLite
 * database and, for a layer added with AddBinAndXpoLayer, also in a file beside the map. Storage
 * registers the persistent types each layer uses, by layer name. Each test writes through one
 * UnitOfWork and commits. It then builds a new MapStorage on a second UnitOfWork, so what it reads
 * back comes from the database and files and not from objects still in memory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MarketingBO;
using MarketingBO.FileAndXpo;
using MarketingBO.MapXpo;
using SolleVik.Core;
using Xunit;

namespace Marketing.Tests.MarketingBO
{
    /// <summary>
    /// Persistent row type registered as the Roads layer's shape table. Its auto-properties are
    /// stored by XPO as columns under their own names.
    /// </summary>
    public class MapShapeRow : XPObject, IShapeStorage
    {
        public MapShapeRow(Session session) : base(session) { }
        public int TypeID { get; set; }
        public bool Deleted { get; set; }
        public double Xmin { get; set; }
        public double Ymin { get; set; }
        public double Xmax { get; set; }
        public double Ymax { get; set; }
        public int NumPoints { get; set; }
        public int NumParts { get; set; }
        public byte[] Geometry { get; set; }
    }

    /// <summary>
    /// Persistent row type registered as the Roads layer's R-tree page table: parent, fill count,
    /// leaf flag and packed entries.
    /// </summary>
    public class MapPageRow : XPObject, IRTreePageStorage
    {
        public MapPageRow(Session session) : base(session) { }
        public int Parent { get; set; }
        public int FullEntries { get; set; }
        public bool IsLeaf { get; set; }
        public byte[] Entries { get; set; }
    }

    /// <summary>A Gis whose map MapStorage keeps in XPO tables and in binary layer files.</summary>
    public class MapStorageTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test, because xUnit creates the class anew per test; it holds the
        /// SQLite file and the map files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "map" + Guid.NewGuid().ToString("N"));
        readonly IDataLayer data;

        public MapStorageTests()
        {
            Directory.CreateDirectory(dir);
            // DatabaseAndSchema lets XPO create the file and the tables for the registered
            // persistent types on first use.
            data = XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(dir, "db.sqlite")), AutoCreateOption.DatabaseAndSchema);
        }

        /// <summary>
        /// The data layer is disposed before the folder is deleted, because the folder still holds
        /// its database file.
        /// </summary>
        public void Dispose() { data.Dispose(); Directory.Delete(dir, true); }

        static MapStorage Storage(UnitOfWork uow)
        {
            var ms = new MapStorage(new Gis()) { UnitOfWork = uow };
            // Roads gets both a shape type and a page type, while Customers gets only
            // CustomersLayer, which the file-backed layer in the second test uses.
            ms.AddXpoLayerTypes("Roads", typeof(MapShapeRow), typeof(MapPageRow));
            ms.AddXpoLayerTypes("Customers", typeof(CustomersLayer));
            return ms;
        }

        [Fact]
        public void XpoTableLayer_ShapesAndHeaderReadBack()
        {
            using (var uow = new UnitOfWork(data))
            {
                var layer = Storage(uow).AddXpoLayer("Roads", typeof(MapShapeRow), typeof(MapPageRow), null);
                layer.AddShape(new PointShape(new PointReal(1, 2)));
                layer.AddShape(new PointShape(new PointReal(50, 60)));
                layer.PenColor = Color.Red;
                layer.Save();
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(data))
            {
                var layer = Storage(uow).OpenXpoLayer("Roads", typeof(MapShapeRow), typeof(MapPageRow));
                // Compared by ARGB because a colour read back is not the named Color.Red, and
                // Color equality also compares names.
                Assert.Equal(Color.Red.ToArgb(), layer.PenColor.ToArgb());
                var found = new List<int>();
                // The rectangle covers (50, 60) but not (1, 2), so Assert.Single requires the
                // R-tree to return exactly the second shape's id.
                layer.RTree.Search(new RectReal(40, 40, 70, 70), found);
                Assert.Equal(new PointReal(50, 60), layer.LoadShape(Assert.Single(found)).Points[0]);
            }
        }

        [Fact]
        public void MapFileWithBinaryLayer_SavedAndOpened()
        {
            string file = Path.Combine(dir, "city.map");
            using (var uow = new UnitOfWork(data))
            {
                var ms = Storage(uow);
                ms.New();
                ms.Gis.FileName = file;
                var layer = ms.AddBinAndXpoLayer("Customers", null);
                layer.AddShape(new PointShape(new PointReal(3, 4)));
                layer.Save();
                // The list passed second is read back after reopening as HorizontalGuides.
                ms.SaveMapHeader(null, new List<double> { 7.5 }, null);
                // After the layer, header and map are saved, the layer's file storage is closed
                // before the commit; the reopened layer's storage is closed the same way at the
                // end.
                ms.Save();
                ((FileLayerStorage)layer.Storage).Close();
                uow.CommitChanges();
            }
            using (var uow = new UnitOfWork(data))
            {
                var ms = Storage(uow);
                ms.Gis.FileName = file;
                // Open reads the map saved above at the FileName set just before.
                ms.Open(null);
                Assert.Equal(new[] { 7.5 }, ms.HorizontalGuides);
                var layer = ms.Gis.Layers["Customers"];
                Assert.Equal(1, layer.RecordCount);
                // The single added point loads as record 1, so ids here start at 1.
                Assert.Equal(new PointReal(3, 4), layer.LoadShape(1).Points[0]);
                ((FileLayerStorage)layer.Storage).Close();
            }
        }
    }
}
