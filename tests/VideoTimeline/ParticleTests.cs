using System;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline;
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
            // A 200 by 200 frame, the same size as the zone guide, so particles die only when they
            // leave the frame.
            source.Width = 200; source.Height = 200;
            AnimatorTrackItem item = new AnimatorTrackItem { TrackStart = TimeSpan.Zero, TrackEnd = TimeSpan.FromSeconds(4) };
            Layer canvas = item.Cad.Layers[0];
            // The guides are hidden, so particles are the only red pixels in a frame.
            BaseShape zone = new MediaRoundRectangleShape(new PointReal(0, 0), new PointReal(200, 200)) { Name = "zone", Visible = false };
            BaseShape spout = new MediaEllipseShape(new PointReal(98, 48), new PointReal(102, 52)) { Name = "spout", Visible = false };
            // The drop is hidden so the template itself draws nothing; a visible red drop would
            // put red pixels in the frame at 0.9 s.
            MediaEllipseShape drop = new MediaEllipseShape(new PointReal(0, 0), new PointReal(10, 10)) { Visible = false };
            drop.BrushStyle.Style = FillStyle.Solid;
            drop.FillColor = Color.Red;
            foreach (BaseShape s in new[] { zone, spout, drop }) s.UpdateBounds(null);
            canvas.AddShape(zone);
            canvas.AddShape(spout);
            EventParticleFountain fountain = new EventParticleFountain(canvas, 0)
            { Delay = 1000, Duration = 2000, DeathZoneAreaGuide = "Canvas.zone", EmitterAreaGuide = "Canvas.spout" };
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // The "Events" data holds an event count, then each event's EventIndex followed by its
            // own saved data.
            w.Write(1);
            w.Write(fountain.EventIndex);
            fountain.SaveToStream(w);
            DBColumnCollection columns = new DBColumnCollection();
            columns.Add("Events", typeof(byte[]), 0).Value = ms.ToArray();
            // The drop is added with the "Events" column, which is what ties the fountain event to
            // it.
            canvas.AddShape(drop, columns);
            source.Tracks[0].AddTrackItem(item);
            return source;
        }

        /// <summary>
        /// Counts strongly red pixels from fromRow down to the bottom of the frame.
        /// </summary>
        private static int RedPixels(TracksSource source, double seconds, int fromRow = 0)
        {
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

        [Fact]
        public void ParticleEventAtTimeIsRepeatableAndRenders()
        {
            TracksSource source = FountainProject();
            // 0.9 s is before the fountain's 1 s delay, so no particle exists yet.
            Assert.Equal(0, RedPixels(source, 0.9));
            int drawn = RedPixels(source, 1.5);
            Assert.True(drawn > 100, drawn.ToString());
            // Launched upward from the spout (150 px down the frame), none fallen below it yet.
            Assert.Equal(0, RedPixels(source, 1.5, 160));
            // A second render at the same time must match, so the particles at a time cannot
            // depend on frames drawn before.
            Assert.Equal(drawn, RedPixels(source, 1.5));
        }

        [Fact]
        public void ParticleSettingsRoundTripThroughTheirStream()
        {
            MultiZoneInfo multi = new MultiZoneInfo();
            multi.Zones.Add(new DiscZoneInfo { OuterRadius = 5, AreaGuide = "guide" });
            multi.Zones.Add(new LineZoneInfo { Point1 = new PointReal(1, 2), Point2 = new PointReal(3, 4) });
            // Nesting a multi-zone holding a disc and a line inside a zoned action checks that
            // every level is written and read back.
            ZonedActionInfo zoned = new ZonedActionInfo { Zone = multi, Action = new TargetVelocityInfo { VelocityX = 7, Rate = 2 } };

            MemoryStream ms = new MemoryStream();
            InfoIO.Write(new BinaryWriter(ms), zoned);
            ms.Position = 0;
            ZonedActionInfo back = (ZonedActionInfo)InfoIO.ReadAction(new BinaryReader(ms));

            // Reading must consume every byte that writing produced.
            Assert.Equal(ms.Length, ms.Position);
            MultiZoneInfo m = (MultiZoneInfo)back.Zone;
            Assert.Equal("guide", ((DiscZoneInfo)m.Zones[0]).AreaGuide);
            Assert.Equal(4, ((LineZoneInfo)m.Zones[1]).Point2.Y);
            Assert.Equal(7f, ((TargetVelocityInfo)back.Action).VelocityX);
        }
    }
}
