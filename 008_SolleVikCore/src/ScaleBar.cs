/*
 * Computes, draws and persists a map scale bar: a row of intervals labelled with the distances
 * they represent, followed by a unit name. The fields carry the settings, which a property grid
 * can show and edit through the public properties; binary and XML loaders and savers copy that
 * state to and from storage, and each format reads back what its own saver wrote. PaintTo first
 * calls NeededDimensions to size the bar from the current map scale, then draws into the rectangle
 * at Location. GetActualLocation and Reposition derive a position from the ResizePosition corner,
 * using the Size set by the most recent paint.
 */
using System;
using System.Xml;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;


namespace SolleVik.Core {
    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand this object into its own properties
    /// when it is the value of a property on another object.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ScaleBar {
        bool _ShowTrailingZeros;
        int _GOffsetX = 12;
        int _GOffsetY = 12;
        /// <summary>
        /// Default label font. The Font setter and the loaders replace this instance, so the value
        /// held here can change identity over the object's lifetime.
        /// </summary>
        Font _Font = new Font(FontFamily.GenericSansSerif, 7, GraphicsUnit.Point);
        Color _FontColor = Color.Black;
        Color _BackColor = Color.FromKnownColor(KnownColor.Info);
        BarAppearance _Appearance = BarAppearance.Blockalternate;
        /// <summary>
        /// The pen outlines the bar cells and draws the tick lines. The two brushes fill
        /// alternating cells. All three are only exposed through getters, so callers change their
        /// contents rather than replace them.
        /// </summary>
        PenStyle _PenStyle = new PenStyle();
        BrushStyle _MinorBrush = new BrushStyle();
        BrushStyle _MajorBrush = new BrushStyle();
        ScaleUnits _IntervalLengthUnits = ScaleUnits.Cms;
        /// <summary>
        /// Length of one interval on screen, in IntervalLengthUnits. NeededDimensions converts it
        /// to pixels using the device DPI.
        /// </summary>
        double _IntervalLength = 1.0;
        /// <summary>
        /// Number of intervals drawn. PaintTo draws one label per interval boundary, so there are
        /// IntervalNumber + 1 labels.
        /// </summary>
        int _IntervalNumber = 2;
        int _BarHeight = 8;
        /// <summary>
        /// Decimal places passed to the "N" format, for example "{0:N2}", whenever a label is not
        /// printed as a bare integer.
        /// </summary>
        int _NumDecimals = 0;
        /// <summary>
        /// Corner used by GetActualLocation and Reposition. Any value other than the four corners
        /// keeps the stored Location.
        /// </summary>
        ResizePosition _ResizePosition = ResizePosition.LowerRight;
        CoordUnits _Units = CoordUnits.m;
        bool _Transparent = true;
        bool _Visible = false;
        /// <summary>
        /// Top-left corner of the drawn bar. The text row begins at this point and the bar sits
        /// below it.
        /// </summary>
        PointF _Location = new PointF(0, 0);
        /// <summary>
        /// Starting size only. PaintTo overwrites it with the dimensions it computes.
        /// </summary>
        SizeF _Size = new SizeF(217, 33);


        /// <summary>
        /// Sets the default outline and fill colours. The pen weight is set to 0 and goes through
        /// grapher.GetPenWeight before it is used for drawing or sizing.
        /// </summary>
        public ScaleBar() {
            this._PenStyle.Style = LineStyle.Solid;
            this._PenStyle.Color = Color.RoyalBlue;
            this._PenStyle.Weight = 0F;

            this._MajorBrush.Style = FillStyle.Solid;
            this._MajorBrush.Color = Color.RoyalBlue;

            this._MinorBrush.Style = FillStyle.Solid;
            this._MinorBrush.Color = Color.FromArgb(255, 255, 128);
        }

        public int GOffsetX {
            get { return this._GOffsetX; }
            set { this._GOffsetX = value; }
        }

        public int GOffsetY {
            get { return this._GOffsetY; }
            set { this._GOffsetY = value; }
        }

        public Font Font {
            get { return this._Font; }
            set {
                // The old font is disposed only when a different instance is assigned. Reassigning
                // the same Font object therefore leaves it usable.
                if (this._Font != null && this._Font != value)
                    this._Font.Dispose();
                this._Font = value;
            }
        }

        public Color FontColor {
            get { return this._FontColor; }
            set { this._FontColor = value; }
        }

        /// <summary>
        /// ResetFontColor and ShouldSerializeFontColor follow the Reset/ShouldSerialize naming
        /// pattern that component-model designers find by reflection. Here they treat RoyalBlue as
        /// the default colour.
        /// </summary>
        private void ResetFontColor() {
            this._FontColor = Color.RoyalBlue;
        }

        private bool ShouldSerializeFontColor() {
            return this._FontColor != Color.RoyalBlue;
        }

        public Color BackColor {
            get { return this._BackColor; }
            set { this._BackColor = value; }
        }

        [DefaultValue(BarAppearance.Blockalternate)]
        public BarAppearance Appearance {
            get { return this._Appearance; }
            set { this._Appearance = value; }
        }

        /// <summary>
        /// Content visibility tells designer serialization to write the nested object's properties,
        /// since these three properties have no setter to assign through.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PenStyle PenStyle {
            get { return this._PenStyle; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BrushStyle MinorBrush {
            get { return this._MinorBrush; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public BrushStyle MajorBrush {
            get { return this._MajorBrush; }
        }

        [DefaultValue(ScaleUnits.Cms)]
        public ScaleUnits IntervalLengthUnits {
            get { return this._IntervalLengthUnits; }
            set { this._IntervalLengthUnits = value; }
        }

        [DefaultValue(1.0)]
        public double IntervalLength {
            get { return this._IntervalLength; }
            set { this._IntervalLength = value; }
        }

        [DefaultValue(2)]
        public int IntervalNumber {
            get { return this._IntervalNumber; }
            set { this._IntervalNumber = value; }
        }

        [DefaultValue(8)]
        public int BarHeight {
            get { return this._BarHeight; }
            set { this._BarHeight = value; }
        }

        [DefaultValue(0)]
        public int NumDecimals {
            get { return this._NumDecimals; }
            set { this._NumDecimals = value; }
        }

        [DefaultValue(ResizePosition.LowerRight)]
        public ResizePosition ResizePosition {
            get { return this._ResizePosition; }
            set { this._ResizePosition = value; }
        }

        [DefaultValue(CoordUnits.m)]
        public CoordUnits Units {
            get { return this._Units; }
            set { this._Units = value; }
        }

        [DefaultValue(false)]
        public bool ShowTrailingZeros {
            get { return this._ShowTrailingZeros; }
            set { this._ShowTrailingZeros = value; }
        }

        [DefaultValue(true)]
        public bool Transparent {
            get { return this._Transparent; }
            set { this._Transparent = value; }
        }

        [DefaultValue(false)]
        public bool Visible {
            get { return this._Visible; }
            set { this._Visible = value; }
        }

        public PointF Location {
            get { return this._Location; }
            set { this._Location = value; }
        }

        /// <summary>
        /// Point(0, 0) converts implicitly to PointF, so both the reset and the comparison use the
        /// origin as the default location.
        /// </summary>
        private void ResetLocation() {
            this._Location = new Point(0, 0);
        }

        private bool ShouldSerializeLocation() {
            return this._Location != new Point(0, 0);
        }

        public SizeF Size {
            get { return this._Size; }
            set { this._Size = value; }
        }

        /// <summary>
        /// Size(217, 33) converts implicitly to SizeF and matches the field's initial value.
        /// Because PaintTo rewrites Size, this usually reports non-default after a paint.
        /// </summary>
        private void ResetSize() {
            this._Size = new Size(217, 33);
        }

        private bool ShouldSerializeSize() {
            return this._Size != new Size(217, 33);
        }

        /// <summary>
        /// Reads the binary layout written by SaveToStream, in the same field order. Only the font,
        /// the two colours, the appearance and the three nested styles are stored in this format.
        /// The interval, unit, position and visibility settings keep their current values.
        /// </summary>
        public void LoadFromStream(BinaryReader r) {
            // A flag byte tells whether a length-prefixed font name follows, matching the 0/1 byte
            // SaveToStream writes. With a zero flag the name stays null.
            string n = r.ReadByte() != 0 ? r.ReadString() : null;
            bool bold = r.ReadByte() != 0;
            bool italic = r.ReadByte() != 0;
            bool underline = r.ReadByte() != 0;
            bool strike = r.ReadByte() != 0;
            float size = r.ReadSingle(); ;

            // These bytes arrive in the order SaveToStream writes them: alpha, red, green, blue.
            // The local names do not match that order, but passing them positionally to
            // Color.FromArgb(alpha, red, green, blue) puts each byte back in its channel. For
            // example, RoyalBlue is written as 255, 65, 105, 225 and is rebuilt as FromArgb(255,
            // 65, 105, 225).
            byte R = r.ReadByte();
            byte G = r.ReadByte();
            byte B = r.ReadByte();
            byte A = r.ReadByte();
            this._FontColor = Color.FromArgb(R, G, B, A);

            System.Drawing.FontStyle fs = System.Drawing.FontStyle.Regular;
            if (bold) fs |= System.Drawing.FontStyle.Bold;
            if (italic) fs |= System.Drawing.FontStyle.Italic;
            if (underline) fs |= System.Drawing.FontStyle.Underline;
            if (strike) fs |= System.Drawing.FontStyle.Strikeout;
            // The four style flags are combined with a bitwise OR, so any mix of bold, italic,
            // underline and strikeout is restored. The size is taken as points, matching the
            // SizeInPoints value that was saved.
            this._Font = new Font(n, size, fs, GraphicsUnit.Point);

            R = r.ReadByte();
            G = r.ReadByte();
            B = r.ReadByte();
            A = r.ReadByte();
            this._BackColor = Color.FromArgb(R, G, B, A);

            // Appearance is stored as a single byte cast from the enum, so it round-trips only
            // while its underlying values fit in a byte.
            this._Appearance = (BarAppearance)r.ReadByte();

            // The nested styles must be read in the same pen, minor, major order that SaveToStream
            // writes them.
            this._PenStyle.LoadFromStream(r);
            this._MinorBrush.LoadFromStream(r);
            this._MajorBrush.LoadFromStream(r);
        }

        /// <summary>
        /// Reads child elements until the end tag named localName is reached, matching element
        /// names case-insensitively. Elements it does not recognise are passed over. The font,
        /// location and size are collected in locals and applied once after the loop, so any that
        /// are absent fall back to Arial 9pt Regular, (0, 0) and 217 by 33.
        /// </summary>
        public void LoadFromXml(System.Xml.XmlReader reader, string localName) {
            string fontName = "Arial";
            System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
            float fontSize = 9F;
            float locX = 0F;
            float locY = 0F;
            float height = 217F;
            float width = 33F;

            // Each recognised element's text is read with ReadString and converted. A value that
            // cannot be converted makes XmlConvert or Enum.Parse throw, leaving the fields that
            // were already read applied.
            while (reader.Read()) {
                if (reader.NodeType == XmlNodeType.EndElement && String.Compare(localName, reader.LocalName, true) == 0)
                    break;

                if (reader.NodeType == XmlNodeType.Element) {
                    if (String.Compare(reader.LocalName, "FontName", true) == 0)
                        fontName = reader.ReadString();
                    else if (String.Compare(reader.LocalName, "FontColor", true) == 0)
                        this._FontColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                    else if (String.Compare(reader.LocalName, "BackColor", true) == 0)
                        this._BackColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                    else if (String.Compare(reader.LocalName, "Appearance", true) == 0)
                        this._Appearance = (BarAppearance)Enum.Parse(typeof(BarAppearance), reader.ReadString(), true);
                    else if (String.Compare(reader.LocalName, "LinesPen", true) == 0)
                        this._PenStyle.LoadFromXml(reader, "LinesPen");
                    else if (String.Compare(reader.LocalName, "MinorBrush", true) == 0)
                        this._MinorBrush.LoadFromXml(reader, "MinorBrush");
                    else if (String.Compare(reader.LocalName, "MajorBrush", true) == 0)
                        this._MajorBrush.LoadFromXml(reader, "MajorBrush");
                    else if (String.Compare(reader.LocalName, "FontSize", true) == 0)
                        fontSize = XmlConvert.ToSingle(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "Style", true) == 0)
                        fontStyle = Globals.LoadFontStyleFromXml(reader, "Style");
                    else if (String.Compare(reader.LocalName, "IntervalLengthUnits", true) == 0)
                        this._IntervalLengthUnits = (ScaleUnits)Enum.Parse(typeof(ScaleUnits), reader.ReadString(), true);
                    else if (String.Compare(reader.LocalName, "IntervalLength", true) == 0)
                        this._IntervalLength = XmlConvert.ToDouble(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "IntervalNumber", true) == 0)
                        this._IntervalNumber = XmlConvert.ToInt32(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "BarHeight", true) == 0)
                        this._BarHeight = XmlConvert.ToInt32(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "NumDecimals", true) == 0)
                        this._NumDecimals = XmlConvert.ToInt32(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "ResizePosition", true) == 0)
                        this._ResizePosition = (ResizePosition)Enum.Parse(typeof(ResizePosition), reader.ReadString(), true);
                    else if (String.Compare(reader.LocalName, "Units", true) == 0)
                        this._Units = (CoordUnits)Enum.Parse(typeof(CoordUnits), reader.ReadString(), true);
                    else if (String.Compare(reader.LocalName, "ShowTrailingZeros", true) == 0)
                        this._ShowTrailingZeros = XmlConvert.ToBoolean(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "Transparent", true) == 0)
                        this._Transparent = Boolean.Parse(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "Visible", true) == 0)
                        this._Visible = XmlConvert.ToBoolean(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "LocationX", true) == 0)
                        locX = XmlConvert.ToSingle(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "LocationY", true) == 0)
                        locY = XmlConvert.ToSingle(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "Width", true) == 0)
                        height = XmlConvert.ToSingle(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "Height", true) == 0)
                        width = XmlConvert.ToSingle(reader.ReadString());
                }
            }
            // Builds a new Font from the collected name, size and style. GraphicsUnit.Point
            // matches the SizeInPoints value SaveToXml writes.
            this._Font = new Font(fontName, fontSize, fontStyle, GraphicsUnit.Point);
            this._Location = new PointF(locX, locY);
            // The local named height holds the Width element and width holds the Height element.
            // Passing them in this order therefore gives a SizeF of (Width, Height).
            this._Size = new SizeF(height, width);
        }

        /// <summary>
        /// Writes one element named localName containing the same child names that LoadFromXml
        /// recognises. The pen is stored under "LinesPen", and colours are written as signed 32-bit
        /// ARGB integers.
        /// </summary>
        public void SaveToXml(System.Xml.XmlWriter writer, string localName) {
            writer.WriteStartElement(localName);

            writer.WriteElementString("FontName", this._Font.Name);
            writer.WriteElementString("FontColor", XmlConvert.ToString(this._FontColor.ToArgb()));
            writer.WriteElementString("BackColor", XmlConvert.ToString(this._BackColor.ToArgb()));

            writer.WriteElementString("Appearance", this.Appearance.ToString());

            this._PenStyle.SaveToXml(writer, "LinesPen");

            this._MinorBrush.SaveToXml(writer, "MinorBrush");
            this._MajorBrush.SaveToXml(writer, "MajorBrush");

            // The size is written in points, whatever unit the Font was created with, and
            // LoadFromXml rebuilds the font in points.
            writer.WriteElementString("FontSize", XmlConvert.ToString(this._Font.SizeInPoints));
            Globals.SaveFontStyleToXml(writer, "Style", this._Font.Style);

            writer.WriteElementString("IntervalLengthUnits", this.IntervalLengthUnits.ToString());
            writer.WriteElementString("IntervalLength", XmlConvert.ToString(this.IntervalLength));
            writer.WriteElementString("IntervalNumber", XmlConvert.ToString(this.IntervalNumber));
            writer.WriteElementString("BarHeight", XmlConvert.ToString(this.BarHeight));
            writer.WriteElementString("NumDecimals", XmlConvert.ToString(this.NumDecimals));
            writer.WriteElementString("ResizePosition", this.ResizePosition.ToString());
            writer.WriteElementString("Units", this.Units.ToString());
            writer.WriteElementString("ShowTrailingZeros", XmlConvert.ToString(this.ShowTrailingZeros));
            // XmlConvert writes "true" or "false". Boolean.Parse in LoadFromXml accepts these as
            // well.
            writer.WriteElementString("Transparent", XmlConvert.ToString(this.Transparent));
            writer.WriteElementString("Visible", XmlConvert.ToString(this.Visible));
            writer.WriteElementString("LocationX", XmlConvert.ToString(this._Location.X));
            writer.WriteElementString("LocationY", XmlConvert.ToString(this._Location.Y));
            writer.WriteElementString("Width", XmlConvert.ToString(this.Size.Width));
            writer.WriteElementString("Height", XmlConvert.ToString(this.Size.Height));

            writer.WriteEndElement();
        }

        /// <summary>
        /// A missing file returns without error and leaves every setting unchanged.
        /// </summary>
        public void LoadFromFile(string fileName) {
            if (!File.Exists(fileName))
                return;
            Stream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader r = new BinaryReader(s);
            try {
                this.LoadFromStream(r);
            } finally {
                r.Close();
                s.Close();
            }
        }

        public void SaveToFile(string fileName) {
            // FileMode.Create truncates an existing file before the binary layout is written.
            Stream s = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            BinaryWriter w = new BinaryWriter(s);
            try {
                this.SaveToStream(w);
            } finally {
                w.Close();
                s.Close();
            }
        }

        /// <summary>
        /// Binary counterpart of LoadFromStream. The field order here is the file format, so both
        /// methods must change together.
        /// </summary>
        public void SaveToStream(BinaryWriter w) {
            // The name flag is 1 only when the font name has non-whitespace characters. A blank
            // name is therefore saved as absent.
            byte b = (byte)(this._Font.Name != null && this._Font.Name.Trim().Length > 0 ? 1 : 0);
            w.Write(b);
            if (b != 0)
                w.Write(this._Font.Name);
            b = (byte)(this._Font.Bold ? 1 : 0);
            w.Write(b);
            b = (byte)(this._Font.Italic ? 1 : 0);
            w.Write(b);
            b = (byte)(this._Font.Underline ? 1 : 0);
            w.Write(b);
            b = (byte)(this._Font.Strikeout ? 1 : 0);
            w.Write(b);
            w.Write(this._Font.SizeInPoints);

            byte R = this._FontColor.R;
            byte G = this._FontColor.G;
            byte B = this._FontColor.B;
            byte A = this._FontColor.A;
            // Each colour is written alpha first, then red, green and blue.
            w.Write(A);
            w.Write(R);
            w.Write(G);
            w.Write(B);

            R = this._BackColor.R;
            G = this._BackColor.G;
            B = this._BackColor.B;
            A = this._BackColor.A;
            w.Write(A);
            w.Write(R);
            w.Write(G);
            w.Write(B);

            b = (byte)this._Appearance;
            w.Write(b);

            this._PenStyle.SaveToStream(w);
            this._MinorBrush.SaveToStream(w);
            this._MajorBrush.SaveToStream(w);
        }

        /// <summary>
        /// Returns a position without storing it. Each corner case keeps a 2-pixel margin from the
        /// area's edges, and the right and bottom cases use the area's Width and Height. For
        /// example, an 800 by 600 area with Size 217 by 33 and LowerRight gives (581, 565).
        /// </summary>
        public PointF GetActualLocation(Rectangle repositionArea) {
            switch (this.ResizePosition) {
                case ResizePosition.UpperLeft:
                    return new PointF(repositionArea.Left + 2, repositionArea.Top + 2);
                case ResizePosition.UpperRight:
                    return new PointF(repositionArea.Width - this.Size.Width - 2, repositionArea.Top + 2);
                case ResizePosition.LowerLeft:
                    return new PointF((float)repositionArea.Left + 2, (float)repositionArea.Height - Size.Height - 2);
                case ResizePosition.LowerRight:
                    return new PointF((float)repositionArea.Width - Size.Width - 2, (float)repositionArea.Height - Size.Height - 2);
                default:
                    return this._Location;
            }
        }

        /// <summary>
        /// Same corner arithmetic as GetActualLocation, but it writes the result into Location. For
        /// any other ResizePosition value, Location is left as it is.
        /// </summary>
        public void Reposition(RectangleF repositionArea) {
            switch (this.ResizePosition) {
                case ResizePosition.UpperLeft:
                    this._Location = new PointF(repositionArea.Left + 2, repositionArea.Top + 2);
                    break;
                case ResizePosition.UpperRight:
                    this._Location = new PointF(repositionArea.Width - Size.Width - 2, repositionArea.Top + 2);
                    break;
                case ResizePosition.LowerLeft:
                    this._Location = new PointF(repositionArea.Left + 2, repositionArea.Height - Size.Height - 2);
                    break;
                case ResizePosition.LowerRight:
                    this._Location = new PointF(repositionArea.Width - Size.Width - 2, repositionArea.Height - Size.Height - 2);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Computes the bar's pixel footprint and the per-interval values that PaintTo reuses.
        /// Width is half the "0" label plus 1, then the interval pixels, then half the last label,
        /// then the unit text plus 1. Height is the tallest label plus the pen allowance, BarHeight
        /// and padding.
        /// </summary>
        void NeededDimensions(Gis ds, Grapher grapher, Graphics graphics, Font font, out float neededWidth, out float neededHeight,
                                out double realDist, out float scaleDistPixels, out float textHeight) {
            neededWidth = 0;
            neededHeight = 0;
            textHeight = 0;
            float paddingX;
            float labelWidth;
            string str;
            SizeF strMeasured;

            // The first label, at distance zero, is centred on the bar's left edge. Half of its
            // width plus 1 pixel is therefore reserved on the left.
            strMeasured = graphics.MeasureString(string.Format("{0:N" + this.NumDecimals + "}", 0d), font);
            labelWidth = strMeasured.Width;
            paddingX = labelWidth / 2 + 1;
            neededWidth = paddingX;

            // Device pixels per physical unit. DpiX is per inch, and it is divided by 25.4 for
            // millimetres or 2.54 for centimetres. Any other ScaleUnits value keeps pixels per
            // inch.
            double dX = graphics.DpiX;
            if (this.IntervalLengthUnits == ScaleUnits.Mms)
                dX = graphics.DpiX / 25.4;
            else if (this.IntervalLengthUnits == ScaleUnits.Cms)
                dX = graphics.DpiX / 2.54;

            // Example: at 96 DPI with Cms and IntervalLength 1, dX is about 37.795, which rounds
            // to 38 pixels per interval. With 2 intervals that adds 76 to the width.
            scaleDistPixels = (float)Math.Round(dX * this._IntervalLength);

            neededWidth += scaleDistPixels * _IntervalNumber;
            // Map distance covered by one interval of scaleDistPixels, taken from the grapher's
            // vertical scale. Without a grapher it falls back to 10.
            realDist = (grapher != null ? grapher.PixelsToRealY(scaleDistPixels) : 10);
            double realLength = realDist * this._IntervalNumber;
            // Converts the total map distance into the display unit _Units when a Gis is supplied.
            // Otherwise the raw map value is used.
            double realLengthTransformed = (ds != null ? ds.DistanceFromMapUnits(realLength, this._Units) : realLength);
            // An integral value with ShowTrailingZeros off is measured as a plain ToString, for
            // example "200". Anything else uses the N format with NumDecimals places, which can
            // add group separators.
            if (!this._ShowTrailingZeros && realLengthTransformed == (int)realLengthTransformed) {
                strMeasured = graphics.MeasureString(realLengthTransformed.ToString(), font);
                labelWidth = strMeasured.Width;
            } else {
                strMeasured = graphics.MeasureString(string.Format("{0:N" + this.NumDecimals + "}", realLengthTransformed), font);
                labelWidth = strMeasured.Width;
            }
            neededWidth += labelWidth / 2;

            // ProjectionUnits is indexed by the integer value of _Units, so the table order has to
            // follow the CoordUnits enum.
            str = Globals.ProjectionUnits[(int)this._Units].Id.ToString();
            strMeasured = graphics.MeasureString(str, font);
            neededWidth += (strMeasured.Width + 1);

            SizeF zero = graphics.MeasureString("0", font);
            SizeF units = graphics.MeasureString(str, font);
            // The text row height is the tallest of "0", the unit name and every interval label,
            // so no label is clipped.
            textHeight = System.Math.Max(zero.Height, units.Height);
            realLength = 0;
            for (int i = 1; i <= this._IntervalNumber; i++) {
                realLength += realDist;
                realLengthTransformed = (ds != null ? ds.DistanceFromMapUnits(realLength, this._Units) : realLength);
                strMeasured = graphics.MeasureString(realLengthTransformed.ToString(), font);
                textHeight = System.Math.Max(strMeasured.Height, textHeight);
            }

            float ip = (float)grapher.GetPenWeight(this._PenStyle.Weight);
            // Text row, 1 pixel gap, pen weight, bar height, a second pen weight and 2 pixels of
            // padding. The bar rectangle PaintTo draws spans BarHeight plus two pen weights.
            neededHeight = (float)(textHeight + 1 + ip + this._BarHeight + 1 * ip + 2);
        }

        /// <summary>
        /// Draws only for the default map type and only when Visible. It recomputes the dimensions
        /// on every call and stores them in Size before drawing anything.
        /// </summary>
        public void PaintTo(Grapher grapher, Graphics graphics, Gis ds) {
            if (grapher.MapType != SolleVik.Core.GMap.MapType.Default)
                return;

            string str, units;
            RectangleF actualRectangle;
            RectangleF rc, borderRect;
            Brush b;
            double realDist;
            double transformedDist;
            double realLength = 0;
            bool usePRV1 = true;
            float tsw;
            float neededWidth, scaleDistPixels = 0, neededHeight, textHeight = 0;

            if (!this._Visible)
                return;

            NeededDimensions(ds, grapher, graphics, this._Font, out neededWidth, out neededHeight,
                            out realDist, out scaleDistPixels, out textHeight);

            if (neededWidth <= 0 || neededHeight <= 0)
                return;
            // Keeping Size in step with the measured dimensions is what lets GetActualLocation and
            // Reposition place the bar correctly after a paint.
            if (this._Size.Width != neededWidth || this._Size.Height != neededHeight) {
                this._Size.Width = neededWidth;
                this._Size.Height = neededHeight;
            }

            actualRectangle = new RectangleF(this._Location, this._Size);

            if (this._Transparent == false) {
                graphics.FillRectangle(new SolidBrush(this._BackColor), actualRectangle);
            }

            // realLength is still 0 here, so this measures the "0" label. Its half width offsets
            // the bar start to match the padding NeededDimensions reserved.
            if (!this.ShowTrailingZeros && realLength == (int)realLength) {
                tsw = graphics.MeasureString(realLength.ToString(), Font).Width;
            } else {
                tsw = graphics.MeasureString(string.Format("{0:N" + this.NumDecimals + "}", realLength),
                                             Font).Width;
            }

            // First interval cell: it starts after half the first label plus 1 pixel, sits just
            // below the text row, spans one interval and is as tall as the bar plus two pen
            // weights.
            borderRect = new RectangleF(this.Location.X + tsw / 2 + 1,
                                        this.Location.Y + textHeight + 1,
                                        scaleDistPixels,
                                        (float)(grapher.GetPenWeight(this.PenStyle.Weight) * 2
                                                + this.BarHeight));
            // The brushes and pen are created here and disposed in the finally block, even if a
            // drawing call throws.
            Brush p = this._MajorBrush.CreateBrush();
            Brush minorBrush = this._MinorBrush.CreateBrush();
            Brush fontBrush = new SolidBrush(this._FontColor);
            Pen pen = this._PenStyle.CreatePen((float)grapher.GetPenWeight(this._PenStyle.Weight));
            try {
                for (int i = 1; i <= this._IntervalNumber; i++) {
                    // Blockalternate splits each interval into top and bottom halves with opposite
                    // brushes. Flipping usePRV1 after each interval yields a checkerboard.
                    if (this._Appearance == BarAppearance.Blockalternate) {
                        float d = (borderRect.Bottom - borderRect.Top) / 2;
                        rc = new RectangleF(borderRect.Location, new SizeF(borderRect.Width, d));
                        b = (usePRV1 == true ? p : minorBrush);
                        graphics.FillRectangle(b, new RectangleF(rc.Left, rc.Top, rc.Width, rc.Height));
                        graphics.DrawRectangle(pen, rc.Left, rc.Top, rc.Width, rc.Height);
                        // The lower half starts one pixel above the upper half's bottom, so the
                        // two outlines share a row instead of leaving a double line.
                        rc = new RectangleF(new PointF(rc.Left, rc.Bottom - 1), new SizeF(rc.Width, d));
                        b = (usePRV1 == true ? minorBrush : p);
                        graphics.FillRectangle(b, new RectangleF(rc.Left, rc.Top, rc.Width, rc.Height));
                        graphics.DrawRectangle(pen, rc.Left, rc.Top, rc.Width, rc.Height);
                    } else if (this._Appearance == BarAppearance.Block) {
                        b = (usePRV1 == true ? p : minorBrush);
                        graphics.FillRectangle(b, new RectangleF(borderRect.Left, borderRect.Top, borderRect.Width, borderRect.Height));
                        graphics.DrawRectangle(pen, borderRect.Left, borderRect.Top, borderRect.Width, borderRect.Height);
                    } else {
                        // The line style draws only the left, bottom and right edges of each
                        // interval, forming a tick-and-baseline shape.
                        graphics.DrawLine(pen, borderRect.Left, borderRect.Top, borderRect.Left, borderRect.Bottom);
                        graphics.DrawLine(pen, borderRect.Left, borderRect.Bottom, borderRect.Right, borderRect.Bottom);
                        graphics.DrawLine(pen, borderRect.Right, borderRect.Bottom, borderRect.Right, borderRect.Top);
                    }
                    // realLength Conversion
                    transformedDist = (ds != null ? ds.DistanceFromMapUnits(realLength, this._Units) : realLength);
                    // Each pass labels the interval's left boundary with the distance accumulated
                    // so far: 0 on the first pass, then realDist, 2 × realDist and so on.
                    str = ((!this.ShowTrailingZeros && transformedDist == (int)transformedDist)
                            ? transformedDist.ToString()
                            : string.Format("{0:N" + this._NumDecimals + "}", transformedDist));
                    tsw = graphics.MeasureString(str, _Font).Width;
                    // The label is centred horizontally on the boundary and drawn at the top of
                    // the text row.
                    graphics.DrawString(str, _Font, fontBrush, borderRect.Left - tsw / 2, this._Location.Y);
                    // Moving by one pixel less than an interval makes neighbouring cells overlap
                    // on their shared edge. For example, with 38 pixels per interval each cell
                    // starts 37 pixels after the previous one.
                    borderRect.Offset(scaleDistPixels - 1, 0);
                    realLength += realDist;
                    usePRV1 = !usePRV1;
                }


                // After the loop, borderRect lies just past the last interval, so its Left is the
                // bar's right end and realLength is the full length.
                transformedDist = (ds != null ? ds.DistanceFromMapUnits(realLength, this._Units) : realLength);
                str = ((!this._ShowTrailingZeros && transformedDist == (int)transformedDist)
                        ? transformedDist.ToString()
                        : string.Format("{0:N" + this._NumDecimals + "}", transformedDist));
                tsw = graphics.MeasureString(str, this._Font).Width;
                units = Globals.ProjectionUnits[(int)this._Units].Id.ToString();
                // Only the number is centred on the end boundary, because tsw was measured without
                // the unit text. The unit name then extends to the right, into the space
                // NeededDimensions reserved for it.
                graphics.DrawString(str + " " + units, this._Font, fontBrush, borderRect.Left - tsw / 2, this.Location.Y + 1);
            } finally {
                p.Dispose();
                minorBrush.Dispose();
                fontBrush.Dispose();
                pen.Dispose();
            }
        }
    }
}
