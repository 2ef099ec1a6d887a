/*
 * On each mouse press on the focused map control, looks for a shape of the layer named by
 * SearchLayerName under the pointer and raises TrackedShapeClick with what it found. Optionally it
 * also makes that shape the selection. The search includes non-selectable shapes and uses the
 * aperture width from the preferences.
 */
using System;
using System.ComponentModel;
using SolleVik.Core;

namespace SolleVik.WinForms.Actions
{
    /// <summary>The shape clicked (Layer null and Oid -1 for empty map space) and where.</summary>
    public class TrackedShapeClickEventArgs : EventArgs
    {
        public TrackedShapeClickEventArgs(Layer layer, int oid, PointReal point)
        {
            Layer = layer;
            Oid = oid;
            Point = point;
        }

        public Layer Layer { get; private set; }
        public int Oid { get; private set; }
        public PointReal Point { get; private set; }
    }

    /// <summary>
    /// Reports each click on the map with the shape of SearchLayerName under it; with
    /// AllowHighlight the shape clicked becomes the selection.
    /// </summary>
    public class ShapeClickedAction : MapAction
    {
        public ShapeClickedAction() { }

        public ShapeClickedAction(IContainer container) : base(container) { }

        public bool AllowHighlight { get; set; }

        public string SearchLayerName { get; set; }

        public event EventHandler<TrackedShapeClickEventArgs> TrackedShapeClick;

        protected internal override void OnMouseDown(MouseEventArgs2D e)
        {
            base.OnMouseDown(e);
            MapControl mc = Commander != null ? Commander.FocusedMapControl : null;
            if (mc == null) return;
            Layer layer;
            int oid, numPoint;
            bool found = Misc.FindShape(mc.Gis, mc.TileMap, mc.Grapher, mc.CurrentViewArea, e.X, e.Y, Globals.Preferences.ApertureWidth,
                SearchLayerName, out layer, out oid, out numPoint, null, FindOptions.IncludeNonSelectables, null, null);
            // The selection is cleared even when nothing was found, so a click on empty space
            // removes any highlight.
            if (AllowHighlight)
            {
                mc.GraphicMaster.Selection.Clear();
                if (found) mc.GraphicMaster.Selection.Add(layer, oid);
                mc.Invalidate();
            }
            // When nothing is found, the event carries a null layer and oid -1 instead of whatever
            // the search left in its out values.
            if (TrackedShapeClick != null)
                TrackedShapeClick(this, new TrackedShapeClickEventArgs(found ? layer : null, found ? oid : -1, e.PointReal));
        }
    }
}
