/*
 * Timeline events that change one shape while they run, together with their binary settings. Each
 * event writes its own fields after the base event data, behind a 16-bit version (100 on save,
 * read and discarded on load), so each Load must read in the same order its Save writes. Work is
 * split into BeforeStart, a per-frame Update whose position the formulas here treat as 0 at the
 * start and 1 at the end, and AfterFinish. Most Update methods fetch the shape through
 * EventIO.Load, change it and hand it back through Layer.UpdateShape. EventCustomParticles also
 * turns stored zone settings into particle zones, resolving named guide shapes through the layer's
 * data source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.ImageFilter;
using VideoTimeline.MediaDraw.CustomParticles;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.EventsDef
{
    /// <summary>Reads and writes the optional strings of events: a presence byte, then the string.</summary>
    internal static class EventIO
    {
        /// <summary>
        /// The presence byte decides: 0 gives string.Empty without reading further, and any other
        /// value is followed by a length-prefixed string.
        /// </summary>
        public static string ReadString(BinaryReader r) { return r.ReadByte() != 0 ? r.ReadString() : string.Empty; }

        /// <summary>
        /// Null and empty are both saved as a single 0 byte, so a null value reads back as
        /// string.Empty.
        /// </summary>
        public static void Write(BinaryWriter w, string s)
        {
            w.Write((byte)(string.IsNullOrEmpty(s) ? 0 : 1));
            if (!string.IsNullOrEmpty(s)) w.Write(s);
        }

        /// <summary>
        /// Looks the event's shape up by Oid in its own layer; a missing shape throws
        /// ArgumentException naming the layer and the id, so callers never get null.
        /// </summary>
        public static BaseShape Load(EventBase e)
        {
            BaseShape s = e.Layer.LoadShape(e.Oid);
            if (s == null)
                throw new ArgumentException(string.Format("Shape not found {0}.{1}", e.Layer.Name, e.Oid));
            return s;
        }
    }

    /// <summary>Scales the shape from ScaleFrom to ScaleTo along ScaleAxis, about its centre (or an area guide's).</summary>
    public class EventScale : EventBase
    {
        /// <summary>
        /// Total scale factor already applied to the shape since BeforeStart; each frame applies
        /// only the ratio between the new factor and this one.
        /// </summary>
        private double _Applied = 1;
        /// <summary>
        /// Fixed centre of scaling, taken in BeforeStart so it doesn't move as the shape changes
        /// size frame by frame.
        /// </summary>
        private PointReal _RefPt;

        public EventScale(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Scale Shape"; }

        public CommanderCore.ScaleAxis ScaleAxis { get; set; }
        public double ScaleFrom { get; set; } = 1;
        public double ScaleTo { get; set; } = 2;
        public string AreaGuideShapeName { get; set; }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // Version of this block, read and ignored.
            reader.ReadInt16();
            ScaleAxis = (CommanderCore.ScaleAxis)reader.ReadByte();
            ScaleFrom = reader.ReadDouble();
            ScaleTo = reader.ReadDouble();
            AreaGuideShapeName = EventIO.ReadString(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write((short)100);
            writer.Write((byte)ScaleAxis);
            writer.Write(ScaleFrom);
            writer.Write(ScaleTo);
            EventIO.Write(writer, AreaGuideShapeName);
        }

        public override void BeforeStart()
        {
            // The shape's own centre is the default; a named guide found anywhere in the data
            // source replaces it, and a name that matches nothing keeps the shape's centre.
            _RefPt = EventIO.Load(this).Bounds.Center;
            if (!string.IsNullOrEmpty(AreaGuideShapeName))
            {
                Layer l;
                int i;
                BaseShape guide = Layer.Layers.DataSource.FindShapeByName(AreaGuideShapeName, out l, out i);
                if (guide != null) _RefPt = guide.Bounds.Center;
            }
            // Resetting to 1 makes a replay start again from the shape's current size; otherwise
            // the first ratio would be taken against the previous run's factor.
            _Applied = 1;
            base.BeforeStart();
        }

        /// <summary>Applies the change of scale since the last frame, so the shape ends at ScaleTo times its size.</summary>
        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            // k is the target factor for this frame. Example with ScaleFrom 1 and ScaleTo 2: at
            // position 0.5, k = 1.5 and f = 1.5 / 1 = 1.5; at position 1, k = 2 and f = 2 / 1.5 ≈
            // 1.333, so the shape ends at 1.5 × 1.333 = 2 times its size.
            double k = ScaleFrom + (ScaleTo - ScaleFrom) * position;
            // A zero factor is skipped: applying it would collapse the shape, and storing it in
            // _Applied would make the next ratio a division by zero. Because _Applied starts at 1,
            // a ScaleFrom other than 1 jumps the shape to that factor on the first frame.
            if (k != 0 && _Applied != 0)
            {
                double f = k / _Applied;
                _Applied = k;
                BaseShape shape = EventIO.Load(this);
                // The axis picks which factor gets f: with Y the first factor stays 1, with X the
                // second stays 1, and any other axis value scales both, all about _RefPt.
                MatrixReal m = Globals.BuildTransformationMatrix(ScaleAxis == CommanderCore.ScaleAxis.Y ? 1 : f, ScaleAxis == CommanderCore.ScaleAxis.X ? 1 : f, 0, 0, 0, _RefPt);
                shape.MatrixTransform(m);
                shape.ApplyTransform(Grapher);
                Layer.UpdateShape(Oid, shape);
            }
            base.Update(t, position, graphics);
        }
    }

    /// <summary>Fades the shape out; it is hidden when the event ends.</summary>
    public class EventHide : EventBase
    {
        public EventHide(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Hide Shape"; }

        public override void LoadFromStream(BinaryReader reader) { base.LoadFromStream(reader); reader.ReadInt16(); }
        public override void SaveToStream(BinaryWriter writer) { base.SaveToStream(writer); writer.Write((short)100); }

        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            // Opacity is 1 − position: full at 0, half at 0.5, none at 1.
            BaseShape s = EventIO.Load(this);
            ((IMediaShape)s).SetOpacity((float)(1 - position));
            Layer.UpdateShape(Oid, s);
            base.Update(t, position, graphics);
        }

        public override void AfterFinish()
        {
            // Hiding on finish doesn't depend on the opacity the last Update reached.
            BaseShape s = EventIO.Load(this);
            ((IMediaShape)s).Visible = false;
            Layer.UpdateShape(Oid, s);
            base.AfterFinish();
        }
    }

    /// <summary>Keeps an event's settings with a shape name and nothing else to do on the frame (clip, flip to front, ...).</summary>
    public abstract class EventNamedShape : EventBase
    {
        protected EventNamedShape(Layer layer, int oid) : base(layer, oid) { }
        /// <summary>
        /// The one string each subclass stores, exposed under its own property name and saved after
        /// the version with EventIO's presence byte.
        /// </summary>
        protected string ShapeName { get; set; }

        public override void LoadFromStream(BinaryReader reader) { base.LoadFromStream(reader); reader.ReadInt16(); ShapeName = EventIO.ReadString(reader); }
        public override void SaveToStream(BinaryWriter writer) { base.SaveToStream(writer); writer.Write((short)100); EventIO.Write(writer, ShapeName); }
    }

    /// <summary>Clips what is drawn after it to the named shape while it runs.</summary>
    public class EventClipRegion : EventNamedShape
    {
        public EventClipRegion(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Clip Region"; }
        public string ClippingShapeName { get { return ShapeName; } set { ShapeName = value; } }

        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            Layer l;
            int i;
            // The name is searched in the whole data source, not only this layer; a name that
            // matches nothing leaves the clip unchanged.
            BaseShape clip = Layer.Layers.DataSource.FindShapeByName(ClippingShapeName, out l, out i);
            if (clip != null)
                graphics.SetClip(Grapher.RealToRect(clip.Bounds));
            base.Update(t, position, graphics);
        }
    }

    /// <summary>Brings the shape to the front of its layer when it starts.</summary>
    public class EventBringToFront : EventNamedShape
    {
        public EventBringToFront(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Bring To Front"; }

        public override void BeforeStart()
        {
            // Acts on this event's own shape (Oid), not on a shape found by name.
            Layer.BringShapeToFront(Oid);
            base.BeforeStart();
        }
    }

    /// <summary>Animates one image filter on an image shape: the filter settings are set on the shape while the event runs.</summary>
    public class EventImageFilterPropertyValue : EventBase
    {
        public EventImageFilterPropertyValue(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Image Filters"; }
        public ImageFilterParams Params { get; set; } = new ImageFilterParams();

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            reader.ReadInt16();
            // The parameters come back through MediaImageShape.LoadImageFilterParams, so
            // SaveToStream writes what that reader consumes: the filter type byte, then the
            // parameters.
            Params = MediaImageShape.LoadImageFilterParams(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write((short)100);
            writer.Write((byte)Params.FilterType);
            Params.SaveToStream(writer);
        }

        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            BaseShape s = EventIO.Load(this);
            if (s is MediaImageShape)
            {
                ((MediaImageShape)s).ImageFilterParams = Params;
                Layer.UpdateShape(Oid, s);
            }
            base.Update(t, position, graphics);
        }
    }

    /// <summary>An image filter event whose strength grows with the event: the filter from MakeParams at each position.</summary>
    public abstract class EventImageFilterRamp : EventBase
    {
        protected EventImageFilterRamp(Layer layer, int oid) : base(layer, oid) { }
        protected abstract ImageFilterParams MakeParams(double position);

        public override void LoadFromStream(BinaryReader reader) { base.LoadFromStream(reader); reader.ReadInt16(); }
        public override void SaveToStream(BinaryWriter writer) { base.SaveToStream(writer); writer.Write((short)100); }

        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            BaseShape s = EventIO.Load(this);
            if (s is MediaImageShape)
            {
                ((MediaImageShape)s).ImageFilterParams = MakeParams(position);
                Layer.UpdateShape(Oid, s);
            }
            base.Update(t, position, graphics);
        }

        public override void AfterFinish()
        {
            BaseShape s = EventIO.Load(this);
            if (s is MediaImageShape)
            {
                ((MediaImageShape)s).ImageFilterParams = new ImageFilterParams();
                Layer.UpdateShape(Oid, s);
            }
            base.AfterFinish();
        }
    }

    /// <summary>Motion blur of the picture growing to 20 pixels.</summary>
    public class EventImageMotionBlur : EventImageFilterRamp
    {
        public EventImageMotionBlur(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Image Motion Blur"; }
        /// <summary>
        /// Distance grows linearly: position 0.5 gives 10 and position 1 gives 20.
        /// </summary>
        protected override ImageFilterParams MakeParams(double position) { return new MotionBlurParams { Distance = (int)Math.Round(20 * position) }; }
    }

    /// <summary>Pixelation of the picture growing to 32-pixel cells.</summary>
    public class EventImagePixelate : EventImageFilterRamp
    {
        public EventImagePixelate(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Image Pixelate"; }
        /// <summary>
        /// Cell size runs from 1 at position 0 to 32 at position 1; at 0.5, Math.Round(15.5) rounds
        /// to the even 16, giving 17.
        /// </summary>
        protected override ImageFilterParams MakeParams(double position) { return new PixelateParams { PixelSize = 1 + (int)Math.Round(31 * position) }; }
    }

    /// <summary>Zoom blur of the picture fading out: the reverse of an explosion.</summary>
    public class EventImplodeImage : EventImageFilterRamp
    {
        public EventImplodeImage(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Implode Image"; }
        /// <summary>
        /// Strength falls from 1 at the start to 0 at the end.
        /// </summary>
        protected override ImageFilterParams MakeParams(double position) { return new ZoomBlurParams { Strength = 1 - position }; }
    }

    /// <summary>Ripples over the picture, as jitter growing then calming.</summary>
    public class EventWaterDrops : EventImageFilterRamp
    {
        public EventWaterDrops(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Water Drops"; }
        /// <summary>
        /// The sine rises and falls: Degree is 0 at both ends, 6 at position 0.5 and
        /// Math.Round(4.24) = 4 at 0.25.
        /// </summary>
        protected override ImageFilterParams MakeParams(double position) { return new JitterParams { Degree = (int)Math.Round(6 * Math.Sin(Math.PI * position)) }; }
    }

    /// <summary>The picture bulging out as if on a sphere, by a zoom blur rising and falling.</summary>
    public class EventSphere : EventImageFilterRamp
    {
        public EventSphere(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Sphere"; }
        /// <summary>
        /// Strength follows the same arch: 0 at both ends and 0.3 at position 0.5.
        /// </summary>
        protected override ImageFilterParams MakeParams(double position) { return new ZoomBlurParams { Strength = 0.3 * Math.Sin(Math.PI * position) }; }
    }

    /// <summary>A particle effect that exists only in the HTML5 export (its script is named by Name).</summary>
    public class EventJsParticles : EventNamedShape
    {
        public EventJsParticles(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Script Particles"; }
        /// <summary>
        /// Name is kept in the inherited ShapeName slot; the class adds no Update of its own.
        /// </summary>
        public string Name { get { return ShapeName; } set { ShapeName = value; } }
    }

    /// <summary>
    /// A particle system built from stored settings: counter, initializers, actions and
    /// activities (see CustomParticles), emitted from an area guide's centre.
    /// </summary>
    public class EventCustomParticles : EventBaseParticles
    {
        public EventCustomParticles(Layer layer, int oid) : base(layer, oid) { }
        protected override string GetDescription() { return "Custom Particles"; }

        /// <summary>
        /// Counter defaults to a SteadyInfo and is replaced by a new instance on load; the four
        /// lists are fixed instances that load clears and refills.
        /// </summary>
        public CounterInfo Counter { get; set; } = new SteadyInfo();
        public List<InitializerInfo> Initializers { get; } = new List<InitializerInfo>();
        public List<ActionInfo> Actions { get; } = new List<ActionInfo>();
        public List<ActivityInfo> Activities { get; } = new List<ActivityInfo>();
        public List<string> Images { get; } = new List<string>();
        public string EmitterPositionAreaGuide { get; set; }
        public double EmitterRotation { get; set; }
        /// <summary>Milliseconds the system runs before it is first shown.</summary>
        public double RunAhead { get; set; }
        /// <summary>
        /// The "source-over" default holds only for new events: a saved empty value reads back as
        /// string.Empty.
        /// </summary>
        public string CompositeOperation { get; set; } = "source-over";
        /// <summary>
        /// The particle zone a zone setting describes, in pixels of grapher when transformCoords is
        /// set (map units otherwise). An area or polyline guide named by the setting takes the place
        /// of its stored coordinates; a guide that is missing gives null.
        /// </summary>
        public static FlintSharp.Zones.IZone CreateZone(Grapher grapher, DataSource ds, ZoneInfo info, bool transformCoords)
        {
            // With transformCoords the point goes through the grapher to pixels; otherwise map
            // coordinates are just cast to float.
            Func<PointReal, PointF> pt = p => transformCoords ? grapher.RealToPointF(p) : new PointF((float)p.X, (float)p.Y);
            // An empty name gives null without searching; otherwise the shape is searched across
            // the whole data source.
            Func<string, BaseShape> guide = name =>
            {
                Layer l;
                int i;
                return string.IsNullOrEmpty(name) ? null : ds.FindShapeByName(name, out l, out i);
            };
            switch (CustomParticleUtils.GetZoneId(info))
            {
                case ZoneId.Disc:
                case ZoneId.DiscSector:
                    {
                        DiscZoneInfo d = info as DiscZoneInfo;
                        DiscSectorZoneInfo ds2 = info as DiscSectorZoneInfo;
                        string name = d != null ? d.AreaGuide : ds2.AreaGuide;
                        BaseShape g = guide(name);
                        // A guide name that finds no shape makes the whole zone null, while no
                        // name at all means the stored centre is used. Each of the two info types
                        // is read through its own cast, the other one being null.
                        if (!string.IsNullOrEmpty(name) && g == null) return null;
                        PointF c = pt(g != null ? g.Bounds.Center : (d != null ? d.Center : ds2.Center));
                        if (d != null) return new FlintSharp.Zones.DiscZone(c, d.OuterRadius, d.InnerRadius);
                        // Stored angles are in degrees and become radians: 90 gives about 1.571.
                        return new FlintSharp.Zones.DiscSectorZone(c, ds2.OuterRadius, ds2.InnerRadius, (float)(ds2.MinAngle * Math.PI / 180), (float)(ds2.MaxAngle * Math.PI / 180));
                    }
                case ZoneId.Line:
                    {
                        LineZoneInfo l = (LineZoneInfo)info;
                        BaseShape g = guide(l.PolylineGuide);
                        if (!string.IsNullOrEmpty(l.PolylineGuide) && g == null) return null;
                        // Only the guide's first two points are used; a guide with fewer than two
                        // points falls back to the stored Point1 and Point2.
                        return g != null && g.Points.Count > 1 ? new FlintSharp.Zones.LineZone(pt(g.Points[0]), pt(g.Points[1])) : new FlintSharp.Zones.LineZone(pt(l.Point1), pt(l.Point2));
                    }
                case ZoneId.Rectangle:
                case ZoneId.LinearRectangle:
                    {
                        RectangleZoneInfo r = info as RectangleZoneInfo;
                        LinearRectangleZoneInfo lr = info as LinearRectangleZoneInfo;
                        string name = r != null ? r.AreaGuide : lr.AreaGuide;
                        BaseShape g = guide(name);
                        if (!string.IsNullOrEmpty(name) && g == null) return null;
                        RectReal b = g != null ? g.Bounds : (r != null ? r.Rectangle : lr.Rectangle);
                        PointF a = pt(b.Emin), z = pt(b.Emax);
                        // Corners are sorted per axis after conversion, so the zone gets a proper
                        // min/max box whatever order the converted corners come in; corners
                        // (0,100) and (50,50) give the box 0,50 to 50,100.
                        return new FlintSharp.Zones.RectangleZone(Math.Min(a.X, z.X), Math.Min(a.Y, z.Y), Math.Max(a.X, z.X), Math.Max(a.Y, z.Y));
                    }
                case ZoneId.MultiZone:
                    {
                        FlintSharp.Zones.MultiZone m = new FlintSharp.Zones.MultiZone();
                        foreach (ZoneInfo z in ((MultiZoneInfo)info).Zones)
                        {
                            // Sub-zones are built recursively with the same settings; one
                            // unresolved guide at any depth makes the whole MultiZone null.
                            FlintSharp.Zones.IZone sub = CreateZone(grapher, ds, z, transformCoords);
                            if (sub == null) return null;
                            m.AddZone(sub);
                        }
                        return m;
                    }
                default:
                    {
                        // Any zone id not listed above is read as a point zone, placed at the
                        // guide's centre when a guide is named.
                        PointZoneInfo p = (PointZoneInfo)info;
                        BaseShape g = guide(p.AreaGuide);
                        if (!string.IsNullOrEmpty(p.AreaGuide) && g == null) return null;
                        return new FlintSharp.Zones.PointZone(pt(g != null ? g.Bounds.Center : p.Point));
                    }
            }
        }

        /// <summary>
        /// Each returns the first action of that type in Actions, or null when there is none.
        /// </summary>
        public ActionInfo TurnAwayFromMouseAction { get { return Actions.Find(a => a is TurnAwayFromAnimationPathInfo); } }
        public ActionInfo TurnTowardsMouseAction { get { return Actions.Find(a => a is TurnTowardsAnimationPathInfo); } }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            reader.ReadInt16();
            // Field order here must match SaveToStream exactly.
            ParticleType = (ParticleType)reader.ReadByte();
            EmitterPositionAreaGuide = EventIO.ReadString(reader);
            EmitterRotation = reader.ReadDouble();
            RunAhead = reader.ReadDouble();
            CompositeOperation = EventIO.ReadString(reader);
            // The counter's type is found from the saved full name and created with its
            // parameterless constructor before it reads its own data; a name Type.GetType can't
            // resolve gives null, and Activator.CreateInstance then throws.
            Counter = (CounterInfo)Activator.CreateInstance(Type.GetType(reader.ReadString()));
            Counter.LoadFromStream(reader);
            Initializers.Clear();
            // Each list is preceded by an Int32 count; a count of zero or below reads no items.
            for (int n = reader.ReadInt32(); n > 0; n--) Initializers.Add((InitializerInfo)ReadInfo(reader));
            Actions.Clear();
            for (int n = reader.ReadInt32(); n > 0; n--) Actions.Add((ActionInfo)ReadInfo(reader));
            Activities.Clear();
            for (int n = reader.ReadInt32(); n > 0; n--) Activities.Add((ActivityInfo)ReadInfo(reader));
            Images.Clear();
            for (int n = reader.ReadInt32(); n > 0; n--) Images.Add(reader.ReadString());
        }

        private static IPersistInfo ReadInfo(BinaryReader reader)
        {
            // Same scheme as the counter: the type name, then the object's own data.
            IPersistInfo info = (IPersistInfo)Activator.CreateInstance(Type.GetType(reader.ReadString()));
            info.LoadFromStream(reader);
            return info;
        }

        private static void WriteInfo(BinaryWriter writer, IPersistInfo info)
        {
            // FullName carries no assembly name, so ReadInfo's Type.GetType has to resolve it from
            // the bare name.
            writer.Write(info.GetType().FullName);
            info.SaveToStream(writer);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write((short)100);
            writer.Write((byte)ParticleType);
            EventIO.Write(writer, EmitterPositionAreaGuide);
            writer.Write(EmitterRotation);
            writer.Write(RunAhead);
            EventIO.Write(writer, CompositeOperation);
            // The counter has no count prefix; exactly one is always written.
            WriteInfo(writer, Counter);
            writer.Write(Initializers.Count);
            foreach (InitializerInfo i in Initializers) WriteInfo(writer, i);
            writer.Write(Actions.Count);
            foreach (ActionInfo a in Actions) WriteInfo(writer, a);
            writer.Write(Activities.Count);
            foreach (ActivityInfo a in Activities) WriteInfo(writer, a);
            writer.Write(Images.Count);
            foreach (string s in Images) writer.Write(s);
        }
    }
}
