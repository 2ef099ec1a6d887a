using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Klasa <see cref="ScaleBar"/> definira liniju za prikazivanje odnosa razmjere unutar mape.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class ScaleBar
	{
		/// <summary>
		/// Privatna varijabla za određivanje da li će se na skali razmjere prikazati decimale za vrijednost 0
		/// </summary>
		private bool _showTrailingZeros;
		/// <summary>
		/// Privatna varijabla za određivanje slova skale razmjere
		/// </summary>
		private Font _font = new Font("Arial", 7f, GraphicsUnit.Point);

		/// <summary>
		/// Privatna varijabla za boju slova skale razmjere
		/// </summary>
		private Color _fontColor = Color.RoyalBlue;
		/// <summary>
		/// Privatna varijabla za boju pozadine skale razmjere
		/// </summary>
		private Color _backColor = Color.FromKnownColor(KnownColor.Info);
		/// <summary>
		/// Privatna varijabla koja određuje prikaz skale razmjere u intervalima
		/// </summary>
		private BarAppearance _appearance = BarAppearance.Blockalternate;
		/// <summary>
		/// Privatna varijabla koja određuje koja će se crta koristiti za crtanje skale razmjere
		/// </summary>
		private PenStyle _linesPen = new PenStyle();
		/// <summary>
		/// Privatna varijabla koja određuje način popunjavanja glavnog intervala skale razmjere
		/// </summary>
		private BrushStyle _minorBrush = new BrushStyle();
		/// <summary>
		/// Privatna varijabla koja određuje način popunjavanja drugog intervala skale razmjere
		/// </summary>
		private BrushStyle _majorBrush = new BrushStyle();
		/// <summary>
		/// Privatna varijabla koja određuje koji je odnos u podjeli u intervalima između dvije skale razmjere
		/// </summary>
		private ScaleUnits _intervalLengthUnits = ScaleUnits.Cms;
		/// <summary>
		/// Privatna varijabla za određivanje koji je odnos između skala razmjere
		/// </summary>
		private double _intervalLength = 1.0;
		/// <summary>
		/// Privatna varijabla za određivanje broja skala razmjere u svakom intervalu
		/// </summary>
		private int _intervalNumber = 2;
		/// <summary>
		/// Privatna varijabla za određivanje visine skale razmjere
		/// </summary>
		private int _barHeight = 8;
		/// <summary>
		/// Privatna varijabla za određivanje broja decimala za vrijednost skale razmjere
		/// </summary>
		private int _numDecimals = 0;
		/// <summary>
		/// Privatna varijabla za određivanje pozicije iscrtavanja skale razmjere
		/// </summary>
		private ResizePosition _resizePosition = ResizePosition.LowerRight;
		/// <summary>
		/// Privatna varijabla za određivanje mjerne jedinice vrijednosti skale razmjere
		/// </summary>
		private CoordUnits _units = CoordUnits.m;

		/// <summary>
		/// Privatna varijabla za određivanje prozirnosti skale razmjere
		/// </summary>
		private bool _transparent = true;
		/// <summary>
		/// Privatna varijabla za određivanje vidljivosti skale razmjere
		/// </summary>
		private bool _visible = true;
		/// <summary>
		/// Privatna varijabla za određivanje lokacije skale razmjere
		/// </summary>
		private PointF _location = new PointF(0f, 0f);
		/// <summary>
		/// Privatna varijabla za određivanje dimenzija skale razmjere
		/// </summary>
		private SizeF _size = new SizeF(217, 33);

		/// <summary>
		/// Konstruktor klase
		/// </summary>
		public ScaleBar()
		{
			_linesPen.Style = LineStyle.Solid;
			_linesPen.Color = Color.RoyalBlue;
			_linesPen.Thickness = 0.0f;

			_majorBrush.Style = FillStyle.Solid;
			_majorBrush.Color = Color.RoyalBlue;

			_minorBrush.Style = FillStyle.Solid;
			_minorBrush.Color = System.Drawing.Color.FromArgb(255, 255, 128);
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje slova skale razmjere
		/// </summary>
		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje boje slova skale razmjere
		/// </summary>
		public Color FontColor
		{
			get { return _fontColor; }
			set { _fontColor = value; }
		}

		/// <summary>
		/// Reset metoda za boju slova skale razmjere
		/// </summary>
		private void ResetFontColor()
		{
			_fontColor = Color.RoyalBlue;
		}

		/// <summary>
		/// Metoda čija povratna vrijednost označava postoji li potreba za pohranjivanjem sistemske osobine
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeFontColor()
		{
			return (_fontColor != Color.RoyalBlue);
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje boje pozadine skale razmjere
		/// </summary>
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// Definira izgled i prikaz skale razmjere
		/// <para>Podrazumjevane postavke : Blockalternate</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(BarAppearance.Blockalternate)]
		public BarAppearance Appearance
		{
			get { return _appearance; }
			set { _appearance = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje pera skale razmjere pojedinog intervala
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public PenStyle LinesPen
		{
			get { return _linesPen; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje četke manjeg intervala skale razmjere
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public BrushStyle MinorBrush
		{
			get { return _minorBrush; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje četke većeg intervala skale razmjere
		/// </summary>
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
		public BrushStyle MajorBrush
		{
			get { return _majorBrush; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje mjerne jedinice duljine unutar intervala
		/// <para>Podrazumjevane postavke : Cms</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(ScaleUnits.Cms)]
		public ScaleUnits IntervalLengthUnits
		{
			get { return _intervalLengthUnits; }
			set { _intervalLengthUnits = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje sadržaja u jednom intervalu
		/// <para>Podrazumjevane postavke : 1</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(1.0)]
		public double IntervalLength
		{
			get { return _intervalLength; }
			set { _intervalLength = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje broja intervala
		/// <para>Podrazumjevane postavke : 2</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(2)]
		public int IntervalNumber
		{
			get { return _intervalNumber; }
			set { _intervalNumber = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje visine skale razmjere
		/// <para>Podrazumjevane postavke : 8</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(8)]
		public int BarHeight
		{
			get { return _barHeight; }
			set { _barHeight = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje broja decimala u skali razmjere
		/// <para>Podrazumjevane postavke : 0</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(0)]
		public int NumDecimals
		{
			get { return _numDecimals; }
			set { _numDecimals = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje mjesta prikaza skale razmjere
		/// <para>Podrazumjevane postavke : LowerRight</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(ResizePosition.LowerRight)]
		public ResizePosition ResizePosition
		{
			get { return _resizePosition; }
			set { _resizePosition = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje mjerne jedinice vrijednosti skale razmjere
		/// <para>Podrazumjevane postavke : m</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(CoordUnits.m)]
		public CoordUnits Units
		{
			get { return _units; }
			set { _units = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje prikaza decimala u skali razmjere
		/// <para>Podrazumjevane postavke : false</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowTrailingZeros
		{
			get { return _showTrailingZeros; }
			set { _showTrailingZeros = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje prozirnosti skale razmjere
		/// <para>Podrazumjevane postavke : true</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool Transparent
		{
			get { return _transparent; }
			set { _transparent = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje vidljivosti skale razmjere
		/// <para>Podrazumjevane postavke : true</para>
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje lokacije skale razmjere
		/// </summary>
		public PointF Location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// Reset metoda za lokaciju prikaza na mapi
		/// </summary>
		private void ResetLocation()
		{
			_location = new Point(0, 0);
		}

		/// <summary>
		/// Metoda čija povratna vrijednost označava postoji li potreba za pohranjivanjem sistemske osobine
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeLocation()
		{
			return (_location != new Point(0, 0));
		}

		/// <summary>
		/// Odredi ili dopusti postavljanje dimenzija skale razmjere
		/// </summary>
		public SizeF Size
		{
			get { return _size; }
			set { _size = value; }
		}

		/// <summary>
		/// Reset metoda za dimenzije prikaza na mapi
		/// </summary>
		private void ResetSize()
		{
			_size = new Size(217, 33);
		}
		/// <summary>
		/// Metoda čija povratna vrijednost označava postoji li potreba za pohranjivanjem sistemske osobine
		/// </summary>
		private bool ShouldSerializeSize()
		{
			return (_size != new Size(217, 33));
		}
		/// <summary>
		/// Čita binarni datotečni zapis u dio datoteke koji se odnosi na skalu razmjere, zatim
		/// se vrše postave za slova, boju slova, pozadinu, izgled skale razmjere, linije,
		/// glavnu i sporednu četku za oba intervala
		/// </summary>
		/// <param name="r">r</param>
		public void LoadFromStream(BinaryReader r)
		{
			// The field order must match SaveToStream byte for byte: a flag byte, then the name
			// only when the flag is non-zero, then four style bytes, the size, the font colour,
			// the back colour, the appearance byte, and finally the pen and the two brushes.
			string fontName = r.ReadByte() != 0 ? r.ReadString() : null;
			bool fontBold = r.ReadByte() != 0;
			bool fontItalic = r.ReadByte() != 0;
			bool fontUnderline = r.ReadByte() != 0;
			bool fontStrikeout = r.ReadByte() != 0;
			float fontSize = r.ReadSingle();
			byte cr = r.ReadByte();
			byte cg = r.ReadByte();
			byte cb = r.ReadByte();
			byte alpha = r.ReadByte();
			// The stream holds the colour as A, R, G, B (see SaveToStream), so the first byte read
			// is alpha even though it lands in cr. Color.FromArgb takes alpha first, so the colour
			// rebuilds correctly. Keep this order in step with SaveToStream.
			this._fontColor = System.Drawing.Color.FromArgb(cr, cg, cb, alpha);

			System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
			if (fontBold)
				style |= System.Drawing.FontStyle.Bold;
			if (fontItalic)
				style |= System.Drawing.FontStyle.Italic;
			if (fontUnderline)
				style |= System.Drawing.FontStyle.Underline;
			if (fontStrikeout)
				style |= System.Drawing.FontStyle.Strikeout;
			// The font is rebuilt only after all its parts are read. A null name comes from a zero
			// flag byte, and the font is created with that null name.
			this._font = new Font(fontName, fontSize, style, GraphicsUnit.Point);

			cr = r.ReadByte();
			cg = r.ReadByte();
			cb = r.ReadByte();
			alpha = r.ReadByte();
			// The back colour uses the same A, R, G, B byte order as the font colour above.
			this._backColor = Color.FromArgb(cr, cg, cb, alpha);
			// The appearance is stored as a single byte, so BarAppearance values must stay within
			// 0..255 for the round trip to hold.
			this._appearance = (BarAppearance)r.ReadByte();

			// The pen and brushes read their own sections, in the same order SaveToStream writes
			// them.
			this._linesPen.LoadFromStream(r);
			this._minorBrush.LoadFromStream(r);
			this._majorBrush.LoadFromStream(r);
		}

		/// <summary>
		/// Čitanje zapisa u dokument te definiranje glavnih značajki skale razmjere
		/// </summary>
		/// <param name="reader">čitač XML dokumenta</param>
		/// <param name="localName">naziv elementa koji se čita</param>
		public void LoadFromXml(XmlReader reader, string localName)
		{
			// These are the fallbacks for elements missing from the document. Font size falls back
			// to 9 here, while the field initialiser uses 7.
			string fontName = "Arial";
			System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
			float size = 9;
			float lx = 0.0f;
			float ly = 0.0f;
			float width = 217;
			float height = 33;

			// The loop reads until the end tag named localName, compared case-insensitively.
			// Elements it does not recognise are skipped, and their text is passed over by later
			// Read calls.
			while (reader.Read())
			{
				// Nested pen and brush readers consume their own end tags, so only the outer end
				// element stops this loop.
				if ((reader.NodeType == XmlNodeType.EndElement) && (string.Compare(localName, reader.LocalName, true) == 0))
					break;

				if (reader.NodeType == XmlNodeType.Element)
				{
					if (String.Compare(reader.LocalName, "FontName", true) == 0)
						fontName = reader.ReadString();
					else if (String.Compare(reader.LocalName, "FontColor", true) == 0)
						this._fontColor = System.Drawing.Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
					else if (String.Compare(reader.LocalName, "BackColor", true) == 0)
						this._backColor = System.Drawing.Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
					else if (String.Compare(reader.LocalName, "Appearance", true) == 0)
						this._appearance = (BarAppearance)System.Enum.Parse(typeof(BarAppearance), reader.ReadString(), true);

					else if (String.Compare(reader.LocalName, "LinesPen", true) == 0)
						_linesPen.LoadFromXml(reader, "LinesPen");
					else if (String.Compare(reader.LocalName, "MinorBrush", true) == 0)
						_minorBrush.LoadFromXml(reader, "MinorBrush");
					else if (String.Compare(reader.LocalName, "MajorBrush", true) == 0)
						_majorBrush.LoadFromXml(reader, "MajorBrush");
					else if (String.Compare(reader.LocalName, "FontSize", true) == 0)
						size = XmlConvert.ToSingle(reader.ReadString());
					else if (String.Compare(reader.LocalName, "Style", true) == 0)
						style = Globals.LoadFontStyleFromXml(reader, "Style");
					else if (String.Compare(reader.LocalName, "IntervalLengthUnits", true) == 0)
						this._intervalLengthUnits = (ScaleUnits)System.Enum.Parse(typeof(ScaleUnits), reader.ReadString(), true);
					else if (String.Compare(reader.LocalName, "IntervalLength", true) == 0)
						this._intervalLength = XmlConvert.ToDouble(reader.ReadString());
					else if (String.Compare(reader.LocalName, "IntervalNumber", true) == 0)
						this._intervalNumber = XmlConvert.ToInt32(reader.ReadString());
					else if (String.Compare(reader.LocalName, "BarHeight", true) == 0)
						_barHeight = XmlConvert.ToInt32(reader.ReadString());
					else if (String.Compare(reader.LocalName, "NumDecimals", true) == 0)
						_numDecimals = XmlConvert.ToInt32(reader.ReadString());
					else if (String.Compare(reader.LocalName, "ResizePosition", true) == 0)
						this._resizePosition = (ResizePosition)System.Enum.Parse(typeof(ResizePosition), reader.ReadString(), true);
					else if (String.Compare(reader.LocalName, "Units", true) == 0)
						_units = (CoordUnits)System.Enum.Parse(typeof(CoordUnits), reader.ReadString(), true);
					else if (String.Compare(reader.LocalName, "ShowTrailingZeros", true) == 0)
						_showTrailingZeros = XmlConvert.ToBoolean(reader.ReadString());

					else if (String.Compare(reader.LocalName, "Transparent", true) == 0)
						this._transparent = System.Boolean.Parse(reader.ReadString());
					else if (String.Compare(reader.LocalName, "Visible", true) == 0)
						this._visible = XmlConvert.ToBoolean(reader.ReadString());
					else if (String.Compare(reader.LocalName, "LocationX", true) == 0)
						lx = XmlConvert.ToSingle(reader.ReadString());
					else if (String.Compare(reader.LocalName, "LocationY", true) == 0)
						ly = XmlConvert.ToSingle(reader.ReadString());
					else if (String.Compare(reader.LocalName, "Width", true) == 0)
						width = XmlConvert.ToSingle(reader.ReadString());
					else if (String.Compare(reader.LocalName, "Height", true) == 0)
						height = XmlConvert.ToSingle(reader.ReadString());
				}
			}
			// Font, location and size are applied only after the whole element is read, so their
			// parts can appear in any order. Parts that are missing fall back to the defaults
			// above.
			_font = new Font(fontName, size, style, GraphicsUnit.Point);
			_location = new PointF(lx, ly);
			_size = new SizeF(width, height);
		}

		/// <summary>
		/// Zapis dokumenta koji se odnosi na prikaz, glavne značajke te dimenzije skale razmjere
		/// </summary>
		/// <param name="writer">pisač XML dokumenta</param>
		/// <param name="localName">naziv elementa za zapis</param>
		public void SaveToXml(XmlWriter writer, string localName)
		{
			// Element names here must match the names LoadFromXml tests for. Order does not matter
			// to the reader, but the nested LinesPen, MinorBrush and MajorBrush elements are read
			// by their own loaders.
			writer.WriteStartElement(localName);
			writer.WriteElementString("FontName", _font.Name);
			writer.WriteElementString("FontColor", XmlConvert.ToString(_fontColor.ToArgb()));
			writer.WriteElementString("BackColor", XmlConvert.ToString(_backColor.ToArgb()));
			writer.WriteElementString("Appearance", _appearance.ToString());
			_linesPen.SaveToXml(writer, "LinesPen");
			_minorBrush.SaveToXml(writer, "MinorBrush");
			_majorBrush.SaveToXml(writer, "MajorBrush");
			// SizeInPoints is written, and LoadFromXml rebuilds the font in GraphicsUnit.Point, so
			// the size round-trips in points.
			writer.WriteElementString("FontSize", XmlConvert.ToString(this._font.SizeInPoints));
			Globals.SaveFontStyleToXml(writer, "Style", this._font.Style);
			writer.WriteElementString("IntervalLengthUnits", _intervalLengthUnits.ToString());
			writer.WriteElementString("IntervalLength", XmlConvert.ToString(_intervalLength));
			writer.WriteElementString("IntervalNumber", XmlConvert.ToString(_intervalNumber));
			writer.WriteElementString("BarHeight", XmlConvert.ToString(_barHeight));
			writer.WriteElementString("NumDecimals", XmlConvert.ToString(_numDecimals));
			writer.WriteElementString("ResizePosition", this._resizePosition.ToString());
			writer.WriteElementString("Units", _units.ToString());
			writer.WriteElementString("ShowTrailingZeros", XmlConvert.ToString(_showTrailingZeros));
			writer.WriteElementString("Transparent", XmlConvert.ToString(this._transparent));
			writer.WriteElementString("Visible", XmlConvert.ToString(this._visible));
			writer.WriteElementString("LocationX", XmlConvert.ToString(this._location.X));
			writer.WriteElementString("LocationY", XmlConvert.ToString(this._location.Y));
			writer.WriteElementString("Width", XmlConvert.ToString(this._size.Width));
			writer.WriteElementString("Height", XmlConvert.ToString(this._size.Height));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Učitava zapis iz datoteke koji se odnosi na skalu razmjere, zatim
		/// prilikom učitavanja vrši se i zatvaranje čitača datoteke
		/// </summary>
		/// <param name="fileName">naziv datoteke za učitavanje</param>
		public void LoadFromFile(string fileName)
		{
			// A missing file leaves every setting unchanged instead of throwing.
			if (!File.Exists(fileName)) return;

			Stream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			BinaryReader r = new BinaryReader(s);
			// The finally block closes the reader and the stream even when LoadFromStream throws
			// on a truncated file.
			try
			{
				LoadFromStream(r);
			}
			finally
			{
				r.Close();
				s.Close();
			}
		}

		/// <summary>
		/// Metoda kreira novi zapis u datoteci koji se odnosi na skalu razmjere,
		/// nakon završetka zapisa dolazi do zatvaranja pisača i datoteke
		/// </summary>
		/// <param name="fileName">naziv datoteke u koju se zapisuje</param>
		public void SaveToFile(string fileName)
		{
			// FileMode.Create truncates an existing file before writing.
			Stream s = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
			BinaryWriter w = new BinaryWriter(s);
			try
			{
				SaveToStream(w);
			}
			finally
			{
				w.Close();
				s.Close();
			}
		}

		/// <summary>
		/// Kreira zapis u datoteci za pohranjivanje podataka iz binarnog oblika
		/// </summary>
		/// <param name="w">zapis u binarnom obliku</param>
		public void SaveToStream(BinaryWriter w)
		{
			// write font
			byte b = (_font.Name != null && _font.Name.Trim().Length > 0) ? (byte)1 : (byte)0;
			// A name that is null, empty or only whitespace writes a 0 flag and no string.
			// LoadFromStream reads the string only when this flag is non-zero.
			w.Write(b);
			if (b != 0) w.Write(_font.Name);
			b = _font.Bold ? (byte)1 : (byte)0; w.Write(b);
			b = _font.Italic ? (byte)1 : (byte)0; w.Write(b);
			b = _font.Underline ? (byte)1 : (byte)0; w.Write(b);
			b = _font.Strikeout ? (byte)1 : (byte)0; w.Write(b);
			w.Write(_font.SizeInPoints);
			// write color
			byte cr = _fontColor.R;
			byte cg = _fontColor.G;
			byte cb = _fontColor.B;
			byte alpha = _fontColor.A;
			// Alpha is written first, so the reader gets A, R, G, B.
			w.Write(alpha);
			w.Write(cr);
			w.Write(cg);
			w.Write(cb);
			// write background color
			cr = _backColor.R;
			cg = _backColor.G;
			cb = _backColor.B;
			alpha = _backColor.A;
			w.Write(alpha);
			w.Write(cr);
			w.Write(cg);
			w.Write(cb);
			// write appearance
			b = (byte)_appearance;
			// The cast keeps only the low byte of the enum value.
			w.Write(b);
			_linesPen.SaveToStream(w);
			_minorBrush.SaveToStream(w);
			_majorBrush.SaveToStream(w);
		}

		/// <summary>
		/// Metoda za određivanje prikaza skale razmjere
		/// </summary>
		/// <param name="repositionArea">površina prikaza</param>
		/// <returns>povratna vrijednost - lokacija skale razmjere</returns>
		public PointF GetActualLocation(Rectangle repositionArea)
		{
			switch (ResizePosition)
			{
				case ResizePosition.UpperLeft:
					// A 2-pixel margin keeps the bar off the area edge. For example, with area
					// width 800 and bar width 217, UpperRight gives x = 800 - 217 - 2 = 581.
					return new PointF(repositionArea.Left + 2, repositionArea.Top + 2);
				case ResizePosition.UpperRight:
					return new PointF(repositionArea.Width - this.Size.Width - 2, repositionArea.Top + 2);
				case ResizePosition.LowerLeft:
					return new PointF(repositionArea.Left + 2, repositionArea.Height - this.Size.Height - 2);
				case ResizePosition.LowerRight:
					return new PointF(repositionArea.Width - this.Size.Width - 2, repositionArea.Height - this.Size.Height - 2);
				default:
					return _location;
			}
		}

		/// <summary>
		/// Metoda za određivanje lokacije skale razmjere unutar mape
		/// </summary>
		/// <param name="repositionArea">površina prikaza</param>
		public void Reposition(RectangleF repositionArea)
		{
			switch (ResizePosition)
			{
				case ResizePosition.UpperLeft:
					_location = new PointF(repositionArea.Left + 2, repositionArea.Top + 2);
					break;
				case ResizePosition.UpperRight:
					_location = new PointF(repositionArea.Width - this.Size.Width - 2, repositionArea.Top + 2);
					break;
				case ResizePosition.LowerLeft:
					_location = new PointF(repositionArea.Left + 2, repositionArea.Height - this.Size.Height - 2);
					break;
				case ResizePosition.LowerRight:
					_location = new PointF(repositionArea.Width - this.Size.Width - 2, repositionArea.Height - this.Size.Height - 2);
					break;
			}
		}

		/// <summary>
		/// Definirane potrebne dimenzije skale razmjere unutar mape
		/// </summary>
		/// <param name="ds">izvor podataka, točka koja određuje lokaciju na mapi</param>
		/// <param name="grapher">skaliranje unutar mape</param>
		/// <param name="graphics">površina grafičkog objekta</param>
		/// <param name="font">slovno oblikovanje</param>
		/// <param name="neededWidth">potrebna širina</param>
		/// <param name="neededHeight">potrebna duljina</param>
		/// <param name="realDist">realni odnos između skala razmjere</param>
		/// <param name="scaleDistPixels">odnos razmjere u pikselima</param>
		/// <param name="textHeight">visina slova</param>
		private void NeededDimensions(DataSource ds, Grapher grapher, Graphics graphics, Font font, out float neededWidth, out float neededHeight, out double realDist, out float scaleDistPixels, out float textHeight)
		{
			neededWidth = 0f;
			neededHeight = 0f;

			float textWidth;
			// This measures the "0" label drawn at the left end. Half its width is reserved so the
			// text centred on the first tick is not clipped.
			SizeF textSize = graphics.MeasureString(string.Format("{0:N" + this.NumDecimals.ToString() + "}", 0d), font);
			// Room for first 0 at starting of scale so that it is not clipped.
			textWidth = textSize.Width;
			neededWidth = (float)(textWidth / 2.0) + 1.0f;

			// Get unit ratio for calculating actual map distances.
			double unitRatio = graphics.DpiX;
			if (this.IntervalLengthUnits == ScaleUnits.Mms)
				unitRatio = unitRatio / 25.4;
			else if (this.IntervalLengthUnits == ScaleUnits.Cms)
				unitRatio = unitRatio / 2.54;
			// The value is rounded to whole pixels so every interval has the same width. The real
			// distance below is derived from this rounded length, not from the unrounded one.
			scaleDistPixels = (float)System.Math.Round(unitRatio * _intervalLength);

			// Add tick length and text space.
			neededWidth = neededWidth + scaleDistPixels * (float)this._intervalNumber;

			// Make sure numbers will fit underneath top bar.
			realDist = grapher != null ? grapher.DistToRealY(scaleDistPixels) : 10.0;
			// This is the distance at the right end of the bar. Only half of its label width is
			// added, because the label is centred on the last tick.
			double dist = realDist * (float)this._intervalNumber;
			double actualDist = ds != null ? ds.DistanceFromMapUnits(dist, this._units) : dist;
			// Whole values are measured without decimals unless trailing zeros are requested. This
			// must follow the same rule PaintTo uses to format labels, or the measured width will
			// not match what is drawn.
			if (!_showTrailingZeros && (int)actualDist == actualDist)
			{
				textSize = graphics.MeasureString(actualDist.ToString(), font);
				textWidth = textSize.Width;
			}
			else
			{
				textSize = graphics.MeasureString(string.Format("{0:N" + this._numDecimals.ToString() + "}", actualDist), font);
				textWidth = textSize.Width;
			}
			neededWidth = neededWidth + (float)(textWidth / 2.0);

			// Add space for the unit name.
			string unitStr = Globals.ProjectionUnits[(int)this._units].id.ToString();
			textSize = graphics.MeasureString(unitStr, font);
			// The unit text follows the last number after one space, hence the extra 1 px.
			neededWidth = neededWidth + textSize.Width + 1.0f; // Also add a space.

			// Make sure numbers will fit underneath top bar.
			// Make sure numbers will fit between bars.
			textSize = graphics.MeasureString("0", font);
			SizeF unitsTextSize = graphics.MeasureString(unitStr, font);
			textHeight = Math.Max(textSize.Height, unitsTextSize.Height);

			dist = 0.0;
			double val;
			// Every tick label is measured so the text row is as tall as the tallest label.
			for (int i = 1; i <= this._intervalNumber; i++)
			{
				dist += realDist;
				val = ds != null ? ds.DistanceFromMapUnits(dist, this._units) : dist;
				textSize = graphics.MeasureString(val.ToString(), font);
				textHeight = Math.Max(textSize.Height, textHeight);
			}

			// Add tick length and text height
			float barWidth = grapher.GetPixelsForPen(this._linesPen.Thickness); // Allow for top bar width.
			// Height = text row + 1 px gap + the pen width above and below the bar + BarHeight + 2
			// px. For example, text 11, pen 1 and BarHeight 8 give 11 + 1 + 1 + 8 + 1 + 2 = 24.
			neededHeight = (float)(textHeight + 1.0f + barWidth + this._barHeight + barWidth + 2.0f); // Allow for widths of bars.
		}

		/// <summary>
		/// Prikazivanje skale mjerila  iscrtavanjem tankog pravokutnika koji 
		/// u djelovima označava udaljenost mape 
		/// </summary>
		/// <param name="grapher">objekt za preračunavanje udaljenosti i debljine pera</param>
		/// <param name="graphics">površina grafičkog objekta</param>
		/// <param name="ds">izvor podataka, točka koja određuje lokaciju na mapi</param>
		public void PaintTo(Grapher grapher, Graphics graphics, DataSource ds)
		{
			if (!_visible) return;

			// Space for scale text.
			float neededWidth = 0f;
			float neededHeight = 0f;
			double realDist = 0.0;
			double localScaleDist = 0.0;
			double currentDist = 0.0;
			bool alternateLocalPaint = true;
			float scaleDistPixels;
			float textHeight;
			this.NeededDimensions(ds, grapher, graphics, this._font, out neededWidth, out neededHeight, out realDist, out scaleDistPixels, out textHeight);

			// If the computed size is not positive, nothing is drawn, not even the background.
			if (neededWidth <= 0 || neededHeight <= 0) return;
			// Each paint overwrites Size with the measured size. A Size set from outside lasts
			// only until the next paint and is used only by the corner placement.
			if (this._size.Width != neededWidth || this._size.Height != neededHeight)
			{
				this._size.Width = neededWidth;
				this._size.Height = neededHeight;
			}

			// Paint background rectangle.
			RectangleF bounds = new RectangleF(this._location, this._size);
			if (!this._transparent) graphics.FillRectangle(new SolidBrush(this._backColor), bounds);

			// Measure scale text at starting position.
			string dispStr;

			float minus0SpaceWidth;
			// localScaleDist is still 0 here, so this measures the "0" label. Its half width
			// shifts the first tick right, in the same way NeededDimensions reserved the space.
			if (!this.ShowTrailingZeros && (int)localScaleDist == localScaleDist)
			{
				minus0SpaceWidth = graphics.MeasureString(localScaleDist.ToString(), this.Font).Width;
			}
			else
			{
				minus0SpaceWidth = graphics.MeasureString(string.Format("{0:N" + this.NumDecimals.ToString() + "}", localScaleDist), this.Font).Width;
			}

			// Define first scale of scale bar.
			RectangleF actualBounds = new RectangleF(this.Location.X + (float)(minus0SpaceWidth / 2.0) + 1.0f, this.Location.Y + textHeight + 1.0f, scaleDistPixels, (float)(grapher.GetPixelsForPen(this.LinesPen.Thickness) * 2.0 + this.BarHeight));

			// Draw scale bar.
			Brush majorBrush = this._majorBrush.CreateBrush();
			Brush minorBrush = this._minorBrush.CreateBrush();
			Brush fontBrush = new SolidBrush(this.FontColor);
			Pen drawingPen = this._linesPen.CreatePen(grapher.GetPixelsForPen(this._linesPen.Thickness));
			// The brushes and pen are created just before try, and finally disposes them even if
			// drawing throws.
			try
			{
				for (int i = 1; i <= this._intervalNumber; i++)
				{
					// Draw scale bar.
					if (this._appearance == BarAppearance.Blockalternate)
					{
						// Each interval is split into two half-height cells with opposite brushes,
						// producing a checkerboard from one interval to the next.
						float barHalfHeight = (float)((actualBounds.Bottom - actualBounds.Top) / 2.0);
						RectangleF subScale = new RectangleF(actualBounds.Location, new SizeF(actualBounds.Width, barHalfHeight));
						Brush brush = alternateLocalPaint ? majorBrush : minorBrush;
						graphics.FillRectangle(brush, new RectangleF(subScale.Left, subScale.Top, subScale.Width, subScale.Height));
						graphics.DrawRectangle(drawingPen, subScale.Left, subScale.Top, subScale.Width, subScale.Height);
						// The lower cell starts 1 px above the upper cell's bottom so the two
						// share one border line.
						subScale = new RectangleF(new PointF(subScale.Left, subScale.Bottom - 1.0f), new SizeF(subScale.Width, barHalfHeight));
						brush = alternateLocalPaint ? minorBrush : majorBrush;
						graphics.FillRectangle(brush, new RectangleF(subScale.Left, subScale.Top, subScale.Width, subScale.Height));
						graphics.DrawRectangle(drawingPen, subScale.Left, subScale.Top, subScale.Width, subScale.Height);
					}
					else if (this._appearance == BarAppearance.Block)
					{
						Brush brush = alternateLocalPaint ? majorBrush : minorBrush;
						graphics.FillRectangle(brush, new RectangleF(actualBounds.Left, actualBounds.Top, actualBounds.Width, actualBounds.Height));
						graphics.DrawRectangle(drawingPen, actualBounds.Left, actualBounds.Top, actualBounds.Width, actualBounds.Height);
					}
					else
					{
						graphics.DrawLine(drawingPen, actualBounds.Left, actualBounds.Top, actualBounds.Left, actualBounds.Bottom);
						graphics.DrawLine(drawingPen, actualBounds.Left, actualBounds.Bottom, actualBounds.Right, actualBounds.Bottom);
						graphics.DrawLine(drawingPen, actualBounds.Right, actualBounds.Bottom, actualBounds.Right, actualBounds.Top);
					}

					// Measure next text position.
					localScaleDist = ds != null ? ds.DistanceFromMapUnits(currentDist, this._units) : currentDist;
					dispStr = (this.ShowTrailingZeros || (int)localScaleDist != localScaleDist) ? string.Format("{0:N" + this._numDecimals.ToString() + "}", localScaleDist) : localScaleDist.ToString();
					minus0SpaceWidth = graphics.MeasureString(dispStr, this._font).Width;

					// Draw scale text at beginning of scale bar.
					graphics.DrawString(dispStr, this._font, fontBrush, (float)(actualBounds.Left - minus0SpaceWidth / 2.0), this._location.Y);

					// Measure next bounding rectangle.
					actualBounds.Offset(scaleDistPixels - 1.0f, 0);

					// Add the scale distance to get next scale end point.
					currentDist += realDist;
					// The alternation flips per interval, so neighbouring blocks swap the major
					// and minor brushes.
					alternateLocalPaint = !alternateLocalPaint;
				}
				// After the loop, currentDist equals IntervalNumber × realDist. This closing label
				// at the right end carries the unit name.
				localScaleDist = ds != null ? ds.DistanceFromMapUnits(currentDist, this._units) : currentDist;
				dispStr = (this._showTrailingZeros || (int)localScaleDist != localScaleDist) ? string.Format("{0:N" + this._numDecimals.ToString() + "}", localScaleDist) : localScaleDist.ToString();
				minus0SpaceWidth = graphics.MeasureString(dispStr, this._font).Width;
				string units = Globals.ProjectionUnits[(int)this._units].id.ToString();

				// This label sits 1 px lower than the tick labels, and it is centred on the number
				// alone, so the unit text extends to the right.
				graphics.DrawString(dispStr + " " + units, this._font, fontBrush, actualBounds.Left - (float)(minus0SpaceWidth / 2.0), this._location.Y + 1.0f);
			}
			finally
			{
				majorBrush.Dispose();
				minorBrush.Dispose();
				fontBrush.Dispose();
				drawingPen.Dispose();
			}
		}
	}
}
