/*
 * Immutable arguments that name a selected shape by its layer and oid.
 */
using System;

namespace Lorbefen.BrimeNia.Core
{
    public class ShapeSelectEventArgs : System.EventArgs
    {
        #region properties : public
        public Layer Layer { get { return _Layer; } }
        public int Oid { get { return _Oid; } }

        #endregion

        #region class members
        private Layer _Layer;
        private int _Oid;
        #endregion

        #region contructors	: public
        /// <summary>
        /// The second parameter is named recordNo but is stored and exposed as Oid.
        /// </summary>
        public ShapeSelectEventArgs
            (
            Layer layer,
            int recordNo
            )
        {
            _Layer = layer;
            _Oid = recordNo;
        }
        #endregion
    }
}
