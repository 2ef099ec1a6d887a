/*
 * Draws fireworks from a pool of reusable particle emitters, restarting them at random points
 * inside a named guide shape. BeforeStart does one-time setup: it loads the event's shape as the
 * particle image, measures the guide's bounds in pixels and builds NumEmitters emitters. Every
 * Update may relaunch one finished emitter, then advances and renders every emitter. At most
 * NumEmitters bursts are alive at once, because an emitter is relaunched only after it reports
 * Finished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.FlintSharp.Counters;
using VideoTimeline.FlintSharp.Easing;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Initializers;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventParticleFireworks : EventBaseParticles
    {
        private int _NumEmitters = 8;
        string _ZoneAreaGuide;

        string _CompositeOperation = "source-over";

        bool _Setup = false;

        List<Particle> _Particles = new List<Particle>();
        FlintSharp.Emitters.Emitter _emitter = new FlintSharp.Emitters.Emitter();
        List<FlintSharp.Emitters.Emitter> _emitters = new List<FlintSharp.Emitters.Emitter>();

        FlintSharp.Renderer _Renderer = new FlintSharp.Renderer();

        Lorbefen.BrimeNia.Core.BaseShape _Shape;
        /// <summary>
        /// _TimeLast is kept in seconds for particle stepping, while _TimeLastCreate is kept in
        /// milliseconds for the launch interval.
        /// </summary>
        double _TimeLast = 0;
        double _TimeLastCreate = 0;

        /// <summary>
        /// The pixel rectangle of the guide shape from Grapher.RealToRect; launch points are picked
        /// inside it.
        /// </summary>
        Rectangle _Bounds;

        public EventParticleFireworks(Lorbefen.BrimeNia.Core.Layer layer, int oid)
            : base(layer, oid)
        {
        }

        protected override string GetDescription()
        {
            return "Particle Fireworks";
        }

        /// <summary>
        /// Version 100 holds only the emitter count. Above 100 the particle type and guide name
        /// follow, and above 101 the composite operation. Fields that older streams lack keep their
        /// current values.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            
            short version = reader.ReadInt16();
            _NumEmitters = reader.ReadInt32();

         
            if (version > 100)
            {
                this.ParticleType = (ParticleType )reader.ReadByte();
                _ZoneAreaGuide = ((reader.ReadByte() != 0) ? reader.ReadString() : string.Empty);
            }
            
            if (version > 101)
            {
                _CompositeOperation = ((reader.ReadByte() != 0) ? reader.ReadString() : string.Empty);
            }


        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            // Always writes version 102 with every field. An empty or null string writes a zero
            // flag and no text, so it reads back as string.Empty.
            short version = 102;
            writer.Write(version);
            writer.Write(_NumEmitters);         
            byte byteTemp = (byte)this.ParticleType;
            writer.Write(byteTemp);
            byteTemp = (byte)((!string.IsNullOrEmpty(_ZoneAreaGuide)) ? 1 : 0);
            writer.Write(byteTemp);
            if (byteTemp != 0) writer.Write(_ZoneAreaGuide);
            byteTemp = (byte)((!string.IsNullOrEmpty(_CompositeOperation)) ? 1 : 0);
            writer.Write(byteTemp);
            if (byteTemp != 0) writer.Write(_CompositeOperation);


        }


        public string CompositeOperation
        {
            get { return _CompositeOperation; }
            set { _CompositeOperation = value; }
        }

        public string ZoneAreaGuide
        {
            get { return _ZoneAreaGuide; }
            set { _ZoneAreaGuide = value; }
        }


        public int NumEmitters
        {
            get { return _NumEmitters; }
            set { _NumEmitters = value; }
        }

        public override void BeforeStart()
        {
            if (!_Setup)
            {
                _Shape = Layer.LoadShape(Oid);
                // The flag is set only after the emitters are made, so a missing shape or guide
                // throws again on the next start.
                if (_Shape == null) throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));

                Layer lsource;
                int shapeIndex;
                BaseShape translatedGuideShape =
                    this.Layer.Layers.DataSource.FindShapeByName(_ZoneAreaGuide, out lsource, out shapeIndex);

                if (translatedGuideShape == null) throw new ArgumentException("Zone Area guide shape not found !", _ZoneAreaGuide);
                _Bounds = Grapher.RealToRect(translatedGuideShape.Bounds);


                FlintSharp.Utils.ScreenSize = new SizeF((float)TracksSource.Width, (float)TracksSource.Height);


                // A separate load of the same shape is handed to the renderer as the image drawn
                // for each particle.
                BaseShape particleShape = Layer.LoadShape(Oid);
                _Renderer.ParticleShape = particleShape;

                // Clearing first keeps the pool at exactly NumEmitters entries whenever this block
                // runs.
                _emitters.Clear();
                for (int i = 0; i < _NumEmitters; i++) _emitters.Add(new FlintSharp.Emitters.Emitter());
                _Setup = true;
            }

            // Negative times mark "no frame yet" so the first Update of each start starts both
            // clocks.
            _TimeLast = -1;
            _TimeLastCreate = -1;

            base.BeforeStart();


        }

        /// <summary>
        /// Reuses the given emitter for one burst. It is cleared, given a Blast counter,
        /// initializers and actions, and then started. Because the position zone is a single point,
        /// every particle of the burst starts at pos.
        /// </summary>
        void CreateFireworks(FlintSharp.Emitters.Emitter emitter, PointF pos)
        {
            emitter.ClearAll();
            emitter.Counter = new FlintSharp.Counters.Blast(100, 400);
            emitter.AddInitializer(new FlintSharp.Initializers.ColorRotateInit(255, 64));
            emitter.AddInitializer(new FlintSharp.Initializers.Velocity(new FlintSharp.Zones.DiscZone(new PointF(0, 0), 0, 100)));
            emitter.AddInitializer(new FlintSharp.Initializers.Lifetime(1, 5));
            emitter.AddInitializer(new FlintSharp.Initializers.Position(new FlintSharp.Zones.PointZone(pos)));
            emitter.AddInitializer(new FlintSharp.Initializers.ScaleInit(2, 4));
            emitter.AddAction(new FlintSharp.Actions.Accelerate(10, 50));
            emitter.AddAction(new FlintSharp.Actions.Age(EaseCategory.Quadratic, EaseType.In));
            emitter.AddAction(new FlintSharp.Actions.Move());
            emitter.AddAction(new FlintSharp.Actions.RotateToDirection());
            emitter.AddAction(new FlintSharp.Actions.LinearDrag(0.5f));
            emitter.Start();
        }




        public override void Update(System.TimeSpan ts, double position, System.Drawing.Graphics graphics)
        {
       
            // Publishes the current event time in seconds to the shared FlintSharp utilities
            // before any emitter runs.
            FlintSharp.Utils.RunningTime = (float)ts.TotalSeconds;

            if (_TimeLastCreate < 0) 
            { 
                _TimeLastCreate = ts.TotalMilliseconds;
            }

            // Example: the first frame at 0 ms sets the clock, and a frame at 120 ms passes the
            // 100 ms gap and tries one launch. The clock resets even when the picked emitter is
            // busy, so that interval launches nothing.
            if (ts.TotalMilliseconds - _TimeLastCreate >= 100)
            {
                int index = FlintSharp.Utils.Random.Next(_emitters.Count);
                if (_emitters[index].Finished)
                {
                    // Random.Next excludes its upper bound, so points fall inside the rectangle
                    // but never on its right or bottom edge.
                    this.CreateFireworks(_emitters[index], new PointF(FlintSharp.Utils.Random.Next(_Bounds.Left, _Bounds.Right),
                     FlintSharp.Utils.Random.Next(_Bounds.Top, _Bounds.Bottom)));
                }
                _TimeLastCreate = ts.TotalMilliseconds;

            }


            // The elapsed time stays 0 on the first frame of a run, so emitters do not jump
            // forward by the time before it.
            float eTime = 0;
            if (_TimeLast < 0)
            {
                _TimeLast = ts.TotalSeconds;
            }
            else
            {
                eTime = (float )(ts.TotalSeconds - _TimeLast);
            }
            
            _TimeLast = ts.TotalSeconds;

            for (int i = 0; i < _emitters.Count; i++)
            {
                // During sequential playback, emitters step by the seconds since the previous
                // frame. Otherwise each emitter gets the absolute time and the track frame rate
                // through RunAhead instead of a delta.
                if (TimelineGlobals.PlayingSequentially)
                {
                    _emitters[i].OnUpdateFrame(eTime);
                }
                else
                {
                    _emitters[i].RunAhead((float)ts.TotalSeconds, (float)TracksSource.FrameRate);
                }
                // Each emitter's particles are drawn into graphics within the current visual
                // window right after that emitter advances.
                _Renderer.OnRenderFrame(Grapher, graphics, Grapher.CurrentParams.VisualWindow, _emitters[i].Particles);
            }
            base.Update(ts, position, graphics);

        }
    }
}
