/*
 * Header returned by ILayerStorage.LoadLayerHeader. It groups the layer's version, name, z-order
 * and shape kind, and its extent as Xmin/Ymin/Xmax/Ymax. It also holds visibility, selection and
 * edit flags, coordinate system, units and tolerance, marker size or index, and zoom-range
 * settings. Pen and brush settings keep their colours as int. Last come the integer values
 * RootOid, Depth, BucketSize and LowerBound.
 */
using System;

namespace SolleVik.Core
{
    public interface ILayerHeader
    {
        short Version
        {
			get; set;
		}

		string Name
		{
			get; set;
		}

		int ZOrder
		{
			get; set;
		}

		LayerShapeType ShapeType
		{
			get; set;
		}

		bool IsOwnerDraw
		{
			get; set;
		}

		double Xmin
		{
			get; set;
		}

		double Ymin
		{
			get; set;
		}

		double Xmax
		{
			get; set;
		}

		double Ymax
		{
			get; set;
		}

		bool Visible
		{
			get; set;
		}

		bool Selectable
		{
			get; set;
		}

		bool Editable
		{
			get; set;
		}

		CoordSystem CoordSystem
		{
			get; set;
		}

		CoordUnits CoordUnits
		{
			get; set;
		}

		float Tolerance
		{
			get; set;
		}

		float MarkerHeight
		{
			get; set;
		}

		float MarkerWidth
		{
			get; set;
		}

		short MarkerIndex
		{
			get; set;
		}

		bool UseMarkerIndex
		{
			get; set;
		}

		bool ZoomRange_Enabled
		{
			get; set;
		}

		double ZoomRange_RangeMin
		{
			get; set;
		}

		double ZoomRange_RangeMax
		{
			get; set;
		}

		bool UsePen
		{
			get; set;
		}

		int PenColor
		{
			get; set;
		}

		float PenWeight
		{
			get; set;
		}

		bool UseBrush
		{
			get; set;
		}

		bool IsBrushTransparent
		{
			get; set;
		}

		int BrushColor
		{
			get; set;
		}

		int RootOid
		{
			get; set;
		}

		int Depth
		{
			get; set;
		}

		int BucketSize
		{
			get; set;
		}

		int LowerBound
		{
			get; set;
		}

	}
}
