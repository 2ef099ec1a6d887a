using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Xml;
using System.IO;

namespace SolleVik.Core
{
    /// <summary>
    /// The BrushStyle class used to represent the 
    /// fill style for vector shapes that support it.
    /// </summary>
    [
    TypeConverter(typeof(ExpandableObjectConverter))
    ]
    public class BrushStyle
    {
        FillStyle _Style;
        Color _Color = Color.White;
        GradientParameters _GradientParameters;

        public BrushStyle()
        {
        }
        /// <summary>
        /// The fill style for the shape.
        /// </summary>
        [
        Description("The fill style for the shape."),
        DefaultValue(FillStyle.None)
        ]
        public FillStyle Style
        {
            get { return _Style; }
            set { _Style = value; }
        }

        /// <summary>
        /// Gets /sets the color of the fill.
        /// </summary>
        [
        Description("Color of the fill"),
        ]
        public Color Color
        {
            get { return _Color; }
            set { _Color = value; }
        }
        void ResetForeColor()
        {
            _Color = Color.Black;
        }
        bool ShouldSerializeForeColor()
        {
            return _Color != Color.Black;
        }
        public GradientParameters GradientParameters
        {
            get
            {
                // Created on first access, so reading this property is never null.
                return _GradientParameters ?? (_GradientParameters = new GradientParameters());
            }
        }

        /// <summary>
        /// Copies the following member values from a
        /// specified source.  
        /// The attributes that are copied are:
        /// Style
        /// Color
        /// GradientParameters
        /// </summary>
        /// <param name="source">The BrushStyle to copy from</param>
        public void CopyFrom(BrushStyle source)
        {
            this._Style = source.Style;
            this._Color = source._Color;
            // A source without gradient parameters leaves this instance's gradient unchanged.
            if ( source._GradientParameters != null )
                this.GradientParameters.CopyFrom(source._GradientParameters);
        }

        /// <summary>
        /// Loads the current instance from a specified BinaryReader.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            // The first byte tells whether gradient data follows.
            byte firstByte = reader.ReadByte();
            this._Style = (FillStyle)reader.ReadByte();
            _Color = Color.FromArgb(reader.ReadInt32());

            if (firstByte != 0)                 // Read the written value from SaveToStream().
                GradientParameters.LoadFromStream(reader);
        }

        public void LoadFromXml(XmlReader reader, string localName)
        {
            while (reader.Read()) {
                switch (reader.NodeType) {
                    case XmlNodeType.Element:
                        // The style name is parsed without case; an unknown name makes Enum.Parse
                        // throw.
                        if (String.Compare(reader.LocalName, "FillStyle", true) == 0) _Style = (FillStyle)Enum.Parse(typeof(FillStyle), reader.ReadString(), true); 
                        else if (String.Compare(reader.LocalName, "Color", true) == 0) _Color = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                        else if (String.Compare(reader.LocalName, "Gradient", true) == 0) GradientParameters.LoadFromXml(reader, "Gradient");
                        break;
                    case XmlNodeType.EndElement:
                        // Reading stops at the end tag named localName; other end tags are passed
                        // over.
                        if (String.Compare(localName, reader.LocalName, true)==0)  return;
                        break;
 
                }
            }
        }
        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
         
            writer.WriteElementString("FillStyle",_Style.ToString());
            writer.WriteElementString("Color", XmlConvert.ToString(_Color.ToArgb()));
            // Gradient data is written only for the Gradient style, so other styles lose their
            // gradient settings in XML.
            if ( _Style == FillStyle.Gradient ) GradientParameters.SaveToXml(writer, "Gradient");
            writer.WriteEndElement();
        }


        /// <summary>
        /// Saves the current instance to a specified BinaryWriter. 
        /// </summary>
        public void SaveToStream(BinaryWriter writer)
        {
            byte gradient = (_Style == FillStyle.Gradient ? (byte)1 : (byte)0);
            writer.Write(gradient);
            byte style = (byte)_Style;
            writer.Write(style);
            writer.Write(_Color.ToArgb());
            if (gradient == 1)
                GradientParameters.SaveToStream(writer);
        }

        // Non serialized public members.
        /// <summary>
        /// Getter/Setter to Get/Set a custom brush.
        /// </summary>
        Brush _customBrush;
        public Brush CustomBrush
        {
            get { return _customBrush; }
            set { _customBrush = value; }
        }

        /// <summary>
        /// Creates the correct brush based on the specified style.
        /// </summary>
        public Brush CreateBrush()
        {
            FillStyle style = _Style;

            // Only None and Solid are handled; Gradient and other styles return null here, and
            // CreateGradientBrush builds gradient brushes.
            switch (style)
            {
                case FillStyle.None:
                    return null;
                case FillStyle.Solid:
                    return (Brush)(new SolidBrush(_Color));
            }
            return null;
        }
        /// <summary>
        /// Clears the fill style by setting it to its deafult valies.
        /// </summary>
        public void Clear()
        {
            this._Style = FillStyle.None;
            _Color = Color.Black;
        }

        /// <summary>
        /// Creates a graident brush from the specified gradient style.
        /// </summary>
        /// <param name="gradient">The gradient style to create</param>
        /// <param name="bounds">The boundaries of the brush.  A rectangle</param>
        public Brush CreateGradientBrush(GradientParameters gradient, Rectangle bounds)
        {
            Rectangle r = bounds;
            // A degenerate rectangle gives a black solid brush, since the gradient brush types
            // cannot be built on a zero-size area.
            if (r.IsEmpty || r.Width <= 0 || r.Height <= 0)
                return new SolidBrush(Color.Black);

            switch (gradient.GradientStyle)
            {
                case GradientStyle.Linear:
                    {
                        LinearGradientMode mode = LinearGradientMode.Horizontal;
                        switch (gradient.LinearGradientDirection)
                        {
                            case LinearGradientDirection.BackwardDiagonal:
                                mode = LinearGradientMode.BackwardDiagonal;
                                break;
                            case LinearGradientDirection.ForwardDiagonal:
                                mode = LinearGradientMode.ForwardDiagonal;
                                break;
                            case LinearGradientDirection.Horizontal:
                                mode = LinearGradientMode.Horizontal;
                                break;
                            case LinearGradientDirection.Vertical:
                                mode = LinearGradientMode.Vertical;
                                break;
                        }
                        return (Brush)new LinearGradientBrush(r, _Color, gradient.ToColor, mode);
                    }
                case GradientStyle.Radial:
                    {
                        // Origin starts at the centre; a quadrant moves it a quarter of the width
                        // and height. Example: 100x80 at (0,0) gives centre (50,40), FirstQuadrant
                        // (25,20).
                        Point origin = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);
                        switch (gradient.RadialGradientOrigin)
                        {
                            case RadialGradientOrigin.FirstQuadrant:
                                origin = new Point(origin.X - r.Width / 4, origin.Y - r.Height / 4);
                                break;
                            case RadialGradientOrigin.SecondQuadrant:
                                origin = new Point(origin.X + r.Width / 4, origin.Y - r.Height / 4);
                                break;
                            case RadialGradientOrigin.ThirdQuadrant:
                                origin = new Point(origin.X - r.Width / 4, origin.Y + r.Height / 4);
                                break;
                            case RadialGradientOrigin.FourthQuadrant:
                                origin = new Point(origin.X + r.Width / 4, origin.Y + r.Height / 4);
                                break;
                        }
                        GraphicsPath path = new GraphicsPath(FillMode.Alternate);
                        path.AddRectangle(r);

                        // The brush fills from _Color at the origin to ToColor at the rectangle
                        // edge; the caller owns and disposes it.
                        return new PathGradientBrush(path)
                        {
                            CenterColor = _Color, // Then background color will be the "center" color
                            CenterPoint = origin,
                            SurroundColors = new Color[] { gradient.ToColor }
                        };
                    }
            }
            return null;
        }
    }
}
