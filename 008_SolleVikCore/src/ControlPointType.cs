namespace SolleVik.Core
{
    /// <summary>
    /// Each value is a distinct bit, and None is 1 rather than 0.
    /// </summary>
    public enum ControlPointType
    {
		None = 1 << 0,
		Node = 1 << 1,
		Move = 1 << 2,
		Rotate = 1 << 3,
		Segment = 1 << 4,
		Bezier = 1 << 5,
		/// <summary>Drawn as a circle (a frame's centre handle).</summary>
		Circle = 1 << 6,
		/// <summary>Drawn as a hollow square (a frame's corner and side handles).</summary>
		RectHollow = 1 << 7
	}
}
