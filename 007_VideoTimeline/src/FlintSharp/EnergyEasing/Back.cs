/*
 * Back easing curves that map age over lifetime to an energy value. Each curve starts at 1 when
 * age is 0 and reaches 0 when age equals lifetime, and the overshoot factor pushes the value
 * briefly past that range.
 */
namespace VideoTimeline.FlintSharp.EnergyEasing
{
	public class Back
	{
		#region Back
		public static double EaseIn(double age, double lifetime)
		{
			double max = 1;
			double overshoot = 1.70158;
			double t = age / lifetime;
			age = t;
			return max - t * age * ((overshoot + 1) * age - overshoot);
		}
		public static double EaseOut(double age, double lifetime)
		{
			double overshoot = 1.70158;
			double t = (age / lifetime) - 1;
			age = t;
			return -t * age * ((overshoot + 1) * age + overshoot);
		}
		public static double EaseInOut(double age, double lifetime)
		{
			double max = 1;
			double overshoot = 1.70158;
			// Age is rescaled so that the first half of the lifetime spans 0 to 1. Both halves use
			// the overshoot multiplied by 1.525, applied in place here and again at the later
			// step.
			if ((age = age / (lifetime * 0.5)) < 1) return max - 0.5 * age * age * (((overshoot *= (1.525)) + 1) * age - overshoot);
			double t = -0.5;
			double t1 = age - 2;
			age = t1;
			overshoot *= 1.525;
			return t * t1 * age * ((overshoot + 1) * age + overshoot);
		}
		#endregion

	}
}
