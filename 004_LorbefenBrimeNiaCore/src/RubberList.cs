/*
 * Keeps an ordered list of temporary drawables of mixed types and paints them in insertion order
 * onto a Graphics surface. Draw dispatches on each item's type: BaseShape, RubberItem,
 * DisplaySelection, DisplayImage, LayerOidPair and ShapeList each get their own drawing path, and
 * an object of any other type draws nothing. Callers bracket a batch of list changes with
 * BeginUpdate and EndUpdate, because Draw returns at once while the update flag is set.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Lorbefen.BrimeNia.Core
{
	public class RubberList
	{
        #region public Methods
        /// <summary>
        /// Same flag that BeginUpdate and EndUpdate toggle. It does not nest: one EndUpdate clears
        /// it no matter how many BeginUpdate calls came before.
        /// </summary>
        public bool InUpdate
        {
            get { return _inUpdate; }
            set { _inUpdate = value; }
        }
        public void BeginUpdate()
        {
            _inUpdate = true;
        }

        public void EndUpdate()
        {
            _inUpdate = false;
        }

        /// <summary>
        /// Follows ArrayList and throws ArgumentOutOfRangeException for an index outside 0 to
        /// Count-1.
        /// </summary>
        public void RemoveAt(int index)
		{
			_rubberList.RemoveAt(index);
		}

		/// <summary>
		/// Both operands are object, so == compares references, not Equals. Only the very instance
		/// that was added is found, and -1 means it is absent.
		/// </summary>
		public int IndexOf(object obj)
		{
			for (int i = 0; i < _rubberList.Count; i++)
			{
				if(_rubberList[i] == obj) return i;
			}
			return -1;
		}

		public int Count { get { return _rubberList.Count; } }

		public void Clear()
		{
			_rubberList.Clear();
		}

		public object this[int index] { get { return _rubberList[index]; } }

		public void Add(object obj)
		{
			_rubberList.Add(obj);
		}

        public void Draw(GraphicMaster graphicMaster, Graphics graphics, RectReal clipArea)
        {
            if (_inUpdate) return;
            // A single mask reference is shared by every shape drawn in this pass. It is passed by
            // ref, so whatever one shape leaves in it is what the next shape receives.
            Bitmap mask = null;
            for (int i = 0; i < _rubberList.Count; i++)
            {
                Object obj = _rubberList[i];
                // Tested with is, so any BaseShape subclass matches. The later branches compare
                // exact types, so subclasses of those types match none of them and draw nothing.
                if (obj is BaseShape)
                {
                    BaseShape rubberShape = (BaseShape)obj;
                    if (!rubberShape.IsVisibleInRect(clipArea)) continue;
                    rubberShape.Draw(graphicMaster.Grapher, ref mask, graphics, clipArea, null, ShapeDrawMode.RubberPen);
                }
                else if (obj.GetType().Equals(typeof(RubberItem)))
                {
                    RubberItem rubberItem = (RubberItem)obj;
                    if (!rubberItem.Shape.IsVisibleInRect(clipArea)) continue;
                    // With a non-empty color and a pen style, the item's color is written into the
                    // shape's own PenStyle and the shape is drawn in Normal mode. Otherwise it is
                    // drawn with RubberPen.
                    if (rubberItem.Color != Color.Empty && rubberItem.Shape.PenStyle != null)
                    {
                        rubberItem.Shape.PenStyle.Color = rubberItem.Color;
                        rubberItem.Shape.Draw(graphicMaster.Grapher, ref mask, graphics, clipArea, null, ShapeDrawMode.Normal);
                    }
                    else rubberItem.Shape.Draw(graphicMaster.Grapher, ref mask, graphics, clipArea, null, ShapeDrawMode.RubberPen);
                    // Control points use the global rubber colors, and the ControlPointsShowNumber
                    // preference is passed negated.
                    if (rubberItem.ShowControlPoints)
                    {
                        rubberItem.Shape.DrawControlPoints
                        (
                            rubberItem.ShowDisabledControlPoints,
                            graphicMaster.Grapher,
                            graphics,
                            clipArea,
                            rubberItem.ShowTransformPoints,
                            !Globals.Preferences.ControlPointsShowNumber,
                            Globals.Preferences.RubberColor,
                            Globals.Preferences.RubberFillColor
                        );
                    }
                }
                else if (obj.GetType().Equals(typeof(DisplaySelection)))
                {
                    DisplaySelection ds = (DisplaySelection)obj;
                    ds.Draw(graphicMaster, graphics);
                }
                else if (obj.GetType().Equals(typeof(DisplayImage)))
                {
                    DisplayImage displayImage = (DisplayImage)obj;
                    // The image's pixel rectangle is converted to real coordinates only to test it
                    // against clipArea. The image itself is drawn at its pixel position without
                    // scaling.
                    RectReal imageRect = graphicMaster.Grapher.RectToReal
                    (
                        new Rectangle
                        (
                            displayImage.X,
                            displayImage.Y,
                            displayImage.Image.Width,
                            displayImage.Image.Height
                        )
                    );
                    if (!Globals.IsRectVisible(imageRect, clipArea)) continue;
                    graphics.DrawImageUnscaled(displayImage.Image, displayImage.X, displayImage.Y);
                }
                else if (obj.GetType().Equals(typeof(LayerOidPair)))
                {
                    LayerOidPair lop = (LayerOidPair)obj;
                    Layer layer = lop.Layer;
                    // A pair with no layer, or whose oid loads no shape, is skipped. Unlike the
                    // other shape paths, no visibility test runs before drawing.
                    if (layer == null) continue;
                    BaseShape shape = layer.LoadShape(lop.Oid);
                    if (shape == null) continue;
                    shape.Draw(graphicMaster.Grapher, ref mask, graphics, clipArea, null, ShapeDrawMode.Normal);
                }
                else if (obj.GetType().Equals(typeof(ShapeList)))
                {
                    // Each shape in the list is tested against clipArea on its own, so off-screen
                    // members are skipped while the rest still draw.
                    ShapeList shapeList = (ShapeList)obj;
                    for (int j = 0; j < shapeList.Count; j++)
                    {
                        BaseShape shape = shapeList[j];
                        if (!shape.IsVisibleInRect(clipArea)) continue;
                        shape.Draw(graphicMaster.Grapher, ref mask, graphics, clipArea, null, ShapeDrawMode.Normal);
                    }
                }
            }
        }
		#endregion

		#region class members
        /// <summary>
        /// Untyped ArrayList: Add accepts any object, and Draw decides by type what, if anything,
        /// is drawn.
        /// </summary>
        private ArrayList _rubberList = new ArrayList();
        private bool _inUpdate = false;
        #endregion
	}
}
