/*
 * Draws itself onto Graphics for a view area; matched against a Shape or an integer tag.
 */
using System.Drawing;

namespace SolleVik.Core
{
    public interface IRubberDraw
    {
        void RubberDraw(Grapher grapher, Graphics graphics, RectReal viewArea);

		bool ShapeEquals(Shape shape);

		bool TagEquals(int tag);

	}
}
