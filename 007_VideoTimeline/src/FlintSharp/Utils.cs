using System;
using System.Drawing;

namespace VideoTimeline.FlintSharp
{
    /// <summary>
    /// State shared by the particle system: screen size, running time, the pointer and the random source.
    /// </summary>
    public static class Utils
    {
        public static SizeF ScreenSize;
        public static float RunningTime;
        public static PointF MousePos;
        public static Random Random = new Random();

        /// <summary>
        /// Blends two ARGB colours channel by channel: ratio 1 gives color1, 0 gives color2.
        /// </summary>
        public static uint InterpolateColors(uint color1, uint color2, float ratio)
        {
            float inv = 1 - ratio;
            uint result = 0;
            for (int shift = 0; shift < 32; shift += 8)
            {
                uint c = (uint)Math.Round(((color1 >> shift) & 0xFF) * ratio + ((color2 >> shift) & 0xFF) * inv);
                result |= (c & 0xFF) << shift;
            }
            return result;
        }

        /// <summary>A random whole number from min to max, both included.</summary>
        public static int RandomInt(int min, int max)
        {
            return Random.Next(min, max + 1);
        }

        /// <summary>A random value between min and max.</summary>
        internal static float Between(float min, float max)
        {
            return min + (float)Random.NextDouble() * (max - min);
        }
    }
}

namespace VideoTimeline.FlintSharp.Renderers
{
}
