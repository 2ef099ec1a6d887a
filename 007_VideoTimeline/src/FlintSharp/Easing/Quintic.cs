namespace VideoTimeline.FlintSharp.Easing
{

    /// <summary>

    /// Easing equation function for a quintic (t^5) easing in/out: 
    /// acceleration until halfway, then deceleration.
    /// easeInOutQuint: function(x, t, b, c, d) {
    /// if ((t/=d/2) < 1) return c/2*t*t*t*t*t + b;
    /// return c/2*((t-=2)*t*t*t*t + 2) + b;
    /// },
    /// easeOutQuint: function(x, t, b, c, d) {
    /// return c*((t=t/d-1)*t*t*t*t + 1) + b;
    /// },
    /// easeInQuint: function(x, t, b, c, d) {
    /// return c*(t/=d)*t*t*t*t + b;
    /// },
    /// </summary>

    public class Quintic
    {

        /// <summary>
        /// t is elapsed time, b the start value, c the total change and d the duration. At t = d/2
        /// the result is b + c/2.
        /// </summary>
        public static double EaseInOut(double t, double b, double c, double d)
        {

            if ((t /= d / 2) < 1) return c / 2 * t * t * t * t * t + b;

            
            return c / 2 * ((t -= 2) * t * t * t * t + 2) + b;

        }



        /// <summary>
        /// Starts fast and slows toward b + c at t = d.
        /// </summary>
        public static double EaseOut(double t, double b, double c, double d)
        {

            return c * ((t = t / d - 1) * t * t * t * t + 1) + b;

        }



        /// <summary>
        /// Starts slow. At t = d the result is b + c.
        /// </summary>
        public static double EaseIn(double t, double b, double c, double d)
        {

            return c * (t /= d) * t * t * t * t + b;

        }

    }

}
