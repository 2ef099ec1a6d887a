/*
 * Provides static geometry, unit, shape-registry and serialization helpers for the core, plus two
 * small data types. A static constructor fills the ProjectionUnits table once, indexed by the
 * integer value of each CoordUnits member. RegisteredShapes maps an integer slot to a shape class:
 * RegisterShape appends, GetShapeType reads by slot, and CreateShape builds instances by
 * reflection, so a slot number depends on registration order. The line clippers share ClipPt,
 * which narrows a parameter interval [tE, tL]. CreateBufferFromShape drives CalculateAnchorPoints,
 * VectIntersect and ClipPolygon unions to outline a shape at a width. Several helpers read the
 * shared Preferences for rounding, draw limits, curve resolution and error reporting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Reflection;
using Lorbefen.BrimeNia.Core.Expressions;
using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Geometry helpers, the shape registry and the shared preferences of the core (taken over from part 008's Globals,
    /// keeping the members this library and its users call).
    /// </summary>
    /// <summary>One slot of the shape registry: the class stored under the slot's index, and its name.</summary>
    public class ShapeRegistration
    {
        public Type Type;
        public string Name;

        public ShapeRegistration(Type type, string name)
        {
            Type = type;
            Name = name;
        }
    }

    /// <summary>One coordinate unit: its id, its length in metres and its name.</summary>
    public struct ProjectionUnits
    {
        public CoordUnits id;
        /// <summary>
        /// Multiplying a value in this unit by to_meter gives metres; the degrees entry stores 1
        /// although degrees are not a length.
        /// </summary>
        public double to_meter;
        public string name;

        public ProjectionUnits(CoordUnits id, double toMeter, string name)
        {
            this.id = id;
            this.to_meter = toMeter;
            this.name = name;
        }
    }

    /// <summary>
    /// Besides its pure helpers, the class holds process-wide static state: the unit table, the
    /// shape registry, Preferences, Symbols and PolyReductionParams.
    /// </summary>
    public static class Globals
    {
        /// <summary>Radians in one degree.</summary>
        public const double DegToRad = Math.PI / 180.0;

        /// <summary>A full turn (360 degrees) in radians, as the arc code measures its angles.</summary>
        public const double Deg360 = Math.PI * 2;

        /// <summary>Degrees in one radian.</summary>
        public const double Rad2Deg = 180.0 / Math.PI;

        /// <summary>
        /// Holds the value of MatrixReal.IDENTITY_MATRIX2D read when Globals is first initialized,
        /// under the name that callers of Globals use.
        /// </summary>
        public static readonly MatrixReal IDENTITY_MATRIX2D = MatrixReal.IDENTITY_MATRIX2D;

        /// <summary>The coordinate units, indexed by CoordUnits: id, metres per unit and name.</summary>
        public static readonly ProjectionUnits[] ProjectionUnits;

        /// <summary>
        /// Runs once before Globals is first used. It walks every CoordUnits value and stores its
        /// factor and name at the slot equal to its integer value. The array is sized to the number
        /// of enum members, so this indexing needs the members numbered 0 to n-1 without gaps; a
        /// larger value would throw here.
        /// </summary>
        static Globals()
        {
            Array projUnits = Enum.GetValues(typeof(CoordUnits));
            ProjectionUnits = new ProjectionUnits[projUnits.Length];
            double factor;
            string name;
            foreach (CoordUnits unit in projUnits)
            {
                // A member without a case below keeps factor 0 and a null name in its entry.
                factor = 0;
                name = null;
                switch (unit)
                {
                    case CoordUnits.m:
                        factor = 1;
                        name = "Meter";
                        break;
                    case CoordUnits.km:
                        factor = 1000;
                        name = "Kilometer";
                        break;
                    case CoordUnits.dm:
                        factor = 0.1d;
                        name = "Decimeter";
                        break;
                    case CoordUnits.cm:
                        factor = 0.01d;
                        name = "Centimeter";
                        break;
                    case CoordUnits.mm:
                        factor = 0.001d;
                        name = "Millimeter";
                        break;
                    case CoordUnits.kmi:
                        factor = 1852;
                        name = "International Nautical Mile";
                        break;
                    case CoordUnits.inch:
                        factor = 0.0254d;
                        name = "International Inch";
                        break;
                    case CoordUnits.ft:
                        factor = 0.3048d;
                        name = "International Foot";
                        break;
                    case CoordUnits.yd:
                        factor = 0.9144d;
                        name = "International Yard";
                        break;
                    case CoordUnits.mi:
                        factor = 1609.344d;
                        name = "International Statute Mile";
                        break;
                    case CoordUnits.fath:
                        factor = 1.8288d;
                        name = "International Fathom";
                        break;
                    case CoordUnits.ch:
                        factor = 20.1168d;
                        name = "International Chain";
                        break;
                    case CoordUnits.link:
                        factor = 0.201168d;
                        name = "International Link";
                        break;
                    case CoordUnits.us_in:
                        factor = 0.0254000508001d;
                        name = "U.S. Surveyor's Inch";
                        break;
                    case CoordUnits.us_ft:
                        factor = 0.304800609601219d;
                        name = "U.S. Surveyor's Foot";
                        break;
                    case CoordUnits.us_yd:
                        factor = 0.914401828803658d;
                        name = "U.S. Surveyor's Yard";
                        break;
                    case CoordUnits.us_ch:
                        factor = 20.11684023368047d;
                        name = "U.S. Surveyor's Chain";
                        break;
                    case CoordUnits.us_mi:
                        factor = 1609.347218694437d;
                        name = "U.S. Surveyor's Statute Mile";
                        break;
                    case CoordUnits.ind_yd:
                        factor = 0.91439523d;
                        name = "Indian Yard";
                        break;
                    case CoordUnits.ind_ft:
                        factor = 0.30479841d;
                        name = "Indian Foot";
                        break;
                    case CoordUnits.ind_ch:
                        factor = 20.11669506d;
                        name = "Indian Chain";
                        break;
                    case CoordUnits.degrees:
                        factor = 1;
                        name = "Degrees";
                        break;
                }
                // Entries are keyed by the enum's integer value, so
                // ProjectionUnits[(int)CoordUnits.km].to_meter is 1000.
                ProjectionUnits[(int)unit] = new ProjectionUnits(unit, factor, name);
            }
        }

        /// <summary>
        /// An angle in radians from text: a plain number, a number with a trailing R, or degrees, minutes and
        /// seconds marked by D, ' and " (a trailing S or W makes it negative).
        /// </summary>
        public static double DMSToRad(string ins)
        {
            int i, j, k, cp;
            char sign;
            // Upper-casing lets the D and R markers and the direction letters be written in either
            // case; a null argument throws on Trim.
            string StrTemp = ins.Trim().ToUpper();
            string s;
            double x, y;
            if (StrTemp.Length == 0)
                return 0;
            // A plain number is returned without conversion.
            if (double.TryParse(StrTemp, out x))
                return x;
            // A trailing R marks radians already: "1.5R" returns 1.5. When the text before R does
            // not parse, the method goes on and reads the text as degrees, minutes and seconds.
            if (StrTemp.Length > 1 && StrTemp[StrTemp.Length - 1] == 'R')
            {
                if (double.TryParse(StrTemp.Substring(0, StrTemp.Length - 1), out x))
                    return x;
            }
            // The sign defaults to positive. A leading minus makes the result negative, and a
            // trailing S or W letter overrides the sign below. The sign is skipped, so that it
            // is not read again into the first number.
            sign = StrTemp[0];
            if (sign != '+' && sign != '-') sign = '+';
            i = StrTemp[0] == sign ? 1 : 0;
            // j marks where the number being read starts, x sums the radians, and k records the
            // last marker seen: 1 for D, 2 for minutes, 3 for seconds.
            j = i;
            x = 0;
            k = 0;
            while (i < StrTemp.Length)
            {
                // Each marker ends a number: the text from j up to the marker is parsed and scaled
                // by that marker's factor, so "30D15'" gives 30 × 0.0174532925 + 15 × 0.0002908882
                // ≈ 0.527962. Text between markers that is not a number makes double.Parse throw.
                if (StrTemp[i] == 'D' || StrTemp[i] == '\'' || StrTemp[i] == '"')
                {
                    y = double.Parse(StrTemp.Substring(j, i - j));
                    switch (StrTemp[i])
                    {
                        case 'D': x += y * 0.0174532925199433D;
                            k = 1;
                            break;
                        case '\'': x += y * 0.0002908882086657216D;
                            k = 2;
                            break;
                        case '"': x += y * 4.84813681109536E-06D;
                            k = 3;
                            break;
                    }
                    j = i + 1;
                }
                i++;
            }
            // Text after the last marker is a number without its own marker and counts as the next
            // smaller unit after k: in "30D15" the 15 is minutes, with no marker at all it is
            // degrees ("45N" gives 0.785398), and after a seconds marker (k = 3) it is ignored.
            if (j < StrTemp.Length)
            {
                // check if letter ortogonal
                cp = "NnEeSsWw".IndexOf(StrTemp[StrTemp.Length - 1]);
                if (cp >= 0)
                {
                    s = StrTemp.Substring(j, StrTemp.Length - j - 1);
                    // S or W forces a minus and N or E forces a plus, overriding a leading sign,
                    // so "-45N" gives +0.785398; the letter is cut off before parsing. With
                    // "30D15'S" the remaining text is only the letter, so s is empty and just the
                    // sign changes.
                    sign = cp >= 4 ? '-' : '+';
                }
                else
                    s = StrTemp.Substring(j, StrTemp.Length - j);

                if (s.Length > 0)
                {
                    y = double.Parse(s);
                    switch (k)
                    {
                        case 0: x += y * 0.0174532925199433D;
                            break;
                        case 1: x += y * 0.0002908882086657216D;
                            break;
                        case 2: x += y * 4.84813681109536E-06D;
                            break;
                    }
                }
            }
            // The sign is applied once to the whole sum, so "-30D15'" negates both the degree and
            // the minute parts.
            if (sign == '-') x = -x;
            return x;
        }

        /// <summary>Radians to degrees.</summary>
        public static double RadToDegree(double radians) { return radians * Rad2Deg; }

        /// <summary>
        /// Each of these forwards to a PointReal or RectReal constructor, to Dist2D, or to the
        /// MatrixReal method of the same name, with the arguments unchanged.
        /// </summary>
        public static PointReal Point2D(double x, double y) { return new PointReal(x, y); }

        public static RectReal Rect2D(double xmin, double ymin, double xmax, double ymax) { return new RectReal(xmin, ymin, xmax, ymax); }

        public static double dist2d(PointReal p1, PointReal p2) { return Dist2D(p1, p2); }

        public static MatrixReal Translate2D(double tx, double ty) { return MatrixReal.Translate2D(tx, ty); }

        public static MatrixReal Rotate2D(double phi, PointReal refPt) { return MatrixReal.Rotate2D(phi, refPt); }

        public static MatrixReal Scale2D(double sx, double sy, PointReal refPt) { return MatrixReal.Scale2D(sx, sy, refPt); }

        public static void Matrix3x3PreMultiply(MatrixReal m1, MatrixReal m2) { MatrixReal.Matrix3x3PreMultiply(m1, m2); }

        public static MatrixReal BuildTransformationMatrix(double sx, double sy, double phi, double tx, double ty, PointReal refPt) { return MatrixReal.BuildTransformationMatrix(sx, sy, phi, tx, ty, refPt); }

        public static PointReal TransformPoint2D(PointReal p, MatrixReal t) { return MatrixReal.TransformPoint2D(p, t); }

        public static RectReal TransformRect2D(RectReal r, MatrixReal t) { return MatrixReal.TransformRect2D(r, t); }

        public static RectReal TransformBoundingBox2D(RectReal box, MatrixReal m) { return MatrixReal.TransformBoundingBox2D(box, m); }

        /// <summary>
        /// Represents the max coordinate value of a <see cref="PointReal"/>
        /// </summary>
        public const double MAXCOORD = 1e100;

        /// <summary>
        /// Represents the min coordinate value of a <see cref="PointReal"/>
        /// </summary>
        public const double MINCOORD = -1e100;

        /// <summary>
        /// Represents the epsilon constant value
        /// </summary>
        public const double TOL_EPSILON = 0.00000001;

        /// <summary>
        /// Represents a <see cref="PolyReductionParams"/> object
        /// </summary>
        public static PolyReductionParams PolyReductionParams = new PolyReductionParams();

        /// <summary>
        /// Locker object for multi-thread compile layer
        /// </summary>
        public static object locker = new object();

        /// <summary>
        /// Represents a <see cref="RectReal"/> with invalid values
        /// </summary>
        public static readonly RectReal INVALID_EXTENSION = new RectReal(MAXCOORD, MAXCOORD, MINCOORD, MINCOORD);

        /// <summary>
        /// Represents the <see cref="Preferences"/> object
        /// </summary>
        public static readonly Preferences Preferences = new Preferences();

        /// <summary>
        /// Represents the <see cref="Symbols"/> object
        /// </summary>
        public static readonly Symbols Symbols = new Symbols();


        /// <summary>
        /// Registered shapes list
        /// </summary>
        public static List<ShapeRegistration> RegisteredShapes = new List<ShapeRegistration>(new ShapeRegistration[] {
            new ShapeRegistration(typeof(NoneShape), "None"), new ShapeRegistration(typeof(PointShape), "Point"), new ShapeRegistration(typeof(PolylineShape), "Polyline"),
            new ShapeRegistration(typeof(PolygonShape), "Polygon"), new ShapeRegistration(typeof(RectangleShape), "Rectangle"),
            new ShapeRegistration(typeof(EllipseShape), "Ellipse"), new ShapeRegistration(typeof(ArcShape), "Arc"),
            new ShapeRegistration(typeof(TextShape), "Text"), new ShapeRegistration(typeof(TextExShape), "TextEx"),
            new ShapeRegistration(typeof(PlaceShape), "Place"), new ShapeRegistration(typeof(ImageShape), "Image"), new ShapeRegistration(typeof(SplineShape), "Spline"), new ShapeRegistration(typeof(GroupShape), "Group"), new ShapeRegistration(typeof(TableShape), "Table") });

        /// <summary>
        /// Register shape type under a name (a new slot at the end; a type already registered keeps its slot).
        /// </summary>
        public static void RegisterShape(string name, Type type)
        {
            // Lookup is by type only, so registering a known type under another name is ignored
            // and the old name stays, while two types may share one name. With the fourteen
            // built-in entries in place, the first new slot is 14.
            if (GetShapeIndex(type) < 0) RegisteredShapes.Add(new ShapeRegistration(type, name));
        }

        /// <summary>
        /// The slot of a shape type in RegisteredShapes, or -1.
        /// </summary>
        public static int GetShapeIndex(Type type)
        {
            // Linear search on exact Type equality, so a subclass does not match the slot of its
            // base class; -1 when absent.
            return RegisteredShapes.FindIndex(r => r.Type == type);
        }

        /// <summary>
        /// Get shape type from its slot.
        /// </summary>
        public static Type GetShapeType(int typeID)
        {
            // Negative ids and ids past the end give null instead of throwing.
            return typeID >= 0 && typeID < RegisteredShapes.Count ? RegisteredShapes[typeID].Type : null;
        }

        /// <summary>
        /// Create shape from its slot. 
        /// </summary>
        public static BaseShape CreateShape(int typeID, int numPoints)
        {
            Type t = GetShapeType(typeID);
            // numPoints below 1 is raised to 1, so this overload uses the int constructor whenever
            // the type has one; an unknown id gives null.
            return t != null ? CreateShape(t, Math.Max(1, numPoints)) : null;
        }

        /// <summary>
        /// Create shape from type. 
        /// </summary>
        public static BaseShape CreateShape(Type type, int numPoints)
        {
            if (type == null) return null;
            // Looks for a public instance constructor taking exactly one int.
            ConstructorInfo constInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(int) }, new ParameterModifier[0]);
            // The int constructor is used only when it exists and numPoints is positive; otherwise
            // the public parameterless constructor is used, and Activator throws when there is
            // none. The cast throws when the type does not derive from BaseShape.
            object obj = (constInfo != null && numPoints > 0) ? constInfo.Invoke(new object[] { numPoints }) : Activator.CreateInstance(type);
            return (BaseShape)obj;
        }

        /// <summary>
        /// Extends the segment by Distance at each end and sets off four corner points
        /// perpendicular to it. Scaling about the midpoint m by 1 + Distance / d, with d half the
        /// segment length, moves each end Distance farther out: for (0,0)-(2,0) and Distance 1, d =
        /// 1 and the scale is 2, so ap1s is (-1,0) and ap2s is (3,0).
        /// </summary>
        private static void CalculateAnchorPoints(PointReal LineFrom, PointReal LineTo, double Distance,
          ref PointReal ap1s, ref PointReal ap2s, ref PointReal ap1s_cw, ref PointReal ap1s_ccw, ref  PointReal ap2s_cw,
          ref PointReal ap2s_ccw)
        {
            PointReal m = new PointReal((LineFrom.X + LineTo.X) / 2.0, (LineFrom.Y + LineTo.Y) / 2.0);
            double d = Dist2D(m, LineFrom);
            // A zero-length segment would divide by zero; with d set to Distance the scale is 2,
            // and both ends map onto the midpoint.
            if (d == 0) d = Distance;
            double scale = 1 + Distance / d;
            MatrixReal mat = MatrixReal.Scale2D(scale, scale, m);
            ap1s = MatrixReal.TransformPoint2D(LineFrom, mat);
            ap2s = MatrixReal.TransformPoint2D(LineTo, mat);
            // Each extended end is turned a quarter turn, one way and the other, about the
            // original end it came from, so each corner lies Distance from that end on the
            // perpendicular. Because the start is pushed backward and the end forward, ap1s_cw and
            // ap2s_ccw land on the same side of the segment, as do ap1s_ccw and ap2s_cw.
            mat = MatrixReal.Rotate2D(Math.PI / 2.0, LineFrom);
            ap1s_cw = MatrixReal.TransformPoint2D(ap1s, mat);
            mat = MatrixReal.Rotate2D(-Math.PI / 2.0, LineFrom);
            ap1s_ccw = MatrixReal.TransformPoint2D(ap1s, mat);
            mat = MatrixReal.Rotate2D(Math.PI / 2.0, LineTo);
            ap2s_cw = MatrixReal.TransformPoint2D(ap2s, mat);
            mat = MatrixReal.Rotate2D(-Math.PI / 2.0, LineTo);
            ap2s_ccw = MatrixReal.TransformPoint2D(ap2s, mat);
        }

        /// <summary>
        /// Builds a polygon around shape at the given width. A point becomes an ellipse spanning
        /// width, width/2 on each side. A single-part polyline, polygon, rectangle, arc or ellipse
        /// is covered one segment at a time, with corners set width from the segment. Segments get
        /// rounded caps when Preferences.RoundedBuffers is set and mitred quadrilaterals otherwise,
        /// and ClipPolygon unions the pieces. Any other shape kind, a multi-part shape or fewer
        /// than two drawn points give new PolygonShape(3).
        /// </summary>
        public static BaseShape CreateBufferFromShape(BaseShape shape, int curvePoints, double width)
        {
            BaseShape buffer = null;
            // The kind checks use is, so a subclass of these shape types takes the same branch as
            // its base.
            if (shape is PointShape)
            {
                // Only Points[0] is used; the ellipse is given by two opposite corners, each
                // width/2 away from the point on both axes.
                PointReal pt = shape.Points[0];
                buffer = new EllipseShape(new PointReal(pt.X - width / 2, pt.Y - width / 2),
                    new PointReal(pt.X + width / 2, pt.Y + width / 2));
                buffer.UpdateBounds(null);
            }
            else if (shape is PolylineShape || shape is PolygonShape || shape is RectangleShape || shape is ArcShape || shape is EllipseShape)
            {
                // DrawPoints is buffered rather than Points, so arcs, ellipses and rectangles are
                // outlined from their drawn vertices.
                if (shape.DrawPoints.Count < 2 || shape.DrawPoints.Parts.Count > 1)
                    return new PolygonShape(3);
                BaseShape tempBuffer = null;
                Vector vec = new Vector(shape.DrawPoints.Count);
                // The work is done on a copy, leaving the shape's points unchanged;
                // RemoveDuplicates runs only for open shapes, and a closed shape's points are used
                // as they are.
                vec.CopyFrom(shape.DrawPoints);
                if (!shape.IsClosed()) vec.RemoveDuplicates();

                // currentPaths holds the pieces waiting to be united, resultPaths the piece being
                // added, and finalPaths receives each union output.
                List<BaseShape> currentPaths = new List<BaseShape>();
                List<BaseShape> resultPaths = new List<BaseShape>();
                List<BaseShape> finalPaths = new List<BaseShape>();
                Vector vect1 = new Vector(2);
                Vector vectt = new Vector(2);
                Vector vectt_cw = new Vector(2);
                // Index 1 of these arrays holds the anchor points of the current segment, and
                // index 2 those of the next segment or, for a closed shape, of the closing
                // segment.
                PointReal[] pt1 = new PointReal[3];
                PointReal[] pt2 = new PointReal[3];
                PointReal[] pt1_cw = new PointReal[3];
                PointReal[] pt1_ccw = new PointReal[3];
                PointReal[] pt2_cw = new PointReal[3];
                PointReal[] pt2_ccw = new PointReal[3];
                PointReal prevant1, prevant2;
                PointReal pt11, pt22, pt11_ccw, pt22_cw, pt_1, pt_2, pt_3, pt_4;
                pt11 = pt22 = pt11_ccw = pt22_cw = prevant1 = prevant2 = pt_1 = pt_2 = pt_3 = pt_4 = PointReal.Empty;
                for (int j = 0; j < vec.Count - 1; j++)
                {
                    pt_1 = vec[j];
                    pt_2 = vec[j + 1];
                    // if both the points are same then ignore it and draw the rectangle with reset of the points.
                    if (Dist2D(pt_1, pt_2) <= TOL_EPSILON)
                        continue;
                    // pt1[1] and pt2[1] are the segment ends pushed out by width; the _cw and _ccw
                    // points are the corners on either side at each end.
                    CalculateAnchorPoints(pt_1, pt_2, width, ref pt1[1], ref pt2[1], ref pt1_cw[1], ref pt1_ccw[1], ref pt2_cw[1], ref pt2_ccw[1]);
                    if (Preferences.RoundedBuffers)
                    {
                        // Each segment becomes a capsule: an arc through the start's ccw corner,
                        // extended start and cw corner, a straight side to the end's ccw corner on
                        // the same side, an arc round the end, and a return to the start's ccw
                        // corner.
                        tempBuffer = new ArcShape(pt1_ccw[1], pt1[1], pt1_cw[1]);
                        ((ArcShape)tempBuffer).NumPointsInCurve = curvePoints;
                        tempBuffer.UpdateBounds(null);
                        BaseShape tempBuffer2 = new ArcShape(pt2_ccw[1], pt2[1], pt2_cw[1]);
                        ((ArcShape)tempBuffer2).NumPointsInCurve = curvePoints;
                        tempBuffer2.UpdateBounds(null);
                        PointReal[] pts = new PointReal[1];
                        pts[0] = PointReal.Empty;
                        buffer = new PolygonShape(pts);
                        // Points is cleared right after construction, so the polygon holds only
                        // the points added below.
                        buffer.Points.Clear();
                        for (int i = 0; i < tempBuffer.DrawPoints.Count; i++)
                            buffer.Points.Add(tempBuffer.DrawPoints[i]);
                        buffer.Points.Add(pt2_ccw[1]);
                        for (int i = 0; i < tempBuffer2.DrawPoints.Count; i++)
                            buffer.Points.Add(tempBuffer2.DrawPoints[i]);
                        buffer.Points.Add(pt1_ccw[1]);
                        // The first segment's piece is kept as it is, and goes straight to
                        // finalPaths for a one-segment line. Each later piece is united with the
                        // pieces so far; the union becomes the new currentPaths except after the
                        // last segment (j = vec.Count - 2), when it stays in finalPaths.
                        if (j == 0)
                        {
                            if (vec.Count == 2)
                                finalPaths.Add(buffer);
                            else
                                currentPaths.Add(buffer);
                        }
                        else
                        {
                            resultPaths = new List<BaseShape>();
                            resultPaths.Add(buffer);
                            ClipPolygon.PolygonClip(PolygonClipOperation.Union, currentPaths, resultPaths, finalPaths);
                            if (j < (vec.Count - 2))
                            {
                                currentPaths = new List<BaseShape>();
                                for (int i = 0; i < finalPaths.Count; i++)
                                    currentPaths.Add(finalPaths[i]);
                                finalPaths.Clear();
                            }
                        }
                    }
                    else
                    {
                        // A single segment returns its rectangle right away; this return skips the
                        // pen and brush copying done at the end.
                        if (vec.Count == 2)
                        {
                            PointReal[] box = new PointReal[5];
                            box[0] = pt1_ccw[1];
                            box[1] = pt1_cw[1];
                            box[2] = pt2_ccw[1];
                            box[3] = pt2_cw[1];
                            box[4] = pt1_ccw[1];
                            return new PolygonShape(box);
                        }
                        // For the first segment of a shape whose first and last points are within
                        // 1e-6, the start corners are where this segment's offset lines meet those
                        // of the closing segment, taken from shape.Points; for an open shape they
                        // are the plain offset corners.
                        if (j == 0)
                        {
                            if (FuzzEqualPoint2D(shape.Points[0], shape.Points[shape.Points.Count - 1]))
                            {
                                pt_3 = shape.Points[shape.Points.Count - 2];
                                pt_4 = shape.Points[shape.Points.Count - 1];
                                CalculateAnchorPoints(pt_3, pt_4, width, ref pt1[2], ref pt2[2], ref pt1_cw[2],
          ref pt1_ccw[2], ref pt2_cw[2], ref pt2_ccw[2]);
                                // Offset lines at equal angles, within TOL_EPSILON, are treated as
                                // continuing each other and the neighbour's corner is used.
                                // Otherwise VectIntersect with StrictlyBetween false gives the
                                // meeting point of the infinite lines, and the corner is the
                                // fallback when it reports none.
                                if (Math.Abs(Angle2D(pt1_cw[1], pt2_ccw[1]) - Angle2D(pt1_cw[2], pt2_ccw[2])) < TOL_EPSILON)
                                    prevant1 = pt1_cw[2];
                                else
                                {
                                    vectt.Clear();
                                    vect1.Clear();
                                    vectt_cw.Clear();
                                    vect1.AddPoints(new PointReal[] { pt1_cw[1], pt2_ccw[1] });
                                    vectt_cw.AddPoints(new PointReal[] { pt1_cw[2], pt2_ccw[2] });
                                    prevant1 = VectIntersect(vect1, vectt_cw, vectt, false, false) ? vectt[0] : pt1_cw[2];
                                }


                                if (Math.Abs(Angle2D(pt1_ccw[1], pt2_cw[1]) - Angle2D(pt1_ccw[2], pt2_cw[2])) < TOL_EPSILON)
                                    prevant2 = pt1_ccw[2];
                                else
                                {
                                    vectt.Clear();
                                    vect1.Clear();
                                    vectt_cw.Clear();
                                    vect1.AddPoints(new PointReal[] { pt1_ccw[1], pt2_cw[1] });
                                    vectt_cw.AddPoints(new PointReal[] { pt1_ccw[2], pt2_cw[2] });
                                    prevant2 = VectIntersect(vect1, vectt_cw, vectt, false, false) ? vectt[0] : pt1_ccw[2];
                                }
                                pt11 = prevant1;
                                pt11_ccw = prevant2;
                            }
                            else
                            {
                                pt11 = pt1_cw[1];
                                pt11_ccw = pt1_ccw[1];
                            }
                        }
                        else
                        {
                            // Later segments start at the previous segment's end corners, so
                            // consecutive quadrilaterals share their mitred edge.
                            pt11 = pt22;
                            pt11_ccw = pt22_cw;
                        }
                        // When a next segment exists, the end corners are the meeting points with
                        // its offset lines. When the next segment has zero length, no piece is
                        // added for this one, and pt22 keeps its earlier value.
                        if (j + 2 < vec.Count)
                        {
                            pt_3 = vec[j + 2];
                            if (Dist2D(pt_2, pt_3) <= TOL_EPSILON)
                                continue;
                            CalculateAnchorPoints(pt_2, pt_3, width, ref pt1[2], ref pt2[2], ref pt1_cw[2],
          ref pt1_ccw[2], ref pt2_cw[2], ref pt2_ccw[2]);
                            if (Math.Abs(Angle2D(pt1_cw[1], pt2_ccw[1]) - Angle2D(pt1_cw[2], pt2_ccw[2])) < TOL_EPSILON)
                                pt22 = pt1_cw[2];
                            else
                            {
                                vectt.Clear();
                                vect1.Clear();
                                vectt_cw.Clear();
                                vect1.AddPoints(new PointReal[] { pt1_cw[1], pt2_ccw[1] });
                                vectt_cw.AddPoints(new PointReal[] { pt1_cw[2], pt2_ccw[2] });
                                pt22 = VectIntersect(vect1, vectt_cw, vectt, false, false) ? vectt[0] : pt1_cw[2];
                            }

                            vectt.Clear();
                            vect1.Clear();
                            vectt_cw.Clear();
                            vect1.AddPoints(new PointReal[] { pt1_ccw[1], pt2_cw[1] });
                            vectt_cw.AddPoints(new PointReal[] { pt1_ccw[2], pt2_cw[2] });
                            pt22_cw = VectIntersect(vect1, vectt_cw, vectt, false, false) ? vectt[0] : pt1_ccw[2];
                        }
                        else
                        {
                            // On the last segment of a closed shape the end corners reuse the
                            // mitre points from the first segment, which closes the ring; an open
                            // shape ends on its square offset corners.
                            if (FuzzEqualPoint2D(shape.Points[0], shape.Points[shape.Points.Count - 1]))
                            {
                                pt22 = prevant1;
                                pt22_cw = prevant2;
                            }
                            else
                            {
                                pt22 = pt2_ccw[1];
                                pt22_cw = pt2_cw[1];
                            }
                        }
                        // The quadrilateral runs start corner, end corner on the same side, end
                        // corner on the other side, start corner on that side, and back to its
                        // first point.
                        PointReal[] pts = new PointReal[5];
                        pts[0] = pt11;
                        pts[1] = pt22;
                        pts[2] = pt22_cw;
                        pts[3] = pt11_ccw;
                        pts[4] = pt11;
                        tempBuffer = new PolygonShape(pts);
                        currentPaths.Add(tempBuffer);
                    }
                }
                // In the square mode all pieces are united in one call after the loop: the last
                // piece against all earlier ones.
                if (!Preferences.RoundedBuffers && currentPaths.Count > 1)
                {
                    resultPaths.Add(currentPaths[currentPaths.Count - 1]);
                    currentPaths.RemoveAt(currentPaths.Count - 1);
                    ClipPolygon.PolygonClip(PolygonClipOperation.Union, currentPaths, resultPaths, finalPaths);
                }
                // All union output paths are merged into one polygon. From the second path on,
                // Parts gets each path's start offset, with 0 added once for the first: paths of
                // 5, 4 and 6 points give Parts [0, 5, 9].
                PointReal[] bpts = new PointReal[1];
                bpts[0] = PointReal.Empty;
                buffer = new PolygonShape(bpts);
                buffer.Points.Clear();
                int ptOffset = 0;
                for (int i = 0; i < finalPaths.Count; i++)
                {
                    if (i > 0)
                    {
                        if (i == 1) buffer.Points.Parts.Add(0);
                        buffer.Points.Parts.Add(ptOffset);
                    }
                    tempBuffer = finalPaths[i];
                    for (int j = 0; j < tempBuffer.Points.Count; j++)
                    {
                        buffer.Points.Add(tempBuffer.Points[j]);
                        ptOffset++;
                    }
                }
                // Pen and brush styles are copied onto this merged result only.
                if (shape.PenStyle != null) buffer.PenStyle.CopyFrom(shape.PenStyle);
                if (shape.BrushStyle != null) buffer.BrushStyle.CopyFrom(shape.BrushStyle);
            }
            else
                buffer = new PolygonShape(3);
            return buffer;
        }

        /// <summary>
        ///  Returns true if two points are the same
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        /// <returns></returns>
        public static bool EqualPoint2D(PointReal p1, PointReal p2)
        {
            return (p1.X == p2.X) && (p1.Y == p2.Y);
        }

        /// <summary>
        /// Returns true if two points are the fuzz same. Two points are equal with absolute error less than 1E-6.
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        /// <returns></returns>
        public static bool FuzzEqualPoint2D(PointReal p1, PointReal p2)
        {
            // Compares the Euclidean distance between the points, not each coordinate, against the
            // 1e-6 cutoff of Defuzz.
            double dist = Dist2D(p1, p2);
            return Defuzz(dist) == 0;
        }

        /// <summary>
        /// Renumbers runs of equal values in place to consecutive indexes from 0: [5, 5, 9, 9, 9,
        /// 2] becomes [0, 0, 1, 1, 1, 2]. Only neighbours are compared, so a value that comes back
        /// after a different one gets a new index.
        /// </summary>
        internal static void ReindexParts(IntegerList al)
        {
            if (al.Count == 0) return;
            int i = 0, j = al[0], k = 0;
            while (k < al.Count)
            {
                if (j != al[k])
                {
                    i++;
                    j = al[k];
                }
                al[k] = i;
                k++;
            }

        }

        /// <summary>
        /// Convert small value to zero
        /// </summary>
        internal static double Defuzz(double x)
        {
            // The cutoff is strict: a magnitude of exactly 1e-6 is returned unchanged.
            return Math.Abs(x) < 1.0E-06 ? 0.0 : x;
        }

        /// <summary>
        /// Calculates the distance of a point from a line segment
        /// </summary>
        public static bool PointLineDistance2D(PointReal p, PointReal p1, PointReal p2, ref double dist)
        {
            // Returns false, leaving dist unchanged, when the segment has zero length or p
            // projects outside it; otherwise dist gets the perpendicular distance.
            double d, r, l2, length, xinter, yinter, pxl1, pyl1;
            bool proj = false;

            pxl1 = p.X - p1.X;
            pyl1 = p.Y - p1.Y;
            xinter = p2.X - p1.X;
            yinter = p2.Y - p1.Y;
            length = Math.Sqrt((double)(xinter * xinter + yinter * yinter));
            if (length == 0)
                return false;

            l2 = length * length;
            // r is the position of p's projection as a fraction of the segment: p (1,1) on
            // (0,0)-(2,0) gives r = (1·0 + 1·2) / 4 = 0.5, inside, and d = |-1·2 + 1·0| / 2 = 1.
            r = (pyl1 * yinter + pxl1 * xinter) / l2;
            proj = (r >= 0.0 && r <= 1.0);
            if (!proj)
                return false;

            d = Math.Abs((double)(-pyl1 * xinter + pxl1 * yinter) / length);
            dist = d;
            return true;
        }

        /// <summary>
        /// Reorder a rect so that xmin and ymin are both the smallest.
        /// </summary>
        public static RectReal ReorderRect2D(RectReal r)
        {
            double xmin, ymin, xmax, ymax;

            // Each axis is ordered on its own, so a rect from (5,1) to (2,4) becomes (2,1)-(5,4).
            if (r.Emin.X < r.Emax.X)
            {
                xmin = r.Emin.X;
                xmax = r.Emax.X;
            }
            else
            {
                xmin = r.Emax.X;
                xmax = r.Emin.X;
            }
            if (r.Emin.Y < r.Emax.Y)
            {
                ymin = r.Emin.Y;
                ymax = r.Emax.Y;
            }
            else
            {
                ymin = r.Emax.Y;
                ymax = r.Emin.Y;
            }

            return new RectReal(
                new PointReal(xmin, ymin),
                new PointReal(xmax, ymax));
        }

        /// <summary>
        ///  Calculates the angle of a line
        /// </summary>
        public static double Angle2D(PointReal p1, PointReal p2)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;

            // Identical points give 0; the other results lie in the -pi to pi range of Atan2.
            if (dx == 0 && dy == 0)
                return 0;
            if (dx == 0 && dy > 0)
                return System.Math.PI / 2;
            if (dx == 0 && dy < 0)
                return -System.Math.PI / 2;

            return Math.Atan2(dy, dx);
        }

        /// <summary>
        /// Determines how well a box is filled by another one, for level of detail calculations
        /// </summary>
        /// <param name="Box1">First  box</param>
        /// <param name="Box2">Second box</param>
        public static int BoxFilling2D(RectReal Box1, RectReal Box2)
        {
            // Returns the larger of Box1's width and height ratios to Box2, in thousandths: a
            // 50×20 box in a 100×100 box gives max(500, 200) = 500. An axis on which Box2 has zero
            // extent contributes 0.
            try
            {
                int w1, h1;
                if (Box2.Emax.X != Box2.Emin.X)
                    w1 = (int)Math.Round(1000 * ((Box1.Emax.X - Box1.Emin.X) / (Box2.Emax.X - Box2.Emin.X)));
                else
                    w1 = 0;
                if (Box2.Emax.Y != Box2.Emin.Y)
                    h1 = (int)Math.Round(1000 * ((Box1.Emax.Y - Box1.Emin.Y) / (Box2.Emax.Y - Box2.Emin.Y)));
                else
                    h1 = 0;
                return w1 > h1 ? w1 : h1;
            }
            catch (Exception E)
            {
                // Any exception is reported through Preferences.OnGeneralError, and the method
                // then returns 1000, the value for equal sizes.
                Preferences.OnGeneralError(E, false);
                return 1000;
            }
        }

        /// <summary>
        /// Determines if a shape area is visible within the map clipping area.
        /// </summary>
        /// <param name="area">The shape's area extents</param>
        /// <param name="clipArea">The map's clipping area</param>
        public static bool IsRectVisible(RectReal area, RectReal clipArea)
        {
            // A gap on any axis means no overlap; edges that only touch still count as
            // overlapping.
            if (area.Xmin > clipArea.Xmax) return false;
            if (area.Xmax < clipArea.Xmin) return false;
            if (area.Ymin > clipArea.Ymax) return false;
            if (area.Ymax < clipArea.Ymin) return false;
            // A box collapsed to one point is visible whenever that point is inside the clip. Any
            // other box must reach Preferences.MinDrawLimit thousandths of the clip's width or
            // height, as measured by BoxFilling2D.
            if (area.Emin == area.Emax && IsPointInBox2D(area.Emin, clipArea)) return true;
            return BoxFilling2D(area, clipArea) >= Preferences.MinDrawLimit;
        }

        public static OutCode PositionCode2D(RectReal clip, PointReal point)
        {
            // The horizontal and vertical codes are combined with |, and a point inside on both
            // axes, edges included, stays center. When an axis of clip has its min above its max,
            // that axis is read reversed, so a point beyond Xmin reads as left.
            OutCode res = OutCode.center;

            if (clip.Xmin < clip.Xmax)
            {
                if (point.X < clip.Xmin)
                    res = OutCode.left;
                else if (point.X > clip.Xmax)
                    res = OutCode.right;
            }
            else
            {
                if (point.X > clip.Xmin)
                    res = OutCode.left;
                else if (point.X < clip.Xmax)
                    res = OutCode.right;
            }

            if (clip.Ymin < clip.Ymax)
            {
                if (point.Y < clip.Ymin)
                    res |= OutCode.bottom;
                else if (point.Y > clip.Ymax)
                    res |= OutCode.top;
            }
            else
            {
                if (point.Y > clip.Ymin)
                    res |= OutCode.bottom;
                else if (point.Y < clip.Ymax)
                    res |= OutCode.top;
            }

            return res;
        }

        /// <summary>
        /// Narrows the interval [tE, tL] of the line parameter to the part inside one boundary.
        /// Denom &gt; 0 means the line enters across this boundary, so T = Num / Denom can only
        /// raise tE; Denom &lt; 0 means it leaves, so T can only lower tL. Returns false once the
        /// interval would be empty, which ends clipping.
        /// </summary>
        public static bool ClipPt(double Denom, double Num, ref double tE, ref double tL)
        {
            double T;
            if (Denom > 0)
            {
                T = Num / Denom;
                if (T > tL)
                    return false;
                else if (T > tE)
                    // persamaan parameter garis adalah P + t * (Q - P)
                    // t merupakan titik diantara [0 ... 1]
                    // t = tE merupakan titik diatas batas klip
                    tE = T;
            }
            else if (Denom < 0)
            {
                T = Num / Denom;
                if (T < tE)
                    return false;
                else if (T < tL)
                    // persamaan parameter garis adalah P + t * (Q - P)
                    // t merupakan titik diatas [0 ... 1]
                    // t = tL merupakan titik diatas batas klip
                    tL = T;
            }
            else if (Num > 0.0000000001) return false;    // min error, cant be zero, sign not ensure
            return true;
        }

        /// <summary>
        /// Clips p1-p2 to Clip in place by running ClipPt on the left, right, bottom and top edges
        /// in turn; any edge that rejects the line leaves NotVisible. Clip (0,0)-(10,10) with p1
        /// (-5,5) and p2 (5,5): the left edge sets tE = 0.5, so p1 becomes (0,5) and the result is
        /// First.
        /// </summary>
        public static ClipCodes ClipLine2D(RectReal Clip, ref PointReal p1, ref PointReal p2)
        {
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;
            ClipCodes clipped = ClipCodes.NotVisible; //assume is not visible

            // limit then check if is visible, not (0,0) size
            if (dx == 0 && dy == 0 && (IsPointInBox2D(new PointReal(p1.X, p1.Y), Clip)))
            {
                return ClipCodes.Visible;
            }

            double tE = 0;
            double tL = 1;
            // process to clip line (x1,y1,x2,y2), x and y are doubles
            if (ClipPt(dx, Clip.Emin.X - p1.X, ref tE, ref tL))
                if (ClipPt(-dx, p1.X - Clip.Emax.X, ref tE, ref tL))
                    if (ClipPt(dy, Clip.Emin.Y - p1.Y, ref tE, ref tL))
                        if (ClipPt(-dy, p1.Y - Clip.Emax.Y, ref tE, ref tL))
                        {
                            // First and Second are flags: when both ends move the result is First
                            // | Second, and when neither moves it is Visible.
                            clipped = 0;
                            if (tL < 1.0)
                            {
                                p2 = new PointReal(p1.X + tL * dx, p1.Y + tL * dy);
                                clipped = ClipCodes.Second;
                            }
                            if (tE > 0.0)
                            {
                                p1 = new PointReal(p1.X + tE * dx, p1.Y + tE * dy);
                                clipped |= ClipCodes.First;
                            }
                            // all of the line in the area
                            if (clipped == 0) clipped = ClipCodes.Visible;
                        }
            return clipped;
        }

        /// <summary>
        /// clip it by X-axis first
        /// </summary> 
        public static ClipCodes ClipLineLeftRight2D(RectReal Clip, ref PointReal p1, ref PointReal p2)
        {
            // persamaan parameter garis adalah P + t * (Q - P)
            double dx = p2.X - p1.X;
            // Works like ClipLine2D but tests only the vertical edges Emin.X and Emax.X; the y
            // range plays no part in rejection, and moved ends are interpolated along the line.
            double dy = p2.Y - p1.Y;
            double tE, tL;
            ClipCodes clipped = ClipCodes.NotVisible; //assume is not visible

            // a zero length line with its point inside the clip region is visible
            if (dx == 0 && dy == 0 && IsPointInBox2D(p1, Clip))
            {
                return ClipCodes.Visible;
            }

            tE = 0;
            tL = 1;   // extreme point
            // process to clip line (x1,y1,x2,y2), x and y are doubles.
            if (ClipPt(dx, Clip.Emin.X - p1.X, ref tE, ref tL))
                if (ClipPt(-dx, p1.X - Clip.Emax.X, ref tE, ref tL))
                {
                    clipped = 0;
                    if (tL < 1.0)
                    {
                        p2 = new PointReal(p1.X + tL * dx, p1.Y + tL * dy);
                        clipped = ClipCodes.Second;
                    }
                    if (tE > 0.0)
                    {
                        p1 = new PointReal(p1.X + tE * dx, p1.Y = p1.Y + tE * dy);
                        clipped |= ClipCodes.First;
                    }

                    if (clipped == 0) clipped = ClipCodes.Visible; // all of the line in the area
                }
            return clipped;
        }

        /// <summary>
        /// clip it by Y-axis last
        /// </summary>
        public static ClipCodes ClipLineUpBottom2D(RectReal Clip, ref PointReal p1, ref PointReal p2)
        {
            // persamaan parameter garis adalah P + t * (Q - P)
            double dx = p2.X - p1.X;
            // Works like ClipLine2D but tests only the horizontal edges Emin.Y and Emax.Y; the x
            // range plays no part in rejection.
            double dy = p2.Y - p1.Y;
            double tE, tL;
            ClipCodes clipped = ClipCodes.NotVisible;//assume is not visible

            if (dx == 0 && dy == 0 && IsPointInBox2D(p1, Clip))
            {
                return ClipCodes.Visible;
            }

            tE = 0;
            tL = 1;   // extreme point

            // process to clip line (x1,y1,x2,y2), x and y are doubles.
            if (ClipPt(dy, Clip.Emin.Y - p1.Y, ref tE, ref tL))
                if (ClipPt(-dy, p1.Y - Clip.Emax.Y, ref tE, ref tL))
                {
                    clipped = 0;
                    if (tL < 1.0)
                    {
                        p2 = new PointReal(p1.X + tL * dx, p1.Y + tL * dy);
                        clipped = ClipCodes.Second;
                    }
                    if (tE > 0.0)
                    {
                        p1 = new PointReal(p1.X + tE * dx, p1.Y + tE * dy);
                        clipped |= ClipCodes.First;
                    }

                    if (clipped == 0) clipped = ClipCodes.Visible; // all of the line in the area
                }
            return clipped;
        }

        /// <summary>
        /// Add a box to another square, the result is the minimum square
        /// that can contain both.
        /// </summary>
        /// <param name="Box1">First  box</param>
        /// <param name="Box2">Second box</param>
        public static RectReal BoxOutBox2D(RectReal Box1, RectReal Box2)
        {
            RectReal Box3;
            // RectReal is a struct, so Normalize acts on the local copies, and the caller's boxes
            // are left unchanged.
            Box1.Normalize();
            Box2.Normalize();
            Box3 = Box1;
            if (Box2.Emin.X < Box1.Emin.X)
                Box3.Emin.X = Box2.Emin.X;
            if (Box2.Emax.X > Box1.Emax.X)
                Box3.Emax.X = Box2.Emax.X;
            if (Box2.Emin.Y < Box1.Emin.Y)
                Box3.Emin.Y = Box2.Emin.Y;
            if (Box2.Emax.Y > Box1.Emax.Y)
                Box3.Emax.Y = Box2.Emax.Y;
            return Box3;
        } // BoxOutBox2D

        public static bool IsNearPoint2D(PointReal rp, PointReal p, double aperture, ref double dist)
        {
            // The square of half-side aperture around rp is tested first, so a point near a corner
            // of the square passes with dist up to aperture × √2. dist is set only when the test
            // passes.
            RectReal rect;    // rp point is inside this rectangle

            // determines the rectangle 
            rect.Emin = new PointReal(rp.X - aperture, rp.Y - aperture);
            rect.Emax = new PointReal(rp.X + aperture, rp.Y + aperture);
            // is p inside rect rectangle ?
            bool res = (PositionCode2D(rect, p) == OutCode.center);
            // if yes, then calculate the distance between RP and P
            if (res)
                dist = System.Math.Sqrt((p.X - rp.X) * (p.X - rp.X) + (p.Y - rp.Y) * (p.Y - rp.Y));
            // return that distance
            return res;
        }

        /// <summary>
        /// True when p lies within aperture of rp on each axis (aperture.X across, aperture.Y up); dist then gets
        /// the distance on each axis.
        /// </summary>
        public static bool IsNearPoint2D(PointReal rp, PointReal p, PointReal aperture, ref PointReal dist)
        {
            PointReal d = new PointReal(Math.Abs(p.X - rp.X), Math.Abs(p.Y - rp.Y));
            // When the test fails, dist is left unchanged.
            if (d.X > aperture.X || d.Y > aperture.Y) return false;
            dist = d;
            return true;
        }

        /// <summary>
        /// Calculate the distance between two points in two-dimensional space.
        /// </summary>
        public static double Dist2D(PointReal p1, PointReal p2)
        {
            return System.Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));
        } // Dist2D()

        /// <summary>
        ///  calculate the area of a polygon
        /// </summary>
        public static double Area2D(Vector Vector)
        {
            // Computes the area with the shoelace sum over each ring. A single-part vector returns
            // its absolute area. For several parts, a part's area is negated once for every other
            // part that FullyContains it, and the signed areas are summed. When the outer ring is
            // reported to contain the inner one, a 10×10 ring holding a 2×2 ring gives 100 - 4 =
            // 96.
            if (Vector.Count == 0)
                return 0;

            int i, j, k, l, parts;
            double area;
            double[] subArea;
            List<BaseShape> paths = null;

            // multi part polygon
            parts = Vector.Parts.Count;
            k = 0;
            // With fewer than two Parts the whole vector is one ring, from index 0 to Count - 1.
            if (parts < 2)
            {
                j = 0;
                l = Vector.Count - 1;
                subArea = new double[1];
            }
            else
            {
                paths = new List<BaseShape>();
                j = Vector.Parts[k];
                l = Vector.Parts[k + 1] - 1;
                k = 0;
                PointReal[] pts;
                BaseShape polygon = null;
                while (true)
                {
                    // Each part is copied into its own PolygonShape and closed by NormalizePolygon
                    // for the containment tests; the area sums below read the original points.
                    pts = new PointReal[l - j + 1];
                    for (i = j; i <= l; i++)
                        pts[i - j] = Vector[i];
                    polygon = new PolygonShape(pts);
                    NormalizePolygon(polygon);
                    paths.Add(polygon);

                    k++;
                    if (!(k < parts)) break;
                    j = Vector.Parts[k];
                    // A part ends one index before the next part's offset, or at Count - 1 for the
                    // last part.
                    l = k < (parts - 1) ? Vector.Parts[k + 1] - 1 : Vector.Count - 1;
                }
                // begin calaculate area for multi part polygon
                k = 0;
                j = Vector.Parts[k];
                l = Vector.Parts[k + 1] - 1;
                subArea = new double[parts];
            }
            while (true)
            {
                // http://mathworld.wolfram.com/PolygonArea.html
                // http://mathworld.wolfram.com/PolygonCentroid.html
                // area = (0.5 * (x0y1 - x1y0 + x1y2 - x2y1 + ... + xny0 - x0yn))
                area = 0;
                for (i = j; i <= l; i++)
                {
                    // cycle back to first vertex ?
                    int ni = i + 1;
                    // Wrapping to the ring's first vertex closes it, so a repeated closing point
                    // adds a zero term, and open and closed rings measure alike. The unit square
                    // (0,0),(1,0),(1,1),(0,1) sums to 0 + 1 + 1 + 0 = 2, giving area 1.
                    if (ni > l)
                        ni = j;
                    // sum areas of triangles
                    area += Vector[i].X * Vector[ni].Y - Vector[ni].X * Vector[i].Y;
                }
                // The absolute value makes each ring's area independent of its winding direction.
                subArea[k] = Math.Abs(area) / 2.0;

                // determine positive or negative interior
                if (paths != null)
                {
                    // check for other areas containing this one
                    for (i = 0; i < paths.Count; i++)
                    {
                        if (i == k) continue;
                        if (paths[i].FullyContains(paths[k]))
                            subArea[k] = -subArea[k];
                    }
                }

                if (parts < 2)
                    break;
                k++;
                if (!(k < parts))
                    break;
                j = Vector.Parts[k];
                l = k < (parts - 1) ? Vector.Parts[k + 1] - 1 : Vector.Count - 1;
            }

            // calculate total area and centroid of composites
            if (parts < 2)
                return subArea[0];
            // A hole contained in one other part enters the total negative; the sign flips once
            // per containing part.
            area = 0;
            for (i = 0; i < parts; i++)
                area += subArea[i];
            return area;
        } // Area2D()

        /// <summary>
        ///   Convert the line into a ortogonal type
        /// </summary>
        public static PointReal ChangeToOrtogonal(PointReal Pt1, PointReal Pt2)
        {
            // digunakan untuk transform ortogonalisasi line
            PointReal Pt;
            // Keeps the longer axis of the move from Pt1 to Pt2 and flattens the other, so (0,0)
            // to (5,2) gives (5,0). A tie keeps Pt1's X and so gives a vertical line.
            Pt = Pt2;
            if (System.Math.Abs(Pt2.X - Pt1.X) > System.Math.Abs(Pt2.Y - Pt1.Y))
                Pt.Y = Pt1.Y;
            else
                Pt.X = Pt1.X;
            return Pt;
        }

        /// <summary>
        /// Tests for an approximate numerical equality between its arguments, with an absolute error tolerance given by TOL_EPSILON.
        /// Return: TRUE if a is approximately equal to b    
        /// </summary>
        public static bool EQ(double a, double b)
        {
            return System.Math.Abs(a - b) <= TOL_EPSILON;
        }

        /// <summary>
        /// decides whether two line segments, defined by their endpoints, are parallel, collinear, or in general position ... 
        /// </summary>
        public static LineRelations LineRel(PointReal P1, PointReal P2, PointReal D1, PointReal D2, out PointReal P)
        {

            // P1-P2 is the first line and D1-D2 the second. The first block finds the crossing P
            // and its parameter U1 along D1-D2 and sets the Div side and position flags. The
            // second block finds U2 along P1-P2 and sets the Par flags. Example: P1 (0,0), P2
            // (2,0), D1 (1,-1), D2 (1,1) give Den = 0·0 - 2·2 = -4, Num = (0-1)·0 + (-1-0)·2 = -2,
            // U1 = 0.5 and P = (1,0), hence DivToLeft and BetweenDiv.
            double b, c;
            double P1x = P1.X, P1y = P1.Y, D1x = D1.X, D1y = D1.Y, dLx, dLy, U1, U2;
            double dDx, dDy, Num, Den;
            LineRelations Res = 0;
            P = PointReal.Empty;

            dLx = P2.X - P1.X;
            dLy = P2.Y - P1.Y;
            dDx = D2.X - D1.X;
            dDy = D2.Y - D1.Y;

            // Test whether the lines are parallel
            Den = dLy * dDx - dLx * dDy;
            Num = (P1x - D1x) * dLy + (D1y - P1y) * dLx;
            // Den is the cross product of the two directions. Within TOL_EPSILON of 0 the lines
            // count as parallel and P stays Empty; the sign of Num picks DivToRight or DivToLeft,
            // and zero (the same line) adds neither.
            if (EQ(Den, 0))
            {
                Res |= LineRelations.Parallel;      // lines are parallel
                if (EQ(Num, 0))
                {
                    // the line are the same 
                }
                else if (Num > 0)
                    Res |= LineRelations.DivToRight;
                else if (Num < 0)
                    Res |= LineRelations.DivToLeft;
            }
            else
            {
                // one line segments intersect
                U1 = Num / Den;
                // P is the crossing of the infinite lines, even when it lies beyond either
                // segment.
                b = D1x + dDx * U1;
                c = D1y + dDy * U1;
                P.X = b;
                P.Y = c;
                // A crossing within TOL_EPSILON of D1 or D2 snaps U1 to exactly 0 or 1, so the
                // exact comparisons below can set the At flags; at D1 the sign of Num is also
                // flipped when U1 was positive.
                if (EQ(P.X, D1.X) && EQ(P.Y, D1.Y))
                {
                    if (U1 > 0)
                        Num = -Num;
                    U1 = 0;
                }
                else if (EQ(P.X, D2.X) && EQ(P.Y, D2.Y))
                    U1 = 1;

                if (Num > 0)
                    Res |= LineRelations.DivToRight;
                else if (Num < 0)
                    Res |= LineRelations.DivToLeft;
                else
                {
                    // When Num is exactly 0, the sign of Den decides the side instead.
                    if (Den < 0) Res |= LineRelations.DivToRight;
                    else if (Den > 0) Res |= LineRelations.DivToLeft;
                }
                if (U1 < 0)
                    Res |= LineRelations.OffDivStart;
                else if (U1 == 0)
                    Res |= LineRelations.AtDivStart;
                else if (U1 > 1.0)
                    Res |= LineRelations.OffDivEnd;
                else if (U1 == 1)
                    Res |= LineRelations.AtDivEnd;
                else
                    Res |= LineRelations.BetweenDiv;
            }

            // Repeats the test with the roles swapped; snapping to P1 or P2 uses the crossing P
            // from the first block. In the example Den = 2·2 - 0·0 = 4 and Num = (1-0)·2 + (0+1)·0
            // = 2, so U2 = 0.5: ParToRight and BetweenPar.
            Den = dDy * dLx - dDx * dLy;
            Num = (D1x - P1x) * dDy + (P1y - D1y) * dDx;
            if (EQ(Den, 0))
            {
                if (EQ(Num, 0))
                {
                    // jalur sama
                }
                else if (Num > 0)
                    Res |= LineRelations.ParToRight;
                else if (Num < 0)
                    Res |= LineRelations.ParToLeft;
            }
            else
            {
                U2 = Num / Den;
                if (EQ(P.X, P1.X) && EQ(P.Y, P1.Y))
                {
                    if (U2 > 0)
                        Num = -Num;
                    U2 = 0;
                }
                else if (EQ(P.X, P2.X) && EQ(P.Y, P2.Y))
                    U2 = 1;

                if (Num > 0)
                    Res |= LineRelations.ParToRight;
                else if (Num < 0)
                    Res |= LineRelations.ParToLeft;
                else
                {
                    if (Den < 0) Res |= LineRelations.ParToRight;
                    else if (Den > 0) Res |= LineRelations.ParToLeft;
                }
                if (U2 < 0)
                    Res |= LineRelations.OffParStart;
                else if (U2 == 0)
                    Res |= LineRelations.AtParStart;
                else if (U2 > 1)
                    Res |= LineRelations.OffParEnd;
                else if (U2 == 1)
                    Res |= LineRelations.AtParEnd;
                else
                    Res |= LineRelations.BetweenPar;
            }
            return Res;
        }

        private static bool AlreadyInList(Vector v, PointReal p)
        {
            for (int i = 0; i < v.Count; i++)
            {
                // Uses PointReal's == operator, without the tolerance of FuzzEqualPoint2D.
                if (v[i] == p)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tests for the intersection of two vectors 
        /// </summary>
        public static bool VectIntersect(Vector Vector1, Vector Vector2, Vector IntersectVector, bool StrictlyBetween, bool CheckExtremes)
        {
            // Tests every segment of Vector1 against every segment of Vector2 with LineRel. With
            // StrictlyBetween false, any non-parallel pair counts, including crossings beyond the
            // segment ends. With it true, the crossing must lie strictly inside both segments, and
            // CheckExtremes also accepts any pair where an At start or end flag is set.
            LineRelations Rel;
            PointReal Pt = new PointReal(0, 0);
            if (IntersectVector != null)
                IntersectVector.Clear();
            bool intersect;
            bool isIntersect = false;
            for (int i = 0; i < Vector1.Count - 1; i++)
            {
                for (int j = 0; j < Vector2.Count - 1; j++)
                {
                    Rel = LineRel(Vector1[i], Vector1[i + 1], Vector2[j], Vector2[j + 1], out Pt);
                    // check inside do extremes
                    if (StrictlyBetween)
                    {
                        if (!CheckExtremes)
                            intersect = (Rel & LineRelations.BetweenDiv) == LineRelations.BetweenDiv && (Rel & LineRelations.BetweenPar) == LineRelations.BetweenPar;
                        else//CheckExtremes 
                            intersect = !(((Rel & LineRelations.BetweenDiv) != LineRelations.BetweenDiv || (Rel & LineRelations.BetweenPar) != LineRelations.BetweenPar)
                                         && (Rel & LineRelations.AtDivStart) == 0 && (Rel & LineRelations.AtDivEnd) == 0 && (Rel & LineRelations.AtParStart) == 0 &&
                                         (Rel & LineRelations.AtParEnd) == 0);
                    }
                    else//StrictlyBetween False
                        intersect = (Rel & LineRelations.Parallel) == 0;
                    // Crossing points are collected without exact repeats. With IntersectVector
                    // null only the yes or no answer is returned, so the search stops at the first
                    // hit.
                    if (intersect)
                    {
                        if (IntersectVector != null)
                        {
                            if (!AlreadyInList(IntersectVector, Pt))
                                // memasukkan titik potong dalam vector hasil
                                IntersectVector.Add(Pt);
                        }
                        isIntersect = true;
                        if (IntersectVector == null)
                            break;
                    }
                }
                if (IntersectVector == null && isIntersect)
                    break;
            }
            return isIntersect;
        }

        /// <summary>
        /// Twice the signed area of triangle a-b-c, positive when the points turn counterclockwise
        /// with y pointing up.
        /// </summary>
        private static double Area2(PointReal a, PointReal b, PointReal c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
        }

        private static void Centroid3(PointReal p1, PointReal p2, PointReal p3, out PointReal c)
        {
            // Gives the sum of the three points, not their average; FindCG divides by 3 at the
            // end.
            c = new PointReal(p1.X + p2.X + p3.X, p1.Y + p2.Y + p3.Y);
        } // centroid3

        /// <summary>
        /// Adds the vertex average onto cg, so cg must start at (0,0); an empty vector leaves it
        /// unchanged.
        /// </summary>
        private static void NormalCentroid(Vector v, ref PointReal cg)
        {
            int N = v.Count;
            if (N == 0)
                return;
            for (int i = 0; i < N; i++)
            {
                cg.X += v[i].X;
                cg.Y += v[i].Y;
            }
            cg.X /= N;
            cg.Y /= N;
        } // normalcentroid

        /// <summary>
        /// Finds the centroid of composite object
        /// </summary>
        public static void FindCG(Vector Vector, out PointReal CG, bool ComputeCG)
        {
            PointReal subCG;
            double subArea;
            double area = 0;

            // With ComputeCG and at least three points, triangles are fanned from Vector[0] and
            // each triangle's centroid is weighted by its signed area. Otherwise, or when the
            // total area is 0, the result is the plain vertex average.
            CG = new PointReal(0, 0);

            if (!ComputeCG || Vector.Count < 3)
            {
                NormalCentroid(Vector, ref CG);
                return;
            }

            int numPts;
            // A repeated closing point is left out of the fan, which drops the degenerate last
            // triangle it would form.
            if (Vector[0] == Vector[Vector.Count - 1]) // first point is same last point 
                numPts = Vector.Count - 3;
            else
                numPts = Vector.Count - 2;

            // find weigted average of centroids of triangles
            for (int i = 1; i <= numPts; i++)
            {
                Centroid3(Vector[0], Vector[i], Vector[i + 1], out subCG);
                subArea = Area2(Vector[0], Vector[i], Vector[i + 1]);
                CG.X += subArea * subCG.X;
                CG.Y += subArea * subCG.Y;
                area += subArea;
            }

            // take weighted average of centroids
            if (area != 0)
            {
                // Square (0,0),(2,0),(2,2),(0,2): two triangles of doubled area 4, with point sums
                // (4,2) and (2,4), give CG ((16 + 8) / 24, (8 + 16) / 24) = (1,1).
                CG.X /= (3 * area);
                CG.Y /= (3 * area);
            }
            else
                NormalCentroid(Vector, ref CG);
        }

        /// <summary>
        /// Tests whether a point lies on a segment (defined by two endpoints)
        /// </summary>
        public static bool PointIsOnSegment2D(PointReal C, PointReal A, PointReal B, out double Dist)
        {
            // Returns whether C projects onto A-B, that is 0 ≤ r ≤ 1; a zero-length segment gives
            // false with Dist 0. Dist is |cross| / L², the perpendicular distance divided by L: C
            // (1,1) on A (0,0)-B (2,0) gives r 0.5 and Dist 2 / 4 = 0.5.
            double r;
            double L = Dist2D(A, B);
            Dist = 0;
            if (L == 0) return false;

            r = ((C.X - A.X) * (B.X - A.X) + (C.Y - A.Y) * (B.Y - A.Y)) / (L * L);
            Dist = System.Math.Abs(((A.Y - C.Y) * (B.X - A.X) - (A.X - C.X) * (B.Y - A.Y)) / (L * L));

            return r >= 0 && r <= 1;
        }

        /// <summary>
        /// Raises bounds axis by axis so that they cover pt; MinBound below lowers them the same
        /// way.
        /// </summary>
        public static void MaxBound(ref PointReal bounds, PointReal pt)
        {
            if (pt.X > bounds.X)
                bounds.X = pt.X;
            if (pt.Y > bounds.Y)
                bounds.Y = pt.Y;
        }

        public static void MinBound(ref PointReal bounds, PointReal pt)
        {
            if (pt.X < bounds.X)
                bounds.X = pt.X;
            if (pt.Y < bounds.Y)
                bounds.Y = pt.Y;
        }

        /// <summary>
        /// Clamps each edge of area into clipArea without checking for overlap, so a box wholly
        /// outside comes back with min above max on that axis: area (20,0)-(30,5) against
        /// (0,0)-(10,10) gives an x range from 20 to 10.
        /// </summary>
        public static RectReal ClipBoxToArea(RectReal area, RectReal clipArea)
        {
            if (area.IsFullInsideRect(clipArea))
                return area;

            RectReal clippedArea = area;
            if (clippedArea.Emin.X < clipArea.Emin.X)
                clippedArea.Emin.X = clipArea.Emin.X;
            if (clippedArea.Emax.X > clipArea.Emax.X)
                clippedArea.Emax.X = clipArea.Emax.X;
            if (clippedArea.Emin.Y < clipArea.Emin.Y)
                clippedArea.Emin.Y = clipArea.Emin.Y;
            if (clippedArea.Emax.Y > clipArea.Emax.Y)
                clippedArea.Emax.Y = clipArea.Emax.Y;

            return clippedArea;
        }

        private static PointReal Sub2D(PointReal A, PointReal B)
        {
            return new PointReal(A.X - B.X, A.Y - B.Y);
        }

        private static double Len2D(PointReal A)
        {
            return Math.Sqrt(A.X * A.X + A.Y * A.Y);
        }

        /// <summary>
        /// Returns the parameter t of the point on the line P + tV nearest X, that is (X - P)·V /
        /// |V|², rearranged to divide by whichever of V.Y or V.X is nonzero. P (0,0), V (2,0) and X
        /// (1,5) give t = 0.5; callers pass a nonzero V.
        /// </summary>
        private static double NearestLinePoint2D(PointReal P, PointReal V, PointReal X)
        {
            double d;

            if (V.Y == 0.0)
            {
                d = V.X + V.Y * V.Y / V.X;
                return (X.X - P.X - V.Y / V.X * (P.Y - X.Y)) / d;
            }
            else
            {
                d = V.Y + V.X * V.X / V.Y;
                return (X.Y - P.Y - V.X / V.Y * (P.X - X.X)) / d;
            }
        }

        public static void GetMinimumDistance2D(Vector Poly1, Vector Poly2, out double Distance, out PointReal Min1, out PointReal Min2)
        {
            // Projects each vertex of one polyline onto each segment of the other, clamped to the
            // segment, and then does the same with the roles swapped. Min1 is always the vertex
            // and Min2 the nearest point on the other polyline's segment. Zero-length segments are
            // skipped; with no usable segment, Distance stays MAXCOORD and both points stay Empty.
            int N1 = Poly1.Count, N2 = Poly2.Count;
            double t, cur;
            int I, J;
            PointReal p1, p2, V, P;
            Min1 = PointReal.Empty;
            Min2 = PointReal.Empty;
            Distance = MAXCOORD;
            I = 0;
            while (I < N1 - 1)
            {
                p1 = Poly1[I];
                p2 = Poly1[I + 1];
                V = Sub2D(p2, p1);

                if (V.X != 0.0 || V.Y != 0.0)
                {
                    J = 0;
                    while (J < N2)
                    {
                        t = NearestLinePoint2D(p1, V, Poly2[J]);
                        // A t at or beyond 0 or 1 clamps to the segment's end, so the nearest
                        // point never leaves the segment.
                        if (t <= 0)
                            P = p1;
                        else if (t >= 1.0)
                            P = p2;
                        else
                        {
                            P = new PointReal(p1.X + t * V.X, p1.Y + t * V.Y);
                        }

                        cur = Len2D(Sub2D(Poly2[J], P));
                        if (cur < Distance)
                        {
                            Distance = cur;
                            Min1 = Poly2[J];
                            Min2 = P;
                        }
                        J++;
                    }
                }
                I++;
            }
            J = 0;
            while (J < N2 - 1)
            {
                p1 = Poly2[J];
                p2 = Poly2[J + 1];
                V = Sub2D(p2, p1);
                if (V.X != 0.0 || V.Y != 0.0)
                {
                    I = 0;
                    while (I < N1)
                    {
                        t = NearestLinePoint2D(p1, V, Poly1[I]);
                        if (t <= 0)
                            P = p1;
                        else if (t >= 1.0)
                            P = p2;
                        else
                        {
                            P = new PointReal(p1.X + t * V.X, p1.Y + t * V.Y);
                        }

                        cur = Len2D(Sub2D(Poly1[I], P));
                        if (cur < Distance)
                        {
                            Distance = cur;
                            Min1 = Poly1[I];
                            Min2 = P;
                        }
                        I++;
                    }
                }
                J++;
            }
        }

        /// <summary>
        /// Foot of the perpendicular from C to the infinite line AB, not clamped to the segment: C
        /// (1,3) on (0,0)-(4,0) gives r 0.25 and (1,0). A zero-length AB returns A.
        /// </summary>
        public static PointReal Perpend(PointReal C, PointReal A, PointReal B)
        {
            double r;
            double L = Dist2D(A, B);
            if (L == 0) return A;

            r = ((C.X - A.X) * (B.X - A.X) + (C.Y - A.Y) * (B.Y - A.Y)) / (L * L);
            return new PointReal(A.X + r * (B.X - A.X), A.Y + r * (B.Y - A.Y));
        }

        /// <summary>
        /// Reports an error message through the general error handler
        /// </summary>
        public static void GisError(string errStr)
        {
            // Wraps the text in an Exception and passes false as OnGeneralError's second argument,
            // the same call that BoxFilling2D makes.
            Exception E = new Exception(errStr);
            Preferences.OnGeneralError(E, false);
        }

        /// <summary>
        /// Calculate a bezier curve
        /// </summary>
        public static void Bezier(Vector V, PointReal p0, PointReal p1, PointReal p2, PointReal p3)
        {
            // Appends a cubic Bézier in power form, a·t³ + b·t² + c·t + p0, at SegmentCurvePoints
            // + 1 evenly spaced values of t, with p0 and p3 added exactly. A setting of 4 gives t
            // = 0, 0.25, 0.5, 0.75 and 1; a setting of 0 or 1 adds only p0 and p3.
            PointReal ax, bx;
            PointReal cx = new PointReal(3 * (p1.X - p0.X), 3 * (p1.Y - p0.Y));
            bx = new PointReal(3 * (p2.X - p1.X) - cx.X, 3 * (p2.Y - p1.Y) - cx.Y);
            ax = new PointReal(p3.X - p0.X - cx.X - bx.X, p3.Y - p0.Y - cx.Y - bx.Y);

            // Room for all the new points is reserved before adding, so the list grows at most
            // once.
            if (V.Capacity < V.Count + Preferences.SegmentCurvePoints + 2)
                V.Capacity = V.Count + Preferences.SegmentCurvePoints + 2;

            // add point p0
            V.Add(p0);

            for (int j = 1; j < Preferences.SegmentCurvePoints; j++)
            {
                //  t number between 0 and 1
                double t = (double)j / (double)Preferences.SegmentCurvePoints;
                V.Add(ax.X * (t * t * t) + bx.X * (t * t) + cx.X * t + p0.X, ax.Y * (t * t * t) + bx.Y * (t * t) + cx.Y * t + p0.Y);
            }

            // add last point
            V.Add(p3);
        }

        public static List<Vector> GetListOfVectors(Vector vector)
        {
            // Splits a multi-part vector into one Vector per part, copying each part from its
            // offset up to the next offset or the end. Count 9 with Parts [0, 5] gives parts 0-4
            // and 5-8. A vector with fewer than two parts is put into the list itself, not copied.
            int k;
            int l = 0;
            int i, j;
            Vector vec;
            List<Vector> vecs = new List<Vector>();
            if (vector.Parts.Count < 2)
                vecs.Add(vector);
            else
            {
                i = vector.Parts[0];
                j = vector.Parts[1] - 1;
                while (true)
                {
                    vec = new Vector((j - i) + 1);
                    for (k = i; k <= j; k++)
                        vec.Add(vector[k]);
                    vecs.Add(vec);

                    if (l >= vector.Parts.Count - 1)
                        break;

                    l++;
                    i = vector.Parts[l];
                    j = l < vector.Parts.Count - 1 ? vector.Parts[l + 1] - 1 : vector.Count - 1;
                }
            }
            return vecs;
        }

        public static List<Vector> GetListOfVectors(BaseShape shape)
        {
            // Points is split only when it is multi-part and the same object as DrawPoints; in all
            // other cases DrawPoints is split.
            if (shape.Points.Parts.Count < 2 || shape.Points != shape.DrawPoints)
                return GetListOfVectors(shape.DrawPoints);
            else
                return GetListOfVectors(shape.Points);
        }

        public static void NormalizePolygon(BaseShape shape)
        {
            // Closes each ring of a polygon in place by adding its first point after its last when
            // the two are 1e-6 or more apart; other shape types are left alone.
            if (!(shape is PolygonShape)) 
                return;
            // polygon
            if (shape.Points.Parts.Count < 2)
            {
                if (!FuzzEqualPoint2D(shape.Points[0], shape.Points[shape.Points.Count - 1]))
                {
                    shape.Points.Add(shape.Points[0]);
                }
            }
            else
            {
                int i = 0;
                while (true)
                {
                    int s, e;
                    bool adjusted = false;
                    s = shape.Points.Parts[i];
                    if (i < shape.Points.Parts.Count - 1)
                        e = shape.Points.Parts[i + 1] - 1;
                    else
                        e = shape.Points.Count - 1;
                    while (true)
                    {
                        if (!FuzzEqualPoint2D(shape.Points[s], shape.Points[e]))
                        {
                            // When a later ring follows, the closing point is inserted right after
                            // this ring's last point; for the final ring it is appended.
                            if (e < (shape.Points.Count - 1))
                                shape.Points.Insert(e + 1, shape.Points[s]);
                            else
                                shape.Points.Add(shape.Points[s]);
                            adjusted = true;
                            i++;
                            break;
                        }
                        i++;
                        if (!(i < shape.Points.Parts.Count))
                            break;
                        s = shape.Points.Parts[i];
                        if (i < shape.Points.Parts.Count - 1)
                            e = shape.Points.Parts[i + 1] - 1; 
                        else
                            e = shape.Points.Count - 1;
                    }
                    // After a change the outer loop starts again at the next ring, reading its
                    // offsets afresh from Parts.
                    if (!(adjusted && i < shape.Points.Parts.Count))
                        break;
                }
            }
        }

        /// <summary>
        /// Check if a point contained within a rectangle
        /// </summary>
        /// <param name="point">The point</param>
        /// <param name="box">The rectangle</param>
        /// <returns>True if point contained within rectangle</returns>
        public static bool IsPointInBox2D(PointReal point, RectReal box)
        {
            // Points on the edges count as inside, and a box with a reversed axis is read as
            // PositionCode2D reads it.
            return PositionCode2D(box, point) == Core.OutCode.center;
        }

        public static Color ReadColor(BinaryReader reader)
        {
            // A colour is one 32-bit ARGB integer, the same format WriteColor writes.
            return Color.FromArgb(reader.ReadInt32());
        }

        public static void WriteColor(Color clr, BinaryWriter writer)
        {
            writer.Write(clr.ToArgb());
        }

        public static void SaveFontStyleToXml(XmlWriter writer,string localName, System.Drawing.FontStyle fontStyle)
        {
            // Writes an element named localName with child elements Bold, Italic, Underline and
            // Strikeout, each holding XmlConvert's true or false text.
            writer.WriteStartElement(localName);
            bool bold = (fontStyle & System.Drawing.FontStyle.Bold) != 0;
            bool italic = (fontStyle & System.Drawing.FontStyle.Italic) != 0;
            bool underline = (fontStyle & System.Drawing.FontStyle.Underline) != 0 ;
            bool strikeOut = (fontStyle & System.Drawing.FontStyle.Strikeout) != 0;
            writer.WriteElementString("Bold", XmlConvert.ToString(bold));
            writer.WriteElementString("Italic", XmlConvert.ToString(italic));
            writer.WriteElementString("Underline", XmlConvert.ToString(underline));
            writer.WriteElementString("Strikeout", XmlConvert.ToString(strikeOut));
            writer.WriteEndElement();
        }

        public static System.Drawing.FontStyle LoadFontStyleFromXml(XmlReader reader, string localName)
        {
            bool bold = false, italic = false, underline = false, strikeOut = false;
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.EndElement) && (0 == string.Compare(localName, reader.LocalName, true)))
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Element names match case-insensitively, and bool.Parse accepts true or false
                    // in any case but throws on other text.
                    if (0 == string.Compare(reader.LocalName, "Bold", true))
                        bold = bool.Parse(reader.ReadString());
                    else if (0 == string.Compare(reader.LocalName, "Italic", true))
                        italic = bool.Parse(reader.ReadString());
                    else if (0 == string.Compare(reader.LocalName, "Underline", true))
                        underline = bool.Parse(reader.ReadString());
                    else if (0 == string.Compare(reader.LocalName, "Strikeout", true))
                        strikeOut = bool.Parse(reader.ReadString());
                    break;
                }
            }
            // Flags that were not read stay false, so missing children give Regular.
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            if (bold) fontStyle |= System.Drawing.FontStyle.Bold;
            if (italic) fontStyle |= System.Drawing.FontStyle.Italic;
            if (underline) fontStyle |= System.Drawing.FontStyle.Underline;
            if (strikeOut) fontStyle |= System.Drawing.FontStyle.Strikeout;
            return fontStyle;
        }
            /// <summary>ClipLine2D on coordinates: the line (x0, y0)-(x1, y1) is clipped in place.</summary>
        public static ClipCodes ClipLine2D(RectReal clip, ref double x0, ref double y0, ref double x1, ref double y1)
        {
            PointReal p0 = new PointReal(x0, y0), p1 = new PointReal(x1, y1);
            ClipCodes c = ClipLine2D(clip, ref p0, ref p1);
            x0 = p0.X; y0 = p0.Y; x1 = p1.X; y1 = p1.Y;
            return c;
        }

        public static ClipCodes ClipLineLeftRight2D(RectReal clip, ref double x0, ref double y0, ref double x1, ref double y1)
        {
            PointReal p0 = new PointReal(x0, y0), p1 = new PointReal(x1, y1);
            // The four coordinates are written back even when the result is NotVisible.
            ClipCodes c = ClipLineLeftRight2D(clip, ref p0, ref p1);
            x0 = p0.X; y0 = p0.Y; x1 = p1.X; y1 = p1.Y;
            return c;
        }

        public static ClipCodes ClipLineUpBottom2D(RectReal clip, ref double x0, ref double y0, ref double x1, ref double y1)
        {
            PointReal p0 = new PointReal(x0, y0), p1 = new PointReal(x1, y1);
            // The four coordinates are written back even when the result is NotVisible.
            ClipCodes c = ClipLineUpBottom2D(clip, ref p0, ref p1);
            x0 = p0.X; y0 = p0.Y; x1 = p1.X; y1 = p1.Y;
            return c;
        }

        /// <summary>
        /// Add slash to path if needed
        /// </summary>
        public static string AddSlash(string path)
        {
            string res = path;
            // Null or empty input is returned unchanged. Only the platform's
            // DirectorySeparatorChar is checked, so a path that ends in the alternate separator
            // gets one more separator added.
            if (!string.IsNullOrEmpty(res) && res[res.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                res += System.IO.Path.DirectorySeparatorChar;
            }
            return res;

        }

        /// <summary>
        /// Remove slash from path if needed
        /// </summary>
        public static string RemoveSlash(string path)
        {
            // Removes at most one trailing separator; null and empty paths are returned as given.
            int len = !string.IsNullOrEmpty(path) ? path.Length : 0;
            return len > 0 && path[len - 1] == System.IO.Path.DirectorySeparatorChar ? path.Remove(len - 1, 1) : path;
        }
    }
}
