/*
 * Builds a small map in memory storage and checks it two ways. First it is saved to a temporary
 * file and reopened into a second Gis. Then it is painted by MapControl into a bitmap.
 * TestMap.Create gives both tests the same fixture: five towns on the diagonal from (0, 0) to (40,
 * 40) with name, population and area fields, plus two 15-unit squares. The assertions trace back
 * to those numbers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SolleVik.Core;
using Xunit;

namespace Marketing.Tests.SolleVik
{
    /// <summary>A map in memory storage with a "Towns" layer of points and a "Zones" layer of squares.</summary>
    internal static class TestMap
    {
        internal static Gis Create(out Layer towns, out Layer zones)
        {
            Gis gis = new Gis();
            MapMemStorage storage = new MapMemStorage(gis);
            // The storage is attached to the Gis before New, which starts the empty map that the
            // layers are added to.
            gis.Storage = storage;
            storage.New();
            CustomFields fields = new CustomFields(null);
            fields.Add("Name", typeof(string));
            fields.Add("Pop", typeof(int));
            fields.Add("Area", typeof(double));
            towns = storage.AddLayer("Towns", fields);
            zones = storage.AddLayer("Zones");
            string[] names = { "Alba", "Brno", "Cork", "Dax", "Erie" };
            for (int i = 0; i < names.Length; i++)
            {
                // Worked example: i = 2 puts Cork at (20, 20) with Pop 300 and Area 4.5. The tests
                // read it back as shape 3, so shape ids start at 1.
                int oid = towns.AddShape(new PointShape(new PointReal(i * 10, i * 10)));
                ShapeItem item = towns.GetShapeItem(oid);
                item["Name"] = names[i];
                item["Pop"] = (i + 1) * 100;
                item["Area"] = 1.5 * (5 - i);
            }
            zones.AddShape(Square(0, 0, 15));
            zones.AddShape(Square(30, 30, 15));
            return gis;
        }

        internal static PolygonShape Square(double x, double y, double size)
        {
            // Five points, because the ring is closed by repeating the starting corner.
            return new PolygonShape(new[] { new PointReal(x, y), new PointReal(x + size, y), new PointReal(x + size, y + size), new PointReal(x, y + size), new PointReal(x, y) });
        }
    }

    public class GisTests
    {
        [Fact]
        public void MemoryStorage_NewMapWithLayersAndShapes_SavesAndOpens()
        {
            Layer towns, zones;
            Gis gis = TestMap.Create(out towns, out zones);
            Assert.Equal(2, gis.Layers.Count);
            // Zones was added second, so it is expected at z-order 2.
            Assert.Equal(2, zones.ZOrder);
            Shape loaded = towns.LoadShape(3);
            Assert.IsType<PointShape>(loaded);
            Assert.Equal(new PointReal(20, 20), loaded.Points[0]);
            Assert.Equal("Cork", towns.GetShapeItem(3)["Name"]);
            // The towns' bounds span the first and last points, from (0, 0) to (40, 40).
            Assert.Equal(new RectReal(0, 0, 40, 40), towns.Bounds);

            string file = Path.Combine(Path.GetTempPath(), "sollevik_" + Guid.NewGuid().ToString("N") + ".gis");
            try
            {
                gis.FileName = file;
                gis.Bounds = new RectReal(-5, -5, 50, 50);
                gis.CurrentLayerName = "Towns";
                gis.Save();
                Assert.True(File.Exists(file));

                // A separate Gis with its own MapMemStorage, so everything asserted below comes
                // from the file and not from the first map's memory.
                Gis other = new Gis();
                other.Storage = new MapMemStorage(other);
                other.FileName = file;
                other.Open();
                Assert.True(other.IsOpened);
                Assert.Equal(new RectReal(-5, -5, 50, 50), other.Bounds);
                Assert.Equal("Towns", other.CurrentLayerName);
                Assert.Equal(2, other.Layers.Count);
                Layer reopened = other.Layers["Towns"];
                Assert.Equal("Cork", reopened.GetShapeItem(3)["Name"]);
                Assert.Equal(new PointReal(20, 20), reopened.LoadShape(3).Points[0]);
                // The town nearest (11, 9) is the one at (10, 10), about 1.4 away, which is shape
                // 2; the next, at (0, 0), is about 14.2 away.
                Assert.Equal(new[] { 2 }, reopened.RTree.K_NN_Search(new PointReal(11, 9), 1));
                Assert.Equal(2, other.Layers["Zones"].RecordCount);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

namespace Marketing.Tests.SolleVik
{
    public class MapControlTests
    {
        [Fact]
        public void MapControl_PaintsLayersAndMarkers()
        {
            Layer towns, zones;
            Gis gis = TestMap.Create(out towns, out zones);
            // Fifty map units over the 100-pixel control gives 2 pixels per unit.
            gis.Bounds = new RectReal(0, 0, 50, 50);
            using (global::SolleVik.WinForms.MapControl map = new global::SolleVik.WinForms.MapControl())
            using (Bitmap bmp = new Bitmap(100, 100))
            using (Bitmap icon = new Bitmap(6, 6))
            {
                map.Size = new Size(100, 100);
                map.Gis = gis;
                map.BackColor = Color.White;
                // With the towns hidden, only the zones and the marker are drawn.
                towns.Visible = false;
                Assert.Equal(new RectReal(0, 0, 50, 50), map.CurrentViewArea);
                using (Graphics g = Graphics.FromImage(icon)) g.Clear(Color.Blue);
                global::SolleVik.Core.GMap.ObjectModel.GMapOverlay overlay = new global::SolleVik.Core.GMap.ObjectModel.GMapOverlay(map.GraphicMaster, "Personal");
                overlay.Markers.Add(new global::SolleVik.Core.GMap.ObjectModel.GMapMarkerImage(new PointReal(40, 40), icon));
                map.Overlays.Add(overlay);
                using (Graphics g = Graphics.FromImage(bmp)) map.PaintTo(g);
                // The expected colours fit a y axis pointing up. Pixel (0, 90) is map point (0,
                // 5), inside the first square. Pixel (80, 20) is (40, 40), where the blue marker
                // is drawn over the second square.
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(0, 90).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(80, 20).ToArgb());
                // ZoomAndCenterMarkers is expected to report success and leave the marker in view.
                Assert.True(map.ZoomAndCenterMarkers("Personal"));
                Assert.True(map.CurrentViewArea.Contains(new PointReal(40, 40)));
            }
        }
    }
}
