/*
 * Mouse click arguments that also identify the layer and oid of the clicked shape. Everything is
 * fixed at construction except Handled, which starts at the value the caller passes and can be
 * changed by a receiver.
 */
using System;
using System.Windows.Forms;

namespace Lorbefen.BrimeNia.Core
{
    public class ShapeClickEventArgs : System.EventArgs
    {
        #region properties : public

        public MouseButtons Button { get { return _Button; } }
        public int Clicks { get { return _Clicks; } }
        public int Delta { get { return _Delta; } }
        public int X { get { return _X; } }
        public int Y { get { return _Y; } }
        public double WX { get { return _WX; } }
        public double WY { get { return _WY; } }
        public Layer Layer { get { return _Layer; } }
        public int Oid { get { return _Oid; } }
        /// <summary>
        /// The only settable property. Its initial value comes from the handled constructor
        /// argument rather than defaulting to false.
        /// </summary>
        public bool Handled { get { return _Handled; } set { _Handled = value; } }
        #endregion

        #region class members
        private MouseButtons _Button;
        private int _Clicks;
        private int _Delta;
        private int _X;
        private int _Y;
        private double _WX;
        private double _WY;
        /// <summary>
        /// Stored exactly as given; nothing here checks it for null.
        /// </summary>
        private Layer _Layer;
        private int _Oid;
        private bool _Handled;
        #endregion

        #region contructors	: public
        /// <summary>
        /// Takes the same mouse values as MouseEventArgs2D plus layer, oid and handled, and stores
        /// each unchanged with no validation or conversion.
        /// </summary>
        public ShapeClickEventArgs
            (
            MouseButtons button,
            int clicks,
            int delta,
            int x,
            int y,
            double wx,
            double wy,
            Layer layer,
            int oid,
            bool handled
            )
        {
            _Button = button;
            _Clicks = clicks;
            _Delta = delta;
            _X = x;
            _Y = y;
            _WX = wx;
            _WY = wy;
            _Layer = layer;
            _Oid = oid;
            _Handled = handled;
        }
        #endregion
    }
}
