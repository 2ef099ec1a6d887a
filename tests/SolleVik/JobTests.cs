/*
 * Exercises the SolleVik map core on a small map from TestMap.Create, which returns the Gis with a
 * towns layer and a zones layer. The tests cover spatial index searches, the expression language,
 * selection and hit testing through a GraphicMaster, polygon and line clipping, shape storage,
 * typed-input parsing, thematic rendering onto a bitmap, projections and tile caching. They also
 * round-trip tile databases, symbols, font styles and ini files. Names turns record numbers into
 * town names so results read as names, and View gives a 100 by 100 pixel view of a 50 by 50 unit
 * window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SolleVik.Core;
using SolleVik.Core.Db;
using SolleVik.Core.Expressions;
using SolleVik.Core.GMap;
using SolleVik.Core.GMap.Internals;
using SolleVik.Core.GMap.Projections;
using SolleVik.Core.ScriptParser;
using Xunit;
using FontStyle = System.Drawing.FontStyle;

namespace Marketing.Tests.SolleVik
{
    public class JobTests
    {
        /// <summary>
        /// Unique name in the temp folder with the given extension; callers delete the file in
        /// finally.
        /// </summary>
        private static string TempFile(string ext)
        {
            return Path.Combine(Path.GetTempPath(), "sollevik_" + Guid.NewGuid().ToString("N") + ext);
        }

        private static List<string> Names(Layer layer, IEnumerable<int> oids)
        {
            List<string> names = new List<string>();
            // Keeps the order of the given oids, so callers sort first when that order is not
            // fixed.
            foreach (int oid in oids) names.Add((string)layer.GetShapeItem(oid)["Name"]);
            return names;
        }

        [Fact]
        public void RTree_SearchesByArea_AndFindsNearest()
        {
            Layer towns, zones;
            TestMap.Create(out towns, out zones);
            List<int> found = new List<int>();
            // The search box runs from (5, 5) to (25, 25); results are sorted because the index
            // returns them in its own order.
            towns.RTree.Search(new RectReal(5, 5, 25, 25), found);
            found.Sort();
            Assert.Equal(new[] { "Brno", "Cork" }, Names(towns, found));
            Assert.Equal(new[] { "Dax", "Erie" }, Names(towns, towns.RTree.K_NN_Search(new PointReal(36, 37), 2)));
            // A zone is as near as its nearest edge, not its lower corner.
            Assert.Equal(new[] { 1 }, zones.RTree.K_NN_Search(new PointReal(16, 16), 1));

            // Deleting takes the record out of the index.
            towns.DeleteShape(2);
            found.Clear();
            towns.RTree.Search(new RectReal(5, 5, 25, 25), found);
            Assert.Equal(new[] { "Cork" }, Names(towns, found));
        }

        /// <summary>
        /// Each expression runs over the towns, and the names of matching records are joined with
        /// commas in record order, an empty string meaning none. In LIKE, % stands for any run and
        /// _ for one character, and the whole value must match; ESCAPE '!' makes !_ and !% literal,
        /// so 'A_1' LIKE 'A!_1' is true and '10%' LIKE '0!%' is false. DECODE compares its first
        /// value with each listed value and falls back to the last argument; FORMAT fills {0} and
        /// {1} in turn, giving 'Cork-300' for Cork.
        /// </summary>
        [Theory]
        [InlineData("Name IN ('Brno', 'Erie')", "Brno,Erie")]
        [InlineData("Pop BETWEEN 200 AND 300", "Brno,Cork")]
        [InlineData("Name LIKE '%r%'", "Brno,Cork,Erie")]
        [InlineData("Name NOT LIKE 'D_x'", "Alba,Brno,Cork,Erie")]
        [InlineData("Name LIKE '%o%r%' OR Name LIKE 'B%o%n%'", "Cork")]
        [InlineData("Name LIKE 'D_x%' OR Name LIKE '%l%a'", "Alba,Dax")]
        [InlineData("Name LIKE 'A_a%' OR Name LIKE 'Da__%' OR Name LIKE '%C_k'", "")]
        [InlineData("Name LIKE 'D!_x%' ESCAPE '!' OR '10%' LIKE '0!%' ESCAPE '!'", "")]
        [InlineData("'A_1' LIKE 'A!_1' ESCAPE '!' AND Pop > 300", "Dax,Erie")]
        [InlineData("IIF(Pop > 300, 'big', 'small') = 'big'", "Dax,Erie")]
        [InlineData("FORMAT('{0}-{1}', Name, Pop) = 'Cork-300'", "Cork")]
        [InlineData("DECODE(Pop, 100, 'one', 500, 'five', 'other') <> 'other'", "Alba,Erie")]
        [InlineData("Pop / 100 + Area * 2 > 9 AND NOT Name = 'Alba'", "Brno,Cork,Dax")]
        [InlineData("Intersects = 0 OR Pop * 2 = 1000", "Alba,Brno,Cork,Dax,Erie")]
        public void Expressions_SelectShapes(string expression, string expected)
        {
            Layer towns, zones;
            TestMap.Create(out towns, out zones);
            List<string> names = new List<string>();
            foreach (ShapeItem item in towns.GetShapeItems(expression)) names.Add((string)item["Name"]);
            Assert.Equal(expected, string.Join(",", names));
        }

        [Fact]
        public void Expressions_SyntaxError_IsReported()
        {
            Layer towns, zones;
            TestMap.Create(out towns, out zones);
            // Both a doubled operator and an unknown function name must fail at parse time; any
            // exception type passes.
            Assert.ThrowsAny<Exception>(() => new ExpressionSolver(towns).ParseExpression("Pop > > 3"));
            Assert.ThrowsAny<Exception>(() => new ExpressionSolver(towns).ParseExpression("Unknown(1)"));
        }

        [Fact]
        public void Sorting_ByFieldsDescending()
        {
            Layer towns, zones;
            TestMap.Create(out towns, out zones);
            ExpressionSolver solver = new ExpressionSolver(towns);
            // Parsing only sets the solver's ordering; SortOrderList then reorders the given list
            // in place.
            solver.ParseExpression("ORDER BY Area DESC");
            // Record 4 is left out, so only these four are ordered.
            List<int> oids = new List<int> { 3, 1, 5, 2 };
            Globals.SortOrderList(towns, solver, oids);
            Assert.Equal(new[] { "Alba", "Brno", "Cork", "Erie" }, Names(towns, oids));
        }

        private static GraphicMaster View(Gis gis)
        {
            GraphicMaster gm = new GraphicMaster(gis);
            // A 100 by 100 pixel viewport on a 50 by 50 unit window gives 2 pixels per map unit,
            // the scale the pixel checks below rely on.
            gm.Grapher.SetViewPort(new Size(100, 100));
            gm.Grapher.SetWindow(new RectReal(0, 0, 50, 50));
            return gm;
        }

        [Fact]
        public void MapUtils_SelectsAndHitTests()
        {
            Layer towns, zones;
            Gis gis = TestMap.Create(out towns, out zones);
            GraphicMaster gm = View(gis);
            // Selects in the Towns layer the records inside the box that also pass Pop > 100;
            // results go into gm.Selection under that layer.
            MapUtils.RectangleSelect(gm, -1, -1, 21, 21, "Towns", "Pop > 100", SpatialRelation.Contains);
            // Selection is keyed by layer; the list is sorted because its order is not fixed.
            List<int> selected = gm.Selection[towns];
            selected.Sort();
            Assert.Equal(new[] { "Brno", "Cork" }, Names(towns, selected));
            // With FullyContains only a zone lying wholly inside the square from (-1, -1) with
            // side 20 is kept.
            MapUtils.PolygonSelect(gm, TestMap.Square(-1, -1, 20), "Zones", "", SpatialRelation.FullyContains);
            Assert.Equal(new[] { 1 }, gm.Selection[zones]);
            // Only outlines that really meet intersect: the triangle's box overlaps zone 1, its edges cross zone 2 alone.
            gm.Selection.Clear();
            MapUtils.PolygonSelect(gm, new PolygonShape(new[] { new PointReal(14, 40), new PointReal(40, 14), new PointReal(40, 40), new PointReal(14, 40) }), "Zones", "", SpatialRelation.Intersects);
            Assert.Equal(new[] { 2 }, gm.Selection[zones]);
            // A line selects the zones it crosses.
            gm.Selection.Clear();
            MapUtils.PolylineSelect(gm, new PolylineShape(new[] { new PointReal(35, 20), new PointReal(35, 50) }), "Zones", "");
            Assert.Equal(new[] { 2 }, gm.Selection[zones]);
            // A point a unit outside a zone's edge lies on it within an aperture of 8 pixels (2 units each side here).
            Assert.Equal(Globals.PICKED_SEGMENT, MapUtils.PointRelate(gm, zones.LoadShape(1), 8, 16, 7));

            // FindShape works in screen pixels, so the map point is converted first; (31, 31)
            // falls in zone 2 and (48, 2) on nothing.
            Point screen = gm.Grapher.RealToPoint(new PointReal(31, 31));
            Layer hitLayer;
            int oid, numPoint;
            // Returns the hit layer, record number and point index through the out parameters.
            Assert.True(MapUtils.FindShape(gm, screen.X, screen.Y, out hitLayer, out oid, out numPoint));
            Assert.Equal("Zones", hitLayer.Name);
            Assert.Equal(2, oid);
            screen = gm.Grapher.RealToPoint(new PointReal(48, 2));
            Assert.False(MapUtils.FindShape(gm, screen.X, screen.Y, out hitLayer, out oid, out numPoint));
        }

        [Fact]
        public void Clipping_PolyClipExAndClipToArea()
        {
            // Squares of side 10 at x 0 and x 5 overlap, so the union spans x 0 to 15.
            Shape union = Globals.PolyClipEx(TestMap.Square(0, 0, 10), TestMap.Square(5, 0, 10), PolygonClipOperation.Union);
            // The bounds are recomputed from the clipped points before they are compared.
            union.UpdateBounds();
            Assert.Equal(new RectReal(0, 0, 15, 10), union.Bounds);
            // The overlap of the squares at (0, 0) and (5, 5) is the square from 5 to 10 on each
            // axis.
            Shape inter = Globals.PolyClipEx(TestMap.Square(0, 0, 10), TestMap.Square(5, 5, 10), PolygonClipOperation.Intersection);
            inter.UpdateBounds();
            Assert.Equal(new RectReal(5, 5, 10, 10), inter.Bounds);
            // Xor of a 10 by 10 square with a 4 by 4 square inside it leaves a ring of area 100 -
            // 16 = 84, compared to 6 decimals.
            Assert.Equal(100 - 16, Globals.Area2D(Globals.PolyClipEx(TestMap.Square(0, 0, 10), TestMap.Square(2, 2, 4), PolygonClipOperation.Xor).Points), 6);

            Vector clipped = new Vector();
            // The square 0..10 clipped to x 2..20 and y -5..4 keeps x 2..10 and y 0..4.
            Globals.ClipPolygonToArea(TestMap.Square(0, 0, 10).Points, clipped, new RectReal(2, -5, 20, 4));
            Assert.Equal(new RectReal(2, 0, 10, 4), clipped.Bounds);
            // A zigzag that leaves and re-enters the area at every edge keeps its parts inside it.
            clipped = new Vector();
            // The first edge, from (-5, 0) to (15, 1), rises 1 in 20, so it enters at x = 0 with y
            // = 0.25; the last, from (-5, 4) to (15, 5), leaves at x = 10 with y = 4.75, which
            // give the expected bounds.
            Globals.ClipPolygonToArea(new Vector(new[] { new PointReal(-5, 0), new PointReal(15, 1), new PointReal(-5, 2), new PointReal(15, 3), new PointReal(-5, 4), new PointReal(15, 5) }), clipped, new RectReal(0, -10, 10, 10));
            Assert.Equal(new RectReal(0, 0.25, 10, 4.75), clipped.Bounds);
            // A line that leaves the area and comes back gives two pieces, the second from where it re-enters.
            List<Vector> pieces = new List<Vector>();
            // The line leaves the box at (10, 2), giving a first piece of 2 points, and re-enters
            // at (10, 6), giving (10, 6), (6, 6), (4, 8).
            Globals.ClipPolylineToArea(new Vector(new[] { new PointReal(2, 2), new PointReal(20, 2), new PointReal(20, 6), new PointReal(6, 6), new PointReal(4, 8) }), pieces, new RectReal(0, 0, 10, 10));
            Assert.Equal(2, pieces.Count);
            Assert.Equal(2, pieces[0].Count);
            Assert.Equal(3, pieces[1].Count);
            Assert.Equal(new PointReal(10, 6), pieces[1][0]);

            // A line across a square away from the origin keeps only the part inside it.
            Shape cut = MapUtils.ClipPolylineAgainstPolygon(new PolylineShape(new[] { new PointReal(0, 15), new PointReal(40, 15) }), TestMap.Square(10, 10, 10));
            // The line y = 15 from x 0 to 40 meets the square from (10, 10) to (20, 20) between x
            // 10 and 20.
            Assert.Equal(10, cut.Points.Bounds.Emin.X, 6);
            Assert.Equal(20, cut.Points.Bounds.Emax.X, 6);
            Assert.Equal(15, cut.Points.Bounds.Emin.Y, 6);

            // A segment cut at both ends keeps the part inside the area.
            Vector segment = new Vector();
            // Liang-Barsky trims the segment (0, 0)-(10, 0) to x 2..6 inside the band y -1..1.
            new Vector(new[] { new PointReal(0, 0), new PointReal(10, 0) }).ClipLiangBarsky(new RectReal(2, -1, 6, 1), segment);
            Assert.Equal(new RectReal(2, 0, 6, 0), segment.Bounds);
        }

        [Fact]
        public void Shapes_KeepTextFormatFlagsWhenStoredAndCopied()
        {
            Layer towns, zones;
            TestMap.Create(out towns, out zones);
            TableShape table = new TableShape(new PointReal(0, 0), new PointReal(10, 10));
            table.RowCount = 1;
            table.ColCount = 1;
            table.Cells[0, 0].FormatFlags = StringFormatFlags.NoWrap;
            // Stored in the zones layer and loaded back by the record number AddShape returns.
            TableShape storedTable = (TableShape)zones.LoadShape(zones.AddShape(table));
            Assert.Equal(StringFormatFlags.NoWrap, storedTable.Cells[0, 0].FormatFlags);

            TextExShape text = new TextExShape(new PointReal(1, 1), "Note", 8, 2, 1, 0);
            text.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
            // Both the clone and the storage round trip must keep both flags.
            Assert.Equal(text.FormatFlags, ((TextExShape)text.Clone()).FormatFlags);
            Assert.Equal(text.FormatFlags, ((TextExShape)zones.LoadShape(zones.AddShape(text))).FormatFlags);
        }

        [Fact]
        public void TypedInput_ParsesValuesAndPoints()
        {
            // A single typed number is a value, a pair a point.
            ParsedData single = new ParsedData();
            // Parser keeps its input target in static state, so ParsedData is set before each
            // Parse; Scanner.Init supplies the text.
            Parser.ParsedData = single;
            Parser.DataSource = null;
            Scanner.Init("25");
            Parser.Parse();
            Assert.Equal(InputType.FloatValue, single.Command);
            Assert.Equal(25, single.FloatValue);
            ParsedData pair = new ParsedData();
            Parser.ParsedData = pair;
            Scanner.Init("3,4");
            Parser.Parse();
            Assert.Equal(InputType.PointValue, pair.Command);
            Assert.Equal(new PointReal(3, 4), pair.PointValue);
            // A typed angle in degrees and minutes, with a leading minus, is negative as a whole.
            Scanner.Init("-10d30'");
            Parser.Parse();
            // -10d30' is minus 10 degrees and 30 minutes, -(10 + 30/60) = -10.5; RadToDMS turns
            // the same angle in radians back into degrees, minutes and seconds.
            Assert.Equal(-10.5, pair.FloatValue, 9);
            Assert.Equal("-10d30'0\"", Globals.RadToDMS(-10.5 * Math.PI / 180, 0));

            // A sorted list is searched by halves.
            IntegerList sorted = new IntegerList(new[] { 9, 1, 7, 3, 5 });
            // Sorted, the list is 1, 3, 5, 7, 9, so 7 sits at index 3 and 4 is absent.
            sorted.Sort();
            int index = -1;
            Assert.True(sorted.Find(7, ref index));
            Assert.Equal(3, index);
            Assert.False(sorted.Find(4, ref index));
        }

        [Fact]
        public void Rendering_ThematicLayerOntoBitmap()
        {
            Layer towns, zones;
            Gis gis = TestMap.Create(out towns, out zones);
            // Towns are hidden, so only the zones are painted.
            towns.Visible = false;
            Thematic thematic = new Thematic();
            thematic.Enabled = true;
            AreaRenderer red = new AreaRenderer();
            // The renderer applies to the shapes for which this expression is true.
            red.Expression = "Shape() <> ''";
            red.BrushStyle.Style = FillStyle.Solid;
            red.BrushStyle.Color = Color.Red;
            thematic.Renderers.Add(red);
            // An enabled group without renderers ahead of it does not hide the styling.
            Thematic empty = new Thematic();
            empty.Enabled = true;
            zones.Thematics.Add(empty);
            zones.Thematics.Add(thematic);
            GraphicMaster gm = View(gis);
            using (Bitmap bmp = new Bitmap(100, 100))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    // Zones are painted through the thematics, then a scale bar on top.
                    gm.PaintShapes(gis, gm.Grapher, g, gm.Grapher.CurrentParams.VisualWindow, gm.Selection, false, false);
                    new ScaleBar().PaintTo(gm.Grapher, g, gis);

                    LabelCreator labels = new LabelCreator();
                    // Labels are built from this expression, so record 3 gives its name followed
                    // by an exclamation mark.
                    labels.LabelExpression = "Name + '!'";
                    labels.TextPosition = TextPosition.Center;
                    RectReal view = gm.Grapher.CurrentParams.VisualWindow;
                    Assert.True(labels.Prepare(towns, gm.Grapher, view));
                    TextShape label = labels.CreateLabelShape(null, towns, 3, towns.LoadShape(3), gm.Grapher, view, towns.GetShapeItem(3));
                    Assert.Equal("Cork!", label.Text);
                    label.Draw(gm.Grapher, g, view, DrawMode.Normal);
                }
                // Pixel (15, 85) must carry the zone fill and (45, 55) untouched background.
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(15, 85).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(45, 55).ToArgb());
                // Counts non-white pixels in the area where the label was drawn.
                int inked = 0;
                for (int x = 30; x < 70; x++)
                    for (int y = 40; y < 70; y++)
                        if (bmp.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) inked++;
                Assert.True(inked > 5, "label drawn");
            }
            Thematic ranges = new Thematic();
            // Builds three range renderers over Pop; the two calls differ only in the second
            // boolean after null, and both give three bands.
            ranges.CreateAutomaticThematicRange(towns, 3, "Pop", Color.White, Color.Red, Color.Black, Color.Black, null, false, true, false, false, 0, 0);
            Assert.Equal("364 - 500", ranges.Renderers[2].Legend);
            ranges.CreateAutomaticThematicRange(towns, 3, "Pop", Color.White, Color.Red, Color.Black, Color.Black, null, false, false, false, false, 0, 0);
            Assert.Equal(3, ranges.Renderers.Count);
            // Counting the records of each band works for line and area ranges alike.
            ranges.CreateAutomaticThematicRange(towns, 2, "Pop", Color.White, Color.Red, Color.Black, Color.Black, null, false, true, false, false, 0, 0);
            // Frequencies are recounted from the layer: with two bands over five towns they are 2
            // and 3.
            ranges.RecalculateFrequency(towns);
            Assert.Equal(new[] { 2, 3 }, ranges.Renderers.ConvertAll(r => r.Frequency));
            // One band, and a text field whose records hold a single value, each give one renderer.
            ranges.CreateAutomaticThematicRange(towns, 1, "Pop", Color.White, Color.Red, Color.Black, Color.Black, null, false, true, false, false, 0, 0);
            Assert.Equal(1, ranges.Renderers.Count);
            // Deleting records 2 to 5 leaves only Alba, so the Name field holds one value.
            for (int oid = 2; oid <= 5; oid++) towns.DeleteShape(oid);
            ranges.CreateAutomaticThematicRangeStrField(towns, "Name", Color.White, Color.Red, Color.Black, Color.Black, false);
            Assert.Equal(new[] { "Alba" }, ranges.Renderers.ConvertAll(r => r.Legend));
        }

        [Fact]
        public void Projections_AndTileCache()
        {
            MercatorProjection mercator = new MercatorProjection();
            // At zoom 0 the Mercator world is 256 pixels across, so latitude and longitude 0 land
            // at its centre, 128.
            PointReal px = mercator.FromLatLngToPixel(new PointReal(0, 0), 0);
            Assert.Equal(128, px.X, 6);
            Assert.Equal(128, px.Y, 6);
            // A round trip through pixels at zoom 5 returns the same point to 6 decimals.
            PointReal back = mercator.FromPixelToLatLng(mercator.FromLatLngToPixel(45.5, -73.6, 5), 5);
            Assert.Equal(45.5, back.Lat, 6);
            Assert.Equal(-73.6, back.Lng, 6);

            PlateCarreeProjection plate = new PlateCarreeProjection();
            PointReal p = plate.FromLatLngToPixel(0, 0, 0);
            Assert.Equal(512, p.X, 6);
            Assert.Equal(256, p.Y, 6);

            KiberTileCache cache = new KiberTileCache();
            // With capacity 1, three 600000-byte tiles overflow the memory cache; the oldest is
            // expected gone and the newest kept.
            cache.MemoryCacheCapacity = 1;
            for (int i = 0; i < 3; i++)
                cache.Add(new RawTile(MapType.OpenStreetMap, i, 0, 3), new MemoryStream(new byte[600000]));
            Assert.False(cache.ContainsKey(new RawTile(MapType.OpenStreetMap, 0, 0, 3)));
            Assert.True(cache.ContainsKey(new RawTile(MapType.OpenStreetMap, 2, 0, 3)));
            Assert.True(cache.MemoryCacheSize <= 1);
        }

        [Fact]
        public void DeepZoomDb_StoresTilesInSqlite()
        {
            string file = TempFile(".db");
            DeepZoomDb db = new DeepZoomDb();
            try
            {
                // Without the create flag a missing file is not opened.
                Assert.False(db.OpenFile(file));
                Assert.True(db.OpenFile(file, true));
                // A new database reports a tile width of 256.
                Assert.Equal(256, db.GetInfo().TileWidth);
                using (Bitmap tile = new Bitmap(4, 4))
                {
                    // SaveTile returns the row id of the tile at those coordinates and zoom.
                    int id = db.SaveTile(1, 2, 3, tile);
                    Assert.True(id > 0);
                    int other = db.SaveTile(5, 6, 3, tile);
                    // Saving a tile again updates only its own row.
                    Assert.Equal(id, db.SaveTile(1, 2, 3, tile));
                    // Saving a null image still returns that tile's row id.
                    Assert.Equal(other, db.SaveTile(5, 6, 3, null));
                }
                DbInfo info = db.GetInfo();
                info.Width = 1024;
                Assert.True(db.SaveInfo(info));
                Assert.Equal(1024, db.GetInfo().Width);
                // Level info is saved twice for zoom 3; the second save replaces the first, and so
                // does a later save with only Width set.
                DbZoomLevelInfo level = new DbZoomLevelInfo { Zoom = 3, Width = 800, Height = 600, HorizontalTiles = 4, VerticalTiles = 3 };
                Assert.True(db.SaveLevelInfo(3, level));
                level.Width = 900;
                Assert.True(db.SaveLevelInfo(3, level));
                Assert.Equal(900, db.GetLevelInfo(3).Width);
                Assert.True(db.SaveLevelInfo(3, new DbZoomLevelInfo { Width = 700 }));
                Assert.Equal(700, db.GetLevelInfo(3).Width);
                // No level info was saved for zoom 4.
                Assert.Null(db.GetLevelInfo(4));
                Assert.True(db.DeleteTile(1, 2, 3));
                // Delete returns false once the tile is gone.
                Assert.False(db.DeleteTile(1, 2, 3));
                Assert.True(db.DeleteTile(5, 6, 3));
            }
            finally
            {
                // Closed before the file is deleted, so the file is not in use then.
                db.CloseFile();
                File.Delete(file);
            }
        }

        [Fact]
        public void SymbolsFile_SavesAndLoads()
        {
            string file = TempFile(".gnsym");
            try
            {
                Symbols symbols = new Symbols(file, false);
                Symbol star = new Symbol(symbols);
                star.Name = "square";
                star.Add(TestMap.Square(0, 0, 4));
                symbols.Add(star);
                symbols.Save();

                // A second instance on the same file reads back what Save wrote.
                Symbols loaded = new Symbols(file, false);
                loaded.Open();
                Assert.Single(loaded);
                Assert.Equal(new RectReal(0, 0, 4, 4), loaded.SymbolFromName("square").Bounds);
                // The symbol's first shape comes back as a polygon.
                Assert.IsType<PolygonShape>(loaded[0][0]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FontStyleXml_KeepsEveryFlag()
        {
            StringWriter text = new StringWriter();
            // The writer is disposed before reading, so everything it wrote is flushed into the
            // StringWriter.
            using (System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(text))
            {
                w.WriteStartElement("Font");
                Globals.SaveFontStyleToXml(w, "Style", FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout);
                w.WriteEndElement();
            }
            using (System.Xml.XmlReader r = System.Xml.XmlReader.Create(new StringReader(text.ToString())))
            {
                // Positions the reader on the Style element that SaveFontStyleToXml wrote.
                r.ReadToFollowing("Style");
                // All three combined flags must survive the round trip.
                Assert.Equal(FontStyle.Bold | FontStyle.Italic | FontStyle.Strikeout, Globals.LoadFontStyleFromXml(r, "Style"));
            }
        }

        [Fact]
        public void IniFile_WritesAndReads()
        {
            string file = TempFile(".ini");
            try
            {
                IniFile ini = new IniFile(file);
                ini.WriteString("Map", "Name", "Towns");
                ini.WriteInt("Map", "Zoom", 7);
                // UpdateFile writes the values to the file so a new IniFile can read them back.
                ini.UpdateFile();
                IniFile again = new IniFile(file);
                Assert.Equal("Towns", again.ReadString("Map", "Name", ""));
                Assert.Equal(7, again.ReadInt("Map", "Zoom", 0));
                // A missing section returns the given default.
                Assert.Equal("none", again.ReadString("Other", "Name", "none"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
