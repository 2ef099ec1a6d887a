/*
 * Exercises the drawing core through xUnit facts: selection tracking and bounds, scale bar
 * painting, zooming, symbol file round trips, shape storage in a layer, units, zoom-level math and
 * preference persistence. Most facts build a fresh Cad with the Drawing helper, which holds one
 * layer with two polylines, and then wrap it in a GraphicMaster for view state. Facts that write
 * files use unique temp names and delete them in finally blocks. The preferences fact also puts
 * the shared Globals.Preferences aperture width back afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;
using Xunit;

namespace Marketing.Tests.Lorbefen
{
    public class ViewTests
    {
        /// <summary>
        /// Builds a new drawing with one layer, "Roads", and two polylines: a runs from (0,0) to
        /// (10,10) and b from (50,50) to (80,60), so b's bounds are the rectangle checked later.
        /// </summary>
        static Cad Drawing(out Layer layer, out int a, out int b)
        {
            Cad cad = new Cad();
            cad.New();
            // The value AddLayer returns is used as the index into Layers.
            layer = cad.Layers[cad.AddLayer("Roads")];
            a = layer.AddShape(new PolylineShape(new PointReal[] { new PointReal(0, 0), new PointReal(10, 10) }));
            b = layer.AddShape(new PolylineShape(new PointReal[] { new PointReal(50, 50), new PointReal(80, 60) }));
            return cad;
        }

        [Fact]
        public void SelectionKeepsShapesAndBounds()
        {
            Layer layer; int a, b;
            Cad cad = Drawing(out layer, out a, out b);
            GraphicMaster gm = new GraphicMaster(cad);
            int changes = 0;
            // Two SelectionChanged raises are expected: one for the Add and one when deleting the
            // layer empties the selection.
            gm.SelectionChanged += (s, e) => changes++;
            gm.Selection.Add(layer, b);
            Assert.True(gm.Selection.IsSelected(layer, b));
            Assert.False(gm.Selection.IsSelected(layer, a));
            // RectReal is given as corner coordinates here, matching b's endpoints 50,50 and
            // 80,60.
            Assert.Equal(new RectReal(50, 50, 80, 60), gm.Selection.GetBounds());
            // Deleting the layer has to drop its shapes from the selection, so the selected count
            // falls to zero.
            cad.DeleteLayer("Roads");
            Assert.Equal(0, gm.Selection.SelectedCount);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void ScaleBarIsPaintedOnTheMap()
        {
            Layer layer; int a, b;
            Cad cad = Drawing(out layer, out a, out b);
            GraphicMaster gm = new GraphicMaster(cad);
            gm.SetSize(new Size(300, 200));
            // A 3000 by 2000 window on a 300 by 200 view keeps the 3:2 aspect, which gives 10 map
            // units per pixel.
            gm.ZoomWindow(new RectReal(0, 0, 3000, 2000));
            ScaleBar bar = new ScaleBar();
            bar.Location = new PointF(10, 10);
            using (Bitmap bmp = new Bitmap(300, 200))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                bar.PaintTo(gm.Grapher, g, cad);
                // The bar's painted width has to fit inside the 300-pixel bitmap.
                Assert.True(bar.Size.Width > 0 && bar.Size.Width < 300);
                int dark = 0;
                // Counts pixels whose red is below 128 on the white background; more than 20 shows
                // the bar really drew.
                for (int x = 0; x < 300; x++) for (int y = 0; y < 200; y++) if (bmp.GetPixel(x, y).R < 128) dark++;
                Assert.True(dark > 20);
            }
        }

        [Fact]
        public void ZoomByTwoHalvesTheWindow()
        {
            Layer layer; int a, b;
            Cad cad = Drawing(out layer, out a, out b);
            GraphicMaster gm = new GraphicMaster(cad);
            gm.SetSize(new Size(300, 200));
            gm.ZoomWindow(new RectReal(0, 0, 3000, 2000));
            double width = gm.Grapher.VisualWindow.Width;
            gm.Grapher.Zoom(2);
            // Compared to 6 decimal places because the width is a double.
            Assert.Equal(width / 2, gm.Grapher.VisualWindow.Width, 6);
        }

        [Fact]
        public void SymbolsFileRoundTrip()
        {
            // A GUID in N form gives each run its own temp file name.
            string file = Path.Combine(Path.GetTempPath(), "sym_" + Guid.NewGuid().ToString("N") + ".sym");
            try
            {
                Symbols symbols = new Symbols();
                Symbol star = new Symbol(symbols);
                star.Name = "Star";
                star.Add(new PolygonShape(new PointReal[] { new PointReal(0, 0), new PointReal(4, 0), new PointReal(2, 3), new PointReal(0, 0) }));
                symbols.Add(star);
                symbols.SaveToFile(file);
                Symbols read = new Symbols();
                read.LoadFromFile(file);
                Assert.Equal(symbols.Count, read.Count);
                Assert.Equal("Star", read[read.Count - 1].Name);
                // The bounds come from the polygon's points, x from 0 to 4 and y from 0 to 3.
                Assert.Equal(new RectReal(0, 0, 4, 3), read["Star"].Bounds);
                // Twelve zero bytes are not a valid symbols file, so loading must throw; any
                // exception type is accepted.
                File.WriteAllBytes(file, new byte[12]);
                Assert.ThrowsAny<Exception>(() => new Symbols().LoadFromFile(file));
            }
            finally { File.Delete(file); }
        }
    
        [Fact]
        public void ShapesOfEveryKindAreStoredAndLoaded()
        {
            Cad cad = new Cad();
            cad.New();
            Layer layer = cad.Layers[cad.AddLayer("All")];
            PointReal p = new PointReal(1, 2), q = new PointReal(11, 12), r = new PointReal(21, 2);
            TableShape table = new TableShape(p, q);
            table.RowCount = 2;
            table.ColCount = 2;
            BaseShape[] shapes = {
                new PointShape(p), new PlaceShape(p), new PolylineShape(new[] { p, q, r }), new PolygonShape(new[] { p, q, r, p }),
                new RectangleShape(p, q), new EllipseShape(p, q), new ArcShape(p, q, r), new TextShape(p, "hello", 10, 0),
                new SplineShape(new[] { p, q, r, new PointReal(30, 30) }), table };
            foreach (BaseShape s in shapes)
            {
                // Bounds are computed before storing so there is a value to compare with the
                // loaded copy.
                s.Initialize();
                s.UpdateBounds(null);
                s.Name = s.GetType().Name;
                // AddShape gives an id and LoadShape reads back a separate object, whose type and
                // bounds must match.
                BaseShape back = layer.LoadShape(layer.AddShape(s));
                Assert.IsType(s.GetType(), back);
                Assert.Equal(s.Bounds, back.Bounds);
            }
            Layer named; int oid;
            Assert.IsType<PolygonShape>(cad.FindShapeByName("All.PolygonShape", out named, out oid));
            // The polygon is the fourth shape added, so its id is 4; the name lookup takes the
            // layer name, a dot, and the shape name.
            Assert.Equal(4, oid);
            PolygonShape moved = (PolygonShape)layer.LoadShape(4);
            // Moving control point 1 from (11,12) to (40,40) leaves the points p (1,2), (40,40)
            // and r (21,2), so the bounds run from (1,2) to (40,40).
            moved.UpdateControlPoint(null, 1, new PointReal(40, 40));
            // The moved copy reaches storage only through UpdateShape.
            layer.UpdateShape(4, moved);
            Assert.Equal(new RectReal(1, 2, 40, 40), layer.LoadShape(4).Bounds);
            // Format flags above the low byte, such as NoWrap and NoClip, are kept.
            TextExShape note = new TextExShape(p, "note", 10, 5, 10, 0);
            note.FormatFlags = table.Cells[0, 0].FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip | StringFormatFlags.DirectionVertical;
            Assert.Equal(note.FormatFlags, ((TextExShape)layer.LoadShape(layer.AddShape(note))).FormatFlags);
            Assert.Equal(note.FormatFlags, ((TableShape)layer.LoadShape(layer.AddShape(table))).Cells[0, 0].FormatFlags);
        }
    
        [Fact]
        public void UnitsZoomLevelsAndPreferences()
        {
            Cad cad = new Cad();
            cad.New();
            cad.CoordUnits = CoordUnits.km;
            Assert.Equal("Kilometer", cad.UnitsLongVerb());
            // With km map units, 2500 m becomes 2.5.
            Assert.Equal(2.5, cad.DistanceToMapUnits(2500, CoordUnits.m), 9);
            // One degree of longitude at the latitude of the drawing's centre (50), in km.
            Assert.InRange(cad.DistanceToMapUnits(1, CoordUnits.degrees), 71, 72.5);
            ZoomLevelCalculator zoom = new ZoomLevelCalculator(20);
            int level = zoom.CalculateZoomLevelForBounds(new RectReal(-10, -10, 10, 10), new Size(256, 256));
            // The bounds at the chosen level have to cover at least the 20 units the box asked
            // for.
            Assert.True(zoom.CalculateBoundsForZoomLevel(level, new Size(256, 256)).Width >= 20);
            // The whole world at level 0 reaches the Mercator limit, about 85.05 degrees.
            Assert.Equal(85.0511, zoom.CalculateBoundsForZoomLevel(0, new Size(256, 256)).Emax.Y, 3);
            string file = Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid().ToString("N") + ".xml");
            // Saved so the shared preference can be restored in finally.
            int old = Globals.Preferences.ApertureWidth;
            try
            {
                Globals.Preferences.ApertureWidth = 17;
                Globals.Preferences.SaveToFile(file);
                // Set to a different value so that only the load can bring 17 back.
                Globals.Preferences.ApertureWidth = 3;
                Globals.Preferences.LoadFromFile(file);
                Assert.Equal(17, Globals.Preferences.ApertureWidth);
            }
            finally
            {
                Globals.Preferences.ApertureWidth = old;
                File.Delete(file);
            }
        }
    }
}
