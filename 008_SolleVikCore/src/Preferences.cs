using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
    #region class Preferences

    /// <summary>
    /// Summary description for Preferences.
    /// </summary>
    public class Preferences : IDisposable
    {
        #region Members

        private bool _ScalePen = false;

        private GridInfo _GridInfo;

        /// <summary> enable or disable show guides </summary>
        private bool _ShowGuides = true;
        /// <summary> state snap to guides on or off </summary>
        private bool _SnapToGuides = false;
        /// <summary> distance for snap to guides </summary>
        private double _SnapToGuidesDistance = 1.0;

        /// <summary> default pen style </summary>
        private PenStyle _DefPenStyle = new PenStyle();
        /// <summary> defaul brush style </summary>
        private BrushStyle _DefBrushStyle = new BrushStyle();
        /// <summary> defaul symbol style </summary>
        private MarkerStyle _DefSymbolStyle = new MarkerStyle();
        /// <summary> default font style </summary>
        private FontStyle _DefFontStyle = new FontStyle();
        /// <summary> defaul fontheight </summary>
        private double _DefFontHeight = 0;

        /// <summary> Map Grid</summary>
        private MapGrid _MapGrid;

        /// <summary> width for selection pens </summary>
        private int _selectionPenWidth = 2;
        /// <summary> color for selection pens </summary>
        private Color _SelectionPenColor = Color.FromArgb(153, 204, 0);
        /// <summary> steady color for filling selection points </summary>
        private Color _SelectionBrushColor = Color.FromArgb(200, 255, 255, 204);

        private Symbols _preloadedBlocks = new Symbols(@"Blocks.gnblks", false);
        private ImagesDictionary _Images;

        private int _MaxSavedViews = 10;

        /// <summary> Use centroid as the center of gravity </summary>
        private bool _centroidAsCG = true;

        /// <summary> size in pixels of the direction arrow for line segments </summary>
        private double _DirectionArrowSize;

        /// <summary> determines if the buffer is created rounded </summary>
        private bool _RoundedBuffers = true;

        /// <summary> size of point in inches </summary>
        private int _PointWidth = 48;
        /// <summary> size of point in screen pixels </summary>
        private int _PointSize;

        /// <summary> size of control points in screen pixels </summary>
        private int _controlPointsWidth;

        /// <summary> aperture width in screen pixels for searches </summary>
        private int _apertureWidth = 8;
        /// <summary> limit for considering a point is completely inside a surface, in map units </summary>
        private double _touchLimit = 0.0001;

        /// <summary> Limit for drawing smaller shapes </summary>
        private int _MinDrawLimit;
        /// <summary> Limit for drawing smaller shapes on aerial images (with nonzero scales) </summary>
        private int _AerialMinDrawLimit;
        /// <summary> visibility of text shapes on screen </summary>
        private bool _ShowText;
        /// <summary> determines if closed shapes are selected when a point is inside </summary>
        private bool _SelectPickingInside;

        /// <summary> number of segments to split a spline shape when searching or displaying</summary>
        private int _splineSegs;
        /// <summary> number of segments to split an arc shape when searching or displaying</summary>
        private int _arcSegs;
        /// <summary> number of segments to split a segment's shape (polygons and polylines) when searching or displaying</summary>
        private int _segmentCurvePoints;
        /// <summary> number of segments to split an ellipse shape when searching or displaying</summary>
        private int _ellipseSegs;

        // folders
        private string _ImagesPath = String.Empty;
        private string _BlocksPath = String.Empty;
        private int _GNumPoint;
        private PointReal? _GRotatePoint;

        /// <summary> style for arc shapes</summary>
        private ArcStyle _arcStyle;

        /// <summary>The configuration for the polygon clipping tool.</summary>
        private PolygonClipTool _polyClipTool = new PolygonClipTool();

        #region Rubber Banding prefs
        /// <summary> rubber band pen weight in inches </summary>
        private float _rubberPenWeight = 0.0f;
        /// <summary> rubber band pen color </summary>
        private Color _rubberColor = Color.FromArgb(0, 163, 255);
        /// <summary> color for filling shapes while rubber banding</summary>
        private Color _rubberFillColor = Color.FromArgb(80, Color.FromArgb(227, 239, 255));

        /// <summary>
        /// Gets or sets the fill color for rubber banding shTShapes.
        /// </summary>
        [Description("Fill Color for rubber banding shapes.")]
        public Color RubberFillColorRotate
        {
            get { return _rubberFillColorRotate; }
            set { _rubberFillColorRotate = value; }
        }

        /// <summary> rubber band cross frame selection color </summary>
        private Color _rubberCrossFrameColor = Color.Green;
        /// <summary> rubber band cross color for auxiliary lines </summary>
        private Color _rubberColorAuxLines = Color.Gray;

        private Color _rubberFillColorRotate = Color.Lavender;
        #endregion



        /// <summary> color for cursor in full screen mode </summary>
        private Color _fullViewCursorColor = Color.Coral;
        /// <summary> pen color for control points </summary>
        private Color _controlPointsPenColor = Color.FromArgb(0, 163, 255);
        /// <summary> color for filling control points </summary>
        private Color _controlPointNodeStartFillColor = Color.FromArgb(142, 215, 255);
        private Color _controlPointNodeEndFillColor = Color.FromArgb(0, 163, 255);
        /// <summary> color for filling rotate control point </summary>
        private Color _controlPointRotateStartFillColor = Color.FromArgb(210,255,173);
        /// <summary> color for filling rotate control point </summary>
        private Color _controlPointRotateEndFillColor = Color.FromArgb(132, 224, 54);
        /// <summary> pen color for disabled control points </summary>
        private Color _controlPointsDisabledColor = Color.FromKnownColor(KnownColor.InactiveBorder);
        /// <summary> color for filling disabled control points </summary>
        private Color _controlPointsDisabledFillColor = Color.FromKnownColor(KnownColor.InactiveCaption);
        /// <summary> shows numerical point display </summary>
        private bool _controlPointsShowNumber = true;

        /// <summary> determines the number of shown decimals when displaying values </summary>
        private int _numDecimals = 3;
        /// <summary> number of symbol for markers </summary>
        private short _symbolMarker = 0;

        /// <summary>The pen color when blinking shapes.</summary>
        private Color _blinkLineColor = Color.FromArgb(5, 53, 138);
        /// <summary>The font point (weight) when blinking shapes.</summary>
        private float _blinkLineWeight = 0;  //thinnest
        /// <summary>The fill color when blinking shapes.</summary>
        private Color _blinkFillColor = Color.FromArgb(203, 220, 248);
        #endregion

        #region Constructors

        #region Preferences
        /// <summary>
        /// Initializes a new instance of the <see cref="Preferences"/> class.
        /// </summary>
        public Preferences ()
		{
            // The images dictionary is created first because Dispose always disposes it;
            // SetDefaults runs last so that its assignments override the field initialisers.
            _Images = new ImagesDictionary();
			_GridInfo = new GridInfo();
			_MapGrid = new MapGrid();
            _MapGrid.Color = Color.Silver;
            // The map grid defaults to a step of one unit in both directions.
            _MapGrid.Step = new PointReal(1, 1);
			SetDefaults();
		} 
        #endregion

        #region Dispose
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Only the images dictionary is released here. The fonts, styles and blocks hold
            // nothing that is disposed in this class.
            _Images.Dispose();
        } 
        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Returns the GridInfo object that holds the definition of the grid representation on the screen
        /// </summary>
        public GridInfo GridInfo
        {
            get { return _GridInfo; }
        }

		/// <summary>
		/// Returns the grid representation
		/// </summary>
		public MapGrid MapGrid
		{
			get 
			{
				// Rebuilds the grid if it has become null, so this property never returns null.
				// Note that the constructor has already created it.
				if ( _MapGrid == null )
					_MapGrid = new MapGrid();
				return _MapGrid;
			}
		}

        /// <summary>
        /// Determines if pens are scaled when zooming the canvas
        /// </summary>
        public bool ScalePen
        {
            get { return _ScalePen; }
            set { _ScalePen = value; }
        }

        /// <summary>
        /// Gets or sets if showing guides is enabled.
        /// </summary>
        public bool ShowGuides
        {
            get { return _ShowGuides; }
            set { _ShowGuides = value; }
        }

        /// <summary>
        /// Gets or sets if snapping to guides is active.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SnapToGuides
        {
            get { return _SnapToGuides; }
            set { _SnapToGuides = value; }
        }

        /// <summary>
        /// Gets or sets the distance for snapping to guides.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double SnapToGuidesDistance
        {
            get { return _SnapToGuidesDistance; }
            set { _SnapToGuidesDistance = value; }
        }

        /// <summary>
        /// Returns the Default Pen Style to be assigned to new shapes
        /// </summary>
        [Description("Default pen style for new shapes")]
        public PenStyle DefPenStyle
        {
            get { return _DefPenStyle; }
        }

        /// <summary>
        /// Returns the Default Brush Style to be assigned to new shapes
        /// </summary>
        [Description("Default brush style for new shapes")]
        /// <summary>
        /// The default styles under their short names (Default.PenStyle is DefPenStyle, ...).
        /// </summary>
        public DefaultStyles Default
        {
            get { return new DefaultStyles(this); }
        }

        public class DefaultStyles
        {
            private readonly Preferences _Owner;
            public DefaultStyles(Preferences owner) { _Owner = owner; }
            public PenStyle PenStyle { get { return _Owner.DefPenStyle; } }
            public BrushStyle BrushStyle { get { return _Owner.DefBrushStyle; } }
            public FontStyle FontStyle { get { return _Owner.DefFontStyle; } }
            public MarkerStyle SymbolStyle { get { return _Owner.DefSymbolStyle; } }
        }

        private System.Windows.Forms.ImageList _ImageList;

        /// <summary>
        /// The host's image list that image names of the form "[IL]_n" index into (none by default).
        /// </summary>
        public System.Windows.Forms.ImageList ImageList
        {
            get { return _ImageList; }
            set { _ImageList = value; }
        }

        public BrushStyle DefBrushStyle
        {
            get { return _DefBrushStyle; }
        }

        /// <summary>
        /// Returns the Default Symbol Style to be assigned to new shapes
        /// </summary>
        [Description("Default symbol style for new shapes")]
        public MarkerStyle DefSymbolStyle
        {
            get { return _DefSymbolStyle; }
        }


        /// <summary>
        /// Returns the Default Font Style to be assigned to new shapes
        /// </summary>
        [Description("Default font style for new shapes")]
        public FontStyle DefFontStyle
        {
            get { return _DefFontStyle; }
        }

        /// <summary>
        /// Returns or sets the Default Font Height to be assigned to new shapes
        /// </summary>
        [Description("Default font height for shapes")]
        public double DefFontHeight
        {
            get { return _DefFontHeight; }
            set { _DefFontHeight = value; }
        }

        /// <summary>
        /// Width of selection pen
        /// </summary>
        public int SelectionPenWidth
        {
            get { return _selectionPenWidth; }
            set { _selectionPenWidth = value; }
        }

        /// <summary>
        /// Color of selection pen
        /// </summary>
        [Description("Selection pen color")]
        public Color SelectionPenColor
        {
            get { return _SelectionPenColor; }
            set { _SelectionPenColor = value; }
        }

        /// <summary>
        /// Color of selection brush
        /// </summary>
        [Description("Selection brush color")]
        public Color SelectionBrushColor
        {
            get { return _SelectionBrushColor; }
            set { _SelectionBrushColor = value; }
        }

        /// <summary>
        /// Image used for drawing raster images to screen
        /// </summary>
        public ImagesDictionary Images
        {
            get { return _Images; }
            set { _Images = value; }
        }

        /// <summary>
        /// Gets the image with the specified name from the dictionary.
        /// </summary>
        public Image GetImage(String name, out bool dispose)
        {
            // A handler can supply the image first. Because the handler's images are returned with
            // dispose set to false, the caller must not dispose them.
            dispose = false;
            if (GetCustomImage != null)
            {
                GetCustomImageEventArgs args = new GetCustomImageEventArgs(name);
                GetCustomImage(this, args);
                // A null image from the handler falls back to the images dictionary.
                if (args.Image != null)
                    return args.Image;
            }
            return _Images.GetImage(name, out dispose);
        }

        public event GetCustomImageEventHandler GetCustomImage;

        /// <summary>
        /// Gets or sets the preloaded blocks.
        /// </summary>
        public Symbols PreloadedBlocks
        {
            get { return _preloadedBlocks; }
            set { _preloadedBlocks = value; }
        }


        /// <summary>
        /// Returns or sets the size in pixels of the direction arrow to be displayed
        /// for line segments
        /// </summary>
        [Description("Size of arrow when showing direction on line segments")]
        public double DirectionArrowSize
        {
            get { return _DirectionArrowSize; }
            set { _DirectionArrowSize = value; }
        }


        /// <summary>
        /// Returns or sets the max number of zooms that can be remembered
        /// </summary>
        [Description("Max views that can be remembered")]
        public int MaxSavedViews
        {
            get { return _MaxSavedViews; }
            set { _MaxSavedViews = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [center at centroid].
        /// </summary>
        /// <value>
        /// <c>true</c> if [center at centroid]; otherwise, <c>false</c>.
        /// </value>
        public bool CentroidAsCG
        {
            get { return _centroidAsCG; }
            set { _centroidAsCG = value; }
        }

        /// <summary>
        /// Returns or sets if buffers are created rounded
        /// </summary>
        [Description("Defines if buffers are created rounded")]
        public bool RoundedBuffers
        {
            get { return _RoundedBuffers; }
            set { _RoundedBuffers = value; }
        }

        /// <summary>
        /// Gets or sets the point width (in MicroInches).
        /// </summary>
        /// <value>The width of the point.</value>
        [Description("Defines the widht of point shapes in nth of an inch")]
        public int PointWidth
        {
            get { return _PointWidth; }
            set { _PointWidth = value; }
        }

        /// <summary>
        /// Gets or sets the size of the point (in pixels).
        /// </summary>
        /// <value>The size of the point.</value>
        [Description("Defines the size of point shapes in pixels")]
        public int PointSize
        {
            get { return _PointSize; }
            set { _PointSize = value; }
        }

        /// <summary>
        /// Gets or sets the width/height of the control points (in pixels).
        /// </summary>
        /// <value>The width/height of the control points.</value>
        [Description("Defines the size of control points in pixels")]
        public int ControlPointsWidth
        {
            get { return _controlPointsWidth; }
            set { _controlPointsWidth = value; }
        }

		/// <summary>
		/// Defines the aperture when searching for shapes
		/// </summary>
		[Description("Defines the aperture or limit for considering a shape is picked/selected")]
		public int ApertureWidth
		{
			get { return _apertureWidth; }
			set { _apertureWidth = value; }
		}

		/// <summary>
		/// Limit for considering a point touches the outline of a closed shape
		/// and it is considered that the shape DOES NOT contain it
		/// </summary>
		[Description("Aperture for considering a point is completely inside a closed shape and does not touch the outline")]
		public double TouchLimit
		{
			get { return _touchLimit; }
			set { _touchLimit = value; }
		}

		/// <summary>
		/// Only draws a shape in screen if its size in pixels is
		/// greater than this limit
		/// </summary>
		[Description("Entities whose size on the draw box are less than this limit are discarded from drawing")]
		public int MinDrawLimit
		{
			get { return _MinDrawLimit; }
			set { _MinDrawLimit = value; }
		}
		/// <summary>
		/// only draws shapes is this criteria is met for aerial images in scale
		/// </summary>
		[Description("Minimum draw limit for aerial views")]
		public int AerialMinDrawLimit
		{
			get { return _AerialMinDrawLimit; }
			set { _AerialMinDrawLimit = value; }
		}
		
		/// <summary>
		/// defines if text shapes are shown or not
		/// </summary>
		[Description("Defines if text shapes are shown or not")]
		public bool ShowText
		{
			get { return _ShowText; }
			set { _ShowText = value; }
		}

		/// <summary>
		/// defines if a closed shape is selected when clicked inside
		/// </summary>
		[Description("Determines if a closed shape is selected when clicked inside")]
		public bool SelectPickingInside
		{
			get { return _SelectPickingInside; }
			set { _SelectPickingInside = value; }
		}

		/// <summary>
		/// Prefered number of segments in wich a spline is split
		/// when searching or displaying
		/// </summary>
		[Description("The number of segments a spline curve is split.")]
		public int SplineSegs
		{
			get { return _splineSegs; }
			set { _splineSegs = value; }
		}

        /// <summary>
        /// Prefered number of segments in wich an arc is split
        /// when searching or displaying
        /// </summary>
        [Description("The number of segments an arc curve is split.")]
        public int ArcSegs
        {
            get { return _arcSegs; }
            set { _arcSegs = value; }
        }

		/// <summary>
		/// Prefered number of segments in wich an edge is split
		/// when searching or displaying
		/// Applies to polygons and polylines only
		/// </summary>
		[Description("The number of segments a polyline/polygon curve is split")]
		public int SegmentCurvePoints
		{
			get { return _segmentCurvePoints; }
			set { _segmentCurvePoints = value; }
		}

        /// <summary>
        /// Prefered number of segments in wich an ellipse is split
        /// when searching or displaying
        /// </summary>
        [Description("The number of segments an ellipse curve is split.")]
        public int EllipseSegs
        {
            get { return _ellipseSegs; }
            set { _ellipseSegs = value; }
        }

		/// <summary>
		/// Path for images used for raster shapes
		/// </summary>
		[Description("The path for placing images")]
		public string ImagesPath
		{
			get { return _ImagesPath; }
			set { _ImagesPath = value; }
		}

		/// <summary>
		/// Path for Blocks 
		/// </summary>
		[Description("The path for placing blocks")]
		public string BlocksPath
		{
			get { return _BlocksPath; }
			set { _BlocksPath = value; }
		}

        public int GNumPoint
        {
            get { return _GNumPoint; }
            set { _GNumPoint = value; }
        }

        public PointReal? GRotatePoint
        {
            get { return _GRotatePoint; }
            set { _GRotatePoint = value; }
        }


        /// <summary>
		/// Gets or sets the style of arc for new arcs.
		/// </summary>
		/// <value>The style of the arc.</value>
		[Description("Style of arc for new arcs.")]
		public ArcStyle ArcStyle
		{
			get { return _arcStyle; }
			set { _arcStyle = value; }
		}

		/// <summary>
		/// Gets the configuration (tool) for the polygon clipping operation.
		/// </summary>
		/// <value>The configuration (tool) for the polygon clipping operation.</value>
		[Description("Configuration for the polygon clipping feature.")]
		public PolygonClipTool PolyClipTool
		{
			get { return _polyClipTool; }
			set { _polyClipTool = value; }
		}

		/// <summary>
		/// Weight for the rubber band pen
		/// </summary>
		[Description("Weight of pen in inches, when rubber banding.")]
		public float RubberPenWeight
		{
			get { return _rubberPenWeight; }
			set { _rubberPenWeight = value; }
		}

		/// <summary>
		/// color for the rubber band pen
		/// </summary>
		[Description("Color of pen when rubber banding.")]
		public Color RubberColor
		{
			get { return _rubberColor; }
			set { _rubberColor = value; }
		}

		/// <summary>
		/// Fill color for shapes wahile rubber bandinh
		/// </summary>
		[Description("Fill Color of shapes when rubber banding.")]
		public Color RubberFillColor
		{
			get { return _rubberFillColor; }
			set { _rubberFillColor = value; }
		}

		/// <summary>
		/// Rubber pen color when picking by intersection
		/// </summary>
		[Description("Rubber pen color when selecting by intersection.")]
		public Color RubberCrossFrameColor
		{
			get { return _rubberCrossFrameColor; }
			set { _rubberCrossFrameColor = value; }
		}

		/// <summary>
		/// Rubber pen color when drawing highligting lines
		/// </summary>
		[Description("Rubber pen color for auxiliary lines on shapes.")]
		public Color RubberColorAuxLines
		{
			get { return _rubberColorAuxLines; }
			set { _rubberColorAuxLines = value; }
		}

		/// <summary>
		/// color of full screen view cursor
		/// </summary>
		[Description("Color of full screen cursor.")]
		public Color FullViewCursorColor
		{
			get { return _fullViewCursorColor; }
			set { _fullViewCursorColor = value; }
		}

		/// <summary>
		/// Pen color of control points
		/// </summary>
		[Description("Pen color of control points")]
		public Color ControlPointsPenColor
		{
			get { return _controlPointsPenColor; }
			set { _controlPointsPenColor = value; }
		}

		/// <summary>
		/// Fill color of control points.
		/// </summary>
		[Description("Fill color of control points.")]
		public Color ControlPointNodeStartFillColor
		{
			get { return _controlPointNodeStartFillColor; }
			set { _controlPointNodeStartFillColor = value; }
		}
		[Description("Fill color of control points.")]
		public Color ControlPointNodeEndFillColor
		{
			get { return _controlPointNodeEndFillColor; }
			set { _controlPointNodeEndFillColor = value; }
		}

        /// <summary>
        /// Fill color of rotate control point.
        /// </summary>
        [Description("Fill color of rotate control point.")]
        public Color ControlPointRotateStartFillColor
        {
            get { return _controlPointRotateStartFillColor; }
            set { _controlPointRotateStartFillColor = value; }
        }

        /// <summary>
        /// Fill color of rotate control point.
        /// </summary>
        [Description("Fill color of rotate control point.")]
        public Color ControlPointRotateEndFillColor
        {
            get { return _controlPointRotateEndFillColor; }
            set { _controlPointRotateEndFillColor = value; }
        }
        /// <summary>
        /// Pen color of disabled control points
        /// </summary>
        [Description("Pen color of disabled control points.")]
        public Color ControlPointsDisabledColor
		{
			get { return _controlPointsDisabledColor; }
			set { _controlPointsDisabledColor = value; }
		}

		/// <summary>
		/// Fill color of disabled control points.
		/// </summary>
		[Description("Fill color of disabled control points.")]
		public Color ControlPointsDisabledFillColor
		{
			get { return _controlPointsDisabledFillColor; }
			set { _controlPointsDisabledFillColor = value; }
		}

		/// <summary>
		/// Shows or hides numbers on points
		/// </summary>
		[Description("Defines if control points number are displayed.")]
		public bool ControlPointsShowNumber
		{
			get { return _controlPointsShowNumber; }
			set { _controlPointsShowNumber = value; }
		}

		/// <summary>
		/// Gets or sets the number of decimals.
		/// </summary>
		/// <value>The number of decimals.</value>
		[Description("Number of decimals for displaying floating point values.")]
		public int NumDecimals
		{
			get { return _numDecimals; }
			set { _numDecimals = value; }
		}

		/// <summary>
		/// Defines the index when the SymbolStyle is used as a marker
		/// </summary>
		[Description("The number of symbol used for markers.")]
		public short SymbolMarker
		{
			get { return _symbolMarker; }
			set { _symbolMarker = value; }
		}

        /// <summary>
        /// Gets or sets the pen color when blinking shapes.
        /// </summary>
        public Color BlinkLineColor
        {
            get { return _blinkLineColor; }
            set { _blinkLineColor = value; }
        }

        /// <summary>
        /// Gets or sets the font point (weight) when blinking shapes.
        /// </summary>
        public float BlinkLineWeight
        {
            get { return _blinkLineWeight; }
            // Negative weights are stored as their absolute value, for example -2 becomes 2.
            set { _blinkLineWeight = Math.Abs(value); }
        }

        /// <summary>
        /// Gets or sets the fill color when blinking shapes.
        /// </summary>
        public Color BlinkFillColor
        {
            get { return _blinkFillColor; }
            set { _blinkFillColor = value; }
        }

        #endregion

        //methods
        #region Methods

        public Brush CreateSelectionBrush()
        {
            // The caller owns the returned brush and must dispose it.
            return new SolidBrush(_SelectionBrushColor);
        }

        public Pen CreateSelectionPen()
        {
            // The caller owns the returned pen and must dispose it.
            return new Pen(_SelectionPenColor, _selectionPenWidth);
        }

        public event CreateRubberPenEventHandler CreateCustomRubberPen;

        /// <summary>
        /// Called when [create rubber pen].
        /// </summary>
        /// <param name="pen">The pen.</param>
        public void OnCreateRubberPen(ref Pen pen)
        {
            // When a handler is attached, pen is replaced by whatever the handler puts in args,
            // which may be null.
            if (CreateCustomRubberPen != null)
            {
                CreateRubberPenEventArgs args = new CreateRubberPenEventArgs();
                CreateCustomRubberPen(this, args);
                pen = args.RubberPen;
            }
        }

        /// <summary>
        /// Creates the rubber pen.
        /// </summary>
        /// <returns>The pen.</returns>
        public Pen CreateRubberPen()
        {
            Pen pen = null;
            OnCreateRubberPen(ref pen);
            // A null pen from the handler, or no handler at all, falls back to a pen of the
            // rubber-band colour and weight; the default weight of zero gives the thinnest line.
            return pen ?? new Pen(_rubberColor, _rubberPenWeight);
        }
        public Brush CreateRubberBrush()
        {
            return new SolidBrush(_rubberFillColor);
        }

        /// <summary>
        /// Copies all preferences from the source entity.
        /// </summary>
        /// <param name="Source">The source entity.</param>
        public void CopyFrom(Preferences Source)
        {
            //we simply use the serialization mechanism
            string FileName = Path.GetTempFileName();
            try
            {
                // If the source's identifier or version were ever changed, LoadFromFile would
                // quietly keep the old values and the copy would do nothing.
                Source.SaveToFile(FileName);
                LoadFromFile(FileName);
            }
            finally
            {
                // The temporary file is deleted even when saving or loading throws, and the
                // exception still reaches the caller.
                File.Delete(FileName);
            }
        }


        /// <summary>
        /// Updates the app from file.
        /// </summary>
        /// <param name="FileName">Name of the file.</param>
        public void LoadFromFile (string FileName)
		{
			// The file must already exist; FileMode.Open throws if it is missing.
			Stream stream = new FileStream ( FileName, FileMode.Open, FileAccess.Read );
			BinaryReader reader = new BinaryReader ( stream );
			try
			{
				LoadFromStream ( reader );
			}
			finally
			{
				// Closing the stream before the reader is harmless because closing the reader
				// closes the same stream again.
				stream.Close();
				reader.Close();
			}
		}

        /// <summary>
        /// Reads settings from an XML file written by WriteXml. Elements are matched by local name,
        /// ignoring case, and in any order; an unknown element is skipped, and a missing one leaves
        /// its field unchanged.
        /// </summary>
        public void ReadXml(string fileName)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.CloseInput = true;
            // CloseInput lets the reader own the file it opens, so disposing the reader also
            // closes the file.
            using (XmlReader reader = XmlReader.Create(fileName, settings))
            {

            // Moves the reader onto the root element, so the loop below starts reading from inside
            // it.
            reader.MoveToContent();
            
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Only an Identifier element with exactly two attributes is checked; with
                        // any other attribute count it falls through, matches no other name and is
                        // skipped.
                        if (String.Compare(reader.LocalName, "Identifier", true) == 0 && reader.HasAttributes && reader.AttributeCount == 2)
                        {
                            reader.MoveToAttribute("FileId");
                            int fileId = XmlConvert.ToInt32(reader.Value);
                            // A wrong identifier or version stops reading immediately. Values read
                            // before this point stay applied, so the header has to come first, as
                            // WriteXml writes it.
                            if (fileId != 8888)
                                return;
                            reader.MoveToAttribute("Version");
                            int version = XmlConvert.ToInt32(reader.Value);
                            if (version != 100)
                                return;
                            // Moving back to the element lets the next Read continue past the
                            // Identifier element instead of from inside its attributes.
                            reader.MoveToElement(); //Moves the reader back to the element node.
                            break;
                        }
                        #region read DefPenStyle
                        if (String.Compare(reader.LocalName, "DefPenStyle", true) == 0)
                        {
                            _DefPenStyle.LoadFromXml(reader, "DefPenStyle");
                            break;
                        }
                        #endregion
                        #region read DefBrushStyle
                        if (String.Compare(reader.LocalName, "DefBrushStyle", true) == 0)
                        {
                            _DefBrushStyle.LoadFromXml(reader, "DefBrushStyle");
                            break;
                        } 
                        #endregion
                        #region read DefSymbolStyle
                        if (String.Compare(reader.LocalName, "DefSymbolStyle", true) == 0)
                        {
                            _DefSymbolStyle.LoadFromXml(reader, "DefSymbolStyle");
                            break;
                        } 
                        #endregion
                        #region read DefFontStyle
                        if (String.Compare(reader.LocalName, "DefFontStyle", true) == 0)
                        {
                            _DefFontStyle.LoadFromXml(reader, "DefFontStyle");
                            break;
                        } 
                        #endregion
                        #region read SelectionPenColor
                        if (String.Compare(reader.LocalName, "SelectionPenColor", true) == 0)
                        {
                            // Colours are stored as signed ARGB integers from ToArgb, so they can
                            // be negative; for example opaque black is -16777216.
                            _SelectionPenColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read DefFontHeight
                        if (String.Compare(reader.LocalName, "DefFontHeight", true) == 0)
                        {
                            _DefFontHeight = XmlConvert.ToDouble(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read SelectionBrushColor
                        if (String.Compare(reader.LocalName, "SelectionBrushColor", true) == 0)
                        {
                            _SelectionBrushColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read DirectionArrowSize
                        if (String.Compare(reader.LocalName, "DirectionArrowSize", true) == 0)
                        {
                            _DirectionArrowSize = XmlConvert.ToDouble(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read MaxSavedViews
                        if (String.Compare(reader.LocalName, "MaxSavedViews", true) == 0)
                        {
                            _MaxSavedViews = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read RoundedBuffers
                        if (String.Compare(reader.LocalName, "RoundedBuffers", true) == 0)
                        {
                            _RoundedBuffers = XmlConvert.ToBoolean(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read PointWidth
                        if (String.Compare(reader.LocalName, "PointWidth", true) == 0)
                        {
                            _PointWidth = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read PointSize
                        if (String.Compare(reader.LocalName, "PointSize", true) == 0)
                        {
                            _PointSize = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read ControlPointsWidth
                        if (String.Compare(reader.LocalName, "ControlPointsWidth", true) == 0)
                        {
                            _controlPointsWidth = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read ApertureWidth
                        if (String.Compare(reader.LocalName, "ApertureWidth", true) == 0)
                        {
                            _apertureWidth = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read TouchLimit
                        if (String.Compare(reader.LocalName, "TouchLimit", true) == 0)
                        {
                            _touchLimit = XmlConvert.ToDouble(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read MinDrawLimit
                        if (String.Compare(reader.LocalName, "MinDrawLimit", true) == 0)
                        {
                            _MinDrawLimit  = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read AerialMinDrawLimit
                        if (String.Compare(reader.LocalName, "AerialMinDrawLimit", true) == 0)
                        {
                            _AerialMinDrawLimit  = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read ShowText
                        if (String.Compare(reader.LocalName, "ShowText", true) == 0)
                        {
                            _ShowText  = XmlConvert.ToBoolean(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read SelectPickingInside
                        if (String.Compare(reader.LocalName, "SelectPickingInside", true) == 0)
                        {
                            _SelectPickingInside   = XmlConvert.ToBoolean(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read SplineSegs
                        if (String.Compare(reader.LocalName, "SplineSegs", true) == 0)
                        {
                            _splineSegs  = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read ArcSegs
                        if (String.Compare(reader.LocalName, "ArcSegs", true) == 0)
                        {
                            _arcSegs   = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read SegmentCurvePoints
                        if (String.Compare(reader.LocalName, "SegmentCurvePoints", true) == 0)
                        {
                            _segmentCurvePoints   = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read EllipseSegs
                        if (String.Compare(reader.LocalName, "EllipseSegs", true) == 0)
                        {
                            _ellipseSegs   = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read ArcStyle
                        if (String.Compare(reader.LocalName, "ArcStyle", true) == 0)
                        {
                            // The style is parsed by name, ignoring case, and an unknown name
                            // throws ArgumentException.
                            _arcStyle   = (ArcStyle)Enum.Parse(typeof(ArcStyle) , reader.ReadString(), true);
                            break;
                        } 
                        #endregion
                        #region read PolyClipTool
                        if (String.Compare(reader.LocalName, "PolyClipTool", true) == 0)
                        {
                            _polyClipTool.LoadFromXml(reader, "PolyClipTool");
                            break;
                        } 
                        #endregion
                        #region read RubberPenWeight
                        if (String.Compare(reader.LocalName, "RubberPenWeight", true) == 0)
                        {
                            _rubberPenWeight   = XmlConvert.ToSingle(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read RubberColor
                        if (String.Compare(reader.LocalName, "RubberColor", true) == 0)
                        {
                            _rubberColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read RubberFillColor
                        if (String.Compare(reader.LocalName, "RubberFillColor", true) == 0)
                        {
                            _rubberFillColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read RubberFillColorRotate
                        if (String.Compare(reader.LocalName, "RubberFillColorRotate", true) == 0)
                        {
                            _rubberFillColorRotate   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read RubberCrossFrameColor
                        if (String.Compare(reader.LocalName, "RubberCrossFrameColor", true) == 0)
                        {
                            _rubberCrossFrameColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read RubberColorAuxLines
                        if (String.Compare(reader.LocalName, "RubberColorAuxLines", true) == 0)
                        {
                            _rubberColorAuxLines   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read FullViewCursorColor
                        if (String.Compare(reader.LocalName, "FullViewCursorColor", true) == 0)
                        {
                            _fullViewCursorColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read ControlPointsColor
                        // The element name here is ControlPointsColor, not the property name, and
                        // it has to match WriteXml.
                        if (String.Compare(reader.LocalName, "ControlPointsColor", true) == 0)
                        {
                            _controlPointsPenColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read ControlPointNodeStartFillColor
                        if (String.Compare(reader.LocalName, "ControlPointNodeStartFillColor", true) == 0)
                        {
                            _controlPointNodeStartFillColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read ControlPointNodeEndFillColor
                        if (String.Compare(reader.LocalName, "ControlPointNodeEndFillColor", true) == 0)
                        {
                            _controlPointNodeEndFillColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        }
                        #endregion

                        #region read ControlPointRotateStartFillColor
                        if (String.Compare(reader.LocalName, "ControlPointRotateStartFillColor", true) == 0)
                        {
                            _controlPointRotateStartFillColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        }
                        #endregion
                        #region read ControlPointRotateEndFillColor
                        if (String.Compare(reader.LocalName, "ControlPointRotateEndFillColor", true) == 0)
                        {
                            _controlPointRotateEndFillColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        }
                        #endregion
                        #region read ControlPointsDisabledColor
                        if (String.Compare(reader.LocalName, "ControlPointsDisabledColor", true) == 0)
                        {
                            _controlPointsDisabledColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read ControlPointsDisabledFillColor
                        if (String.Compare(reader.LocalName, "ControlPointsDisabledFillColor", true) == 0)
                        {
                            _controlPointsDisabledFillColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion

                        #region read ControlPointsWithNumber
                        // The element name here is ControlPointsWithNumber and has to match what
                        // WriteXml writes for ControlPointsShowNumber.
                        if (String.Compare(reader.LocalName, "ControlPointsWithNumber", true) == 0)
                        {
                            _controlPointsShowNumber   = XmlConvert.ToBoolean(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read NumDecimals
                        if (String.Compare(reader.LocalName, "NumDecimals", true) == 0)
                        {
                            _numDecimals   = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read SymbolMarker
                        if (String.Compare(reader.LocalName, "SymbolMarker", true) == 0)
                        {
                            _symbolMarker   = XmlConvert.ToInt16(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read BlinkLineColor
                        if (String.Compare(reader.LocalName, "BlinkLineColor", true) == 0)
                        {
                            _blinkLineColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read BlinkLineWeight
                        if (String.Compare(reader.LocalName, "BlinkLineWeight", true) == 0)
                        {
                            // Unlike the BlinkLineWeight setter, this assignment bypasses
                            // Math.Abs, so a negative weight in the file is kept as it is.
                            _blinkLineWeight   = XmlConvert.ToSingle(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read BlinkFillColor
                        if (String.Compare(reader.LocalName, "BlinkFillColor", true) == 0)
                        {
                            _blinkFillColor   = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                            break;
                        } 
                        #endregion
                        #region read SelectionPenWidth
                        if (String.Compare(reader.LocalName, "SelectionPenWidth", true) == 0)
                        {
                            _selectionPenWidth = XmlConvert.ToInt32(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read ShowGuides
                        if (String.Compare(reader.LocalName, "ShowGuides", true) == 0)
                        {
                            _ShowGuides = XmlConvert.ToBoolean(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read SnapToGuides
                        if (String.Compare(reader.LocalName, "SnapToGuides", true) == 0)
                        {
                            _SnapToGuides = XmlConvert.ToBoolean(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read SnapToGuidesDist
                        // The element name here is the shortened SnapToGuidesDist, matching
                        // WriteXml.
                        if (String.Compare(reader.LocalName, "SnapToGuidesDist", true) == 0)
                        {
                            _SnapToGuidesDistance = XmlConvert.ToDouble(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read ScalePen
                        if (String.Compare(reader.LocalName, "ScalePen", true) == 0)
                        {
                            _ScalePen = XmlConvert.ToBoolean(reader.ReadString());
                            break;
                        } 
                        #endregion
                        #region read GridInfo
                        if (String.Compare(reader.LocalName, "GridInfo", true) == 0)
                        {
                            // An empty element such as <GridInfo/> has no content to read, so the
                            // current grid settings are kept.
                            if (!reader.IsEmptyElement)
                                _GridInfo.LoadFromXml(reader, "GridInfo");
                            break;
                        } 
                        #endregion
                        #region read MapGrid
                        if (String.Compare(reader.LocalName, "MapGrid", true) == 0)
                        {
                            if (!reader.IsEmptyElement)
                                _MapGrid.LoadFromXml(reader, "MapGrid");
                            break;
                        } 
                        #endregion
                        break;

                    // Reading stops at a closing Preferences element. WriteXml writes its root as
                    // Layer, so for those files the loop instead runs until the end of the
                    // document.
                    case XmlNodeType.EndElement:
                        //Stop at the end of the preferences element.
                        if (String.Compare("Preferences", reader.LocalName, true) == 0)
                            return;
                        break;
                }
            }
            }
        }

        /// <summary>
        /// Writes every setting as an element under a Layer root, with an Identifier header first.
        /// Any element added here needs a matching case in ReadXml.
        /// </summary>
        public void WriteXml(string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Passing false to UTF8Encoding writes UTF-8 without a byte order mark.
            settings.Encoding = new System.Text.UTF8Encoding(false);
            settings.Indent = true;
            settings.IndentChars = new string(' ', 4);
            settings.CloseOutput = true;
            settings.ConformanceLevel = ConformanceLevel.Document;
            // The writer is left open if any of the Save calls below throws before Close is
            // reached.
            XmlWriter writer = XmlWriter.Create(fileName, settings);
            writer.WriteStartDocument();
            writer.WriteStartElement("Layer");

                #region header

                writer.WriteStartElement("Identifier");
                // The header values must match the checks in ReadXml, or the file will be ignored
                // when it is read back.
                writer.WriteAttributeString("FileId", XmlConvert.ToString(8888));
                writer.WriteAttributeString("Version", XmlConvert.ToString(100));
                writer.WriteEndElement();

                #endregion

                _DefPenStyle.SaveToXml(writer, "DefPenStyle");
                _DefBrushStyle.SaveToXml(writer, "DefBrushStyle");
                _DefSymbolStyle.SaveToXml(writer, "DefSymbolStyle");
                _DefFontStyle.SaveToXml(writer, "DefFontStyle");

                writer.WriteElementString("SelectionPenColor", XmlConvert.ToString(_SelectionPenColor.ToArgb()));
                writer.WriteElementString("DefFontHeight", XmlConvert.ToString(_DefFontHeight));
                writer.WriteElementString("SelectionBrushColor", XmlConvert.ToString(_SelectionBrushColor.ToArgb()));
                writer.WriteElementString("DirectionArrowSize", XmlConvert.ToString(_DirectionArrowSize));
                writer.WriteElementString("MaxSavedViews", XmlConvert.ToString(_MaxSavedViews));
                writer.WriteElementString("RoundedBuffers", XmlConvert.ToString(_RoundedBuffers));
                writer.WriteElementString("PointWidth", XmlConvert.ToString(_PointWidth));
                writer.WriteElementString("PointSize", XmlConvert.ToString(_PointSize));
                writer.WriteElementString("ControlPointsWidth", XmlConvert.ToString(_controlPointsWidth));
                writer.WriteElementString("ApertureWidth", XmlConvert.ToString(_apertureWidth));
                writer.WriteElementString("TouchLimit", XmlConvert.ToString(_touchLimit));
                writer.WriteElementString("MinDrawLimit", XmlConvert.ToString(_MinDrawLimit));
                writer.WriteElementString("AerialMinDrawLimit", XmlConvert.ToString(_AerialMinDrawLimit));
                writer.WriteElementString("ShowText", XmlConvert.ToString(_ShowText));
                writer.WriteElementString("SelectPickingInside", XmlConvert.ToString(_SelectPickingInside));
                writer.WriteElementString("SplineSegs", XmlConvert.ToString(_splineSegs));
                writer.WriteElementString("ArcSegs", XmlConvert.ToString(_arcSegs));
                writer.WriteElementString("SegmentCurvePoints", XmlConvert.ToString(_segmentCurvePoints));
                writer.WriteElementString("EllipseSegs", XmlConvert.ToString(_ellipseSegs));
                // The arc style is written by enum name, which ReadXml parses back, so renaming an
                // enum member breaks files that were already saved.
                writer.WriteElementString("ArcStyle", _arcStyle.ToString());
                _polyClipTool.SaveToXml(writer, "PolyClipTool");
                writer.WriteElementString("RubberPenWeight", XmlConvert.ToString(_rubberPenWeight));
                writer.WriteElementString("RubberColor", XmlConvert.ToString(_rubberColor.ToArgb()));
                writer.WriteElementString("RubberFillColor", XmlConvert.ToString(_rubberFillColor.ToArgb()));
                writer.WriteElementString("RubberFillColorRotate", XmlConvert.ToString(_rubberFillColorRotate.ToArgb()));
                writer.WriteElementString("RubberCrossFrameColor", XmlConvert.ToString(_rubberCrossFrameColor.ToArgb()));
                writer.WriteElementString("RubberColorAuxLines", XmlConvert.ToString(_rubberColorAuxLines.ToArgb()));
                writer.WriteElementString("FullViewCursorColor", XmlConvert.ToString(_fullViewCursorColor.ToArgb()));
                writer.WriteElementString("ControlPointsColor", XmlConvert.ToString(_controlPointsPenColor.ToArgb()));
                writer.WriteElementString("ControlPointNodeStartFillColor", XmlConvert.ToString(_controlPointNodeStartFillColor.ToArgb()));
                writer.WriteElementString("ControlPointNodeEndFillColor", XmlConvert.ToString(_controlPointNodeEndFillColor.ToArgb()));
                writer.WriteElementString("ControlPointRotateStartFillColor", XmlConvert.ToString(_controlPointRotateStartFillColor.ToArgb()));
                writer.WriteElementString("ControlPointRotateEndFillColor", XmlConvert.ToString(_controlPointRotateEndFillColor.ToArgb()));
                writer.WriteElementString("ControlPointsDisabledColor", XmlConvert.ToString(_controlPointsDisabledColor.ToArgb()));
                writer.WriteElementString("ControlPointsDisabledFillColor", XmlConvert.ToString(_controlPointsDisabledFillColor.ToArgb()));
                writer.WriteElementString("ControlPointsWithNumber", XmlConvert.ToString(_controlPointsShowNumber));
                writer.WriteElementString("NumDecimals", XmlConvert.ToString(_numDecimals));
                writer.WriteElementString("SymbolMarker", XmlConvert.ToString(_symbolMarker));
                writer.WriteElementString("BlinkLineColor", XmlConvert.ToString(_blinkLineColor.ToArgb()));
                writer.WriteElementString("BlinkLineWeight", XmlConvert.ToString(_blinkLineWeight));
                writer.WriteElementString("BlinkFillColor", XmlConvert.ToString(_blinkFillColor.ToArgb()));
                writer.WriteElementString("SelectionPenWidth", XmlConvert.ToString(_selectionPenWidth));
                writer.WriteElementString("ShowGuides", XmlConvert.ToString(_ShowGuides));
                writer.WriteElementString("SnapToGuides", XmlConvert.ToString(_SnapToGuides));
                writer.WriteElementString("SnapToGuidesDist", XmlConvert.ToString(_SnapToGuidesDistance));
                writer.WriteElementString("ScalePen", XmlConvert.ToString(_ScalePen));

                // GridInfo and MapGrid are written last; ReadXml does not depend on this order.
                _GridInfo.SaveToXml(writer, "GridInfo");
                _MapGrid.SaveToXml(writer, "MapGrid");
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }


        /// <summary>
        /// Updates the app from stream.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void LoadFromStream(BinaryReader reader)
        {
            // The binary layout is positional: every field must be read in exactly the order
            // SaveToStream writes it, so adding, removing or reordering a field here without the
            // same change there shifts every later value.
            int FileId = reader.ReadInt32();
            // A file with a different identifier is ignored without error, and every field keeps
            // its current value.
            if (FileId != 8888)
                return;
            int Version = reader.ReadInt32();
            // Only version 100 is accepted; any other version returns with the current values
            // untouched rather than failing.
            if (Version != 100)
                return;

            // The nested styles read their own blocks from the same stream, so their formats are
            // part of this file's layout.
            _DefPenStyle.LoadFromStream(reader);
            _DefBrushStyle.LoadFromStream(reader);
            _DefSymbolStyle.LoadFromStream(reader);
            _DefFontStyle.LoadFromStream(reader);
            _DefFontHeight = reader.ReadDouble();
            _SelectionPenColor = Globals.ReadColor(reader);
            _SelectionBrushColor = Globals.ReadColor(reader);
            _DirectionArrowSize = reader.ReadDouble();
            _MaxSavedViews = reader.ReadInt32();
            _RoundedBuffers = reader.ReadBoolean();
            _PointWidth = reader.ReadInt32();
            _PointSize = reader.ReadInt32();
            _controlPointsWidth = reader.ReadInt32();
            _apertureWidth = reader.ReadInt32();
            _touchLimit = reader.ReadDouble();
            _MinDrawLimit = reader.ReadInt32();
            _AerialMinDrawLimit = reader.ReadInt32();
            _ShowText = reader.ReadBoolean();
            _SelectPickingInside = reader.ReadBoolean();
            _splineSegs = reader.ReadInt32();
            _arcSegs = reader.ReadInt32();
            _segmentCurvePoints = reader.ReadInt32();
            _ellipseSegs = reader.ReadInt32();
            // The arc style is stored as a single byte, so an ArcStyle value above 255 would not
            // survive a save and load.
            _arcStyle = (ArcStyle)reader.ReadByte();
            _polyClipTool.LoadFromStream(reader);
            _rubberPenWeight = reader.ReadSingle();
            _rubberColor = Globals.ReadColor(reader);
            _rubberFillColor = Globals.ReadColor(reader);
            _rubberFillColorRotate = Globals.ReadColor(reader);
            _rubberCrossFrameColor = Globals.ReadColor(reader);
            _rubberColorAuxLines = Globals.ReadColor(reader);
            _fullViewCursorColor = Globals.ReadColor(reader);
            _controlPointsPenColor = Globals.ReadColor(reader);
            _controlPointNodeStartFillColor = Globals.ReadColor(reader);
            _controlPointNodeEndFillColor = Globals.ReadColor(reader);
            _controlPointRotateStartFillColor = Globals.ReadColor(reader);
            _controlPointRotateEndFillColor = Globals.ReadColor(reader);
            _controlPointsDisabledColor = Globals.ReadColor(reader);
            _controlPointsDisabledFillColor = Globals.ReadColor(reader);
            _controlPointsShowNumber = reader.ReadBoolean();
            _numDecimals = reader.ReadInt32();
            _symbolMarker = reader.ReadInt16();

            // This integer is written as zero and read back only to keep the following fields
            // aligned; its value is never used.
            int margin;
            margin = reader.ReadInt32();

            // The blink colours are stored as four raw bytes in A, R, G, B order rather than
            // through Globals.ReadColor, and SaveToStream writes them in the same order.
            byte ColorA, ColorR, ColorG, ColorB;
            ColorA = reader.ReadByte();
            ColorR = reader.ReadByte();
            ColorG = reader.ReadByte();
            ColorB = reader.ReadByte();
            _blinkLineColor = Color.FromArgb(ColorA, ColorR, ColorG, ColorB);
            _blinkLineWeight = reader.ReadSingle();

            ColorA = reader.ReadByte();
            ColorR = reader.ReadByte();
            ColorG = reader.ReadByte();
            ColorB = reader.ReadByte();
            _blinkFillColor = Color.FromArgb(ColorA, ColorR, ColorG, ColorB);
            // A single unsigned byte is read, so the width is always between 0 and 255 here. A
            // width above 255 saved through the byte cast comes back reduced modulo 256, for
            // example 300 is read as 44.
            _selectionPenWidth = reader.ReadByte(); if (_selectionPenWidth < 0) _selectionPenWidth = -1;
            // Booleans from this point on are stored as one byte each; any nonzero byte reads as
            // true.
            _ShowGuides = reader.ReadByte() != 0;
            _SnapToGuides = reader.ReadByte() != 0;
            _SnapToGuidesDistance = reader.ReadDouble();
            // The grid settings come last but one, so their nested layout must stay stable for
            // ScalePen to be read correctly.
            _GridInfo.LoadFromStream(reader);
            _MapGrid.LoadFromStream(reader);
            // ScalePen is the final field; files that end before it fail here with an
            // end-of-stream exception.
            _ScalePen = reader.ReadByte() != 0;
        }

        /// <summary>
        /// Writes the app to the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void SaveToStream(BinaryWriter writer)
        {
            // The identifier and version written here must match the values checked in
            // LoadFromStream and ReadXml, or saved files will be ignored on load.
            int FileId = 8888;
            writer.Write(FileId);
            int Version = 100;
            writer.Write(Version);

            _DefPenStyle.SaveToStream(writer);
            _DefBrushStyle.SaveToStream(writer);
            _DefSymbolStyle.SaveToStream(writer);
            _DefFontStyle.SaveToStream(writer);
            writer.Write(_DefFontHeight);

            Globals.WriteColor(_SelectionPenColor, writer);
            Globals.WriteColor(_SelectionBrushColor, writer);

            writer.Write(_DirectionArrowSize);
            writer.Write(_MaxSavedViews);
            writer.Write(_RoundedBuffers);
            writer.Write(_PointWidth);
            writer.Write(_PointSize);
            writer.Write(_controlPointsWidth);
            writer.Write(_apertureWidth);
            writer.Write(_touchLimit);
            writer.Write(_MinDrawLimit);
            writer.Write(_AerialMinDrawLimit);
            writer.Write(_ShowText);
            writer.Write(_SelectPickingInside);
            writer.Write(_splineSegs);
            writer.Write(_arcSegs);
            writer.Write(_segmentCurvePoints);
            writer.Write(_ellipseSegs);
            // The cast to byte limits the stored arc style to the first 256 enum values.
            writer.Write((byte)_arcStyle);
            _polyClipTool.SaveToStream(writer);
            writer.Write(_rubberPenWeight);
            Globals.WriteColor(_rubberColor, writer);
            Globals.WriteColor(_rubberFillColor, writer);
            Globals.WriteColor(_rubberFillColorRotate, writer);
            Globals.WriteColor(_rubberCrossFrameColor, writer);
            Globals.WriteColor(_rubberColorAuxLines, writer);
            Globals.WriteColor(_fullViewCursorColor, writer);

            Globals.WriteColor(_controlPointsPenColor, writer);
            Globals.WriteColor(_controlPointNodeStartFillColor, writer);
            Globals.WriteColor(_controlPointNodeEndFillColor, writer);
            Globals.WriteColor(_controlPointRotateStartFillColor, writer);
            Globals.WriteColor(_controlPointRotateEndFillColor, writer);
            Globals.WriteColor(_controlPointsDisabledColor, writer);
            Globals.WriteColor(_controlPointsDisabledFillColor, writer);
            writer.Write(_controlPointsShowNumber);
            writer.Write(_numDecimals);
            writer.Write(_symbolMarker);
            // A zero placeholder integer that keeps the layout LoadFromStream expects before the
            // blink colours.
            int margin = 0;
            writer.Write(margin);
            writer.Write(_blinkLineColor.A);
            writer.Write(_blinkLineColor.R);
            writer.Write(_blinkLineColor.G);
            writer.Write(_blinkLineColor.B);
            writer.Write(_blinkLineWeight);
            writer.Write(_blinkFillColor.A);
            writer.Write(_blinkFillColor.R);
            writer.Write(_blinkFillColor.G);
            writer.Write(_blinkFillColor.B);
            // Widths outside 0 to 255 are truncated by this cast; for example 256 is stored as 0.
            writer.Write((byte)_selectionPenWidth);
            // Booleans are written as explicit bytes, which LoadFromStream reads back with
            // ReadByte.
            writer.Write(_ShowGuides ? (byte)1 : (byte)0);
            writer.Write(_SnapToGuides ? (byte)1 : (byte)0);
            writer.Write(_SnapToGuidesDistance);
            _GridInfo.SaveToStream(writer);
            _MapGrid.SaveToStream(writer);
            // This must stay the last field written, since LoadFromStream reads it last.
            writer.Write(_ScalePen ? (byte)1 : (byte)0);
        }

		/// <summary>
		/// Saves the app to the specified file.
		/// </summary>
		/// <param name="FileName">Name of the file.</param>
		public void SaveToFile ( string FileName )
		{
			// FileMode.Create overwrites an existing file.
			Stream stream = new FileStream ( FileName, FileMode.Create, FileAccess.ReadWrite );
			BinaryWriter writer = new BinaryWriter ( stream );
			try
			{
				SaveToStream ( writer );
			}
			finally
			{
				stream.Close();
				writer.Close();
			}
		}

		/// <summary>
		/// Sets the defaults.
		/// </summary>
        public void SetDefaults()
        {
            // These defaults go through the properties, so they set values on the existing style
            // objects rather than replacing them.
            DefPenStyle.Style = LineStyle.Solid;
            DefPenStyle.Color = Color.Black;
            DefPenStyle.DashStyle = DashStyle.Solid;
            DefSymbolStyle.Index = 0;
            DefSymbolStyle.Size = SizeF.Empty;
            DefFontStyle.Name = "Arial";
            // A negative font height is used as the default here. Font heights are not reduced
            // with Math.Abs anywhere in this class.
            DefFontHeight = -9;
            DefFontStyle.Color = Color.Black;

            ShowText = true;
            ControlPointsWidth = 12;
            ApertureWidth = 12;
            MinDrawLimit = 5;
            AerialMinDrawLimit = 5;
            SplineSegs = 100;
            EllipseSegs = 50;
            ArcSegs = 20;
            SegmentCurvePoints = 50;
            MaxSavedViews = 10;
            SelectPickingInside = true;
        }

		#region Events
		public event GeneralErrorEventHandler GeneralError;

		/// <summary>
		/// Called when [general error].
		/// </summary>
		/// <param name="ex">The ex.</param>
		/// <param name="fatal">if set to <c>true</c> [fatal].</param>
		public void OnGeneralError(Exception ex, bool fatal)
		{
			// With no handler attached, the error is thrown again to the caller whether or not it
			// is marked fatal.
			if (GeneralError != null)
			{
				GeneralErrorEventArgs args = new GeneralErrorEventArgs(ex, fatal);
				GeneralError(this, args);
			}
			else
			{
				// Using throw ex resets the stack trace of an exception that was thrown before
				// reaching this point.
				throw ex;
			}
		}

		/// <summary>
		/// Reports an error as fatal.
		/// </summary>
		public void OnGeneralError(Exception ex)
		{
			OnGeneralError(ex, true);
		}

		/// <summary>
		/// Called when [general error].
		/// </summary>
		/// <param name="errorMessage">The error message.</param>
		/// <param name="fatal">if set to <c>true</c> [fatal].</param>
		public void OnGeneralError(string errorMessage, bool fatal)
		{
			// The message is wrapped in a plain Exception, so with no handler attached the caller
			// receives it as a thrown Exception.
			Exception ex = new Exception(errorMessage);
			OnGeneralError(ex, fatal);
		} 
		#endregion

        #endregion
    } 
    #endregion
}
