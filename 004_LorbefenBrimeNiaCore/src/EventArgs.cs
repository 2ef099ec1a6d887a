/*
 * Event-data classes that carry painting, shape-editing, user-defined-function, control-point,
 * printing, error and timer notifications to handlers. Each class takes all its values through its
 * constructor and exposes them through getters, so a handler sees a fixed set of the layer,
 * record, shape and other details involved. Only Accept, Value, Cancel and CanContinue have
 * setters, so they are the only members a handler can change. Their starting value comes from a
 * constructor argument, except in PrintProgressEventArgs, whose Cancel always starts false.
 */
using System;
using System.IO;
using System.Drawing;

using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.Core.Expressions;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Provides data for the PaintLayers event.
    /// </summary>
    public class PaintLayersEventArgs : EventArgs
    {
        #region member variables

        /// <summary>
        /// World-space rectangle being painted, kept together with the Graphics surface and the
        /// Grapher so a handler gets the area and the drawing objects in one argument.
        /// </summary>
        private RectReal _worldRect;
        private Graphics _graphics;
        private Grapher _grapher;

        #endregion

        #region properties

        public RectReal WorldRect
        {
            get { return _worldRect; }
        }

        public Graphics Graphics
        {
            get { return _graphics; }
        }

        public Grapher Grapher
        {
            get { return _grapher; }
        }

        #endregion

        #region construction - finalization

        /// <summary>
        /// Stores the three references exactly as given; nothing is checked, so a null argument
        /// comes back as null from the matching property.
        /// </summary>
        public PaintLayersEventArgs(RectReal worldRect, Graphics graphics, Grapher grapher)
        {
            _worldRect = worldRect;
            _graphics = graphics;
            _grapher = grapher;
        }

        #endregion
    }

    /// <summary>
    /// Provides data for the ShapeChanging event.
    /// </summary>
    public class ShapeChangingEventArgs : EventArgs
    {
        #region member variables

        private Layer _layer;
        /// <summary>
        /// The shape is identified here by Oid, while the other classes in this file carry a
        /// RecordNo.
        /// </summary>
        private int _oid;
        private BaseShape _shape;

        #endregion

        #region properties

        public Layer Layer
        {
            get { return _layer; }
        }

        public int Oid
        {
            get { return _oid; }
        }

        public BaseShape Shape
        {
            get { return _shape; }
        }

        #endregion

        #region construction - finalization

        public ShapeChangingEventArgs(Layer layer, int oid, BaseShape shape)
        {
            _layer = layer;
            _oid = oid;
            _shape = shape;
        }

        #endregion
    }

    /// <summary>
    /// Carries a shape and its layer and record together with the kind of transform; Accept is the
    /// only writable member.
    /// </summary>
    public class BeforeTransformEventArgs : EventArgs
    {
        #region member variables

        private Layer _layer;
        private int _recordNo;
        private BaseShape _shape;
        private TransformType _transformType;
        private bool _accept;

        #endregion

        #region properties

        public Layer Layer
        {
            get { return _layer; }
        }

        public int RecordNo
        {
            get { return _recordNo; }
        }

        public BaseShape Shape
        {
            get { return _shape; }
        }

        public TransformType TransformType
        {
            get { return _transformType; }
        }

        /// <summary>
        /// The constructor seeds this flag, so its default is whatever the raiser passed rather
        /// than false. A handler overwrites it through the setter.
        /// </summary>
        public bool Accept
        {
            get { return _accept; }
            set { _accept = value; }
        }

        #endregion

        #region construction - finalization

        public BeforeTransformEventArgs(Layer layer, int recordNo, BaseShape shape, TransformType transformType, bool accept)
        {
            _layer = layer;
            _recordNo = recordNo;
            _shape = shape;
            _transformType = transformType;
            _accept = accept;
        }

        #endregion
    }

    /// <summary>
    /// Provides data for the BeforeInsert event.
    /// </summary>
    public class BeforeInsertEventArgs : EventArgs
    {
        #region member variables

        private Layer _layer;
        private BaseShape _shape;
        private bool _accept;

        #endregion

        #region properties

        public Layer Layer
        {
            get { return _layer; }
        }

        public BaseShape Shape
        {
            get { return _shape; }
        }

        public bool Accept
        {
            get { return _accept; }
            set { _accept = value; }
        }

        #endregion

        #region construction - finalization

        /// <summary>
        /// Accept is seeded from the caller here as well, and Layer and Shape stay read-only.
        /// </summary>
        public BeforeInsertEventArgs(Layer layer, BaseShape shape, bool accept)
        {
            _layer = layer;
            _shape = shape;
            _accept = accept;
        }

        #endregion
    }

    /// <summary>
    /// Provides data for the UdfSolve event.
    /// </summary>
    public class UdfSolveEventArgs : EventArgs
    {
        #region member variables

        /// <summary>
        /// Null when the object is built through the five-argument constructor.
        /// </summary>
        private IShapeEnumerator _enumerator;
        private string _identifier;
        private ParameterCollection _parameters;
        private Layer _layer;
        private int _recordNo;
        private string _value;

        #endregion

        #region properties

        public IShapeEnumerator Enumerator
        {
            get { return _enumerator; }
        }

        public string Identifier
        {
            get { return _identifier; }
        }

        public ParameterCollection Parameters
        {
            get { return _parameters; }
        }

        public Layer Layer
        {
            get { return _layer; }
        }

        public int RecordNo
        {
            get { return _recordNo; }
        }

        /// <summary>
        /// The one writable member; it starts as the ident constructor argument, so a handler that
        /// never sets it leaves that string in place.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        #endregion

        #region construction - finalization

        /// <summary>
        /// Overload without an enumerator: it chains with a null enumerator. The argument named oid
        /// is stored as RecordNo, and ident becomes the initial Value.
        /// </summary>
        public UdfSolveEventArgs(string identifier, ParameterCollection parameters, Layer layer, int oid, string ident) : 
            this(identifier, parameters, layer, oid, ident, null)
        {

        }

        /// <summary>
        /// The ident parameter is copied into _value rather than _identifier, which takes the
        /// identifier argument.
        /// </summary>
        public UdfSolveEventArgs(string identifier, ParameterCollection parameters, Layer layer, int recordNo, string ident, IShapeEnumerator enumerator)
        {
            _identifier = identifier;
            _parameters = parameters;
            _layer = layer;
            _recordNo = recordNo;
            _value = ident;
            _enumerator = enumerator;
        }

        #endregion
    }

    /// <summary>
    /// Provides data for the "IsControlPointSelectable" event.
    /// </summary>
    public class IsControlPointSelectableEventArgs : EventArgs
    {
        #region member variables

        private BaseShape _shape;
        private Layer _layer;
        private int _recordNo;
        private int _index;
        private ControlPointType _controlPointType;

        /// <summary>
        /// Answer field, kept apart from the descriptive fields above; the constructor seeds it and
        /// the Accept setter lets a handler overwrite it.
        /// </summary>
        private bool _accept;

        #endregion

        #region properties

        public BaseShape Shape
        {
            get { return _shape; }
        }

        public Layer Layer
        {
            get { return _layer; }
        }

        public int RecordNo
        {
            get { return _recordNo; }
        }

        /// <summary>
        /// Index together with ControlPointType identifies which control point of the shape is
        /// meant.
        /// </summary>
        public int Index
        {
            get { return _index; }
        }

        public ControlPointType ControlPointType
        {
            get { return _controlPointType; }
        }

        public bool Accept
        {
            get { return _accept; }
            set { _accept = value; }
        }

        #endregion

        #region construction - finalization

        public IsControlPointSelectableEventArgs(BaseShape shape, Layer layer, int recordNo, int index, ControlPointType controlPointType, bool accept)
        {
            _shape = shape;
            _layer = layer;
            _recordNo = recordNo;
            _index = index;
            _controlPointType = controlPointType;
            _accept = accept;
        }

        #endregion
    }

    /// <summary>
    /// Provides data for the ControlPointChanged event.
    /// </summary>
    public class ControlPointChangedEventArgs : EventArgs
    {
        #region member variables

        private BaseShape _shape;
        private Layer _layer;
        private int _recordNo;
        private int _index;
        private ControlPointType _controlPointType;
        /// <summary>
        /// Position the control point has after the change; the old position is not carried.
        /// </summary>
        private PointReal _newPosition;

        #endregion

        #region properties

        public BaseShape Shape
        {
            get { return _shape; }
        }

        public Layer Layer
        {
            get { return _layer; }
        }

        public int RecordNo
        {
            get { return _recordNo; }
        }

        public int Index
        {
            get { return _index; }
        }

        public ControlPointType ControlPointType
        {
            get { return _controlPointType; }
        }

        public PointReal NewPosition
        {
            get { return _newPosition; }
        }

        #endregion

        #region construction - finalization

        public ControlPointChangedEventArgs(BaseShape shape, Layer layer, int recordNo, int index, ControlPointType controlPointType, PointReal newPosition)
        {
            _shape = shape;
            _layer = layer;
            _recordNo = recordNo;
            _index = index;
            _controlPointType = controlPointType;
            _newPosition = newPosition;
        }

        #endregion
    }

    /// <summary>
    /// Provides data for the Print events.
    /// </summary>
    public class PrintProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as given; the constructor does no clamping, so values outside 0 to 100 pass
        /// through unchanged.
        /// </summary>
        private int _percent;
        /// <summary>
        /// Set to false explicitly. The constructor takes only the percentage, so the only way to
        /// turn on cancellation is the setter.
        /// </summary>
        private bool _cancel = false;

        public int Percent
        {
            get { return _percent; }
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public PrintProgressEventArgs(int percent)
        {
            _percent = percent;
        }
    }

    public class ErrorEventArgs : EventArgs
    {
        private string _message;
        private bool _canContinue;

        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Seeded from the constructor and writable, so a handler can change whether work may go on
        /// after this Message.
        /// </summary>
        public bool CanContinue
        {
            get { return _canContinue; }
            set { _canContinue = value; }
        }

        public ErrorEventArgs(string message, bool canContinue)
        {
            _message = message;
            _canContinue = canContinue;
        }
    }

    public class TimerEventArgs : EventArgs
    {
        private bool _cancel;

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        /// <summary>
        /// Unlike PrintProgressEventArgs, the initial Cancel value here comes from the caller.
        /// </summary>
        public TimerEventArgs(bool cancel)
        {
            _cancel = cancel;
        }
    }
}
