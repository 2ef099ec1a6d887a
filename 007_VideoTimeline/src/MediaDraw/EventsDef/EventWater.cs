/*
 * Applies a water ripple filter to the pixels under the event's area guide shape, with the wave
 * count moving from a start value to an end value over the event. BeforeStart checks, once, that
 * the event's own shape is an area guide. Update copies the guide's pixel rectangle from the event
 * image into a bitmap, filters it, and draws it back at the same place.
 */
using System;
using System.Drawing;
using System.IO;

using Lorbefen.BrimeNia.Core;
using Lorbefen.Tools.String;

using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.Engine;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventWater : EventBase
    {
        //---------------------------------------------------------------
        bool _ReadDone=false;
        /// <summary>
        /// Wave counts at the start and end of the event, which Update interpolates between.
        /// </summary>
        int _NumWavesStart=0, _NumWavesEnd=10;
        //---------------------------------------------------------------
        public EventWater(Layer layer, int oid)
            : base(layer, oid)
        {
        }
        //---------------------------------------------------------------
        protected override string GetDescription()
        {
            return @"Water to Area Guide";
        }
        //---------------------------------------------------------------
        public int NumWavesStart
        {
            get { return _NumWavesStart; }
            set { _NumWavesStart = value; }
        }
        public int NumWavesEnd
        {
            get { return _NumWavesEnd; }
            set { _NumWavesEnd = value; }
        }
        //---------------------------------------------------------------
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // Read as Int16 to match the writer; the two wave counts follow.
            int Version = reader.ReadInt16(); // Version in case of furhter changes

            _NumWavesStart = reader.ReadInt32();
            _NumWavesEnd = reader.ReadInt32();
        }
        //---------------------------------------------------------------
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short Version = 100; // Version in case of furhter changes
            writer.Write(Version);

            writer.Write(_NumWavesStart);
            writer.Write(_NumWavesEnd);
        }
        //---------------------------------------------------------------
        public override void BeforeStart()
        {
            if (!_ReadDone)
            {
                // Sorurces
                BaseShape GuideArea = Layer.LoadShape(Oid);
                // A missing shape, or one of another type, throws. _ReadDone then stays false, so
                // the check repeats on the next call.
                if (GuideArea == null || !(GuideArea is MediaAreaGuideShape))
                    throw new ArgumentException(string.Format("Shape not found or incorrect type (use only an area guide) {0}.{1}", Layer.Name, Oid));

                _ReadDone = true;
            }
            base.BeforeStart();
        }
        //---------------------------------------------------------------
        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            int Delta = _NumWavesEnd - _NumWavesStart;
            // Linear interpolation truncated toward zero: start 0, end 10 and position 0.35 give
            // 3.5, so 3 waves.
            int NumWaves = (int)(_NumWavesStart + Delta * position);
            BaseShape ShpSource = Layer.LoadShape(Oid);
            // Bounds are refreshed through the grapher before they are turned into a pixel
            // rectangle.
            ShpSource.UpdateBounds(this.Grapher);
            Rectangle BoundPixels = Grapher.RealToRect(ShpSource.Bounds);
            using (Bitmap FilterInPout = new Bitmap(BoundPixels.Width, BoundPixels.Height))
            {
                using (Graphics Grf = Graphics.FromImage(FilterInPout))
                {
                    // Copies the guide's rectangle of the event image to the bitmap's origin, so
                    // the bitmap holds exactly that area.
                    Grf.DrawImage(this.Image, 0, 0, BoundPixels, GraphicsUnit.Pixel);
                }
                // The filter changes the bitmap in place, and the wave count is narrowed to short.
                BitmapFilter.Water(FilterInPout, (short)NumWaves, false);
                using (Graphics Grf = Graphics.FromImage(this.Image))
                {
                    // Drawn unscaled at the rectangle's corner, the filtered pixels replace the
                    // area they came from.
                    Grf.DrawImageUnscaled(FilterInPout, BoundPixels.Left, BoundPixels.Top);
                }
            }
            base.Update(t, position, graphics);
        }
    }
}
