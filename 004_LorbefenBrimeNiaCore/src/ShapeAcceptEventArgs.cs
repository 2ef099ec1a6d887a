using System;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Provides data for the Shape.Query and StdMapTool.AcceptShape events.
	/// </summary>
	public class ShapeAcceptEventArgs : EventArgs
	{
		private Layer _Layer;
		private int _Oid;
		private bool _Accept;

		/// <summary>
		/// Gets the Layer currently clipping. 
		/// </summary>
		public Layer Layer
		{
			get
			{
				return _Layer;
			}
		}
		/// <summary>
		/// Gets the Object Identifier (OID) of the Shape object currently clipping. 
		/// </summary>
		public int Oid
		{
			get
			{
				return _Oid;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether the shape object is to be drawn non-clipping. 
		/// It can be drawn entirely or not drawn at all depending on this value.
		/// </summary>
		public bool Accept
		{
			get
			{
				return _Accept;
			}
			set
			{
				_Accept = value;
			}
		}

		/// <summary>
		/// Initializes a new ShapeAcceptEventArgs instance.
		/// </summary>
		/// <param name="layer">Layer currently clipping.</param>
		/// <param name="recordNo">The Object Identifier (OID) of the Shape object currently clipping.</param>
		/// <param name="accept">Boolean value indicating whether the shape object is to be drawn non-clipping. 
		/// The object can be drawn entirely or not drawn at all depending on this value.
		/// </param>
		public ShapeAcceptEventArgs(Layer layer, int recordNo, bool accept)
		{
			_Layer = layer;
			// The recordNo argument is stored as the OID.
			_Oid = recordNo;
			_Accept = accept;
		}
	}
}
