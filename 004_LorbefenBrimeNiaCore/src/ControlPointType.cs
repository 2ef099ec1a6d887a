namespace Lorbefen.BrimeNia.Core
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
		Bezier = 1 << 5
	}
}
