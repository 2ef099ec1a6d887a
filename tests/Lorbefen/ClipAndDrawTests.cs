/*
 * Exercises polygon set operations and buffers, point-list parsing and part bookkeeping in Vector,
 * numeric input through the script parser, rendering a layer to a bitmap with thematic fills and
 * labels, a print that runs during an asynchronous screen paint, and automatic thematic ranges.
 * Each fact builds its own Cad, and the squares come from Square with their bounds already
 * computed.
 */
using System;
using System.Drawing;
using System.Threading;
using Lorbefen.BrimeNia.Core;
using Xunit;

namespace Marketing.Tests.Lorbefen
{
    public class ClipAndDrawTests
    {
        /// <summary>
        /// Builds a closed five-point ring, with the first point repeated, and computes its bounds.
        /// </summary>
        static PolygonShape Square(double x, double y, double size)
        {
            PolygonShape sq = new PolygonShape(new PointReal[] {
                new PointReal(x, y), new PointReal(x + size, y), new PointReal(x + size, y + size), new PointReal(x, y + size), new PointReal(x, y) });
            sq.UpdateBounds(null);
            return sq;
        }

        [Fact]
        public void PolygonClipping()
        {
            Cad cad = new Cad();
            BaseShape a = Square(0, 0, 10), b = Square(5, 5, 10);
            // The squares overlap in a 5 by 5 area of 25. So the union is 100 + 100 - 25 = 175,
            // the difference is 100 - 25 = 75, and the xor is 175 - 25 = 150, split into two
            // pieces.
            Assert.Equal(175, cad.ShapeUnion(a, b).Area, 6);
            Assert.Equal(25, cad.ShapeIntersect(a, b).Area, 6);
            Assert.Equal(75, cad.ShapeDifference(a, b).Area, 6);
            BaseShape xor = cad.ShapeXor(a, b);
            Assert.Equal(2, xor.Points.Parts.Count);
            Assert.Equal(150, xor.Area, 6);
            // A rounded buffer of an L line: two 10 x 4 bands and their round ends, joined into one ring.
            BaseShape buffer = cad.CreateBufferShape(new PolylineShape(new[] { new PointReal(0, 0), new PointReal(10, 0), new PointReal(10, 10) }), 8, 2);
            // Like a plain square, a single-ring result has an empty part list. The range on the
            // area allows for the rounded parts.
            Assert.Equal(0, buffer.Points.Parts.Count);
            Assert.InRange(buffer.Area, 88, 95);
        }

        [Fact]
        public void ClippingAMultiPartShapeIsRefused()
        {
            Cad cad = new Cad();
            BaseShape twoParts = Square(0, 0, 10);
            // The second square's five points are appended, and part starts 0 and 5 are recorded,
            // making a shape with two rings that clipping must reject.
            twoParts.Points.AddPoints(Square(20, 0, 10).Points);
            twoParts.Points.Parts.Add(0);
            twoParts.Points.Parts.Add(5);
            Assert.ThrowsAny<Exception>(() => cad.ShapeUnion(twoParts, Square(5, 5, 10)));
        }

        [Fact]
        public void VectorTextAndOutOfBoundsIndex()
        {
            Vector parsed = new Vector();
            // Commas separate points and a semicolon starts a new part: 3 + 2 = 5 points, with
            // parts starting at 0 and 3.
            parsed.Lines = new[] { "(0,0),(10,0),(10,10);(20,20),(30,30)" };
            Assert.Equal(5, parsed.Count);
            Assert.Equal(new[] { 0, 3 }, parsed.Parts.ToArray());
            // A point with no closing parenthesis is rejected.
            Assert.ThrowsAny<Exception>(() => parsed.Lines = new[] { "(1,2" });
            Vector v = new Vector(new PointReal[] { new PointReal(0, 0), new PointReal(1, 1) });
            // With growth turned off, appending three points to a two-point vector throws.
            v.CanGrow = false;
            Assert.ThrowsAny<Exception>(() => v.AddPoints(new PointReal[] { new PointReal(2, 2), new PointReal(3, 3), new PointReal(4, 4) }));
            // A single typed number is a number, not a point.
            ParsedData single = new ParsedData();
            // The parser writes into the static Parser.ParsedData. Scanner.Init loads the text and
            // Parse fills the target, so both inputs reuse the same object.
            global::Lorbefen.BrimeNia.Core.ScriptParser.Parser.ParsedData = single;
            global::Lorbefen.BrimeNia.Core.ScriptParser.Scanner.Init("12");
            global::Lorbefen.BrimeNia.Core.ScriptParser.Parser.Parse();
            Assert.Equal(InputType.FloatValue, single.Command);
            Assert.Equal(12, single.FloatValue);
            // A typed angle with a leading minus is negative as a whole.
            global::Lorbefen.BrimeNia.Core.ScriptParser.Scanner.Init("-10d30'");
            global::Lorbefen.BrimeNia.Core.ScriptParser.Parser.Parse();
            Assert.Equal(-10.5, single.FloatValue, 9);
        }

        [Fact]
        public void MultiPartVectorKeepsItsParts()
        {
            Vector v = new Vector();
            v.Lines = new[] { "(0,0),(10,0),(10,10);(20,20),(30,30)" };
            Assert.Equal(new[] { 0, 3 }, v.Clone().Parts.ToArray());
            Vector reversed = v.Clone();
            // Reversing the part lengths 3 and 2 gives 2 and 3, so the second part now starts at
            // index 2.
            reversed.RevertDirection();
            Assert.Equal(new[] { 0, 2 }, reversed.Parts.ToArray());
            // Removing the last point shortens the second part and leaves both part starts
            // unchanged.
            v.RemoveAt(4);
            Assert.Equal(4, v.Count);
            Assert.Equal(new[] { 0, 3 }, v.Parts.ToArray());
            int at = -1;
            // Find locates the start value 3 at position 1 of the part list and writes that
            // position through the ref.
            Assert.True(v.Parts.Find(3, ref at));
            Assert.Equal(1, at);
        }
    
        /// <summary>
        /// Returns a solid area renderer whose expression chooses which rows it fills.
        /// </summary>
        static AreaRenderer Fill(string expression, Color color)
        {
            AreaRenderer r = new AreaRenderer();
            r.Expression = expression;
            r.BrushStyle.Style = FillStyle.Solid;
            r.BrushStyle.Color = color;
            return r;
        }

        [Fact]
        public void LayerIsRenderedWithThematicAndLabels()
        {
            Cad cad = new Cad();
            cad.New();
            DBColumnCollection cols = new DBColumnCollection();
            cols.Add("Name", typeof(string), 20);
            cols.Add("Pop", typeof(int), 0);
            Layer layer = cad.Layers[cad.AddLayer("Towns", cols)];
            // Alpha covers 0..40 on both axes and Beta covers 60..100.
            foreach (var t in new[] { Tuple.Create(0.0, "Alpha", 5), Tuple.Create(60.0, "Beta", 12) })
            {
                DBColumnCollection values = new DBColumnCollection();
                values.Add("Name", typeof(string), 20).Value = t.Item2;
                values.Add("Pop", typeof(int), 0).Value = t.Item3;
                layer.AddShape(Square(t.Item1, t.Item1, 40), values);
            }
            Thematic th = new Thematic();
            th.Enabled = true;
            th.Renderers.Add(Fill("Pop > 10", Color.Red));
            th.Renderers.Add(Fill("Pop <= 10", Color.Lime));
            layer.Thematics.Add(th);
            layer.LabelRenderer.Enabled = true;
            layer.LabelRenderer.LabelCreator.LabelExpression = "Name";
            GraphicMaster gm = new GraphicMaster(cad);
            gm.SetSize(new Size(100, 100));
            // 100 pixels across 100 units gives one pixel per unit. Pixel (95, 5) lands on Beta
            // and (5, 95) on Alpha, so pixel rows run opposite to world y. The gap at (50, 50)
            // shows the white background.
            gm.ZoomWindow(new RectReal(0, 0, 100, 100));
            gm.Repaint();
            Bitmap bmp = gm.Bitmap;
            Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(95, 5).ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel(5, 95).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(50, 50).ToArgb());
            int dark = 0;
            // Lime has green 255, so pixels inside Alpha with green below 100 come from the label
            // text.
            for (int x = 0; x < 40; x++) for (int y = 60; y < 100; y++) if (bmp.GetPixel(x, y).G < 100) dark++;
            Assert.True(dark > 10, "label text drawn");
        }
    
        [Fact]
        public void PrintWhileTheScreenPaintsKeepsItsGraphics()
        {
            Cad cad = new Cad();
            cad.New();
            Layer layer = cad.Layers[cad.AddLayer("Towns")];
            layer.AddShape(Square(0, 0, 40));
            ThreadNotifierControl control = new ThreadNotifierControl();
            GraphicMaster gm = new GraphicMaster(cad, control);
            gm.SetSize(new Size(100, 100));
            gm.ZoomWindow(new RectReal(0, 0, 100, 100));
            ManualResetEvent screenPaintStarted = new ManualResetEvent(false), printed = new ManualResetEvent(false), screenPaintDone = new ManualResetEvent(false);
            int printThread = Thread.CurrentThread.ManagedThreadId;
            // The handler acts only on the pool thread. It signals that the screen paint has
            // started and then holds it, for up to 5 seconds, until the print on the test thread
            // has finished.
            cad.BeforePaintLayers += (s, e) => { if (Thread.CurrentThread.ManagedThreadId != printThread) { screenPaintStarted.Set(); printed.WaitOne(5000); } };
            control.RepaintAsyncCompleted += (s, e) => screenPaintDone.Set();
            using (Bitmap screen = new Bitmap(100, 100))
            using (Bitmap page = new Bitmap(100, 100))
            using (Graphics pageGraphics = Graphics.FromImage(page))
            {
                // Not in a using block, so the final assert sees what the screen paint did with
                // this Graphics.
                Graphics screenGraphics = Graphics.FromImage(screen);
                ThreadPool.QueueUserWorkItem(_ => gm.Painter.RepaintAsync(gm.Grapher, gm.Grapher.VisualWindow, screenGraphics, null));
                Assert.True(screenPaintStarted.WaitOne(5000));
                // Runs on the test thread, so the handler lets it pass while the screen paint
                // waits.
                gm.Painter.PaintShapes(gm.Grapher.VisualWindow, cad, pageGraphics, gm.Grapher, null, PrintMode.All, null);
                printed.Set();
                Assert.True(screenPaintDone.WaitOne(5000));
                // The finished screen paint releases its own Graphics, not the printer's.
                pageGraphics.FillRectangle(Brushes.Red, 0, 0, 1, 1);
                Assert.ThrowsAny<Exception>(() => screenGraphics.FillRectangle(Brushes.Red, 0, 0, 1, 1));
            }
        }

        [Fact]
        public void ThematicRangesSplitTheValues()
        {
            Cad cad = new Cad();
            cad.New();
            DBColumnCollection cols = new DBColumnCollection();
            cols.Add("Pop", typeof(int), 0);
            cols.Add("Kind", typeof(string), 10);
            Layer layer = cad.Layers[cad.AddLayer("Towns", cols)];
            for (int i = 0; i < 6; i++)
            {
                DBColumnCollection v = new DBColumnCollection();
                v.Add("Pop", typeof(int), 0).Value = i * 10;
                v.Add("Kind", typeof(string), 10).Value = "town";
                layer.AddShape(Square(i * 20, 0, 10), v);
            }
            Thematic th = new Thematic();
            // Asks for 3 ranges over Pop values 0, 10, ..., 50, coloured from White to Red, and
            // the last range gets Red.
            th.CreateAutomaticThematicRange(layer, 3, "Pop", Color.White, Color.Red, Color.Black, Color.Black, null, false, true, false, false, 0, 0);
            Assert.Equal(3, th.Renderers.Count);
            th.RecalculateFrequency(layer);
            Assert.Equal(2, th.Renderers[0].Frequency);
            Assert.Equal(3, th.Renderers[2].Frequency);
            Assert.Equal(Color.Red.ToArgb(), ((AreaRenderer)th.Renderers[2]).BrushStyle.Color.ToArgb());
            // Only one flag differs from the first call, and the six values now split evenly, 2
            // per range.
            th.CreateAutomaticThematicRange(layer, 3, "Pop", Color.White, Color.Red, Color.Black, Color.Black, null, false, false, false, false, 0, 0);
            th.RecalculateFrequency(layer);
            Assert.Equal(new[] { 2, 2, 2 }, new[] { th.Renderers[0].Frequency, th.Renderers[1].Frequency, th.Renderers[2].Frequency });
            // One distinct text value, or one range asked for, gives one renderer in the start colour.
            th.CreateAutomaticThematicRangeStrField(layer, "Kind", Color.White, Color.Red, Color.Black, Color.Black, false);
            Assert.Equal(1, th.Renderers.Count);
            Assert.Equal(Color.White.ToArgb(), ((AreaRenderer)th.Renderers[0]).BrushStyle.Color.ToArgb());
            // A single range gathers all six rows.
            th.CreateAutomaticThematicRange(layer, 1, "Pop", Color.White, Color.Red, Color.Black, Color.Black, null, false, true, false, false, 0, 0);
            th.RecalculateFrequency(layer);
            Assert.Equal(1, th.Renderers.Count);
            Assert.Equal(6, th.Renderers[0].Frequency);
        }
    }
}
