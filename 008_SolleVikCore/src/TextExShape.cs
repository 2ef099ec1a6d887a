/*
 * Describes a text drawn inside a rectangle that may be rotated. The rectangle is kept as a
 * five-point ring in Points: 0 is the origin, 1 lies Height away, 3 lies Width away, 2 is the
 * opposite corner and 4 repeats 0. UpdateBounds, CalcPolyPoints and NormalizeVector build the ring
 * from Points[0], Width, Height and Angle. UpdateControlPoint, ApplyTransform and
 * UpdateExtensionFromControlPts go the other way: they edit the points and derive the numbers
 * back. Draw maps the ring through TransformMatrix into a separate copy, scales the font to match
 * and lays the text out in that box.
 */
using System;
using System.IO;
using System.Drawing;
using System.Xml;

namespace SolleVik.Core
{
	/// <summary>	
	/// A TextExShape is a shape type that represents a text. It defines a text 
	/// string,a rectangle where the text is inside and a point to drag this rectangle.
	/// </summary>
	public class TextExShape:TextShape
    {
        /// <summary>
        /// Rectangle height in world units, the distance from Points[0] to Points[1]; the width is
        /// the inherited Width.
        /// </summary>
        private double _Height;
        private StringAlignment _Alignment;
        private StringAlignment _LineAlignment;
        private StringFormatFlags _FormatFlags;

        protected override int GetTypeID()
        {
            return 13;
        }

        /// <summary>
        /// Height of text TextExShape
        /// </summary>
        public double Height
        {
            get { return this._Height; }
            set { this._Height = value; }
        }

        /// <summary>
        /// Alignment of TextExShape
        /// </summary>
        public StringAlignment Alignment
        {
            get { return this._Alignment; }
            set { this._Alignment = value; }
        }

        /// <summary>
        /// Line Alignment of TextExShape
        /// </summary>
        public StringAlignment LineAlignment
        {
            get { return this._LineAlignment; }
            set { this._LineAlignment = value; }
        }

        /// <summary>
        /// Format of text TextExShape
        /// </summary>
        public StringFormatFlags FormatFlags
        {
            get { return this._FormatFlags; }
            set { this._FormatFlags = value; }
        }

        /// <summary>
        /// Constructor of the object TextExShape.
        /// </summary>
        public TextExShape() : this(PointReal.Empty, "Sample Text",0,0,0,0)
        {
        }

        /// <summary>
        /// Constructor of the object TextExShape.
        /// </summary>
        public TextExShape(PointReal p, string text,double width, double height, double fontHeight, double angle) : base(p, text, fontHeight, angle)
        {
            // Width and Height are set before NormalizeVector because it builds the rectangle from
            // them.
            this.Width = width;
            this.Height = height;
            this.FontHeight = fontHeight;
            this.Angle = angle;
            this.Text = text;

            this.Points[0] = p;
            this.PopulatePoints();
            NormalizeVector(this.BasePoint,this.Points);
            this.Points.EndUpdate();
        }

        /// <summary>
        /// Writes an unrotated ring into indices 0 to 4, so vector needs at least five points; the
        /// constructor and UpdateBounds call PopulatePoints first. With base (0,0), Width 4 and
        /// Height 2 it gives (0,0), (0,-2), (4,-2), (4,0), (0,0).
        /// </summary>
        private void NormalizeVector(PointReal basePoint,Vector vector)
        { 
            vector.BeginUpdate();
            try 
            {
                vector[0] = basePoint;
                vector[1] = new PointReal(basePoint.X,basePoint.Y - this.Height);
                vector[2] = new PointReal(basePoint.X + this.Width, basePoint.Y - this.Height);
                vector[3] = new PointReal(basePoint.X + this.Width, basePoint.Y);
                vector[4] = vector[0];
            }
            finally 
            {
                vector.EndUpdate();
            }
        }

        /// <summary>
        /// The fields must be read in the same order and with the same sizes that SaveToStream
        /// writes them: three bytes (four when the third has bit 0x80) and then a double.
        /// </summary>
        public override void LoadFromStream(BinaryReader r)
        {
            base.LoadFromStream (r);
            _Alignment = (StringAlignment)r.ReadByte();
            _LineAlignment = (StringAlignment)r.ReadByte();
            byte b = r.ReadByte();
            // For FormatFlags 0x1001 the stream holds 0x81 then 0x10: masking 0x81 with 0x7F gives
            // 0x01, and the second byte shifted by 8 adds 0x1000. A first byte without bit 0x80 is
            // taken whole, and no second byte is read.
            _FormatFlags = (StringFormatFlags)((b & 0x80) != 0 ? (b & 0x7F) | (r.ReadByte() << 8) : b);
            _Height = r.ReadDouble();
            // Rebuilds the ring and Bounds, since Height is read only after the base fields.
            this.UpdateBounds();
        }

        public override void LoadFromXml(XmlReader reader)
        {
            // The base reader runs first, and this loop then consumes elements up to the closing
            // TextExInfo tag; names compare case-insensitively and unknown elements are skipped.
            base.LoadFromXml (reader);
            while (reader.Read())
            {
                // Closing tag of this element.
                if (reader.NodeType == XmlNodeType.EndElement
                    && string.Compare("TextExInfo", reader.LocalName, true) == 0) break;

                // Opening tag of these elements.
                if (reader.NodeType == XmlNodeType.Element)
                {                    
                    // Enum.Parse ignores case and accepts the comma-separated names that ToString
                    // writes for combined flags, such as "NoWrap, NoClip".
                    if (string.Compare(reader.LocalName, "Alignment", true) == 0)
                        _Alignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), reader.ReadString(), true);
                    else if 
                        (string.Compare(reader.LocalName, "LineAlignment", true) == 0) 
                            _LineAlignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), reader.ReadString(), true);
                    else if 
                        (string.Compare(reader.LocalName, "FormatFlags", true) == 0) 
                            _FormatFlags = (StringFormatFlags)Enum.Parse(typeof(StringFormatFlags), reader.ReadString(), true);
                    else if 
                        (string.Compare(reader.LocalName, "Height", true) == 0) 
                            _Height = XmlConvert.ToDouble(reader.ReadString());
                }
            }

            // Recomputes the ring and Bounds from the loaded Height.
            UpdateBounds();
        }

        /// <summary>
        /// Implemetation of the interface SaveToXml.
        /// </summary>
        public override void SaveToXml(XmlWriter writer)
        {
            base.SaveToXml (writer);
            // TextExInfo.
            writer.WriteStartElement("TextExInfo");
            writer.WriteElementString("Alignment", _Alignment.ToString());
            writer.WriteElementString("LineAlignment", _LineAlignment.ToString());
            writer.WriteElementString("FormatFlags", _FormatFlags.ToString());
            writer.WriteElementString("Height", XmlConvert.ToString(_Height));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each enum is written as a single byte. FormatFlags above 255, such as NoWrap, go in a
        /// second byte, marked by bit 0x80 of the first, which no flag uses, so flags up to 255
        /// keep the one byte of older saves. LoadFromStream must mirror this layout.
        /// </summary>
        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);
            byte _alignment = (byte)_Alignment;
            w.Write(_alignment);
            _alignment = (byte)_LineAlignment;
            w.Write(_alignment);
            // A flags value of 0x20 fits in one byte and is written unchanged; 0x1001 becomes 0x81
            // here and 0x10 in the extra byte.
            _alignment = (byte)((int)_FormatFlags > 0xFF ? ((int)_FormatFlags & 0x7F) | 0x80 : (int)_FormatFlags);
            w.Write(_alignment);
            if ((_alignment & 0x80) != 0)
                w.Write((byte)((int)_FormatFlags >> 8));
            w.Write(_Height);
        }

        /// <summary>
        /// Implemetation of the interface Draw.
        /// </summary>
        public override void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode)
        {          
            // Null or empty text draws nothing at all, not even the outline for other modes.
            if (string.IsNullOrEmpty(Text) == true) return;
            // Rebuilds the untransformed ring from the current origin, Width, Height and Angle
            // before drawing.
            this.CalcPolyPoints(Points[0], false);

            // In any mode other than Normal, the ring is outlined with TransformMatrix applied
            // before the text is drawn.
            if(mode !=  DrawMode.Normal) { Points.DrawAsClosed(grapher, graphics, clipArea, Bounds, null, null, TransformMatrix, mode); }
            if(string.IsNullOrEmpty(FontStyle.Name))
            {
                // The missing font name is replaced on the shape's own FontStyle, so the change
                // outlasts this draw.
                FontStyle.Name = "Arial";
            }

            Point pt;
            double rotation;
            RectangleF stringLayoutArea;
            float widthPixel, heightPixel, fontSizePixel;
            int i;

            MatrixReal transformation = TransformMatrix;

            // Transformed copies are built so the stored Points stay untransformed.
            Vector transformedPoints = new Vector(Points.Count);
            transformedPoints.Clear();
            for (i = 0; i < Points.Count; i++) transformedPoints.Add(MatrixReal.TransformPoint2D(Points[i], transformation));
            fontSizePixel = grapher.RealToPixelsY (this.FontHeight);

            double m = Globals.Dist2D(Points[0], Points[1]);
            double n = Globals.Dist2D(transformedPoints[0], transformedPoints[1]);

            // The font follows the matrix's scale along edge 0 to 1: if that edge is 10 units long
            // before the transform and 20 after, factor is 2 and the font pixel size doubles. A
            // zero-length edge leaves the size unscaled.
            double factor = 0.0;
            if (m != 0)
            {
                factor = n / m;
                fontSizePixel = (float)(factor) * fontSizePixel;
            }

            // Below two pixels no text is drawn and no font is created; a one-pixel black line at
            // the transformed origin marks the place.
            if (fontSizePixel < 2)
            {
                pt = grapher.RealToPoint(transformedPoints[0]);
                graphics.DrawLine(Pens.Black, pt.X, pt.Y, pt.X, pt.Y + 1);
                return;
            }

            // Created for each draw and disposed in the finally below.
            Font font = this.FontStyle.CreateFont(fontSizePixel);

            try
            {
                // width holds the length of edge 0 to 1 and heigth the length of edge 0 to 3; they
                // cross over below, so the layout rectangle's width comes from edge 0 to 3 and its
                // height from edge 0 to 1.
                double width = Globals.Dist2D(transformedPoints[0], transformedPoints[1]);
                double heigth = Globals.Dist2D(transformedPoints[0], transformedPoints[3]);
                // Drawn with the shape's pen and brush and no extra matrix, since the points are
                // already transformed.
                transformedPoints.DrawAsClosed(grapher, graphics, clipArea, Bounds, PenStyle, BrushStyle, null, mode);

                rotation = Angle;
                // Angles within 1e-6 of zero count as none, which selects the unrotated layout
                // below.
                if (Math.Abs(rotation) < 1.0e-6) rotation = 0.0;
                pt = grapher.RealToPoint(transformedPoints[0]);
                widthPixel = grapher.RealToPixelsX(heigth);
                heightPixel = grapher.RealToPixelsY(width);

                StringFormat stringFormat = new StringFormat();
                stringFormat.Alignment = this.Alignment;
                stringFormat.LineAlignment = this.LineAlignment;
                stringFormat.FormatFlags = this.FormatFlags;

                // Without rotation, the layout rectangle sits at the screen position of the
                // origin; with rotation, the graphics origin is moved there and rotated instead,
                // so the rectangle starts at 0,0.
                if (rotation == 0.0)
                    stringLayoutArea = new RectangleF((float)pt.X, (float)pt.Y, widthPixel, heightPixel);
                else
                {
                    stringLayoutArea = new RectangleF(0, 0, widthPixel, heightPixel);

                    // concatenate the translation transform:
                    graphics.TranslateTransform((float)pt.X, (float)pt.Y);
                    // concatenate the transformation transform:
                    graphics.RotateTransform(-(float)(57.29577951308232 * this.Angle), System.Drawing.Drawing2D.MatrixOrder.Prepend);
                }

                // Outline mode turns the text into a path, strokes it with the global outline pen
                // and fills it with the font color, using antialiasing only for this step.
                if (Globals.IsOutlineText == true)
                {
                    System.Drawing.Drawing2D.SmoothingMode previousMode = graphics.SmoothingMode;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    using (System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath())
                    {
                        gp.AddString(this.Text, font.FontFamily, (int)font.Style, font.Size, stringLayoutArea, StringFormat.GenericTypographic);

                        using (Pen pen = new Pen(Globals.OutlineTextColor, Globals.OutlineTextPenWidth))
                        {
                            graphics.DrawPath(pen, gp);
                        }

                        using (Brush br = new SolidBrush(this.FontStyle.Color))
                        {
                            graphics.FillPath(br, gp);
                        }
                    }
                    graphics.SmoothingMode = previousMode;
                }
                else
                {
                    using (Brush br = new SolidBrush(this.FontStyle.Color))
                    {
                        graphics.DrawString(Text, font, br, stringLayoutArea, stringFormat);
                    }
                }
                // Undoes the translation and rotation applied above for rotated text.
                if (rotation != 0.0) graphics.ResetTransform();
            }
            finally
            {
                font.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the ring from Points[0], Width and Height, then rotates it by Angle about the
        /// origin, so earlier point edits give way to the numeric fields; Bounds then follows the
        /// rotated corners.
        /// </summary>
        public override void UpdateBounds()
        {
            this.PopulatePoints();
            this.NormalizeVector(this.Points[0], this.Points);
            if (this.Angle != 0.0)
            {
                MatrixReal transformation = MatrixReal.Rotate2D(this.Angle, this.Points[0]);
                this.Points.BeginUpdate();
                try
                {
                    for (int i = 0; i < this.Points.Count; i++) this.Points[i] = MatrixReal.TransformPoint2D(this.Points[i], transformation);
                }
                finally
                {
                    this.Points.EndUpdate();
                }
            }
            this.Bounds = this.Points.Bounds;
        }

        // in many cases a shape will have more than one control points to date a
        // shape has up to 10 control points and they are usually to set bounds of
        // shapes. In some types of shapes (like text) there is a need to distinguish
        // between points that affect the Orientation of the shape and ones that don't
        // like the text point

        public override void UpdateControlPoint(int index, PointReal value)
        {
            // Even indices 0, 2, 4 and 6 set corners 0, 1, 2 and 3 to value and recompute that
            // corner's two neighbours with Globals.Perpend, leaving the opposite corner fixed. Odd
            // indices 1, 3, 5 and 7 move the edges 0-1, 1-2, 2-3 and 3-0. Index 8 moves and 9
            // rotates the whole ring. Point 4 tracks point 0, and any other index changes nothing.
            // Width, Height and Angle are left as they were; UpdateExtensionFromControlPts derives
            // them afterwards.
            this.Points.BeginUpdate();
            try
            {
                MatrixReal transformation;
                PointReal basePoint;
                PointReal controlPointVert;
                PointReal controlPointHoriz;
                int i;
                double angle, angleRef;

                switch (index)
                {
                    case 0:
                        //Origin.
                        this.Points[0] = value;
                        this.Points[4] = value;
                        this.Points[3] = Globals.Perpend(value, this.Points[2], this.Points[3]);
                        this.Points[1] = Globals.Perpend(value, this.Points[1], this.Points[2]);
                        break;

                    case 1:
                        //Origin+Height vertical.
                        this.Points[0] = Globals.Perpend(value, this.Points[0], this.Points[3]);
                        this.Points[4] = this.Points[0];
                        this.Points[1] = Globals.Perpend(value, this.Points[1], this.Points[2]);
                        break;

                    case 2:
                        //Origin+All.
                        this.Points[1] = value;
                        this.Points[2] = Globals.Perpend(value, this.Points[2], this.Points[3]);
                        this.Points[0] = Globals.Perpend(value, this.Points[0], this.Points[3]);
                        this.Points[4] = this.Points[0];
                        break;

                    case 3:
                        //Height+Width vertical.
                        this.Points[1] = Globals.Perpend(value, this.Points[0], this.Points[1]);
                        this.Points[2] = Globals.Perpend(value, this.Points[2], this.Points[3]);
                        break;
                    case 4:
                        //Height+ALL
                        this.Points[2] = value;
                        this.Points[1] = Globals.Perpend(value, this.Points[0], this.Points[1]);
                        this.Points[3] = Globals.Perpend(value, this.Points[0], this.Points[3]);
                        break;

                    case 5:
                        //Width Horizonatal.
                        this.Points[2] = Globals.Perpend(value, this.Points[1], this.Points[2]);
                        this.Points[3] = Globals.Perpend(value, this.Points[0], this.Points[3]);
                        break;
                    case 6:
                        //Width+All
                        this.Points[3] = value;
                        this.Points[0] = Globals.Perpend(value, this.Points[0], this.Points[1]);
                        this.Points[4] = this.Points[0];
                        this.Points[2] = Globals.Perpend(value, this.Points[1], this.Points[2]);
                        break;

                    case 7:
                        //Origin+Width.
                        this.Points[3] = Globals.Perpend(value, this.Points[2], this.Points[3]);
                        this.Points[0] = Globals.Perpend(value, this.Points[0], this.Points[1]);
                        this.Points[4] = this.Points[0];
                        break;

                    case 8:
                        //Move Shape.
                        Centroid(out basePoint);
                        // Translates so the centroid lands on value; for a centroid at (2,-1) and
                        // value (5,3), every point shifts by (3,4).
                        transformation = MatrixReal.Translate2D(value.X - basePoint.X, value.Y - basePoint.Y);
                        for (i = 0; i < Points.Count; i++) Points[i] = MatrixReal.TransformPoint2D(Points[i], transformation);
                        break;

                    case 9:
                        //Rotate.
                        this.Centroid(out basePoint);
                        // The rotation handle is the midpoint between the centroid and the middle
                        // of edge 2-3; rotating about the centroid by the difference between
                        // value's angle and the handle's angle turns the ring so that the handle's
                        // direction points at value.
                        controlPointVert = new PointReal((this.Points[2].X + this.Points[3].X) / 2, (this.Points[2].Y + this.Points[3].Y) / 2);
                        controlPointHoriz = new PointReal((basePoint.X + controlPointVert.X) / 2, (basePoint.Y + controlPointVert.Y) / 2);
                        angle = Globals.Angle2D(controlPointHoriz, basePoint);
                        angleRef = Globals.Angle2D(value, basePoint);
                        transformation = MatrixReal.Rotate2D((angleRef - angle), basePoint);
                        for (i = 0; i < Points.Count; i++) Points[i] = MatrixReal.TransformPoint2D(Points[i], transformation);
                        break;
                }
            }
            finally
            {
                this.Points.EndUpdate();
            }
        }

        /// <summary>
        /// Bakes Angle and TransformMatrix into the points, reads Angle, Height and Width back from
        /// the result, and resets the matrix to identity so Draw does not apply it a second time.
        /// </summary>
        public override void ApplyTransform()
        {
            //transform the points according to translate, rotate, scale
            //Apply the base point translate and rotation transforms.
            this.NormalizeVector(Points[0], Points);
            this.Points.BeginUpdate();

            try
            {


                if (Angle != 0.0)
                {
                    MatrixReal transformation = MatrixReal.Rotate2D(Angle, Points[0]);
                    for (int i = 0; i < Points.Count; i++) Points[i] = MatrixReal.TransformPoint2D(Points[i], transformation);
                }

                //Apply the transformation matrix and reset it to the identity matrix.
                {
                    MatrixReal transformation = this.TransformMatrix;
                    for (int i = 0; i < Points.Count; i++) Points[i] = MatrixReal.TransformPoint2D(Points[i], transformation);
                }
            }
            finally
            {
                this.Points.EndUpdate();
            }
            // Angle and Width come from edge 0 to 3, Height from edge 0 to 1.
            this.Angle = (float)Globals.Angle2D(this.Points[0], this.Points[3]);
            this.Height = Globals.Dist2D(this.Points[0], this.Points[1]);
            this.Width = Globals.Dist2D(this.Points[0], this.Points[3]);
            this.TransformMatrix = MatrixReal.IDENTITY_MATRIX2D;
            // Rebuilds the ring from the new numbers, replacing the transformed points with an
            // exact rectangle.
            this.UpdateBounds();
        }

        public override void UpdateExtensionFromControlPts()
        {
            // Edge 1-2 supplies width and angle here; in an undistorted ring it is parallel to,
            // and as long as, edge 0-3.
            this.Height = Globals.Dist2D(this.Points[0], this.Points[1]);
            this.Width = Globals.Dist2D(this.Points[1], this.Points[2]);
            Angle = (float)Globals.Angle2D(Points[1], Points[2]);
            this.UpdateBounds();
        }

        /// <summary>
        /// Builds the ring from xy instead of the current origin; with byCenter the origin is first
        /// shifted back by half of Width and half of Height.
        /// </summary>
        public override void CalcPolyPoints(PointReal xy, bool byCenter)
        {
            this.PopulatePoints();

            PointReal newPt = xy;
            // An update the caller already opened is left open, and only one started here is
            // ended, so nested calls do not close the caller's update early.
            bool popCalled = this.Points.InUpdate();
            if (!popCalled) this.Points.BeginUpdate();
            bool canGrow = this.Points.CanGrow;
            // Growth is allowed so that indices up to 4 can be written; the previous setting is
            // restored in the finally.
            this.Points.CanGrow = true;

            try
            {
                if (byCenter)
                {
                    newPt.X = newPt.X - (this.Width / 2);
                    newPt.Y = newPt.Y - (this.Height / 2);
                }
                this.Points[0] = newPt;
                this.Points[1] = new PointReal(newPt.X, newPt.Y - this.Height);
                this.Points[2] = new PointReal(newPt.X + this.Width, this.Points[1].Y);
                this.Points[3] = new PointReal(this.Points[2].X, newPt.Y);


                if (this.Angle != 0.0)
                {
                    // Corners 1 to 3 rotate about the origin, which stays put.
                    MatrixReal transformation = MatrixReal.Rotate2D(this.Angle, newPt);
                    this.Points[1] = MatrixReal.TransformPoint2D(this.Points[1], transformation);
                    this.Points[2] = MatrixReal.TransformPoint2D(this.Points[2], transformation);
                    this.Points[3] = MatrixReal.TransformPoint2D(this.Points[3], transformation);
                }

                // Copied after the rotation so the closing point equals the origin.
                this.Points[4] = this.Points[0];
            }
            finally
            {
                if (!popCalled) this.Points.EndUpdate();
                this.Points.CanGrow = canGrow;
            }
        }

    }
}
