/*
 * Draws a picture stretched over the shape's rectangle. The picture is either one the shape holds
 * or one looked up by name through Globals.Preferences.GetImage, which asks the GetCustomImage
 * event first and then the images dictionary. Only DrawMode.Normal paints the picture; every other
 * mode is drawn by the base rectangle. SaveToStream does not write the held picture, so only the
 * name and the opacity survive a save and load.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SolleVik.Core
{
    /// <summary>
    /// A rectangle showing a picture: either an image of its own or one of the preferences' images, by name.
    /// </summary>
    public class ImageShape : RectangleShape
    {
        protected override int GetTypeID()
        {
            return (int)ShapeType.Image;
        }

        /// <summary>
        /// Never null: the constructor and the setter turn null into an empty string, so
        /// BinaryWriter.Write always gets a string.
        /// </summary>
        private string _ImageName = string.Empty;
        private Image _Image;
        /// <summary>
        /// The setter keeps this within 0 to 1, but LoadFromStream assigns it directly without
        /// clamping.
        /// </summary>
        private float _Opacity = 1f;

        public ImageShape() : base()
        {
        }

        public ImageShape(PointReal p1, PointReal p2, string imageName) : base(p1, p2)
        {
            _ImageName = imageName ?? string.Empty;
        }

        public ImageShape(PointReal p1, PointReal p2, Image image) : base(p1, p2)
        {
            _Image = image;
        }

        /// <summary>The name the picture is looked up by in Globals.Preferences.Images.</summary>
        public string ImageName
        {
            get { return _ImageName; }
            set { _ImageName = value ?? string.Empty; }
        }

        /// <summary>The shape's own picture; when null the named one is drawn.</summary>
        public Image Image
        {
            get { return _Image; }
            set { _Image = value; }
        }

        /// <summary>0 (transparent) to 1 (opaque).</summary>
        public float Opacity
        {
            get { return _Opacity; }
            // Example: 1.5 is stored as 1 and -0.2 as 0.
            set { _Opacity = Math.Max(0f, Math.Min(1f, value)); }
        }

        public override void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode drawMode)
        {
            if (drawMode == DrawMode.Normal)
            {
                bool dispose = false;
                // A held picture wins over the name, and dispose stays false for it, so the
                // shape's own image is never disposed here.
                Image image = _Image ?? Globals.Preferences.GetImage(_ImageName, out dispose);
                if (image != null)
                {
                    Vector pts = DrawPoints;
                    PointF[] dest = new PointF[3];
                    // Upper-left, upper-right and lower-left corners of the bounds, or of the drawn rectangle.
                    dest[0] = grapher.RealToPointF(new PointReal(Bounds.Xmin, Bounds.Ymax));
                    dest[1] = grapher.RealToPointF(new PointReal(Bounds.Xmax, Bounds.Ymax));
                    dest[2] = grapher.RealToPointF(new PointReal(Bounds.Xmin, Bounds.Ymin));
                    // With four or more drawn points and no transform, the picture follows drawn
                    // corners 0, 1 and 3 instead of the bounds, and DrawImage maps it onto that
                    // parallelogram.
                    if (pts.Count >= 4 && !HasTransform())
                    {
                        dest[0] = grapher.RealToPointF(pts[0]);
                        dest[1] = grapher.RealToPointF(pts[1]);
                        dest[2] = grapher.RealToPointF(pts[3]);
                    }
                    using (ImageAttributes attr = new ImageAttributes())
                    {
                        ColorMatrix cm = new ColorMatrix();
                        // Matrix33 scales the alpha channel, so 0.5 draws the picture at half its
                        // own opacity.
                        cm.Matrix33 = _Opacity;
                        attr.SetColorMatrix(cm);
                        graphics.DrawImage(image, dest, new RectangleF(0, 0, image.Width, image.Height), GraphicsUnit.Pixel, attr);
                    }
                    // Only pictures that GetImage marked as handed over are disposed; pictures
                    // from the dictionary stay cached.
                    if (dispose) image.Dispose();
                }
            }
            else base.Draw(grapher, graphics, clipArea, drawMode);
        }

        public override void LoadFromStream(BinaryReader r)
        {
            // Reads in the order SaveToStream writes: base fields, then the name, then the
            // opacity.
            base.LoadFromStream(r);
            _ImageName = r.ReadString();
            _Opacity = r.ReadSingle();
        }

        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);
            w.Write(_ImageName);
            w.Write(_Opacity);
        }
    }
}
