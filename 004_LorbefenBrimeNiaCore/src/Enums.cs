// Enumerations the core's files name; their members are the ones the files (and part 007) use.
namespace Lorbefen.BrimeNia.Core {
    /// <summary>How a pen draws its line: not at all, solid, in the pen's DashStyle, dashed or dotted.</summary>
    public enum LineStyle { None, Solid, UseDashStyle, Dash, Dot }

    /// <summary>Line styles under part 007's other names, cast to LineStyle.</summary>
    public enum eLineStyle { eDash = LineStyle.Dash }

    /// <summary>
    /// How a shape is drawn: normally, as rubber-band feedback, or highlighted as selected. The other names are
    /// the ones part 007's shapes use for the same three modes; Release is a normal draw that keeps the text height.
    /// </summary>
    public enum ShapeDrawMode {
        Normal = 0, RubberPen = 1, Selection = 2, Release = 3,
        Default = Normal, None = Normal, Draw = Normal, DrawFast = Normal, DrawFull = Normal, DrawNormal = Normal,
        DrawObject = Normal, DrawCentralProject = Normal, AntiAliased = Normal, Display = Normal, ExportAvi = Normal, Full = Normal,
        Select = Selection, Selected = Selection, SelectionHighlight = Selection, sdmNormal = Normal, dmNormal = Normal
    }

    /// <summary>The spatial test between a shape and a query shape (with part 007's names: INVERSE for the query's test of the shape).</summary>
    public enum SpatialRelation {
        Intersects, Contains, Contained, FullyContains, FullyContained, ContainsCentroid, Outside, FullyOutside,
        SPATIAL_RELATION_INTERSECT = Intersects, SPATIAL_RELATION_CONTAINS = Contains, SPATIAL_INVERSE_RELATION_CONTAINS = Contained,
        SPATIAL_RELATION_FULLYCONTAINS = FullyContains, SPATIAL_INVERSE_RELATION_FULLYCONTAINS = FullyContained,
        SPATIAL_RELATION_CENTROID_IN = ContainsCentroid, SPATIAL_RELATION_OUTSIDE = Outside, SPATIAL_RELATION_FULLYOUTSIDE = FullyOutside,
        INSIDE = FullyContained, COVEREDBY = Contained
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

    /// <summary>
    /// The names part 007 gives to values of these enumerations. They are not enum members, so that ToString
    /// (files, scale bar units, the HTML5 export) keeps giving each value its own name.
    /// </summary>
    public static class EnumNames {
        extension(LineStyle) {
            public static LineStyle Invisible => LineStyle.None;
            public static LineStyle PS_SOLID => LineStyle.Solid;
            public static LineStyle Dashed => LineStyle.Dash;
            public static LineStyle dotted => LineStyle.Dot;
        }
        extension(FillStyle) {
            public static FillStyle NoFill => FillStyle.None;
            public static FillStyle Empty => FillStyle.None;
            public static FillStyle Transparent => FillStyle.None;
            public static FillStyle Hollow => FillStyle.None;
            public static FillStyle FS_SOLID => FillStyle.Solid;
            public static FillStyle SolidWithSolidBorder => FillStyle.Solid;
            public static FillStyle LinearGradient => FillStyle.Gradient;
            public static FillStyle LinearGradientFill => FillStyle.Gradient;
            public static FillStyle GradientFill => FillStyle.Gradient;
            public static FillStyle fsGradient => FillStyle.Gradient;
            public static FillStyle SolidGradient => FillStyle.Gradient;
            public static FillStyle Textured => FillStyle.Gradient;
        }
        /// <summary>Shapes without a gradient of their own name the default style None, Solid or Automatic.</summary>
        extension(GradientStyle) {
            public static GradientStyle GS_LINEAR => GradientStyle.Linear;
            public static GradientStyle None => GradientStyle.Linear;
            public static GradientStyle Solid => GradientStyle.Linear;
            public static GradientStyle Automatic => GradientStyle.Linear;
        }
        extension(LinearGradientDirection) {
            public static LinearGradientDirection LGD_VERTICAL => LinearGradientDirection.Vertical;
        }
        extension(RadialGradientPosition) {
            public static RadialGradientPosition MiddleCenter => RadialGradientPosition.Center;
        }
        /// <summary>Plain x/y of a drawing with no geographic reference.</summary>
        extension(CoordSystem) {
            public static CoordSystem NoGeoRef => CoordSystem.Cartesian;
            public static CoordSystem Local => CoordSystem.Cartesian;
        }
        extension(CoordUnits) {
            public static CoordUnits Meters => CoordUnits.m;
        }
        extension(ProgressStage) {
            public static ProgressStage Initialize => ProgressStage.Starting;
            public static ProgressStage Processing => ProgressStage.Updating;
            public static ProgressStage Finish => ProgressStage.Ending;
        }
        extension(PolygonClipOperation) {
            public static PolygonClipOperation INTERSECTION => PolygonClipOperation.Intersection;
            public static PolygonClipOperation pcoUnion => PolygonClipOperation.Union;
        }
        extension(InputType) {
            public static InputType PointOnly => InputType.PointValue;
        }
    }

    /// <summary>The kind of a shape, given by the shape classes to their base.</summary>
    public enum Shapes { None, Point, Polyline, Polygon, Rectangle, Ellipse, Arc, Text, Place, Table, Image }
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
