/*
 * Animates one named property of a layer's shape over an event run, and saves and loads that
 * property name and its target value. SaveToStream and LoadFromStream write and read the base
 * data, then a version short, then two strings that each sit behind a flag byte. BeforeStart
 * copies the target string into _NewValue once per run and clears _Current. Each Update then
 * reloads the shape by Oid, records the starting value on the first frame, blends toward the
 * target by position and stores the shape back. Styles, flags and text are not blended:
 * AfterFinish applies them once at the end and rearms setup for the next run.
 */
using System;
using System.IO;
using Lorbefen.BrimeNia.Core;
using System.Drawing;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.EventsDef
{
    /// <summary>
    /// Property names are matched without regard to case; a name that neither Update nor
    /// AfterFinish matches leaves the shape as it was.
    /// </summary>
    public class EventChangeProperty : EventBase
    {
        /// <summary>
        /// Every dispatch below compares against this with string.Compare ignoring case, so
        /// "FillColor" and "fillcolor" select the same branch.
        /// </summary>
        string _PropertyName;
        /// <summary>
        /// The target, kept as text and parsed on use with the current culture: as a float for
        /// opacity and widths, as a double on a 0-100 scale for hue, saturation and luminance, as a
        /// packed ARGB Int32 for colors, and as an enum integer or a boolean in AfterFinish.
        /// </summary>
        string _PropertyValue;
        /// <summary>
        /// True from the first BeforeStart until AfterFinish, so _NewValue is copied once per run;
        /// changing PropertyValue while this is true does not reach _NewValue until AfterFinish has
        /// cleared it.
        /// </summary>
        bool _Setup = false;

        /// <summary>
        /// Copy of _PropertyValue taken in BeforeStart; every conversion in Update and AfterFinish
        /// reads this copy rather than the property.
        /// </summary>
        object _NewValue = null;

        /// <summary>
        /// Start value recorded on the first Update of a run. Its boxed type depends on the branch:
        /// float for opacity and thicknesses, Color for colors, a double scaled by 100 for HSL
        /// parts, and string for text. Unboxing casts such as (float)_Current need the box to hold
        /// exactly that type.
        /// </summary>
        object _Current = null;

        SpectroScope _SpectroScope = null;
     

        /// <summary>
        /// Only hands layer and oid to the base; the name and value come from the setters or from
        /// LoadFromStream.
        /// </summary>
        public EventChangeProperty(Layer layer, int oid)
            : base(layer, oid)
        {
        }

        protected override string GetDescription()
        {                      
            // A null name or value prints as empty inside the brackets.
            return string.Format("Change Property [{0}] to Value [{1}]", _PropertyName, _PropertyValue);
        }

        public string PropertyName
        {
            get { return _PropertyName; }
            set { _PropertyName = value; }
        }

        public string PropertyValue
        {
            get { return _PropertyValue; }
            set { _PropertyValue = value; }
        }

        /// <summary>
        /// Reads fields in the same order SaveToStream writes them, after the base data.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            // Reads and discards the version short that SaveToStream writes as 100; nothing below
            // branches on it.
            reader.ReadInt16();

            byte Valid;

            // A flag of 0 means no string follows, so ReadString must be skipped to stay in step
            // with the writer.
            Valid = reader.ReadByte();

            // A name saved as null comes back as string.Empty, so null does not survive a save and
            // load.
            _PropertyName = Valid == 0 ? string.Empty : reader.ReadString();

            Valid = reader.ReadByte();

            _PropertyValue = Valid == 0 ? string.Empty : reader.ReadString();

          
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            // Base data goes first so LoadFromStream can read it back in the same order.
            base.SaveToStream(writer);

            short version = 100;

            writer.Write(version);

            byte valid;

            // Null and empty both give flag 0 and write no string. Otherwise
            // BinaryWriter.Write(string) writes a length-prefixed string, which ReadString reads
            // back.
            valid = !string.IsNullOrEmpty(_PropertyName) ? (byte) 1 : (byte) 0;

            writer.Write(valid);

            if (valid != 0)
                writer.Write(_PropertyName);

            valid = !string.IsNullOrEmpty(_PropertyValue) ? (byte)1 : (byte)0;

            writer.Write(valid);

            if (valid != 0)
                writer.Write(_PropertyValue);

        }

        /// <summary>
        /// Makes the converter on first access and reuses it for every later Update on this
        /// instance.
        /// </summary>
        private SpectroScope SpectroScope
        {
            get
            {
                return _SpectroScope == null ? (_SpectroScope = new SpectroScope()) : _SpectroScope;
            }
        }

        /// <summary>
        /// Runs before each run of the event; it must come before Update, which reads _NewValue and
        /// relies on _Current being reset.
        /// </summary>
        public override void BeforeStart()
        {
            if (!_Setup)
            {
                // Set before the copy so later BeforeStart calls in the same run skip the copy.
                _Setup = true;

                BaseShape Shape = Layer.LoadShape((int)Oid);     
              
                _NewValue = _PropertyValue;
            }

            // Clearing makes the next Update record the shape's value at that moment as the blend
            // start. A rerun therefore starts from the shape's present state, not from the
            // previous run's start.
            _Current = null;

            base.BeforeStart();
       
        }
        
        /// <summary>
        /// Reads the color slot named by _PropertyName, for use by the color and HSL branches of
        /// Update.
        /// </summary>
        private Color GetCurrentColor(BaseShape shape)
        {
            // Member reads below assume the shape implements IMediaShape; the as cast gives null
            // for any other shape.
            IMediaShape ms = shape as IMediaShape;

            Color color = Color.Empty;

            // Each group matches the color, hue, saturation and luminance names of one slot, so
            // the HSL branches read the same slot as plain color changes. Font names also need a
            // MediaTextExShape. An unmatched name, or a font name on a shape of another kind,
            // returns Color.Empty.
            if (string.Compare(_PropertyName, "fillcolor", true) == 0 || string.Compare(_PropertyName, "fillhue", true) == 0 || string.Compare(_PropertyName, "fillsat", true) == 0 || string.Compare(_PropertyName, "filllum", true) == 0)
                color = ms.FillColor;
            else if (string.Compare(_PropertyName, "fillcolor2", true) == 0 || string.Compare(_PropertyName, "fillhue2", true) == 0 || string.Compare(_PropertyName, "fillsat2", true) == 0 || string.Compare(_PropertyName, "filllum2", true) == 0)
                color = ms.FillColor2;
            else if (string.Compare(_PropertyName, "strokecolor", true) == 0 || string.Compare(_PropertyName, "strokehue", true) == 0 || string.Compare(_PropertyName, "strokesat", true) == 0 || string.Compare(_PropertyName, "strokelum", true) == 0)
                color = ms.StrokeColor;
            else if (string.Compare(_PropertyName, "glowoutlinecolor1", true) == 0 || string.Compare(_PropertyName, "glowoutlinehue1", true) == 0 || string.Compare(_PropertyName, "glowoutlinesat1", true) == 0 || string.Compare(_PropertyName, "glowoutlinelum1", true) == 0)
                color = ms.Glow.OutlineColor1;
            else if (string.Compare(_PropertyName, "glowoutlilnecolor2", true) == 0 || string.Compare(_PropertyName, "glowoutlinehue2", true) == 0 || string.Compare(_PropertyName, "glowoutlinesat2", true) == 0 || string.Compare(_PropertyName, "glowoutlinelum2", true) == 0)
                color = ms.Glow.OutlineColor2;
            else if (string.Compare(_PropertyName, "dropshadowcolor", true) == 0 || string.Compare(_PropertyName, "dropshadowhue", true) == 0 || string.Compare(_PropertyName, "dropshadowsat", true) == 0 || string.Compare(_PropertyName, "dropshadowlum", true) == 0)
                color = ms.DropShadow.Color;
            else if ((string.Compare(_PropertyName, "fontfillcolor", true) == 0 || string.Compare(_PropertyName, "fontfillhue", true) == 0 || string.Compare(_PropertyName, "fontfillsat", true) == 0 || string.Compare(_PropertyName, "fontfilllum", true) == 0) && shape is MediaTextExShape)
                color = ((MediaTextExShape)shape).FontStyle.BrushStyle.Color;
            else if ((string.Compare(_PropertyName, "fontfillcolor2", true) == 0 || string.Compare(_PropertyName, "fontfillhue2", true) == 0 || string.Compare(_PropertyName, "fontfillsat2", true) == 0 || string.Compare(_PropertyName, "fontfilllum2", true) == 0) && shape is MediaTextExShape)
                color = ((MediaTextExShape)shape).FontStyle.BrushStyle.GradientParameters.ToColor;

            return color;
        }

        /// <summary>
        /// Writes a color back into the slot that GetCurrentColor reads for the same name.
        /// </summary>
        private void SetCurrentColor(BaseShape shape, Color color)
        {
            IMediaShape ms = shape as IMediaShape;
           
            // Mirrors GetCurrentColor name by name, so a value read from a slot returns to that
            // same slot; names with no match change nothing.
            if (string.Compare(_PropertyName, "fillcolor", true) == 0 || string.Compare(_PropertyName, "fillhue", true) == 0 || string.Compare(_PropertyName, "fillsat", true) == 0 || string.Compare(_PropertyName, "filllum", true) == 0)
                ms.FillColor = color;
            else if (string.Compare(_PropertyName, "fillcolor2", true) == 0 || string.Compare(_PropertyName, "fillhue2", true) == 0 || string.Compare(_PropertyName, "fillsat2", true) == 0 || string.Compare(_PropertyName, "filllum2", true) == 0)
                ms.FillColor2 = color;
            else if (string.Compare(_PropertyName, "strokecolor", true) == 0 || string.Compare(_PropertyName, "strokehue", true) == 0 || string.Compare(_PropertyName, "strokesat", true) == 0 || string.Compare(_PropertyName, "strokelum", true) == 0)
                ms.StrokeColor = color;
            else if (string.Compare(_PropertyName, "glowoutlinecolor1", true) == 0 || string.Compare(_PropertyName, "glowoutlinehue1", true) == 0 || string.Compare(_PropertyName, "glowoutlinesat1", true) == 0 || string.Compare(_PropertyName, "glowoutlinelum1", true) == 0)
                ms.Glow.OutlineColor1 = color;
            else if (string.Compare(_PropertyName, "glowoutlilnecolor2", true) == 0 || string.Compare(_PropertyName, "glowoutlinehue2", true) == 0 || string.Compare(_PropertyName, "glowoutlinesat2", true) == 0 || string.Compare(_PropertyName, "glowoutlinelum2", true) == 0)
                ms.Glow.OutlineColor2 = color;
            else if (string.Compare(_PropertyName, "dropshadowcolor", true) == 0 || string.Compare(_PropertyName, "dropshadowhue", true) == 0 || string.Compare(_PropertyName, "dropshadowsat", true) == 0 || string.Compare(_PropertyName, "dropshadowlum", true) == 0)
                ms.DropShadow.Color = color;
            else if ((string.Compare(_PropertyName, "fontfillcolor", true) == 0 || string.Compare(_PropertyName, "fontfillhue", true) == 0 || string.Compare(_PropertyName, "fontfillsat", true) == 0 || string.Compare(_PropertyName, "fontfilllum", true) == 0) && shape is MediaTextExShape)
                ((MediaTextExShape)shape).FontStyle.BrushStyle.Color = color;
            else if ((string.Compare(_PropertyName, "fontfillcolor2", true) == 0 || string.Compare(_PropertyName, "fontfillhue2", true) == 0 || string.Compare(_PropertyName, "fontfillsat2", true) == 0 || string.Compare(_PropertyName, "fontfilllum2", true) == 0) && shape is MediaTextExShape)
                ((MediaTextExShape)shape).FontStyle.BrushStyle.GradientParameters.ToColor = color;

        }

       
        /// <summary>
        /// Every branch records the value on the first frame of a run in _Current and blends from
        /// it toward the target by position, then stores the shape back through
        /// Layer.UpdateShape. A name that no branch handles only reaches base.Update.
        /// </summary>
        public override void Update(TimeSpan t, double position, Graphics graphics)
        {
            // The shape is loaded fresh each frame, and changes to it count only once
            // Layer.UpdateShape stores it back.
            BaseShape Shape = Layer.LoadShape((int)Oid);

            IMediaShape ms = Shape as IMediaShape;

            // Opacity names read their start from an opacity property or, for slots held as
            // colors, from the color's alpha through Engine.Utils.GetOpacity.
            if (string.Compare(_PropertyName, "fillopacity", true) == 0 || string.Compare(_PropertyName, "fillopacity2", true) == 0 || string.Compare(_PropertyName, "strokeopacity", true) == 0 ||
                string.Compare(_PropertyName, "glowoutlineopacity1", true) == 0 || string.Compare(_PropertyName, "glowoutlineopacity2", true) == 0 || string.Compare(_PropertyName, "dropshadowopacity", true) == 0 || 
                string.Compare(_PropertyName, "fontfillopacity", true) == 0 || string.Compare(_PropertyName, "fontfillopacity2", true) == 0)
            {
                // Stays 1 when a font opacity name is used on a shape that isn't a
                // MediaTextExShape; the setters below then skip as well, so the shape is
                // unchanged.
                float old = 1f;

                if (string.Compare(_PropertyName, "fillopacity", true) == 0)
                    old = ms.FillOpacity;
                else if (string.Compare(_PropertyName, "fillopacity2", true) == 0)
                    old = ms.FillOpacity2;
                else if (string.Compare(_PropertyName, "strokeopacity", true) == 0)
                    old = ms.StrokeOpacity;
                else if (string.Compare(_PropertyName, "glowoutlineopacity1", true) == 0)
                    old = Engine.Utils.GetOpacity(ms.Glow.OutlineColor1);
                else if (string.Compare(_PropertyName, "glowoutlineopacity2", true) == 0)
                    old = Engine.Utils.GetOpacity(ms.Glow.OutlineColor2);
                else if (string.Compare(_PropertyName, "dropshadowopacity", true) == 0)
                    old = Engine.Utils.GetOpacity(ms.DropShadow.Color);
                else if (string.Compare(_PropertyName, "fontfillopacity", true) == 0 && Shape is MediaTextExShape)
                    old = Engine.Utils.GetOpacity(((MediaTextExShape)Shape).FontStyle.BrushStyle.Color);
                else if (string.Compare(_PropertyName, "fontfillopacity2", true) == 0 && Shape is MediaTextExShape)
                    old = Engine.Utils.GetOpacity(((MediaTextExShape)Shape).FontStyle.BrushStyle.GradientParameters.ToColor);


                // Only the first frame stores a value. Later frames blend from that start, not
                // from the value just written, which keeps the result linear in position.
                if (_Current == null)
                   _Current = old;

                // Linear blend from the recorded starting value toward the target. For example, a
                // start value of 0.2, a target of "1.0" and a position of 0.5 give 0.2 + (1.0 - 0.2) *
                // 0.5 = 0.6. Convert.ToSingle parses the string with the current culture.
                old = (float)((Convert.ToSingle(_NewValue) - (float)_Current) * position) + (float)_Current;

                // Writes to the slot that was read above. Color slots keep their RGB and get only
                // the new alpha through Engine.Utils.SetOpacity.
                if (string.Compare(_PropertyName, "fillopacity", true) == 0)
                    ms.FillOpacity = old;
                else if (string.Compare(_PropertyName, "fillopacity2", true) == 0)
                    ms.FillOpacity2 = old;
                else if (string.Compare(_PropertyName, "strokeopacity", true) == 0)
                    ms.StrokeOpacity = old;
                else if (string.Compare(_PropertyName, "glowoutlineopacity1", true) == 0)
                    ms.Glow.OutlineColor1 = Engine.Utils.SetOpacity(ms.Glow.OutlineColor1, old);
                else if (string.Compare(_PropertyName, "glowoutlineopacity2", true) == 0)
                    ms.Glow.OutlineColor2 = Engine.Utils.SetOpacity(ms.Glow.OutlineColor2, old);
                else if (string.Compare(_PropertyName, "dropshadowopacity", true) == 0)
                    ms.DropShadow.Color = Engine.Utils.SetOpacity(ms.DropShadow.Color, old);
                else if (string.Compare(_PropertyName, "fontfillopacity", true) == 0 && Shape is MediaTextExShape)
                    ((MediaTextExShape)Shape).FontStyle.BrushStyle.Color = Engine.Utils.SetOpacity(((MediaTextExShape)Shape).FontStyle.BrushStyle.Color, old);
                else if (string.Compare(_PropertyName, "fontfillopacity2", true) == 0 && Shape is MediaTextExShape)
                    ((MediaTextExShape)Shape).FontStyle.BrushStyle.GradientParameters.ToColor = Engine.Utils.SetOpacity(((MediaTextExShape)Shape).FontStyle.BrushStyle.GradientParameters.ToColor, old);

                Layer.UpdateShape((int)Oid, Shape); 
            }
            else if (string.Compare(_PropertyName, "fillcolor", true) == 0 || string.Compare(_PropertyName, "fillcolor2", true) == 0 || string.Compare(_PropertyName, "strokecolor", true) == 0 ||
                     string.Compare(_PropertyName, "glowoutlinecolor1", true) == 0 || string.Compare(_PropertyName, "glowoutlilnecolor2", true) == 0 || string.Compare(_PropertyName, "dropshadowcolor", true) == 0 ||
                     string.Compare(_PropertyName, "fontfillcolor", true) == 0 || string.Compare(_PropertyName, "fontfillcolor2", true) == 0)
            {
                // The color is read through the same name mapping that SetCurrentColor uses, so
                // start and result share one slot.
                Color currentColor = GetCurrentColor(Shape);

                if (_Current == null)
                    _Current = currentColor;

                // Convert.ToInt32 parses the target as a signed decimal integer, and
                // Color.FromArgb takes it as packed ARGB; for example "-65536" is 0xFFFF0000,
                // opaque red. At position 0 the result is built from the recorded start color.
                SetCurrentColor(Shape, MediaDrawUtils.InterpolateColor((Color)_Current, Color.FromArgb(Convert.ToInt32(_NewValue)), position));

                Layer.UpdateShape((int)Oid, Shape);                
            }
            else if (string.Compare(_PropertyName, "fillhue", true) == 0 || string.Compare(_PropertyName, "fillhue2", true) == 0 || string.Compare(_PropertyName, "strokehue", true) == 0 ||
                     string.Compare(_PropertyName, "glowoutlinehue1", true) == 0 || string.Compare(_PropertyName, "glowoutlinehue2", true) == 0 || string.Compare(_PropertyName, "dropshadowhue", true) == 0 ||
                     string.Compare(_PropertyName, "fontfillhue", true) == 0 || string.Compare(_PropertyName, "fontfillhue2", true) == 0)
            {
                Color currentColor = GetCurrentColor(Shape);

                double h1, s1, l1;

                // Saturation and luminance come from the color as it stands this frame; only hue
                // is blended.
                SpectroScope.RGBToHSL(currentColor, out h1, out s1, out l1);

                // Stored times 100 so the start and the target share one 0-100 scale, and the
                // blend below divides both back. For example, h1 = 0.5 gives 50, and a target of
                // "70" at position 0.25 gives (0.7 - 0.5) * 0.25 + 0.5 = 0.55.
                if (_Current == null)
                    _Current = h1 * 100;

                double h2 = (Convert.ToDouble(_NewValue) / 100 - (double)_Current / 100) * position + (double)_Current / 100;

                currentColor = SpectroScope.HSLToRGB(h2, s1, l1);

                SetCurrentColor(Shape, currentColor);

                Layer.UpdateShape((int)Oid, Shape); 
 
            }
            else if (string.Compare(_PropertyName, "fillsat", true) == 0 || string.Compare(_PropertyName, "fillsat2", true) == 0 || string.Compare(_PropertyName, "strokesat", true) == 0 ||
                     string.Compare(_PropertyName, "glowoutlinesat1", true) == 0 || string.Compare(_PropertyName, "glowoutlinesat2", true) == 0 || string.Compare(_PropertyName, "dropshadowsat", true) == 0 ||
                     string.Compare(_PropertyName, "fontfillsat", true) == 0 || string.Compare(_PropertyName, "fontfillsat2", true) == 0)
            {
                Color currentColor = GetCurrentColor(Shape);


                double h1, s1, l1;

                // Hue and luminance come from this frame's color; only saturation is blended.
                SpectroScope.RGBToHSL(currentColor, out h1, out s1, out l1);

                if (_Current == null)
                    _Current = s1 * 100;

                // Same 0-100 scaling as hue. For example, a starting saturation of 0.2, a target of
                // "80" and a position of 0.5 give 0.2 + (0.8 - 0.2) * 0.5 = 0.5.
                double s2 = (Convert.ToDouble(_NewValue) / 100 - (double)_Current / 100) * position + (double)_Current / 100;

                currentColor = SpectroScope.HSLToRGB(h1, s2, l1);

                SetCurrentColor(Shape, currentColor);

                Layer.UpdateShape((int)Oid, Shape);
                
            }
            else if (string.Compare(_PropertyName, "filllum", true) == 0 || string.Compare(_PropertyName, "filllum2", true) == 0 || string.Compare(_PropertyName, "strokelum", true) == 0 ||
                     string.Compare(_PropertyName, "glowoutlinelum1", true) == 0 || string.Compare(_PropertyName, "glowoutlinelum2", true) == 0 || string.Compare(_PropertyName, "dropshadowlum", true) == 0 ||
                     string.Compare(_PropertyName, "fontfilllum", true) == 0 || string.Compare(_PropertyName, "fontfilllum2", true) == 0)
            {
                Color currentColor = GetCurrentColor(Shape);

                double h1, s1, l1;

                SpectroScope.RGBToHSL(currentColor, out h1, out s1, out l1);

                // Same scaling by 100. For example, l1 = 0.4 stores 40, and a target of "60" at
                // position 1 gives (0.6 - 0.4) * 1 + 0.4 = 0.6.
                if (_Current == null)
                    _Current = l1 * 100;

                double l2 = (Convert.ToDouble(_NewValue) / 100 - (double)_Current / 100) * position + (double)_Current / 100;

                currentColor = SpectroScope.HSLToRGB(h1, s1, l2);

                SetCurrentColor(Shape, currentColor);

                Layer.UpdateShape((int)Oid, Shape); 
            }
            else if (string.Compare(_PropertyName, "strokeweight", true) == 0)
            {
                // Read into a float so that _Current holds a boxed float, which the (float)
                // unboxing cast needs.
                float val = ms.StrokeThickness;

                if (_Current == null)
                    _Current = val;

                // The float result is not rounded; for example, 1 toward "5" at position 0.5 gives
                // 3.
                ms.StrokeThickness = (float)((Convert.ToSingle(_NewValue) - (float)_Current) * position) + (float)_Current;

                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "glowthickness1", true) == 0)
            {
                // Read into a float for the same unboxing reason, even though the stored result is
                // an int.
                float val = ms.Glow.Thickness1;

                if (_Current == null)
                    _Current = val;

                // The cast to int truncates toward zero; for example, a start of 2, a target of
                // "7" and position 0.5 give 4.5, which is stored as 4.
                ms.Glow.Thickness1 = (int)((Convert.ToSingle(_NewValue) - (float)_Current) * position + (float)_Current);

                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "glowthickness2", true) == 0)
            {
                float val = ms.Glow.Thickness2;

                if (_Current == null)
                    _Current = val;

                // Same truncation as the first glow thickness.
                ms.Glow.Thickness2 = (int)((Convert.ToSingle(_NewValue) - (float)_Current) * position + (float)_Current);
                
                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "dropshadowthickness", true) == 0)
            {
                float val = ms.DropShadow.Thickness;

                if (_Current == null)
                    _Current = val;

                // Same truncation for the drop shadow thickness.
                ms.DropShadow.Thickness = (int)((Convert.ToSingle(_NewValue) - (float)_Current) * position + (float)_Current);
                
                Layer.UpdateShape((int)Oid, Shape);
            }
    
            // The base runs on every frame, after any property write, and is all that runs for
            // names no branch handles.
            base.Update(t, position, graphics);
        }

        /// <summary>
        /// Applies the settings that can't be blended once, at the end of the run, and clears
        /// _Setup.
        /// </summary>
        public override void AfterFinish()
        {
            BaseShape Shape = Layer.LoadShape((int)Oid);

            IMediaShape ms = Shape as IMediaShape;

            if (string.Compare(_PropertyName, "strokestyle", true) == 0)
            {
                // The target string is parsed as an integer and cast to the enum; C# stores a
                // number even when no named member has that value.
                ms.StrokeStyle = (LineStyle)Convert.ToInt32(_NewValue);

                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "fillstyle", true) == 0)
            {
                ms.FillStyle = (FillStyle)Convert.ToInt32(_NewValue);
                
                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "fillgradientstyle", true) == 0)
            {
                ms.FillGradientStyle = (GradientStyle)Convert.ToInt32(_NewValue);
                
                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "filllineargradientdirection", true) == 0)
            {
                ms.FillLinearGradientDirection = (LinearGradientDirection)Convert.ToInt32(_NewValue);
                
                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "fillradialgradientorigin", true) == 0)
            {
                ms.FillRadialGradientOrigin = (RadialGradientPosition)Convert.ToInt32(_NewValue);
                
                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "dropshadowextruded", true) == 0)
            {
                // Convert.ToBoolean of a string accepts "true" or "false" in any case; other text
                // throws FormatException.
                ms.DropShadow.Extruded = Convert.ToBoolean(_NewValue);
                
                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "dropshadowdiffused", true) == 0)
            {
                ms.DropShadow.Diffused = Convert.ToBoolean(_NewValue);
                
                Layer.UpdateShape((int)Oid, Shape);
            }
            else if (string.Compare(_PropertyName, "text", true) == 0)
            {
                // A shape that isn't a MediaTextExShape keeps str empty and gets no text change,
                // but is still stored back.
                string str = string.Empty;

                if (Shape is MediaTextExShape)
                {
                    str = ((TextShape)(MediaTextExShape)Shape).Text;
                }

                if (_Current == null)
                    _Current = str;
                
                // AdjustSize receives the new text before Text is set to it.
                if (Shape is MediaTextExShape)
                {
                    ((MediaTextExShape)Shape).AdjustSize(Grapher, Convert.ToString(_NewValue));
                    ((TextShape)(MediaTextExShape)Shape).Text = Convert.ToString(_NewValue);
                }

                Layer.UpdateShape((int)Oid, Shape);
            }
            

            // Rearms BeforeStart so the next run copies _PropertyValue into _NewValue again.
            _Setup = false;

            base.AfterFinish();
        }

       
    }
}
