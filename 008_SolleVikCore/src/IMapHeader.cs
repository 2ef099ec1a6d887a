/*
 * Map-wide header holding the full extent and the names of the current and aerial-view layers. It
 * also keeps the last viewed rectangle, coordinate system and units, background colour as an int,
 * and grid separation, offset and snap for each axis.
 */
using System;

namespace SolleVik.Core
{
    public interface IMapHeader
    {
        short Version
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

		string CurrentLayerName
		{
			get; set;
		}

		string AerialViewLayerName
		{
			get; set;
		}

		double LastViewXmin
		{
			get; set;
		}

		double LastViewYmin
		{
			get; set;
		}

		double LastViewXmax
		{
			get; set;
		}

		double LastViewYmax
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

		int BackgroundColor
		{
			get; set;
		}

		double GridSeparationX
		{
			get; set;
		}

		double GridSeparationY
		{
			get; set;
		}

		double GridOffsetX
		{
			get; set;
		}

		double GridOffsetY
		{
			get; set;
		}

		double GridSnapX
		{
			get; set;
		}

		double GridSnapY
		{
			get; set;
		}

	}
}
