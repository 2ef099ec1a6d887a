/*
 * Describes how a shape is filled: a fill style, a primary colour and lazily created gradient
 * settings. It can be saved to and loaded from a compact binary form and XML, and it has factory
 * methods that turn the settings into GDI+ brushes. The binary and XML writers emit gradient data
 * only when Style is Gradient. The matching readers follow that choice: a flag byte in the stream,
 * or an optional Gradient child element. CreateBrush covers plain fills, while CreateGradientBrush
 * blends Color towards the gradient's ToColor across a rectangle the caller supplies.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using System.ComponentModel;
namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid show the style's members as a nested,
    /// expandable entry.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BrushStyle
    {
        #region Member Vars
        /// <summary>
        /// The field starts as Solid, matching the designer default, so a fresh instance
        /// equals the declared default.
        /// </summary>
        private FillStyle _Style = FillStyle.Solid;
        private Color _Color = Color.Black;
        /// <summary>
        /// Null until the GradientParameters getter first runs; CopyFrom and the loaders go through
        /// that getter, which creates it.
        /// </summary>
        private GradientParameters _GradientParameters;
        /// <summary>
        /// Only stored and returned by CustomBrush; CreateBrush and CreateGradientBrush do not read
        /// it.
        /// </summary>
        private Brush _customBrush; 
        #endregion

        #region Properties
        [Description("The fill style for the shape.")]
        [DefaultValue(FillStyle.Solid)]
        public FillStyle Style
        {
            get
            {
                return _Style;
            }
            set
            {
                _Style = value;
            }
        }
        [Description("Color of the fill")]
        public Color Color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color = value;
            }
        }
        private void ResetForeColor()
        {
            _Color = Color.Black;
        }
        private bool ShouldSerializeForeColor()
        {
            return (_Color != Color.Black);
        }

        public GradientParameters GradientParameters
        {
            get
            {
                // Creates and caches the instance on first read, so this never returns null.
                return _GradientParameters ?? (_GradientParameters = new GradientParameters());
            }
        }
        #endregion

        #region Public Interface
        public void CopyFrom(BrushStyle source)
        {
            _Style = source.Style;
            _Color = source._Color;
            // Gradient settings are copied only if the source has created them; otherwise this
            // instance keeps its own.
            if( source._GradientParameters != null )
                this.GradientParameters.CopyFrom(source._GradientParameters)  ;
        }
        /// <summary>
        /// Reads what SaveToStream writes, in the same order: flag byte, style byte, 32-bit ARGB
        /// colour, then gradient data only when the flag is non-zero. Reading in any other order
        /// would misread every later field.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            byte hasGradient = reader.ReadByte(); 
            _Style = (FillStyle)reader.ReadByte();
            _Color = Color.FromArgb(reader.ReadInt32());
            if( hasGradient != 0 )
                this.GradientParameters.LoadFromStream(reader);
        }

        /// <summary>
        /// Consumes nodes up to the end tag named localName, compared case-insensitively, leaving
        /// the reader past this object's element. Child names and FillStyle values ignore case,
        /// Color is read as a signed ARGB integer, unknown children are skipped and missing ones
        /// keep their current values.
        /// </summary>
        public void LoadFromXml(XmlReader reader, string localName)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (String.Compare(reader.LocalName, "FillStyle", true) == 0)
                            _Style = (FillStyle)Enum.Parse(typeof(FillStyle), reader.ReadString(), true);

                        else if (String.Compare(reader.LocalName, "Color", true) == 0)
                            _Color = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));

                        else if (String.Compare(reader.LocalName, "Gradient", true) == 0)
                            this.GradientParameters.LoadFromXml(reader, "Gradient");
                        break;

                    case XmlNodeType.EndElement:
                        if (String.Compare(localName, reader.LocalName, true) == 0)
                        {
                            return;
                        }
                        break;
                }
            }

        }
        /// <summary>
        /// Color is written through ToArgb as a signed integer, so opaque black becomes -16777216;
        /// the Gradient child is written only for the Gradient style.
        /// </summary>
        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            writer.WriteElementString("FillStyle", _Style.ToString());
            writer.WriteElementString("Color", XmlConvert.ToString(_Color.ToArgb()));

            if (_Style == FillStyle.Gradient)
                this.GradientParameters.SaveToXml(writer, "Gradient");

            writer.WriteEndElement();
        }
        public void SaveToStream(BinaryWriter writer)
        {
            // A non-gradient style writes 0 and omits the gradient block even when gradient
            // settings exist.
            byte hasGradient = _Style == FillStyle.Gradient ? (byte)1 : (byte)0;
            writer.Write(hasGradient);

            byte b = (byte)_Style;
            writer.Write(b);

            writer.Write(_Color.ToArgb());
            if (hasGradient == 1)
                this.GradientParameters.SaveToStream(writer);
            
        }
        #endregion

        public Brush CustomBrush
        {
            get
            {
                return _customBrush;
            }
            set
            {
                _customBrush = value;
            }
        }
        /// <summary>
        /// Only Solid yields a brush; any other style returns null. Each call makes a new
        /// disposable brush that the caller owns.
        /// </summary>
        public Brush CreateBrush()
        {
            switch (_Style)
            {
                case FillStyle.Solid: // Solid
                    return new SolidBrush(_Color);
                 
            }
            return null;
        }
        /// <summary>
        /// Gradient settings and CustomBrush are left unchanged.
        /// </summary>
        public void Clear()
        {
            _Style = FillStyle.None;
            _Color = Color.Black;
        }

        public Brush CreateGradientBrush(GradientParameters gradient, Rectangle bounds)
        {
            return CreateGradientBrush(gradient, bounds, null );
        }


        /// <summary>
        /// Blends from this instance's Color to the gradient's ToColor. A rectangle with no
        /// positive area gets a black SolidBrush placeholder, since GDI+ gradient brushes reject
        /// zero-sized bounds; styles other than Linear and Radial return null.
        /// </summary>
        public Brush CreateGradientBrush(GradientParameters gradient, Rectangle bounds, System.Drawing.Drawing2D.Matrix transform)
        {
            var rect = bounds;
            if (rect.IsEmpty || rect.Width <= 0 || rect.Height <= 0)
                return new SolidBrush(Color.Black); // create dummy
            switch (gradient.GradientStyle)
            {
                case GradientStyle.Linear:

                    // Stays Horizontal if the direction matches none of the cases.
                    System.Drawing.Drawing2D.LinearGradientMode Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                    switch (gradient.LinearGradientDirection)
                    {
                        case LinearGradientDirection.BackwardDiagonal:
                            Mode = System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal;
                            break;
                        case LinearGradientDirection.ForwardDiagonal:
                            Mode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
                            break;
                        case LinearGradientDirection.Horizontal:
                            Mode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
                            break;
                        case LinearGradientDirection.Vertical:
                            Mode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
                            break;
                    }

                    System.Drawing.Drawing2D.LinearGradientBrush linear = new System.Drawing.Drawing2D.LinearGradientBrush(rect, this._Color, gradient.ToColor, Mode);
                    if (transform != null)
                    {
                        linear.Transform = transform;
                    }

                    return linear;
                case GradientStyle.Radial:

                    // Centre and quarter offsets use integer division. For bounds (0,0,100,80) the
                    // centre is (50,40); FirstQuadrant moves it to (25,20), SecondQuadrant to
                    // (75,20), ThirdQuadrant to (25,60) and FourthQuadrant to (75,60). Any other
                    // position keeps the rectangle centre.
                    System.Drawing.Point center = new System.Drawing.Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                    switch (gradient.RadialGradientPosition)
                    {
                        case RadialGradientPosition.FirstQuadrant:
                            center = new System.Drawing.Point(center.X - rect.Width / 4, center.Y - rect.Height / 4);
                            break;
                        case RadialGradientPosition.SecondQuadrant:
                            center = new System.Drawing.Point(center.X + rect.Width / 4, center.Y - rect.Height / 4);
                            break;
                        case RadialGradientPosition.ThirdQuadrant:
                            center = new System.Drawing.Point(center.X - rect.Width / 4, center.Y + rect.Height / 4);
                            break;
                        case RadialGradientPosition.FourthQuadrant:
                            center = new System.Drawing.Point(center.X + rect.Width / 4, center.Y + rect.Height / 4);
                            break;
                        
                    }
                    // The path is the bounding rectangle itself, so the blend runs from
                    // CenterPoint out to all four edges in the one surround colour.
                    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Alternate);
                    path.AddRectangle(rect);
                    System.Drawing.Drawing2D.PathGradientBrush radial = new System.Drawing.Drawing2D.PathGradientBrush(path);
                    radial.CenterColor = this._Color;
                    radial.CenterPoint = center;
                    radial.SurroundColors = new System.Drawing.Color[] { gradient.ToColor };
                    if (transform != null)
                    {
                        radial.Transform = transform;
                    }

                    return radial;
                default:
                    return null;

            }
        }
        
    }
}
