/*
 * Circular easing curves that map age over lifetime to an energy value. Each goes from 1 at age 0
 * to 0 at the end of the lifetime, and the in-out curve passes 0.5 at half the lifetime.
 */
using System;

namespace VideoTimeline.FlintSharp.EnergyEasing
{
	public class Circular
	{
		#region Circular
		public static double EaseIn(double age, double lifetime)
		{
			double max = 1;
			double t = age / lifetime;
			age = t;

			return Math.Sqrt(max - t * age); ;
		}
		public static double EaseOut(double age, double lifetime)
		{
			double max = 1;
			double min = 1;

			// With t = 1 - age/lifetime, age 0 gives 1 - sqrt(0) = 1, and age equal to lifetime
			// gives 1 - sqrt(1) = 0.
			double t = 1 - (age / lifetime);
			age = t;

			return max - Math.Sqrt(min - t * age); ;
		}
		public static double EaseInOut(double age, double lifetime)
		{
			if ((age = age / (lifetime * 0.5)) < 1) return 0.5 + Math.Sqrt(1 - age * age) * 0.5;
			
			double max = 0.5;
			double min = 1;

			double t = age - 2;
			age = t;

			return max - Math.Sqrt(min - t * age) * 0.5;
		}
		#endregion

	}
}
