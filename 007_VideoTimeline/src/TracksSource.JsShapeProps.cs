/*
 * Builds JavaScript statement text that sets properties on canvas-side shape objects, and scans
 * the timeline's tracks for certain content. GetGifShapeJsProps and GetTextJsProps build their
 * output from GetShapeBaseJsProps and GetShapeBrushJsProps. In each of these, a prefix string is
 * written in front of every assignment as the JavaScript object that receives it. HasParticles,
 * HasCustomerReferences and HasOverlappedTrackItems each walk the tracks from the last index to
 * the first, skip invisible tracks and deleted or disabled items, and stop at the first match.
 * ShapeSavedInfo and TrackSavedInfo are plain holders that pair a SavedInfoType with a layer or
 * track, an oid and untyped data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Globalization;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;
using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.ImageFilter;
using VideoTimeline.MediaEncoder;
using VideoTimeline.MediaDraw.EventsDef;
using VideoTimeline.MediaCompiler;
using VideoTimeline.MediaDraw.Particles;
using VideoTimeline.Engine;

namespace VideoTimeline
{
    public partial class TracksSource
    { 
        /// <summary>
        /// Returns an empty string when no image can be had, when the image has no time dimension
        /// with more than one frame, or when copying the frames fails; otherwise it returns the
        /// base props, the frame preload lines and the events text.
        /// </summary>
        private string GetGifShapeJsProps(MediaAnimatedGifShape gif, string events, string prefix)
        {
            bool putIntoResourceManager = false;
            // When gif.Image is null the image is fetched by name, and the out flag decides
            // whether this method disposes it; every return path below checks that flag.
            Image image = gif.Image == null ? Globals.Preferences.GetImage(gif.ImageName, out putIntoResourceManager) : gif.Image;
            if (image == null)
                return string.Empty;

            // A frame count of one in the time dimension does not count as animated, so a
            // single-frame GIF leaves found false and yields an empty string.
            Guid[] guids = image.FrameDimensionsList;
            int count = guids.Length;
            int framesCount = 0;
            bool found = false;
            for (int i = 0; i < count; i++)
            {
                if (guids[i].Equals(FrameDimension.Time.Guid))
                {
                    framesCount = image.GetFrameCount(FrameDimension.Time);
                    if (framesCount > 1)
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (!found || framesCount == 0)
            {
                if (putIntoResourceManager)
                    image.Dispose();
                return string.Empty;
            }

            Image[] images = new Image[framesCount];
            int delay;
            PropertyItem pi;

            // The property lookup throws when the GIF has no delay entry, so it is wrapped on
            // its own, apart from the frame copy loop.
            try
            {
                // The first two bytes are read little-endian in hundredths of a second and
                // multiplied by 10, so bytes 5,0 give 50 ms and bytes 44,1 give (44 + 256) * 10 =
                // 3000 ms; only the first frame's delay is used for the whole animation.
                pi = image.GetPropertyItem(0x5100);
                delay = (pi.Value[0] + pi.Value[1] * 256) * 10; // msec
                // A stored delay of zero is replaced with 200 ms.
                if (delay == 0)
                    delay = 200;
            }
            catch
            {
                // If the delay property fails, the animation still gets a 200 ms delay.
                delay = 200;
            }
            try
            {
                // Each clone is taken right after frame i is made active, so images[i] holds what
                // was cloned for that frame.
                for (int i = 0; i < framesCount; i++)
                {
                    // Select the frame
                    image.SelectActiveFrame(FrameDimension.Time, i);
                    // Add it into buffer
                    images[i] = image.Clone() as Image;
                }
            }
            catch
            {
                // Cleans up on failure: disposes the source only if this method owns it, then the
                // clones made so far; slots that were never reached are still null and are
                // skipped.
                if (putIntoResourceManager)
                    image.Dispose();
                foreach (Image img in images)
                    if (img != null)
                        img.Dispose();
                return string.Empty;
            }


            // Each frame produces three lines: a new Image at images[index], a dataUrl variable
            // set to the frame's data URL, and an addpreloadimage call that uses both; with prefix
            // "s", frame 0 starts with "    s.images[0] = new Image();".
            StringBuilder sb0 = new StringBuilder();
            int index = 0;
            foreach (Image img in images)
            {
                sb0.Append(
                    string.Format(CultureInfo.InvariantCulture, @"    {1}.images[{0}] = new Image();", index, prefix)
                    + Environment.NewLine);
                // image data URL
                sb0.Append(
                        string.Format(CultureInfo.InvariantCulture, @"dataUrl = {0};" + Environment.NewLine,
                        ImageShape.ToDataUrl(img)));
                sb0.Append(
                    string.Format(CultureInfo.InvariantCulture, @"    this.addpreloadimage({1}.images[{0}], dataUrl, '');",index,  prefix)
                    + Environment.NewLine);

                index++;
            }

            // The frames are already encoded into sb0, so the source and every clone can be
            // disposed before the final string is formatted.
            if (putIntoResourceManager)
                image.Dispose();

            foreach (Image img in images)
                img.Dispose();

            // The output order is opacity, rotation angle, delay, the frame preload lines, the
            // base props without pen, and then the events text unchanged.
            return string.Format(CultureInfo.InvariantCulture,
@"
    {5}.opacity = {1};
    {5}.rotationAngle = {2};
    {5}.delay = {3};
{4}
{0}

{6}
", GetShapeBaseJsProps(gif, false, prefix),
                        gif.Opacity, gif.RotationAngle,
                        delay,
                        sb0.ToString(),
                        prefix, events);
        }


        /// <summary>
        /// Writes six assignments under shapeprefix.prefix; enum names go through ToLowerCamelCase
        /// and colors through GetHtml5CanvasColor. For example, prefix "brushStyle" with
        /// shapeprefix "s" gives "s.brushStyle.style = FillStyle.&lt;name&gt;;".
        /// </summary>
        private string GetShapeBrushJsProps(BrushStyle style, string prefix, string shapeprefix)
        {
            return string.Format(CultureInfo.InvariantCulture, 
@"
    {7}.{6}.style = FillStyle.{0};
    {7}.{6}.color = '{1}';
    {7}.{6}.gradParams.toColor = '{2}';
    {7}.{6}.gradParams.style = GradientStyle.{3};
    {7}.{6}.gradParams.linearDir = LinearGradDir.{4};
    {7}.{6}.gradParams.radialPos = RadialGradPos.{5};
"
, MediaGlobals.ToLowerCamelCase(style.Style.ToString()),
 MediaGlobals.GetHtml5CanvasColor(style.Color),
 MediaGlobals.GetHtml5CanvasColor(style.GradientParameters.ToColor),
 MediaGlobals.ToLowerCamelCase(style.GradientParameters.GradientStyle.ToString()),
 MediaGlobals.ToLowerCamelCase(style.GradientParameters.LinearGradientDirection.ToString()),
 MediaGlobals.ToLowerCamelCase(style.GradientParameters.RadialGradientPosition.ToString()),
 prefix, shapeprefix);
        }

        /// <summary>
        /// Handles only MotionBlur and ChromaKey; any other filter type returns an empty string.
        /// The suffix argument is written in front of each assignment as the target object.
        /// </summary>
        private string GetImageJsFilterParams(MediaImageShape image, string suffix)
        {
            StringBuilder sb = new StringBuilder();
            if (((MediaImageShape)image).ImageFilterParams.FilterType == ImageFilterType.MotionBlur)
            {
                MotionBlurParams param = ((MediaImageShape)image).ImageFilterParams as MotionBlurParams;
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams = new MotionBlurParams();", suffix) + Environment.NewLine);
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams.angle = {1};", suffix, param.Angle) +
                   Environment.NewLine);
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams.distance = {1};", suffix, param.Distance) +
                   Environment.NewLine);
                // Booleans are written as the JavaScript literals true and false, because
                // bool.ToString would give "True" and "False".
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams.centered = {1};", suffix, param.Centered ? "true" : "false") +
                   Environment.NewLine);
            }
            else if (((MediaImageShape)image).ImageFilterParams.FilterType == ImageFilterType.ChromaKey)
            {
                ChromaKeyParams param = ((MediaImageShape)image).ImageFilterParams as ChromaKeyParams;
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams = new ChromaKeyParams();", suffix) + Environment.NewLine);
                // The chroma type enum name is converted to lower camel case to match the
                // JavaScript ChromaKeyType member.
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams.chromaType = ChromaKeyType.{1};", suffix,
                    MediaGlobals.ToLowerCamelCase(param.ChromaType.ToString())) + Environment.NewLine);
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams.alphaFuncLowBound = {1};", suffix, param.AlphaFunction_LowBound) +
                   Environment.NewLine);
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams.alphaFuncUpperBound = {1};", suffix, param.AlphaFunction_UpperBound) +
                   Environment.NewLine);
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}.filterParams.softenGreen = {1};", suffix, param.SoftenGreen) +
                   Environment.NewLine);
            }
            return sb.ToString();
        }


        /// <summary>
        /// The shape must also implement IMediaShape, since mshape is used without a check. Output
        /// order is points, name, visibility, outline effect, composite operation, drop shadow,
        /// glow, bounds and, when usepen is true, the pen style.
        /// </summary>
        private string GetShapeBaseJsProps(BaseShape shape, bool usepen, string prefix)
        {
            StringBuilder sb0 = new StringBuilder();
            // Every point starts on a new line; with prefix "s", a point (10, 2.5) becomes
            // "s.v.points.push(new Point(10, 2.5));" using the invariant culture.
            foreach (PointReal p in shape.Points)
                sb0.Append(string.Format(CultureInfo.InvariantCulture, "\r\n    {2}.v.points.push(new Point({0}, {1}));", p.X, p.Y, prefix));


            IMediaShape mshape = shape as IMediaShape;
            StringBuilder sb2 = new StringBuilder(); //penStyle
            StringBuilder sb3 = new StringBuilder(); //dropshadow
            StringBuilder sb4 = new StringBuilder(); //glow

            // The drop-shadow block is written only when the shadow is visible, so its visible
            // value is always "true"; a hidden shadow writes nothing.
            if (mshape.DropShadow.Visible)
                sb3.AppendFormat(@"
    {7}.dropShadow.visible = {0};
    {7}.dropShadow.offsetX = {1};
    {7}.dropShadow.offsetY = {2};
    {7}.dropShadow.thickness = {3};
    {7}.dropShadow.color = '{4}';
    {7}.dropShadow.extruded = {5};
    {7}.dropShadow.diffused = {6};
",
           mshape.DropShadow.Visible ? "true" : "false",
           mshape.DropShadow.OffsetX,
           mshape.DropShadow.OffsetY,
           mshape.DropShadow.Thickness,
           MediaGlobals.GetHtml5CanvasColor(mshape.DropShadow.Color),
           mshape.DropShadow.Extruded ? "true" : "false",
           mshape.DropShadow.Diffused ? "true" : "false",
           prefix);

            // Glow colors and thicknesses are written when the glow is visible or when the outline
            // effect is anything other than None and NoOutline.
            if (mshape.Glow.Visible || (mshape.OutlineEffect != OutlineEffect.None && mshape.OutlineEffect != OutlineEffect.NoOutline))
                sb4.AppendFormat(@"
    {4}.glow.outlineColor1 = '{0}';
    {4}.glow.outlineColor2 = '{1}';
    {4}.glow.thickness1 = {2};
    {4}.glow.thickness2 = {3};
",
            MediaGlobals.GetHtml5CanvasColor(mshape.Glow.OutlineColor1),
            MediaGlobals.GetHtml5CanvasColor(mshape.Glow.OutlineColor2),
            mshape.Glow.Thickness1,
            mshape.Glow.Thickness2,
            prefix);

            // The pen thickness is raised to at least 1, and line cap, line join and miter limit
            // are fixed at butt, miter and 10 whatever the shape's pen holds.
            if (usepen)
                sb2.Append(
string.Format(CultureInfo.InvariantCulture, @"
    {6}.penStyle.style = LineStyle.{0};
    {6}.penStyle.color = '{1}';
    {6}.penStyle.thickness = {2};
    {6}.penStyle.lineCap = LineCap.{3};
    {6}.penStyle.lineJoin = LineJoin.{4};
    {6}.penStyle.miterLimit = {5};
",
    MediaGlobals.ToLowerCamelCase(shape.PenStyle.Style.ToString()),
    MediaGlobals.GetHtml5CanvasColor(shape.PenStyle.Color),
    Math.Max(1, shape.PenStyle.Thickness),
    "butt",
    "miter",
    10.0,
    prefix, shape.CompositeOperation));

            // The blocks that were not written stay empty strings, so their placeholders become
            // blank lines.
            string res = string.Format(CultureInfo.InvariantCulture, @"
{0}
    {11}.name = '{1}';
    {11}.visible = {2};
    {11}.outlineEffect = OutlineEffect.{3};
    {11}.compOp = '{12}';
{4}
{5}
    {11}.bounds.xmin = {6};
    {11}.bounds.ymin = {7};
    {11}.bounds.xmax = {8};
    {11}.bounds.ymax = {9};
{10}
", sb0.ToString(),
           shape.Name,
           mshape.Visible ? "true" : "false",
           MediaGlobals.ToLowerCamelCase(mshape.OutlineEffect.ToString()),
           sb3.ToString(),
           sb4.ToString(),
           shape.Bounds.Xmin,
           shape.Bounds.Ymin,
           shape.Bounds.Xmax,
           shape.Bounds.Ymax,
           sb2.ToString(),
           prefix,
           shape.CompositeOperation);

            return res;
        }

        /// <summary>
        /// Empty or null text returns an empty string before anything else is built. The text is
        /// escaped with WebUtils.EncodeJsString before it goes inside quotes. The font's brush is
        /// written under fontStyle.brushStyle and the shape's own brush under brushStyle, and the
        /// base props include the pen.
        /// </summary>
        private string GetTextJsProps(MediaTextExShape text, Grapher grapher, string prefix)
        {
            if (string.IsNullOrEmpty(text.Text))
                return string.Empty;

            // The font brush block is built first and goes into placeholder 12, ahead of the base
            // props and the shape brush.
            string props = GetShapeBrushJsProps(text.FontStyle.BrushStyle, "fontStyle.brushStyle", prefix);

            StringBuilder sb = new StringBuilder();
            sb.Append(
string.Format(CultureInfo.InvariantCulture, @"
    {15}.width={0};
    {15}.height={1};
    {15}.alignment=StringAlignment.{2};
    {15}.lineAlignment = StringAlignment.{3};
    {15}.text='{4}';
    {15}.fntHeightPts = {5};
    {15}.angle={6};
    {15}.fontStyle.name='{7}';
    {15}.fontStyle.bold={8};
    {15}.fontStyle.italic={9};
    {15}.fontStyle.underline={10};
    {15}.fontStyle.strikeout={11};
{12}
{13}
{14}
",
    text.Width,
    text.Height,
    MediaGlobals.ToLowerCamelCase(text.Alignment.ToString()),
    MediaGlobals.ToLowerCamelCase(text.LineAlignment.ToString()),
    WebUtils.EncodeJsString(text.Text),
    text.FontHeightInPoints,
    text.Angle,
    text.FontStyle.Name,
    (text.FontStyle.Style & System.Drawing.FontStyle.Bold) != 0 ? "true" : "false",
    (text.FontStyle.Style & System.Drawing.FontStyle.Italic) != 0 ? "true" : "false",
    (text.FontStyle.Style & System.Drawing.FontStyle.Underline) != 0 ? "true" : "false",
    (text.FontStyle.Style & System.Drawing.FontStyle.Strikeout) != 0 ? "true" : "false",
    props,
    GetShapeBaseJsProps(text, true, prefix),
    GetShapeBrushJsProps(text.BrushStyle, "brushStyle", prefix), prefix));
            return sb.ToString();
        }

        /// <summary>
        /// Pairs a saved-info kind with the layer and shape oid it belongs to, plus untyped data
        /// whose meaning depends on SavedInfoType.
        /// </summary>
        private class ShapeSavedInfo
        {
            SavedInfoType savedInfoType;
            public SavedInfoType SavedInfoType
            {
                get { return savedInfoType; }
                set { savedInfoType = value; }
            }

            Layer layer;
            public Layer Layer
            {
                get { return layer; }
                set { layer = value; }
            }

            int oid;
            public int Oid
            {
                get { return oid; }
                set { oid = value; }
            }


            object savedData;
            public object SavedData
            {
                get { return savedData; }
                set { savedData = value; }
            }
        }

        /// <summary>
        /// Same layout as ShapeSavedInfo, but it points to a track instead of a layer.
        /// </summary>
        private class TrackSavedInfo
        {
            SavedInfoType savedInfoType;
            public SavedInfoType SavedInfoType
            {
                get { return savedInfoType; }
                set { savedInfoType = value; }
            }

            Track track;
            public Track Track
            {
                get { return track; }
                set { track = value; }
            }

            int oid;
            public int Oid
            {
                get { return oid; }
                set { oid = value; }
            }


            object savedData;
            public object SavedData
            {
                get { return savedData; }
                set { savedData = value; }
            }
        }

        /// <summary>
        /// Text is fixed at 0 and the following members take 1 to 4 in declaration order.
        /// </summary>
        private enum SavedInfoType
        {
            Text = 0,
            TransitionStart,
            TransitionEnd,
            Subtitles,
            ShapeSavedInfoList
        }



        /// <summary>
        /// Loads every stored item on the visible tracks. For each enabled animator item it walks
        /// the visible layers and the non-deleted shapes, loads their events, and returns true at
        /// the first particle, explode or implode event.
        /// </summary>
        private bool HasParticles()
        {
            List<BaseTrackItem> aux = new List<BaseTrackItem>();
            TimeSpan ts = TimeSpan.Zero;
            for (int i = Tracks.Count - 1; i >= 0; i--)
            {
                Track auxTrack = Tracks[i];
                if (!auxTrack.Visible)
                    continue;

                aux.Clear();
                // The using block disposes the storage enumerator even when a match returns from
                // inside the loops.
                using (TrackItemStorageEnumerator tiEnumerator = auxTrack.GetTrackItemStorageEnumerator())
                {


                    foreach (TrackItemStorage tiStorage in tiEnumerator)
                    {
                        if (tiStorage.IsDeleted)
                            continue;

                        TrackItem item = tiStorage.LoadTrackItem();
                        if (item == null || !item.Enabled || !(item is AnimatorTrackItem))
                            continue;
                        AnimatorTrackItem ati = item as AnimatorTrackItem;
                        for (int j = 0; j < ati.Cad.Layers.Count; j++)
                        {
                            Layer l = ati.Cad.Layers[j];
                            if (!l.Visible)
                                continue;
                            IShapeEnumerator enu0 = l.GetEnumerator();
                            enu0.Reset();
                            while (enu0.MoveNext())
                            {
                                if (enu0.IsDeleted)
                                    continue;
                                int oid = enu0.Oid;
                                // Events are loaded per shape from the layer and the enumerator's
                                // current position, so the enumerator must still be on that shape.
                                List<EventBase> events = AnimatorTrackItem.LoadShapeEvents(l, enu0);
                                foreach (EventBase eb in events)
                                {
                                    if (eb is EventCustomParticles || eb is EventJsParticles
                                        || eb is EventExplodeImage
                                        || eb is EventImplodeImage
                                        || eb is EventParticleFireworks
                                        || eb is EventParticleFountain
                                        || eb is EventParticleSnow
                                        || eb is EventParticleSpark
                                        || eb is EventParticleStarField
                                        || eb is EventParticleTweenToZone
                                        || eb is EventParticleFountain)
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true when any enabled text contains "[Customer.Name]" or "[Customer.LastName]",
        /// compared case-insensitively under the current culture, so "Hello [customer.name]"
        /// matches. Both text shapes inside animator items and multiline text items are checked.
        /// </summary>
        public bool HasCustomerReferences()
        {
            List<BaseTrackItem> aux = new List<BaseTrackItem>();
            TimeSpan ts = TimeSpan.Zero;
            for (int i = Tracks.Count - 1; i >= 0; i--)
            {
                Track auxTrack = Tracks[i];
                if (!auxTrack.Visible)
                    continue;

                aux.Clear();
                using (TrackItemStorageEnumerator tiEnumerator = auxTrack.GetTrackItemStorageEnumerator())
                {


                    foreach (TrackItemStorage tiStorage in tiEnumerator)
                    {
                        if (tiStorage.IsDeleted)
                            continue;

                        TrackItem item = tiStorage.LoadTrackItem();
                        if (item == null || !item.Enabled)
                            continue;

                        if (item is AnimatorTrackItem)
                        {
                            AnimatorTrackItem ati = item as AnimatorTrackItem;
                            for (int j = 0; j < ati.Cad.Layers.Count; j++)
                            {
                                Layer l = ati.Cad.Layers[j];
                                if (!l.Visible)
                                    continue;
                                IShapeEnumerator enu0 = l.GetEnumerator();
                                enu0.Reset();
                                while (enu0.MoveNext())
                                {
                                    if (enu0.IsDeleted)
                                        continue;
                                    int oid = enu0.Oid;
                                    BaseShape bs = enu0.LoadShape();
                                    // Shapes that fail to load or are not text shapes are skipped;
                                    // only MediaTextExShape text is searched.
                                    if (bs == null || !(bs is MediaTextExShape))
                                        continue;

                                    MediaTextExShape textShape = bs as MediaTextExShape;

                                    if (textShape.Text.IndexOf("[Customer.Name]", StringComparison.CurrentCultureIgnoreCase) >= 0
                                        || textShape.Text.IndexOf("[Customer.LastName]", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                        return true;
                                }
                            }

                        }
                        else if (item is MultilineTextTrackItem)
                        {
                            // Multiline text items hold a single text shape, so one check per item
                            // is enough.
                            MultilineTextTrackItem mlt = item as MultilineTextTrackItem;
                            if (mlt.TextShape.Text.IndexOf("[Customer.Name]", StringComparison.CurrentCultureIgnoreCase) >= 0
                                || mlt.TextShape.Text.IndexOf("[Customer.LastName]", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks each visible track on its own for two items whose horizontal bounds overlap;
        /// items on different tracks are never compared, because aux is cleared for each track.
        /// Audio items are left out.
        /// </summary>
        private bool HasOverlappedTrackItems()
        {
            List<BaseTrackItem> aux = new List<BaseTrackItem>();
            TimeSpan ts = TimeSpan.Zero;
            bool result = false;
            for (int i = Tracks.Count - 1; i >= 0; i--)
            {
                Track auxTrack = Tracks[i];
                if (!auxTrack.Visible)
                    continue;

                aux.Clear();
                using (TrackItemStorageEnumerator tiEnumerator = auxTrack.GetTrackItemStorageEnumerator())
                {

                    foreach (TrackItemStorage tiStorage in tiEnumerator)
                    {
                        if (tiStorage.IsDeleted)
                            continue;

                        TrackItem item = tiStorage.LoadTrackItem();
                        if (item == null || !item.Enabled || item is AudioTrackItem)
                            continue;

                        if (item is VideoAudioTrackItem)
                        {
                            // For a combined video and audio item, only its first inner item takes
                            // part, and only if it is a VideoTrackItem; otherwise the item is
                            // skipped.
                            item = (item as VideoAudioTrackItem).TrackItems[0] as VideoTrackItem;
                            if (item == null)
                                continue;
                        }
                        BaseTrackItem bi = item as BaseTrackItem;
                        if (bi == null)
                            continue;
                        aux.Add(bi);
                    }

                    // Compares every pair once in O(n²). The test is strict, so [0,5] and [5,8] do
                    // not overlap (5 < 5 fails), while [0,5] and [4,8] do (0 < 8 and 4 < 5).
                    for (int i0 = 0; i0 < aux.Count - 1; i0++)
                    {
                        BaseTrackItem bi0 = aux[i0];
                        for (int i1 = i0 + 1; i1 < aux.Count; i1++)
                        {
                            BaseTrackItem bi1 = aux[i1];
                            if (bi0.Bounds.Xmin < bi1.Bounds.Xmax
                                && bi1.Bounds.Xmin < bi0.Bounds.Xmax)
                            {
                                result = true;
                                // This break only leaves the inner loop; the checks on result
                                // below exit the pair loop and then the track loop.
                                break;
                            }
                        }
                        if (result)
                            break;
                    }

                }
                if (result)
                    break;
            }
            return result;
        }
    }
}
