/*
 * Holds the editor's drawing and behaviour settings for a video timeline: media and template
 * folders, fill and outline styles for each kind of timeline item, control-point and rubber-band
 * colours, selection look, and numeric limits for picking and curve drawing. The constructor runs
 * SetDefaults, which mutates the shared default pen and font objects in place and builds a fresh
 * brush and pen style pair for every item kind. Getters hand out those live style objects, so
 * callers restyle items by editing them directly. Pens and brushes are built on demand from the
 * stored colours, and two events let a host intercept errors or supply its own rubber pen.
 */
using System;
using System.Web;
using System.Drawing;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.Engine
{
    public class Preferences
    {
        /// <summary>
        /// Folder paths start as empty strings, not null; the setters below store whatever they are
        /// given, null included, without checking it.
        /// </summary>
        string _MediaPath = string.Empty;
        string _TemplatesPath = string.Empty;
        string _HtmlTemplatesPath = string.Empty;
        string _VideosPath = string.Empty;


        /// <summary>
        /// Each style reference stays null until SetDefaults runs, which the constructor
        /// guarantees; only SetDefaults assigns them, and only getters expose them.
        /// </summary>
        Lorbefen.BrimeNia.Core.BrushStyle _DrawEventBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _DrawEventBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _DrawEventDisabledBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _DrawEventDisabledBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _ImageBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _ImageBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _VideoBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _VideoBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _TextBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _TextBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _MultilineTextBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _MultilineTextBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _AnimatorBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _AnimatorBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.PenStyle _TracksFileBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _TracksFileBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _AudioBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _AudioBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _Text2SpeechBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _Text2SpeechBackgroundPenStyle;
        Lorbefen.BrimeNia.Core.BrushStyle _SubtitlesBackgroundBrushStyle;
        Lorbefen.BrimeNia.Core.PenStyle _SubtitlesBackgroundPenStyle;
        /// <summary>
        /// These fields get their values from SetDefaults or their setters rather than from
        /// initializers; _GNumPoint is not touched by SetDefaults, so it stays 0 until a caller
        /// sets GNumPoint.
        /// </summary>
        bool _SelectPickingInside;
        int _SegmentCurvePoints;
        int _MinDrawLimit;
        int _ControlPointsWidth;
        int _GNumPoint;

        // error
        public event GeneralErrorEventHandler GeneralError;
        /// <summary>
        /// Raises GeneralError with the exception and the fatal flag. With no subscriber the
        /// exception is thrown straight to the caller, so an error is never silently lost, and the
        /// fatal flag then goes nowhere. With subscribers the method returns normally and the
        /// handlers decide what happens next.
        /// </summary>
        public void OnGeneralError(Exception ex, bool fatal) 
        {
            if (GeneralError != null)
            {
                GeneralErrorEventArgs e = new GeneralErrorEventArgs(ex, fatal);
                GeneralError(this, e);
            }
            else throw ex;
        }
        /// <summary>
        /// Wraps a bare message in a plain Exception with no inner exception and sends it down the
        /// same path, so an unhandled message surfaces as a thrown Exception carrying that text.
        /// </summary>
        public void OnGeneralError(string errorMessage, bool fatal)
        {
            Exception ex = new Exception(errorMessage);
            OnGeneralError(ex, fatal);
        }
        /// <summary>
        /// Field initializers run before this body, so _Default and its pen, brush and font objects
        /// already exist when SetDefaults writes into them.
        /// </summary>
        public Preferences()
        {
            SetDefaults();
        }
        /// <summary>
        /// Groups the baseline pen, brush and font. The three style objects are created once per
        /// instance and exposed read-only, so callers change their properties instead of swapping
        /// the objects.
        /// </summary>
        public class DefaultStyles
        {
            PenStyle _PenStyle = new PenStyle();
            public PenStyle PenStyle { get { return _PenStyle; } }
           
            BrushStyle _BrushStyle = new BrushStyle();
            public BrushStyle BrushStyle { get { return _BrushStyle; } }

            Lorbefen.BrimeNia.Core.FontStyle _FontStyle = new Lorbefen.BrimeNia.Core.FontStyle();
            public Lorbefen.BrimeNia.Core.FontStyle FontStyle { get { return _FontStyle; } }
            
            /// <summary>
            /// Starts at 0.0 and becomes -9 once SetDefaults runs; the value is stored as given,
            /// sign included.
            /// </summary>
            double _FontHeight = 0.0;
            public double FontHeight { get { return _FontHeight; } set { _FontHeight = value; } }
        }
        // Default styles
        DefaultStyles _Default = new DefaultStyles();
        /// <summary>
        /// Always the same DefaultStyles instance for the life of this object; SetDefaults edits it
        /// rather than replacing it, so a reference taken earlier still sees reset values.
        /// </summary>
        public DefaultStyles Default { get { return _Default; } }
       
        // Rubber settings
        double _TouchLimit = 0.0001;
        /// <summary>
        /// Initialized to 0.0001 and not reset by SetDefaults, so a changed value survives a later
        /// SetDefaults call; no bounds are checked.
        /// </summary>
        public double TouchLimit
        {
          set{_TouchLimit = value;}
          get { return _TouchLimit; }
        }


        /// <summary>
        /// Set to 8 both here and in SetDefaults, so calling SetDefaults restores 8 after any
        /// change.
        /// </summary>
        int _ApertureWidth = 8;
        public int ApertureWidth
        {
            get { return _ApertureWidth; }
            set { _ApertureWidth = value; }
        }

        /// <summary>
        /// These colours and flags are set only by their initializers; SetDefaults does not restore
        /// them, so values changed through the setters persist across a SetDefaults call.
        /// </summary>
        Color _ControlPointsPenColor = Color.FromArgb(0, 163, 255);
        Color _ControlPointNodeStartFillColor = Color.FromArgb(142, 215, 255);
        Color _ControlPointNodeEndFillColor = Color.FromArgb(0, 163, 255);
        Color _ControlPointRotateStartFillColor = Color.FromArgb(210, 255, 173);
        Color _ControlPointRotateEndFillColor = Color.FromArgb(132, 224, 54);
        int _NumDecimals = 3;
        bool _CentroidAsCG = true;
        bool _ScalePen = false;
        float _RubberPenWeight = 0.0f;
        Color _RubberColor = Color.FromArgb(0, 163, 255);
        /// <summary>
        /// Alpha 128 makes the rubber fill about half transparent, so shapes under a rubber-band
        /// outline stay visible.
        /// </summary>
        Color _RubberFillColor = Color.FromArgb(128, 227, 239, 255);
        Color _RubberFillColorRotate = Color.Lavender;
        Color _RubberCrossFrameColor = Color.Green;
        Color _RubberColorAuxLines = Color.Gray;
        /// <summary>
        /// Selection fill and outline both use alpha 128, so a selected item stays visible through
        /// its highlight.
        /// </summary>
        Color _SelectionBrushColor = Color.FromArgb(128, 255, 255, 204);
        int _SelectionPenWidth = 2;
        Color _SelectionPenColor = Color.FromArgb(128, 153, 204, 0);
        Color _ControlPointsDisabledColor = Color.FromKnownColor(KnownColor.InactiveBorder);
        Color _ControlPointsDisabledFillColor = Color.FromKnownColor(KnownColor.InactiveCaption);
        bool _ControlPointsShowNumber = true;
        int _MaxSavedViews = 10;

        /// <summary>
        /// Restores the default pen and font, the picking and drawing limits, and every item
        /// background style. Calling it again rebuilds all item style objects, so references
        /// obtained earlier from the style getters keep pointing at the old objects and stop
        /// affecting what this instance hands out.
        /// </summary>
        public void SetDefaults()
        {
            // Writes into the existing Default objects rather than replacing them, so anyone
            // holding Default.PenStyle or Default.FontStyle sees these values.
            Default.PenStyle.Style = LineStyle.PS_SOLID;
            Default.PenStyle.Color = Color.Black;
            Default.PenStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            Default.FontStyle.Name = "Arial";
            Default.FontHeight = -9;
            Default.FontStyle.BrushStyle.Color = Color.Black;

            // Initial limits: e.g. SegmentCurvePoints 50 and MinDrawLimit 5. No range checks are
            // applied here or in the setters.
            ControlPointsWidth = 8;
            ApertureWidth = 8;
            MinDrawLimit = 5;
            SegmentCurvePoints = 50;
            MaxSavedViews = 10;
            SelectPickingInside = true;
              
           
            // Enabled draw events: a solid-style brush whose Color runs to ToColor along a
            // vertical linear gradient, with a pen of thickness 0. Every item kind below repeats
            // this same six-step brush and four-step pen pattern with its own colours.
            _DrawEventBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _DrawEventBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _DrawEventBackgroundBrushStyle.Color = Color.FromArgb(92, 114, 180);
            _DrawEventBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _DrawEventBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _DrawEventBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(65, 86, 152);
            _DrawEventBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _DrawEventBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _DrawEventBackgroundPenStyle.Color = Color.FromArgb(44, 65, 130);
            _DrawEventBackgroundPenStyle.Thickness = 0.0f;
			// The disabled variant uses greys in place of the blues above, so a disabled event is
			// told apart by colour alone.
			_DrawEventDisabledBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
			_DrawEventDisabledBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
			_DrawEventDisabledBackgroundBrushStyle.Color = Color.FromArgb(241, 242, 244);
			_DrawEventDisabledBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
			_DrawEventDisabledBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
			_DrawEventDisabledBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(217, 218, 224);
			_DrawEventDisabledBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
			_DrawEventDisabledBackgroundPenStyle.Style = LineStyle.PS_SOLID;
			_DrawEventDisabledBackgroundPenStyle.Color = Color.FromArgb(157, 160, 170);
			_DrawEventDisabledBackgroundPenStyle.Thickness = 0.0f;
            // Image, video, text, multiline text, animator, audio, tracks file, text-to-speech and
            // subtitle items each get a new brush and pen here; a new item kind needs a field, a
            // block here and a getter.
            _ImageBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _ImageBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _ImageBackgroundBrushStyle.Color = Color.FromArgb(246, 230, 180);
            _ImageBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _ImageBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _ImageBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(239, 153, 29);
            _ImageBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _ImageBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _ImageBackgroundPenStyle.Color = Color.FromArgb(210, 125, 0);
            _ImageBackgroundPenStyle.Thickness = 0.0f;
            _VideoBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _VideoBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _VideoBackgroundBrushStyle.Color = Color.FromArgb(145, 227, 253);
            _VideoBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _VideoBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _VideoBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(5, 171, 224);
            _VideoBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _VideoBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _VideoBackgroundPenStyle.Color = Color.FromArgb(1, 149, 197);
            _VideoBackgroundPenStyle.Thickness = 0.0f;
            _TextBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _TextBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _TextBackgroundBrushStyle.Color = Color.FromArgb(246, 255, 230);
            _TextBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _TextBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _TextBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(184, 224, 52);
            _TextBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _TextBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _TextBackgroundPenStyle.Color = Color.FromArgb(159, 193, 32);
            _TextBackgroundPenStyle.Thickness = 0.0f;
            _MultilineTextBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _MultilineTextBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _MultilineTextBackgroundBrushStyle.Color = Color.FromArgb(255, 255, 255);
            _MultilineTextBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _MultilineTextBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _MultilineTextBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(237, 237, 237);
            _MultilineTextBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _MultilineTextBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _MultilineTextBackgroundPenStyle.Color = Color.FromArgb(207, 207, 207);
            _MultilineTextBackgroundPenStyle.Thickness = 0.0f;
            _AnimatorBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _AnimatorBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _AnimatorBackgroundBrushStyle.Color = Color.FromArgb(197,218,247);
            _AnimatorBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _AnimatorBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _AnimatorBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(172,200,240);
            _AnimatorBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _AnimatorBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _AnimatorBackgroundPenStyle.Color = Color.FromArgb(132,166,218);
            _AnimatorBackgroundPenStyle.Thickness = 0.0f;
            _AudioBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _AudioBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _AudioBackgroundBrushStyle.Color = Color.FromArgb(254, 187, 187);
            _AudioBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _AudioBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _AudioBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(255, 91, 92);
            // The tracks-file pen is built before its brush, and audio's pen comes after it; the
            // blocks are independent, so their order does not matter.
            _TracksFileBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _TracksFileBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _TracksFileBackgroundPenStyle.Color = Color.FromArgb(18, 54, 130);
            _TracksFileBackgroundPenStyle.Thickness = 0.0f;
            _TracksFileBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _TracksFileBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _TracksFileBackgroundBrushStyle.Color = Color.FromArgb(44, 82, 157);
            _TracksFileBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _TracksFileBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _TracksFileBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(36, 68, 135);
            _AudioBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _AudioBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _AudioBackgroundPenStyle.Color = Color.FromArgb(211, 26, 28);
            _AudioBackgroundPenStyle.Thickness = 0.0f;
            _Text2SpeechBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _Text2SpeechBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _Text2SpeechBackgroundBrushStyle.Color = Color.FromArgb(244, 151, 118);
            _Text2SpeechBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _Text2SpeechBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _Text2SpeechBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(238, 98, 50);
            _Text2SpeechBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _Text2SpeechBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _Text2SpeechBackgroundPenStyle.Color = Color.FromArgb(201, 51, 0);
            _Text2SpeechBackgroundPenStyle.Thickness = 0.0f;
            _SubtitlesBackgroundBrushStyle = new Lorbefen.BrimeNia.Core.BrushStyle();
            _SubtitlesBackgroundBrushStyle.Style = FillStyle.FS_SOLID;
            _SubtitlesBackgroundBrushStyle.Color = Color.FromArgb(254, 255, 255);
            _SubtitlesBackgroundBrushStyle.GradientParameters.GradientStyle = GradientStyle.GS_LINEAR;
            _SubtitlesBackgroundBrushStyle.GradientParameters.LinearGradientDirection = LinearGradientDirection.LGD_VERTICAL;
            _SubtitlesBackgroundBrushStyle.GradientParameters.ToColor = Color.FromArgb(210, 235, 249);
            _SubtitlesBackgroundPenStyle = new Lorbefen.BrimeNia.Core.PenStyle();
            _SubtitlesBackgroundPenStyle.Style = LineStyle.PS_SOLID;
            _SubtitlesBackgroundPenStyle.Color = Color.FromArgb(166, 208, 231);
            _SubtitlesBackgroundPenStyle.Thickness = 0.0f;
        }
        /// <summary>
        /// Lets a host supply the pen used for rubber-band drawing instead of the one built from
        /// RubberColor and RubberPenWeight.
        /// </summary>
        public event CreateRubberPenEventHandler CreateCustomRubberPen;
        /// <summary>
        /// Passes one shared args object to every subscriber in order, so with several handlers the
        /// RubberPen left by the last one wins. With no subscriber the ref argument is left
        /// unchanged.
        /// </summary>
        public void OnCreateRubberPen(ref Pen pen)
        {
            if (CreateCustomRubberPen != null)
            {
                CreateRubberPenEventArgs ea = new CreateRubberPenEventArgs();
                CreateCustomRubberPen(this, ea);
                // Overwrites the caller's pen with whatever the handlers left, which may be null;
                // CreateRubberPen treats null as a request for its default pen.
                pen = ea.RubberPen;
            }
        }
        /// <summary>
        /// Stored and returned as is; nothing in this class checks that the folder exists or
        /// normalises the path.
        /// </summary>
        public string MediaPath
        {
            get { return _MediaPath; }
            set { _MediaPath = value; }
        }
        public string TemplatesPath
        {
            get { return _TemplatesPath; }
            set { _TemplatesPath = value; }
        }
		public string HtmlTemplatesPath
		{
			get { return _HtmlTemplatesPath; }
			set { _HtmlTemplatesPath = value; }
		}
		public string VideosPath
		{
			get { return _VideosPath; }
			set { _VideosPath = value; }
		}

        /// <summary>
        /// Each style getter returns the live object, not a copy, so edits made through it change
        /// how every later caller of that getter draws, until the next SetDefaults replaces it.
        /// </summary>
        public BrushStyle DrawEventBackgroundBrushStyle
        {
            get { return _DrawEventBackgroundBrushStyle; }
        }
        public PenStyle DrawEventBackgroundPenStyle
        {
            get { return _DrawEventBackgroundPenStyle; }
        }
		public BrushStyle DrawEventDisabledBackgroundBrushStyle
		{
			get { return _DrawEventDisabledBackgroundBrushStyle; }
		}
		public PenStyle DrawEventDisabledBackgroundPenStyle
		{
			get { return _DrawEventDisabledBackgroundPenStyle; }
		}
		public BrushStyle ImageBackgroundBrushStyle
        {
            get { return _ImageBackgroundBrushStyle; }
        }
        public PenStyle ImageBackgroundPenStyle
        {
            get { return _ImageBackgroundPenStyle; }
        }
        public BrushStyle VideoBackgroundBrushStyle
        {
            get { return _VideoBackgroundBrushStyle; }
        }
        public PenStyle VideoBackgroundPenStyle
        {
            get { return _VideoBackgroundPenStyle; }
        }
        public BrushStyle TextBackgroundBrushStyle
        {
            get { return _TextBackgroundBrushStyle; }
        }
        public PenStyle TextBackgroundPenStyle
        {
            get { return _TextBackgroundPenStyle; }
        }
        public BrushStyle MultilineTextBackgroundBrushStyle
        {
            get { return _MultilineTextBackgroundBrushStyle; }
        }
        public PenStyle MultilineTextBackgroundPenStyle
        {
            get { return _MultilineTextBackgroundPenStyle; }
        }
        public BrushStyle AnimatorBackgroundBrushStyle
        {
            get { return _AnimatorBackgroundBrushStyle; }
        }
        public PenStyle AnimatorBackgroundPenStyle
        {
            get { return _AnimatorBackgroundPenStyle; }
        }
       
       
        public Lorbefen.BrimeNia.Core.PenStyle TracksFileBackgroundPenStyle
        {
            get { return _TracksFileBackgroundPenStyle; }
        }
        public Lorbefen.BrimeNia.Core.BrushStyle TracksFileBackgroundBrushStyle
        {
            get { return _TracksFileBackgroundBrushStyle; }
        }
        public Lorbefen.BrimeNia.Core.BrushStyle AudioBackgroundBrushStyle
        {
            get { return _AudioBackgroundBrushStyle; }
        }
        public Lorbefen.BrimeNia.Core.PenStyle AudioBackgroundPenStyle
        {
            get { return _AudioBackgroundPenStyle; }
        }
        public Lorbefen.BrimeNia.Core.BrushStyle Text2SpeechBackgroundBrushStyle
        {
            get { return _Text2SpeechBackgroundBrushStyle; }
        }
        public Lorbefen.BrimeNia.Core.PenStyle Text2SpeechBackgroundPenStyle
        {
            get { return _Text2SpeechBackgroundPenStyle; }
        }
        public Lorbefen.BrimeNia.Core.BrushStyle SubtitlesBackgroundBrushStyle
        {
            get { return _SubtitlesBackgroundBrushStyle; }
        }
        public Lorbefen.BrimeNia.Core.PenStyle SubtitlesBackgroundPenStyle
        {
            get { return _SubtitlesBackgroundPenStyle; }
        }

        public bool SelectPickingInside
        {
            get { return _SelectPickingInside; }
            set { _SelectPickingInside = value; }
        }
        /// <summary>
        /// Read and written with no validation, so zero or negative counts are stored as given.
        /// </summary>
        public int SegmentCurvePoints
        {
            get { return _SegmentCurvePoints; }
            set { _SegmentCurvePoints = value; }
        }
        public int MinDrawLimit
        {
            get { return _MinDrawLimit; }
            set { _MinDrawLimit = value; }
        }
        public int ControlPointsWidth
        {
            get { return _ControlPointsWidth; }
            set { _ControlPointsWidth = value; }
        }
        public Color ControlPointsPenColor
        {
            get { return _ControlPointsPenColor; }
            set { _ControlPointsPenColor = value; }
        }
        public Color ControlPointNodeStartFillColor
        {
            get { return _ControlPointNodeStartFillColor; }
            set { _ControlPointNodeStartFillColor = value; }
        }
        public Color ControlPointNodeEndFillColor
        {
            get { return _ControlPointNodeEndFillColor; }
            set { _ControlPointNodeEndFillColor = value; }
        }
        public Color ControlPointRotateStartFillColor
        {
            get { return _ControlPointRotateStartFillColor; }
            set { _ControlPointRotateStartFillColor = value; }
        }
        public Color ControlPointRotateEndFillColor
        {
            get { return _ControlPointRotateEndFillColor; }
            set { _ControlPointRotateEndFillColor = value; }
        }
        // decimal format for any float number
        public int NumDecimals
        {
            get { return _NumDecimals; }
            set { _NumDecimals = value; }
        }
        public bool CentroidAsCG
        {
            get { return _CentroidAsCG; }
            set { _CentroidAsCG = value; }
        }
        /// <summary>
        /// Has no initializer and no SetDefaults entry, so it reads 0 until set.
        /// </summary>
        public int GNumPoint
        {
            get { return _GNumPoint; }
            set { _GNumPoint = value; }
        }
       
        // Rubber settings
        public bool ScalePen
        {
            get { return _ScalePen; }
            set { _ScalePen = value; }
        }
        public float RubberPenWeight
        {
            // The default weight is 0.0f, and that weight is what CreateRubberPen uses when no
            // handler supplies a pen.
            get { return _RubberPenWeight; }
            set { _RubberPenWeight = value; }
        }
        public Color RubberColor
        {
            get { return _RubberColor; }
            set { _RubberColor = value; }
        }
        public Color RubberFillColor
        {
            get { return _RubberFillColor; }
            set { _RubberFillColor = value; }
        }
        public Color RubberFillColorRotate
        {
            get { return _RubberFillColorRotate; }
            set { _RubberFillColorRotate = value; }
        }
        public Color RubberCrossFrameColor
        {
            get { return _RubberCrossFrameColor; }
            set { _RubberCrossFrameColor = value; }
        }
       
        public Color RubberColorAuxLines
        {
            get { return _RubberColorAuxLines; }
            set { _RubberColorAuxLines = value; }
        }

        // Rubber Pen
        public Pen CreateRubberPen()
        {
            // Starts as null so that OnCreateRubberPen leaves it null when no handler is attached
            // or the handler sets no pen.
            Pen pen = null;
            OnCreateRubberPen(ref pen);
            // Falls back to a pen built from RubberColor and RubberPenWeight; either way the
            // caller owns the returned pen and should dispose it.
            return (pen!=null) ? pen: new Pen(_RubberColor, _RubberPenWeight);
        }
        public Brush CreateRubberBrush()
        {
            // Builds a new SolidBrush from the half-transparent rubber fill on each call; the
            // caller owns it and should dispose it. RubberFillColorRotate is stored here but is
            // not used by this method.
            return new SolidBrush(_RubberFillColor);
        }
        // Selection settings
        public Brush CreateSelectionBrush()
        {
            // A new brush each call, built from a colour with no public setter, so the selection
            // fill can only be changed inside this class.
            return new SolidBrush(_SelectionBrushColor);
        }
        public int SelectionPenWidth
        {
            get { return _SelectionPenWidth; }
            set { _SelectionPenWidth = value; }
        }
        public Pen CreateSelectionPen()
        {
            // The int width converts to the pen's float width, e.g. the default 2 becomes 2.0f; a
            // new pen is returned each call and is the caller's to dispose.
            return new Pen(_SelectionPenColor, _SelectionPenWidth);
        }
        public Color ControlPointsDisabledColor
        {
            // Both disabled colours come from KnownColor entries rather than fixed ARGB values,
            // unlike the other control-point colours.
            get { return _ControlPointsDisabledColor; }
            set { _ControlPointsDisabledColor = value; }
        }
        public Color ControlPointsDisabledFillColor
        {
            get { return _ControlPointsDisabledFillColor; }
            set { _ControlPointsDisabledFillColor = value; }
        }
        public bool ControlPointsShowNumber
        {
            get { return _ControlPointsShowNumber; }
            set { _ControlPointsShowNumber = value; }
        }
        // Video Player Saved Views
        public int MaxSavedViews
        {
            // Starts at 10 and is reset to 10 by SetDefaults; any int is accepted, including zero
            // or negative.
            get { return _MaxSavedViews; }
            set { _MaxSavedViews = value; }
        }
    }
}
