using System;
using System.IO;
using System.Drawing;

namespace SolleVik.Core
{
    /// <summary>
    /// Represents a simple rendering class.
    /// </summary>
    public class MarkerRenderer : BaseRenderer
    {
        private Int16 _SymbolIndex;
        /// <summary>
        /// Gets or sets the symbol used by the renderer.
        /// </summary>
        public Int16 SymbolIndex
        {
            get { return _SymbolIndex; }
            set { _SymbolIndex = value; }
        }

        /// <summary>
        /// Loads the renderer from a stream.
        /// </summary>
        /// <param name="reader">The stream object.</param>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // The symbol index is read after the base fields, matching the order SaveToStream
            // writes them.
            _SymbolIndex = reader.ReadInt16();
        }

        /// <summary>
        /// Saves the renderer to a stream.
        /// </summary>
        /// <param name="writer">The stream object.</param>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write(_SymbolIndex);
        }

        /// <summary>
        /// Draws a shape on the display.
        /// </summary>
        /// <paramname="layer">The layer object.</param>
        /// <paramname="oid">The object ID.</param>
        /// <paramname="shape">The shape class to draw.</param>
        /// <paramname="grapher">The Grapher object.</param>
        /// <paramname="graphics">The graphics object.</param>
        /// <paramname="clipArea">The area where drawing is done.</param>
        /// <paramname="mode">The draw mode.</param>
        /// <paramname="item">The shape item.</param>
        /// <returns>True if drawing is done, False otherwise.</returns>
        public override bool Draw(Layer layer, Int32 oid, Shape shape, Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode, ShapeItem item)
        {
            // Shapes without a marker style are drawn normally and false is returned, so this
            // renderer is treated as not having handled them.
            if (shape.MarkerStyle == null)
            {
                shape.Draw(grapher, graphics, clipArea, mode);
                return false;
            }
            // A shape failing the condition is still drawn, with its own symbol, rather than
            // skipped.
            if (Solver != null && Solver.Expression != null)
            {
                Solver.ShapeItem = item;
                if (!Solver.Expression.AsBoolean)
                {
                    shape.Draw(grapher, graphics, clipArea, mode);
                    return false;
                }
            }

            // Subscribers take over drawing entirely; the symbol swap below is then not done.
            if (OnIsCustomShapeRendering())
            {
                OnCustomShapeRendering(layer, oid, shape, grapher, graphics, clipArea, mode, item);
                return true;
            }

            // The shape's own symbol index is swapped for this renderer's only during the draw and
            // put back afterward; an exception in Draw would leave the swapped index in place.
            Int16 oldSymbolIndex = shape.MarkerStyle.Index;
            shape.MarkerStyle.Index = _SymbolIndex;
            shape.Draw(grapher, graphics, clipArea, mode);
            shape.MarkerStyle.Index = oldSymbolIndex;
            return true;
        }
    }
}
