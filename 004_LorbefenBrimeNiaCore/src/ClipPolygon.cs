using System;
using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Boolean operations on polygons (union, intersection, difference, exclusive or). The subject and clip lists are
    /// each taken as the union of their rings. Every edge is split where it crosses another ring, each piece is kept or
    /// dropped by where its middle lies (inside or outside the other set, or on a shared edge), and the kept pieces are
    /// chained into closed rings, each returned as a PolygonShape.
    /// </summary>
    public static class ClipPolygon
    {
        private const double Eps = 1e-9;

        private class Edge
        {
            public PointReal A, B;
            public bool Used;
        }

        private class Ring
        {
            public List<PointReal> Points;
            public bool IsSubject;
        }

        public static void PolygonClip(PolygonClipOperation operation, List<BaseShape> subjects, List<BaseShape> clips, List<BaseShape> results)
        {
            PolygonClip(operation, subjects, clips, results, null);
        }

        public static void PolygonClip(PolygonClipOperation operation, List<BaseShape> subjects, List<BaseShape> clips, List<BaseShape> results, ProgressEventHandler progress)
        {
            List<Ring> rings = new List<Ring>();
            AddRings(rings, subjects, true);
            AddRings(rings, clips, false);

            List<Edge> kept = new List<Edge>();
            for (int r = 0; r < rings.Count; r++)
            {
                Ring ring = rings[r];
                List<PointReal> pts = ring.Points;
                for (int i = 0; i < pts.Count; i++)
                {
                    PointReal a = pts[i], b = pts[(i + 1) % pts.Count];
                    foreach (PointReal[] piece in Split(a, b, rings, r))
                        Classify(operation, rings, r, piece[0], piece[1], kept);
                }
            }
            foreach (List<PointReal> ring in Chain(kept))
            {
                if (ring.Count < 3) continue;
                ring.Add(ring[0]);
                PolygonShape polygon = new PolygonShape(ring.ToArray());
                results.Add(polygon);
            }
        }

        /// <summary>The outline of each shape as counter-clockwise rings without the closing point.</summary>
        private static void AddRings(List<Ring> rings, List<BaseShape> shapes, bool subject)
        {
            foreach (BaseShape shape in shapes)
            {
                if (shape == null) continue;
                foreach (Vector v in Globals.GetListOfVectors(shape))
                {
                    List<PointReal> pts = new List<PointReal>();
                    foreach (PointReal p0 in v)
                    {
                        PointReal p = MatrixReal.TransformPoint2D(p0, shape.TransformMatrix);
                        if (pts.Count == 0 || !Same(pts[pts.Count - 1], p)) pts.Add(p);
                    }
                    while (pts.Count > 1 && Same(pts[0], pts[pts.Count - 1])) pts.RemoveAt(pts.Count - 1);
                    if (pts.Count < 3) continue;
                    if (SignedArea(pts) < 0) pts.Reverse();
                    rings.Add(new Ring { Points = pts, IsSubject = subject });
                }
            }
        }

        private static bool Same(PointReal a, PointReal b)
        {
            return Math.Abs(a.X - b.X) <= Eps && Math.Abs(a.Y - b.Y) <= Eps;
        }

        private static double SignedArea(List<PointReal> pts)
        {
            double a = 0;
            for (int i = 0; i < pts.Count; i++)
            {
                PointReal p = pts[i], q = pts[(i + 1) % pts.Count];
                a += p.X * q.Y - q.X * p.Y;
            }
            return a / 2;
        }

        /// <summary>The pieces of the edge a-b between its crossings with the other rings' edges.</summary>
        private static List<PointReal[]> Split(PointReal a, PointReal b, List<Ring> rings, int own)
        {
            List<double> ts = new List<double>();
            for (int r = 0; r < rings.Count; r++)
            {
                if (r == own) continue;
                List<PointReal> pts = rings[r].Points;
                for (int i = 0; i < pts.Count; i++)
                {
                    PointReal c = pts[i], d = pts[(i + 1) % pts.Count];
                    AddCrossings(a, b, c, d, ts);
                }
            }
            ts.Sort();
            List<PointReal[]> pieces = new List<PointReal[]>();
            PointReal start = a;
            double last = 0;
            foreach (double t in ts)
            {
                if (t <= last + 1e-12 || t >= 1 - 1e-12) continue;
                PointReal p = new PointReal(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t);
                if (Same(p, start)) continue;
                pieces.Add(new PointReal[] { start, p });
                start = p;
                last = t;
            }
            if (!Same(start, b)) pieces.Add(new PointReal[] { start, b });
            return pieces;
        }

        /// <summary>Parameters along a-b where c-d crosses or touches it (both ends of an overlap).</summary>
        private static void AddCrossings(PointReal a, PointReal b, PointReal c, PointReal d, List<double> ts)
        {
            double rx = b.X - a.X, ry = b.Y - a.Y, sx = d.X - c.X, sy = d.Y - c.Y;
            double denom = rx * sy - ry * sx;
            double len2 = rx * rx + ry * ry;
            if (len2 == 0) return;
            if (Math.Abs(denom) <= 1e-12 * Math.Sqrt(len2 * (sx * sx + sy * sy)))
            {
                // Parallel: when collinear, the ends of c-d that fall on a-b split it.
                double cross = (c.X - a.X) * ry - (c.Y - a.Y) * rx;
                if (Math.Abs(cross) > Eps * Math.Sqrt(len2)) return;
                ts.Add(((c.X - a.X) * rx + (c.Y - a.Y) * ry) / len2);
                ts.Add(((d.X - a.X) * rx + (d.Y - a.Y) * ry) / len2);
                return;
            }
            double t = ((c.X - a.X) * sy - (c.Y - a.Y) * sx) / denom;
            double u = ((c.X - a.X) * ry - (c.Y - a.Y) * rx) / denom;
            if (u >= -1e-12 && u <= 1 + 1e-12) ts.Add(t);
        }

        /// <summary>Keeps the piece a-b of a ring's edge when it lies on the boundary the operation gives.</summary>
        private static void Classify(PolygonClipOperation operation, List<Ring> rings, int own, PointReal a, PointReal b, List<Edge> kept)
        {
            Ring ring = rings[own];
            PointReal m = new PointReal((a.X + b.X) / 2, (a.Y + b.Y) / 2);
            bool insideSame = false, insideOther = false;
            int shared = 0;   // 1: an edge of another ring runs along this piece the same way, -1: the opposite way
            for (int r = 0; r < rings.Count; r++)
            {
                if (r == own) continue;
                int dir = OnEdge(rings[r].Points, a, b, m);
                if (dir != 0)
                {
                    // Of pieces shared by rings of one set, only the first ring's copy counts.
                    if (rings[r].IsSubject == ring.IsSubject)
                    {
                        if (dir > 0 && r < own) return;
                        if (dir < 0) return;
                        continue;
                    }
                    shared = dir;
                    continue;
                }
                if (Inside(rings[r].Points, m))
                {
                    if (rings[r].IsSubject == ring.IsSubject) insideSame = true;
                    else insideOther = true;
                }
            }
            if (insideSame) return;   // inside the set's own union: not on its boundary
            bool keep = false, reverse = false;
            if (shared != 0)
            {
                switch (operation)
                {
                    case PolygonClipOperation.Union:
                    case PolygonClipOperation.Intersection:
                        keep = shared > 0 && ring.IsSubject;
                        break;
                    case PolygonClipOperation.Difference:
                    case PolygonClipOperation.Split:
                        keep = shared < 0 && ring.IsSubject;
                        break;
                }
            }
            else
            {
                switch (operation)
                {
                    case PolygonClipOperation.Union:
                        keep = !insideOther;
                        break;
                    case PolygonClipOperation.Intersection:
                        keep = insideOther;
                        break;
                    case PolygonClipOperation.Difference:
                    case PolygonClipOperation.Split:
                        keep = ring.IsSubject ? !insideOther : insideOther;
                        reverse = !ring.IsSubject;
                        break;
                    case PolygonClipOperation.Xor:
                        keep = true;
                        reverse = insideOther;
                        break;
                }
            }
            if (!keep) return;
            kept.Add(reverse ? new Edge { A = b, B = a } : new Edge { A = a, B = b });
        }

        /// <summary>1 when the piece lies on an edge of the ring running the same way, -1 the opposite way, 0 when not on it.</summary>
        private static int OnEdge(List<PointReal> pts, PointReal a, PointReal b, PointReal m)
        {
            for (int i = 0; i < pts.Count; i++)
            {
                PointReal c = pts[i], d = pts[(i + 1) % pts.Count];
                if (!OnSegment(m, c, d)) continue;
                double dot = (b.X - a.X) * (d.X - c.X) + (b.Y - a.Y) * (d.Y - c.Y);
                return dot >= 0 ? 1 : -1;
            }
            return 0;
        }

        private static bool OnSegment(PointReal p, PointReal c, PointReal d)
        {
            double dx = d.X - c.X, dy = d.Y - c.Y, len = Math.Sqrt(dx * dx + dy * dy);
            if (len == 0) return false;
            double cross = ((p.X - c.X) * dy - (p.Y - c.Y) * dx) / len;
            if (Math.Abs(cross) > Eps * Math.Max(1, len)) return false;
            double t = ((p.X - c.X) * dx + (p.Y - c.Y) * dy) / (len * len);
            return t >= -Eps && t <= 1 + Eps;
        }

        /// <summary>Even-odd test of a point against a ring.</summary>
        private static bool Inside(List<PointReal> pts, PointReal p)
        {
            bool inside = false;
            for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
            {
                PointReal a = pts[i], b = pts[j];
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>Joins the kept pieces end to start into closed rings; at a vertex with several ways on, the sharpest left turn is taken, so rings that touch at a vertex stay apart.</summary>
        private static List<List<PointReal>> Chain(List<Edge> edges)
        {
            List<List<PointReal>> rings = new List<List<PointReal>>();
            foreach (Edge first in edges)
            {
                if (first.Used) continue;
                first.Used = true;
                List<PointReal> ring = new List<PointReal> { first.A };
                Edge current = first;
                int guard = edges.Count + 1;
                while (!Same(current.B, first.A) && guard-- > 0)
                {
                    Edge next = null;
                    double best = double.MinValue;
                    double inAngle = Math.Atan2(current.B.Y - current.A.Y, current.B.X - current.A.X);
                    foreach (Edge e in edges)
                    {
                        if (e.Used || !Same(e.A, current.B)) continue;
                        double outAngle = Math.Atan2(e.B.Y - e.A.Y, e.B.X - e.A.X);
                        double turn = outAngle - inAngle;
                        while (turn <= -Math.PI) turn += 2 * Math.PI;
                        while (turn > Math.PI) turn -= 2 * Math.PI;
                        if (turn > best) { best = turn; next = e; }
                    }
                    if (next == null) break;
                    next.Used = true;
                    ring.Add(next.A);
                    current = next;
                }
                if (Same(current.B, first.A)) rings.Add(Simplify(ring));
            }
            return rings;
        }

        /// <summary>Drops points lying on the straight line between their neighbours.</summary>
        private static List<PointReal> Simplify(List<PointReal> ring)
        {
            bool changed = true;
            while (changed && ring.Count > 3)
            {
                changed = false;
                for (int i = 0; i < ring.Count; i++)
                {
                    PointReal p = ring[(i + ring.Count - 1) % ring.Count], q = ring[i], r = ring[(i + 1) % ring.Count];
                    if (OnSegment(q, p, r))
                    {
                        ring.RemoveAt(i);
                        changed = true;
                        break;
                    }
                }
            }
            return ring;
        }
    }
}
