using System;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Provides stationing service.
	/// </summary>
	public class ConvertMeasureEventArgs : EventArgs
	{
		private double _measure;

		/// <summary>
		/// Gets or sets stationing coefficients for instance.
		/// </summary>
		public double Measure
		{
			get
			{
				return _measure;
			}
			set
			{
				_measure = value;
			}
		}
		/// <summary>
		/// Initializes a new instance of the ConvertMeasureEventArgs class.
		/// </summary>
		/// <param name="measure">Measure object specifying stationing coefficients for instance</param>
		public ConvertMeasureEventArgs(double measure)
		{
			_measure = measure;
		}
	}
}
