using System;

namespace SolleVik.Core
{
    /// <summary>How a shape relates to another shape or area in spatial queries.</summary>
    public enum SpatialRelation { Intersects, Contains, FullyContains, ContainsCentroid, Outside, FullyOutside }

    /// <summary>Placement of a label or tooltip text around its anchor.</summary>
    public enum TextPosition { Center, CenterUp, CenterDown, CenterLeft, CenterRight, UpperLeft, UpperRight, LowerLeft, LowerRight, Smart, SmartTop, SmartCenter, SmartBottom }

    /// <summary>Units of the interval length of a scale bar.</summary>
    public enum ScaleUnits { Cms, Mms }

    /// <summary>Corner a scale bar grows from when resized.</summary>
    public enum ResizePosition { UpperLeft, UpperRight, LowerLeft, LowerRight }

    /// <summary>The kind of interactive transform applied to a shape.</summary>
    public enum TransformType { None, Translation, Rotation, Scaling }

    /// <summary>Stage of a long operation reported through ProgressEventArgs.</summary>
    public enum ProgressStage { Initialize, Processing, Finish }

    /// <summary>Boolean operations of the polygon clipper.</summary>
    public enum PolygonClipOperation { Difference, Intersection, Xor, Union, Split }

    /// <summary>How a vector given to a spatial query is read.</summary>
    public enum VectorType { Polygon, Polyline, Buffer }

    /// <summary>Direction of a linear gradient fill.</summary>
    public enum LinearGradientDirection { Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal }

    /// <summary>Quadrant a radial gradient starts from.</summary>
    public enum RadialGradientOrigin { FirstQuadrant, SecondQuadrant, ThirdQuadrant, FourthQuadrant }

    /// <summary>Line style of a PenStyle.</summary>
    public enum LineStyle { None, Solid, UseDashStyle }

    /// <summary>Relation of a point to a segment (par) and its divisor line (div).</summary>
    [Flags]
    public enum LineRelations
    {
        Parallel = 1,
        DivToRight = 2, DivToLeft = 4, OffDivStart = 8, AtDivStart = 16, OffDivEnd = 32, AtDivEnd = 64, BetweenDiv = 128,
        ParToRight = 256, ParToLeft = 512, OffParStart = 1024, AtParStart = 2048, OffParEnd = 4096, AtParEnd = 8192, BetweenPar = 16384
    }

    /// <summary>Cohen-Sutherland out codes.</summary>
    [Flags]
    public enum OutCode { center = 0, left = 1, right = 2, bottom = 4, top = 8 }

    /// <summary>Column types of the in-memory map storage (stored as Int32: keep the order).</summary>
    public enum MapMemDataType { Null, Boolean, Byte, ByteArray, Char, CharArray, Decimal, Double, Int16, Int32, Int64, SByte, Single, String, UInt16, UInt32, UInt64 }

    /// <summary>Unit a Unit value is measured in.</summary>
    public enum UnitType { World, Pixel, Points }

    /// <summary>Hit-test results of Vector.PointInPolygon2D / PointOnPolyLine2D (node hits are 0 and up).</summary>
    public enum PointStatus { ptsOutside = -3, ptsInside = -2, ptsInsidePolyLine = -1 }

    /// <summary>Hit-test results of shapes, on the same scale as PointStatus.</summary>
    public enum GEOIntersectionType { None = -3, Outside = -3, InsideInterior = -2, OnBorder = -1 }

    /// <summary>Hit-test results of groups, on the same scale as PointStatus.</summary>
    public enum EnumControlPointPosition { NoHit = -3, ControlPointCenter = -2, ControlPointPath = -1 }

    /// <summary>Type ids of the basic shapes (Globals.RegisterBasicShapes registers them in this order).</summary>
    public enum ShapeType { Point = 1, Marker, Polyline, Polygon, Rectangle, Arc, Ellipse, Image, Spline, Table, Group, Text, TextEx, Block, Map }

    /// <summary>Kinds of part a shape is built from; a marker reserves room for a line's points.</summary>
    public enum PartType { Point = 1, Line = 2 }

    /// <summary>Points a shape kind starts with (a group keeps the two corners of its box).</summary>
    public enum MinimumElements { Group = 2 }

    /// <summary>The kinds of point the snapping of an editing session looks for.</summary>
    [Flags]
    public enum OsnapSetting { NONE = 0, ENDPOINT = 1, MIDPOINT = 2, CENTER = 4, NEAREST = 8, INTERSECTION = 16, PERPENDICULAR = 32, BASE_LINE = 64 }

    public delegate void ShapeEnterEventHandler(object sender, ShapeEnterEventArgs e);

    public delegate void ShapeEventHandler(object sender, ShapeEventArgs e);

    /// <summary>Notified when a Vector changes.</summary>
    public delegate void ValueChanged();

    /// <summary>Notified when the symbols list changes.</summary>
    public delegate void SymbolsChange();

    /// <summary>Reports the progress of a long operation.</summary>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    /// <summary>Raised before a renderer paints a shape.</summary>
    public delegate void ShapePaintingEventHandler(object sender, ShapePaintingEventArgs e);

    /// <summary>Raised after a renderer painted a shape.</summary>
    public delegate void ShapePaintedEventHandler(object sender, ShapePaintedEventArgs e);

    /// <summary>
    /// Parameters of the polyline reduction applied when drawing (points closer than Tolerance
    /// pixels are dropped).
    /// </summary>
    public class PolyReductionParams
    {
        public bool Enabled = true;
        public int MinPoints = 10;
        public float Pixeles = 1;
    }
}

namespace SolleVik.Core.Expressions
{
    /// <summary>Value type of an expression; the order matters (see Expression.CommonType/CanReadAs).</summary>
    public enum ExpressionType { String, Float, Integer, Boolean }

    /// <summary>Operators of the expression language.</summary>
    [Flags]
    public enum Operator
    {
        None = 0, Plus = 1, Minus = 2, Mult = 4, Divide = 8, Div = 0x10, Mod = 0x20, Exp = 0x40,
        And = 0x80, Or = 0x100, Xor = 0x200, Not = 0x400, Shl = 0x800, Shr = 0x1000,
        EQ = 0x2000, NEQ = 0x4000, LT = 0x8000, GT = 0x10000, LTE = 0x20000, GTE = 0x40000
    }

    /// <summary>Where a piece of a LIKE pattern must stand in the value.</summary>
    internal enum LikePos { None, Left, Middle, Right }

    /// <summary>Wildcards a LIKE piece ends with.</summary>
    internal enum LikeCode { None, Single, Multi, OnlyUnderscores }

    /// <summary>Math functions of the expression language.</summary>
    public enum MathFunction { Abs, ArcTan, Cos, Exp, Frac, Int, Ln, Pi, Power, Round, Sin, Sqr, Sqrt, Trunc }
}
