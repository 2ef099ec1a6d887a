/*
 * Runs a particle fountain whose particles are drawn with the event's own shape. BeforeStart,
 * once, loads that shape and two guide shapes found by name: one gives the pixel rectangle that
 * bounds the particles, the other gives the emitter's center. It then builds one emitter with its
 * initializers and actions and starts it. Update advances the emitters by the time elapsed since
 * the previous frame when the timeline plays in sequence, and otherwise runs them ahead to the
 * absolute time; the renderer draws the particles each frame. Colors, particle type, guide names,
 * image names and composite operation are stored in a versioned layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using Lorbefen.Tools.String;

using VideoTimeline.Engine;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.FlintSharp.Initializers;
using VideoTimeline.FlintSharp.Easing;
using VideoTimeline.FlintSharp.Counters;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.FlintSharp;

namespace VideoTimeline.MediaDraw.EventsDef
{
    //---------------------------------------------------------------
    public class EventParticleFountain : EventBaseParticles
    {
        //---------------------------------------------------------------
        #region ---------------== Variables ==---------------
        //---------------------------------------------------------------
        bool _Setup = false;
        /// <summary>
        /// Time of the previous frame in seconds. The value -1 means there is none yet, which makes
        /// the first sequential step advance by zero.
        /// </summary>
        double _TimeLast;
        /// <summary>
        /// Stored and exposed here; this default stays in place for streams older than version 102.
        /// </summary>
        string _CompositeOperation = "source-over";
        /// <summary>
        /// Image names are kept in order with empty names included, so their count survives a save
        /// and load.
        /// </summary>
        List<string> _Images = new List<string>();
        Color _ColorInit1, _ColorInit2;
        /// <summary>
        /// Names of the shapes that mark the death zone and the emitter position. BeforeStart
        /// throws if either is not found.
        /// </summary>
        string _DeathZoneAreaGuide, _EmitterAreaGuide;
        Rectangle _DeathBounds;
        Point _EmitterCenter;

        List<Particle> _Particles = new List<Particle>();
        private Emitter _emitter = new Emitter();
        private List<Emitter> _emitters = new List<Emitter>();
        /// <summary>
        /// Draws the particles with _Shape, which is assigned in BeforeStart.
        /// </summary>
        Renderer _Renderer = new Renderer();

        BaseShape _Shape = null;
        #endregion
        //---------------------------------------------------------------
        public EventParticleFountain(Layer layer, int oid)
            : base(layer, oid)
        {
        }
        //---------------------------------------------------------------
        protected override string GetDescription()
        {
            return @"Particle Fountain";
        }
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // Fields are read by version. Version 100 has only the two colors, 101 adds particle
            // type, guides and images, and 102 adds the composite operation; fields missing from
            // an older stream keep their current values.
            short Version = reader.ReadInt16();

            // Colors are stored as ARGB integers, matching ToArgb in SaveToStream.
            _ColorInit1 = Color.FromArgb(reader.ReadInt32());
            _ColorInit2 = Color.FromArgb(reader.ReadInt32());
            if (Version > 100)
            {
                ParticleType = (ParticleType)reader.ReadByte();
                _DeathZoneAreaGuide = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
                _EmitterAreaGuide = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
                int nimg = reader.ReadInt32();
                _Images.Clear();
                for (int i = 0; i < nimg; i++)
                {
                    string ImageName = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
                    _Images.Add(ImageName);
                }
            }
            if (Version > 101)
            {
                _CompositeOperation = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
            }
        }
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            // Always writes the newest layout, so every field LoadFromStream reads for version 102
            // is present.
            short Version = 102; // Version in case of furhter changes
            writer.Write(Version);
            writer.Write(_ColorInit1.ToArgb());
            writer.Write(_ColorInit2.ToArgb());
            // The particle type must fit in a byte, since it is written and read as one.
            byte val8 = (byte)this.ParticleType;
            writer.Write(val8);
            val8 = (!string.IsNullOrEmpty(_DeathZoneAreaGuide)) ? (byte)1 : (byte)0;
            writer.Write(val8);
            if (val8 != 0) writer.Write(_DeathZoneAreaGuide);
            val8 = (!string.IsNullOrEmpty(_EmitterAreaGuide)) ? (byte)1 : (byte)0;
            writer.Write(val8);
            if (val8 != 0) writer.Write(_EmitterAreaGuide);
            int nimg = _Images.Count;
            writer.Write(nimg);
            foreach (string ImageName in _Images)
            {
                val8 = (!string.IsNullOrEmpty(ImageName)) ? (byte)1 : (byte)0;
                writer.Write(val8);
                if (val8 != 0) writer.Write(ImageName);
            }
            val8 = !string.IsNullOrEmpty(_CompositeOperation) ? (byte)1 : (byte)0;
            writer.Write(val8);
            if (val8 != 0) writer.Write(_CompositeOperation);
        }
        //---------------------------------------------------------------
        public string CompositeOperation
        {
            get { return _CompositeOperation; }
            set { _CompositeOperation = value; }
        }
        //---------------------------------------------------------------
        public List<string> Images
        {
            get { return _Images; }
        }
        //---------------------------------------------------------------
        public Color ColorInit1
        {
            get { return _ColorInit1; }
            set { _ColorInit1 = value; }
        }
        //----
        public Color ColorInit2
        {
            get { return _ColorInit2; }
            set { _ColorInit2 = value; }
        }
        //----
        public string DeathZoneAreaGuide
        {
            get { return _DeathZoneAreaGuide; }
            set { _DeathZoneAreaGuide = value; }
        }
        public string EmitterAreaGuide
        {
            get { return _EmitterAreaGuide; }
            set { _EmitterAreaGuide = value; }
        }
        //---------------------------------------------------------------
        public override void BeforeStart()
        {
            // Runs once; the emitter is built only on the first call that finds the shape and both
            // guides, so changes to settings after that have no effect.
            if (_Setup == false)
            {
                _Shape = Layer.LoadShape(Oid);
                // The flag is set only after the emitter is built, so a failed lookup throws again
                // on the next call.
                if (_Shape == null)
                    throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));

                Layer Lyr;
                int Oidd;
                // The death zone guide is looked up by name across the whole data source, and its
                // world bounds become a pixel rectangle.
                BaseShape GuideArea = Layer.Layers.DataSource.FindShapeByName(_DeathZoneAreaGuide, out Lyr, out Oidd);
                if (GuideArea == null)
                    throw new ArgumentException("Zone Area guide shape not found !", _DeathZoneAreaGuide);

                _DeathBounds = Grapher.RealToRect(GuideArea.Bounds);

                GuideArea = Layer.Layers.DataSource.FindShapeByName(_EmitterAreaGuide, out Lyr, out Oidd);
                if (GuideArea == null)
                    throw new ArgumentException("Zone Area guide shape not found !", _EmitterAreaGuide);
                _EmitterCenter = Grapher.RealToPoint(GuideArea.Bounds.Center);

                // Frame size is set on the shared Utils type, so it holds the size set by the last
                // event that ran this setup.
                FlintSharp.Utils.ScreenSize = new SizeF(TracksSource.Width, TracksSource.Height);
                _Renderer.ParticleShape = _Shape;
                _emitters.Add(_emitter);
                // Emits particles at a steady rate of 50 per second.
                _emitter.Counter = new Steady(50f);
                _emitter.AddInitializer(new ColorRotateInit(255, 255));
                // Each new particle gets a color between the two stored ARGB colors. In the
                // default unchecked context, the uint casts keep the bit pattern of negative ARGB
                // values.
                _emitter.AddInitializer(new ColorInit((uint)_ColorInit1.ToArgb(), (uint)_ColorInit2.ToArgb()));
                _emitter.AddInitializer(new Position(new PointZone(new Point(0, 0))));
                // Launch speed is 160 to 260 in a sector from -0.6π to -0.4π radians. That is a
                // 36° cone around -π/2, which points straight up on screen where y grows downward.
                _emitter.AddInitializer(new Velocity(new DiscSectorZone(new Point(0, 0), 160f, 260f, -1.8849556f, -1.2566371f)));
                // Particles live 6 seconds, and the Age action below is what ages them toward that
                // limit.
                _emitter.AddInitializer(new Lifetime(6));
                _emitter.AddInitializer(new RotateVelocity(-4f, 4f));
                _emitter.AddAction(new ColorRotate(0, 255));
                _emitter.AddAction(new Move());
                _emitter.AddAction(new Rotate());
                // A constant acceleration of 150 along +y pulls particles down the screen like
                // gravity.
                _emitter.AddAction(new Accelerate(0f, 150f));
                _emitter.AddAction(new Age());
                _emitter.AddAction(new Scale(5f, 30f));
                // The death rectangle takes the guide's pixel edges as its left, top, right and
                // bottom.
                _emitter.AddAction(new DeathZone(new RectangleZone(_DeathBounds.Left, _DeathBounds.Top, _DeathBounds.Right, _DeathBounds.Bottom), true));
                // The emitter sits at the center of the emitter guide, in pixels.
                _emitter.X = _EmitterCenter.X;
                _emitter.Y = _EmitterCenter.Y;
                _emitter.Start();
                _TimeLast = -1;
                _Setup = true;
            }
            base.BeforeStart();
        }
        //---------------------------------------------------------------
        public override void Update(TimeSpan ts, double position, Graphics graphics)
        {
            // The shared running time is set on every frame, in either branch.
            FlintSharp.Utils.RunningTime = (float)ts.TotalSeconds;
            // In sequential playback the emitter steps by the elapsed time; for example, frames at
            // 2.00 s and 2.04 s step it by 0.04 s. Otherwise, as when seeking, it is run ahead to
            // the absolute time.
            if (TimelineGlobals.PlayingSequentially)
            {
                float TimeDelta = 0;
                if (_TimeLast >= 0)
                {
                    TimeDelta = (float)(ts.TotalSeconds - _TimeLast);
                }
                _TimeLast = ts.TotalSeconds;
                for (int i = 0; i < _emitters.Count; i++)
                {
                    _emitters[i].OnUpdateFrame(TimeDelta);
                    _Renderer.OnRenderFrame(this.Grapher, graphics, this.Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
                }
            }
            else
            {
                // The last time is still recorded, so a later switch to sequential playback steps
                // from this frame and not from an older one.
                _TimeLast = ts.TotalSeconds;
                for (int i = 0; i < _emitters.Count; i++)
                {
                    _emitters[0].RunAhead((float)ts.TotalSeconds, (float)TracksSource.FrameRate);
                    _Renderer.OnRenderFrame(this.Grapher, graphics, this.Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
                }
            }
            base.Update(ts, position, graphics);
        }
        //---
        public override void AfterFinish()
        {
            base.AfterFinish();
        }
    }
}
