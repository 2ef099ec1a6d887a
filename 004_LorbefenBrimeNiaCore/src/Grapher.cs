/*
 * Maps between world coordinates and device pixels for one drawing surface, either the screen or a
 * printer. CurrentParams holds the active scale, midpoint and visible world window, and
 * OriginalParams the one last set by Window. Zoom, SetViewTo and ReCentre save CurrentParams on a
 * bounded stack before changing it unless InUpdate is set, and Pop restores the newest saved view;
 * after a completed update they raise Change. The conversions read CurrentParams and the viewport
 * rectangle, so both must be set before results mean anything, and the DPI values decide how
 * points, inches and millimetres become pixels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Lorbefen.BrimeNia.Core
{
	public class Grapher : ICloneable
	{
		/// <summary>
		/// Pixel rectangle of the output with Y stored flipped: Emax.Y holds the top row and Emin.Y
		/// the bottom, so an 800 by 600 area gives Emin (0, 600) and Emax (800, 0).
		/// </summary>
		private RectReal _ViewportArea;
		private bool _IsPrinter;
		/// <summary>
		/// Saved views with the newest on top; Pop takes back the most recent one.
		/// </summary>
		private Stack<TransformParams> _ViewsHistory;
		/// <summary>
		/// While set, Zoom, SetViewTo and ReCentre skip Push, so an internal chain such as Pop to
		/// SetViewTo to ReCentre changes the view without saving intermediate states.
		/// </summary>
		private bool _InUpdate;

		/// <summary>
		/// Written only by Window, which then copies it into CurrentParams.
		/// </summary>
		public TransformParams OriginalParams;
		public TransformParams CurrentParams;

		private float _ScreenDpiX;
		private float _ScreenDpiY;
		private float _PrinterDpiX;
		private float _PrinterDpiY;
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
		/// <summary>
		/// When true, Window and SetViewTo use one scale for both axes and widen the window along
		/// the other axis instead of stretching it.
		/// </summary>
		private bool _PreserveAspectRatio = true;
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
            }
        }
        public Stack<TransformParams> ViewsHistory
        {
            get
            {
                return _ViewsHistory;
            }
            set
            {
                _ViewsHistory = value;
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
                return _ScreenDpiX;
            }
            set
            {
                _ScreenDpiX = value;
            }
        }
        public float ScreenDpiY
        {
            get
            {
                return _ScreenDpiY;
            }
            set
            {
                _ScreenDpiY = value;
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
        private bool _UseHistory = true;
		/// <summary>
		/// Change handlers are stored under the key "Change"; OnChange invokes them with empty
		/// arguments if any are attached.
		/// </summary>
		private EventHandlerList _Handlers = new EventHandlerList();
		public event EventHandler Change
        {
            add
            {
                _Handlers.AddHandler("Change", value);
            }

            remove
            {
                _Handlers.RemoveHandler("Change", value);
            }
        }

        public void OnChange()
		{
			EventHandler h = (EventHandler)_Handlers["Change"];

			if (h != null)
				h(this, EventArgs.Empty);
		}

		/// <summary>
		/// Copies only the printer flag and DPI values; viewport, params and history start fresh.
		/// Clone makes a full copy.
		/// </summary>
		public Grapher(Grapher grapher) : this(grapher.IsPrinter, grapher.ScreenDpiX, grapher.ScreenDpiY, grapher.PrinterDpiX, grapher.PrinterDpiY)
		{}

		/// <summary>
		/// Screen mode, with printer DPI defaulting to 600 on both axes.
		/// </summary>
		public Grapher(float scrDpiX, float scrDpiY) : this(false, scrDpiX, scrDpiY, 600, 600)
		{}

		public Grapher(bool isPrinter, float scrDpiX, float scrDpiY, float prnDpiX, float prnDpiY)
		{
			this._IsPrinter = isPrinter;
			this._ScreenDpiX = scrDpiX;
			this._ScreenDpiY = scrDpiY;
			this._PrinterDpiX = prnDpiX;
			this._PrinterDpiY = prnDpiY;
			this._ViewsHistory = new Stack<TransformParams>();
		}

		/// <summary>
		/// Ratio of printer to screen resolution on Y, for example 600 / 96 = 6.25.
		/// </summary>
		public float PrinterFactor()
		{
			return _PrinterDpiY / _ScreenDpiY;
		}

		/// <summary>
		/// Printer values are used when IsPrinter is set, screen values otherwise; the same holds
		/// for DpiY.
		/// </summary>
		public float DpiX
        {
            get
            {
                return (!_IsPrinter ? _ScreenDpiX : _PrinterDpiX);
            }
        }

		public float DpiY
        {
            get
            {
                return (!_IsPrinter ? _ScreenDpiY : _PrinterDpiY);
            }
        }

		/// <summary>The world rectangle the view shows (the visual window).</summary>
		public RectReal LimitsReal
		{
			get { return VisualWindow; }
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
        /// Takes both params, the viewport and the printer flag from source. DPI values,
        /// PreserveAspectRatio, UseHistory and Change handlers keep this instance's values; history
        /// is cleared and InUpdate reset.
        /// </summary>
        public void CopyFrom(Grapher source)
		{
			OriginalParams = source.OriginalParams;
			CurrentParams = source.CurrentParams;
			this._ViewportArea = source._ViewportArea;
			this._IsPrinter = source._IsPrinter;
			this._InUpdate = false;
			this._ViewsHistory.Clear();
		}

		public void Push()
		{
			if (!_UseHistory)
				return;

			// Stack.Pop removes the most recent entry, so with MaxSavedViews 3 and saved views A,
			// B, C, pushing D leaves A, B, D. The Count > 0 check still lets one view be saved
			// when the limit is zero or less.
			if (_ViewsHistory.Count > 0 && _ViewsHistory.Count >= Globals.Preferences.MaxSavedViews)
				_ViewsHistory.Pop();

			_ViewsHistory.Push(CurrentParams);
		}

		public void Pop()
		{
			if (!_UseHistory || _ViewsHistory.Count == 0)
				return;

			CurrentParams = _ViewsHistory.Pop();

			// InUpdate keeps SetViewTo and its ReCentre from pushing the restored view again. When
			// the restored window is already normalised and valid, SetViewTo finds it equal to the
			// current one and only raises Change.
			_InUpdate = true;
			SetViewTo(CurrentParams.VisualWindow);
			_InUpdate = false;
		}

		public bool CanPop()
		{
			return _UseHistory && _ViewsHistory.Count > 0;
		}

		public void Zoom(double factor)
		{
			Zoom(factor, CurrentParams.MidPoint);
		}

		/// <summary>
		/// A factor above 1 zooms in. Each span in pixels (world span times scale) is kept while
		/// the scale is multiplied. For example, a factor of 2 on a window 100 units wide halves it to
		/// 50 units around midPoint.
		/// </summary>
		public void Zoom(double factor, PointReal midPoint)
		{
			// A zero or negative factor is ignored, with no history entry and no Change.
			if (factor <= 0)
				return;

			if (!_InUpdate)
				Push();

			CurrentParams.MidPoint.X = midPoint.X;
			CurrentParams.MidPoint.Y = midPoint.Y;

            double xw = (CurrentParams.VisualWindow.Emax.X - CurrentParams.VisualWindow.Emin.X) * CurrentParams.XScale;
            double yw = (CurrentParams.VisualWindow.Emax.Y - CurrentParams.VisualWindow.Emin.Y) * CurrentParams.YScale;

            CurrentParams.XScale *= factor;
            CurrentParams.YScale *= factor;

            // The window is rebuilt around the new midpoint, so zooming also recentres on
            // midPoint.
            CurrentParams.VisualWindow.Emax.X = CurrentParams.MidPoint.X + xw / CurrentParams.XScale / 2;
            CurrentParams.VisualWindow.Emin.X = CurrentParams.MidPoint.X - xw / CurrentParams.XScale / 2;
            CurrentParams.VisualWindow.Emax.Y = CurrentParams.MidPoint.Y + yw / CurrentParams.YScale / 2;
            CurrentParams.VisualWindow.Emin.Y = CurrentParams.MidPoint.Y - yw / CurrentParams.YScale / 2;

			OnChange();
		}

		public void SetViewPort(double left, double top, double right, double bottom)
		{
			// Top goes into Emax.Y and bottom into Emin.Y, keeping the viewport's flipped Y
			// layout.
			_ViewportArea.Emin.X = left;
			_ViewportArea.Emax.Y = top;
			_ViewportArea.Emax.X = right;
			_ViewportArea.Emin.Y = bottom;
		}

		public void SetViewPort(RectReal viewport)
		{
			_ViewportArea = viewport;
		}

		public void SetViewPort(Size size)
		{
			_ViewportArea.Emin.X = 0;
			_ViewportArea.Emax.Y = 0;
			_ViewportArea.Emax.X = size.Width;
			_ViewportArea.Emin.Y = size.Height;
		}

		public void SetViewPort(Rectangle area)
		{
			_ViewportArea.Emin.X = area.Left;
			_ViewportArea.Emax.Y = area.Top;
			_ViewportArea.Emax.X = area.Left + area.Width;
			_ViewportArea.Emin.Y = area.Top + area.Height;
		}

		/// <summary>
		/// Fits the world range xi..xf by yi..yf into the viewport and stores it in OriginalParams,
		/// then copies that to CurrentParams and raises Change. History is not touched here;
		/// SetWindow also clears it.
		/// </summary>
		public void Window(double xi, double xf, double yi, double yf)
		{
			TransformParams CurrentParamsCache = OriginalParams;
            try
			{
				// Pixel counts include both edge pixels, hence the +1.
				double vpx = Math.Abs(_ViewportArea.Xmax - _ViewportArea.Xmin) + 1;
				double vpy = Math.Abs(_ViewportArea.Ymax - _ViewportArea.Ymin) + 1;

                double aux = xf - xi;
				// Scale is pixels per world unit; a zero-width range falls back to 1.
				double xScale = aux != 0 ? vpx / Math.Abs(aux) : 1;

				aux = yf - yi;
				double yScale = aux != 0 ? vpy / Math.Abs(aux) : 1;

				if (_PreserveAspectRatio)
				{
					//KEEP ASPECT RATIO CONSTRAINT
					double factor = ((yScale < xScale) ? yScale : xScale);
					// A zero factor makes the return skip the lines after the try, so both params
					// stay unchanged and no Change is raised.
					if (factor == 0)
						return;
					// Example: with vpx 800 and vpy 600, Window(0, 100, 0, 100) gives xScale 8 and
					// yScale 6, so both become 6; X then spans about -16.67..116.67 while Y stays
					// 0..100.
					OriginalParams.XScale = factor;
					OriginalParams.YScale = factor;
				}
				else
				{
					OriginalParams.XScale = xScale;
					OriginalParams.YScale = yScale;
				}

				OriginalParams.MidPoint.X = (xf + xi) / 2;
				OriginalParams.MidPoint.Y = (yf + yi) / 2;

				// The visible window comes from the viewport size and the chosen scale, not from
				// the requested range, so with aspect kept one axis shows more than was asked.
				OriginalParams.VisualWindow.Emin.X = OriginalParams.MidPoint.X - (vpx / 2 / OriginalParams.XScale);
				OriginalParams.VisualWindow.Emax.X = OriginalParams.MidPoint.X + (vpx / 2 / OriginalParams.XScale);
				OriginalParams.VisualWindow.Emin.Y = OriginalParams.MidPoint.Y - (vpy / 2 / OriginalParams.YScale);
				OriginalParams.VisualWindow.Emax.Y = OriginalParams.MidPoint.Y + (vpy / 2 / OriginalParams.YScale);
			}
			catch (Exception exc)
			{
				// On an exception the earlier OriginalParams are restored and the error is
				// reported without rethrowing; CurrentParams is still reset to them below.
				OriginalParams = CurrentParamsCache;
				Globals.Preferences.OnGeneralError(exc, false);
			}

			CurrentParams = OriginalParams;
			OnChange();
		}

		public void SetWindow(double xi, double xf, double yi, double yf)
		{
			Window(xi, xf, yi, yf);
			_ViewsHistory.Clear();
		}

		public void SetWindow(RectReal area)
		{
			Window(area.Emin.X, area.Emax.X, area.Emin.Y, area.Emax.Y);
			_ViewsHistory.Clear();
		}

		public void SetViewTo(RectReal viewWin)
		{
			RectReal myWindow = viewWin;
			myWindow.Normalize();
			if (myWindow.IsEmpty() || myWindow.IsInvalid())
				myWindow = RectReal.Default;
			// An unchanged window only raises Change, without a history entry.
			if (myWindow == CurrentParams.VisualWindow)
			{
				OnChange();
				return;
			}

			if (!_InUpdate)
				Push();

			// Example: current window 100 by 50, request 0..20 by 0..20: xs is 0.2 and ys 0.4, and
			// the larger, 0.4, is used. The window becomes 40 by 20 and both scales grow 2.5
			// times. ReCentre then places it at -10..30 by 0..20.
			double xx = myWindow.Emax.X - myWindow.Emin.X;
			double yy = myWindow.Emax.Y - myWindow.Emin.Y;

			double crt_xx = Math.Abs(CurrentParams.VisualWindow.Emax.X - CurrentParams.VisualWindow.Emin.X);
			double crt_yy = Math.Abs(CurrentParams.VisualWindow.Emax.Y - CurrentParams.VisualWindow.Emin.Y);

			// With no current width or height there is no ratio to use: both scales are set to 1
			// and the method returns without moving the window or raising Change, after the
			// history entry was already pushed.
			if (crt_xx == 0 || crt_yy == 0)
			{
				CurrentParams.XScale = 1;
				CurrentParams.YScale = 1;
				return;
			}

			double xs = xx / crt_xx;
			double ys = yy / crt_yy;
			double zx, zy;
			if (_PreserveAspectRatio)
			{
				// The larger ratio makes the whole requested window fit; the other axis shows
				// extra space.
				double max = (xs > ys) ? xs : ys;

				zx = max;
				zy = max;
			}
			else
			{
				zx = xs;
				zy = ys;
			}

			CurrentParams.VisualWindow.Emin.X = myWindow.Emin.X - (crt_xx * zx - xx) / 2;
			CurrentParams.VisualWindow.Emax.Y = myWindow.Emax.Y;

			CurrentParams.VisualWindow.Emax.X = CurrentParams.VisualWindow.Emin.X + crt_xx * zx;
			CurrentParams.VisualWindow.Emin.Y = CurrentParams.VisualWindow.Emax.Y - crt_yy * zy;

			CurrentParams.MidPoint.X = (CurrentParams.VisualWindow.Emin.X + CurrentParams.VisualWindow.Emax.X) / 2;
			CurrentParams.MidPoint.Y = (CurrentParams.VisualWindow.Emin.Y + CurrentParams.VisualWindow.Emax.Y) / 2;

			CurrentParams.XScale /= zx;
			CurrentParams.YScale /= zy;

			// InUpdate keeps ReCentre from pushing a second history entry for the same change.
			_InUpdate = true;
			// The centre is taken from myWindow, the normalised window actually applied.
			ReCentre((myWindow.Emin.X + myWindow.Emax.X) / 2, (myWindow.Emin.Y + myWindow.Emax.Y) / 2);
			_InUpdate = false;
		}

		/// <summary>
		/// Moves the window so its centre is (mx, my), keeping its size and the scales.
		/// </summary>
		public void ReCentre(double mx, double my)
		{
			if (!_InUpdate)
				Push();

			CurrentParams.MidPoint.X = mx;
			CurrentParams.MidPoint.Y = my;

			double width = (CurrentParams.VisualWindow.Emax.X - CurrentParams.VisualWindow.Emin.X) / 2;
			double height = (CurrentParams.VisualWindow.Emax.Y - CurrentParams.VisualWindow.Emin.Y) / 2;

			CurrentParams.VisualWindow.Emin.X = mx - width;
			CurrentParams.VisualWindow.Emax.X = mx + width;
			CurrentParams.VisualWindow.Emin.Y = my - height;
			CurrentParams.VisualWindow.Emax.Y = my + height;

			OnChange();
		}

		/// <summary>
		/// Pixel y grows downward and world y upward, so y is measured down from the viewport top
		/// and the window's top edge. Example: window X from 0 and top 50, scales 8, viewport
		/// top-left (0, 0): pixel (80, 40) gives world (10, 45).
		/// </summary>
		public PointReal PointToReal(Point point)
		{
			return new PointReal(CurrentParams.VisualWindow.Emin.X + (point.X - _ViewportArea.Emin.X) / CurrentParams.XScale,
				CurrentParams.VisualWindow.Emax.Y - (point.Y - _ViewportArea.Emax.Y) / CurrentParams.YScale);
		}

		public PointReal PointToReal(PointF point)
		{
			return new PointReal(CurrentParams.VisualWindow.Emin.X + (point.X - _ViewportArea.Emin.X) / CurrentParams.XScale,
				CurrentParams.VisualWindow.Emax.Y - (point.Y - _ViewportArea.Emax.Y) / CurrentParams.YScale);
		}

		/// <summary>
		/// Inverse of PointToReal, rounded to whole pixels; world (10, 45) maps back to pixel (80,
		/// 40) in that example.
		/// </summary>
		public Point RealToPoint(PointReal point)
		{
			return new Point(
				(int)Math.Round(_ViewportArea.Emin.X + (point.X - CurrentParams.VisualWindow.Emin.X) * CurrentParams.XScale),
				(int)Math.Round(_ViewportArea.Emax.Y + (CurrentParams.VisualWindow.Emax.Y - point.Y) * CurrentParams.YScale));
		}

		public PointF RealToPointF(PointReal point)
		{
			return new PointF((float)Math.Round(_ViewportArea.Emin.X + (point.X - CurrentParams.VisualWindow.Emin.X) * CurrentParams.XScale),
				(float)Math.Round(_ViewportArea.Emax.Y + (CurrentParams.VisualWindow.Emax.Y - point.Y) * CurrentParams.YScale));
		}

		public RectReal RectToReal(Rectangle rect)
		{
			// The pixel top edge maps to the larger world y, so the corners come out swapped in Y
			// and Normalize reorders them.
			RectReal tmp = new RectReal(PointToReal(new Point( rect.Left, rect.Top)), PointToReal(new Point( rect.Right, rect.Bottom)));
			tmp.Normalize();
			return tmp;
		}

		public RectReal RectToReal(RectangleF rect)
		{
			RectReal tmp = new RectReal(PointToReal(new PointF(rect.Left, rect.Top)), PointToReal(new PointF(rect.Right, rect.Bottom)));
			tmp.Normalize();
			return tmp;
		}

		public Rectangle RealToRect(RectReal rect)
		{
			RectReal tmp = rect;
			tmp.Normalize();
			Point p1 = RealToPoint(tmp.Emin);
			Point p2 = RealToPoint(tmp.Emax);
			// Emin maps to the bottom-left pixel and Emax to the top-right, so the top is p2.Y;
			// width and height count both edge pixels and are clamped at 0.
			return new Rectangle(p1.X,  p2.Y, Math.Max(0, p2.X - p1.X + 1), Math.Max(0, p1.Y - p2.Y + 1));
		}

		public RectangleF RealToRectF(RectReal rect)
		{
			RectReal tmp = rect;
			tmp.Normalize();
			PointF p1 = RealToPointF(tmp.Emin);
			PointF p2 = RealToPointF(tmp.Emax);
			return new RectangleF(p1.X, p2.Y, Math.Max(0, p2.X - p1.X + 1), Math.Max(0, p1.Y - p2.Y));
		}
        public double DistToRealX(float value)
		{
			// World units per pixel times value; a zero-size viewport counts as one pixel wide so
			// the division stays defined.
			double aux = Math.Abs(_ViewportArea.Xmax - _ViewportArea.Xmin);
			if (aux == 0)
				aux = 1;
			return (CurrentParams.VisualWindow.Xmax - CurrentParams.VisualWindow.Xmin) / aux * value;
		}

		public double DistToRealY(float value)
		{
			double aux = Math.Abs(_ViewportArea.Ymax - _ViewportArea.Ymin);
			if (aux == 0)
				aux = 1;
			return (CurrentParams.VisualWindow.Ymax - CurrentParams.VisualWindow.Ymin) / aux * value;
		}
        public float RealToDistX(double value)
        {
            if (value == 0)
                return 0;

            // Inverse of DistToRealX: value over the window width, times the viewport width in
            // pixels.
            return (float)(value / (CurrentParams.VisualWindow.Emax.X - CurrentParams.VisualWindow.Emin.X) * Math.Abs(_ViewportArea.Emax.X - _ViewportArea.Emin.X));
        }

        public float RealToDistY(double value)
        {
            if (value == 0)
                return 0;

            return (float)(value / (CurrentParams.VisualWindow.Emax.Y - CurrentParams.VisualWindow.Emin.Y) * Math.Abs(_ViewportArea.Emax.Y - _ViewportArea.Emin.Y));
        }

        public double PointsToRealX(float value)
        {
            return DistToRealX(PointsToPixelsX(value));
        }
        
        public double PointsToRealY(float value)
        {
            return DistToRealY(PointsToPixelsY(value));
        }

        /// <summary>
        /// A point is 1/72 inch. Printers use a fixed 100 device units per inch and screens their
        /// DPI: 12 points give 16 pixels at 96 DPI and about 16.67 units on a printer.
        /// </summary>
        public float PointsToPixelsX(float value)
        {
            if (_IsPrinter)
                return (value / 72.0f) * 100.0f;
            else
                return (value * DpiX / 72.0f);
        }
        public float PointsToPixelsY(float value)
        {
            if (_IsPrinter)
                return (value / 72.0f) * 100.0f;
            else
                return (value * DpiY / 72.0f);
        }

        /// <summary>
        /// For printers, the device distance is taken at a fixed 100 units per inch, the
        /// inverse of PointsToRealX.
        /// </summary>
        public float RealToPointsX(double value)
        {
            if (_IsPrinter)
                return (float)(RealToDistX(value) * 72 / 100);
            else
                return (float)(RealToDistX(value) * 72 / DpiX);
        }

        public float RealToPointsY(double value)
        {
            if (_IsPrinter)
                return (float)(RealToDistY(value) * 72.0 / 100);
            else
                return (float)(RealToDistY(value) * 72.0 / DpiY);
        }

        /// <summary>
        /// World and pixel sizes are converted along the Y axis; Points and any other unit type
        /// pass through unchanged.
        /// </summary>
        public double GetSizeInPoints(Unit value)
        {
            switch (value.UnitType)
            {
                case UnitType.World:
                    return RealToPointsY(value.Value);

                case UnitType.Points:
                    return value.Value;

                case UnitType.Pixel:
                    return RealToPointsY(DistToRealY((float)value.Value));
                default:
                    break;
            }

            return value.Value;

        }

        /// <summary>
        /// Points and pixels become world distances along Y; World and other unit types return the
        /// value unchanged.
        /// </summary>
        public double GetRealSize(Unit value)
        {
            switch (value.UnitType)
            {
                case UnitType.Points:
                    return PointsToRealY((float)value.Value);

                case UnitType.Pixel:
                    return DistToRealY((float)value.Value);
                default:
                    break;
            }
            return value.Value;
        }
        public double InchesToRealX(float value)
        {
            if (value == 0)
                return 0;

            // The inch size is first rounded to whole device pixels, so 0.1 inch at 96 DPI becomes
            // 10 pixels before conversion.
            return DistToRealX((float)Math.Round(DpiX * value));
        }
        public double InchesToRealY(float value)
        {
            if (value == 0)
                return 0;

            return DistToRealY((float)Math.Round(DpiY * value));
        }
        public double MmsToRealX(float value)
        {
            if (value == 0)
                return 0;

            // 25.4 mm per inch, rounded to whole pixels as in InchesToRealX.
            return DistToRealX((float)Math.Round(DpiX * value / 25.4));
        }
        public double MmsToRealY(float value)
        {
            if (value == 0)
                return 0;

            return DistToRealY((float)Math.Round(DpiY * value / 25.4));
        }

        public float DistToInchesX(float value)
        {
            if (value == 0)
                return 0;

            return (value / DpiX);
        }
        public float DistToInchesY(float value)
        {
            if (value == 0)
                return 0;

            return (Math.Abs(value) / DpiY);
        }

        public float DistToMmsX(float value)
        {
            if (value == 0)
                return 0;

            // The sign is dropped, so the result is a magnitude in millimetres.
            return (Math.Abs(value) / DpiX * 25.4f);
        }
        public float DistToMmsY(float value)
        {
            if (value == 0)
                return 0;

            return (Math.Abs(value) / DpiY * 25.4f);
        }
        public float InchesToDistX(float value)
        {
            if (value == 0)
                return 0;

            return (Math.Abs(value) * DpiX);
        }
        public float InchesToDistY(float value)
        {
            if (value == 0)
                return 0;

            return (Math.Abs(value) * DpiY);
        }
        public float MmsToDistX(float value)
        {
            if (value == 0)
                return 0;

            return (Math.Abs(value) / 25.4f * DpiX);
        }

        public float MmsToDistY(float value)
        {
            if (value == 0)
                return 0;

            return (Math.Abs(value) / 25.4f * DpiY);
        }

        /// <summary>
        /// Returns -1 for a non-positive weight wherever a conversion is needed. On screen with
        /// ScalePen the weight is scaled by the smaller pixels-per-world-unit ratio and kept at
        /// least 1 pixel; without ScalePen it passes unchanged. On a printer, screen pixels become
        /// printer dots: 2 at 96 and 600 DPI gives 12.5.
        /// </summary>
        public float GetPixelsForPen(float lineWeight)
        {
            float ret = -1.0f;

            if (!_IsPrinter)
            {
                if (Globals.Preferences.ScalePen)
                {
                    if (lineWeight <= 0)
                        return ret;
                    float xScale = (float)(_ViewportArea.Width / CurrentParams.VisualWindow.Width);
                    float yScale = (float)(_ViewportArea.Height / CurrentParams.VisualWindow.Height);

                    float scaleF = ((xScale < yScale) ? xScale : yScale);
                    return Math.Max(1.0f, lineWeight * scaleF);
                }
                else
                {
                    return lineWeight;
                }
            }
            else
            {
                if (lineWeight <= 0 || _ScreenDpiY <= 0)
                    return ret;
                float sz = lineWeight / _ScreenDpiY;
                return sz * _PrinterDpiY;
            }
        }


        public Size RealToSize(SizeReal size)
		{
            // The int casts truncate toward zero rather than round.
            return new Size((int)RealToDistX(size.Width), (int)RealToDistY(size.Height));
        }

        public SizeF RealToSizeF(SizeReal size)
        {
            return new SizeF(RealToDistX(size.Width), RealToDistY(size.Height));
        }

        public SizeReal SizeToReal(Size size)
        {
            return new SizeReal(DistToRealX(size.Width), DistToRealY(size.Height));
        }

        public SizeReal SizeToReal(SizeF size)
        {
            return new SizeReal(DistToRealX(size.Width), DistToRealY(size.Height));
        }

        public void Window(RectReal area)
		{
			Window(area.Emin.X, area.Emax.X, area.Emin.Y, area.Emax.Y);
		}

		/// <summary>
		/// Copies the view state and settings in full, but the copy has an empty history and no
		/// Change handlers, since its own handler list starts empty.
		/// </summary>
		public object Clone()
		{
			Grapher g = new Grapher(this);
            g._ViewportArea = this._ViewportArea;
            g._PreserveAspectRatio = this.PreserveAspectRatio;
            g._UseHistory = this._UseHistory;
            g.OriginalParams = this.OriginalParams;
            g.CurrentParams = this.CurrentParams;
            g._ScreenDpiX = this._ScreenDpiX;
            g._ScreenDpiY = this._ScreenDpiY;
            g._PrinterDpiX = this._PrinterDpiX;
            g._PrinterDpiY = this._PrinterDpiY;
            g._ViewsHistory.Clear();
            g._InUpdate = false;
			return g;
		}
	}
}
