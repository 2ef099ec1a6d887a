/*
 * Stores the settings of custom particle effects as binary streams and reads them back. Each
 * setting writes a version short and its Id through PersistInfo, then its own fields in
 * SaveValues, and LoadValues must read the same fields in the same order and width. InfoIO writes
 * a nested zone or action as a one-byte kind id followed by the object's own data, and on reading
 * that byte chooses the class before the class loads the rest. Zones nest inside actions and
 * multi-zones, and actions nest inside zoned actions, so reading recurses through InfoIO. The two
 * counter classes write the same version and Id prefix through their own overrides.
 */
using System.Collections.Generic;
using System.IO;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.FlintSharp.Easing;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.MediaDraw.EventsDef;

namespace VideoTimeline.MediaDraw.CustomParticles
{
    /// <summary>A particle setting that saves to and loads from a binary stream.</summary>
    public interface IPersistInfo
    {
        /// <summary>
        /// Each class starts Id at a readable default. Id is saved and reloaded, so a renamed
        /// setting keeps its name across a round trip.
        /// </summary>
        string Id { get; set; }
        void LoadFromStream(BinaryReader reader);
        void SaveToStream(BinaryWriter writer);
    }

    /// <summary>
    /// Base of the stored particle settings: a version short, the Id (a presence byte, then the
    /// string) and the values of the subclass. ToString shows the Id, or the type name when the Id is empty.
    /// </summary>
    public abstract class PersistInfo : IPersistInfo
    {
        /// <summary>
        /// Abstract, so each subclass supplies its own default name through an initialized
        /// property.
        /// </summary>
        public abstract string Id { get; set; }
        /// <summary>
        /// The defaults read and write nothing, which is all MoveInfo, RotateInfo and
        /// RotateToDirectionInfo need; their stored form is the version and Id alone.
        /// </summary>
        protected virtual void LoadValues(BinaryReader r) { }
        protected virtual void SaveValues(BinaryWriter w) { }

        public virtual void LoadFromStream(BinaryReader reader)
        {
            // Read only to advance the stream. Streams of every age are parsed with today's field
            // layout, so any new field must be added at a point old streams can still satisfy.
            reader.ReadInt16(); // version
            // Loading replaces the class's default name. A stored empty Id comes back as
            // string.Empty, and ToString then falls back to the type name.
            Id = InfoIO.ReadString(reader);
            LoadValues(reader);
        }

        public virtual void SaveToStream(BinaryWriter writer)
        {
            // The same fixed value is written for every setting.
            short version = 100;
            writer.Write(version);
            InfoIO.Write(writer, Id);
            SaveValues(writer);
        }

        public override string ToString()
        {
            return !string.IsNullOrEmpty(Id) ? Id : GetType().Name;
        }
    }

    /// <summary>
    /// These empty bases sort the settings into four families, so InfoIO's readers and the Zone and
    /// Action properties can be typed by family.
    /// </summary>
    public abstract class ActionInfo : PersistInfo { }
    public abstract class InitializerInfo : PersistInfo { }
    public abstract class ActivityInfo : PersistInfo { }
    public abstract class ZoneInfo : PersistInfo { }

    /// <summary>
    /// Values number from 0 in declaration order, and that number is the byte stored for each zone
    /// kind. Reordering or inserting names would make existing streams create the wrong zone
    /// classes.
    /// </summary>
    public enum ZoneId { Point, Disc, DiscSector, Line, LinearRectangle, Rectangle, MultiZone }

    public enum InitializerId { AlphaInit, ColorInit, ColorRotateInit, Lifetime, Position, PositionAbsolute, RotateVelocity, Rotation, RotationAbsolute, ScaleInit, Velocity }

    /// <summary>Reading and writing of the values the settings share; a zone or action is stored as its id byte, then its own data.</summary>
    public static class InfoIO
    {
        /// <summary>
        /// A zero presence byte means empty. Any other value is followed by the BinaryWriter
        /// length-prefixed string.
        /// </summary>
        public static string ReadString(BinaryReader r) { return r.ReadByte() != 0 ? r.ReadString() : string.Empty; }

        public static void Write(BinaryWriter w, string s)
        {
            // Null and empty both write only the 0 byte, so both read back as string.Empty and
            // never as null.
            w.Write((byte)(string.IsNullOrEmpty(s) ? 0 : 1));
            if (!string.IsNullOrEmpty(s)) w.Write(s);
        }

        /// <summary>
        /// X is read into a local first so the two doubles are taken in X, Y order, matching the
        /// writer below.
        /// </summary>
        public static PointReal ReadPoint(BinaryReader r) { double x = r.ReadDouble(); return new PointReal(x, r.ReadDouble()); }
        public static void Write(BinaryWriter w, PointReal p) { w.Write(p.X); w.Write(p.Y); }

        /// <summary>
        /// Four doubles in the order the writer emits them, Xmin, Ymin, Xmax, Ymax, passed to
        /// RectReal in that same order.
        /// </summary>
        public static RectReal ReadRect(BinaryReader r) { double x1 = r.ReadDouble(), y1 = r.ReadDouble(), x2 = r.ReadDouble(); return new RectReal(x1, y1, x2, r.ReadDouble()); }
        public static void Write(BinaryWriter w, RectReal b) { w.Write(b.Xmin); w.Write(b.Ymin); w.Write(b.Xmax); w.Write(b.Ymax); }

        /// <summary>
        /// Point, and any byte outside the enum, both fall to the default case. An unknown zone id
        /// therefore yields a PointZoneInfo, which then reads a point zone's fields from the
        /// stream.
        /// </summary>
        public static ZoneInfo NewZone(ZoneId id)
        {
            switch (id)
            {
                case ZoneId.Disc: return new DiscZoneInfo();
                case ZoneId.DiscSector: return new DiscSectorZoneInfo();
                case ZoneId.Line: return new LineZoneInfo();
                case ZoneId.LinearRectangle: return new LinearRectangleZoneInfo();
                case ZoneId.Rectangle: return new RectangleZoneInfo();
                case ZoneId.MultiZone: return new MultiZoneInfo();
                default: return new PointZoneInfo();
            }
        }

        public static ZoneInfo ReadZone(BinaryReader r)
        {
            // The kind byte precedes the zone's data, so the right class exists before its
            // LoadFromStream runs.
            ZoneInfo z = NewZone((ZoneId)r.ReadByte());
            z.LoadFromStream(r);
            return z;
        }

        public static void Write(BinaryWriter w, ZoneInfo z)
        {
            // CustomParticleUtils.GetZoneId supplies the byte that ReadZone maps back through
            // NewZone. For each zone class, the two must agree on the same value.
            w.Write((byte)CustomParticleUtils.GetZoneId(z));
            z.SaveToStream(w);
        }

        public static List<ZoneInfo> ReadZones(BinaryReader r)
        {
            List<ZoneInfo> list = new List<ZoneInfo>();
            // An Int32 count, then that many zones, each with its own kind byte. A count of zero
            // or less gives an empty list.
            for (int n = r.ReadInt32(); n > 0; n--) list.Add(ReadZone(r));
            return list;
        }

        public static void Write(BinaryWriter w, List<ZoneInfo> zones)
        {
            // The count is written as an Int32, matching ReadInt32 in ReadZones.
            w.Write(zones.Count);
            foreach (ZoneInfo z in zones) Write(w, z);
        }

        /// <summary>A new, empty settings object of the given action kind.</summary>
        public static ActionInfo NewAction(ActionId id)
        {
            // Builds a class name from the enum name plus "Info" in this namespace and creates it
            // by reflection. An id named Fade, for example, becomes
            // VideoTimeline.MediaDraw.CustomParticles.FadeInfo. The two mouse-turning ids map to
            // the animation-path classes instead. Each action class must keep its ActionId name
            // plus "Info"; if no type matches, Type.GetType returns null and CreateInstance
            // throws.
            System.Type t = System.Type.GetType(typeof(InfoIO).Namespace + "." + (id == ActionId.TurnAwayFromMouse ? "TurnAwayFromAnimationPath" : id == ActionId.TurnTowardsMouse ? "TurnTowardsAnimationPath" : id.ToString()) + "Info");
            return (ActionInfo)System.Activator.CreateInstance(t);
        }

        public static ActionInfo ReadAction(BinaryReader r)
        {
            // As with zones, the id byte decides the class before that class reads its own fields.
            ActionInfo a = NewAction((ActionId)r.ReadByte());
            a.LoadFromStream(r);
            return a;
        }

        public static void Write(BinaryWriter w, ActionInfo a)
        {
            // GetActionId must return an id that NewAction maps back to this same class, or the
            // stream reloads into a different action type.
            w.Write((byte)CustomParticleUtils.GetActionId(a));
            a.SaveToStream(w);
        }
    }

    public class AccelerateInfo : ActionInfo
    {
        /// <summary>
        /// The default display name. Because ToString prefers Id, this text shows until the user
        /// renames the setting.
        /// </summary>
        public override string Id { get; set; } = "Accelerate";
        public float AccelerationX { get; set; }
        public float AccelerationY { get; set; }
        /// <summary>
        /// Two floats, X before Y. Save writes the same pair in the same order.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { AccelerationX = r.ReadSingle(); AccelerationY = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(AccelerationX); w.Write(AccelerationY); }
    }

    public class AgeInfo : ActionInfo
    {
        public override string Id { get; set; } = "Age";
        public EaseCategory EaseCategory { get; set; }
        public EaseType EaseType { get; set; }
        /// <summary>
        /// Both enums are stored as single bytes and cast back on load.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { EaseCategory = (EaseCategory)r.ReadByte(); EaseType = (EaseType)r.ReadByte(); }
        protected override void SaveValues(BinaryWriter w) { w.Write((byte)EaseCategory); w.Write((byte)EaseType); }
    }

    public class AntiGravityInfo : ActionInfo
    {
        public override string Id { get; set; } = "Anti Gravity";
        /// <summary>
        /// Initialized so that a new setting has a point to write even before one is chosen.
        /// </summary>
        public PointReal Point { get; set; } = new PointReal(0, 0);
        public float Power { get; set; }
        public float Epsilon { get; set; }
        /// <summary>
        /// A point of two doubles, then two floats. GravityWellInfo below uses the identical
        /// layout.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Point = InfoIO.ReadPoint(r); Power = r.ReadSingle(); Epsilon = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Point); w.Write(Power); w.Write(Epsilon); }
    }

    public class ApproachNeighboursInfo : ActionInfo
    {
        public override string Id { get; set; } = "Approach Neighbours";
        public float MaxDistance { get; set; }
        public float Acceleration { get; set; }
        /// <summary>
        /// ApproachNeighbours, MatchRotateVelocity and MatchVelocity all store two floats,
        /// MaxDistance before Acceleration.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { MaxDistance = r.ReadSingle(); Acceleration = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(MaxDistance); w.Write(Acceleration); }
    }

    public class BoundingBoxInfo : ActionInfo
    {
        public override string Id { get; set; } = "Bounding Box";
        /// <summary>
        /// Starts empty, so saving an unset guide writes only the 0 presence byte.
        /// </summary>
        public string AreaGuide { get; set; } = string.Empty;
        protected override void LoadValues(BinaryReader r) { AreaGuide = InfoIO.ReadString(r); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, AreaGuide); }
    }

    public class CollideInfo : ActionInfo
    {
        public override string Id { get; set; } = "Collide";
        public float Radius { get; set; }
        public float Bounce { get; set; }
        /// <summary>
        /// Radius before Bounce, both floats.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Radius = r.ReadSingle(); Bounce = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Radius); w.Write(Bounce); }
    }

    public class ColorChangeInfo : ActionInfo
    {
        public override string Id { get; set; } = "Color Change";
        public uint StartColor { get; set; }
        public uint EndColor { get; set; }
        /// <summary>
        /// Colours are stored as raw uint values, so the whole packed colour survives as one 32-bit
        /// number.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { StartColor = r.ReadUInt32(); EndColor = r.ReadUInt32(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(StartColor); w.Write(EndColor); }
    }

    public class ColorRotateInfo : ActionInfo
    {
        public override string Id { get; set; } = "Color Rotate";
        public float IntensityStart { get; set; }
        public float IntensityEnd { get; set; }
        protected override void LoadValues(BinaryReader r) { IntensityStart = r.ReadSingle(); IntensityEnd = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(IntensityStart); w.Write(IntensityEnd); }
    }

    public class DeathOffScreenInfo : ActionInfo
    {
        public override string Id { get; set; } = "Death Off Screen";
        public float Padding { get; set; }
        protected override void LoadValues(BinaryReader r) { Padding = r.ReadSingle(); }
        /// <summary>
        /// A single float.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(Padding); }
    }

    public class DeathSpeedInfo : ActionInfo
    {
        public override string Id { get; set; } = "Death Speed";
        public float Limit { get; set; }
        public bool IsMinimum { get; set; }
        /// <summary>
        /// Float limit, then the flag as one byte. SpeedLimitInfo stores the same two fields in the
        /// same order.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Limit = r.ReadSingle(); IsMinimum = r.ReadBoolean(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Limit); w.Write(IsMinimum); }
    }

    public class DeathZoneInfo : ActionInfo
    {
        public override string Id { get; set; } = "Death Zone";
        /// <summary>
        /// A default zone, so SaveValues always has a zone to write. Loading replaces it with
        /// whatever kind the stream names.
        /// </summary>
        public ZoneInfo Zone { get; set; } = new PointZoneInfo();
        public bool InvertZone { get; set; }
        /// <summary>
        /// The zone goes first, as its kind byte plus its data, followed by the flag. The nested
        /// zone may be a MultiZoneInfo holding further zones, so this read can recurse.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Zone = InfoIO.ReadZone(r); InvertZone = r.ReadBoolean(); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Zone); w.Write(InvertZone); }
    }

    public class ExplosionInfo : ActionInfo
    {
        public override string Id { get; set; } = "Explosion";
        public double X { get; set; }
        public double Y { get; set; }
        public string AreaGuide { get; set; } = string.Empty;
        public float Power { get; set; }
        public float ExpansionRate { get; set; }
        public float Depth { get; set; }
        public float Epsilon { get; set; }
        /// <summary>
        /// Mixed widths: X and Y are doubles, the guide is a presence byte plus a string, and the
        /// last four values are floats. The reader must use ReadDouble, ReadString and ReadSingle
        /// in exactly this pattern.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { X = r.ReadDouble(); Y = r.ReadDouble(); AreaGuide = InfoIO.ReadString(r); Power = r.ReadSingle(); ExpansionRate = r.ReadSingle(); Depth = r.ReadSingle(); Epsilon = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(X); w.Write(Y); InfoIO.Write(w, AreaGuide); w.Write(Power); w.Write(ExpansionRate); w.Write(Depth); w.Write(Epsilon); }
    }

    public class FadeInfo : ActionInfo
    {
        public override string Id { get; set; } = "Fade";
        public float StartAlpha { get; set; }
        public float EndAlpha { get; set; }
        protected override void LoadValues(BinaryReader r) { StartAlpha = r.ReadSingle(); EndAlpha = r.ReadSingle(); }
        /// <summary>
        /// StartAlpha before EndAlpha, both floats.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(StartAlpha); w.Write(EndAlpha); }
    }

    public class FrictionInfo : ActionInfo
    {
        public override string Id { get; set; } = "Friction";
        public float FrictionValue { get; set; }
        protected override void LoadValues(BinaryReader r) { FrictionValue = r.ReadSingle(); }
        /// <summary>
        /// A single float, the same as each of the drag and rotational-friction settings below.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(FrictionValue); }
    }

    public class GravityWellInfo : ActionInfo
    {
        public override string Id { get; set; } = "Gravity Well";
        public PointReal Point { get; set; } = new PointReal(0, 0);
        public float Power { get; set; }
        public float Epsilon { get; set; }
        protected override void LoadValues(BinaryReader r) { Point = InfoIO.ReadPoint(r); Power = r.ReadSingle(); Epsilon = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Point); w.Write(Power); w.Write(Epsilon); }
    }

    public class JetInfo : ActionInfo
    {
        public override string Id { get; set; } = "Jet";
        public ZoneInfo Zone { get; set; } = new PointZoneInfo();
        public float X { get; set; }
        public float Y { get; set; }
        public bool InvertZone { get; set; }
        /// <summary>
        /// The zone comes first and the flag last, with the two floats in between.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Zone = InfoIO.ReadZone(r); X = r.ReadSingle(); Y = r.ReadSingle(); InvertZone = r.ReadBoolean(); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Zone); w.Write(X); w.Write(Y); w.Write(InvertZone); }
    }

    public class LinearDragInfo : ActionInfo
    {
        public override string Id { get; set; } = "Linear Drag";
        public float Drag { get; set; }
        protected override void LoadValues(BinaryReader r) { Drag = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Drag); }
    }

    public class MatchRotateVelocityInfo : ActionInfo
    {
        public override string Id { get; set; } = "Match Rotate Velocity";
        public float MaxDistance { get; set; }
        public float Acceleration { get; set; }
        protected override void LoadValues(BinaryReader r) { MaxDistance = r.ReadSingle(); Acceleration = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(MaxDistance); w.Write(Acceleration); }
    }

    public class MatchVelocityInfo : ActionInfo
    {
        public override string Id { get; set; } = "Match Velocity";
        public float MaxDistance { get; set; }
        public float Acceleration { get; set; }
        protected override void LoadValues(BinaryReader r) { MaxDistance = r.ReadSingle(); Acceleration = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(MaxDistance); w.Write(Acceleration); }
    }

    public class MinimumDistanceInfo : ActionInfo
    {
        public override string Id { get; set; } = "Minimum Distance";
        public float Minimum { get; set; }
        public float Acceleration { get; set; }
        protected override void LoadValues(BinaryReader r) { Minimum = r.ReadSingle(); Acceleration = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Minimum); w.Write(Acceleration); }
    }

    public class MouseAntiGravityInfo : ActionInfo
    {
        public override string Id { get; set; } = "Mouse Anti Gravity";
        public float Power { get; set; }
        /// <summary>
        /// Only Power is stored; unlike MouseGravityInfo, there is no Epsilon.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Power = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Power); }
    }

    public class MouseGravityInfo : ActionInfo
    {
        public override string Id { get; set; } = "Mouse Gravity";
        public float Power { get; set; }
        public float Epsilon { get; set; }
        protected override void LoadValues(BinaryReader r) { Power = r.ReadSingle(); Epsilon = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Power); w.Write(Epsilon); }
    }

    public class MoveInfo : ActionInfo
    {
        public override string Id { get; set; } = "Move";
        /// <summary>
        /// No own fields, so the stored form is just the version and Id. That makes this a cheap
        /// default for nested actions.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { }
        protected override void SaveValues(BinaryWriter w) { }
    }

    public class MutualGravityInfo : ActionInfo
    {
        public override string Id { get; set; } = "Mutual Gravity";
        public float Power { get; set; }
        public float MaxDistance { get; set; }
        /// <summary>
        /// Power before MaxDistance, the reverse of the neighbour-based settings above.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Power = r.ReadSingle(); MaxDistance = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Power); w.Write(MaxDistance); }
    }

    public class QuadraticDragInfo : ActionInfo
    {
        public override string Id { get; set; } = "Quadratic Drag";
        public float Drag { get; set; }
        protected override void LoadValues(BinaryReader r) { Drag = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Drag); }
    }

    public class RandomDriftInfo : ActionInfo
    {
        public override string Id { get; set; } = "Random Drift";
        public float DriftX { get; set; }
        public float DriftY { get; set; }
        protected override void LoadValues(BinaryReader r) { DriftX = r.ReadSingle(); DriftY = r.ReadSingle(); }
        /// <summary>
        /// DriftX before DriftY, both floats.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(DriftX); w.Write(DriftY); }
    }

    public class RotateInfo : ActionInfo
    {
        public override string Id { get; set; } = "Rotate";
        protected override void LoadValues(BinaryReader r) { }
        protected override void SaveValues(BinaryWriter w) { }
    }

    public class RotateToDirectionInfo : ActionInfo
    {
        public override string Id { get; set; } = "Rotate To Direction";
        protected override void LoadValues(BinaryReader r) { }
        protected override void SaveValues(BinaryWriter w) { }
    }

    public class RotationalFrictionInfo : ActionInfo
    {
        public override string Id { get; set; } = "Rotational Friction";
        public float Friction { get; set; }
        protected override void LoadValues(BinaryReader r) { Friction = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Friction); }
    }

    public class RotationalLinearDragInfo : ActionInfo
    {
        public override string Id { get; set; } = "Rotational Linear Drag";
        public float Drag { get; set; }
        protected override void LoadValues(BinaryReader r) { Drag = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Drag); }
    }

    public class RotationalQuadraticDragInfo : ActionInfo
    {
        public override string Id { get; set; } = "Rotational Quadratic Drag";
        public float Drag { get; set; }
        protected override void LoadValues(BinaryReader r) { Drag = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Drag); }
    }

    public class ScaleInfo : ActionInfo
    {
        public override string Id { get; set; } = "Scale";
        public float StartScale { get; set; }
        public float EndScale { get; set; }
        protected override void LoadValues(BinaryReader r) { StartScale = r.ReadSingle(); EndScale = r.ReadSingle(); }
        /// <summary>
        /// StartScale then EndScale.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(StartScale); w.Write(EndScale); }
    }

    public class SpeedLimitInfo : ActionInfo
    {
        public override string Id { get; set; } = "Speed Limit";
        public float Limit { get; set; }
        public bool IsMinimum { get; set; }
        protected override void LoadValues(BinaryReader r) { Limit = r.ReadSingle(); IsMinimum = r.ReadBoolean(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Limit); w.Write(IsMinimum); }
    }

    public class TargetColorInfo : ActionInfo
    {
        public override string Id { get; set; } = "Target Color";
        public uint Color { get; set; }
        public float Rate { get; set; }
        protected override void LoadValues(BinaryReader r) { Color = r.ReadUInt32(); Rate = r.ReadSingle(); }
        /// <summary>
        /// A raw uint colour, then a float rate.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(Color); w.Write(Rate); }
    }

    public class TargetRotateVelocityInfo : ActionInfo
    {
        public override string Id { get; set; } = "Target Rotate Velocity";
        public float TargetVelocity { get; set; }
        public float Rate { get; set; }
        protected override void LoadValues(BinaryReader r) { TargetVelocity = r.ReadSingle(); Rate = r.ReadSingle(); }
        /// <summary>
        /// The target value before its rate, as in TargetScaleInfo.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(TargetVelocity); w.Write(Rate); }
    }

    public class TargetScaleInfo : ActionInfo
    {
        public override string Id { get; set; } = "Target Scale";
        public float Scale { get; set; }
        public float Rate { get; set; }
        protected override void LoadValues(BinaryReader r) { Scale = r.ReadSingle(); Rate = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Scale); w.Write(Rate); }
    }

    public class TargetVelocityInfo : ActionInfo
    {
        public override string Id { get; set; } = "Target Velocity";
        public float VelocityX { get; set; }
        public float VelocityY { get; set; }
        public float Rate { get; set; }
        protected override void LoadValues(BinaryReader r) { VelocityX = r.ReadSingle(); VelocityY = r.ReadSingle(); Rate = r.ReadSingle(); }
        /// <summary>
        /// Three floats: the two velocity parts, then the rate.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(VelocityX); w.Write(VelocityY); w.Write(Rate); }
    }

    public class TurnAwayFromAnimationPathInfo : ActionInfo
    {
        public override string Id { get; set; } = "Turn Away From Animation Path";
        public string AnimationPath { get; set; } = string.Empty;
        public float Power { get; set; }
        protected override void LoadValues(BinaryReader r) { AnimationPath = InfoIO.ReadString(r); Power = r.ReadSingle(); }
        /// <summary>
        /// The path name is stored as a presence byte and a string, then Power.
        /// TurnTowardsAnimationPathInfo shares this layout, and NewAction reaches both of them from
        /// mouse-named ids.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, AnimationPath); w.Write(Power); }
    }

    public class TurnTowardsAnimationPathInfo : ActionInfo
    {
        public override string Id { get; set; } = "Turn Towards Animation Path";
        public string AnimationPath { get; set; } = string.Empty;
        public float Power { get; set; }
        protected override void LoadValues(BinaryReader r) { AnimationPath = InfoIO.ReadString(r); Power = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, AnimationPath); w.Write(Power); }
    }

    public class TurnTowardsPointInfo : ActionInfo
    {
        public override string Id { get; set; } = "Turn Towards Point";
        public PointReal Point { get; set; } = new PointReal(0, 0);
        public float Power { get; set; }
        protected override void LoadValues(BinaryReader r) { Point = InfoIO.ReadPoint(r); Power = r.ReadSingle(); }
        /// <summary>
        /// A point of two doubles, then a float power.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Point); w.Write(Power); }
    }

    public class ZonedActionInfo : ActionInfo
    {
        public override string Id { get; set; } = "Zoned Action";
        public ZoneInfo Zone { get; set; } = new PointZoneInfo();
        /// <summary>
        /// MoveInfo is the default because it has no fields of its own.
        /// </summary>
        public ActionInfo Action { get; set; } = new MoveInfo();
        /// <summary>
        /// The zone is read first, then an action with its own kind byte. That action may itself be
        /// a ZonedActionInfo, so reading recurses until a non-zoned action is reached.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Zone = InfoIO.ReadZone(r); Action = InfoIO.ReadAction(r); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Zone); InfoIO.Write(w, Action); }
    }

    public class AlphaInitInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Alpha Init";
        public float MinAlpha { get; set; }
        public float MaxAlpha { get; set; }
        protected override void LoadValues(BinaryReader r) { MinAlpha = r.ReadSingle(); MaxAlpha = r.ReadSingle(); }
        /// <summary>
        /// MinAlpha before MaxAlpha.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(MinAlpha); w.Write(MaxAlpha); }
    }

    public class ColorInitInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Color Init";
        public uint MinColor { get; set; }
        public uint MaxColor { get; set; }
        /// <summary>
        /// Both colours are stored as raw uint values.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { MinColor = r.ReadUInt32(); MaxColor = r.ReadUInt32(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(MinColor); w.Write(MaxColor); }
    }

    public class ColorRotateInitInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Color Rotate Init";
        public float IntensityStart { get; set; }
        public float IntensityEnd { get; set; }
        protected override void LoadValues(BinaryReader r) { IntensityStart = r.ReadSingle(); IntensityEnd = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(IntensityStart); w.Write(IntensityEnd); }
    }

    public class LifetimeInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Lifetime";
        public bool UseRange { get; set; }
        public float MinLifetime { get; set; }
        public float MaxLifetime { get; set; }
        /// <summary>
        /// UseRange is stored before the bounds, and both bounds are written whatever UseRange
        /// holds. RotateVelocity, Rotation and RotationAbsolute use the same three-field layout.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { UseRange = r.ReadBoolean(); MinLifetime = r.ReadSingle(); MaxLifetime = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(UseRange); w.Write(MinLifetime); w.Write(MaxLifetime); }
    }

    public class PositionInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Position";
        public ZoneInfo Zone { get; set; } = new PointZoneInfo();
        /// <summary>
        /// Stored as a nested zone with its kind byte, like every zone property in this file.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Zone = InfoIO.ReadZone(r); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Zone); }
    }

    public class PositionAbsoluteInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Position Absolute";
        public ZoneInfo Zone { get; set; } = new PointZoneInfo();
        protected override void LoadValues(BinaryReader r) { Zone = InfoIO.ReadZone(r); }
        /// <summary>
        /// The same stored layout as PositionInfo; only the class and its Id tell the two apart.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Zone); }
    }

    public class RotateVelocityInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Rotate Velocity";
        public bool UseRange { get; set; }
        public float MinAngularVelocity { get; set; }
        public float MaxAngularVelocity { get; set; }
        protected override void LoadValues(BinaryReader r) { UseRange = r.ReadBoolean(); MinAngularVelocity = r.ReadSingle(); MaxAngularVelocity = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(UseRange); w.Write(MinAngularVelocity); w.Write(MaxAngularVelocity); }
    }

    public class RotationInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Rotation";
        public bool UseRange { get; set; }
        public float MinAngle { get; set; }
        public float MaxAngle { get; set; }
        protected override void LoadValues(BinaryReader r) { UseRange = r.ReadBoolean(); MinAngle = r.ReadSingle(); MaxAngle = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(UseRange); w.Write(MinAngle); w.Write(MaxAngle); }
    }

    public class RotationAbsoluteInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Rotation Absolute";
        public bool UseRange { get; set; }
        public float MinAngle { get; set; }
        public float MaxAngle { get; set; }
        protected override void LoadValues(BinaryReader r) { UseRange = r.ReadBoolean(); MinAngle = r.ReadSingle(); MaxAngle = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { w.Write(UseRange); w.Write(MinAngle); w.Write(MaxAngle); }
    }

    public class ScaleInitInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Scale Init";
        public float MinScale { get; set; }
        public float MaxScale { get; set; }
        protected override void LoadValues(BinaryReader r) { MinScale = r.ReadSingle(); MaxScale = r.ReadSingle(); }
        /// <summary>
        /// MinScale before MaxScale.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(MinScale); w.Write(MaxScale); }
    }

    public class VelocityInfo : InitializerInfo
    {
        public override string Id { get; set; } = "Velocity";
        public ZoneInfo Zone { get; set; } = new PointZoneInfo();
        protected override void LoadValues(BinaryReader r) { Zone = InfoIO.ReadZone(r); }
        /// <summary>
        /// A velocity taken from a zone is stored the same way as a position zone.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Zone); }
    }

    public class FollowAnimationPathInfo : ActivityInfo
    {
        public override string Id { get; set; } = "Follow Animation Path";
        public string AnimationPath { get; set; } = string.Empty;
        protected override void LoadValues(BinaryReader r) { AnimationPath = InfoIO.ReadString(r); }
        /// <summary>
        /// Only the path name, as a presence byte and a string.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, AnimationPath); }
    }

    public class MoveEmitterInfo : ActivityInfo
    {
        public override string Id { get; set; } = "Move Emitter";
        public float VelX { get; set; }
        public float VelY { get; set; }
        protected override void LoadValues(BinaryReader r) { VelX = r.ReadSingle(); VelY = r.ReadSingle(); }
        /// <summary>
        /// VelX before VelY, both floats.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(VelX); w.Write(VelY); }
    }

    public class RotateEmitterInfo : ActivityInfo
    {
        public override string Id { get; set; } = "Rotate Emitter";
        public float AngularVelocity { get; set; }
        protected override void LoadValues(BinaryReader r) { AngularVelocity = r.ReadSingle(); }
        /// <summary>
        /// A single float.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(AngularVelocity); }
    }

    public class PointZoneInfo : ZoneInfo
    {
        public override string Id { get; set; } = "Point Zone";
        public PointReal Point { get; set; } = new PointReal(0, 0);
        public string AreaGuide { get; set; } = string.Empty;
        /// <summary>
        /// The point goes first and the guide string second. The disc, sector and rectangle zones
        /// also put their guide right after their first geometry, while LineZoneInfo writes its
        /// guide last.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Point = InfoIO.ReadPoint(r); AreaGuide = InfoIO.ReadString(r); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Point); InfoIO.Write(w, AreaGuide); }
    }

    public class DiscZoneInfo : ZoneInfo
    {
        public override string Id { get; set; } = "Disc Zone";
        public PointReal Center { get; set; } = new PointReal(0, 0);
        public string AreaGuide { get; set; } = string.Empty;
        public float OuterRadius { get; set; }
        public float InnerRadius { get; set; }
        /// <summary>
        /// The centre and guide come first, then OuterRadius before InnerRadius.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Center = InfoIO.ReadPoint(r); AreaGuide = InfoIO.ReadString(r); OuterRadius = r.ReadSingle(); InnerRadius = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Center); InfoIO.Write(w, AreaGuide); w.Write(OuterRadius); w.Write(InnerRadius); }
    }

    public class DiscSectorZoneInfo : ZoneInfo
    {
        public override string Id { get; set; } = "Disc Sector Zone";
        public PointReal Center { get; set; } = new PointReal(0, 0);
        public string AreaGuide { get; set; } = string.Empty;
        public float OuterRadius { get; set; }
        public float InnerRadius { get; set; }
        public float MinAngle { get; set; }
        public float MaxAngle { get; set; }
        /// <summary>
        /// Like DiscZoneInfo, with MinAngle and MaxAngle added at the end as floats.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Center = InfoIO.ReadPoint(r); AreaGuide = InfoIO.ReadString(r); OuterRadius = r.ReadSingle(); InnerRadius = r.ReadSingle(); MinAngle = r.ReadSingle(); MaxAngle = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Center); InfoIO.Write(w, AreaGuide); w.Write(OuterRadius); w.Write(InnerRadius); w.Write(MinAngle); w.Write(MaxAngle); }
    }

    public class LineZoneInfo : ZoneInfo
    {
        public override string Id { get; set; } = "Line Zone";
        public PointReal Point1 { get; set; } = new PointReal(0, 0);
        public PointReal Point2 { get; set; } = new PointReal(0, 0);
        public string PolylineGuide { get; set; } = string.Empty;
        /// <summary>
        /// Two points of two doubles each, then the guide string.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Point1 = InfoIO.ReadPoint(r); Point2 = InfoIO.ReadPoint(r); PolylineGuide = InfoIO.ReadString(r); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Point1); InfoIO.Write(w, Point2); InfoIO.Write(w, PolylineGuide); }
    }

    public class LinearRectangleZoneInfo : ZoneInfo
    {
        public override string Id { get; set; } = "Linear Rectangle Zone";
        public RectReal Rectangle { get; set; } = new RectReal(0, 0, 0, 0);
        public string AreaGuide { get; set; } = string.Empty;
        public ZonePosition StartPosition { get; set; }
        public ZoneDirection Direction { get; set; }
        public float HorizontalStep { get; set; }
        public float VerticalStep { get; set; }
        /// <summary>
        /// The rectangle as four doubles, the guide, both enums as one byte each, then
        /// HorizontalStep and VerticalStep as floats.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Rectangle = InfoIO.ReadRect(r); AreaGuide = InfoIO.ReadString(r); StartPosition = (ZonePosition)r.ReadByte(); Direction = (ZoneDirection)r.ReadByte(); HorizontalStep = r.ReadSingle(); VerticalStep = r.ReadSingle(); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Rectangle); InfoIO.Write(w, AreaGuide); w.Write((byte)StartPosition); w.Write((byte)Direction); w.Write(HorizontalStep); w.Write(VerticalStep); }
    }

    public class RectangleZoneInfo : ZoneInfo
    {
        public override string Id { get; set; } = "Rectangle Zone";
        public RectReal Rectangle { get; set; } = new RectReal(0, 0, 0, 0);
        public string AreaGuide { get; set; } = string.Empty;
        protected override void LoadValues(BinaryReader r) { Rectangle = InfoIO.ReadRect(r); AreaGuide = InfoIO.ReadString(r); }
        /// <summary>
        /// Four doubles, then the guide.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Rectangle); InfoIO.Write(w, AreaGuide); }
    }

    public class MultiZoneInfo : ZoneInfo
    {
        public override string Id { get; set; } = "Multi Zone";
        public List<ZoneInfo> Zones { get; set; } = new List<ZoneInfo>();
        /// <summary>
        /// Reads a counted list whose entries may be MultiZoneInfo again, so nesting is limited
        /// only by the stream.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { Zones = InfoIO.ReadZones(r); }
        protected override void SaveValues(BinaryWriter w) { InfoIO.Write(w, Zones); }
    }

    public class ZeroCounterInfo : CounterInfo
    {
        private string _Id = "Zero Counter";
        public override string Id { get { return _Id; } set { _Id = value; } }
        /// <summary>
        /// Overrides the whole stream methods rather than LoadValues. It still matches
        /// PersistInfo's leading layout: a discarded version short, then the Id behind its presence
        /// byte.
        /// </summary>
        public override void LoadFromStream(BinaryReader r) { r.ReadInt16(); Id = InfoIO.ReadString(r); }
        /// <summary>
        /// Writes the same fixed version value as PersistInfo, then the Id through InfoIO.
        /// </summary>
        public override void SaveToStream(BinaryWriter w) { w.Write((short)100); InfoIO.Write(w, Id); }
    }

    public class ImageCounterInfo : CounterInfo
    {
        private string _Id = "Image Counter";
        public override string Id { get { return _Id; } set { _Id = value; } }
        public int ParticleSize { get; set; }
        /// <summary>
        /// ParticleSize follows the Id as an Int32, and SaveToStream writes the fields in this same
        /// order.
        /// </summary>
        public override void LoadFromStream(BinaryReader r) { r.ReadInt16(); Id = InfoIO.ReadString(r); ParticleSize = r.ReadInt32(); }
        public override void SaveToStream(BinaryWriter w) { w.Write((short)100); InfoIO.Write(w, Id); w.Write(ParticleSize); }
    }
}
