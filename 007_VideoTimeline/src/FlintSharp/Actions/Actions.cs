using System;
using System.Drawing;
using VideoTimeline.FlintSharp.Easing;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;

namespace VideoTimeline.FlintSharp.Actions
{
    /// <summary>
    /// Acts on every particle each frame; higher Priority runs first. FrameUpdate runs once per
    /// frame before the particles are updated.
    /// </summary>
    public abstract class ParticleAction
    {
        public int Priority;
        public virtual void FrameUpdate(Emitter emitter, float elapsedTime) { }
        public abstract void Update(Emitter emitter, Particle particle, float elapsedTime);
    }

    /// <summary>Adds a constant acceleration (pixels per second squared).</summary>
    public class Accelerate : ParticleAction
    {
        private float _X, _Y;
        public Accelerate(float accelerationX, float accelerationY) { _X = accelerationX; _Y = accelerationY; }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            particle.VelocityX += _X * elapsedTime;
            particle.VelocityY += _Y * elapsedTime;
        }
    }

    /// <summary>
    /// Ages the particle: energy falls from 1 to 0 over its lifetime along the easing curve, and
    /// the particle dies when its age passes the lifetime. A particle without lifetime never ages.
    /// </summary>
    public class Age : ParticleAction
    {
        private EaseCategory _Category;
        private EaseType _Type;

        public Age() : this(EaseCategory.Linear, EaseType.None) { }
        public Age(EaseCategory category, EaseType type) { _Category = category; _Type = type; Priority = -10; }

        private double EaseIn(double t)
        {
            switch (_Category)
            {
                case EaseCategory.Quadratic: return t * t;
                case EaseCategory.Cubic: return t * t * t;
                case EaseCategory.Quartic: return t * t * t * t;
                case EaseCategory.Quintic: return t * t * t * t * t;
                case EaseCategory.Sine: return 1 - Math.Cos(t * Math.PI / 2);
                case EaseCategory.Exponential: return t == 0 ? 0 : Math.Pow(2, 10 * (t - 1));
                case EaseCategory.Circular: return 1 - Math.Sqrt(1 - t * t);
                case EaseCategory.Back: return t * t * (2.70158 * t - 1.70158);
                default: return t;
            }
        }

        /// <summary>Progress 0..1 of a life fraction t along the curve.</summary>
        public double Ease(double t)
        {
            switch (_Type)
            {
                case EaseType.Out: return 1 - EaseIn(1 - t);
                case EaseType.InOut: return t < 0.5 ? EaseIn(2 * t) / 2 : 1 - EaseIn(2 - 2 * t) / 2;
                default: return EaseIn(t);
            }
        }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            if (particle.Lifetime <= 0)
                return;
            particle.Age += elapsedTime;
            if (particle.Age >= particle.Lifetime)
            {
                particle.Energy = 0;
                particle.IsDead = true;
                return;
            }
            particle.Energy = (float)(1 - Ease(particle.Age / particle.Lifetime));
        }
    }

    /// <summary>Cycles the particle's hue with the running time; brightness goes from the start intensity (energy 1) to the end one (energy 0).</summary>
    public class ColorRotate : ParticleAction
    {
        private float _IntensityStart, _IntensityEnd;
        public ColorRotate(float intensityStart, float intensityEnd) { _IntensityStart = intensityStart; _IntensityEnd = intensityEnd; }

        /// <summary>An opaque colour of the given hue (degrees) and intensity (0..255).</summary>
        public static uint HueColor(float hue, float intensity)
        {
            double h = ((hue % 360) + 360) % 360 / 60.0;
            double x = 1 - Math.Abs(h % 2 - 1);
            double r, g, b;
            if (h < 1) { r = 1; g = x; b = 0; } else if (h < 2) { r = x; g = 1; b = 0; } else if (h < 3) { r = 0; g = 1; b = x; }
            else if (h < 4) { r = 0; g = x; b = 1; } else if (h < 5) { r = x; g = 0; b = 1; } else { r = 1; g = 0; b = x; }
            float k = Math.Max(0, Math.Min(255, intensity));
            return 0xFF000000 | ((uint)(r * k) << 16) | ((uint)(g * k) << 8) | (uint)(b * k);
        }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            float intensity = _IntensityEnd + (_IntensityStart - _IntensityEnd) * particle.Energy;
            particle.Color = HueColor(Utils.RunningTime * 120f + particle.GetHashCode() % 360, intensity);
        }
    }

    /// <summary>Kills particles that leave the screen (Utils.ScreenSize) by more than the padding.</summary>
    public class DeathOffScreen : ParticleAction
    {
        private float _Padding;
        public DeathOffScreen() : this(10) { }
        public DeathOffScreen(float padding) { _Padding = padding; }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            if (particle.X < -_Padding || particle.Y < -_Padding || particle.X > Utils.ScreenSize.Width + _Padding || particle.Y > Utils.ScreenSize.Height + _Padding)
                particle.IsDead = true;
        }
    }

    /// <summary>Kills particles inside the zone, or outside it when invertZone is true.</summary>
    public class DeathZone : ParticleAction
    {
        private IZone _Zone;
        private bool _InvertZone;
        public DeathZone(IZone zone, bool invertZone) { _Zone = zone; _InvertZone = invertZone; }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            if (_Zone.Contains(particle.X, particle.Y) != _InvertZone)
                particle.IsDead = true;
        }
    }

    /// <summary>
    /// A shock wave from (x, y) whose front moves out at expansionRate pixels per second since the
    /// emitter started; particles the front passes are pushed away with a force that falls with distance.
    /// </summary>
    public class Explosion : ParticleAction
    {
        private float _Power, _X, _Y, _ExpansionRate, _Depth = 10, _Epsilon = 1;
        public Explosion(float power, float x, float y, float expansionRate) { _Power = power * 100000f; _X = x; _Y = y; _ExpansionRate = expansionRate; }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            float dx = particle.X - _X, dy = particle.Y - _Y;
            float dSq = dx * dx + dy * dy;
            if (dSq == 0) { dx = 0.01f; dSq = dx * dx; }
            float d = (float)Math.Sqrt(dSq);
            float radius = _ExpansionRate * emitter.Time;
            if (d < radius - _Depth || d > radius + _Depth)
                return;
            if (dSq < _Epsilon * _Epsilon) dSq = _Epsilon * _Epsilon;
            float k = _Power * elapsedTime / (particle.Mass * dSq * d);
            particle.VelocityX += dx * k;
            particle.VelocityY += dy * k;
        }
    }

    /// <summary>Moves the particle by its velocity.</summary>
    public class Move : ParticleAction
    {
        public Move() { Priority = -10; }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            particle.X += particle.VelocityX * elapsedTime;
            particle.Y += particle.VelocityY * elapsedTime;
        }
    }

    /// <summary>Random changes of velocity, up to driftX and driftY per second.</summary>
    public class RandomDrift : ParticleAction
    {
        private float _DriftX, _DriftY;
        public RandomDrift(float driftX, float driftY) { _DriftX = driftX * 2; _DriftY = driftY * 2; }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            particle.VelocityX += ((float)Utils.Random.NextDouble() - 0.5f) * _DriftX * elapsedTime;
            particle.VelocityY += ((float)Utils.Random.NextDouble() - 0.5f) * _DriftY * elapsedTime;
        }
    }

    /// <summary>Turns the particle by its angular velocity.</summary>
    public class Rotate : ParticleAction
    {
        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            particle.Rotation += particle.AngVelocity * elapsedTime;
        }
    }

    /// <summary>Points the particle along its velocity.</summary>
    public class RotateToDirection : ParticleAction
    {
        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            if (particle.VelocityX != 0 || particle.VelocityY != 0)
                particle.Rotation = (float)Math.Atan2(particle.VelocityY, particle.VelocityX);
        }
    }

    /// <summary>Eases the velocity toward a target; rate is the fraction of the gap closed per second.</summary>
    public class TargetVelocity : ParticleAction
    {
        public float VelocityX, VelocityY, Rate;
        public TargetVelocity(float velocityX, float velocityY, float rate) { VelocityX = velocityX; VelocityY = velocityY; Rate = rate; }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            float k = Math.Min(1f, Rate * elapsedTime);
            particle.VelocityX += (VelocityX - particle.VelocityX) * k;
            particle.VelocityY += (VelocityY - particle.VelocityY) * k;
        }
    }
}
