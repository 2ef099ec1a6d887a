/*
 * Easing curves map an age within a lifetime to a value that starts at 0, peaks at 1 at half the
 * lifetime and returns to 0 at the full lifetime. Each function has a different curve shape, and
 * none keeps any state.
 */
using System;

namespace VideoTimeline.FlintSharp.EnergyEasing
{
    public class TwoWay
    {
        //this class contains two kind of functions: linear and non-linear for now.


        public static double Linear(double age, double lifetime)
        {
            // Age is rescaled to 0..2 and folded at 1, so age 3 of lifetime 4 gives 1.5, which is
            // returned as 0.5.
            if ((age = 2 * age / lifetime) <= 1) return age; else return 2 - age;
        }


        public static double Circular(double age, double lifetime)
        {
            // t runs from 1 at age 0 through 0 at mid-life to -1 at the end, and the curve is the
            // upper half of a unit circle over t.
            age = 1 - 2 * age / lifetime;
            return (double)Math.Sqrt(1 - age * age);
        }
        public static double Sine(double age, double lifetime)
        {
            return Math.Sin(Math.PI * age / lifetime);
        }
        public static double Quadratic(double age, double lifetime)
        {
            age = 1 - 2 * age / lifetime;
            return -(age * age - 1);
        }
        public static double Cubic(double age, double lifetime)
        {
            age = 1 - 2 * age / lifetime;
            // Odd powers keep the sign, so the second half is folded to a positive distance first;
            // without this the result there would exceed 1.
            if (age < 0) age = -age;
            return -(age * age * age - 1);
        }
        public static double Quartic(double age, double lifetime)
        {
            age = 1 - 2 * age / lifetime;
            return -(age * age * age * age - 1);
        }
        public static double quintic(double age, double lifetime)
        {
            age = 1 - 2 * age / lifetime;
            // Same folding as Cubic, for the same reason; Quartic needs none because even powers
            // drop the sign.
            if (age < 0) age = -age;
            return -(age * age * age * age * age - 1);
        }

    }
}
