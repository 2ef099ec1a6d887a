/*
 * Simplifies a polyline by the Douglas-Peucker method, using a stack of index ranges instead of
 * recursion. Each range is split at its interior point farthest from the segment joining its ends,
 * but only when that distance exceeds the tolerance. Kept points are marked in a bool array and
 * collected in their original order. The overload with keptIndices maps the result back to input
 * positions.
 */
using System;
using System.Collections.Generic;

namespace SolleVik.Core
{
    /// <summary>
    /// Reduces a polyline to the points that keep it within a tolerance of the original (Douglas-Peucker).
    /// </summary>
    public static class DouglasPeuckerLineSimplifier
    {
        /// <summary>As Simplify; keptIndices, when given, receives the indices of the points kept.</summary>
        public static List<PointReal> Simplify(List<PointReal> points, double tolerance, List<int> keptIndices)
        {
            List<PointReal> result = Simplify(points, tolerance);
            if (keptIndices != null)
            {
                keptIndices.Clear();
                // Both lists are walked in step, and j advances each time an input point equals
                // the next result point. This works because the result keeps the input's order.
                for (int i = 0, j = 0; i < points.Count && j < result.Count; i++)
                    if (points[i] == result[j]) { keptIndices.Add(i); j++; }
            }
            return result;
        }

        public static List<PointReal> Simplify(List<PointReal> points, double tolerance)
        {
            // With fewer than three points, the input list itself is returned, not a copy.
            if (points.Count < 3) return points;
            bool[] keep = new bool[points.Count];
            keep[0] = keep[points.Count - 1] = true;
            Stack<int[]> ranges = new Stack<int[]>();
            ranges.Push(new int[] { 0, points.Count - 1 });
            while (ranges.Count > 0)
            {
                int[] r = ranges.Pop();
                int first = r[0], last = r[1], index = -1;
                // Starting max at the tolerance means only points strictly farther than the
                // tolerance split a range. For (0,0), (1,0.5), (2,0), the middle point is kept
                // with tolerance 0.4 and dropped with 0.5.
                double max = tolerance;
                for (int i = first + 1; i < last; i++)
                {
                    double d = SegmentDistance(points[i], points[first], points[last]);
                    if (d > max) { max = d; index = i; }
                }
                // No interior point is beyond the tolerance, so the whole interior of this range
                // stays unmarked and is dropped.
                if (index < 0) continue;
                keep[index] = true;
                ranges.Push(new int[] { first, index });
                ranges.Push(new int[] { index, last });
            }
            List<PointReal> result = new List<PointReal>(points.Count);
            for (int i = 0; i < points.Count; i++)
                if (keep[i]) result.Add(points[i]);
            return result;
        }

        private static double SegmentDistance(PointReal p, PointReal a, PointReal b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
            if (len == 0) return Globals.Dist2D(p, a);
            // Clamping t to [0,1] measures distance to the segment, not to the infinite line. A
            // segment of zero length falls back to the distance from point a.
            double t = Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
            return Globals.Dist2D(p, new PointReal(a.X + t * dx, a.Y + t * dy));
        }
    }
}
