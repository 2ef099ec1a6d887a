/*
 * A polyline shape for showing an animation path. Every constructor hands its points to the base
 * class and then calls Init, so the shape starts hidden and drawn with a dashed WhiteSmoke pen of
 * thickness 2. Init runs after the base constructor, so its pen settings replace whatever the base
 * class set.
 */
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes
{
    public class MediaAnimationPathShape : MediaBasePolylineShape
    {
        public MediaAnimationPathShape(int numpts)
            : base(numpts)
        {
            Init();
        }
        private void Init()
        {
            this.Visible = false;
            this.PenStyle.Style = LineStyle.dotted;
            this.PenStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            this.PenStyle.Color = System.Drawing.Color.WhiteSmoke;
            this.PenStyle.Thickness = 2;
        }
    
        public MediaAnimationPathShape(PointReal[] pts)
            : base(pts)
        {
            Init();
        }

        public MediaAnimationPathShape(Vector vector)
            : base(vector)
        {
            Init();
        }
        
        /// <summary>
        /// Only the source shape's DrawPoints are used; none of its other properties are copied.
        /// </summary>
        public MediaAnimationPathShape(BaseShape shape)
            : base(shape.DrawPoints)
        {
            Init();
        }
    }
}
