#define TraceOff

using Lorbefen.BrimeNia.Core;
using System.Drawing;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// Ellipse used as a guide during draw operations.
    /// </summary>
    public class MediaEllipseGuideShape : MediaEllipseShape
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public MediaEllipseGuideShape()
        {
            // Both constructors share Init, so empty and point-defined guides look the same.
            Init();
        }

        /// <summary>
        /// Initializes this object.
        /// </summary>
        private void Init()
        {
            // Hide shape by default.
            Visible = false;
            // Outline only; no fill is painted inside the guide.
            BrushStyle.Style = FillStyle.NoFill;
            // Set pen style that will be used to draw guideline.
            PenStyle.Style = LineStyle.Dash;
            PenStyle.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            PenStyle.Color = Color.WhiteSmoke;
            PenStyle.Thickness = 2.0f;
        }

        /// <summary>
        /// Initializes a new instance of the MediaEllipseGuideShape class.
        /// </summary>
        /// <param name="p1">First point that defines this MediaEllipseGuideShape.</param>
        /// <param name="p2">Second point that defines this MediaEllipseGuideShape.</param>
        public MediaEllipseGuideShape(PointReal p1, PointReal p2)
            : base(p1, p2)
        {
            // Runs after the base constructor, so these guide settings replace any visibility, pen
            // or brush the base ellipse set from the points.
            Init();
        }
        #endregion Constructors
    }
}
