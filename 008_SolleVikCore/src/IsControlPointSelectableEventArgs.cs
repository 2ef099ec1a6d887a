/*
 * Asks handlers whether one control point of a shape on a layer may be selected; every value
 * except Accept is read-only after construction, so Accept is the only answer a handler can give
 * back.
 */
using System;

namespace SolleVik.Core
{
	public class IsControlPointSelectableEventArgs:EventArgs
	{
		
		private Shape _shape;
        private Layer _layer;
        private int _Oid;
        private int _index;
        private ControlPointType _controlPointType;
        private bool _accept;

        public Shape Shape
		{
			get{return _shape;}
		}

        public Layer Layer
        {
            get { return _layer; }
        }

        public int Oid
        {
            get { return _Oid; }
        }

        public int Index
        {
            get { return _index; }
        }

        public ControlPointType ControlPointType
        {
            get { return _controlPointType; }
        }

        public bool Accept
        {
            get { return _accept; }
            set { _accept = value; }
        }

        /// <summary>
        /// Oid and index are stored as given, with no range or sign check, and accept supplies the
        /// default answer when no handler changes it.
        /// </summary>
        public IsControlPointSelectableEventArgs(Shape shape, Layer layer, int oid, int index, ControlPointType controlPointType, bool accept)
        {
			_shape = shape;
            _layer = layer;
            _Oid = oid;
            _index = index;
            _controlPointType = controlPointType;
            _accept = accept;
        }
		
	}
}
