/*
 * Holds a layer's attribute columns as an ordered list, found by position or by name without
 * regard to case. The Add overloads create each field with this collection as its owner and append
 * it. CopyFrom rebuilds the list from another collection the same way, then copies each field's
 * caption, default value and tag.
 */
using System;
using System.Collections.Generic;

namespace SolleVik.Core
{
    /// <summary>
    /// The attribute columns of a layer.
    /// </summary>
    public class CustomFields : List<CustomField>
    {
        private Layer _Layer;

        public CustomFields(Layer layer)
        {
            _Layer = layer;
        }

        public Layer Layer
        {
            get { return _Layer; }
        }

        public CustomField this[string fieldName]
        {
            get
            {
                // Add never checks names, so two fields can share a name; the lookup then returns
                // the first one, and null when none matches.
                int i = IndexOf(fieldName);
                return i < 0 ? null : this[i];
            }
        }

        /// <summary>Index of a field by name, ignoring case; -1 when there is none.</summary>
        public int IndexOf(string fieldName)
        {
            for (int i = 0; i < Count; i++)
                if (string.Compare(this[i].FieldName, fieldName, true) == 0)
                    return i;
            return -1;
        }

        public CustomField Add(string fieldName, Type dataType)
        {
            // A field added without a size gets size 0.
            return Add(fieldName, dataType, 0);
        }

        public CustomField Add(string fieldName, Type dataType, int size)
        {
            CustomField field = new CustomField(this, fieldName, dataType, size);
            Add(field);
            return field;
        }

        /// <summary>Replaces the fields with copies of the source's, owned by this collection.</summary>
        public void CopyFrom(CustomFields source)
        {
            // Clearing first makes this a replacement rather than an append, so repeated copies
            // never duplicate fields.
            Clear();
            foreach (CustomField f in source)
            {
                CustomField field = Add(f.FieldName, f.DataType, f.Size);
                field.Caption = f.Caption;
                field.DefaultValue = f.DefaultValue;
                field.Tag = f.Tag;
            }
        }
    }
}
