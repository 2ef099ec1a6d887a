namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Normal comes first, so it is the default value.
    /// </summary>
    public enum DrawMode
    {
		Normal,
		Selection,
		RubberPen,
		Dragging
	}
}
