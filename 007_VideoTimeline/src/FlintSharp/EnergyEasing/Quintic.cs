namespace VideoTimeline.FlintSharp.EnergyEasing
{	
	/// <summary>
	/// Easing equation function for a quintic (t^5) easing in/out: 
 	//  acceleration until halfway, then deceleration.
	/// </summary>
	public class Quintic
	{
		/// <summary>
		/// These return energy from 1 at age 0 down to 0 at age == lifetime. lifetime must be
		/// nonzero.
		/// </summary>
		public static double EaseIn(double age, double lifetime) 
		{
			double fromValue = 1.0;
			return fromValue - (age/=lifetime)*age*age*age*age;
		}
		
		public static double EaseOut(double age, double lifetime) 
		{
			double fromValue = 1.0 - age/lifetime;
			return fromValue*(age=fromValue)*age*age*age;
		}

		public static double EaseInOut(double age, double lifetime) 
		{
			// In the first half, energy falls from 1 to 0.5. In the second half, it falls from 0.5
			// to 0.
			if ((age/=lifetime*0.5) < 1) return 1-0.5*age*age*age*age*age;
			return -0.5 * (age-=2)*age*age*age*age;
		}
	}
}
