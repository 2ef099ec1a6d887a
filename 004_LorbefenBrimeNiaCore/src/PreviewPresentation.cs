/*
 * Defines the two preview modes, print and draft, and a value type grouping a visible world
 * window, its midpoint and per-axis scales, which AssignFrom copies field by field.
 */
namespace Lorbefen.BrimeNia.Core
{
    public enum PreviewPresentation
    {
        Print,
        Draft

    }

    public struct TransformParams
    {
        public RectReal VisualWindow;
        public PointReal MidPoint;
        public double XScale;
        public double YScale;

        public void AssignFrom(TransformParams source)
        {
            VisualWindow = source.VisualWindow;
            MidPoint = source.MidPoint;
            XScale = source.XScale;
            YScale = source.YScale;
        }
    }
}
