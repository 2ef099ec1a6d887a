using System.Collections.Generic;
using System.Windows;

namespace SolleVik.Core
{
    /// <summary>
    /// Base for the ways a layer's shapes, attribute fields and R-tree pages are kept. Subclasses
    /// supply the storage; this class holds the layer and the projector.
    /// </summary>
    public abstract class BaseLayerStorage : ILayerStorage
    {
        #region Members

        private Layer _Layer;

        private IProjector _Projector;

        #endregion

        #region Protected

        #endregion

        #region Public

        /// <summary>
        /// Registers itself as the layer's storage, so layer must not be null. A second storage
        /// built for the same layer replaces the first in Layer.Storage.
        /// </summary>
        public BaseLayerStorage(Layer layer, IProjector projector)
        {
            _Layer = layer;
            _Layer.Storage = this;
            _Projector = projector;
        }

        public Layer Layer
        {
            get { return _Layer; }
            set { _Layer = value; }
        }

        public IProjector Projector
        {
            get { return _Projector; }
            set { _Projector = value; }
        }

        /// <summary>
        /// Returns the oid of a shape storage object created or loaded by this storage.
        /// </summary>
        public abstract int GetObjectID(object xshape);

        /// <summary>
        /// Clear the layer's current set of inherited CustomFields, then add the fields
        /// from the layer's storage object into the layer's CustomFields object to make the layer's CustomFields
        /// equal to that of the layer's storage object..
        /// </summary>
        public abstract void PopulateCustomFields();

        /// <summary>
        /// Load the layer header from the storage.
        /// </summary>
        public abstract ILayerHeader LoadLayerHeader();

        public abstract void SaveLayerHeader();

        /// <summary>
        /// Add an RTreePage to the layer storage. This method applies to layer storage types that persist the R-Tree.
        /// </summary>
        /// <param name="page"></param>
        /// <returns>The identifier, sometimes called an object identifier (oid), of the page.</returns>
        public abstract int AddRTreePage(RTreePage page);

        /// <summary>
        /// Copies the stored page with this oid into the caller's page instead of returning a new
        /// one.
        /// </summary>
        public abstract void LoadRTreePage(int oid, RTreePage page);

        /// <summary>
        /// Overwrites the stored page at oid with the contents of the given page.
        /// </summary>
        public abstract void UpdateRTreePage(int oid, RTreePage page);

        public abstract void DeleteRTreePage(int oid);

        /// <summary>
        /// includeDeleted selects whether shapes marked deleted are enumerated.
        /// </summary>
        public abstract IShapeStorageEnumerator GetStorageEnumerator(bool includeDeleted);

        public abstract IShapeStorageEnumerator GetStorageEnumerator();

        public abstract IShapeStorageEnumerator GetStorageEnumerator(int oid);

        /// <summary>
        /// Enumerates only the shapes whose oids are listed, in list order.
        /// </summary>
        public abstract IShapeStorageEnumerator GetStorageEnumerator(List<int> ol);

        /// <summary>
        /// Create and instantiate a new shape storage object to be populated by the caller.
        /// </summary>
        /// <returns>A new instantiated shape storage object.</returns>
        public abstract object InstantiateShapeStorageObject();

        public abstract void SetCustomFieldValue(object xshape, string fieldName, object value);

        public abstract object GetCustomFieldValue(object xshape, string fieldName);

        /// <summary>
        /// Add a new shape and it's geo- and field-data to the persistent storage.
        /// </summary>
        /// <param name="xshape">The shape storage object containing the shape and its attributes to be added to the layer.</param>
        /// <returns>The identifier, sometimes called an object identifier (oid), of the new shape.</returns>
        public abstract int AddShapeStorageObject(object xshape);

        public abstract object LoadShapeStorageObject(int oid);

        /// <summary>
        /// Persists changes made to a shape object after it was loaded.
        /// </summary>
        public abstract bool UpdateShapeStorageObject(object xshape);

        public abstract void CopyCustomFields(int sourceID, int destID);

        public abstract void Pack();

        /// <summary>
        /// Removes all shapes and R-tree pages; ZapRTree removes only the pages.
        /// </summary>
        public abstract void Zap();

        public abstract void ZapRTree();

        public abstract int GetRecordCount();

        public abstract void SwapCustomFields(object obj1, object obj2);

        public abstract void SwapCustomFields(ShapeItem item1, ShapeItem item2);

        public abstract List<int> GetAllShapeStorageObjectsIDs();

        public abstract List<object> GetAllShapeStorageObjects();

        public abstract List<object> LoadShapeStorageObjects(List<int> list);

        /// <summary>
        /// Transaction calls bracket a batch of edits; a storage without transactions may leave
        /// them empty.
        /// </summary>
        public abstract void BeginTransaction();

        public abstract void Rollback();

        public abstract void CommitTransaction();

        public abstract void Save();

        public abstract void Open();

        #endregion
    }
}
