using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
	//=================================================================================
	/// <summary>
	/// SymbolRenderer is used in conjunction with PolygonShape and PoyineShape. 
	/// SymbolRenderer is a more versatile symbol renderer than other Renderers. It 
	/// allows all symbols to have different symbol styles and work with a custom 
	/// expression field set.  SymbolRenderer will draw a symbol instead of a polygon
	/// or a polyline. Other polygon properties and polyline properties such as
	/// color and width are ignored.
	/// </summary>
	//==================================================================================
	
	public class SymbolRenderer : BaseRenderer
	{
		/// <summary>
		/// Index of the symbol drawn in place of every shape this renderer handles.
		/// </summary>
		private short _SymbolIndex;
		//-----------------------------------------------------------------------------------------
		public short SymbolIndex {get{return _SymbolIndex;} set {_SymbolIndex = value;}}

		//-----------------------------------------------------------------------------------------
		public override void LoadFromStream(BinaryReader reader)
		{
			base.LoadFromStream(reader);
			// Must read in the same order as SaveToStream: the base data, then a two-byte index.
			_SymbolIndex = reader.ReadInt16();
		}

		//-----------------------------------------------------------------------------------------
		public override void SaveToStream(BinaryWriter writer)
		{
			base.SaveToStream(writer);
			// short is 2 bytes
			writer.Write(_SymbolIndex);
		}

		//-----------------------------------------------------------------------------------------
		public override void DrawSample(System.Drawing.Graphics graphics,
			System.Drawing.Rectangle drawArea, Color backColor)
		{
			if(OnIsCustomDrawSample())
			{
				OnCustomDrawSample(graphics, drawArea, backColor);
			}
			else
			{
				// Fill the entire area with background
				Prepare(null, null, graphics, RectReal.Empty);
				// A screen grapher at the target's own DPI, so the sample symbol is sized for this
				// device.
				Grapher grapher = new Grapher(false, graphics.DpiX, graphics.DpiY, graphics.DpiX, graphics.DpiY);
				try
				{
					using (Brush brush = new SolidBrush(backColor))
					{
						graphics.FillRectangle(brush, drawArea);
					}
					Symbol.DrawSymbol(grapher, graphics, _SymbolIndex, drawArea,
						false, Color.FromKnownColor(KnownColor.Window), true, false, false, false, true);
				}
				finally
				{
					UnPrepare(null, null, graphics, RectReal.Empty);
					grapher = null;
				}
			}
		}
		//-----------------------------------------------------------------------------------------
		public override bool Draw(Layer layer, int oid, BaseShape shape, Grapher grapher, System.Drawing.Graphics graphics,
			RectReal clipArea, Region region, ShapeDrawMode mode)
		{
			Bitmap bitmap = null;
			if(shape.SymbolStyle == null)
			{
				// A shape without a symbol style is drawn as itself, and false reports that no
				// symbol was drawn.
				shape.Draw(grapher, ref bitmap, graphics, clipArea, region, mode);
				return false;
			}
			else if (Solver != null && Solver.Expression != null && !Solver.Expression.AsBoolean)
			{
				shape.Draw(grapher, ref bitmap, graphics, clipArea, region, mode);
				return false;
			}
			else if (OnIsCustomDraw())
			{
				OnCustomDraw(layer, oid, shape, grapher, graphics, clipArea, region, mode);
				return true;
			}
			else
			{
				short oldSymbol = shape.SymbolStyle.Index;
				// The renderer's symbol is set on the shape only for this draw. The old index is
				// put back so the shape's own style is unchanged afterwards.
				shape.SymbolStyle.Index = _SymbolIndex;
				shape.Draw(grapher, ref bitmap, graphics, clipArea, region, mode);
				//restore
				shape.SymbolStyle.Index = oldSymbol;
				return true;
			}
		}

	}
}
