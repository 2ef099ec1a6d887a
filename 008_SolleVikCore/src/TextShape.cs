/*
 * Keeps a text label as a closed five-point box around a base point: Points[0] is the base,
 * Points[1] to Points[3] are the other corners, and Points[4] repeats Points[0]. DoPolyPoints
 * rebuilds the box from the base, the stored width, the font height (scaled when a grapher is
 * passed) and Angle. UpdateBounds, the measuring calls and LoadFromStream all reach it.
 * UpdateControlPoint edits corners directly instead. The glyphs are drawn from a path that GetPath
 * builds at the grapher's scale and that Draw rotates about the base.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

namespace SolleVik.Core
{
	public class TextShape : ClosedShape
	{
		#region Private Variables
		private double _Width;
		private string _Text;
		private float _FontHeightInPoints=12;
		private double _Angle;

		private FontStyle _FontStyle=new FontStyle();

		#endregion
		#region Public Properties

		public double Width
		{
			get { return this._Width; }
			set { this._Width = value; }
		}
		public string Text
		{
			get { return this._Text; }
			set { this._Text = value; }
		}
		public float FontHeightInPoints
		{
			get { return this._FontHeightInPoints; }
			set
			{
				// An equal value returns early so no rebuild runs. Any change rebuilds the box
				// through UpdateBounds with the new height.
				if(this._FontHeightInPoints==value) return;
				this._FontHeightInPoints=value;
				UpdateBounds();
			}
		}
		/// <summary>The text height; without a grapher it is taken as real units.</summary>
		public double FontHeight
		{
			get { return this._FontHeightInPoints; }
			set { FontHeightInPoints = (float)value; }
		}

		/// <summary>When set, the text is drawn as an outline path.</summary>
		public bool DrawAsPath { get; set; }

		/// <summary>Measures the text with the grapher and rebuilds the box from the base point.</summary>
		public void CalcMeasures(Grapher grapher)
		{
			// Nothing is measured without a base point. The width is measured first because
			// DoPolyPoints reads _Width.
			if (Points.Count == 0) return;
			CalcWidth(grapher);
			DoPolyPoints(grapher, Points[0], false);
		}

		/// <summary>Draws the box styles, then the text along the base line.</summary>
		public override void Draw(Grapher grapher, System.Drawing.Graphics graphics, RectReal clipArea, DrawMode mode)
		{
			base.Draw(grapher, graphics, clipArea, mode);
			// base.Draw paints the box styles first. The text is skipped when it is empty or when
			// the box has fewer than four points.
			if (string.IsNullOrEmpty(this._Text) || Points.Count < 4) return;
			System.Drawing.Point origin;
			using (GraphicsPath path = GetPath(grapher, out origin))
			{
				// GetPath built the path at (0,0). With the default prepend order, the path is
				// first rotated by -Angle (converted from radians to degrees) and then moved to
				// the base point's screen position.
				if (Angle != 0)
				{
					System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
					System.Drawing.Point b = grapher.RealToPoint(Points[0]);
					m.Translate(b.X, b.Y);
					m.Rotate((float)(-Angle * 180 / Math.PI));
					path.Transform(m);
				}
				System.Drawing.Color color = mode == DrawMode.Selection ? Globals.Preferences.SelectionPenColor : this._FontStyle.Color;
				using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(color))
					graphics.FillPath(brush, path);
			}
		}

		public double Angle 
		{
			get { return this._Angle; }
			set { this._Angle = value; }
		}

		public FontStyle FontStyle
		{
			get { return this._FontStyle; }
		}

		protected override int GetTypeID()
		{
			return 12;
		}
		#endregion
		public TextShape() : this(PointReal.Empty, String.Empty, 1, 0)
		{
		}

		/// <summary>
		/// Creates a rectangle text box.
		/// </summary>
		/// <param name="p">The point upper left.</param>
		/// <param name="text">The text.</param>
		/// <param name="fontHeightInPoints">The font height in Points.</param>
		/// <param name="angle">The angle.</param>
		public TextShape(PointReal p, string text, double fontHeightInPoints, double angle) : base(5, true)
		{
			this._FontStyle.Name = Globals.Preferences.DefFontStyle.Name;
			this._FontHeightInPoints = (float)fontHeightInPoints;
			// The width starts equal to the font height, so a box built without a grapher is
			// square until the width is measured.
			this._Width = fontHeightInPoints;
			this._Angle = angle;
			this._Text = text;
			Points.BeginUpdate();
			Points.Add(p);
			PopulatePoints();
			Points.EndUpdate();
		}

		public override void Initialize()
		{
			base.Initialize();
			this.FontStyle.CopyFrom(Globals.Preferences.DefFontStyle);
			this.BrushStyle.Style=FillStyle.None;
			this.PenStyle.Style=LineStyle.None;
		}
		protected void PopulatePoints()
		{
			// Pads the list with empty points up to five: from Count 1 it adds four, and from
			// Count 0 it adds all five. CanGrow is left false afterwards, whatever it was before.
			if (Points.Count==5) return;
			Points.BeginUpdate();
			Points.CanGrow=true;
			try
			{
				for (int i=Points.Count+1; i<=5; i++) Points.Add(PointReal.Empty);
			}
			finally
			{
				Points.EndUpdate();
				Points.CanGrow=false;
			}
		}

		public override void UpdateBounds()
		{
			// Skipped while the points are in an update, so batched edits rebuild once. Without a
			// grapher the text width is not measured.
			if (Points==null || Points.Count==0 || Points.InUpdate()) return;
            // Rebuilt with the base point as a corner, not as a centre, and then the base update
            // runs on the new points.
            PointReal p = Points[0];
            this.DoPolyPoints(null, p, false);
			base.UpdateBounds();
		}

		public override void CalcPolyPoints(PointReal xy, bool byCenter)
		{
			DoPolyPoints(null, xy, byCenter);
		}

		public override void ApplyTransform()
		{
			// Three reference points: the base, one point realHeight along -Y, and one point
			// realHeight along +X.
			PointReal[] points=new PointReal[3];
			Points.BeginUpdate();
			try
			{
				// Without a grapher the height in points is used directly as real units.
				double realHeight=this.FontHeightInPoints;

				points[0]=Points[0];
				points[1]=new PointReal(points[0].X, points[0].Y-realHeight);
				points[2]=new PointReal(points[0].X+realHeight, points[0].Y);
				if (Angle!=0)
				{
					MatrixReal m=MatrixReal.Rotate2D(Angle, points[0]);
					points[1]=MatrixReal.TransformPoint2D(points[1], m);
					points[2]=MatrixReal.TransformPoint2D(points[2], m);
				}
				// The pending matrix moves all three points. Angle then becomes the direction from
				// the base to points[2], so rotation in the matrix carries into Angle, while
				// height and width keep their stored values.
				if (this.HasTransform())
				{
					MatrixReal m=this.TransformMatrix;
					for (int i=0; i<=2; i++)
						points[i]=MatrixReal.TransformPoint2D(points[i], m);
				}
				Angle=Globals.Angle2D(points[0], points[2]);
				Points[0]=points[0];

				// Resetting the matrix after its effect has gone into Points[0] and Angle keeps it
				// from being applied twice. UpdateBounds in finally rebuilds the box.
				TransformMatrix=MatrixReal.IDENTITY_MATRIX2D;
			}
			finally
			{
				Points.EndUpdate();
				UpdateBounds();
			}
		}

		/// <returns>The stored width of the text, if it is set. Otherwise the distance between the first and the fourth point.</returns>
		public double TextWidth()
		{
			// Example: with _Width 0 and the base edge running from (10,20) to (40,20), the result
			// is 30.
			return (this._Width!=0)?_Width:Globals.Dist2D(Points[0], Points[3]);
		}

		/// <returns>The distance between the first two points, if it is not zero. Otherwise a value derived from the font height.</returns>
		public double TextHeight(Grapher grapher)
		{
			double h=Globals.Dist2D(Points[0], Points[1]);
			// A collapsed box of height 0 falls back to the font height, converted to real units
			// when a grapher is given and used as is otherwise.
			return (h!=0)?h:(grapher!=null ? grapher.PointsToRealY(this._FontHeightInPoints) : this._FontHeightInPoints);
		}
		public double TextHeight()
		{
			return this.TextHeight(null);
		}
		public PointReal BasePoint
		{
			get
			{
				// Padding first makes Points[0] readable even when the point list starts empty.
				this.PopulatePoints();
				return Points[0];
			}
			set
			{
				PopulatePoints();
				Points[0]=value;
				UpdateBounds();
			}
		}

		public override void LoadFromStream(BinaryReader reader)
		{
			// The field order must match SaveToStream: flag byte and text, float height, double
			// angle, font style, double width. Null or empty text is saved with flag 0 and loads
			// as an empty string.
			base.LoadFromStream(reader);
			this._Text = (reader.ReadByte()!=0)?reader.ReadString():string.Empty;
			this._FontHeightInPoints=reader.ReadSingle();
			this._Angle=reader.ReadDouble();
			this._FontStyle.LoadFromStream(reader);
			this._Width=reader.ReadDouble();
			// Only the base point was stored, so UpdateBounds rebuilds the box.
			Points.CanGrow=false;
			UpdateBounds();
		}

		public override void SaveToStream(BinaryWriter writer)
		{
			PopulatePoints();
			// Points are swapped for a one-point list holding the base, so the base write stores
			// only that point. The finally block restores the full box even if a write throws.
			Vector tmp=Points;
			Points=new Vector(1);
			try
			{
				if (tmp.Count>0) Points.Add(tmp[0]);
				base.SaveToStream(writer);
				byte b=((this._Text!=null) && (this._Text.Length>0))?(byte)1:(byte)0;
				writer.Write(b);
				if (b!=0) writer.Write(this._Text);
				writer.Write((float)this._FontHeightInPoints);
				writer.Write(this._Angle);

				this._FontStyle.SaveToStream(writer);
				writer.Write(this._Width);
			}
			finally
			{
				Points=tmp;
			}
		}
		public GraphicsPath GetPath(Grapher grapher, out System.Drawing.Point origin)
		{
			// The font height is scaled by the view's Y scale, converted to pixels and then back
			// to real units. With _Width 0, the width equals that height.
			float fontHeightInPoints=(float)(this.FontHeightInPoints *
				grapher.CurrentParams.YScale);
			float height=grapher.PointsToPixelsY(fontHeightInPoints);
			double realHeight=grapher.PointsToRealY(height);
			double width=_Width==0 ? realHeight : _Width;
			PointReal[] points=new PointReal[3];
			points[0]=Points[0];
			points[1]=new PointReal(points[0].X, points[0].Y-realHeight);
			points[2]=new PointReal(points[0].X+width, points[0].Y);
			if (Angle!=0)
			{
				MatrixReal m=MatrixReal.Rotate2D(Angle, points[0]);
				points[1]=MatrixReal.TransformPoint2D(points[1], m);
				points[2]=MatrixReal.TransformPoint2D(points[2], m);
			}
			// The em size passed to AddString is the pixel length of the rotated height edge, so
			// rotation does not change the glyph size.
			float h=grapher.RealToPixelsY(Globals.Dist2D(points[0],points[1]));
			double fontAngle=Globals.Angle2D(points[0], points[2]);
			// Unrotated text is placed at the base's screen point. Rotated text is built at (0,0)
			// so that Draw can rotate it and move it.
			origin=(Angle==0)?grapher.RealToPoint(points[0]):new System.Drawing.Point(0,0);
			if(string.IsNullOrEmpty(this.FontStyle.Name))
				this.FontStyle.Name="Arial";
			GraphicsPath gp=new GraphicsPath();
			gp.AddString(this.Text, new System.Drawing.FontFamily(this.FontStyle.Name),
				(int)this.FontStyle.Style, h, origin, System.Drawing.StringFormat.GenericTypographic);

			return gp;
		}

		public override void UpdateControlPoint(int index, PointReal Value)
		{
			Points.BeginUpdate();
			PointReal midBottom = new PointReal();
			try
			{
				PointReal a, b;
				MatrixReal m;
				Vector currPoints=this.Points;
				// Indices follow GetControlPoints: 0, 2, 4 and 6 are the corners Points[0] to
				// Points[3], the odd indices 1 to 7 are edge midpoints, 8 is the centre and 9 is
				// the rotate handle. Where Points[0] changes, Points[4] is set to match it.
				switch(index)
				{
					case 0:
						currPoints[0]=Value;
						currPoints[4]=Value;
						currPoints[1]=Globals.Perpend(Value, currPoints[1], currPoints[2]);
						currPoints[3]=Globals.Perpend(Value, currPoints[2], currPoints[3]);
						break;
					case 1:
						currPoints[0]=Globals.Perpend(Value, currPoints[0], currPoints[3]);
						currPoints[4]=currPoints[0];
						currPoints[1]=Globals.Perpend(Value, currPoints[1], currPoints[2]);
						break;
					case 2:
						currPoints[1]=Value;
						currPoints[0]=Globals.Perpend(Value, currPoints[0], currPoints[3]);
						currPoints[4]=currPoints[0];
						currPoints[2]=Globals.Perpend(Value, currPoints[2], currPoints[3]);
						break;
					case 3:
						currPoints[1]=Globals.Perpend(Value, currPoints[0], currPoints[1]);
						currPoints[2]=Globals.Perpend(Value, currPoints[2], currPoints[3]);
						break;
					case 4:
						currPoints[2]=Value;
						currPoints[1]=Globals.Perpend(Value, currPoints[0], currPoints[1]);
						currPoints[3]=Globals.Perpend(Value, currPoints[0], currPoints[3]);
						break;
					case 5:
						currPoints[2]=Globals.Perpend(Value, currPoints[1], currPoints[2]);
						currPoints[3]=Globals.Perpend(Value, currPoints[0], currPoints[3]);
						break;
					case 6:
						currPoints[3]=Value;
						currPoints[0]=Globals.Perpend(Value, currPoints[0], currPoints[1]);
						currPoints[4]=currPoints[0];
						currPoints[2]=Globals.Perpend(Value, currPoints[1], currPoints[2]);
						break;
					case 7:
						currPoints[3]=Globals.Perpend(Value, currPoints[2], currPoints[3]);
						currPoints[0]=Globals.Perpend(Value, currPoints[0], currPoints[1]);
						currPoints[4]=currPoints[0];
						break;
					case 8:
						// Every point moves by Value minus the centroid, so the centroid lands on
						// Value.
						Centroid(out midBottom.X, out midBottom.Y);
						m=MatrixReal.Translate2D(Value.X-midBottom.X, Value.Y-midBottom.Y);
						for (int i=0; i<currPoints.Count; i++)
							currPoints[i]=MatrixReal.TransformPoint2D(currPoints[i], m);
						break;
					case 9:
						Centroid(out midBottom.X, out midBottom.Y);
						// b is the rotate handle's current position, so the box turns about the
						// centroid by the angle between b and Value. Angle is then read back from
						// the edge Points[0] to Points[3].
						a=new PointReal((currPoints[2].X+currPoints[3].X)/2, (currPoints[2].Y+currPoints[3].Y)/2);
						b=new PointReal((midBottom.X+a.X)/2, (midBottom.Y+a.Y)/2);
						double ang0=Globals.Angle2D(b, midBottom);
						double ang=Globals.Angle2D(Value, midBottom);
						m=MatrixReal.Rotate2D(ang-ang0, midBottom);
						for (int i=0; i<currPoints.Count; i++)
							currPoints[i]=MatrixReal.TransformPoint2D(currPoints[i], m);
						this.Angle=Globals.Angle2D(currPoints[0], currPoints[3]);
						break;
				}
			}
			finally
			{
				Points.EndUpdate();
			}
		}
		public void MakePolyPoints(Grapher grapher)
		{
			DoPolyPoints(grapher, Points[0], false);
		}
		public void MakePolyPoints(Grapher grapher, PointReal XY)
		{
			DoPolyPoints(grapher, XY, true);
		}

		public override Vector GetControlPoints()
		{
			Vector cpArr=new Vector(10);
			// A box that does not have five points is rebuilt first so the indexes below exist.
			if (Points == null || Points.Count != 5)
				UpdateBounds();
			Vector pts=Points;
			cpArr.Add(pts[0]);
			cpArr.Add((pts[0].X+pts[1].X)/2, (pts[0].Y+pts[1].Y)/2);
			cpArr.Add(pts[1]);
			cpArr.Add((pts[1].X+pts[2].X)/2, (pts[1].Y+pts[2].Y)/2);
			cpArr.Add(pts[2]);
			cpArr.Add((pts[2].X+pts[3].X)/2, (pts[2].Y+pts[3].Y)/2);
			cpArr.Add(pts[3]);
			cpArr.Add((pts[0].X+pts[3].X)/2, (pts[0].Y+pts[3].Y)/2);
			PointReal center;
			Centroid(out center.X, out center.Y);
			cpArr.Add(center);
			// The rotate handle lies halfway between the centre and cpArr[5], the midpoint of
			// Points[2] and Points[3].
			cpArr.Add((center.X+cpArr[5].X)/2, (center.Y+cpArr[5].Y)/2);
			return cpArr;
		}
		public override ControlPointType GetControlPointType(int index)
		{
			ControlPointType result=ControlPointType.Node;
			if(index==8) result=ControlPointType.Move;
			else if(index==9) result=ControlPointType.Rotate;
			return result;
		}
		public override bool ContainsValidInfo()
		{
			return Points.Count>0;
		}

		protected void CalcWidth(Grapher grapher)
		{
			DoCalcWidth(grapher);
		}

		protected void DoCalcWidth(Grapher grapher)
		{
			if(string.IsNullOrEmpty(this._Text)) return;
			// The font size is at least 2 points. The text is measured within a 1000×1000 pixel
			// area, and 2 pixels are added before converting to real units.
			float hh=Math.Max(2, this._FontHeightInPoints);
			// we'll use the font height Without grapher param
			using (System.Drawing.Font f=new System.Drawing.Font(this._FontStyle.Name, hh, this._FontStyle.Style, System.Drawing.GraphicsUnit.Point))
			{
				// extended text may wrap, plain text is measured on a single line
				TextFormatFlags tff=(this is TextExShape)?TextFormatFlags.WordBreak:TextFormatFlags.SingleLine;
				System.Drawing.Size sz=TextRenderer.MeasureText(this._Text, f,new System.Drawing.Size(1000,1000), tff);
				this._Width=grapher.PixelsToRealX(sz.Width + 2);
				if(this is TextExShape)
					((TextExShape)this).Height=grapher.PixelsToRealY(sz.Height) + hh;
			}
		}

		public virtual void DoPolyPoints(Grapher grapher, PointReal xy, bool byCenter)
		{
			PopulatePoints();
			PointReal p=xy;
			double w = this._Width;
			double h = 0;
			double th = grapher != null ? grapher.PointsToRealY(this._FontHeightInPoints) : this._FontHeightInPoints;
			// Text containing the Keys.Enter character is treated as several lines; for example,
			// two lines give h = 2 × th.
			if ((this.Text != null) && (this.Text.IndexOf(Convert.ToChar(Keys.Enter)) >= 0))
			{
				string[] tarr = this.Text.Split(Convert.ToChar(Keys.Enter));
				h = tarr.Length * th;
				tarr = null;
			}
			else
				h = th;
			// When the caller already holds an update, the caller also owns EndUpdate. CanGrow is
			// restored to its earlier value.
			bool internalUpdate = Points.InUpdate();
			if (!internalUpdate)
				Points.BeginUpdate();
			bool grow = Points.CanGrow;
			Points.CanGrow = true;
			try
			{
				// byCenter treats xy as the box centre: with p=(10,20), w=30 and h=5, the base
				// moves to (-5,17.5).
				if (byCenter)
				{
					p.X -= w / 2;
					p.Y -= h / 2;
				}
				// Unrotated example with p=(10,20), w=30 and h=5: the corners are (10,20),
				// (10,15), (40,15) and (40,20). With an Angle, the three corners other than the
				// base turn about p.
				Points[0] = p;
				Points[1] = new PointReal(p.X, p.Y - h);
				Points[2] = new PointReal(p.X + w, Points[1].Y);
				Points[3] = new PointReal(Points[2].X, p.Y);
				
				if(this.Angle!=0)
				{
					MatrixReal m=MatrixReal.Rotate2D(this.Angle, p);
					Points[1]=MatrixReal.TransformPoint2D(Points[1], m);
					Points[2]=MatrixReal.TransformPoint2D(Points[2], m);
					Points[3]=MatrixReal.TransformPoint2D(Points[3], m);
				}
				Points[4] = Points[0];
			}
			finally
			{
				if (!internalUpdate)
					Points.EndUpdate();
				Points.CanGrow = grow;
			}
		}
	}
}
