/*
 * Static helpers for the timeline engine: Base64 round-tripping of images, random name strings, a
 * factory that maps each filter type to a fresh parameter object, rendering text into transparent
 * bitmaps, cropping a bitmap to its visible pixels, alpha-to-opacity conversion and hit-testing.
 * The hit-test overloads hold no state. Each one fills in defaults, such as the preferred aperture
 * width, an empty track name and FindOptions.None, and then passes through one private method per
 * family. That method adds the control's grapher and its current visual window before calling
 * Miscel. Every bitmap returned here is newly created and is the caller's to dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VideoTimeline.TracksCore;
using VideoTimeline.TrackItems;
using Lorbefen.BrimeNia.Core;
using System.IO;
using VideoTimeline.ImageFilter;
using System.Web;
using System.Drawing.Drawing2D;

namespace VideoTimeline.Engine
{
    public static class Utils
    {
        #region conversions

        /// <summary>
        /// Saves the image in the given format into memory and returns the bytes as Base64; every 3
        /// bytes become 4 characters, so a 300-byte PNG yields a 400-character string.
        /// </summary>
        public static string ImageToBase64(Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Convert Image to byte[]
                image.Save(ms, format);
                // ToArray copies only the bytes actually written, not the stream's spare capacity.
                byte[] imageBytes = ms.ToArray();

                // Convert byte[] to Base64 String
                string base64String = Convert.ToBase64String(imageBytes);
                return base64String;
            }
        }

        /// <summary>
        /// Decodes a string produced by ImageToBase64; Convert.FromBase64String throws
        /// FormatException on text that is not valid Base64, and Image.FromStream throws
        /// ArgumentException when the bytes are not a readable image.
        /// </summary>
        public static Image Base64ToImage(string base64String)
        {
            // Convert Base64 String to byte[]
            byte[] imageBytes = Convert.FromBase64String(base64String);
            // The stream is not disposed because GDI+ needs the stream behind an Image to stay
            // open for as long as the image is used.
            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);

            // Convert byte[] to Image
            ms.Write(imageBytes, 0, imageBytes.Length);
            // The true argument makes GDI+ apply colour management information embedded in the
            // image data.
            Image image = Image.FromStream(ms, true);
            return image;
        }

        #endregion conversions

        #region filters

        /// <summary>
        /// Path.GetRandomFileName returns an 8.3-style name of eight characters, a dot and three
        /// more, so removing the dot leaves an 11-character string of lowercase letters and digits.
        /// </summary>
        public static string GetRandomString()
        {
            string randomString = Path.GetRandomFileName();
            randomString = randomString.Replace(".", string.Empty);
            return randomString;
        }

        /// <summary>
        /// Returns a new parameter object on each call, so a caller can change it without affecting
        /// anyone else. Every ImageFilterType value except None has its own case. None, and any
        /// integer cast to the enum outside its defined values, gets the base ImageFilterParams.
        /// </summary>
        public static ImageFilterParams GetImageFilterParams(ImageFilterType type)
        {
            switch (type)
            {
                case ImageFilterType.GrayScale:
                    return new GrayscaleParams();
                case ImageFilterType.Sepia:
                    return new SepiaParams();
                case ImageFilterType.Invert:
                    return new InvertParams();
                case ImageFilterType.RotateChannels:
                    return new RotateChannelsParams();
                case ImageFilterType.ColourFiltering:
                    return new ColourFilteringParams();
                case ImageFilterType.HueModifiers:
                    return new HueModifiersParams();
                case ImageFilterType.SaturationCorrection:
                    return new SaturationCorrectionParams();
                case ImageFilterType.BrightnessCorrection:
                    return new BrightnessCorrectionParams();
                case ImageFilterType.ContrastCorrection:
                    return new ContrastCorrectionParams();
                case ImageFilterType.HSLFiltering:
                    return new HSLFilteringParams();
                case ImageFilterType.YCbCrLinear:
                    return new YCbCrLinearParams();
                case ImageFilterType.YCbCrFiltering:
                    return new YCbCrFilteringParams();
                case ImageFilterType.Threshold:
                    return new ThresholdParams();
                case ImageFilterType.FloydSteinbergDithering:
                    return new FloydSteinbergDitheringParams();
                case ImageFilterType.OrderedDithering:
                    return new OrderedDitheringParams();
                case ImageFilterType.Convolution:
                    return new ConvolutionParams();
                case ImageFilterType.Sharpen:
                    return new SharpenParams();
                case ImageFilterType.DifferenceEdgeDetector:
                    return new DifferenceEdgeDetectorParams();
                case ImageFilterType.HomogenityEdgeDetector:
                    return new HomogenityEdgeDetectorParams();
                case ImageFilterType.SobelEdgeDetector:
                    return new SobelEdgeDetectorParams();
                case ImageFilterType.LevelsLinear:
                    return new LevelsLinearParams();
                case ImageFilterType.Jitter:
                    return new JitterParams();
                case ImageFilterType.OilPainting:
                    return new OilPaintingParams();
                case ImageFilterType.GaussianBlur:
                    return new GaussianBlurParams();
                case ImageFilterType.MotionBlur:
                    return new MotionBlurParams();
                case ImageFilterType.Texturer:
                    return new TexturerParams();
                case ImageFilterType.Pixelate:
                    return new PixelateParams();
                case ImageFilterType.WetFloor:
                    return new WetFloorParams();
                case ImageFilterType.ZoomBlur:
                    return new ZoomBlurParams();
                case ImageFilterType.Highlight:
                    return new HighlightParams();
                case ImageFilterType.ChromaKey:
                    return new ChromaKeyParams();
                case ImageFilterType.FragmentBlur:
                    return new FragmentBlurParams();
                default:
                    return new ImageFilterParams();
            }
        }

        #endregion filters

        #region images

        /// <summary>
        /// Renders text in black onto a transparent bitmap whose size is drawRect's width and
        /// height truncated to integers, so 120.9 by 30.2 gives 120 by 30. The text is laid out in
        /// drawRect itself, so a nonzero X or Y shifts it by that much inside the bitmap. A width
        /// or height below 1 makes the Bitmap constructor throw ArgumentException.
        /// </summary>
        public static Bitmap CreateBitmapImage(string sImageText, Font objFont, RectangleF drawRect, StringFormat strFormat)
        {
            int nWidth = (int)drawRect.Width;
            int nHeight = (int)drawRect.Height;

            Bitmap objBmpImage = new Bitmap(nWidth, nHeight);

            Graphics objGraphics = Graphics.FromImage(objBmpImage);

            // Clearing to Transparent leaves alpha 0 everywhere except the drawn glyphs, which is
            // the test CropBitmap uses to find visible pixels.
            objGraphics.Clear(Color.Transparent);
            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            objGraphics.CompositingQuality = CompositingQuality.HighQuality;

            using (Brush objBrush = new SolidBrush(Color.Black))
            {
                objGraphics.DrawString(sImageText, objFont, objBrush, drawRect, strFormat);
            }
            // Flush pushes any pending drawing into the bitmap before the Graphics is released;
            // the bitmap itself stays undisposed because it is returned.
            objGraphics.Flush();
            objGraphics.Dispose();

            return objBmpImage;
        }

        /// <summary>
        /// Sizes the bitmap from the measured text instead of a given rectangle and draws at the
        /// origin; a measurement of 57.8 by 18.4 gives a 57 by 18 bitmap, because the int casts
        /// drop the fractions.
        /// </summary>
        public static Bitmap CreateBitmapImage(string sImageText, Font objFont)
        {
            // This 1 by 1 bitmap only supplies a Graphics for MeasureString, since a Graphics has
            // to be made from an image or a device.
            Bitmap objBmpImage = new Bitmap(1, 1);

            int nWidth = 0, nHeight = 0;

            Graphics objGraphics = Graphics.FromImage(objBmpImage);

            nWidth = (int)objGraphics.MeasureString(sImageText, objFont).Width;
            nHeight = (int)objGraphics.MeasureString(sImageText, objFont).Height;

            objGraphics.Dispose();
            // Creates a new bitmap of the measured size from the 1 by 1 one; its content is
            // cleared just below, so only the size carries over.
            objBmpImage = new Bitmap(objBmpImage, new Size(nWidth, nHeight));
            objGraphics = Graphics.FromImage(objBmpImage);

            objGraphics.Clear(Color.Transparent);
            objGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            objGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            using (Brush objBrush = new SolidBrush(Color.Black))
            {
                objGraphics.DrawString(sImageText, objFont, objBrush, 0, 0);
            }
            objGraphics.Flush();
            objGraphics.Dispose();

            return objBmpImage;
        }

        /// <summary>
        /// Finds the smallest rectangle holding every pixel with alpha above zero and returns a
        /// copy of that region as a new bitmap. The rectangle's inclusive corners are reported
        /// through min and max. GetPixel runs once per pixel, so a 1920 by 1080 image costs about
        /// two million calls.
        /// </summary>
        public static Bitmap CropBitmap(Bitmap original, out Point min, out Point max)
        {
            // The sentinels lie outside any pixel index, so the first visible pixel found sets
            // both corners.
            min = new Point(int.MaxValue, int.MaxValue);
            max = new Point(int.MinValue, int.MinValue);

            for (int i = 0; i < original.Width; ++i)
            {
                for (int j = 0; j < original.Height; ++j)
                {
                    if (original.GetPixel(i, j).A > 0)
                    {
                        if (i < min.X) min.X = i;
                        if (j < min.Y) min.Y = j;
                        if (i > max.X) max.X = i;
                        if (j > max.Y) max.Y = j;
                    }
                }
            }
            // max is inclusive, so the width is max.X - min.X + 1; visible pixels spanning x 2 to
            // 5 give width 4.
            Rectangle rc = new Rectangle(min.X, min.Y, max.X - min.X + 1, max.Y - min.Y + 1);
            // If no pixel is visible, the sentinels survive into min and max. Under C#'s default
            // unchecked arithmetic, int.MinValue - int.MaxValue + 1 wraps to 2, so the new bitmap
            // is 2 by 2.
            Bitmap cropped = new Bitmap(rc.Width, rc.Height);
            using (Graphics g = Graphics.FromImage(cropped))
            {
                // Copies the source region rc, at pixel scale, to the top-left corner of the new
                // bitmap.
                g.DrawImage(original, 0, 0, rc, GraphicsUnit.Pixel);
            }
            return cropped;
        }

        #endregion images

        #region colors

        /// <summary>
        /// Maps alpha 0..255 onto 0..1; alpha 128 gives about 0.502.
        /// </summary>
        public static float GetOpacity(Color color)
        {
            return (float)(color.A) / 255f;
        }

        /// <summary>
        /// Inverse of GetOpacity, keeping the colour's RGB. Math.Round rounds halves to even, so an
        /// opacity of 0.5 gives 127.5 and then 128. An opacity that rounds to an alpha outside
        /// 0..255, such as 1.01 giving 258, makes Color.FromArgb throw ArgumentException.
        /// </summary>
        public static Color SetOpacity(Color color, float opacity)
        {
            return Color.FromArgb(
                (int)(Math.Round(opacity * 255f)),
                color);
        }

        #endregion colors

        #region FindTrackItem

        /// <summary>
        /// Uses the preferred aperture width, an empty track name and no options, and returns the
        /// matched track, object id and point number through the out values.
        /// </summary>
        public static bool FindTrackItem(TrackControl gm, double x, double y, out Track resultTrack, out int resultOid, out int resultNumPoint)
        {
            return DoFindTrackItem(gm, x, y, TimelineGlobals.Preferences.ApertureWidth, String.Empty, out resultTrack, out resultOid, out resultNumPoint, null, FindOptions.None, null, null);
        }

        /// <summary>
        /// The caller chooses the aperture and track name, and list is passed through to Miscel.
        /// </summary>
        public static bool FindTrackItem(TrackControl gm, double x, double y, int aperture, string trackName, out Track nLayer, out int oid, out int nPoint, List<TrackOidPair> list)
        {
            return DoFindTrackItem(gm, x, y, aperture, trackName, out nLayer, out oid, out nPoint, list, FindOptions.None, null, null);
        }

        /// <summary>
        /// The only FindTrackItem overload that forwards a discard list, as DoFindTrackItem's
        /// discardShapes; the single-hit out values are locals and are dropped.
        /// </summary>
        public static bool FindTrackItem(TrackControl gm, double x, double y, List<TrackOidPair> list, List<int> ignoreShapes)
        {
            Track resultTrack;
            int resultOid, resultNumPoint;

            return DoFindTrackItem(gm, x, y, TimelineGlobals.Preferences.ApertureWidth, String.Empty, out resultTrack, out resultOid, out resultNumPoint, list, FindOptions.None, null, ignoreShapes);
        }

        public static bool FindTrackItem(TrackControl gm, double x, double y, List<TrackOidPair> list)
        {
            Track resultTrack;
            int resultOid, resultNumPoint;

            return DoFindTrackItem(gm, x, y, TimelineGlobals.Preferences.ApertureWidth, String.Empty, out resultTrack, out resultOid, out resultNumPoint, list, FindOptions.None, null, null);
        }

        /// <summary>
        /// Forwards selectedLayers with all other settings at their defaults.
        /// </summary>
        public static bool FindTrackItem(TrackControl gm, double x, double y, out Track resultTrack, out int resultOid, out int resultNumPoint, List<string> selectedLayers)
        {
            return DoFindTrackItem(gm, x, y, TimelineGlobals.Preferences.ApertureWidth, String.Empty, out resultTrack, out resultOid, out resultNumPoint, null, FindOptions.None, selectedLayers, null);
        }

        public static bool FindTrackItem(TrackControl gm, double x, double y, int aperture, string trackName, out Track resultTrack, out int resultOid, out int resultNumPoint, List<TrackOidPair> list, FindOptions options)
        {
            return DoFindTrackItem(gm, x, y, aperture, trackName, out resultTrack, out resultOid, out resultNumPoint, list, options, null, null);
        }

        public static bool FindTrackItem(TrackControl gm, double x, double y, int aperture, string trackName, out Track resultTrack, out int resultOid, out int resultNumPoint, List<TrackOidPair> list, FindOptions options, List<string> selectedLayers)
        {
            return DoFindTrackItem(gm, x, y, aperture, trackName, out resultTrack, out resultOid, out resultNumPoint, list, options, selectedLayers, null);
        }

        /// <summary>
        /// Every public FindTrackItem ends here. It adds the control's TracksSource, its Grapher
        /// and the grapher's current VisualWindow, so the test uses the view as it stands at the
        /// time of the call.
        /// </summary>
        private static bool DoFindTrackItem(TrackControl gm, double x, double y, int aperture, string trackName, out Track resultTrack, out int resultOid, out int resultNumPoint, List<TrackOidPair> List, FindOptions options, List<string> selectedLayers, List<int> discardShapes)
        {
            return Miscel.FindTrackItem(gm.TracksSource, gm.Grapher, gm.Grapher.CurrentParams.VisualWindow, x, y, aperture, trackName, out resultTrack, out resultOid, out resultNumPoint, List, options, selectedLayers, discardShapes);
        }
        #endregion

        #region DrawFindTrackItem

        /// <summary>
        /// The same set of overloads as FindTrackItem, but for the draw-track control, returning
        /// DrawTrack results.
        /// </summary>
        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, double x, double y, out MediaDraw.DrawTracks.DrawTrack resultTrack, out int resultOid, out int resultNumPoint)
        {
            return DrawDoFindTrackItem(gm, x, y, TimelineGlobals.Preferences.ApertureWidth, String.Empty, out resultTrack, out resultOid, out resultNumPoint, null, FindOptions.None, null, null);
        }

        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, double x, double y, int aperture, string trackName, out MediaDraw.DrawTracks.DrawTrack nLayer, out int oid, out int nPoint, List<MediaDraw.DrawTracks.DrawTrackOidPair> list)
        {
            return DrawDoFindTrackItem(gm, x, y, aperture, trackName, out nLayer, out oid, out nPoint, list, FindOptions.None, null, null);
        }

        /// <summary>
        /// Like its FindTrackItem counterpart, this is the only draw overload that forwards a
        /// discard list.
        /// </summary>
        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, double x, double y, List<MediaDraw.DrawTracks.DrawTrackOidPair> list, List<int> ignoreShapes)
        {
            MediaDraw.DrawTracks.DrawTrack resultTrack;
            int resultOid, resultNumPoint;

            return DrawDoFindTrackItem(gm, x, y, TimelineGlobals.Preferences.ApertureWidth, String.Empty, out resultTrack, out resultOid, out resultNumPoint, list, FindOptions.None, null, ignoreShapes);
        }

        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, double x, double y, List<MediaDraw.DrawTracks.DrawTrackOidPair> list)
        {
            MediaDraw.DrawTracks.DrawTrack resultTrack;
            int resultOid, resultNumPoint;

            return DrawDoFindTrackItem(gm, x, y, TimelineGlobals.Preferences.ApertureWidth, String.Empty, out resultTrack, out resultOid, out resultNumPoint, list, FindOptions.None, null, null);
        }

        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, double x, double y, out MediaDraw.DrawTracks.DrawTrack resultTrack, out int resultOid, out int resultNumPoint, List<string> selectedLayers)
        {
            return DrawDoFindTrackItem(gm, x, y, TimelineGlobals.Preferences.ApertureWidth, String.Empty, out resultTrack, out resultOid, out resultNumPoint, null, FindOptions.None, selectedLayers, null);
        }

        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, double x, double y, int aperture, string trackName, out MediaDraw.DrawTracks.DrawTrack resultTrack, out int resultOid, out int resultNumPoint, List<MediaDraw.DrawTracks.DrawTrackOidPair> list, FindOptions options)
        {
            return DrawDoFindTrackItem(gm, x, y, aperture, trackName, out resultTrack, out resultOid, out resultNumPoint, list, options, null, null);
        }

        public static bool DrawFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, double x, double y, int aperture, string trackName, out MediaDraw.DrawTracks.DrawTrack resultTrack, out int resultOid, out int resultNumPoint, List<MediaDraw.DrawTracks.DrawTrackOidPair> list, FindOptions options, List<string> selectedLayers)
        {
            return DrawDoFindTrackItem(gm, x, y, aperture, trackName, out resultTrack, out resultOid, out resultNumPoint, list, options, selectedLayers, null);
        }

        /// <summary>
        /// Unlike DoFindTrackItem, this passes the control itself to Miscel rather than its
        /// TracksSource.
        /// </summary>
        private static bool DrawDoFindTrackItem(MediaDraw.DrawTracks.DrawTrackControl gm, double x, double y, int aperture, string trackName, out MediaDraw.DrawTracks.DrawTrack resultTrack, out int resultOid, out int resultNumPoint, List<MediaDraw.DrawTracks.DrawTrackOidPair> List, FindOptions options, List<string> selectedLayers, List<int> discardShapes)
        {
            return Miscel.DrawFindTrackItem(gm, gm.Grapher, gm.Grapher.CurrentParams.VisualWindow, x, y, aperture, trackName, out resultTrack, out resultOid, out resultNumPoint, List, options, selectedLayers, discardShapes);
        }
        #endregion
    }

}
