/*
 * Checks a customer layer whose shapes FileLayerStorage keeps in files at a given path and whose
 * attribute rows are CustomersLayer objects in an XPO SQLite database. The constructor gives each
 * test its own temp folder and data layer, and Dispose removes both. Open builds a fresh layer,
 * attaches the storage and opens it, so a second Open sees only what was written to disk and to
 * the database.
 */
using System;
using System.IO;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MarketingBO;
using MarketingBO.FileAndXpo;
using MarketingBO.MapXpo;
using SolleVik.Core;
using Xunit;

namespace Marketing.Tests.MarketingBO
{
    /// <summary>A layer whose shapes live in binary files and whose attributes live in an attached XPO table.</summary>
    public class FileLayerStorageTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "flayer" + Guid.NewGuid().ToString("N"));
        readonly IDataLayer data;

        public FileLayerStorageTests()
        {
            Directory.CreateDirectory(dir);
            data = XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(dir, "db.sqlite")), AutoCreateOption.DatabaseAndSchema);
        }

        public void Dispose() { data.Dispose(); Directory.Delete(dir, true); }

        static Layer Open(UnitOfWork uow, string file)
        {
            var layer = new Layer(new Gis().Layers, "Customers");
            new FileLayerStorage(uow, file, layer, null, typeof(CustomersLayer)).Open(null);
            return layer;
        }

        [Fact]
        public void ShapesAndAttachedRows_WrittenReopenedAndPacked()
        {
            string file = Path.Combine(dir, "Customers");
            using (var uow = new UnitOfWork(data))
            {
                var layer = Open(uow, file);
                layer.AddShape(new PointShape(new PointReal(1, 2)));
                // Record numbers start at 1; AddShape returns the new record's number, here 2.
                int second = layer.AddShape(new PointShape(new PointReal(3, 4)));
                var fls = (FileLayerStorage)layer.Storage;
                // Two single points take the same stored geometry size.
                Assert.Equal(fls.LoadShapeStorage(second).Geometry.Length, fls.LoadShapeStorage(1).Geometry.Length);
                var twoParts = new PolylineShape(new[] { new PointReal(0, 0), new PointReal(1, 1), new PointReal(2, 2), new PointReal(3, 3) });
                // Part starts at points 0 and 2 split the four points into two pieces.
                twoParts.Points.Parts.Add(0);
                twoParts.Points.Parts.Add(2);
                layer.UpdateShape(1, twoParts);
                Assert.Equal(2, fls.LoadShapeStorage(1).NumParts);
                // A record number past the end gives an empty enumerator instead of throwing.
                Assert.False(fls.GetStorageEnumerator(99).MoveNext());
                // Adding the shape also created its attached row, found by the shape's id.
                var row = uow.FindObject<CustomersLayer>(CriteriaOperator.Parse("VentasLayerXpoId = ?", second));
                row.Customer = new Customer(uow) { Name = "Ana" };
                uow.CommitChanges();
                // Deletion only marks the record; it is still counted after reopening, until Pack.
                layer.DeleteShape(1);
                layer.Storage.Save();
                ((FileLayerStorage)layer.Storage).Close();
                Assert.False(layer.IsOpened);
                // Opening the index file with FileShare.None succeeds only if Close released every
                // handle on it.
                new FileStream(file + ".grtree", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            }
            using (var uow = new UnitOfWork(data))
            {
                var layer = Open(uow, file);
                Assert.Equal(2, layer.RecordCount);
                Assert.Equal(new PointReal(3, 4), layer.LoadShape(2).Points[0]);
                // Pack drops the deleted record and renumbers: the point at (3, 4) moves from
                // record 2 to 1, the R-tree is rebuilt for it, and the attached row's
                // ShapeRecordNo follows, so its customer link survives.
                layer.Storage.Pack();
                Assert.Equal(1, layer.RecordCount);
                Assert.Equal(new PointReal(3, 4), layer.LoadShape(1).Points[0]);
                var found = new System.Collections.Generic.List<int>();
                layer.RTree.Search(new RectReal(2, 3, 4, 5), found);
                Assert.Equal(new[] { 1 }, found);
                Assert.Equal("Ana", uow.FindObject<CustomersLayer>(CriteriaOperator.Parse("ShapeRecordNo = 1")).Customer.Name);
            }
        }
    }
}
