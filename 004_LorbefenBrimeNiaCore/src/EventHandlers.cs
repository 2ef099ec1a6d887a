/*
 * Declares delegate signatures for the library's events and the argument classes that carry data
 * to their handlers. The paint and renderer argument classes take every value in their
 * constructors and expose it through getters with private setters. A handler therefore reads a
 * fixed snapshot of the layer, drawing surface and area involved. CreateRubberPenEventArgs works
 * the other way: it has no constructor arguments and a public setter, so its value flows from the
 * handler back to whoever raised the event. ValueChanged and SymbolsChange carry no sender and no
 * arguments.
 */
using System;
using System.Drawing;
using Lorbefen.BrimeNia.Core.Expressions;

namespace Lorbefen.BrimeNia.Core {
    // Handler signatures of the events that DataSource, BaseRenderer, Preferences, Vector and Symbols raise.
    public delegate void ShapeEventHandler(object sender, ShapeEventArgs e);
    public delegate void ShapeAcceptEventHandler(object sender, ShapeAcceptEventArgs e);
    public delegate void ShapeChangingEventHandler(object sender, ShapeChangingEventArgs e);
    public delegate void BeforeInsertEventHandler(object sender, BeforeInsertEventArgs e);
    public delegate void BeforeTransformEventHandler(object sender, BeforeTransformEventArgs e);
    public delegate void PaintLayersEventHandler(object sender, PaintLayersEventArgs e);
    public delegate void BeforePaintShapeEventHandler(object sender, BeforePaintShapeEventArgs e);
    public delegate void AfterPaintShapeEventHandler(object sender, AfterPaintShapeEventArgs e);
    public delegate void OwnerDrawLayerPaintEventHandler(object sender, OwnerDrawLayerPaintEventArgs e);
    public delegate void UdfSolveEventHandler(object sender, UdfSolveEventArgs e);
    public delegate void UdfCheckEventHandler(object sender, UdfCheckEventArgs e);
    public delegate void TimerEventHandler(object sender, TimerEventArgs e);
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
    public delegate void PrintProgressEventHandler(object sender, PrintProgressEventArgs e);
    public delegate void GetCustomImageEventHandler(object sender, GetCustomImageEventArgs e);
    public delegate void CustomDrawSampleEventHandler(object sender, CustomDrawSampleEventArgs e);
    public delegate void BeforeCustomRendererEventHandler(object sender, BeforeCustomRendererEventArgs e);
    /// <summary>Raised by a Vector when its points change.</summary>
    public delegate void ValueChanged();
    /// <summary>Raised by Symbols when its list changes.</summary>
    public delegate void SymbolsChange();

    /// <summary>
    /// Built for one shape at a time: it names the layer, the shape's oid and its loaded BaseShape,
    /// along with the Grapher and Graphics used to draw it, the RectReal clip area and the draw
    /// mode.
    /// </summary>
    public class AfterPaintShapeEventArgs : EventArgs {
        public AfterPaintShapeEventArgs(Layer layer, int oid, BaseShape shape, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode drawMode) {
            Layer = layer; Oid = oid; Shape = shape; Grapher = grapher; Graphics = graphics; ClipArea = clipArea; DrawMode = drawMode;
        }
        public Layer Layer { get; private set; }
        public int Oid { get; private set; }
        public BaseShape Shape { get; private set; }
        public Grapher Grapher { get; private set; }
        public Graphics Graphics { get; private set; }
        public RectReal ClipArea { get; private set; }
        public ShapeDrawMode DrawMode { get; private set; }
    }

    /// <summary>
    /// Gives an owner-drawn layer the Grapher and Graphics to paint with and the RectReal visual
    /// window to cover, with no per-shape data.
    /// </summary>
    public class OwnerDrawLayerPaintEventArgs : EventArgs {
        public OwnerDrawLayerPaintEventArgs(Layer layer, Grapher grapher, Graphics graphics, RectReal visualWindow) {
            Layer = layer; Grapher = grapher; Graphics = graphics; VisualWindow = visualWindow;
        }
        public Layer Layer { get; private set; }
        public Grapher Grapher { get; private set; }
        public Graphics Graphics { get; private set; }
        public RectReal VisualWindow { get; private set; }
    }

    /// <summary>
    /// Besides the drawing surface and clip area, it hands over the IShapeEnumerator of the shapes
    /// about to be rendered.
    /// </summary>
    public class BeforeCustomRendererEventArgs : EventArgs {
        public BeforeCustomRendererEventArgs(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea, IShapeEnumerator enumerator) {
            Layer = layer; Grapher = grapher; Graphics = graphics; ClipArea = clipArea; Enumerator = enumerator;
        }
        public Layer Layer { get; private set; }
        public Grapher Grapher { get; private set; }
        public Graphics Graphics { get; private set; }
        public RectReal ClipArea { get; private set; }
        public IShapeEnumerator Enumerator { get; private set; }
    }

    /// <summary>
    /// Unlike the layer events, the area here is an integer System.Drawing.Rectangle, given with
    /// the background Color to draw against.
    /// </summary>
    public class CustomDrawSampleEventArgs : EventArgs {
        public CustomDrawSampleEventArgs(Graphics graphics, Rectangle drawArea, Color backColor) {
            Graphics = graphics; DrawArea = drawArea; BackColor = backColor;
        }
        public Graphics Graphics { get; private set; }
        public Rectangle DrawArea { get; private set; }
        public Color BackColor { get; private set; }
    }

    /// <summary>
    /// Has only the implicit parameterless constructor, so RubberPen is null until a handler
    /// assigns a Pen.
    /// </summary>
    public class CreateRubberPenEventArgs : EventArgs {
        /// <summary>The pen a handler gives for rubber-band drawing; null keeps the default pen.</summary>
        public Pen RubberPen { get; set; }
    }
}
