using System;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// An open line through its points (one line per part); drawing, hit tests and storage come from OpenedShape.
    /// </summary>
    public class PolylineShape : OpenedShape
    {
        public PolylineShape() : this(2)
        {
        }

        public PolylineShape(int numPts) : base(numPts, true)
        {
        }

        public PolylineShape(PointReal[] points) : base(points, true)
        {
        }

        public PolylineShape(Vector vector) : base(vector, true)
        {
        }

        /// <summary>A line needs two points.</summary>
        public override bool ContainsValidInfo()
        {
            return Points.Count > 1;
        }
    }
}
