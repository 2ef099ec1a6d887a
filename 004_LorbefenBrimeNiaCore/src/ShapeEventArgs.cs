using System;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Defines event arguments for interactive button shape events 
	/// (Mouse Down, Mouse Up, Mouse Move, Mouse Over, Mouse Out).
	/// </summary>
	public class ShapeEventArgs : EventArgs
	{
		#region Private Fields
		private Layer _layer;
		private int _oid;
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets layer specifying the event has been raised for.
		/// </summary>
		/// <value>Layer object.</value>
		public Layer Layer
		{
			get
			{
				return _layer;
			}
		}
		/// <summary>
		/// Gets Object Identifier (OID) of the interactive button shape 
		/// specifying the event has been raised for. 
		/// </summary>
		public int Oid
		{
			get
			{
				return _oid;
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the ShapeEventArgs class.
		/// </summary>
		/// <param name="layer">The event is raised for.</param>
		/// <param name="oid">Object Identifier (OID) of the interactive button shape.</param>
		public ShapeEventArgs(Layer layer, int oid)
		{
			_layer = layer;
			_oid = oid;
		}
		#endregion
	}
}
