/*
 * Back easing curves map elapsed time t in [0, d] to a value running from b to b + c, overshooting
 * past that span; the four-argument overloads use the overshoot 1.70158.
 */
namespace VideoTimeline.FlintSharp.Easing
{
	
	/// <summary>
	/// Easing equation function for a back (overshooting cubic easing: (s+1)*t^3 - s*t^2) easing in/out: 
 	//  acceleration until halfway, then deceleration.
	/// </summary>
	public class Back
	{
		public static double EaseIn(double t, double b , double c, double d) 
		{
           return EaseIn(t, b, c, d, 1.70158);
       
		}

		public static double EaseIn(double t, double b , double c, double d, double s) 
		{
			// t becomes t/d, so t = 0 yields b and t = d yields b + c; with s = 1.70158, t/d = 0.5
			// gives about b - 0.088c, below the start.
			return c*(t/=d)*t*((s+1)*t - s) + b;
		}

		public static double EaseOut(double t, double b , double c, double d) 
		{
            return EaseOut(t, b, c, d, 1.70158);
		}

		public static double EaseOut(double t, double b , double c, double d, double s) 
		{
			return c*((t=t/d-1)*t*((s+1)*t + s) + 1) + b;
		}
		
		public static double EaseInOut(double t, double b , double c, double d) 
        {
            return EaseInOut(t, b, c, d, 1.70158);

        }
		public static double EaseInOut(double t, double b , double c, double d, double s) 
		{
            if ((t /= d / 2) < 1) return c / 2 * (t * t * (((s *= (1.525)) + 1) * t - s)) + b;
            return c / 2 * ((t -= 2) * t * (((s *= (1.525)) + 1) * t + s) + 2) + b;

		}
	}
}
