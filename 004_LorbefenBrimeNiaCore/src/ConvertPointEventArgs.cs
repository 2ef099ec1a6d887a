using System;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Provides point coordinates registration service.
	/// </summary>
	public class ConvertPointEventArgs : EventArgs
	{
		private PointReal _point;

		/// <summary>
		/// Gets or sets projection coefficients for instance.
		/// </summary>
		public PointReal Point
		{
			get
			{
				return _point;
			}
			set
			{
				_point = value;
			}
		}
		/// <summary>
		/// Initializes a new instance of the ConvertPointEventArgs class.
		/// </summary>
		/// <param name="pt">Point object specifying projection coefficients for instance.</param>
		public ConvertPointEventArgs(PointReal pt)
		{
			_point = pt;
		}
	}
}
