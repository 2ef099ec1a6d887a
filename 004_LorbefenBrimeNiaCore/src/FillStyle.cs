/*
 * Fill modes with default values None 0, Solid 1 and Gradient 2.
 */
namespace Lorbefen.BrimeNia.Core
{
    public enum FillStyle
    {
		None,
		Solid,
		Gradient
	}
}
