using System;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Defines information specifying the name of layer which 
	/// an event is raised for.
	/// </summary>
	public class LayerNameEventArgs : EventArgs
	{
		private string _layerName;

		/// <summary>
		/// Gets the name of layer specifying an event has been raised for.
		/// </summary>
		public string LayerName
		{
			get
			{
				return _layerName;
			}
		}

		/// <summary>
		/// Initializes a new instance of the LayerNameEventArgs class.
		/// </summary>
		/// <param name="layerName">Event source layer name.</param>
		public LayerNameEventArgs(string layerName)
		{
			_layerName = layerName;
		}
	}
}
