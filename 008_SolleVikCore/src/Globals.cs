/*
 * Holds the mapping core's shared constants, default extents and singletons, and a library of
 * static 2D geometry helpers that work on PointReal, RectReal and Vector. The static constructor
 * runs on first use of the class: it registers the built-in shape types into a TypeID-to-Type
 * dictionary, which CreateShape and GetShapeType later read, and it fills the ProjectionUnits
 * table. The geometry helpers build on each other: ClipPt drives line clipping, and line clipping
 * drives polyline and polygon clipping. LineRel feeds VectIntersect, which CreateBufferFromShape
 * and CreateOffsetFromShape use, together with CalculateAnchorPoints, to find mitred corners. The
 * remaining helpers convert angles to and from degree-minute-second text and read or write colors,
 * string formats and font styles in binary or XML streams.
 */
using System;
using System.Collections.Generic;
using SolleVik.Core.Expressions;
using System.IO;
using System.Text;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Reflection;
using SolleVik.Core;
using SolleVik.StringManager;

namespace SolleVik.Core
{
    #region Globals

    /// <summary>
    /// Mapping Toolkit Globals
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// 180 / PI
        /// </summary>
        public const double RadToDeg = 360 / (Math.PI * 2);

        /// <summary>
        /// PI / 180
        /// </summary>
        public const double DegToRad = (Math.PI * 2) / 360;

        /// <summary>
        /// Current version of shape files
        /// </summary>
        public const byte CURRENT_SHAPE_VERSION = 30;

        /// <summary>
        /// Const for picked None
        /// </summary>
        public const short PICKED_NONE = -3;

        /// <summary>
        /// Const for picked Interior
        /// </summary>
        public const short PICKED_INTERIOR = -2;

        /// <summary>
        /// Const for picked Segment
        /// </summary>
        public const short PICKED_SEGMENT = -1;

        /// <summary>
        /// Interior Aps Factor
        /// </summary>
        public const double ACCUDRAW_INTERIOR_FACTOR = 0.2;

        /// <summary>
        /// Represents 2 * PI
        /// </summary>
        public const double TwoPi = (System.Math.PI * 2);

        //
        // Min and Max coordinate double values
        //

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
        /// String for BrimeNia internal binary format clipboard. 
        /// </summary>
        public const string BRIMENIA_CLIPBOARD_FORMAT_BIN = "XG_CLIPBD_FORMAT_BIN";

        /// <summary>
        /// String for BrimeNia internal XML format clipboard.
        /// </summary>
        public const string BRIMENIA_CLIPBOARD_FORMAT_XML = "XG_CLIPBD_FORMAT_XML";

        //
        //  Poly Reduction Parameters
        //

        /// <summary>
        /// Represents a <see cref="PolyReductionParams"/> object
        /// </summary>
        public static PolyReductionParams PolyReductionParams = new PolyReductionParams();

        /// <summary>
        /// Locker object for multi-thread compile layer
        /// </summary>
        public static object locker = new object();

        /// <summary>
        /// True if text are outline
        /// </summary>
        public static bool IsOutlineText = false;

        /// <summary>
        /// Color for outline text
        /// </summary>
        public static Color OutlineTextColor = Color.Transparent;

        /// <summary>
        /// Width of pen for outline text
        /// </summary>
        public static float OutlineTextPenWidth = 1;

        /// <summary>
        /// Represents a <see cref="RectReal"/> with value (0,0)-(0,0)
        /// </summary>
        public static readonly RectReal NULL_EXTENSION = new RectReal(0, 0, 0, 0);

        /// <summary>
        /// Represents a <see cref="RectReal"/> with invalid values
        /// </summary>
        public static readonly RectReal INVALID_EXTENSION = new RectReal(MAXCOORD, MAXCOORD, MINCOORD, MINCOORD);

        /// <summary>
        /// Represents a <see cref="RectReal"/> with value (0,0)-(100,100)
        /// </summary>
        public static readonly RectReal DEFAULT_EXTENSION = new RectReal(0, 0, 100, 100);

        /// <summary>
        /// Represents a <see cref="PointReal"/> with invalid values
        /// </summary>
        public static readonly PointReal INVALID_POINT = new PointReal(MINCOORD, MINCOORD);

        /// <summary>
        /// Represents a <see cref="PointReal"/> with value (0,0)
        /// </summary>
        public static readonly PointReal NULL_POINT = new PointReal(0, 0);

        /// <summary>
        /// Represents the <see cref="Preferences"/> object
        /// </summary>
        public static readonly Preferences Preferences = new Preferences();

        /// <summary>
        /// Represents the <see cref="Symbols"/> object
        /// </summary>
        public static readonly Symbols Symbols = new Symbols();

        /// <summary>
        /// Represents license error
        /// </summary>
        public static string LicenseError = null;

        /// <summary>
        /// Represents license error show count
        /// </summary>
        public static int LicenseErrorShowCount = 0;

        /// <summary>
        /// Save Image to Stream in Jpeg format
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="img">Image</param>
        /// <param name="jpegQuality">jpeg quality: 0 (low) - 100(High)</param>
        public static void SaveJpeg(Stream stream, Image img, byte jpegQuality) 
        {
            // jpegQuality is a byte, so it can never be below zero; only values above 100 reach
            // the throw.
            if (jpegQuality < 0 || jpegQuality > 100)
                throw new ArgumentOutOfRangeException("quality must be between 0 and 100.");
            // Encoder parameter for image quality
            EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)jpegQuality);
            // Jpeg image codec
            ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
            // The parameter set carries only the quality entry, so every other setting stays at
            // the encoder's default; it is passed to Image.Save together with the codec found by
            // MIME type.
            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;
            img.Save(stream, jpegCodec, encoderParams);
        }
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            // Scans the GDI+ encoders installed on the machine and returns the first one whose
            // MimeType string matches exactly, or null when none does.
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

            for (int j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        #region Projection Units

        /// <summary>
        /// Represents all units of measurement for projection
        /// </summary>
        public static readonly ProjectionUnits[] ProjectionUnits;


        #endregion

        #region Temp Shape

        /// <summary>
        /// Global TempShape used by shape editor.
        /// </summary>
        public static Shape GlobalTempShape = null;

        #endregion

        #region Jpeg2000 Reader Type

        /// <summary>
        /// We instantiate and check this by reflection, so there is no hard dependency on the assembly that contains it.
        /// </summary>
        public static Type Jpeg2000ReaderType = null;

        #endregion

        #region Shape Register Factory

        /// <summary>
        /// Registered shapes list
        /// </summary>
        public static Dictionary<int, Type> RegisteredShapes = new Dictionary<int, Type>();

        /// <summary>
        /// Register shape type
        /// </summary>
        public static void RegisterShape(Type type)
        {
            // A throwaway instance is created only to read its TypeID, so the type needs a public
            // parameterless constructor. A type that does not derive from Shape gives null and is
            // skipped without error. Dictionary.Add throws if the TypeID is already present, so
            // registering a type twice, or two types that share an ID, fails.
            Shape t = Activator.CreateInstance(type) as Shape;
            if (t == null) 
                return;
            RegisteredShapes.Add(t.TypeID, type);
        } 

        /// <summary>
        /// Register shape type
        /// </summary>
        public static void RegisterShape(Shape shape)
        {
            // Keyed by the instance's TypeID and stored under its runtime type; as with the Type
            // overload, a duplicate TypeID makes Add throw.
            RegisteredShapes.Add(shape.TypeID, shape.GetType());
        }

        /// <summary>
        /// Get shape type from typeID
        /// </summary>
        public static Type GetShapeType(int typeID)
        {
            Type t;
            // Gives null for an ID that was never registered, instead of throwing.
            return RegisteredShapes.TryGetValue(typeID, out t) == true ? t : null;
        }

        /// <summary>
        /// Get TypeID from type
        /// </summary>
        public static int GetTypeID(Type type)
        {
            // Reverse lookup by a linear scan of the registry. Only an exact type match counts, so
            // a subclass of a registered type is not found. The result is -1 when nothing matches.
            var iter = RegisteredShapes.GetEnumerator();
            int typeID = -1;
            while (iter.MoveNext())
            {
                if (iter.Current.Value.Equals(type))
                    return iter.Current.Key;
            }
            return typeID;
        }

        /// <summary>
        /// Register basic shapes by type
        /// </summary>
        public static void RegisterBasicShapes()
        {
            // Runs from the static constructor, so each of these fifteen types must have a
            // parameterless constructor and a distinct TypeID; otherwise the exception surfaces as
            // a type initialization failure on the first touch of Globals.
            Type[] shapeTypes = { typeof(PointShape), typeof(MarkerShape), typeof(PolylineShape), typeof(PolygonShape), typeof(RectangleShape)
                , typeof(ArcShape), typeof(EllipseShape), typeof(ImageShape), typeof(SplineShape), typeof(TableShape)
                , typeof(GroupShape), typeof(TextShape), typeof(TextExShape), typeof(BlockShape), typeof(MapShape)};

            foreach (Type type in shapeTypes) RegisterShape(type);
        }

        /// <summary>
        /// Create shape from typeID. 
        /// </summary>
        public static Shape CreateShape(int typeID, int numPoints)
        {
            Type t;
            // numPoints is raised to at least 1, so the int constructor is used whenever the type
            // has one. For example, CreateShape(id, 0) ends up calling the type's constructor with
            // 1.
            return RegisteredShapes.TryGetValue(typeID, out t) == true ? CreateShape(t, Math.Max(1, numPoints)) : null;
        }

        /// <summary>
        /// Create shape from type. 
        /// </summary>
        public static Shape CreateShape(Type type, int numPoints)
        {
            if (type == null) return null;
            // Looks for a public instance constructor that takes exactly one int. When there is
            // none, or when numPoints is zero or negative, the parameterless constructor is used
            // through Activator. The final cast throws if the type is not a Shape.
            ConstructorInfo constInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(int) }, new ParameterModifier[0]);
            object obj = (constInfo != null && numPoints > 0) ? constInfo.Invoke(new object[] { numPoints }) : Activator.CreateInstance(type);
            return (Shape)obj;
        }

        /// <summary>
        /// Create shape with number of points
        /// </summary>
        public static T CreateShape<T>(int numPoints) where T : Shape
        {
            // Same selection rule as the Type overload, but with the type fixed by T, so no cast
            // failure is possible.
            ConstructorInfo constInfo = typeof(T).GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(int) }, new ParameterModifier[0]);
            object obj = (constInfo != null && numPoints > 0) ? constInfo.Invoke(new object[] { numPoints }) : Activator.CreateInstance(typeof(T));
            return (T)obj; 
        }
        #endregion

        #region Shape Buffer Creation

        /// <summary>
        /// Computes the six corner points used for buffers and offsets of one segment. ap1s and
        /// ap2s are the segment's endpoints pushed Distance outward along the line. The _cw and
        /// _ccw points are ap1s turned a quarter turn each way about LineFrom, and ap2s turned each
        /// way about LineTo, so they lie Distance off either side of the segment. Example: from
        /// (0,0) to (10,0) with Distance 2 gives ap1s (-2,0) and ap2s (12,0). The side points are
        /// (0,2) and (0,-2) at the start, and (10,2) and (10,-2) at the end.
        /// </summary>
        private static void CalculateAnchorPoints(PointReal LineFrom, PointReal LineTo, double Distance,
          ref PointReal ap1s, ref PointReal ap2s, ref PointReal ap1s_cw, ref PointReal ap1s_ccw, ref  PointReal ap2s_cw,
          ref PointReal ap2s_ccw)
        {
            // m is the segment midpoint, and d is half the segment length.
            PointReal m = new PointReal((LineFrom.X + LineTo.X) / 2.0, (LineFrom.Y + LineTo.Y) / 2.0);
            double d = Dist2D(m, LineFrom);
            // A zero-length segment would make the next division by zero; substituting Distance
            // keeps the scale finite (it becomes 2), and all points then stay on the single input
            // point.
            if (d == 0) d = Distance;
            // Scaling about the midpoint by 1 + Distance/d moves each endpoint to d·scale = d +
            // Distance from m, that is exactly Distance beyond its original position. In the
            // example, d = 5 and scale = 1.4, so 0 goes to 5 − 5·1.4 = −2.
            double scale = 1 + Distance / d;
            MatrixReal mat = MatrixReal.Scale2D(scale, scale, m);
            ap1s = MatrixReal.TransformPoint2D(LineFrom, mat);
            ap2s = MatrixReal.TransformPoint2D(LineTo, mat);
            // The rotation centre is the original endpoint, not the midpoint. ap1s is Distance
            // from LineFrom along the line, so a quarter turn places it Distance away
            // perpendicular to the segment at LineFrom.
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
        /// Builds a polygon that surrounds a shape. A point or marker gets a circle of diameter
        /// width. Line-like shapes get a band reaching width on each side of every segment
        /// (CalculateAnchorPoints is called with width as the distance). The band has rounded caps
        /// when Preferences.RoundedBuffers is set, and mitred square-ended quads otherwise; the
        /// pieces are merged with ClipPolygon union. Any other shape type, a single-point line or a
        /// multi-part line yields an empty three-point PolygonShape.
        /// </summary>
        public static Shape CreateBufferFromShape(Shape shape, int curvePoints, double width)
        {
            Shape buffer = null;
            if (shape is PointShape || shape is MarkerShape)
            {
                // Only the first point is used; the ellipse's bounding box is a width × width
                // square centred on it.
                PointReal pt = shape.Points[0];
                buffer = new EllipseShape(new PointReal(pt.X - width / 2, pt.Y - width / 2),
                    new PointReal(pt.X + width / 2, pt.Y + width / 2));
                buffer.UpdateBounds();
            }
            else if (shape is PolylineShape || shape is PolygonShape || shape is SplineShape || shape is RectangleShape || shape is ArcShape || shape is EllipseShape)
            {
                // DrawPoints is used rather than Points, so curved shapes are buffered along their
                // rendered outline. The early return skips the style copy at the end.
                if (shape.DrawPoints.Count < 2 || shape.DrawPoints.Parts.Count > 1)
                    return new PolygonShape(3);
                Shape tempBuffer = null;
                Vector vec = new Vector(shape.DrawPoints.Count);
                vec.CopyFrom(shape.DrawPoints);
                // Only open shapes lose repeated points; a closed ring keeps its closing point
                // equal to the first.
                if (!shape.IsClosed()) vec.RemoveDuplicates();

                List<Shape> currentPaths = new List<Shape>();
                List<Shape> resultPaths = new List<Shape>();
                List<Shape> finalPaths = new List<Shape>();
                Vector vect1 = new Vector(2);
                Vector vectt = new Vector(2);
                Vector vectt_cw = new Vector(2);
                PointReal[] pt1 = new PointReal[3];
                PointReal[] pt2 = new PointReal[3];
                PointReal[] pt1_cw = new PointReal[3];
                PointReal[] pt1_ccw = new PointReal[3];
                PointReal[] pt2_cw = new PointReal[3];
                PointReal[] pt2_ccw = new PointReal[3];
                PointReal prevant1, prevant2;
                PointReal pt11, pt22, pt11_ccw, pt22_cw, pt_1, pt_2, pt_3, pt_4;
                // These carry state across iterations. pt22 and pt22_cw hold the end corners of
                // the previous quad, which become the start corners of the next one. prevant1 and
                // prevant2 keep a closed ring's starting miter so that the last segment can end on
                // it.
                pt11 = pt22 = pt11_ccw = pt22_cw = prevant1 = prevant2 = pt_1 = pt_2 = pt_3 = pt_4 = PointReal.Empty;
                for (int j = 0; j < vec.Count - 1; j++)
                {
                    pt_1 = vec[j];
                    pt_2 = vec[j + 1];
                    // if both the points are same then ignore it and draw the rectangle with reset of the points.
                    if (Dist2D(pt_1, pt_2) <= TOL_EPSILON)
                        continue;
                    // Index 1 of each array receives the current segment's anchors; index 2 is
                    // filled with the neighbouring segment's anchors when a join is computed.
                    CalculateAnchorPoints(pt_1, pt_2, width, ref pt1[1], ref pt2[1], ref pt1_cw[1], ref pt1_ccw[1], ref pt2_cw[1], ref pt2_ccw[1]);
                    if (Preferences.RoundedBuffers)
                    {
                        // Each cap is a three-point arc from the ccw corner through the extended
                        // endpoint to the cw corner, a half-disc around that end. curvePoints
                        // controls how finely the arc is sampled.
                        tempBuffer = new ArcShape(pt1_ccw[1], pt1[1], pt1_cw[1]);
                        ((ArcShape)tempBuffer).NumPointsInCurve = curvePoints;
                        tempBuffer.UpdateBounds();
                        Shape tempBuffer2 = new ArcShape(pt2_ccw[1], pt2[1], pt2_cw[1]);
                        ((ArcShape)tempBuffer2).NumPointsInCurve = curvePoints;
                        tempBuffer2.UpdateBounds();
                        PointReal[] pts = new PointReal[1];
                        pts[0] = PointReal.Empty;
                        // The polygon is created from one placeholder point and cleared at once.
                        // Then it receives the start cap, the end's ccw corner, the end cap and
                        // the start's ccw corner, which makes a capsule around the segment.
                        buffer = new PolygonShape(pts);
                        buffer.Points.Clear();
                        for (int i = 0; i < tempBuffer.DrawPoints.Count; i++)
                            buffer.Points.Add(tempBuffer.DrawPoints[i]);
                        buffer.Points.Add(pt2_ccw[1]);
                        for (int i = 0; i < tempBuffer2.DrawPoints.Count; i++)
                            buffer.Points.Add(tempBuffer2.DrawPoints[i]);
                        buffer.Points.Add(pt1_ccw[1]);
                        // The first capsule becomes the running union, or the whole answer if the
                        // line has a single segment. Each later capsule is merged into that union.
                        if (j == 0)
                        {
                            if (vec.Count == 2)
                                finalPaths.Add(buffer);
                            else
                                currentPaths.Add(buffer);
                        }
                        else
                        {
                            resultPaths = new List<Shape>();
                            resultPaths.Add(buffer);
                            // Merges everything accumulated so far with the new capsule, and
                            // writes the pieces into finalPaths.
                            ClipPolygon.PolygonClip(PolygonClipOperation.Union, currentPaths, resultPaths, finalPaths);
                            // Before the last segment the union result is moved back into
                            // currentPaths, and finalPaths is emptied for the next merge. After
                            // the last segment finalPaths keeps the answer that is copied out
                            // below.
                            if (j < (vec.Count - 2))
                            {
                                currentPaths = new List<Shape>();
                                for (int i = 0; i < finalPaths.Count; i++)
                                    currentPaths.Add(finalPaths[i]);
                                finalPaths.Clear();
                            }
                        }
                    }
                    else
                    {
                        // A single square-ended segment needs no union, so its quad is returned
                        // directly, without the pen and brush copy done at the end.
                        if (vec.Count == 2)
                        {
                            PointReal[] quad = new PointReal[5];
                            quad[0] = pt1_ccw[1];
                            quad[1] = pt1_cw[1];
                            quad[2] = pt2_ccw[1];
                            quad[3] = pt2_cw[1];
                            quad[4] = pt1_ccw[1];
                            return new PolygonShape(quad);
                        }
                        if (j == 0)
                        {
                            // Closure is judged on shape.Points, not the de-duplicated vec, and
                            // the closing segment is taken from shape.Points' last two points. The
                            // first quad then starts on the miter between that closing segment and
                            // the first segment.
                            if (FuzzEqualPoint2D(shape.Points[0], shape.Points[shape.Points.Count - 1]))
                            {
                                pt_3 = shape.Points[shape.Points.Count - 2];
                                pt_4 = shape.Points[shape.Points.Count - 1];
                                CalculateAnchorPoints(pt_3, pt_4, width, ref pt1[2], ref pt2[2], ref pt1_cw[2],
          ref pt1_ccw[2], ref pt2_cw[2], ref pt2_ccw[2]);
                                // Equal angles mean the two offset lines are parallel (collinear
                                // segments), so no intersection exists and the neighbouring
                                // segment's own start corner is used. Otherwise VectIntersect,
                                // with StrictlyBetween false, reports the crossing of the two
                                // extended offset lines, which is the miter corner on this side.
                                if (Math.Abs(Angle2D(pt1_cw[1], pt2_ccw[1]) - Angle2D(pt1_cw[2], pt2_ccw[2])) < TOL_EPSILON)
                                    prevant1 = pt1_cw[2];
                                else
                                {
                                    vectt.Clear();
                                    vect1.Clear();
                                    vectt_cw.Clear();
                                    vect1.AddPoints(pt1_cw[1], pt2_ccw[1]);
                                    vectt_cw.AddPoints(pt1_cw[2], pt2_ccw[2]);
                                    prevant1 = VectIntersect(vect1, vectt_cw, vectt, false, false) ? vectt[0] : pt1_cw[2];
                                }


                                if (Math.Abs(Angle2D(pt1_ccw[1], pt2_cw[1]) - Angle2D(pt1_ccw[2], pt2_cw[2])) < TOL_EPSILON)
                                    prevant2 = pt1_ccw[2];
                                else
                                {
                                    vectt.Clear();
                                    vect1.Clear();
                                    vectt_cw.Clear();
                                    vect1.AddPoints(pt1_ccw[1], pt2_cw[1]);
                                    vectt_cw.AddPoints(pt1_ccw[2], pt2_cw[2]);
                                    prevant2 = VectIntersect(vect1, vectt_cw, vectt, false, false) ? vectt[0] : pt1_ccw[2];
                                }
                                // pt11 and pt11_ccw are the start corners of this segment's quad
                                // on the two sides.
                                pt11 = prevant1;
                                pt11_ccw = prevant2;
                            }
                            else
                            {
                                // An open line starts with a square end at the first endpoint's
                                // side points.
                                pt11 = pt1_cw[1];
                                pt11_ccw = pt1_ccw[1];
                            }
                        }
                        else
                        {
                            // Reusing the previous end corners makes adjacent quads share an edge,
                            // so their union has no gap or sliver at the joint.
                            pt11 = pt22;
                            pt11_ccw = pt22_cw;
                        }
                        // When another segment follows, the end corners are the miter points
                        // shared with it.
                        if (j + 2 < vec.Count)
                        {
                            pt_3 = vec[j + 2];
                            // If the following segment has zero length, the loop moves on at once.
                            // No quad is added for this step, and pt22 keeps its earlier value.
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
                                vect1.AddPoints(pt1_cw[1], pt2_ccw[1]);
                                vectt_cw.AddPoints(pt1_cw[2], pt2_ccw[2]);
                                pt22 = VectIntersect(vect1, vectt_cw, vectt, false, false) ? vectt[0] : pt1_cw[2];
                            }

                            vectt.Clear();
                            vect1.Clear();
                            vectt_cw.Clear();
                            vect1.AddPoints(pt1_ccw[1], pt2_cw[1]);
                            vectt_cw.AddPoints(pt1_ccw[2], pt2_cw[2]);
                            // The second side's corner is always taken from the intersection, with
                            // the next segment's start corner as the fallback when the lines do
                            // not cross.
                            pt22_cw = VectIntersect(vect1, vectt_cw, vectt, false, false) ? vectt[0] : pt1_ccw[2];
                        }
                        else
                        {
                            // On the last segment, a closed ring ends exactly on the miter corners
                            // computed at the start, so the band closes on itself. An open line
                            // ends square at the last endpoint's side points.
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
                        // Quad order: start and end on one side, then end and start on the other,
                        // closed by repeating the first point.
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
                // The square-ended quads are merged in one union: the last quad is one operand,
                // all the others are the second.
                if (!Preferences.RoundedBuffers && currentPaths.Count > 1)
                {
                    resultPaths.Add(currentPaths[currentPaths.Count - 1]);
                    currentPaths.RemoveAt(currentPaths.Count - 1);
                    ClipPolygon.PolygonClip(PolygonClipOperation.Union, currentPaths, resultPaths, finalPaths);
                }
                PointReal[] bpts = new PointReal[1];
                bpts[0] = PointReal.Empty;
                buffer = new PolygonShape(bpts);
                buffer.Points.Clear();
                // Paths are concatenated into one multi-part polygon. Parts gets 0 and then the
                // start offset of each later path. Example: results of 5 and 7 points give 12
                // points with Parts [0, 5]. A single result path leaves Parts untouched.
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
                // Styles are copied only on this path; buffers returned earlier keep the new
                // shape's own default styles.
                if (shape.PenStyle != null) buffer.PenStyle.CopyFrom(shape.PenStyle);
                if (shape.BrushStyle != null) buffer.BrushStyle.CopyFrom(shape.BrushStyle);
            }
            else
                buffer = new PolygonShape(3);
            return buffer;
        }
        #endregion

        #region Core Math functions

        /// <summary>
        /// Creates a new <see cref="PointReal"/> array with specified size
        /// </summary>
        /// <param name="NumPts">The size of array</param>
        /// <returns></returns>
        public static PointReal[] CreatePointsArray(int NumPts)
        {
            // Each slot is set to PointReal.Empty explicitly, rather than left at the struct's
            // default value.
            PointReal[] ga = new PointReal[NumPts];
            for (int i = 0; i < NumPts; i++)
                ga[i] = PointReal.Empty;
            return ga;
        }

        /// <summary>
        ///  Returns true if two points are the same
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        /// <returns></returns>
        public static bool EqualPoint2D(PointReal p1, PointReal p2)
        {
            // Exact floating-point comparison; FuzzEqualPoint2D is the tolerant variant.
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
            double dist = Dist2D(p1, p2);
            // Two points count as equal when their Euclidean distance is below 1e-6, a fixed
            // absolute tolerance that does not scale with the coordinates.
            return Defuzz(dist) == 0;
        }

        /// <summary>
        /// Returns true if two rects are the same
        /// </summary>
        /// <param name="r1">Rect 1</param>
        /// <param name="r2">Rect 2</param>
        /// <returns></returns>
        public static bool EqualRect2D(RectReal r1, RectReal r2)
        {
            // Compares corner by corner, so two rects covering the same area but stored with
            // swapped corners compare unequal.
            return EqualPoint2D(r1.Emin, r2.Emin) && EqualPoint2D(r1.Emax, r2.Emax);
        }

        /// <summary>
        /// Renumbers runs of equal values into consecutive indices starting at 0, in place.
        /// Example: [5,5,9,9,9,2] becomes [0,0,1,1,1,2]. A value that reappears after a different
        /// one starts a new index, so [3,4,3] becomes [0,1,2].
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
            // Values within ±1e-6 of zero become exactly 0.0; all others pass through unchanged.
            return Math.Abs(x) < 1.0E-06 ? 0.0 : x;
        }

        /// <summary>
        /// Calculates the distance of a point from a line segment
        /// </summary>
        public static bool PointLineDistance2D(PointReal p, PointReal p1, PointReal p2, ref double dist)
        {
            double d, r, l2, length, xinter, yinter, pxl1, pyl1;
            bool proj = false;

            // Returns false, leaving dist as it was, when the segment has zero length or when the
            // foot of the perpendicular falls outside the segment. Example: p = (5,3) on the
            // segment (0,0)–(10,0) gives r = 0.5 and dist = 3.
            pxl1 = p.X - p1.X;
            pyl1 = p.Y - p1.Y;
            xinter = p2.X - p1.X;
            yinter = p2.Y - p1.Y;
            length = Math.Sqrt((double)(xinter * xinter + yinter * yinter));
            if (length == 0)
                return false;

            l2 = length * length;
            // r is the position of the perpendicular's foot along p1→p2, where 0 is p1 and 1 is
            // p2, computed as dot(p−p1, p2−p1)/|p2−p1|².
            r = (pyl1 * yinter + pxl1 * xinter) / l2;
            proj = (r >= 0.0 && r <= 1.0);
            if (!proj)
                return false;

            // The cross product divided by the length is the perpendicular distance to the
            // infinite line, here known to land within the segment.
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

            // Each axis is sorted on its own; for equal values either branch gives the same
            // result. Example: corners (8,1) and (2,5) become (2,1)–(8,5).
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
        /// Reorder a screen rect so that left and top are both the smallest.
        /// </summary>
        /// <param name="R">a rectangle</param>
        /// <returns>reordered rect</returns>
        public static Rectangle ReorderRect(System.Drawing.Rectangle R)
        {
            int left, top, right, bottom;

            // Width and height are computed inclusive of both edges. Left 10 and Right 4 give X =
            // 4 and Width = 7; an input of (0,0,10,10) comes back with width and height 11.
            if (R.Left < R.Right)
            {
                left = R.Left;
                right = R.Right;
            }
            else
            {
                left = R.Right;
                right = R.Left;
            }
            if (R.Bottom > R.Top)
            {
                bottom = R.Bottom;
                top = R.Top;
            }
            else
            {
                bottom = R.Top;
                top = R.Bottom;
            }

            return new System.Drawing.Rectangle(left, top, right - left + 1, bottom - top + 1);
        }
        /// <summary> 
        /// Converts a <see cref="PointReal"/> to <see cref="System.Drawing.Point"/>
        /// </summary>
        /// <param name="P">A <see cref="PointReal"/></param>
        /// <returns><see cref="System.Drawing.Point"/></returns>
        public static System.Drawing.Point SetRealToPoint(PointReal P)
        {
            // Math.Round rounds halves to the nearest even value by default, so 2.5 becomes 2 and
            // 3.5 becomes 4.
            return new System.Drawing.Point((int)Math.Round(P.X), (int)Math.Round(P.Y));
        }

        /// <summary> 
        /// Converts a <see cref="System.Drawing.Point"/> to <see cref="PointReal"/> 
        /// </summary>
        /// <param name="P">A <see cref="System.Drawing.Point"/></param>
        /// <returns>A <see cref="PointReal"/></returns>
        public static PointReal SetPointToReal(System.Drawing.Point P)
        {
            return new PointReal(P.X, P.Y);
        }

        /// <summary>
        ///  Converts an integer rect <see cref="System.Drawing.Rectangle"/> to a double <see cref="RectReal"/>
        /// </summary>
        public static RectReal SetRectToReal(System.Drawing.Rectangle R)
        {
            // Right and Bottom are System.Drawing's exclusive edges (X + Width, Y + Height), not
            // the last covered pixel.
            return new RectReal((double)R.Left, (double)R.Top, (double)R.Right, (double)R.Bottom);
        }

        /// <summary>
        ///  Converts a double rect <see cref="RectReal"/> to an integer <see cref="System.Drawing.Rectangle"/>
        /// </summary>
        public static System.Drawing.Rectangle SetRealToRect(RectReal R)
        {
            // Only Y is put in order; X is taken as given, so Emin.X must not exceed Emax.X. Width
            // and height are inclusive (+1), matching ReorderRect.
            int left = (int)Math.Round(R.Emin.X);
            int right = (int)Math.Round(R.Emax.X);
            int top, bottom;
            if (R.Emin.Y < R.Emax.Y)
            {
                top = (int)Math.Round(R.Emin.Y);
                bottom = (int)Math.Round(R.Emax.Y);
            }
            else
            {
                bottom = (int)Math.Round(R.Emin.Y);
                top = (int)Math.Round(R.Emax.Y);
            }
            return new System.Drawing.Rectangle(left, top, right - left + 1, bottom - top + 1);
        }

        /// <summary>
        ///  Calculates the angle of a line
        /// </summary>
        public static double Angle2D(PointReal p1, PointReal p2)
        {
            // Result is in radians from the +X axis, as Math.Atan2 gives, in the range −π to π.
            // Coincident points give 0. Example: (0,0)→(0,5) gives π/2, and (0,0)→(−1,0) gives π.
            double dx = p2.X - p1.X;
            double dy = p2.Y - p1.Y;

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
            try
            {
                // Measures, in thousandths, how large Box1 is relative to Box2 and keeps the
                // larger of the width and height ratios. Example: Box1 of 5 × 2 inside Box2 of 100
                // × 100 gives 50 and 20, so the result is 50. An axis on which Box2 has zero size
                // contributes 0.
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
                // Any exception is reported through the general error handler, and 1000 (full
                // size) is returned, so a caller comparing against a limit treats the box as
                // large.
                Preferences.OnGeneralError(E);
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
            // Boxes that touch at an edge still pass these rejection tests, because only strict
            // overlap gaps reject.
            if (area.Xmin > clipArea.Xmax) return false;
            if (area.Xmax < clipArea.Xmin) return false;
            if (area.Ymin > clipArea.Ymax) return false;
            if (area.Ymax < clipArea.Ymin) return false;
            // A box collapsed to a single point would have zero size, so it is accepted whenever
            // that point lies inside the clip area.
            if (area.Emin == area.Emax && IsPointInBox2D(area.Emin, clipArea)) return true;
            // Shapes too small relative to the view are hidden. Example: 2 units wide in a
            // 1000-unit view scores 2, which is dropped if Preferences.MinDrawLimit is 3.
            return BoxFilling2D(area, clipArea) >= Preferences.MinDrawLimit;
        }

        /// <summary>
        /// Determines if a shape area is visible within the map clipping area.
        /// </summary>
        /// <param name="area">The shape's area extents</param>
        /// <param name="clipArea">The map's clipping area</param>
        public static bool IsRectVisibleForMarker(RectReal area, RectReal clipArea)
        {
            // Unlike IsRectVisible there is no size threshold: any overlap with the clip area
            // counts as visible.
            if (area.Xmin > clipArea.Xmax) return false;
            if (area.Xmax < clipArea.Xmin) return false;
            if (area.Ymin > clipArea.Ymax) return false;
            if (area.Ymax < clipArea.Ymin) return false;
            if (area.Emin == area.Emax && IsPointInBox2D(area.Emin, clipArea)) return true;
            return true;
        }

        public static OutCode PositionCode2D(RectReal clip, PointReal point)
        {
            // Cohen–Sutherland style outcode: a horizontal code, then a vertical code combined
            // with bitwise OR. The comparisons are strict, so a point on the boundary counts as
            // center.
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
                // A clip rect stored with min above max is handled by flipping the comparisons,
                // not by reordering the rect.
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
        /// One edge test of parametric (Liang–Barsky style) clipping for the segment P + t·(Q − P).
        /// The sign of Denom tells whether the segment enters or leaves through this edge. T =
        /// Num/Denom then raises tE or lowers tL, and false is returned once the window between
        /// them is empty. A zero Denom means the segment runs parallel to the edge, and it is
        /// rejected when Num shows it lies outside.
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

        // process to clip line, clip it by half plane, 
        // Define middle plane by two corner of the rectangle
        public static ClipCodes ClipLine2D(RectReal Clip, ref PointReal p1, ref PointReal p2)
        {
            // Clips the segment in place to Clip and reports which ends moved. Example: clip
            // (0,0)–(10,10) and the segment (−5,5)→(5,5), so dx = 10 and dy = 0. The left edge
            // gives T = 5/10, so tE = 0.5. The right edge gives T = 1.5, which changes nothing.
            // Both Y edges are parallel and inside. The result is p1 = (0,5) and the code First.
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
                            // Resetting to 0 clears NotVisible before the Second and First bits
                            // are added.
                            clipped = 0;
                            if (tL < 1.0)
                            {
                                // p2 is recomputed before p1 changes, because both formulas use
                                // the original p1. Swapping these two blocks would place p2
                                // wrongly.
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
            // Clips only against the X edges and leaves Y unconstrained. It is the first pass of
            // ClipPolygonToArea.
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
                        // As in ClipLine2D, p2 must be derived before p1 is overwritten.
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
            // Clips only against the Y edges. It is the second pass of ClipPolygonToArea, run on
            // the output of the X pass.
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
            // RectReal is a value type (IsNearPoint2D assigns the fields of an unassigned RectReal
            // local), so Normalize changes only these copies and the caller's rects stay as they
            // were. Example: (0,0)–(2,2) and (1,−1)–(5,1) give (0,−1)–(5,2).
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

        /// <summary>
        /// Tests p against a square of half-side aperture around rp, not a circle, so a point near
        /// a corner of the square passes even beyond aperture. Example: aperture 1 and offset
        /// (0.9,0.9) passes with dist ≈ 1.27. dist is written only when the result is true.
        /// </summary>
        public static bool IsNearPoint2D(PointReal rp, PointReal p, double aperture, ref double dist)
        {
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
            // Empty input has zero area. Each part is a ring whose start index comes from Parts,
            // or the whole vector is one ring when Parts has fewer than two entries.
            if (Vector.Count == 0)
                return 0;

            int i, j, k, l, parts;
            double area;
            double[] subArea;
            List<Shape> paths = null;

            // multi part polygon
            parts = Vector.Parts.Count;
            k = 0;
            if (parts < 2)
            {
                j = 0;
                l = Vector.Count - 1;
                subArea = new double[1];
            }
            else
            {
                // For multi-part input, each part is copied into a closed PolygonShape so that
                // containment between parts can be tested below.
                paths = new List<Shape>();
                j = Vector.Parts[k];
                l = Vector.Parts[k + 1] - 1;
                k = 0;
                PointReal[] pts;
                Shape polygon = null;
                while (true)
                {
                    // Part k covers Parts[k] through Parts[k+1] − 1; the last part runs to Count −
                    // 1.
                    pts = new PointReal[l - j + 1];
                    for (i = j; i <= l; i++)
                        pts[i - j] = Vector[i];
                    polygon = new PolygonShape(pts);
                    NormalizePolygon(polygon);
                    paths.Add(polygon);

                    k++;
                    if (!(k < parts)) break;
                    j = Vector.Parts[k];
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
                    // The index wraps to the part's first point, so a ring need not be closed. If
                    // it is closed, the final pair is identical and its term is zero.
                    if (ni > l)
                        ni = j;
                    // sum areas of triangles
                    area += Vector[i].X * Vector[ni].Y - Vector[ni].X * Vector[i].Y;
                }
                // Shoelace sum halved; the absolute value makes the area independent of winding
                // direction.
                subArea[k] = Math.Abs(area) / 2.0;

                // determine positive or negative interior
                if (paths != null)
                {
                    // check for other areas containing this one
                    for (i = 0; i < paths.Count; i++)
                    {
                        if (i == k) continue;
                        // Each part containing this one flips its sign, so holes subtract.
                        // Example: a 10 × 10 outer ring with a 2 × 2 hole gives 100 − 4 = 96. A
                        // part inside two others is flipped twice and counts positive again.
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
            // Sums the signed part areas into the composite area.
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
            // Snaps Pt2 so that the line from Pt1 becomes horizontal or vertical, whichever axis
            // has the larger change. Example: (0,0)→(5,2) becomes (0,0)→(5,0). A tie keeps X and
            // gives a vertical line.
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
            // Absolute tolerance of 1e-8, used by LineRel and the miter tests.
            return System.Math.Abs(a - b) <= TOL_EPSILON;
        }

        /// <summary>
        /// decides whether two line segments, defined by their endpoints, are parallel, collinear, or in general position ... 
        /// </summary>
        public static LineRelations LineRel(PointReal P1, PointReal P2, PointReal D1, PointReal D2, out PointReal P)
        {

            // Makes two passes. The first locates where the line through P1,P2 crosses segment
            // D1→D2, and the second locates where the line through D1,D2 crosses P1→P2. They set
            // the Div and Par flags, each for side and position. Example: P1 (0,0), P2 (10,0), D1
            // (5,−5), D2 (5,5). The first pass gives Den −100, Num −50, U1 0.5 and P (5,0), so
            // DivToLeft and BetweenDiv. The second gives Num 50, Den 100, U2 0.5, so ParToRight
            // and BetweenPar.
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
            // Num is the cross product of P1→P2 with P1→D1, so its sign tells on which side of the
            // line P1→P2 the point D1 lies. U1 = Num/Den is the parameter along D1→D2 of the
            // crossing point.
            Num = (P1x - D1x) * dLy + (D1y - P1y) * dLx;
            if (EQ(Den, 0))
            {
                // For parallel lines no crossing point exists, so P stays Empty; only the side
                // flags can be set.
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
                b = D1x + dDx * U1;
                c = D1y + dDy * U1;
                P.X = b;
                P.Y = c;
                // A crossing within tolerance of an endpoint is snapped to exactly 0 or 1, so that
                // the At flags fire instead of Off or Between.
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
                    // When D1 lies on the line (Num exactly 0), the sign of Den decides the side
                    // flag.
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

            Den = dDy * dLx - dDx * dLy;
            // Second pass with the roles swapped: U2 is the parameter along P1→P2 of the crossing,
            // reusing the point P from the first pass for endpoint snapping.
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
            // Uses PointReal's == operator, so only exact duplicates are skipped.
            for (int i = 0; i < v.Count; i++)
            {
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
            LineRelations Rel;
            PointReal Pt = new PointReal(0, 0);
            // Tests every segment of Vector1 against every segment of Vector2. With
            // IntersectVector null it stops at the first hit; otherwise it collects all distinct
            // crossing points.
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
                        // With StrictlyBetween and no CheckExtremes, the crossing must lie
                        // strictly inside both segments. With CheckExtremes it also counts when
                        // any At flag is set, that is, when the crossing sits on an endpoint.
                        if (!CheckExtremes)
                            intersect = (Rel & LineRelations.BetweenDiv) == LineRelations.BetweenDiv && (Rel & LineRelations.BetweenPar) == LineRelations.BetweenPar;
                        else//CheckExtremes 
                            intersect = !(((Rel & LineRelations.BetweenDiv) != LineRelations.BetweenDiv || (Rel & LineRelations.BetweenPar) != LineRelations.BetweenPar)
                                         && (Rel & LineRelations.AtDivStart) == 0 && (Rel & LineRelations.AtDivEnd) == 0 && (Rel & LineRelations.AtParStart) == 0 &&
                                         (Rel & LineRelations.AtParEnd) == 0);
                    }
                    else//StrictlyBetween False
                        intersect = (Rel & LineRelations.Parallel) == 0;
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

        private static double Area2(PointReal a, PointReal b, PointReal c)
        {
            // Twice the signed area of triangle abc: positive when a→b→c turns counter-clockwise
            // in y-up coordinates, and zero when the points are collinear.
            return (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
        }

        private static void Centroid3(PointReal p1, PointReal p2, PointReal p3, out PointReal c)
        {
            // Returns three times the centroid (the plain sum); FindCG divides by 3 at the end.
            c = new PointReal(p1.X + p2.X + p3.X, p1.Y + p2.Y + p3.Y);
        } // centroid3

        private static void NormalCentroid(Vector v, ref PointReal cg)
        {
            // Adds the vertex average into cg instead of replacing it, so the caller must pass a
            // zeroed point. A closed ring's repeated first point is counted twice.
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

            // With ComputeCG false, or with fewer than three points, the result is the plain
            // vertex average. Otherwise the polygon is fanned into triangles from vertex 0 and
            // their centroids are averaged, weighted by signed area.
            CG = new PointReal(0, 0);

            if (!ComputeCG || Vector.Count < 3)
            {
                NormalCentroid(Vector, ref CG);
                return;
            }

            int numPts;
            // A closed ring stops one triangle earlier, so the repeated last point does not form a
            // degenerate extra triangle.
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
                // Worked example: the square (0,0),(2,0),(2,2),(0,2) gives two triangles. Each has
                // doubled area 4, with sums (4,2) and (2,4). The CG is then ((4·4 + 4·2)/24, (4·2
                // + 4·4)/24) = (1,1).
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
            // The return value depends only on whether the foot of the perpendicular lies within
            // A–B. Dist receives |cross|/L², the perpendicular distance divided by L. Example: A
            // (0,0), B (10,0), C (5,2) gives r = 0.5 and Dist = 20/100 = 0.2. A zero-length
            // segment returns false with Dist 0.
            double r;
            double L = Dist2D(A, B);
            Dist = 0;
            if (L == 0) return false;

            r = ((C.X - A.X) * (B.X - A.X) + (C.Y - A.Y) * (B.Y - A.Y)) / (L * L);
            Dist = System.Math.Abs(((A.Y - C.Y) * (B.X - A.X) - (A.X - C.X) * (B.Y - A.Y)) / (L * L));

            return r >= 0 && r <= 1;
        }

        /// <summary>
        /// Raises each coordinate of bounds to pt's where pt is larger; the X and Y axes are
        /// handled independently.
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
            // Lowers each coordinate of bounds to pt's where pt is smaller.
            if (pt.X < bounds.X)
                bounds.X = pt.X;
            if (pt.Y < bounds.Y)
                bounds.Y = pt.Y;
        }

        /// <summary>
        /// Calculate the max and min bounds from a rectangle area
        /// </summary>
        /// <param name="bounds">The rectangle bounds</param>
        /// <param name="Value">The rectangle to calculate</param>
        public static void CalcMaxMinBounds(ref RectReal bounds, RectReal Value)
        {
            // Grows bounds to include Value. INVALID_EXTENSION has its min corner at MAXCOORD and
            // its max corner at MINCOORD, so the first rect added from that start replaces it
            // entirely.
            MaxBound(ref bounds.Emax, Value.Emax);
            MinBound(ref bounds.Emin, Value.Emin);
        }

        /// <summary>
        /// Calculate the max and min bounds with a given points
        /// </summary>
        /// <param name="bounds">The rectangle bounds</param>
        /// <param name="MinValue">The bottom left point of the rectangle</param>
        /// <param name="MaxValue">The top right point of the rectangle</param>
        public static void CalcMaxMinBounds(ref RectReal bounds, PointReal MinValue, PointReal MaxValue)
        {
            MaxBound(ref bounds.Emax, MaxValue);
            MinBound(ref bounds.Emin, MinValue);
        }

        /// <summary>
        /// Splits a polyline into the visible pieces inside clipArea and appends each one to
        /// clippedList. Fewer than two points adds nothing. A polyline whose bounds lie fully
        /// inside is appended as the same Vector instance, not as a copy.
        /// </summary>
        public static void ClipPolylineToArea(Vector vector, List<Vector> clippedList, RectReal clipArea)
        {
            if (vector.Count < 2)
                return;

            if (vector.Bounds.IsFullInsideRect(clipArea))
            {
                clippedList.Add(vector);
                return;
            }

            Vector clippedVector = new Vector(vector.Count);
            PointReal P, Q;
            ClipCodes Flags;

            // Step through all line segments of the Vector until no points left.
            for (int i = 1; i < vector.Count; i++)
            {
                P = vector[i - 1];
                Q = vector[i];
                // P and Q are copies, so clipping moves only these locals; the source vector is
                // unchanged.
                Flags = Globals.ClipLine2D(clipArea, ref P, ref Q);
                // A piece starts at the first visible point (or the entry point); later segments
                // start where the previous one ended, so only their end is added.
                if ((Flags & ClipCodes.NotVisible) == 0 && clippedVector.Count == 0)
                    clippedVector.Add(P);
                // When a segment leaves the area, the current piece ends at its exit point and a
                // new, empty piece is started. One polyline can therefore produce several pieces.
                if ((Flags & ClipCodes.Second) != 0)
                {
                    clippedVector.Add(Q);
                    clippedList.Add(clippedVector);
                    clippedVector = new Vector(vector.Count);
                }
                else if ((Flags & ClipCodes.NotVisible) == 0)
                    clippedVector.Add(Q);
            }
            // A trailing piece holding only a single point is dropped.
            if (clippedVector.Count > 1)
                clippedList.Add(clippedVector);
        }

        public static RectReal ClipBoxToArea(RectReal area, RectReal clipArea)
        {
            // Clamps each edge of area into clipArea. A box already fully inside is returned
            // unchanged.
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

        /// <summary>
        /// Clips a closed polygon to ClipArea in two passes, first against the X edges and then
        /// against the Y edges, and appends the result to ClippedVector. Edges wrap from the last
        /// point back to the first, and fewer than three points gives no output.
        /// </summary>
        public static void ClipPolygonToArea(Vector Vector, Vector ClippedVector, RectReal ClipArea)
        {
            if (Vector.Count < 3)
                return;

            int MaxPts, i, pi, tempPi1;
            PointReal P, Q;
            PointReal[] Pts, TempPts;
            ClipCodes Flags;

            // Each edge keeps at most two points in the X pass (its start and its exit), and each
            // edge of that ring at most two in the Y pass, so four points per original point
            // plus the closing point always fit.
            MaxPts = Vector.Count * 4 + 1;

            Pts = new PointReal[MaxPts];
            TempPts = new PointReal[MaxPts];
            try
            {
                pi = 0;
                tempPi1 = 0;

                // A polygon fully inside is copied whole; pi stays 0, so the appending loop at the
                // end adds nothing more.
                if (Vector.Bounds.IsFullInsideRect(ClipArea))
                    ClippedVector.CopyFrom(Vector);
                else
                {
                    for (i = 0; i < Vector.Count; i++)
                    {
                        P = Vector[i];
                        // The final edge runs from the last point back to the first, so the input
                        // need not repeat its first point.
                        if (i < Vector.Count - 1) // from segment end to start
                            Q = Vector[i + 1];
                        else
                            // the last segment
                            Q = Vector[0];
                        Flags = ClipLineLeftRight2D(ClipArea, ref P, ref Q);

                        // Each edge with any visible part keeps its clipped start, and an edge cut
                        // at its end also keeps the exit point. When the exit and the next entry
                        // lie on the same clip line, the implied edge between them runs along that
                        // boundary.
                        if ((Flags & ClipCodes.NotVisible) == 0) // not any pixel is clipped
                        {
                            TempPts[tempPi1] = P;
                            tempPi1++;
                        }
                        if ((Flags & ClipCodes.Second) != 0) //  the last pixel is clipped
                        {
                            TempPts[tempPi1] = Q;
                            tempPi1++;
                        }
                    }

                    // The intermediate ring is closed by repeating its first point, so the Y pass
                    // also processes the edge back to the start.
                    TempPts[tempPi1] = TempPts[0];
                    tempPi1++;

                    pi = 0;
                    // up bottom/down top clip
                    for (i = 0; i < tempPi1 - 1; i++)
                    {
                        P = TempPts[i];
                        Q = TempPts[i + 1];
                        Flags = ClipLineUpBottom2D(ClipArea, ref P, ref Q);

                        if ((Flags & ClipCodes.NotVisible) == 0)
                        {
                            Pts[pi] = P;
                            pi++;
                        }
                        if ((Flags & ClipCodes.Second) != 0)
                        {
                            Pts[pi] = Q;
                            pi++;
                        }
                    }
                }
                // The result is appended only when it has more than one point.
                if (pi > 1)
                    for (i = 0; i < pi; i++)
                        ClippedVector.Add(Pts[i]);
            }
            finally
            {
                Pts = null;
                TempPts = null;
            }
        }

        #endregion

        #region Simple 2D Projection Math

        private static PointReal Add2D(PointReal A, PointReal B)
        {
            return new PointReal(A.X + B.X, A.Y + B.Y);
        }

        private static PointReal Sub2D(PointReal A, PointReal B)
        {
            return new PointReal(A.X - B.X, A.Y - B.Y);
        }

        private static double Mul2D(PointReal A, PointReal B)
        {
            return A.X * B.X + A.Y * B.Y;
        }

        private static PointReal Ort2D(PointReal A)
        {
            // Quarter turn of A counter-clockwise in y-up coordinates: (x,y) becomes (−y,x).
            return new PointReal(-A.Y, A.X);
        }

        private static double Len2D(PointReal A)
        {
            return Math.Sqrt(A.X * A.X + A.Y * A.Y);
        }

        private static double DistLinePoint2D(PointReal P, PointReal V, PointReal X)
        {
            // Signed distance of X from the infinite line through P with direction V. The sign
            // tells the side, and a zero V divides by zero.
            PointReal v1 = Ort2D(V);
            return Mul2D(Sub2D(X, P), v1) / Len2D(v1);
        }

        private static double NearestLinePoint2D(PointReal P, PointReal V, PointReal X)
        {
            // Returns the parameter t of X's projection onto P + t·V, equal to dot(X−P, V)/|V|²,
            // reached by two algebraic forms depending on whether V.Y is zero. Example: P (0,0), V
            // (4,2), X (3,4) gives d = 10 and a numerator of 10, so t = 1.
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
            // Compares every vertex of each polyline with every segment of the other, clamping the
            // projection to the segment, and keeps the smallest distance. Min1 receives the vertex
            // and Min2 the nearest point on the other polyline's segment. Distance stays MAXCOORD
            // when neither polyline has a non-degenerate segment.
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

                // Zero-length segments are skipped, which also keeps NearestLinePoint2D from
                // dividing by zero.
                if (V.X != 0.0 || V.Y != 0.0)
                {
                    J = 0;
                    while (J < N2)
                    {
                        t = NearestLinePoint2D(p1, V, Poly2[J]);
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

        public static PointReal Perpend(PointReal C, PointReal A, PointReal B)
        {
            double r;
            // Returns the foot of the perpendicular from C onto the infinite line A–B; it is not
            // clamped, so it can lie outside the segment. Example: C (3,4), A (0,0), B (10,0)
            // gives (3,0). A zero-length line returns A.
            double L = Dist2D(A, B);
            if (L == 0) return A;

            r = ((C.X - A.X) * (B.X - A.X) + (C.Y - A.Y) * (B.Y - A.Y)) / (L * L);
            return new PointReal(A.X + r * (B.X - A.X), A.Y + r * (B.Y - A.Y));
        }

        #endregion

        #region Projection Unit initializtion

        /// <summary>
        /// Static initializers, including RegisteredShapes and Preferences, run before this body,
        /// so registration can use them. Any exception here makes Globals unusable for the rest of
        /// the process.
        /// </summary>
        static Globals()
        {
            RegisterBasicShapes();

            // Each unit is stored at index (int)unit, so CoordUnits values must run from 0 without
            // gaps. A unit not listed in the switch gets factor 0 and a null name.
            Array projUnits = Enum.GetValues(typeof(CoordUnits));
            ProjectionUnits = new SolleVik.Core.ProjectionUnits[projUnits.Length];
            double factor;
            string name;
            foreach (CoordUnits unit in projUnits)
            {
                factor = 0;
                name = null;
                switch (unit)
                {
                    case CoordUnits.m:
                        // Factors are metres per unit (m 1, km 1000, ft 0.3048); degrees get 1 as
                        // a plain angular unit.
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
                ProjectionUnits[(int)unit] = new Core.ProjectionUnits(unit, factor, name);
            }
        }
        #endregion

        #region Other Functions

        /// <summary>
        /// Reports an error message through the general error handler
        /// </summary>
        public static void GisError(string errStr)
        {
            // Wraps the message in an Exception and hands it to the general error handler without
            // throwing it.
            Exception E = new Exception(errStr);
            Preferences.OnGeneralError(E);
        }

        /// <summary>
        /// Transform distance from dpi to Normal Units.
        /// </summary>
        public static double Dpi2Units(ScaleUnits iUnits, int Dpis, int Value)
        {
            // Value / Dpis gives inches, which are then scaled for millimetres or centimetres; any
            // other ScaleUnits value leaves inches. Example: 300 pixels at 150 dpi is 2 inches, or
            // 50.8 mm.
            double Res = (double)Value / (double)Dpis;
            if (iUnits == ScaleUnits.Mms)
                Res *= 25.4;
            else if (iUnits == ScaleUnits.Cms)
                Res *= 2.54;
            return Res;
        }

        /// <summary>
        /// Transform distance from units to dpi.
        /// </summary>
        public static int Units2Dpi(ScaleUnits iUnits, int Dpis, double Value)
        {
            // Inverse of Dpi2Units; the cast truncates toward zero. Example: 25.4 mm at 96 dpi
            // gives 96.
            double Temp = Value;
            if (iUnits == ScaleUnits.Mms)
                Temp = Value / 25.4;
            else if (iUnits == ScaleUnits.Cms)
                Temp = Value / 2.54;
            return (int)((double)Temp * (double)Dpis);
        }

        /// <summary>
        /// Calculate a bezier curve
        /// </summary>
        public static void Bezier(Vector V, PointReal p0, PointReal p1, PointReal p2, PointReal p3)
        {
            PointReal ax, bx;
            // Power-basis coefficients of the cubic, so that B(t) = ax·t³ + bx·t² + cx·t + p0,
            // which is B(0) = p0 and B(1) = p3.
            PointReal cx = new PointReal(3 * (p1.X - p0.X), 3 * (p1.Y - p0.Y));
            bx = new PointReal(3 * (p2.X - p1.X) - cx.X, 3 * (p2.Y - p1.Y) - cx.Y);
            ax = new PointReal(p3.X - p0.X - cx.X - bx.X, p3.Y - p0.Y - cx.Y - bx.Y);

            // Capacity is raised once, so the appends below do not grow the vector repeatedly.
            if (V.Capacity < V.Count + Preferences.SegmentCurvePoints + 2)
                V.Capacity = V.Count + Preferences.SegmentCurvePoints + 2;

            // add point p0
            V.Add(p0);

            // Appends SegmentCurvePoints + 1 points: p0, the interior samples at t =
            // j/SegmentCurvePoints, and p3. Example: a value of 4 samples t = 0.25, 0.5 and 0.75.
            // At 1 or less only the two endpoints are added.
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
            int k;
            int l = 0;
            int i, j;
            Vector vec;
            List<Vector> vecs = new List<Vector>();
            // A single-part vector is returned as the same instance; multi-part vectors are copied
            // part by part. Example: Parts [0,4,9] with 12 points gives point ranges 0–3, 4–8 and
            // 9–11.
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

        public static List<Vector> GetListOfVectors(Shape shape)
        {
            // Points is split only for a multi-part shape whose Points equals its DrawPoints; in
            // every other case DrawPoints is split.
            if (shape.Points.Parts.Count < 2 || shape.Points != shape.DrawPoints)
                return GetListOfVectors(shape.DrawPoints);
            else
                return GetListOfVectors(shape.Points);
        }

        public static void NormalizePolygon(Shape shape)
        {
            // Closes every ring of a polygon by appending or inserting a copy of its first point
            // wherever the first and last points differ by 1e-6 or more. Other shape types are
            // left unchanged.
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
                // The inner loop scans parts until it finds one that is not closed. After an
                // insert, the outer loop starts again from the next part, with its bounds re-read
                // from Parts.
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
                    if (!(adjusted && i < shape.Points.Parts.Count))
                        break;
                }
            }
        }

        /// <summary>
        /// Another single-edge clip test for the same parameter window as ClipPt. It sets tE or tL
        /// to t whenever the window is not emptied, without checking that t tightens it, and any
        /// positive num on a parallel edge counts as outside.
        /// </summary>
        public static bool ClipParam(double denom, double num, ref double tE, ref double tL)
        {
            double t;
            if (denom > 0)
            {
                t = num / denom;
                if (t > tL)
                    return false;
                tE = t;
            }
            else if (denom < 0)
            {
                t = num / denom;
                if (t < tE)
                    return false;
                tL = t;
            }
            else if (num > 0)
                return false;
            return true;
        }

        public static void SortOrderList(Layer layer, ExpressionSolver solver, List<int> ol)
        {
            // Sorts the oid list ol in place by the solver's ORDER BY expressions, using a
            // MemSortList with one field per expression, each with its own type and direction.
            MemSortList msl = new MemSortList();

            for (int i = 0; i < solver.OrderByList.Count; i++)
            {
                Expression e = solver.OrderByList[i];
                msl.AddField(e.ExpressionType, e.Descending);
            }
            int index = 0;
            using (var items = layer.GetShapeItems(ol))
            {
                foreach (ShapeItem shapeItem in items)
                {
                    // Each expression's value is read after the solver is pointed at the current
                    // item.
                    solver.ShapeItem = shapeItem;
                    msl.Insert();
                    // The oid is taken by position from ol, which assumes GetShapeItems yields the
                    // items in ol's order.
                    msl.SourceOid = ol[index++];
                    for (int j = 0; j < solver.OrderByList.Count; j++)
                    {
                        Expression e = solver.OrderByList[j];
                        // Only String, Float, Integer and Boolean values are stored; an expression
                        // of any other type leaves its field unset.
                        switch (e.ExpressionType)
                        {
                            case ExpressionType.String:
                                msl.Fields[j].AsString = e.AsString;
                                break;
                            case ExpressionType.Float:
                                msl.Fields[j].AsFloat = e.AsFloat;
                                break;
                            case ExpressionType.Integer:
                                msl.Fields[j].AsInteger = e.AsInteger;
                                break;
                            case ExpressionType.Boolean:
                                msl.Fields[j].AsBoolean = e.AsBoolean;
                                break;
                        }
                    }
                }
            }
            msl.Sort();
            ol.Clear();
            // After Sort, stepping Oid from 1 to Count, which is 1-based, visits the rows in
            // sorted order, and each row's source oid rebuilds ol.
            for (int i = 1; i <= msl.Count; i++)
            {
                msl.Oid = i;
                ol.Add(msl.SourceOid);
            }
        }

        /// <summary>
        /// Add slash to path if needed
        /// </summary>
        public static string AddSlash(string path)
        {
            string res = path;
            // Null or empty input is returned as is. Only DirectorySeparatorChar is checked, so a
            // path ending in the alternate separator still gets one appended. Example: "maps"
            // becomes "maps" plus the separator.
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
            int len = !string.IsNullOrEmpty(path) ? path.Length : 0;
            // Removes at most one trailing separator; null and empty strings are returned
            // unchanged.
            return len > 0 && path[len - 1] == System.IO.Path.DirectorySeparatorChar ? path.Remove(len - 1, 1) : path;
        }

        /// <summary>
        /// Check if a point contained within a rectangle
        /// </summary>
        /// <param name="point">The point</param>
        /// <param name="box">The rectangle</param>
        /// <returns>True if point contained within rectangle</returns>
        public static bool IsPointInBox2D(PointReal point, RectReal box)
        {
            // Points on the box's edge count as inside, because PositionCode2D compares strictly.
            return PositionCode2D(box, point) == Core.OutCode.center;
        }

        #region Make Line

        /// <summary>
        /// Creates an offset line from a <see cref="Shape"/> instance
        /// </summary>
        /// <param name="shape">Instance of a <see cref="Shape"/></param>
        /// <param name="distance">Distance from the original shape</param>
        /// <param name="isClockWise">Whether builds the line based on clockwise or counterclockwise order</param>
        public static Shape CreateOffsetFromShape(Shape shape, double distance, bool isClockWise)
        {
            // Builds a line parallel to the shape at the given distance on one side, chosen by
            // isClockWise. It uses the same anchor and miter rules as CreateBufferFromShape, but
            // works on Points rather than DrawPoints. The result has the input's own type and one
            // output vertex per input vertex.
            PointReal[] ap1s = new PointReal[3];
            PointReal[] ap2s = new PointReal[3];
            PointReal[] ap1s_cw = new PointReal[3];
            PointReal[] ap1s_ccw = new PointReal[3];
            PointReal[] ap2s_cw = new PointReal[3];
            PointReal[] ap2s_ccw = new PointReal[3];
            Vector tempPoints1, tempVector, tempVector_cw, tempVector1;
            PointReal line1Start, line2Start, line1End, line2End, newPoint;
            PointReal point1, point3;
            newPoint = point1 = point3 = line1Start = line2Start = line1End = line2End = PointReal.Empty;

            if (shape is PolylineShape || shape is PolygonShape || shape is SplineShape || shape is RectangleShape || shape is ArcShape || shape is EllipseShape)
            {
                // A shape with fewer than two points, or a multi-part shape, is returned as a copy
                // of the same type with no offset applied.
                if (shape.Points.Count < 2 || shape.Points.Parts.Count > 1)
                {
                    Shape buffer3 = Globals.CreateShape(shape.GetType(), shape.Points.Count);
                    buffer3.Points.CopyFrom(shape.Points);
                    return buffer3;
                }
                Vector vec = new Vector(shape.Points.Count);
                vec.CopyFrom(shape.Points);

                if (shape.Points.Count == 2)
                {
                    PointReal pt1 = vec[0];
                    PointReal pt2 = vec[1];
                    Globals.CalculateAnchorPoints(pt1, pt2, distance, ref ap1s[1], ref ap2s[1], ref ap1s_cw[1], ref ap1s_ccw[1], ref ap2s_cw[1], ref ap2s_ccw[1]);
                    // Two points need no joins: the result is just the segment's two side points
                    // on the chosen side.
                    Shape buffer2 = Globals.CreateShape(shape.GetType(), 5);
                    if (isClockWise)
                        buffer2.Points.AddPoints(ap1s_cw[1], ap2s_ccw[1]);
                    else
                        buffer2.Points.AddPoints(ap1s_ccw[1], ap2s_cw[1]);

                    return buffer2;
                }
                tempVector = new Vector(2);
                tempVector_cw = new Vector(2);
                tempVector1 = new Vector(2);
                tempPoints1 = new Vector(100);
                point1 = PointReal.Empty;
                point3 = PointReal.Empty;
                newPoint = PointReal.Empty;
                line1Start = PointReal.Empty;
                line2Start = PointReal.Empty;
                for (int j = 0; j < vec.Count - 1; j++)
                {
                    PointReal pt1 = vec[j];
                    PointReal pt2 = vec[j + 1];
                    Globals.CalculateAnchorPoints(pt1, pt2, distance, ref ap1s[1], ref ap2s[1], ref ap1s_cw[1], ref ap1s_ccw[1], ref ap2s_cw[1], ref ap2s_ccw[1]);
                    if (j == 0)
                    {
                        // For a polygon, the first vertex is mitred against the closing segment
                        // made of its last two points; an open line starts square at its first
                        // endpoint's side points.
                        if (shape is PolygonShape)
                        {
                            PointReal prevpt1 = shape.Points[shape.Points.Count - 2];
                            PointReal prevpt2 = shape.Points[shape.Points.Count - 1];
                            Globals.CalculateAnchorPoints(prevpt1, prevpt2, distance, ref ap1s[2], ref ap2s[2], ref ap1s_cw[2], ref ap1s_ccw[2], ref ap2s_cw[2], ref ap2s_ccw[2]);
                            if (Math.Abs(Globals.Angle2D(ap1s_cw[1], ap2s_ccw[1]) - Globals.Angle2D(ap1s_cw[2], ap2s_ccw[2])) < TOL_EPSILON)
                                line1Start = ap1s_cw[2];
                            else
                            {
                                tempVector.Clear();
                                tempVector1.Clear();
                                tempVector_cw.Clear();
                                tempVector1.AddPoints(ap1s_cw[1], ap2s_ccw[1]);
                                tempVector_cw.AddPoints(ap1s_cw[2], ap2s_ccw[2]);
                                line1Start = Globals.VectIntersect(tempVector1, tempVector_cw, tempVector, false, false) ? tempVector[0] : ap1s_cw[2];
                            }

                            if (Math.Abs(Globals.Angle2D(ap1s_ccw[1], ap2s_cw[1]) - Globals.Angle2D(ap1s_ccw[2], ap2s_cw[2])) < TOL_EPSILON)
                                line2Start = ap1s_ccw[2];
                            else
                            {
                                tempVector.Clear();
                                tempVector1.Clear();
                                tempVector_cw.Clear();
                                tempVector1.AddPoints(ap1s_ccw[1], ap2s_cw[1]);
                                tempVector_cw.AddPoints(ap1s_ccw[2], ap2s_cw[2]);
                                line2Start = Globals.VectIntersect(tempVector1, tempVector_cw, tempVector, false, false) ? tempVector[0] : ap1s_ccw[2];
                            }
                            point1 = line1Start;
                            point3 = line2Start;
                        }
                        else
                        {
                            point1 = ap1s_cw[1];
                            point3 = ap1s_ccw[1];
                        }
                    }
                    else
                    {
                        // Later vertices reuse the miter points computed in the previous
                        // iteration, so consecutive offset segments meet exactly.
                        point1 = line1End;
                        point3 = line2End;
                    }
                    if (j + 2 < vec.Count)
                    {
                        PointReal pt3 = vec[j + 2];
                        Globals.CalculateAnchorPoints(pt2, pt3, distance, ref ap1s[2], ref ap2s[2], ref ap1s_cw[2], ref ap1s_ccw[2], ref ap2s_cw[2], ref ap2s_ccw[2]);
                        if (Math.Abs(Globals.Angle2D(ap1s_cw[1], ap2s_ccw[1]) - Globals.Angle2D(ap1s_cw[2], ap2s_ccw[2])) < TOL_EPSILON)
                            line1End = ap1s_cw[2];
                        else
                        {
                            tempVector.Clear();
                            tempVector1.Clear();
                            tempVector_cw.Clear();
                            tempVector1.AddPoints(ap1s_cw[1], ap2s_ccw[1]);
                            tempVector_cw.AddPoints(ap1s_cw[2], ap2s_ccw[2]);
                            line1End = Globals.VectIntersect(tempVector1, tempVector_cw, tempVector, false, false) ? tempVector[0] : ap1s_cw[2];
                        }

                        if (Math.Abs(Globals.Angle2D(ap1s_ccw[1], ap2s_cw[1]) - Globals.Angle2D(ap1s_ccw[2], ap2s_cw[2])) < TOL_EPSILON)
                            line2End = ap1s_ccw[2];
                        else
                        {
                            tempVector.Clear();
                            tempVector1.Clear();
                            tempVector_cw.Clear();
                            tempVector1.AddPoints(ap1s_ccw[1], ap2s_cw[1]);
                            tempVector_cw.AddPoints(ap1s_ccw[2], ap2s_cw[2]);
                            line2End = Globals.VectIntersect(tempVector1, tempVector_cw, tempVector, false, false) ? tempVector[0] : ap1s_ccw[2];
                        }
                    }
                    // Only the chosen side's point becomes the output vertex; the other side is
                    // computed but left out.
                    newPoint = isClockWise ? point1 : point3;
                    tempPoints1.Add(newPoint);
                }

                if (shape is PolygonShape)
                {
                    // A polygon's last vertex repeats the first miter, closing the offset ring; an
                    // open line ends on the last endpoint's side point.
                    line1End = line1Start;
                    line2End = line2Start;
                }
                else
                {
                    line1End = ap2s_ccw[1];
                    line2End = ap2s_cw[1];
                }
                newPoint = isClockWise ? line1End : line2End;
                tempPoints1.Add(newPoint);
                // CreateShape picks the type's int constructor, and the points are then replaced
                // by the computed vertices. The pen and brush are copied only on this path.
                Shape buffer1 = Globals.CreateShape(shape.GetType(), tempPoints1.Count);
                buffer1.Points.CopyFrom(tempPoints1);
                if (shape.PenStyle != null) buffer1.PenStyle.CopyFrom(shape.PenStyle);
                if (shape.BrushStyle != null) buffer1.BrushStyle.CopyFrom(shape.BrushStyle);
                return buffer1;
            }
            else
            {
                Shape buffer = Globals.CreateShape(shape.GetType(), shape.Points.Count);
                buffer.Points.CopyFrom(shape.Points);
                return buffer;
            }
        }

        #endregion

        #region Ortos & DMS

        public static string RadToDMS(double radians, int decimals)
        {
            int d, m;
            double tm, ts;
            // The sign is applied to the whole text, and the seconds are printed with decimals
            // digits through the N format, which includes group separators and follows the current
            // culture.
            double deg = Math.Abs(radians * Globals.RadToDeg);
            // The degrees of the size are floored, and minutes and seconds come from the remainder;
            // a negative angle gets a leading minus. For example, -10.5 degrees becomes -10d30'0".
            d = (int)(Math.Floor(deg));
            tm = Math.Abs(deg - d);
            m = (int)Math.Floor(tm * 60);
            ts = tm * 60.0 - m;
            ts = ts * 60;
            return string.Format("{0}{1}d{2}'{3:N" + decimals.ToString() + "}\"", radians < 0 ? "-" : "", d, m, ts);
        }

        public static double DMSToRad(string ins)
        {
            int i, j, k, cp;
            char sign;
            // The text is trimmed and upper-cased before parsing, so the unit markers are matched
            // as 'D', ''' and '"'.
            string StrTemp = ins.Trim().ToUpper();
            string s;
            double x, y;
            if (StrTemp.Length == 0)
                return 0;
            // A plain number is returned without conversion; any other text goes on to the
            // other forms.
            if (double.TryParse(StrTemp, out x))
                return x;
            // A number followed by R is read as radians and returned as is.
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
            j = i;
            x = 0;
            k = 0;
            while (i < StrTemp.Length)
            {
                // Each marker closes the number before it: D adds degrees at 0.0174532925199433
                // rad each, ' adds minutes at 1/60 of that, and " adds seconds at 1/3600. k
                // records the last unit seen. double.Parse uses the current culture and throws on
                // text it can't read. Example: 10D30' gives 10.5 degrees.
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
            // Text after the last marker is handled here. A trailing compass letter is cut off and
            // sets the sign, S or W to negative and N or E to positive, overriding a leading
            // minus. Example: 45D30'S gives −45.5 degrees.
            if (j < StrTemp.Length)
            {
                // check if letter ortogonal
                cp = "NnEeSsWw".IndexOf(StrTemp[StrTemp.Length - 1]);
                if (cp >= 0)
                {
                    s = StrTemp.Substring(j, StrTemp.Length - j - 1);
                    sign = cp >= 4 ? '-' : '+';
                }
                else
                    s = StrTemp.Substring(j, StrTemp.Length - j);

                if (s.Length > 0)
                {
                    y = double.Parse(s);
                    // A bare number after the last marker is read as the next smaller unit:
                    // degrees with no marker, minutes after D, seconds after '. After a seconds
                    // marker it is ignored.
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
            if (sign == '-') x = -x;
            return x;
        }

        #endregion

        /// <summary>
        /// Check if integer value is contained with int set
        /// </summary>
        /// <param name="TheSet">The int set</param>
        /// <param name="Value">The value to be matched</param>
        /// <returns></returns>
        public static bool InSet(int TheSet, int Value)
        {
            // True when the two values share any set bit. Example: InSet(6, 2) is true and
            // InSet(6, 1) is false.
            return (TheSet & Value) != 0;
        }

        /// <summary>
        /// Calculate contrast of a color. This is used to find out the contrast color of a color.
        /// If the color is close to middle grey, a material contrast value is added to it;
        /// otherwise the color is combined with 0x00FFFFFF using the operation XOR.
        /// The result is masked with 0x00FFFFFF(0000000011111111111111111111111).
        /// </summary>
        /// <param name="Source">Color source</param>
        /// <returns>contrast color value</returns>
        public static Color CalcContrastColor(Color Source) // argb
        {
            int Material = 8355711;
            int MaxDiff = 64;
            // The color is packed as 0xRRGGBB and the alpha is kept separately. A color whose
            // three channels all lie within 64 of 128 is shifted by adding Material; any other
            // color is inverted by XOR. Example: mid grey (128,128,128) plus Material gives
            // 0xFFFFFF, white, and pure red (255,0,0) gives (0,255,255).
            int Temp = (Source.R << 16) | (Source.G << 8) | (Source.B);
            int res;
            if (Math.Abs((Temp & 255) - 128) <= MaxDiff &&
              Math.Abs(((Temp >> 8) & 255) - 128) <= MaxDiff &&
                Math.Abs(((Temp >> 16) & 255) - 128) <= MaxDiff)
            {
              res =  (Material + Temp) & 16777215;
            }
            else
                res = (Temp ^ 16777215);

            // The masks pick out red, green and blue from the packed value, and the original alpha
            // is reapplied.
            return Color.FromArgb(Source.A, (res & 16711680)>>16, (res & 65280)>>8, (res & 255));
        }

        public static Color ReadColor(BinaryReader reader)
        {
            // Reads the 32-bit ARGB value written by WriteColor, including alpha.
            return Color.FromArgb(reader.ReadInt32());
        }

        public static void WriteColor(Color clr, BinaryWriter writer)
        {
            // Writes the color as one 32-bit ARGB integer, so named colors come back as plain ARGB
            // values.
            writer.Write(clr.ToArgb());
        }

        public static void SaveStringFormat(StringFormat stringFormat, BinaryWriter w)
        {
            // Writes five enum values as Int32 in a fixed order: alignment, flags, hotkey prefix,
            // line alignment, trimming. LoadStringFormat must read them in the same order.
            int val;
            val = (int)stringFormat.Alignment;
            w.Write(val);
            val = (int)stringFormat.FormatFlags;
            w.Write(val);
            val = (int)stringFormat.HotkeyPrefix;
            w.Write(val);
            val = (int)stringFormat.LineAlignment;
            w.Write(val);
            val = (int)stringFormat.Trimming;
            w.Write(val);
        }

        public static void LoadStringFormat(StringFormat stringFormat, BinaryReader r)
        {
            // Reads the five Int32 values in the order SaveStringFormat writes them and casts them
            // back without range checks.
            int val;
            val = r.ReadInt32();
            stringFormat.Alignment = (StringAlignment)val;
            val = r.ReadInt32();
            stringFormat.FormatFlags = (StringFormatFlags)val;
            val = r.ReadInt32();
            stringFormat.HotkeyPrefix = (HotkeyPrefix)val;
            val = r.ReadInt32();
            stringFormat.LineAlignment = (StringAlignment)val;
            val = r.ReadInt32();
            stringFormat.Trimming = (StringTrimming)val;
        }

        public static void SaveFontStyleToXml(XmlWriter writer,string localName, System.Drawing.FontStyle fontStyle)
        {
            // Writes one element holding four boolean children; XmlConvert writes "true" or
            // "false", which bool.Parse in LoadFontStyleFromXml accepts.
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
            // Reads forward until the end tag named localName, compared without regard to case,
            // and picks up the four flag elements by name. Unknown elements are skipped.
            bool bold = false, italic = false, underline = false, strikeOut = false;
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.EndElement) && (0 == string.Compare(localName, reader.LocalName, true)))
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (0 == string.Compare(reader.LocalName, "Bold", true))
                        bold = bool.Parse(reader.ReadString());
                    else if (0 == string.Compare(reader.LocalName, "Italic", true))
                        italic = bool.Parse(reader.ReadString());
                    else if (0 == string.Compare(reader.LocalName, "Underline", true))
                        underline = bool.Parse(reader.ReadString());
                    else if (0 == string.Compare(reader.LocalName, "Strikeout", true))
                        strikeOut = bool.Parse(reader.ReadString());
                    // Flags that are absent stay false.
                }
            }
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            if (bold) fontStyle |= System.Drawing.FontStyle.Bold;
            if (italic) fontStyle |= System.Drawing.FontStyle.Italic;
            if (underline) fontStyle |= System.Drawing.FontStyle.Underline;
            if (strikeOut) fontStyle |= System.Drawing.FontStyle.Strikeout;
            return fontStyle;
        }

        public static Shape PolyClipEx(Shape shape1, Shape shape2, PolygonClipOperation operation)
        {
            // Both shapes need a brush style, which is treated as being closed; otherwise an error
            // is reported and null is returned.
            if (shape1.BrushStyle == null || shape2.BrushStyle == null)
            {
                Globals.GisError(Strings.DataSource_NotClosed);
                return null;
            }
            
            List<Shape> vectMask = new List<Shape>();
            List<Shape> vectSubject = new List<Shape>();
            List<Shape> vectResult = new List<Shape>();
            
            // Only single-part shapes are accepted; shape1 is passed as the mask and shape2 as the
            // subject.
            if (shape1.Points.Parts.Count < 2 && shape2.Points.Parts.Count < 2)
            {
                vectMask.Add(shape1);
                vectSubject.Add(shape2);
            }
            else
            {
                Globals.GisError(Strings.DataSource_NoMultiPart);
                return null;
            }

            // Split runs a difference and then an intersection, with the operands swapped for the
            // second call. The result list is replaced before that call, so the returned shape
            // holds the intersection pieces.
            if (operation == PolygonClipOperation.Split)
            {
                //shape2 differnece shape1 (subject)
                ClipPolygon.PolygonClip(PolygonClipOperation.Difference, vectMask, vectSubject, vectResult);

                //shape1 (mask) intersection shape2 (subject)
                vectResult = new List<Shape>();
                ClipPolygon.PolygonClip(PolygonClipOperation.Intersection, vectSubject, vectMask, vectResult);
            }
            else
                ClipPolygon.PolygonClip(operation, vectMask, vectSubject, vectResult);


            Shape shape;
            int x;
            Shape newShape = new PolygonShape(0);
            x = 0;

            // Result pieces are concatenated into one multi-part polygon, with Parts built as in
            // CreateBufferFromShape: 0, then the start offset of each later piece.
            for (int i = 0; i < vectResult.Count; i++)
            {
                if (i > 0)
                {
                    if (i == 1) newShape.Points.Parts.Add(0);
                    newShape.Points.Parts.Add(x);
                }
                shape = vectResult[i];
                for (int j = 0; j < shape.Points.Count; j++)
                {
                    newShape.Points.Add(shape.Points[j]);
                    x++;
                }
                if (newShape.Points.Count == 0) newShape = null;
            }
            if (newShape != null)
            {
                // The output takes its pen and brush from shape1, whatever the operation.
                newShape.PenStyle.CopyFrom(shape1.PenStyle);
                newShape.BrushStyle.CopyFrom(shape1.BrushStyle);
             }
             return newShape;
        }
        #endregion
    }
    #endregion
}
