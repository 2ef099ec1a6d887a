using System;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Provides data for the ImageProcessorProgress, GeoDatabase.Progress, RasterConverter.Progress events
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		#region Private Fields

		private ProgressStage _stage;
		private string _caption;
		private int _min;
		private int _max;
		private int _position;

		#endregion
		#region Public Properties
		/// <summary>
		/// Gets the current progress stage.
		/// </summary>
		public ProgressStage Stage
		{
			get
			{
				return _stage;
			}
		}
		/// <summary>
		/// Gets the short description of current progress stage. 
		/// </summary>
		public string Caption
		{
			get
			{
				return _caption;
			}
		}
		/// <summary>
		/// Gets the minimal value for Position.
		/// </summary>
		public int Min
		{
			get
			{
				return _min;
			}
		}
		/// <summary>
		/// Gets the maximum value for Position.
		/// </summary>
		public int Max
		{
			get
			{
				return _max;
			}
		}
		/// <summary>
		/// Gets the current executing stage progress.
		/// </summary>
		/// <remarks>
		/// The value should be between Min and Max.
		/// </remarks>
		public int Position
		{
			get
			{
				return _position;
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the ProgressEventArgs class.
		/// </summary>
		/// <param name="stage">Current progress stage.</param>
		/// <param name="caption">Short description of current progress stage.</param>
		/// <param name="min">Minimal value for Position.</param>
		/// <param name="max">Maximum value for Position.</param>
		/// <param name="position">Current execution stage progress.</param>
		public ProgressEventArgs(ProgressStage stage, string caption, int min, int max, int position)
		{
			_stage = stage;
			_caption = caption;
			_min = min;
			_max = max;
			_position = position;
		}
		#endregion
	}
}
