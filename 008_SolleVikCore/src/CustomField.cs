using System;
using System.Drawing;

namespace SolleVik.Core
{
	/// <summary>
	/// A single custom field.  Contains the following properties:
	/// <para><b>Name:</b> The name of the field</para>
	/// <para><b>Caption:</b> The caption/title to display in the attribute/properties window</para>
	/// <para><b>DataType:</b> The type of data: String, Integer, or Double (others may be added later)</para>
	/// <para><b>MaxLength:</b> The maximum number of characters the data may be converted to</para>
	/// <para><b>DefaultValue:</b> The default value of the field to use, for the Attribute table.</para>
	/// </summary>
	public sealed class CustomField : ICloneable
	{
		private object _Tag;


		/// <summary>
		/// Back reference to the owner; Layer and Index dereference it, so it must be set before
		/// they are used.
		/// </summary>
		private CustomFields _CustomFields;		// the collection this field is part of
		private string _FieldName;
		private string _Caption;
		private Type _DataType;
		private int _Size;
		private object _DefaultValue;

		public object Tag
		{
			get { return _Tag; }
			set { _Tag = value; }
		}

		public Layer Layer
		{
			get { return _CustomFields.Layer; }
		}


		/// <summary>
		/// Gets or sets the custom fields collection that this custom field belongs to
		/// </summary>
		public CustomFields CustomFields
		{
			get { return _CustomFields; }
			set { _CustomFields = value; }
		}

		/// <summary>
		/// A Constructor for the CustomField class
		/// </summary>
		/// <param name="customFields"></param>
		/// <param name="fieldName"></param>
		/// <param name="dataType"></param>
		/// <param name="maxLength"></param>
		public CustomField(CustomFields customFields, string fieldName, Type dataType, int maxLength)
		{
			_CustomFields = customFields;
			_FieldName = fieldName;
			_DataType = dataType;
			_Size = maxLength;
		}

		public CustomField(CustomFields customFields)
		{
			_CustomFields = customFields;
		}

		/// <summary>
		/// Gets or sets the fieldname
		/// </summary>
		public string FieldName
		{
			get { return _FieldName; }
			set
			{
				_FieldName = value;
				// The first non-empty field name becomes the caption when no caption exists; later
				// renames keep that caption.
				if (string.IsNullOrEmpty(_Caption) && !string.IsNullOrEmpty(_FieldName))
					_Caption = _FieldName; // use the field name if no caption exists
			}
		}

		public string Caption
		{
			// An empty caption falls back to the field name, so the getter never returns an empty
			// caption when a name is set.
			get { return string.IsNullOrEmpty(_Caption) ? _FieldName : _Caption; }
			set { _Caption = value; }
		}

		/// <summary>
		/// Gets or sets the data type (should be one of string, int, double)
		/// </summary>
		public Type DataType
		{
			get { return _DataType; }
			set { _DataType = value; }
		}

		/// <summary>
		/// Gets or sets the size of the field in bytes (used when saving to disk)
		/// </summary>
		public int Size
		{
			get { return _Size; }
			set { _Size = value; }
		}

		/// <summary>
		/// The index of this field as it appears in the custom fields collection
		/// </summary>
		public int Index
		{
			get
			{
				// Linear search by reference identity; returns -1 when the field is not in its
				// owner collection.
				for (int t = 0; t < _CustomFields.Count; t++)
					if (_CustomFields[t] == this)
						return t;
				return -1;
			}
		}

		/// <summary>
		/// Gets or sets the default value for this field
		/// </summary>
		public object DefaultValue
		{
			get { return _DefaultValue; }
			set { _DefaultValue = value; }
		}

		object ICloneable.Clone()
		{
			// The clone shares the same owner collection and Tag, and is not added to that
			// collection. DefaultValue is not copied.
			CustomField r = new CustomField(_CustomFields);
			r.FieldName = this.FieldName;
			r.DataType = this.DataType;
			r.Size = this.Size;
			// Copies the resolved caption, so a clone whose source had no caption holds the field
			// name as its explicit caption.
			r.Caption = this.Caption;
			r.Tag = Tag;
			return r;
		}


	}

}
