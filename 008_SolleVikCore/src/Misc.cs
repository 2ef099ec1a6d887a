using System;
using System.Collections.Generic;
using System.Drawing;
using SolleVik.Core.GMap;

namespace SolleVik.Core
{
    /// <summary>
    /// Hit testing of the shapes under a screen point.
    /// </summary>
    public static class Misc
    {
        /// <summary>
        /// Finds the shapes under the pixel (x, y) within aperture pixels, topmost layer first:
        /// only visible layers, selectable ones unless IncludeNonSelectables, those in
        /// selectedLayers when given, the named layer when layerName is not empty, and not the
        /// oids in discardShapes. With a list every hit is added to it; without one the search
        /// stops at the first hit. resultNumPoint is the hit code of the first hit (a node index,
        /// or PICKED_SEGMENT / PICKED_INTERIOR).
        /// </summary>
        public static bool FindShape(Gis gis, TileMap tileMap, Grapher grapher, RectReal visualWindow, double x, double y, int aperture,
            string layerName, out Layer resultLayer, out int resultOid, out int resultNumPoint, List<LayerOidPair> list,
            FindOptions options, List<string> selectedLayers, List<int> discardShapes)
        {
            resultLayer = null;
            resultOid = -1;
            resultNumPoint = Globals.PICKED_NONE;
            PointReal p = grapher.PointToReal(new PointF((float)x, (float)y));
            double ap = Math.Abs(grapher.PixelsToRealX(aperture) - grapher.PixelsToRealX(0));
            RectReal box = new RectReal(p.X - ap, p.Y - ap, p.X + ap, p.Y + ap);
            bool found = false;
            for (int i = gis.Layers.Count - 1; i >= 0; i--)
            {
                Layer layer = gis.Layers[i];
                if (!layer.Visible || !layer.IsOpened || layer.Storage == null) continue;
                if (!layer.Selectable && options != FindOptions.IncludeNonSelectables) continue;
                if (!string.IsNullOrEmpty(layerName) && string.Compare(layer.Name, layerName, true) != 0) continue;
                if (selectedLayers != null && selectedLayers.Count > 0 && !selectedLayers.Exists(n => string.Compare(n, layer.Name, true) == 0)) continue;
                using (ShapeItems items = layer.GetShapeItems(box))
                {
                    foreach (ShapeItem item in items)
                    {
                        if (item.IsDeleted) continue;
                        int oid = item.Oid;
                        if (discardShapes != null && discardShapes.Contains(oid)) continue;
                        Shape shape = item.LoadShape();
                        if (shape == null) continue;
                        double dist = 0;
                        int code = shape.PointCode(p, ap, ref dist, Globals.Preferences.SelectPickingInside, false);
                        if (code < Globals.PICKED_INTERIOR) continue;
                        if (!found)
                        {
                            resultLayer = layer;
                            resultOid = oid;
                            resultNumPoint = code;
                            found = true;
                        }
                        if (list == null) return true;
                        list.Add(new LayerOidPair(layer, oid));
                    }
                }
            }
            return found;
        }
    }
}
