/*
 * Decides whether and how each shape of a layer is drawn. Prepare parses the Boolean Expression
 * into Solver, Draw and CanRender consult it, and UnPrepare discards it, so Prepare has to run
 * before drawing. In the base class, drawing and sample drawing happen only through the CustomDraw
 * and CustomDrawSample events. CustomRenderer adds a default path: it copies its pen, brush and
 * symbol overrides into the shape, lets BeforePaintShape cancel the shape, draws it, then raises
 * AfterPaintShape. Every event except CustomDraw is stored by name in one shared EventHandlerList.
 * Settings are written to and read from a binary stream in one fixed order.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;

using Lorbefen.BrimeNia.Core.Expressions;

namespace Lorbefen.BrimeNia.Core
{
	#region delegados BaseRenderer

    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);

	#endregion

	#region public abstract class BaseRenderer

	//Base class for renderer of shapes in a layer
	public abstract class BaseRenderer
	{
		#region atributos, getters y setters

		/// <summary>
		/// Prepare assigns this when a layer is given and Expression is non-empty, and UnPrepare
		/// sets it back to null. While it is null, CanRender and the expression check in
		/// CustomRenderer.Draw let every shape through.
		/// </summary>
		internal ExpressionSolver Solver { get ;set; }
		//Expression that determines if layer is to be drawn or not. Returns a Boolean.
		public string Expression { get; set ;}
		public string Legend { get; set; }
		public int Frequency { get; set; }
		public int Tag { get; set; }
		
		#endregion

		#region CutomDraw

		public event CustomDrawEventHandler CustomDraw;
		
		/// <summary>
		/// True once at least one handler is subscribed to CustomDraw.
		/// </summary>
		protected bool OnIsCustomDraw()
		{
			return (CustomDraw != null);
		}		
		
		/// <summary>
		/// Returns false when there are no subscribers and true after they run. The result says
		/// only that handlers were called, not what they drew.
		/// </summary>
		protected bool OnCustomDraw(
			Layer layer, int oid, BaseShape shape,
			Grapher grapher, Graphics graphics, RectReal clipArea, Region region,
			ShapeDrawMode mode)
		{
			if (CustomDraw == null) 
				return false;
			
			CustomDrawEventArgs args = new CustomDrawEventArgs(
					layer, oid, shape, grapher, graphics, clipArea, region, mode);
			CustomDraw(this, args);
			return true;
		}
		
        #endregion
		
		#region GetStyleSample
		
		/// <summary>
		/// Events are keyed by name in this one list, and derived classes add their own keys to it,
		/// so each key string must match in its add, remove and lookup.
		/// </summary>
		protected EventHandlerList handlers = new EventHandlerList();
		
		public event CustomDrawSampleEventHandler CustomDrawSample
		{
			add {handlers.AddHandler("CustomDrawSample", value);}
			remove {handlers.RemoveHandler("CustomDrawSample", value);}
		}
		
		protected bool OnIsCustomDrawSample()
		{
			// Indexing a key with no registered handler yields null, and the 'as' cast also gives
			// null for a delegate of another type.
			CustomDrawSampleEventHandler eventHandler = handlers["CustomDrawSample"]
				as CustomDrawSampleEventHandler;
			return (eventHandler != null);
		}
		
		protected bool OnCustomDrawSample(Graphics graphics, Rectangle drawArea, Color backColor)
		{
			CustomDrawSampleEventHandler eventHandler = handlers["CustomDrawSample"]
				as CustomDrawSampleEventHandler;
			if (eventHandler == null)
				return false;

			CustomDrawSampleEventArgs args = new CustomDrawSampleEventArgs(graphics, drawArea, backColor);
			eventHandler(this, args);

			return true;
		}			
		
		#endregion
		
		#region Draw methods
		
		/// <summary>
		/// The base class draws nothing itself, so the sample area stays untouched unless a
		/// CustomDrawSample handler paints it.
		/// </summary>
		public virtual void DrawSample(Graphics graphics, Rectangle drawArea, Color backColor)
		{			
			OnCustomDrawSample(graphics, drawArea, backColor);
		}
		
		//Indicates whether the layer can be drawn - checks the Expression.
		public bool CanRender(Layer layer)
		{			
			// With no Solver, or an expression that failed to parse, the layer counts as drawable.
			return (Solver != null && Solver.Expression != null) ? Solver.Expression.AsBoolean : true;
		}

		/// <summary>
		/// The base version does not check the expression. It returns true only when CustomDraw
		/// handlers exist.
		/// </summary>
		public virtual bool Draw(
			Layer layer, int oid, BaseShape shape,
			Grapher grapher, Graphics graphics, RectReal clipArea, Region region,
			ShapeDrawMode mode)
		{
			return OnCustomDraw(layer, oid, shape, grapher, graphics, clipArea, region, mode);
		}
		
		#endregion
				
		#region Persistance

		//Loads the renderer's settings from a stream. 
		public virtual void LoadFromStream(BinaryReader r)
		{			
			// Consumed to keep the reader aligned with the short that SaveToStream writes first.
			short propSetVer = r.ReadInt16(); //property set version (for future compatibility)
			
			// A non-zero flag byte means a string follows, matching the flags SaveToStream writes.
			byte exp = r.ReadByte();
			Expression = (exp > 0) ? r.ReadString() : null;

			Legend = r.ReadByte() > 0 ? r.ReadString() : null;

			Frequency = r.ReadInt32();
			
			Tag = r.ReadInt32();
		}
		
		//Saves the renderer's settings to a stream.
		public virtual void SaveToStream(BinaryWriter w)
		{			
			short propSetVer = 100; //property set version (for future compatibility)
			w.Write(propSetVer);
			
			// Null, empty or whitespace-only text is written as flag 0 with no string, so it
			// reloads as null. For example, an Expression of "  " comes back as null.
			byte exp = (Expression != null && Expression.Trim().Length > 0) ? (byte)1 : (byte)0;
			w.Write(exp);
			if (exp > 0) w.Write(Expression);
			
			exp = (Legend != null && Legend.Trim().Length > 0) ? (byte)1 : (byte)0;
			w.Write(exp);
			if (exp > 0) w.Write(Legend);

			// The write order here (version, expression flag and text, legend flag and text,
			// Frequency, Tag) must match the read order in LoadFromStream field for field.
			w.Write(Frequency);
			
			w.Write(Tag);
		}
		
		#endregion
		
		#region prepare & un prepare

		/// <summary>
		/// Same as the full overload, but passes no shape enumerator to the solver.
		/// </summary>
		public bool Prepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
		{
			return Prepare(layer, grapher, graphics, clipArea, null);
		}

		public virtual bool Prepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea, IShapeEnumerator enumerator)
		{
			// Cleared first so that a Solver from an earlier Prepare does not outlive a cleared
			// Expression.
			Solver = null;
			if (layer != null && !string.IsNullOrEmpty(Expression))
			{
				Solver = new ExpressionSolver(layer, enumerator);
				Solver.ParseExpression(Expression);
				// An expression that does not parse, or is not Boolean, is reported through
				// GisError. If that call returns, the Solver is kept and Prepare still returns
				// true.
				if (Solver.Expression == null || Solver.Expression.ExpressionType != ExpressionType.Boolean)
				{
					Globals.GisError(Lorbefen.BrimeNia.StringManager.Strings.Layer_WrongExpression);
				}
			}
			return true;
		}
		
		/// <summary>
		/// Dropping the Solver makes the next Prepare build it again from the current Expression.
		/// </summary>
		public virtual void UnPrepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
		{
			if (Solver != null)
			{
				Solver = null;
			}
		}
		
		#endregion
	}
	
	#endregion
	
	#region public class CustomRenderer : BaseRenderer
	
	public class CustomRenderer : BaseRenderer
	{
		/// <summary>
		/// UnPrepare disposes this pen and the brush below, so the renderer takes ownership of any
		/// instance assigned to these properties.
		/// </summary>
		private Pen fPen;
		private Brush fBrush;
		private SymbolStyle fSymbolStyle;
		
		#region properties

		public Pen Pen
		{
			get {return fPen;}
			set {fPen = value;}
		}
		
		public Brush Brush
		{
			get {return fBrush;}
			set {fBrush = value;}
		}

		public SymbolStyle SymbolStyle
		{
			get {return fSymbolStyle;}
		}
		
		#endregion
		
		#region events
		
		/// <summary>
		/// Stored in the inherited handlers list under its own key, like the other events below.
		/// </summary>
		public event BeforeCustomRendererEventHandler BeforeCustomRenderer
		{
			add {handlers.AddHandler("BeforeCustomRenderer", value);}
			remove {handlers.RemoveHandler("BeforeCustomRenderer", value);}
		}
		
		public void OnBeforeCustomRenderer(
			Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea, IShapeEnumerator enumerator)
		{
			BeforeCustomRendererEventHandler eventHandler = handlers["BeforeCustomRenderer"]
				as BeforeCustomRendererEventHandler;
			if (eventHandler != null)
			{
				BeforeCustomRendererEventArgs args = new BeforeCustomRendererEventArgs(
						layer, grapher, graphics, clipArea, enumerator);
				eventHandler(this, args);
			}
		}
		
		public bool OnIsBeforeCustomRenderer()
		{
			return (handlers["BeforeCustomRenderer"]
				as BeforeCustomRendererEventHandler != null);
		}
		
		public event BeforePaintShapeEventHandler BeforePaintShape
		{
			add {handlers.AddHandler("BeforePaintShape", value);}
			remove {handlers.RemoveHandler("BeforePaintShape", value);}
		}
		
		/// <summary>
		/// canShow defaults to true. A handler cancels the shape by clearing CanShow on the event
		/// arguments, and that value is copied back to the caller.
		/// </summary>
		public void OnBeforePaintShape(Layer layer, int oid, BaseShape shape, Grapher grapher,
			Graphics graphics, RectReal worldRect, ShapeDrawMode drawMode, out bool canShow)
		{
			canShow = true;
			BeforePaintShapeEventHandler eventHandler = handlers["BeforePaintShape"]
				as BeforePaintShapeEventHandler;
			if (eventHandler != null)
			{
				BeforePaintShapeEventArgs args = new BeforePaintShapeEventArgs(
						layer, oid, shape, grapher, graphics, worldRect, drawMode, canShow);
				eventHandler(this, args);
				canShow = args.CanShow;
			}
		}
		
		public bool OnIsBeforePaintShape()
		{
			return (handlers["BeforePaintShape"]
				as BeforePaintShapeEventHandler != null);
		}

		public event AfterPaintShapeEventHandler AfterPaintShape
		{
			add {handlers.AddHandler("AfterPaintShape", value);}
			remove {handlers.RemoveHandler("AfterPaintShape", value);}
		}
		
		public void OnAfterPaintShape(Layer layer, int oid, BaseShape shape, 
			Grapher grapher, Bitmap bitmap, Graphics graphics, 
			RectReal worldRect, ShapeDrawMode drawMode)
		{
			AfterPaintShapeEventHandler eventHandler = handlers["AfterPaintShape"]
				as AfterPaintShapeEventHandler;
			if (eventHandler != null)
			{
				AfterPaintShapeEventArgs args = new AfterPaintShapeEventArgs(
					layer, oid, shape, grapher, graphics, worldRect, drawMode);
				eventHandler(this, args);
			}
		}
		
        public bool OnIsAfterPaintShape()
        {
            return (handlers["AfterPaintShape"] as AfterPaintShapeEventHandler != null);
        }

		#endregion
		
		#region CustomRenderer
		
		public override void DrawSample(Graphics graphics, Rectangle drawArea, Color backColor)
		{			
			if (OnIsCustomDrawSample())
			{
				OnCustomDrawSample(graphics, drawArea, backColor);
			}
		}

		/// <summary>
		/// The base runs first, so BeforeCustomRenderer handlers see the renderer with its Solver
		/// already built.
		/// </summary>
		public override bool Prepare(Layer layer, Grapher grapher, Graphics graphics, 
			RectReal clipArea, IShapeEnumerator enumerator)
		{
			if (!base.Prepare(layer, grapher, graphics, clipArea, enumerator))
				return false;
			
			OnBeforeCustomRenderer(layer, grapher, graphics, clipArea, enumerator);
			
			return true;
		}
		
		public override bool Draw(
			Layer layer, int oid, BaseShape shape,
			Grapher grapher, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode mode)
		{
			// Shapes whose expression evaluates to false are skipped, and false tells the caller
			// nothing was drawn.
			if (Solver != null && Solver.Expression != null && !Solver.Expression.AsBoolean)
				return false;
			
			// CustomDraw handlers replace the default path entirely: no style overrides are
			// applied and neither Before nor After event fires.
			if (OnIsCustomDraw())
			{
				OnCustomDraw(layer, oid, shape, grapher, graphics, clipArea, region, mode);
				return true;
			}

			// Overrides are written into the shape's own style objects, and only when both the
			// style and the override are non-null.
			if (shape.PenStyle != null && fPen != null) shape.PenStyle.CustomPen = fPen;
			if (shape.BrushStyle != null && fBrush != null) shape.BrushStyle.CustomBrush = fBrush;
			if (shape.SymbolStyle != null && fSymbolStyle != null) shape.SymbolStyle = fSymbolStyle;

			bool canShow;
			OnBeforePaintShape(layer, oid, shape, grapher, graphics, clipArea, mode, out canShow);
			if (!canShow)
				return false;
			
			// Starts as null and is passed by ref to shape.Draw. AfterPaintShape is handed null,
			// not this value.
			Bitmap pBitmap = null;
			shape.Draw(grapher, ref pBitmap, graphics, clipArea, region, mode);
			
			OnAfterPaintShape(layer, oid, shape, grapher, null, graphics, clipArea, mode);

			return true;
		}
		
		/// <summary>
		/// Pen and brush are disposed and cleared, so later draws use the shapes' own styles unless
		/// new ones are assigned. Solver is not cleared here. The next Prepare resets it.
		/// </summary>
		public override void UnPrepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
		{
			if (fPen != null)
			{
				fPen.Dispose();
				fPen = null;
			}
			
			if (fBrush != null)
			{
				fBrush.Dispose();
				fBrush = null;
			}
			
			if (fSymbolStyle != null)
				fSymbolStyle = null;
		}
		#endregion
	}
	
	#endregion
}
