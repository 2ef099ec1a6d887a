/*
 * Represents a single coloured point as a shape: it keeps exactly one entry in Points, draws it as
 * a small circle in screen pixels, and answers spatial predicates against other shapes by testing
 * that one point. The base Shape reads and writes its own data first; this class then reads or
 * writes only its colour, in the same order in both directions. After either load path,
 * Points.CanGrow is set to false and the bounds are recomputed from the loaded point.
 */
using System;
using System.Drawing;
using System.Xml;
using System.IO;


namespace SolleVik.Core
{
	public class PointShape : Shape
	{
		protected override int GetTypeID()
		{
			return 1;
		}

	    private Color _Color = Color.Black;

        public Color Color
        {
            get { return _Color; }
            set { _Color = value; }
        }

  	    //--- By default allocate space for one point ---

		public PointShape() : this(PointReal.Empty, Color.Black) { }
		
		/// <summary>
		/// Bounds start as a zero-size rectangle whose two corners are both the point.
		/// </summary>
		public PointShape(PointReal p, Color clr) : base(1, false)
		{
            this.Color = clr;
 			Points.Add(p);
			Bounds = new RectReal(p, p);
		}

        public PointShape(PointReal p)
            : this(p, Color.Black)
        {
        }


		public override void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode)
		{
			// The stored point is transformed by TransformMatrix before the clip test, so clipArea
			// is compared against transformed coordinates, and nothing is drawn when the point
			// falls outside it.
			PointReal real = MatrixReal.TransformPoint2D(Points[0], TransformMatrix );

            if (Globals.IsPointInBox2D(real, clipArea) == false) return;
			
			Point point = grapher.RealToPoint(real);
            // Circle size in pixels is DpiY divided by PointWidth plus PointSize, truncated by the
            // int cast; for example DpiY 96, PointWidth 48 and PointSize 2 give 96/48 + 2 = 4.
            int pixels =(int)(graphics.DpiY / Globals.Preferences.PointWidth + Globals.Preferences.PointSize);
			// Draw modes other than the three handled below keep Transparent, so an invisible
			// outline is drawn.
			Color clr = Color.Transparent;
			switch (mode) 
			{
			    case DrawMode.Normal:			
				    clr = Color;
				    break;
 			    case DrawMode.RubberPen:			
				    clr = Globals.Preferences.RubberColor;
				    break;
			    case DrawMode.Selection:		
				    clr = Globals.Preferences.SelectionPenColor;
				    break;
			}
			Pen pen = new Pen( clr,1 );
			// The pen is disposed in finally, so it is released even if DrawEllipse throws.
			try { 
			    graphics.DrawEllipse( pen, point.X-pixels, point.Y-pixels, pixels, pixels);
			} finally { 
				pen.Dispose();
			}
		}

		//--------------------------- I/O methods -----------------------------
		
		//--- Load object from stream ---

		public override void LoadFromStream(BinaryReader r)
		{
			// The base data must be read before the colour, matching SaveToStream, which writes
			// the base first and then the colour.
			base.LoadFromStream(r);
			_Color = Globals.ReadColor(r);
            Points.CanGrow = false;
		    UpdateBounds();
		}

        //--- Load object from Xml ---

        public override void LoadFromXml(XmlReader reader)
        {
            base.LoadFromXml(reader);
            
            // Reads until the closing PointInfo element written by SaveToXml, parsing a Color
            // element inside it as an ARGB integer.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && String.Compare("PointInfo", reader.LocalName, true)==0 ) break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (String.Compare(reader.LocalName, "Color", true) == 0) _Color = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                }
            }
            Points.CanGrow = false;
            UpdateBounds();   
        }

        //--- Save object to xml

        public override void SaveToXml(XmlWriter writer)
        {
            base.SaveToXml(writer);
            writer.WriteStartElement("PointInfo");
            writer.WriteElementString("Color", XmlConvert.ToString(_Color.ToArgb()));
            writer.WriteEndElement();
        }

		//--- Save object to stream ---

		public override void SaveToStream(BinaryWriter w)
		{
			base.SaveToStream(w);		
			Globals.WriteColor( _Color, w );	
		}

		//--- spatial analysis ---

		public override bool FullyContains(Shape shape)
		{
			// This shape contributes no area, so these containment tests return false for every
			// other shape.
			return false;
		}

		public override bool Contains(Shape shape)
		{
			return false;
		}

	    public override bool Intersects(Shape shape)
		{
			// An empty shape never intersects; a single-point shape is compared with fuzzy
			// equality; for anything else, a PointOnPolyLine2D result of -1 counts as
			// intersecting.
			if (shape.Points.Count == 0) return false;
			if (shape.Points.Count == 1) return shape.Points[0].FuzzEquals(Points[0]);
			double dist = 0;
            return (shape.DrawPoints.PointOnPolyLine2D(Points[0], ref dist, 0, TransformMatrix) == -1 ); 
			
		}

		public override bool ContainsCentroid(Shape shape)
		{
			PointReal p;
			// True when this point fuzzy-equals the other shape's centroid.
			shape.Centroid(out p);
			return Points[0].FuzzEquals(p);
		}

		public override bool Outside(Shape shape)
		{
			// A single-point shape counts as outside. A closed shape counts when PointInPolygon2D
			// returns -3 or -1, and any open shape always counts as outside.
			if (shape.Points.Count == 1) return true;
			double dist = 0;
			if (shape.IsClosed() )
			{
				int location =shape.DrawPoints.PointInPolygon2D(Points[0], out dist, 0, TransformMatrix); 
 				return (location == -3 || location == -1);
			}
			return true;
		}

		public override bool FullyOutside(Shape shape)
		{
			if (shape.Points.Count == 0) return true;
			// Unlike Intersects, the single-point case here uses exact equality, not FuzzEquals.
			// Closed shapes are tested with PointInPolygon2D and open ones with PointOnPolyLine2D,
			// and only a result of -3 counts as fully outside.
			if (shape.Points.Count == 1) return (shape.Points[0] == Points[0] ? false : true );
			double dist =0;
			if (shape.IsClosed()) return (shape.DrawPoints.PointInPolygon2D(Points[0], out dist, 0, TransformMatrix) == -3 );
			return ( shape.DrawPoints.PointOnPolyLine2D(Points[0], ref dist, 0, TransformMatrix) == -3);               
		}
	}
}
