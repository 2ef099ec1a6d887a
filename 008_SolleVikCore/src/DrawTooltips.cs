/*
 * Declares DrawTooltipsEventHandler, a void signature of sender and DrawToolTipsEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void DrawTooltipsEventHandler(object sender, DrawToolTipsEventArgs e);
}
