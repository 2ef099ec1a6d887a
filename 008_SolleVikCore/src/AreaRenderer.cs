/*
 * Fills area shapes with a renderer-level brush while drawing through the LineRenderer pipeline.
 * Prepare resolves one brush per pass, either the assigned CustomBrush or one built from the inner
 * BrushStyle. Draw swaps that brush and the renderer's pen into each shape, draws it, then
 * restores the shape's own pen and brush. Unprepare disposes the brush only when Prepare built it.
 * Gradient fills get a brush per shape, sized to that shape's screen bounds and disposed right
 * after drawing.
 */
using System.Drawing;
using System.IO;

namespace SolleVik.Core
{
    public class AreaRenderer : LineRenderer
    {
        #region Public && internal properties

        /// <summary>
        /// Caller-owned brush: when set, it is used as is and Unprepare never disposes it.
        /// </summary>
        private Brush _CustomBrush;
        public Brush CustomBrush
        {
            get { return _CustomBrush; }
            set { _CustomBrush = value; }
        }

        /// <summary>
        /// Returns the live inner style, so edits to it change the brush built by the next Prepare
        /// and, for gradients, the brush built in each Draw.
        /// </summary>
        public BrushStyle BrushStyle
        {
            get { return _BrushStyle; }
        }
        #endregion

        #region Constructor
        public AreaRenderer()
        {
        }
        
        /// <summary>
        /// Reads the base renderer's data first and the brush style after it, the same order
        /// SaveToStream writes, so the two must change together.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            _BrushStyle.LoadFromStream(reader);
        }
        #endregion

        #region Overriden methods.

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            _BrushStyle.SaveToStream(writer);
        }

        /// <summary>
        /// Returns false only when the base renderer refuses to prepare; otherwise the shared brush
        /// is assigned and the result is true.
        /// </summary>
        public override bool Prepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            if (!base.Prepare(layer, grapher, graphics, clipArea))
                return false;
            bool res = false;
            if (_CustomBrush != null)
            {
                _BrushStyle.CustomBrush = _CustomBrush;
                res = true;
            }
            else
            {
                _BrushStyle.CustomBrush = _BrushStyle.CreateBrush();
                res = true;
            }
            return res;
        }

        public override bool Draw(Layer layer, int oid, Shape shape, Grapher grapher, Graphics graphics,
            RectReal clipArea, DrawMode mode, ShapeItem item)
        {
            // A shape without a pen style is drawn with its own styles and the method returns
            // false.
            if (shape.PenStyle == null)
            {
                shape.Draw(grapher, graphics, clipArea, mode);
                return false;
            }
            // ShapeItem is set before evaluating so that field expressions read this item's
            // values; a false result draws the shape unchanged and returns false.
            if (Solver != null && Solver.Expression != null)
            {
                Solver.ShapeItem = item;
                if (Solver.Expression.AsBoolean == false)
                {
                    shape.Draw(grapher, graphics, clipArea, mode);
                    return false;
                }
            }
            if (OnIsCustomShapeRendering())
            {
                OnCustomShapeRendering(layer, oid, shape, grapher, graphics, clipArea, mode, item);
                return true;
            }
            else
            {
                // Keeps the shape's own pen so it can be put back after drawing.
                Pen newPen = shape.PenStyle.CustomPen;
                shape.PenStyle.CustomPen = this.PenStyle.CustomPen;

                // oldShapeBrush holds the shape's brush for restoring, and gradientBrush holds the
                // only brush this method creates and must dispose.
                Brush oldShapeBrush = null;
                Brush gradientBrush = null;
                if (shape.BrushStyle != null)
                {
                    oldShapeBrush = shape.BrushStyle.CustomBrush;
                    if (_CustomBrush != null)
                        shape.BrushStyle.CustomBrush = _CustomBrush;
                    else
                    {
                        // Non-gradient fills reuse the single brush prepared in Prepare for every
                        // shape.
                        if (_BrushStyle.Style != FillStyle.Gradient)
                            shape.BrushStyle.CustomBrush = _BrushStyle.CustomBrush;
                        else
                        {
                            // A gradient depends on the area it spans, so it is built from this
                            // shape's bounds converted by grapher.RealToRect and disposed after
                            // the draw.
                            shape.BrushStyle.CustomBrush = gradientBrush =
                                _BrushStyle.CreateGradientBrush(_BrushStyle.GradientParameters, grapher.RealToRect(shape.Bounds));
                        }
                    }
                }
                // Drawing happens with the swapped pen and brush; the following lines restore the
                // shape's own pen and brush so its styles are unchanged afterwards.
                shape.Draw(grapher, graphics, clipArea, mode);
                shape.PenStyle.CustomPen = newPen;
                if (shape.BrushStyle != null)
                    shape.BrushStyle.CustomBrush = oldShapeBrush as Brush;
                if (gradientBrush != null)
                    gradientBrush.Dispose();
                return true;
            }
        }

        public override void Unprepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            base.Unprepare(layer, grapher, graphics, clipArea);
            // Only a brush built by Prepare (no CustomBrush assigned) is disposed here; clearing
            // the reference stops it being disposed twice.
            if (_CustomBrush == null && _BrushStyle.CustomBrush != null)
            {
                _BrushStyle.CustomBrush.Dispose();
                _BrushStyle.CustomBrush = null;
            }
        }
        #endregion

        #region Private

        private BrushStyle _BrushStyle = new BrushStyle();

        #endregion
    }
}
