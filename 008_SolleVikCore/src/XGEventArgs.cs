/*
 * Holds the data that travels with events about shapes on map layers: entering, being built, being
 * accepted or transformed, clicks, selection, control-point moves and property values. It also
 * carries data for user-defined expression functions, timers, point and distance conversion,
 * rubber pens, and layer or shape painting. Each class derives from EventArgs and copies its
 * constructor arguments into private fields without any checking. It then exposes those fields
 * through properties. Most properties are read-only. The settable ones, such as Accept, Handled,
 * CanSelect, CanShow, Cancel, Value, Point, Measure and RubberPen, let a handler write a result
 * into the same instance for the code that raised the event to read once the handlers return. No
 * class here holds static state, and none disposes any object it is given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
    #region ShapeEnterEventArgs
    /// <summary>
    /// 正进入地图窗口的要素的事件参数。
    /// </summary>
    public class ShapeEnterEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor and never checked, so a null layer passed in reaches
        /// handlers as null.
        /// </summary>
        private Layer _Layer;
        /// <summary>
        /// 开始创建要素的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        /// <summary>
        /// Any int is accepted, including zero or negative values; nothing here looks the id up in
        /// the layer or checks that it exists.
        /// </summary>
        private int _Oid;
        /// <summary>
        /// 要素的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        /// <summary>
        /// Unlike ShapeChangingEventArgs, which carries a whole Shape, these args carry only the
        /// single vertex where creation starts.
        /// </summary>
        private PointReal _Point;
        /// <summary>
        /// 开始创建要素的顶点。
        /// </summary>
        public PointReal Point
        {
            get { return _Point; }
        }

        /// <summary>
        /// 创建正进入地图窗口的要素的事件参数。
        /// </summary>
        /// <param name="layer">要素的所在的图层。</param>
        /// <param name="oid">要素在图层中的标识号。</param>
        /// <param name="point">进入顶点。</param>
        public ShapeEnterEventArgs(Layer layer, int oid, PointReal point)
        {
            // All three values are fixed at construction; the class has no setters, so a handler
            // can read them but has no way to report anything back through this object.
            _Layer = layer;
            _Oid = oid;
            _Point = point;
        }
    }
    #endregion

    #region ShapeChangingEventArgs
    /// <summary>
    /// 正创建的要素的事件参数。
    /// </summary>
    public class ShapeChangingEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 要素所在的图层
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private int _Oid;
        /// <summary>
        /// 要素的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        /// <summary>
        /// The shape is handed over as it stands mid-creation; this class does nothing to it beyond
        /// storing it for the Shape getter.
        /// </summary>
        private Shape _Shape;
        /// <summary>
        /// 正创建中的要素。
        /// </summary>
        public Shape Shape
        {
            get { return _Shape; }
        }

        /// <summary>
        /// 创建正创建的要素的事件参数。
        /// </summary>
        /// <param name="layer">要素所在的图层</param>
        /// <param name="oid">要素所在图层的标识号</param>
        /// <param name="shape">创建中的要素</param>
        public ShapeChangingEventArgs(Layer layer, int oid, Shape shape)
        {
            _Layer = layer;
            _Oid = oid;
            _Shape = shape;
        }
    }
    #endregion

    #region ShapeAcceptEventArgs
    /// <summary>
    /// 要素创建经过验证完成时事件参数。
    /// </summary>
    public class ShapeAcceptEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 已创建的要素所在的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private int _Oid;
        /// <summary>
        /// 要素的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        /// <summary>
        /// Unlike Layer and Oid, this flag is writable. The raiser seeds it through the constructor
        /// and any handler may overwrite it. For example, an instance built with true and set to
        /// false by one handler shows false to every later handler and to the raiser.
        /// </summary>
        private bool _Accept;
        /// <summary>
        /// 表明要素是否已经创建完成。
        /// </summary>
        public bool Accept
        {
            get { return _Accept; }
            // A plain assignment with no validation or notification, so when several handlers
            // write the flag, the last write wins.
            set { _Accept = value; }
        }

        /// <summary>
        /// 创建要素创建完成时的事件参数。
        /// </summary>
        /// <param name="layer">创建完成的要素所在的图层</param>
        /// <param name="oid">要素在图层中的标识号</param>
        /// <param name="accept">表明要素是否已经创建完成</param>
        public ShapeAcceptEventArgs(Layer layer, int oid, bool accept)
        {
            _Layer = layer;
            _Oid = oid;
            // The initial value of Accept is whatever the caller passes; there is no default here.
            _Accept = accept;
        }
    }
    #endregion

    #region ShapeTransformEventArgs
    /// <summary>
    /// 要素正发生几何形状变化时事件参数。
    /// </summary>
    public class ShapeTransformEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 正发生形状变化的要素的所在的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private int _Oid;
        /// <summary>
        /// 要素的在图层中的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        private Shape _Shape;
        /// <summary>
        /// 被修改的要素。
        /// </summary>
        public Shape Shape
        {
            get { return _Shape; }
        }

        /// <summary>
        /// Read-only, so a handler learns how the shape is being transformed but cannot change the
        /// kind of transformation through these args.
        /// </summary>
        private TransformType _TransformType;
        /// <summary>
        /// 要素发生几何变换的方式。
        /// </summary>
        public TransformType TransformType
        {
            get { return _TransformType; }
        }

        /// <summary>
        /// The only writable member of this class. Layer, Oid, Shape and TransformType describe the
        /// change, and this flag is where a handler records whether it is allowed. Its starting
        /// value comes from the constructor's accept argument.
        /// </summary>
        private bool _Accept;
        /// <summary>
        /// 取得或设置要素的几何形状是否可以发生变化。
        /// </summary>
        public bool Accept
        {
            get { return _Accept; }
            // No side effects; the value simply sits in the field until the raiser reads it back.
            set { _Accept = value; }
        }

        /// <summary>
        /// 要素正发生几何形状变化时的事件参数。
        /// </summary>
        /// <param name="layer">发生形状变化的要素的所在的图层。</param>
        /// <param name="oid">要素的在图层中的标识号。</param>
        /// <param name="shape">被修改的要素。</param>
        /// <param name="transformType">要素发生的变换类型。</param>
        /// <param name="accept">是否允许要素发生变换。</param>
        public ShapeTransformEventArgs(Layer layer, int oid, Shape shape, TransformType transformType, bool accept)
        {
            _Layer = layer;
            _Oid = oid;
            _Shape = shape;
            _TransformType = transformType;
            // The constructor stores all five values in the order of its parameters; none is
            // validated or derived from another.
            _Accept = accept;
        }
    }
    #endregion

    #region UdfCheckEventArgs
    /// <summary>
    /// 检查用户自定义函数的事件参数。
    /// </summary>
    public class UdfCheckEventArgs : EventArgs
    {
        /// <summary>
        /// Null when the five-argument constructor is used, because it chains to the full
        /// constructor with solver set to null. Handlers must therefore allow for a missing solver.
        /// </summary>
        private ExpressionSolver _Solver;
        /// <summary>
        /// 使用此自定义函数检查操作的表达式计算器。
        /// </summary>
        public ExpressionSolver Solver
        {
            get { return _Solver; }
        }

        private string _LayerName;
        /// <summary>
        /// 取得函数使用的图层名称。
        /// </summary>
        public string LayerName
        {
            get { return _LayerName; }
        }

        private string _Identifier;
        /// <summary>
        /// 取得函数的标识名称。
        /// </summary>
        public string Identifier
        {
            get { return _Identifier; }
        }

        /// <summary>
        /// The collection object given to the constructor is exposed directly, so changes a handler
        /// makes to its contents are seen by anyone else holding the same collection.
        /// </summary>
        private ParameterCollection _Parameters;
        /// <summary>
        /// 取得用于调用函数的参数集。
        /// </summary>
        public ParameterCollection Parameters
        {
            get { return _Parameters; }
        }

        /// <summary>
        /// Writable so a handler can report the function's return type. Its starting value is the
        /// dataType the raiser passed in, so a handler that finds nothing leaves that value
        /// unchanged.
        /// </summary>
        private ExpressionType _DataType;
        /// <summary>
        /// 取得或设置函数的返回数据类型。
        /// </summary>
        public ExpressionType DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        /// <summary>
        /// Starts from the constructor's accept argument. A handler that recognises Identifier sets
        /// it to true, together with DataType, in the same instance.
        /// </summary>
        private bool _Accept;
        /// <summary>
        /// 取得或设置是否已经找到函数。
        /// </summary>
        public bool Accept
        {
            get { return _Accept; }
            // Last writer wins; nothing here stops a later handler from resetting a true value to
            // false.
            set { _Accept = value; }
        }

        /// <summary>
        /// 创建检查用户自定义函数的事件参数。
        /// </summary>
        /// <param name="layerName">函数使用的图层名称。</param>
        /// <param name="identifier">函数的标识名称。</param>
        /// <param name="parameters">用于调用函数的参数集。</param>
        /// <param name="dataType">函数的返回数据类型。</param>
        /// <param name="accept">是否已经找到函数。</param>
        /// <param name="solver">使用此自定义函数检查操作的表达式计算器。</param>
        public UdfCheckEventArgs(string layerName, string identifier, ParameterCollection parameters, ExpressionType dataType, bool accept, ExpressionSolver solver)
        {
            // Both constructors end up here: the shorter one supplies null for solver and passes
            // its other five arguments through unchanged.
            _LayerName = layerName;
            _Identifier = identifier;
            _Parameters = parameters;
            _DataType = dataType;
            _Accept = accept;
            _Solver = solver;
        }

        /// <summary>
        /// 创建检查用户自定义函数的事件参数。
        /// </summary>
        /// <param name="layerName">函数使用的图层名称。</param>
        /// <param name="identifier">函数的标识名称。</param>
        /// <param name="parameters">用于调用函数的参数集。</param>
        /// <param name="dataType">函数的返回数据类型。</param>
        /// <param name="accept">是否已经找到函数。</param>
        public UdfCheckEventArgs(string layerName, string identifier, ParameterCollection parameters, ExpressionType dataType, bool accept)
            : this(layerName, identifier, parameters, dataType, accept, null)
        {
        }
    }
    #endregion

    #region UdfSolveEventArgs
    /// <summary>
    /// 执行用户自定义函数的事件参数。
    /// </summary>
    public class UdfSolveEventArgs : EventArgs
    {
        /// <summary>
        /// As with UdfCheckEventArgs, this is null when the constructor without a solver argument
        /// is used.
        /// </summary>
        private ExpressionSolver _Solver;
        /// <summary>
        /// 取得使用此自定义函数的表达式计算器。
        /// </summary>
        public ExpressionSolver Solver
        {
            get { return _Solver; }
        }

        private string _Identifier;
        /// <summary>
        /// 正被处理的自定义函数的标识名称。
        /// </summary>
        public string Identifier
        {
            get { return _Identifier; }
        }

        private ParameterCollection _Parameters;
        /// <summary>
        /// 用于处理自定义函数的参数集。
        /// </summary>
        public ParameterCollection Parameters
        {
            get { return _Parameters; }
        }

        private Layer _Layer;
        /// <summary>
        /// 自定义函数使用的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        /// <summary>
        /// Stored unchecked together with Layer; nothing here checks that the id belongs to that
        /// layer.
        /// </summary>
        private int _Oid;
        /// <summary>
        /// 取得自定义函数使用的要素的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        /// <summary>
        /// The result slot for the function call. It is seeded from the constructor parameter named
        /// ident, not from a separate value argument, and a handler overwrites it with the computed
        /// string.
        /// </summary>
        private string _Value;
        /// <summary>
        /// 取得或设置自定义函数的值。
        /// </summary>
        public string Value
        {
            get { return _Value; }
            // A string is the only result type this class can carry; any numeric or other result
            // must be converted to text by the handler.
            set { _Value = value; }
        }

        /// <summary>
        /// 创建执行用户自定义函数的事件参数。
        /// </summary>
        /// <param name="identifier">正被处理的自定义函数的标识名称。</param>
        /// <param name="parameters">用于处理自定义函数的参数集。</param>
        /// <param name="layer">自定义函数使用的图层。</param>
        /// <param name="oid">自定义函数使用的要素的标识号。</param>
        /// <param name="ident">自定义函数执行的结果值。</param>
        public UdfSolveEventArgs(string identifier, ParameterCollection parameters, Layer layer, int oid, string ident)
            : this(identifier, parameters, layer, oid, ident, null)
        {
        }

        /// <summary>
        /// 创建执行用户自定义函数的事件参数。
        /// </summary>
        /// <param name="identifier">正被处理的自定义函数的标识名称。</param>
        /// <param name="parameters">用于处理自定义函数的参数集。</param>
        /// <param name="layer">自定义函数使用的图层。</param>
        /// <param name="oid">自定义函数使用的要素的标识号。</param>
        /// <param name="ident">自定义函数执行的结果值。</param>
        /// <param name="solver">使用此自定义函数的表达式计算器。</param>
        public UdfSolveEventArgs(string identifier, ParameterCollection parameters, Layer layer, int oid, string ident, ExpressionSolver solver)
        {
            // The shorter constructor chains here with solver set to null, so both overloads share
            // this one assignment path.
            _Identifier = identifier;
            _Parameters = parameters;
            _Layer = layer;
            _Oid = oid;
            // The value that first appears in Value is the ident argument, so a caller that wants
            // an empty starting result must pass it explicitly.
            _Value = ident;
            _Solver = solver;
        }
    }
    #endregion

    #region ControlPointChangedEventArgs
    /// <summary>
    /// 表示要素的控制点正在移动时的事件参数。
    /// </summary>
    public class ControlPointChangedEventArgs : EventArgs
    {
        private Shape _Shape;
        /// <summary>
        /// 包含控制点要素。
        /// </summary>
        public Shape Shape
        {
            get { return _Shape; }
        }

        private Layer _Layer;
        /// <summary>
        /// 包含控制点要素的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private int _Oid;
        /// <summary>
        /// 包含控制点要素的图层中的要素的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        /// <summary>
        /// Stored without any bounds check against the shape's vertices, so a handler indexing into
        /// the shape with it should check the range itself.
        /// </summary>
        private int _Index;
        /// <summary>
        /// 控制点的顶点索引。
        /// </summary>
        public int Index
        {
            get { return _Index; }
        }

        /// <summary>
        /// Kept next to Index so a handler can tell what kind of point moved as well as which one.
        /// </summary>
        private ControlPointType _ControlPointType;
        /// <summary>
        /// 控制点的类型。
        /// </summary>
        public ControlPointType ControlPointType
        {
            get { return _ControlPointType; }
        }

        /// <summary>
        /// Read-only. A handler sees where the point is going but cannot adjust that position
        /// through this object.
        /// </summary>
        private PointReal _NewPosition;
        /// <summary>
        /// 控制点的新位置。
        /// </summary>
        public PointReal NewPosition
        {
            get { return _NewPosition; }
        }

        /// <summary>
        /// 创建表示要素的控制点正在移动时的事件参数。
        /// </summary>
        /// <param name="shape">包含控制点要素。</param>
        /// <param name="layer">包含控制点要素的图层。</param>
        /// <param name="oid">包含控制点要素的图层中的要素的标识号。</param>
        /// <param name="index">控制点的顶点索引。</param>
        /// <param name="controlPointType">控制点的类型。</param>
        /// <param name="newPosition">控制点的新位置。</param>
        public ControlPointChangedEventArgs(Shape shape, Layer layer, int oid, int index, ControlPointType controlPointType, PointReal newPosition)
        {
            // The parameter order starts with shape, unlike most classes here, which start with
            // layer. Callers passing arguments positionally must follow this order.
            _Shape = shape;
            _Layer = layer;
            _Oid = oid;
            _Index = index;
            _ControlPointType = controlPointType;
            _NewPosition = newPosition;
        }
    }
    #endregion

    #region LayerNameEventArgs
    /// <summary>
    /// 表示图层标识名称的事件参数。
    /// </summary>
    public class LayerNameEventArgs : EventArgs
    {
        /// <summary>
        /// Only the name is carried, not a Layer object. A handler needing the layer must resolve
        /// it from this string, which may be null or empty since nothing checks it.
        /// </summary>
        private string _layerName;
        /// <summary>
        /// 取得相关的图层名称。
        /// </summary>
        public string LayerName
        {
            get { return _layerName; }
        }

        /// <summary>
        /// 创建表示图层标识名称的事件参数。
        /// </summary>
        /// <param name="layerName">想关的图层标识名称。</param>
        public LayerNameEventArgs(string layerName)
        {
            // The single value is fixed at construction.
            _layerName = layerName;
        }
    }
    #endregion

    #region LayerEventArgs
    /// <summary>
    /// 表示图层的事件参数。
    /// </summary>
    public class LayerEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the Layer object itself, where LayerNameEventArgs carries only a name.
        /// </summary>
        private Layer _layer;
        /// <summary>
        /// 取得相关的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _layer; }
        }

        /// <summary>
        /// 创建表示图层的事件参数。
        /// </summary>
        /// <param name="layer">相关的图层。</param>
        public LayerEventArgs(Layer layer)
        {
            // No null check, so a null layer passes straight through to handlers.
            _layer = layer;
        }
    }
    #endregion

    #region TimerEventArgs
    /// <summary>
    /// 表示定时器的事件参数。
    /// </summary>
    public class TimerEventArgs : EventArgs
    {
        /// <summary>
        /// There is no parameterless constructor, so the raiser must choose the starting value
        /// explicitly.
        /// </summary>
        private bool _Cancel;

        /// <summary>
        /// 取得或设置是否取消使用此定时器发生事件。
        /// </summary>
        public bool Cancel
        {
            get { return _Cancel; }
            // Handlers set this to true to ask that the timer event be cancelled; the class only
            // stores the flag and acts on nothing itself.
            set { _Cancel = value; }
        }

        /// <summary>
        /// 创建表示定时器的事件参数。
        /// </summary>
        /// <param name="cancel">指示是否取消使用此定时器发生事件。</param>
        public TimerEventArgs(bool cancel)
        {
            // The flag starts as whatever the raiser passes, so an instance created with true
            // already reads as cancelled before any handler runs.
            _Cancel = cancel;
        }
    }
    #endregion

    #region ConvertPointEventArgs
    /// <summary>
    /// 转换点对象的事件参数。
    /// </summary>
    public class ConvertPointEventArgs : EventArgs
    {
        /// <summary>
        /// Serves as both input and output. The handler reads the current point, then assigns the
        /// converted one through the setter, and the raiser reads the result from this same
        /// property.
        /// </summary>
        private PointReal _point;
        /// <summary>
        /// 当前坐标点对象。
        /// </summary>
        public PointReal Point
        {
            get { return _point; }
            // The setter replaces the stored point outright; the old value is not kept anywhere,
            // so the original point is lost once a handler assigns.
            set { _point = value; }
        }

        /// <summary>
        /// 创建转换点对象的事件参数。
        /// </summary>
        /// <param name="pt">当前坐标点对象。</param>
        public ConvertPointEventArgs(PointReal pt)
        {
            // The constructor argument becomes the initial value; if no handler assigns, the
            // raiser reads back exactly what it passed in.
            _point = pt;
        }
    }
    #endregion

    #region ConvertMeasureEventArgs
    /// <summary>
    /// 转换距离的事件参数。
    /// </summary>
    public class ConvertMeasureEventArgs : EventArgs
    {
        /// <summary>
        /// Works like ConvertPointEventArgs but for a single double. For example, an instance built
        /// with 10.0 whose handler multiplies Measure by 0.5 reads back 5.0.
        /// </summary>
        private double _measure;
        /// <summary>
        /// 当前距离的数值。
        /// </summary>
        public double Measure
        {
            get { return _measure; }
            // No check for NaN, infinity or negative values; whatever the handler assigns is
            // returned unchanged.
            set { _measure = value; }
        }

        /// <summary>
        /// 创建转换距离对象的事件参数。
        /// </summary>
        /// <param name="measure">当前距离的数值。</param>
        public ConvertMeasureEventArgs(double measure)
        {
            // With no handler attached, Measure keeps the value given here.
            _measure = measure;
        }
    }
    #endregion

    #region SelectingEventArgs
    /// <summary>
    /// 选择要素的事件参数。
    /// </summary>
    public class SelectingEventArgs : EventArgs
    {
        private Layer _layer;
        /// <summary>
        /// 被选择的要素的所在图层。
        /// </summary>
        public Layer Layer
        {
            get { return _layer; }
        }

        private int _oid;
        /// <summary>
        /// 被选择的要素的标识号。
        /// </summary>
        public int Oid
        {
            get { return _oid; }
        }

        /// <summary>
        /// The initialiser sets this field to true, and the constructor never assigns it, so every
        /// new instance starts as selectable. A handler writes false to report that the shape
        /// should not be selected.
        /// </summary>
        private bool _canSelect = true;
        /// <summary>
        /// 取得或设置是否选择当前要素。
        /// </summary>
        public bool CanSelect
        {
            get { return _canSelect; }
            // Plain assignment; a later handler can set the flag back to true after an earlier one
            // cleared it.
            set { _canSelect = value; }
        }

        /// <summary>
        /// 创建选择要素的事件参数。
        /// </summary>
        /// <param name="layer">被选择的要素的所在图层。</param>
        /// <param name="oid">被选择的要素的标识号。</param>
        public SelectingEventArgs(Layer layer, int oid)
        {
            // Only layer and oid come from the caller; CanSelect keeps its default of true.
            _layer = layer;
            _oid = oid;
        }
    }
    #endregion

    #region ShapeClickEventArgs
    /// <summary>
    /// 点击要素的事件参数。
    /// </summary>
    public class ShapeClickEventArgs : EventArgs
    {
        /// <summary>
        /// MouseButtons is a flags enum, so the value can combine several buttons; test for a
        /// single button with a bitwise check rather than equality.
        /// </summary>
        private MouseButtons _Button;
        /// <summary>
        /// 点击的鼠标按键类型。
        /// </summary>
        public MouseButtons Button
        {
            get { return _Button; }
        }

        private int _Clicks;
        /// <summary>
        /// 按下并释放单击事件的次数。
        /// </summary>
        public int Clicks
        {
            get { return _Clicks; }
        }

        /// <summary>
        /// Stored as the raw int the caller supplies; its sign and scale are not normalised here.
        /// </summary>
        private int _Delta;
        /// <summary>
        /// 鼠标滚轮转动的次数。
        /// </summary>
        public int Delta
        {
            get { return _Delta; }
        }

        /// <summary>
        /// System.Drawing.Point is a struct, so the getter returns a copy. Changing X or Y on that
        /// copy leaves the stored point unchanged; assign a whole new Point through the setter
        /// instead.
        /// </summary>
        private Point _Point;
        /// <summary>
        /// 点击的设备坐标。
        /// </summary>
        public Point Point
        {
            get { return _Point; }
            set { _Point = value; }
        }

        /// <summary>
        /// Writable separately from Point. Setting one coordinate does not update the other, so a
        /// handler that moves the click must keep both consistent itself.
        /// </summary>
        private PointReal _PointReal;
        /// <summary>
        /// 点击的地图坐标。
        /// </summary>
        public PointReal PointReal
        {
            get { return _PointReal; }
            set { _PointReal = value; }
        }

        private Layer _Layer;
        /// <summary>
        /// 点击的要素所在的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private int _Oid;
        /// <summary>
        /// 点击的要素的在图层中的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        /// <summary>
        /// Defaults to the constructor's handled argument. A handler sets it to true to report that
        /// it has fully dealt with the click.
        /// </summary>
        private bool _Handled;
        /// <summary>
        /// 取得或设置用户是否完全地处理了本事件。
        /// </summary>
        public bool Handled
        {
            get { return _Handled; }
            set { _Handled = value; }
        }

        /// <summary>
        /// 创建点击要素的事件参数。
        /// </summary>
        /// <param name="button">点击的鼠标按键类型。</param>
        /// <param name="clicks">按下并释放单击事件的次数。</param>
        /// <param name="delta">鼠标滚轮转动的次数。</param>
        /// <param name="point">点击的设备坐标。</param>
        /// <param name="pointReal">点击的地图坐标。</param>
        /// <param name="layer">点击的要素所在的图层。</param>
        /// <param name="oid">点击的要素的在图层中的标识号。</param>
        /// <param name="handled">用户是否完全地处理了本事件。</param>
        public ShapeClickEventArgs(MouseButtons button, int clicks, int delta, Point point, PointReal pointReal, Layer layer, int oid, bool handled)
        {
            // All eight values come straight from the arguments in parameter order, with no
            // conversion between the device point and the map point.
            _Button = button;
            _Clicks = clicks;
            _Delta = delta;
            _Point = point;
            _PointReal = pointReal;
            _Layer = layer;
            _Oid = oid;
            _Handled = handled;
        }
    }
    #endregion

    #region PropertyValueEventArgs
    /// <summary>
    /// 要素的属性的事件参数。
    /// </summary>
    public class PropertyValueEventArgs : EventArgs
    {
        private int _Oid;
        /// <summary>
        /// 属性所在的要素在图层中的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        private string _PropertyName;
        /// <summary>
        /// 属性名称。
        /// </summary>
        public string PropertyName
        {
            get { return _PropertyName; }
        }

        /// <summary>
        /// Nothing checks that Value is actually of this type, either at construction or when a
        /// handler assigns Value later.
        /// </summary>
        private Type _PropertyType;
        /// <summary>
        /// 属性类型。
        /// </summary>
        public Type PropertyType
        {
            get { return _PropertyType; }
        }

        /// <summary>
        /// Typed as object, so value-type properties arrive boxed and must be cast back. A handler
        /// may also replace the value with an instance of some other type, since nothing enforces
        /// PropertyType.
        /// </summary>
        private object _Value;
        /// <summary>
        /// 属性值。
        /// </summary>
        public object Value
        {
            get { return _Value; }
            // Assignment replaces the boxed object rather than modifying it; the raiser sees the
            // new object when it reads Value.
            set { _Value = value; }
        }

        /// <summary>
        /// 创建要素属性更改的事件参数。
        /// </summary>
        /// <param name="oid">属性所在的要素在图层中的标识号。</param>
        /// <param name="propertyName">属性名称。</param>
        /// <param name="propertyType">属性类型。</param>
        /// <param name="value">属性值。</param>
        public PropertyValueEventArgs(int oid, string propertyName, Type propertyType, object value)
        {
            // No oid is tied to a layer here, unlike most classes in this file; the args carry an
            // id, a name, a type and a value only.
            _Oid = oid;
            _PropertyName = propertyName;
            _PropertyType = propertyType;
            _Value = value;
        }
    }
    #endregion

    #region OwnerDrawLayerPaintEventArgs
    /// <summary>
    /// 自定义绘制图层事件参数。
    /// </summary>
    public class OwnerDrawLayerPaintEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 要绘制的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private Grapher _Grapher;
        /// <summary>
        /// 绘制图形的图形绘制器。
        /// </summary>
        public Grapher Grapher
        {
            get { return _Grapher; }
        }

        /// <summary>
        /// The class only holds this System.Drawing.Graphics and never disposes it, so handlers
        /// should draw with it but not dispose it.
        /// </summary>
        private Graphics _Graphics;
        /// <summary>
        /// 绘制图形使用的绘制工具。
        /// </summary>
        public Graphics Graphics
        {
            get { return _Graphics; }
        }

        /// <summary>
        /// Filled from the constructor's visualWindow parameter; the property name Area differs
        /// from that parameter name.
        /// </summary>
        private RectReal _Area;
        /// <summary>
        /// 绘制图形的可见区域。
        /// </summary>
        public RectReal Area
        {
            get { return _Area; }
        }

        /// <summary>
        /// 创建自定义绘制图层事件参数。
        /// </summary>
        /// <param name="layer">要绘制的图层。</param>
        /// <param name="grapher">绘制图形的图形绘制器。</param>
        /// <param name="graphics">绘制图形使用的绘制工具。</param>
        /// <param name="visualWindow">绘制图形的可见区域。</param>
        public OwnerDrawLayerPaintEventArgs(Layer layer, Grapher grapher, Graphics graphics, RectReal visualWindow)
        {
            // All four values are read-only after this point, so a handler can draw but cannot
            // alter the area or the drawing tools through these args.
            _Layer = layer;
            _Grapher = grapher;
            _Graphics = graphics;
            _Area = visualWindow;
        }
    }
    #endregion

    #region LayerPaintingEventArgs
    /// <summary>
    /// 正绘制图层的事件参数。
    /// </summary>
    public class LayerPaintingEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 要绘制的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private Grapher _Grapher;
        /// <summary>
        /// 图形的绘制器。
        /// </summary>
        public Grapher Grapher
        {
            get { return _Grapher; }
        }

        private Graphics _Graphics;
        /// <summary>
        /// 绘制图形使用的绘制工具。
        /// </summary>
        public Graphics Graphics
        {
            get { return _Graphics; }
        }

        /// <summary>
        /// Initialised to true and never assigned by the constructor, so a layer counts as drawable
        /// unless a handler sets this to false.
        /// </summary>
        private bool _CanShow = true;
        /// <summary>
        /// 指示图层是否可以被绘制。
        /// </summary>
        public bool CanShow
        {
            get { return _CanShow; }
            set { _CanShow = value; }
        }

        /// <summary>
        /// Unlike LayerPaintedEventArgs, where the area is read-only, this one is settable before
        /// painting, so a handler can replace the area passed in as visualArea.
        /// </summary>
        private RectReal _ViewArea;
        /// <summary>
        /// 图层的逻辑地理范围。
        /// </summary>
        public RectReal ViewArea
        {
            get { return _ViewArea; }
            // Replaces the stored rectangle; no check is made that the new area is non-empty or
            // overlaps the old one.
            set { _ViewArea = value; }
        }

        /// <summary>
        /// 创建正绘制图层的事件参数。
        /// </summary>
        /// <param name="layer">要绘制的图层。</param>
        /// <param name="grapher">图形的绘制器。</param>
        /// <param name="graphics">绘制图形使用的绘制工具。</param>
        /// <param name="visualArea">图层的逻辑地理范围。</param>
        public LayerPaintingEventArgs(Layer layer, Grapher grapher, Graphics graphics, RectReal visualArea)
        {
            // CanShow is not a constructor parameter; it keeps its initialiser value of true.
            _Layer = layer;
            _Grapher = grapher;
            _Graphics = graphics;
            _ViewArea = visualArea;
        }
    }
    #endregion

    #region LayerPaintedEventArgs
    /// <summary>
    /// 绘制图层后的事件参数。
    /// </summary>
    public class LayerPaintedEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 绘制的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private Grapher _Grapher;
        /// <summary>
        /// 图形的绘制器。
        /// </summary>
        public Grapher Grapher
        {
            get { return _Grapher; }
        }

        private Graphics _Graphics;
        /// <summary>
        /// 绘制图形使用的绘制工具。
        /// </summary>
        public Graphics Graphics
        {
            get { return _Graphics; }
        }

        /// <summary>
        /// Read-only here, since painting has already happened. It holds the area given to this
        /// constructor, which may differ from the original if a LayerPaintingEventArgs handler
        /// changed its ViewArea.
        /// </summary>
        private RectReal _ViewArea;
        /// <summary>
        /// 绘制的图层的逻辑地理范围。
        /// </summary>
        public RectReal ViewArea
        {
            get { return _ViewArea; }
        }

        /// <summary>
        /// 创建绘制图层后的事件参数。
        /// </summary>
        /// <param name="layer">绘制的图层。</param>
        /// <param name="grapher">图形的绘制器。</param>
        /// <param name="graphics">绘制图形使用的绘制工具。</param>
        /// <param name="viewArea">绘制的图层的逻辑地理范围。</param>
        public LayerPaintedEventArgs(Layer layer, Grapher grapher, Graphics graphics, RectReal viewArea)
        {
            // A plain copy of the four arguments, with the same shape as the
            // LayerPaintingEventArgs constructor but without CanShow.
            _Layer = layer;
            _Grapher = grapher;
            _Graphics = graphics;
            _ViewArea = viewArea;
        }
    }
    #endregion

    #region ShapePaintingEventArgs
    /// <summary>
    /// 正绘制要素的事件参数。
    /// </summary>
    public class ShapePaintingEventArgs : EventArgs
    {
        /// <summary>
        /// Settable, so a handler can swap in a different appearance for this one shape before it
        /// is drawn. In CustomShapeRenderingEventArgs the same kind of value is read-only.
        /// </summary>
        private ShapeItem _ShapeItem;
        /// <summary>
        /// 正绘制的要素的外观。
        /// </summary>
        public ShapeItem ShapeItem
        {
            get { return _ShapeItem; }
            // The replacement item is stored as given, with no null check; a handler that assigns
            // null leaves the appearance null.
            set { _ShapeItem = value; }
        }

        private Layer _Layer;
        /// <summary>
        /// 正绘制的要素所在的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private int _Oid;
        /// <summary>
        /// 正绘制的要素的在图层中的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        private Shape _Shape;
        /// <summary>
        /// 正绘制的要素。
        /// </summary>
        public Shape Shape
        {
            get { return _Shape; }
        }

        private Grapher _Grapher;
        /// <summary>
        /// 绘制图形的图形绘制器。
        /// </summary>
        public Grapher Grapher
        {
            get { return _Grapher; }
        }

        private Graphics _Graphics;
        /// <summary>
        /// 绘制图形使用的绘制工具。
        /// </summary>
        public Graphics Graphics
        {
            get { return _Graphics; }
        }

        private RectReal _VisualArea;
        /// <summary>
        /// 要素所在的图层逻辑地理范围。
        /// </summary>
        public RectReal VisualArea
        {
            get { return _VisualArea; }
        }

        /// <summary>
        /// Read-only; a handler can tell how the shape is being drawn but cannot change the mode
        /// through these args.
        /// </summary>
        private DrawMode _DrawMode;
        /// <summary>
        /// 绘制要素的模式。
        /// </summary>
        public DrawMode DrawMode
        {
            get { return _DrawMode; }
        }

        /// <summary>
        /// Not a constructor parameter, so it starts as false. A handler sets it to true to report
        /// that it has drawn the shape itself.
        /// </summary>
        private bool _Handled;
        /// <summary>
        /// 是否已经完全地处理了本事件。
        /// </summary>
        public bool Handled
        {
            get { return _Handled; }
            set { _Handled = value; }
        }

        /// <summary>
        /// 创建正绘制要素的事件参数。
        /// </summary>
        /// <param name="layer">正绘制的要素所在的图层。</param>
        /// <param name="oid">正绘制的要素的在图层中的标识号。</param>
        /// <param name="shape">正绘制的要素。</param>
        /// <param name="grapher">绘制图形的图形绘制器。</param>
        /// <param name="graphics">绘制图形使用的绘制工具。</param>
        /// <param name="visualArea">要素所在的图层逻辑地理范围。</param>
        /// <param name="mode">绘制要素的模式。</param>
        /// <param name="item">正绘制的要素的外观。</param>
        public ShapePaintingEventArgs(Layer layer, int oid, Shape shape, Grapher grapher, Graphics graphics, RectReal visualArea, DrawMode mode, ShapeItem item)
        {
            // The appearance item is the last parameter but is stored like the rest. Handled is
            // not set here and keeps its default of false.
            _Layer = layer;
            _Oid = oid;
            _Shape = shape;
            _Grapher = grapher;
            _Graphics = graphics;
            _VisualArea = visualArea;
            _DrawMode = mode;
            _ShapeItem = item;
        }
    }
    #endregion

    #region ShapePaintedEventArgs
    /// <summary>
    /// 绘制要素后的事件参数
    /// </summary>
    public class ShapePaintedEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 已绘制的要素所在的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private int _Oid;
        /// <summary>
        /// 已绘制的要素的在图层中的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        private Shape _Shape;
        /// <summary>
        /// 已绘制的要素。
        /// </summary>
        public Shape Shape
        {
            get { return _Shape; }
        }

        private Grapher _Grapher;
        /// <summary>
        /// 绘制已绘制要素时使用的绘制器。
        /// </summary>
        public Grapher Grapher
        {
            get { return _Grapher; }
        }

        private Graphics _Graphics;
        /// <summary>
        /// 绘制已绘制要素时使用的绘制工具。
        /// </summary>
        public Graphics Graphics
        {
            get { return _Graphics; }
        }

        private RectReal _VisualArea;
        /// <summary>
        /// 已绘制要素所在图层的逻辑地理范围。
        /// </summary>
        public RectReal VisualArea
        {
            get { return _VisualArea; }
        }

        /// <summary>
        /// Holds the DrawMode passed as mode, but is exposed as RenderMode. ShapePaintingEventArgs
        /// exposes the same kind of value as DrawMode, so code handling both must use the different
        /// property names.
        /// </summary>
        private DrawMode _RenderMode;
        /// <summary>
        /// 已绘制要素的绘制模式。
        /// </summary>
        public DrawMode RenderMode
        {
            get { return _RenderMode; }
        }

        /// <summary>
        /// 创建绘制要素后的事件参数。
        /// </summary>
        /// <param name="layer">已绘制的要素所在的图层。</param>
        /// <param name="oid">已绘制的要素的在图层中的标识号。</param>
        /// <param name="shape">已绘制的要素。</param>
        /// <param name="grapher">绘制已绘制要素时使用的绘制器。</param>
        /// <param name="graphics">绘制已绘制要素时使用的绘制工具。</param>
        /// <param name="visualArea">已绘制要素所在图层的逻辑地理范围。</param>
        /// <param name="mode">已绘制要素的绘制模式。</param>
        public ShapePaintedEventArgs(Layer layer, int oid, Shape shape, Grapher grapher, Graphics graphics, RectReal visualArea, DrawMode mode)
        {
            // Every value is fixed at construction; after painting, nothing here can be written
            // back.
            _Layer = layer;
            _Oid = oid;
            _Shape = shape;
            _Grapher = grapher;
            _Graphics = graphics;
            _VisualArea = visualArea;
            _RenderMode = mode;
        }
    }
    #endregion

    #region CreateRubberPenEventArgs
    /// <summary>
    /// 在创建橡皮图形之前发生的事件参数。
    /// </summary>
    public class CreateRubberPenEventArgs : EventArgs
    {
        /// <summary>
        /// The class declares no constructor, so the compiler's parameterless one is used and
        /// RubberPen starts as null. A handler supplies a Pen by assigning it here.
        /// </summary>
        private Pen _RubberPen;
        /// <summary>
        /// 橡皮图形的线条对象。
        /// </summary>
        public Pen RubberPen
        {
            get { return _RubberPen; }
            // The class stores whatever Pen is assigned and never disposes it, either on
            // replacement or at any other time.
            set { _RubberPen = value; }
        }
    }
    #endregion

    #region CustomLayerRenderEventArgs
    /// <summary>
    /// 表示自定义的图层绘制的事件参数。
    /// </summary>
    public class CustomLayerRenderEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 要绘制的图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private Grapher _Grapher;
        /// <summary>
        /// 绘制图形的图形绘制器。
        /// </summary>
        public Grapher Grapher
        {
            get { return _Grapher; }
        }

        private Graphics _Graphics;
        /// <summary>
        /// 绘制图层的图形绘制工具。
        /// </summary>
        public Graphics Graphics
        {
            get { return _Graphics; }
        }

        /// <summary>
        /// Named ClipArea here for the same role that OwnerDrawLayerPaintEventArgs calls Area; both
        /// are read-only.
        /// </summary>
        private RectReal _ClipArea;
        /// <summary>
        /// 绘制的可见区域。
        /// </summary>
        public RectReal ClipArea
        {
            get { return _ClipArea; }
        }

        /// <summary>
        /// 创建自定义的图层绘制的事件参数。
        /// </summary>
        /// <param name="layer">要绘制的图层。</param>
        /// <param name="grapher">绘制图形的图形绘制器。</param>
        /// <param name="graphics">绘制图层的图形绘制工具。</param>
        /// <param name="clipArea">绘制的可见区域。</param>
        public CustomLayerRenderEventArgs(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            // A straight copy of the four arguments; nothing here is writable afterwards.
            _Layer = layer;
            _Grapher = grapher;
            _Graphics = graphics;
            _ClipArea = clipArea;
        }
    }
    #endregion

    #region CustomShapeRenderingEventArgs
    /// <summary>
    /// 要素自定义绘制事件参数。
    /// </summary>
    public class CustomShapeRenderingEventArgs : EventArgs
    {
        private Layer _Layer;
        /// <summary>
        /// 绘制的要素的所在图层。
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
        }

        private int _Oid;
        /// <summary>
        /// 绘制的要素的在图层中的标识号。
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
        }

        private Shape _Shape;
        /// <summary>
        /// 绘制的要素。
        /// </summary>
        public Shape Shape
        {
            get { return _Shape; }
        }

        private Grapher _Grapher;
        /// <summary>
        /// 绘制要素的图形绘制器。
        /// </summary>
        public Grapher Grapher
        {
            get { return _Grapher; }
        }

        private Graphics _Graphics;
        /// <summary>
        /// 绘制要素的图形绘制工具。
        /// </summary>
        public Graphics Graphics
        {
            get { return _Graphics; }
        }

        /// <summary>
        /// Read-only, as in ShapePaintingEventArgs, so the handler draws in the mode it is given.
        /// </summary>
        private DrawMode _DrawMode;
        /// <summary>
        /// 绘制要素的模式。
        /// </summary>
        public DrawMode DrawMode
        {
            get { return _DrawMode; }
        }

        private RectReal _ClipArea;
        /// <summary>
        /// 绘制的可见区域。
        /// </summary>
        public RectReal ClipArea
        {
            get { return _ClipArea; }
        }

        /// <summary>
        /// Read-only here, so a custom renderer uses the appearance it receives. Only
        /// ShapePaintingEventArgs lets a handler replace it.
        /// </summary>
        private ShapeItem _ShapeItem;
        /// <summary>
        /// 绘制要素的外观。
        /// </summary>
        public ShapeItem ShapeItem
        {
            get { return _ShapeItem; }
        }

        /// <summary>
        /// 创建要素自定义绘制事件参数。
        /// </summary>
        /// <param name="layer">绘制的要素的所在图层。</param>
        /// <param name="oid">绘制的要素的在图层中的标识号。</param>
        /// <param name="shape">绘制的要素。</param>
        /// <param name="grapher">绘制要素的图形绘制器。</param>
        /// <param name="graphics">绘制要素的图形绘制工具。</param>
        /// <param name="clip">绘制的可见区域。</param>
        /// <param name="mode">绘制要素的模式。</param>
        /// <param name="item">绘制要素的外观。</param>
        public CustomShapeRenderingEventArgs(Layer layer, int oid, Shape shape, Grapher grapher, Graphics graphics, RectReal clip, DrawMode mode, ShapeItem item)
        {
            // The parameter called clip fills ClipArea. This class has no Handled flag, so it
            // offers no way to report back whether the handler drew the shape.
            _Layer = layer;
            _Oid = oid;
            _Shape = shape;
            _Grapher = grapher;
            _Graphics = graphics;
            _ClipArea = clip;
            _DrawMode = mode;
            _ShapeItem = item;
        }
    }
    #endregion
}
