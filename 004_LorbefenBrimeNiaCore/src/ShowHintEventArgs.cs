using System;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Provides data for the events which happens before hint for a shape is drawn.
	/// </summary>
	public class ShowHintEventArgs : EventArgs
	{
		#region Private Fields

		private Layer _layer;
		private int _recordNo;
		private string _hint;
		private bool _showHint;

		#endregion
		#region Public Properties
		/// <summary>
		/// Gets the parent layer instance obtained from Layer.Collection property.
		/// </summary>
		public Layer Layer
		{
			get
			{
				return _layer;
			}
		}
		/// <summary>
		/// Gets the Object Identifier (OID) of the shape object 
		/// to which hint belongs.
		/// </summary>
		public int RecordNo
		{
			get
			{
				return _recordNo;
			}
		}
		/// <summary>
		/// Gets or sets the hint.
		/// </summary>
		public string Hint
		{
			get
			{
				return _hint;
			}
			set
			{
				_hint = value;
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates whether hint for a shape 
		/// is ready to be shown or not.
		/// </summary>
		public bool ShowHint
		{
			get
			{
				return _showHint;
			}
			set
			{
				_showHint = value;
			}
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the ShowHintEventArgs class.
		/// </summary>
		/// <param name="layer">The parent layer instance.</param>
		/// <param name="recordNo">Object Identifier (OID) of the shape object.</param>
		/// <param name="hint">The hint for a shape object.</param>
		/// <param name="showhint">Flags indicating whether hint for this shape
		/// is ready to be shown.</param>
		public ShowHintEventArgs(Layer layer, int recordNo, string hint, bool showhint)
		{
			_layer = layer;
			_recordNo = recordNo;
			_hint = hint;
			_showHint = showhint;
		}
		#endregion
	}
}
