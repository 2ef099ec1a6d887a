using System;
using System.Drawing;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw
{
    public static class MediaDrawUtils
    {
        public static byte ClampToByte(int value)
        {
            return (byte)(value < 0 ? 0 : value > 255 ? 255 : value);
        }

        /// <summary>The text of a shape: the shape itself when it is a text shape, else its TextShape property when it has one.</summary>
        public static MediaTextExShape GetTextExShape(BaseShape shape)
        {
            if (shape is MediaTextExShape)
                return (MediaTextExShape)shape;
            System.Reflection.PropertyInfo p = shape == null ? null : shape.GetType().GetProperty("TextShape");
            return p == null ? null : p.GetValue(shape, null) as MediaTextExShape;
        }

        /// <summary>The colour at position (0..1) between from and to, channel by channel, alpha included.</summary>
        public static Color InterpolateColor(Color from, Color to, double position)
        {
            Func<int, int, int> mix = (a, b) => (int)Math.Round(a + (b - a) * position);
            return Color.FromArgb(mix(from.A, to.A), mix(from.R, to.R), mix(from.G, to.G), mix(from.B, to.B));
        }
    }
}
