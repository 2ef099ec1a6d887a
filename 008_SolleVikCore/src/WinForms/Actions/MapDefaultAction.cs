/*
 * Turns a left press, a drag and a release into a select-and-move gesture, keeping the state
 * between the three handlers in _Dragging, _Moved and _Last. The press decides whether a drag
 * starts. Each move shifts the selection by the distance since the previous move. The release
 * reports the transforms only if a move was applied.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SolleVik.Core;

namespace SolleVik.WinForms.Actions
{
    /// <summary>
    /// The commander's action while no other runs: a left press on a shape selects it (on empty
    /// map space it clears the selection), dragging moves the selected shapes of editable layers,
    /// and the release after a move reports each moved shape through Gis.OnShapeTransformed.
    /// </summary>
    public class MapDefaultAction : MapAction
    {
        /// <summary>
        /// _Dragging is true only from a press that hit a shape until the next release; _Moved
        /// records whether any move shifted shapes in that span.
        /// </summary>
        private bool _Dragging, _Moved;
        private PointReal _Last;

        protected internal override void OnMouseDown(MouseEventArgs2D e)
        {
            base.OnMouseDown(e);
            MapControl mc = Commander.FocusedMapControl;
            if (mc == null || e.Button != MouseButtons.Left) return;
            Layer layer;
            int oid, numPoint;
            Selection selection = mc.GraphicMaster.Selection;
            _Dragging = MapUtils.FindShape(mc.GraphicMaster, e.X, e.Y, out layer, out oid, out numPoint);
            if (!_Dragging) selection.Clear();
            else if (!selection.IsSelected(layer, oid)) { selection.Clear(); selection.Add(layer, oid); }
            _Moved = false;
            _Last = e.PointReal;
            mc.Invalidate();
        }

        protected internal override void OnMouseMove(MouseEventArgs2D e)
        {
            base.OnMouseMove(e);
            MapControl mc = Commander.FocusedMapControl;
            if (!_Dragging || mc == null || e.PointReal.Equals(_Last)) return;
            // The shift is incremental. With _Last at (10,5) and the mouse at (12,4), the
            // translation is (2,-1); _Last then becomes (12,4), so the next move does not apply
            // that shift again.
            MatrixReal t = MatrixReal.Translate2D(e.PointReal.X - _Last.X, e.PointReal.Y - _Last.Y);
            foreach (KeyValuePair<Layer, List<int>> pair in mc.GraphicMaster.Selection)
            {
                if (!pair.Key.Editable) continue;
                foreach (int oid in pair.Value)
                {
                    Shape shape = pair.Key.LoadShape(oid);
                    if (shape == null) continue;
                    shape.TransformMatrix = t;
                    shape.ApplyTransform();
                    pair.Key.UpdateShape(oid, shape);
                }
            }
            _Last = e.PointReal;
            _Moved = true;
            mc.Invalidate();
        }

        protected internal override void OnMouseUp(MouseEventArgs2D e)
        {
            base.OnMouseUp(e);
            MapControl mc = Commander.FocusedMapControl;
            // This is read before _Dragging is reset, so a press and release with no move between
            // them reports nothing.
            bool moved = _Dragging && _Moved;
            _Dragging = false;
            if (!moved || mc == null) return;
            foreach (KeyValuePair<Layer, List<int>> pair in mc.GraphicMaster.Selection)
                if (pair.Key.Editable)
                    foreach (int oid in pair.Value) mc.Gis.OnShapeTransformed(pair.Key, oid);
        }
    }
}
