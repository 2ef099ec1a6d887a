/*
 * Lets a layer draw its shapes with one pen of its own instead of each shape's pen. Prepare builds
 * that pen once before drawing, Draw lends it to each shape for a single call and then puts back
 * the shape's own pen, and Unprepare disposes the pen it built. The three calls must run in that
 * order around a draw pass.
 */
using System.Drawing;
using System.IO;

namespace SolleVik.Core
{
    /// <summary>
    /// Draws the shapes of a layer with its own pen, put on each shape for the one Draw call.
    /// </summary>
    public class LineRenderer : BaseRenderer
    {
        private readonly PenStyle _PenStyle = new PenStyle();
        /// <summary>
        /// Supplied by the caller; this class never disposes it.
        /// </summary>
        private Pen _CustomPen;

        public PenStyle PenStyle
        {
            get { return _PenStyle; }
        }

        /// <summary>A pen that, when set, is used instead of one made from PenStyle.</summary>
        public Pen CustomPen
        {
            get { return _CustomPen; }
            set { _CustomPen = value; }
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            _PenStyle.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            _PenStyle.SaveToStream(writer);
        }

        public override bool Prepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            if (!base.Prepare(layer, grapher, graphics, clipArea))
                return false;
            if (grapher != null) // counting records (RecalculateFrequency) prepares without a grapher and needs no pen
                _PenStyle.CustomPen = _CustomPen ?? _PenStyle.CreatePen((float)grapher.GetPenWeight(_PenStyle.Weight));
            return true;
        }

        public override bool Draw(Layer layer, int oid, Shape shape, Grapher grapher, Graphics graphics,
            RectReal clipArea, DrawMode mode, ShapeItem item)
        {
            // A shape without a pen style is drawn as it is, and false tells the caller the layer
            // pen was not used.
            if (shape.PenStyle == null)
            {
                shape.Draw(grapher, graphics, clipArea, mode);
                return false;
            }
            // When the layer has an expression, a shape for which it evaluates to false keeps its
            // own pen, and the method returns false.
            if (Solver != null && Solver.Expression != null)
            {
                Solver.ShapeItem = item;
                if (!Solver.Expression.AsBoolean)
                {
                    shape.Draw(grapher, graphics, clipArea, mode);
                    return false;
                }
            }
            // A custom rendering handler replaces the normal drawing, and this still counts as
            // rendered, so it returns true.
            if (OnIsCustomShapeRendering())
            {
                OnCustomShapeRendering(layer, oid, shape, grapher, graphics, clipArea, mode, item);
                return true;
            }
            // The shape's own custom pen is saved and restored after the call, so the layer pen
            // never stays on the shape.
            Pen oldPen = shape.PenStyle.CustomPen;
            shape.PenStyle.CustomPen = _PenStyle.CustomPen;
            shape.Draw(grapher, graphics, clipArea, mode);
            shape.PenStyle.CustomPen = oldPen;
            return true;
        }

        public override void Unprepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            base.Unprepare(layer, grapher, graphics, clipArea);
            // Only a pen that Prepare created is disposed; a CustomPen set by the caller is left
            // alone.
            if (_CustomPen == null && _PenStyle.CustomPen != null)
            {
                _PenStyle.CustomPen.Dispose();
                _PenStyle.CustomPen = null;
            }
        }
    }
}
