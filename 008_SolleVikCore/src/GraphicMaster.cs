using System;
using System.Collections.Generic;
using System.Drawing;
using SolleVik.Core.GMap;
using SolleVik.Core.GMap.Projections;

namespace SolleVik.Core
{
    /// <summary>
    /// One view of a map: its grapher (world to screen transform), its selection and its tile
    /// state. It paints the layers onto a Graphics and tells its window, through RepaintNeeded,
    /// which area to paint again.
    /// </summary>
    public class GraphicMaster
    {
        private readonly Gis _Gis;
        private readonly Grapher _Grapher;
        private readonly Selection _Selection;
        private readonly TileMap _TileMap = new TileMap();
        private bool _SelectionChanged;

        public GraphicMaster(Gis gis)
            : this(gis, new Grapher(96, 96))
        {
        }

        public GraphicMaster(Gis gis, Grapher grapher)
        {
            _Gis = gis;
            _Grapher = grapher;
            _Selection = new Selection(this);
            if (gis != null) gis.GraphicMasters.Add(this);
        }

        public Gis Gis { get { return _Gis; } }

        public Grapher Grapher { get { return _Grapher; } }

        public Selection Selection { get { return _Selection; } }

        public TileMap TileMap { get { return _TileMap; } }

        public BaseProjection Projection { get { return _Grapher.Projection; } }

        public MapType MapType
        {
            get { return _Grapher.MapType; }
            set { _Grapher.MapType = value; _TileMap.MapType = value; }
        }

        #region Events

        /// <summary>The area (null: all) the window should paint again.</summary>
        public event EventHandler<RepaintEventArgs> RepaintNeeded;
        public event EventHandler SelectionChanged;
        public event EventHandler<SelectingEventArgs> ShapeSelecting;
        public event EventHandler<ShapeEventArgs> ShapeSelected;
        public event EventHandler<ShapeEventArgs> ShapeUnselected;
        /// <summary>Asked from time to time during long selections; set Cancel to stop them.</summary>
        public event EventHandler<System.ComponentModel.CancelEventArgs> SelectTimer;

        public void OnSelectionChanged()
        {
            _SelectionChanged = true;
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>True once the selection changed since the last call.</summary>
        public bool OnIsSelectionChanged()
        {
            bool changed = _SelectionChanged;
            _SelectionChanged = false;
            return changed;
        }

        public void OnShapeSelecting(Layer layer, int oid, ref bool canSelect)
        {
            if (ShapeSelecting == null) return;
            SelectingEventArgs e = new SelectingEventArgs(layer, oid);
            e.CanSelect = canSelect;
            ShapeSelecting(this, e);
            canSelect = e.CanSelect;
        }

        public void OnShapeSelected(Layer layer, int oid)
        {
            if (ShapeSelected != null) ShapeSelected(this, new ShapeEventArgs(layer, oid));
        }

        public void OnShapeUnselected(Layer layer, int oid)
        {
            if (ShapeUnselected != null) ShapeUnselected(this, new ShapeEventArgs(layer, oid));
        }

        /// <summary>True when someone listens for the select timer.</summary>
        public bool OnIsSelectTimer()
        {
            return SelectTimer != null;
        }

        public void OnSelectTimer(out bool cancel)
        {
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            if (SelectTimer != null) SelectTimer(this, e);
            cancel = e.Cancel;
        }

        #endregion

        #region Repaint

        public void Repaint()
        {
            if (RepaintNeeded != null) RepaintNeeded(this, new RepaintEventArgs(null, false));
        }

        public void RepaintRect(RectReal area, bool runAsync)
        {
            if (RepaintNeeded != null) RepaintNeeded(this, new RepaintEventArgs(area, runAsync));
        }

        /// <summary>Shows the given area of the map.</summary>
        public void ZoomWindow(RectReal area)
        {
            _Grapher.SetViewTo(area);
            Repaint();
        }

        /// <summary>
        /// Paints the visible layers (first layer first) inside the area, each shape through the
        /// layer's thematics when it has any, then, when asked, the selected shapes in the
        /// selection style.
        /// </summary>
        public void PaintShapes(Gis gis, Grapher grapher, Graphics graphics, RectReal area, Selection selection, bool paintSelection, bool paintExtras)
        {
            foreach (Layer layer in gis.Layers)
            {
                if (!layer.Visible || !layer.IsOpened || layer.Storage == null) continue;
                bool thematic = layer.Thematics.HasRenderers(grapher);
                if (thematic) layer.Thematics.Prepare(layer, grapher, graphics, area);
                try
                {
                    using (ShapeItems items = layer.GetShapeItems(area))
                    {
                        foreach (ShapeItem item in items)
                        {
                            if (item.IsDeleted) continue;
                            if (layer.FilteredOids.Count > 0 && layer.FilteredOids.IndexOf(item.Oid) < 0) continue;
                            Shape shape = item.LoadShape();
                            if (shape == null) continue;
                            if (thematic)
                                layer.Thematics.RenderShape(layer, item.Oid, shape, grapher, graphics, area, DrawMode.Normal, item);
                            else
                                shape.Draw(grapher, graphics, area, DrawMode.Normal);
                        }
                    }
                }
                finally
                {
                    if (thematic) layer.Thematics.Unprepare(layer, grapher, graphics, area);
                }
            }
            if (!paintSelection || selection == null) return;
            foreach (KeyValuePair<Layer, List<int>> pair in selection)
            {
                foreach (int oid in pair.Value)
                {
                    Shape shape = pair.Key.LoadShape(oid);
                    if (shape != null) shape.Draw(grapher, graphics, area, DrawMode.Selection);
                }
            }
        }

        #endregion

        #region Editing

        /// <summary>Adds a shape to the named layer; returns its oid, or -1 without such a layer.</summary>
        public int AddShape(string layerName, Shape shape)
        {
            Layer layer = _Gis.Layers[layerName];
            if (layer == null) return -1;
            int oid = layer.AddShape(shape);
            RepaintRect(shape.Bounds, false);
            return oid;
        }

        /// <summary>Deletes the selected shapes and repaints where they were.</summary>
        public void DeleteSelection()
        {
            RectReal bounds = _Selection.GetBounds();
            _Selection.DeleteSelection();
            OnSelectionChanged();
            RepaintRect(bounds, false);
        }

        #endregion
    }

    /// <summary>The area to paint again (null: the whole view).</summary>
    public class RepaintEventArgs : EventArgs
    {
        public RepaintEventArgs(RectReal? area, bool runAsync)
        {
            Area = area;
            RunAsync = runAsync;
        }

        public RectReal? Area { get; private set; }
        public bool RunAsync { get; private set; }
    }
}
