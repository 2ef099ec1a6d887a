/*
 * Builds an in-memory drawing with a "Towns" layer that has a Name and a Pop column, adds square
 * polygons with attribute rows, and checks several behaviours through xUnit facts: saving and
 * reopening, row editing, delete and recall, packing, drawing order, spatial queries and
 * expression filters. Every fact starts from NewDrawing and AddSquare and asserts on the oids that
 * AddSquare returns.
 */
using System;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;
using Xunit;

namespace Marketing.Tests.Lorbefen
{
    public class CadTests
    {
        /// <summary>
        /// Calls New on a fresh Cad, defines a 20-wide string Name column and an int Pop column,
        /// and returns the layer found at the index that AddLayer gives back.
        /// </summary>
        static Cad NewDrawing(out Layer layer)
        {
            Cad cad = new Cad();
            cad.New();
            DBColumnCollection cols = new DBColumnCollection();
            cols.Add("Name", typeof(string), 20);
            cols.Add("Pop", typeof(int), 0);
            layer = cad.Layers[cad.AddLayer("Towns", cols)];
            return cad;
        }

        /// <summary>
        /// Builds a 10 by 10 (or size by size) closed ring of five points, with the first point
        /// repeated, and computes its bounds before the shape goes into the layer. The value
        /// collection repeats the layer's column names and types, and the return of AddShape is
        /// used as the shape's oid.
        /// </summary>
        static int AddSquare(Layer layer, double x, double y, double size, string name, int pop)
        {
            PolygonShape sq = new PolygonShape(new PointReal[] {
                new PointReal(x, y), new PointReal(x + size, y), new PointReal(x + size, y + size), new PointReal(x, y + size), new PointReal(x, y) });
            sq.UpdateBounds(null);
            DBColumnCollection values = new DBColumnCollection();
            values.Add("Name", typeof(string), 20).Value = name;
            values.Add("Pop", typeof(int), 0).Value = pop;
            return layer.AddShape(sq, values);
        }

        [Fact]
        public void SaveAndOpenKeepsLayersShapesAndValues()
        {
            Layer layer;
            Cad cad = NewDrawing(out layer);
            int oid = AddSquare(layer, 0, 0, 10, "Alpha", 5);
            // A GUID keeps the temp name unique, and the finally block deletes the file even when
            // an assert fails.
            string file = Path.Combine(Path.GetTempPath(), "lorbefen_" + Guid.NewGuid().ToString("N") + ".mgc");
            try
            {
                cad.Save(file);
                // A second Cad opens the file, so the checks read what was written to disk.
                Cad other = new Cad();
                other.Open(file);
                Layer l2 = other.Layers["Towns"];
                Assert.NotNull(l2);
                Assert.Equal(1, l2.GetRowCount());
                BaseShape s = l2.LoadShape(oid);
                Assert.IsType<PolygonShape>(s);
                // A 10 by 10 square has area 100; the comparison uses 6 decimal places.
                Assert.Equal(100.0, s.Area, 6);
                // Go moves CurrentRow onto the oid before the Name column is read.
                l2.Go(oid);
                Assert.Equal("Alpha", l2.CurrentRow["Name"]);
            }
            finally { File.Delete(file); }
        }
    
        [Fact]
        public void LayerRowsUpdateDeleteRecallPackAndOrder()
        {
            Layer layer;
            Cad cad = NewDrawing(out layer);
            int a = AddSquare(layer, 0, 0, 10, "A", 1);
            int b = AddSquare(layer, 20, 0, 10, "B", 2);
            // The edit is stored only after SaveDBColumnsChanges, and then the query for Pop = 7
            // finds B alone.
            layer.Go(b);
            layer.CurrentRow["Pop"] = 7;
            layer.CurrentRow.SaveDBColumnsChanges();
            Assert.Equal(new[] { b }, cad.QueryExpression("Towns", "Pop = 7").ToArray());
            bool accept = true;
            cad.BeforeDragDrop += (s, e) => e.Accept = false;
            // accept is passed by ref, so the handler's Accept = false shows up in the local.
            cad.OnBeforeDragDrop(layer, a, ref accept);
            Assert.False(accept);
            Assert.True(layer.DeleteShape(a));
            Assert.True(layer.IsDeleted(a));
            Assert.True(layer.Recall(a));
            Assert.False(layer.IsDeleted(a));
            // A second delete and then Pack drop the row count from 2 to 1, leaving only B.
            layer.DeleteShape(a);
            layer.Pack();
            Assert.Equal(1, layer.GetRowCount());
            int c = AddSquare(layer, 25, 5, 10, "C", 3);
            // C is sent to the back, and the row walk then reads C first and B second.
            layer.SendShapeToBack(c);
            layer.CancelScope();
            layer.First();
            Assert.Equal("C", layer.CurrentRow["Name"]);
            layer.Next();
            Assert.Equal("B", layer.CurrentRow["Name"]);
            Layer sq;
            NewDrawing(out sq);
            int red = AddSquare(sq, 0, 0, 10, "red", 1);
            AddSquare(sq, 2, 2, 10, "green", 2);
            AddSquare(sq, 4, 4, 10, "blue", 3);
            AddSquare(sq, 6, 6, 10, "gold", 4);
            // Bringing red to the front and sending it back again restores the insertion order
            // red, green, blue, gold.
            sq.SendShapeToBack(sq.BringShapeToFront(red));
            string order = "";
            for (sq.First(); !sq.Eof(); sq.Next()) order += sq.CurrentRow["Name"] + "|";
            Assert.Equal("red|green|blue|gold|", order);
            IShapeEnumerator en = sq.GetEnumerator();
            // The 0..20 window covers all four offset squares. With the second argument true, the
            // oids must come out strictly increasing.
            en.SetGraphicFilter(new RectReal(0, 0, 20, 20), true);
            for (int last = 0; en.MoveNext(); last = en.Oid) Assert.True(en.Oid > last, "painted in row order");
        }

        [Fact]
        public void SpatialQueriesUseTheRTree()
        {
            Layer layer;
            Cad cad = NewDrawing(out layer);
            int a = AddSquare(layer, 0, 0, 10, "A", 1);
            int b = AddSquare(layer, 100, 100, 10, "B", 2);
            // The 5..15 rectangle overlaps A's 0..10 square but not B at 100..110.
            Assert.Equal(new[] { a }, cad.QueryRectangle(new RectReal(5, 5, 15, 15), "Towns", null, SpatialRelation.Intersects).ToArray());
            // This triangle's box (108..125) overlaps B's box at 108..110. The triangle itself
            // lies where x + y >= 233, while B's far corner sums to 220, so an empty result shows
            // the query tests real geometry and not only boxes.
            PolygonShape t = new PolygonShape(new PointReal[] { new PointReal(108, 125), new PointReal(125, 125), new PointReal(125, 108), new PointReal(108, 125) });
            t.UpdateBounds(null);
            Assert.Empty(cad.QueryPolygon(t, "Towns", null, SpatialRelation.Intersects));
            // At y = 100 the first edge of this triangle is near x = 106.4, inside B's square.
            PolygonShape tri = new PolygonShape(new PointReal[] { new PointReal(105, 95), new PointReal(150, 90), new PointReal(120, 150), new PointReal(105, 95) });
            tri.UpdateBounds(null);
            Assert.Equal(new[] { b }, cad.QueryPolygon(tri, "Towns", null, SpatialRelation.Intersects).ToArray());
            IShapeEnumerator en = layer.GetEnumerator();
            // Only B lies in the 95..200 window, so the enumerator yields exactly one oid.
            en.SetGraphicFilter(new RectReal(95, 95, 200, 200));
            Assert.True(en.MoveNext());
            Assert.Equal(b, en.Oid);
            Assert.False(en.MoveNext());
        }

        [Fact]
        public void ExpressionFilters()
        {
            Layer layer;
            Cad cad = NewDrawing(out layer);
            int a = AddSquare(layer, 0, 0, 10, "Alpha", 5);
            int b = AddSquare(layer, 20, 0, 10, "Beta", 12);
            Assert.Equal(new[] { a }, cad.QueryExpression("Towns", "Name LIKE 'Al%'").ToArray());
            // Every term is false. Neither name has an e after a t. Alpha has p where a literal
            // underscore is required. 'x100%' does not start with 100.
            Assert.Empty(cad.QueryExpression("Towns", "Name LIKE '%t%e%' OR Name LIKE 'Al!_ha%' ESCAPE '!' OR 'x100%' LIKE '100!%' ESCAPE '!'"));
            // The escaped underscore matches a literal one, so the expression is constantly true
            // and every row is returned.
            Assert.Equal(new[] { a, b }, cad.QueryExpression("Towns", "'A_1' LIKE 'A!_1' ESCAPE '!'").ToArray());
            // Every term is false. Alpha's third letter is p, not h. Neither name ends in l, any
            // character, a. Beta is shorter than five characters. An empty string has no character
            // for the underscore to match.
            Assert.Empty(cad.QueryExpression("Towns", "Name LIKE 'A_h%' OR Name LIKE '%l_a' OR Name LIKE 'Bet__%' OR '' LIKE '%_'"));
            Assert.Equal(new[] { b }, cad.QueryExpression("Towns", "DECODE(Name, 'Beta', 1, 0) = 1").ToArray());
            // Beta gives 12 * 2 + 1 = 25 > 20, while Alpha gives 11, and both squares have an area
            // of 100.
            Assert.Equal(new[] { b }, cad.QueryExpression("Towns", "Pop * 2 + 1 > SQRT(100) + 10 AND AREA() = 100").ToArray());
            // A 3-4-5 triangle gives a distance of 5, so this constant condition passes for every
            // row.
            Assert.Equal(new[] { a, b }, cad.QueryExpression("Towns", "DISTANCE(0, 0, 3, 4) = 5").ToArray());
            Assert.Equal(new[] { b }, cad.QueryExpression("Towns", "Pop BETWEEN 10 AND 20 AND Name IN ('Beta', 'Gamma') AND IIF(Pop > 10, 1, 0) = 1").ToArray());
            // (-2)^3 = -8, so every row passes.
            Assert.Equal(new[] { a, b }, cad.QueryExpression("Towns", "POWER(-2, 3) = -8").ToArray());
            cad.AddLayer("Zones");
            Layer zones = cad.Layers["Zones"];
            // The zone spans x 25..40, which overlaps B's 20..30 square and misses A.
            AddZone(zones, 25, -5, 40, 40);
            Assert.Equal(new[] { b }, cad.QueryExpression("Towns", "QUERY_LAYER(Towns, Intersects, Zones)").ToArray());
            Assert.Equal(new[] { a }, cad.QueryExpression("Towns", "QUERY_VECTOR(Towns, Intersects, VECTOR(-1, 5, 5, 5))").ToArray());
            // The check handler accepts only TWICE and declares an integer result. The solve
            // handler returns the value as text, so Beta gives 2 * 12 = 24.
            cad.UdfCheck += (s, e) => { e.Accept = e.Identifier == "TWICE"; e.DataType = global::Lorbefen.BrimeNia.Core.Expressions.ExpressionType.Integer; };
            cad.UdfSolve += (s, e) => { e.Value = (2 * e.Parameters.AsInteger(0)).ToString(); };
            Assert.Equal(new[] { b }, cad.QueryExpression("Towns", "TWICE(Pop) = 24").ToArray());
            // The polyline ends 1 unit left of A and 21 units left of B, so the buffer reaches
            // only A.
            Assert.Equal(new[] { a }, cad.QueryBuffer(new PolylineShape(new[] { new PointReal(-3, 5), new PointReal(-1, 5) }), "Towns", null, SpatialRelation.Intersects, 8, 4).ToArray());
        }

        /// <summary>
        /// Adds a rectangle with no attribute values, with its bounds computed first.
        /// </summary>
        static void AddZone(Layer layer, double x0, double y0, double x1, double y1)
        {
            PolygonShape z = new PolygonShape(new PointReal[] { new PointReal(x0, y0), new PointReal(x1, y0), new PointReal(x1, y1), new PointReal(x0, y1), new PointReal(x0, y0) });
            z.UpdateBounds(null);
            layer.AddShape(z);
        }

        [Fact]
        public void BadExpressionIsReported()
        {
            Layer layer;
            Cad cad = NewDrawing(out layer);
            AddSquare(layer, 0, 0, 10, "A", 1);
            // Both a syntax error and an unknown column throw. Any exception type is accepted.
            Assert.ThrowsAny<Exception>(() => cad.QueryExpression("Towns", "Pop > > 2"));
            Assert.ThrowsAny<Exception>(() => cad.QueryExpression("Towns", "NoSuchColumn = 1"));
        }
    }
}
