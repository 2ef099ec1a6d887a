/*
 * Wraps System.Drawing images for the map tile code. WindowsFormsImage holds one GDI+ Image that
 * can be cloned and disposed, and WindowsFormsImageProxy decodes a stream into such an image and
 * encodes one back out. Decoding uses a simpler Image.FromStream call when running on Mono. It can
 * turn the result grayscale through a color matrix and always rewinds the stream afterwards.
 * Saving tries PNG first and falls back to JPEG.
 */
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using SolleVik.Core.GMap.Internals;
using System.IO;

namespace SolleVik.Core.GMap
{
    public class WindowsFormsImage : BaseImage
    {
        public Image Image;

        /// <summary>
        /// Makes a deep copy through Image.Clone, so the clone and the original can be disposed
        /// independently. With no image the result is null rather than an empty wrapper.
        /// </summary>
        public override object Clone()
        {
            if (Image != null)
            {
                return (new WindowsFormsImage()
                {
                     Image = (Image.Clone() as Image)
                });
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Image is set to null after disposing, so a second Dispose call does nothing.
        /// </summary>
        public override void Dispose()
        {
            if (Image != null)
            {
                Image.Dispose();
                Image = null;
            }
        }
    }

    public class WindowsFormsImageProxy : BaseImageProxy
    {
        /// <summary>
        /// The rows weight source red, green and blue by 0.3, 0.59 and 0.11 and write the sum to
        /// all three output channels, while alpha passes through unchanged. For example, pure red
        /// 255,0,0 gives about 76.5 in each channel before rounding.
        /// </summary>
        public ColorMatrix ColorMatrixForGrayScale = new ColorMatrix(
           new float[][]
            {
                new float[] {0.3f,  0.3f,  0.3f,  0,0},
                new float[] {0.59f, 0.59f, 0.59f, 0,0},
                new float[] {0.11f, 0.11f, 0.11f, 0,0},
                new float[] {0,     0,     0,     1,0},
                new float[] {0,     0,     0,     0,1}
            });

        /// <summary>
        /// When true, FromStream returns a grayscale copy instead of the decoded image.
        /// </summary>
        public bool GrayScale = false;
        public override BaseImage FromStream(Stream stream)
        {
            WindowsFormsImage ret = null;
            try
            {
                if (Singleton<GMaps>.Instance.IsRunningOnMono)
                {
                    Image fromStream = Image.FromStream(stream);
                    if (fromStream != null)
                    {
                        ret = new WindowsFormsImage();

                        ret.Image = GrayScale ? MakeGrayscale(fromStream) : fromStream;
                    }
                }
                else
                {
                    // The two trailing true arguments ask GDI+ to use embedded color management
                    // and to validate the image data while decoding.
                    Image fromStream = Image.FromStream(stream, true, true);
                    if (fromStream != null)
                    {
                        ret = new WindowsFormsImage();

                        if (GrayScale)
                        {
                            ret.Image = MakeGrayscale(fromStream);
                        }
                        else
                        {
                            ret.Image = fromStream;
                        }
                    }
                }
            }
            catch
            {
                // Any decoding failure is reported to the caller as a null result rather than an
                // exception.
                ret = null;
            }
            finally
            {
                try
                {
                    // The stream is rewound for later readers. On success it stays open, because a
                    // GDI+ image decoded from a stream needs that stream for its whole lifetime.
                    // It is disposed only when no image came out.
                    stream.Seek(0, SeekOrigin.Begin);

                    if (ret == null)
                    {
                        stream.Dispose();
                    }
                }
                catch
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns false when the wrapper holds no Image, or when both PNG and JPEG encoding fail.
        /// </summary>
        public override bool Save(Stream stream, BaseImage image)
        {
            WindowsFormsImage wimg = image as WindowsFormsImage;
            bool ret = true;

            if (wimg.Image != null)
            {
                try
                {
                    wimg.Image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                }
                catch
                {
                    try
                    {
                        // Rewinds before the JPEG attempt so that it writes from the start of the
                        // stream, over whatever the failed PNG attempt left.
                        stream.Seek(0, SeekOrigin.Begin);
                        wimg.Image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                    catch
                    {
                        ret = false;
                    }
                }
            }
            else
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Draws the original onto a new bitmap of the same size through ColorMatrixForGrayScale
        /// and then disposes the original. Callers must use only the returned bitmap afterwards.
        /// </summary>
        private Bitmap MakeGrayscale(Image original)
        {
            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
            using (original)
            using (Graphics g = Graphics.FromImage(newBitmap))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                // set the color matrix attribute
                attributes.SetColorMatrix(ColorMatrixForGrayScale);

                // draw the original image on the new image using the grayscale color matrix
                g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
            }

            return newBitmap;
        }
    }
}
