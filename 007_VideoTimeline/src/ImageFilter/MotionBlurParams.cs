/*
 * Holds the angle, distance and centring of a motion blur, saves and loads them in a versioned
 * binary layout, and blurs by averaging source pixels along a line of offsets. LinePoints turns
 * angle and distance into two integer endpoints, rasterises the segment between them with
 * GetLinePoints and caches the result. ApplyFilter clears that cache first. For each pixel it then
 * picks the clipped or unclipped averaging helper, depending on whether both line ends fall inside
 * the image. Output goes to a clone, and the input bitmap is disposed.
 */
using System;
using System.Drawing;
using VideoTimeline.Engine;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;

namespace VideoTimeline.ImageFilter
{
    public class MotionBlurParams : ImageFilterParams
    {
        #region Properties

        private double _Angle = 0.0;
        private int _Distance = 0;
        private bool _Centered = true;

        /// <summary>
        /// The property setters do not clear this cache, so it keeps the offsets from when it was
        /// first built until ApplyFilter resets it.
        /// </summary>
        private Point[] _LinePoints = null;

        #endregion

        #region Constructors

        public MotionBlurParams()
        {
            // The defaults are a 10-pixel line at 25 degrees, centred on each pixel.
            this.Angle = 25;
            this.Distance = 10;
            this.Centered = true;
        }

        #endregion

        #region FilterParams

        protected override ImageFilterType GetFilterType()
        {
            return ImageFilterType.MotionBlur;
        }

        #endregion

        #region Filter properties

        [FilterProperty()]
        [FilterRange(-180, 180, 1, true)]
        public double Angle
        {
            get { return this._Angle; }
            set { this._Angle = value; }
        }

        [FilterRange(0, 200, 1, true)]
        [FilterProperty()]
        public int Distance
        {
            get { return this._Distance; }
            set { this._Distance = value; }
        }

        [FilterProperty()]
        public bool Centered
        {
            get { return this._Centered; }
            set { this._Centered = value; }
        }

        #endregion

        #region VersionStream

        /// <summary>
        /// Reads in the order SaveToStream writes: base fields, a 16-bit version, the angle as a
        /// double, the distance as a 32-bit int checked against 0..200, and Centered as one byte. A
        /// bad distance throws after Angle has already been replaced.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            short version = reader.ReadInt16();

            this.Angle = reader.ReadDouble();
            int distance = reader.ReadInt32();
            if (distance < 0 || distance > 200)
                throw new InvalidDataException(string.Format("Motion blur distance {0} is out of range.", distance));

            this.Distance = distance;
            // Any nonzero byte reads as true; SaveToStream writes only 0 or 1.
            this.Centered = reader.ReadByte() == 0 ? false : true;
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            short version = 100;
            writer.Write(version);

            writer.Write(this.Angle);
            writer.Write(this.Distance);
            byte centr = this.Centered ? (byte)1 : (byte)0;
            writer.Write(centr);
        }

        #endregion

        #region LineAverage

        public Point[] LinePoints
        {
            get
            {
                Point[] result = null;

                if (this._LinePoints == null)
                {
                    Point p = new Point(0, 0);

                    // Adding 180 degrees points the line opposite the angle before the conversion
                    // to radians. For Angle 25 and Distance 10, 205 degrees gives x = -9.06 and y
                    // = -4.23.
                    double a = (this.Angle + 180) * 2 * Math.PI / 360;
                    double d = this.Distance;

                    double x = d * Math.Cos(a);
                    double y = d * Math.Sin(a);

                    // Both values are truncated and y is negated because bitmap rows grow
                    // downward, so the example end point is (-9, 4).
                    Point p2 = new Point((int)x, - (int)y);

                    // Centring splits the segment around the pixel using integer division toward
                    // zero, so (-9, 4) becomes a line from (4, -2) to (-4, 2). Uncentred, the line
                    // runs from (0, 0) to the end point.
                    if (this.Centered)
                    {
                        p.X = - p2.X / 2;
                        p.Y = - p2.Y / 2;

                        p2.X = p2.X / 2;
                        p2.Y = p2.Y / 2;
                    }

                    result = MotionBlurParams.GetLinePoints(p, p2);

                    this._LinePoints = result;
                }

                return this._LinePoints;
            }
        }

        /// <summary>
        /// Rasterises the segment with one point per step along the longer axis. The array has
        /// max(|dx|, |dy|) + 1 entries, starting at first and ending at second, and equal endpoints
        /// give one point. (0,0) to (4,2) yields (0,0), (1,1), (2,1), (3,2), (4,2).
        /// </summary>
        public static Point[] GetLinePoints(Point first, Point second)
        {
            Point[] result = null;

            int x1 = first.X;
            int y1 = first.Y;

            int x2 = second.X;
            int y2 = second.Y;

            int dx = x2 - x1;
            int dy = y2 - y1;
            int xStep = Math.Abs(dx);
            int yStep = Math.Abs(dy);

            int x = x1;
            int y = y1;
            int signX = Math.Sign(dx);
            int signY = Math.Sign(dy);

            int d = 0;
            int err = 0;

            // The longer axis drives the loop. Equal steps take the diagonal branch, which also
            // covers a zero-length line.
            if (xStep > yStep)
            {
                result = new Point[xStep + 1];

                for (int i = 0; i <= xStep; i++)
                {
                    // The error grows by the minor step before each point, and the minor
                    // coordinate advances when it reaches the major step. Since yStep < xStep, the
                    // first point is never moved off first.
                    err += yStep;

                    if (err >= xStep)
                    {
                        err -= xStep;
                        y += signY;
                    }

                    result[i] = new Point(x, y);

                    x += signX;
                }
            }
            else if (xStep == yStep)
            {
                // Equal steps move both coordinates on every point.
                result = new Point[xStep + 1];

                for (int i = 0; i <= xStep; i++)
                {
                    result[i] = new Point(x, y);
                    x += signX;
                    y += signY;
                }

            }
            else
            {
                // This mirrors the x-major case with the axes swapped, using d as the error term.
                result = new Point[yStep + 1];

                for (int i = 0; i <= yStep; i++)
                {
                    d += xStep;

                    if (d >= yStep)
                    {
                        d -= yStep;
                        x += signX;
                    }

                    result[i] = new Point(x, y);
                    y += signY;
                }

            }

            return result;
        }

        /// <summary>
        /// Averages source pixels at the line offsets that fall within bounds. Offsets outside are
        /// skipped and left out of the alpha mean, so pixels near the edge average fewer samples.
        /// Colours are weighted by alpha and divided by summed alpha, while alpha itself is a plain
        /// mean. Opaque red plus one fully transparent pixel gives red 255 and alpha 127.
        /// </summary>
        private Color DoLineAverage(Point[] points, int x, int y, Rectangle bounds, BitmapData srcData, int srcDataSize)
        {
            long ba = 0;
            long ga = 0;
            long ra = 0;
            long aa = 0;

            int count = 0;
            int zcount = 0;

            foreach (Point p in points)
            {
                Point pp = new Point(x + p.X, y + p.Y);

                if (bounds.Contains(pp))
                {
                    Color color = BitmapFilter.GetPixel(srcData, pp.X, pp.Y, srcDataSize);

                    ba += color.B * color.A;
                    ga += color.G * color.A;
                    ra += color.R * color.A;
                    aa += color.A;

                    zcount++;

                    count += color.A;
                }
            }

            int b;
            int g;
            int r;
            int a;

            // When every sample is transparent or out of bounds, the result is transparent black
            // and the division is skipped.
            if (count == 0)
            {
                b = 0;
                g = 0;
                r = 0;
                a = 0;
            }
            else
            {
                b = (int)(ba /= count);
                g = (int)(ga /= count);
                r = (int)(ra /= count);
                a = (int)(aa /= zcount);
            }

            return Color.FromArgb((byte)a, (byte)r, (byte)g, (byte)b);
        }

        /// <summary>
        /// Same averaging without the bounds test; ApplyFilter calls it only when both line ends
        /// are inside the image.
        /// </summary>
        private Color DoLineAverageUnclipped(Point[] points, int x, int y, Rectangle bounds, BitmapData srcData, int srcDataSize)
        {
            long ba = 0;
            long ga = 0;
            long ra = 0;
            long aa = 0;

            int count = 0;
            int zcount = 0;

            foreach (Point p in points)
            {
                Point pp = new Point(x + p.X, y + p.Y);

                Color color = BitmapFilter.GetPixel(srcData, pp.X, pp.Y, srcDataSize);

                ba += color.B * color.A;
                ga += color.G * color.A;
                ra += color.R * color.A;
                aa += color.A;

                zcount++;

                count += color.A;
            }

            int b;
            int g;
            int r;
            int a;

            if (count == 0)
            {
                b = 0;
                g = 0;
                r = 0;
                a = 0;
            }
            else
            {
                b = (int)(ba /= count);
                g = (int)(ga /= count);
                r = (int)(ra /= count);
                a = (int)(aa /= zcount);
            }

            return Color.FromArgb((byte)a, (byte)r, (byte)g, (byte)b);
        }

        public override Bitmap ApplyFilter(ref Bitmap image)
        {
            // Clearing the cache makes LinePoints rebuild the offsets from the current Angle,
            // Distance and Centered.
            this._LinePoints = null;

            Point[] points = this.LinePoints;

            // Results go to a copy, so every average reads unblurred source pixels. The copy is
            // made before the source is locked, as a locked bitmap cannot be cloned.
            Bitmap resImage = image.Clone() as Bitmap;
            BitmapData srcData = BitmapFilter.LockImage(image);
            int srcDataSize = BitmapFilter.GetPixelSize(srcData);

            BitmapData resData = BitmapFilter.LockImage(resImage);
            int resDataSize = BitmapFilter.GetPixelSize(resData);
            
            Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);

            Cursor savedCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                for (int y = 0; y < rect.Height; y++)
                {
                    for (int x = 0; x < rect.Width; x++)
                    {
                        Point p1 = new Point(x + points[0].X, y + points[0].Y);
                        Point p2 = new Point(x + points[points.Length - 1].X, y + points[points.Length - 1].Y);

                        // The offsets form a straight segment from points[0] to the last point. If
                        // both ends are inside the rectangle, every point between them is too, so
                        // the unclipped average can skip per-sample checks.
                        if (rect.Contains(p1) && rect.Contains(p2))
                        {
                            BitmapFilter.SetPixel(resData, x, y, DoLineAverageUnclipped(points, x, y, rect, srcData, srcDataSize), resDataSize);
                        }
                        else
                        {
                            BitmapFilter.SetPixel(resData, x, y, DoLineAverage(points, x, y, rect, srcData, srcDataSize), resDataSize);
                        }
                    }
                }

                BitmapFilter.UnlockImage(image, srcData);
                BitmapFilter.UnlockImage(resImage, resData);

                // The input is disposed and the caller's reference cleared, so only the returned
                // clone remains.
                image.Dispose();
                image = null;
            }
            finally
            {
                Cursor.Current = savedCursor;
            }

            return resImage;
        }

        #endregion

    }
}
