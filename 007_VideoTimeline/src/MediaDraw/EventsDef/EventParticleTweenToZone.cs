/*
 * Builds a particle event that blasts a set number of particles over the pixels of one named
 * shape's image or rendered text and moves them toward the pixels of a second named shape.
 * BeforeStart must run before Update: once, it builds both bitmap zones, configures the one
 * emitter and the renderer, and sets the flag that stops any rebuild. Update then either advances
 * the particles by the time since the previous frame during sequential playback, or re-simulates
 * them up to the requested time, and draws them with the event's shape. LoadFromStream and
 * SaveToStream share one versioned binary layout for the settings.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Initializers;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.FlintSharp.Easing;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp.Counters;
using VideoTimeline.FlintSharp;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.EventsDef
{

    public class EventParticleTweenToZone : EventBaseParticles
    {
        /// <summary>
        /// Guards the one-time setup in BeforeStart, so the emitter is added to _emitters and given
        /// its initializers and actions only once.
        /// </summary>
        bool _Setup = false;
        BaseShape _Shape = null;
        List<Particle> _Particles = new List<Particle>();
        /// <summary>
        /// Time in seconds of the previous updated frame; -1, set at setup, marks that no frame has
        /// played yet.
        /// </summary>
        double _TimeLast = 0.0;

        public EventParticleTweenToZone(Layer layer, int oid)
            : base(layer, oid)
        {
            // Defaults stay in place until LoadFromStream or a setter replaces them: 2500
            // particles living 6 seconds, scaled between 1 and 3.
            ParticleCount = 2500;
            ColorInit1 = Color.WhiteSmoke;
            ColorInit2 = Color.WhiteSmoke;
            Lifetime = 6f;
            ScaleInitMin = 1f;
            ScaleInitMax = 3f;
        }

        protected override string GetDescription()
        {
            return "Particle Tween to Zone";
        }

        /// <summary>
        /// Defaults to "source-over"; a stream older than version 101 keeps this value, and null
        /// saves and loads back as an empty string.
        /// </summary>
        string _CompositeOperation = "source-over";
        public string CompositeOperation
        {
            get { return _CompositeOperation; }
            set { _CompositeOperation = value; }
        }

        public Color ColorInit1 { set; get; }
        public Color ColorInit2 { set; get; }
        /// <summary>
        /// Names of the shapes that particles start on and end on; BeforeStart looks both up by
        /// name.
        /// </summary>
        public string BitmapZone1 { set; get; }
        public string BitmapZone2 { set; get; }
        public int ParticleCount { set; get; }
        public float Lifetime { set; get; }
        public float ScaleInitMin { set; get; }
        public float ScaleInitMax { set; get; }

        public override void LoadFromStream(BinaryReader reader)
        {
            // Base data comes first, and the field order below must mirror SaveToStream exactly.
            base.LoadFromStream(reader);

            // Load current version
            short version = reader.ReadInt16();

            // Load current data
            BitmapZone1 = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            BitmapZone2 = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            // Colors round-trip as 32-bit ARGB integers, so alpha is kept.
            ColorInit1 = Color.FromArgb(reader.ReadInt32());
            ColorInit2 = Color.FromArgb(reader.ReadInt32());
            ParticleCount = reader.ReadInt32();
            Lifetime = reader.ReadSingle();
            ScaleInitMin = reader.ReadSingle();
            ScaleInitMax = reader.ReadSingle();

            // Version 101
            if (version > 100)
            {
                // Only streams at version 101 or later carry the composite mode.
                _CompositeOperation = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            }
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            // Save current version
            short version = 101;
            // LoadFromStream branches on this number, so a new field needs a higher version and a
            // matching check there.
            writer.Write(version);

            // Save data after version
            byte value;
            // Each optional string is preceded by a flag byte: 1 followed by the string, or 0
            // alone for null or empty, which loads back as string.Empty.
            value = (!string.IsNullOrEmpty(BitmapZone1)) ? (byte)1 : (byte)0;
            writer.Write(value);
            if (value != 0)
                writer.Write(BitmapZone1);


            value = (!string.IsNullOrEmpty(BitmapZone2)) ? (byte)1 : (byte)0;
            writer.Write(value);
            if (value != 0)
                writer.Write(BitmapZone2);

            writer.Write(ColorInit1.ToArgb());
            writer.Write(ColorInit2.ToArgb());
            writer.Write(ParticleCount);
            writer.Write(Lifetime);
            writer.Write(ScaleInitMin);
            writer.Write(ScaleInitMax);

            // Version 101
            value = (!string.IsNullOrEmpty(_CompositeOperation)) ? (byte)1 : (byte)0;
            writer.Write(value);
            if (value != 0)
                writer.Write(_CompositeOperation);
        }

        public override void BeforeStart()
        {
            if (!this._Setup)
            {
                // Setup Shape
                _Shape = Layer.LoadShape(Oid);
                if (_Shape == null)
                    throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));

                // Get images from zones
                Layer layer;
                int oid;
                BaseShape shapeZone1 = Layer.Layers.DataSource.FindShapeByName(BitmapZone1, out layer, out oid);
                BaseShape shapeZone2 = Layer.Layers.DataSource.FindShapeByName(BitmapZone2, out layer, out oid);

                bool disposeBitmap1 = false;
                bool disposeBitmap2 = false;
                Bitmap bitmap1 = null;
                Bitmap bitmap2 = null;

                // Image zones take their bitmap from the preferences; GetImage reports through
                // disposeBitmap1 whether this event owns the bitmap and must dispose it.
                if (shapeZone1 is MediaImageShape)
                {
                    MediaImageShape imageZone = shapeZone1 as MediaImageShape;
                    bitmap1 = Globals.Preferences.GetImage(imageZone.ImageName, out disposeBitmap1) as Bitmap;
                }
                else if (shapeZone1 is MediaTextExShape)
                {
                    // Bitmaps rendered from text are always owned here.
                    disposeBitmap1 = true;
                    MediaTextExShape textZone = shapeZone1 as MediaTextExShape;

                    // The font height in points is scaled by the current Y scale, then converted
                    // to pixels, so the text rasterizes at its on-screen size.
                    float emSize1 = (float)(textZone.FontHeightInPoints * Grapher.CurrentParams.YScale);
                    float emSize2 = Grapher.PointsToPixelsY(emSize1);
                    using (var fontNow = new Font(textZone.FontStyle.Name, emSize2, textZone.FontStyle.Style, GraphicsUnit.Pixel))
                    {
                        var ptUpperLeft = Grapher.RealToPoint(textZone.Points[0]);
                        // Width comes from the edge Points[0] to Points[3], height from Points[0]
                        // to Points[1], both converted to screen distances.
                        double distanceLon = Globals.Dist2D(textZone.Points[0], textZone.Points[3]);
                        double distanceLat = Globals.Dist2D(textZone.Points[0], textZone.Points[1]);
                        float distX = Grapher.RealToDistX(distanceLon);
                        float distY = Grapher.RealToDistY(distanceLat);
                        var rectF = new RectangleF((float)ptUpperLeft.X, (float)ptUpperLeft.Y, distX, distY);
                        // Offsetting by the upper-left point moves the rectangle to 0,0, so the
                        // text fills a bitmap of the zone's size instead of sitting at its screen
                        // position.
                        rectF.Offset(-ptUpperLeft.X, -ptUpperLeft.Y);

                        // Create  a bitmap image
                        StringFormat format = new StringFormat();
                        format.Alignment = textZone.Alignment;
                        format.LineAlignment = textZone.LineAlignment;
                        format.FormatFlags = textZone.FormatFlags;
                        bitmap1 = Engine.Utils.CreateBitmapImage(textZone.Text, fontNow, rectF, format);
                    }
                }

                // The target zone is built the same way as the start zone.
                if (shapeZone2 is MediaImageShape)
                {
                    MediaImageShape imageZone = shapeZone2 as MediaImageShape;
                    bitmap2 = Globals.Preferences.GetImage(imageZone.ImageName, out disposeBitmap2) as Bitmap;
                }
                else if (shapeZone2 is MediaTextExShape)
                {
                    disposeBitmap2 = true;
                    MediaTextExShape textZone = shapeZone2 as MediaTextExShape;

                    float emSize1 = (float)(textZone.FontHeightInPoints * Grapher.CurrentParams.YScale);
                    float emSize2 = Grapher.PointsToPixelsY(emSize1);
                    using (var fontNow = new Font(textZone.FontStyle.Name, emSize2, textZone.FontStyle.Style, GraphicsUnit.Pixel))
                    {
                        var ptUpperLeft = Grapher.RealToPoint(textZone.Points[0]);
                        double distanceLat = Globals.Dist2D(textZone.Points[0], textZone.Points[1]);
                        double distanceLon = Globals.Dist2D(textZone.Points[0], textZone.Points[3]);
                        float distX = Grapher.RealToDistX(distanceLon);
                        float distY = Grapher.RealToDistY(distanceLat);
                        var rectF = new RectangleF((float)ptUpperLeft.X, (float)ptUpperLeft.Y, distX, distY);
                        rectF.Offset(-ptUpperLeft.X, -ptUpperLeft.Y);

                        // Create  a bitmap image
                        StringFormat format = new StringFormat();
                        format.Alignment = textZone.Alignment;
                        format.LineAlignment = textZone.LineAlignment;
                        format.FormatFlags = textZone.FormatFlags;
                        bitmap2 = Engine.Utils.CreateBitmapImage(textZone.Text, fontNow, rectF, format);
                    }
                }

                // A name that finds no shape, or a shape that is neither image nor text, leaves a
                // null bitmap; owned bitmaps are released before throwing.
                if (bitmap1 == null || bitmap2 == null)
                {
                    if (disposeBitmap1 && bitmap1 != null)
                        bitmap1.Dispose();
                    if (disposeBitmap2 && bitmap2 != null)
                        bitmap2.Dispose();
                    throw new ArgumentException(string.Format("Zone not found {0}.{1}", Layer.Name, Oid));
                }

                // The particle library's screen size is taken from the track dimensions.
                FlintSharp.Utils.ScreenSize = new SizeF((float)this.TracksSource.Width, (float)this.TracksSource.Height);

                _Renderer.ParticleShape = _Shape;
                // This is the only Add, so _emitters holds exactly one emitter and index 0 is it.
                _emitters.Add(_emitter);
                // Blast emits all ParticleCount particles together.
                _emitters[0].Counter = new Blast(ParticleCount);
                _emitters[0].AddInitializer(new ColorInit((uint)ColorInit1.ToArgb(), (uint)ColorInit2.ToArgb()));
                _emitters[0].AddInitializer(new FlintSharp.Initializers.Lifetime(Lifetime));
                _emitters[0].AddInitializer(new ScaleInit(ScaleInitMin, ScaleInitMax));

                // Converting to point and length from shape bounds
                PointF pt;
                float width;
                float height;

                // Compute zone intersection
                pt = Grapher.RealToPoint(new PointReal(shapeZone1.Bounds.Xmin, shapeZone1.Bounds.Ymax));
                // Scale is screen pixels per bitmap pixel: zone bounds 400 px wide over a 200 px
                // bitmap give 2, so each bitmap pixel spans two screen pixels.
                width = (float)Grapher.RealToDistX(shapeZone1.Bounds.Width) / bitmap1.Width;
                height = (float)Grapher.RealToDistY(shapeZone1.Bounds.Height) / bitmap1.Height;
                // Start positions are sampled from bitmap1, placed at pt, the screen point of the
                // bounds' Xmin/Ymax corner.
                _emitters[0].AddInitializer(new Position(new BitmapDataZone(bitmap1, pt.X, pt.Y, width, height)));

                // Age
                _emitters[0].AddAction(new Age(EaseCategory.Quadratic, EaseType.InOut));

                // Compute zone intersection
                pt = Grapher.RealToPoint(new PointReal(shapeZone2.Bounds.Xmin, shapeZone2.Bounds.Ymax));
                width = (float)Grapher.RealToDistX(shapeZone2.Bounds.Width) / bitmap2.Width;
                height = (float)Grapher.RealToDistY(shapeZone2.Bounds.Height) / bitmap2.Height;
                // Target positions come from bitmap2, placed and scaled the same way.
                _emitters[0].AddAction(new TweenToZone(new BitmapDataZone(bitmap2, pt.X, pt.Y, width, height)));

                // Start is called only after every initializer and action is attached, since the
                // Blast counter creates its particles when the emitter starts.
                _emitters[0].Start();

                // Only owned bitmaps are disposed; ones from the preferences are left alone.
                if (disposeBitmap1)
                    bitmap1.Dispose();
                if (disposeBitmap2)
                    bitmap2.Dispose();

                // Reset time
                _TimeLast = -1;
                // Set only now, so a missing shape or zone throws again on the next call.
                _Setup = true;
            }
            
            // The base setup runs on every call, whether or not this event's own setup ran now.
            base.BeforeStart();
        }
        
        /// <summary>
        /// _Renderer draws each particle with the event's shape, set in BeforeStart.
        /// </summary>
        Emitter _emitter = new Emitter();
        List<Emitter> _emitters = new List<Emitter>();
        Renderer _Renderer = new Renderer();
        /// <summary>
        /// Called per frame with the elapsed time ts; the emitters must be set up by BeforeStart
        /// first.
        /// </summary>
        public override void Update(TimeSpan ts, double position, Graphics graphics)
        {
            // Save current time elapsed
            FlintSharp.Utils.RunningTime = (float)ts.TotalSeconds;

            // Calculate time increment
            if (TimelineGlobals.PlayingSequentially)
            {
                // The first sequential frame after setup uses a delta of zero because _TimeLast is
                // -1; otherwise, a previous time of 1.00 s and a current time of 1.04 s give 0.04
                // s.
                float deltaTime = 0;
                if (_TimeLast >= 0)
                {
                    deltaTime = (float)(ts.TotalSeconds - _TimeLast);
                }
                // The current time is stored before the emitters step, so the next frame measures
                // its delta from this one.
                _TimeLast = ts.TotalSeconds;
                
                for (int i = 0; i < _emitters.Count; i++)
                {
                    // Update one by one
                    _emitters[i].OnUpdateFrame(deltaTime);
                    // Each emitter is drawn right after its own step, within the current visual
                    // window.
                    _Renderer.OnRenderFrame(Grapher, graphics, Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
                }
            }
            else
            {
                // If not playing, run them always from scratch
                _TimeLast = ts.TotalSeconds;
                // Outside sequential playback the emitter is run ahead to ts at the track frame
                // rate, so the frame matches its time whatever frames came before; _TimeLast is
                // still recorded, so resuming playback starts with a short delta.
                for (int i = 0; i < _emitters.Count; i++)
                {
                    _emitters[0].RunAhead((float)ts.TotalSeconds, (float)this.TracksSource.FrameRate);
                    _Renderer.OnRenderFrame(Grapher, graphics, Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
                }
            }

            // Update the others
            base.Update(ts, position, graphics);
        }
    }
}
