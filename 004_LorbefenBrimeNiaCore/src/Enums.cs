// Enumerations the core's files name; their members are the ones the files (and part 007) use.
namespace Lorbefen.BrimeNia.Core {
    /// <summary>How a pen draws its line.</summary>
    public enum LineStyle { None, Solid, UseDashStyle }

    /// <summary>
    /// How a shape is drawn: normally, as rubber-band feedback, or highlighted as selected. The other names are
    /// the ones part 007's shapes use for the same three modes; Release is a normal draw that keeps the text height.
    /// </summary>
    public enum ShapeDrawMode {
        Normal = 0, RubberPen = 1, Selection = 2, Release = 3,
        Default = Normal, None = Normal, Draw = Normal, DrawFast = Normal, DrawFull = Normal, DrawNormal = Normal,
        DrawObject = Normal, DrawCentralProject = Normal, AntiAliased = Normal, Display = Normal, ExportAvi = Normal, Full = Normal,
        Select = Selection, Selected = Selection, SelectionHighlight = Selection
    }

    /// <summary>The spatial test between a shape and a query shape.</summary>
    public enum SpatialRelation {
        Intersects, Contains, Contained, FullyContains, FullyContained, ContainsCentroid, Outside, FullyOutside
    }

    public enum TransformType { None, Translate, Rotate, Scale }

    public enum ProgressStage { Starting, Updating, Message, Ending }

    /// <summary>Which shapes a print or paint pass draws.</summary>
    public enum PrintMode { All, Selection, ExcludeSelection }

    public enum PolygonClipOperation { Difference, Intersection, Xor, Union, Split }

    public enum ScaleUnits { Cms, Mms }

    public enum ResizePosition { UpperLeft, UpperRight, LowerLeft, LowerRight }

    /// <summary>Where a label stands against its shape.</summary>
    public enum TextPosition {
        Center, CenterUp, CenterDown, CenterLeft, CenterRight, UpperLeft, UpperRight, LowerLeft, LowerRight,
        Smart, SmartTop, SmartCenter, SmartBottom
    }

    public enum LinearGradientDirection { Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal }

    public enum RadialGradientPosition { Center, FirstQuadrant, SecondQuadrant, ThirdQuadrant, FourthQuadrant }

    /// <summary>What the draw cursor paints while the mouse moves.</summary>
    public enum MouseDrawElements { FullScreenCursor, Line, PolyLineConstantFirstPoint }

    /// <summary>The unit a Unit value is measured in.</summary>
    public enum UnitType { World, Pixel, Points }

    /// <summary>The kind of a shape, given by the shape classes to their base.</summary>
    public enum BaseType { None, Point, Polyline, Polygon, Rectangle, Ellipse, Arc, Text, Place, Table }
}

namespace Lorbefen.BrimeNia.Core.Expressions {
    /// <summary>Where a LIKE pattern piece must match.</summary>
    public enum LikePos { None, Left, Middle, Right }

    /// <summary>What follows a LIKE pattern piece: nothing (0), one character ('_'), any text ('%'); or a pattern of literals and '_' only.</summary>
    public enum LikeCode { None = 0, Single, Multiple, OnlyUnderscores }

    /// <summary>What the points of a VECTOR(...) argument stand for.</summary>
    public enum VectorType { Polyline, Polygon, Buffer }

    /// <summary>What the third argument of QUERY_LAYER is.</summary>
    public enum queryLayerKind { FixedRecords, AllRecords, QueryVector, QueryScope, QueryLayer, ComplexExpression }

    /// <summary>Value types, from the widest to the narrowest: every type reads as String, Integer reads as Float, Boolean as Integer.</summary>
    public enum ExpressionType { String, Float, Integer, Boolean }

    /// <summary>Operators of the expression language.</summary>
    [System.Flags]
    public enum Operator {
        EQ = 1, NEQ = 2, LT = 4, LTE = 8, GT = 16, GTE = 32, And = 64, Or = 128, Not = 256, Xor = 512,
        Plus = 1024, Minus = 2048, Mult = 4096, Divide = 8192, Div = 16384, Mod = 32768, Shl = 65536, Shr = 131072, Exp = 262144
    }

    public enum MathFunction { Abs, ArcTan, Cos, Exp, Frac, Int, Ln, Pi, Power, Round, Sin, Sqr, Sqrt, Trunc }

    /// <summary>The shape values SHAPE(...) reads.</summary>
    public enum ShapeOperator {
        Area, Perimeter, CentroidX, CentroidY, MinExtentX, MinExtentY, MaxExtentX, MaxExtentY,
        Color, FillColor, LayerName, Type, PointsList
    }
}
