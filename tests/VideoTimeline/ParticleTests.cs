using System.Drawing;
using System.IO;
using System.Linq;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.FlintSharp;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.FlintSharp.Counters;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Initializers;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.MediaDraw.CustomParticles;
using Xunit;

namespace Marketing.Tests.VideoTimeline
{
    public class ParticleTests
    {
        // The fountain set-up of EventParticleFountain, run ahead to a time as the event does when seeking.
        private static Emitter Fountain()
        {
            Emitter e = new Emitter();
            e.Counter = new Steady(50f);
            e.AddInitializer(new ColorInit(0xFFFF0000, 0xFFFF0000));
            e.AddInitializer(new Position(new PointZone(new Point(0, 0))));
            e.AddInitializer(new Velocity(new DiscSectorZone(new Point(0, 0), 160f, 260f, -1.8849556f, -1.2566371f)));
            e.AddInitializer(new Lifetime(6));
            e.AddAction(new Move());
            e.AddAction(new Accelerate(0f, 150f));
            e.AddAction(new Age());
            e.AddAction(new DeathZone(new RectangleZone(0, 0, 200, 200), true));
            e.X = 100;
            e.Y = 150;
            e.Start();
            return e;
        }

        [Fact]
        public void ParticleEventAtTimeIsRepeatableAndRenders()
        {
            Emitter e = Fountain();
            e.RunAhead(0.5f, 25);
            float[] first = e.Particles.Select(p => p.Y).ToArray();
            e.RunAhead(0.5f, 25);
            Assert.Equal(first, e.Particles.Select(p => p.Y).ToArray());
            // 50 per second for half a second, all launched upward and none outside the death zone.
            Assert.InRange(e.Particles.Count, 22, 25);
            Assert.All(e.Particles, p => Assert.True(p.Y < 150 && p.X >= 0 && p.X <= 200 && p.Y >= 0));

            using (Bitmap bmp = new Bitmap(200, 200))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                Grapher grapher = new Grapher(96, 96);
                Particle p = e.Particles[0];
                p.Scale = 6;
                new Renderer().OnRenderFrame(grapher, g, RectReal.Default, e.Particles);
                Color c = bmp.GetPixel((int)p.X, (int)p.Y);
                Assert.True(c.R > 200 && c.G < 60, c.ToString());
            }

            // Past the lifetime every early particle has died of age or left the zone.
            e.RunAhead(8f, 25);
            Assert.All(e.Particles, p => Assert.True(p.Age < 6));
        }

        [Fact]
        public void ParticleSettingsRoundTripThroughTheirStream()
        {
            MultiZoneInfo multi = new MultiZoneInfo();
            multi.Zones.Add(new DiscZoneInfo { OuterRadius = 5, AreaGuide = "guide" });
            multi.Zones.Add(new LineZoneInfo { Point1 = new PointReal(1, 2), Point2 = new PointReal(3, 4) });
            ZonedActionInfo zoned = new ZonedActionInfo { Zone = multi, Action = new TargetVelocityInfo { VelocityX = 7, Rate = 2 } };

            MemoryStream ms = new MemoryStream();
            InfoIO.Write(new BinaryWriter(ms), zoned);
            ms.Position = 0;
            ZonedActionInfo back = (ZonedActionInfo)InfoIO.ReadAction(new BinaryReader(ms));

            Assert.Equal(ms.Length, ms.Position);
            MultiZoneInfo m = (MultiZoneInfo)back.Zone;
            Assert.Equal("guide", ((DiscZoneInfo)m.Zones[0]).AreaGuide);
            Assert.Equal(4, ((LineZoneInfo)m.Zones[1]).Point2.Y);
            Assert.Equal(7f, ((TargetVelocityInfo)back.Action).VelocityX);
        }
    }
}
