// Stand-in for DevExpress WinForms (DevExpress.XtraGrid): GridControl shows the rows of its data source
// in a DataGridView; GridView holds the columns, options and row selection that the callers use.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl, ISupportInitialize
    {
        internal readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        BaseView mainView;
        public GridControl() { Controls.Add(Grid); Grid.DataError += (s, e) => e.ThrowException = false; }
        public object DataSource { get { return Grid.DataSource; } set { Grid.DataSource = value; mainView?.Apply(); } }
        public string DataMember { get { return Grid.DataMember; } set { Grid.DataMember = value; } }
        public BaseView MainView { get { return mainView; } set { mainView = value; if (value != null) { value.GridControl = this; value.Apply(); } } }
        public ViewList ViewCollection { get; } = new ViewList();
        public XtraEditors.Repository.RepositoryItemCollection RepositoryItems { get; } = new XtraEditors.Repository.RepositoryItemCollection();
        /// <summary>
        /// Setting this shows nothing in this stub, unlike DevExpress, which then draws the
        /// navigator under the grid.
        /// </summary>
        public bool UseEmbeddedNavigator { get; set; }
        public XtraEditors.DataNavigator EmbeddedNavigator { get; } = new XtraEditors.DataNavigator();
        public void BeginInit() { }
        public void EndInit() { mainView?.Apply(); }

        public class ViewList : Collection<BaseView> { public void AddRange(BaseView[] v) { foreach (var x in v) Add(x); } }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn : Component
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; }
    }
    public class GridColumnCollection : Collection<GridColumn>
    {
        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
        internal virtual void Apply() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public class GridOptionsView { public bool ShowGroupPanel { get; set; } = true; public bool ShowAutoFilterRow { get; set; } public bool ShowIndicator { get; set; } = true; public bool ShowDetailButtons { get; set; } public bool ColumnAutoWidth { get; set; } = true; public ShowFilterPanelMode ShowFilterPanelMode { get; set; } }
    public class GridOptionsBehavior { public bool Editable { get; set; } = true; public bool ReadOnly { get; set; } public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default; public DefaultBoolean AllowDeleteRows { get; set; } = DefaultBoolean.Default; public bool AutoPopulateColumns { get; set; } = true; }
    public class GridOptionsSelection { public bool MultiSelect { get; set; } public bool EnableAppearanceFocusedCell { get; set; } = true; }
    public class GridOptionsCustomization { public bool AllowGroup { get; set; } = true; public bool AllowColumnMoving { get; set; } = true; public bool AllowSort { get; set; } = true; public bool AllowFilter { get; set; } = true; public bool AllowQuickHideColumns { get; set; } = true; }
    public class GridOptionsFind { public bool AlwaysVisible { get; set; } public bool AllowFindPanel { get; set; } = true; public string FindFilterColumns { get; set; } }
    public class GridOptionsDetail { public bool EnableMasterViewMode { get; set; } = true; public bool ShowDetailTabs { get; set; } = true; }

    /// <summary>The columns and options of a grid; row handles are the DataGridView's row indexes.</summary>
    public class GridView : BaseView
    {
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        DataGridView Grid { get { return GridControl?.Grid; } }

        internal override void Apply()
        {
            var g = Grid;
            if (g == null) return;
            // Only the editing, add, delete, multi-select, column moving, indicator and sorting
            // options reach the DataGridView; grouping, filtering, the find panel and the group
            // panel, which DevExpress shows by default, are stored but never drawn, and column
            // Width is not used.
            g.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly;
            g.AllowUserToAddRows = OptionsBehavior.AllowAddRows == DefaultBoolean.True && !g.ReadOnly;
            g.AllowUserToDeleteRows = OptionsBehavior.AllowDeleteRows == DefaultBoolean.True && !g.ReadOnly;
            g.MultiSelect = OptionsSelection.MultiSelect;
            g.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            g.RowHeadersVisible = OptionsView.ShowIndicator;
            if (Columns.Count == 0) { g.AutoGenerateColumns = true; return; }
            g.AutoGenerateColumns = false;
            g.Columns.Clear();
            foreach (var c in Columns.Where(c => c.Visible || c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex))
                g.Columns.Add(new DataGridViewTextBoxColumn { Name = c.FieldName, DataPropertyName = c.FieldName, HeaderText = c.Caption ?? c.FieldName, SortMode = OptionsCustomization.AllowSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable });
        }

        public object GetRow(int rowHandle) { var g = Grid; return g == null || rowHandle < 0 || rowHandle >= g.Rows.Count ? null : g.Rows[rowHandle].DataBoundItem; }
        public object GetFocusedRow() { var g = Grid; return g?.CurrentRow?.DataBoundItem; }
        public int[] GetSelectedRows() { var g = Grid; return g == null ? new int[0] : g.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray(); }
        public void SelectAll() { Grid?.SelectAll(); }
        public void ClearSelection() { Grid?.ClearSelection(); }
        /// <summary>
        /// Suspending layout does not stop the DataGridView repainting or reacting to data changes,
        /// unlike DevExpress, where BeginUpdate locks the view until EndUpdate.
        /// </summary>
        public void BeginUpdate() { Grid?.SuspendLayout(); }
        public void EndUpdate() { Grid?.ResumeLayout(); }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid { class NamespaceHolder { } }
namespace DevExpress.XtraGrid.Views { class NamespaceHolder { } }
namespace DevExpress.XtraGrid.Repository { class NamespaceHolder { } }
namespace DevExpress.XtraGrid.Blending { class NamespaceHolder { } }
