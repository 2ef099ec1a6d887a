/*
 * Carries a single scale value for a zoom change. Unlike most of the event arguments here, Scale
 * stays writable after construction.
 */
using System;

namespace Lorbefen.BrimeNia.Core
{
    public class ZoomChangeEventArgs : System.EventArgs
    {
        #region properties : public
        public double Scale
        {
            set { _Scale = value; }
            get { return _Scale; }
        }
        #endregion

        #region class members
        /// <summary>
        /// No range check is made, so zero, negative or NaN scales are stored as given.
        /// </summary>
        private double _Scale;
        #endregion

        #region contructors	: public
        public ZoomChangeEventArgs
            (
            double scale
            )
        {
            _Scale = scale;
        }
        #endregion
    }
}
