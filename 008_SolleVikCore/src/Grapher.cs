/*
 * Maps between world coordinates and device pixels for one viewport, and converts sizes between
 * pixels, points, inches, millimetres and world units using screen or printer DPI. It keeps two
 * independent transforms: CurrentParams, with OriginalParams as the fitted base for plain
 * plotting, and TileParams for tile maps, where a projection turns tile-space pixels into latitude
 * and longitude at _TileZoom. Window and SetWindow derive scales from the viewport's pixel count,
 * so SetViewPort must run first. Zoom, SetViewTo and ReCentre change CurrentParams and save the
 * previous view on a bounded stack that Pop restores. The shared _InUpdate flag both stops
 * reentrant Change/TileChange events and stops history pushes, so a compound step records one
 * entry and raises one event.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using SolleVik.Core.GMap;
using SolleVik.Core.GMap.Projections;


namespace SolleVik.Core
{
	public class Grapher
	{
		/// <summary>
		/// Device rectangle in pixels; the SetViewPort overloads store the top edge in Emax.Y and
		/// the bottom in Emin.Y, so for screen input Emin.Y is the larger value.
		/// </summary>
		private RectReal _ViewportArea;
		private bool     _PreserveAspectRatio = false;
		private bool     _IsPrinter;
		/// <summary>
		/// Earlier CurrentParams values, newest on top; Push keeps its size at
		/// Globals.Preferences.MaxSavedViews.
		/// </summary>
		private Stack<TransformParams> _ViewHistory;
		private bool     _UseHistory = true;
		public  TransformParams OriginalParams;
		public  TransformParams CurrentParams;
		private float    _DpiX;
		private float    _DpiY;
		private float    _PrinterDpiX;
		private float    _PrinterDpiY;
		/// <summary>
		/// While true, OnChange and OnTileChange return at once, and Zoom, SetViewTo and ReCentre
		/// skip Push.
		/// </summary>
		private bool     _InUpdate;
		public event EventHandler Change;


		#region GMap stuff
		/// <summary>
		/// Transform for tile maps, written by TileWindow and TileSetViewTo and read by the Tile*
		/// conversions; unlike CurrentParams its Y axis is not flipped against pixel rows.
		/// </summary>
		public TransformParams TileParams;
		private int _TileZoom;
		private BaseProjection _Projection;
		private MapType _MapType = MapType.Default;
		public event EventHandler TileChange;
		#endregion
		
		
		/// <summary>
		/// Sets _InUpdate around the handlers, so a handler that zooms or recentres neither pushes
		/// history nor raises Change again; the finally block clears the flag even if a handler
		/// throws.
		/// </summary>
		public void OnChange()
		{
			if(_InUpdate)
				return;
			_InUpdate = true;
			try
			{
				if(Change != null)
					Change(this,EventArgs.Empty);
			}
			finally
			{
				_InUpdate = false;
			}
		}
		public RectReal ViewportArea
		{
			get
			{
				return _ViewportArea;
			}
			set
			{
				_ViewportArea = value;
			}
		}
		public bool PreserveAspectRatio
		{
			get
			{
				return _PreserveAspectRatio;
			}
			set
			{
				_PreserveAspectRatio = value;
			}
		}
		public bool IsPrinter
		{
			get
			{
				return _IsPrinter;
			}
			set
			{
				_IsPrinter = value;
			}
		}
		public bool UseHistory
		{
			get
			{
				return _UseHistory;
			}
			set
			{
				_UseHistory = value;
				// Any assignment empties the history, even one that sets the same value.
				_ViewHistory.Clear();
			}
		}
		public Stack<TransformParams> ViewHistory
		{
			get
			{
				return _ViewHistory;
			}
			set
			{
				_ViewHistory = value;
			}
		}
		public bool InUpdate
		{
			get
			{
				return _InUpdate;
			}
			set
			{
				_InUpdate = value;
			}
		}
		public float ScreenDpiX
		{
			get
			{
				return _DpiX;
			}
			set
			{
				_DpiX = value;
			}
		}
		public float ScreenDpiY
		{
			get
			{
				return _DpiY;
			}
			set
			{
				_DpiY = value;
			}
		}
		public float PrinterDpiX
		{
			get
			{
				return _PrinterDpiX;
			}
			set
			{
				_PrinterDpiX = value;
			}
		}
		public float PrinterDpiY
		{
			get
			{
				return _PrinterDpiY;
			}
			set
			{
				_PrinterDpiY = value;
			}
		}

		/// <summary>
		/// Copies only the printer flag and DPI values; transforms, viewport and map state stay at
		/// their defaults, and CopyFrom copies those.
		/// </summary>
		public Grapher(Grapher grapher) : this(
			grapher.IsPrinter,
			grapher.ScreenDpiX,
			grapher.ScreenDpiY,
			grapher.PrinterDpiX,
			grapher.PrinterDpiY)
		{
		}
		/// <summary>
		/// Screen mode with a printer resolution of 600 by 600.
		/// </summary>
		public Grapher(float scrDpiX,float scrDpiY) : this(false,scrDpiX,scrDpiY,600,600)
		{
		}
		public Grapher(bool isPrinter,float dpiX,float dpiY,
			float prnDpiX,float prnDpiY)
		{
			_IsPrinter = isPrinter;
			_DpiX = dpiX;
			_DpiY = dpiY;
			_PrinterDpiX = prnDpiX;
			_PrinterDpiY = prnDpiY;
			_ViewHistory = new Stack<TransformParams>();
		}
		/// <summary>
		/// Printer to screen vertical resolution, e.g. 600 / 96 = 6.25.
		/// </summary>
		public float PrinterRatio
		{
			get
			{
				return _PrinterDpiY/_DpiY;
			}
		}
		/// <summary>
		/// Resolution in use: the printer value when IsPrinter is set, otherwise the screen value.
		/// </summary>
		public float DpiX
		{
			get
			{
				return _IsPrinter ? _PrinterDpiX : _DpiX;
			}
		}
		public float DpiY
		{
			get
			{
				return _IsPrinter ? _PrinterDpiY : _DpiY;
			}
		}
		public RectReal VisualWindow
		{
			get
			{
				return CurrentParams.VisualWindow;
			}
			set
			{
				CurrentParams.VisualWindow = value;
			}
		}
		/// <summary>
		/// Copies transforms, viewport and printer flag but not DPI values or tile state; history
		/// is emptied so Pop cannot return to views from before the copy.
		/// </summary>
		public void CopyFrom(Grapher source)
		{
			CurrentParams      = source.CurrentParams;
			OriginalParams     = source.OriginalParams;
			_ViewportArea      = source._ViewportArea;
			_IsPrinter         = source._IsPrinter;
			_InUpdate          = false;
			_ViewHistory.Clear();
		}
		/// <summary>
		/// At the limit the top entry, which is the most recent saved view, is discarded before the
		/// new one goes on. The Count &gt; 0 test means that with a limit of zero or less an empty
		/// stack still receives one entry.
		/// </summary>
		public void Push()
		{
			if(!_UseHistory)
				return;
			
			if(_ViewHistory.Count > 0 && _ViewHistory.Count >= Globals.Preferences.MaxSavedViews)
				_ViewHistory.Pop();
			_ViewHistory.Push(CurrentParams);
		}
		/// <summary>
		/// SetViewTo runs under _InUpdate, so it pushes nothing and its own OnChange returns
		/// silently; if the restored window is already normalized it equals
		/// CurrentParams.VisualWindow and no recalculation happens. The final OnChange raises the
		/// single event.
		/// </summary>
		public void Pop()
		{
			if(!_UseHistory || _ViewHistory.Count == 0)
				return;
			CurrentParams = _ViewHistory.Pop();
			_InUpdate = true;
			SetViewTo(CurrentParams.VisualWindow);
			_InUpdate = false;
			OnChange();
		}
		public bool CanPop()
		{
			return _UseHistory && _ViewHistory.Count > 0;
		}
		/// <summary>
		/// Zooms about the current centre.
		/// </summary>
		public void Zoom(double factor)
		{
			Zoom(factor,CurrentParams.MidPoint);
		}
		/// <summary>
		/// factor &gt; 1 narrows the visible extent (zooms in) and factor &lt; 1 widens it. Zero
		/// or negative factors are ignored.
		/// </summary>
		public void Zoom(double factor,PointReal midPoint)
		{
			if(factor <= 0)
				return;
			// Inside a compound update the caller owns the history entry.
			if(!_InUpdate)
				Push();
			
			// Determine new window
			CurrentParams.MidPoint.X = midPoint.X;
			CurrentParams.MidPoint.Y = midPoint.Y;
			// W and H are the window size in pixels. They are held constant while the scales
			// change. Example: 100 units at XScale 8 gives W = 800. With factor 2, XScale becomes
			// 16 and the new width is 800/16 = 50 units, centred on midPoint.
			double W = (CurrentParams.VisualWindow.Emax.X - CurrentParams.VisualWindow.Emin.X) * CurrentParams.XScale;
			double H = (CurrentParams.VisualWindow.Emax.Y - CurrentParams.VisualWindow.Emin.Y) * CurrentParams.YScale;

			// Both axes scale by the same factor, so the ratio between XScale and YScale is kept.
			CurrentParams.XScale *= factor;
			CurrentParams.YScale *= factor;
			CurrentParams.VisualWindow.Emax.X = CurrentParams.MidPoint.X + W/CurrentParams.XScale/2;
			CurrentParams.VisualWindow.Emin.X = CurrentParams.MidPoint.X - W/CurrentParams.XScale/2;
			CurrentParams.VisualWindow.Emax.Y = CurrentParams.MidPoint.Y + H/CurrentParams.YScale/2;
			CurrentParams.VisualWindow.Emin.Y = CurrentParams.MidPoint.Y - H/CurrentParams.YScale/2;
			OnChange();
		}
		/// <summary>
		/// Top goes to Emax.Y and bottom to Emin.Y, matching how PointToReal measures rows down
		/// from Emax.Y.
		/// </summary>
		public void SetViewPort(double left,double top,double right,double bottom)
		{
			_ViewportArea.Emin.X = left;
			_ViewportArea.Emax.Y = top;
			_ViewportArea.Emax.X = right;
			_ViewportArea.Emin.Y = bottom;
		}
		public void SetViewPort(RectReal viewport)
		{
			_ViewportArea = viewport;
		}
		/// <summary>
		/// Inclusive last pixel indexes: 800 by 600 gives X 0..799, top 0 and bottom 599.
		/// </summary>
		public void SetViewPort(Size size)
		{
			_ViewportArea.Emin.X = 0;
			_ViewportArea.Emax.Y = 0;
			_ViewportArea.Emax.X = size.Width - 1;
			_ViewportArea.Emin.Y = size.Height - 1;
		}
		/// <summary>
		/// Rectangle.Right and Bottom lie one past the last pixel, hence the minus 1.
		/// </summary>
		public void SetViewPort(Rectangle area)
		{
			_ViewportArea.Emin.X = area.Left;
			_ViewportArea.Emax.Y = area.Top;
			_ViewportArea.Emax.X = area.Right - 1;
			_ViewportArea.Emin.Y = area.Bottom - 1;
		}
		public void Window(RectReal area)
		{
			Window(area.Emin.X,area.Emax.X,area.Emin.Y,area.Emax.Y);
		}
		/// <summary>
		/// Fits the world extent into the viewport, writes OriginalParams and makes it current.
		/// Pixel counts are inclusive (0..799 is 800). Example: viewport 800 by 600, X 0..100, Y
		/// 0..50 gives xScale 8 and yScale 12; with aspect kept the smaller, 8, wins, so Y spans
		/// 600 / 8 = 75 units about 25, that is -12.5..62.5.
		/// </summary>
		public void Window(double xi,double xf,double yi,double yf)
		{
			// Save current window
			TransformParams saveParams = OriginalParams;
			try
			{
				// Determine a valid window, 1px minimum
				double widthPixel = Math.Abs(_ViewportArea.Xmax - _ViewportArea.Xmin) + 1;
				double heightPixel = Math.Abs(_ViewportArea.Ymax - _ViewportArea.Ymin) + 1;
				double wWidth = xf - xi;
				// A zero-width request falls back to one pixel per unit instead of dividing by
				// zero.
				double xScale = wWidth != 0.0 ? widthPixel / Math.Abs(wWidth) : 1.0;
				double wHeight = yf - yi;
				double yScale = wHeight != 0.0 ? heightPixel / Math.Abs(wHeight) : 1.0;
				if (_PreserveAspectRatio)
				{
					double scale = yScale < xScale ? yScale : xScale;
					// Returning here leaves both transforms untouched and raises no Change.
					if (scale == 0.0)
						return;

					OriginalParams.XScale = scale;
					OriginalParams.YScale = scale;
				}
				else
				{
					OriginalParams.XScale = xScale;
					OriginalParams.YScale = yScale;
				}
				OriginalParams.MidPoint.X = (xi + xf) / 2;
				OriginalParams.MidPoint.Y = (yi + yf) / 2;
				OriginalParams.VisualWindow.Emin.X = OriginalParams.MidPoint.X - (widthPixel / 2) / OriginalParams.XScale;
				OriginalParams.VisualWindow.Emax.X = OriginalParams.MidPoint.X + (widthPixel / 2) / OriginalParams.XScale;
				OriginalParams.VisualWindow.Emin.Y = OriginalParams.MidPoint.Y - (heightPixel / 2) / OriginalParams.YScale;
				OriginalParams.VisualWindow.Emax.Y = OriginalParams.MidPoint.Y + (heightPixel / 2) / OriginalParams.YScale;
			}
			catch(Exception x)
			{
				// On an error the saved OriginalParams comes back and the error is reported;
				// CurrentParams is still assigned and Change still raised below.
				OriginalParams = saveParams;
				Globals.Preferences.OnGeneralError(x,false);
			}
			CurrentParams = OriginalParams;
			OnChange();
		}
		/// <summary>
		/// Unlike Window, which leaves the history alone, this starts with an empty history.
		/// </summary>
		public void SetWindow(double xi,double xf,double yi,double yf)
		{
			Window(xi,xf,yi,yf);
			_ViewHistory.Clear();
		}
		public void SetWindow(RectReal area)
		{
			Window(area.Emin.X,area.Emax.X,area.Emin.Y,area.Emax.Y);
			_ViewHistory.Clear();
		}
		/// <summary>
		/// Fits the current window to a requested rectangle. xS and yS are requested over current
		/// extent; with aspect kept the larger is used so the whole request fits. The new window is
		/// centred horizontally and top-aligned, the scales are divided by the same factors, then
		/// ReCentre centres it on the request. Example: current 100 by 50, request X 10..30, Y
		/// 0..20: xS 0.2, yS 0.4, Scale 0.4, new window 40 by 20 at X 0..40, Y 0..20, XScale times
		/// 2.5.
		/// </summary>
		public void SetViewTo(RectReal viewWin)
		{
			double xS,yS,xL,yL,Scale,yScale;
			// Normalize the viewing window
			RectReal view = viewWin;
			view.Normalize();
			// An empty or invalid request falls back to RectReal.Default.
			if (view.IsEmpty || view.IsInvalid)
				view = RectReal.Default;

			// No change needed, but listeners are still notified.
			if(view == CurrentParams.VisualWindow)
			{
				OnChange();
				return;
			}
			if(!_InUpdate)
				Push();

			xL = view.Emax.X - view.Emin.X;
			yL = view.Emax.Y - view.Emin.Y;
			double xWindow = Math.Abs(CurrentParams.VisualWindow.Emax.X - CurrentParams.VisualWindow.Emin.X);
			double yWindow = Math.Abs(CurrentParams.VisualWindow.Emax.Y - CurrentParams.VisualWindow.Emin.Y);
			// A degenerate current window only has its scales reset to 1; the window is not moved
			// and no Change is raised, although the history push above has already happened.
			if (xWindow == 0.0 || yWindow == 0.0)
			{
				CurrentParams.XScale = 1.0;
				CurrentParams.YScale = 1.0;
			}
			else
			{
				xS = xL / xWindow;
				yS = yL / yWindow;
				if(_PreserveAspectRatio)
				{
					Scale = xS > yS ? xS : yS;
					yScale = Scale;
				}
				else
				{
					Scale = xS;
					yScale = yS;
				}
				CurrentParams.VisualWindow.Emin.X = view.Emin.X - ((xWindow * Scale) - xL) / 2;
				CurrentParams.VisualWindow.Emax.Y = view.Emax.Y;
				CurrentParams.VisualWindow.Emax.X = CurrentParams.VisualWindow.Emin.X + xWindow * Scale;
				CurrentParams.VisualWindow.Emin.Y = CurrentParams.VisualWindow.Emax.Y - yWindow * yScale;
				CurrentParams.MidPoint.X = (CurrentParams.VisualWindow.Emin.X + CurrentParams.VisualWindow.Emax.X) / 2;
				CurrentParams.MidPoint.Y = (CurrentParams.VisualWindow.Emin.Y + CurrentParams.VisualWindow.Emax.Y) / 2;
				CurrentParams.XScale /= Scale;
				CurrentParams.YScale /= yScale;
				// ReCentre neither pushes nor notifies under the flag; the single OnChange
				// follows. viewWin's midpoint equals the normalized one, so the unnormalized value
				// is used.
				_InUpdate = true;
				ReCentre((viewWin.Emin.X + viewWin.Emax.X) / 2,(viewWin.Emin.Y + viewWin.Emax.Y) / 2);
				_InUpdate = false;
				OnChange();
			}
		}
		/// <summary>
		/// Moves the centre and keeps the extent and scales; e.g. window 0..40 recentred at 30
		/// becomes 10..50.
		/// </summary>
		public void ReCentre(double mx,double my)
		{
			if(!_InUpdate)
				Push();

			CurrentParams.MidPoint.X = mx;
			CurrentParams.MidPoint.Y = my;
			double w = (CurrentParams.VisualWindow.Emax.X - CurrentParams.VisualWindow.Emin.X) / 2;
			double h = (CurrentParams.VisualWindow.Emax.Y - CurrentParams.VisualWindow.Emin.Y) / 2;
			CurrentParams.VisualWindow.Emin.X = mx - w;
			CurrentParams.VisualWindow.Emax.X = mx + w;
			CurrentParams.VisualWindow.Emin.Y = my - h;
			CurrentParams.VisualWindow.Emax.Y = my + h;

			OnChange();
		}

		#region Convert Points and Rects

		/// <summary>
		/// Default mode: X counts from the viewport's left edge; Y counts down from the top row and
		/// is subtracted from the window top, flipping the axis. Example: window X 0..100, XScale
		/// 8, pixel 400 gives 50. Tile mode goes through TileParams, then the projection at
		/// _TileZoom; every non-default MapType assignment installs a projection.
		/// </summary>
		public PointReal PointToReal(Point point)
		{
			if(_MapType == MapType.Default)
			{
				return new PointReal(
					CurrentParams.VisualWindow.Emin.X + (point.X - _ViewportArea.Emin.X)/CurrentParams.XScale,
					CurrentParams.VisualWindow.Emax.Y -	(point.Y - _ViewportArea.Emax.Y)/CurrentParams.YScale);
			}
			else
			{
				var px = TilePointToReal(point);
				return _Projection.FromPixelToLatLng(px,_TileZoom);

			}
		}
		public PointReal PointToReal(PointF point)
		{
			if(_MapType == MapType.Default)
			{
				return new PointReal(
					CurrentParams.VisualWindow.Emin.X + (point.X - _ViewportArea.Emin.X)/CurrentParams.XScale,
					CurrentParams.VisualWindow.Emax.Y -	(point.Y - _ViewportArea.Emax.Y)/CurrentParams.YScale);
			}
			else
			{
				var px = TilePointToReal(point);
				return _Projection.FromPixelToLatLng(px,_TileZoom);
			}
		}
		/// <summary>
		/// Inverse of PointToReal, rounded to the nearest pixel.
		/// </summary>
		public Point RealToPoint(PointReal point)
		{
			if(_MapType == MapType.Default)
			{
				return new Point(
					(int)Math.Round(_ViewportArea.Emin.X + (point.X - CurrentParams.VisualWindow.Emin.X)*CurrentParams.XScale),
					(int)Math.Round(_ViewportArea.Emax.Y + (CurrentParams.VisualWindow.Emax.Y - point.Y)*CurrentParams.YScale));
			}
			else
			{
				var px = _Projection.FromLatLngToPixel(point,_TileZoom);
				return TileRealToPoint(px);
			}
		}
		/// <summary>
		/// Rounds to whole pixels even though a PointF is returned.
		/// </summary>
		public PointF RealToPointF(PointReal point)
		{
			if(_MapType == MapType.Default)
			{
				return new PointF(
					(float)Math.Round(_ViewportArea.Emin.X + (point.X - CurrentParams.VisualWindow.Emin.X)*CurrentParams.XScale),
					(float)Math.Round(_ViewportArea.Emax.Y + (CurrentParams.VisualWindow.Emax.Y - point.Y)*CurrentParams.YScale));
			}
			else
			{
				var px = _Projection.FromLatLngToPixel(point,_TileZoom);
				return TileRealToPointF(px);
			}
		}
		/// <summary>
		/// Corners come from Left/Top and the exclusive Right/Bottom edges; normalizing orders them
		/// whatever the Y flip.
		/// </summary>
		public RectReal RectToReal(Rectangle rect)
		{
			RectReal area = new RectReal(
				PointToReal(new Point(rect.Left,rect.Top)),
				PointToReal(new Point(rect.Right,rect.Bottom)));
			area.Normalize();
			return area;
		}
		public RectReal RectToReal(RectangleF rect)
		{
			RectReal area = new RectReal(
				PointToReal(new PointF(rect.Left,rect.Top)),
				PointToReal(new PointF(rect.Right,rect.Bottom)));
			area.Normalize();
			return area;
		}
		/// <summary>
		/// After normalization Emin maps to the lower-left pixel and Emax to the upper-right, so
		/// the top is point2.Y. Sizes are inclusive: pixels X 10..20 give width 11; inverted
		/// results clamp to 0.
		/// </summary>
		public Rectangle RealToRect(RectReal rect)
		{
			RectReal area = rect;
			area.Normalize();
			Point point1 = RealToPoint(area.Emin);
			Point point2 = RealToPoint(area.Emax);
			return new Rectangle(
				point1.X,
				point2.Y,
				Math.Max(0,point2.X - point1.X + 1),
				Math.Max(0,point1.Y - point2.Y + 1));
		}
		public RectangleF RealToRectF(RectReal rect)
		{
			RectReal area = rect;
			area.Normalize();
			PointF point1 = RealToPointF(area.Emin);
			PointF point2 = RealToPointF(area.Emax);
			return new RectangleF(
				point1.X,
				point2.Y,
				Math.Max(0,point2.X - point1.X + 1),
				Math.Max(0,point1.Y - point2.Y));
		}
		/// <summary>
		/// The int casts truncate toward zero.
		/// </summary>
		public Size RealToSize(SizeReal size)
		{
			return new Size(
				(int)RealToPixelsX(size.Width),
				(int)RealToPixelsY(size.Height));
		}
		public SizeF RealToSizeF(SizeReal size)
		{
			return new SizeF(
				RealToPixelsX(size.Width),
				RealToPixelsY(size.Height));
		}
		public SizeReal SizeToReal(Size size)
		{
			return new SizeReal(
				PixelsToRealX(size.Width),
				PixelsToRealY(size.Height));
		}
		public SizeReal SizeToReal(SizeF size)
		{
			return new SizeReal(
				PixelsToRealX(size.Width),
				PixelsToRealY(size.Height));
		}

		#endregion

		#region Convert Pixels, Reals, Points, etc.

		/// <summary>
		/// Uses the same inclusive pixel count as Window. Example: 200 units across a viewport with
		/// Width 799 gives 0.25 units per pixel. On tile maps the pixels are measured through
		/// PointToReal, in the tile view that the tiles and hit tests use.
		/// </summary>
		public double PixelsToRealX(float value)
		{
			if(_MapType != MapType.Default)
				return PointToReal(new PointF(value,0)).X - PointToReal(new PointF(0,0)).X;
			// Same inclusive count as Window: viewport Width 799 means 800 pixels.
			return CurrentParams.VisualWindow.Width / (_ViewportArea.Width + 1) * value;
		}
		public double PixelsToRealY(float value)
		{
			if(_MapType != MapType.Default)
				return PointToReal(new PointF(0,0)).Y - PointToReal(new PointF(0,value)).Y;
			return CurrentParams.VisualWindow.Height / (_ViewportArea.Height + 1) * value;
		}
		public float RealToPixelsX(double value)
		{
			// Has no tile-map branch and always uses CurrentParams; a zero value returns 0 without
			// dividing by the window width.
			return value != 0.0 ? (float)(value / CurrentParams.VisualWindow.Width * (_ViewportArea.Width + 1)) : 0.0f;
		}
		public float RealToPixelsY(double value)
		{
			return value != 0.0 ? (float)(value / CurrentParams.VisualWindow.Height * (_ViewportArea.Height + 1)) : 0.0f;
		}

		public double PointsToRealX(float value)
		{
			return PixelsToRealX(PointsToPixelsX(value));
		}
		public double PointsToRealY(float value)
		{
			return PixelsToRealY(PointsToPixelsY(value));
		}
		/// <summary>
		/// 72 points per inch. A printer is fixed at 100 pixels per inch, apart from PrinterDpi; a
		/// screen uses its DPI: 12 pt at 96 dpi is 16 px.
		/// </summary>
		public float PointsToPixelsX(float value)
		{
			return _IsPrinter ? value/72*100 : value * DpiX/72;
		}
		public float PointsToPixelsY(float value)
		{
			return _IsPrinter ? value/72*100 : value * DpiY/72;
		}
		/// <summary>
		/// Inverse of PointsToPixelsX: world units to pixels, then pixels to points with the same
		/// per-inch rates.
		/// </summary>
		public float RealToPointsX(double value)
		{
			return _IsPrinter ? (float)(RealToPixelsX(value)*72/100) : (float)(RealToPixelsX(value)*72/DpiX);
		}
		public float RealToPointsY(double value)
		{
			return _IsPrinter ? (float)(RealToPixelsY(value)*72.0/100) : (float)(RealToPixelsY(value)*72.0/DpiY);
		}
		/// <summary>
		/// World and pixel sizes use the vertical scale; Pixel goes through world units first. Any
		/// other unit type is returned unchanged.
		/// </summary>
		public double GetSizeInPoints(Unit value)
		{
			switch(value.UnitType)
			{
				case UnitType.World:
					return RealToPointsY(value.Value);
				case UnitType.Points:
					return value.Value;
				case UnitType.Pixel:
					return RealToPointsY(PixelsToRealY((float)value.Value));
				default:
					return value.Value;
			}
		}
		/// <summary>
		/// Points and pixels use the vertical conversions; other unit types, world included, are
		/// returned as they are.
		/// </summary>
		public double GetRealSize(Unit value)
		{
			switch(value.UnitType)
			{
				case UnitType.Points:
					return PointsToRealY((float)value.Value);
				case UnitType.Pixel:
					return PixelsToRealY((float)value.Value);
				default:
					return value.Value;
			}
		}
		/// <summary>
		/// Rounded to whole pixels before conversion: 0.5 inch at 96 dpi is 48 pixels. DpiX is the
		/// printer or screen value.
		/// </summary>
		public double InchesToRealX(float value)
		{
			return value == 0.0f ? 0 : PixelsToRealX((float)Math.Round(DpiX * value));
		}
		public double InchesToRealY(float value)
		{
			return value == 0.0f ? 0 : PixelsToRealY((float)Math.Round(DpiY * value));
		}
		/// <summary>
		/// 25.4 mm per inch: 10 mm at 96 dpi is 37.8, rounded to 38 pixels.
		/// </summary>
		public double MmsToRealX(float value)
		{
			return value == 0.0f ? 0 : PixelsToRealX((float)Math.Round(DpiX * value / 25.4));
		}
		public double MmsToRealY(float value)
		{
			return value == 0.0f ? 0 : PixelsToRealY((float)Math.Round(DpiY * value / 25.4));
		}
		public float PixelsToInchesX(float value)
		{
			return value == 0.0f ? 0 : value/DpiX;
		}
		public float PixelsToInchesY(float value)
		{
			return value == 0.0f ? 0 : Math.Abs(value)/DpiY;
		}
		/// <summary>
		/// Returns a magnitude; the sign of value is dropped.
		/// </summary>
		public float PixelsToMmsX(float value)
		{
			return value == 0.0f ? 0 : Math.Abs(value)/DpiX * 25.4f;
		}
		public float PixelsToMmsY(float value)
		{
			return value == 0.0f ? 0 : Math.Abs(value)/DpiY * 25.4f;
		}
		/// <summary>
		/// Returns a magnitude; a negative length gives the same pixel count as its positive.
		/// </summary>
		public float InchesToPixelsX(float value)
		{
			return value == 0.0f ? 0.0F : Math.Abs(value) * DpiX;
		}
		public float InchesToPixelsY(float value)
		{
			return value == 0.0f ? 0.0F : Math.Abs(value) * DpiY;
		}
		public float MmsToPixelsX(float value)
		{
			return value == 0.0f ? 0.0F : Math.Abs(value) / 25.4f * DpiX;
		}
		public float MmsToPixelsY(float value)
		{
			return value == 0.0f ? 0.0F : Math.Abs(value) / 25.4f * DpiY;
		}

		#endregion

		#region Pen

		/// <summary>
		/// Returns -1 for a non-positive weight on the scaled-screen and printer paths. Scaled
		/// screen: world weight times the smaller pixels-per-unit ratio, at least 1; e.g. 800 px
		/// over 100 units is 8, 600 over 50 is 12, so 0.5 gives 4 px. Printer: screen pixels
		/// rescaled by DPI, so 2 px at 96 dpi and 600 dpi is 12.5.
		/// </summary>
		public float GetPenWeight(float lineWeight)
		{
			float retWeight = -1.0f;
			if(!_IsPrinter)
			{
				if(Globals.Preferences.ScalePen)
				{
					if(lineWeight <= 0)
						return retWeight;
					
					float wx = (float)
						((_ViewportArea.Width + 1)/CurrentParams.VisualWindow.Width);
					float wy = (float)
						((_ViewportArea.Height + 1)/CurrentParams.VisualWindow.Height);
					float w = wx < wy ? wx : wy;
					return Math.Max(1,lineWeight*w);
				} 
				else
				{
					return lineWeight;
				}
			}
			else
			{
				if(lineWeight <= 0 || _DpiY <= 0)
					return retWeight;
				float mmWeight = lineWeight/_DpiY; // Converted to inches
				return mmWeight * _PrinterDpiY;
			}
		}

		#endregion

		#region GMap stuff

		public int TileZoom
		{
			get
			{
				return _TileZoom;
			}
			set
			{
				_TileZoom = value;
			}
		}
		public BaseProjection Projection
		{
			get
			{
				return _Projection;
			}
			set
			{
				_Projection = value;
			}
		}
		/// <summary>
		/// Aspect ratio is kept only for Default. Each tile family gets its projection type, and an
		/// instance already of that type is kept; Default leaves the projection as it is.
		/// </summary>
		public MapType MapType
		{
			get
			{
				return _MapType;
			}
			set
			{
				_MapType = value;
				_PreserveAspectRatio = value == MapType.Default;

				switch(value)
				{
					case MapType.Default:
						break;
					case MapType.ArcGIS_StreetMap_World_2D:
					case MapType.ArcGIS_Imagery_World_2D:
					case MapType.ArcGIS_ShadedRelief_World_2D:
					case MapType.ArcGIS_Topo_US_2D:
						if(!(_Projection is PlateCarreeProjection))
						{
							_Projection = new PlateCarreeProjection();
						}
						break;
					case MapType.MapsLT_Map:
					case MapType.MapsLT_OrtoFoto:
					case MapType.MapsLT_Map_Labels:
					case MapType.MapsLT_Map_Hybrid:
						if(!(_Projection is LKS94Projection))
						{
							_Projection = new LKS94Projection();
						}
						break;
					case MapType.PergoTurkeyMap:
						if(!(_Projection is PlateCarreeProjectionPergo))
						{
							_Projection = new PlateCarreeProjectionPergo();
						}
						break;
					default:
						if(!(_Projection is MercatorProjection))
						{
							_Projection = new MercatorProjection();
						}
						break;

				}
			}
		}
		/// <summary>
		/// Same guard as OnChange and the same flag, so a tile update in progress also silences
		/// Change and the reverse.
		/// </summary>
		public void OnTileChange()
		{
			if(_InUpdate)
				return;
			_InUpdate = true;
			try
			{
				if(TileChange != null)
					TileChange(this,EventArgs.Empty);
			}
			finally
			{
				_InUpdate = false;
			}
		}
		public void TileWindow(RectReal area)
		{
			TileWindow(area.Emin.X,area.Emax.X,area.Emin.Y,area.Emax.Y);
		}
		/// <summary>
		/// Same fitting as Window, but writes only TileParams and never touches CurrentParams or
		/// history. Tile map types turn off aspect preservation, so each axis keeps its own scale
		/// there.
		/// </summary>
		public void TileWindow(double xi,double xf,double yi,double yf)
		{
			// Save current map
			TransformParams saveParams = TileParams;
			try
			{
				// Determine a valid window, 1px minimum
				double widthPixel = Math.Abs(_ViewportArea.Xmax - _ViewportArea.Xmin) + 1;
				double heightPixel = Math.Abs(_ViewportArea.Ymax - _ViewportArea.Ymin) + 1;
				double wWidth = xf - xi;
				double xScale = wWidth != 0.0 ? widthPixel / Math.Abs(wWidth) : 1.0;
				double wHeight = yf - yi;
				double yScale = wHeight != 0.0 ? heightPixel / Math.Abs(wHeight) : 1.0;
				if (_PreserveAspectRatio)
				{
					double scale = yScale < xScale ? yScale : xScale;
					if (scale == 0.0)
						return;

					TileParams.XScale = scale;
					TileParams.YScale = scale;
				}
				else
				{
					TileParams.XScale = xScale;
					TileParams.YScale = yScale;
				}
				TileParams.MidPoint.X = (xi + xf) / 2;
				TileParams.MidPoint.Y = (yi + yf) / 2;
				TileParams.VisualWindow.Emin.X = TileParams.MidPoint.X - (widthPixel / 2) / TileParams.XScale;
				TileParams.VisualWindow.Emax.X = TileParams.MidPoint.X + (widthPixel / 2) / TileParams.XScale;
				TileParams.VisualWindow.Emin.Y = TileParams.MidPoint.Y - (heightPixel / 2) / TileParams.YScale;
				TileParams.VisualWindow.Emax.Y = TileParams.MidPoint.Y + (heightPixel / 2) / TileParams.YScale;
			}
			catch(Exception x)
			{
				TileParams = saveParams;
				Globals.Preferences.OnGeneralError(x,false);
			}
			OnTileChange();
		}
		/// <summary>
		/// Same algorithm as SetViewTo on TileParams, without history pushes.
		/// </summary>
		public void TileSetViewTo(RectReal view)
		{
			double xS,yS,xL,yL,Scale,yScale;
			// Normalize the map window
			RectReal view2 = view;
			view2.Normalize();

			if(view2.IsEmpty || view2.IsInvalid)
				view2 = RectReal.Default;
			// No change needed, but tile listeners are still notified.
			if(view2 == TileParams.VisualWindow)
			{
				OnTileChange();
				return;
			}
			xL = view2.Emax.X - view2.Emin.X;
			yL = view2.Emax.Y - view2.Emin.Y;
			double xWindow = Math.Abs(TileParams.VisualWindow.Emax.X - TileParams.VisualWindow.Emin.X);
			double yWindow = Math.Abs(TileParams.VisualWindow.Emax.Y - TileParams.VisualWindow.Emin.Y);
			if (xWindow == 0.0 || yWindow == 0.0)
			{
				TileParams.XScale = 1.0;
				TileParams.YScale = 1.0;
			}
			else
			{
				xS = xL / xWindow;
				yS = yL / yWindow;
				if (_PreserveAspectRatio)
				{
					Scale = xS > yS ? xS : yS;
					yScale = Scale;
				}
				else
				{
					Scale = xS;
					yScale = yS;
				}

				TileParams.VisualWindow.Emin.X = view2.Emin.X - ((xWindow * Scale) - xL) / 2;
				TileParams.VisualWindow.Emax.Y = view2.Emax.Y;
				TileParams.VisualWindow.Emax.X = TileParams.VisualWindow.Emin.X + xWindow * Scale;
				TileParams.VisualWindow.Emin.Y = TileParams.VisualWindow.Emax.Y - yWindow * yScale;
				TileParams.MidPoint.X = (TileParams.VisualWindow.Emin.X + TileParams.VisualWindow.Emax.X) / 2;
				TileParams.MidPoint.Y = (TileParams.VisualWindow.Emin.Y + TileParams.VisualWindow.Emax.Y) / 2;
				TileParams.XScale /= Scale;
				TileParams.YScale /= yScale;
				// Under the flag, TileReCentre's own OnTileChange returns silently, leaving the
				// single OnTileChange below.
				_InUpdate = true;
				TileReCentre((view.Emin.X + view.Emax.X) / 2,(view.Emin.Y + view.Emax.Y) / 2);
				_InUpdate = false;
				OnTileChange();
			}

		}
		/// <summary>
		/// Unlike ReCentre it never pushes history; its TileChange is silenced while _InUpdate is
		/// set.
		/// </summary>
		public void TileReCentre(double mx,double my)
		{
			TileParams.MidPoint.X = mx;
			TileParams.MidPoint.Y = my;
			double w = (TileParams.VisualWindow.Emax.X - TileParams.VisualWindow.Emin.X) / 2;
			double h = (TileParams.VisualWindow.Emax.Y - TileParams.VisualWindow.Emin.Y) / 2;
			TileParams.VisualWindow.Emin.X = mx - w;
			TileParams.VisualWindow.Emax.X = mx + w;
			TileParams.VisualWindow.Emin.Y = my - h;
			TileParams.VisualWindow.Emax.Y = my + h;
			OnTileChange();
		}

		/// <summary>
		/// No Y flip: tile Y grows with pixel rows, counted from Emin.Y at the viewport's top row.
		/// Example: TileParams.YScale 2, Emin.Y 100, pixel row 50 below the top gives 125.
		/// </summary>
		public PointReal TilePointToReal(Point point)
		{
			return new PointReal(
				TileParams.VisualWindow.Emin.X + (point.X - _ViewportArea.Emin.X)/TileParams.XScale,
				TileParams.VisualWindow.Emin.Y + (point.Y - _ViewportArea.Emax.Y)/TileParams.YScale);
		}
		public PointReal TilePointToReal(PointF point)
		{
			return new PointReal(
				TileParams.VisualWindow.Emin.X + (point.X - _ViewportArea.Emin.X)/TileParams.XScale,
				TileParams.VisualWindow.Emin.Y + (point.Y - _ViewportArea.Emax.Y)/TileParams.YScale);
		}
		public Point TileRealToPoint(PointReal point)
		{
			return new Point(
				(int)Math.Round(_ViewportArea.Emin.X + (point.X - TileParams.VisualWindow.Emin.X)*TileParams.XScale),
				(int)Math.Round(_ViewportArea.Emax.Y + (point.Y - TileParams.VisualWindow.Emin.Y)*TileParams.YScale));
		}
		public PointF TileRealToPointF(PointReal point)
		{
			return new PointF(
				(float)Math.Round(_ViewportArea.Emin.X + (point.X - TileParams.VisualWindow.Emin.X)*TileParams.XScale),
				(float)Math.Round(_ViewportArea.Emax.Y + (point.Y - TileParams.VisualWindow.Emin.Y)*TileParams.YScale));
		}
		public RectReal TileRectToReal(Rectangle rect)
		{
			RectReal area = new RectReal(
				TilePointToReal(new Point(rect.Left,rect.Top)),
				TilePointToReal(new Point(rect.Right,rect.Bottom)));
			area.Normalize();
			return area;
		}
		public RectReal TileRectToReal(RectangleF rect)
		{
			RectReal area = new RectReal(
				TilePointToReal(new PointF(rect.Left,rect.Top)),
				TilePointToReal(new PointF(rect.Right,rect.Bottom)));
			area.Normalize();
			return area;
		}
		/// <summary>
		/// With Y unflipped, Emin maps to the top-left pixel, so point1 is the origin; sizes are
		/// inclusive and clamp at 0.
		/// </summary>
		public Rectangle TileRealToRect(RectReal rect)
		{
			RectReal area = rect;
			area.Normalize();
			Point point1 = TileRealToPoint(area.Emin);
			Point point2 = TileRealToPoint(area.Emax);
			return new Rectangle(
				point1.X,
				point1.Y,
				Math.Max(0,point2.X - point1.X + 1),
				Math.Max(0,point2.Y - point1.Y + 1));
		}
		public RectangleF TileRealToRectF(RectReal rect)
		{
			RectReal area = rect;
			area.Normalize();
			PointF point1 = TileRealToPointF(area.Emin);
			PointF point2 = TileRealToPointF(area.Emax);
			return new RectangleF(
				point1.X,
				point1.Y,
				Math.Max(0,point2.X - point1.X + 1),
				Math.Max(0,point2.Y - point1.Y + 1));
		}

		/// <summary>
		/// Same inclusive pixel count as TileWindow, measured in the tile window.
		/// </summary>
		public double TilePixelsToRealX(float value)
		{
			return TileParams.VisualWindow.Width / (_ViewportArea.Width + 1) * value;
		}
		public double TilePixelsToRealY(float value)
		{
			return TileParams.VisualWindow.Height / (_ViewportArea.Height + 1) * value;
		}
		/// <summary>
		/// Returns 0 for a zero value without dividing by the tile window width.
		/// </summary>
		public float TileRealToPixelsX(double value)
		{
			return value == 0.0 ? 0.0f : 
				(float)(value / TileParams.VisualWindow.Width * (_ViewportArea.Width + 1));
		}
		public float TileRealToPixelsY(double value)
		{
			return value == 0.0 ? 0.0f :
				(float)(value / TileParams.VisualWindow.Height * (_ViewportArea.Height + 1));
		}
		
		#endregion
	}
}
