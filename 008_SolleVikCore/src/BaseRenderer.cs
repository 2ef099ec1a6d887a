using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
    /// <summary>
    /// Represents the base class for all rendering classes.
    /// </summary>
    public abstract class BaseRenderer
    {
        /// <summary>
        /// A protected EventHandlerList that contains the handlers for all events fired in a descendant renderer.
        /// </summary>
        protected EventHandlerList handlers = new EventHandlerList();

        private ExpressionSolver _Solver;
        private string _Expression;
        private string _Legend;
        private int _Frequency;
        private int _Tag;

        /// <summary>
        /// Initializes a new instance of BaseRenderer.
        /// </summary>
        protected BaseRenderer()
        {
        }

        private CustomShapeRenderingEventHandler _CustomShapeRendering;
        /// <summary>
        /// Occurs when a shape is about to be rendered on the drawing surface. 
        /// You can use this event to rewrite rendering as you want
        /// </summary>
        public event CustomShapeRenderingEventHandler CustomShapeRendering
        {
            add
            {
                // The add accessor retries until no other thread has swapped the delegate between
                // the read and the exchange, so concurrent subscriptions are never lost.
                CustomShapeRenderingEventHandler handler = this._CustomShapeRendering;
                CustomShapeRenderingEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Delegate.Combine returns a new delegate and leaves comparand unchanged,
                    // which is what lets the compare-exchange detect a race.
                    CustomShapeRenderingEventHandler value2 = (CustomShapeRenderingEventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange returns the value it found; if that differs from comparand
                    // another thread won and the loop rebuilds from the newer delegate.
                    handler = System.Threading.Interlocked.CompareExchange<CustomShapeRenderingEventHandler>(ref this._CustomShapeRendering, value2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                // Same lock-free retry as add, using Delegate.Remove; removing a handler that was
                // never added leaves the delegate as it was.
                CustomShapeRenderingEventHandler handler = this._CustomShapeRendering;
                CustomShapeRenderingEventHandler comparand;
                do
                {
                    comparand = handler;
                    CustomShapeRenderingEventHandler value2 = (CustomShapeRenderingEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<CustomShapeRenderingEventHandler>(ref this._CustomShapeRendering, value2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Determines whether the OnCustomShapeRendering should be called.
        /// </summary>
        /// <returns>Returns boolean indicator controlling whether OnCustomShapeRendering should be called.</returns>
        protected bool OnIsCustomShapeRendering()
        {
            return (this._CustomShapeRendering != null);
        }
        /// <summary>
        /// Raises the CustomShapeRendering event.
        /// </summary>
        /// <param name="layer">The layer of the shape.</param>
        /// <param name="oid">The object ID.</param>
        /// <param name="shape">The shape to be rendered.</param>
        /// <param name="grapher">The Grapher object.</param>
        /// <param name="graphics">The Graphics object used to draw.</param>
        /// <param name="clipArea">ClipArea for painting.</param>
        /// <param name="mode">The mode in which the item will be painted.</param>
        /// <param name="item">The shape item.</param>
        /// <returns>Returns boolean indiciating if the event was fired by OnCustomShapeRendering. 
        /// This will be true if the event has been handled and picture will not be painted by GraphicMaster.</returns>
        protected bool OnCustomShapeRendering(Layer layer, Int32 oid, Shape shape, Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode, ShapeItem item)
        {
            // The field is read twice here, so a handler removed on another thread between the
            // test and the call can leave a null delegate at the invocation.
            if (this._CustomShapeRendering != null)
            {
                CustomShapeRenderingEventArgs e = new CustomShapeRenderingEventArgs(layer, oid, shape, grapher, graphics, clipArea, mode, item);
                this._CustomShapeRendering(this, e);
                // True means subscribers were called, not that any of them drew; Draw callers
                // treat it as "default drawing not needed".
                return true;
            }
            return false;
        }

        /// <summary>
        /// Occurs when a renderer sample is about to be rendered on the drawing surface. 
        /// You can use this event to rewrite rendering as you want
        /// </summary>
        public event CustomSampleRenderingEventHandler CustomSampleRendering
        {
            // Sample handlers live in the shared EventHandlerList under a string key, unlike shape
            // handlers which use their own field; the key must match the lookups below exactly.
            add { this.handlers.AddHandler("CustomSampleRendering", value); }
            remove { this.handlers.RemoveHandler("CustomSampleRendering", value); }
        }

        /// <summary>
        /// Determines whether the OnCustomSampleRendering should be called.
        /// </summary>
        /// <returns>Returns boolean indicator controlling whether OnCustomSampleRendering should be called.</returns>
        protected bool OnIsCustomSampleRendering()
        {
            return (this.handlers["CustomSampleRendering"] as CustomSampleRenderingEventHandler != null);
        }
        /// <summary>
        /// Raises the CustomSampleRendering event.
        /// </summary>
        /// <paramname="graphics">The Graphics object used to draw.</param>
        /// <paramname="drawArea">DrawArea for painting.</param>
        /// <paramname="backColor">The default back color for the renderer sample.</param>
        /// <returns>Returns boolean indiciating if the event was fired by OnCustomSampleRendering. 
        /// This will be true if the event has been handled and picture will not be painted by GraphicMaster.</returns>
        protected bool OnCustomSampleRendering(Graphics graphics, Rectangle drawArea, Color backColor)
        {
            CustomSampleRenderingEventHandler handler = this.handlers["CustomSampleRendering"] as CustomSampleRenderingEventHandler;
            if (handler != null)
            {
                CustomSampleRenderingEventArgs e = new CustomSampleRenderingEventArgs(graphics, drawArea, backColor);
                handler(this, e);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Renders a sample of the renderer.
        /// </summary>
        /// <paramname="graphics">The Graphics object used to draw.</param>
        /// <paramname="drawArea">DrawArea for painting.</param>
        /// <paramname="backColor">The default back color for the renderer sample.</param>
        public virtual void RenderSample(Graphics graphics, Rectangle drawArea, Color backColor)
        {
            // The base sample draws nothing by itself; the return value of the event is ignored
            // here, so descendants decide whether to draw after it.
            OnCustomSampleRendering(graphics, drawArea, backColor);
        }

        /// <summary>
        /// Gets the ExpressionSolver of the renderer.
        /// </summary>
        internal ExpressionSolver Solver
        {
            get { return _Solver; }
            set { _Solver = value; }
        }
        /// <summary>
        /// Gets or sets the expression of the renderer.
        /// </summary>
        public string Expression
        {
            get { return _Expression; }
            set { _Expression = value; }
        }

        /// <summary>
        /// Gets or sets the legend of the renderer.
        /// </summary>
        public string Legend
        {
            get { return _Legend; }
            set { _Legend = value; }
        }
        /// <summary>
        /// Gets or sets the frequency of the renderer.
        /// </summary>
        public int Frequency
        {
            get { return _Frequency; }
            set { _Frequency = value; }
        }
        /// <summary>
        /// Gets or sets tag information associated with the renderer.
        /// </summary>
        public int Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        /// <summary>
        /// Determines whether a layer can be rendered.
        /// </summary>
        /// <param name="layer">The layer instance.</param>
        /// <param name="item">The shape item used to apply to expression solver.</param>
        /// <returns>Returns true if the layer can be rendered, otherwise false.</returns>
        public bool CanRender(Layer layer, ShapeItem item)
        {
            // With no solver, either because Prepare was not called or the expression was empty,
            // every shape passes.
            if (_Solver == null || _Solver.Expression == null)
                return true;
            // The solver evaluates against whatever ShapeItem was set last, so the item must be
            // assigned before reading AsBoolean.
            Solver.ShapeItem = item;
            return _Solver.Expression.AsBoolean;
        }

        /// <summary>
        /// A virtual method called while drawing a layer shape on the display.
        /// </summary>
        /// <param name="layer">Represents the layer that the drawing ocurs in.</param>
        /// <param name="oid">The object ID.</param>
        /// <param name="shape">Represents the shape of the renderer to be drawn.</param>
        /// <param name="grapher">The Grapher that is encapsulating the graphics to be drawn on.</param>
        /// <param name="graphics">Represents the graphics object to be drawn.</param>
        /// <param name="clipArea">Represents the area of the map display that is to be drawn (the clip area) in PointReal.</param>
        /// <param name="mode">The draw mode.</param>
        /// <param name="item">The shape item.</param>
        /// <returns>Returns true if drawing by this method is done and default drawing is not needed, otherwise false.</returns>
        public virtual bool Draw(Layer layer, Int32 oid, Shape shape, Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode, ShapeItem item)
        {
            return OnCustomShapeRendering(layer, oid, shape, grapher, graphics, clipArea, mode, item);
        }

        /// <summary>
        /// Loads the renderer from a stream.
        /// </summary>
        /// <param name="renderer">The stream object.</param>
        public virtual void LoadFromStream(BinaryReader renderer)
        {
            // The version byte is read to keep the stream position aligned but is not checked; the
            // layout must stay in step with SaveToStream.
            Byte version = renderer.ReadByte();
            Byte hasExpression = renderer.ReadByte();
            if (hasExpression != 0)
                _Expression = renderer.ReadString();
            else
                _Expression = null;

            // Each optional string is preceded by a flag byte: nonzero means a string follows,
            // zero means null.
            _Legend = (renderer.ReadByte() != 0) ? renderer.ReadString() : null;
            _Frequency = renderer.ReadInt32();
            _Tag = renderer.ReadInt32();
        }

        /// <summary>
        /// Saves the renderer to a stream.
        /// </summary>
        /// <param name="writer">The stream object.</param>
        public virtual void SaveToStream(BinaryWriter writer)
        {
            // Always writes version 100; LoadFromStream consumes this byte without acting on it.
            Byte version = 100;
            writer.Write(version);

            // Whitespace-only text is saved as absent, so it loads back as null rather than as the
            // original string.
            byte hasExpression = ((_Expression != null) && (_Expression.Trim().Length > 0)) ? (byte)1 : (byte)0;
            writer.Write(hasExpression);
            if (hasExpression != 0)
                writer.Write(_Expression);

            // The same flag variable is reused for the legend flag.
            hasExpression = ((_Legend != null) && (_Legend.Trim().Length > 0)) ? (byte)1 : (byte)0;

            writer.Write(hasExpression);
            if (hasExpression != 0)
                writer.Write(_Legend);

            // Field order after the strings is Frequency then Tag, each as a 4-byte Int32,
            // matching the read order in LoadFromStream.
            writer.Write(_Frequency);
            writer.Write(_Tag);
        }

        /// <summary>
        /// Prepares the layer with the renderer.
        /// </summary>
        /// <paramname="layer">The layer object.</param>
        /// <paramname="grapher">The Grapher object.</param>
        /// <paramname="graphics">The graphics object.</param>
        /// <paramname="clipArea">The area where drawing is done.</param>
        /// <returns>True if the layer is to be drawn, False otherwise.</returns>
        public virtual bool Prepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            // The solver from an earlier Prepare is dropped first, so an expression cleared since
            // then no longer filters shapes.
            _Solver = null;
            if (layer != null && !String.IsNullOrEmpty(_Expression))
            {
                _Solver = new ExpressionSolver(layer);
                _Solver.ParseExpression(_Expression);
                // A parse that yields nothing or a non-boolean result is reported, but the solver
                // is kept and true is still returned, so drawing goes ahead.
                if (_Solver.Expression == null || _Solver.Expression.ExpressionType != ExpressionType.Boolean)
                {
                    Globals.GisError(SolleVik.StringManager.Strings.Layer_WrongExpression);
                }
            }
            return true;
        }

        /// <summary>
        /// Unprepares the layer after preparation.
        /// </summary>
        /// <paramname="layer">The layer object.</param>
        /// <paramname="grapher">The Grapher object.</param>
        /// <paramname="graphics">The graphics object.</param>
        /// <paramname="clipArea">The area where drawing is done.</param>
        public virtual void Unprepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            // Releasing the solver makes CanRender pass every shape until the next Prepare.
            if (_Solver != null) _Solver = null;
        }
    }
}
