/*
 * Converts between longitude/latitude and pixel positions for a tile pyramid. Level 0 is 256
 * pixels wide and each level doubles the width. Init fills four tables indexed by zoom level, and
 * the conversions and zoom searches read those tables. Changing ZoomLevels rebuilds the tables. A
 * zoom outside 0..ZoomLevels makes the list indexers throw.
 */
using System;
using System.Collections.Generic;
namespace Lorbefen.BrimeNia.Core
{
    public class ZoomLevelCalculator
    {
        private System.Collections.Generic.List<double> _PixelsPerLonDegree = new System.Collections.Generic.List<double>();
        private System.Collections.Generic.List<double> _PixelsPerLonRadian = new System.Collections.Generic.List<double>();
        private System.Collections.Generic.List<System.Drawing.Point> _PixelOrigo = new System.Collections.Generic.List<System.Drawing.Point>();
        private System.Collections.Generic.List<int> _PixelRange = new System.Collections.Generic.List<int>();
        public int ZoomLevels
        {
            get
            {
                return this._ZoomLevels;
            }
            set
            {
                // The tables are rebuilt only when the value actually changes.
                if (value == this._ZoomLevels) return;
                this._ZoomLevels = value;
                Init();
            }
        }
        private int _ZoomLevels = 17;
        public ZoomLevelCalculator(int zoomLevels)
        {
            this._ZoomLevels = zoomLevels;
            this.Init();
        }
        /// <summary>
        /// Builds ZoomLevels + 1 entries, for levels 0 through ZoomLevels. For example, level 0 has
        /// 256 pixels, about 0.711 pixels per degree, and origin (128, 128), while level 1 has 512
        /// pixels and origin (256, 256).
        /// </summary>
        private void Init()
        {
            this._PixelsPerLonDegree.Clear();
            this._PixelsPerLonRadian.Clear();
            this._PixelOrigo.Clear();
            this._PixelRange.Clear();
            int pixels = 256;
            for (int i = 0; i <= this._ZoomLevels; i++)
            {
                int halfPixels = pixels / 2;
                this._PixelsPerLonDegree.Add((double)pixels / 360.0);
                this._PixelsPerLonRadian.Add((double)pixels / 6.2831853071795862);
                this._PixelOrigo.Add(new System.Drawing.Point(halfPixels, halfPixels));
                this._PixelRange.Add(pixels);
                pixels *= 2;
            }
        }
        private int CalcWrapWidth(int zoom)
        {
            return this._PixelRange[zoom];
        }
        private double DegreesToRadians(double deg)
        {
            return deg * 0.017453292519943295;
        }
        /// <summary>
        /// Mercator projection: X grows linearly with longitude from the centre origin. Y uses 0.5
        /// * ln((1 + sin lat) / (1 - sin lat)) and is negated because pixel Y grows downward. For
        /// example, longitude 90 and latitude 0 at level 0 give x = 128 + 90 * 0.711 ≈ 192 and y =
        /// 128.
        /// </summary>
        private System.Drawing.Point FromLatLngToPixel(PointReal latlng, int zoom)
        {
            System.Drawing.Point origin = this._PixelOrigo[zoom];
            int x = (int)System.Math.Round(origin.X + latlng.X * this._PixelsPerLonDegree[zoom]);
            // Clamping the sine to ±0.9999 keeps the logarithm finite at the poles.
            double value = this.Bound(System.Math.Sin(this.DegreesToRadians(latlng.Y)), -0.9999, 0.9999);
            int y = (int)System.Math.Round(origin.Y + 0.5 * System.Math.Log((1.0 + value) / (1.0 - value)) * -this._PixelsPerLonRadian[zoom]);
            return new System.Drawing.Point(x, y);
        }
        private PointReal FromPixelToLatLng(System.Drawing.Point pixel, int zoom)
        {
            double x = ((double)pixel.X - (double)this._PixelOrigo[zoom].X) / this._PixelsPerLonDegree[zoom];
            // Latitude is the inverse of the projection used in FromLatLngToPixel.
            double mercY = ((double)this._PixelOrigo[zoom].Y - (double)pixel.Y) / this._PixelsPerLonRadian[zoom];
            double y = (2.0 * System.Math.Atan(System.Math.Exp(mercY)) - System.Math.PI / 2.0) / 0.017453292519943295;
            return new PointReal(x, y);
        }
        /// <summary>
        /// Searches from the highest level down and returns the first level at which the bounds fit
        /// inside the view. It returns 0 when none fit. X is taken as longitude and Y as latitude.
        /// </summary>
        public int CalculateZoomLevelForBounds(RectReal bounds, System.Drawing.Size viewSize)
        {
            for (int i = this._ZoomLevels; i >= 0; i--)
            {
                System.Drawing.Point minPixel = this.FromLatLngToPixel(bounds.Emin, i);
                System.Drawing.Point maxPixel = this.FromLatLngToPixel(bounds.Emax, i);
                // When the minimum lies east of the maximum pixel, the bounds cross the date line,
                // so one world width is subtracted to measure the span the short way.
                if (minPixel.X > maxPixel.X)
                {
                    minPixel.X -= this.CalcWrapWidth(i);
                }
                if (System.Math.Abs(maxPixel.X - minPixel.X) <= viewSize.Width && System.Math.Abs(maxPixel.Y - minPixel.Y) <= viewSize.Height)
                {
                    return i;
                }
            }
            return 0;
        }
        /// <summary>
        /// The view's corners are taken as world pixel positions starting at the world's top-left.
        /// For example, a 256 × 256 view at level 0 gives longitude −180 to 180.
        /// </summary>
        public RectReal CalculateBoundsForZoomLevel(int z, System.Drawing.Size viewSize)
        {
            System.Drawing.Point bottomLeft = new System.Drawing.Point(0, viewSize.Height);
            System.Drawing.Point topRight = new System.Drawing.Point(viewSize.Width, 0);
            PointReal emin = this.FromPixelToLatLng(bottomLeft, z);
            PointReal emax = this.FromPixelToLatLng(topRight, z);
            return new RectReal
            {
                Emin = emin,
                Emax = emax
            };
        }
        public int CalculateZoomLevelFromGrapher(Grapher grapher)
        {
            // The viewport size is truncated to whole pixels before the search.
            return this.CalculateZoomLevelForBounds(grapher.CurrentParams.VisualWindow, new System.Drawing.Size((int)grapher.ViewportArea.Width, (int)grapher.ViewportArea.Height));
        }
        private double Bound(double value, double optMin, double optMax)
        {
            value = System.Math.Max(value, optMin);
            value = System.Math.Min(value, optMax);
            return value;
        }
    }
}
