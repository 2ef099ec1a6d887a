/*
 * Renders a map inside a rectangular page shape at a computed scale, with an optional scale bar.
 * CalculateScales turns the shape's size and a proposed map area into drawing-unit and
 * plotted-unit pairs. CreateGrapherFrom turns those pairs into a second Grapher: its viewport is
 * the shape's pixel rectangle and its window is the map area, and it records ExactPrintArea on the
 * way. Draw calls DoPrint, which either writes a draft placeholder or paints the GraphicMaster's
 * shapes clipped to that window. Gis, GraphicMaster and nonzero units must be set before any map
 * appears; stream and XML forms persist the settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SolleVik.StringManager;

namespace SolleVik.Core
{
    public class MapShape : RectangleShape
    {
        /// <summary>
        /// Created in the constructor and handed this shape as its owner; the property getter
        /// recreates it if it is ever null.
        /// </summary>
        private MapShapeScaleBar _ScaleBar;
        private GraphicMaster _GraphicMaster;
        private int _FileNo;
        private Gis _Gis;
        private Selection _Selection;
        /// <summary>
        /// Paper-side lengths; DrawingUnits divided by PlottedUnits gives map units per paper unit
        /// on each axis, and a zero in any of the four makes Draw skip the map.
        /// </summary>
        private double _PlottedUnitsX;
        private double _PlottedUnitsY;
        private double _DrawingUnitsX;
        private double _DrawingUnitsY;
        private ScaleUnits _PaperUnits;
        private bool _PrintFrame;
        private PreviewPresentation _Presentation;
        /// <summary>
        /// Requested map area, anchored by its top-left corner; ExactPrintArea is recomputed from
        /// it by CreateGrapherFrom and can extend past it.
        /// </summary>
        private RectReal _ProposedPrintArea;
        private RectReal _ExactPrintArea;

        protected override int GetTypeID()
        {
            return 15;
        }

        /// <summary>
        /// Empty corners and file number 0; the shape gets real corners later.
        /// </summary>
        public MapShape()
            : this(PointReal.Empty, PointReal.Empty, 0)
        {
        }

        public MapShape(PointReal p1, PointReal p2, int fileNo)
            : base(p1, p2)
        {
            _ScaleBar = new MapShapeScaleBar(this);
            FileNo = fileNo;
            // The frame is printed unless turned off.
            PrintFrame = true;
        }

        [Description("The scale bar for this preview shape")]
        public MapShapeScaleBar ScaleBar
        {
            get
            {
                if (_ScaleBar == null)
                    _ScaleBar = new MapShapeScaleBar(this);
                return _ScaleBar;
            }
        }

        public GraphicMaster GraphicMaster
        {
            get { return _GraphicMaster; }
            set { _GraphicMaster = value; }
        }
        public int FileNo
        {
            get { return _FileNo; }
            set { _FileNo = value; }
        }
        public Gis Gis
        {
            get { return _Gis; }
            set { _Gis = value; }
        }

        public Selection Selection
        {
            get { return _Selection; }
            set { _Selection = value; }
        }

        public double PlottedUnitsX
        {
            get { return _PlottedUnitsX; }
            set { _PlottedUnitsX = value; }
        }

        public double PlottedUnitsY
        {
            get { return _PlottedUnitsY; }
            set { _PlottedUnitsY = value; }
        }

        public double DrawingUnitsX
        {
            get { return _DrawingUnitsX; }
            set { _DrawingUnitsX = value; }
        }

        public double DrawingUnitsY
        {
            get { return _DrawingUnitsY; }
            set { _DrawingUnitsY = value; }
        }

        public ScaleUnits PaperUnits
        {
            get { return _PaperUnits; }
            set { _PaperUnits = value; }
        }

        public bool PrintFrame
        {
            get { return _PrintFrame; }
            set { _PrintFrame = value; }
        }

        public PreviewPresentation Presentation
        {
            get { return _Presentation; }
            set { _Presentation = value; }
        }

        public RectReal ProposedPrintArea
        {
            get { return _ProposedPrintArea; }
            set { _ProposedPrintArea = value; }
        }

        public RectReal ExactPrintArea
        {
            get { return _ExactPrintArea; }
            set { _ExactPrintArea = value; }
        }

        /// <summary>
        /// Control points and scale maths assume Points[0] and Points[1] are opposite corners of an
        /// axis-aligned rectangle.
        /// </summary>
        public override bool CanRotate()
        {
            return false;
        }

        /// <summary>
        /// Reads fields in exactly the order SaveToStream writes them; the enums and the flag each
        /// take one byte.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            _FileNo = reader.ReadInt32();
            _PlottedUnitsX = reader.ReadDouble();
            _PlottedUnitsY = reader.ReadDouble();
            _DrawingUnitsX = reader.ReadDouble();
            _DrawingUnitsY = reader.ReadDouble();
            _PaperUnits = (ScaleUnits)reader.ReadByte();
            // Any nonzero byte counts as true.
            _PrintFrame = reader.ReadByte() != 0;
            _Presentation = (PreviewPresentation)reader.ReadByte();
            // Called on the fields, not the properties, so the RectReal structs are filled in
            // place rather than as copies.
            _ProposedPrintArea.LoadFromStream(reader);
            _ExactPrintArea.LoadFromStream(reader);
            _ScaleBar.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            writer.Write(_FileNo);
            writer.Write(_PlottedUnitsX);
            writer.Write(_PlottedUnitsY);
            writer.Write(_DrawingUnitsX);
            writer.Write(_DrawingUnitsY);
            // Enum values are narrowed to a single byte on write.
            byte Value = (byte)_PaperUnits;
            writer.Write(Value);
            Value = _PrintFrame == true ? (byte)1 : (byte)0;
            writer.Write(Value);
            Value = (byte)_Presentation;
            writer.Write(Value);
            _ProposedPrintArea.SaveToStream(writer);
            _ExactPrintArea.SaveToStream(writer);
            _ScaleBar.SaveToStream(writer);
        }

        /// <summary>
        /// After the base data, scans elements until the closing MapInfo tag; names match
        /// case-insensitively, order does not matter and unknown elements are ignored.
        /// </summary>
        public override void LoadFromXml(XmlReader reader)
        {
            base.LoadFromXml(reader);

            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.EndElement) &&
                  (String.Compare("MapInfo", reader.LocalName, true) == 0))
                    return;
                // Skips text, whitespace and end tags of child elements.
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                // Enum values are parsed by name ignoring case, and Enum.Parse throws on an
                // unknown name; ExactPrintArea is read from the element named CalculatedPrintArea.
                if (String.Compare(reader.LocalName, "FileNo", true) == 0)
                    _FileNo = XmlConvert.ToInt32(reader.ReadString());
                else if (String.Compare(reader.LocalName, "PlottedUnitsX", true) == 0)
                    _PlottedUnitsX = XmlConvert.ToDouble(reader.ReadString());
                else if (String.Compare(reader.LocalName, "PlottedUnitsY", true) == 0)
                    _PlottedUnitsY = XmlConvert.ToDouble(reader.ReadString());
                else if (String.Compare(reader.LocalName, "DrawingUnitsX", true) == 0)
                    _DrawingUnitsX = XmlConvert.ToDouble(reader.ReadString());
                else if (String.Compare(reader.LocalName, "DrawingUnitsY", true) == 0)
                    _DrawingUnitsY = XmlConvert.ToDouble(reader.ReadString());
                else if (String.Compare(reader.LocalName, "PaperUnits", true) == 0)
                    _PaperUnits = (ScaleUnits)Enum.Parse(typeof(ScaleUnits), reader.ReadString(), true);
                else if (String.Compare(reader.LocalName, "PrintFrame", true) == 0)
                    _PrintFrame = XmlConvert.ToBoolean(reader.ReadString());
                else if (String.Compare(reader.LocalName, "Presentation", true) == 0)
                    _Presentation = (PreviewPresentation)Enum.Parse(typeof(PreviewPresentation), reader.ReadString(), true);
                else if (String.Compare(reader.LocalName, "ProposedPrintArea", true) == 0)
                    _ProposedPrintArea.LoadFromXml(reader, "ProposedPrintArea");
                else if (String.Compare(reader.LocalName, "CalculatedPrintArea", true) == 0)
                    _ExactPrintArea.LoadFromXml(reader, "CalculatedPrintArea");
                else if (String.Compare(reader.LocalName, "ScaleBar", true) == 0)
                    _ScaleBar.LoadFromXml(reader, "ScaleBar");
            }
        }

        /// <summary>
        /// Wraps this shape's fields in a MapInfo element after the base data, writing enums by
        /// name so LoadFromXml can parse them back.
        /// </summary>
        public override void SaveToXml(XmlWriter writer)
        {
            base.SaveToXml(writer);
            writer.WriteStartElement("MapInfo");
            writer.WriteElementString("FileNo", XmlConvert.ToString(_FileNo));
            writer.WriteElementString("PlottedUnitsX", XmlConvert.ToString(_PlottedUnitsX));
            writer.WriteElementString("PlottedUnitsY", XmlConvert.ToString(_PlottedUnitsY));
            writer.WriteElementString("DrawingUnitsX", XmlConvert.ToString(_DrawingUnitsX));
            writer.WriteElementString("DrawingUnitsY", XmlConvert.ToString(_DrawingUnitsY));
            writer.WriteElementString("PaperUnits", _PaperUnits.ToString());
            writer.WriteElementString("PrintFrame", XmlConvert.ToString(_PrintFrame));
            writer.WriteElementString("Presentation", _Presentation.ToString());
            _ProposedPrintArea.SaveToXml(writer, "ProposedPrintArea");
            _ExactPrintArea.SaveToXml(writer, "CalculatedPrintArea");
            _ScaleBar.SaveToXml(writer, "ScaleBar");
            writer.WriteEndElement();
        }

        public override void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode)
        {
            // Outside normal drawing, without a Gis, or with a zero unit (which would give a zero
            // or infinite scale), only the plain rectangle is drawn.
            if ((mode != DrawMode.Normal) || this.Gis == null || DrawingUnitsX == 0 || DrawingUnitsY == 0 || PlottedUnitsX == 0 || PlottedUnitsY == 0)
            {
                base.Draw(grapher, graphics, clipArea, mode);
                return;
            }
            // Three passes: the filled frame as background, the map on top of it, then the frame
            // again with fill turned off so the outline lies over the map without hiding it. The
            // fill style is restored afterwards.
            base.Draw(grapher, graphics, clipArea, mode);
            DoPrint(grapher, graphics, clipArea);
            FillStyle Style = this.BrushStyle.Style;
            this.BrushStyle.Style = FillStyle.None;
            base.Draw(grapher, graphics, clipArea, mode);
            this.BrushStyle.Style = Style;
        }

        /// <summary>
        /// Builds the map grapher, which also refreshes ExactPrintArea, and paints only the scale
        /// bar when it is visible.
        /// </summary>
        public void PaintScaleBarTo(Grapher grapher, Graphics graphics)
        {
            Grapher paperGrapher = CreateGrapherFrom(grapher);
            if (this.ScaleBar.Visible)
                this.ScaleBar.PaintTo(grapher, paperGrapher, graphics, this.Gis);
        }

        private void DoPrint(Grapher paperGrapher, Graphics graphics, RectReal clip)
        {
            if (this.Gis == null || _GraphicMaster == null)
                return;
            // Only on screen in draft mode is the map replaced by the Gis name in angle brackets;
            // printers always get the full map.
            if (!paperGrapher.IsPrinter && Presentation == PreviewPresentation.Draft)
            {
                // Inset by one pixel so the text starts inside the frame.
                Rectangle R = Globals.ReorderRect(paperGrapher.RealToRect(Points.Bounds));
                R.Inflate(-1, -1);
                Font f = new Font("Arial", 12.0f);
                graphics.DrawString(string.Format(" <{0}> ", Gis.Name), f, Brushes.Black, R.Left, R.Top);
            }
            else
            {
                Grapher mapGrapher = CreateGrapherFrom(paperGrapher);
                RectReal visualWindow = mapGrapher.CurrentParams.VisualWindow;
                // The clip area goes from paper to pixels to map coordinates, and the visible
                // window is cut down to it. For example, a window of X 0..1000 with a clip mapping
                // to 200..1500 becomes 200..1000.
                RectReal rect = mapGrapher.RectToReal(paperGrapher.RealToRect(clip));
                if (visualWindow.Emin.X < rect.Emin.X)
                    visualWindow.Emin.X = rect.Emin.X;
                if (visualWindow.Emin.Y < rect.Emin.Y)
                    visualWindow.Emin.Y = rect.Emin.Y;
                if (visualWindow.Emax.X > rect.Emax.X)
                    visualWindow.Emax.X = rect.Emax.X;
                if (visualWindow.Emax.Y > rect.Emax.Y)
                    visualWindow.Emax.Y = rect.Emax.Y;
                // On a printer the global MinDrawLimit preference is zeroed for the paint and
                // written back afterwards; on screen the preference is left untouched.
                int MinDrawLimit = 5;
                if (paperGrapher.IsPrinter)
                {
                    MinDrawLimit = Globals.Preferences.MinDrawLimit;
                    Globals.Preferences.MinDrawLimit = 0;
                }
                // The Gis refresh frequency is zeroed during painting and restored in the finally
                // block, even if painting throws.
                int RefreshFrequency = Gis.RefreshFrequency;
                this.Gis.RefreshFrequency = 0;
                // The graphics clip is replaced by the map window's pixel rectangle, then reset
                // and the region disposed once painting ends.
                Region R2 = new Region(mapGrapher.RealToRect(visualWindow));
                graphics.SetClip(R2, CombineMode.Replace);
                try
                {
                    _GraphicMaster.PaintShapes(this.Gis, mapGrapher, graphics, visualWindow, Selection, true, true);
                }
                finally 
                {
                    graphics.ResetClip();
                    R2.Dispose();
                    this.Gis.RefreshFrequency = RefreshFrequency;
                }
                if (paperGrapher.IsPrinter)
                {
                    Globals.Preferences.MinDrawLimit = MinDrawLimit;
                }
                // Drawn after the clip is reset, so the scale bar is not cut off at the map
                // window.
                if (this.ScaleBar.Visible)
                    this.ScaleBar.PaintTo(paperGrapher, mapGrapher, graphics, this.Gis);
            }
        }

        /// <summary>
        /// Stores the normalized proposed area and sets both unit pairs. Dividing and then
        /// multiplying by the same factor leaves PlottedUnits equal to the shape's own width and
        /// height. Example: shape 200×100, area 0..5000 × 0..2000. With aspect preserved, both
        /// drawing units become 5000 and both plotted units 100, giving 50 map units per paper
        /// unit. Without it, X gives 5000/200 = 25 and Y gives 2000/100 = 20.
        /// </summary>
        public void CalculateScales(bool preserveAspectRatio, RectReal proposedArea)
        {
            proposedArea.Normalize();
            ProposedPrintArea = proposedArea;
            // An empty or inverted area after normalizing is reported as a wrong-corner error.
            if ((ProposedPrintArea.Emin.X >= ProposedPrintArea.Emax.X) || (ProposedPrintArea.Emin.Y >= ProposedPrintArea.Emax.Y))
            {
                Globals.GisError(SolleVik.StringManager.Strings.MapShape_WrongCorner);
            }
            double Width = Math.Abs(Points[1].X - Points[0].X);
            double Height = Math.Abs(Points[1].Y - Points[0].Y);
            if (PaperUnits == ScaleUnits.Mms)
            {
                Width /= 25.4;
                Height /= 25.4;
            }
            else if (PaperUnits == ScaleUnits.Cms)
            {
                Width /= 2.54;
                Height /= 2.54;
            }
            double NewWidth = Width;
            double NewHeight = Height;
            if (PaperUnits == ScaleUnits.Mms)
            {
                NewWidth *= 25.4;
                NewHeight *= 25.4;
            }
            else if (PaperUnits == ScaleUnits.Cms)
            {
                NewWidth *= 2.54;
                NewHeight *= 2.54;
            }
            double DrawW = ProposedPrintArea.Emax.X - ProposedPrintArea.Emin.X;
            double DrawH = ProposedPrintArea.Emax.Y - ProposedPrintArea.Emin.Y;
            // The larger map extent over the smaller paper side gives one common ratio, so both
            // axes share the same scale and the whole area fits.
            if (preserveAspectRatio)
            {
                double M = Math.Max(DrawW, DrawH);
                double Width2 = Math.Min(NewWidth, NewHeight);
                DrawingUnitsX = M;
                DrawingUnitsY = M;
                PlottedUnitsX = Width2;
                PlottedUnitsY = Width2;
            }
            else
            {
                DrawingUnitsX = DrawW;
                DrawingUnitsY = DrawH;
                PlottedUnitsX = NewWidth;
                PlottedUnitsY = NewHeight;
            }
        }

        /// <summary>
        /// Index numbering matches GetControlPoints. Corners 0, 2, 4 and 6 move two edges,
        /// mid-edges 1, 3, 5 and 7 move one edge, and 8 moves the whole rectangle. The result is
        /// written back as min and max corners, and points are updated inside BeginUpdate/EndUpdate
        /// even if an error occurs.
        /// </summary>
        public override void UpdateControlPoint(int index, PointReal value)
        {
            Points.BeginUpdate();
            try
            {
                RectReal Rect;
                Rect.Emin = Points[0];
                Rect.Emax = Points[1];
                Rect = Globals.ReorderRect2D(Rect);
                switch (index)
                {
                    case 0:
                        Rect.Emin = value;
                        break;
                    case 1:
                        Rect.Emin.Y = value.Y;
                        break;
                    case 2:
                        Rect.Emax.X = value.X;
                        Rect.Emin.Y = value.Y;
                        break;
                    case 3:
                        Rect.Emax.X = value.X;
                        break;
                    case 4:
                        Rect.Emax = value;
                        break;
                    case 5:
                        Rect.Emax.Y = value.Y;
                        break;
                    case 6:
                        Rect.Emin.X = value.X;
                        Rect.Emax.Y = value.Y;
                        break;
                    case 7:
                        Rect.Emin.X = value.X;
                        break;
                    case 8:
                        // Moves the rectangle by the offset from its current centre to the dragged
                        // point. For example, centre (50,50) dragged to (60,45) shifts both
                        // corners by (10,−5).
                        PointReal P = new PointReal((Rect.Emin.X + Rect.Emax.X) / 2, (Rect.Emin.Y + Rect.Emax.Y) / 2);
                        MatrixReal M = MatrixReal.Translate2D(value.X - P.X, value.Y - P.Y);
                        Rect.Emin = MatrixReal.TransformPoint2D(Rect.Emin, M);
                        Rect.Emax = MatrixReal.TransformPoint2D(Rect.Emax, M);
                        break;
                }
                Points[0] = Rect.Emin;
                Points[1] = Rect.Emax;
                UpdateBounds();
            }
            finally
            {
                Points.EndUpdate();
            }
        }

        /// <summary>
        /// Nine handles after reordering the corners: the min corner, the middle of the min-Y edge,
        /// the (maxX, minY) corner, the middle of the max-X edge, the max corner, the middle of the
        /// max-Y edge, the (minX, maxY) corner, the middle of the min-X edge, and the centre.
        /// </summary>
        public override Vector GetControlPoints()
        {
            Vector P = new Vector(8);
            RectReal Rect;
            Rect.Emin = Points[0];
            Rect.Emax = Points[1];
            Rect = Globals.ReorderRect2D(Rect);
            P.Add(Rect.Emin);
            P.Add((Rect.Emin.X + Rect.Emax.X) / 2, Rect.Emin.Y);
            P.Add(Rect.Emax.X, Rect.Emin.Y);
            P.Add(Rect.Emax.X, (Rect.Emin.Y + Rect.Emax.Y) / 2);
            P.Add(Rect.Emax);
            P.Add((Rect.Emin.X + Rect.Emax.X) / 2, Rect.Emax.Y);
            P.Add(Rect.Emin.X, Rect.Emax.Y);
            P.Add(Rect.Emin.X, (Rect.Emin.Y + Rect.Emax.Y) / 2);
            PointReal Center = new PointReal((Rect.Emin.X + Rect.Emax.X) / 2, (Rect.Emin.Y + Rect.Emax.Y) / 2);
            P.Add(Center.X, Center.Y);
            return P;
        }

        public override ControlPointType GetControlPointType(int index)
        {
            // The centre handle is drawn as a circle and every other handle as a hollow square.
            return (index == 8) ? ControlPointType.Circle : ControlPointType.RectHollow;
        }

        public Grapher CreateGrapherFrom(Grapher pageGrapher)
        {
            RectReal MapRect;
            MapRect.Emin = new PointReal(Math.Min(Points[0].X, Points[1].X), Math.Min(Points[0].Y, Points[1].Y));
            MapRect.Emax = new PointReal(Math.Max(Points[0].X, Points[1].X), Math.Max(Points[0].Y, Points[1].Y));

            // Map units per paper unit, from the values set by CalculateScales.
            double ScaleX = DrawingUnitsX / PlottedUnitsX;
            double ScaleY = DrawingUnitsY / PlottedUnitsY;
            double WidthPixel = Math.Abs(MapRect.Emax.X - MapRect.Emin.X);
            double HeightPixel = Math.Abs(MapRect.Emax.Y - MapRect.Emin.Y);
            // The stored proposed area is reordered in place before its corners are read.
            ProposedPrintArea = Globals.ReorderRect2D(ProposedPrintArea);
            // Anchored at the proposed area's top-left corner, the exact area extends right and
            // down by the shape size times the scale. With a 200×100 shape, scale 50 and proposed
            // area 0..5000 × 0..2000, it becomes 0..10000 × −3000..2000, covering the proposed
            // area.
            double XMin = ProposedPrintArea.Emin.X;
            double YMax = ProposedPrintArea.Emax.Y;
            double XMax = XMin + WidthPixel * ScaleX;
            double YMin = YMax - HeightPixel * ScaleY;

            ExactPrintArea = new RectReal(XMin, YMin, XMax, YMax);

            // Starts from a copy of the page grapher, with its viewport narrowed to the shape's
            // pixel rectangle.
            Grapher mapGrapher = new Grapher(pageGrapher);
            Rectangle mapRect = Globals.ReorderRect(pageGrapher.RealToRect(MapRect));
            mapGrapher.SetViewPort(mapRect.Left, mapRect.Top, mapRect.Right, mapRect.Bottom);

            mapGrapher.SetWindow(XMin, XMax, YMin, YMax);
            mapGrapher.SetViewTo(ExactPrintArea);
            // For a non-default tile map, the exact area's top-left and bottom-right corners are
            // converted by the projection at the tile map's zoom and passed to TileWindow.
            if (_GraphicMaster != null && _GraphicMaster.MapType != SolleVik.Core.GMap.MapType.Default)
            {
                mapGrapher.MapType = _GraphicMaster.MapType;
                mapGrapher.TileZoom = _GraphicMaster.TileMap.Zoom;
                PointReal topLeft = _GraphicMaster.Projection.FromLatLngToPixel(new PointReal(XMin,YMax), _GraphicMaster.TileMap.Zoom);
                PointReal bottonRight = _GraphicMaster.Projection.FromLatLngToPixel(new PointReal(XMax, YMin), _GraphicMaster.TileMap.Zoom);
                mapGrapher.TileWindow(new RectReal(topLeft, bottonRight));
            }
            return mapGrapher;
        }
    }
}
