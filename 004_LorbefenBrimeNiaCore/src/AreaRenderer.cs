/*
 * Provides two expression-filtered renderers, one for filled areas and one for outlines. Each
 * stores the base renderer's state before its own styles and draws a legend sample either through
 * the custom hook or by itself. Draw skips shapes that lack the needed styles or fail the solver's
 * expression. Otherwise it lends its styles to the shape for a single draw and then puts the
 * shape's own styles back.
 */
using System;
using System.Drawing;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Draws the closed shapes its expression accepts with its own pen and brush (a thematic class of areas).
    /// </summary>
    public class AreaRenderer : BaseRenderer
    {
        /// <summary>
        /// Owned by the renderer; the read-only properties return these same objects, so callers
        /// edit them in place.
        /// </summary>
        private PenStyle _PenStyle = new PenStyle();
        private BrushStyle _BrushStyle = new BrushStyle();

        public PenStyle PenStyle { get { return _PenStyle; } }
        public BrushStyle BrushStyle { get { return _BrushStyle; } }

        /// <summary>
        /// Must read in the order SaveToStream writes: base state, pen, then brush.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            _PenStyle.LoadFromStream(reader);
            _BrushStyle.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            _PenStyle.SaveToStream(writer);
            _BrushStyle.SaveToStream(writer);
        }

        public override void DrawSample(Graphics graphics, Rectangle drawArea, Color backColor)
        {
            if (OnIsCustomDrawSample())
            {
                OnCustomDrawSample(graphics, drawArea, backColor);
                return;
            }
            using (Brush back = new SolidBrush(backColor)) graphics.FillRectangle(back, drawArea);
            // Without the custom hook, the sample is a box inset 2 pixels per side. A 20 by 10
            // area gives a 16 by 6 box, filled only when CreateBrush returns a brush and outlined
            // one pixel wide.
            Rectangle r = drawArea;
            r.Inflate(-2, -2);
            using (Brush brush = _BrushStyle.CreateBrush()) if (brush != null) graphics.FillRectangle(brush, r);
            using (Pen pen = _PenStyle.CreatePen(1)) graphics.DrawRectangle(pen, r);
        }

        /// <summary>Draws the shape with this renderer's styles when it is closed and the expression holds for it.</summary>
        public override bool Draw(Layer layer, int oid, BaseShape shape, Grapher grapher, Graphics graphics,
            RectReal clipArea, Region region, ShapeDrawMode mode)
        {
            // The base shape returns null for both styles, so only shapes whose class supplies a
            // pen and a brush are drawn; false reports the shape as not handled.
            if (shape.BrushStyle == null || shape.PenStyle == null) return false;
            // With no solver or no expression every shape passes; otherwise the expression's
            // boolean value decides.
            if (Solver != null && Solver.Expression != null && !Solver.Expression.AsBoolean) return false;
            if (OnIsCustomDraw())
            {
                OnCustomDraw(layer, oid, shape, grapher, graphics, clipArea, region, mode);
                return true;
            }
            // The backups are copies because the next two lines overwrite, in place, the style
            // objects the shape's properties return.
            PenStyle oldPen = new PenStyle();
            BrushStyle oldBrush = new BrushStyle();
            oldPen.CopyFrom(shape.PenStyle);
            oldBrush.CopyFrom(shape.BrushStyle);
            shape.PenStyle.CopyFrom(_PenStyle);
            shape.BrushStyle.CopyFrom(_BrushStyle);
            Bitmap bitmap = null;
            shape.Draw(grapher, ref bitmap, graphics, clipArea, region, mode);
            shape.PenStyle.CopyFrom(oldPen);
            shape.BrushStyle.CopyFrom(oldBrush);
            return true;
        }
    }

    /// <summary>
    /// Draws the lines its expression accepts with its own pen (a thematic class of lines).
    /// </summary>
    public class LineRenderer : BaseRenderer
    {
        private PenStyle _PenStyle = new PenStyle();

        public PenStyle PenStyle { get { return _PenStyle; } }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            _PenStyle.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            _PenStyle.SaveToStream(writer);
        }

        public override void DrawSample(Graphics graphics, Rectangle drawArea, Color backColor)
        {
            if (OnIsCustomDrawSample())
            {
                OnCustomDrawSample(graphics, drawArea, backColor);
                return;
            }
            using (Brush back = new SolidBrush(backColor)) graphics.FillRectangle(back, drawArea);
            // The sample is a horizontal line through the middle, 2 pixels in from each side; for
            // Top 0 and Height 15, integer division puts it at y 7.
            int y = drawArea.Top + drawArea.Height / 2;
            // A thickness below 1, such as 0.5, is drawn 1 pixel wide so the sample stays visible.
            using (Pen pen = _PenStyle.CreatePen(Math.Max(1f, _PenStyle.Thickness)))
                graphics.DrawLine(pen, drawArea.Left + 2, y, drawArea.Right - 2, y);
        }

        /// <summary>Draws the shape with this renderer's pen when it has an outline and the expression holds for it.</summary>
        public override bool Draw(Layer layer, int oid, BaseShape shape, Grapher grapher, Graphics graphics,
            RectReal clipArea, Region region, ShapeDrawMode mode)
        {
            // Only a pen is required, so closed shapes with a pen are drawn here too, keeping
            // their own brush.
            if (shape.PenStyle == null) return false;
            if (Solver != null && Solver.Expression != null && !Solver.Expression.AsBoolean) return false;
            if (OnIsCustomDraw())
            {
                OnCustomDraw(layer, oid, shape, grapher, graphics, clipArea, region, mode);
                return true;
            }
            PenStyle oldPen = new PenStyle();
            oldPen.CopyFrom(shape.PenStyle);
            shape.PenStyle.CopyFrom(_PenStyle);
            Bitmap bitmap = null;
            shape.Draw(grapher, ref bitmap, graphics, clipArea, region, mode);
            shape.PenStyle.CopyFrom(oldPen);
            return true;
        }
    }
}
