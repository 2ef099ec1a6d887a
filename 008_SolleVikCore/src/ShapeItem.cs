using System;
using System.Collections.Generic;
using System.IO;

namespace SolleVik.Core
{
    /// <summary>
    /// One record of a layer as its storage holds it: the oid, the deleted flag, the attribute
    /// values (by field name) and the stored geometry, which LoadShape turns into a Shape.
    /// </summary>
    public class ShapeItem
    {
        private readonly Layer _Layer;
        private readonly object _StorageObject;

        public ShapeItem(Layer layer, object storageObject)
        {
            _Layer = layer;
            _StorageObject = storageObject;
        }

        public Layer Layer
        {
            get { return _Layer; }
        }

        /// <summary>The storage's own record object.</summary>
        public object StorageObject
        {
            get { return _StorageObject; }
        }

        public int Oid
        {
            get { return _Layer.Storage.GetObjectID(_StorageObject); }
        }

        public bool IsDeleted
        {
            get
            {
                IShapeStorage s = _StorageObject as IShapeStorage;
                return s != null && s.Deleted;
            }
        }

        public int TypeID
        {
            get
            {
                IShapeStorage s = _StorageObject as IShapeStorage;
                return s == null ? 0 : s.TypeID;
            }
        }

        public RectReal Bounds
        {
            get
            {
                IShapeStorage s = _StorageObject as IShapeStorage;
                return s == null ? RectReal.Invalid : new RectReal(s.Xmin, s.Ymin, s.Xmax, s.Ymax);
            }
        }

        /// <summary>The value of an attribute field.</summary>
        public object this[string fieldName]
        {
            get { return _Layer.Storage.GetCustomFieldValue(_StorageObject, fieldName); }
            set { _Layer.Storage.SetCustomFieldValue(_StorageObject, fieldName, value); }
        }

        public Shape LoadShape()
        {
            return Layer.ShapeFromStorage(_StorageObject as IShapeStorage);
        }
    }

    /// <summary>
    /// Records a query returned, in the order found.
    /// </summary>
    public class ShapeItems : List<ShapeItem>, IDisposable
    {
        public void Dispose()
        {
            Clear();
        }
    }
}
