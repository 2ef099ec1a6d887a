/*
 * Declares a two-valued choice of gradient style, linear or radial.
 */
namespace Lorbefen.BrimeNia.Core
{
    public enum GradientStyle
    {
		Linear,
		Radial
	}
}
