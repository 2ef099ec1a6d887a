namespace Marketing.Map
{
	partial class MapMainForm	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapMainForm));
			this.ribbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
			this.applicationMenu = new DevExpress.XtraBars.Ribbon.ApplicationMenu(this.components);
			this.cmdUseFilteredCustomers = new DevExpress.XtraBars.BarButtonItem();
			this.cmdActionAbout = new DevExpress.XtraBars.BarButtonItem();
			this.cmdActionExit = new DevExpress.XtraBars.BarButtonItem();
			this.MapTypeItem = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemComboBoxMapType = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
			this.cmdStreetView = new DevExpress.XtraBars.BarButtonItem();
			this.cmdClearTool = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapMeasureDistance = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapMakeMovie = new DevExpress.XtraBars.BarButtonItem();
			this.cmdRefreshMap = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapGotoStart = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapMeasureArea = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapLocateCoordinate = new DevExpress.XtraBars.BarButtonItem();
			this.cbo1Mile = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemSpinEditScale = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.barEditZoom = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemSpinEditZoom = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
			this.cmdMapExecuteQuery = new DevExpress.XtraBars.BarButtonItem();
			this.cmdRewindHistory = new DevExpress.XtraBars.BarButtonItem();
			this.cmdQueryTool = new DevExpress.XtraBars.BarButtonItem();
			this.cmdClearQuery = new DevExpress.XtraBars.BarButtonItem();
			this.cmdHiddenAction = new DevExpress.XtraBars.BarButtonItem();
			this.cmdRefreshData = new DevExpress.XtraBars.BarButtonItem();
			this.cmdEditSectors = new DevExpress.XtraBars.BarButtonItem();
			this.cmdGetAllForms = new DevExpress.XtraBars.BarButtonItem();
			this.cmdIdentify = new DevExpress.XtraBars.BarCheckItem();
			this.barEditItemProgress = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemProgress = new DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar();
			this.barStaticItemMapCoordinates = new DevExpress.XtraBars.BarStaticItem();
			this.scalePosition = new DevExpress.XtraBars.BarStaticItem();
			this.barStaticItemLast = new DevExpress.XtraBars.BarStaticItem();
			this.cmdReloadMap = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapRefreshSatelliteTiles = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapZoomIn = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapZoomOut = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapPanLeft = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapPanRight = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapPanUp = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapPanDown = new DevExpress.XtraBars.BarButtonItem();
			this.cmdPlaceMarkers = new DevExpress.XtraBars.BarButtonItem();
			this.cmdTrackShape = new DevExpress.XtraBars.BarCheckItem();
			this.cmdReverseGeocoder = new DevExpress.XtraBars.BarButtonItem();
			this.cmdFindCustomer = new DevExpress.XtraBars.BarButtonItem();
			this.cmdUseRepaintThread = new DevExpress.XtraBars.BarCheckItem();
			this.cmdLocateCustomer = new DevExpress.XtraBars.BarButtonItem();
			this.cmdMapLocateAddress = new DevExpress.XtraBars.BarButtonItem();
			this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
			this.ribbonPageApplication = new DevExpress.XtraBars.Ribbon.RibbonPage();
			this.ribbonPageGroupMap = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonPageGroupExit = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonPageEdit = new DevExpress.XtraBars.Ribbon.RibbonPage();
			this.ribbonPageGroupEdit = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonPageGroupScale = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonPageGroupNavigation = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonPageTools = new DevExpress.XtraBars.Ribbon.RibbonPage();
			this.ribbonPageGroup1 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonPageHelp = new DevExpress.XtraBars.Ribbon.RibbonPage();
			this.ribbonPageGroupHelp = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonPageGroup3 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonPageGroupOptions = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
			this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
			this.commander = new SolleVik.WinForms.Commander(this.components);
			this.panelCenter = new DevExpress.XtraEditors.PanelControl();
			((System.ComponentModel.ISupportInitialize)(this.ribbonControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.applicationMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxMapType)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditZoom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelCenter)).BeginInit();
			this.SuspendLayout();
			// 
			// ribbonControl
			// 
			this.ribbonControl.ApplicationButtonDropDownControl = this.applicationMenu;
			this.ribbonControl.ApplicationButtonText = null;
			this.ribbonControl.ApplicationCaption = "Contoso Mate - Mapping";
			this.ribbonControl.ApplicationDocumentCaption = "Marketing tool";
			// 
			// 
			// 
			this.ribbonControl.ExpandCollapseItem.Id = 0;
			this.ribbonControl.ExpandCollapseItem.Name = "";
            this.ribbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbonControl.ExpandCollapseItem,
            this.cmdActionAbout,
            this.MapTypeItem,
            this.cmdStreetView,
            this.cmdActionExit,
            this.cmdClearTool,
            this.cmdMapMeasureDistance,
            this.cmdMapMakeMovie,
            this.cmdRefreshMap,
            this.cmdMapGotoStart,
            this.cmdMapMeasureArea,
            this.cmdMapLocateCoordinate,
            this.cbo1Mile,
            this.barEditZoom,
            this.cmdMapExecuteQuery,
            this.cmdRewindHistory,
            this.cmdQueryTool,
            this.cmdClearQuery,
            this.cmdHiddenAction,
            this.cmdRefreshData,
            this.cmdEditSectors,
            this.cmdGetAllForms,
            this.cmdIdentify,
            this.barEditItemProgress,
            this.barStaticItemMapCoordinates,
            this.scalePosition,
            this.barStaticItemLast,
            this.cmdReloadMap,
            this.cmdMapRefreshSatelliteTiles,
            this.cmdMapZoomIn,
            this.cmdMapZoomOut,
            this.cmdMapPanLeft,
            this.cmdMapPanRight,
            this.cmdMapPanUp,
            this.cmdMapPanDown,
            this.cmdPlaceMarkers,
            this.cmdTrackShape,
            this.cmdReverseGeocoder,
            this.cmdFindCustomer,
            this.cmdUseRepaintThread,
            this.cmdUseFilteredCustomers,
            this.cmdLocateCustomer,
            this.cmdMapLocateAddress});
			this.ribbonControl.LargeImages = this.imageCollection;
			this.ribbonControl.Location = new System.Drawing.Point(0, 0);
			this.ribbonControl.MaxItemId = 46;
			this.ribbonControl.Name = "ribbonControl";
			this.ribbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPageApplication,
            this.ribbonPageEdit,
            this.ribbonPageTools,
            this.ribbonPageHelp});
			this.ribbonControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBoxMapType,
            this.repositoryItemSpinEditScale,
            this.repositoryItemSpinEditZoom,
            this.repositoryItemProgress});
			this.ribbonControl.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2010;
			this.ribbonControl.SelectedPage = this.ribbonPageApplication;
			this.ribbonControl.Size = new System.Drawing.Size(904, 148);
			this.ribbonControl.StatusBar = this.ribbonStatusBar;
			// 
			// applicationMenu
			// 
			this.applicationMenu.ItemLinks.Add(this.cmdUseFilteredCustomers);
			this.applicationMenu.ItemLinks.Add(this.cmdActionAbout, true);
			this.applicationMenu.ItemLinks.Add(this.cmdActionExit, true);
			this.applicationMenu.Name = "applicationMenu";
			this.applicationMenu.Ribbon = this.ribbonControl;
			// 
			// cmdUseFilteredCustomers
			// 
			this.cmdUseFilteredCustomers.Caption = Shared.StringResources.ReadString(23413);
			this.cmdUseFilteredCustomers.Id = 43;
			this.cmdUseFilteredCustomers.Name = "cmdUseFilteredCustomers";
			this.cmdUseFilteredCustomers.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdUseFilteredCustomers_ItemClick);
			// 
			// cmdActionAbout
			// 
			this.cmdActionAbout.Caption = "&About";
			this.cmdActionAbout.Id = 1;
			this.cmdActionAbout.Name = "cmdActionAbout";
			// 
			// cmdActionExit
			// 
			this.cmdActionExit.Caption = "E&xit";
			this.cmdActionExit.Id = 4;
			this.cmdActionExit.LargeImageIndex = 7;
			this.cmdActionExit.Name = "cmdActionExit";
			this.cmdActionExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionExit_ItemClick);
			// 
			// MapTypeItem
			// 
			this.MapTypeItem.Caption = "Maptype";
			this.MapTypeItem.Edit = this.repositoryItemComboBoxMapType;
			this.MapTypeItem.Id = 2;
			this.MapTypeItem.Name = "MapTypeItem";
			this.MapTypeItem.Width = 120;
			this.MapTypeItem.EditValueChanged += new System.EventHandler(this.MapTypeItem_EditValueChanged);
			// 
			// repositoryItemComboBoxMapType
			// 
			this.repositoryItemComboBoxMapType.AutoHeight = false;
			this.repositoryItemComboBoxMapType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.repositoryItemComboBoxMapType.Name = "repositoryItemComboBoxMapType";
			this.repositoryItemComboBoxMapType.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			// 
			// cmdStreetView
			// 
			this.cmdStreetView.Caption = "Street View";
			this.cmdStreetView.Id = 3;
			this.cmdStreetView.LargeImageIndex = 4;
			this.cmdStreetView.Name = "cmdStreetView";
			this.cmdStreetView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdStreetView_ItemClick);
			// 
			// cmdClearTool
			// 
			this.cmdClearTool.Caption = Shared.StringResources.ReadString(23729);
			this.cmdClearTool.Id = 5;
			this.cmdClearTool.LargeImageIndex = 9;
			this.cmdClearTool.Name = "cmdClearTool";
			this.cmdClearTool.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdClearTool_ItemClick);
			// 
			// cmdMapMeasureDistance
			// 
			this.cmdMapMeasureDistance.Caption = Shared.StringResources.ReadString(23789);
			this.cmdMapMeasureDistance.Id = 6;
			this.cmdMapMeasureDistance.LargeImageIndex = 10;
			this.cmdMapMeasureDistance.Name = "cmdMapMeasureDistance";
			this.cmdMapMeasureDistance.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdMapMeasureDistance_ItemClick);
			// 
			// cmdMapMakeMovie
			// 
			this.cmdMapMakeMovie.Caption = "Make movie";
			this.cmdMapMakeMovie.Id = 7;
			this.cmdMapMakeMovie.LargeImageIndex = 11;
			this.cmdMapMakeMovie.Name = "cmdMapMakeMovie";
			this.cmdMapMakeMovie.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionMakeMovie_ItemClick);
			// 
			// cmdRefreshMap
			// 
			this.cmdRefreshMap.Caption = "Refresh";
			this.cmdRefreshMap.Id = 8;
			this.cmdRefreshMap.LargeImageIndex = 12;
			this.cmdRefreshMap.Name = "cmdRefreshMap";
			this.cmdRefreshMap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionRefreshMap_ItemClick);
			// 
			// cmdMapGotoStart
			// 
			this.cmdMapGotoStart.Caption = Shared.StringResources.ReadString(23929);
			this.cmdMapGotoStart.Id = 9;
			this.cmdMapGotoStart.LargeImageIndex = 13;
			this.cmdMapGotoStart.Name = "cmdMapGotoStart";
			this.cmdMapGotoStart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionGotoStart_ItemClick);
			// 
			// cmdMapMeasureArea
			// 
			this.cmdMapMeasureArea.Caption = Shared.StringResources.ReadString(23973);
			this.cmdMapMeasureArea.Id = 10;
			this.cmdMapMeasureArea.LargeImageIndex = 14;
			this.cmdMapMeasureArea.Name = "cmdMapMeasureArea";
			this.cmdMapMeasureArea.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdMapMeasureArea_ItemClick);
			// 
			// cmdMapLocateCoordinate
			// 
			this.cmdMapLocateCoordinate.Caption = Shared.StringResources.ReadString(24019);
			this.cmdMapLocateCoordinate.Id = 11;
			this.cmdMapLocateCoordinate.LargeImageIndex = 15;
			this.cmdMapLocateCoordinate.Name = "cmdMapLocateCoordinate";
			this.cmdMapLocateCoordinate.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdMapLocateCoordinate_ItemClick);
			// 
			// cbo1Mile
			// 
			this.cbo1Mile.Caption = "Miles";
			this.cbo1Mile.Edit = this.repositoryItemSpinEditScale;
			this.cbo1Mile.EditValue = "1";
			this.cbo1Mile.Id = 12;
			this.cbo1Mile.Name = "cbo1Mile";
			this.cbo1Mile.EditValueChanged += new System.EventHandler(this.cbo1Mile_EditValueChanged);
			// 
			// repositoryItemSpinEditScale
			// 
			this.repositoryItemSpinEditScale.AutoHeight = false;
			this.repositoryItemSpinEditScale.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.repositoryItemSpinEditScale.Name = "repositoryItemSpinEditScale";
			// 
			// barEditZoom
			// 
			this.barEditZoom.Caption = Shared.StringResources.ReadString(24181);
			this.barEditZoom.Edit = this.repositoryItemSpinEditZoom;
			this.barEditZoom.EditValue = Shared.StringResources.ReadString(24224);
			this.barEditZoom.Id = 14;
			this.barEditZoom.Name = "barEditZoom";
			// 
			// repositoryItemSpinEditZoom
			// 
			this.repositoryItemSpinEditZoom.AutoHeight = false;
			this.repositoryItemSpinEditZoom.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.repositoryItemSpinEditZoom.IsFloatValue = false;
			this.repositoryItemSpinEditZoom.Mask.EditMask = Shared.StringResources.ReadString(9272);
			this.repositoryItemSpinEditZoom.Name = "repositoryItemSpinEditZoom";
			// 
			// cmdMapExecuteQuery
			// 
			this.cmdMapExecuteQuery.Caption = "Run query";
			this.cmdMapExecuteQuery.Id = 15;
			this.cmdMapExecuteQuery.Name = "cmdMapExecuteQuery";
			this.cmdMapExecuteQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdMapExecuteQuery_ItemClick);
			// 
			// cmdRewindHistory
			// 
			this.cmdRewindHistory.Caption = Shared.StringResources.ReadString(24367);
			this.cmdRewindHistory.Id = 16;
			this.cmdRewindHistory.Name = "cmdRewindHistory";
			// 
			// cmdQueryTool
			// 
			this.cmdQueryTool.Caption = Shared.StringResources.ReadString(24423);
			this.cmdQueryTool.Id = 17;
			this.cmdQueryTool.Name = "cmdQueryTool";
			this.cmdQueryTool.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdQueryTool_ItemClick);
			// 
			// cmdClearQuery
			// 
			this.cmdClearQuery.Caption = Shared.StringResources.ReadString(24475);
			this.cmdClearQuery.Id = 18;
			this.cmdClearQuery.Name = "cmdClearQuery";
			this.cmdClearQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdClearQuery_ItemClick);
			// 
			// cmdHiddenAction
			// 
			this.cmdHiddenAction.Caption = Shared.StringResources.ReadString(24533);
			this.cmdHiddenAction.Id = 19;
			this.cmdHiddenAction.Name = "cmdHiddenAction";
			this.cmdHiddenAction.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			// 
			// cmdRefreshData
			// 
			this.cmdRefreshData.Caption = Shared.StringResources.ReadString(24597);
			this.cmdRefreshData.Id = 20;
			this.cmdRefreshData.LargeImageIndex = 6;
			this.cmdRefreshData.Name = "cmdRefreshData";
			this.cmdRefreshData.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdRefreshData_ItemClick);
			// 
			// cmdEditSectors
			// 
			this.cmdEditSectors.Caption = "Edit sectors";
			this.cmdEditSectors.Id = 21;
			this.cmdEditSectors.Name = "cmdEditSectors";
			this.cmdEditSectors.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdEditSectors_ItemClick);
			// 
			// cmdGetAllForms
			// 
			this.cmdGetAllForms.Caption = "Get all forms";
			this.cmdGetAllForms.Id = 22;
			this.cmdGetAllForms.Name = "cmdGetAllForms";
			this.cmdGetAllForms.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionGetAllForms_ItemClick);
			// 
			// cmdIdentify
			// 
			this.cmdIdentify.Caption = "Track objects";
			this.cmdIdentify.Checked = true;
			this.cmdIdentify.Id = 23;
			this.cmdIdentify.Name = "cmdIdentify";
			this.cmdIdentify.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdIdentify_CheckedChanged);
			// 
			// barEditItemProgress
			// 
			this.barEditItemProgress.Caption = Shared.StringResources.ReadString(24843);
			this.barEditItemProgress.Edit = this.repositoryItemProgress;
			this.barEditItemProgress.Id = 25;
			this.barEditItemProgress.Name = "barEditItemProgress";
			this.barEditItemProgress.Width = 130;
			// 
			// repositoryItemProgress
			// 
			this.repositoryItemProgress.Name = "repositoryItemProgress";
			// 
			// barStaticItemMapCoordinates
			// 
			this.barStaticItemMapCoordinates.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
			this.barStaticItemMapCoordinates.Caption = "Pointer at";
			this.barStaticItemMapCoordinates.Id = 26;
			this.barStaticItemMapCoordinates.Name = "barStaticItemMapCoordinates";
			this.barStaticItemMapCoordinates.TextAlignment = System.Drawing.StringAlignment.Near;
			// 
			// scalePosition
			// 
			this.scalePosition.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
			this.scalePosition.Caption = Shared.StringResources.ReadString(25002);
			this.scalePosition.Id = 27;
			this.scalePosition.Name = "scalePosition";
			this.scalePosition.TextAlignment = System.Drawing.StringAlignment.Near;
			// 
			// barStaticItemLast
			// 
			this.barStaticItemLast.Caption = "Last update";
			this.barStaticItemLast.Id = 28;
			this.barStaticItemLast.Name = "barStaticItemLast";
			this.barStaticItemLast.TextAlignment = System.Drawing.StringAlignment.Near;
			// 
			// cmdReloadMap
			// 
			this.cmdReloadMap.Caption = "Reload map";
			this.cmdReloadMap.Id = 29;
			this.cmdReloadMap.LargeImageIndex = 5;
			this.cmdReloadMap.Name = "cmdReloadMap";
			this.cmdReloadMap.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionRefreshTiles_ItemClick);
			// 
			// cmdMapRefreshSatelliteTiles
			// 
			this.cmdMapRefreshSatelliteTiles.Caption = "Refresh tiles";
			this.cmdMapRefreshSatelliteTiles.Id = 30;
			this.cmdMapRefreshSatelliteTiles.LargeImageIndex = 22;
			this.cmdMapRefreshSatelliteTiles.Name = "cmdMapRefreshSatelliteTiles";
			this.cmdMapRefreshSatelliteTiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionClearTiles_ItemClick);
			// 
			// cmdMapZoomIn
			// 
			this.cmdMapZoomIn.Caption = Shared.StringResources.ReadString(23929);
			this.cmdMapZoomIn.Id = 31;
			this.cmdMapZoomIn.LargeImageIndex = 20;
			this.cmdMapZoomIn.Name = "cmdMapZoomIn";
			this.cmdMapZoomIn.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionZoomIn_ItemClick);
			// 
			// cmdMapZoomOut
			// 
			this.cmdMapZoomOut.Caption = Shared.StringResources.ReadString(23973);
			this.cmdMapZoomOut.Id = 32;
			this.cmdMapZoomOut.LargeImageIndex = 21;
			this.cmdMapZoomOut.Name = "cmdMapZoomOut";
			this.cmdMapZoomOut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionZoomOut_ItemClick);
			// 
			// cmdMapPanLeft
			// 
			this.cmdMapPanLeft.Caption = "Pan left";
			this.cmdMapPanLeft.Id = 33;
			this.cmdMapPanLeft.LargeImageIndex = 17;
			this.cmdMapPanLeft.Name = "cmdMapPanLeft";
			this.cmdMapPanLeft.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionPanLeft_ItemClick);
			// 
			// cmdMapPanRight
			// 
			this.cmdMapPanRight.Caption = "Pan right";
			this.cmdMapPanRight.Id = 34;
			this.cmdMapPanRight.LargeImageIndex = 18;
			this.cmdMapPanRight.Name = "cmdMapPanRight";
			this.cmdMapPanRight.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionPanRight_ItemClick);
			// 
			// cmdMapPanUp
			// 
			this.cmdMapPanUp.Caption = "Pan up";
			this.cmdMapPanUp.Id = 35;
			this.cmdMapPanUp.LargeImageIndex = 19;
			this.cmdMapPanUp.Name = "cmdMapPanUp";
			this.cmdMapPanUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionPanUp_ItemClick);
			// 
			// cmdMapPanDown
			// 
			this.cmdMapPanDown.Caption = "Pan down";
			this.cmdMapPanDown.Id = 36;
			this.cmdMapPanDown.LargeImageIndex = 16;
			this.cmdMapPanDown.Name = "cmdMapPanDown";
			this.cmdMapPanDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.actionPanDown_ItemClick);
			// 
			// cmdPlaceMarkers
			// 
			this.cmdPlaceMarkers.Caption = Shared.StringResources.ReadString(25452);
			this.cmdPlaceMarkers.Id = 37;
			this.cmdPlaceMarkers.LargeImageIndex = 3;
			this.cmdPlaceMarkers.Name = "cmdPlaceMarkers";
			this.cmdPlaceMarkers.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdPlaceMarkers_ItemClick);
			// 
			// cmdTrackShape
			// 
			this.cmdTrackShape.Caption = "Track shapes";
			this.cmdTrackShape.Id = 38;
			this.cmdTrackShape.LargeImageIndex = 0;
			this.cmdTrackShape.Name = "cmdTrackShape";
			this.cmdTrackShape.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdTrackShape_CheckedChanged);
			// 
			// cmdReverseGeocoder
			// 
			this.cmdReverseGeocoder.Caption = "Reverse Geocoder";
			this.cmdReverseGeocoder.Id = 39;
			this.cmdReverseGeocoder.Name = "cmdReverseGeocoder";
			this.cmdReverseGeocoder.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdReverseGeocoder_ItemClick);
			// 
			// cmdFindCustomer
			// 
			this.cmdFindCustomer.Caption = "Find customer";
			this.cmdFindCustomer.Id = 40;
			this.cmdFindCustomer.LargeImageIndex = 1;
			this.cmdFindCustomer.Name = "cmdFindCustomer";
			this.cmdFindCustomer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdFindCustomer_ItemClick);
			// 
			// cmdUseRepaintThread
			// 
			this.cmdUseRepaintThread.Caption = "Repaint in separate thread";
			this.cmdUseRepaintThread.Id = 42;
			this.cmdUseRepaintThread.Name = "cmdUseRepaintThread";
			// 
			// cmdLocateCustomer
			// 
			this.cmdLocateCustomer.Caption = "Locate customer";
			this.cmdLocateCustomer.Id = 44;
			this.cmdLocateCustomer.LargeImageIndex = 8;
			this.cmdLocateCustomer.Name = "cmdLocateCustomer";
			this.cmdLocateCustomer.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdLocateCustomer_ItemClick);
			// 
			// cmdMapLocateAddress
			// 
			this.cmdMapLocateAddress.Caption = "Locate address";
			this.cmdMapLocateAddress.Id = 45;
			this.cmdMapLocateAddress.Name = "cmdMapLocateAddress";
			this.cmdMapLocateAddress.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cmdMapLocateAddress_ItemClick);
			// 
			// imageCollection
			// 
			this.imageCollection.ImageSize = new System.Drawing.Size(32, 32);
			this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
			this.imageCollection.Images.SetKeyName(0, "satellite blue 32.png");
			this.imageCollection.Images.SetKeyName(1, "route 32.png");
			this.imageCollection.Images.SetKeyName(2, "resize and crop 32.png");
			this.imageCollection.Images.SetKeyName(3, "user 32.png");
			this.imageCollection.Images.SetKeyName(4, "reload-32.png");
			this.imageCollection.Images.SetKeyName(5, "cog-32.png");
			this.imageCollection.Images.SetKeyName(6, "refresh-32.png");
			this.imageCollection.Images.SetKeyName(7, "delete-32.png");
			this.imageCollection.Images.SetKeyName(8, "screenshot_crop_resize-32.png");
			this.imageCollection.Images.SetKeyName(9, "loupe-32.png");
			this.imageCollection.Images.SetKeyName(10, "people persons-32.png");
			this.imageCollection.Images.SetKeyName(11, "edit-32.png");
			this.imageCollection.Images.SetKeyName(12, "add-32.png");
			this.imageCollection.Images.SetKeyName(13, "length-32.png");
			this.imageCollection.Images.SetKeyName(14, "scales-32.png");
			this.imageCollection.Images.SetKeyName(15, "pin-32.png");
			this.imageCollection.Images.SetKeyName(16, "home-32.png");
			this.imageCollection.Images.SetKeyName(17, "left-arrow-32.png");
			this.imageCollection.Images.SetKeyName(18, "right-arrow-32.png");
			this.imageCollection.Images.SetKeyName(19, "up-arrow-32.png");
			this.imageCollection.Images.SetKeyName(20, "downarrow-32.png");
			this.imageCollection.Images.SetKeyName(21, "zoomout-32.png");
			this.imageCollection.Images.SetKeyName(22, "time-machine-32.png");
			// 
			// ribbonPageApplication
			// 
			this.ribbonPageApplication.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupMap,
            this.ribbonPageGroupExit});
			this.ribbonPageApplication.Name = "ribbonPageApplication";
			this.ribbonPageApplication.Text = "Mapping";
			// 
			// ribbonPageGroupMap
			// 
			this.ribbonPageGroupMap.ItemLinks.Add(this.MapTypeItem);
			this.ribbonPageGroupMap.ItemLinks.Add(this.cmdStreetView);
			this.ribbonPageGroupMap.ItemLinks.Add(this.cmdReloadMap);
			this.ribbonPageGroupMap.ItemLinks.Add(this.cmdMapRefreshSatelliteTiles);
			this.ribbonPageGroupMap.ItemLinks.Add(this.cmdLocateCustomer);
			this.ribbonPageGroupMap.ItemLinks.Add(this.cmdPlaceMarkers);
			this.ribbonPageGroupMap.ItemLinks.Add(this.cmdTrackShape);
			this.ribbonPageGroupMap.ItemLinks.Add(this.cmdFindCustomer);
			this.ribbonPageGroupMap.Name = "ribbonPageGroupMap";
			this.ribbonPageGroupMap.Text = "Map";
			// 
			// ribbonPageGroupExit
			// 
			this.ribbonPageGroupExit.ItemLinks.Add(this.cmdActionExit);
			this.ribbonPageGroupExit.Name = "ribbonPageGroupExit";
			this.ribbonPageGroupExit.Text = "E&xit";
			// 
			// ribbonPageEdit
			// 
			this.ribbonPageEdit.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupEdit,
            this.ribbonPageGroupScale,
            this.ribbonPageGroupNavigation});
			this.ribbonPageEdit.Name = "ribbonPageEdit";
			this.ribbonPageEdit.Text = "Edit";
			// 
			// ribbonPageGroupEdit
			// 
			this.ribbonPageGroupEdit.ItemLinks.Add(this.cmdClearTool);
			this.ribbonPageGroupEdit.ItemLinks.Add(this.cmdMapMeasureDistance);
			this.ribbonPageGroupEdit.ItemLinks.Add(this.cmdMapMakeMovie);
			this.ribbonPageGroupEdit.ItemLinks.Add(this.cmdRefreshMap);
			this.ribbonPageGroupEdit.ItemLinks.Add(this.cmdMapGotoStart);
			this.ribbonPageGroupEdit.ItemLinks.Add(this.cmdMapMeasureArea);
			this.ribbonPageGroupEdit.ItemLinks.Add(this.cmdMapLocateCoordinate);
			this.ribbonPageGroupEdit.Name = "ribbonPageGroupEdit";
			this.ribbonPageGroupEdit.Text = "Edit";
			// 
			// ribbonPageGroupScale
			// 
			this.ribbonPageGroupScale.ItemLinks.Add(this.cbo1Mile);
			this.ribbonPageGroupScale.ItemLinks.Add(this.barEditZoom);
			this.ribbonPageGroupScale.Name = "ribbonPageGroupScale";
			this.ribbonPageGroupScale.Text = Shared.StringResources.ReadString(26789);
			// 
			// ribbonPageGroupNavigation
			// 
			this.ribbonPageGroupNavigation.ItemLinks.Add(this.cmdMapZoomIn);
			this.ribbonPageGroupNavigation.ItemLinks.Add(this.cmdMapZoomOut);
			this.ribbonPageGroupNavigation.ItemLinks.Add(this.cmdMapPanLeft);
			this.ribbonPageGroupNavigation.ItemLinks.Add(this.cmdMapPanRight);
			this.ribbonPageGroupNavigation.ItemLinks.Add(this.cmdMapPanUp);
			this.ribbonPageGroupNavigation.ItemLinks.Add(this.cmdMapPanDown);
			this.ribbonPageGroupNavigation.Name = "ribbonPageGroupNavigation";
			this.ribbonPageGroupNavigation.Text = "Navigation";
			// 
			// ribbonPageTools
			// 
			this.ribbonPageTools.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroup1});
			this.ribbonPageTools.Name = "ribbonPageTools";
			this.ribbonPageTools.Text = "Tool";
			// 
			// ribbonPageGroup1
			// 
			this.ribbonPageGroup1.ItemLinks.Add(this.cmdMapExecuteQuery);
			this.ribbonPageGroup1.ItemLinks.Add(this.cmdRewindHistory);
			this.ribbonPageGroup1.ItemLinks.Add(this.cmdQueryTool);
			this.ribbonPageGroup1.ItemLinks.Add(this.cmdClearQuery);
			this.ribbonPageGroup1.Name = "ribbonPageGroup1";
			this.ribbonPageGroup1.Text = "Query";
			// 
			// ribbonPageHelp
			// 
			this.ribbonPageHelp.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.ribbonPageGroupHelp,
            this.ribbonPageGroup3,
            this.ribbonPageGroupOptions});
			this.ribbonPageHelp.Name = "ribbonPageHelp";
			this.ribbonPageHelp.Text = "Help";
			// 
			// ribbonPageGroupHelp
			// 
			this.ribbonPageGroupHelp.ItemLinks.Add(this.cmdHiddenAction);
			this.ribbonPageGroupHelp.ItemLinks.Add(this.cmdReverseGeocoder);
			this.ribbonPageGroupHelp.ItemLinks.Add(this.cmdMapLocateAddress);
			this.ribbonPageGroupHelp.Name = "ribbonPageGroupHelp";
			this.ribbonPageGroupHelp.Text = Shared.StringResources.ReadString(27045);
			// 
			// ribbonPageGroup3
			// 
			this.ribbonPageGroup3.ItemLinks.Add(this.cmdRefreshData);
			this.ribbonPageGroup3.Name = "ribbonPageGroup3";
			this.ribbonPageGroup3.Text = Shared.StringResources.ReadString(27095);
			// 
			// ribbonPageGroupOptions
			// 
			this.ribbonPageGroupOptions.ItemLinks.Add(this.cmdEditSectors);
			this.ribbonPageGroupOptions.ItemLinks.Add(this.cmdGetAllForms);
			this.ribbonPageGroupOptions.ItemLinks.Add(this.cmdIdentify);
			this.ribbonPageGroupOptions.ItemLinks.Add(this.cmdUseRepaintThread);
			this.ribbonPageGroupOptions.Name = "ribbonPageGroupOptions";
			this.ribbonPageGroupOptions.Text = Shared.StringResources.ReadString(27143);
			// 
			// ribbonStatusBar
			// 
			this.ribbonStatusBar.ItemLinks.Add(this.barEditItemProgress);
			this.ribbonStatusBar.ItemLinks.Add(this.barStaticItemMapCoordinates);
			this.ribbonStatusBar.ItemLinks.Add(this.scalePosition);
			this.ribbonStatusBar.ItemLinks.Add(this.barStaticItemLast);
			this.ribbonStatusBar.Location = new System.Drawing.Point(0, 417);
			this.ribbonStatusBar.Name = "ribbonStatusBar";
			this.ribbonStatusBar.Ribbon = this.ribbonControl;
			this.ribbonStatusBar.Size = new System.Drawing.Size(904, 23);
			// 
			// commander
			// 
			this.commander.AccuSnap.HiliteSnapped = true;
			this.commander.AccuSnap.OsnapSetting = ((SolleVik.Core.OsnapSetting)((((SolleVik.Core.OsnapSetting.INTERSECTION | SolleVik.Core.OsnapSetting.NEAREST)
						| SolleVik.Core.OsnapSetting.BASE_LINE)
						| SolleVik.Core.OsnapSetting.ENDPOINT)));
			this.commander.AccuSnap.SnapLayerName = null;
			this.commander.GuideSnapAperture = new System.Drawing.Point(12, 12);
			this.commander.PartialSelect = false;
			this.commander.TrackShapeEnter = false;
			this.commander.TrackShapeLayerName = null;
			this.commander.TrackShapeLeave = false;
			this.commander.UseFullViewCursor = true;
			this.commander.UseOrto = false;
			this.commander.UseRepaintThread = true;
			this.commander.ShapeEnter += new SolleVik.Core.ShapeEnterEventHandler(this.commander_ShapeEnter);
			this.commander.ShapeLeave += new SolleVik.Core.ShapeEventHandler(this.commander_ShapeLeave);
			// 
			// panelCenter
			// 
			this.panelCenter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelCenter.Location = new System.Drawing.Point(0, 148);
			this.panelCenter.Name = "panelCenter";
			this.panelCenter.Size = new System.Drawing.Size(904, 269);
			this.panelCenter.TabIndex = 2;
			// 
			// MapMainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(904, 440);
			this.Controls.Add(this.panelCenter);
			this.Controls.Add(this.ribbonStatusBar);
			this.Controls.Add(this.ribbonControl);
			this.Name = "MapMainForm";
			this.Ribbon = this.ribbonControl;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.StatusBar = this.ribbonStatusBar;
			this.Text = "Marketing Dialog Box";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MapMainForm_FormClosing);
			this.Load += new System.EventHandler(this.MapMainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.ribbonControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.applicationMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxMapType)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEditZoom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelCenter)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl;
		private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageApplication;
		private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
		private DevExpress.XtraBars.BarButtonItem cmdActionAbout;
		internal DevExpress.XtraBars.BarEditItem MapTypeItem;
		private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBoxMapType;
		private DevExpress.XtraBars.BarButtonItem cmdStreetView;
		private DevExpress.XtraBars.BarButtonItem cmdActionExit;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupMap;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupExit;
		private DevExpress.XtraBars.BarButtonItem cmdClearTool;
		private DevExpress.XtraBars.BarButtonItem cmdMapMeasureDistance;
		private DevExpress.XtraBars.BarButtonItem cmdMapMakeMovie;
		private DevExpress.XtraBars.BarButtonItem cmdRefreshMap;
		private DevExpress.XtraBars.BarButtonItem cmdMapGotoStart;
		private DevExpress.XtraBars.BarButtonItem cmdMapMeasureArea;
		private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageEdit;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupEdit;
		private DevExpress.XtraBars.BarButtonItem cmdMapLocateCoordinate;
		private DevExpress.XtraBars.BarEditItem cbo1Mile;
		private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEditScale;
		private DevExpress.XtraBars.BarEditItem barEditZoom;
		private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEditZoom;
		private DevExpress.XtraBars.BarButtonItem cmdMapExecuteQuery;
		private DevExpress.XtraBars.BarButtonItem cmdRewindHistory;
		private DevExpress.XtraBars.BarButtonItem cmdQueryTool;
		private DevExpress.XtraBars.BarButtonItem cmdClearQuery;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupScale;
		private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageTools;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup1;
		private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageHelp;
		private DevExpress.XtraBars.BarButtonItem cmdHiddenAction;
		private DevExpress.XtraBars.BarButtonItem cmdRefreshData;
		private DevExpress.XtraBars.BarButtonItem cmdEditSectors;
		private DevExpress.XtraBars.BarButtonItem cmdGetAllForms;
		private DevExpress.XtraBars.BarCheckItem cmdIdentify;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupHelp;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup3;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupOptions;
		private DevExpress.XtraBars.BarEditItem barEditItemProgress;
		private DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar repositoryItemProgress;
		private DevExpress.XtraBars.BarStaticItem barStaticItemMapCoordinates;
		private DevExpress.XtraBars.BarStaticItem scalePosition;
		private DevExpress.Utils.ImageCollection imageCollection;
		internal SolleVik.WinForms.Commander commander;
		private DevExpress.XtraEditors.PanelControl panelCenter;
		private DevExpress.XtraBars.BarStaticItem barStaticItemLast;
		private DevExpress.XtraBars.BarButtonItem cmdReloadMap;
		private DevExpress.XtraBars.BarButtonItem cmdMapRefreshSatelliteTiles;
		private DevExpress.XtraBars.BarButtonItem cmdMapZoomIn;
		private DevExpress.XtraBars.BarButtonItem cmdMapZoomOut;
		private DevExpress.XtraBars.BarButtonItem cmdMapPanLeft;
		private DevExpress.XtraBars.BarButtonItem cmdMapPanRight;
		private DevExpress.XtraBars.BarButtonItem cmdMapPanUp;
		private DevExpress.XtraBars.BarButtonItem cmdMapPanDown;
		private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroupNavigation;
		private DevExpress.XtraBars.BarButtonItem cmdPlaceMarkers;
		private DevExpress.XtraBars.BarCheckItem cmdTrackShape;
		private DevExpress.XtraBars.BarButtonItem cmdReverseGeocoder;
		private DevExpress.XtraBars.BarButtonItem cmdFindCustomer;
		private DevExpress.XtraBars.BarCheckItem cmdUseRepaintThread;
		private DevExpress.XtraBars.Ribbon.ApplicationMenu applicationMenu;
		private DevExpress.XtraBars.BarButtonItem cmdUseFilteredCustomers;
		private DevExpress.XtraBars.BarButtonItem cmdLocateCustomer;
		private DevExpress.XtraBars.BarButtonItem cmdMapLocateAddress;
		private SolleVik.Core.Gis gis;
		private DevExpress.Xpo.SimpleDataLayer dataLayer;
		private SolleVik.WinForms.OverlayControls.OverlayControlFooterInfo overlayControlFooter;
		private SolleVik.Core.GMap.ObjectModel.GMapOverlay overlayPersonal;
		private SolleVik.WinForms.MapControl mapControl;
		private SolleVik.WinForms.OverlayControls.OverlayControlBirdEyeView overlayControlBirdsEye;
		private SolleVik.Core.GMap.ObjectModel.GMapOverlay overlayDriveDirections;
		private SolleVik.Core.GMap.ObjectModel.GMapOverlay overlayCustomers;
	}
}
