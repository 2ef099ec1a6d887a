/*
 * Shared small types: an exception class, a record pairing a coordinate unit with a conversion
 * factor and a name, and a key that ties an object id to its layer. That key orders pairs by their
 * formatted text and, through IRubberDraw, draws its stored shape by loading it from the layer.
 */
using System;

namespace SolleVik.Core
{
	public class GisException : Exception
	{
		public GisException ()
		{
		}
	}

	public struct ProjectionUnits
	{
		public CoordUnits Id;
		public double ToMeter;
		public string Name;
 
		public ProjectionUnits( CoordUnits id, double toMeter, string name )
		{
			Id = id;
			ToMeter = toMeter;
			Name = name;
		}
	}


	public struct LayerOidPair : IComparable, IRubberDraw
	{
		Layer _Layer;
		int _Oid;


		public LayerOidPair( Layer layer, int oid)
		{
			_Layer = layer;
			_Oid = oid;
		}

		public override string ToString()
		{
			// Layer name followed by the oid padded to eight digits; for example, layer "Roads"
			// with oid 42 gives "Roads00000042". A null layer gives only the digits.
			return String.Format("{0}{1:00000000}", (_Layer!=null?_Layer.Name:String.Empty ),_Oid );
		}

		public Layer Layer
		{
			get { return _Layer; }
			set { _Layer = value;}
		}

		public int Oid
		{
			get { return _Oid; }
			set { _Oid = value;}
		}
        
		public int CompareTo(Object obj)
		{
			if (obj is LayerOidPair)
			{
				LayerOidPair otherPair = (LayerOidPair)obj;
				// Ordering is by string comparison of ToString, so it groups by layer name and
				// then by oid, as long as the oids have eight digits or fewer. Comparing with any
				// other type throws ArgumentException.
				return this.ToString().CompareTo(otherPair.ToString());
			}
			throw new ArgumentException("Object is not LayerOidPair");
		}

		int IComparable.CompareTo( Object obj)
		{
			return this.CompareTo(obj);
		}
	
        #region IRubberDraw Members

        public void RubberDraw(Grapher grapher, System.Drawing.Graphics graphics, RectReal viewArea)
        {
            // Nothing is drawn when the layer is missing or the shape cannot be loaded; otherwise
            // the shape is drawn in Normal mode.
            if (_Layer == null) return;
            Shape shape = _Layer.LoadShape(_Oid);
            if (shape == null ) return;
            shape.Draw(grapher, graphics, viewArea, DrawMode.Normal);
        }

        public bool ShapeEquals(Shape shape)
        {
            // Neither equality check ever matches, whatever the argument.
            return false;
        }

        public bool TagEquals(int tag)
        {
            return false;
        }
	
        #endregion
    }
}
