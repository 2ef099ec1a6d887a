/*
 * A shape list that can swap two positions and that adds a shape only when it is not already
 * present.
 */
using System.Collections.Generic;
namespace SolleVik.Core
{
    public class ShapeList : List<Shape>
    {
        public void Exchange(int index1, int index2)
        {
            Shape temp = this[index1];
            this[index1] = this[index2];
            this[index2] = temp;
        }

        public int AddIfNotFound(Shape shape)
        {
            // The found index is returned; otherwise the shape is appended and the new last index
            // is returned.
            int i = IndexOf(shape);
            if (i < 0)
            {
                Add(shape);
                return Count - 1;
            }
            return i; 
        }
    }
}
