using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Cad module for managing internal format *.mgc
	/// </summary>
	public class Cad : DataSource
	{
		/// <summary>
		/// This DataSet holds the whole document: "Header" with exactly one row, "Layers" with one
		/// row per layer, and for each layer a "&lt;name&gt;.Layer" table, a "&lt;name&gt;.Fields"
		/// table and an R-tree table. Save writes the whole set to the file.
		/// </summary>
		private DataSet _Storage;

		/// <summary>
		/// This cursor is shared by every call that passes a null EnumeratorData, so such callers
		/// share one filter and one position.
		/// </summary>
		private Lorbefen.BrimeNia.Core.CadEnumeratorData _enumData = new Lorbefen.BrimeNia.Core.CadEnumeratorData();

		private System.ComponentModel.IContainer components = null;

		#region class support code

		/// <summary>
		/// Creates an instance of the Cad class.
		/// </summary>
		public Cad()
		{
			InitializeComponent();
			Initialize();
		}//Cad

		/// <summary>
		/// Creates an instance of the Cad class.
		/// </summary>
		public Cad(System.ComponentModel.IContainer container)
		{
			// Adding the component to the container lets the container dispose it.
			container.Add(this);
			InitializeComponent();
			Initialize();
		}//CadDS

		#endregion

		#region Properties

		/// <summary>
		/// Storage of *.mgc file.
		/// </summary>
		public DataSet Storage
		{
			set 
			{
				if (_Storage != null)
				{
					// The previous set is disposed here, so no caller may keep using it after
					// assigning a new one.
					_Storage.Dispose();
				}
				_Storage = value;
				// Assigning null only detaches the set. No open happens, and the layers built
				// before are kept.
				if (_Storage != null)
				{
					DoOpen();
				}
			}
			get {return _Storage;}
		}//public DataSet Storage
		#endregion

		#region Methods

		/// <summary>
		/// Initialize storage objects.
		/// </summary>
		private void Initialize()
		{
			// Builds a blank document. Column names and types here must match what DoOpen reads
			// and UpdateDataTables writes, because files are read back with the schema stored in
			// them.
			_Storage = new DataSet("Cad");

			DataTable dtHeader = new DataTable("Header");
			DataColumn dcHeader = new DataColumn("Version", typeof(System.Int16));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("NumLayers", typeof(System.Int16));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Xmin", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Ymin", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Xmax", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Ymax", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);

			dcHeader = new DataColumn("CurrentLayerName", typeof(System.String));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("AerialViewLayerName", typeof(System.String));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("LastView.Xmin", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("LastView.Ymin", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("LastView.Xmax", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("LastView.Ymax", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);

			dcHeader = new DataColumn("CoordSystem", typeof(System.Byte));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("CoordUnits", typeof(System.Byte));
			dtHeader.Columns.Add(dcHeader);

			dcHeader = new DataColumn("MapControlColor", typeof(System.Int32));
			dtHeader.Columns.Add(dcHeader);

			dcHeader = new DataColumn("GridSeparation.X", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("GridSeparation.Y", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("GridOffset.X", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("GridOffset.Y", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("GridSnap.X", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);
			dcHeader = new DataColumn("GridSnap.Y", typeof(System.Double));
			dtHeader.Columns.Add(dcHeader);

			// The header always has exactly one row. DoOpen stops when it finds any other count.
			DataRow drHeader = dtHeader.NewRow();
			dtHeader.Rows.Add(drHeader);

			//add header table to storage
			_Storage.Tables.Add(dtHeader);




			
			DataTable dtLayers = new DataTable("Layers");
			dcHeader = new DataColumn("Name", typeof(System.String));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Version", typeof(System.Int16));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("RecordCount", typeof(System.Int32));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Xmin", typeof(System.Double));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Ymin", typeof(System.Double));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Xmax", typeof(System.Double));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Ymax", typeof(System.Double));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Visible", typeof(System.Boolean));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Selectable", typeof(System.Boolean));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Editable", typeof(System.Boolean));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("RenderMode", typeof(System.Byte));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("CoordSystem", typeof(System.Byte));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("CoordUnits", typeof(System.Byte));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Tolerance", typeof(System.Single));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("ShapeIndex", typeof(System.Int32));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("SymbolHeight", typeof(System.Single));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("VisibilityRange.Enabled", typeof(System.Boolean));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("VisibilityRange.RangeMin", typeof(System.Double));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("VisibilityRange.RangeMax", typeof(System.Double));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("RootOid", typeof(System.Int32));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("Depth", typeof(System.Int32));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("BucketSize", typeof(System.Int32));
			dtLayers.Columns.Add(dcHeader);
			dcHeader = new DataColumn("LowerBound", typeof(System.Int32));
			dtLayers.Columns.Add(dcHeader);

			_Storage.Tables.Add(dtLayers);

			// Fills the header row from the current properties, so a blank document never holds
			// DBNull values there.
			UpdateDataTables();
		}//Initialize

		
		/// <summary>
		/// Actual processing of opening.
		/// </summary>
		private void DoOpen()
		{
			// The before-open notification runs before any state is cleared.
			OnBeforeOpen();

			// The collections are cleared so that opening again does not append to the previous
			// document's layers and guides.
			this.Layers.Clear();
			ProjectionParams.Clear();
			HorizontalGuides.Clear();
			VerticalGuides.Clear();

			DataTable table = _Storage.Tables["Header"];
			// A missing or malformed header leaves the layers cleared and IsOpened unchanged.
			if (table == null || table.Rows.Count != 1) return;

			DataRow row = table.Rows[0];
			Int16 version = Convert.ToInt16(row["Version"]);
			int numLayers = Convert.ToInt16(row["NumLayers"]);
			Bounds = new RectReal(Convert.ToDouble(row["Xmin"]), Convert.ToDouble(row["Ymin"]), 
				Convert.ToDouble(row["Xmax"]), Convert.ToDouble(row["Ymax"]));
			CurrentLayerName = Convert.ToString(row["CurrentLayerName"]);
			AerialViewLayerName = Convert.ToString(row["AerialViewLayerName"]);
			LastView = new RectReal(Convert.ToDouble(row["LastView.Xmin"]), Convert.ToDouble(row["LastView.Ymin"]), 
				Convert.ToDouble(row["LastView.Xmax"]), Convert.ToDouble(row["LastView.Ymax"]));
			// Stored bytes are cast to the enums unchecked, so any value from the file is
			// accepted.
			CoordSystem = (CoordSystem)Convert.ToByte(row["CoordSystem"]);
			CoordUnits = (CoordUnits)Convert.ToByte(row["CoordUnits"]);
			// The colour round-trips as the Int32 written by ToArgb in UpdateDataTables.
			MapControlColor = Color.FromArgb(Convert.ToInt32(row["MapControlColor"]));
			GridSeparation = new PointReal(Convert.ToDouble(row["GridSeparation.X"]), Convert.ToDouble(row["GridSeparation.Y"]));
			GridOffset = new PointReal(Convert.ToDouble(row["GridOffset.X"]), Convert.ToDouble(row["GridOffset.Y"]));
			GridSnap = new PointReal(Convert.ToDouble(row["GridSnap.X"]), Convert.ToDouble(row["GridSnap.Y"]));

			//read layers
			DataTable tableLayers = _Storage.Tables["Layers"];
			// Layers are rebuilt from the rows of "Layers" in row order. NumLayers plays no part
			// in this.
			for (int i = 0; i < tableLayers.Rows.Count; i++)
			{
				row = tableLayers.Rows[i];
				string name = Convert.ToString(row["Name"]);
				Layer layer = new Layer(Layers, name);
				version = Convert.ToInt16(row["Version"]);
				layer.Bounds = new RectReal(Convert.ToDouble(row["Xmin"]), Convert.ToDouble(row["Ymin"]), 
					Convert.ToDouble(row["Xmax"]), Convert.ToDouble(row["Ymax"]));
				layer.Visible = Convert.ToBoolean(row["Visible"]);
				layer.Selectable = Convert.ToBoolean(row["Selectable"]);
				layer.Editable = Convert.ToBoolean(row["Editable"]);
				layer.RenderMode = (RenderMode)Convert.ToByte(row["RenderMode"]);
				layer.CoordSystem = (CoordSystem)Convert.ToByte(row["CoordSystem"]);
				layer.CoordUnits = (CoordUnits)Convert.ToByte(row["CoordUnits"]);
				layer.Tolerance = Convert.ToSingle(row["Tolerance"]);
				layer.UniqueShapeIndex = Convert.ToInt32(row["ShapeIndex"]);
				layer.OverrideSymbolHeight = Convert.ToSingle(row["SymbolHeight"]);
				layer.ZoomRange.Enabled = Convert.ToBoolean(row["VisibilityRange.Enabled"]);
				layer.ZoomRange.RangeMin = Convert.ToDouble(row["VisibilityRange.RangeMin"]);
				layer.ZoomRange.RangeMax = Convert.ToDouble(row["VisibilityRange.RangeMax"]);
				layer.RTree.RootOid = Convert.ToInt32(row["RootOid"]);
				layer.RTree.Depth = Convert.ToInt32(row["Depth"]);
				layer.RTree.BucketSize = Convert.ToInt32(row["BucketSize"]);
				layer.RTree.LowerBound = Convert.ToInt32(row["LowerBound"]);

				//load data columns
				DataTable tableFields = _Storage.Tables[name + ".Fields"];
				layer.Columns.Clear();
				for (int nLine = 0; nLine < tableFields.Rows.Count; nLine++)
				{
					DataRow rFields = tableFields.Rows[nLine];
					// The type name is resolved ignoring case and throws when unknown. Since the
					// name is stored as FullName without an assembly, only types that Type.GetType
					// can find by that name alone will load.
					DBColumn col = layer.Columns.Add(Convert.ToString(rFields["ColumnName"]), Type.GetType(Convert.ToString(rFields["DataType"]), true, true), Convert.ToInt32(rFields["MaxLength"]));
					col.Caption = Convert.ToString(rFields["Caption"]);
				}

				//set the rest of the properties
				layer.IsOpened = true;
				// HeaderOid is the position of the layer's row in "Layers", just as
				// UpdateDataTables assigns it.
				layer.HeaderOid = i;
			}//For tableLayers.Rows

			// A view that is invalid or still at its default falls back to the document bounds.
			if (LastView.IsInvalid() || LastView == RectReal.Default) LastView = Bounds;
			for (int i = 0; i < GraphicMasters.Count; i++)
			{
				GraphicMaster gm = GraphicMasters[i];
				gm.BackColor = MapControlColor;
				gm.Selection.Clear();
				if (AutoSetLastView) gm.Grapher.SetViewTo(LastView);
				gm.Grapher.ViewsHistory.Clear();
			}//For i
			// Listeners of the current-layer change run before IsOpened is set.
			OnCurrentLayerChange(CurrentLayerName);
			IsOpened = true;
		}//DoOpen

		/// <summary>
		/// Opens *.mgc file.
		/// </summary>
		public override void Open()
		{
			// A missing file is ignored without notice.
			if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName)) return;
			if (IsOpened) Close();
			else _Storage.Tables.Clear(); // a new Cad holds the blank tables of Initialize
			// ReadSchema recreates the tables with the column types written by Save's WriteSchema.
			// The existing tables were emptied first to avoid clashes with them.
			_Storage.ReadXml(FileName, XmlReadMode.ReadSchema);
			// DoOpen is called directly rather than through the Storage setter, so the same
			// DataSet instance is kept.
			DoOpen();
		}//Open

		/// <summary>
		/// Initializes internal storage.
		/// </summary>
		public void New()
		{
			Close();

			OnBeforeOpen();

			this.CoordSystem = CoordSystem.Cartesian;
			this.CoordUnits = CoordUnits.m;
			FileName = string.Empty;
			for (int i = 0; i < GraphicMasters.Count; i++)
			{
				GraphicMaster gm = GraphicMasters[i];
				gm.Selection.Clear();
				gm.ZoomWindow(Bounds);
				gm.Grapher.ViewsHistory.Clear();
			}//For i
			// Defaults are applied before Initialize, so the header row it fills takes the default
			// values.
			SetDefaults();
			Initialize();
			IsOpened = true;
			OnCurrentLayerChange(CurrentLayerName);
			RepaintGraphicMasters();
		}//New

        public void Save(string fileName)
        {
            // Unlike Save(), this overload returns silently when nothing is open or no name is
            // given.
            if (!this.IsOpened || string.IsNullOrEmpty(fileName)) return;

            this.FileName = fileName;
            Save();
        }

        /// <summary>
		/// Update DataTables in _Storage dataset.
		/// </summary>
		public void UpdateDataTables()
		{
			// Precondition: the "Header" table and its single row exist. After Close they are
			// gone, and this line fails.
			DataTable table = _Storage.Tables["Header"];
			DataRow row = table.Rows[0];
			row["Version"] = 100;
			// NumLayers is an Int16 column, so more than 32767 layers cannot be stored.
			row["NumLayers"] = Layers.Count;
			row["Xmin"] = Bounds.Xmin;
			row["Ymin"] = Bounds.Ymin;
			row["Xmax"] = Bounds.Xmax;
			row["Ymax"] = Bounds.Ymax;

			row["CurrentLayerName"] = CurrentLayerName;
			row["AerialViewLayerName"] = AerialViewLayerName;
			row["LastView.Xmin"] = LastView.Xmin;
			row["LastView.Ymin"] = LastView.Ymin;
			row["LastView.Xmax"] = LastView.Xmax;
			row["LastView.Ymax"] = LastView.Ymax;
			row["CoordSystem"] = (byte)CoordSystem;
			row["CoordUnits"] = (byte)CoordUnits;

			row["MapControlColor"] = MapControlColor.ToArgb();
			row["GridSeparation.X"] = GridSeparation.X;
			row["GridSeparation.Y"] = GridSeparation.Y;
			row["GridOffset.X"] = GridOffset.X;
			row["GridOffset.Y"] = GridOffset.Y;
			row["GridSnap.X"] = GridSnap.X;
			row["GridSnap.Y"] = GridSnap.Y;

			DataTable dtLayers = _Storage.Tables["Layers"];
			// The layer rows are rebuilt on every call, so row order always follows Layers order.
			dtLayers.Rows.Clear();
			//Save layers
			for (int i = 0; i < Layers.Count; i++)
			{
				Layer layer = Layers[i];
				RectReal r = layer.Bounds;
				row = dtLayers.NewRow();
				row["Version"] = 100;
				row["Name"] = layer.Name;
				row["RecordCount"] = layer.GetRowCount();
				row["Xmin"] = r.Xmin;
				row["Ymin"] = r.Ymin;
				row["Xmax"] = r.Xmax;
				row["Ymax"] = r.Ymax;
				row["Visible"] = layer.Visible;
				row["Selectable"] = layer.Selectable;
				row["Editable"] = layer.Editable;
				row["RenderMode"] = (byte)layer.RenderMode;
				row["CoordSystem"] = (byte)layer.CoordSystem;
				row["CoordUnits"] = (byte)layer.CoordUnits;
				row["Tolerance"] = layer.Tolerance;
				row["ShapeIndex"] = layer.UniqueShapeIndex;
				row["SymbolHeight"] = layer.OverrideSymbolHeight;
				row["VisibilityRange.Enabled"] = layer.ZoomRange.Enabled;
				row["VisibilityRange.RangeMin"] = layer.ZoomRange.RangeMin;
				row["VisibilityRange.RangeMax"] = layer.ZoomRange.RangeMax;
				row["RootOid"] = layer.RTree.RootOid;
				row["Depth"] = layer.RTree.Depth;
				row["BucketSize"] = layer.RTree.BucketSize;
				row["LowerBound"] = layer.RTree.LowerBound;
				dtLayers.Rows.Add(row);

				//save data columns
				DataTable dtFields = _Storage.Tables[layer.Name + ".Fields"];
				dtFields.Rows.Clear();
				for (int ii = 0; ii < layer.Columns.Count; ii++)
				{
					row = dtFields.NewRow();
					DBColumn col = layer.Columns[ii];
					row["ColumnName"] = col.ColumnName;
					// FullName is what DoOpen hands back to Type.GetType.
					row["DataType"] = col.DataType.FullName;
					row["MaxLength"] = col.Size;
					row["Caption"] = col.Caption;
					dtFields.Rows.Add(row);
				}//For layer.DataColumns

				// Reassigns HeaderOid to the row position, which also renumbers layers after a
				// DeleteLayer.
				layer.HeaderOid = dtLayers.Rows.Count - 1;
			}//For Layers
		}//UpdateDataTables

		/// <summary>
		/// Save file.
		/// </summary>
		public override void Save()
		{
			// Throws instead of returning, unlike Save(string).
			if (!IsOpened || string.IsNullOrEmpty(FileName)) throw new ArgumentNullException("FileName not yet defined !");
			// The tables are refreshed first, so property changes made in memory reach the file.
			UpdateDataTables();
			// WriteSchema is what lets Open restore the column types with ReadSchema.
			_Storage.WriteXml(FileName, XmlWriteMode.WriteSchema);
		}//Save

		/// <summary>
		/// Close file.
		/// </summary>
		public override void Close() 
		{
			// Closing twice does nothing. Open relies on this flag to choose between Close and
			// clearing the blank tables.
			if (!IsOpened) return;

			OnBeforeClose();

			this.Layers.Clear();
			VerticalGuides.Clear();
			HorizontalGuides.Clear();
			// The tables are dropped but the DataSet itself is kept. Layer and enumerator calls
			// need Open or New before they work again.
			_Storage.Tables.Clear();

			IsOpened = false;
		}//Close 

		/// <summary>
		/// Add layer to current DataSource.
		/// </summary>
		/// <param name="name">Name of added layer.</param>
		/// <returns>Index of added layer.</returns>
		public int AddLayer(string name)
		{
			return AddLayer(name, null);
		}//public int AddLayer(string name)

		/// <summary>
		/// Add layer to current DataSource.
		/// </summary>
		/// <param name="name">Name of added layer.</param>
		/// <param name="columns">Associative atributes.</param>
		/// <returns>Index of added layer.</returns>
		public int AddLayer(string name, DBColumnCollection columns)
		{
			// A read-only source creates no tables and returns -1.
			if (ReadOnly) return -1;
			Layer layer = new Layer(Layers, name);
			// All table names derive from the layer name. Adding a second layer with the same name
			// makes Tables.Add throw.
			DataTable table = new DataTable(name + ".Layer");

			// Oid is the autoincrement primary key that every Rows.Find in this class relies on.
			DataColumn col = new DataColumn("Oid", typeof(System.Int32));
			col.AutoIncrement = true;
			col.AutoIncrementSeed = 1;
			col.AutoIncrementStep = 1;
			table.Columns.Add(col);

			col = new DataColumn("ShapeIndex", typeof(System.Int32));
			table.Columns.Add(col);
			col = new DataColumn("IsShapeDeleted", typeof(System.Boolean));
			table.Columns.Add(col);
			col = new DataColumn("Xmin", typeof(System.Double));
			table.Columns.Add(col);
			col = new DataColumn("Ymin", typeof(System.Double));
			table.Columns.Add(col);
			col = new DataColumn("Xmax", typeof(System.Double));
			table.Columns.Add(col);
			col = new DataColumn("Ymax", typeof(System.Double));
			table.Columns.Add(col);
			col = new DataColumn("NumPoints", typeof(System.Int32));
			table.Columns.Add(col);
			col = new DataColumn("NumParts", typeof(System.Int32));
			table.Columns.Add(col);
			col = new DataColumn("Geometry", typeof(System.Byte[]));
			table.Columns.Add(col);

			//create columns
			if (columns != null)
			{
				// User columns follow the system columns, and their names must not repeat a system
				// column name.
				foreach (DBColumn dbCol in columns)
				{
					col = new DataColumn(dbCol.ColumnName, dbCol.DataType);
					col.Caption = dbCol.Caption;
					table.Columns.Add(col);
				}//For
				layer.Columns.CopyFrom(columns);
			}//if columns != null

			table.PrimaryKey = new DataColumn[] {table.Columns["Oid"]};
			_Storage.Tables.Add(table);

			//create "*.Fields" table
			DataTable flds = new DataTable(name + ".Fields");
			col = new DataColumn("ColumnName", typeof(System.String));
			flds.Columns.Add(col);
			col = new DataColumn("DataType", typeof(System.String));
			flds.Columns.Add(col);
			col = new DataColumn("MaxLength", typeof(System.Int32));
			flds.Columns.Add(col);
			col = new DataColumn("Caption", typeof(System.String));
			flds.Columns.Add(col);
			if (columns != null)
			{
				foreach (Lorbefen.BrimeNia.Core.DBColumn dbCol in columns)
				{
					DataRow fieldRow = flds.NewRow();
					fieldRow["ColumnName"] = dbCol.ColumnName;
					fieldRow["DataType"] = dbCol.DataType.FullName;
					fieldRow["MaxLength"] = dbCol.Size;
					fieldRow["Caption"] = dbCol.Caption;
					flds.Rows.Add(fieldRow);
				}//For
			}//if columns != null
			_Storage.Tables.Add(flds);

			//create "*.rtree" table
			DataTable dtTree = new DataTable(name + ".RTRee");
			col = new DataColumn("Oid", typeof(System.Int32));
			col.AutoIncrement = true;
			col.AutoIncrementSeed = 1;
			col.AutoIncrementStep = 1;
			dtTree.Columns.Add(col);
			col = new DataColumn("Parent", typeof(System.Int32));
			dtTree.Columns.Add(col);
			col = new DataColumn("FullEntries", typeof(System.Int32));
			dtTree.Columns.Add(col);
			col = new DataColumn("IsLeaf", typeof(System.Boolean));
			dtTree.Columns.Add(col);

			// Each R-tree page holds a fixed 56 entry slots, each with a rectangle and a child,
			// giving 4 + 56 * 5 = 284 columns. Writing a page with more entries would address a
			// column that does not exist.
			for (int i = 0; i < 56; i++)
			{
				col = new DataColumn("Entry" + i.ToString() + ".Xmin", typeof(System.Double));
				dtTree.Columns.Add(col);
				col = new DataColumn("Entry" + i.ToString() + ".Ymin", typeof(System.Double));
				dtTree.Columns.Add(col);
				col = new DataColumn("Entry" + i.ToString() + ".Xmax", typeof(System.Double));
				dtTree.Columns.Add(col);
				col = new DataColumn("Entry" + i.ToString() + ".Ymax", typeof(System.Double));
				dtTree.Columns.Add(col);
				col = new DataColumn("Entry" + i.ToString() + ".Child", typeof(System.Int32));
				dtTree.Columns.Add(col);
			}//For i

			dtTree.PrimaryKey = new DataColumn[] {dtTree.Columns["Oid"]};
			_Storage.Tables.Add(dtTree);

			//Add the R-tree root node
			DataRow drTree = dtTree.NewRow();
			drTree.BeginEdit();
			drTree["Parent"] = -1;
			drTree["FullEntries"] = 0;
			drTree["IsLeaf"] = true;
			for (int i = 0; i < 56; i++)
			{
				drTree["Entry" + i.ToString() + ".Xmin"] = 0.0;
				drTree["Entry" + i.ToString() + ".Ymin"] = 0.0;
				drTree["Entry" + i.ToString() + ".Xmax"] = 0.0;
				drTree["Entry" + i.ToString() + ".Ymax"] = 0.0;
				drTree["Entry" + i.ToString() + ".Child"] = 0;
			}//For i
			drTree.EndEdit();
			dtTree.Rows.Add(drTree);


			//Update local variables
			int rootOid = Convert.ToInt32(drTree["Oid"]);
			layer.RTree.RootOid = rootOid;
			layer.RTree.Depth = 0;
			layer.RTree.BucketSize = RTree.BUCKET_SIZE;
			layer.RTree.LowerBound = RTree.LOWER_BOUND;

			//Here add new row in Layers table
			DataTable dtHead = _Storage.Tables["Layers"];
			DataRow row = dtHead.NewRow();
			dtHead.Rows.Add(row);
			// HeaderOid is the position of the new row in "Layers".
			layer.HeaderOid = dtHead.Rows.Count - 1;
			WriteHeader(layer);

			layer.IsOpened = true;
			return layer.Index;
		}//AddLayer

		/// <summary>
		/// Deletes layer from *.mgc file.
		/// </summary>
		/// <param name="name">Name of layer to be deleted.</param>
		public void DeleteLayer(string name)
		{
			// An unknown name is ignored.
			Layer layer = Layers[name];
			if (layer == null) return; //the layer of specified name has not been found
			// Selections drop the layer before its tables go away.
			for (int i = 0; i < GraphicMasters.Count; i++) GraphicMasters[i].Selection.DeleteLayer(layer);

			// Tables.Remove throws when a table is absent, so all three tables must exist.
			_Storage.Tables.Remove(name + ".Layer");
			_Storage.Tables.Remove(name + ".Fields");
			_Storage.Tables.Remove(name + ".RTRee");

			DataTable tableHead = _Storage.Tables["Layers"];
			for (int i = 0; i < tableHead.Rows.Count; i++)
			{
				// Names match ignoring case, and only the first match is removed.
				if (string.Compare(Convert.ToString(tableHead.Rows[i]["Name"]), name, true) == 0)
				{
					tableHead.Rows.RemoveAt(i);
					break;
				}//if
			}//for i

			// The remaining layers get their HeaderOid renumbered on the next UpdateDataTables.
			Layers.RemoveAt(layer.Index);
		}//public void DeleteLayer(string name)

		/// <summary>
		/// Writes layer properties to Header.
		/// </summary>
		/// <param name="layer"></param>
		private void WriteHeader(Layer layer)
		{
			DataTable dtLayers = _Storage.Tables["Layers"];
			DataRow row = dtLayers.Rows[0];
			row.BeginEdit();

			row["Name"] = layer.Name;
			row["Version"] = 100;
			row["RecordCount"] = layer.GetRowCount();
			row["Xmin"] = layer.Bounds.Xmin;
			row["Ymin"] = layer.Bounds.Ymin;
			row["Xmax"] = layer.Bounds.Xmax;
			row["Ymax"] = layer.Bounds.Ymax;
			row["Visible"] = layer.Visible;
			row["Selectable"] = layer.Selectable;
			row["Editable"] = layer.Editable;
			row["RenderMode"] = (byte)layer.RenderMode;
			row["CoordSystem"] = (byte)layer.CoordSystem;
			row["CoordUnits"] = (byte)layer.CoordUnits;
			row["Tolerance"] = layer.Tolerance;
			row["ShapeIndex"] = layer.UniqueShapeIndex;
			row["SymbolHeight"] = layer.OverrideSymbolHeight;
			row["VisibilityRange.Enabled"] = layer.ZoomRange.Enabled;
			row["VisibilityRange.RangeMin"] = layer.ZoomRange.RangeMin;
			row["VisibilityRange.RangeMax"] = layer.ZoomRange.RangeMax;
			row["RootOid"] = layer.RTree.RootOid;
			row["Depth"] = layer.RTree.Depth;
			row["BucketSize"] = layer.RTree.BucketSize;
			row["LowerBound"] =layer.RTree.LowerBound;

			row.EndEdit();
			dtLayers.AcceptChanges();
		}//WriteHeader

		/// <summary>
		/// Write DataSource R-Tree.
		/// </summary>
		/// <param name="layer">Specified layer.</param>
		public override void RTreeWriteHeader(Layer layer)
		{
			DataTable dtLayers = _Storage.Tables["Layers"];
			DataRow row = dtLayers.Rows[0];
			row.BeginEdit();
			row["RootOid"] = layer.RTree.RootOid;
			row["Depth"] = layer.RTree.Depth;
			row["BucketSize"] = layer.RTree.BucketSize;
			row["LowerBound"] =layer.RTree.LowerBound;
			row.EndEdit();
			dtLayers.AcceptChanges();
		}//RTreeWriteHeader

		/// <summary>
		/// Reads R-Tree page.
		/// </summary>
		/// <param name="layer">Specified layer.</param>
		/// <param name="oid">Specified page oid.</param>
		/// <returns>R-Tree page.</returns>
		public override RTreePage RTreePageRead(Layer layer, int oid)
		{
			RTreePage page = new RTreePage();

			DataTable dtr = _Storage.Tables[layer.Name + ".RTree"];
			DataRow r = dtr.Rows.Find(oid);
			// An unknown page oid throws.
			if (r == null) throw new ArgumentException("RTreePageRead - not found !");
			page.Parent = Convert.ToInt32(r["Parent"]);
			page.FullEntries = Convert.ToInt32(r["FullEntries"]);
			page.IsLeaf = Convert.ToBoolean(r["IsLeaf"]);

			// Only the first FullEntries slots are read. Entries beyond that keep the defaults of
			// the new RTreePage.
			for (int i = 0; i < page.FullEntries; i++)
			{
				page.Entries[i].R = new RectReal(
					Convert.ToDouble(r["Entry" + i.ToString() + ".Xmin"]), 
					Convert.ToDouble(r["Entry" + i.ToString() + ".Ymin"]), 
					Convert.ToDouble(r["Entry" + i.ToString() + ".Xmax"]), 
					Convert.ToDouble(r["Entry" + i.ToString() + ".Ymax"]));
				page.Entries[i].Child = Convert.ToInt32(r["Entry" + i.ToString() + ".Child"]);
			}//For i

			return page;
		}//RTreePageRead

		/// <summary>
		/// Updates R-Tree page.
		/// </summary>
		/// <param name="layer">Specified layer.</param>
		/// <param name="oid">Oid of updated page.</param>
		/// <param name="page">R-Tree page.</param>
		public override void RTreePageUpdate(Layer layer, int oid, RTreePage page)
		{
			DataTable dtr = _Storage.Tables[layer.Name + ".RTree"];
			DataRow r = dtr.Rows.Find(oid);
			if (r == null) throw new ArgumentException("RTreePageUpdate - not found !");
			r.BeginEdit();
			r["Parent"] = page.Parent;
			r["FullEntries"] = page.FullEntries;
			r["IsLeaf"] = page.IsLeaf;
			// Slots from FullEntries onward keep their previous values in the row. Readers never
			// look past FullEntries.
			for (int i = 0; i < page.FullEntries; i++)
			{
				r["Entry" + i.ToString() + ".Xmin"] = page.Entries[i].R.Xmin;
				r["Entry" + i.ToString() + ".Ymin"] = page.Entries[i].R.Ymin;
				r["Entry" + i.ToString() + ".Xmax"] = page.Entries[i].R.Xmax;
				r["Entry" + i.ToString() + ".Ymax"] = page.Entries[i].R.Ymax;
				r["Entry" + i.ToString() + ".Child"] = page.Entries[i].Child;
			}//For i
			r.EndEdit();
		}//RTreePageUpdate

		/// <summary>
		/// Inserts R-Tree page.
		/// </summary>
		/// <param name="layer">Specified layer.</param>
		/// <param name="page">R-Tree page.</param>
		/// <returns>Oid of added page.</returns>
		public override int RTreePageInsert(Layer layer, RTreePage page)
		{
			DataTable dtr = _Storage.Tables[layer.Name + ".RTree"];
			DataRow r = dtr.NewRow();
			r.BeginEdit();
			r["Parent"] = page.Parent;
			r["FullEntries"] = page.FullEntries;
			r["IsLeaf"] = page.IsLeaf;
			// Slots past FullEntries stay DBNull in the inserted row, which is never read because
			// reads stop at FullEntries.
			for (int i = 0; i < page.FullEntries; i++)
			{
				r["Entry" + i.ToString() + ".Xmin"] = page.Entries[i].R.Xmin;
				r["Entry" + i.ToString() + ".Ymin"] = page.Entries[i].R.Ymin;
				r["Entry" + i.ToString() + ".Xmax"] =  page.Entries[i].R.Xmax;
				r["Entry" + i.ToString() + ".Ymax"] =  page.Entries[i].R.Ymax;
				r["Entry" + i.ToString() + ".Child"] = page.Entries[i].Child;
			}//For i
			r.EndEdit();
			dtr.Rows.Add(r);
			// The new page's Oid is the autoincrement value assigned to the row.
			return Convert.ToInt32(r["Oid"]);
		}//RTreePageInsert

		/// <summary>
		/// Deletes R-Tree page.
		/// </summary>
		/// <param name="layer">Specified layer.</param>
		/// <param name="oid">Oid of deleted page.</param>
		public override void RTreePageDelete(Layer layer, int oid)
		{
			DataTable dtr = _Storage.Tables[layer.Name + ".RTree"];
			DataRow r = dtr.Rows.Find(oid);
			if (r == null) throw new ArgumentException("RTreePageDelete - not found !");
			dtr.Rows.Remove(r);
		}//RTreePageDelete

		/// <summary>
		/// Set up filter to a specified layer by passing an array list of the record oids, of specified layer,
		/// marking the record we want from the enumerator.
		/// </summary>
		/// <param name="layer">Layer to get the filter.</param>
		/// <param name="ol">List with the record oids, of specified layer, we want from the enumerator.</param>
		public override void LayerSetFilter(Layer layer, List<int> ol, EnumeratorData enumData)
		{
			// A non-null enumData must be a CadEnumeratorData; otherwise the cast throws.
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;
			// The caller's list is held by reference, not copied. LayerCancelFilter and
			// LayerSetGraphicFilter later clear this same list, so callers must not rely on its
			// contents afterwards.
			_enumData.Ol = ol;
			_enumData.Filtered = true;
			// EofCrack is not touched here, so LayerFirst must run before reading the current row.
			_enumData.CurrentIndex = -1;
		}//LayerSetFilter

		/// <summary>
		/// Automatically get a list filter for a specific layer by passing the record oid we want to get.
		/// </summary>
		/// <param name="layer">Layer to get the filter.</param>
		/// <param name="oid">Record oid to get from the enumerator.</param>
		public override void LayerSetFilter(Layer layer, int oid, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;
			List<int> ol = new List<int>();
			ol.Add(oid);
			_enumData.Ol = ol;
			_enumData.Filtered = true;
			_enumData.CurrentIndex = -1;
		}//LayerSetFilter

		/// <summary>
		/// Set filter to a sql statement.
		/// </summary>
		/// <param name="layer">Layer to set filter.</param>
		/// <param name="sql"></param>
		public override void LayerSetEngineSQLFilter(Layer layer, EnumeratorData enumData, string sql, params object[] parameters)
		{
			// This source has no SQL engine, so this call always throws.
			throw new NotImplementedException("Could not implement an sql expression in this type of data source");
		}//LayerSetEngineSQLFilter

		/// <summary>
		/// Updates Filter to shapes that interceps with the area passed, used for graphic view.
		/// </summary>
		/// <param name="layer">Layer to Work into.</param>
		/// <param name="visualArea">Area to set filter records.</param>
		/// <param name="useMinDrawLimit">True to use MinDrawpPromitationSize, false otherwise.</param>
		public override void LayerSetGraphicFilter(Layer layer, RectReal visualArea, bool useMinDrawLimit, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			// The cancel clears Ol before the new search refills it. A null enumData resolves to
			// the shared cursor on both calls.
			if(_enumData.Filtered) LayerCancelFilter(layer, enumData);
			if (_enumData.Ol == null) _enumData.Ol = new List<int>();
			else _enumData.Ol.Clear();
			layer.RTree.Search(visualArea, _enumData.Ol, useMinDrawLimit);
			_enumData.Filtered = true;
		}//LayerSetGraphicFilter

		/// <summary>
		/// Updates Filter to shapes that interceps with the area passed, used for graphic view.
		/// </summary>
		/// <param name="layer">Layer to Work into.</param>
		/// <param name="visualArea">Area to set filter records.</param>
		public override void LayerSetGraphicFilter(Layer layer, RectReal visualArea, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			if(_enumData.Filtered) LayerCancelFilter(layer, enumData);
			RectReal ext = layer.RTree.RootExtent(); //Avoid zoom_all and pan situation, because it'll return all shapes
			// When the view covers the whole tree extent, the filter stays cancelled and
			// enumeration walks all rows by position. This includes rows flagged as deleted and
			// ShapeIndex 0 rows.
			if (RTree.Contains_rect(visualArea, ext)) return;
			if (_enumData.Ol == null) _enumData.Ol = new List<int>(); 
			else _enumData.Ol.Clear();
			layer.RTree.Search(visualArea, _enumData.Ol);
			// An empty search marks end of data immediately, so no row is read.
			_enumData.EofCrack = _enumData.Ol.Count == 0;
			_enumData.Filtered = true;
		}//LayerSetGraphicFilter

		/// <summary>
		/// Places current pointer to first record of the recordset.
		/// </summary>
		public override void LayerFirst(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			// An empty oid list means end of data from the start.
			if (_enumData.Filtered) //the 'is a list of oids' filter
			{
				if (_enumData.Ol.Count > 0)
				{
					_enumData.CurrentIndex = 0;
					_enumData.EofCrack = false;
				}
				else
				{
					_enumData.EofCrack = true;
				}//else
			}//if filtered
			else	//the 'no filter' mode, so the record no needed to be enumerata previwsly
			{
				DataTable dt = _Storage.Tables[layer.Name + ".Layer"];
				if (dt.Rows.Count > 0)
				{
					// Unfiltered enumeration uses row positions and includes rows flagged as
					// deleted.
					_enumData.CurrentIndex = 0; //using the row position of DataTable
					_enumData.EofCrack = false;
				}
				else
				{
					_enumData.EofCrack = true;
				}//else
			}//else no filter
		}//LayerFirst

		/// <summary>
		/// Defines if there are no more records to enumerate.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <returns>True if no more records to enumerate, false otherwise.</returns>
		public override bool LayerEof(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;
			return _enumData.EofCrack;
		}//LayerEof

		/// <summary>
		/// Changes the current record to the next one, if any.
		/// </summary>
		public override void LayerNext(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			if (_enumData.EofCrack) return;
			if (_enumData.Filtered)
			{
				// Example: with 3 oids, CurrentIndex moves 0, 1, 2, and calling Next at 2 sets end
				// of data.
				int max = _enumData.Ol.Count - 1;
				if (_enumData.CurrentIndex < max)
				{
					_enumData.CurrentIndex++;
				}//if
				else
				{
					_enumData.EofCrack = true;
				}//else
			}//if filtered
			else
			{
				DataTable dt = _Storage.Tables[layer.Name + ".Layer"];
				if (_enumData.CurrentIndex < dt.Rows.Count - 1)
				{
					_enumData.CurrentIndex++;
				}//if
				else
				{
					_enumData.EofCrack = true;
				}//else
			}//else not filtered
		}//LayerNext
    
		/// <summary>
		/// Remove any filter from the layer.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		public override void LayerCancelFilter(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			if (_enumData.Ol != null)
			{
				// Clears in place, which also empties any list a caller handed to LayerSetFilter.
				_enumData.Ol.Clear();
			}//if ol != null
			_enumData.Filtered = false;
			// After cancelling, LayerEof reports true until LayerFirst is called, even though
			// every row is enumerable again.
			_enumData.EofCrack = true;
		}//LayerCancelFilter

		/// <summary>
		/// Get shape type for current layer.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="oid">Oid of records whose types are to be requested.</param>
		/// <returns>Shape type for current layer.</returns>
		public override int LayerGetShapeIndex(Layer layer, int oid)
		{
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow row = table.Rows.Find(oid);
			if (row == null) throw new ArgumentException(string.Format("Shape {0} not found !", oid));
			return Convert.ToInt32(row["ShapeIndex"]);
		}//LayerGetShapeIndex

		/// <summary>
		/// Add shape to the layer.
		/// </summary>
		/// <param name="layer">Layer to add shape.</param>
		/// <param name="shape">Shape to be added.</param>
		/// <param name="dataColumns">Corresponding data atributes.</param>
		/// <returns>Oid of added shape.</returns>
		public override int LayerAddShape(Layer layer, BaseShape shape, DBColumnCollection dataColumns)
		{
			if (!shape.ContainsValidInfo()) return -1;
			// A kind mismatch is only reported through Preferences.OnGeneralError. This method
			// itself does not stop on it.
			if (layer.UniqueShapeIndex > 0 && shape.ShapeIndex != layer.UniqueShapeIndex)
				Globals.Preferences.OnGeneralError(new ArgumentException("Shape kind is not accepted"), false);
			if (shape is PolygonShape)
			{
				// Normalizing happens before the bounds are taken, so the stored bounds and
				// geometry both describe the normalized polygon.
				Globals.NormalizePolygon(shape);
			}//if (shape is PolygonShape)

			bool handle = true;
			// A handler can cancel the insert, in which case -1 is returned and nothing is
			// written.
			OnBeforeInsertShape(layer, shape, ref handle);
			if (!handle) return -1;

			// The index and bounds are read after normalizing and after the handler, so changes
			// made by either are stored.
			int shapeIndex = shape.ShapeIndex;
			RectReal shapeBounds = shape.Bounds;

			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow row = table.NewRow();
			row.BeginEdit();

			row["ShapeIndex"] = shapeIndex;
			row["IsShapeDeleted"] = false;
			row["Xmin"] = shapeBounds.Xmin;
			row["Ymin"] = shapeBounds.Ymin;
			row["Xmax"] = shapeBounds.Xmax;
			row["Ymax"] = shapeBounds.Ymax;
			row["NumPoints"] = shape.Points.Count;
			row["NumParts"] = shape.Points.Parts.Count;
			// Geometry is whatever SaveToStream writes. LoadShape and LayerCurrentRowLoadShape
			// read the same bytes back with LoadFromStream.
			using (Stream st = new MemoryStream())
			{
				BinaryWriter w = new BinaryWriter(st);
				shape.SaveToStream(w);
				st.Seek(0, SeekOrigin.Begin);
				BinaryReader r = new BinaryReader(st);
				row["Geometry"] = r.ReadBytes((int)st.Length);;
			}//using - preform dispose - Stream st

			if (dataColumns != null)
			{
				for (int i = 0; i < dataColumns.Count; i++)
				{
					// Each column name must exist in the layer table. Unknown names make the row
					// indexer throw.
					row[dataColumns[i].ColumnName] = dataColumns[i].Value;
				}//For i
			}//if columns != null

			row.EndEdit();
			table.Rows.Add(row);
			table.AcceptChanges();
			// The oid is the autoincrement value of the new row, and it is also written back into
			// shape.Oid.
			int oid = Convert.ToInt32(row["Oid"]);
			shape.Oid = oid;
			// Shapes with ShapeIndex 0 are stored but never indexed. Graphic filters therefore
			// never return them; only unfiltered enumeration reaches them.
			if (shapeIndex > 0) layer.RTree.Insert(shapeBounds, oid);

			// The layer and document bounds are only merged with the new shape here. Shrinking
			// happens only where bounds are rebuilt from the tree.
			RectReal rr = layer.Bounds;
			Globals.MaxBound(ref rr.Emax, shapeBounds.Emax);
			Globals.MinBound(ref rr.Emin, shapeBounds.Emin);
			layer.Bounds = rr;

			rr = Bounds;
			Globals.MaxBound(ref rr.Emax, shapeBounds.Emax);
			Globals.MinBound(ref rr.Emin, shapeBounds.Emin);
			Bounds = rr;

			OnAfterInsertShape(layer, oid);
			return oid;
		}//LayerAddShape

		/// <summary>
		/// Zaps the content of the current layer.
		/// </summary>
		/// <param name="layer">Layer to zap.</param>
		public override void LayerZap(Layer layer)
		{
			// Does nothing while no document is open.
			if (!IsOpened) return;
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			// Every row is removed, including those flagged as deleted.
			table.Rows.Clear();
			table = _Storage.Tables[layer.Name + ".RTree"];
			table.Rows.Clear();
			// A fresh empty root leaf is created, the same way AddLayer does it.
			DataRow row = table.NewRow();
			row.BeginEdit();
			row["Parent"] = -1;
			row["FullEntries"] = 0;
			row["IsLeaf"] = true;
			for (int i = 0; i < 56; i++)
			{
				row["Entry" + i.ToString() + ".Xmin"] = 0.0;
				row["Entry" + i.ToString() + ".Ymin"] = 0.0;
				row["Entry" + i.ToString() + ".Xmax"] = 0.0;
				row["Entry" + i.ToString() + ".Ymax"] = 0.0;
				row["Entry" + i.ToString() + ".Child"] = 0;
			}//For i
			row.EndEdit();
			table.Rows.Add(row);
			//update rtree root oid
			layer.RTree.RootOid = Convert.ToInt32(row["Oid"]);
			layer.RTree.Depth = 0;
		}//LayerZap

		/// <summary>
		/// Copy corresponding data attributes from a shape with oid=sourceOid
		/// to a shape with oid=destOid within a specified layer.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="sourceOid">Oid of the record from we whant to copy values.</param>
		/// <param name="destOid">Oid of the record to whom we whant to copy values.</param>
		public override void LayerCopyDBColumnsValues(Layer layer, int sourceOid, int destOid)
		{
			DataTable layerTable = _Storage.Tables[layer.Name + ".Layer"];
			DataRow rowOrig = layerTable.Rows.Find(sourceOid);
			DataRow rowDest = layerTable.Rows.Find(destOid);
			// A missing source or destination oid makes the copy a no-op.
			if (rowOrig == null || rowDest == null) return;
			rowDest.BeginEdit();
			for (int i = 0; i < layerTable.Columns.Count; i++)
			{
				// System columns such as Oid and geometry are skipped, so only attribute values
				// are copied by column position.
				if (Layer.IsSystemColumn(layerTable.Columns[i].ColumnName)) continue;
				else rowDest[i] = rowOrig[i];
			}//For i
			rowDest.EndEdit();
			layerTable.AcceptChanges();
		}//LayerCopyDBColumnsValues

		/// <summary>
		/// Get the number of points on current shape.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <param name="enumData">Potions data of current enumerator.</param>
		/// <returns>Number of points on current shape.</returns>
		public override int LayerCurrentRowGetNumPoints(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			// When filtered, CurrentIndex indexes Ol and the oid found there is looked up by
			// primary key. When unfiltered, CurrentIndex is a row position. Both need LayerFirst
			// to have been called and LayerEof to be false: CurrentIndex -1 throws, and an oid no
			// longer in the table gives a null row.
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			return Convert.ToInt32(drLayer["NumPoints"]);
		}//LayerCurrentRowGetNumPoints

		/// <summary>
		/// Get corresponding data attribute for current shape in specified layer.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="columnName">ColumnName to work on.</param>
		/// <param name="enumData">Data of current enumerator.</param>
		/// <returns>Matched attribute.</returns>
		public override object LayerCurrentRowGetColumnValue(Layer layer, string columnName, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			// Same cursor rule as LayerCurrentRowGetNumPoints.
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			
			return drLayer[columnName];
		}//LayerCurrentRowGetColumnValue
		/// <summary>
		/// Set corresponding data attribute for current shape in specified layer.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="columnName">ColumnName to work on.</param>
		/// <param name="value">Value to set.</param>
		/// <param name="enumData">Data of current enumerator.</param>
		public override void LayerCurrentRowSetColumnValue(Layer layer, string columnName, object value, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			
			// The value goes straight into the row, so LayerCurrentRowSaveDBColumnsChanges has
			// nothing left to write.
			drLayer[columnName] = value;
		}//LayerCurrentRowSetColumnValue

		/// <summary>
		/// Gets the current record oid.
		/// </summary>
		/// <param name="layer"></param>
		/// <param name="enumData"></param>
		/// <returns></returns>
		public override int LayerGetCurrentRowOid(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			return Convert.ToInt32(drLayer["Oid"]);
		}//LayerGetCurrentRowOid

		/// <summary>
		/// Gets the number of row of the layer.
		/// </summary>
		/// <param name="layer">Layer to enquiry.</param>
		/// <returns>The number of Shapes contained in the layer.</returns>
		public override int LayerGetRowCount(Layer layer)
		{
			// Rows flagged as deleted are counted until LayerPack removes them.
			return _Storage.Tables[layer.Name + ".Layer"].Rows.Count;
		}//LayerGetRowCount

		/// <summary>
		/// Aux to Bring/Send selected shape.
		/// </summary>
		/// <param name="layer">Layer to work on.</param>
		/// <param name="oid">Oid to interchange (bringrecordto(front,back)).</param>
		/// <param name="justOne">True to send just one shape, false otherwise.</param>
		/// <param name="sendBack">True to send to back, false to send front.</param>
		/// <param name="forced">True to interchange when there's only two records </param>
		/// <returns></returns>
		private int DoSendShape(Layer layer, int oid, bool justOne, bool sendBack, bool forced)
		{
			DataTable tableRoot = _Storage.Tables[layer.Name + ".Layer"];
			DataRow r = tableRoot.Rows.Find(oid);
			// The oid must exist. A missing row leaves r null, and this line then throws.
			if (Convert.ToBoolean(r["IsShapeDeleted"])) return -1;
			List<int> ol = new List<int>();
			RectReal vRect = new RectReal(Convert.ToDouble(r["Xmin"]), Convert.ToDouble(r["Ymin"]), 
				Convert.ToDouble(r["Xmax"]), Convert.ToDouble(r["Ymax"]));
			// The candidates are what layer.RTree.Search returns for the shape's own bounds, and
			// their order in ol is taken as the stacking order.
			layer.RTree.Search(vRect, ol);
			// Without forced, a shape that overlaps nothing is left alone. Bring-to-front and
			// send-to-back pass forced, so they still return an oid.
			if (!forced && ol.Count < 2) return -1;

			int num = ol.IndexOf(oid);
			// A shape that is not in the tree, such as one with ShapeIndex 0, cannot be moved.
			if (num < 0) return -1;
			int limit = 0;

			if (justOne)
			{
				if (sendBack)
				{
					if (num == 0) return -1;
					else limit = num;
				}
				else
				{
					if (num == ol.Count - 1) return -1;
					else limit = num;
				}
			}
			else
			{
				if (sendBack)
				{
					limit = 1;
				}
				else
				{
					limit = ol.Count - 2;
				}
			}

			int i;
			// The loop walks the target one step at a time, swapping it with its neighbour in ol
			// until it reaches limit. Example: ol = [4, 7, 9] and oid 7 (num 1). Bring to front
			// sets limit 1, swaps positions 1 and 2 and returns 9. Send to back also sets limit 1,
			// swaps positions 1 and 0 and returns 4.
			for(i = num; ; )
			{
				if(sendBack)
				{
					if(i < limit) break;
				}
				else
				{
					if(i > limit) break;
				}

				DataRow r1 = tableRoot.Rows.Find(ol[i]);
				int Index = sendBack ? i - 1 : i + 1;
				DataRow r2 = tableRoot.Rows.Find(ol[Index]);
				RectReal r1Rect = new RectReal(Convert.ToDouble(r1["Xmin"]), Convert.ToDouble(r1["Ymin"]), 
					Convert.ToDouble(r1["Xmax"]), Convert.ToDouble(r1["Ymax"]));
				RectReal r2Rect = new RectReal(Convert.ToDouble(r2["Xmin"]), Convert.ToDouble(r2["Ymin"]), 
					Convert.ToDouble(r2["Xmax"]), Convert.ToDouble(r2["Ymax"]));

				for(int nColumn = 0; nColumn < tableRoot.Columns.Count; ++nColumn)
				{
					DataColumn c = tableRoot.Columns[nColumn];
					// Every column except Oid is swapped, including geometry, bounds and
					// attributes. Oids stay fixed while their contents move, so the shape ends up
					// under another oid and callers must use the returned oid.
					if(string.Compare(c.ColumnName, "Oid", true) == 0) continue;
					object o = r1[c];
					r1[c] = r2[c];
					r2[c] = o;
				}//for(int nColumn = 0; nColumn < tableRoot.Columns.Count; ++nColumn)

                // Both entries are updated so that the R-tree again matches the swapped rows: the
                // entry of ol[i] now carries r2Rect and the entry of ol[Index] carries r1Rect.
                layer.RTree.Update(r1Rect, ol[i], r2Rect);
                layer.RTree.Update(r2Rect, ol[Index], r1Rect);

				if (sendBack)
					i--;
				else
					i++;
			}//for(int i = num; ; )
			// Returns the oid that now holds the moved shape: a direct neighbour for a one-step
			// move, otherwise the first or last oid in ol. With a single candidate and forced set,
			// no swap happens and the oid itself is returned.
			return justOne ? ol[sendBack ? num - 1 : num + 1] : ol[sendBack ? 0 : ol.Count - 1];
		}//DoSendShape

		/// <summary>
		/// Brings current record to top.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="oid">Record oid to be set to front.</param>
		public override int LayerBringShapeToFront(Layer layer, int oid)
		{
			return DoSendShape(layer, oid, false, false, true);
		}//LayerBringShapeToFront

		/// <summary>
		/// Sends current record to bottom.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="oid">Record oid to be set to back.</param>
		public override int LayerSendShapeToBack(Layer layer, int oid)
		{
			return DoSendShape(layer, oid, false, true, true);
		}//LayerSendShapeToBack

		/// <summary>
		/// Sends current record up.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="oid">Record oid to be set to front.</param>
		public override int LayerMoveShapeForward(Layer layer, int oid)
		{
			return DoSendShape(layer, oid, true, false, false);
		}//LayerMoveShapeForward

		/// <summary>
		/// Sends current record down.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="oid">Record oid to be set to back.</param>
		public override int LayerMoveShapeBackwards(Layer layer, int oid)
		{
			return DoSendShape(layer, oid, true, true, false);
		}//LayerMoveShapeBackwards

		/// <summary>
		/// Auxiliary to create a shape given from its geometry.
		/// </summary>
		/// <param name="shapeIndex">Shape kind.</param>
		/// <param name="numPoints">Number of points used in shape.</param>
		/// <param name="buffer">Array of bytes with geometry description.</param>
		/// <returns>Loaded shape,</returns>
		/// <remarks>Only BlindShape shapes could be numPoints=0.</remarks>
		private BaseShape LoadShape(int shapeIndex, int numPoints, byte[] buffer)
		{
			// A stored count of 0, as for BlindShape, still creates the shape with room for 1
			// point.
			BaseShape shape = Globals.CreateShape(shapeIndex, Math.Max(1, numPoints));
			// When no shape is created for the index, null is returned and the bytes are not read.
			if (shape != null)
			{
				using (MemoryStream st = new MemoryStream(buffer))
				{
					BinaryReader r = new BinaryReader(st);
					shape.LoadFromStream(r);
				}//using - Preform disponse - on MemoryStream
			}//if
			return shape;
		}//LoadShape

		/// <summary>
		/// Loads current shape.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="oid">Oid of record to be loaded.</param>
		/// <returns>Loaded shape.</returns>
		public override BaseShape LayerLoadShape(Layer layer, int oid)
		{
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			// A missing table, for example after Close, returns null. An unknown oid throws
			// instead.
			if (table == null) return null;
			DataRow row = table.Rows.Find(oid);
			if (row == null) throw new ArgumentException("Invalid record oid");
			return LoadShape(Convert.ToInt32(row["ShapeIndex"]), Convert.ToInt32(row["NumPoints"]), (byte[])row["Geometry"]);
		}//LayerLoadShape

		/// <summary>
		/// Loads bounds from DataTable.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="oid">Oid of record.</param>
		/// <returns>Shape extension.</returns>
		public override RectReal LayerGetShapeBounds(Layer layer, int oid)
		{
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow row = table.Rows.Find(oid);
			if (row == null) throw new ArgumentException("Invalid record oid");

			return new RectReal(Convert.ToDouble(row["Xmin"]), Convert.ToDouble(row["Ymin"]), 
				Convert.ToDouble(row["Xmax"]), Convert.ToDouble(row["Ymax"]));
		}//LayerGetShapeBounds

		/// <summary>
		/// Deletes a shape from a layer by changing the flag IsShapeDeleted in the Layer table.
		/// Deleted shapes are removed from original NTree index.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="oid">Oid of shape to be deleted.</param>
		public override bool LayerDeleteShape(Layer layer, int oid)
		{
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow row = table.Rows.Find(oid);
			if (row == null) throw new ArgumentException("Invalid record oid");

			bool handle = true;
			// A handler can veto the delete. It runs even when the shape is already flagged.
			OnBeforeDeleteShape(layer, oid, ref handle);
			if (!handle) return false;

			// The delete is only a flag. The row stays until LayerPack, so LayerRecall can undo
			// it.
			if(Convert.ToBoolean(row["IsShapeDeleted"])) return false;
			row["IsShapeDeleted"] = true;
			table.AcceptChanges();
			RectReal r = new RectReal(Convert.ToDouble(row["Xmin"]), Convert.ToDouble(row["Ymin"]), Convert.ToDouble(row["Xmax"]), Convert.ToDouble(row["Ymax"]));
			int shapeIndex = Convert.ToInt32(row["ShapeIndex"]);
			if (shapeIndex > 0)
			{
				layer.RTree.Delete(r, oid);
			}//if
			// Layer bounds are rebuilt from the tree and can shrink here. Shapes with ShapeIndex 0
			// do not count towards them.
			layer.Bounds = layer.RTree.RootExtent();
			UpdateBoundsWithRtree();
			OnAfterDeleteShape(layer, oid);
			return true;
		}//LayerDeleteShape

		/// <summary>
		/// Re-evaluates shape bounds.
		/// </summary>
		/// <param name="layer">Layer to work into.</param>
		/// <param name="grapher">Grapher instance used to evaluste the bounds.</param>
		/// <remarks>Used in editing.</remarks>
		public override RectReal LayerUpdateBounds(Layer layer, Grapher grapher)
		{
			// The extent starts invalid and grows with each shape. With no rows it stays invalid
			// and replaces the layer bounds as such.
			RectReal extent = RectReal.Invalid;
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			int cnt = table.Rows.Count;
			// Progress starts only when there are rows, and finally ends it under the same
			// condition, so the pair stays matched even if a shape throws.
			if (cnt > 0) StartProgress(string.Format(Lorbefen.BrimeNia.StringManager.Strings.Layer_UpdatingExtension, layer.Name), 1, cnt);
			try
			{
				for (int i = 0; i < cnt; i++)
				{
					UpdateProgress(i);
					DataRow row = table.Rows[i];
					// Rows flagged as deleted keep their old bounds.
					if (Convert.ToBoolean(row["IsShapeDeleted"])) continue;
					BaseShape shape = LoadShape(Convert.ToInt32(row["ShapeIndex"]), Convert.ToInt32(row["NumPoints"]), (byte[])row["Geometry"]);
					shape.UpdateBounds(grapher);
					RectReal r = shape.Bounds;
					if (shape.ShapeIndex == 0) r = RectReal.Invalid; //Setting bounds from BlindShape are useless
					// Only the row bounds change here. The R-tree keeps its entries until
					// LayerRebuildTree.
					row.BeginEdit();
					row["Xmin"] = r.Xmin;
					row["Ymin"] = r.Ymin;
					row["Xmax"] = r.Xmax;
					row["Ymax"] = r.Ymax;
					row.EndEdit();
					Globals.MaxBound(ref extent.Emax, r.Emax);
					Globals.MinBound(ref extent.Emin, r.Emin);
				}//for i
			}
			finally
			{
				if (cnt > 0) EndProgress();
			}
			layer.Bounds = extent;
			return extent;
		}//LayerUpdateBounds

        /// <summary>
        /// Re-evaluates shape bounds.
        /// </summary>
        /// <param name="layer">Layer to work into.</param>
        /// <param name="grapher">Grapher instance used to evaluste the bounds.</param>
        /// <remarks>Used in editing.</remarks>
        public override RectReal LayerQuickUpdateBounds(Layer layer, Grapher grapher)
        {
            return LayerUpdateBounds(layer, grapher);
        }//LayerUpdateBounds
        
        /// <summary>
		/// Rebuilds the rtree of the specified layer, deleted shapes are removed from the new tree.
		/// </summary>
		/// <param name="layer">Layer to rebuild the NTree.</param>
		public override void LayerRebuildTree(Layer layer)
		{
			if (!IsOpened) return;
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataTable tableTree = _Storage.Tables[layer.Name + ".RTree"];
			// All old pages are dropped and a new empty root leaf is created.
			tableTree.Rows.Clear();
			DataRow row = tableTree.NewRow();
			row.BeginEdit();
			row["Parent"] = -1;
			row["FullEntries"] = 0;
			row["IsLeaf"] = true;
			for (int i = 0; i < 56; i++)
			{
				row["Entry" + i.ToString() + ".Xmin"] = 0.0;
				row["Entry" + i.ToString() + ".Ymin"] = 0.0;
				row["Entry" + i.ToString() + ".Xmax"] = 0.0;
				row["Entry" + i.ToString() + ".Ymax"] = 0.0;
				row["Entry" + i.ToString() + ".Child"] = 0;
			}//For i
			row.EndEdit();
			tableTree.Rows.Add(row);

			//Update internal variables
			layer.RTree.RootOid = Convert.ToInt32(row["Oid"]);
			layer.RTree.Depth = 0;

			// Add the Layer's shapes to the tree.
			for (int i = 0; i < table.Rows.Count; i++)
			{
				row = table.Rows[i];
				// Rows flagged as deleted and ShapeIndex 0 rows stay out of the tree, the same
				// rule LayerAddShape applies.
				if(Convert.ToBoolean(row["IsShapeDeleted"])) continue;
				if (Convert.ToInt32(row["ShapeIndex"]) == 0) continue;
				RectReal r = new RectReal(Convert.ToDouble(row["Xmin"]), Convert.ToDouble(row["Ymin"]), 
					Convert.ToDouble(row["Xmax"]), Convert.ToDouble(row["Ymax"]));
				layer.RTree.Insert(r, Convert.ToInt32(row["Oid"]));
			}//For i
		}//LayerRebuildTree

		/// <summary>
		/// Undeletes current shape.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <param name="oid">Oid of the shape to undelete.</param>
		public override bool LayerRecall(Layer layer, int oid)
		{
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow row = table.Rows.Find(oid);
			// Recall requires an editable layer and an existing row.
			if (!layer.Editable || row == null) return false;
			if (!Convert.ToBoolean(row["IsShapeDeleted"])) return false;
			row.BeginEdit();
			row["IsShapeDeleted"] = false;
			RectReal r = new RectReal(Convert.ToDouble(row["Xmin"]), Convert.ToDouble(row["Ymin"]), 
				Convert.ToDouble(row["Xmax"]), Convert.ToDouble(row["Ymax"]));
			// ShapeIndex 0 shapes are never put back into the tree, as they never were in it.
			if (Convert.ToInt32(row["ShapeIndex"]) != 0) layer.RTree.Insert(r, oid);
			row.EndEdit();
			//accept and refresh bounds
			layer.Bounds = layer.RTree.RootExtent();
			UpdateBoundsWithRtree();
			return true;
		}//LayerRecall

		/// <summary>
		/// Gets the shape type of current row.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <returns>Shape type of current Row.</returns>
		public override int LayerCurrentRowGetShapeIndex(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			
			return Convert.ToInt32(drLayer["ShapeIndex"]);
		}//LayerCurrentRowGetShapeIndex

		/// <summary>
		/// Gets the shape rectangle the current record, in the specified layer.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <returns>Shape rectangle.</returns>
		public override RectReal LayerCurrentRowGetBounds(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			
			return new RectReal(Convert.ToDouble(drLayer["Xmin"]), Convert.ToDouble(drLayer["Ymin"]), 
				Convert.ToDouble(drLayer["Xmax"]), Convert.ToDouble(drLayer["Ymax"]));
		}//LayerCurrentRowGetBounds

		/// <summary>
		/// Tells if curent shape has beem deleted.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <returns>True if the shape is deleted, false otherwise.</returns>
		public override bool LayerCurrentRowGetIsDeleted(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			
			return Convert.ToBoolean(drLayer["IsShapeDeleted"]);
		}//LayerCurrentRowGetIsDeleted

		/// <summary>
		/// Loads current shape from the recordset.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <returns>Loaded shape.</returns>
		public override BaseShape LayerCurrentRowLoadShape(Layer layer, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;
		
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			return LoadShape(Convert.ToInt32(drLayer["ShapeIndex"]), Convert.ToInt32(drLayer["NumPoints"]), (byte[])drLayer["Geometry"]);
		}//LayerCurrentRowLoadShape

		/// <summary>
		/// Updates current record with the passed shape.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <param name="shape">Shape to be updated.</param>
		public override void LayerCurrentRowUpdateShape(Layer layer, BaseShape shape, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];

			// Attribute values come from layer.Columns read through this cursor.
			InternalUpdateShape(layer, drLayer, shape, layer.Columns, enumData);
		}//LayerCurrentRowUpdateShape

		/// <summary>
		/// Updates a shape given the oid.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <param name="oid">Oid of the shape to update.</param>
		/// <param name="shape">New shape to update.</param>
		/// <param name="columns">Corresponding data atributes.</param>
		public override void LayerUpdateShape(Layer layer, int oid, BaseShape shape, DBColumnCollection columns)
		{
			if (!shape.ContainsValidInfo()) return;
			if (layer.UniqueShapeIndex != 0 && shape.ShapeIndex != layer.UniqueShapeIndex)
				Globals.Preferences.OnGeneralError(new ArgumentException("Shape kind is not accepted"), false);
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow row = table.Rows.Find(oid);
			// A non-editable layer or unknown oid is ignored. A kind mismatch has already been
			// reported by this point.
			if (!layer.Editable || row == null) return;
			InternalUpdateShape(layer, row, shape, columns, null);
		}//LayerUpdateShape

		/// <summary>
		/// Updates a row if the passed data.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <param name="dr">DataTable whose info is to be updated.</param>
		/// <param name="shape">New shape.</param>
		/// <param name="columns">Corresponding data atributes.</param>
		private void InternalUpdateShape(Layer layer, DataRow dr, BaseShape shape, DBColumnCollection columns, EnumeratorData enumData)
		{
			// The oid is kept; only the row's contents are replaced.
			int oid = Convert.ToInt32(dr["Oid"]);
			int shapeIndex = shape.ShapeIndex;
			if (shape is PolygonShape)
			{
				Globals.NormalizePolygon(shape);
			}//if (shape is PolygonShape)

			// The old bounds come from the row, because the tree entry is found by its old
			// rectangle.
			RectReal oldShapeBounds = new RectReal(Convert.ToDouble(dr["Xmin"]), Convert.ToDouble(dr["Ymin"]), 
				Convert.ToDouble(dr["Xmax"]), Convert.ToDouble(dr["Ymax"]));

			RectReal newShapeBounds = shape.Bounds;
			dr.BeginEdit();
			dr["ShapeIndex"] = shapeIndex;
			dr["IsShapeDeleted"] = false;
			dr["Xmin"] = newShapeBounds.Xmin;
			dr["ymin"] = newShapeBounds.Ymin;
			dr["Xmax"] = newShapeBounds.Xmax;
			dr["Ymax"] = newShapeBounds.Ymax;
			dr["NumPoints"] = shape.Points.Count;
			dr["NumParts"] = shape.Points.Parts.Count;
			using (Stream st = new MemoryStream())
			{
				BinaryWriter w = new BinaryWriter(st);
				shape.SaveToStream(w);
				st.Seek(0, SeekOrigin.Begin);
				BinaryReader r = new BinaryReader(st);
				dr["Geometry"] = r.ReadBytes((int)st.Length);;
			}//using - preform dispose - Stream

			dr.EndEdit();

			// Attributes are written after EndEdit, each as its own change.
			if (columns != null)
			{
				for (int i = 0; i < columns.Count; i++)
				{
					dr[columns[i].ColumnName] = columns[i].GetValue(enumData);
				}//For i
			}//if columns != null

			//update rtree
			if (shape.ShapeIndex != 0 && oldShapeBounds != newShapeBounds)
			{
				layer.RTree.Update(oldShapeBounds, oid, newShapeBounds);
				layer.Bounds = layer.RTree.RootExtent();
				UpdateBoundsWithRtree();
			}//if oldShapeBounds != newShapeBounds
			// Listeners are notified on every update, whether or not the bounds moved.
			OnShapeChanged(layer, oid);
		}//InternalUpdateShape

		/// <summary>
		/// Loads current shape from the recordset.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <param name="shape">Shape to hold the loaded geometry.</param>
		public override void LayerCurrentRowLoadShape(Layer layer, BaseShape shape, EnumeratorData enumData)
		{
			CadEnumeratorData _enumData = enumData == null ? this._enumData : (Lorbefen.BrimeNia.Core.CadEnumeratorData)enumData;

			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow drLayer = _enumData.Filtered ? 
				table.Rows.Find(_enumData.Ol[_enumData.CurrentIndex]) : table.Rows[_enumData.CurrentIndex];
			// The caller's shape must match the stored geometry. ShapeIndex is not checked here.
			byte[] buffer = (byte[])drLayer["Geometry"];
			using (MemoryStream st = new MemoryStream(buffer))
			{
				BinaryReader r = new BinaryReader(st);
				shape.LoadFromStream(r);
			}//using
		}//LayerCurrentRowLoadShape

		/// <summary>
		/// Indicates if the shape with the oid passed is marked as deleted, returns false if not found.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <param name="oid">Oid of the shape to check.</param>
		/// <returns>True if it is marked as deleted, false otherwise.</returns>
		public override bool LayerGetIsDeleted(Layer layer, int oid)
		{
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			DataRow row = table.Rows.Find(oid);
			// An unknown oid counts as not deleted.
			if (row == null) return false;
			return Convert.ToBoolean(row["IsShapeDeleted"]);
		}//LayerGetIsDeleted

		/// <summary>
		/// Gets the extension of the shapes listed in the List&lt;int&gt; object passed as parameter.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		/// <param name="list">The list containig the oids to get extension of.</param>
		/// <returns>The computet extension of all the shapes listed in the list.</returns>
		public override RectReal LayerGetBoundsForRecords(Layer layer, List<int> list)
		{
			RectReal extension = RectReal.Invalid;
			// A null or empty list yields an invalid extent.
			if (list == null || list.Count == 0) return extension;
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			for (int i = 0; i < list.Count; i++)
			{
				int oid = list[i];
				RectReal r;
				// With a GraphicMaster, bounds are recomputed from the geometry through the first
				// grapher. Otherwise the stored bounds are used, and a missing oid is skipped.
				if (layer.Layers.DataSource.GraphicMasters.Count > 0)
				{
					BaseShape shape = layer.LoadShape(oid);
					shape.UpdateBounds(layer.Layers.DataSource.GraphicMasters[0].Grapher);
					r = shape.Bounds;
				}
				else
				{
					DataRow row = table.Rows.Find(oid);
					if (row == null) continue;
					r = new RectReal(Convert.ToDouble(row["Xmin"]), Convert.ToDouble(row["Ymin"]), 
						Convert.ToDouble(row["Xmax"]), Convert.ToDouble(row["Ymax"]));
				}//else
				// Place layers with a symbol height use a square of that height around the centre.
				// Example: a height of 4 in real units and centre (10,10) give (8,8)-(12,12).
				if (layer.UniqueShapeIndex != 0 && Globals.GetShapeType(layer.UniqueShapeIndex).IsAssignableFrom(typeof(PlaceShape)) && layer.OverrideSymbolHeight > 0 && GraphicMasters.Count > 0)
				{
					double height = GraphicMasters[0].Grapher.PointsToRealY(layer.OverrideSymbolHeight) / 2;
					PointReal center = r.Center;
					r = new RectReal(center.X - height, center.Y - height, center.X + height, center.Y + height);
				}//if
				Globals.MaxBound(ref extension.Emax, r.Emax);
				Globals.MinBound(ref extension.Emin, r.Emin);
			}//for i
			return extension;
		}//LayerGetBoundsForRecords
		
        /// <summary>
		/// Removes shapes that are marked as IsShapeDeleted = true.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		public override void LayerPack(Layer layer)
		{
			DataTable table = _Storage.Tables[layer.Name + ".Layer"];
			// Walking backwards keeps RemoveAt from shifting rows not yet visited. Removed oids
			// can no longer be recalled, and row positions used by unfiltered cursors shift.
			for (int i = table.Rows.Count - 1; i >= 0; i--)
			{
				DataRow drDeleted = table.Rows[i];
				if (Convert.ToBoolean(drDeleted["IsShapeDeleted"]))
				{
					table.Rows.RemoveAt(i);
				}//if
			}//For i
		}//LayerPack

		/// <summary>
		/// Save changes in database column attributes when are changed.
		/// Also, this call is intended for saving these access openned opens until
		/// are explicity saved, with large files (30.0001 shapes) this call seems
		/// to obey to some magic because can be called thousands of times.
		/// </summary>
		/// <param name="layer">Layer on that the properties performs.</param>
		public override void LayerCurrentRowSaveDBColumnsChanges(Layer layer, EnumeratorData enumData)
		{
            //nothing to do here
		}//LayerCurrentRowSaveDBColumnsChanges

		/// <summary>
		/// Save de current layer.
		/// </summary>
		/// <param name="layer">Layer to save.</param>
		public override void LayerSave(Layer layer)
		{
            //NOTHING TO DO HERE
        }//LayerSave

		/// <summary>
		/// Gets an enumerator data for a later introduction in the enumerator methods.
		/// </summary>
		/// <param name="layer">Layer that makes the request.</param>
		/// <returns>The data in question.</returns>
		public override EnumeratorData LayerGetEnumeratorData(Layer layer)
		{
			// Each call returns an independent cursor, so nested enumerations do not disturb the
			// shared one.
			return new Lorbefen.BrimeNia.Core.CadEnumeratorData();
		}//LayerGetEnumeratorData

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}//Dispose

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support, it modifies
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}//InitializeComponent

		#endregion
	}//class Cad
}//namespace Lorbefen.BrimeNia.Core
