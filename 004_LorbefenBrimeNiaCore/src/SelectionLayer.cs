/*
 * Keeps the ids of selected shapes for one layer and raises the owning selection's GraphicMaster
 * hooks around each change. Whether the before-select, after-select and after-unselect hooks are
 * used is asked once in the constructor and cached, so later changes on GraphicMaster are not seen
 * by this instance. Add and Delete keep the id list free of duplicates, and Dispose raises
 * after-unselect for each id still held.
 */
using System;
using Lorbefen.BrimeNia.Core;

namespace Lorbefen.BrimeNia.Core
{
    public class SelectionLayer : IDisposable
    {
        #region Member Vars
        private Selection _selection;
        private bool _hasEventBeforeSelect;
        private bool _hasEventSelect;
        private bool _hasEventUnSelect;
        private Layer _layer;
        #endregion

        public Layer Layer
        {
            get
            {
                return _layer;
            }
            set
            {
                _layer = value;
            }
        }

        public IntegerList SelectedOids
        {
            get
            {
                return _selectedOids;
            }
        }

        #region Member Vars
        private IntegerList _selectedOids = new IntegerList();
        #endregion

        #region Constructor
        public SelectionLayer(Selection selection, Layer layer)
        {
            _selection = selection;
            _layer = layer;
            // Each flag is false when there is no GraphicMaster at construction time.
            _hasEventSelect = (_selection.GraphicMaster != null) && _selection.GraphicMaster.OnIsAfterSelect();
            _hasEventUnSelect = (_selection.GraphicMaster != null) && _selection.GraphicMaster.OnIsAfterUnSelect();
            _hasEventBeforeSelect = (_selection.GraphicMaster != null) && _selection.GraphicMaster.OnIsBeforeSelect();
        }
        #endregion

        public void Dispose()
        {
            // Removing each id before raising the event means IsSelected already reports it
            // unselected inside the handler; when the unselect hook is off, the list is left
            // untouched.
            if (_hasEventUnSelect && _selection.GraphicMaster != null)
            {
                while (_selectedOids.Count > 0)
                {
                    int oid = _selectedOids[0];
                    _selectedOids.RemoveAt(0);
                    _selection.GraphicMaster.OnAfterUnSelect(_layer, oid);
                }
            }
        }

        /// <summary>
        /// A disabled selection or a non-selectable layer ignores the request. The before-select
        /// hook runs even for an id that is already selected and can veto it; after-select fires
        /// only when the id is newly added.
        /// </summary>
        public void Add(int oid)
        {
            if ((!_selection.Enabled) || (!_layer.Selectable) )
                return; 

            if (_hasEventBeforeSelect && _selection.GraphicMaster != null)
            {
                bool allowSelect = true; 
                _selection.GraphicMaster.OnBeforeSelect(_layer, oid, ref allowSelect);
                if (!allowSelect)
                    return;
            }
            if (_selectedOids.IndexOfValue(oid) < 0)
            {
                _selectedOids.Add(oid);
                if (_hasEventSelect && _selection.GraphicMaster != null)
                    _selection.GraphicMaster.OnAfterSelect(_layer, oid); 
            }
        }
        public void Add(IntegerList list)
        {
            if (list == null || list.Count == 0)
                return;

            for (int i = 0; i < list.Count; i++)
                Add(list[i]);

        }
        /// <summary>
        /// An unknown id is a no-op and raises no event.
        /// </summary>
        public void Delete(int oid)
        {
            int index = _selectedOids.IndexOfValue (oid);
            if (index == -1) return ;

            _selectedOids.RemoveAt(index);
            if (_hasEventUnSelect && _selection.GraphicMaster != null)
                _selection.GraphicMaster.OnAfterUnSelect(_layer, oid);
            
        }
        public bool IsSelected(int oid)
        {
            return _selectedOids.Count > 0 ? _selectedOids.IndexOfValue(oid) >= 0 : false; 
        }

        public BaseShape LoadShape(int oid)
        {
            return _layer.LoadShape(oid);
            
        }
        public void UpdateShape(int oid, BaseShape shape)
        {
            _layer.UpdateShape(oid, shape);
        }
    }
}
