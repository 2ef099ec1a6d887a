/*
 * Persistence contract for one Layer. It loads and saves the layer header and stores shapes as
 * untyped objects addressed by integer ids. It also keeps R-tree pages by id, reads, writes,
 * copies and swaps named custom fields, and packs or clears storage. Shape enumerators come in
 * four forms: a deleted-records flag, no argument, one id, or a list of ids.
 */
using System;
using System.Collections.Generic;

namespace SolleVik.Core
{
    public interface ILayerStorage
    {
		Layer Layer
		{
			get; set;
		}

		IProjector Projector
		{
			get; set;
		}

		int GetObjectID(Object xshape);
		
		void PopulateCustomFields();
		
		ILayerHeader LoadLayerHeader();
		
		void SaveLayerHeader();
		
		int AddRTreePage(RTreePage page);
		
		void LoadRTreePage(int oid, RTreePage page);
		
		void UpdateRTreePage(int oid, RTreePage page);
		
		void DeleteRTreePage(int oid);
		
		IShapeStorageEnumerator GetStorageEnumerator(bool includeDeleted);
		
		IShapeStorageEnumerator GetStorageEnumerator();
		
		IShapeStorageEnumerator GetStorageEnumerator(int oid);
		
		IShapeStorageEnumerator GetStorageEnumerator(List<int> ol);
		
		Object InstantiateShapeStorageObject();
		
		void SetCustomFieldValue(Object shapeStorageObject, string fieldName, Object value);
		
		Object GetCustomFieldValue(Object shapeStorageObject, string fieldName);
		
		int AddShapeStorageObject(Object xshape);
		
		Object LoadShapeStorageObject(int oid);
		
		bool UpdateShapeStorageObject(Object xshape);
		
		void CopyCustomFields(int sourceShapeStorageID, int destShapeStorageID);
		
		void Pack();
		
		void Zap();
		
		void ZapRTree();
		
		int GetRecordCount();
		
		void SwapCustomFields(Object obj1, Object obj2);
		
		List<int> GetAllShapeStorageObjectsIDs();
		
		List<Object> GetAllShapeStorageObjects();
		
		List<Object> LoadShapeStorageObjects(List<int> list);
		
		/// <summary>
		/// BeginTransaction, Rollback and CommitTransaction are the layer-level transaction calls;
		/// IShapeStorageEnumerator carries its own matching trio.
		/// </summary>
		void BeginTransaction();
		
		void Rollback();
		
		void CommitTransaction();
		
		void Save();
		
		void Open();
		
	}
}
