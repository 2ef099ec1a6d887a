/*
 * Carries one property of one record (its id, property name, type and value) to an event handler.
 * Only Value is settable, so a handler can replace the value that the code raising the event reads
 * back.
 */
using System;

namespace Lorbefen.BrimeNia.Core
{
	public class PropertyValueEventArgs : EventArgs 
	{
		private int _oid;

		private string _propertyName;

		private Type _propertyType;

		private object _value;

		public int Oid { 

			get { return _oid; } 
		}

		public string PropertyName { 

			get { return _propertyName; }
		}

		public Type PropertyType { 

			get { return _propertyType; }
		}

		public object Value { 
				
			get { return _value; }

			set { _value = value; }
		}

		/// <summary>
		/// The recordNo argument is stored and exposed as Oid.
		/// </summary>
		public PropertyValueEventArgs(int recordNo , string propertyName , Type propertyType , object value)
		{
			this._oid = recordNo;
			this._propertyName = propertyName;
			this._propertyType = propertyType;
			this._value = value;
		}
	}
}
