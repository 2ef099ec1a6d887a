/*
 * A double-precision world point with exact equality through ==, Equals and IsEqualTo, and
 * tolerant equality through IsFuzzEqualTo. Invalid builds a sentinel at RectReal.MINCOORD, which
 * IsInvalid recognises along with NaN coordinates. Distance, angle and nearness work goes to
 * Globals. The point is stored as two doubles (16 bytes) in a stream or as X and Y elements in
 * XML.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Lorbefen.BrimeNia.Core {
    /// <summary>
    /// A point in world (real) coordinates, in double precision.
    /// </summary>
    [Serializable]
    public struct PointReal {
        public double X;
        public double Y;

        public PointReal(double x, double y) {
            X = x;
            Y = y;
        }

        public PointReal(PointF pt) : this(pt.X, pt.Y) { }

        /// <summary>The origin (0, 0).</summary>
        public static PointReal Empty { get { return new PointReal(0, 0); } }

        /// <summary>A point no drawing holds: both coordinates at the lowest coordinate.</summary>
        public static PointReal Invalid { get { return new PointReal(RectReal.MINCOORD, RectReal.MINCOORD); } }

        /// <summary>
        /// The origin counts as empty, so a real point at (0, 0) also reports true.
        /// </summary>
        public bool IsEmpty() {
            return X == 0 && Y == 0;
        }

        public bool IsInvalid() {
            // Any coordinate at or below MINCOORD counts, not only the exact sentinel, and so does
            // NaN in either coordinate.
            return X <= RectReal.MINCOORD || Y <= RectReal.MINCOORD || double.IsNaN(X) || double.IsNaN(Y);
        }

        /// <summary>Equal within Globals.TOL_EPSILON on both coordinates.</summary>
        public bool IsFuzzEqualTo(PointReal p) {
            // Bounds are inclusive: a difference of exactly TOL_EPSILON still counts as equal.
            return Math.Abs(X - p.X) <= Globals.TOL_EPSILON && Math.Abs(Y - p.Y) <= Globals.TOL_EPSILON;
        }

        public bool FuzzEquals(PointReal p) {
            return IsFuzzEqualTo(p);
        }

        /// <summary>The angle (radians) of the line from this point to p; see Globals.Angle2D.</summary>
        public double Angle2D(PointReal p) {
            return Globals.Angle2D(this, p);
        }

        public double Dist2D(PointReal p) {
            return Globals.Dist2D(this, p);
        }

        /// <summary>True when p lies within aperture of this point on each axis; dist then gets the distance on each axis.</summary>
        public bool IsNearPoint2D(PointReal p, PointReal aperture, ref PointReal dist) {
            return Globals.IsNearPoint2D(this, p, aperture, ref dist);
        }

        public bool IsEqualTo(PointReal p) {
            return this == p;
        }

        public void SaveToStream(BinaryWriter w) {
            w.Write(X);
            w.Write(Y);
        }

        public void LoadFromStream(BinaryReader r) {
            X = r.ReadDouble();
            Y = r.ReadDouble();
        }

        public void SaveToXml(XmlWriter writer, string localName) {
            writer.WriteStartElement(localName);
            writer.WriteElementString("X", XmlConvert.ToString(X));
            writer.WriteElementString("Y", XmlConvert.ToString(Y));
            writer.WriteEndElement();
        }

        public void LoadFromXml(XmlReader reader, string localName) {
            // Reads X and Y by name in any case until the end tag named localName; an empty
            // element for the point has no end tag, so the loop would run on into later nodes.
            while (reader.Read()) {
                if (reader.NodeType == XmlNodeType.Element) {
                    if (string.Compare(reader.LocalName, "X", true) == 0) X = XmlConvert.ToDouble(reader.ReadString());
                    else if (string.Compare(reader.LocalName, "Y", true) == 0) Y = XmlConvert.ToDouble(reader.ReadString());
                } else if (reader.NodeType == XmlNodeType.EndElement && string.Compare(reader.LocalName, localName, true) == 0)
                    return;
            }
        }

        /// <summary>
        /// Exact comparison: a point with a NaN coordinate is not equal even to itself, and
        /// computed values are better compared with IsFuzzEqualTo.
        /// </summary>
        public static bool operator ==(PointReal p1, PointReal p2) {
            return p1.X == p2.X && p1.Y == p2.Y;
        }

        public static bool operator !=(PointReal p1, PointReal p2) {
            return !(p1 == p2);
        }

        public static PointReal operator +(PointReal p1, PointReal p2) {
            return new PointReal(p1.X + p2.X, p1.Y + p2.Y);
        }

        public static PointReal operator -(PointReal p1, PointReal p2) {
            return new PointReal(p1.X - p2.X, p1.Y - p2.Y);
        }

        /// <summary>
        /// Narrows to float, so large or finely divided coordinates lose digits.
        /// </summary>
        public static explicit operator PointF(PointReal p) {
            return new PointF((float)p.X, (float)p.Y);
        }

        public override bool Equals(object obj) {
            return obj is PointReal && (PointReal)obj == this;
        }

        /// <summary>
        /// Multiplying Y's hash by 397 keeps swapped coordinates such as (1, 2) and (2, 1) from
        /// hashing alike, as a plain XOR would.
        /// </summary>
        public override int GetHashCode() {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397);
        }

        public override string ToString() {
            // Invariant culture keeps the decimal point a dot: (1.5, -2) prints as "1.5; -2".
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}; {1}", X, Y);
        }
    }
}
