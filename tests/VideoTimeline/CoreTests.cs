/*
 * Checks a project's full round trip: NewProject writes an 8x8 red PNG, builds a TracksSource on
 * in-memory storage with that picture on the first track, and saves it to a temp file. The tests
 * then open and render it, select items, fill and restore template fields, and export it to
 * scripts. Further tests run the transitions and every image filter on plain filled bitmaps. Each
 * test makes its own temp files. MediaShapesFixture shares the global shape registrations across
 * the class.
 */
using System;
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using VideoTimeline;
using VideoTimeline.Engine;
using VideoTimeline.ImageFilter;
using VideoTimeline.Transitions;
using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;
using Xunit;

namespace Marketing.Tests.VideoTimeline
{
    // The program registers its media shapes once at start, in the library's shape slots; the tests give
    // the slots back afterwards, as the library's own tests store its plain shapes.
    public class MediaShapesFixture : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this copy of the registrations is
        /// taken before RegisterMediaShapes adds the media shapes.
        /// </summary>
        private readonly List<ShapeRegistration> _Core = Globals.RegisteredShapes.ConvertAll(r => new ShapeRegistration(r.Type, r.Name));
        public MediaShapesFixture() { MediaGlobals.RegisterMediaShapes(); }
        /// <summary>
        /// Clearing and re-adding the snapshot removes whatever RegisterMediaShapes added, so other
        /// test classes see the original list.
        /// </summary>
        public void Dispose() { Globals.RegisteredShapes.Clear(); Globals.RegisteredShapes.AddRange(_Core); }
    }

    /// <summary>
    /// xUnit creates MediaShapesFixture once for all tests in this class and disposes it after the
    /// last one.
    /// </summary>
    public class CoreTests : IClassFixture<MediaShapesFixture>
    {
        // A new project (five empty tracks) with a red picture on the first track from 0 to 2 s, saved to a file.
        private static TracksSource NewProject(string file, string picture)
        {
            using (Bitmap red = new Bitmap(8, 8))
            {
                using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
                red.Save(picture, ImageFormat.Png);
            }
            TracksSource source = new TracksSource();
            MemSourceStorage storage = new MemSourceStorage(source);
            storage.New();
            source.Width = 64; source.Height = 48;
            // The tests later load this item back with LoadTrackItem(1).
            ImageTrackItem item = new ImageTrackItem(picture, TimeSpan.Zero, TimeSpan.FromSeconds(2), 1);
            source.Tracks[0].AddTrackItem(item);
            source.SaveAs(file);
            return source;
        }

        [Fact]
        public void ProjectSavesOpensAndRendersAFrame()
        {
            // GetTempFileName creates the project file, and ChangeExtension gives a .png path
            // beside a second temp file; NewProject saves the picture to that path.
            string file = Path.GetTempFileName(), picture = Path.ChangeExtension(Path.GetTempFileName(), ".png");
            NewProject(file, picture);
            TracksSource opened = new TracksSource();
            opened.Storage = new MemSourceStorage(opened);
            // Storage is assigned before Open so the fresh source has somewhere to read the
            // project into.
            opened.Open(file, null);
            Assert.Equal(5, opened.Tracks.Count);
            Assert.Equal(64, opened.Width);
            // TotalTime follows the only item, which ends at 2 s.
            Assert.Equal(TimeSpan.FromSeconds(2), opened.TotalTime);
            ImageTrackItem item = (ImageTrackItem)opened.Tracks[0].LoadTrackItem(1);
            Assert.Equal(picture, item.ImageShape.ImageName);
            // At 1 s the picture covers the frame, so the centre pixel (32, 24) of the 64x48 frame
            // is red.
            using (Bitmap frame = (Bitmap)opened.GetImageAtSampleTime(TimeSpan.FromSeconds(1), false))
            {
                Assert.Equal(new Size(64, 48), frame.Size);
                Assert.Equal(Color.Red.ToArgb(), frame.GetPixel(32, 24).ToArgb());
            }
            // At 3 s the picture has ended and the same pixel is black.
            using (Bitmap after = (Bitmap)opened.GetImageAtSampleTime(TimeSpan.FromSeconds(3), false))
                Assert.Equal(Color.Black.ToArgb(), after.GetPixel(32, 24).ToArgb());
        }
    
        [Fact]
        public void SelectionTogglesAndUnselectsItems()
        {
            string file = Path.GetTempFileName(), picture = Path.ChangeExtension(Path.GetTempFileName(), ".png");
            TracksSource source = NewProject(file, picture);
            Track track = source.Tracks[0];
            TracksSelection selection = new TracksSelection();
            selection.Toggle(track, 1);
            Assert.True(selection.IsSelected(track, 1));
            // Adding an item that Toggle already selected leaves the count at 1 rather than 2.
            selection.Add(track, 1);
            Assert.Equal(1, selection.SelectedCount);
            selection.Unselect(track, 1);
            Assert.False(selection.IsSelected(track, 1));
        }

        /// <summary>
        /// The viewport takes the project size and the window spans 0 to Width and 0 to Height, so
        /// the grapher covers the whole project frame.
        /// </summary>
        private static Grapher Frame(TracksSource source)
        {
            Grapher grapher = new Grapher(96, 96);
            grapher.SetViewPort(new Size(source.Width, source.Height));
            grapher.SetWindow(0, source.Width, 0, source.Height);
            return grapher;
        }

        [Fact]
        public void TemplateFillsFieldsAndRestores()
        {
            string file = Path.GetTempFileName(), picture = Path.ChangeExtension(Path.GetTempFileName(), ".png");
            TracksSource source = NewProject(file, picture);
            ImageTrackItem image = (ImageTrackItem)source.Tracks[0].LoadTrackItem(1);
            image.FieldName = "Photo";
            // The edited item is written back under the same id so that ReplaceDynamicInfo sees
            // the field name.
            source.Tracks[0].UpdateTrackItem(1, image);
            MultilineTextTrackItem text = new MultilineTextTrackItem();
            text.TextShape.Text = "Dear [Name], [Unknown]";
            int textOid = source.Tracks[1].AddTrackItem(text);
            AnimatorTrackItem animator = new AnimatorTrackItem();
            // The "[City]" placeholder sits in a shape inside an animator, so replacement has to
            // reach shapes nested in layers, not only top-level items.
            int cityOid = animator.Cad.Layers[0].AddShape(new MediaTextExShape(new PointReal(0, 0), "[City]", 40, 10, 8, 0));
            int animatorOid = source.Tracks[2].AddTrackItem(animator);
            source.SolveExpression += (s, e) => e.Result = e.Expression == "Photo" ? "shop.png" : e.Expression == "[Name]" ? "Ann" : e.Expression == "[City]" ? "Sevilla" : null;
            source.ReplaceDynamicInfo(Frame(source));
            Assert.Equal("Sevilla", City(source, animatorOid, cityOid));
            Assert.Equal("shop.png", ((ImageTrackItem)source.Tracks[0].LoadTrackItem(1)).ImageShape.ImageName);
            Assert.Equal("Dear Ann, [Unknown]", ((MultilineTextTrackItem)source.Tracks[1].LoadTrackItem(textOid)).TextShape.Text);
            // RestoreDynamicInfo must bring back all three originals: the picture path, the text
            // with its placeholders, and "[City]".
            source.RestoreDynamicInfo();
            Assert.Equal(picture, ((ImageTrackItem)source.Tracks[0].LoadTrackItem(1)).ImageShape.ImageName);
            Assert.Equal("Dear [Name], [Unknown]", ((MultilineTextTrackItem)source.Tracks[1].LoadTrackItem(textOid)).TextShape.Text);
            Assert.Equal("[City]", City(source, animatorOid, cityOid));
        }

        private static string City(TracksSource source, int animatorOid, int cityOid)
        {
            // Follows track 2 to the animator item, then layer 0 to the text shape with the given
            // id.
            return ((MediaTextExShape)((AnimatorTrackItem)source.Tracks[2].LoadTrackItem(animatorOid)).Cad.Layers[0].LoadShape(cityOid)).Text;
        }

        [Fact]
        public void ProjectExportsToCanvasScripts()
        {
            string file = Path.GetTempFileName(), picture = Path.ChangeExtension(Path.GetTempFileName(), ".png");
            TracksSource source = NewProject(file, picture);
            // A random directory name keeps the exported images and sounds of separate runs apart.
            string images = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            AnimatorTrackItem animator = new AnimatorTrackItem();
            animator.Cad.Layers[0].AddShape(new MediaEllipseShape(new PointReal(0, 0), new PointReal(10, 5)) { RotationAngle = 12.5 });
            source.Tracks[2].AddTrackItem(animator);
            // Under a culture that writes a decimal comma the scripts still get a decimal point.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
            List<string> scripts;
            // The same directory receives both images and sounds, kept apart by the "img/" and
            // "snd/" prefixes. The culture is restored in finally even if the export throws.
            try { scripts = source.Source2JavaScript(Frame(source), false, false, true, images, "img/", true, false, images, "snd/", "wowza", false); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            // Three scripts come back, and the third one names the item type, carries "wowza" and
            // holds the ellipse rotation.
            Assert.Equal(3, scripts.Count);
            Assert.Contains("ImageTrackItem", scripts[2]);
            Assert.Contains("wowza", scripts[2]);
            Assert.Contains("shape.rotationAngle = 12.5;", scripts[2]);
        }
    
        private static Bitmap Filled(Color color, int w, int h)
        {
            // 32bppArgb keeps an alpha channel, so GetPixel comparisons see exact ARGB values.
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(color);
            return bmp;
        }

        [Fact]
        public void TransitionsMoveFromOneImageToTheOther()
        {
            using (Bitmap a = Filled(Color.Red, 40, 20), b = Filled(Color.Blue, 40, 20), target = Filled(Color.White, 40, 20))
            {
                foreach (TransEffects effect in new[] { TransEffects.Fade, TransEffects.WipeRight })
                {
                    using (ImageTransitionEffects t = new ImageTransitionEffects(effect, a, b, target, 20, TimeSpan.FromSeconds(1), 25))
                    {
                        // Right after construction the target already shows the first image, red.
                        Assert.Equal(Color.Red.ToArgb(), target.GetPixel(20, 10).ToArgb());
                        t.Update(TimeSpan.FromMilliseconds(500));
                        // Half way through, a fade mixes red and blue at the centre, so both
                        // channels exceed 100. WipeRight is sampled at x=5, near the left edge,
                        // which should already be blue.
                        Color mid = target.GetPixel(effect == TransEffects.Fade ? 20 : 5, 10);
                        Assert.True(mid.B > 100 && (effect != TransEffects.Fade || mid.R > 100), effect + " half way: " + mid);
                        t.Update(TimeSpan.FromSeconds(1));
                        // After the full second, even the right-side pixel at x=35 is blue for
                        // both effects.
                        Assert.Equal(Color.Blue.ToArgb(), target.GetPixel(35, 10).ToArgb());
                    }
                }
            }
        }

        [Fact]
        public void EachImageFilterChangesTheBitmap()
        {
            List<string> failed = new List<string>();
            foreach (ImageFilterType type in Enum.GetValues(typeof(ImageFilterType)))
            {
                if (type == ImageFilterType.None) continue;
                // A fresh bitmap is made on each pass because ApplyFilter takes it by ref and may
                // change or replace it.
                Bitmap bmp = Filled(Color.FromArgb(200, 120, 40), 24, 24);
                // The navy and lime squares add edges and a green area, giving edge filters and
                // the green chroma key something to change.
                using (Graphics g = Graphics.FromImage(bmp)) { g.FillRectangle(Brushes.Navy, 5, 5, 8, 8); g.FillRectangle(Brushes.Lime, 16, 16, 8, 8); }
                // The clone keeps the untouched pixels for the comparison below.
                Bitmap before = (Bitmap)bmp.Clone();
                ImageFilterParams filter = Utils.GetImageFilterParams(type);
                if (filter is ChromaKeyParams) ((ChromaKeyParams)filter).ChromaType = ChromaKeyType.KeyGreen;
                Bitmap after = filter.ApplyFilter(ref bmp);
                // A size change counts as a change; otherwise the pixel loop stops at the first
                // difference.
                bool same = after != null && after.Size == before.Size;
                for (int y = 0; y < 24 && same; y++)
                    for (int x = 0; x < 24 && same; x++)
                        same = after.GetPixel(x, y) == before.GetPixel(x, y);
                // Names are collected so that one failing run lists every filter that returned
                // null or left the bitmap unchanged.
                if (after == null || same) failed.Add(type.ToString());
            }
            Assert.Empty(failed);
        }
    }
}
