using System;
using Lorbefen.BrimeNia.Core.Expressions;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Defines customizable user-defined expression event arguments.
	/// </summary>
	public class UdfCheckEventArgs : EventArgs
	{
		#region Private Fields

		private IShapeEnumerator _Enumerator;
		private string _LayerName;
		private string _Identifier;
		private ParameterCollection _Parameters;
		private ExpressionType _DataType;
		private bool _Accept;

		#endregion
		/// <summary>
		/// Gets a shape enumerator for this calculation.
		/// </summary>
		public IShapeEnumerator Enumerator
		{
			get
			{
				return _Enumerator;
			}
		}

		/// <summary>
		/// Gets the name of layer specifying the event has been raised for.
		/// </summary>
		/// <value>String containing layer name.</value>
		public string LayerName
		{
			get
			{
				return _LayerName;
			}
		}
		/// <summary>
		/// Gets name of user-defined expression to be evaluated.
		/// </summary>
		public string Identifier
		{
			get
			{
				return _Identifier;
			}
		}

		/// <summary>
		/// Gets user-defined expression arguments.
		/// </summary>
		public ParameterCollection Parameters
		{
			get
			{
				return _Parameters;
			}
		}
		/// <summary>
		/// Gets or sets a data type of user-defined expression value.
		/// </summary>
		public ExpressionType DataType
		{
			get
			{
				return _DataType;
			}
			set
			{
				_DataType = value;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether user-defined expression names are available.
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
		/// Initializes a new instance of the UdfCheckEventArgs class.
		/// </summary>
		/// <param name="layerName">The layer the event is raised for.</param>
		/// <param name="identifier">The name of user-defined expression to be evaluated.</param>
		/// <param name="parameters">User-defined expression arguments.</param>
		/// <param name="dataType">A data type of user-defined expression value.</param>
		/// <param name="accept">A value indicating whether user-defined expression names are available.</param>
		/// <param name="enumerator">A shape enumerator for this calculation.</param>
		public UdfCheckEventArgs(string layerName, string identifier, 
			ParameterCollection parameters, ExpressionType dataType,
			bool accept, IShapeEnumerator enumerator)
		{
			_LayerName = layerName;
			_Identifier = identifier;
			_Parameters = parameters;
			_DataType = dataType;
			_Accept = accept;
			_Enumerator = enumerator;
		}


		/// <summary>
		/// Initializes a new instance of the UdfCheckEventArgs class.
		/// </summary>
		/// <param name="layerName">The layer the event is raised for.</param>
		/// <param name="identifier">The name of user-defined expression to be evaluated.</param>
		/// <param name="parameters">User-defined expression arguments.</param>
		/// <param name="dataType">A data type of user-defined expression value.</param>
		/// <param name="accept">A value indicating whether user-defined expression names are available.</param>
		public UdfCheckEventArgs(string layerName, string identifier, 
			ParameterCollection parameters, ExpressionType dataType, bool accept)
			:
			this(layerName, identifier, parameters, dataType, accept, null)
		{
		}
	}
}
