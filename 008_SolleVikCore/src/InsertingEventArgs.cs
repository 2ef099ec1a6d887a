/*
 * Describes a shape about to be inserted into a layer, with an Accept flag that the raiser seeds
 * and a handler may overwrite to allow or refuse the insert.
 */
using System;

namespace SolleVik.Core
{
	public class InsertingEventArgs:EventArgs
	{
		private Layer _layer;
        private Shape _shape;
        private bool _accept;
		public Layer Layer
		{
			get{return _layer;}
		}
		public Shape Shape
		{
			get{return _shape;}
		} 
		public bool Accept
		{
			get{return _accept;}
			set{_accept=value;}
		}
		         
		 public InsertingEventArgs(Layer layer,Shape shape,bool accept)
         {
             _layer = layer;
             _shape = shape;
             _accept = accept;
        }
	}
}
