/*
 * A value type for a point in map coordinates, with component arithmetic, exact and tolerance
 * comparisons, and binary and XML persistence. Because it is a struct, loading into a copy, such
 * as one returned by a property, leaves the original unchanged.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
    /// <summary>
    /// A point in real (map) coordinates.
    /// </summary>
    [Serializable]
    public struct PointReal
    {
        public double X;
        public double Y;

        public PointReal(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>Latitude: the Y coordinate.</summary>
        public double Lat { get { return Y; } set { Y = value; } }

        /// <summary>Longitude: the X coordinate.</summary>
        public double Lng { get { return X; } set { X = value; } }

        /// <summary>
        /// Same as default(PointReal), so IsEmpty is also true for a real point at the origin.
        /// </summary>
        public static readonly PointReal Empty = new PointReal(0, 0);

        /// <summary>
        /// A point that stands for "no point" (both coordinates at the lowest value).
        /// </summary>
        public static readonly PointReal Invalid = new PointReal(-1e100, -1e100);

        public bool IsEmpty { get { return X == 0 && Y == 0; } }

        public bool IsInvalid { get { return X == -1e100 && Y == -1e100; } }

        /// <summary>Equal within 0.00000001 on each axis.</summary>
        public bool FuzzEquals(PointReal p)
        {
            // X uses the fixed 0.00000001 and Y uses Globals.TOL_EPSILON. Example: on X, (1, 2)
            // and (1.000000005, 2) differ by 5e-9, which is within the limit.
            return Math.Abs(X - p.X) <= 0.00000001 && Math.Abs(Y - p.Y) <= Globals.TOL_EPSILON;
        }

        public void LoadFromStream(BinaryReader reader)
        {
            // Sixteen bytes, X then Y, in the order SaveToStream writes.
            X = reader.ReadDouble();
            Y = reader.ReadDouble();
        }

        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write(X);
            writer.Write(Y);
        }

        public void LoadFromXml(XmlReader reader, string localName)
        {
            // Reads the X and Y children case-insensitively until the end tag named localName; a
            // missing child keeps its current value.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (String.Compare(reader.LocalName, "X", true) == 0) X = XmlConvert.ToDouble(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "Y", true) == 0) Y = XmlConvert.ToDouble(reader.ReadString());
                }
                else if (reader.NodeType == XmlNodeType.EndElement && String.Compare(localName, reader.LocalName, true) == 0) return;
            }
        }

        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            writer.WriteElementString("X", XmlConvert.ToString(X));
            writer.WriteElementString("Y", XmlConvert.ToString(Y));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Exact comparison with no tolerance, so two computed points that differ only by rounding
        /// are unequal here; FuzzEquals allows for that.
        /// </summary>
        public static bool operator ==(PointReal a, PointReal b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(PointReal a, PointReal b) { return !(a == b); }
        /// <summary>
        /// Componentwise: (3, 4) - (1, 1) gives (2, 3).
        /// </summary>
        public static PointReal operator +(PointReal a, PointReal b) { return new PointReal(a.X + b.X, a.Y + b.Y); }
        public static PointReal operator -(PointReal a, PointReal b) { return new PointReal(a.X - b.X, a.Y - b.Y); }

        public override bool Equals(object obj) { return obj is PointReal && this == (PointReal)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 31); }
        /// <summary>
        /// Concatenation formats the doubles with the current culture, so the decimal separator
        /// depends on the culture.
        /// </summary>
        public override string ToString() { return "(" + X + ", " + Y + ")"; }
    }
}
