/*
 * Pixelates the part of the frame that lies under an area-guide shape, with a block size that
 * moves linearly from NumPixelsStart to NumPixelsEnd over the event. BeforeStart checks once that
 * the event's shape exists and is a MediaAreaGuideShape. Update then reloads that shape on every
 * frame, copies its pixel rectangle out of Image, runs BitmapFilter.Pixelate on the copy, and
 * draws the result back in place.
 */
using System;
using VideoTimeline.MediaDraw.Shapes;
using System.IO;
using Lorbefen.BrimeNia.Core;
using System.Drawing;
using VideoTimeline.Engine;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventPixelateAreaGuide : EventBase
    {
        /// <summary>
        /// Block size at the start of the event; Update interpolates it toward _NumPixelsEnd by
        /// position.
        /// </summary>
        private int _NumPixelsStart = 5;
        public int NumPixelsStart { get { return _NumPixelsStart; } set { _NumPixelsStart = value; } }
        private int _NumPixelsEnd = 5;
        public int NumPixelsEnd { get { return _NumPixelsEnd; } set { _NumPixelsEnd = value; } }
        //
        private bool _ReadDone = false;
        //
        // --------------------------------------------------------------------------------
        public EventPixelateAreaGuide(Layer layer, int oid) : base(layer, oid)
        {
        }

        protected override string GetDescription()
        {
            return "Pixelate Area Guide";
        }

        #region Load / Save

        /// <summary>
        /// Load from file
        /// </summary>
        /// <param name="reader"></param>
        public override void LoadFromStream(BinaryReader reader)
        {
            // Reads the Int16 version and then the two block sizes, matching the version 100
            // layout that SaveToStream writes.
            base.LoadFromStream(reader);
            //
            System.Int16 ver = reader.ReadInt16();
            _NumPixelsStart = reader.ReadInt32();
            _NumPixelsEnd = reader.ReadInt32();
        }

        /// <summary>
        /// Save to file
        /// </summary>
        /// <param name="writer"></param>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            //
            System.Int16 ver = 100;
            writer.Write(ver);
            writer.Write(_NumPixelsStart);
            writer.Write(_NumPixelsEnd);
        }
        #endregion
        #region Time Related

        public override void BeforeStart()
        {
            // _ReadDone is set only after the check passes, so a failing check runs again on the
            // next call.
            if (!_ReadDone)
            {
                BaseShape shape = this.Layer.LoadShape(Oid);
                if (shape == null || !(shape is MediaAreaGuideShape)) throw new System.ArgumentException(string.Format("Shape not found or incorrect type (use only an area guide) {0}.{1}", this.Layer.Name, this.Oid));
                _ReadDone = true;
            }
            //
            base.BeforeStart();
        }

        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            // For example, start 5, end 25 and position 0.5 give diff 20 and n = 15; the cast
            // truncates toward zero.
            int diff = _NumPixelsEnd - _NumPixelsStart;
            int n = (int)(_NumPixelsStart + diff * position);
            BaseShape shape = this.Layer.LoadShape(Oid);
            // Bounds are refreshed on every frame, so the rectangle follows the guide's current
            // placement.
            shape.UpdateBounds(Grapher);
            //
            Rectangle rectC = Grapher.RealToRect(shape.Bounds);
            using (Bitmap bitmap = new Bitmap(rectC.Width, rectC.Height))
            {
                Graphics g = Graphics.FromImage(bitmap);
                try
                {
                    // Copies only the guide's rectangle of Image into the top-left of the bitmap,
                    // at pixel scale.
                    g.DrawImage(Image, 0, 0, rectC, GraphicsUnit.Pixel);
                }
                finally
                {
                    if (g != null) g.Dispose();
                }
                // The block size is narrowed to short for Pixelate.
                VideoTimeline.Engine.BitmapFilter.Pixelate(bitmap, (short)n, false);
                g = Graphics.FromImage(Image);
                try
                {
                    // Drawn unscaled at the rectangle's top-left, which replaces that region of
                    // Image with the pixelated copy.
                    g.DrawImageUnscaled(bitmap, rectC.Left, rectC.Top);
                }
                finally
                {
                    if (g != null) g.Dispose();
                }
            }
            base.Update(t, position, graphics);
        }
        #endregion
    }
}
