/*
 * Holds the cursor position and a MouseDrawElements value. The position starts as
 * PointReal.Invalid, and both setters return early when given a value equal to the current one.
 */
namespace Lorbefen.BrimeNia.Core
{
	public class DrawCursor
	{
		#region Class Members
        private PointReal _cursorPos = PointReal.Invalid;
        private MouseDrawElements _mouseDrawElements;
		#endregion

		#region Public Methods

        public PointReal CursorPos { get { return _cursorPos; } set { if (_cursorPos == value) return; _cursorPos = value; } }

        public MouseDrawElements MouseDrawElements { get { return _mouseDrawElements; } set { if (_mouseDrawElements == value) return; _mouseDrawElements = value; } }
        
        #endregion
	}
}
