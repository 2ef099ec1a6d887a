/*
 * Holds an image with the integer X and Y at which RubberList.Draw paints it unscaled. All three
 * values are fixed at construction and read-only afterwards.
 */
using System.Drawing;

namespace Lorbefen.BrimeNia.Core
{
	public class DisplayImage
	{
        #region public properties
        public Image Image { get { return _image; } }
		public int X { get { return _x; } }
		public int Y { get { return _y; } }
		#endregion

		#region constructors
		public DisplayImage(Image image, int x, int y)
		{
			_image = image;
			_x = x;
			_y = y;
		}
		#endregion

		#region class members
		private Image _image;
		private int _x;
		private int _y;
		#endregion
	}
}
