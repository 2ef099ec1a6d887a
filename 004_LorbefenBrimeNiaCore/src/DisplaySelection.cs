/*
 * Pairs a Selection with a transform matrix and a draw mode so the selected shapes can be painted,
 * for example from RubberList.Draw. Draw walks each SelectionLayer in the selection and loads the
 * shape for each selected oid. It assigns the stored transform to that shape and hands it to
 * GraphicMaster.DrawShape with the current mode.
 */
using System.Drawing;

namespace Lorbefen.BrimeNia.Core
{
	public class DisplaySelection
	{
        #region properties
        public ShapeDrawMode DrawMode
        {
            get { return _drawMode; }
            set { _drawMode = value; }
        }
		public MatrixReal Transform { get { return _transform; } }
		public Selection Selection { get { return _selection; } }
		#endregion

		#region constructors
		public DisplaySelection(MatrixReal transform, Selection selection, ShapeDrawMode drawMode)
		{
			_transform = transform;
			_selection = selection;
            _drawMode = drawMode;
		}

		/// <summary>
		/// Uses ShapeDrawMode.Normal when no mode is given.
		/// </summary>
		public DisplaySelection(MatrixReal transform, Selection selection)
		{
			_transform = transform;
			_selection = selection;
            _drawMode = ShapeDrawMode.Normal;
        }
		#endregion

		#region public methods
		public void Draw(GraphicMaster graphicMaster, Graphics graphics)
		{
			for (int i = 0; i < _selection.Count; i++)
			{
				SelectionLayer selectionLayer = _selection[i];
				for (int j = 0; j < selectionLayer.SelectedOids.Count; j++)
				{
					// The editable check sits inside the oid loop, so a non-editable layer still
					// iterates its oids but draws none of them.
					if (!selectionLayer.Layer.Editable) continue;
					int oid = selectionLayer.SelectedOids[j];
					BaseShape shape = selectionLayer.LoadShape(oid);
					// An oid whose shape loads as null is skipped without drawing anything.
					if (shape == null) continue;
					// Overwrites the loaded shape's TransformMatrix with this object's transform
					// before drawing.
					shape.TransformMatrix = _transform;
					graphicMaster.DrawShape(graphics, shape, _drawMode);
				}
			}
		}
		#endregion

		#region class members
		private ShapeDrawMode _drawMode;
		private MatrixReal _transform;
		private Selection _selection;
		#endregion
	}
}
