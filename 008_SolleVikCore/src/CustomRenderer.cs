/*
 * Draws each shape of a layer through the shape's own Draw, optionally swapping in a renderer-wide
 * pen and brush, and lets subscribers veto or replace the drawing of single shapes. A pass runs
 * Prepare once, which raises CustomLayerRendering, then Draw for each shape, then Unprepare, which
 * disposes the override pen and brush and raises CustomLayerRendered. All four events live in the
 * inherited handlers list under string keys. Each OnIs method reports whether anyone is
 * subscribed. Draw filters shapes through the inherited Solver expression before any shape event
 * fires.
 */
using System.Drawing;
using SolleVik.Core.Expressions;


namespace SolleVik.Core
{
	public class CustomRenderer : BaseRenderer
	{
        /// <summary>
        /// Create a new custom layer rendering
        /// </summary>
        public event CustomLayerRenderEventHandler CustomLayerRendering
        {
            // The key string must be the same one used in remove and in OnCustomLayerRendering,
            // because the handlers list stores and looks up delegates by key.
            add { handlers.AddHandler("CustomLayerRendering", value); }
            remove { handlers.RemoveHandler("CustomLayerRendering", value); }
        }

        /// <summary>
        /// Rise custom layer rendering
        /// </summary>
        public void OnCustomLayerRendering(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            // The cast yields null when no delegate is stored under the key, so raising with no
            // subscribers does nothing.
            CustomLayerRenderEventHandler eh = handlers["CustomLayerRendering"] as CustomLayerRenderEventHandler;
            if (eh != null)
            {
                CustomLayerRenderEventArgs arg = new CustomLayerRenderEventArgs(layer, grapher, graphics, clipArea);
                eh(this, arg);
            }
        }

        /// <summary>
        /// Validate if called CustomLayerRendering
        /// </summary>
        public bool OnIsCustomLayerRendering()
        {
            // True as soon as at least one handler is subscribed; nothing is raised.
            return (handlers["CustomLayerRendering"] as CustomLayerRenderEventHandler) != null;
        }

        /// <summary>
        /// End custom layer rendering
        /// </summary>
        public event CustomLayerRenderEventHandler CustomLayerRendered
        {
            add { handlers.AddHandler("CustomLayerRendered", value); }
            remove { handlers.RemoveHandler("CustomLayerRendered", value); }
        }

        /// <summary>
        /// Rise end custom layer rendering
        /// </summary>
        public void OnCustomLayerRendered(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            CustomLayerRenderEventHandler eh = handlers["CustomLayerRendered"] as CustomLayerRenderEventHandler;
            if (eh != null)
            {
                CustomLayerRenderEventArgs arg = new CustomLayerRenderEventArgs(layer, grapher,graphics, clipArea);
                eh(this, arg);
            }
        }
        
        /// <summary>
        /// Validate if called CustomLayerRendered
        /// </summary>
        public bool OnIsCustomLayerRendered()
        {
            return (handlers["CustomLayerRendered"] as CustomLayerRenderEventHandler) != null;
        }


        /// <summary>
        /// Rised while the shape is rendering
        /// </summary>
        public event ShapePaintingEventHandler ShapeRendering
        {
            add { handlers.AddHandler("ShapeRendering", value); }
            remove { handlers.RemoveHandler("ShapeRendering", value); }
        }

        /// <summary>
        /// Rise while the shape is rendering 
        /// </summary>
        public void OnShapeRendering(Layer layer, int oid, Shape shape,Grapher grapher,Graphics graphics,RectReal worldRect,DrawMode mode,out bool handled, ShapeItem item)
        {
            ShapePaintingEventHandler eh = handlers["ShapeRendering"] as ShapePaintingEventHandler;
            // Set before any handler runs, so the caller sees false when nobody is subscribed.
            handled = false;

            if (eh != null)
            {
                ShapePaintingEventArgs arg = new ShapePaintingEventArgs(layer,oid, shape, grapher, graphics, worldRect, mode, item);
                eh(this, arg);
                // All subscribers share one argument object, so the caller gets the Handled value
                // left by the last one to run.
                handled = arg.Handled;
            }
        }

        
        /// <summary>
        /// Validate if called ShapeRendering
        /// </summary>
        public bool OnIsShapeRendering()
        {
            return (handlers["ShapeRendering"] as ShapePaintingEventHandler) != null;
        }


        /// <summary>
        /// Rised after the shape rendering
        /// </summary>
        public event ShapePaintedEventHandler ShapeRendered
        {
            add { handlers.AddHandler("ShapeRendered", value); }
            remove { handlers.RemoveHandler("ShapeRendered", value); }
        }

        /// <summary>
        /// Rise after the shape rendering
        /// </summary>
        public void OnShapeRendered(Layer layer, int oid, Shape shape, Grapher grapher, Graphics graphics, RectReal worldRect, DrawMode drawMode)
        {
            ShapePaintedEventHandler eh = handlers["ShapeRendered"] as ShapePaintedEventHandler;
            if (eh != null)
            {
                ShapePaintedEventArgs arg = new ShapePaintedEventArgs(layer, oid, shape, grapher, graphics, worldRect, drawMode);
                eh(this, arg);
            }
        }

        /// <summary>
        /// Validate if called ShapeRendered
        /// </summary>
        public bool OnIsShapeRendered()
        {
            return (handlers["ShapeRendered"] as ShapePaintedEventHandler) != null;
        }


        /// <summary>
        /// Override styles held by the renderer: Draw pushes them into each shape for one draw, and
        /// Unprepare disposes the pen and brush and clears all three.
        /// </summary>
        private Pen _Pen;
        private Brush _Brush;
        private MarkerStyle _SymbolStyle;

        
        /// <summary>
        /// Definition of the pen that will be used to paint all ShapeItems.
        /// </summary>
        public Pen Pen { get { return _Pen; } set { _Pen = value; } }
        
        /// <summary>
        /// Definition of the brush that will be used to paint all ShapeItems.
        /// </summary>
        public Brush Brush { get { return _Brush; } set { _Brush = value; } }
 
        /// <summary>
        /// Definition of the symbol that will be used to paint all ShapeItems.
        /// </summary>
        public MarkerStyle SymbolStyle { get { return _SymbolStyle; } }


        /// <summary>
        /// When the base preparation fails, this returns false without raising
        /// CustomLayerRendering, so subscribers only hear about passes that start.
        /// </summary>
        public override bool Prepare(Layer layer,Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            if(!base.Prepare (layer, grapher, graphics, clipArea)) { return false; }

            OnCustomLayerRendering(layer, grapher, graphics, clipArea);
            return true;
        }

        public override bool Draw(Layer layer, int oid, Shape shape, Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode, ShapeItem item)
        {
            // The expression is evaluated against the item assigned just before it, so the result
            // can differ per item; a false result skips the shape and reports false.
            if(Solver != null && Solver.Expression != null) 
            {
                Solver.ShapeItem = item;
                if(!Solver.Expression.AsBoolean) return false;
            }

            // A custom shape rendering subscriber replaces everything below: no style override, no
            // ShapeRendering or ShapeRendered event and no call to shape.Draw.
            if(OnIsCustomShapeRendering()) 
            {
                OnCustomShapeRendering(layer, oid, shape, grapher, graphics, clipArea, mode, item);
                return true;
            }

            // The override pen and brush are assigned into the shape's own styles while drawing,
            // and the shape's previous pen and brush are put back afterwards.
            var oldPen = shape.PenStyle != null ? shape.PenStyle.CustomPen : null;
            var oldBrush = shape.BrushStyle != null ? shape.BrushStyle.CustomBrush : null;
            // An override is applied only when the shape has that style and the renderer has an
            // override, and the restore lines use the same test, so a shape without a PenStyle is
            // left untouched.
            if(shape.PenStyle != null && _Pen != null) shape.PenStyle.CustomPen = _Pen;
            if(shape.BrushStyle != null && _Brush != null) shape.BrushStyle.CustomBrush = _Brush;
            // The marker style object itself is swapped, unlike pen and brush, which go through
            // CustomPen and CustomBrush.
            if(shape.MarkerStyle != null && _SymbolStyle != null) shape.MarkerStyle = _SymbolStyle;

            bool handled;
            OnShapeRendering(layer, oid, shape, grapher, graphics, clipArea, mode,out handled, item);
            // A subscriber that handled the shape has drawn it itself, so shape.Draw and
            // ShapeRendered are skipped and false is returned once the shape's own pen and brush
            // are put back.
            if(handled) 
            {
                if(shape.PenStyle != null && _Pen != null) shape.PenStyle.CustomPen = oldPen;
                if(shape.BrushStyle != null && _Brush != null) shape.BrushStyle.CustomBrush = oldBrush;
                return false;
            }
            shape.Draw(grapher, graphics, clipArea, mode);
            // Raised before the styles are restored, so ShapeRendered subscribers still see the
            // override pen and brush on the shape.
            OnShapeRendered(layer, oid, shape, grapher, graphics, clipArea, mode);
            if(shape.PenStyle != null && _Pen != null) shape.PenStyle.CustomPen = oldPen;
            if(shape.BrushStyle != null && _Brush != null) shape.BrushStyle.CustomBrush = oldBrush;
            return true;
        }

        /// <summary>
        /// The Pen and Brush assigned through the properties are disposed here, so the renderer
        /// owns them; afterwards both are null and later passes use each shape's own styles unless
        /// new ones are assigned.
        /// </summary>
        public override void Unprepare(Layer layer,Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            if(_Pen != null) 
            {
                _Pen.Dispose();
                _Pen = null;
            }

            if(_Brush != null) 
            {
                _Brush.Dispose();
                _Brush = null;
            }

            if(_SymbolStyle != null) _SymbolStyle = null;

            // Raised last, after the override styles are cleared.
            OnCustomLayerRendered(layer, grapher, graphics, clipArea);
        }
    }
}
