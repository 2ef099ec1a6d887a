/*
 * Three exponential easing curves map elapsed time t over duration d to a value moving from b
 * toward b + c. The endpoints are special-cased because the power curve alone does not land
 * exactly on them.
 */
using System;

namespace VideoTimeline.FlintSharp.Easing
{
    public class Exponential
    {
        public static double EaseIn(double t, double b, double c, double d) 
        {
            return (t == 0) ? b : c * Math.Pow(2, 10 * (t / d - 1)) + b;
        }
		
		 public static double EaseOut(double t, double b, double c, double d)      
        {
            return (t == d) ? b + c : c * ( -Math.Pow(2, -10 * t / d) + 1 ) + b;
        }
		
		 public static double EaseInOut(double t, double b, double c, double d)
        {
            if (t == 0)
                return b;
            if (t == d)
                return b + c;
            // Rescales t to half-durations: below 1 the first half eases in, otherwise t drops by
            // one to ease out the second half.
            if ((t = t / (d * 0.5)) < 1)
                return c * 0.5 * Math.Pow(2, 10 * (t - 1)) + b;
            return c * 0.5 * ( -Math.Pow(2, -10 * --t) + 2 ) + b;
        }

    }
}
