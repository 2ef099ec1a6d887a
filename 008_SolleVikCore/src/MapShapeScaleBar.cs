using System;
using System.IO;
using System.Drawing;
using System.Xml;
using System.ComponentModel;

namespace SolleVik.Core
{
	/// <summary>
	/// Defines the object to manage MapShape properties and behaviours.
	/// </summary>
	[TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class MapShapeScaleBar
	{
		/// <summary>
		/// Stores the map shape whose scale bar belongs to.
		/// </summary>
		private MapShape _mapShape;

		/// <summary>
		/// Stores the points defining the scale bar bounds.
		/// </summary>
		private Vector _Points = new Vector(2);

		/// <summary>
		/// The points defining the scale bar bounds.
		/// </summary>
		/// <seealso cref="_Points"/>
		[Browsable(false)]
		public Vector Points { get { return _Points; } }

		/// <summary>
		/// Stores the font name.
		/// </summary>
		private string _FontName = "Arial";

		/// <summary>
		/// The font name.
		/// </summary>
		/// <seealso cref="_FontName"/>
		[Description("The font name.")]
		[DefaultValue("Arial")]
		public string FontName
		{
			get { return _FontName; }
			set { _FontName = value; }
		}

		/// <summary>
		/// Stores the font color.
		/// </summary>
		private Color _FontColor = Color.RoyalBlue;

		/// <summary>
		/// The font color of the scale bar.
		/// </summary>
		/// <seealso cref="_FontColor"/>
		[Description("Font color")]
		public Color FontColor
		{
			get { return _FontColor; }
			set { _FontColor = value; }
		}

		/// <summary>
		/// Reset and ShouldSerialize methods stand in for DefaultValue, which cannot hold a Color
		/// constant; the property grid finds them by name. Keep the colour equal to the field
		/// initializer.
		/// </summary>
		private void ResetFontColor()
		{
			this._FontColor = Color.RoyalBlue;
		}

		private bool ShouldSerializeFontColor()
		{
			return this._FontColor != Color.RoyalBlue;
		}

		/// <summary>
		/// Stores the font size.
		/// </summary>
		private float _FontSize = 7.0f;

		/// <summary>
		/// The size of the font.
		/// </summary>
		/// <seealso cref="_FontSize"/>
		[Description("Font size in points")]
		[DefaultValue(7.0f)]
		public float FontSize
		{
			get { return _FontSize; }
			set { _FontSize = value; }
		}

		/// <summary>
		/// Stores the font style.
		/// </summary>
		private System.Drawing.FontStyle _FontStyle;

		/// <summary>
		/// The text font style.
		/// </summary>
		/// <seealso cref="_FontStyle"/>
		[Description("Font style")]
		[DefaultValue(System.Drawing.FontStyle.Regular)]
		public System.Drawing.FontStyle FontStyle
		{
			get { return _FontStyle; }
			set { _FontStyle = value; }
		}

		/// <summary>
		/// Stores the background color if not _transparent.
		/// </summary>
		private Color _BackColor = Color.FromKnownColor(KnownColor.Info);

		/// <summary>
		/// The background color if not _transparent.
		/// </summary>
		/// <seealso cref="_Transparent"/>
		/// <seealso cref="_BackColor"/>
		[Description("Background color if not _transparent.")]
		public Color BackColor
		{
			get { return _BackColor; }
			set { _BackColor = value; }
		}

		/// <summary>
		/// Same pattern as FontColor, with Info as the default.
		/// </summary>
		private void ResetBackColor()
		{
			this._BackColor = Color.FromKnownColor(KnownColor.Info);
		}

		private bool ShouldSerializeBackColor()
		{
			return this._BackColor != Color.FromKnownColor(KnownColor.Info);
		}

		/// <summary>
		/// Stores the blocks appearance.
		/// </summary>
		private BarAppearance _Appearance = BarAppearance.Blockalternate;

		/// <summary>
		/// The blocks _appearance.
		/// </summary>
		/// <seealso cref="_Appearance"/>
		[Description("The blocks _appearance.")]
		[DefaultValue(BarAppearance.Blockalternate)]
		public BarAppearance Appearance
		{
			get { return _Appearance; }
			set { _Appearance = value; }
		}

		/// <summary>
		/// Stores the pen configuration for the lines.
		/// </summary>
		private PenStyle _LinesPen = new PenStyle();

		/// <summary>
		/// The pen configuration for the lines. The pen width is considered in pixels.
		/// </summary>
		/// <seealso cref="_LinesPen"/>
		[Description("The pen configuration for the lines. The pen width is considered in pixels.")]
		public PenStyle PenStyle
		{
			get { return _LinesPen; }
		}

		/// <summary>
		/// Stores the brush configuration for the minor scale.
		/// </summary>
		private BrushStyle _MinorBrush = new BrushStyle();

		/// <summary>
		/// The brush configuration of the minor scale.
		/// </summary>
		/// <seealso cref="_MinorBrush"/>
		[Description("The brush configuration of the minor scale.")]
		public BrushStyle MinorBrush
		{
			get { return _MinorBrush; }
		}

		/// <summary>
		/// Stores the brush configuration for the major scale.
		/// </summary>
		private BrushStyle _MajorBrush = new BrushStyle();

		/// <summary>
		/// The brush configuration of the major scale.
		/// </summary>
		/// <seealso cref="_MajorBrush"/>
		[Description("The brush configuration of the major scale.")]
		public BrushStyle MajorBrush
		{
			get { return _MajorBrush; }
		}

		/// <summary>
		/// Stores the length of the intervals to draw in measure units.
		/// </summary>
		private double _IntervalLength = 1.0;

		/// <summary>
		/// Length for every interval.
		/// </summary>
		/// <seealso cref="_IntervalLength"/>
		[Description("Length for every interval.")]
		[DefaultValue(1.0)]
		public double IntervalLength
		{
			get { return _IntervalLength; }
			set { _IntervalLength = value; }
		}

		/// <summary>
		/// Stores the number of intervals to draw.
		/// </summary>
		private int _intervalNumber = 2;

		/// <summary>
		/// Number of intervals to render.
		/// </summary>
		/// <seealso cref="_intervalNumber"/>
		[Description("Number of intervals to render.")]
		[DefaultValue(2)]
		public int IntervalNumber
		{
			get { return _intervalNumber; }
			set { _intervalNumber = value; }
		}

		/// <summary>
		/// Stores the number of decimals to show for measures.
		/// </summary>
		private int _NumDecimals = 0;

		/// <summary>
		/// Number of decimals to show for measures.
		/// </summary>
		/// <seealso cref="_NumDecimals"/>
		[Description("Number of decimals to show for measures.")]
		[DefaultValue(0)]
		public int NumDecimals
		{
			get { return _NumDecimals; }
			set { _NumDecimals = value; }
		}

		/// <summary>
		/// Stores the needed with to display a scale bar.
		/// </summary>
		private double _neededWidth;

		/// <summary>
		/// The needed with to display a scale bar.
		/// </summary>
		/// <seealso cref="_neededWidth"/>
		[Browsable(false)]
		public double NeededWidth
		{
			get { return _neededWidth; }
		}

		/// <summary>
		/// Stores the measure units to which the distances are showed.
		/// </summary>
		private CoordUnits _Units = CoordUnits.m;

		/// <summary>
		/// Units to which the measures are displayed.
		/// </summary>
		/// <seealso cref="_Units"/>
		[Description("Units to which the measures are displayed.")]
		[DefaultValue(CoordUnits.m)]
		public CoordUnits Units
		{
			get { return _Units; }
			set { _Units = value; }
		}

		/// <summary>
		/// Stores whether to show the trailing zeros in distances.
		/// </summary>
		private bool _ShowTrailingZeros;

		/// <summary>
		/// Defines if trailing are displayed for text distance.
		/// </summary>
		/// <seealso cref="_ShowTrailingZeros"/>
		[DefaultValue(false)]
		[Description("Defines if trailing are displayed for text distance.")]
		public bool ShowTrailingZeros
		{
			get { return _ShowTrailingZeros; }
			set { _ShowTrailingZeros = value; }
		}

		/// <summary>
		/// Stores whether the scale bar background is _transparent.
		/// </summary>
		private bool _Transparent = true;

		/// <summary>
		/// Defines if the background is _transparent.
		/// </summary>
		/// <seealso cref="_Transparent"/>
		[DefaultValue(true)]
		[Description("Defines if the background is _transparent.")]
		public bool Transparent
		{
			get { return _Transparent; }
			set { _Transparent = value; }
		}

		/// <summary>
		/// Stores whether the scale bar is visible or not.
		/// </summary>
		private bool _Visible = false;

		/// <summary>
		/// Defines if the scale bar is visible.
		/// </summary>
		/// <seealso cref="_Visible"/>
		[DefaultValue(false)]
		[Description("Defines if the scale bar is visible.")]
		public bool Visible
		{
			get { return _Visible; }
			set { _Visible = value; }
		}

		/// <summary>
		/// Gets or sets the bounds for the scale bar.
		/// </summary>
		/// <seealso cref="_Points"/>
		[Browsable(false)]
		public RectReal Bounds
		{
			// Points[0] and Points[1] are the two corners; BeginUpdate and EndUpdate wrap the pair
			// so both corners change as one update.
			get	{ return new RectReal(_Points[0], _Points[1]);	}
			set { _Points.BeginUpdate(); _Points[0] = value.Emin; _Points[1] = value.Emax; _Points.EndUpdate(); }
		}

		/// <summary>
		/// Gets or sets the height for the scale bar.
		/// </summary>
		/// <seealso cref="_Points"/>
		[Description("The height of the scale bar.")]
		public double Height
		{
			get { return _Points[1].Y - _Points[0].Y; }
			// Only the second point moves; the first corner stays as the anchor.
			set { _Points[1] = new PointReal(_Points[1].X, _Points[0].Y + value); }
		}

		/// <summary>
		/// Initializes a new instance of the MapShapeScaleBar class for the specified MapShape.
		/// </summary>
		/// <param name="mapShape">The MapShape to which this scale bar belongs to.</param>
		public MapShapeScaleBar(MapShape mapShape)
		{
			_mapShape = mapShape;
			// Two points always exist, since Bounds, Height and Reposition index 0 and 1 directly.
			// Both start at the origin, so Reposition gives the first size.
			_Points.Add(new PointReal(0.0, 0.0));
			_Points.Add(new PointReal(0.0, 0.0)); 
			_LinesPen.Style = LineStyle.Solid;
			_LinesPen.Color = Color.RoyalBlue;
			_LinesPen.Weight = 0.0f;
			_MajorBrush.Style = FillStyle.Solid;
			_MajorBrush.Color = Color.RoyalBlue;
			_MinorBrush.Style = FillStyle.Solid;
			_MinorBrush.Color = Color.FromArgb(255, 255, 128);
		}

		/// <summary>
		/// Gets the bounds for the Mapshape in a RectReal structure.
		/// </summary>
		/// <returns>Bounds for the MapShape.</returns>
		private RectReal MapShapeBounds()
		{
			return Globals.ReorderRect2D(_mapShape.Bounds);
		}

		/// <summary>
		/// Forces the repositioning of the bounds for this scale bar if it has no valid size.
		/// </summary>
		public void Reposition()
		{
			// Only zero extents are replaced, with 1 by 0.25 in inches, scaled for mm (25.4 by
			// 6.35) or cm (2.54 by 0.635). A negative extent is kept as it is, though it still
			// causes the second point to be rewritten.
			double w = _Points[1].X - _Points[0].X;
			double h = _Points[1].Y - _Points[0].Y;
			bool setw, seth;
			if (w <= 0 || h <= 0)
			{
				setw = false;
				seth = false;
				if (w == 0) { w = 1; setw = true; }
				if (h == 0) { h = .25; seth = true; }
				switch (_mapShape.PaperUnits)
				{
					case ScaleUnits.Mms:
						if (setw) w *= 25.4;
						if (seth) h *= 25.4;
						break;
					case ScaleUnits.Cms:
						if (setw) w *= 2.54;
						if (seth) h *= 2.54;
						break;
				}
				_Points[1] = new PointReal(_Points[0].X + w, _Points[0].Y + h);
			}
		}

		/// <summary>
		/// Makes the appropriate drawing of the mapshape scalebar.
		/// </summary>
		/// <param name="PageGrapher">Grapher to be used to move through the page units.</param>
		/// <param name="MapGrapher">Grapher to be used to move through the map units.</param>
		/// <param name="graphics">Object to use to draw over the optional bitmap.</param>
		/// <param name="ds">Gis to be used to convert units from the _mapShape's projection (must correspond to the MapGrapher).</param>
		public void PaintTo(Grapher PageGrapher, Grapher MapGrapher, System.Drawing.Graphics graphics, Gis ds)
		{
			double distance, distances = 0;
			bool swithc = true;
			RectangleF area;
			RectangleF scaleBar;
			RectangleF currentBar;
			float maxHeightText = 0;
			double pageGap;
			float textOffset = 0;
			if (!this._Visible) return;
			// 1/72 inch, converted to paper units and then to pixels.
			float gap = 0.0138888888888889f; //2 pixels aprox in 144 ppi
			if (_mapShape.PaperUnits == ScaleUnits.Mms) gap *= 25.4f; else if (_mapShape.PaperUnits == ScaleUnits.Cms) gap *= 2.54f;
			gap = PageGrapher.RealToPixelsY(gap);
			// Points to inches (1/72), then to paper units, then to a point size for the page
			// scale. For example 7 pt is about 0.097 inch, or 2.47 mm.
			float newSize = _FontSize * 1f / 72f;
			if (_mapShape.PaperUnits == ScaleUnits.Mms) newSize *= 25.4f; else if (_mapShape.PaperUnits == ScaleUnits.Cms) newSize *= 2.54f;
			newSize = PageGrapher.RealToPointsY(newSize);
			Font font = new Font(this._FontName, newSize, this._FontStyle);
			Reposition();
			area = PageGrapher.RealToRectF(Bounds);
			if (!_Transparent) graphics.FillRectangle(new SolidBrush(this._BackColor), area);
			// distances is still 0 here, so this measures the first label, whose half width sets
			// how far the bar starts from the left edge.
			if (!this._ShowTrailingZeros && distances == (int)distances)
				textOffset = graphics.MeasureString(distances.ToString(), font).Width;
			else
				textOffset = graphics.MeasureString(String.Format("{0:N" + this.NumDecimals.ToString() + "}", distances), font).Width;
			
			// Used only to measure text height; the drawn suffix comes from Units.
			string safeSuffix = Globals.ProjectionUnits[(int)_mapShape.PaperUnits].Id.ToString();
			RectReal win = MapGrapher.CurrentParams.VisualWindow;
			RectReal delta = MapShapeBounds();
			double distanceInMm = 1;
			
			if (_mapShape.PaperUnits == ScaleUnits.Mms) distanceInMm /= 25.4; else if (_mapShape.PaperUnits == ScaleUnits.Cms) distanceInMm /= 2.54;
			// Map distance covered by one interval: the interval's page length as a share of the
			// map shape's page width, times the visible map width. With paper in inches, a shape
			// 10 wide showing 5000 map units and IntervalLength 1 gives 500.
			pageGap = distanceInMm * _IntervalLength / delta.Width * win.Width;
			// Pixel step between blocks, applied after each block is drawn.
			float w = PageGrapher.RealToPixelsX(distanceInMm * _IntervalLength);
			
			SizeF meSizeF = graphics.MeasureString("0", font);
			SizeF suSizeF = graphics.MeasureString(safeSuffix, font);
			maxHeightText =Math.Max(meSizeF.Height, suSizeF.Height);
			distances = 0;
			// Measures every label so the bar starts below the tallest one.
			for (int i = 1; i <= this._intervalNumber; i++)
			{
				distances += pageGap;
				distance = ds != null ? ds.DistanceFromMapUnits(distances, this._Units) : distances;
				maxHeightText = (float)Math.Max(graphics.MeasureString(distance.ToString(), font).Height, maxHeightText);
			}
			
			float blockWidth = PageGrapher.RealToPixelsX(this._IntervalLength);
			float upper = area.Top + maxHeightText + gap;
			// The bar sits below the labels plus gap and starts half a label width in, so the "0"
			// label centred on its left edge stays inside the area.
			scaleBar = new RectangleF(area.Left + textOffset / 2.0f + gap, upper,  blockWidth, (float)area.Height - maxHeightText - gap);
			
			Brush actBrush;
			Brush minorBrush = this._MinorBrush.CreateBrush();
			Brush majorBrush = this._MajorBrush.CreateBrush();
			Brush textbrush = new SolidBrush(this._FontColor);
			// The pen weight is converted through MapGrapher.
			float pW = MapGrapher.GetPenWeight(_LinesPen.Weight);
			Pen p = this._LinesPen.CreatePen(pW);
			try
			{
				distances = 0;
				for (int i = 1; i <= this._intervalNumber; i++)
				{
					if (this._Appearance == BarAppearance.Blockalternate)
					{
						// Each interval becomes two half-height blocks with opposite brushes, and
						// swithc flips per interval, giving a checkered bar.
						float middleYpoint = (scaleBar.Bottom - scaleBar.Top) / 2;
						currentBar = new RectangleF(scaleBar.Location, new SizeF(scaleBar.Width, middleYpoint));  // up mitges (2 blocs)
						actBrush = swithc ? majorBrush : minorBrush;
						graphics.FillRectangle(actBrush, new RectangleF(currentBar.Left, currentBar.Top, currentBar.Width, currentBar.Height));
						graphics.DrawRectangle(p, currentBar.Left, currentBar.Top, currentBar.Width, currentBar.Height);
						// The lower half starts one pixel up so its outline overlaps the bottom
						// edge of the upper half.
						currentBar = new RectangleF(new PointF(currentBar.Left,  currentBar.Bottom - 1), new SizeF(currentBar.Width,middleYpoint));
						actBrush = swithc ? minorBrush : majorBrush;
						graphics.FillRectangle(actBrush, new RectangleF(currentBar.Left, currentBar.Top, currentBar.Width, currentBar.Height));
						graphics.DrawRectangle(p, currentBar.Left, currentBar.Top, currentBar.Width, currentBar.Height);
					}
					else if (this._Appearance == BarAppearance.Block)
					{
						actBrush = swithc ? majorBrush : minorBrush;
						graphics.FillRectangle(actBrush, new RectangleF(scaleBar.Left, scaleBar.Top, scaleBar.Width, scaleBar.Height));
						graphics.DrawRectangle(p, scaleBar.Left, scaleBar.Top, scaleBar.Width, scaleBar.Height);
					}
					else
					{
						graphics.DrawLine(p, scaleBar.Left, scaleBar.Top, scaleBar.Left, scaleBar.Bottom);
						graphics.DrawLine(p, scaleBar.Left, scaleBar.Bottom, scaleBar.Right, scaleBar.Bottom);
						graphics.DrawLine(p, scaleBar.Right, scaleBar.Bottom, scaleBar.Right, scaleBar.Top);
					}
					// The label at the left edge of a block shows the distance up to that block,
					// so the first one is 0.
					distance = ds != null ? ds.DistanceFromMapUnits(distances, this._Units) : distances;
					// Whole values print plainly when trailing zeros are hidden; otherwise the
					// culture's N format with NumDecimals applies, e.g. 1500 with NumDecimals 2
					// gives "1,500.00" in en-US.
					string text = !this._ShowTrailingZeros && distance == (int)distance ? 
						distance.ToString() : String.Format("{0:N" + this._NumDecimals.ToString() + "}", distance);
					textOffset = graphics.MeasureString(text, font).Width;
					graphics.DrawString(text, font, textbrush, scaleBar.Left - textOffset / 2, area.Top);
					scaleBar.Offset(w - gap, 0);
					distances += pageGap;
					swithc = !swithc;
				}
				// After the loop distances holds the full length, labelled at the right end with
				// the unit suffix.
				distance = ds != null ? ds.DistanceFromMapUnits(distances, this._Units) : distances;
				string lastText = !this._ShowTrailingZeros && distance == (int)distance ? 
					distance.ToString() : String.Format("{0:N" + this._NumDecimals.ToString() + "}", distance);
				textOffset = graphics.MeasureString(lastText, font).Width;
				string lastSuffix = Globals.ProjectionUnits[(int)this._Units].Id.ToString();
				graphics.DrawString(lastText + " " + lastSuffix, font,
					textbrush, scaleBar.Left - textOffset / 2, area.Top + gap);
				SizeF lastTextSize = graphics.MeasureString(lastText + " " + lastSuffix, font);
				//*** Measure the required width
				this._neededWidth = PageGrapher.PixelsToRealX(scaleBar.Left - textOffset / 2 + lastTextSize.Width - area.Left);
				// ***  Reset the needed width
				this._Points[1] = new PointReal(this._Points[0].X + this._neededWidth, this._Points[1].Y);
			}
			finally
			{
				// Brushes, pen and font are disposed even when drawing throws.
				majorBrush.Dispose();
				minorBrush.Dispose();
				textbrush.Dispose();
				p.Dispose();
				font.Dispose();
			}
		}
		/// <summary>
		/// Loads the map shape bar from a binary file stream.
		///  IMPORTANT: Call this function only after calling base.LoadFromStream.
		/// </summary> 
		/// <param name="r">Binary file stream to read from.</param> 
		public void LoadFromStream(BinaryReader r)
		{
		  // Fields are read in exactly the order SaveToStream writes them; any change must be made
		  // in both.
		  this._Points.LoadFromStream(r);
		  // A 0 flag byte means no name was stored; an empty name is saved that way and so reloads
		  // as "Arial".
		  this._FontName = (r.ReadByte() == 0 ? "Arial" : r.ReadString());
		  this._FontColor = Globals.ReadColor(r);
		  this._FontSize = r.ReadSingle();
		  this._FontStyle = (System.Drawing.FontStyle)r.ReadInt32();
		  this._BackColor = Globals.ReadColor(r);
		  // Enums travel as one byte, so their values must stay within 0 to 255.
		  this._Appearance = (BarAppearance)r.ReadByte();
		  this._LinesPen.LoadFromStream(r);
		  this._MinorBrush.LoadFromStream(r);
		  this._MajorBrush.LoadFromStream(r);
		  this._IntervalLength = r.ReadDouble();
		  this._intervalNumber = r.ReadInt32();
		  this._NumDecimals = r.ReadInt32();
		  this._Units = (CoordUnits)r.ReadByte();
		  this._ShowTrailingZeros = r.ReadBoolean();
		  this._Transparent = r.ReadBoolean();
		  this._Visible = r.ReadBoolean();
		}
		/// <summary>
		/// Loads the MapShapeScaleBar from an XmlReader.
		/// </summary>
		/// <param name="reader">XmlReader to read from.</param>
		public void LoadFromXml(XmlReader reader, string localName)
		{
			// Reads until the end element named localName, compared ignoring case. Unknown
			// elements are skipped, and values with no element keep their current state.
			while (reader.Read())
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						if (String.Compare(reader.LocalName, "Points", true) == 0) this._Points.LoadFromXml(reader, "Points");
						else if (String.Compare(reader.LocalName, "FontName", true) == 0) this._FontName = reader.ReadString();
						else if (String.Compare(reader.LocalName, "FontColor", true) == 0) this._FontColor = System.Drawing.Color.FromArgb(System.Xml.XmlConvert.ToInt32(reader.ReadString()));
						else if (String.Compare(reader.LocalName, "FontSize", true) == 0) this._FontSize = System.Xml.XmlConvert.ToSingle(reader.ReadString());
						else if (String.Compare(reader.LocalName, "Style", true) == 0) this._FontStyle = Globals.LoadFontStyleFromXml(reader, "Style");
						else if (String.Compare(reader.LocalName, "BackColor", true) == 0) this._BackColor = System.Drawing.Color.FromArgb(System.Xml.XmlConvert.ToInt32(reader.ReadString()));
						else if (String.Compare(reader.LocalName, "Appearance", true) == 0) this._Appearance = (BarAppearance)Enum.Parse(typeof(BarAppearance), reader.ReadString(), true);
						else if (String.Compare(reader.LocalName, "LinesPen", true) == 0) this._LinesPen.LoadFromXml(reader, "LinesPen");
						else if (String.Compare(reader.LocalName, "MinorBrush", true) == 0) this._MinorBrush.LoadFromXml(reader, "MinorBrush");
						else if (String.Compare(reader.LocalName, "MajorBrush", true) == 0) this._MajorBrush.LoadFromXml(reader, "MajorBrush");
						else if (String.Compare(reader.LocalName, "IntervalLength", true) == 0) this._IntervalLength = XmlConvert.ToDouble(reader.ReadString());
						else if (String.Compare(reader.LocalName, "IntervalNumber", true) == 0) this._intervalNumber = System.Xml.XmlConvert.ToInt32(reader.ReadString());
						else if (String.Compare(reader.LocalName, "NumDecimals", true) == 0) this._NumDecimals = System.Xml.XmlConvert.ToInt32(reader.ReadString());
						else if (String.Compare(reader.LocalName, "Units", true) == 0) this._Units = (CoordUnits)Enum.Parse(typeof(CoordUnits), reader.ReadString(), true);
						else if (String.Compare(reader.LocalName, "ShowTrailingZeros", true) == 0) this._ShowTrailingZeros = XmlConvert.ToBoolean(reader.ReadString());
						else if (String.Compare(reader.LocalName, "Transparent", true) == 0) this._Transparent = XmlConvert.ToBoolean(reader.ReadString());
						else if (String.Compare(reader.LocalName, "Visible", true) == 0) this._Visible = XmlConvert.ToBoolean(reader.ReadString());
						break;
					case XmlNodeType.EndElement:
						if (String.Compare(localName, reader.LocalName, true) == 0) return;
						break;
				}
			}
		}
		/// <summary>
		/// Saves the mapshapebar to an XmlWriter.
		/// </summary>
		/// <param name="writer">XmlWriter to write to.</param>
		public void SaveToXml(XmlWriter writer, string localName)
		{
			writer.WriteStartElement(localName);
			this._Points.SaveToXml(writer, "Points");
			writer.WriteElementString("FontName", this._FontName);
			// Colours are stored as ARGB integers and rebuilt with Color.FromArgb on load.
			writer.WriteElementString("FontColor", XmlConvert.ToString(this._FontColor.ToArgb()));
			writer.WriteElementString("FontSize", XmlConvert.ToString(this._FontSize));
			Globals.SaveFontStyleToXml(writer, "Style", this._FontStyle);
			writer.WriteElementString("BackColor", XmlConvert.ToString(this._BackColor.ToArgb()));
			// Enums are stored by name and parsed ignoring case, so renaming a member breaks
			// existing files.
			writer.WriteElementString("Appearance", this._Appearance.ToString());
			this._LinesPen.SaveToXml(writer, "LinesPen");
			this._MinorBrush.SaveToXml(writer, "MinorBrush");
			this._MajorBrush.SaveToXml(writer, "MajorBrush");
			writer.WriteElementString("IntervalLength", XmlConvert.ToString(this._IntervalLength));
			writer.WriteElementString("IntervalNumber", XmlConvert.ToString(this._intervalNumber));
			writer.WriteElementString("NumDecimals", XmlConvert.ToString(this._NumDecimals));
			writer.WriteElementString("Units", this._Units.ToString());
			writer.WriteElementString("ShowTrailingZeros", XmlConvert.ToString(this._ShowTrailingZeros));
			writer.WriteElementString("Transparent", XmlConvert.ToString(this._Transparent));
			writer.WriteElementString("Visible", XmlConvert.ToString(this._Visible));
			writer.WriteEndElement();
		}
		/// <summary>
		/// Saves the information about the map shape ScaleBar to a BinaryWriter stream.
		/// IMPORTANT: Call this function only after calling base.SaveToStream.
		/// </summary>
		/// <param name="w">BinaryWriter stream to write changes to.</param>
		public void SaveToStream(BinaryWriter w)
		{
			this._Points.SaveToStream(w);
			// The flag byte lets an empty name be skipped; LoadFromStream reads the string only
			// when the flag is nonzero.
			byte numByte = (this._FontName.Length > 0 ? (byte)1 : (byte)0);
			w.Write(numByte);
			if (numByte != 0) w.Write(this._FontName);
			Globals.WriteColor(this._FontColor, w);
			w.Write(this._FontSize);
			int styleNum = (int)this._FontStyle;
			w.Write(styleNum);
			Globals.WriteColor(this._BackColor, w);
			numByte = (byte)this._Appearance;
			w.Write(numByte);
			this._LinesPen.SaveToStream(w);
			this._MinorBrush.SaveToStream(w);
			this._MajorBrush.SaveToStream(w);
			w.Write(this._IntervalLength);
			w.Write(this._intervalNumber);
			w.Write(this._NumDecimals);
			numByte = (byte)this._Units;
			w.Write(numByte);
			w.Write(this._ShowTrailingZeros);
			w.Write(this._Transparent);
			w.Write(this._Visible);
		}
	}
}
