/*
 * Turns an image shape into a grid of square particles cut from its picture and blows them outward
 * from a point, with a death-zone action bounded by a second shape's rectangle. The particle size,
 * power, expansion rate and the names of two guide shapes are saved after the base event's data
 * and read back in the same order. BeforeStart checks that the object is an image, resolves both
 * guides once and gives the event an empty emitter. The first Update after that builds the
 * emitter's actions and particles and hides the source shape. Each Update then advances the
 * emitter and draws its particles.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using System.Drawing;
//
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.Engine;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventExplodeImage : EventBase
    {
        #region Propeties
        /// <summary>
        /// Name of the guide shape whose bounds' center becomes the explosion origin; it is looked
        /// up across the whole data source, not just this layer.
        /// </summary>
        private string _OriginAreaGuide;
        public string OriginAreaGuide { get { return _OriginAreaGuide; } set { _OriginAreaGuide = value; } }
        //
        private string _DeathZoneAreaGuide;
        public string DeathZoneAreaGuide { get { return _DeathZoneAreaGuide; } set { _DeathZoneAreaGuide = value; } }
        //
        private int _ParticleSize = 16;
        public int ParticleSize { get { return _ParticleSize; } set { _ParticleSize = value; } }
        //
        private float _Power = 4;
        public float Power { get { return _Power; } set { _Power = value; } }
        //
        private float _ExpansionRate = 200;
        public float ExpansionRate { get { return _ExpansionRate; } set { _ExpansionRate = value; } }
        #endregion

        #region Constructor
        public EventExplodeImage(Layer layer, int oid)
            : base(layer, oid)
        {
        }
        #endregion

        #region Methods
        protected override string GetDescription()
        {
            return "Explode Image";
        }

        /// <summary>
        /// Reads the base data, a version, the size and the two floats. Only versions above 100
        /// carry guide names, so older data keeps whatever names the event already held.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            //
            short version = reader.ReadInt16();
            //
            this._ParticleSize = reader.ReadInt32();
            this._Power = reader.ReadSingle();
            this._ExpansionRate = reader.ReadSingle();
            //
            if (version > 100)
            {
                // A zero flag byte means no string follows and maps to an empty name.
                this._OriginAreaGuide = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
                this._DeathZoneAreaGuide = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
            }
        }

        /// <summary>
        /// Always writes version 101 with both flagged names, matching the branch LoadFromStream
        /// takes for versions above 100.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            //
            short version = 101;
            writer.Write(version);
            //
            writer.Write(this._ParticleSize);
            writer.Write(this._Power);
            writer.Write(this._ExpansionRate);
            //
            byte b = (byte)(!string.IsNullOrEmpty(this._OriginAreaGuide) ? 1 : 0);
            writer.Write(b);
            if (b != 0)
                writer.Write(this._OriginAreaGuide);
            //
            b = (byte)(!string.IsNullOrEmpty(this._DeathZoneAreaGuide) ? 1 : 0);
            writer.Write(b);
            if (b != 0)
                writer.Write(this._DeathZoneAreaGuide);
        }
        #endregion

        #region Particle FX events
        /// <summary>
        /// Becomes true only after the image check and both guide lookups succeed, and nothing here
        /// resets it.
        /// </summary>
        private bool _Setup = false;
        private bool _WasVisible = false;
        private int _ImageOffsetX;
        private int _ImageOffsetY;
        private int _ImageWidth;
        private int _ImageHeight;
        /// <summary>
        /// Runtime state in device coordinates; none of these fields is saved.
        /// </summary>
        private Rectangle _DeathZone = new Rectangle();
        private Point _Origin = new Point();
        private Emitter _emitter = new Emitter();
        private List<Emitter> _emitters = new List<Emitter>();
        //
        public override void BeforeStart()
        {
            BaseShape shape = Layer.LoadShape(Oid);
            // The image check and the guide lookups run until a start passes them. Later starts
            // reuse the origin and death zone found then, even if the guides have moved.
            if (!_Setup)
            {
                // Fails with ArgumentException unless the object is a MediaImageShape, which
                // Update relies on when it casts the shape.
                if (shape == null || !(shape is MediaImageShape))
                    throw new ArgumentException(string.Format("Shape not found or shape is not an image {0}.{1}", Layer.Name, Oid));
                //
                Layer itemLayer;
                int itemOid;
                BaseShape originShape = Layer.Layers.DataSource.FindShapeByName(this._OriginAreaGuide, out itemLayer, out itemOid);
                if (originShape == null)
                    throw new ArgumentException("Origin Area guide shape not found !", this._OriginAreaGuide);
                //
                RectReal origin = new RectReal(originShape.Points[0], originShape.Points[1]);
                this._Origin = Grapher.RealToPoint(origin.Center);
                //
                BaseShape deathZoneShape = Layer.Layers.DataSource.FindShapeByName(this._DeathZoneAreaGuide, out itemLayer, out itemOid);
                if (deathZoneShape == null)
                    throw new ArgumentException("Death Zone Area guide shape not found !", this._DeathZoneAreaGuide);
                // The death zone uses the guide's Bounds, not its points.
                this._DeathZone = Grapher.RealToRect(deathZoneShape.Bounds);                
                _Setup = true;
            }
            //
            _emitters.Clear();
            _emitter = new Emitter();
            //
            base.BeforeStart();
        }

        public override void Update(TimeSpan ts, double position, Graphics graphics)
        {
            //
            if (_emitters.Count == 0)
            {
                _emitters.Add(_emitter);
                //
                _emitter.AddAction(new DeathZone(new RectangleZone(this._DeathZone.Left, this._DeathZone.Top, this._DeathZone.Left + this._DeathZone.Width, this._DeathZone.Top + this._DeathZone.Height), true));
                _emitter.AddAction(new Move());
                _emitter.AddAction(new Scale(1f, 0.1f));
                //
                BaseShape shape = Layer.LoadShape(Oid);
                //
                this._ImageWidth = (int)shape.Bounds.Width;
                this._ImageHeight = (int)shape.Bounds.Height;
                this._ImageOffsetX = (int)shape.Bounds.Xmin;
                // The corner at Xmin, Ymax is converted by RealToPoint into the device offset for
                // the particles' top-left.
                this._ImageOffsetY = (int)shape.Bounds.Ymax;
                //
                PointF offSet = (PointF)Grapher.RealToPoint(new PointReal(this._ImageOffsetX, this._ImageOffsetY));
                //
                Explosion explosion = new Explosion(this._Power, this._Origin.X, this._Origin.Y, this._ExpansionRate);
                _emitter.AddAction(explosion);
                //
                bool Cloned;
                // Cloned tells whether this code owns the returned image. The finally block
                // disposes it only in that case, even if the particle creation throws.
                Image image = Globals.Preferences.GetImage(((MediaImageShape)shape).ImageName, out Cloned);
                //
                try
                {
                    // The source image is drawn scaled into a bitmap the size of the shape's
                    // bounds, so the particles follow the displayed size. For example, a 400x300
                    // picture in 200x150 bounds yields a 200x150 bitmap.
                    using (Bitmap tempImage = new Bitmap(this._ImageWidth, this._ImageHeight))
                    {
                        using (Graphics g = Graphics.FromImage(tempImage))
                        {
                            g.DrawImage(image, new Rectangle(0, 0, (int)this._ImageWidth, (int)this._ImageHeight), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                        }
                        //
                        ParticleUtils.CreateRectangleParticlesFromBitmapData(this._emitter, tempImage, this._ParticleSize, (int)offSet.X, (int)offSet.Y);
                        this._emitter.Start();
                        //
                        this._WasVisible = ((IMediaShape)shape).Visible;
                        if (this._WasVisible)
                        {
                            ((IMediaShape)shape).Visible = false;
                            this.Layer.UpdateShape(this.Oid, shape);
                        }
                    }
                }
                finally
                {
                    if (Cloned == true)
                    {
                        image.Dispose();
                    }
                }
            }
            //
            for (int i = 0; i < this._emitters.Count; i++)
            {
                // Advances the emitter by ts seconds at the tracks' frame rate before its
                // particles are drawn.
                this._emitters[i].RunAhead(0f + (float)ts.TotalSeconds, (float)this.TracksSource.FrameRate);
                //
                foreach (Particle particle in this._emitters[i].Particles)
                {
                    float x = particle.X;
                    float y = particle.Y;
                    // The drawn size depends only on ParticleSize and the current scale, so it is
                    // the same for every particle.
                    float w = (float)Math.Round(Grapher.RealToDistX((double)this._ParticleSize));
                    float h = (float)Math.Round(Grapher.RealToDistY((double)this._ParticleSize));
                    graphics.DrawImage(
                        particle.Image,
                        new RectangleF(x, y, w, h),
                        new RectangleF(0, 0, particle.Image.Width, particle.Image.Height),
                        GraphicsUnit.Pixel);
                }
            }
            //
            // During sequential playback the emitter and its particles' images are kept for the
            // next frame (the emitter drops dead particles itself).
            if (!TimelineGlobals.PlayingSequentially)
            {
                // Only _emitter's particle images are disposed here, and it is the only emitter
                // the list ever receives. A new emitter is created, so the next frame rebuilds and
                // re-runs from its start.
                foreach (Particle particle in _emitter.Particles)
                {
                    if (particle.Image != null)
                        particle.Image.Dispose();
                }
                _emitters.Clear();
                _emitter = new Emitter();
            }
            //
            base.Update(ts, position, graphics);
        }
        #endregion
    }
}
