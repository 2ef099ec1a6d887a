using System;

namespace Lorbefen.BrimeNia.Core {
    /// <summary>
    /// Stores an ordered pair of double-precision floating-point numbers, typically the width and height of a rectangle.
    /// This structure cannot be inherited.
    /// </summary>
    public struct SizeReal {
        /// <summary>
        /// A default-constructed SizeReal leaves both fields at 0, so it is equal to Empty and
        /// reports IsEmpty as true.
        /// </summary>
        private double _Width;
        private double _Height;
        public double Width {
            get { return _Width; }
            set { _Width = value; }
        }
        public double Height {
            get { return _Height; }
            set { _Height = value; }
        }
        /// <summary>
        /// Copies X into Width and Y into Height, so a point (3, 4) gives a size of width 3 and
        /// height 4. Negative coordinates carry over unchanged, because no dimension is ever
        /// checked for a sign.
        /// </summary>
        public SizeReal(PointReal point) {
            _Width = point.X;
            _Height = point.Y;
        }
        public SizeReal(double width, double height) {
            _Width = width;
            _Height = height;
        }

        //
        // Summary:
        //     Gets a System.Drawing.SizeReal structure that has a filed initialized to 0.
        //
        // Returns:
        //     A System.Drawing.SizeReal structure initialized to System.Double.
        //     0. This field is read-only.
        public static SizeReal Empty { get { return new SizeReal(0, 0); } }
        //
        // Summary:
        //     Tests to whether the filed has value 0.0. This property is read-only.
        //
        // Returns:
        //     This property returns true if the filed has value 0.0; otherwise, false.
        public bool IsEmpty { get { return _Width == 0 && _Height == 0; } }
        //
        // Summary:
        //     Adds the realwidth of the specified System.Drawing.Size structure to the realwidth
        //     of this System.Drawing.Size structure and the realheight of the specified
        //     System.Drawing.Size structure to the realheight of this System.Drawing.Size
        //     structure.
        //
        // Parameters:
        //   sz1:
        //     The System.Drawing.Size structure to add.
        //
        //   sz2:
        //     The System.Drawing.Size structure to add.
        //
        // Returns:
        //     Returns a System.Drawing.Size structure that is the result of adding the
        //     sz1 and sz2 values.
        public static SizeReal Add(SizeReal sz1, SizeReal sz2) {
            // Each dimension is added on its own with no range check. (2, 3) + (5, 1) gives (7,
            // 4), and a sum too large for a double becomes infinity rather than throwing.
            return new SizeReal(sz1.Width + sz2.Width, sz1.Height + sz2.Height);
        }
        //
        // Summary:
        //     Subtracts the dimensions of one System.Drawing.Size structure from the dimensions
        //     of another System.Drawing.Size structure.
        //
        // Parameters:
        //   sz1:
        //     The System.Drawing.Size structure on the left side of the subtraction operator.
        //
        //   sz2:
        //     The System.Drawing.Size structure on the right side of the subtraction operator.
        //
        // Returns:
        //     A System.Drawing.Size structure that is the result of the subtraction
        //     operation.
        public static SizeReal Subtract(SizeReal sz1, SizeReal sz2) {
            // The result can be negative: (2, 3) - (5, 1) gives (-3, 2), and it is returned as is.
            return new SizeReal(sz1.Width - sz2.Width, sz1.Height - sz2.Height);
        }

        //
        // Summary:
        //     Adds the realwidth and realwith of two System.Drawing.Size structures.
        //
        // Parameters:
        //   sz1:
        //     The first System.Drawing.Size to add.
        //
        //   sz2:
        //     The second System.Drawing.Size to add.
        //
        // Returns:
        //     Returns a System.Drawing.Size structure that is the result of the addition
        //     operation.
        public static SizeReal operator +(SizeReal sz1, SizeReal sz2) {
            // Delegates to Add so the operator and the named method always give the same result.
            return Add(sz1, sz2);
        }
        //
        // Summary:
        //     Subtracts the realwidth and realheight of one System.Drawing.Size structure
        //     from the realwidth and realheight of another System.Drawing.Size structure.
        //
        // Parameters:
        //   sz1:
        //     The System.Drawing.Size structure on the left side of the subtraction operator.
        //
        //   sz2:
        //     The System.Drawing.Size structure on the right side of the subtraction operator.
        //
        // Returns:
        //     A System.Drawing.Size structure that is the result of the subtraction
        //     operation.
        public static SizeReal operator -(SizeReal sz1, SizeReal sz2) {
            // Delegates to Subtract, and the operand order matters: sz1 - sz2 is not sz2 - sz1.
            return Subtract(sz1, sz2);
        }

        //
        // Summary:
        //     Tests whether two specified System.Drawing.SizeReal structures have equal
        //     width and heights.
        //
        // Parameters:
        //   sz1:
        //     The System.Drawing.SizeReal structure on the left side of the equality operator.
        //
        //   sz2:
        //     The System.Drawing.SizeReal structure on the right of the equality operator.
        //
        // Returns:
        //     This operator returns true if the two System.Drawing.Size structures have
        //     equal realheight and realwidth values; otherwise, false.
        public static bool operator ==(SizeReal sz1, SizeReal sz2) {
            // Exact double comparison with no tolerance, so values differing only by rounding,
            // such as 0.1 + 0.2 against 0.3, count as unequal. A NaN width or height makes this
            // return false even when compared with itself, while 0.0 and -0.0 compare equal.
            return sz1.Width == sz2.Width && sz1.Height == sz2.Height;
        }
        //
        // Summary:
        //     Tests whether two System.Drawing.SizeReal structures have different width
        //     and height.
        //
        // Parameters:
        //   sz1:
        //     The System.Drawing.SizeReal structure on the left of the inequality operator.
        //
        //   sz2:
        //     The System.Drawing.Size structure on the right of the inequality operator.
        //
        // Returns:
        //     This operator returns true if sz1 and sz2 differ either in width values
        //     or height values; otherwise, false.
        public static bool operator !=(SizeReal sz1, SizeReal sz2) {
            // Kept as the exact negation of the equality operator under double rules, so a NaN in
            // either dimension makes this return true even for the same value.
            return sz1.Width != sz2.Width || sz1.Height != sz2.Height;
        }

        //
        // Summary:
        //     Converts a System.Drawing.PointReal to a System.Drawing.SizeReal.
        //
        // Parameters:
        //   point:
        //     The System.Drawing.PointReal to be converted.
        //
        // Returns:
        //     The System.Drawing.SizeReal to which this operator converts.
        public static explicit operator SizeReal(PointReal point) {
            // Performs the same mapping as the PointReal constructor. It is explicit, so a point
            // never turns into a size without a cast.
            return new SizeReal(point.X, point.Y);
        }
        //
        // Summary:
        //     Tests to see whether the specified object is a System.Drawing.SizeReal with
        //     the same dimensions as this System.Drawing.SizeReal.
        //
        // Parameters:
        //   obj:
        //     The System.Drawing.SizeReal to test.
        //
        // Returns:
        //     Thismethod returns true if sz is a System.Drawing.SizeReal and has the
        //     same width and height as this System.Drawing.Size; otherwise, false.

        public override int GetHashCode() {
            return base.GetHashCode();
        }
        public override bool Equals(object obj) {
            if (obj == null)
                return false;
            if (object.ReferenceEquals(this, obj))
                return true;
            // Any object that is not a boxed SizeReal, including a PointReal with the same
            // numbers, is rejected here before the unboxing cast below.
            if (!this.GetType().Equals(obj.GetType())) // Not same type
                return false;

            // The type check above guarantees obj is a boxed SizeReal, so this unboxing cannot
            // throw.
            SizeReal other = (SizeReal)obj;
            // Uses the same exact per-dimension test as the equality operator, so the two agree on
            // rounding, NaN and signed zero.
            return other.Width == this.Width && other.Height == this.Height && other.GetType().Equals(this.GetType());
        }
    }
}
