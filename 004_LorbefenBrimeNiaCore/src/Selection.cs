using System;
using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// The selected shapes of a view: one SelectionLayer (the selected oids) per layer that has a selection.
    /// </summary>
    public class Selection : List<SelectionLayer>
    {
        private GraphicMaster _GraphicMaster;
        private bool _Enabled = true;

        public Selection(GraphicMaster graphicMaster)
        {
            _GraphicMaster = graphicMaster;
        }

        public Selection() : this(null)
        {
        }

        public GraphicMaster GraphicMaster { get { return _GraphicMaster; } }

        /// <summary>While false, nothing can be selected.</summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>The index of the layer's selection, or -1.</summary>
        public int IndexOf(Layer layer)
        {
            return FindIndex(s => s.Layer == layer);
        }

        /// <summary>The selection of a layer, made when <paramref name="create"/> is true and there is none.</summary>
        public SelectionLayer GetLayer(Layer layer, bool create)
        {
            int i = IndexOf(layer);
            if (i >= 0) return this[i];
            if (!create) return null;
            SelectionLayer sl = new SelectionLayer(this, layer);
            Add(sl);
            return sl;
        }

        public void Add(Layer layer, int oid)
        {
            GetLayer(layer, true).Add(oid);
            Changed();
        }

        public void Unselect(Layer layer, int oid)
        {
            SelectionLayer sl = GetLayer(layer, false);
            if (sl == null) return;
            sl.Delete(oid);
            if (sl.SelectedOids.Count == 0) Remove(sl);
            Changed();
        }

        public bool IsSelected(Layer layer, int oid)
        {
            SelectionLayer sl = GetLayer(layer, false);
            return sl != null && sl.IsSelected(oid);
        }

        public int SelectedCount
        {
            get
            {
                int n = 0;
                foreach (SelectionLayer sl in this) n += sl.SelectedOids.Count;
                return n;
            }
        }

        /// <summary>Drops the selection of a layer (the layer is being deleted).</summary>
        public void DeleteLayer(Layer layer)
        {
            int i = IndexOf(layer);
            if (i < 0) return;
            this[i].Dispose();
            RemoveAt(i);
            Changed();
        }

        /// <summary>Unselects everything.</summary>
        public new void Clear()
        {
            foreach (SelectionLayer sl in this) sl.Dispose();
            base.Clear();
            Changed();
        }

        /// <summary>The bounds of all selected shapes (RectReal.Invalid when nothing is selected).</summary>
        public RectReal GetBounds()
        {
            RectReal bounds = RectReal.Invalid;
            foreach (SelectionLayer sl in this)
            {
                if (sl.SelectedOids.Count == 0) continue;
                RectReal r = sl.Layer.GetBoundsForRecords(sl.SelectedOids);
                if (r.IsInvalid()) continue;
                Globals.MinBound(ref bounds.Emin, r.Emin);
                Globals.MaxBound(ref bounds.Emax, r.Emax);
            }
            return bounds;
        }

        private void Changed()
        {
            if (_GraphicMaster != null && _GraphicMaster.OnIsSelectionChanged()) _GraphicMaster.OnSelectionChanged();
        }
    }
}
