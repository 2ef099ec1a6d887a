/*
 * Blurs the part of the frame image covered by an area-guide shape, with a Gaussian radius that
 * goes from RadiusStart to RadiusEnd as the animation position advances. BeforeStart checks once
 * that the linked shape is an area guide. On each rendered step, Update recomputes the shape
 * bounds, copies that pixel rectangle out of Image, blurs the copy and draws it back in place.
 */
using System;
using System.Drawing;
using VideoTimeline.ImageFilter;
using VideoTimeline.MediaDraw.Shapes;
using System.IO;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventBlurAreaGuide : EventBase
    {
        /// <summary>
        /// Set after the first successful shape check and never cleared, so later Start runs of
        /// this instance skip the check.
        /// </summary>
        private bool _ReadDone;

        private int _RadiusStart = 2;
        private int _RadiusEnd = 2;

        public EventBlurAreaGuide(Lorbefen.BrimeNia.Core.Layer layer, int oid) : base(layer, oid)
        {
        }

        protected override string GetDescription()
        {
            return "Blur Area Guide";
        }

        public int RadiusStart
        {
            get { return _RadiusStart;  }
            set { _RadiusStart = value; }
        }

        public int RadiusEnd
        {
            get { return _RadiusEnd; }
            set { _RadiusEnd = value; }
        }

        /// <summary>
        /// Reads in the order SaveToStream writes: first the base block, then this class's own
        /// version short, then both radii.
        /// </summary>
        public override void LoadFromStream(System.IO.BinaryReader reader)
        {
            base.LoadFromStream(reader);
            var version = reader.ReadInt16();
            _RadiusStart = reader.ReadInt32();
            _RadiusEnd = reader.ReadInt32();
        }

        public override void SaveToStream(System.IO.BinaryWriter writer)
        {
            base.SaveToStream(writer);

            var version = (short)100;
            writer.Write(version);
            writer.Write(_RadiusStart);
            writer.Write(_RadiusEnd);
        }

        public override void BeforeStart()
        {
            if (!_ReadDone)
            {
                var shape = Layer.LoadShape(Oid);
                if (shape == null || !(shape is MediaAreaGuideShape)) throw new ArgumentException(string.Format("Shape not found or incorrect type (use only an area guide) {0}.{1}", Layer.Name, Oid));
                _ReadDone = true;
            }
            base.BeforeStart();
        }

        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            // interpolation - calculate radius to use
            var delta = _RadiusEnd - _RadiusStart;
            // For RadiusStart 2, RadiusEnd 10 and position 0.5, this gives 2 + 8 × 0.5 = 6. The
            // int cast truncates, so position 0.3 gives 4.4, which becomes 4.
            var radius = (int)(_RadiusStart + (delta * position));

            var shape = Layer.LoadShape(Oid);
            shape.UpdateBounds(Grapher);

            var rect = Grapher.RealToRect(shape.Bounds);

            using (Bitmap bmp = new Bitmap(rect.Width, rect.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // Copies the rect area of Image, in pixels, to the bitmap's origin, so only
                    // the guided region is blurred.
                    g.DrawImage(Image, 0, 0, rect, GraphicsUnit.Pixel);
                }

                var filter = new GaussianBlurParams { Radius = radius };

                Bitmap resultBitmap = bmp;
                resultBitmap = filter.ApplyFilter(ref resultBitmap);

                using (var g = Graphics.FromImage(Image))
                {
                    // Writes the blurred copy back at the region's own top-left corner, onto Image
                    // rather than through the graphics argument.
                    g.DrawImageUnscaled(resultBitmap, rect.Left, rect.Top);
                }
            }

            base.Update(t, position, graphics);
        }
    }
}
