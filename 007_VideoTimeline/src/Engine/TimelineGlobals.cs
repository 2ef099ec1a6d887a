/*
 * Holds process-wide state for the timeline engine: a registry from integer track item ids to
 * their types, the application Preferences, string-keyed caches of frame grabbers and particle
 * event lists, and a sequential-playback flag. The static constructor creates Preferences and then
 * fills the registry with the built-in item types, so the registry is populated before any member
 * is first used. Items are created by id or by type through reflection. A public constructor
 * taking an int point count is tried first, and the parameterless constructor is the fallback. The
 * rest are helpers for closing polygon rings, writing and reading colors as ARGB integers,
 * tolerant point comparison and building vector lists from an item's points.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using VideoTimeline.Engine;
using VideoTimeline.TracksCore;
using VideoTimeline.TrackItems;
using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.DrawTracks;
using VideoTimeline.MediaDraw.DrawObjects;
using VideoTimeline.MediaDraw.EventsDef;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;

namespace VideoTimeline.Engine
{
    /// <summary>
    /// Represents global constants and
    /// contains most basic classes for Geo Timeline Designer solution.
    /// </summary>
    public static class TimelineGlobals
    {
        public const string TIMELINE_CLIPBOARD_FORMAT_BIN = "TIMELINE_CLIPBD_FORMAT_BIN";

        private static bool _PlayingSequentially = false;

        /// <summary>
        /// Both caches are static and shared by every caller. Their properties return the
        /// dictionaries themselves, so any caller can change the contents.
        /// </summary>
        private static Dictionary<string, FrameGrabber> _CachedFrameGrabbers = new Dictionary<string, FrameGrabber>();
        private static Dictionary<string, List<EventBase>> _CachedParticleEvents = new Dictionary<string, List<EventBase>>();

        /// <summary> Trackitem id to class mapping </summary>
        public static Dictionary<int, Type> RegisteredTrackItems = new Dictionary<int, Type>();
        /// <summary> General application preferences </summary>
        public static readonly Preferences Preferences;

        /// <summary>
        /// Runs once before the first use of any static member, after the field initializers have
        /// created the dictionaries. Preferences is assigned first, then the nine built-in track
        /// item types are registered.
        /// </summary>
        static TimelineGlobals()
        {
            Preferences = new Preferences();
            RegisterBasicTrackItems();
        }

        /// <summary>
        /// Concats MediaPath if the name is not a valid file
        /// </summary>
        public static string GetMediaFullPath(string name)
        {
            // The name is returned unchanged only when it has a directory part and the file
            // exists. Otherwise only its file name is kept and joined to Preferences.MediaPath.
            // For example, "clip.mp4" has no directory, so it becomes MediaPath/clip.mp4 even if a
            // file of that name exists in the working directory. A missing "old/clip.mp4" also
            // becomes MediaPath/clip.mp4.
            string paz = Path.GetDirectoryName(name);
            if(!string.IsNullOrEmpty(paz) && File.Exists(name))
            {
                return name;
            }
            else
            {
                return Path.Combine(Preferences.MediaPath, Path.GetFileName(name));
            }
        }

        /// <summary>
        /// Shows whether we are playing multiple trackitems sequentially
        /// </summary>
        public static bool PlayingSequentially
        {
            get { return _PlayingSequentially; }
            set { _PlayingSequentially = value; }
        }

        public static Dictionary<string, FrameGrabber> CachedFrameGrabbers
        {
            get { return _CachedFrameGrabbers; }
        }

        public static Dictionary<string, List<EventBase>> CachedParticleEvents
        {
            get { return _CachedParticleEvents; }
        }

        /// <summary>
        /// Registers track item
        /// </summary>
        /// <param name="type">Track item type</param>
        public static void RegisterTrackItem(Type type)
        {
            // A throwaway instance is built only to read its TrackItemID, so the type needs a
            // public parameterless constructor and must derive from TrackItem. Dictionary.Add
            // throws ArgumentException if that id is already registered.
            object instance = Activator.CreateInstance(type);
            RegisteredTrackItems.Add(((TrackItem)instance).TrackItemID, type);
        }
        /// <summary>
        /// Registers track item
        /// </summary>
        /// <param name="item">Item instance</param>
        public static void RegisterTrackItem(TrackItem item)
        {
            // Registration uses the instance's runtime type. The given item is not stored, and a
            // new instance is still created to read the id.
            RegisterTrackItem(item.GetType());
        }
        /// <summary>
        /// Gets track item class by its id
        /// </summary>
        /// <param name="trackItemID"></param>
        /// <returns></returns>
        public static Type GetTrackItemType(int trackItemID)
        {
            Type result;
            // Returns null for an id that was never registered.
            return RegisteredTrackItems.TryGetValue(trackItemID, out result) ? result : null;
        }
        /// <summary>
        /// Gets trackitem identifier by its class type
        /// </summary>
        public static int GetTrackItemID(Type type)
        {
            // Linear scan of the registry. It returns the key of the first entry whose type equals
            // the given type exactly, so a subclass of a registered type does not match. Returns
            // -1 when nothing matches.
            var i = RegisteredTrackItems.GetEnumerator();
            int result = -1;
            while (i.MoveNext())
            {
                if (i.Current.Value.Equals(type)) return i.Current.Key;
            }
            return result;
        }
        /// <summary>
        /// Registers track items presented with this solution
        /// </summary>
        public static void RegisterBasicTrackItems()
        {
            Type[] items = new Type[] {
                typeof(ImageTrackItem),
                typeof(VideoAudioTrackItem),
                typeof(VideoTrackItem),
                typeof(AudioTrackItem),
                typeof(AnimatorTrackItem),
                typeof(MultilineTextTrackItem),
                typeof(GifTrackItem),
                typeof(TextToSpeechTrackItem),
                typeof(SubtitlesTrackItem),
            };
            foreach (Type type in items)
                RegisterTrackItem(type);
        }
        /// <summary>
        /// Creates a track item of specified type
        /// </summary>
        public static TrackItem CreateTrackItem(int trackItemID, int numPoints)
        {
            Type t;
            // Unknown ids give null. numPoints is raised to at least 1, so a type with an int
            // constructor always gets it here; for example, a numPoints of 0 invokes the
            // constructor with 1.
            return RegisteredTrackItems.TryGetValue(trackItemID, out t) ?
                    CreateTrackItem(t, Math.Max(1, numPoints)) :
                    null;
        }

        /// <summary>
        /// Creates a track item of specified type
        /// </summary>
        public static TrackItem CreateTrackItem(Type type, int numPoints)
        {
            if (type == null) return null;
            // Try to call constructor given number of points
            var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(Int32) }, new ParameterModifier[] { });
            object obj = constructor != null && numPoints > 0
                ? constructor.Invoke(new object[] { numPoints })
                : Activator.CreateInstance(type);
            return (TrackItem)obj;
        }

        /// <summary>
        /// Creates a track item of specified type
        /// </summary>
        public static DrawTrackItem DrawCreateTrackItem(Type type, int numPoints)
        {
            if (type == null) return null;
            // Try to call constructor given number of points
            var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(Int32) }, new ParameterModifier[] { });
            object obj = constructor != null && numPoints > 0
                ? constructor.Invoke(new object[] { numPoints })
                : Activator.CreateInstance(type);
            return (DrawTrackItem)obj;
        }

        /// <summary>
        /// Creates a track item of specified type
        /// </summary>
        public static T CreateTrackItem<T>(int numPoints) where T : TrackItem
        {
            // Try to call constructor given number of points
            var constructor = typeof(T).GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(Int32) }, new ParameterModifier[] { });
            // Same constructor choice as the non-generic overload, with typeof(T) as the type; a
            // null type cannot occur here.
            object obj = constructor != null && numPoints > 0
                ? constructor.Invoke(new object[] { numPoints })
                : Activator.CreateInstance(typeof(T));
            return (T)obj;
        }

        public static bool FuzzEqualPoint2D(PointReal p1, PointReal p2)
        {
            // Two points count as equal when their 2D distance is below the 0.000001 tolerance of
            // Defuzz.
            return TimelineGlobals.Defuzz(Globals.Dist2D(p1, p2)) == 0;
        }

        public static Color ReadColor(BinaryReader reader)
        {
            // A color is stored as one 32-bit ARGB integer, so ReadColor must be called at the
            // stream position where WriteColor wrote it.
            return Color.FromArgb(reader.ReadInt32());
        }
        public static void WriteColor(Color clr, BinaryWriter writer)
        {
            writer.Write(clr.ToArgb());
        }
        public static void TimelineError(string errStr)
        {
            // The error is not thrown. It is wrapped in an Exception and passed to
            // Preferences.OnGeneralError with false as the second argument.
            Exception error = new Exception(errStr);
            Preferences.OnGeneralError(error, false);
        }
        static internal double Defuzz(double x)
        {
            // Absolute tolerance: 0.0000005 becomes 0.0, while -0.00001 is returned unchanged.
            return Math.Abs(x) < 0.000001 ? 0.0 : x;
        }

        /// <summary>
        /// Closes each ring of a polygon item by putting a copy of the ring's first point after its
        /// last point when the two differ. Parts holds the start index of each ring. Ring i ends at
        /// Parts[i+1]-1, or at the last point for the final ring. For example, with Parts {0,4} and
        /// 8 points, ring 0 is points 0..3 and ring 1 is points 4..7.
        /// </summary>
        public static void NormalizePolygon(TrackItem item)
        {
            // Items that are not PolygonTrackItem are left untouched.
            if (!(item is PolygonTrackItem)) return;
            // A single ring only needs its first and last points compared.
            if (item.Points.Parts.Count < 2)
            {
                if (!Globals.FuzzEqualPoint2D(item.Points[0], item.Points[item.Points.Count - 1]))
                {
                    item.Points.Add(item.Points[0]);
                }
            }
            else
            {
                // The inner loop walks the rings until it finds an open one, closes it and moves i
                // to the next ring. The outer loop then re-reads the part boundaries and resumes
                // from there.
                int i = 0;
                while (true)
                {
                    bool anyChange = false;
                    int p1 = item.Points.Parts[i];
                    int p2;
                    if (i < item.Points.Parts.Count - 1)
                        p2 = item.Points.Parts[i + 1] - 1;
                    else
                        p2 = item.Points.Count - 1;
                    while (true)
                    {
                        if (!Globals.FuzzEqualPoint2D(item.Points[p1], item.Points[p2]))
                        {
                            // The copy goes right after the ring's last point, or is appended when
                            // that ring ends the point list.
                            if (p2 < item.Points.Count - 1)
                                item.Points.Insert(p2 + 1, item.Points[p1]);
                            else
                                item.Points.Add(item.Points[p1]);
                            anyChange = true;
                            i++;
                            break;
                        }
                        i++;
                        if (i >= item.Points.Parts.Count)
                        {
                            break;
                        }
                        p1 = item.Points.Parts[i];
                        if (i < item.Points.Parts.Count - 1)
                            p2 = item.Points.Parts[i + 1] - 1;
                        else
                            p2 = item.Points.Count - 1;
                    }
                    // Stops once a pass reaches the end of the parts, whether or not it inserted a
                    // point.
                    if (!anyChange || i >= item.Points.Parts.Count)
                        break;
                }
            }
        }

        public static List<Vector> GetListOfVectors(TrackItem item)
        {
            // Vectors are built from DrawPoints unless the item has two or more parts and Points
            // is not different from DrawPoints under !=, in which case Points is passed.
            if(item.Points.Parts.Count < 2 || item.Points!=item.DrawPoints)
                return Globals.GetListOfVectors(item.DrawPoints);
            else
                return Globals.GetListOfVectors(item.Points);
        }

        /// <summary>
        /// Same point choice as GetListOfVectors, for a DrawTrackItem.
        /// </summary>
        public static List<Vector> DrawGetListOfVectors(DrawTrackItem item)
        {
            if (item.Points.Parts.Count < 2 || item.Points != item.DrawPoints)
                return Globals.GetListOfVectors(item.DrawPoints);
            else
                return Globals.GetListOfVectors(item.Points);
        }

    } //TimelineGlobals
} //VideoTimeline.Engine
