// Stand-in for AForge (IntRange, DoubleRange) and AForge.Imaging.Filters: the filters part 007 calls,
// written from its callers. Each filter works on a 32bpp ARGB copy of the source and returns a new Bitmap.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AForge
{
    public struct IntRange
    {
        public int Min, Max;
        public IntRange(int min, int max) { Min = min; Max = max; }
        public bool IsInside(int x) { return x >= Min && x <= Max; }
    }

    public struct DoubleRange
    {
        public double Min, Max;
        public DoubleRange(double min, double max) { Min = min; Max = max; }
        public bool IsInside(double x) { return x >= Min && x <= Max; }
    }
}

namespace AForge.Imaging
{
    public class Pixels
    {
        public int Width, Height;
        public byte[] Data; // B,G,R,A per pixel

        public static Pixels From(Bitmap image)
        {
            Bitmap copy = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(copy))
                g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            Pixels p = new Pixels { Width = image.Width, Height = image.Height, Data = new byte[image.Width * image.Height * 4] };
            BitmapData bd = copy.LockBits(new Rectangle(0, 0, p.Width, p.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < p.Height; y++)
                Marshal.Copy(bd.Scan0 + y * bd.Stride, p.Data, y * p.Width * 4, p.Width * 4);
            copy.UnlockBits(bd);
            copy.Dispose();
            return p;
        }

        public Bitmap ToBitmap()
        {
            Bitmap bmp = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < Height; y++)
                Marshal.Copy(Data, y * Width * 4, bd.Scan0 + y * bd.Stride, Width * 4);
            bmp.UnlockBits(bd);
            return bmp;
        }

        public int Index(int x, int y)
        {
            x = x < 0 ? 0 : (x >= Width ? Width - 1 : x);
            y = y < 0 ? 0 : (y >= Height ? Height - 1 : y);
            return (y * Width + x) * 4;
        }
    }

    public static class ColorSpace
    {
        public static void RgbToHsl(int r, int g, int b, out double h, out double s, out double l)
        {
            double rf = r / 255.0, gf = g / 255.0, bf = b / 255.0;
            double max = Math.Max(rf, Math.Max(gf, bf)), min = Math.Min(rf, Math.Min(gf, bf)), d = max - min;
            l = (max + min) / 2;
            if (d == 0) { h = 0; s = 0; return; }
            s = l <= 0.5 ? d / (max + min) : d / (2 - max - min);
            if (max == rf) h = 60 * (((gf - bf) / d) % 6);
            else if (max == gf) h = 60 * ((bf - rf) / d + 2);
            else h = 60 * ((rf - gf) / d + 4);
            if (h < 0) h += 360;
        }

        public static void HslToRgb(double h, double s, double l, out byte r, out byte g, out byte b)
        {
            double c = (1 - Math.Abs(2 * l - 1)) * s, x = c * (1 - Math.Abs((h / 60) % 2 - 1)), m = l - c / 2;
            double rf, gf, bf;
            if (h < 60) { rf = c; gf = x; bf = 0; } else if (h < 120) { rf = x; gf = c; bf = 0; }
            else if (h < 180) { rf = 0; gf = c; bf = x; } else if (h < 240) { rf = 0; gf = x; bf = c; }
            else if (h < 300) { rf = x; gf = 0; bf = c; } else { rf = c; gf = 0; bf = x; }
            r = ToByte((rf + m) * 255); g = ToByte((gf + m) * 255); b = ToByte((bf + m) * 255);
        }

        public static byte ToByte(double v) { return (byte)(v < 0 ? 0 : v > 255 ? 255 : Math.Round(v)); }
    }
}

namespace AForge.Imaging.Filters
{
    using AForge.Imaging;

    public interface IFilter
    {
        Bitmap Apply(Bitmap image);
    }

    public abstract class BaseFilter : IFilter
    {
        static readonly Dictionary<PixelFormat, PixelFormat> formats = new Dictionary<PixelFormat, PixelFormat>
        {
            { PixelFormat.Format8bppIndexed, PixelFormat.Format8bppIndexed },
            { PixelFormat.Format24bppRgb, PixelFormat.Format24bppRgb },
            { PixelFormat.Format32bppRgb, PixelFormat.Format32bppRgb },
            { PixelFormat.Format32bppArgb, PixelFormat.Format32bppArgb },
            { PixelFormat.Format32bppPArgb, PixelFormat.Format32bppPArgb },
        };

        /// <summary>
        /// Every filter shares this one identity table. In AForge, each filter declares its own
        /// translations; Grayscale, for example, maps colour formats to 8bpp indexed.
        /// </summary>
        public Dictionary<PixelFormat, PixelFormat> FormatTranslations { get { return formats; } }

        /// <summary>
        /// Any image is first copied to 32bpp ARGB, and the result is always a new 32bpp ARGB
        /// Bitmap. Real AForge filters instead throw UnsupportedImageFormatException for a pixel
        /// format missing from their FormatTranslations. For most filters, they also return the
        /// source's own format.
        /// </summary>
        public Bitmap Apply(Bitmap image)
        {
            Pixels src = Pixels.From(image);
            Pixels dst = new Pixels { Width = src.Width, Height = src.Height, Data = (byte[])src.Data.Clone() };
            Process(src, dst);
            return dst.ToBitmap();
        }

        protected abstract void Process(Pixels src, Pixels dst);
    }

    /// <summary>A filter that maps each pixel (B,G,R at i..i+2) on its own.</summary>
    public abstract class PointFilter : BaseFilter
    {
        protected override void Process(Pixels src, Pixels dst)
        {
            byte[] d = dst.Data;
            for (int i = 0; i < d.Length; i += 4)
                Pixel(ref d[i + 2], ref d[i + 1], ref d[i]);
        }

        protected abstract void Pixel(ref byte r, ref byte g, ref byte b);
    }

    public class Grayscale : PointFilter
    {
        public static class CommonAlgorithms
        {
            public static readonly Grayscale BT709 = new Grayscale(0.2125, 0.7154, 0.0721);
            public static readonly Grayscale RMY = new Grayscale(0.5, 0.419, 0.081);
        }

        readonly double cr, cg, cb;
        public Grayscale(double cr, double cg, double cb) { this.cr = cr; this.cg = cg; this.cb = cb; }

        /// <summary>
        /// The result is written back into all three channels of a 32bpp pixel. Real AForge
        /// Grayscale returns an 8bpp indexed grayscale image and rejects an image that is already
        /// 8bpp.
        /// </summary>
        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            r = g = b = ColorSpace.ToByte(cr * r + cg * g + cb * b);
        }
    }

    public class Sepia : PointFilter
    {
        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            // YIQ: keep Y, set I = 51, Q = 0
            double y = 0.299 * r + 0.587 * g + 0.114 * b, i = 51;
            r = ColorSpace.ToByte(y + 0.956 * i); g = ColorSpace.ToByte(y - 0.272 * i); b = ColorSpace.ToByte(y - 1.105 * i);
        }
    }

    public class Invert : PointFilter
    {
        protected override void Pixel(ref byte r, ref byte g, ref byte b) { r = (byte)(255 - r); g = (byte)(255 - g); b = (byte)(255 - b); }
    }

    public class RotateChannels : PointFilter
    {
        protected override void Pixel(ref byte r, ref byte g, ref byte b) { byte t = r; r = g; g = b; b = t; }
    }

    /// <summary>Keeps pixels whose channels are all inside the ranges; the rest become black.</summary>
    public class ColorFiltering : PointFilter
    {
        public IntRange Red, Green, Blue;
        public ColorFiltering(IntRange red, IntRange green, IntRange blue) { Red = red; Green = green; Blue = blue; }

        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            if (!(Red.IsInside(r) && Green.IsInside(g) && Blue.IsInside(b))) r = g = b = 0;
        }
    }

    public class HueModifier : PointFilter
    {
        public int Hue;
        public HueModifier(int hue) { Hue = hue; }

        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            double h, s, l;
            ColorSpace.RgbToHsl(r, g, b, out h, out s, out l);
            ColorSpace.HslToRgb(Hue % 360, s, l, out r, out g, out b);
        }
    }

    public class SaturationCorrection : PointFilter
    {
        public double AdjustValue;
        public SaturationCorrection(double adjustValue) { AdjustValue = adjustValue; }

        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            double h, s, l;
            ColorSpace.RgbToHsl(r, g, b, out h, out s, out l);
            s = Math.Max(0, Math.Min(1, s + AdjustValue));
            ColorSpace.HslToRgb(h, s, l, out r, out g, out b);
        }
    }

    public class BrightnessCorrection : PointFilter
    {
        public int AdjustValue;
        public BrightnessCorrection(int adjustValue) { AdjustValue = adjustValue; }

        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            r = ColorSpace.ToByte(r + AdjustValue); g = ColorSpace.ToByte(g + AdjustValue); b = ColorSpace.ToByte(b + AdjustValue);
        }
    }

    public class ContrastCorrection : PointFilter
    {
        public int Factor;
        public ContrastCorrection(int factor) { Factor = factor; }

        byte C(byte v)
        {
            double f = Factor >= 0 ? 1 + Factor / 127.0 : 1 + Factor / 128.0;
            return ColorSpace.ToByte((v - 128) * f + 128);
        }

        protected override void Pixel(ref byte r, ref byte g, ref byte b) { r = C(r); g = C(g); b = C(b); }
    }

    /// <summary>Keeps pixels inside the hue/saturation/luminance ranges (a hue range may wrap past 359); the rest become black.</summary>
    public class HSLFiltering : PointFilter
    {
        public IntRange Hue; public DoubleRange Saturation, Luminance;
        public HSLFiltering(IntRange hue, DoubleRange saturation, DoubleRange luminance) { Hue = hue; Saturation = saturation; Luminance = luminance; }

        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            double h, s, l;
            ColorSpace.RgbToHsl(r, g, b, out h, out s, out l);
            int hi = (int)h;
            bool hueIn = Hue.Min <= Hue.Max ? Hue.IsInside(hi) : (hi >= Hue.Min || hi <= Hue.Max);
            if (!(hueIn && Saturation.IsInside(s) && Luminance.IsInside(l))) r = g = b = 0;
        }
    }

    public abstract class YCbCrFilter : PointFilter
    {
        protected abstract void YCbCr(ref double y, ref double cb, ref double cr, ref bool black);

        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            double y = (0.2989 * r + 0.5866 * g + 0.1145 * b) / 255;
            double cb = (-0.1687 * r - 0.3313 * g + 0.5 * b) / 255;
            double cr = (0.5 * r - 0.4184 * g - 0.0816 * b) / 255;
            bool black = false;
            YCbCr(ref y, ref cb, ref cr, ref black);
            if (black) { r = g = b = 0; return; }
            r = ColorSpace.ToByte((y + 1.4022 * cr) * 255);
            g = ColorSpace.ToByte((y - 0.3456 * cb - 0.7145 * cr) * 255);
            b = ColorSpace.ToByte((y + 1.7710 * cb) * 255);
        }
    }

    /// <summary>Maps each of Y (0..1), Cb and Cr (-0.5..0.5) linearly from its In range to its Out range.</summary>
    public class YCbCrLinear : YCbCrFilter
    {
        public DoubleRange InY = new DoubleRange(0, 1), InCb = new DoubleRange(-0.5, 0.5), InCr = new DoubleRange(-0.5, 0.5);
        public DoubleRange OutY = new DoubleRange(0, 1), OutCb = new DoubleRange(-0.5, 0.5), OutCr = new DoubleRange(-0.5, 0.5);

        static double Map(double v, DoubleRange i, DoubleRange o)
        {
            if (v <= i.Min) return o.Min;
            if (v >= i.Max) return o.Max;
            return o.Min + (v - i.Min) * (o.Max - o.Min) / (i.Max - i.Min);
        }

        protected override void YCbCr(ref double y, ref double cb, ref double cr, ref bool black)
        {
            y = Map(y, InY, OutY); cb = Map(cb, InCb, OutCb); cr = Map(cr, InCr, OutCr);
        }
    }

    public class YCbCrFiltering : YCbCrFilter
    {
        public DoubleRange Y = new DoubleRange(0, 1), Cb = new DoubleRange(-0.5, 0.5), Cr = new DoubleRange(-0.5, 0.5);
        public YCbCrFiltering(DoubleRange y, DoubleRange cb, DoubleRange cr) { Y = y; Cb = cb; Cr = cr; }

        protected override void YCbCr(ref double y, ref double cb, ref double cr, ref bool black)
        {
            black = !(Y.IsInside(y) && Cb.IsInside(cb) && Cr.IsInside(cr));
        }
    }

    /// <summary>Maps each channel linearly from its In range to 0..255.</summary>
    public class LevelsLinear : PointFilter
    {
        public IntRange InRed = new IntRange(0, 255), InGreen = new IntRange(0, 255), InBlue = new IntRange(0, 255);

        static byte Map(byte v, IntRange i)
        {
            if (v <= i.Min) return 0;
            if (v >= i.Max) return 255;
            return ColorSpace.ToByte((v - i.Min) * 255.0 / (i.Max - i.Min));
        }

        protected override void Pixel(ref byte r, ref byte g, ref byte b) { r = Map(r, InRed); g = Map(g, InGreen); b = Map(b, InBlue); }
    }

    /// <summary>Black or white by the pixel's luminance against the threshold.</summary>
    public class Threshold : PointFilter
    {
        public int ThresholdValue;
        public Threshold(int threshold) { ThresholdValue = threshold; }

        /// <summary>
        /// Luminance is taken from any colour image here. Real AForge Threshold accepts only 8bpp
        /// (or 16bpp) grayscale images and throws for colour input.
        /// </summary>
        protected override void Pixel(ref byte r, ref byte g, ref byte b)
        {
            r = g = b = (0.2125 * r + 0.7154 * g + 0.0721 * b) >= ThresholdValue ? (byte)255 : (byte)0;
        }
    }

    /// <summary>Black and white with a Bayer threshold matrix.</summary>
    public class OrderedDithering : BaseFilter
    {
        static readonly byte[,] matrix = { { 0, 192, 48, 240 }, { 128, 64, 176, 112 }, { 32, 224, 16, 208 }, { 160, 96, 144, 80 } };

        /// <summary>
        /// This stub takes the luminance of a colour image. In AForge, OrderedDithering works only
        /// on 8bpp grayscale images and throws for other formats.
        /// </summary>
        protected override void Process(Pixels src, Pixels dst)
        {
            for (int y = 0; y < src.Height; y++)
                for (int x = 0; x < src.Width; x++)
                {
                    int i = src.Index(x, y);
                    double l = 0.2125 * src.Data[i + 2] + 0.7154 * src.Data[i + 1] + 0.0721 * src.Data[i];
                    dst.Data[i] = dst.Data[i + 1] = dst.Data[i + 2] = l > matrix[y % 4, x % 4] ? (byte)255 : (byte)0;
                }
        }
    }

    /// <summary>Black and white, spreading each pixel's error over its neighbours.</summary>
    public class FloydSteinbergDithering : BaseFilter
    {
        /// <summary>
        /// This stub takes the luminance of a colour image. In AForge, FloydSteinbergDithering
        /// works only on 8bpp grayscale images and throws for other formats.
        /// </summary>
        protected override void Process(Pixels src, Pixels dst)
        {
            int w = src.Width, h = src.Height;
            double[] l = new double[w * h];
            for (int i = 0; i < l.Length; i++)
                l[i] = 0.2125 * src.Data[i * 4 + 2] + 0.7154 * src.Data[i * 4 + 1] + 0.0721 * src.Data[i * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = y * w + x;
                    double v = l[i] >= 128 ? 255 : 0, e = l[i] - v;
                    dst.Data[i * 4] = dst.Data[i * 4 + 1] = dst.Data[i * 4 + 2] = (byte)v;
                    if (x + 1 < w) l[i + 1] += e * 7 / 16;
                    if (y + 1 < h)
                    {
                        if (x > 0) l[i + w - 1] += e * 3 / 16;
                        l[i + w] += e * 5 / 16;
                        if (x + 1 < w) l[i + w + 1] += e / 16;
                    }
                }
        }
    }

    /// <summary>Convolution with a square kernel, divided by the kernel's sum (1 when the sum is 0); edges repeat.</summary>
    public class Convolution : BaseFilter
    {
        readonly int[,] kernel;
        public Convolution(int[,] kernel) { this.kernel = kernel; }

        protected override void Process(Pixels src, Pixels dst)
        {
            // At the borders, this stub repeats the edge pixels (through Index) and divides by the
            // full kernel sum. AForge's Convolution, by default, uses only the kernel cells that
            // fall inside the image and divides by their sum (DynamicDivisorForEdges).
            int n = kernel.GetLength(0), r = n / 2, div = 0;
            foreach (int k in kernel) div += k;
            if (div == 0) div = 1;
            for (int y = 0; y < src.Height; y++)
                for (int x = 0; x < src.Width; x++)
                {
                    int sr = 0, sg = 0, sb = 0;
                    for (int ky = 0; ky < n; ky++)
                        for (int kx = 0; kx < n; kx++)
                        {
                            int i = src.Index(x + kx - r, y + ky - r), k = kernel[ky, kx];
                            sb += k * src.Data[i]; sg += k * src.Data[i + 1]; sr += k * src.Data[i + 2];
                        }
                    int o = src.Index(x, y);
                    dst.Data[o] = ColorSpace.ToByte(sb / div); dst.Data[o + 1] = ColorSpace.ToByte(sg / div); dst.Data[o + 2] = ColorSpace.ToByte(sr / div);
                }
        }
    }

    public class Sharpen : Convolution
    {
        public Sharpen() : base(new int[,] { { 0, -1, 0 }, { -1, 5, -1 }, { 0, -1, 0 } }) { }
    }

    /// <summary>Edge detectors on luminance: each gives the edge strength at a pixel from its 3x3 neighbourhood.</summary>
    public abstract class EdgeDetector : BaseFilter
    {
        protected abstract int Edge(int[,] n);

        /// <summary>
        /// This stub builds the 3x3 neighbourhood from the luminance of any image. AForge's edge
        /// detectors accept only 8bpp grayscale images and throw for colour.
        /// </summary>
        protected override void Process(Pixels src, Pixels dst)
        {
            int[,] n = new int[3, 3];
            for (int y = 0; y < src.Height; y++)
                for (int x = 0; x < src.Width; x++)
                {
                    for (int dy = 0; dy < 3; dy++)
                        for (int dx = 0; dx < 3; dx++)
                        {
                            int i = src.Index(x + dx - 1, y + dy - 1);
                            n[dy, dx] = (int)(0.2125 * src.Data[i + 2] + 0.7154 * src.Data[i + 1] + 0.0721 * src.Data[i]);
                        }
                    int o = src.Index(x, y);
                    dst.Data[o] = dst.Data[o + 1] = dst.Data[o + 2] = ColorSpace.ToByte(Edge(n));
                }
        }
    }

    public class DifferenceEdgeDetector : EdgeDetector
    {
        protected override int Edge(int[,] n)
        {
            return Math.Max(Math.Max(Math.Abs(n[0, 0] - n[2, 2]), Math.Abs(n[0, 2] - n[2, 0])), Math.Max(Math.Abs(n[0, 1] - n[2, 1]), Math.Abs(n[1, 0] - n[1, 2])));
        }
    }

    public class HomogenityEdgeDetector : EdgeDetector
    {
        protected override int Edge(int[,] n)
        {
            int m = 0;
            foreach (int v in n) m = Math.Max(m, Math.Abs(n[1, 1] - v));
            return m;
        }
    }

    public class SobelEdgeDetector : EdgeDetector
    {
        protected override int Edge(int[,] n)
        {
            int gx = n[0, 2] + 2 * n[1, 2] + n[2, 2] - n[0, 0] - 2 * n[1, 0] - n[2, 0];
            int gy = n[2, 0] + 2 * n[2, 1] + n[2, 2] - n[0, 0] - 2 * n[0, 1] - n[0, 2];
            // The sum is clamped at 255. AForge's SobelEdgeDetector, by default, also rescales the
            // whole result so that its largest value becomes 255 (ScaleIntensity); this stub does
            // not.
            return Math.Min(255, Math.Abs(gx) + Math.Abs(gy));
        }
    }

    /// <summary>Moves each pixel to a random place within Radius.</summary>
    public class Jitter : BaseFilter
    {
        public int Radius;
        /// <summary>
        /// The fixed seed makes every new Jitter instance move pixels the same way on each run.
        /// AForge seeds its generator from the clock, so its output varies.
        /// </summary>
        readonly Random rand = new Random(0);
        public Jitter(int radius) { Radius = radius; }

        protected override void Process(Pixels src, Pixels dst)
        {
            for (int y = 0; y < src.Height; y++)
                for (int x = 0; x < src.Width; x++)
                {
                    int s = src.Index(x + rand.Next(-Radius, Radius + 1), y + rand.Next(-Radius, Radius + 1)), o = src.Index(x, y);
                    Buffer.BlockCopy(src.Data, s, dst.Data, o, 4);
                }
        }
    }

    /// <summary>Each pixel takes the mean colour of the most frequent intensity in its BrushSize square.</summary>
    public class OilPainting : BaseFilter
    {
        public int BrushSize;
        public OilPainting(int brushSize) { BrushSize = brushSize; }

        protected override void Process(Pixels src, Pixels dst)
        {
            int r = BrushSize / 2;
            int[] count = new int[256], sr = new int[256], sg = new int[256], sb = new int[256];
            for (int y = 0; y < src.Height; y++)
                for (int x = 0; x < src.Width; x++)
                {
                    Array.Clear(count, 0, 256); Array.Clear(sr, 0, 256); Array.Clear(sg, 0, 256); Array.Clear(sb, 0, 256);
                    int best = 0;
                    for (int dy = -r; dy <= r; dy++)
                        for (int dx = -r; dx <= r; dx++)
                        {
                            int i = src.Index(x + dx, y + dy);
                            int l = (int)(0.2125 * src.Data[i + 2] + 0.7154 * src.Data[i + 1] + 0.0721 * src.Data[i]);
                            count[l]++; sr[l] += src.Data[i + 2]; sg[l] += src.Data[i + 1]; sb[l] += src.Data[i];
                            if (count[l] > count[best]) best = l;
                        }
                    int o = src.Index(x, y);
                    dst.Data[o] = (byte)(sb[best] / count[best]); dst.Data[o + 1] = (byte)(sg[best] / count[best]); dst.Data[o + 2] = (byte)(sr[best] / count[best]);
                }
        }
    }

    /// <summary>Fills each PixelWidth x PixelHeight cell with its mean colour.</summary>
    public class Pixellate : BaseFilter
    {
        public int PixelWidth, PixelHeight;
        public Pixellate(int pixelSize) { PixelWidth = PixelHeight = Math.Max(1, pixelSize); }

        protected override void Process(Pixels src, Pixels dst)
        {
            for (int cy = 0; cy < src.Height; cy += PixelHeight)
                for (int cx = 0; cx < src.Width; cx += PixelWidth)
                {
                    int ey = Math.Min(src.Height, cy + PixelHeight), ex = Math.Min(src.Width, cx + PixelWidth);
                    long[] s = new long[4]; int n = 0;
                    for (int y = cy; y < ey; y++)
                        for (int x = cx; x < ex; x++, n++)
                            for (int c = 0; c < 4; c++) s[c] += src.Data[src.Index(x, y) + c];
                    for (int y = cy; y < ey; y++)
                        for (int x = cx; x < ex; x++)
                            for (int c = 0; c < 4; c++) dst.Data[src.Index(x, y) + c] = (byte)(s[c] / n);
                }
        }
    }

    public interface ITextureGenerator
    {
        float[,] Generate(int width, int height);
    }

    /// <summary>Multiplies each pixel by a texture value (0..1) scaled by Depth and offset by 1 - Depth.</summary>
    public class Texturer : BaseFilter
    {
        readonly ITextureGenerator generator;
        public double FilterLevel = 0.5, PreserveLevel = 0.5;
        public Texturer(ITextureGenerator generator) { this.generator = generator; }

        protected override void Process(Pixels src, Pixels dst)
        {
            float[,] t = generator.Generate(src.Width, src.Height);
            for (int y = 0; y < src.Height; y++)
                for (int x = 0; x < src.Width; x++)
                {
                    int o = src.Index(x, y);
                    double k = PreserveLevel + FilterLevel * t[y, x];
                    for (int c = 0; c < 3; c++) dst.Data[o + c] = ColorSpace.ToByte(src.Data[o + c] * k);
                }
        }
    }

    /// <summary>Texture generators: a value in 0..1 per pixel from a seeded value noise shaped per kind.</summary>
    public abstract class NoiseTexture : ITextureGenerator
    {
        /// <summary>
        /// This stub builds bilinear value noise on an 8-pixel grid from a generator with a fixed
        /// seed, so a fresh instance gives the same texture on each run. AForge's textures use
        /// Perlin noise and vary between runs.
        /// </summary>
        readonly Random rand = new Random(1);
        protected abstract float Shape(int x, int y, double noise);

        double Noise(double x, double y, double[,] grid)
        {
            int x0 = (int)x, y0 = (int)y; double fx = x - x0, fy = y - y0;
            double a = grid[y0, x0] * (1 - fx) + grid[y0, x0 + 1] * fx, b = grid[y0 + 1, x0] * (1 - fx) + grid[y0 + 1, x0 + 1] * fx;
            return a * (1 - fy) + b * fy;
        }

        public float[,] Generate(int width, int height)
        {
            double[,] grid = new double[height / 8 + 3, width / 8 + 3];
            for (int y = 0; y < grid.GetLength(0); y++)
                for (int x = 0; x < grid.GetLength(1); x++) grid[y, x] = rand.NextDouble();
            float[,] t = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    t[y, x] = Math.Max(0f, Math.Min(1f, Shape(x, y, Noise(x / 8.0, y / 8.0, grid))));
            return t;
        }
    }

    public class TextileTexture : NoiseTexture
    {
        protected override float Shape(int x, int y, double n) { return (float)((Math.Sin(x * 0.6) * Math.Sin(y * 0.6) + 1) / 2 * 0.7 + n * 0.3); }
    }

    public class LabyrinthTexture : NoiseTexture
    {
        protected override float Shape(int x, int y, double n) { return (float)Math.Abs(Math.Sin(n * 12)); }
    }

    public class CloudsTexture : NoiseTexture
    {
        protected override float Shape(int x, int y, double n) { return (float)n; }
    }

    public class MarbleTexture : NoiseTexture
    {
        protected override float Shape(int x, int y, double n) { return (float)Math.Abs(Math.Sin((x + y) * 0.05 + n * 5)); }
    }

    public class WoodTexture : NoiseTexture
    {
        protected override float Shape(int x, int y, double n) { return (float)Math.Abs(Math.Sin(Math.Sqrt(x * x + y * y) * 0.2 + n * 3)); }
    }
}
