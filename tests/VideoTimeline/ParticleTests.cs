/*
 * Builds small in-memory timeline projects that use particle events (fountain, fireworks, spark),
 * renders them, and checks the results by counting pixels. It also round-trips nested particle
 * settings through a stream. Each project is a 200x200 TracksSource whose animator item holds
 * hidden guide shapes and a hidden particle shape on its first layer. The first test renders whole
 * frames through the source. The others drive events directly by calling Start, then AnimateAt, on
 * a bitmap. Two shared counters read the pixels back: one counts strongly red pixels, the other
 * counts non-white pixels.
 */
using System;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.EventsDef;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.TrackItems;
using VideoTimeline.MediaDraw.CustomParticles;
using Xunit;

namespace Marketing.Tests.VideoTimeline
{
    public class ParticleTests : IClassFixture<MediaShapesFixture>
    {
        // A project whose animator item (0 to 4 s) holds a red particle shape with a fountain event
        // from 1 s to 3 s, spouting from the "spout" guide and dying outside the "zone" guide.
        private static TracksSource FountainProject()
        {
            TracksSource source = new TracksSource();
            new MemSourceStorage(source).New();
            source.Width = 200; source.Height = 200;
            AnimatorTrackItem item = new AnimatorTrackItem { TrackStart = TimeSpan.Zero, TrackEnd = TimeSpan.FromSeconds(4) };
            Layer canvas = item.Cad.Layers[0];
            BaseShape zone = new MediaRoundRectangleShape(new PointReal(0, 0), new PointReal(200, 200)) { Name = "zone", Visible = false };
            BaseShape spout = new MediaEllipseShape(new PointReal(98, 48), new PointReal(102, 52)) { Name = "spout", Visible = false };
            // The drop stays invisible, so the shape itself never paints. The zero red pixels
            // asserted at 0.9 s show that any red comes only from the particles.
            MediaEllipseShape drop = new MediaEllipseShape(new PointReal(0, 0), new PointReal(10, 10)) { Visible = false };
            drop.BrushStyle.Style = FillStyle.Solid;
            drop.FillColor = Color.Red;
            foreach (BaseShape s in new[] { zone, spout, drop }) s.UpdateBounds(null);
            canvas.AddShape(zone);
            canvas.AddShape(spout);
            // The fountain is not attached directly. It is serialized and handed to the drop
            // through a column at the AddShape call below.
            EventParticleFountain fountain = new EventParticleFountain(canvas, 0)
            { Delay = 1000, Duration = 2000, DeathZoneAreaGuide = "Canvas.zone", EmitterAreaGuide = "Canvas.spout" };
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // The stream layout is an event count (1), then each event's index, then that event's
            // own saved data.
            w.Write(1);
            w.Write(fountain.EventIndex);
            fountain.SaveToStream(w);
            DBColumnCollection columns = new DBColumnCollection();
            // The "Events" column carries the serialized bytes as a byte array, which is how the
            // drop shape receives its fountain.
            columns.Add("Events", typeof(byte[]), 0).Value = ms.ToArray();
            canvas.AddShape(drop, columns);
            source.Tracks[0].AddTrackItem(item);
            return source;
        }

        /// <summary>
        /// Renders the frame at the given time and counts pixels with red above 200 and green below
        /// 60. Only rows from fromRow to the bottom are scanned: fromRow 160 on this 200-pixel
        /// frame checks the last 40 rows.
        /// </summary>
        private static int RedPixels(TracksSource source, double seconds, int fromRow = 0)
        {
            // The rendered image is cast to Bitmap and disposed after counting.
            using (Bitmap frame = (Bitmap)source.GetImageAtSampleTime(TimeSpan.FromSeconds(seconds), false))
            {
                int n = 0;
                for (int x = 0; x < frame.Width; x++)
                    for (int y = fromRow; y < frame.Height; y++)
                    {
                        Color c = frame.GetPixel(x, y);
                        if (c.R > 200 && c.G < 60) n++;
                    }
                return n;
            }
        }

        // A grapher drawing the whole frame of the project, pixel for unit.
        private static Grapher FrameGrapher(TracksSource source)
        {
            Grapher grapher = new Grapher(96, 96);
            grapher.SetViewPort(new Size(source.Width, source.Height));
            grapher.SetWindow(0, source.Width, 0, source.Height);
            return grapher;
        }

        /// <summary>
        /// Counts every pixel whose ARGB differs from opaque white. Callers clear to white first;
        /// otherwise untouched pixels of a new bitmap would also count as lit.
        /// </summary>
        private static int LitPixels(Bitmap bmp)
        {
            int lit = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (bmp.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) lit++;
            return lit;
        }

        [Fact]
        public void ParticleEventAtTimeIsRepeatableAndRenders()
        {
            TracksSource source = FountainProject();
            // At 0.9 s the event's 1000 ms delay has not yet passed, so no red may show.
            Assert.Equal(0, RedPixels(source, 0.9));
            int drawn = RedPixels(source, 1.5);
            Assert.True(drawn > 100, drawn.ToString());
            // Launched upward from the spout (150 px down the frame), none fallen below it yet.
            Assert.Equal(0, RedPixels(source, 1.5, 160));
            // Rendering the same moment a second time must give the identical count, so drawing at
            // a time does not depend on earlier renders.
            Assert.Equal(drawn, RedPixels(source, 1.5));
        }

        [Fact]
        public void FireworksBurstAgainWhenPlaybackRestarts()
        {
            TracksSource source = new TracksSource();
            new MemSourceStorage(source).New();
            source.Width = 200; source.Height = 200;
            AnimatorTrackItem item = new AnimatorTrackItem();
            Layer canvas = item.Cad.Layers[0];
            BaseShape zone = new MediaRoundRectangleShape(new PointReal(50, 50), new PointReal(150, 150)) { Name = "zone", Visible = false };
            MediaEllipseShape spark = new MediaEllipseShape(new PointReal(0, 0), new PointReal(10, 10)) { Visible = false };
            spark.BrushStyle.Style = FillStyle.Solid;
            foreach (BaseShape s in new[] { zone, spark }) { s.UpdateBounds(null); canvas.AddShape(s); }
            // The 20000 ms duration keeps the event active through both runs below. The guide name
            // lacks its final letter, so it matches no shape.
            EventParticleFireworks fireworks = new EventParticleFireworks(canvas, 1) { Delay = 0, Duration = 20000, ZoneAreaGuide = "Canvas.zon" };
            Grapher grapher = FrameGrapher(source);
            // PlayingSequentially is a static shared by all tests, so its old value is saved here
            // and restored in the finally block.
            bool sequential = TimelineGlobals.PlayingSequentially;
            TimelineGlobals.PlayingSequentially = true;
            try
            {
                using (Bitmap bmp = new Bitmap(source.Width, source.Height))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // A guide name not found fails the start; once it is put right the runs below work.
                    fireworks.Start(source, item, grapher, bmp);
                    // The bad guide is reported by AnimateAt, not by Start.
                    Assert.Throws<ArgumentException>(() => fireworks.AnimateAt(TimeSpan.Zero, g));
                    fireworks.ZoneAreaGuide = "Canvas.zone";
                    // A first run to 8 s, then a second from the start: once the first run's sparks
                    // have died, new bursts must still be lit.
                    foreach (int end in new[] { 8000, 6000 })
                    {
                        // Start is called again for each run, resetting the event before it
                        // replays from 0 ms.
                        fireworks.Start(source, item, grapher, bmp);
                        // With 40 ms steps, the first run draws 201 frames (0 to 8000) and the
                        // second draws 151 (0 to 6000).
                        for (int ms = 0; ms <= end; ms += 40)
                        {
                            // Clearing before every frame means LitPixels below sees only the last
                            // frame drawn, at 6000 ms of the second run.
                            g.Clear(Color.White);
                            fireworks.AnimateAt(TimeSpan.FromMilliseconds(ms), g);
                        }
                    }
                    int lit = LitPixels(bmp);
                    Assert.True(lit > 0, lit.ToString());
                }
            }
            finally
            {
                TimelineGlobals.PlayingSequentially = sequential;
            }
        }

        [Fact]
        public void ParticleEventsSetUpOnceTheirGuideIsDrawn()
        {
            TracksSource source = new TracksSource();
            new MemSourceStorage(source).New();
            source.Width = 200; source.Height = 200;
            AnimatorTrackItem item = new AnimatorTrackItem();
            Layer canvas = item.Cad.Layers[0];
            MediaEllipseShape drop = new MediaEllipseShape(new PointReal(0, 0), new PointReal(10, 10)) { Visible = false };
            drop.BrushStyle.Style = FillStyle.Solid;
            drop.UpdateBounds(null);
            // The id returned by AddShape ties both events to the drop shape.
            int oid = canvas.AddShape(drop);
            // Both events name guides ("zone", "path") that are not on the canvas yet.
            EventBase[] events = { new EventParticleFountain(canvas, oid) { Duration = 2000, DeathZoneAreaGuide = "Canvas.zone", EmitterAreaGuide = "Canvas.zone" },
                new EventParticleSpark(canvas, oid) { Duration = 2000, AnimationPath = "Canvas.path" } };
            Grapher grapher = FrameGrapher(source);
            using (Bitmap bmp = new Bitmap(source.Width, source.Height))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Played before their guide is drawn, the events fail; once it is there they set up and draw.
                foreach (EventBase ev in events) { ev.Start(source, item, grapher, bmp); Assert.Throws<ArgumentException>(() => ev.AnimateAt(TimeSpan.Zero, g)); }
                BaseShape zone = new MediaRoundRectangleShape(new PointReal(0, 0), new PointReal(200, 200)) { Name = "zone", Visible = false };
                // A horizontal path across the middle of the frame, from x 20 to x 180 at y 100.
                BaseShape path = new MediaPolylineGuideShape(new[] { new PointReal(20, 100), new PointReal(180, 100) }) { Name = "path" };
                foreach (BaseShape s in new[] { zone, path }) { s.UpdateBounds(null); canvas.AddShape(s); }
                foreach (EventBase ev in events)
                {
                    g.Clear(Color.White);
                    // Start is repeated now that the guides exist, so each event picks them up.
                    ev.Start(source, item, grapher, bmp);
                    // 1000 ms lies inside each event's 2000 ms duration, so particles should be
                    // drawn.
                    ev.AnimateAt(TimeSpan.FromMilliseconds(1000), g);
                    int lit = LitPixels(bmp);
                    // The event's caption is the failure message, naming which event drew nothing.
                    Assert.True(lit > 0, ev.Caption);
                }
            }
        }

        [Fact]
        public void ParticleSettingsRoundTripThroughTheirStream()
        {
            MultiZoneInfo multi = new MultiZoneInfo();
            multi.Zones.Add(new DiscZoneInfo { OuterRadius = 5, AreaGuide = "guide" });
            multi.Zones.Add(new LineZoneInfo { Point1 = new PointReal(1, 2), Point2 = new PointReal(3, 4) });
            // The nesting under test: a zoned action whose zone is a multi zone holding a disc and
            // a line, paired with a target-velocity action.
            ZonedActionInfo zoned = new ZonedActionInfo { Zone = multi, Action = new TargetVelocityInfo { VelocityX = 7, Rate = 2 } };

            MemoryStream ms = new MemoryStream();
            InfoIO.Write(new BinaryWriter(ms), zoned);
            // Rewinds the stream so the reader starts at the first byte written.
            ms.Position = 0;
            ZonedActionInfo back = (ZonedActionInfo)InfoIO.ReadAction(new BinaryReader(ms));

            // The reader must stop exactly at the end of what was written, with nothing skipped
            // and nothing left over.
            Assert.Equal(ms.Length, ms.Position);
            MultiZoneInfo m = (MultiZoneInfo)back.Zone;
            Assert.Equal("guide", ((DiscZoneInfo)m.Zones[0]).AreaGuide);
            // Point2 was written as (3, 4), so its Y must read back as 4.
            Assert.Equal(4, ((LineZoneInfo)m.Zones[1]).Point2.Y);
            Assert.Equal(7f, ((TargetVelocityInfo)back.Action).VelocityX);
        }
    }
}
