/*
 * Delegate that draws onto a GDI+ Graphics for a given RectReal map area.
 */
namespace SolleVik.Core
{
    public delegate void DrawGrid(System.Drawing.Graphics graphics, RectReal mapArea);
}
