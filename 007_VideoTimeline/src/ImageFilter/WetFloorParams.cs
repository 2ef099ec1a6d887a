/*
 * Settings and implementation of a reflection effect. The input is squeezed into the top of the
 * frame, and the transparent band left below is filled with a mirrored, fading copy of the rows
 * above it. LoadFromStream and SaveToStream persist the settings after the base fields in a fixed
 * order, behind an Int16 that is written as 100 and skipped on read. ApplyFilter draws into a
 * temporary bitmap and reads from it while writing into a clone. It samples each band pixel at
 * points from GetRgssOffsets and averages the samples with Blend.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;

using VideoTimeline.Engine;

namespace VideoTimeline.ImageFilter
{
    public class WetFloorParams : ImageFilterParams
    {
        private double _transparentArea;
        private double _alpha;
        private double _distance;
        private int _ignore;
        private bool _pcTrans;
        private int _quality;

        /// <summary>
        /// Defaults: a 20 % band, 50 % reflection opacity, a fade over half the height, no row
        /// shift, 2x2 sampling, and black not treated as transparent.
        /// </summary>
        public WetFloorParams()
        {
            this.Distance = 50;
            this.Alpha = 50;
            this.Ignore = 0;
            this.Quality = 2;
            this.PcTrans = false;
            this.TransparentArea = 20;
        }

        [FilterProperty]
        [FilterRange(0.0, 100.0, 1.0, true)]
        public double TransparentArea
        {
            get { return _transparentArea; }
            set { _transparentArea = value; }
        }

        [FilterProperty]
        [FilterRange(0.0, 100.0, 1.0, true)]
        public double Alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        [FilterRange(0.0, 100, 1.0, true)]
        [FilterProperty]
        public double Distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        [FilterProperty]
        [FilterRange(-100, 100, 1, false)]
        public int Ignore
        {
            get { return _ignore; }
            set { _ignore = value; }
        }

        [FilterProperty]
        public bool PcTrans
        {
            get { return _pcTrans; }
            set { _pcTrans = value; }
        }

        [FilterProperty]
        [FilterRange(1, 5, 1, false)]
        public int Quality
        {
            get { return _quality; }
            set { _quality = value; }
        }

        protected override ImageFilterType GetFilterType()
        {
            return ImageFilterType.WetFloor;
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            // Skips the Int16 that SaveToStream writes first; the fields must then be read in
            // exactly the order they are written.
            reader.ReadInt16();

            this.TransparentArea = reader.ReadDouble();
            this.Alpha = reader.ReadDouble();
            this.Distance = reader.ReadDouble();
            this.Ignore = reader.ReadInt32();
            this.PcTrans = reader.ReadByte() != 0;
            this.Quality = reader.ReadInt32();
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            Int16 size = 100;
            writer.Write(size);

            writer.Write(this.TransparentArea);
            writer.Write(this.Alpha);
            writer.Write(this.Distance);
            writer.Write(this.Ignore);
            byte value = (byte)(this.PcTrans ? 1 : 0);
            writer.Write(value);
            writer.Write(this.Quality);
        }

        public override Bitmap ApplyFilter(ref Bitmap image)
        {
            // A band of 0 % or 100 % leaves nothing to mirror, so the input is returned as is and
            // is not disposed.
            if (TransparentArea <= 0 || TransparentArea >= 100)
                return image;

            // Rows from this index down form the band; for a 200-pixel-high image with
            // TransparentArea 20 it is 200 - 40 = 160.
            int imageCropHeight = image.Height - (int)Math.Round(image.Height * (TransparentArea / 100));

            Bitmap tmpImage = new Bitmap(image.Width, image.Height);

            using (Graphics tmpGraphics = Graphics.FromImage(tmpImage))
            {
                tmpGraphics.Clear(Color.Transparent);
                Rectangle srcRect = new Rectangle(0, 0, image.Width, imageCropHeight);
                // DrawImage with a rectangle scales the whole image into it, so the picture is
                // squeezed vertically into the top rows and the band stays transparent.
                tmpGraphics.DrawImage(image, srcRect);
            }

            // Reads come from tmpImage and writes go to this copy, so written pixels never feed
            // later samples.
            Bitmap dstbitmap = tmpImage.Clone() as Bitmap;

            Color origPix;
            Color trans = Color.Black;

            int sampleCount = Quality * Quality;
            PointF[] sampleOffsets = new PointF[sampleCount];
            GetRgssOffsets(sampleOffsets, sampleCount, Quality);

            Color[] colors = new Color[sampleCount];

            Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);

            int minX = rect.Left;
            int maxX = rect.Right;
            int minY = rect.Top;
            int maxY = rect.Bottom;

            // Fade length in pixels and peak opacity on a 0 to 255 scale: a 200-pixel-high image
            // with Distance 50 fades over 100 rows, and Alpha 50 gives 127.5.
            double distance = rect.Height * (Distance / 100.0);
            double alpha = ((Alpha / 100) * 255);

            // lock src and dst images
            BitmapData srcData = BitmapFilter.LockImage(tmpImage);
            int srcComponents = BitmapFilter.GetPixelSize(srcData);

            BitmapData dstData = BitmapFilter.LockImage(dstbitmap);
            int dstComponents = BitmapFilter.GetPixelSize(dstData);

            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                for (int y = imageCropHeight; y < rect.Bottom; y++)
                {
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        origPix = BitmapFilter.GetPixel(srcData, x, y, srcComponents);

                        Color origPixClone = origPix;

                        // Only fully transparent pixels receive a reflection; any other pixel
                        // keeps its value.
                        if (origPix.A == 0)
                        {
                            for (int k = 0; k < sampleCount; k++)
                            {
                                PointF offs = sampleOffsets[k];
                                // Truncation moves a point with a negative offset one pixel left
                                // or up once x or y is at least 1 (4 - 0.1 = 3.9 becomes 3);
                                // results are then clamped to the image.
                                int rx = (int)(x + offs.X);
                                int ry = (int)(y + offs.Y);
                                if (rx < minX) rx = minX;
                                if (rx >= maxX) rx = maxX - 1;
                                if (ry < minY) ry = minY;
                                if (ry >= maxY) ry = maxY - 1;
                                int dist;
                                int dist2 = 0;
                                // Walks upward from the sample row, counting transparent rows in
                                // dist2, until it reaches a non-transparent pixel, row minY or row
                                // 0; dist ends on that row.
                                for (dist = ry; dist > 0; dist--)
                                {
                                    Color test2 = BitmapFilter.GetPixel(srcData, rx, dist, srcComponents);
                                    if (dist != minY && test2.A == 0)
                                    {
                                        dist2++;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                // Mirrors across the band's top edge, then moves up by Ignore
                                // rows: with the last opaque row at 159, a sample at row 170
                                // counts dist2 = 11 and reads row 159 + 1 - 11 = 149, while row
                                // 160 reads 159.
                                int i = dist + 1 - dist2 - Ignore;
                                if (i >= 0 && i < maxY)
                                {
                                    origPix = BitmapFilter.GetPixel(srcData, rx, i, srcComponents);

                                    // With PcTrans, pure opaque black counts as transparent, here
                                    // and again before writing.
                                    if (origPix.ToArgb() == trans.ToArgb() && PcTrans)
                                        origPix = Color.FromArgb(0, origPix);

                                    if (origPix.A > 0)
                                    {
                                        if (dist2 < distance)
                                        {
                                            // Opacity falls linearly with depth and scales with
                                            // the source alpha: alpha 127.5, distance 100, dist2
                                            // 11 and source alpha 255 give 1.275 * 89 = 113; past
                                            // the distance the sample becomes fully transparent.
                                            byte A = (byte)((alpha / distance) * (distance - dist2)*origPix.A/255);

                                            origPix = Color.FromArgb(A, origPix);
                                        }
                                        else
                                        {
                                            origPix = Color.FromArgb(0, origPix);
                                        }
                                    }

                                    colors[k] = origPix;
                                }
                                else
                                {
                                    colors[k] = origPix;
                                }
                            }
                            // The pixel becomes the alpha-weighted average of its samples.
                            origPix = Blend(colors, sampleCount);

                        }

                        if (origPix.ToArgb() == trans.ToArgb() && PcTrans)
                            origPix = Color.FromArgb(0, origPix);

                        // The destination already holds the cloned pixel, so only changed values
                        // are written.
                        if (origPixClone != origPix)
                        {
                            BitmapFilter.SetPixel(dstData, x, y, origPix, dstComponents);
                        }
                    }
                }
            }
            finally
            {
                BitmapFilter.UnlockImage(dstbitmap, dstData);
                BitmapFilter.UnlockImage(tmpImage, srcData);
                tmpImage.Dispose();
                // Through ref, the caller's bitmap is disposed and its variable set to null; only
                // the returned bitmap stays usable.
                image.Dispose();
                image = null;

                // Restores the cursor that was shown before the wait cursor, even if the loop
                // throws.
                Cursor.Current = currentCursor;
            }

            return dstbitmap;
        }

        /// <summary>
        /// Alpha is the plain mean, and each colour channel is weighted by alpha so transparent
        /// samples add no colour: samples (A 255, R 200) and (A 0, R 0) give A 127 and R 200. A
        /// count of 0 gives transparent, and an alpha sum of 0 gives black at alpha 0.
        /// </summary>
        public static Color Blend(Color[] colors, int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count must be 0 or greater");
            }

            if (count == 0)
            {
                return Color.Transparent;
            }

            ulong accumulatorA = 0;

            for (int i = 0; i < count; ++i)
            {
                accumulatorA += colors[i].A;
            }

            byte outputB = 0;
            byte outputG = 0;
            byte outputR = 0;
            byte outputA = (byte)(accumulatorA / (ulong)count);

            if (accumulatorA != 0)
            {
                ulong accumulatorB = 0;
                ulong accumulatorG = 0;
                ulong accumulatorR = 0;

                for (int i = 0; i < count; ++i)
                {
                    accumulatorB += (ulong)(colors[i].A * colors[i].B);
                    accumulatorG += (ulong)(colors[i].A * colors[i].G);
                    accumulatorR += (ulong)(colors[i].A * colors[i].R);
                }

                outputB = (byte)(accumulatorB / accumulatorA);
                outputG = (byte)(accumulatorG / accumulatorA);
                outputR = (byte)(accumulatorR / accumulatorA);
            }

            return Color.FromArgb(outputA, outputR, outputG, outputB);
        }

        public static void GetRgssOffsets(PointF[] samplesArray, int sampleCount, int quality)
        {
            // sampleCount must be at least 1 and equal quality squared, or an
            // ArgumentOutOfRangeException is thrown.
            if (sampleCount < 1)
            {
                throw new ArgumentOutOfRangeException("sampleCount",
                    "sampleCount must be [0, int.MaxValue]");
            }

            if (sampleCount != (quality * quality))
            {
                throw new ArgumentOutOfRangeException("sampleCount != (quality * quality)");
            }

            // if we only have one sample, then center it
            if (sampleCount == 1)
            {
                samplesArray[0] = new PointF(0, 0);
            }
            else
            {
                for (int index = 0; index < sampleCount; ++index)
                {
                    // jitter*quality will be our x offset
                    double jitter = (index + 1.0) / (sampleCount + 1.0);
                    // For quality 2, jitter runs 0.2, 0.4, 0.6, 0.8 and x runs 0.4, 0.8, 1.2, 1.6,
                    // whose fractional parts give x offsets -0.1, 0.3, -0.3, 0.1 and y offsets
                    // -0.3, -0.1, 0.1, 0.3.
                    double x = jitter * quality;

                    // "make which row the sample is in" by rounding down to an integer.
                    //    now shift our old x offset over by that number to find out how
                    //    far into the row [0.0, 1.0) the sample is.
                    x -= (int)x;

                    // store the position inside the samples array
                    // (subtract 0.5 from the values to center them inside the pixel)
                    samplesArray[index] = new PointF((float)(x - 0.5), (float)(jitter - 0.5));
                }
            }
        }
    }
}
