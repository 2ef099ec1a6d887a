/*
 * Renders a star field: particles are emitted along the outline of a named guide shape, drift
 * toward a target velocity, and are removed once they leave the screen. Each particle is drawn
 * with the event's own shape. BeforeStart does the one-time setup: it resolves both shapes, builds
 * the single emitter with its initializers and actions, and runs it ahead by RunAhead
 * milliseconds. During sequential playback, Update steps the emitter by the real time since the
 * previous frame. Otherwise it runs the emitter ahead to the requested time, and it renders the
 * particles on both paths. The settings are stored in a versioned binary layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
//
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MediaDraw.Interfaces;
using VideoTimeline.FlintSharp.Renderers;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Initializers;
using VideoTimeline.FlintSharp.Counters;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp;
using VideoTimeline.Engine;

namespace VideoTimeline.MediaDraw.EventsDef
{
    /// <summary>
    /// Show stars that fly off
    /// </summary>
    public class EventParticleStarField : EventBaseParticles
    {
        /// <summary>
        /// Default compositing keyword; in this class it is only stored and serialized, and it is
        /// written from format version 102 on.
        /// </summary>
        private string _CompositeOperation = "source-over";
        /// <summary>
        /// Milliseconds the emitter is advanced in BeforeStart before the first frame; 1500 means a
        /// 1.5 second run-ahead.
        /// </summary>
        private int _RunAhead;
        public int RunAhead { get { return _RunAhead; } set { _RunAhead = value; } }

        /// <summary>
        /// Name of the shape whose outline gives particle start positions; BeforeStart looks it up
        /// across all layers and throws if it is missing.
        /// </summary>
        private string _ZoneAreaGuide;
        public string ZoneAreaGuide { get { return _ZoneAreaGuide; } set { _ZoneAreaGuide = value; } }
        //
        private int _VelocityX  = -100;
        /// <summary>
        /// Passed by value to TargetVelocity during setup, so changing it after BeforeStart does
        /// not alter the built emitter.
        /// </summary>
        public int VelocityX { get { return _VelocityX; } set { _VelocityX = value; } }
        private int _VelocityY = 0;
        public int VelocityY { get { return _VelocityY; } set { _VelocityY = value; } }
        /// <summary>
        /// The two colors between which ColorInit picks each particle's start color; they are saved
        /// as ARGB integers.
        /// </summary>
        private Color _ColorInit1 = Color.WhiteSmoke;
        public Color ColorInit1 { get { return _ColorInit1; } set { _ColorInit1 = value; } }
        private Color _ColorInit2 = Color.WhiteSmoke;
        public Color ColorInit2 { get { return _ColorInit2; } set { _ColorInit2 = value; } }
        //
        private List<Particle> _Particles = new List<Particle>();
        //
        // Run
        private bool _Setup = false;
        private BaseShape _Shape;
        /// <summary>
        /// The only emitter setup builds; it is also put into _emitters, which Update walks.
        /// </summary>
        private Emitter _emitter = new Emitter();
        private List<Emitter> _emitters = new List<Emitter>();
        private VideoTimeline.FlintSharp.Renderer _Renderer = new VideoTimeline.FlintSharp.Renderer();
        /// <summary>
        /// Kept in a field as well as being added to the emitter's actions.
        /// </summary>
        private TargetVelocity _targetVelocityAction;
        /// <summary>
        /// Pixel rectangle of the zone guide, converted from real coordinates by
        /// Grapher.RealToRect.
        /// </summary>
        private Rectangle _Bounds;
        //
        private double _TimeLast;

        //
        // --------------------------------------------------------------------------------
        public EventParticleStarField(Layer layer, int oid) : base(layer, oid)
        {
        }

        protected override string GetDescription()
        {
            return "Particle StarField";
        }

        #region Read / Write

        /// <summary>
        /// Layout after the base data: Int16 version, two ARGB colors, VelocityX, VelocityY;
        /// versions above 100 add a particle type byte, a flagged zone name and RunAhead, and
        /// versions above 101 add a flagged composite operation. Fields absent from an older
        /// version keep their current values.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            //
            System.Int16 ver = reader.ReadInt16();
            _ColorInit1 = Color.FromArgb(reader.ReadInt32());
            _ColorInit2 = Color.FromArgb(reader.ReadInt32());
            _VelocityX = reader.ReadInt32();
            _VelocityY = reader.ReadInt32();
            if (ver > 100)
            {
                ParticleType = (ParticleType)reader.ReadByte();
                // A zero flag byte means no string follows, and the name becomes empty.
                _ZoneAreaGuide = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
                _RunAhead = reader.ReadInt32();
            }
            if(ver > 101)
            {
                _CompositeOperation = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            }
        }

        /// <summary>
        /// Always writes version 102 with every field, so the output is read back through both
        /// version branches of LoadFromStream.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            System.Int16 ver = 102;
            writer.Write(ver);
            writer.Write(_ColorInit1.ToArgb());
            writer.Write(_ColorInit2.ToArgb());
            writer.Write(_VelocityX);
            writer.Write(_VelocityY);
            writer.Write((byte)this.ParticleType);
            // The flag is 1 only when a string follows; this must mirror the flag test in
            // LoadFromStream.
            writer.Write((byte)((string.IsNullOrEmpty(_ZoneAreaGuide)) ? 0 : 1));
            if (!string.IsNullOrEmpty(_ZoneAreaGuide)) writer.Write(_ZoneAreaGuide);
            writer.Write(_RunAhead);
            writer.Write((byte)((string.IsNullOrEmpty(_CompositeOperation)) ? 0 : 1));
            if (!string.IsNullOrEmpty(_CompositeOperation)) writer.Write(_CompositeOperation);
        }
        #endregion

        public string CompositeOperation
        {
            get
            {
                return _CompositeOperation;
            }
            set
            {
                _CompositeOperation = value;
            }
        }

        #region Time related

        public override void BeforeStart()
        {
            // Setup runs only once. _Setup is set after the emitter is built, so if a check throws,
            // the next call retries it.
            if (!_Setup)
            {
                // The event's own shape becomes the drawing for every particle; if it is missing,
                // setup throws before any emitter state is touched.
                _Shape = this.Layer.LoadShape(Oid);
                //
                if(_Shape == null) throw new System.ArgumentException(string.Format("Shape not found {0}.{1}", this.Layer.Name, this.Oid));
                // Static screen size taken from the track dimensions and shared by all code that
                // reads FlintSharp.Utils.
                VideoTimeline.FlintSharp.Utils.ScreenSize = new SizeF(this.TracksSource.Width, this.TracksSource.Height);
                _Renderer.ParticleShape = _Shape;
                //
                Layer layerFound;
                int LayerNo;
                BaseShape shape = this.Layer.Layers.DataSource.FindShapeByName(_ZoneAreaGuide, out layerFound, out LayerNo);
                if (shape == null) throw new System.ArgumentException("Zone Area guide shape not found !", _ZoneAreaGuide);
                // Guide bounds converted to pixels; the four line zones below are built from this
                // rectangle.
                _Bounds = Grapher.RealToRect(shape.Bounds);
                Rectangle sBounds = new Rectangle(0, 0, this.TracksSource.Width, this.TracksSource.Height);
                //
                _emitters.Add(_emitter);
                _emitters[0].Counter = new Steady(50, 100);
                MultiZone mzone = new MultiZone();
                // Four line zones trace the edges top, right, bottom and left, so start positions
                // come from the rectangle's outline rather than its interior.
                mzone.AddZone(new LineZone(new Point(_Bounds.Left, _Bounds.Top), new Point(_Bounds.Right, _Bounds.Top)));
                mzone.AddZone(new LineZone(new Point(_Bounds.Right, _Bounds.Top), new Point(_Bounds.Right, _Bounds.Bottom)));
                mzone.AddZone(new LineZone(new Point(_Bounds.Right, _Bounds.Bottom), new Point(_Bounds.Left, _Bounds.Bottom)));
                mzone.AddZone(new LineZone(new Point(_Bounds.Left, _Bounds.Bottom), new Point(_Bounds.Left, _Bounds.Top)));
                _emitters[0].AddInitializer(new VideoTimeline.FlintSharp.Initializers.Position(mzone));
                _emitters[0].AddInitializer(new ScaleInit(2, 4));
                _emitters[0].AddInitializer(new ColorInit((uint)_ColorInit1.ToArgb(), (uint)_ColorInit2.ToArgb()));
                _targetVelocityAction = new TargetVelocity(_VelocityX, _VelocityY, 10f);
                _emitters[0].AddAction(_targetVelocityAction);
                _emitters[0].AddAction(new Move());
                _emitters[0].AddAction(new DeathOffScreen());
                _emitters[0].Start();
                //
                float ratime = (float)_RunAhead / 1000;
                _emitters[0].RunAhead(ratime, (float)this.TracksSource.FrameRate);
                // A value of -1 marks "no previous frame", so the next sequential Update uses a
                // zero delta.
                _TimeLast = -1;
                _Setup = true;
            }
            //
            base.BeforeStart();
        }

        /// <summary>
        /// Sets the static running time, advances the emitters by one of two paths, renders each
        /// emitter's particles with the shared renderer, and then calls the base Update.
        /// </summary>
        public override void Update(TimeSpan ts, double position, Graphics graphics)
        {
            VideoTimeline.FlintSharp.Utils.RunningTime = (float)ts.TotalSeconds;
            if (TimelineGlobals.PlayingSequentially)
            {
                // For preview, step only 20ms, so delta must be calculated
                float delta = 0;
                // For example, last 3.00 s and now 3.02 s give a delta of 0.02; the first frame
                // after setup gets 0.
                if (_TimeLast >= 0)
                {
                    delta = (float)(ts.TotalSeconds - _TimeLast);
                }
                _TimeLast = ts.TotalSeconds;
                for(int i = 0; i < _emitters.Count; i++)
                {
                    _emitters[i].OnUpdateFrame(delta);
                    _Renderer.OnRenderFrame(Grapher, graphics, Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
                }
            }
            else
            {
                // Recorded so that a later sequential frame measures its delta from this seek
                // point.
                _TimeLast = ts.TotalSeconds;
                for (int i = 0; i < _emitters.Count; i++)
                {
                    // Outside sequential playback, the emitter jumps to the absolute time through
                    // RunAhead instead of stepping by a delta.
                    _emitters[0].RunAhead((float)ts.TotalSeconds, (float)this.TracksSource.FrameRate);
                    _Renderer.OnRenderFrame(Grapher, graphics, Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
                }
            }
            base.Update(ts, position, graphics);
        }
        #endregion
    }
}
