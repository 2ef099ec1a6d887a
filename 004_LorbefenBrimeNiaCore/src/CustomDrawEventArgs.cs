/*
 * Carries one custom-draw call's data to a handler: the layer, Oid, shape, the Grapher that maps
 * world to pixel coordinates, the Graphics to draw on, the clip area, a region and the draw mode.
 */
using System;
using System.Drawing;

namespace Lorbefen.BrimeNia.Core
{
	public class CustomDrawEventArgs : EventArgs
	{
		private Layer _Layer;
		private int _Oid;
		private BaseShape _Shape;
		private Grapher _Grapher;
		private Graphics _Graphics;
		private ShapeDrawMode _DrawMode;
		private RectReal _ClipArea;
        private Region _Region;

        public Layer Layer => _Layer;
        public int Oid => _Oid;
        public BaseShape Shape => _Shape;
        public Grapher Grapher => _Grapher;
        public Graphics Graphics => _Graphics;
        /// <summary>
        /// Region is the only value a handler can replace; the others are fixed by the constructor.
        /// </summary>
        public Region Region { get => _Region; set => _Region = value; }
        public ShapeDrawMode DrawMode => _DrawMode;
        public RectReal ClipArea => _ClipArea;

        public CustomDrawEventArgs(Layer layer, int oid, BaseShape shape, Grapher grapher, Graphics graphics, RectReal clip, Region region, ShapeDrawMode drawMode)
		{
			_Layer = layer;
			_Oid = oid;
			_Shape = shape;
			_Grapher = grapher;
			_Graphics = graphics;
			_ClipArea = clip;
			_DrawMode = drawMode;
			this.Region = region;
		}
	}
}
