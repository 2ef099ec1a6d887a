using System;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
    /// <summary>
    /// A rectangle in real (map) coordinates, held by its lower (Emin) and upper (Emax) corners.
    /// </summary>
    [Serializable]
    public struct RectReal
    {
        public PointReal Emin;
        public PointReal Emax;

        public RectReal(double xmin, double ymin, double xmax, double ymax)
        {
            Emin = new PointReal(xmin, ymin);
            Emax = new PointReal(xmax, ymax);
        }

        /// <summary>
        /// The rectangle spanned by two corners, given in any order.
        /// </summary>
        public RectReal(PointReal p1, PointReal p2)
        {
            Emin = new PointReal(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y));
            Emax = new PointReal(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));
        }

        public static readonly RectReal Empty = new RectReal(0, 0, 0, 0);
        public static readonly RectReal Invalid = new RectReal(1e100, 1e100, -1e100, -1e100);
        public static readonly RectReal Default = new RectReal(0, 0, 100, 100);

        public double Xmin { get { return Emin.X; } set { Emin.X = value; } }
        public double Ymin { get { return Emin.Y; } set { Emin.Y = value; } }
        public double Xmax { get { return Emax.X; } set { Emax.X = value; } }
        public double Ymax { get { return Emax.Y; } set { Emax.Y = value; } }

        public double Left { get { return Emin.X; } }
        public double Right { get { return Emax.X; } }
        public double Bottom { get { return Emin.Y; } }
        public double Top { get { return Emax.Y; } }

        // Sizes are absolute: a viewport keeps its top pixel row in Emax.Y and its bottom row in
        // Emin.Y (Grapher.SetViewPort), and the grapher's pixel conversions divide by its height.
        public double Width { get { return Math.Abs(Emax.X - Emin.X); } }
        public double Height { get { return Math.Abs(Emax.Y - Emin.Y); } }

        public PointReal Center { get { return new PointReal((Emin.X + Emax.X) / 2, (Emin.Y + Emax.Y) / 2); } }

        public bool IsEmpty { get { return Emin.X == 0 && Emin.Y == 0 && Emax.X == 0 && Emax.Y == 0; } }

        /// <summary>
        /// True while no point has been taken in (lower corner past the upper one).
        /// </summary>
        public bool IsInvalid { get { return Emin.X > Emax.X || Emin.Y > Emax.Y; } }

        public bool Contains(PointReal p)
        {
            return p.X >= Emin.X && p.X <= Emax.X && p.Y >= Emin.Y && p.Y <= Emax.Y;
        }

        public bool Contains(RectReal r)
        {
            return r.Emin.X >= Emin.X && r.Emax.X <= Emax.X && r.Emin.Y >= Emin.Y && r.Emax.Y <= Emax.Y;
        }

        public bool Intersects(RectReal r)
        {
            return !(r.Emin.X > Emax.X || r.Emax.X < Emin.X || r.Emin.Y > Emax.Y || r.Emax.Y < Emin.Y);
        }

        /// <summary>Grows the rectangle by dx on the left and right and dy at the bottom and top.</summary>
        public void Inflate(double dx, double dy)
        {
            Emin.X -= dx;
            Emin.Y -= dy;
            Emax.X += dx;
            Emax.Y += dy;
        }

        public bool IsPointInside(PointReal p)
        {
            return Contains(p);
        }

        /// <summary>The overlap of the two rectangles (invalid when they do not meet).</summary>
        public RectReal IntersectRect(RectReal r)
        {
            return new RectReal(Math.Max(Emin.X, r.Emin.X), Math.Max(Emin.Y, r.Emin.Y), Math.Min(Emax.X, r.Emax.X), Math.Min(Emax.Y, r.Emax.Y));
        }

        public void LoadFromStream(BinaryReader reader)
        {
            Emin.LoadFromStream(reader);
            Emax.LoadFromStream(reader);
        }

        public void SaveToStream(BinaryWriter writer)
        {
            Emin.SaveToStream(writer);
            Emax.SaveToStream(writer);
        }

        public void LoadFromXml(XmlReader reader, string localName)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (String.Compare(reader.LocalName, "Emin", true) == 0) Emin.LoadFromXml(reader, "Emin");
                    else if (String.Compare(reader.LocalName, "Emax", true) == 0) Emax.LoadFromXml(reader, "Emax");
                }
                else if (reader.NodeType == XmlNodeType.EndElement && String.Compare(localName, reader.LocalName, true) == 0) return;
            }
        }

        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            Emin.SaveToXml(writer, "Emin");
            Emax.SaveToXml(writer, "Emax");
            writer.WriteEndElement();
        }

        /// <summary>Swaps the coordinates so that Emin holds the lower ones.</summary>
        public void Normalize()
        {
            if (Emin.X > Emax.X) { double t = Emin.X; Emin.X = Emax.X; Emax.X = t; }
            if (Emin.Y > Emax.Y) { double t = Emin.Y; Emin.Y = Emax.Y; Emax.Y = t; }
        }

        /// <summary>True when this rectangle lies inside r (edges may touch).</summary>
        public bool IsInsideRect(RectReal r)
        {
            return r.Contains(this);
        }

        /// <summary>True when this rectangle lies strictly inside r.</summary>
        public bool IsFullInsideRect(RectReal r)
        {
            return Emin.X > r.Emin.X && Emax.X < r.Emax.X && Emin.Y > r.Emin.Y && Emax.Y < r.Emax.Y;
        }

        public static bool operator ==(RectReal a, RectReal b) { return a.Emin == b.Emin && a.Emax == b.Emax; }
        public static bool operator !=(RectReal a, RectReal b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is RectReal && this == (RectReal)obj; }
        public override int GetHashCode() { return Emin.GetHashCode() ^ (Emax.GetHashCode() * 17); }
        public override string ToString() { return Emin + "-" + Emax; }
    }
}
