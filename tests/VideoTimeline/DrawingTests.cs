/*
 * Exercises the media timeline and drawing code from the outside. A timeline control gets
 * synthetic mouse drags through a commander with undo and redo. Animation events run on in-memory
 * layers, always calling Start before AnimateAt, and a start that failed shows up as an
 * ArgumentException from the next AnimateAt. Shapes and an animator canvas are written to a stream
 * and read back, and shapes are drawn onto bitmaps whose pixels are checked. The constructor
 * snapshots the global shape registry and registers the media shapes, and Dispose restores the
 * snapshot, so every test sees the media shapes and leaves the registry as it found it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;
using VideoTimeline;
using VideoTimeline.CommanderCore;
using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.DrawTracks;
using VideoTimeline.MediaDraw.EventsDef;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MediaDraw.Shapes.MoreShapes;
using VideoTimeline.MemCad;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;
using Xunit;

namespace Marketing.Tests.VideoTimeline
{
    /// <summary>
    /// xUnit builds a fresh instance for every test method and disposes it afterwards, so the
    /// constructor and Dispose bracket each single test.
    /// </summary>
    public class DrawingTests : IDisposable
    {
        // The media shapes take the library's slots in the process-wide shape registry; each test
        // registers them and puts the library's own back afterwards, for the other parts' tests.
        private readonly List<ShapeRegistration> _Registry = new List<ShapeRegistration>();

        public DrawingTests()
        {
            // The snapshot must be taken before RegisterMediaShapes, otherwise Dispose would
            // restore the media entries instead of the library's own. Each entry is rebuilt from
            // its Type and Name.
            foreach (ShapeRegistration r in Globals.RegisteredShapes) _Registry.Add(new ShapeRegistration(r.Type, r.Name));
            // After this call, shapes read back from a stream resolve to the media classes; the
            // round-trip tests below depend on that.
            MediaGlobals.RegisterMediaShapes();
        }

        public void Dispose()
        {
            // Clearing before AddRange makes the registry hold exactly the snapshot, in its order,
            // dropping anything registration added or replaced.
            Globals.RegisteredShapes.Clear();
            Globals.RegisteredShapes.AddRange(_Registry);
        }

        // A grapher drawing the square 0..size onto a bitmap of that size, pixel for unit.
        private static Grapher Square(int size)
        {
            Grapher grapher = new Grapher(96, 96);
            // Viewport and window have the same size, so one real unit spans one pixel. Checks
            // whose outcome depends on the axis direction convert points with RealToPoint instead
            // of assuming it.
            grapher.SetViewPort(new Size(size, size));
            grapher.SetWindow(new RectReal(0, 0, size, size));
            return grapher;
        }

        // A timeline control a test gives mouse input to and repaints, as the user and the screen would.
        private class Timeline : TrackControl
        {
            /// <summary>
            /// Kind 0 presses, 1 moves and any other value releases. A release is followed by a
            /// repaint, as a real drag ends with the control redrawing.
            /// </summary>
            public void Mouse(MouseButtons button, Point p, int kind)
            {
                MouseEventArgs e = new MouseEventArgs(button, 1, p.X, p.Y, 0);
                if (kind == 0) OnMouseDown(e); else if (kind == 1) OnMouseMove(e); else { OnMouseUp(e); Repaint(); }
            }

            /// <summary>
            /// Hides the base Repaint and runs the control's own paint code against an offscreen
            /// bitmap of the control's size, which is discarded. Width and Height must be positive,
            /// because Bitmap rejects a zero size.
            /// </summary>
            public new void Repaint()
            {
                using (Bitmap bmp = new Bitmap(Width, Height))
                using (Graphics g = Graphics.FromImage(bmp))
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
            }
        }

        [Fact]
        public void CommanderMovesAndResizesAnItemAndUndoRedoReplayIt()
        {
            TracksSource source = new TracksSource();
            // New fills the source with its default tracks; Tracks[0] below relies on at least one
            // existing.
            new MemSourceStorage(source).New();
            Track track = source.Tracks[0];
            // The image path is empty because only the item's bounds are used below, never its
            // picture.
            int oid = track.AddTrackItem(new ImageTrackItem(string.Empty, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3), source.TrackHeight));
            using (Timeline ctl = new Timeline { Width = 1000, Height = 200 })
            using (TrackCommander commander = new TrackCommander())
            {
                ctl.TracksSource = source;
                // 10000 real units across 1000 pixels make one pixel worth 10 units horizontally.
                // A 100-pixel drag therefore moves the item about 1000 units, and pixel rounding
                // is allowed for by the 99 to 101 pixel bracket.
                ctl.Grapher.SetWindow(new RectReal(0, -200, 10000, 0));
                // The commander is attached after the source and window are set, so it works on
                // the final layout.
                commander.TrackControl = ctl;
                RectReal before = track.GetTrackItemBounds(oid);
                Point p = ctl.Grapher.RealToPoint(before.Center);
                Point q = new Point(p.X + 100, p.Y);
                // A buttonless move first, as a hover would, then press, drag and release: the
                // same order the control receives from a real mouse.
                ctl.Mouse(MouseButtons.None, p, 1);
                ctl.Mouse(MouseButtons.Left, p, 0);
                ctl.Mouse(MouseButtons.Left, q, 1);
                ctl.Mouse(MouseButtons.Left, q, 2);
                double moved = track.GetTrackItemBounds(oid).Xmin;
                // Only the horizontal shift is checked; q keeps p's Y, so the item stays on its
                // track.
                Assert.InRange(moved - before.Xmin, ctl.Grapher.DistToRealX(99), ctl.Grapher.DistToRealX(101));

                // Undo and redo live on the control, so edits made through the commander must be
                // recorded there to be replayed.
                ctl.Undo.Undo();
                Assert.Equal(before.Xmin, track.GetTrackItemBounds(oid).Xmin, 3);
                Assert.True(ctl.Redo.CanRedo());
                ctl.Redo.Redo();
                // The repaint between redo and the check shows that painting does not disturb the
                // redone position.
                ctl.Repaint();
                Assert.Equal(moved, track.GetTrackItemBounds(oid).Xmin, 3);
                // The redone move can be undone again.
                ctl.Undo.Undo();
                Assert.Equal(before.Xmin, track.GetTrackItemBounds(oid).Xmin, 3);
                ctl.Redo.Redo();

                // Dragging the selected item's right-edge handle resizes it; undo brings the size back.
                RectReal placed = track.GetTrackItemBounds(oid);
                // A press and release at q without a move, where the item now sits, selects it so
                // its edge handles can be grabbed.
                ctl.Mouse(MouseButtons.Left, q, 0);
                ctl.Mouse(MouseButtons.Left, q, 2);
                // The handle is taken at the right edge, halfway up the item.
                Point edge = ctl.Grapher.RealToPoint(new PointReal(placed.Xmax, placed.Center.Y));
                Point wider = new Point(edge.X + 50, edge.Y);
                ctl.Mouse(MouseButtons.Left, edge, 0);
                ctl.Mouse(MouseButtons.Left, wider, 1);
                ctl.Mouse(MouseButtons.Left, wider, 2);
                RectReal resized = track.GetTrackItemBounds(oid);
                // Precision 0 only needs the left edge to stay within rounding, since a resize by
                // the right handle must not shift the start.
                Assert.Equal(placed.Xmin, resized.Xmin, 0);
                Assert.InRange(resized.Xmax - placed.Xmax, ctl.Grapher.DistToRealX(49), ctl.Grapher.DistToRealX(51));
                ctl.Undo.Undo();
                // Undo restores the right edge, i.e. the size recorded before the drag.
                Assert.Equal(placed.Xmax, track.GetTrackItemBounds(oid).Xmax, 3);
            }
        }

        [Fact]
        public void MoveEventPlacesItsShapeAtTimeT()
        {
            MemoryCad cad = new MemoryCad();
            // A new drawing gets one layer; Layers[0] is that Canvas layer.
            cad.New();
            cad.AddLayer("Canvas");
            Layer canvas = cad.Layers[0];
            int oid = canvas.AddShape(new MediaEllipseShape(new PointReal(0, 0), new PointReal(20, 10)));
            // A relative move by (100, 40) that waits 1000 ms and then runs for 1000 ms, so it is
            // active from 1000 to 2000 ms.
            EventMove move = new EventMove(canvas, oid) { X = 100, Y = 40, PositionMode = PositionMode.Relative, Delay = 1000, Duration = 1000 };
            // Start records the shape's starting place; the null arguments are not needed for a
            // move on a layer.
            move.Start(null, null, new Grapher(96, 96), null);
            PointReal c0 = canvas.LoadShape(oid).Bounds.Center;

            // 500 ms is still inside the delay, so the shape must not have moved yet.
            move.AnimateAt(TimeSpan.FromMilliseconds(500), null);
            Assert.Equal(c0, canvas.LoadShape(oid).Bounds.Center);
            // Half way with the default ease in-out: half the way.
            move.AnimateAt(TimeSpan.FromMilliseconds(1500), null);
            // 1500 ms is 500 ms into a 1000 ms run, a fraction of 0.5. A symmetric in-out ease
            // maps 0.5 to 0.5, giving 0.5 × 100 = 50 and 0.5 × 40 = 20 from the start centre.
            Assert.Equal(c0.X + 50, canvas.LoadShape(oid).Bounds.Center.X, 6);
            Assert.Equal(c0.Y + 20, canvas.LoadShape(oid).Bounds.Center.Y, 6);
            // Past its end the event leaves the shape at its target, not beyond.
            move.AnimateAt(TimeSpan.FromMilliseconds(5000), null);
            Assert.Equal(c0.X + 100, canvas.LoadShape(oid).Bounds.Center.X, 6);
        }

        [Fact]
        public void AnimateEventPastItsPathEndGoesOnAlongTheLastSegment()
        {
            MemoryCad cad = new MemoryCad();
            cad.New();
            cad.AddLayer("Canvas");
            Layer canvas = cad.Layers[0];
            // Guide names are looked up as layer name, a dot, then shape name, so this path is
            // "Canvas.path". It is 100 units long along +X.
            canvas.AddShape(new MediaPolylineGuideShape(new[] { new PointReal(0, 0), new PointReal(100, 0) }) { Name = "path" });
            // The ellipse is centred on the origin, the path's start, so its centre tracks the
            // position on the path directly.
            int oid = canvas.AddShape(new MediaEllipseShape(new PointReal(-10, -5), new PointReal(10, 5)));
            // To above 1 runs past the path's end, as an overshooting easing does.
            EventAnimate animate = new EventAnimate(canvas, oid) { AnimationPath = "Canvas.pat", AnimationType = AnimationType.Normal, To = 1.5, Duration = 1000 };
            // A path name not found fails the start; once it is put right the run below works.
            animate.Start(null, null, new Grapher(96, 96), null);
            // "Canvas.pat" names no shape. Start does not throw; the failure appears at the first
            // AnimateAt.
            Assert.Throws<ArgumentException>(() => animate.AnimateAt(TimeSpan.Zero, null));
            animate.AnimationPath = "Canvas.path";
            // Starting again after the name is fixed must set the event up from scratch, with
            // nothing left over from the failed start.
            animate.Start(null, null, new Grapher(96, 96), null);
            animate.AnimateAt(TimeSpan.FromMilliseconds(2000), null);
            // 2000 ms is past the 1000 ms duration, so the run ends at To = 1.5, i.e. 1.5 × 100 =
            // 150 units. That is 50 past the path's end, carried on along its only segment in +X.
            Assert.Equal(150, canvas.LoadShape(oid).Bounds.Center.X, 6);
        }

        [Fact]
        public void ShapeEventsSetUpAgainAfterAStartThatFailed()
        {
            MemoryCad cad = new MemoryCad();
            cad.New();
            cad.AddLayer("Canvas");
            Layer canvas = cad.Layers[0];
            int oid = canvas.AddShape(new MediaEllipseShape(new PointReal(0, 0), new PointReal(20, 10)));
            // The area guide spans 100..120 by 0..10, so its centre is (110, 5).
            int area = canvas.AddShape(new MediaAreaGuideShape(new PointReal(100, 0), new PointReal(120, 10)) { Name = "area" });
            // On a shape that is no image, the image events fail every start, not only the first.
            foreach (EventBase ev in new EventBase[] { new EventImageJitter(canvas, oid), new EventImageGaussianBlur(canvas, oid), new EventExplodeImage(canvas, oid) })
                for (int run = 0; run < 2; run++)
                {
                    // Each image event is started twice, because a second start could take a
                    // different branch from the first; both must fail on an ellipse.
                    ev.Start(null, null, new Grapher(96, 96), null);
                    Assert.Throws<ArgumentException>(() => ev.AnimateAt(TimeSpan.Zero, null));
                }
            // Once its guide name is put right, the transform takes the shape onto the guide.
            EventTransformToAreaGuide transform = new EventTransformToAreaGuide(canvas, oid) { AreaGuide = "Canvas.are", Duration = 1000 };
            transform.Start(null, null, new Grapher(96, 96), null);
            Assert.Throws<ArgumentException>(() => transform.AnimateAt(TimeSpan.Zero, null));
            transform.AreaGuide = "Canvas.area";
            transform.Start(null, null, new Grapher(96, 96), null);
            transform.AnimateAt(TimeSpan.FromMilliseconds(2000), null);
            // Past the 1000 ms duration the transform has finished, so the ellipse centre sits on
            // the guide's centre at x = 110.
            Assert.Equal(110, canvas.LoadShape(oid).Bounds.Center.X, 6);
            // First set to no shape, a rotate turns the shape it is then set to about that shape's centre.
            EventRotate rotate = new EventRotate(canvas, area + 1) { RotationAngle = 90, Duration = 1000 };
            rotate.Start(null, null, new Grapher(96, 96), null);
            Assert.Throws<ArgumentException>(() => rotate.AnimateAt(TimeSpan.Zero, null));
            rotate.Oid = area;
            rotate.Start(null, null, new Grapher(96, 96), null);
            rotate.AnimateAt(TimeSpan.FromMilliseconds(2000), null);
            // The area guide is symmetric about its centre, so a 90-degree turn about it leaves
            // the centre at x = 110. A turn about any other point would move it.
            Assert.Equal(110, canvas.LoadShape(area).Bounds.Center.X, 6);
        }

        [Fact]
        public void LayerEventsPrepareTheirLayerAgainOnEveryRun()
        {
            MemoryCad cad = new MemoryCad();
            cad.New();
            cad.AddLayer("Canvas");
            cad.AddLayer("Fx");
            cad.AddLayer("Fx2");
            // Layers are looked up by name here; the events find their target layer by the
            // LayerName string, not by the layer they are built on.
            Layer canvas = cad.Layers["Canvas"];
            Layer fx = cad.Layers["Fx"];
            int oid = fx.AddShape(new MediaEllipseShape(new PointReal(0, 0), new PointReal(20, 10)));
            // The Fx2 shape starts hidden, so only a show run on Fx2 can make it visible.
            int oid2 = cad.Layers["Fx2"].AddShape(new MediaEllipseShape(new PointReal(30, 0), new PointReal(50, 10)) { Visible = false });
            EventShowLayer show = new EventShowLayer(canvas, 0) { LayerName = "Fx", Duration = 1000 };
            show.Start(null, null, new Grapher(96, 96), null);
            // This first run completes on Fx before the name changes; what it set up must not
            // carry over to Fx2.
            show.AnimateAt(TimeSpan.FromMilliseconds(2000), null);
            // After the layer name is changed, the replay fades in the hidden shape of the new layer.
            show.LayerName = "Fx2";
            show.Start(null, null, new Grapher(96, 96), null);
            show.AnimateAt(TimeSpan.FromMilliseconds(500), null);
            // Halfway through the fade the shape already has to be visible, because a fade-in
            // happens on a shown shape.
            Assert.True(((IMediaShape)cad.Layers["Fx2"].LoadShape(oid2)).Visible);

            // Each run of the hide event shows the shapes, fades them and hides them at its end.
            EventHideLayer hide = new EventHideLayer(canvas, 0) { LayerName = "Fx", Duration = 1000 };
            for (int run = 0; run < 2; run++)
            {
                // From the second pass on, the Fx shape is hidden from the run before, so
                // visibility at 500 ms shows that Start showed the shapes again.
                hide.Start(null, null, new Grapher(96, 96), null);
                hide.AnimateAt(TimeSpan.FromMilliseconds(500), null);
                Assert.True(((IMediaShape)fx.LoadShape(oid)).Visible);
                hide.AnimateAt(TimeSpan.FromMilliseconds(2000), null);
                // Both times are past the end; only after them must the shape be hidden.
                hide.AnimateAt(TimeSpan.FromMilliseconds(2040), null);
                Assert.False(((IMediaShape)fx.LoadShape(oid)).Visible);
            }
        }

        [Fact]
        public void DeletingTwoSelectedEventsOfOneShapeRemovesThoseTwo()
        {
            List<EventBase> events = new List<EventBase>();
            // Three moves with delays 0, 1000 and 2000 ms. The layer is null because the events
            // are never run, only removed from the list.
            for (int i = 0; i < 3; i++) events.Add(new EventMove(null, 0) { Delay = i * 1000 });
            EventBase kept = events[1];
            DrawTracksSelection selection = new DrawTracksSelection();
            // Picks the events at indices 0 and 2 of the shared list, leaving the middle one.
            selection.Add(new DrawTrack(events, 0, 0));
            selection.Add(new DrawTrack(events, 2, 0));
            selection.DeleteSelection();
            // The check compares by reference against the middle event: after both removals the
            // list must hold it alone.
            Assert.Equal(new[] { kept }, events);
        }

        [Fact]
        public void AnimatorCanvasSavesAndOpensItsShapesAndTree()
        {
            // The animator carries its own drawing, whose first layer is the Canvas layer that the
            // reload below finds by name.
            MediaAnimatorShape animator = new MediaAnimatorShape(new PointReal(0, 0), new PointReal(480, 360));
            Layer canvas = animator.Cad.Layers[0];
            // The last point repeats the first to close the triangle; its extent is 0..50 by
            // 0..40, as the bounds check expects.
            MediaPolygonShape poly = new MediaPolygonShape(new[] { new PointReal(0, 0), new PointReal(50, 0), new PointReal(0, 40), new PointReal(0, 0) });
            // Alpha 128 comes back as a fill opacity of 128 / 255 ≈ 0.502, which rounds to 0.5 at
            // two decimals.
            poly.FillColor = Color.FromArgb(128, Color.Red);
            poly.Visible = false;
            poly.TextShape.Text = "caption";
            // Bounds are refreshed after the text change and before the shape is added, so the
            // layer indexes the final bounds.
            poly.UpdateBounds();
            int oid = canvas.AddShape(poly);
            canvas.AddShape(new MediaEllipseShape(new PointReal(300, 300), new PointReal(320, 310)));

            MemoryStream stream = new MemoryStream();
            animator.SaveToStream(new BinaryWriter(stream));
            // The stream is rewound so the reader starts at the first byte written.
            stream.Position = 0;
            MediaAnimatorShape copy = new MediaAnimatorShape();
            copy.LoadFromStream(new BinaryReader(stream));

            Layer back = copy.Cad.Layers["Canvas"];
            MediaPolygonShape shape = Assert.IsType<MediaPolygonShape>(back.LoadShape(oid));
            Assert.Equal(new RectReal(0, 0, 50, 40), shape.Bounds);
            Assert.False(shape.Visible);
            Assert.Equal(0.5f, shape.FillOpacity, 2);
            Assert.Equal("caption", shape.TextShape.Text);
            IShapeEnumerator found = back.GetEnumerator();
            // The filter rectangle lies inside the triangle, e.g. (10, 10) gives 10/50 + 10/40 =
            // 0.45 < 1. The ellipse at 300..320 is far away, so only the polygon's oid may come
            // back, showing the spatial lookup survived the reload.
            found.SetGraphicFilter(new RectReal(5, 5, 10, 10));
            List<int> oids = new List<int>();
            while (found.MoveNext()) oids.Add(found.Oid);
            Assert.Equal(new[] { oid }, oids);

            // Drawn with the caller's region, the canvas content stays inside the shape rectangle.
            MediaAnimatorShape small = new MediaAnimatorShape(new PointReal(20, 20), new PointReal(60, 60)) { MovieWidth = 40, MovieHeight = 40 };
            MediaEllipseShape big = new MediaEllipseShape(new PointReal(-40, -40), new PointReal(80, 80));
            big.BrushStyle.Style = FillStyle.Solid;
            big.FillColor = Color.Blue;
            big.UpdateBounds();
            small.Cad.Layers[0].AddShape(big);
            using (Bitmap bmp = new Bitmap(100, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Region all = new Region(new Rectangle(0, 0, 100, 100)))
            {
                g.Clear(Color.White);
                Grapher grapher = Square(100);
                Bitmap none = null;
                small.Draw(grapher, ref none, g, grapher.CurrentParams.VisualWindow, all, ShapeDrawMode.Normal);
                // Pixel (40, 40) lies inside the 20..60 rectangle and the ellipse, so it is
                // filled. Pixel (10, 10) lies outside the rectangle, so only the clip to it keeps
                // that pixel white.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(40, 40).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(10, 10).ToArgb());
            }
        }

        [Fact]
        public void RotatedOutlinedEllipseLeavesTheGraphicsUnturnedForAFourPointStar()
        {
            MediaEllipseShape ellipse = new MediaEllipseShape(new PointReal(80, 80), new PointReal(95, 95));
            // The outline effect together with a turn is the case that touches the Graphics
            // transform while drawing.
            ellipse.OutlineEffect = OutlineEffect.SingleOutline;
            ellipse.RotateAngle = 0.5;
            MediaFourPointStarShape star = new MediaFourPointStarShape(new PointReal(0, 0), new PointReal(100, 100));
            star.BrushStyle.Style = FillStyle.Solid;
            star.FillColor = Color.Blue;
            using (Bitmap bmp = new Bitmap(100, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                Grapher grapher = Square(100);
                Bitmap none = null;
                ellipse.Draw(grapher, ref none, g, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Normal);
                // Draw must hand the Graphics back unturned; otherwise the star drawn next on the
                // same Graphics would come out turned.
                Assert.True(g.Transform.IsIdentity);
                star.Draw(grapher, ref none, g, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Normal);
                // The star's points reach the middle of each side; the corners stay empty.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(50, 15).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(10, 50).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(15, 15).ToArgb());
            }

            // A callout is its body joined to its tail: with the default tail, whose tip lies
            // below the body, both the body and the tip are filled.
            MediaRoundRectCalloutShape callout = new MediaRoundRectCalloutShape(new PointReal(50, 100), new PointReal(150, 150));
            callout.BrushStyle.Style = FillStyle.Solid;
            callout.FillColor = Color.Blue;
            using (Bitmap bmp = new Bitmap(200, 200))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                Grapher grapher = Square(200);
                Bitmap none = null;
                callout.Draw(grapher, ref none, g, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Normal);
                Point body = grapher.RealToPoint(new PointReal(120, 130));
                Point tip = grapher.RealToPoint(new PointReal(80, 96));
                // (80, 96) is on the tail just under the body, while (60, 96) at the same height
                // lies beside the tail, so only the tail can fill the first point.
                Point beside = grapher.RealToPoint(new PointReal(60, 96));
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(body.X, body.Y).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(tip.X, tip.Y).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(beside.X, beside.Y).ToArgb());

                // The same while it is being moved, drawn through its transform.
                g.Clear(Color.White);
                // A 10-unit shift moves every sampled point by +10 in x. RubberPen mode draws
                // differently from Normal, so only "not white" is checked.
                callout.TransformMatrix = Globals.Translate2D(10, 0);
                callout.Draw(grapher, ref none, g, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.RubberPen);
                body = grapher.RealToPoint(new PointReal(130, 130));
                tip = grapher.RealToPoint(new PointReal(90, 96));
                Assert.NotEqual(Color.White.ToArgb(), bmp.GetPixel(body.X, body.Y).ToArgb());
                Assert.NotEqual(Color.White.ToArgb(), bmp.GetPixel(tip.X, tip.Y).ToArgb());

                // A turned callout keeps its body about its own centre.
                g.Clear(Color.White);
                callout.TransformMatrix = null;
                callout.RotateAngle = 0.3;
                // The transform is cleared first so the turn is the only change; bounds are
                // refreshed for the new angle before drawing.
                callout.UpdateBounds();
                callout.Draw(grapher, ref none, g, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Normal);
                // (100, 125) is the body's centre, which stays filled under any turn about that
                // centre. The corner pixel (5, 5) is far from the shape either way.
                body = grapher.RealToPoint(new PointReal(100, 125));
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(body.X, body.Y).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(5, 5).ToArgb());
            }
        }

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
            // The reader must stop exactly at the end of what was written, neither short of it nor
            // past it.
            Assert.Equal(stream.Length, stream.Position);
            Assert.False(back.Visible);
            Assert.Equal(OutlineEffect.SingleOutline, back.OutlineEffect);
            Assert.True(back.DropShadow.Visible);
            Assert.Equal("caption", back.TextShape.Text);
            Assert.Equal(Color.Blue.ToArgb(), back.FillColor.ToArgb());

            // The outline and caption are removed so the pixel checks see only the fill.
            back.OutlineEffect = OutlineEffect.None;
            back.TextShape.Text = string.Empty;
            using (Bitmap bmp = new Bitmap(100, 100))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                Grapher grapher = Square(100);
                Bitmap none = null;
                back.Draw(grapher, ref none, g, grapher.CurrentParams.VisualWindow, null, ShapeDrawMode.Normal);
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(50, 50).ToArgb());
                // (14, 14) is inside the bounding box but outside the circle: its distance from
                // the centre (50, 50) is 36 × √2 ≈ 50.9, more than the radius of 40, so it stays
                // white.
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(14, 14).ToArgb());
            }
        }
    }
}
