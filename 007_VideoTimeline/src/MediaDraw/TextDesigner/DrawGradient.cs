/*
 * Fills a whole bitmap with a gradient through a list of colors. An empty list draws nothing and
 * returns false, and a single color gives a solid fill. Otherwise the width (horizontal) or height
 * (vertical) is split into colors.Count-1 bands, each a linear gradient between two neighbouring
 * colors. Each Graphics object and brush is disposed when its block ends.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace MediaDraw.TextDesigner
{
	public class DrawGradient
	{
		//======================================================
		#region	public methods
        public static bool Draw(Bitmap bmp, List<Color> colors, bool bHorizontal)
        {
            if (colors.Count==0)
                return false;
            
            if (colors.Count==1)
            {
                using(Graphics m_Graphics = Graphics.FromImage(bmp))
                {
                    using(SolidBrush brush = new SolidBrush(colors[0]))
                    {
                        m_Graphics.FillRectangle(brush, 0,0,bmp.Width,bmp.Height);
                    }
                }
                return true;
            }

            if (bHorizontal)
            {
                using(Graphics g = Graphics.FromImage(bmp))
                {
                    int iNumColors = colors.Count-1;
                    // Leftover pixels go one each to the first bands. For example, width 10 with 4
                    // colors gives 3 bands: 10/3 = 3 with remainder 1, so the bands are 4, 3 and 3
                    // wide and cover exactly 10 pixels.
                    int iWidth = bmp.Width / iNumColors;
                    int remainer = bmp.Width % iNumColors;
                    int x = 0;
                    int itemWidth = 0;
                    for (int i=0; i<iNumColors; ++i)
                    {
                        int inc=0;
                        if (i<remainer)
                            inc = 1;

                        itemWidth = iWidth + inc;
                        // The brush rectangle starts one pixel before the band and is one pixel
                        // wider, while the fill covers only x to x+itemWidth. This places the
                        // band's pixels inside the gradient rather than on its starting edge.
                        Rectangle rect = new Rectangle(x-1, 0, itemWidth+1,bmp.Height);
                        using(LinearGradientBrush gb = new LinearGradientBrush(rect, colors[i], colors[i+1], LinearGradientMode.Horizontal))
                        {
                            g.FillRectangle(gb,x,0,itemWidth,bmp.Height);
                            x+=itemWidth;
                        }
                    }
                }
            }
            else
            {
                using(Graphics g = Graphics.FromImage(bmp))
                {
                    int iNumColors = colors.Count-1;
                    // Same band split as the horizontal case, applied to the height.
                    int iHeight = bmp.Height / iNumColors;
                    int remainer = bmp.Height % iNumColors;
                    int y = 0;
                    int itemHeight = 0;
                    for (int i=0; i<iNumColors; ++i)
                    {
                        int inc=0;
                        if (i<remainer)
                            inc = 1;

                        itemHeight = iHeight + inc;
                        // The brush rectangle starts one pixel above the band and is one pixel
                        // taller, while the fill covers only y to y+itemHeight.
                        Rectangle rect = new Rectangle(0, y-1, bmp.Width,itemHeight+1);
                        using(LinearGradientBrush gb = new LinearGradientBrush(rect, colors[i], colors[i+1], LinearGradientMode.Vertical))
                        {
                            g.FillRectangle(gb, 0, y, bmp.Width, itemHeight);
                            y+=itemHeight;
                        }
                    }
                }
            }
            return true;
        }
		#endregion
		//======================================================
	}
}
