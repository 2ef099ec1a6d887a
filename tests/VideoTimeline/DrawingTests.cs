using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes;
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
    }
}
