/*
 * Carries the layer and oid of a shape about to be selected. CanSelect starts true and is the only
 * member a receiver can change after construction.
 */
using System;

namespace Lorbefen.BrimeNia.Core
{
    public class BeforeSelectEventArgs : System.EventArgs
    {
        #region properties : public
        public Layer Layer { get { return _layer; } }
        public int Oid { get { return _oid; } }
        public bool CanSelect { get { return _canSelect; } set { _canSelect = value; } }
        #endregion

        #region class members
        private Layer _layer;
        private int _oid;
        /// <summary>
        /// Starts true and stays true unless a receiver of these arguments sets it to false.
        /// </summary>
        private bool _canSelect = true;
        #endregion

        #region contructors : public
        public BeforeSelectEventArgs
            (
            Layer layer,
            int oid
            )
        {
            _layer = layer;
            _oid = oid;
        }
        #endregion
    }
}
