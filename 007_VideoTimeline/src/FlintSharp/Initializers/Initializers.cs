using System;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;

namespace VideoTimeline.FlintSharp.Initializers
{
    /// <summary>Sets up a new particle; higher Priority runs first.</summary>
    public abstract class Initializer
    {
        public int Priority;
        public abstract void Initialize(Emitter emitter, Particle particle);
    }

    /// <summary>A colour between the two ARGB colours, picked at random.</summary>
    public class ColorInit : Initializer
    {
        private uint _Min, _Max;
        public ColorInit(uint color1, uint color2) { _Min = color1; _Max = color2; }

        public override void Initialize(Emitter emitter, Particle particle)
        {
            particle.Color = _Min == _Max ? _Min : Utils.InterpolateColors(_Min, _Max, (float)Utils.Random.NextDouble());
        }
    }

    /// <summary>An opaque colour of random hue whose brightness lies between the two intensities (0..255).</summary>
    public class ColorRotateInit : Initializer
    {
        private float _IntensityMin, _IntensityMax;
        public ColorRotateInit(float intensityMin, float intensityMax) { _IntensityMin = intensityMin; _IntensityMax = intensityMax; }

        public override void Initialize(Emitter emitter, Particle particle)
        {
            particle.Color = Actions.ColorRotate.HueColor((float)Utils.Random.NextDouble() * 360f, Utils.Between(_IntensityMin, _IntensityMax));
        }
    }

    /// <summary>Places the particle at a random point of the zone, relative to the emitter.</summary>
    public class Position : Initializer
    {
        private IZone _Zone;
        public Position(IZone zone) { _Zone = zone; }

        public override void Initialize(Emitter emitter, Particle particle)
        {
            System.Drawing.PointF loc = _Zone.GetLocation();
            particle.X += loc.X;
            particle.Y += loc.Y;
        }
    }

    /// <summary>Takes the velocity from a random point of the zone (pixels per second).</summary>
    public class Velocity : Initializer
    {
        private IZone _Zone;
        public Velocity(IZone zone) { _Zone = zone; }

        public override void Initialize(Emitter emitter, Particle particle)
        {
            System.Drawing.PointF v = _Zone.GetLocation();
            double cos = Math.Cos(emitter.Rotation), sin = Math.Sin(emitter.Rotation);
            particle.VelocityX = (float)(v.X * cos - v.Y * sin);
            particle.VelocityY = (float)(v.X * sin + v.Y * cos);
        }
    }

    /// <summary>A lifetime in seconds between min and max.</summary>
    public class Lifetime : Initializer
    {
        private float _Min, _Max;
        public Lifetime(float lifetime) : this(lifetime, lifetime) { }
        public Lifetime(float min, float max) { _Min = min; _Max = max; }

        public override void Initialize(Emitter emitter, Particle particle)
        {
            particle.Lifetime = Utils.Between(_Min, _Max);
        }
    }

    /// <summary>An angular velocity (radians per second) between min and max.</summary>
    public class RotateVelocity : Initializer
    {
        private float _Min, _Max;
        public RotateVelocity(float min, float max) { _Min = min; _Max = max; }

        public override void Initialize(Emitter emitter, Particle particle)
        {
            particle.AngVelocity = Utils.Between(_Min, _Max);
        }
    }

    /// <summary>A scale between min and max.</summary>
    public class ScaleInit : Initializer
    {
        private float _Min, _Max;
        public ScaleInit(float min, float max) { _Min = min; _Max = max; }

        public override void Initialize(Emitter emitter, Particle particle)
        {
            particle.Scale = Utils.Between(_Min, _Max);
        }
    }
}
