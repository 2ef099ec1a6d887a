/*
 * Holds a blur radius for an image filter, saves and loads it in a versioned binary layout, and
 * blurs a bitmap with a square window of 2*Radius+1 pixels. The window is weighted by
 * CreateGaussianBlurRow both vertically and horizontally. ApplyFilter works row by row. For every
 * window column it keeps vertical weighted sums, combines them horizontally with the same row
 * weights, then slides the window right by shifting the column sums and computing only the
 * entering column. Output goes to a clone, and the input bitmap is disposed.
 */
using System;
using VideoTimeline.Engine;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace VideoTimeline.ImageFilter
{
    public class GaussianBlurParams : ImageFilterParams
    {
        private int _Radius = 0;

        public GaussianBlurParams()
        {
            // _Radius starts at 0, but every new instance is given radius 2 here.
            this.Radius = 2;
        }

        protected override ImageFilterType GetFilterType()
        {
            return ImageFilterType.GaussianBlur;
        }

        /// <summary>
        /// The 0..200 range matches the check LoadFromStream applies to stored radii.
        /// </summary>
        [FilterProperty()]
        [FilterRange(0, 200, 1, false)]
        public int Radius
        {
            get { return this._Radius; }
            set { this._Radius = value; }
        }


        /// <summary>
        /// Reads in the order SaveToStream writes: base fields, a 16-bit version, then the radius
        /// as a 32-bit int. An out-of-range radius throws before Radius is assigned, so the
        /// instance keeps its previous radius.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            short version = reader.ReadInt16();

            int radius = reader.ReadInt32();
            if (radius < 0 || radius > 200)
                throw new InvalidDataException(string.Format("Gaussian blur radius {0} is out of range.", radius));

            this.Radius = radius;
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            // The version is written between the base data and the radius, the position
            // LoadFromStream reads it from.
            short version = 100;
            writer.Write(version);

            writer.Write(this.Radius);
        }


        /// <summary>
        /// Builds triangular weights 16, 32, ... rising to 16*(amount+1) at the centre and mirrored
        /// on both sides. Amount 2 gives [16, 32, 48, 32, 16], amount 0 gives [16], and the largest
        /// weight at amount 200 is 3216.
        /// </summary>
        public static int[] CreateGaussianBlurRow(int amount)
        {
            int len = 1 + amount * 2;
            int[] result = new int[len];

            for (int i = 0; i <= amount; i++)
            {
                result[i] = (int)(16 * (i + 1));
                result[result.Length - i - 1] = result[i];
            }

            return result;
        }

        /// <summary>
        /// Fills a len x len grid with 16 times each cell's distance from the centre, truncated,
        /// then subtracts every entry from the largest. For amount 1, corners 16*sqrt(2) truncate
        /// to 22, edges are 16 and the centre is 0. After inversion the corners are 0, edges 6 and
        /// centre 22.
        /// </summary>
        public static int[][] CreateGaussianBlurMatrix(int amount)
        {
            int len = 1 + amount * 2;
            int center = len / 2;

            int[][] result = new int[len][];
            for (int i = 0; i < len; i++)
                result[i] = new int[len];

            for (int y = 0; y < len; y++)
                for (int x = 0; x < len; x++)
                    result[y][x] = (int)(16 * Math.Sqrt((x-center) * (x-center) + (y-center) * (y - center)));
            
            int max = 0;
            for (int y = 0; y < len; y++)
                for (int x = 0; x < len; x++)
                    if (result[y][x] > max) max = result[y][x];

            for (int y = 0; y < len; y++)
                for (int x = 0; x < len; x++)
                    result[y][x] = max - result[y][x];

            return result;
        }

        /// <summary>
        /// Each output pixel is a weighted average over the window, with weight gr[k]*gr[i] for
        /// vertical offset k and horizontal offset i, and with colours weighted by alpha.
        /// </summary>
        public override unsafe Bitmap ApplyFilter(ref Bitmap image)
        {
            // A zero radius returns the input bitmap itself, with no clone, and does not dispose
            // it, unlike the blurring path.
            if (this.Radius == 0)
                return image;

            // The clone is taken before either bitmap is locked. It receives all output pixels,
            // while all reads come from the locked source.
            Bitmap resImage = image.Clone() as Bitmap;
            BitmapData srcData = BitmapFilter.LockImage(image);
            int srcDataSize = BitmapFilter.GetPixelSize(srcData);

            BitmapData resData = BitmapFilter.LockImage(resImage);
            int resDataSize = BitmapFilter.GetPixelSize(resData);

            // The previous cursor is restored in the finally block even if the blur throws.
            Cursor savedCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                int amount = this.Radius;
                int[] gr = CreateGaussianBlurRow(this.Radius);
                
                int len = gr.Length;
            
                Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);

                // Six per-column accumulators live on the stack. At the largest allowed radius,
                // 200, each has 401 slots, about 19 KB in all.
                long* sumAl = stackalloc long[len];
                long* sumAm = stackalloc long[len];
                long* sumAn = stackalloc long[len];
                long* sumAo = stackalloc long[len];
                long* sumAp = stackalloc long[len];
                long* sumAr = stackalloc long[len];

                // Each row restarts the window at the left edge, so no column sums carry over
                // between rows.
                for(int y = rect.Top; y < rect.Bottom; y++)
                {
                    // Totals are long because at radius 200 one column's alpha-scaled sum can
                    // reach about 3216*256*401, and the horizontal pass multiplies that by weights
                    // up to 3216 again, past the int range.
                    long sumA = 0;
                    long sumR = 0;
                    long sumRA = 0;
                    long sumG = 0;
                    long sumB = 0;
                    long sumW = 0;

                    byte* dstPixel = (byte*) resData.Scan0;
                    dstPixel += y * resData.Stride + rect.Left * resDataSize;

                    // Slot i holds the vertical sums for window column i.
                    for(int i = 0; i < len; i++)
                    {
                        // Slots are cleared before the bounds check. A column beyond the image
                        // edge then contributes zero instead of values left from the previous row.
                        sumAl[i] = 0;
                        sumAm[i] = 0;
                        sumAn[i] = 0;
                        sumAo[i] = 0;
                        sumAp[i] = 0;
                        sumAr[i] = 0;

                        // For the row's first pixel the window columns run from rect.Left - amount
                        // to rect.Left + amount.
                        int tx = rect.Left + i - amount;
                        if (tx < 0 || tx >= srcData.Width) 
                            continue;

                        for (int k = 0; k < len; k++)
                        {
                            int ty = y + k - amount;
                            if (ty < 0 || ty >= srcData.Height) 
                                continue;

                            Color pixel = BitmapFilter.GetPixel(srcData, tx, ty, srcDataSize);

                            int w = gr[k];

                            sumAl[i] += w;
                            // Alpha 0..255 is stretched to 0..256 by adding 1 when A is 128 or
                            // more. A fully opaque pixel then scales the weight by exactly 256,
                            // and the shift by 8 restores the plain weight: 48 at A 255 gives
                            // 12288, and 12288 >> 8 is 48.
                            w *= pixel.A + (pixel.A >> 7);
                            sumAm[i] += w;
                            w >>= 8;

                            sumAn[i] += w * pixel.A;
                            sumAo[i] += w * pixel.B;
                            sumAp[i] += w * pixel.G;
                            sumAr[i] += w * pixel.R;
                        }

                        int w2 = gr[i];

                        // The accumulator names do not match their contents. sumA totals the
                        // weights and sumW the alpha-scaled weights. sumR totals alpha, sumG blue,
                        // sumB green and sumRA red, each weighted by alpha/256 and by gr[k]*gr[i].
                        sumA  += w2 * sumAl[i];
                        sumW += w2 * sumAm[i];
                        sumR  += w2 * sumAn[i];
                        sumG += w2 * sumAo[i];
                        sumB += w2 * sumAp[i];
                        sumRA  += w2 * sumAr[i];
                    }

                    // The shift removes the 256 scale so sumW matches the colour sums, which were
                    // shifted once per sample. For an opaque window it then equals sumA.
                    sumW >>= 8;

                    // This guards the divisions below: when the window has no alpha-scaled weight,
                    // for example all samples transparent, the pixel is written as zero bytes.
                    if (sumA == 0 || sumW == 0)
                    {
                        if (resDataSize == 3)
                        {
                            dstPixel += 2;
                            *dstPixel-- = 0;
                            *dstPixel-- = 0;
                            *dstPixel = 0;
                        }
                        else
                        {
                            dstPixel += 3;
                            *dstPixel-- = 0;
                            *dstPixel-- = 0;
                            *dstPixel-- = 0;
                            *dstPixel = 0;
                        }
                    }
                    else
                    {
                        // A is the weighted alpha (an opaque window gives 255). The variables R, G
                        // and B hold the alpha-weighted averages of blue, green and red in that
                        // order.
                        int A = (int)(sumR / sumA);
                        int R = (int)(sumG / sumW);
                        int G = (int)(sumB / sumW);
                        int B = (int)(sumRA / sumW);

                        if (resDataSize == 3)
                        {
                            // The pointer is moved to byte 2 and walked back to byte 0, so red
                            // lands at offset 2, green at 1 and blue at 0. In the four-byte case
                            // alpha goes to offset 3.
                            dstPixel += 2;
                            *dstPixel-- = (byte)B;
                            *dstPixel-- = (byte)G;
                            *dstPixel = (byte)R;
                        }
                        else
                        {
                            dstPixel += 3;
                            *dstPixel-- = (byte)A;
                            *dstPixel-- = (byte)B;
                            *dstPixel-- = (byte)G;
                            *dstPixel = (byte)R;
                        }
                    }

                    // After each write the pointer is back at the pixel's first byte, so adding
                    // the pixel size reaches the next pixel of the row.
                    dstPixel += resDataSize;

                    for(int x = rect.Left + 1; x < rect.Right; x++)
                    {
                        // The shift drops the column that left the window on the left, so slot i
                        // now holds column x - amount + i.
                        for (int i = 0; i < len - 1; i++)
                        {
                            sumAl[i] = sumAl[i + 1];
                            sumAm[i] = sumAm[i + 1];
                            sumAn[i] = sumAn[i + 1];
                            sumAo[i] = sumAo[i + 1];
                            sumAp[i] = sumAp[i + 1];
                            sumAr[i] = sumAr[i + 1];
                        }

                        sumA = 0;
                        sumR = 0;
                        sumRA = 0;
                        sumG = 0;
                        sumB = 0;
                        sumW = 0;

                        // The triangular weights depend on a column's place in the window, so
                        // totals are rebuilt from the shifted sums rather than updated
                        // incrementally. Slot len-1 is added separately once its new sums exist.
                        for (int i = 0; i < len - 1; i++)
                        {
                            long w2 = gr[i];

                            sumA += w2 * sumAl[i];
                            sumW += w2 * sumAm[i];
                            sumR += w2 * sumAn[i];
                            sumG += w2 * sumAo[i];
                            sumB += w2 * sumAp[i];
                            sumRA += w2 * sumAr[i];
                        }

                        // After the shift, the last slot still holds the column copied into len-2.
                        // Zeroing it keeps that column from being counted twice when the entering
                        // column lies off the image.
                        sumAl[len - 1] = 0;
                        sumAm[len - 1] = 0;
                        sumAn[len - 1] = 0;
                        sumAo[len - 1] = 0;
                        sumAp[len - 1] = 0;
                        sumAr[len - 1] = 0;

                        // tx = x + amount is the column entering on the right; for radius 2 and x
                        // 5 it is column 7.
                        int tx = x + len - 1 - amount;
                        if (tx >= 0 && tx < srcData.Width)
                        {
                            for (int k = 0; k < len; k++)
                            {
                                int ty = y + k - amount;
                                if (ty < 0 || ty >= srcData.Height) 
                                    continue;

                                Color pixel = BitmapFilter.GetPixel(srcData, tx, ty, srcDataSize);

                                int w = gr[k];

                                sumAl[len - 1] += w;
                                w *= pixel.A + (pixel.A >> 7);
                                sumAm[len - 1] += w;
                                w >>= 8;

                                sumAn[len - 1] += w * pixel.A;
                                sumAo[len - 1] += w * pixel.B;
                                sumAp[len - 1] += w * pixel.G;
                                sumAr[len - 1] += w * pixel.R;
                            }

                            int w2 = gr[len - 1];

                            sumA  += w2 * sumAl[len - 1];
                            sumW += w2 * sumAm[len - 1];
                            sumR  += w2 * sumAn[len - 1];
                            sumG += w2 * sumAo[len - 1];
                            sumB += w2 * sumAp[len - 1];
                            sumRA  += w2 * sumAr[len - 1];
                        }

                        sumW >>= 8;

                        if (sumA == 0 || sumW == 0)
                        {
                            if (resDataSize == 3)
                            {
                                dstPixel += 2;
                                *dstPixel-- = 0;
                                *dstPixel-- = 0;
                                *dstPixel = 0;
                            }
                            else
                            {
                                dstPixel += 3;
                                *dstPixel-- = 0;
                                *dstPixel-- = 0;
                                *dstPixel-- = 0;
                                *dstPixel = 0;
                            }
                        }
                        else
                        {
                            int A = (int)(sumR / sumA);
                            int R = (int)(sumG / sumW);
                            int G = (int)(sumB / sumW);
                            int B = (int)(sumRA / sumW);

                            if (resDataSize == 3)
                            {
                                dstPixel += 2;
                                *dstPixel-- = (byte)B;
                                *dstPixel-- = (byte)G;
                                *dstPixel = (byte)R;
                            }
                            else
                            {
                                dstPixel += 3;
                                *dstPixel-- = (byte)A;
                                *dstPixel-- = (byte)B;
                                *dstPixel-- = (byte)G;
                                *dstPixel = (byte)R;
                            }
                        }

                        dstPixel += resDataSize;
                    }
                }

                // Both bitmaps are unlocked before the source is disposed below.
                BitmapFilter.UnlockImage(image, srcData);
                BitmapFilter.UnlockImage(resImage, resData);
            }
            finally
            {
                Cursor.Current = savedCursor;
            }

            // The input is disposed and the caller's variable set to null through ref, so only the
            // returned clone remains usable.
            image.Dispose();
            image = null;

            return resImage;
        }

    }
}
