using System;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Defines information specifying the layer which 
	/// an event is raised for.
	/// </summary>
	public class LayerEventArgs : EventArgs
	{
		private Layer _layer;

		/// <summary>
		/// Gets the layer specifying an event has been raised for.
		/// </summary>
		public Layer Layer
		{
			get
			{
				return _layer;
			}
		}

		/// <summary>
		/// Initializes a new instance of the LayerEventArgs class.
		/// </summary>
		/// <param name="layer">Event source layer.</param>
		public LayerEventArgs(Layer layer)
		{
			_layer = layer;
		}
	}
}
