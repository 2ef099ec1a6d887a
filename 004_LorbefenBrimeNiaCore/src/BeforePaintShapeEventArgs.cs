/*
 * Carries the context of one shape that is about to be painted (layer, object id, shape, grapher,
 * graphics, visible area and draw mode) to an event handler. Every value is read-only except
 * CanShow, which a handler can change and the code that raised the event can read back from the
 * same object.
 */
using System;
using System.Drawing;

namespace Lorbefen.BrimeNia.Core
{
	public class BeforePaintShapeEventArgs : EventArgs 
	{
		private Layer _Layer;
		private int   _Oid;
		private BaseShape _Shape;
		private Grapher _Grapher;
		private Graphics _Graphics;
		private RectReal _VisualArea;
		private ShapeDrawMode _DrawMode;
		private bool _CanShow;
		
		public Layer Layer { 
			
			get { return _Layer; }
		}

		
		public int Oid { 
			
			get { return _Oid; }
		}

		public BaseShape Shape { 
			
			get { return _Shape; }
		}

		public Grapher Grapher { 
			
			get { return _Grapher; }
		}

		
		public Graphics Graphics { 
			
			get { return _Graphics; }
		}
		
	
		public RectReal VisualArea { 
			
			get { return _VisualArea; }
		}
		
		public ShapeDrawMode DrawMode { 
			
			get { return _DrawMode; }
		}

		public bool CanShow { 
			
			get { return _CanShow; }
			
			set { _CanShow = value; }
		}

		/// <summary>
		/// Stores each argument unchanged and checks none for null; canShow is the starting value
		/// that a handler may overwrite.
		/// </summary>
		public BeforePaintShapeEventArgs(Layer layer ,int oid ,BaseShape shape ,  Grapher grapher , Graphics graphics , RectReal visualArea , ShapeDrawMode drawMode , bool canShow)
		{
			this._Layer = layer;
			this._Oid = oid;
			this._Shape = shape;
			this._Grapher = grapher;
			this._Graphics = graphics;
			this._VisualArea = visualArea;
			this._DrawMode = drawMode;
			this._CanShow = canShow;
		}
	}
}
