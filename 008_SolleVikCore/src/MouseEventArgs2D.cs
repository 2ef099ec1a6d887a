/*
 * Carries one mouse event both in screen pixels (X, Y) and in map coordinates (WX, WY), together
 * with the button, the click count and the wheel delta. All values are fixed at construction and
 * exposed read-only.
 */
using System.Windows.Forms;

namespace SolleVik.Core
{
    public class MouseEventArgs2D : System.EventArgs
    {
        #region class members : private
        private MouseButtons _button;
        private int _clicks;
        private int _delta;
        private int _x;
        private int _y;
        private double _wx;
        private double _wy;
        #endregion

        #region properties : public
        public MouseButtons Button { get { return _button; } }
        public int Clicks { get { return _clicks; } }
        public int Delta { get { return _delta; } }
        public int X { get { return _x; } }
        public int Y { get { return _y; } }
        public double WX { get { return _wx; } }
        public double WY { get { return _wy; } }
        /// <summary>The map point under the mouse (WX, WY).</summary>
        public PointReal PointReal { get { return new PointReal(_wx, _wy); } }
        #endregion

        #region contructors	: public
        /// <summary>
        /// Values are stored as given; nothing here converts between pixels and map units, so the
        /// caller must pass a matching pixel and map pair.
        /// </summary>
        public MouseEventArgs2D
            (
            MouseButtons button,
            int clicks,
            int delta,
            int x,
            int y,
            double wx,
            double wy
            )
        {
            _button = button;
            _clicks = clicks;
            _delta = delta;
            _x = x;
            _y = y;
            _wx = wx;
            _wy = wy;
        }
        #endregion
    }
}
