/*
 * Turns a list of named shapes into the particles of one explosion, then moves the shapes along
 * with their particles on each frame. BeforeStart runs once: it looks up each named shape, puts a
 * particle at the shape's bounds center in pixel space, and takes the average center as the blast
 * point. The first Update attaches the actions, including an explosion at that point. Every Update
 * runs the simulation to the current time, then translates and rotates each source shape onto its
 * particle and writes it back to its layer. Names, power and expansion rate go through the stream
 * methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

using Lorbefen.BrimeNia.Core;
using Lorbefen.Tools.String;
using VideoTimeline.Engine;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MediaDraw;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventExplodeObjects : EventBase
    {
        /// <summary>
        /// Set by the first BeforeStart. Later calls keep the particles and centroid built then, so
        /// edits to ShapeNames after that have no effect.
        /// </summary>
        bool _Setup=false;
        /// <summary>
        /// Average of the shapes' bounds centers, in pixels, and the origin of the explosion.
        /// </summary>
        PointF _Centroid;

        List<string> _ShapeNames = new List<string>();
        List<BaseShape> _Shapes = new List<BaseShape>();
        /// <summary>
        /// Passed to the Explosion action as its power, with the next field as its expansion rate.
        /// Loading overwrites both defaults.
        /// </summary>
        float _Power = 8f;
        float _ExpansionRate = 500f;
        List<Particle> _Particles = new List<Particle>();
        private Emitter _emitter = new Emitter();
        private List<Emitter> _emitters = new List<Emitter>();

        public EventExplodeObjects(Layer layer, int oid)
            : base(layer, oid)
        {
        }
        protected override string GetDescription()
        {
            return @"Explode Object List";
        }
        public List<string> ShapeNames
        {
            get { return _ShapeNames; }
        }
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // The version is read to keep the stream aligned; the fields that follow have a single
            // layout.
            short Version = reader.ReadInt16();

            int n = reader.ReadInt32();
            _ShapeNames.Clear();
            for (int i = 0; i < n; i++)
            {
                // Each name is a flag byte followed, when the flag is nonzero, by the string.
                // Empty names are dropped, so a list saved with an empty entry loads one shorter
                // than its stored count.
                string ShapeName = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
                if (string.IsNullOrEmpty(ShapeName)) continue;
                _ShapeNames.Add(ShapeName);
            }
            _Power = reader.ReadSingle();
            _ExpansionRate = reader.ReadSingle();
        }
        //---------------------------------------------------------------
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short Version = 100; // Version in case of furhter changes
            writer.Write(Version);

            int n = _ShapeNames.Count;
            writer.Write(n);
            foreach (string ShapeName in _ShapeNames)
            {
                // Writing a zero flag for an empty name lets the loader skip it without reading a
                // string.
                byte val8 = (!string.IsNullOrEmpty(ShapeName)) ? (byte)1 : (byte)0;
                writer.Write(val8);
                if (val8 != 0) writer.Write(ShapeName);
            }
            writer.Write(_Power);
            writer.Write(_ExpansionRate);
        }
        //---------------------------------------------------------------
        public float Power
        {
            get { return _Power; }
            set { _Power = value; }
        }
        public float ExpansionRate
        {
            get { return _ExpansionRate; }
            set { _ExpansionRate = value; }
        }
        //---------------------------------------------------------------
        public override void BeforeStart()
        {
            if (_Setup == false)
            {
                _Setup = true;
                _Shapes.Clear();
                _Particles.Clear();

                int NumRealPoints = 0;
                double SLx = 0, SLy = 0;
                Layer Lyr;
                int Oid;
                foreach (string Name in _ShapeNames)
                {
                    // Unknown names are skipped. The layer and object id found here are kept on
                    // the particle so Update can reload and rewrite the shape.
                    BaseShape Shp = Layer.Layers.DataSource.FindShapeByName(Name, out Lyr, out Oid);
                    if (Shp == null) continue;

                    Particle PTemp = _emitter.ParticleFactory != null ? _emitter.ParticleFactory.CreateParticle() : new Particle();
                    PointReal PrCenter = Shp.Bounds.Center;
                    SLx += PrCenter.X;
                    SLy += PrCenter.Y;
                    NumRealPoints++;
                    // Particles live in pixel coordinates, so the world-space center is converted
                    // before it becomes the particle position.
                    PointF PCenter = (PointF)Grapher.RealToPoint(new PointReal(PrCenter.X, PrCenter.Y));
                    PTemp.X = PCenter.X;
                    PTemp.Y = PCenter.Y;
                    PTemp.Layer = Lyr;
                    PTemp.Oid = Oid;
                    _Particles.Add(PTemp);
                }
                _emitter.Particles.AddRange(_Particles);
                // With one shape the sum already equals its center. With none, the centroid is the
                // world origin (0,0) converted to pixels.
                if (NumRealPoints > 1)
                {
                    SLx /= NumRealPoints;
                    SLy /= NumRealPoints;
                }
                _Centroid = (PointF)Grapher.RealToPoint(new PointReal(SLx, SLy));
            }
            base.BeforeStart();
        }
        //---------------------------------------------------------------
        public override void Update(TimeSpan ts, double position, Graphics graphics)
        {
            Rectangle rect = new Rectangle(0, 0, TracksSource.Width, TracksSource.Height);
            // The emitter enters the list only once, so the actions below are attached on the
            // first Update alone and are not stacked on each frame.
            if (!_emitters.Contains(_emitter))
            {
            _emitters.Add(_emitter);

            // Particles are bounded by a death zone that reaches 5 pixels beyond each frame edge.
            _emitter.AddAction(new DeathZone(new RectangleZone(-5, -5, (float)rect.Width + 5f, (float)rect.Height + 5f), true));
            _emitter.AddAction(new Move());
            _emitter.AddAction(new Scale(1f, .1f));
            // The explosion is centered on the centroid taken in BeforeStart, so BeforeStart must
            // run before the first Update.
            Explosion E = new Explosion(_Power, _Centroid.X, _Centroid.Y, _ExpansionRate);
            _emitter.AddAction(E);
            }
            _emitter.Start();
            
            RectReal RWin = this.Grapher.CurrentParams.VisualWindow;
            for (int i = 0; i < _emitters.Count; i++)
            {
                // The simulation is run ahead to the absolute timeline time at the track frame
                // rate, so any frame can be reached directly.
                _emitters[i].RunAhead((float)(0) + (float)ts.TotalSeconds, (float)TracksSource.FrameRate);
                foreach (Particle P in _emitters[i].Particles)
                {
                    float PPx = P.X, PPy = P.Y;
                    float Scl = P.Scale, Scl2 = P.Scale;

                    BaseShape Shp = P.Layer.LoadShape(P.Oid);
                    if (Shp == null) continue;

                    // First apply translate to center
                    RectReal RBShape = Shp.Bounds;
                    PointReal PrCenter = RBShape.Center;
                    // Pixel offsets become world offsets inside the visible window. x grows from
                    // Xmin, while y is subtracted from Ymax because pixel y grows downward.
                    PointReal PTrgt = new PointReal(RWin.Xmin + this.Grapher.DistToRealX(P.X), RWin.Ymax - this.Grapher.DistToRealY(P.Y));
                   
                    // Translation from the shape's current center to the particle's spot; for
                    // example, center (10,20) and target (15,18) give Tx 5 and Ty -2.
                    double Tx = PTrgt.X - PrCenter.X;
                    double Ty = PTrgt.Y - PrCenter.Y;

                    // Now Scale
                    double ScaleX = this.Grapher.DistToRealX(P.Scale);
                    double ScaleY = this.Grapher.DistToRealY(P.Scale);

                    double Sx = ScaleX / RBShape.Width;
                    double Sy = ScaleY / RBShape.Height;
                    Sx = Sy = 1.0;

                    // Build a composite matrix
                    MatrixReal MRealTranform = Globals.BuildTransformationMatrix(Sx, Sy, 0, Tx, Ty, PrCenter);
                    // The matrix is applied to the shape and then realized through the grapher,
                    // before the rotation is set.
                    Shp.MatrixTransform(MRealTranform);
                    Shp.ApplyTransform(this.Grapher);

                    ((IMediaShape)Shp).RotateAngle = P.Rotation;
                    
                    // The moved shape is stored back in its layer. The next frame therefore
                    // measures its translation from this new center.
                    P.Layer.UpdateShape(P.Oid, Shp);
                }
            }
            base.Update(ts, position, graphics);
        }
   }
}
