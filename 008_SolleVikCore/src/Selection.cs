using System;
using System.Collections.Generic;

namespace SolleVik.Core
{
    /// <summary>
    /// Represents the Selection class that only selecting items in the application.
    /// </summary>
    public class Selection : Dictionary<Layer, List<Int32>>
    {
        private Boolean _InUpdate;

        private Boolean _Enabled;
        /// <summary>
        /// Specifies if Selection is enabled. The default is True.
        /// </summary>
        public Boolean Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        private GraphicMaster _GraphicMaster;
        /// <summary>
        /// Gets or sets the associated instance of a GraphicMaster.
        /// </summary>
        public GraphicMaster GraphicMaster
        {
            get { return _GraphicMaster; }
            set { _GraphicMaster = value; }
        }
        /// <summary>
        /// Specifies if the Selection object is in update mode.
        /// </summary>
        public bool InUpdate
        { 	
	        get { return _InUpdate;}
	        set { _InUpdate = value;}  
        }
        /// <summary>
        /// Returns a count of selected objects.
        /// </summary>
        public int SelectedCount
        {
            get
            {
                int result = 0;
                foreach (List<int> list in this.Values)
                {
                    result += list.Count;
                }
                return result;
            }
        }
        /// <summary>
        /// Initializes a new instance of the Selection class.
        /// </summary>
        public Selection(GraphicMaster graphicMaster)
        {
           GraphicMaster = graphicMaster;
           Enabled = true;
        }
        /// <summary>
        /// Initializes a new instance of the Selection class without associating to a GraphicMaster.
        /// </summary>
        public Selection() : this(null)
	    {
	    }
        /// <summary>
        /// Adds an item to the Selection.
        /// </summary>
        /// <param name="layer">The layer of the selected item.</param>
        /// <param name="oid">The object ID of the selected item.</param>
        public void Add(Layer layer, Int32 oid)
        {
            // Disabled selection or a non-selectable layer ignores the call; layer must not be
            // null.
            if (!Enabled || !layer.Selectable)
                return;
            List<Int32> containedLayer;
            if (!this.TryGetValue(layer, out containedLayer))
            {
                containedLayer = new List<Int32>();
                // The list is inserted before the item is added so AddItem can append to it; it is
                // removed again if the selecting handler vetoed the item.
                base.Add(layer, containedLayer);
            }
            AddItem(layer, containedLayer, oid);
            if (containedLayer.Count == 0)
                this.Remove(layer);
        }

        private void AddItem(Layer layer, List<int> list, int oid)
        {
            // The GraphicMaster can veto through canSelect; a vetoed item fires neither the
            // selected nor the changed notification.
            Boolean canSelect = true;
            if (_GraphicMaster != null)
                _GraphicMaster.OnShapeSelecting(layer, oid, ref canSelect);
            if (!canSelect)
                return;
            // An oid already selected is not stored a second time.
            if (list.IndexOf(oid) >= 0)
                return;
            list.Add(oid);
            if (_GraphicMaster != null)
                _GraphicMaster.OnShapeSelected(layer, oid);
            // Inside an update block the change notification is held back and fired once by
            // EndUpdate.
            if (!_InUpdate && _GraphicMaster != null && _GraphicMaster.OnIsSelectionChanged())
                _GraphicMaster.OnSelectionChanged();
        }
        /// <summary>
        /// Adds a range of selected items in a layer to the Selection.
        /// </summary>
        /// <param name="layer">The layer of selected items.</param>
        /// <param name="sourceList">A list of the object IDs of the selected items.</param>
        public void Add(Layer layer, List<Int32> sourceList)
        {
            if (!Enabled || !layer.Selectable)
                return;
            List<Int32> containedLayer;
            if (!this.TryGetValue(layer, out containedLayer))
            {
                containedLayer = new List<Int32>();
                base.Add(layer, containedLayer);
            }
            // Batching means one change notification for the whole list instead of one per oid.
            BeginUpdate();
            foreach (Int32 oid in sourceList)
            {
                AddItem(layer, containedLayer, oid);
            }
            if (containedLayer.Count == 0)
                this.Remove(layer);
            EndUpdate();
        }
        /// <summary>
        /// Copies selected items from another Selection object.
        /// </summary>
        /// <param name="source">The Selection object from where to add initial selected items.</param>
        public void CopyFrom(Selection source)
        {
            if (!Enabled)
                return;
            // Clearing goes through the override so each prior item gets an unselected
            // notification.
            Clear();
            // The source's GraphicMaster is only taken when this instance already has one; a
            // detached selection stays detached.
            if (_GraphicMaster != null)
                _GraphicMaster = source._GraphicMaster;
            BeginUpdate();
            List<Int32> containedLayer;
            foreach (KeyValuePair<Layer, List<int>> element in source)
            {
                if (!this.TryGetValue(element.Key, out containedLayer))
                {
                    containedLayer = new List<int>();
                    base.Add(element.Key, containedLayer);
                }
                foreach (Int32 oid in element.Value)
                {
                    AddItem(element.Key, containedLayer, oid);
                }
                if (containedLayer.Count == 0)
                    this.Remove(element.Key);
            }
            EndUpdate();
        }
        /// <summary>
        /// Stops updating events in the Selection. The InUpdate property will become true.
        /// </summary>
        public void BeginUpdate()
        {
            _InUpdate = true;
        }
        /// <summary>
        /// Clears all selected items.
        /// </summary>
        public new void Clear()
        {
            // Clear ends by calling EndUpdate, so a change notification fires even if the
            // selection was already empty, whenever one is listened for.
            BeginUpdate();
            try
            {
                foreach (KeyValuePair<Layer, List<int>> element in this)
                {
                    if (_GraphicMaster != null)
                    {
                        foreach (Int32 oid in element.Value)
                        {
                            _GraphicMaster.OnShapeUnselected(element.Key, oid);
                        }
                    }
                }
                base.Clear();
            }
            finally
            {
                EndUpdate();
            }
        }
        /// <summary>
        /// Unselects an item in the Selection.
        /// </summary>
        /// <param name="layer">The layer of the selected item.</param>
        /// <param name="oid">The object ID.</param>
        public void Unselect(Layer layer, Int32 oid)
        {
            List<Int32> containedLayer;
            if (!this.TryGetValue(layer, out containedLayer))
                return;
            // IndexOf removes only the first match, so a duplicated oid stays selected once after
            // one unselect.
            Int32 index = containedLayer.IndexOf(oid);
            if (index == -1)
                return;
            containedLayer.RemoveAt(index);
            if (containedLayer.Count == 0)
                this.Remove(layer);
            if (_GraphicMaster != null)
                _GraphicMaster.OnShapeUnselected(layer, oid);
            if (!_InUpdate && _GraphicMaster != null && _GraphicMaster.OnIsSelectionChanged())
                _GraphicMaster.OnSelectionChanged();
        }
        /// <summary>
        /// Unselects a range of items in a layer.
        /// </summary>
        /// <param name="layer">The selected layer.</param>
        /// <param name="sourceList">A list of the object IDs to unselect.</param>
        public void Unselect(Layer layer, List<Int32> sourceList)
        {
            List<Int32> containedLayer;
            if (!this.TryGetValue(layer, out containedLayer))
                return;
            BeginUpdate();
            try
            {
                Int32 index;
                foreach (Int32 oid in sourceList)
                {
                    index = containedLayer.IndexOf(oid);
                    if (index == -1)
                        continue;
                    containedLayer.RemoveAt(index);
                    if (_GraphicMaster != null)
                        _GraphicMaster.OnShapeUnselected(layer, oid);
                }
                if (containedLayer.Count == 0)
                    this.Remove(layer);
            }
            finally
            {
                EndUpdate();
            }
        }
        /// <summary>
        /// Unselects all selected items in a layer.
        /// </summary>
        /// <param name="layer">The selected layer</param>
        public void UnselectLayer(Layer layer)
        {
            List<Int32> containedLayer;
            if (!this.TryGetValue(layer, out containedLayer))
                return;
            BeginUpdate();
            // The list is enumerated before the layer entry is removed, so the enumeration is not
            // invalidated.
            try
            {
                foreach (Int32 oid in containedLayer)
                {
                    if (_GraphicMaster != null)
                        _GraphicMaster.OnShapeUnselected(layer, oid);
                }
                this.Remove(layer);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Deletes all selected items, if the items are editable, then clears the Selection object.
        /// </summary>
        public void DeleteSelection()
        {
            foreach (KeyValuePair<Layer, List<int>> element in this)
            {
                foreach (Int32 oid in element.Value)
                {
                    // The selection is enumerated while shapes are deleted; DeleteShape must not
                    // change this selection or enumeration fails.
                    element.Key.DeleteShape(oid);
                }
            }
            Clear();
        }
        /// <summary>
        /// Stops ignoring events in the Selection. The InUpdate property will become false.
        /// </summary>
        public void EndUpdate()
        {
            // Nesting is not counted: the first EndUpdate ends the block even after several
            // BeginUpdate calls.
            if (!_InUpdate)
                return;
            _InUpdate = false;
            if (_GraphicMaster != null && _GraphicMaster.OnIsSelectionChanged())
                _GraphicMaster.OnSelectionChanged();
        }
        /// <summary>
        /// Gets the bounds of selected items in the Selection object.
        /// </summary>
        /// <param name="marginSize">A value to be used to compute bounds.</param>
        /// <param name="exactArea">Indicates if bounds should be inside current VisualWindow.</param>
        /// <returns>Returns selected bounds.</returns>
        public RectReal GetBounds(Int32 marginSize, Boolean exactArea)
        {
            return DoGetBounds(marginSize, exactArea, false);
        }
        /// <summary>
        /// Gets the bounds of selected items in the Selection object.
        /// </summary>
        /// <returns>Returns selected bounds.</returns>
        public RectReal GetBounds()
        {
            return DoGetBounds(4, false, false);
        }
        /// <summary>
        /// Gets the bounds of selected items in the Selection object.
        /// </summary>
        /// <paramname="marginSize">A value to be used to compute bounds.</param>
        /// <paramname="exactArea">Indicates if bounds should be inside current VisualWindow.</param>
        /// <returns>Returns selected bounds.</returns>
        public RectReal GetExactBounds(Int32 marginSize, Boolean exactArea)
        {
            return DoGetBounds(marginSize, exactArea, true);
        }

        private RectReal DoGetBounds(Int32 marginSize, Boolean exactArea, Boolean exactBounds)
        {
            // Invalid is returned with no GraphicMaster or an empty selection; callers check
            // IsInvalid.
            RectReal result = RectReal.Invalid;
            if (_GraphicMaster == null || Count == 0)
                return result;

            RectReal recBounds = RectReal.Empty;
            RectReal clipBounds = RectReal.Empty;

            if(!exactArea)
            {
                // The visible window is captured only when clipping will be applied below.
                clipBounds = _GraphicMaster.Grapher.CurrentParams.VisualWindow;
            }
                
            Boolean _hasBounds = false;
            PointReal emax, emin;
            foreach (KeyValuePair<Layer, List<int>> element in this)
            {
                // Closed layers are skipped, so their selected items add nothing to the bounds.
                if (!element.Key.IsOpened)
                    continue;
                recBounds = element.Key.GetBoundsForRecords(element.Value);
                if (!recBounds.IsInvalid)
                {
                    // Growing starts from RectReal.Invalid, so MaxBound and MinBound must treat
                    // its corners as extremes that any real bound replaces.
                    emax = result.Emax;
                    emin = result.Emin;
                    Globals.MaxBound(ref emax, recBounds.Emax);
                    result.Emax = emax;
                    Globals.MinBound(ref emin, recBounds.Emin);
                    result.Emin = emin;
                    _hasBounds = true;
                }
            }

            if (!exactArea)
            {
                if (_hasBounds)
                {
                    // The margin is given in pixels and converted to map units per axis, e.g. 4
                    // pixels at 0.5 units per pixel widens each side by 2.
                    Double mx = _GraphicMaster.Grapher.PixelsToRealX(marginSize);
                    Double my = _GraphicMaster.Grapher.PixelsToRealY(marginSize);
                    result.Emin.X -= mx;
                    result.Emax.X += mx;
                    result.Emin.Y -= my;
                    result.Emax.Y += my;
                }
                // Bounds are clipped to the visible window: if they cover it they become the
                // window, if inside it they stay, if overlapping they are cut to the overlap.
                if (clipBounds.IsFullInsideRect(result))
                    result = clipBounds;
                else if (result.IsFullInsideRect(clipBounds))
                {
                }
                else if (clipBounds.IsInsideRect(result))
                    result = clipBounds.IntersectRect(result);
            }
            return result;
        }
        /// <summary>
        /// Determines if an item in a layer is selected.
        /// </summary>
        /// <param name="layer">The layer of the item.</param>
        /// <param name="oid">The object ID.</param>
        /// <returns>Returns boolean indiciating if the item is selcted.</returns>
        public bool IsSelected(Layer layer, Int32 oid)
        {
            List<Int32> list;
            if (this.TryGetValue(layer, out list))
                return (list.IndexOf(oid) >= 0);
            return false;
        }
        /// <summary>
        /// Gets count of selected items in a layer.
        /// </summary>
        /// <param name="layer">The layer containing selected items.</param>
        /// <returns>The count of selected items in the layer.</returns>
        public int LayerSelectedCount(Layer layer)
        {
            List<Int32> list;
            return this.TryGetValue(layer, out list) ? list.Count : 0;
        }
        /// <summary>
        /// Repaints the selected area asynchronously.
        /// </summary>
        public void RepaintSelectionAreaAsync()
        {
            RepaintSelectionArea(true);
        }
        /// <summary>
        /// Repaints the selected area.
        /// </summary>
        /// <paramname="runAsync">Determines if repaint should be asynchronously.</param>
        public void RepaintSelectionArea(Boolean runAsync)
        {
            if (_GraphicMaster == null || Count == 0)
                return;
            _GraphicMaster.RepaintRect(GetBounds(4, false), runAsync);
        }
        /// <summary>
        /// Repaints the selected area.
        /// </summary>
        /// <paramname="marginSize">A value to be used to compute bounds of selected area.</param>
        /// <paramname="runAsync">Determines if repaint should be asynchronously.</param>
        public void RepaintSelectionArea(Int32 marginSize, Boolean runAsync)
        {
            if (_GraphicMaster == null || Count == 0)
                return;
            _GraphicMaster.RepaintRect(GetBounds(marginSize, false), runAsync);
        }
        /// <summary>
        /// Toggolize selection state of an item in a layer.
        /// </summary>
        /// <paramname="layer">The layer containing the item to be toggled.</param>
        /// <paramname="oid">The object ID to be toggled.</param>
        public void Toggle(Layer layer, Int32 oid)
        {
            if (!Enabled || (!layer.Selectable && !IsSelected(layer, oid)))
                return;
            // The update block makes a toggle raise at most one change notification, including
            // when it goes through Unselect.
            BeginUpdate();
            try
            {
                List<Int32> containedLayer;
                if (!this.TryGetValue(layer, out containedLayer))
                {
                    containedLayer = new List<Int32>();
                    base.Add(layer, containedLayer);
                    AddItem(layer, containedLayer, oid);
                    if (containedLayer.Count == 0)
                        this.Remove(layer);
                }
                else if (containedLayer.IndexOf(oid) >= 0)
                {
                    Unselect(layer, oid);
                }
                else
                {
                    AddItem(layer, containedLayer, oid);
                }
            }
            finally
            {
                EndUpdate();
            }
        }
        /// <summary>
        /// Unselects all selected items and repaints the selected area.
        /// </summary>
        public void UnselectAndRepaint()
        {
            if (Count == 0)
                return;
            // Bounds are taken before clearing, since afterward the selection is empty and would
            // yield Invalid.
            RectReal selectionBounds = GetBounds(4, false);
            Clear();
            if (_GraphicMaster != null && !selectionBounds.IsInvalid)
                _GraphicMaster.RepaintRect(selectionBounds, false);
        }
    }
}
