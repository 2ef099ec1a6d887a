/*
 * Drives a falling-snow particle effect on a timeline layer and saves its settings in a versioned
 * binary layout: two start colors, a particle type, the name of a guide shape, a run-ahead in
 * milliseconds and a composite operation string. BeforeStart has to run before Update. It loads
 * this layer's shape as the particle image, finds the guide shape by name and builds one emitter
 * that spawns particles along the top edge of the guide's screen rectangle. Update sets the
 * library's running time, advances the emitter and passes its particles to the renderer. During
 * sequential playback it steps by the elapsed time; otherwise it calls RunAhead with the full
 * timestamp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Initializers;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp.Counters;
using VideoTimeline.FlintSharp.Actions;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventParticleSnow : EventBaseParticles
    {
        /// <summary>
        /// Milliseconds of simulation run before the first frame; BeforeStart divides this by 1000,
        /// so 1500 gives 1.5 seconds.
        /// </summary>
        private int _RunAhead;

        public EventParticleSnow(Layer layer, int oid)
            : base(layer, oid)
        { }

        /// <summary>
        /// Keeps this default only when the stream is version 101 or older; newer streams overwrite
        /// it, with an empty string when the flag byte is zero.
        /// </summary>
        private string _CompositeOperation = "source-over";

        /// <summary>
        /// Name of the shape whose bounds set the spawn line; null and empty are both saved as a
        /// zero flag byte with no string.
        /// </summary>
        string _ZoneAreaGuide;

        protected override string GetDescription()
        {
            return "Particle Snow";
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            // SaveToStream writes 102 here; the fields after the colors are read only when the
            // version allows, so older streams still load.
            short app_version = reader.ReadInt16();

            _ColorInit1 = Color.FromArgb(reader.ReadInt32());
            _ColorInit2 = Color.FromArgb(reader.ReadInt32());

            // Streams of version 100 or below end after the colors and leave particle type, guide
            // name and run-ahead at their current values.
            if (app_version > 100)
            {

                ParticleType = (ParticleType)reader.ReadByte();

                // A flag byte comes before the optional string; a zero flag gives an empty name,
                // which BeforeStart still passes to the shape lookup.
                _ZoneAreaGuide = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;

                _RunAhead = reader.ReadInt32();

            }

            if (app_version > 101)
            {

                _CompositeOperation = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;

            }
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            // Always writes the newest layout, whatever version was loaded, and the write order
            // must match LoadFromStream field for field.
            Int16 a = 102;
            writer.Write(a);

            writer.Write(_ColorInit1.ToArgb());
            writer.Write(_ColorInit2.ToArgb());

            byte b = (byte)this.ParticleType;
            writer.Write(b);

            b = !string.IsNullOrEmpty(_ZoneAreaGuide) ? (byte)1 : (byte)0;
            writer.Write(b);
            if (b != 0)
                writer.Write(_ZoneAreaGuide);

            writer.Write(_RunAhead);

            b = !string.IsNullOrEmpty(_CompositeOperation) ? (byte)1 : (byte)0;
            writer.Write(b);
            if (b != 0)
                writer.Write(_CompositeOperation);
        }

        /// <summary>
        /// Both start colors default to WhiteSmoke and are passed to ColorInit as ARGB values when
        /// the emitter is built.
        /// </summary>
        Color _ColorInit1 = System.Drawing.Color.WhiteSmoke;
        Color _ColorInit2 = System.Drawing.Color.WhiteSmoke;


        public string CompositeOperation
        {
            get { return _CompositeOperation; }
            set
            {
                _CompositeOperation = value;
            }
        }

        public int RunAhead
        {
            get { return _RunAhead; }
            set
            {
                _RunAhead = value;
            }
        }

        public string ZoneAreaGuide
        {
            get { return _ZoneAreaGuide; }
            set
            {
                _ZoneAreaGuide = value;
            }
        }

        public Color ColorInit1
        {
            get { return _ColorInit1; }
            set
            {
                _ColorInit1 = value;
            }
        }

        public Color ColorInit2
        {
            get { return _ColorInit2; }
            set
            {
                _ColorInit2 = value;
            }
        }

        List<Particle> _Particles = new List<Particle>();

        /// <summary>
        /// The only emitter; BeforeStart adds it to _emitters, which Update iterates.
        /// </summary>
        Emitter _emitter = new Emitter();
        List<Emitter> _emitters = new List<Emitter>();

        FlintSharp.Renderer _Renderer = new FlintSharp.Renderer();

        bool _Setup = false;
        BaseShape _Shape;

        /// <summary>
        /// Seconds of the previous Update, or -1 after setup so the first sequential frame advances
        /// by zero.
        /// </summary>
        double _TimeLast;

        /// <summary>
        /// Guide shape bounds in screen pixels; the emitter spawns along its top edge.
        /// </summary>
        Rectangle _Bounds;

        /// <summary>
        /// Builds the emitter only once per instance; the flag is set after the emitter is built,
        /// so a missing shape or guide throws again on the next call.
        /// </summary>
        public override void BeforeStart()
        {
            if (!_Setup)
            {
                _Shape = this.Layer.LoadShape(this.Oid);

                if (_Shape == null)
                    throw new ArgumentException(string.Format("Shape not found {0}.{1}", this.Layer.Name, this.Oid));

                Layer _Layer;
                int _ShpIdx;
                // The guide is searched for by name across the whole data source, not only this
                // layer; the out layer and index are not used afterward.
                BaseShape _Shp = this.Layer.Layers.DataSource.FindShapeByName(_ZoneAreaGuide,
                    out _Layer, out _ShpIdx);
                if (_Shp == null)
                    throw new ArgumentException("Zone Area guide shape not found !", _ZoneAreaGuide);

                _Bounds = this.Grapher.RealToRect(_Shp.Bounds);

                // Gives the particle library the output frame size in pixels.
                FlintSharp.Utils.ScreenSize = new System.Drawing.SizeF(
                    (float)this.TracksSource.Width, (float)this.TracksSource.Height);

                _Renderer.ParticleShape = _Shape;

                System.Drawing.Rectangle _r = new System.Drawing.Rectangle(0, 0, this.TracksSource.Width, this.TracksSource.Height);

                _emitters.Add(_emitter);

                // Particles are spawned at a steady rate of 50.
                _emitters[0].Counter = new Steady(50);


                // Spawn positions lie on the guide's top edge, e.g. bounds (100,40)-(500,300) give
                // a line from (100,40) to (500,40).
                _emitters[0].AddInitializer(new Position(new LineZone(new System.Drawing.PointF(_Bounds.Left, _Bounds.Top), new System.Drawing.PointF(_Bounds.Right, _Bounds.Top))));

                // Each particle starts with velocity (0, 50), pointing down because screen Y grows
                // downward.
                _emitters[0].AddInitializer(new Velocity(new FlintSharp.Zones.PointZone(new Point(0, 50))));
                
                // Particle scale is set within the range 1 to 8.
                _emitters[0].AddInitializer(new ScaleInit(1, 8));
                _emitters[0].AddInitializer(new ColorInit((uint)_ColorInit1.ToArgb(), (uint)_ColorInit2.ToArgb()));

                _emitters[0].AddAction(new Move());
                _emitters[0].AddAction(new DeathOffScreen());
                _emitters[0].AddAction(new RandomDrift(10, 10));

                _emitters[0].Start();

                // Converts milliseconds to seconds, e.g. 2500 becomes 2.5 seconds simulated at the
                // track frame rate.
                float t = (float)this.RunAhead / 1000f;

                _emitters[0].RunAhead(t, (float)TracksSource.FrameRate);

                _TimeLast = -1;
                _Setup = true;

            }
            base.BeforeStart();
        }

        public override void Update(TimeSpan ts, double position, Graphics graphics)
        {

            // Publishes the current time to the particle library before any emitter runs.
            FlintSharp.Utils.RunningTime = (float)ts.TotalSeconds;

            if (VideoTimeline.Engine.TimelineGlobals.PlayingSequentially)
            {
                float dt = 0;

                if (_TimeLast >= 0)
                {
                    // Example: the previous frame at 1.00 s and this one at 1.04 s give dt = 0.04.
                    dt = (float)(ts.TotalSeconds - _TimeLast);
                }

                _TimeLast = ts.TotalSeconds;

                for (int i = 0; i < _emitters.Count; i++)
                {

                    _emitters[i].OnUpdateFrame(dt);

                    _Renderer.OnRenderFrame(this.Grapher
                        , graphics, this.Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
                }
            }
            else
            {
                // Stores the time so that later sequential playback measures its step from here,
                // then runs the emitter ahead by the full timestamp instead of by a step.
                _TimeLast = ts.TotalSeconds;
                for (int i = 0; i < _emitters.Count; i++)
                {
                    _emitters[0].RunAhead((float)ts.TotalSeconds, (float)TracksSource.FrameRate);

                    _Renderer.OnRenderFrame(this.Grapher
                        , graphics, this.Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
                }
                
            }
            


            base.Update(ts, position, graphics);
        }

    }
}
