/*
 * Composites one output frame per requested time from the visible tracks, and resolves bracketed
 * placeholders and bound image names in drawing shapes. GetImageAtSampleTime draws each track's
 * active items into one bitmap. Around each animator item's blend it attaches the paint-time
 * handler built by GetBeforePaintShapeDelegate, which swaps shape content for reader video frames,
 * spectrum images or translated captions. SolveCadExpressions rewrites shapes in a MemoryCad in
 * place and appends each original text or image name to the TrackSavedInfo it is given.
 * RestoreDynamicInfo walks _RestoreList, writes such saved values back into the stored track items
 * and shapes, and stores each item again.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using Lorbefen.BrimeNia.StringManager;

using VideoTimeline;
using VideoTimeline.Base;
using VideoTimeline.Util;
using VideoTimeline.Animator;
using VideoTimeline.Base.Forms;
using VideoTimeline.TracksCore;
using VideoTimeline.Managers;
using VideoTimeline.MemCad;
using VideoTimeline.TrackItems;
using VideoTimeline.PostEffects;
using VideoTimeline.Properties;
using VideoTimeline.Transitions;
using VideoTimeline.MediaDraw.Shapes;

using DirectShowLib;

using AForge;
using AForge.Imaging;
using AForge.Imaging.Filters;

namespace VideoTimeline
{
    public partial class TracksSource
    {
        /// <summary>
        /// Builds a bitmap of _Width by _Height in _VideoPixelFormat, cleared to _BackColor, and
        /// blends into it every enabled visual item whose track span contains tsabs. The caller
        /// owns the returned image.
        /// </summary>
        public Image GetImageAtSampleTime(TimeSpan tsabs, bool forceFull)
        {
            Bitmap bitmap = new Bitmap(_Width, _Height, _VideoPixelFormat);
            using (Graphics graphics = Graphics.FromImage(bitmap) )
            {
                graphics.SmoothingMode = _SmoothingMode;
                graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                graphics.Clear(_BackColor);
                // The grapher maps a world window of 0.._Width by 0.._Height onto a viewport of
                // the same pixel size, so item coordinates are in output pixels.
                Grapher grapher = new Grapher(graphics.DpiX, graphics.DpiY);
                grapher.SetViewPort(new Size(_Width, _Height));
                grapher.PreserveAspectRatio = true;
                grapher.SetWindow(0, _Width, 0, _Height);

                int total_frames = TotalFrames;
                // The frame index is truncated toward zero. For example, at a frame rate of 25 and
                // tsabs of 2.5 s, 25 * 2500 / 1000 = 62.5 gives frame 62.
                int currentFrame = (int)(_FrameRate * tsabs.TotalMilliseconds / 1000.0);
                // At or past the last frame, the background-only bitmap is returned and no track
                // is drawn.
                if (currentFrame >= total_frames)
                {
                    return bitmap;
                }
                List<BaseTrackItem> items = new List<BaseTrackItem>(); 
                // Tracks are visited from the highest index down to 0, so lower-index tracks are
                // painted later and land on top of higher ones.
                for (int t = Tracks.Count - 1; t >= 0; t--)
                {
                    Track tr = Tracks[t] as Track;
                    if (!tr.Visible)
                        continue;
                    // The list is reused for each track and holds only the current track's
                    // candidates.
                    items.Clear();
                    using (TrackItemStorageEnumerator enumerator = tr.GetTrackItemStorageEnumerator())
                    {
                        foreach (TrackItemStorage tis in enumerator)
                        {
                            if (tis.IsDeleted)
                            {
                            }
                            else
                            {
                                TrackItem ti = tis.LoadTrackItem();
                                if (ti == null || !ti.Enabled)
                                    continue;
                                // Audio-only items contribute nothing to the picture.
                                if (ti is AudioTrackItem)
                                    continue;
                                // For a combined video and audio item only its first child is
                                // drawn, and only when that child is a VideoTrackItem.
                                if (ti is VideoAudioTrackItem)
                                {
                                    VideoAudioTrackItem vati = (VideoAudioTrackItem)ti;
                                    ti = vati.TrackItems[0] as VideoTrackItem;
                                    if (ti == null)
                                        continue;
                                }
                                BaseTrackItem bti = ti as BaseTrackItem;
                                if (bti == null)
                                    continue;
                                // Both ends are inclusive, so an item whose TrackEnd equals tsabs
                                // is still drawn.
                                if (tsabs < bti.TrackStart || tsabs > bti.TrackEnd)
                                    continue;
                                items.Add(bti);
                            }
                        }
                    }

                    if (items.Count == 0)
                        continue;

                    // Image and video items are drawn first, ordered by TrackStart so the
                    // earliest-starting one is ordItems[0].
                    List<BaseTrackItem> ordItems = items.Where((BaseTrackItem item) =>
                                                   { return item is ImageTrackItem || item is VideoTrackItem; }).OrderBy((BaseTrackItem item) =>
                                                   { return item.TrackStart; }).ToList();
                    // With several overlapping image or video items, the earliest one blends once
                    // against each later one. For three items the calls are (0,1) then (0,2), and
                    // the second item is passed as the partner.
                    if (ordItems.Count > 1)
                    {
                        for (int i = 1; i < ordItems.Count; i++)
                            ordItems[0].BlendImageAtSampleTime(this, tr, t, grapher, graphics, tsabs, ordItems[i], forceFull, ref bitmap);
                    }
                    // A single image or video item blends with no partner.
                    if (ordItems.Count == 1)
                    {
                        ordItems[0].BlendImageAtSampleTime(this, tr, t, grapher, graphics, tsabs, null, forceFull, ref bitmap);
                    }
                    // Every remaining item type is drawn after the image and video items of the
                    // same track, also in TrackStart order, so it overlays them.
                    ordItems = items.Where((BaseTrackItem item) =>
                                                   { return !(item is VideoTrackItem) && !(item is ImageTrackItem); }).OrderBy((BaseTrackItem item) =>
                                                   { return item.TrackStart; }).ToList();
                    // bitmap is passed by ref to each blend call, so a call may replace it. The
                    // method returns whatever image the last call left.
                    foreach (BaseTrackItem bti in ordItems)
                    {
                        if (bti is AnimatorTrackItem)
                        {
                            // The paint handler for this time is attached only around this one
                            // blend call and detached right after. Later renders of the same Cad
                            // at other times therefore never run it.
                            BeforePaintShapeEventHandler bpsh = GetBeforePaintShapeDelegate(tsabs);
                            (bti as AnimatorTrackItem).Cad.BeforePaintShape += bpsh;
                            bti.BlendImageAtSampleTime(this, tr, t, grapher, graphics, tsabs, null, forceFull, ref bitmap);
                            (bti as AnimatorTrackItem).Cad.BeforePaintShape -= bpsh;
                        }
                        else
                        {
                            bti.BlendImageAtSampleTime(this, tr, t, grapher, graphics, tsabs, null, forceFull, ref bitmap);
                        }
                    }
                }
            }
            return bitmap;
        }
        /// <summary>
        /// Returns a handler that replaces shape content at paint time with live data for time ts:
        /// video frames from the readers, audio spectrum images, bound image files, and bracketed
        /// text placeholders. Clearing e.CanShow stops the shape's own painting after the handler has
        /// drawn it.
        /// </summary>
        internal static BeforePaintShapeEventHandler GetBeforePaintShapeDelegate(TimeSpan ts)
        {
            // The handler closes over ts only. readers and OnTranslateCaption are reached through
            // the class, since the method is static.
            BeforePaintShapeEventHandler bpsh = new BeforePaintShapeEventHandler((object cad, BeforePaintShapeEventArgs e)=>
            {

                // With no readers open the handler returns at once, so image and text shapes are
                // also left untouched in that case.
                if (readers.Count == 0)
                    return;
                string fileName;
                if (e.Shape is MediaDraw.Shapes.MediaVideoShape)
                {
                    MediaDraw.Shapes.MediaVideoShape mvs = e.Shape as MediaDraw.Shapes.MediaVideoShape;
                    // The shape's Id is used as a position in the readers' key order. It is used
                    // only for shapes of Type Image with a non-negative Id.
                    int index = mvs.Id;
                    if (Lorbefen.BrimeNia.Core.Shapes.Image != mvs.Type || index < 0)
                        return;
                    // Outside the shape's own time interval the shape paints its stored content.
                    if (mvs.Interval.Offlimits(ts))
                        return;
                    RectReal rb = e.Grapher.LimitsReal;
                    Rectangle rect = e.Grapher.RealToRect(rb);
                    // Abs is applied because the rectangle mapped from real limits can come out
                    // with a negative width or height when an axis is flipped.
                    Size size = new Size(Math.Abs(rect.Width), Math.Abs(rect.Height));
                    // ElementAt throws if Id is not below the number of readers.
                    string videoDecoder = readers.Keys.ElementAt(index);
                    FfMpegReader reader = readers[videoDecoder];
                    // The frame is requested at ts in whole milliseconds, scaled to the shape's
                    // pixel size.
                    Image frame = reader.ReadVideoFrame((long)ts.TotalMilliseconds, 0, size);
                    if (frame != null)
                    {
                        if (mvs.UseCopyright)
                            VtUtil.RenderCopyright(mvs.CopyRightText, "Courier New", System.Drawing.FontStyle.Bold, new PointF(0.0F, frame.Height * 0.75f), 1, frame.Width, frame.Height, ref frame);

                        mvs.RenderWarpTrasparentImage(frame);
                        mvs.Invalidate();
                        // Clearing CanShow stops the shape's normal painting, because the frame
                        // has already been rendered into it.
                        e.CanShow = false;
                        return;
                    }
                    // When the reader returns no frame, the shape paints normally.
                    return;
                }
                if (e.Shape is MediaDraw.Shapes.MediaAudioShape)
                {
                    MediaDraw.Shapes.MediaAudioShape mas = e.Shape as MediaDraw.Shapes.MediaAudioShape;
                    int index = mas.Id;
                    if (Lorbefen.BrimeNia.Core.Shapes.Image != mas.Type || index < 0)
                        return;
                    if (mas.Interval.Offlimits(ts))
                        return;
                    RectReal rb = e.Grapher.LimitsReal;
                    Rectangle rect = e.Grapher.RealToRect(rb);
                    Size size = new Size(Math.Abs(rect.Width), Math.Abs(rect.Height));
                    if (mas.SpectrumBmp != null)
                    {
                        Image spectrum;
                        // Only the reference is read under SpectrumBmpLock. The image is rendered
                        // outside the lock.
                        lock(mas.SpectrumBmpLock)
                            spectrum = mas.SpectrumBmp;
                        mas.RenderWarpTrasparentImage(spectrum);
                        e.CanShow = false;
                        return;
                    }
                    return;
                }
                if (e.Shape is MediaDraw.Shapes.MediaImageShape)
                {
                    MediaDraw.Shapes.MediaImageShape mmis = e.Shape as MediaDraw.Shapes.MediaImageShape;
                    // Only shapes bound to caption channels take part. Their FieldName is the
                    // caption passed to OnTranslateCaption.
                    if (!mmis.IsBindingCaptionChannels)
                        return;
                    if (!string.IsNullOrEmpty(mmis.FieldName))
                    {
                        fileName = mmis.ImageName;
                        string inChannelCaption = mmis.FieldName;
                        string outChannelMessage;
                        bool translated;

                        OnTranslateCaption(inChannelCaption, out outChannelMessage, out translated);

                        // The image name changes only when the caption is translated to a path of
                        // an existing file. CanShow stays true, so the shape then paints itself
                        // with the new image.
                        if (translated)
                        {
                            fileName = outChannelMessage;

                            if (fileName != null && File.Exists(fileName))
                            {
                                mmis.ImageName = fileName;
                            }
                        }
                    }
                    return;
                }
                // Same rule as for MediaImageShape, applied to the warp variant.
                if (e.Shape is MediaDraw.Shapes.MediaImageWarpShape)
                {
                    MediaDraw.Shapes.MediaImageWarpShape mmis = e.Shape as MediaDraw.Shapes.MediaImageWarpShape;
                    if (!mmis.IsBindingCaptionChannels)
                        return;
                    if (!string.IsNullOrEmpty(mmis.FieldName))
                    {
                        fileName = mmis.ImageName;
                        string inChannelCaption = mmis.FieldName;
                        string outChannelMessage;
                        bool translated;

                        OnTranslateCaption(inChannelCaption, out outChannelMessage, out translated);

                        if (translated)
                        {
                            fileName = outChannelMessage;

                            if (fileName != null && File.Exists(fileName))
                            {
                                mmis.ImageName = fileName;
                            }
                        }
                    }
                    return;
                }
                // Any other shape is handled only if it exposes a public instance TextShape
                // property whose declared type is exactly MediaTextExShape.
                PropertyInfo textShapePI = e.Shape.GetType().GetProperty("TextShape", BindingFlags.Public | BindingFlags.Instance);
                if (textShapePI != null && textShapePI.PropertyType.Equals(typeof(MediaDraw.Shapes.MediaTextExShape)))
                {
                    MediaDraw.Shapes.MediaTextExShape textShape = textShapePI.GetValue(e.Shape, null) as MediaDraw.Shapes.MediaTextExShape;
                    // BindingText, when set, is used as the template, so placeholders are found
                    // even after Text was replaced by a previous paint.
                    string text = !string.IsNullOrEmpty(textShape.BindingText) ? textShape.BindingText : textShape.Text;
                    string s = text;
                    bool sKChanged = false;
                    // Each "[" starts a span that ends at the next "]". For "Hi [name] at [time]"
                    // the spans are "[name]" and "[time]". Because the scan resumes one character
                    // after the "[", "[a[b]" yields both "[a[b]" and "[b]". An unclosed "[" ends
                    // the scan.
                    for (int firstIdx = s.IndexOf("["); firstIdx >= 0; firstIdx = s.IndexOf("[", firstIdx + 1))
                    {
                        int lastIdx = s.IndexOf("]", firstIdx + 1);
                        if (lastIdx < 0)
                            break;
                        string inChannel = s.Substring(firstIdx, lastIdx - firstIdx + 1); 
                        fileName = inChannel;
                        string outChannelMessage;
                        bool translated;
                        OnTranslateCaption(inChannel, out outChannelMessage, out translated);
                        if (translated )
                        {
                            // Replace substitutes every occurrence of the span in the text, not
                            // just the one found.
                            text = text.Replace(inChannel, outChannelMessage);
                            sKChanged = true;
                        }
                    }
                    if (sKChanged)
                    {
                        // AdjustSize is given the new text explicitly because Text is assigned
                        // only on the next line. Text is not written when nothing was translated.
                        textShape.AdjustSize(e.Grapher, text);
                        textShape.Text = text;
                    }
                    return;
                }
            });
            return bpsh;
        }
        /// <summary>
        /// For each saved entry, loads the track item by Oid and applies the saved value chosen by
        /// item type and SavedInfoType. The item is written back even when no branch matched.
        /// </summary>
        public void RestoreDynamicInfo()
        {
            foreach (TrackSavedInfo tmi in _RestoreList)
            {
                TrackItem trackItem = tmi.Track.LoadTrackItem(tmi.Oid);
                if (trackItem is AnimatorTrackItem && tmi.SavedInfoType == SavedInfoType.ShapeSavedInfoList)
                {
                    AnimatorTrackItem ati = trackItem as AnimatorTrackItem;
                    // For ShapeSavedInfoList entries, SavedData holds ShapeSavedInfo records of
                    // the kind SolveCadExpressions appends, each naming a layer, a shape Oid and
                    // the value to put back.
                    List<ShapeSavedInfo> shapeSavedInfos = (List<ShapeSavedInfo>)tmi.SavedData;
                    foreach (ShapeSavedInfo ssi in shapeSavedInfos)
                    {
                        // The shape is looked up in the animator's Cad by the saved layer's Index
                        // and the shape Oid.
                        BaseShape bs = ati.Cad.Layers[ssi.Layer.Index].LoadShape(ssi.Oid);
                        // MediaTextExShape and MediaImageShape are checked before the reflective
                        // TextShape case, so a shape matching one of them never reaches the
                        // reflection path.
                        if (bs is MediaDraw.Shapes.MediaTextExShape && ssi.SavedInfoType == SavedInfoType.Text)
                            (bs as MediaDraw.Shapes.MediaTextExShape).Text = (string)ssi.SavedData;
                        else if (bs is MediaDraw.Shapes.MediaImageShape && ssi.SavedInfoType == SavedInfoType.Text)
                            (bs as MediaDraw.Shapes.MediaImageShape).ImageName = (string)ssi.SavedData;
                        else if (bs != null && ssi.SavedInfoType == SavedInfoType.Text)
                        {
                            PropertyInfo textShapePI = bs.GetType().GetProperty("TextShape", BindingFlags.Public | BindingFlags.Instance);
                            if (textShapePI != null && textShapePI.PropertyType.Equals(typeof(MediaDraw.Shapes.MediaTextExShape)))
                                (textShapePI.GetValue(bs, null) as MediaDraw.Shapes.MediaTextExShape).Text = (string)ssi.SavedData;
                        }
                        // The shape is written back even when no branch above matched,
                        // storing it unchanged.
                        ati.Cad.Layers[ssi.Layer.Index].UpdateShape(ssi.Oid, bs);
                    }
                }
                else if (trackItem is VideoAudioTrackItem && tmi.SavedInfoType == SavedInfoType.TransitionStart)
                {
                    // The transition is restored on the first child, which is cast to
                    // VideoTrackItem.
                    VideoTrackItem videoTrackItem = (trackItem as VideoAudioTrackItem).TrackItems[0] as VideoTrackItem;
                    videoTrackItem.TransitionStart = (TransEffects)tmi.SavedData;
                }
                else if (trackItem is VideoAudioTrackItem && tmi.SavedInfoType == SavedInfoType.TransitionEnd)
                {
                    VideoTrackItem videoTrackItem = (trackItem as VideoAudioTrackItem).TrackItems[0] as VideoTrackItem;
                    videoTrackItem.TransitionEnd = (TransEffects)tmi.SavedData;
                }
                else if (trackItem is ImageTrackItem && tmi.SavedInfoType == SavedInfoType.Text)
                {
                    ImageTrackItem imageTrackItem = (ImageTrackItem)trackItem;
                    imageTrackItem.ImageShape.ImageName = (string)tmi.SavedData;
                }
                else if (trackItem is ImageTrackItem && tmi.SavedInfoType == SavedInfoType.TransitionStart)
                {
                    ImageTrackItem imageTrackItem = (ImageTrackItem)trackItem;
                    imageTrackItem.TransitionStart = (TransEffects)tmi.SavedData;
                }
                else if (trackItem is ImageTrackItem && tmi.SavedInfoType == SavedInfoType.TransitionEnd)
                {
                    ImageTrackItem imageTrackItem = (ImageTrackItem)trackItem;
                    imageTrackItem.TransitionEnd = (TransEffects)tmi.SavedData;
                }
                else if (trackItem is AudioTrackItem && tmi.SavedInfoType == SavedInfoType.Text)
                {
                    AudioTrackItem audioTrackItem = trackItem as AudioTrackItem;
                    audioTrackItem.FileName = (string)tmi.SavedData;
                }
                else if (trackItem is MultilineTextTrackItem && tmi.SavedInfoType == SavedInfoType.Text)
                {
                    MultilineTextTrackItem mbmtti = trackItem as MultilineTextTrackItem;
                    mbmtti.TextShape.Text = (string)tmi.SavedData;
                }
                else if (trackItem is SubtitlesTrackItem && tmi.SavedInfoType == SavedInfoType.Subtitles)
                {
                    SubtitlesTrackItem sti = trackItem as SubtitlesTrackItem;
                    sti.Subtitles = (Subtitles)tmi.SavedData;
                }
                else if (trackItem is TextToSpeechTrackItem && tmi.SavedInfoType == SavedInfoType.Text)
                {
                    TextToSpeechTrackItem ttcti = trackItem as TextToSpeechTrackItem;
                    ttcti.Text = (string)tmi.SavedData;
                }
                // Track items are loaded copies here, so changes take effect only through this
                // UpdateTrackItem call.
                tmi.Track.UpdateTrackItem(tmi.Oid, trackItem);
            }
        }
        /// <summary>
        /// Walks every live shape in every layer of cad, replaces placeholders and bound image
        /// names through OnSolveExpression, and stores each changed shape through the enumerator.
        /// Returns true if any shape changed. When tmi is not null, the value each change
        /// overwrites is appended to tmi's ShapeSavedInfo list.
        /// </summary>
        bool SolveCadExpressions(MemoryCad cad, Grapher grapher, TrackSavedInfo tmi)
        {
            bool changed = false;
            {
                for (int i = 0; i < cad.Layers.Count; i++)
                {
                    Layer layer = cad.Layers[i];
                    IShapeEnumerator enumerator = layer.GetEnumerator();
                    enumerator.Reset();
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.IsDeleted)
                            continue;
                        BaseShape bs = enumerator.LoadShape();
                        if (bs == null)
                            continue;
                        if (bs is MediaAnimatorShape)
                        {
                            MediaAnimatorShape mas = bs as MediaAnimatorShape;
                            // Nested animators with empty bounds are skipped.
                            if (!mas.Bounds.IsEmpty())
                            {
                                // A child grapher maps the nested movie's 0..MovieWidth by
                                // 0..MovieHeight window onto the pixel rectangle the shape
                                // occupies in the parent, keeping the nested text sizing in the
                                // right scale.
                                Rectangle rect = grapher.RealToRect(mas.Bounds);
                                Grapher nGrapher = new Grapher(grapher.DpiX, grapher.DpiY);
                                nGrapher.SetViewPort(rect);
                                nGrapher.PreserveAspectRatio = mas.PreserveAspectRatio;
                                nGrapher.SetWindow(0, mas.MovieWidth, 0, mas.MovieHeight);

                                // The recursion passes no TrackSavedInfo, so changes inside nested
                                // animators are not recorded for restore. The parent shape is
                                // stored only if something nested changed.
                                if (SolveCadExpressions(mas.Cad, nGrapher, null))
                                {
                                    enumerator.UpdateShape(mas);
                                    changed = true;
                                }
                            }
                        }

                        else if (bs is MediaTextExShape)
                        {
                            MediaTextExShape textShape = bs as MediaTextExShape;
                            string text = !string.IsNullOrEmpty(textShape.BindingText) ? textShape.BindingText : textShape.Text;
                            string s = text;
                            bool sKChanged = false;
                            // Unlike the paint handler, this scan resumes after the closing "]",
                            // so spans never overlap. "[a[b]" yields only "[a[b]".
                            int firstIdx = s.IndexOf("[");
                            while (firstIdx >= 0)
                            {
                                int lastIdx = s.IndexOf("]", firstIdx + 1);
                                if (lastIdx < 0)
                                    break;
                                string inChannel = s.Substring(firstIdx, lastIdx - firstIdx + 1);
                                // The output is seeded with the span itself and passed by ref, so
                                // a solver that leaves it untouched still yields a value.
                                string outChannelMessage = inChannel;
                                bool translated;
                                OnSolveExpression(inChannel, ref outChannelMessage, out translated);
                                if (translated)
                                {
                                    text = text.Replace(inChannel, outChannelMessage);
                                    sKChanged = true;
                                }
                                firstIdx = s.IndexOf("[", lastIdx + 1);
                            }
                            if (sKChanged)
                            {
                                // The current Text, not the BindingText template, is recorded
                                // before being overwritten, so a later restore brings back exactly
                                // what was shown before.
                                if (tmi != null)
                                {
                                    List<ShapeSavedInfo> ssis = (List<ShapeSavedInfo>)tmi.SavedData;
                                    ShapeSavedInfo ssi = new ShapeSavedInfo();
                                    ssi.Layer = layer;
                                    ssi.Oid = enumerator.Oid;
                                    ssi.SavedInfoType = SavedInfoType.Text;
                                    ssi.SavedData = textShape.Text;
                                    ssis.Add(ssi);
                                }
                                // The shape is resized for the new text, then stored through the
                                // enumerator at its current Oid.
                                textShape.AdjustSize(grapher, text);
                                textShape.Text = text;
                                enumerator.UpdateShape(textShape);
                                changed = true;
                            }
                        }
  
                        else if (bs is MediaImageShape)
                        {
                            MediaImageShape mmis = bs as MediaImageShape;
                            if (!string.IsNullOrEmpty(mmis.FieldName))
                            {
                                string inChannelCaption = mmis.FieldName;
                                // The output is seeded with the current ImageName, which is also
                                // the value recorded for restore when the solver reports a
                                // translation.
                                string outChannelMessage = mmis.ImageName;
                                bool translated;

                                OnSolveExpression(inChannelCaption, ref outChannelMessage, out translated);

                                if (translated)
                                {
                                    if (tmi != null)
                                    {
                                        List<ShapeSavedInfo> ssis = (List<ShapeSavedInfo>)tmi.SavedData;
                                        ShapeSavedInfo ssi = new ShapeSavedInfo();
                                        ssi.Layer = layer;
                                        ssi.Oid = enumerator.Oid;
                                        ssi.SavedInfoType = SavedInfoType.Text;
                                        ssi.SavedData = mmis.ImageName;
                                        ssis.Add(ssi);
                                    }

                                    // The new name is applied without checking that the file
                                    // exists, unlike the paint-time path.
                                    mmis.ImageName = outChannelMessage;
                                    enumerator.UpdateShape(mmis);
                                    changed = true;
                                }
                            }
                        }
                        else if (bs is MediaImageWarpShape)
                        {
                            // Same steps as for MediaImageShape, applied to the warp variant.
                            MediaImageWarpShape mmiws = bs as MediaImageWarpShape;
                            if (!string.IsNullOrEmpty(mmiws.FieldName))
                            {
                                string inChannelCaption = mmiws.FieldName;
                                string outChannelMessage = mmiws.ImageName;
                                bool translated;

                                OnSolveExpression(inChannelCaption, ref outChannelMessage, out translated);

                                if (translated)
                                {
                                    if (tmi != null)
                                    {
                                        List<ShapeSavedInfo> ssis = (List<ShapeSavedInfo>)tmi.SavedData;
                                        ShapeSavedInfo ssi = new ShapeSavedInfo();
                                        ssi.Layer = layer;
                                        ssi.Oid = enumerator.Oid;
                                        ssi.SavedInfoType = SavedInfoType.Text;
                                        ssi.SavedData = mmiws.ImageName;
                                        ssis.Add(ssi);
                                    }

                                    mmiws.ImageName = outChannelMessage;
                                    enumerator.UpdateShape(mmiws);
                                    changed = true;
                                }
                            }
                        }
                        else
                        {
                            // Composite shapes are handled through a public TextShape property of
                            // exact type MediaTextExShape, using the same non-overlapping span
                            // scan.
                            PropertyInfo textShapePI = bs.GetType().GetProperty("TextShape", BindingFlags.Public | BindingFlags.Instance);
                            if (textShapePI != null && textShapePI.PropertyType.Equals(typeof(MediaTextExShape)))
                            {
                                MediaTextExShape textShape = textShapePI.GetValue(bs, null) as MediaTextExShape;
                                string text = !string.IsNullOrEmpty(textShape.BindingText) ? textShape.BindingText : textShape.Text;
                                string s = text;
                                bool sKChanged = false;
                                int firstIdx = s.IndexOf("[");
                                while (firstIdx >= 0)
                                {
                                    int lastIdx = s.IndexOf("]", firstIdx + 1);
                                    if (lastIdx < 0)
                                        break;
                                    string inChannel = s.Substring(firstIdx, lastIdx - firstIdx + 1);
                                    string outChannelMessage = inChannel;
                                    bool translated;
                                    OnSolveExpression(inChannel, ref outChannelMessage, out translated);
                                    if (translated)
                                    {
                                        text = text.Replace(inChannel, outChannelMessage);
                                        sKChanged = true;
                                    }
                                    firstIdx = s.IndexOf("[", lastIdx + 1);
                                }
                                if (sKChanged)
                                {
                                    if (tmi != null)
                                    {
                                        List<ShapeSavedInfo> ssis = (List<ShapeSavedInfo>)tmi.SavedData;
                                        ShapeSavedInfo ssi = new ShapeSavedInfo();
                                        ssi.Layer = layer;
                                        ssi.Oid = enumerator.Oid;
                                        ssi.SavedInfoType = SavedInfoType.Text;
                                        // The text recorded is the inner text shape's, and the
                                        // owning shape's Oid is stored, so restore reaches it
                                        // through the same TextShape property.
                                        ssi.SavedData = textShape.Text;
                                        ssis.Add(ssi);
                                    }
                                    textShape.AdjustSize(grapher, text);
                                    textShape.Text = text;
                                    enumerator.UpdateShape(textShape);
                                    changed = true;
                                }
                            }
                        }

                    }
                }
            }
            // False means no shape in this cad or in any nested animator was changed or stored.
            return changed;
        }
    }
}
