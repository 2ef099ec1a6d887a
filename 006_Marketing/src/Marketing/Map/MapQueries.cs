using System.Collections.Generic;
using Shared;
using SolleVik.Core;

namespace Marketing.Map
{
    /// <summary>
    /// The map's query tool: filters the customers layer to the customers whose marker lies inside
    /// a sector of the sectors layer, and repaints the map.
    /// </summary>
    internal static class MapQueries
    {
        internal static void Open()
        {
            Gis gis = LauncherProgram.MapWindow.Gis;
            Layer customers = gis.Layers[LayerNames.SELMGR], sectors = gis.Layers[LayerNames.SECT];
            if (customers == null || sectors == null) return;
            var inside = new List<int>();
            foreach (ShapeItem sector in sectors.GetShapeItems())
            {
                Shape polygon = sector.LoadShape();
                if (polygon == null) continue;
                foreach (ShapeItem marker in customers.GetShapeItems(sector.Bounds))
                {
                    Shape shape = marker.LoadShape();
                    if (shape != null && !inside.Contains(marker.Oid) && Contains(polygon.Points, shape.Points[0])) inside.Add(marker.Oid);
                }
            }
            customers.FilteredOids.Clear();
            customers.FilteredOids.AddRange(inside);
            LauncherProgram.MapWindow.MapControl.RepaintAsync();
        }

        // Ray casting: a point is inside when a ray from it crosses the outline an odd number of times.
        static bool Contains(Vector outline, PointReal p)
        {
            bool inside = false;
            for (int i = 0, j = outline.Count - 1; i < outline.Count; j = i++)
                if ((outline[i].Y > p.Y) != (outline[j].Y > p.Y) &&
                    p.X < (outline[j].X - outline[i].X) * (p.Y - outline[i].Y) / (outline[j].Y - outline[i].Y) + outline[i].X)
                    inside = !inside;
            return inside;
        }
    }
}
