using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MemCad;
using Xunit;

namespace Marketing.Tests.VideoTimeline
{
    public class DrawingTests
    {
        [Fact]
        public void MediaShapeKeepsItsEffectsThroughItsStreamAndDrawsFilled()
        {
            MediaEllipseShape shape = new MediaEllipseShape(new PointReal(10, 10), new PointReal(90, 90));
            shape.BrushStyle.Style = FillStyle.Solid;
            shape.FillColor = Color.Blue;
            shape.Visible = false;
            shape.OutlineEffect = OutlineEffect.SingleOutline;
            shape.DropShadow.Visible = true;
            shape.TextShape.Text = "caption";

            MemoryStream stream = new MemoryStream();
            shape.SaveToStream(new BinaryWriter(stream));
            stream.Position = 0;
            MediaEllipseShape back = new MediaEllipseShape();
            back.LoadFromStream(new BinaryReader(stream));
            Assert.Equal(stream.Length, stream.Position);
            Assert.False(back.Visible);
            Assert.Equal(OutlineEffect.SingleOutline, back.OutlineEffect);
            Assert.True(back.DropShadow.Visible);
            Assert.Equal("caption", back.TextShape.Text);
            Assert.Equal(Color.Blue.ToArgb(), back.FillColor.ToArgb());

            back.OutlineEffect = OutlineEffect.None;
            back.TextShape.Text = string.Empty;
            using (Bitmap bmp = new Bitmap(100, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                Grapher grapher = new Grapher(96, 96);
                grapher.SetViewPort(new Size(100, 100));
                grapher.SetWindow(new RectReal(0, 0, 100, 100));
                Bitmap none = null;
                back.Draw(grapher, ref none, g, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Normal);
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(14, 14).ToArgb());
            }
        }

        [Fact]
        public void MemoryCadSavesAndOpensItsLayersShapesAndTree()
        {
            MemoryCad cad = new MemoryCad();
            cad.New();
            cad.AddLayer("Canvas");
            Layer layer = cad.Layers["Canvas"];
            int near = layer.AddShape(new RectangleShape(new PointReal(10, 20), new PointReal(60, 80)));
            layer.AddShape(new RectangleShape(new PointReal(200, 200), new PointReal(250, 260)));

            // Saved and opened as an animator keeps its canvas: the map header, then each layer.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            cad.UpdateDataTables();
            cad.MapData.SaveToStream(writer);
            writer.Write(cad.MemoryLayers.Count);
            foreach (KeyValuePair<string, MemoryLayer> l in cad.MemoryLayers)
            {
                writer.Write((byte)1);
                writer.Write(l.Key);
                l.Value.SaveToStream(writer);
            }
            stream.Position = 0;
            BinaryReader reader = new BinaryReader(stream);
            MemoryCad copy = new MemoryCad();
            copy.MapData.LoadFromStream(reader);
            for (int i = reader.ReadInt32(); i > 0; i--)
            {
                string name = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
                MemoryLayer memLayer = new MemoryLayer();
                memLayer.LoadFromStream(reader);
                copy.MemoryLayers.Add(name, memLayer);
            }
            copy.DoOpen();

            Layer back = copy.Layers["Canvas"];
            Assert.Equal(2, back.GetRowCount());
            Assert.Equal(new RectReal(10, 20, 60, 80), back.LoadShape(near).Bounds);
            IShapeEnumerator found = back.GetEnumerator();
            found.SetGraphicFilter(new RectReal(50, 70, 55, 75));
            List<int> oids = new List<int>();
            while (found.MoveNext()) oids.Add(found.Oid);
            Assert.Equal(new[] { near }, oids);
        }
    }
}
