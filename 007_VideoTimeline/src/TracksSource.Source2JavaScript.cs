/*
 * Turns the timeline's tracks into three JavaScript strings for an HTML5 canvas player: the base
 * engine, the BaseAnimator script with particle classes spliced in, and a generated constructor
 * that rebuilds the tracks, items, layers, shapes and events. Source2JavaScript first groups the
 * enabled track items by track. It then walks each item by its concrete type and writes JS
 * statements into nested StringBuilders, which are cleared per track, item, layer and shape and
 * folded outward. Along the way it may copy image and audio files into the given folders and point
 * the script at them through URL prefixes, or embed images as data URLs. Each custom particle
 * event gets its own class, built from an embedded template whose placeholders are filled from the
 * event's counter, activities, initializers and actions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;


using System.Windows.Forms;

using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.Core.Projections;

using Lorbefen.BrimeNia.WinForms;
using Lorbefen.BrimeNia.WinForms.Api;
using Lorbefen.BrimeNia.StringManager;
using System.Reflection;
using System.Web.UI;

using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MediaDraw.Shapes.MoreShapes;
using VideoTimeline.MediaDraw.EventsDef;
using VideoTimeline.MediaDraw.Tools;
using VideoTimeline.MediaDraw.Dialogs;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;

using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Globalization;
using VideoTimeline.MediaDraw.Forms;
using VideoTimeline.MediaDraw.CustomEditors;

using VideoTimeline.MediaDraw;

using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.MediaDraw.CustomParticles;


using Microsoft.Ajax.Utilities;
using System.Threading;


namespace VideoTimeline
{
    public partial class TracksSource
    {
        

        /// <summary>
        /// Builds the exported player script and returns it as three strings. grapher converts
        /// drawing coordinates for text, zones and emitter centres. imagesSubdir and audiosSubdir
        /// are folders that receive copied files. urlImages and urlAudios are joined directly to
        /// the copied file names, so they need their own trailing separator: "img/" + "a.png" gives
        /// "img/a.png". For shapes, particles and image items, allImagesAsDataUrl embeds every
        /// image and makes copyimages irrelevant. animatorFunctionName names the generated
        /// constructor.
        /// </summary>
        public List<string> Source2JavaScript(Grapher grapher, bool obfuscateengine, bool obfuscateanimation, bool copyimages, string imagesSubdir,string urlImages, bool preserveAspectRatio, bool copyaudios, string audiosSubdir, string urlAudios, string animatorFunctionName, bool allImagesAsDataUrl)
        {
            // Receives, in order, the base engine, the BaseAnimator script and the generated
            // constructor. The third string calls extend with BaseAnimator when it runs, so
            // BaseAnimator has to be defined before it is loaded.
            List<string> ret = new List<string>();
            

            string finalFileName,resourceName;
            int num;
            // Reused as the buffer for the comment-stripped custom particle template; it is
            // cleared before each read.
            StringBuilder str = new StringBuilder();

            Assembly scriptAssembly;
            

            // Passed, together with sbCustomJsParticles, to AddJsCustomParticles for each built-in
            // particle event and keyed by script resource name; the custom branch also sets its
            // template's key here.
            Dictionary<string, bool> dicCustomJsParticles = new Dictionary<string, bool>();
            // Collects every particle class script; at the end its text replaces the
            // <custparticles> placeholder in BaseAnimator.js.
            StringBuilder sbCustomJsParticles = new StringBuilder();
            // Counts custom particle events across the whole export, so their generated classes
            // are numbered CustParticle1, CustParticle2 and so on with no repeats.
            int customJsParticlesCount = 0;

            // Declared once for the whole method and passed by reference to CreateJsAction. It is
            // not cleared between custom particle events, so an event that sets no path writes
            // whatever value an earlier event left here.
            string animationPath = string.Empty;

            // Whether any track items overlap decides which variant of the base engine
            // GetBaseJavascriptEngine builds.
            bool hasOverlappedEvents = HasOverlappedTrackItems();

            string strBaseJsEngine = GetBaseJavascriptEngine(hasOverlappedEvents).ToString();

            if (obfuscateengine)
            {
                Minifier minify = new Minifier();
                CodeSettings jsSettings = new CodeSettings();
                jsSettings.CollapseToLiteral = true;
                jsSettings.CombineDuplicateLiterals = true;
                jsSettings.OutputMode = OutputMode.SingleLine;
                jsSettings.RemoveUnneededCode = true;
                jsSettings.StripDebugStatements = true;
                jsSettings.MinifyCode = true;


                strBaseJsEngine = minify.MinifyJavaScript(strBaseJsEngine);



            }
            // The engine is always the first string in the result, minified or not.
            ret.Add(strBaseJsEngine);                                      


            // Called with the same grapher that is used for coordinates below, before any track
            // item is loaded.
            ReplaceDynamicInfo(grapher);          

            // Shared by image shapes, image warp shapes, image track items and the poster. Each
            // copied image without a file name takes the next name, WebImage1, WebImage2 and so
            // on, so generated names never collide within one export.
            int index=0;
            string storageeventFileName,ext;
            bool xdispose;
            Image imgparticle;           
            StringBuilder sbshape = new StringBuilder();
            StringBuilder sbevents = new StringBuilder();
            StringBuilder sbseq = new StringBuilder();
            PointF center;
            Layer layer;

            // Takes the current thread's culture. Its TextInfo fully lowercases the PositionMode
            // and ScaleAxis names for EventMove and EventScale, while other enum names go through
            // MediaGlobals.ToLowerCamelCase.
            CultureInfo invariantCulture = Thread.CurrentThread.CurrentCulture;
            TextInfo invariantInfo = invariantCulture.TextInfo;

            int id;
            BaseShape b;
            TrackItem ti;

            





            //
            // get a dictionary:
            //      track -->  list of enabled track items that belong to the track
            //

            Dictionary<Track, List<TrackItem>> td = new Dictionary<Track, List<TrackItem>>();
            List<TrackItem> trackList;

            // Tracks are walked in this.Tracks order and each item is loaded from its storage.
            // Deleted storages, items that fail to load and disabled items are all left out of the
            // export.
            foreach (Track track in this.Tracks)
            {
                using (TrackItemStorageEnumerator enu = track.GetTrackItemStorageEnumerator())
                {
                    foreach (TrackItemStorage storageti in enu)
                    {

                        if (storageti.IsDeleted) continue;

                        ti = storageti.LoadTrackItem();
                        if (ti == null || !ti.Enabled) continue;

                        // A track gets an entry only when it has at least one enabled item. A
                        // track whose items are all deleted or disabled therefore produces no JS
                        // track array, and later tracks move down one place in this.source.tracks.
                        if (!td.ContainsKey(track))
                        {
                            trackList=new List<TrackItem>();
                            td.Add(track, trackList);
                        }
                        else
                        {
                            trackList=td[track];
                        }


                        // Items keep the order in which the storage enumerator yields them, and
                        // that is the order their JS statements are written.
                        trackList.Add(ti);

                    }//storages enumeration
                }//using track item storage enumerator

            }//foreach track



            // The builders nest from the inside out: sbevents holds one shape's events, sbshapes
            // one layer's shapes, sbLayers one animator item's layers, sbtrack one track's items
            // and sbtracks all tracks. Each is cleared when its outer loop moves on, and its text
            // is spliced into the next builder out.
            StringBuilder sbLayers = new StringBuilder();
            StringBuilder sbshapes = new StringBuilder();
            // Receives the JS that CreateJsAction writes for each custom particle action.
            StringBuilder sbevts = new StringBuilder();
            // Holds the sequence entries of one EventZoomSequence at a time.
            StringBuilder sbseqitems = new StringBuilder();
            StringBuilder sbtracks = new StringBuilder();
            StringBuilder sbtrack = new StringBuilder();
            BaseShape s;
            string dataUrl;
            AnimatorTrackItem evtAnimator;
            List<EventBase> ltevents;
            EventMove evtmove;
            EventScale evtscale;
            EventRotate evtrotate;
            EventTransformToAreaGuide evttoareaguide;
            EventTransformToPolygonGuide evttopolyguide;
            double start, end;
            EventShow evtshow;
            EventHide evthide;
            EventAnimate evtanimate;
            EventJsParticles evtjsparticles;
            EventPlaySound evtsound;
            string urlsound;
            string filesound;
            EventChangeProperty evtprop;
            EventTypewriterText evttypewriter;
            EventShowLayer evtshowLayer;
            EventHideLayer evthideLayer;
            EventZoomSequence evtZoomSeq;
            EventExplodeImage evtexplodeimage;
            EventParticleSnow evtsnow;
            EventParticleFountain evtfountain;
            StringBuilder sbparticles;
            string imgfile;
            string normalimage;
            EventParticleFireworks evtfireworks;
            EventParticleSpark evtspark;
            EventParticleStarField evtstarfield;
            EventCustomParticles evtcustomparticles;
            bool counterimage;
            CounterId counterId;
            BlastInfo blastinfo;
            PulseInfo pulseinfo;
            SteadyInfo steadyinfo;
            SineCounterInfo sineinfo;
            TimePeriodInfo timeperiodinfo;
            ImageCounterInfo imagecounter;
            MoveEmitterInfo moveemitter;
            RotateEmitterInfo rotateemitter;
            ActivityId activityid;
            AlphaInitInfo alphainitinfo;
            ColorInitInfo colorinitinfo;
            ColorRotateInitInfo colorrotateinitinfo;
            LifetimeInfo lifetimeinfo;
            PositionInfo positioninfo;
            PositionAbsoluteInfo posabsinfo;
            RotateVelocityInfo rotatevelocityinfo;
            RotationInfo rotationinfo;
            RotationAbsoluteInfo rotabsinfo;
            ScaleInitInfo scaleinitinfo;
            VelocityInfo velocityinfo;
            IZone zone;
            InitializerId initializerid;
            EventMoveToLayer evtmovetolayer;
            EventClipRegion evtclip;
            MediaPolylineShape mpolyline;
            MediaPolygonShape spoly;
            MediaRoundRectangleShape srrect;
            MediaArcShape arcshape;
            MediaEllipseShape sellipse;
            MediaImageShape imageShape;
            int imgwidth;
            int imgheight;
            MediaSplineShape mspline;
            MediaAnimationPathShape animShape;
            MediaAnimatedGifShape animatedGifshape;
            Image animatedImg;
            Guid[] framedims;
            int count;
            int framecount;
            bool isanimated;
            int j;
            Image[] imgcollection;
            PropertyItem propItem;
            int delay;            
            int i;
            StringBuilder sbgifshapes;
            int imagecount;
            Image img1;
            MediaTextExShape textshape;
            MediaAreaGuideShape arearoundgeshape;
            MediaPolygonGuideShape polygonguideshape;
            MediaPolylineGuideShape polylineguideshape;
            MediaImageWarpShape imageWarpShape;          
            MediaEllipseGuideShape ellipseguideshape;
            AudioTrackItem audioTrackItem;
            GifTrackItem gifTrackItem;
            ImageTrackItem imageTrackItem;
            MultilineTextTrackItem multilineTextTrackItem;
            SubtitlesTrackItem subtitlesTrackItem;
            StringBuilder sbsubtitles1;
           
            string atext;
            StringBuilder sbtrackjs;


            // Iterates the grouped dictionary, so only tracks that have enabled items are visited.
            foreach (KeyValuePair<Track, List<TrackItem>> dic in td) 
            {
                // Clearing here keeps one track's items out of the next track's array.
                sbtrack.Length = 0;

                // Each item is tested against the concrete item types in turn; an item that
                // matches none of them adds nothing.
                foreach (BaseTrackItem overlap in dic.Value)
                {

                    // An animator item carries a drawing with layers, shapes and per-shape events,
                    // and all of them are rebuilt in JS inside the item.
                    if (overlap is AnimatorTrackItem)
                    {
                        evtAnimator = overlap as AnimatorTrackItem;

                        // Cleared per animator item so layers from an earlier item on the same
                        // track are not repeated.
                        sbLayers.Length = 0;

                        // Layers are written in the order the drawing lists them, and that becomes
                        // the order they are pushed onto ti.cad.layers.
                        foreach (Layer l in evtAnimator.Cad.Layers)
                        {

                            // Cleared per layer; every surviving shape of this layer is appended
                            // before the layer statement is built.
                            sbshapes.Length = 0;

                            IShapeEnumerator enumerator = l.GetEnumerator();
                            {
                                // Positions the enumerator before the first shape so that MoveNext
                                // starts from the beginning.
                                enumerator.Reset();



                                while (enumerator.MoveNext())
                                {
                                    // Deleted shapes are skipped before loading, so they cost no
                                    // load and add no JS.
                                    if (enumerator.IsDeleted) continue;

                                    s = enumerator.LoadShape();
                                    // A shape that fails to load is dropped along with its events.
                                    if (s == null)
                                    {
                                        continue;
                                    }

                                    // Events are loaded from the layer and the enumerator's
                                    // current position, so this call must run while the enumerator
                                    // still points at shape s.
                                    ltevents = AnimatorTrackItem.LoadShapeEvents(l, enumerator);

                                    // Cleared per shape. This shape's events are gathered here
                                    // first and then spliced in after its shape statement, so
                                    // every emitted evt statement refers to the JS shape variable
                                    // that was just assigned.
                                    sbevents.Length = 0;


                                    foreach (EventBase evt in ltevents)
                                    {
                                        // A disabled event adds nothing, but its shape is still
                                        // written.
                                        if (!evt.Enabled) continue;


                                        // Each branch below writes one JS block that creates the
                                        // event, binds it to the current layer and shape
                                        // variables, copies delay, duration and easing, and pushes
                                        // it onto shape.events. Event types with empty branches,
                                        // and any type not listed, add nothing. Easing names go
                                        // through MediaGlobals.ToLowerCamelCase, so the JS Easing
                                        // object must have a member under that converted name.
                                        if (evt is EventMove)
                                        {
                                            evtmove = evt as EventMove;
                                            // Numbers are formatted with InvariantCulture, so a
                                            // position such as 12.5 is written with a point on any
                                            // machine. The area guide name goes inside single
                                            // quotes as given.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventMove();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.x = {3};
    evt.y = {4};
    evt.positionMode = PositionMode.{5};
    evt.areaGuideShapeName = '{6}';
    shape.events.push(evt);
", evtmove.Delay, evtmove.Duration, MediaGlobals.ToLowerCamelCase(evtmove.EasingFunction.ToString()), evtmove.X,evtmove.Y,invariantInfo.ToLower(evtmove.PositionMode.ToString()),evtmove.AreaGuideShapeName));
                                        }
                                        else if (evt is EventScale)
                                        {
                                            evtscale = evt as EventScale;
                                            // Writes the axis, the start and end scale, and the
                                            // optional area guide name read by the JS EventScale.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventScale();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.scaleAxis = ScaleAxis.{3};
    evt.scaleFrom = {4};
    evt.scaleTo = {5};
    evt.areaGuideShapeName = '{6}';
    shape.events.push(evt);
", evtscale.Delay, evtscale.Duration, MediaGlobals.ToLowerCamelCase(evtscale.EasingFunction.ToString()), invariantInfo.ToLower(evtscale.ScaleAxis.ToString()),evtscale.ScaleFrom, evtscale.ScaleTo,
evtscale.AreaGuideShapeName
));

                                        }
                                        else if (evt is EventRotate)
                                        {
                                            evtrotate = evt as EventRotate;
                                            // The rotation angle is written as stored, with no
                                            // unit conversion, unlike the particle Rotation
                                            // initializers further down.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventRotate();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.rotationAngle = {3};
    evt.areaGuideShapeName = '{4}';
    shape.events.push(evt);
", evtrotate.Delay, evtrotate.Duration, MediaGlobals.ToLowerCamelCase(evtrotate.EasingFunction.ToString()), evtrotate.RotationAngle, evtrotate.AreaGuideShapeName));
                                        }
                                        else if (evt is EventTransformToAreaGuide)
                                        {
                                            evttoareaguide = evt as EventTransformToAreaGuide;
                                            // Booleans are written by hand as the literals true
                                            // and false, because bool.ToString would give True and
                                            // False, which JS does not accept.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventTransformToAreaGuide();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.areaGuide = '{3}';
    evt.applyMove = {4};
    evt.applyScale = {5};
    evt.applyRotate = {6};
    evt.followPath = {7};
    evt.animationType = AnimationType.{8};
    evt.animationPath = '{9}';
    shape.events.push(evt);
", evttoareaguide.Delay, evttoareaguide.Duration, MediaGlobals.ToLowerCamelCase(evttoareaguide.EasingFunction.ToString()), evttoareaguide.AreaGuide,evttoareaguide.ApplyMove?"true":"false",
evttoareaguide.ApplyScale ? "true" : "false",
evttoareaguide.ApplyRotate ? "true" : "false",
evttoareaguide.FollowPath ? "true" : "false",
MediaGlobals.ToLowerCamelCase(evttoareaguide.AnimationType.ToString()),evttoareaguide.AnimationPath
));

                                        }
                                        else if (evt is EventTransformToPolygonGuide)
                                        {
                                            evttopolyguide = evt as EventTransformToPolygonGuide;
                                            // Beyond the common timing fields, only the polygon
                                            // guide name is written.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventTransformToPolygonGuide();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.polygonGuide = '{3}';
    
shape.events.push(evt);
", evttopolyguide.Delay, evttopolyguide.Duration, MediaGlobals.ToLowerCamelCase(evttopolyguide.EasingFunction.ToString()), evttopolyguide.PolygonGuide));

                                        }
                                        else if (evt is EventShow)
                                        {
                                            evtshow = evt as EventShow;
                                            // Show and hide events carry only the common timing
                                            // and easing fields.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventShow();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    shape.events.push(evt);
", evtshow.Delay, evtshow.Duration, MediaGlobals.ToLowerCamelCase(evtshow.EasingFunction.ToString())));
                                        }
                                        else if (evt is EventHide)
                                        {
                                            evthide = evt as EventHide;
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventHide();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    shape.events.push(evt);
", evthide.Delay, evthide.Duration, MediaGlobals.ToLowerCamelCase(evthide.EasingFunction.ToString())));
                                        }
                                        else if (evt is EventAnimate)
                                        {
                                            evtanimate = evt as EventAnimate;
                                            // The t1 and t2 lines stay JS comments. <8> and <9>
                                            // are not format items, so string.Format leaves them
                                            // as text and no argument feeds them.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventAnimate();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.animationType = AnimationType.{3};
    evt.animationPath = '{4}';
    evt.autoShowObject = {5};
    evt.followPathAngle= {6};
    evt.reverse = {7};
    //evt.t1 = <8>;
    //evt.t2 = <9>;
    shape.events.push(evt);
", evtanimate.Delay, evtanimate.Duration, MediaGlobals.ToLowerCamelCase(evtanimate.EasingFunction.ToString()),
                            MediaGlobals.ToLowerCamelCase(evtanimate.AnimationType.ToString()),
                            evtanimate.AnimationPath,
                            evtanimate.AutoShowObject?"true":"false",
                            evtanimate.FollowPathAngle?"true":"false",
                            evtanimate.Reverse?"true":"false"));

                                        }
                                        else if (evt is EventJsParticles)
                                        {
                                            evtjsparticles = evt as EventJsParticles;
                                            // An EventJsParticles becomes a JS EventParticles that
                                            // refers to its effect by name only; no particle
                                            // script is added for it here.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventParticles();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.name = '{3}';
    shape.events.push(evt);
", evtjsparticles.Delay, evtjsparticles.Duration, MediaGlobals.ToLowerCamelCase(evtjsparticles.EasingFunction.ToString()),
                            evtjsparticles.Name
                            ));

                                        }
                                        else if (evt is EventImagePixelate) { }
                                        else if (evt is EventImageJitter) { }
                                        else if (evt is EventImageGaussianBlur) { }
                                        else if (evt is EventImageMotionBlur) { }
                                        else if (evt is EventPlaySound)
                                        {
                                            // A sound event does not become a shape event. It
                                            // turns into a separate AudioTrackItem on the current
                                            // track, appended to sbtrack before the animator item
                                            // that owns it.
                                            evtsound = evt as EventPlaySound;
                                            // Times are absolute on the timeline: with TrackStart
                                            // at 2000 ms, Delay 500 and Duration 3000, start is
                                            // 2500 and end is 5500.
                                            start = evtAnimator.TrackStart.TotalMilliseconds + (double)evtsound.Delay;
                                            end = start + (double)evtsound.Duration;
                                            urlsound = evtsound.UrlSound;
                                            // Only the file name is kept for the copy target and
                                            // URL; GetMediaFullPath resolves the full location to
                                            // copy from.
                                            filesound = Path.GetFileName(evtsound.SoundFile);
                                            string fileAbsPath = TimelineGlobals.GetMediaFullPath(evtsound.SoundFile);
                                            string fadein,fadeout;
                                            // Without copying and without a URL, the sound has
                                            // nowhere to load from, so this one event is skipped
                                            // and the loop moves to the next event.
                                            if (!copyaudios && string.IsNullOrEmpty(urlsound)) continue;
                                            if (copyaudios)
                                            {
                                                atext = Path.Combine(audiosSubdir, filesound);
                                                // A file already present in the audio folder is
                                                // kept. Two sounds with the same file name from
                                                // different folders therefore share the first copy
                                                // and its URL.
                                                if (!File.Exists(atext)) File.Copy(fileAbsPath, atext);
                                                // The copied file's URL replaces any UrlSound set on
                                                // the event.
                                                urlsound = urlAudios + filesound;
                                            }

                                            // Fades are percentages of the duration turned into
                                            // milliseconds: Duration 3000 with FadeInPercent 0.1
                                            // gives ti.fadeIn=300. A percent of zero or less
                                            // leaves the statement out.
                                            fadein=(evtsound.FadeInPercent>0.0)?string.Format(CultureInfo.InvariantCulture, "   ti.fadeIn={0};", Math.Round((double)evtsound.Duration * evtsound.FadeInPercent)):string.Empty;
                                            fadeout=(evtsound.FadeOutPercent>0.0)?string.Format(CultureInfo.InvariantCulture, "   ti.fadeOut={0};", Math.Round((double)evtsound.Duration * evtsound.FadeOutPercent)):string.Empty;

                                            // Volume is multiplied by 100 for the JS side, so 0.8
                                            // is written as 80. The preload call registers the
                                            // item with the URL it will load.
                                            sbtrack.Append(string.Format(CultureInfo.InvariantCulture, @"
    ti = new AudioTrackItem();
    ti.trackStart = {0};
    ti.trackEnd = {1};
    ti.duration = {2};

{3}
{4}
    
    track.push(ti);
    
    this.addpreloadaudio(ti, '{5}', {6});
", start, end, evtsound.Duration, fadein, fadeout, urlsound, evtsound.Volume * 100f));


                                        }
                                        else if (evt is EventChangeProperty)
                                        {
                                            // The property name and value are both written as
                                            // quoted strings, whatever type the property has.
                                            evtprop = evt as EventChangeProperty;
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventChangeProperty();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.propertyName = '{3}';
    evt.propertyValue = '{4}';
    
shape.events.push(evt);
", evtprop.Delay, evtprop.Duration, MediaGlobals.ToLowerCamelCase(evtprop.EasingFunction.ToString()),
evtprop.PropertyName, evtprop.PropertyValue));
                                        }
                                        else if (evt is EventBringToFront) { }
                                        else if (evt is EventSendToBack) { }
                                        else if (evt is EventTypewriterText)
                                        {
                                            // Typewriter text writes only the common timing
                                            // fields; the text itself comes from the shape.
                                            evttypewriter = evt as EventTypewriterText;
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventTypewriterText();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    shape.events.push(evt);
", evttypewriter.Delay, evttypewriter.Duration, MediaGlobals.ToLowerCamelCase(evttypewriter.EasingFunction.ToString())));
                                        }
                                        else if (evt is EventWaterDrops) { }
                                        else if (evt is EventSphere) { }
                                        else if (evt is EventPixelateAreaGuide) { }
                                        else if (evt is EventWater) { }
                                        else if (evt is EventShowLayer)
                                        {
                                            // The target layer is given by its name in quotes; the
                                            // JS side looks it up by that name.
                                            evtshowLayer= evt as EventShowLayer;
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventShowLayer();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.showLayerName = '{3}';
    shape.events.push(evt);
", evtshowLayer.Delay, evtshowLayer.Duration, MediaGlobals.ToLowerCamelCase(evtshowLayer.EasingFunction.ToString()), evtshowLayer.LayerName));
                                        }
                                        else if (evt is EventHideLayer)
                                        {
                                            evthideLayer = evt as EventHideLayer;
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventHideLayer();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.hideLayerName = '{3}';
    shape.events.push(evt);
", evthideLayer.Delay, evthideLayer.Duration, MediaGlobals.ToLowerCamelCase(evthideLayer.EasingFunction.ToString()), evthideLayer.LayerName));
                                        }
                                        else if (evt is EventZoomSequence)
                                        {
                                            // The zoom sequence is built in two steps. Its entries
                                            // go to sbseqitems first and are then spliced into the
                                            // event block, so they push onto evt after it has been
                                            // created.
                                            evtZoomSeq = evt as EventZoomSequence;

                                            // Cleared per zoom event so entries from an earlier
                                            // sequence are not repeated.
                                            sbseqitems.Length = 0;
                                            foreach (SequenceItem seq in evtZoomSeq.Sequence)
                                            {
                                                // TimeSpans are written in milliseconds: a 1.5
                                                // second transition is written as 1500.
                                                sbseqitems.Append(string.Format(CultureInfo.InvariantCulture, @"
    seqitem = new SequenceItem();
    seqitem.effect = SequenceTargetZoom.{0};
    seqitem.shapeName = '{1}';
    seqitem.transitionDuration = {2};
    seqitem.keepDuration = {3};    
    evt.sequence.push(seqitem);
", MediaGlobals.ToLowerCamelCase(seq.Effect.ToString()), seq.ShapeName, seq.TransitionDuration.TotalMilliseconds, seq.KeepDuration.TotalMilliseconds));
                                            }

                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventZoomSequence();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.initialZoomShapeName = '{3}';
{4}
    shape.events.push(evt);
",evtZoomSeq.Delay, evtZoomSeq.Duration, MediaGlobals.ToLowerCamelCase(evtZoomSeq.EasingFunction.ToString()),
 evtZoomSeq.InitialZoomShapeName, sbseqitems.ToString()
));
                                        }
                                        else if (evt is EventExplodeImage)
                                        {
                                            // Each built-in particle event names the embedded
                                            // script that defines its JS class. That name goes to
                                            // AddJsCustomParticles along with the shared
                                            // dictionary and builder, whose text ends up in
                                            // BaseAnimator.js.
                                            resourceName = "EventParticlesExplode.js";
                                            AddJsCustomParticles(resourceName, dicCustomJsParticles, sbCustomJsParticles);

                                            evtexplodeimage = evt as EventExplodeImage;

                                            // The explode event always renders dots; particle
                                            // size, power, expansion rate and the two area guide
                                            // names come straight from the event.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventParticlesExplode();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.renderer.particleType = ParticleType.dot;
    
    evt.particleSize = {3};
    evt.power = {4};
    evt.expansionRate = {5};
    evt.originAreaGuide = '{6}';
    evt.deathZoneAreaGuide = '{7}';
    
    shape.events.push(evt);
",
evtexplodeimage.Delay, evtexplodeimage.Duration, MediaGlobals.ToLowerCamelCase(evtexplodeimage.EasingFunction.ToString()),
evtexplodeimage.ParticleSize, evtexplodeimage.Power, evtexplodeimage.ExpansionRate, evtexplodeimage.OriginAreaGuide, evtexplodeimage.DeathZoneAreaGuide

));

                                        }
                                        else if (evt is EventParticleSnow)
                                        {
                                            resourceName = "EventParticlesSnow.js";
                                            AddJsCustomParticles(resourceName, dicCustomJsParticles, sbCustomJsParticles);

                                            evtsnow = evt as EventParticleSnow;
                                            // Colours are written as R,G,B,A lists for
                                            // Flint.rgbaToColor: opaque red is 255,0,0,255. The
                                            // slot numbers, not their position in the template,
                                            // pick each argument, so {5} and {8} appear before
                                            // {3}.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventParticlesSnow();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.renderer.particleType = ParticleType.{5};
    evt.renderer.compOp = '{8}';
    
    evt.runAhead = {3};
    evt.zoneAreaGuide = '{4}';
    evt.colorInit1 = Flint.rgbaToColor({6});
    evt.colorInit2 = Flint.rgbaToColor({7});
    
    shape.events.push(evt);
",
 evtsnow.Delay, evtsnow.Duration, MediaGlobals.ToLowerCamelCase(evtsnow.EasingFunction.ToString()),
 evtsnow.RunAhead, evtsnow.ZoneAreaGuide, MediaGlobals.ToLowerCamelCase(evtsnow.ParticleType.ToString()), 
 string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", evtsnow.ColorInit1.R, evtsnow.ColorInit1.G, evtsnow.ColorInit1.B, evtsnow.ColorInit1.A),
 string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", evtsnow.ColorInit2.R, evtsnow.ColorInit2.G, evtsnow.ColorInit2.B, evtsnow.ColorInit2.A),
 evtsnow.CompositeOperation
 ));

                                        }
                                        else if (evt is EventParticleFountain)
                                        {
                                            // Fountain particles may be images. Their preload
                                            // statements are built first in sbparticles and then
                                            // spliced into the event block at {6}.
                                            resourceName = "EventParticlesFountain.js";
                                            AddJsCustomParticles(resourceName, dicCustomJsParticles, sbCustomJsParticles);

                                            evtfountain = evt as EventParticleFountain;

                                           
                                            // A new builder per event keeps one fountain's images
                                            // out of the next.
                                            sbparticles = new StringBuilder();
                                            if (evtfountain.ParticleType == ParticleType.Image)
                                            {
                                                // ParticleType.Image with an empty image list falls
                                                // back to Dot. The change is made on the loaded
                                                // event object itself, not only in the output.
                                                if (evtfountain.Images.Count > 0)
                                                {
                                                    foreach (string imgparticle1 in evtfountain.Images)
                                                    {
                                                        imgfile = imgparticle1;
                                                        // Blank entries in the image list are skipped
                                                        // without output.
                                                        if (string.IsNullOrEmpty(imgfile)) continue;

                                                        dataUrl = string.Empty;
                                                        normalimage = string.Empty;

                                                        // In data URL mode the image is loaded and embedded.
                                                        // If it cannot be loaded, or encodes to nothing,
                                                        // that image is skipped and the others are still
                                                        // written.
                                                        if (allImagesAsDataUrl)
                                                        {
                                                            xdispose = false;
                                                            // GetImage reports through xdispose whether the
                                                            // caller owns the returned image; the image is
                                                            // disposed only in that case, after encoding.
                                                            imgparticle = Globals.Preferences.GetImage(imgfile, out xdispose);
                                                            if (imgparticle != null)
                                                            {
                                                                dataUrl = ImageShape.ToDataUrl(imgparticle);
                                                                if (xdispose) imgparticle.Dispose();
                                                                if (string.IsNullOrEmpty(dataUrl)) continue;
                                                            }
                                                            else continue;
                                                        }
                                                        else
                                                        {
                                                            // Outside data URL mode the data URL stays empty.
                                                            // When copyimages is also false, normalimage stays
                                                            // empty and the image is still pushed with two empty
                                                            // sources.
                                                            dataUrl = "";
                                                            if (copyimages)
                                                            {
                                                                xdispose = false;
                                                                imgparticle = Globals.Preferences.GetImage(imgfile, out xdispose);
                                                                if (imgparticle != null)
                                                                {
                                                                    // The extension is taken from the file name and put
                                                                    // back, so the target keeps the source name while
                                                                    // the bytes are encoded as PNG. A file already in
                                                                    // the images folder is not overwritten.
                                                                    ext = Path.GetExtension(imgfile);
                                                                    atext = Path.Combine(imagesSubdir, Path.ChangeExtension(imgfile, ext));
                                                                    if (!File.Exists(atext)) imgparticle.Save(atext, ImageFormat.Png);
                                                                    // urlImages is joined directly to the file name to
                                                                    // form the URL the player loads.
                                                                    normalimage = urlImages + Path.ChangeExtension(imgfile, ext);
                                                                    if (xdispose) imgparticle.Dispose();
                                                                }
                                                                else continue;
                                                            }
                                                        }

                                                        // Each image becomes a JS Image pushed onto
                                                        // evt.images and registered for preload with its
                                                        // data URL and its normal URL, both in quotes.
                                                        sbparticles.Append("    imgparticle = new Image();" + Environment.NewLine);
                                                        sbparticles.Append("    evt.images.push(imgparticle);" + Environment.NewLine);
                                                        sbparticles.Append(string.Format(CultureInfo.InvariantCulture, "    this.addpreloadimage(imgparticle,'{0}','{1}');", dataUrl, normalimage) + Environment.NewLine);
                                                    } //foreach  imgparticle

                                                }
                                                else
                                                {
                                                    evtfountain.ParticleType = ParticleType.Dot;
                                                } // if Images.Count>0

                                            } // if ParticleType.Image

                                            // ParticleType is read here, after the possible
                                            // fallback, so an image fountain without images is
                                            // written as dots.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventParticlesFountain();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.renderer.particleType = ParticleType.{3};
    evt.renderer.compOp = '{9}';
    
    evt.deathZoneAreaGuide = '{4}';
    evt.emitterAreaGuide = '{5}';
    evt.colorInit1 = Flint.rgbaToColor({7});
    evt.colorInit2 = Flint.rgbaToColor({8});
{6}
    
    shape.events.push(evt);
", evtfountain.Delay, evtfountain.Duration, MediaGlobals.ToLowerCamelCase(evtfountain.EasingFunction.ToString()),
 MediaGlobals.ToLowerCamelCase(evtfountain.ParticleType.ToString()),
 evtfountain.DeathZoneAreaGuide, evtfountain.EmitterAreaGuide, sbparticles.ToString(),
 string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", evtfountain.ColorInit1.R, evtfountain.ColorInit1.G, evtfountain.ColorInit1.B, evtfountain.ColorInit1.A),
 string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", evtfountain.ColorInit2.R, evtfountain.ColorInit2.G, evtfountain.ColorInit2.B, evtfountain.ColorInit2.A),
 evtfountain.CompositeOperation
 ));
                                        }
                                        else if (evt is EventParticleFireworks)
                                        {                                            
                                            // Beyond the timing fields, fireworks write only the
                                            // emitter count, zone area guide, particle type and
                                            // composite operation.
                                            resourceName = "EventParticlesFireworks.js";
                                            AddJsCustomParticles(resourceName, dicCustomJsParticles, sbCustomJsParticles);

                                            evtfireworks = evt as EventParticleFireworks;

                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventParticlesFireworks();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.renderer.particleType = ParticleType.{5};
    evt.renderer.compOp = '{6}';
    
    evt.numEmitters = {3};
    evt.zoneAreaGuide = '{4}';
    
    shape.events.push(evt);
",
evtfireworks.Delay, evtfireworks.Duration, MediaGlobals.ToLowerCamelCase(evtfireworks.EasingFunction.ToString()),
evtfireworks.NumEmitters, evtfireworks.ZoneAreaGuide, MediaGlobals.ToLowerCamelCase(evtfireworks.ParticleType.ToString()),
evtfireworks.CompositeOperation

));

                                        }
                                        else if (evt is EventParticleSpark)
                                        {                                           
                                            // Spark events handle images the same way as
                                            // fountains, but push them onto evt.renderer.images
                                            // rather than evt.images.
                                            resourceName = "EventParticlesSpark.js";
                                            AddJsCustomParticles(resourceName, dicCustomJsParticles, sbCustomJsParticles);

                                            evtspark = evt as EventParticleSpark;

                                            sbparticles = new StringBuilder();
                                            if (evtspark.ParticleType == ParticleType.Image)
                                            {
                                                if (evtspark.Images.Count > 0)
                                                {
                                                    foreach (string imgparticle1 in evtspark.Images)
                                                    {
                                                        imgfile = imgparticle1;
                                                        if (string.IsNullOrEmpty(imgfile)) continue;

                                                        dataUrl = string.Empty;
                                                        normalimage = string.Empty;

                                                        if (allImagesAsDataUrl)
                                                        {
                                                            xdispose = false;
                                                            imgparticle = Globals.Preferences.GetImage(imgfile, out xdispose);
                                                            if (imgparticle != null)
                                                            {
                                                                dataUrl = ImageShape.ToDataUrl(imgparticle);
                                                                if (xdispose) imgparticle.Dispose();
                                                                if (string.IsNullOrEmpty(dataUrl)) continue;
                                                            }
                                                            else continue;
                                                        }
                                                        else
                                                        {
                                                            dataUrl = "";
                                                            if (copyimages)
                                                            {
                                                                xdispose = false;
                                                                imgparticle = Globals.Preferences.GetImage(imgfile, out xdispose);
                                                                if (imgparticle != null)
                                                                {
                                                                    ext = Path.GetExtension(imgfile);
                                                                    atext = Path.Combine(imagesSubdir, Path.ChangeExtension(imgfile, ext));
                                                                    if (!File.Exists(atext)) imgparticle.Save(atext, ImageFormat.Png);
                                                                    normalimage = urlImages + Path.ChangeExtension(imgfile, ext);
                                                                    if (xdispose) imgparticle.Dispose();
                                                                }
                                                                else continue;
                                                            }
                                                        }

                                                        sbparticles.Append("    imgparticle = new Image();" + Environment.NewLine);
                                                        sbparticles.Append("    evt.renderer.images.push(imgparticle);" + Environment.NewLine);
                                                        sbparticles.Append(string.Format(CultureInfo.InvariantCulture, "    this.addpreloadimage(imgparticle,'{0}','{1}');", dataUrl, normalimage) + Environment.NewLine);
                                                    } // foreach image

                                                }
                                                else
                                                {
                                                    // With ParticleType.Image and no images, spark
                                                    // events fall back to Star, again by changing the
                                                    // loaded event.
                                                    evtspark.ParticleType = ParticleType.Star;
                                                }

                                            }//if ParticleType.Image

                                            // The template has seventeen slots: {13} takes the
                                            // image statements and {14} and {15} the two colours.
                                            // Any change to the argument list must keep each index
                                            // matched to its slot.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventParticlesSpark();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.renderer.particleType = ParticleType.{3};
    evt.renderer.compOp = '{16}';
    
    evt.countSteadyRate = {4};
    evt.velocityDirection = VelocityDirection.{5};
    evt.velocityMin = {6};
    evt.velocityMax = {7};
    evt.minLifetime = {8};
    evt.maxLifetime = {9};
    evt.minScale = {10};
    evt.maxScale = {11};
    evt.animationPath = '{12}';
    evt.colorInit1 = Flint.rgbaToColor({14});
    evt.colorInit2 = Flint.rgbaToColor({15});
{13}
    
    shape.events.push(evt);
",
evtspark.Delay, evtspark.Duration, MediaGlobals.ToLowerCamelCase(evtspark.EasingFunction.ToString()),
MediaGlobals.ToLowerCamelCase(evtspark.ParticleType.ToString()), evtspark.ParticleCountSteadyRate, 
MediaGlobals.ToLowerCamelCase(evtspark.VelocityDirection.ToString()), evtspark.VelocityMin, evtspark.VelocityMax,
evtspark.MinLifetime, evtspark.MaxLifetime, 
evtspark.MinScale, evtspark.MaxScale,
evtspark.AnimationPath, sbparticles.ToString(),   
string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", evtspark.ColorInit1.R, evtspark.ColorInit1.G, evtspark.ColorInit1.B, evtspark.ColorInit1.A),
string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", evtspark.ColorInit2.R, evtspark.ColorInit2.G, evtspark.ColorInit2.B, evtspark.ColorInit2.A),
evtspark.CompositeOperation

));

                                        }
                                        else if (evt is EventParticleStarField)
                                        {
                                            // The star field adds X and Y velocities to the
                                            // snow-like fields; the colour and composite slots are
                                            // {8} to {10}.
                                            resourceName = "EventParticlesStarField.js";
                                            AddJsCustomParticles(resourceName, dicCustomJsParticles, sbCustomJsParticles);

                                            evtstarfield = evt as EventParticleStarField;
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventParticlesStarField();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.renderer.particleType = ParticleType.{5};
    evt.renderer.compOp = '{10}';
    evt.velocityX = {6};
    evt.velocityY = {7};
    
    evt.runAhead = {3};
    evt.zoneAreaGuide = '{4}';
    evt.colorInit1 = Flint.rgbaToColor({8});
    evt.colorInit2 = Flint.rgbaToColor({9});
    
    shape.events.push(evt);
",
evtstarfield.Delay, evtstarfield.Duration, MediaGlobals.ToLowerCamelCase(evtstarfield.EasingFunction.ToString()),
evtstarfield.RunAhead, evtstarfield.ZoneAreaGuide, MediaGlobals.ToLowerCamelCase(evtstarfield.ParticleType.ToString()),
evtstarfield.VelocityX, evtstarfield.VelocityY, 
string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", evtstarfield.ColorInit1.R,evtstarfield.ColorInit1.G,evtstarfield.ColorInit1.B,evtstarfield.ColorInit1.A),
string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", evtstarfield.ColorInit2.R, evtstarfield.ColorInit2.G, evtstarfield.ColorInit2.B, evtstarfield.ColorInit2.A),
evtstarfield.CompositeOperation

));

                                        }
                                        else if (evt is EventCustomParticles)
                                        {
                                            // A custom particle event generates its own JS class.
                                            // The embedded template is read, its placeholders are
                                            // filled from the event's settings, and the result is
                                            // appended to sbCustomJsParticles under a fresh
                                            // CustParticleN name. The shape then gets an event
                                            // that instantiates that class.
                                            evtcustomparticles = evt as EventCustomParticles;

                                            // Image handling matches the spark branch, except that
                                            // an image type without images falls back to Dot.
                                            sbparticles = new StringBuilder();
                                            if (evtcustomparticles.ParticleType == ParticleType.Image)
                                            {
                                                if (evtcustomparticles.Images.Count > 0)
                                                {
                                                    foreach (string imgparticle1 in evtcustomparticles.Images)
                                                    {
                                                        imgfile = imgparticle1;
                                                        if (string.IsNullOrEmpty(imgfile)) continue;

                                                        dataUrl = string.Empty;
                                                        normalimage = string.Empty;

                                                        if (allImagesAsDataUrl)
                                                        {
                                                            xdispose = false;
                                                            imgparticle = Globals.Preferences.GetImage(imgfile, out xdispose);
                                                            if (imgparticle != null)
                                                            {
                                                                dataUrl = ImageShape.ToDataUrl(imgparticle);
                                                                if (xdispose) imgparticle.Dispose();
                                                                if (string.IsNullOrEmpty(dataUrl)) continue;
                                                            }
                                                            else continue;
                                                        }
                                                        else
                                                        {
                                                            dataUrl = "";
                                                            if (copyimages)
                                                            {
                                                                xdispose = false;
                                                                imgparticle = Globals.Preferences.GetImage(imgfile, out xdispose);
                                                                if (imgparticle != null)
                                                                {
                                                                    ext = Path.GetExtension(imgfile);
                                                                    atext = Path.Combine(imagesSubdir, Path.ChangeExtension(imgfile, ext));
                                                                    if (!File.Exists(atext)) imgparticle.Save(atext, ImageFormat.Png);
                                                                    normalimage = urlImages + Path.ChangeExtension(imgfile, ext);
                                                                    if (xdispose) imgparticle.Dispose();
                                                                }
                                                                else continue;
                                                            }
                                                        }

                                                        sbparticles.Append("    imgparticle = new Image();" + Environment.NewLine);
                                                        sbparticles.Append("    evt.renderer.images.push(imgparticle);" + Environment.NewLine);
                                                        sbparticles.Append(string.Format(CultureInfo.InvariantCulture, "    this.addpreloadimage(imgparticle,'{0}','{1}');", dataUrl, normalimage) + Environment.NewLine);
                                                    }

                                                }
                                                else
                                                {
                                                    evtcustomparticles.ParticleType = ParticleType.Dot;
                                                }

                                            }

                                            resourceName = "CustomParticlesTemplate.js";
                                            scriptAssembly = typeof(TracksSource).Assembly;
                                            string path = "VideoTimeline.Resources.Html5Canvas.Events." + resourceName;
                                            Stream sr = scriptAssembly.GetManifestResourceStream(path);
                                            StreamReader sread = new StreamReader(sr);
                                            // Cleared before each read, so each custom event
                                            // starts from an unmodified template.
                                            str.Length = 0;
                                            // Comments are stripped line by line. A line whose
                                            // "//" is at the very start is dropped. Otherwise
                                            // everything from "//" on is cut and the rest trimmed,
                                            // so "a = 1; // x" becomes "a = 1;", and a line that
                                            // ends up empty is dropped. Lines without "//" are
                                            // kept as they are. A "//" inside a string on a
                                            // template line is cut as well, so the template must
                                            // not rely on one.
                                            while ((atext=sread.ReadLine()) != null)
                                            {
                                                num = atext.IndexOf("//");
                                                if (num >= 0)
                                                {
                                                    if (num > 0)
                                                    {
                                                        atext = atext.Substring(0, num).Trim();
                                                        if (string.IsNullOrEmpty(atext)) continue;
                                                    }
                                                    else continue;
                                                } //take only the substring before "//"
                                                str.AppendLine(atext);

                                            }//while readline
                                            // An extra blank line ends the template so that
                                            // classes appended one after another in
                                            // sbCustomJsParticles stay apart.
                                            str.AppendLine(Environment.NewLine);
                                            sr.Close();
                                            sread.Close();
                                            //update placeholders
                                            storageeventFileName = str.ToString();
                                            // ParticleType is read after the possible Dot fallback
                                            // above.
                                            storageeventFileName = storageeventFileName.Replace("<particletype>", MediaGlobals.ToLowerCamelCase(evtcustomparticles.ParticleType.ToString()));
                                            // The emitter rotation is written as stored, in
                                            // invariant format.
                                            storageeventFileName = storageeventFileName.Replace("<rotation>", evtcustomparticles.EmitterRotation.ToString(CultureInfo.InvariantCulture));
                                            // RunAhead is divided by 1000 before it goes into the
                                            // template, so 1500 becomes 1.5. This assumes RunAhead
                                            // is held in milliseconds while the template expects
                                            // seconds. The ToString calls here use the invariant
                                            // culture, so the decimal separator is a point on
                                            // any machine.
                                            storageeventFileName = storageeventFileName.Replace("<runahead>", (evtcustomparticles.RunAhead / 1000.0).ToString(CultureInfo.InvariantCulture));
                                            // The composite operation string is inserted as given,
                                            // with no quoting or escaping added.
                                            storageeventFileName = storageeventFileName.Replace("<compop>", evtcustomparticles.CompositeOperation);
                                            
                                            // True only when the counter is an ImageCounterInfo;
                                            // ToString().ToLower() turns it into the JS literal
                                            // true or false.
                                            counterimage=evtcustomparticles.Counter is ImageCounterInfo;
                                            storageeventFileName = storageeventFileName.Replace("<isimagecounter>", counterimage.ToString().ToLower());

                                            // When an emitter area guide is named, the emitter
                                            // sits at the centre of that guide's bounds, converted
                                            // by the grapher. Otherwise both coordinates are
                                            // written as 0.
                                            if (!string.IsNullOrEmpty(evtcustomparticles.EmitterPositionAreaGuide))
                                            {
                                                center = PointF.Empty;
                                                if (!string.IsNullOrEmpty(evtcustomparticles.EmitterPositionAreaGuide))
                                                {
                                                    // A named guide that cannot be found throws
                                                    // ArgumentException, which ends the whole export
                                                    // rather than skipping the event.
                                                    b = evtAnimator.Cad.FindShapeByName(evtcustomparticles.EmitterPositionAreaGuide, out layer, out id);
                                                    if (b == null) throw new ArgumentException("Zone Area guide shape not found !", evtcustomparticles.EmitterPositionAreaGuide);
                                                    Grapher grph = grapher;
                                                    // Converts the guide's centre through the grapher
                                                    // passed to this method; the X and Y are then
                                                    // written with InvariantCulture.
                                                    center = grph.RealToPointF(b.Bounds.Center);
                                                }
                                                storageeventFileName = storageeventFileName.Replace("<x>", center.X.ToString(CultureInfo.InvariantCulture));
                                                storageeventFileName = storageeventFileName.Replace("<y>", center.Y.ToString(CultureInfo.InvariantCulture));

                                            }
                                            else
                                            {
                                                storageeventFileName = storageeventFileName.Replace("<x>", "0");
                                                storageeventFileName = storageeventFileName.Replace("<y>", "0");
                                            }

                                            // Gathers everything that replaces <beforestart>: the
                                            // counter, a var declaration, then activities,
                                            // initializers and actions, in that order.
                                            sbseq.Length = 0;
                                            // The counter kind decides which JS counter
                                            // constructor is written; a kind not listed in the
                                            // switch writes no counter line.
                                            counterId = CustomParticleUtils.GetCounterId(evtcustomparticles.Counter);
                                            switch (counterId)
                                            {
                                                case CounterId.Blast:
                                                    blastinfo = (BlastInfo)evtcustomparticles.Counter;
                                                    // With UseRange, the blast count is written as a
                                                    // StartMin to StartMax range; otherwise only
                                                    // StartMin is written, as a fixed count.
                                                    if (blastinfo.UseRange)
                                                        sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, "this.emitter.counter = new Blast({0},{1});", blastinfo.StartMin, blastinfo.StartMax));
                                                    else
                                                        sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, "this.emitter.counter = new Blast({0});", blastinfo.StartMin));
                                                    break;
                                                case CounterId.Pulse:
                                                    pulseinfo = (PulseInfo)evtcustomparticles.Counter;
                                                    // Pulse takes the period and the quantity, in that
                                                    // order.
                                                    sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, "this.emitter.counter = new Pulse({0},{1});", pulseinfo.Period, pulseinfo.Quantity));
                                                    break;
                                                case CounterId.SineCounter:
                                                    sineinfo = (SineCounterInfo)evtcustomparticles.Counter;
                                                    // The arguments follow the order Period, RateMax,
                                                    // RateMin, which must match the JS SineCounter
                                                    // constructor.
                                                    sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, "this.emitter.counter = new SineCounter({0},{1},{2});", sineinfo.Period, sineinfo.RateMax, sineinfo.RateMin));
                                                    break;
                                                case CounterId.Steady:
                                                    steadyinfo = (SteadyInfo)evtcustomparticles.Counter;
                                                    // Steady takes RateMin and then RateMax.
                                                    sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, "this.emitter.counter = new Steady({0},{1});", steadyinfo.RateMin, steadyinfo.RateMax));
                                                    break;
                                                case CounterId.TimePeriod:
                                                    timeperiodinfo = (TimePeriodInfo)evtcustomparticles.Counter;
                                                    // The ease category and ease type are converted like
                                                    // other enum names and written unquoted, so they
                                                    // must name JS values in scope.
                                                    sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, "this.emitter.counter = new TimePeriod({0},{1},{2},{3});",
                                                        timeperiodinfo.NumParticles,
                                                        timeperiodinfo.Duration,
                                                        MediaGlobals.ToLowerCamelCase(timeperiodinfo.EaseCategory.ToString()),
                                                        MediaGlobals.ToLowerCamelCase(timeperiodinfo.EaseType.ToString())
                                                        ));
                                                    break;
                                                case CounterId.ZeroCounter:
                                                    // ZeroCounter takes no arguments.
                                                    sbseq.AppendLine("this.emitter.counter = new ZeroCounter();");
                                                    break;
                                                case CounterId.ImageCounter:
                                                    imagecounter = (ImageCounterInfo)evtcustomparticles.Counter;
                                                    // Besides the particle size, the image counter gets
                                                    // the JS tracks source and the event's own shape.
                                                    sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, "this.emitter.counter = new ImageCounter(this.tracksSource,this._shape,{0});", imagecounter.ParticleSize));
                                                    break;

                                            }//end switch


                                            // Declares the names that the activity, initializer
                                            // and action snippets below assign to, among them
                                            // activity, initializer, zone and action.
                                            sbseq.AppendLine("var activity,initializer,zone,pathLayer,pathShape,pathOid,d,i,n,ret,action,actionz,subzone;");



                                            //ActivityInfo
                                            foreach (ActivityInfo activity in evtcustomparticles.Activities)
                                            {
                                                // Activities are written in list order; kinds not
                                                // handled here add nothing.
                                                activityid = CustomParticleUtils.GetActivityId(activity);
                                                switch (activityid)
                                                {
                                                    case ActivityId.FollowAnimationPath:

                                                        var followmouse = (FollowAnimationPathInfo)activity;


                                                        // Stores the path name in the method-wide
                                                        // animationPath; the event record later writes it as
                                                        // evt.animationPath, and the JS snippet reads it
                                                        // back through this.animationPath.
                                                        animationPath = followmouse.AnimationPath;

                                                        // The generated JS copies the path shape's points
                                                        // into this.mousePath and sums the distances between
                                                        // consecutive points into this.mousePathLen: points
                                                        // (0,0), (3,4), (3,10) give 5 + 6 = 11. A missing
                                                        // path shows an alert and returns, so no FollowMouse
                                                        // activity is added.
                                                        sbseq.AppendLine(@"
    ret = this.animatorTrackItem.cad.findShapeByName(this.animationPath);
    if (ret == null) {
        alert('Animation path not found !');
        return;
    }
    this.mousePath.length=0;
    n=ret.shape.v.points.length;
    for(i=0;i<n;i++){
        this.mousePath.push(new Point(ret.shape.v.points[i].x, ret.shape.v.points[i].y));
    }
    this.mousePathLen=0;
    for (i=1;i<n;i++) {
        d=Globals.dist2d(this.mousePath[i-1],this.mousePath[i]);
        this.mousePathLen+=d;
    }
    activity = new FollowMouse();
    this.emitter.addActivity(activity);
");

                                                        break;
                                                    case ActivityId.MoveEmitter:

                                                        moveemitter = (MoveEmitterInfo)activity;
                                                        // Writes the emitter's X and Y velocities into a
                                                        // MoveEmitter activity.
                                                        sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    activity=new MoveEmitter({0},{1});
    this.emitter.addActivity(activity);
", moveemitter.VelX, moveemitter.VelY));
                                                        break;
                                                    case ActivityId.RotateEmitter:
                                                        rotateemitter = (RotateEmitterInfo)activity;
                                                        // The angular velocity is concatenated into the JS
                                                        // text directly rather than passed through
                                                        // string.Format.
                                                        sbseq.AppendLine(@"
    activity=new RotateEmitter(" + rotateemitter.AngularVelocity + @");
    this.emitter.addActivity(activity);
");

                                                        break;


                                                }//end switch



                                            } //end foreach Activities




                                            //InitializerInfo
                                            foreach (InitializerInfo init in evtcustomparticles.Initializers)
                                            {
                                                // Initializers are written in list order after the
                                                // activities; kinds not handled here add nothing.
                                                initializerid = CustomParticleUtils.GetInitializerId(init);
                                                switch (initializerid)
                                                {
                                                    case InitializerId.AlphaInit:

                                                        alphainitinfo = (AlphaInitInfo)init;
                                                        

                                                        // The minimum and maximum alpha are concatenated
                                                        // directly into the constructor call.
                                                        sbseq.AppendLine(@"
    initializer=new AlphaInit(" + alphainitinfo.MinAlpha + "," + alphainitinfo.MaxAlpha + @");
    this.emitter.addInitializer(initializer);
");

                                                        break;
                                                    case InitializerId.ColorInit:

                                                        colorinitinfo = (ColorInitInfo)init;
                                                       

                                                        // The minimum and maximum colours are concatenated
                                                        // into the ColorInit call as their string form.
                                                        sbseq.AppendLine(@"
    initializer=new ColorInit(" + colorinitinfo.MinColor + "," + colorinitinfo.MaxColor + @");
    this.emitter.addInitializer(initializer);
");

                                                        break;
                                                    case InitializerId.ColorRotateInit:

                                                        colorrotateinitinfo = (ColorRotateInitInfo)init;
                                                        

                                                        // The start and end intensity are concatenated
                                                        // directly into the ColorRotateInit call.
                                                        sbseq.AppendLine(@"
    initializer=new ColorRotateInit(" + colorrotateinitinfo.IntensityStart + "," + colorrotateinitinfo.IntensityEnd + @");
    this.emitter.addInitializer(initializer);
");

                                                        break;
                                                    case InitializerId.Lifetime:

                                                        lifetimeinfo = (LifetimeInfo)init;
                                                       
                                                        // With UseRange a lifetime range is written;
                                                        // otherwise MinLifetime alone is written as a fixed
                                                        // lifetime.
                                                        if (lifetimeinfo.UseRange)
                                                            sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    initializer=new Lifetime({0},{1});
    this.emitter.addInitializer(initializer);
", lifetimeinfo.MinLifetime, lifetimeinfo.MaxLifetime));
                                                        else
                                                            sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    initializer=new Lifetime({0});
    this.emitter.addInitializer(initializer);
", lifetimeinfo.MinLifetime));
                                                        break;
                                                    case InitializerId.Position:

                                                        positioninfo = (PositionInfo)init;

                                                        // sbshape is cleared, and CreateJsZone writes JS
                                                        // that defines a variable named zone, which the
                                                        // initializer statement then uses. The flag is true
                                                        // here and for PositionAbsolute, and false for
                                                        // Velocity.
                                                        sbshape.Length = 0;
                                                         CreateJsZone(evtAnimator.Cad,grapher,sbshape,positioninfo.Zone,true,"zone");

                                                        sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    {0}
    initializer=new Position(zone);
    this.emitter.addInitializer(initializer);
",sbshape.ToString()));

                                                        break;
                                                    case InitializerId.PositionAbsolute:

                                                        posabsinfo = (PositionAbsoluteInfo)init;

                                                        // A zone object is built first only to check that
                                                        // one can be made; if CreateZone returns null, this
                                                        // initializer is left out entirely.
                                                        zone = EventCustomParticles.CreateZone(grapher, evtAnimator.Cad, posabsinfo.Zone, true);
                                                        if (zone != null)
                                                        { 
                                                           sbshape.Length = 0;
                                                         CreateJsZone(evtAnimator.Cad,grapher,sbshape,posabsinfo.Zone,true,"zone");

                                                        sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    {0}
    initializer=new PositionAbsolute(zone);
    this.emitter.addInitializer(initializer);
",sbshape.ToString()));
                                                        }//zone!=null

                                                        break;
                                                    case InitializerId.RotateVelocity:

                                                        rotatevelocityinfo = (RotateVelocityInfo)init;
                                                        
                                                        // Without UseRange, only the minimum angular
                                                        // velocity is written.
                                                        if (!rotatevelocityinfo.UseRange)
                                                        {
                                                            sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    initializer=new RotateVelocity({0});
    this.emitter.addInitializer(initializer);
", rotatevelocityinfo.MinAngularVelocity));
                                                        }
                                                        else
                                                        {
                                                            sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    initializer=new RotateVelocity({0},{1});
    this.emitter.addInitializer(initializer);
", rotatevelocityinfo.MinAngularVelocity, rotatevelocityinfo.MaxAngularVelocity));
                                                        }

                                                        break;
                                                    case InitializerId.Rotation:

                                                        rotationinfo = (RotationInfo)init;
                                                        
                                                        if (!rotationinfo.UseRange)
                                                        {
                                                            // Angles are stored in degrees and converted to
                                                            // radians for JS: 90 degrees becomes about 1.5707964
                                                            // after the float cast.
                                                            sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    initializer=new Rotation({0});
    this.emitter.addInitializer(initializer);
", (float)(rotationinfo.MinAngle * (Math.PI / 180.0))));
                                                        }
                                                        else
                                                        {
                                                            sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    initializer=new Rotation({0},{1});
    this.emitter.addInitializer(initializer);
", (float)(rotationinfo.MinAngle * (Math.PI / 180.0)),(float)(rotationinfo.MaxAngle * (Math.PI / 180.0))));
                                                        }

                                                        break;
                                                    case InitializerId.RotationAbsolute:

                                                        rotabsinfo = (RotationAbsoluteInfo)init;
                                                        
                                                        // Absolute rotation uses the same degree-to-radian
                                                        // conversion; UseRange picks one argument or two.
                                                        if (rotabsinfo.UseRange)
                                                        {
                                                            sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    initializer=new RotationAbsolute({0},{1});
    this.emitter.addInitializer(initializer);
", (float)(rotabsinfo.MinAngle * (Math.PI / 180.0)), (float)(rotabsinfo.MaxAngle * (Math.PI / 180.0))));
                                                        }
                                                        else
                                                        {
                                                            sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    initializer=new RotationAbsolute({0});
    this.emitter.addInitializer(initializer);
", (float)(rotabsinfo.MinAngle * (Math.PI / 180.0))));
                                                        }

                                                        break;
                                                    case InitializerId.ScaleInit:

                                                        scaleinitinfo = (ScaleInitInfo)init;
                                                        

                                                        // The minimum and maximum scale are concatenated
                                                        // directly into the ScaleInit call.
                                                        sbseq.AppendLine(@"
    initializer=new ScaleInit(" + scaleinitinfo.MinScale + "," + scaleinitinfo.MaxScale + @");
    this.emitter.addInitializer(initializer);
");
                                                        break;

                                                    case InitializerId.Velocity:

                                                        velocityinfo = (VelocityInfo)init;

                                                        // The velocity zone is built with false as the flag,
                                                        // unlike the two position initializers.
                                                        sbshape.Length = 0;
                                                         CreateJsZone(evtAnimator.Cad,grapher,sbshape,velocityinfo.Zone,false,"zone");

                                                        sbseq.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
    {0}
    initializer=new Velocity(zone);
    this.emitter.addInitializer(initializer);
",sbshape.ToString()));


                                                        break;
                                                }//end switch

                                            }//foreach initializer

                                            //
                                            // actions
                                            //

                                            foreach (ActionInfo action in evtcustomparticles.Actions)
                                            {
                                                // CreateJsAction writes the JS for one action into
                                                // sbevts under the variable name action, and may
                                                // change animationPath through the ref argument. The
                                                // result is wrapped with a call that adds the action
                                                // to the emitter.
                                                CreateJsAction(evtcustomparticles,grapher,evtAnimator.Cad,action,sbevts,"action",ref animationPath);

                                                sbseq.AppendLine(
                                                string.Format(CultureInfo.InvariantCulture, @"
    {0}
    this.emitter.addAction(action);
",sbevts.ToString()));


                                            }//actioninfo foreach

                                            //update placeholders

                                            storageeventFileName = storageeventFileName.Replace("<beforestart>", sbseq.ToString());

                                            // The count is raised first, so the first custom event
                                            // is CustParticle1. Every custom event appends its own
                                            // class, even when another event uses the same
                                            // template.
                                            customJsParticlesCount++;
                                            // The template's <ParticleName> becomes CustParticleN.
                                            // The event record below instantiates
                                            // EventCustParticleN, so the template has to declare
                                            // its class as Event<ParticleName>.
                                            sbCustomJsParticles.AppendLine(storageeventFileName.Replace("<ParticleName>", string.Format(CultureInfo.InvariantCulture, "CustParticle{0}", customJsParticlesCount)));
                                            // Also marks the custom template's name in the shared
                                            // dictionary.
                                            dicCustomJsParticles[resourceName] = true;

                                            //event record

                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new Event{0}();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {1};
    evt.duration = {2};
    evt.easing = Easing.{3};
    evt.animationPath='{4}';
{5}

    shape.events.push(evt);
", string.Format(CultureInfo.InvariantCulture, "CustParticle{0}", customJsParticlesCount), evtcustomparticles.Delay, evtcustomparticles.Duration, MediaGlobals.ToLowerCamelCase(evtcustomparticles.EasingFunction.ToString()),
animationPath,
sbparticles.ToString()));


                                        }
                                        else if (evt is EventParticleTweenToZone) { }
                                        else if (evt is EventMoveToLayer)
                                        {
                                            evtmovetolayer = evt as EventMoveToLayer;
                                            // Writes the name of the layer the JS event moves the
                                            // shape to.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventMoveTolayer();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.targetLayerName = '{3}';
    shape.events.push(evt);
", evtmovetolayer.Delay, evtmovetolayer.Duration, MediaGlobals.ToLowerCamelCase(evtmovetolayer.EasingFunction.ToString()), evtmovetolayer.LayerName));
                                        }
                                        else if (evt is EventClipRegion)
                                        {
                                            evtclip = evt as EventClipRegion;
                                            // The clipping shape is given by its name in quotes
                                            // and looked up in JS.
                                            sbevents.Append(string.Format(CultureInfo.InvariantCulture, @"
    evt = new EventClipRegion();
    evt._layer = layer;
    evt._shape = shape;
    evt.delay = {0};
    evt.duration = {1};
    evt.easing = Easing.{2};
    evt.clippingShapeName = '{3}';
    shape.events.push(evt);
", evtclip.Delay, evtclip.Duration, MediaGlobals.ToLowerCamelCase(evtclip.EasingFunction.ToString()), evtclip.ClippingShapeName));
                                        }
                                        else if (evt is EventBlurAreaGuide) { }
                                        else if (evt is EventImageFilterPropertyValue) { }

                                    }//end foreach IShapeEvent

                                        // Each shape type writes a constructor, its properties,
                                        // then the gathered events, then a push onto layer.shapes.
                                        // The is-tests run in order and the first match wins.
                                        // Shape types with empty branches, or not listed, are
                                        // dropped together with the events just gathered.
                                        if (s is MediaPolylineShape)
                                        {
                                            mpolyline = s as MediaPolylineShape;

                                            // GetShapeBaseJsProps writes the common properties for
                                            // the JS variable named shape. Its bool argument is
                                            // true for polylines, polygons, rectangles, arcs,
                                            // ellipses, splines, animation paths and polygon
                                            // guides, and false for images, image warps and the
                                            // area, polyline and ellipse guides.
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new PolylineShape();
{0}
 
{1}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(mpolyline, true,"shape"), sbevents.ToString()));
                                        }
                                        else if (s is MediaPolygonShape)
                                        {
                                            spoly = s as MediaPolygonShape;
                                            // Polygons also write their brush under brushStyle and
                                            // their embedded text shape under shape.textShape.
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new PolygonShape();
{0}
{1}
{2}

{3}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(spoly, true,"shape"), GetShapeBrushJsProps(((BaseShape)spoly).BrushStyle,"brushStyle","shape"), GetTextJsProps(spoly.TextShape,grapher,"shape.textShape"), sbevents.ToString()));

                                        }
                                        else if (s is MediaRoundRectangleShape)
                                        {
                                            srrect = s as MediaRoundRectangleShape;
                                            // A round rectangle is written as a JS RectangleShape
                                            // that carries its rotation angle and corner radius in
                                            // slots {4} and {5}.
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new RectangleShape();
    shape.rotationAngle = {4};
    shape.radius = {5};
{0}
{1}
{2}

{3}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(srrect, true,"shape"), GetShapeBrushJsProps(((BaseShape)srrect).BrushStyle,"brushStyle","shape"), GetTextJsProps(srrect.TextShape,grapher,"shape.textShape"), sbevents.ToString(),
srrect.RotateAngle, srrect.Radius));
                                        }
                                        else if (s is MediaArcShape)
                                        {
                                            arcshape = s as MediaArcShape;
                                            // The arc style is converted to an ArcStyle member and
                                            // followed by the centre and radius.
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new ArcShape();
    shape.arcStyle = ArcStyle.{4};
    shape.centerx = {5};
    shape.centery = {6};
    shape.radius = {7};
{0}
{1}
{2}

{3}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(arcshape, true,"shape"), GetShapeBrushJsProps(((BaseShape)arcshape).BrushStyle,"brushStyle","shape"), GetTextJsProps(arcshape.TextShape,grapher,"shape.textShape"), sbevents.ToString(),
MediaGlobals.ToLowerCamelCase(arcshape.ArcStyle.ToString()), arcshape.CenterX, arcshape.CenterY, arcshape.Radius));
                                        }
                                        else if (s is MediaEllipseShape)
                                        {

                                            sellipse = s as MediaEllipseShape;
                                            // Ellipses write their rotation angle before the
                                            // common properties.
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new EllipseShape();
    shape.rotationAngle = {4};
{0}
{1}
{2}

{3}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(sellipse, true,"shape"), GetShapeBrushJsProps(((BaseShape)sellipse).BrushStyle,"brushStyle","shape"), GetTextJsProps(sellipse.TextShape,grapher,"shape.textShape"), sbevents.ToString(), sellipse.RotationAngle));
                                        }
                                        else if (s is MediaImageShape)
                                        {
                                           
                                            // An image shape uses either an embedded data URL or a
                                            // normal URL; a shape whose image cannot be provided
                                            // either way is dropped with its events.
                                            imageShape = s as MediaImageShape;

                                            dataUrl = string.Empty;
                                            normalimage = string.Empty;

                                            // Embedding is on when either the global switch or the
                                            // shape's own AsDataUrl is set.
                                            if (allImagesAsDataUrl || imageShape.AsDataUrl)
                                            {
                                                xdispose = false;
                                                // An image already held by the shape is used
                                                // directly and is not disposed here; only an image
                                                // fetched through GetImage may be disposed, and only
                                                // when xdispose says so.
                                                img1 = imageShape.Image!=null?imageShape.Image:Globals.Preferences.GetImage(imageShape.ImageName, out xdispose);
                                                if (img1 != null)
                                                {
                                                    dataUrl = ImageShape.ToDataUrl(img1);
                                                    if (xdispose) img1.Dispose();
                                                    // This continue ends the current pass of the while
                                                    // loop, so the shape and all its events are left
                                                    // out.
                                                    if (string.IsNullOrEmpty(dataUrl)) continue;
                                                }
                                                else continue;
                                            }
                                            else
                                            {
                                                // dataUrl is spliced into the script without quotes,
                                                // so the no-data case is written as the two-quote JS
                                                // literal ''.
                                                dataUrl = "''";
                                                // Without copying, the shape needs its own ImageUrl;
                                                // otherwise there is nothing to load and the shape
                                                // is dropped.
                                                if (!copyimages && string.IsNullOrEmpty(imageShape.ImageUrl)) continue;
                                                // ImageUrl is the default source; it is replaced by
                                                // the copied file's URL when copying succeeds.
                                                normalimage = imageShape.ImageUrl;
                                                if (copyimages)
                                                {
                                                    xdispose = false;
                                                    finalFileName = Path.GetFileName(imageShape.ImageName);
                                                    img1 = imageShape.Image != null ? imageShape.Image : Globals.Preferences.GetImage(imageShape.ImageName, out xdispose);

                                                    if (img1 != null)
                                                    {
                                                        // An image with no file name gets a generated one:
                                                        // the first such image in the export becomes
                                                        // WebImage1, the next WebImage2.
                                                        if (string.IsNullOrEmpty(finalFileName))
                                                        {
                                                            index++;
                                                            finalFileName = string.Format(CultureInfo.InvariantCulture, "WebImage{0}", index);
                                                        }
                                                        ext = Path.GetExtension(finalFileName);
                                                        // A name without an extension defaults to .png, so
                                                        // WebImage1 is saved as WebImage1.png.
                                                        if (string.IsNullOrEmpty(ext)) ext = ".png";
                                                        atext = Path.Combine(imagesSubdir, Path.ChangeExtension(finalFileName, ext));
                                                        // The image is encoded as PNG whatever the
                                                        // extension. An existing file of that name is kept,
                                                        // so two different images with the same file name
                                                        // share the first one.
                                                        if (!File.Exists(atext)) img1.Save(atext, ImageFormat.Png);
                                                        normalimage = urlImages + Path.ChangeExtension(finalFileName, ext);
                                                        if (xdispose) img1.Dispose();
                                                    }
                                                    else continue;
                                                }
                                            }

                                            // imageUrl is written only when AsDataUrl is off. With
                                            // the global switch on but AsDataUrl off, imageUrl is
                                            // empty and the embedded data is used. Filter
                                            // parameters from GetImageJsFilterParams follow the
                                            // preload statement.
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new ImageShape();
    shape.opacity = {2};
    shape.imageUrl = '{3}';
    shape.dataUrl = {4};
    shape.rotationAngle = {5};

    shape.image = new Image();
    this.addpreloadimage(shape.image,shape.dataUrl,shape.imageUrl);
{6}
{0}

{1}

    layer.shapes.push(shape);

", GetShapeBaseJsProps(imageShape, false,"shape"), sbevents.ToString(),
  imageShape.Opacity, !imageShape.AsDataUrl ? normalimage : string.Empty, dataUrl, ((Lorbefen.BrimeNia.Core.RectangleShape)imageShape).RotationAngle,
   GetImageJsFilterParams(imageShape,"shape")));

                                        }
                                        else if (s is MediaSplineShape)
                                        {
                                            // Splines write their order and the number of points
                                            // per curve.
                                            mspline = s as MediaSplineShape;
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new SplineShape();
    shape.order = {2};
    shape.pointsInCurve = {3};
{0}
 
{1}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(mspline, true,"shape"), sbevents.ToString(),mspline.Order,mspline.NumPointsInCurve));
                                        }
                                        else if (s is MediaGroupShape) { }
                                        else if (s is MediaTextShape) { }
                                        else if (s is MediaAnimationPathShape)
                                        {
                                            // Animation path shapes are written into the layer,
                                            // which is where the generated follow-path code looks
                                            // them up with cad.findShapeByName.
                                            animShape = s as MediaAnimationPathShape;
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new AnimationPathShape();
{0}
 
{1}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(animShape, true, "shape"), sbevents.ToString()));
                                        }
                                        else if (s is MediaAnimatedGifShape)
                                        {
                                            // An animated GIF is expanded into one embedded image
                                            // per frame. A GIF that cannot be loaded, or has fewer
                                            // than two time frames, is dropped with its events.
                                            animatedGifshape = s as MediaAnimatedGifShape;
                                            {
                                                xdispose = false;
                                                // A GIF image held by the shape is used as is; one
                                                // from GetImage is owned only when xdispose is set.
                                                animatedImg = animatedGifshape.Image!=null?animatedGifshape.Image:Globals.Preferences.GetImage(animatedGifshape.ImageName, out xdispose);
                                                if (animatedImg == null)
                                                {
                                                    continue;
                                                }


                                                // The frame dimension list is searched for the time
                                                // dimension; the image counts as animated only when
                                                // that dimension has more than one frame.
                                                framedims = animatedImg.FrameDimensionsList;
                                                count = framedims.Length;
                                                framecount = 0;

                                                isanimated = false;

                                                for (j = 0; j < count; j++)
                                                {
                                                    if (framedims[j].Equals(FrameDimension.Time.Guid))
                                                    {
                                                        framecount = animatedImg.GetFrameCount(FrameDimension.Time);
                                                        if (framecount > 1)
                                                        {
                                                            isanimated = true;
                                                            break;
                                                        }
                                                    }
                                                }

                                                // The loaded image is disposed, if owned, before the
                                                // shape is skipped.
                                                if (!isanimated || framecount == 0)
                                                {
                                                    if (xdispose) animatedImg.Dispose();
                                                    continue;
                                                }



                                                // One slot per frame for the clones made below.
                                                imgcollection = new Image[framecount];


                                                try
                                                {
                                                    // Reads the first two bytes of the property as a
                                                    // little-endian number and multiplies it by ten:
                                                    // bytes 5 and 0 give 50. A result of zero becomes
                                                    // 200.
                                                    propItem = animatedImg.GetPropertyItem(0x5100);
                                                    delay = (propItem.Value[0] + propItem.Value[1] * 256) * 10;
                                                    if (delay == 0) delay = 200;


                                                    // Each frame is made active in turn and cloned,
                                                    // because the image exposes one active frame at a
                                                    // time.
                                                    for (i = 0; i < framecount; i++)
                                                    {
                                                        animatedImg.SelectActiveFrame(FrameDimension.Time, i);
                                                        imgcollection[i] = animatedImg.Clone() as Image;
                                                    }
                                                }
                                                catch
                                                {
                                                    // Any exception while reading the property or
                                                    // cloning frames sets the delay to 200 and carries
                                                    // on.
                                                    delay = 200;

                                                }

                                                sbgifshapes = new StringBuilder();
                                                imagecount = 0;


                                                // Each frame becomes shape.images[n]. Its data URL
                                                // is spliced unquoted into the JS dataUrl variable
                                                // and registered for preload with an empty normal
                                                // URL, so frames are embedded whatever
                                                // allImagesAsDataUrl says.
                                                foreach (Image gifimage in imgcollection)
                                                {
                                                    img1 = gifimage;
                                                    sbgifshapes.Append(string.Format(CultureInfo.InvariantCulture, "    shape.images[{0}] = new Image();", imagecount) + Environment.NewLine);

                                                    sbgifshapes.Append(string.Format(CultureInfo.InvariantCulture, "dataUrl = {0};" + Environment.NewLine, ImageShape.ToDataUrl(img1)));
                                                    sbgifshapes.Append(string.Format(CultureInfo.InvariantCulture, "    this.addpreloadimage(shape.images[{0}], dataUrl, '');", imagecount) + Environment.NewLine);

                                                    imagecount++;
                                                }

                                                // The source image is disposed only if owned; the
                                                // frame clones are disposed after encoding.
                                                if (xdispose) animatedImg.Dispose();

                                                foreach (Image gifimage in imgcollection)
                                                {
                                                    img1 = gifimage;
                                                    img1.Dispose();
                                                }
                                                // GetGifShapeJsProps receives the gathered events
                                                // text and writes the shape properties and events
                                                // for the JS variable named shape.
                                                sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new GifShape();
{0}
    layer.shapes.push(shape);
", GetGifShapeJsProps(animatedGifshape,sbevents.ToString(),"shape")));
                                            }
                                        }
                                        else if (s is MediaTextExShape)
                                        {
                                            // Rich text shapes take all their properties from
                                            // GetTextJsProps, followed by their events.
                                            textshape = s as MediaTextExShape;
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new TextShape();
{0}

{1}
    layer.shapes.push(shape);
", GetTextJsProps(textshape,grapher,"shape"), sbevents.ToString()));
                                        }
                                        else if (s is MediaAreaGuideShape)
                                        {
                                            arearoundgeshape = s as MediaAreaGuideShape;
                                            // Area guide shapes, which events such as EventMove
                                            // and the particle events name, are written with their
                                            // rotation angle.
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new AreaGuideShape();
    shape.rotationAngle = {2};
{0}

{1}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(arearoundgeshape, false,"shape"), sbevents.ToString(), arearoundgeshape.RotateAngle));
                                        }
                                        else if (s is MediaVideoShape) { }
                                        else if (s is MediaTriangleShape || s is MediaDiamondShape || s is MediaArrowShape
                                            || s is MediaDoubleArrowShape || s is MediaRectCalloutShape || s is MediaRoundRectCalloutShape
                                            || s is MediaDiagonalRoundRectShape || s is MediaFourPointStarShape || s is MediaFivePointStarShape
                                            || s is MediaSixPointStarShape) { }
                                        else if (s is MediaPolygonGuideShape)
                                        {
                                            // Polygon guides are written with the common
                                            // properties and their events only.
                                            polygonguideshape = s as MediaPolygonGuideShape;
                                        sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new PolygonGuideShape();
{0}

{1}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(polygonguideshape, true,"shape"), sbevents.ToString()));
                                        }
                                        else if (s is MediaPolylineGuideShape)
                                        {
                                            // Polyline guides are written with the common
                                            // properties and their events only, passing false to
                                            // GetShapeBaseJsProps.
                                            polylineguideshape = s as MediaPolylineGuideShape;
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new PolylineGuideShape();
{0}
 
{1}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(polylineguideshape, false,"shape"), sbevents.ToString()));
                                        }
                                        else if (s is MediaImageWarpShape)
                                        {
                                            // Image warp shapes pick their source by the same
                                            // rules as image shapes, including the WebImageN names
                                            // and the .png default, but write no rotation angle
                                            // and no filter parameters.
                                            imageWarpShape = s as MediaImageWarpShape;

                                            dataUrl = string.Empty;
                                            normalimage = string.Empty;

                                            if (allImagesAsDataUrl || imageWarpShape.AsDataUrl)
                                            {
                                                xdispose = false;
                                                img1 = imageWarpShape.Image != null ? imageWarpShape.Image : Globals.Preferences.GetImage(imageWarpShape.ImageName, out xdispose);
                                                if (img1 != null)
                                                {
                                                    dataUrl = ImageShape.ToDataUrl(img1);
                                                    if (xdispose) img1.Dispose();
                                                    if (string.IsNullOrEmpty(dataUrl)) continue;
                                                }
                                                else continue;
                                            }
                                            else
                                            {
                                                dataUrl = "''";
                                                if (!copyimages && string.IsNullOrEmpty(imageWarpShape.ImageUrl)) continue;
                                                normalimage = imageWarpShape.ImageUrl;
                                                if (copyimages)
                                                {
                                                    xdispose = false;
                                                    finalFileName = Path.GetFileName(imageWarpShape.ImageName);
                                                    img1 = imageWarpShape.Image != null ? imageWarpShape.Image : Globals.Preferences.GetImage(imageWarpShape.ImageName, out xdispose);
                                                    if (img1 != null)
                                                    {
                                                        if (string.IsNullOrEmpty(finalFileName))
                                                        {
                                                            index++;
                                                            finalFileName = string.Format(CultureInfo.InvariantCulture, "WebImage{0}", index);
                                                        }
                                                        ext = Path.GetExtension(finalFileName);
                                                        if (string.IsNullOrEmpty(ext)) ext = ".png";
                                                        atext = Path.Combine(imagesSubdir, Path.ChangeExtension(finalFileName, ext));
                                                        if (!File.Exists(atext)) img1.Save(atext, ImageFormat.Png);
                                                        normalimage = urlImages + Path.ChangeExtension(finalFileName, ext);
                                                        if (xdispose) img1.Dispose();
                                                    }
                                                    else continue;
                                                }
                                            }

                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new ImageWarpShape();
    shape.opacity = {2};
    shape.imageUrl = '{3}';
    shape.dataUrl = {4};

    shape.image = new Image();
    this.addpreloadimage(shape.image,shape.dataUrl,shape.imageUrl);

{0}

{1}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(imageWarpShape, false, "shape"), sbevents.ToString(),
  imageWarpShape.Opacity, !imageWarpShape.AsDataUrl ? normalimage : string.Empty, dataUrl));

                                        }
                                        else if (s is MediaVideoWarpShape) { }
                                        else if (s is MediaAnimatorShape) { }
                                        else if (s is MediaHighlightShape) { }
                                        else if (s is MediaEllipseGuideShape)
                                        {
                                            ellipseguideshape = s as MediaEllipseGuideShape;
                                            // Ellipse guides write their rotation angle along with
                                            // the common properties.
                                            sbshapes.Append(string.Format(CultureInfo.InvariantCulture, @"
    shape = new EllipseGuideShape();
    shape.rotationAngle = {2};
{0}

{1}

    layer.shapes.push(shape);
", GetShapeBaseJsProps(ellipseguideshape, false,"shape"), sbevents.ToString(), ellipseguideshape.RotationAngle));
                                        }
                                        else if (s is MediaImageFiltersShape) { }

                                        


                                }//end while shapes in layer
                            }//end shape enumeration in layer


                            // Layer names go inside single quotes as given, and visibility is
                            // written as a JS literal. The push onto ti.cad.layers reaches the
                            // animator item because sbLayers is spliced in after that item is
                            // assigned to ti.
                            sbLayers.Append(string.Format(CultureInfo.InvariantCulture, @"
    layer = new Layer('{0}');
    layer.visible = {1};

{2}

    ti.cad.layers.push(layer);
", l.Name, l.Visible ? "true" : "false", sbshapes.ToString()));

                        }//end foreach layer in cad


                        // add trackitem to source

                        sbtrack.Append(string.Format(CultureInfo.InvariantCulture, @"
    ti = new AnimatorTrackItem();
    ti.trackStart = {0};
    ti.trackEnd = {1};
    ti.duration = {2};

{3}

    track.push(ti);

",overlap.TrackStart.TotalMilliseconds,overlap.TrackEnd.TotalMilliseconds,overlap.Duration.TotalMilliseconds, sbLayers.ToString()));
                    }// if TrackItem is AnimatorTrackItem
                    else if (overlap is AudioTrackItem)
                    {
                        // Audio track items follow the same copy and URL rules as sound events,
                        // but take their timing from the item: start and end are TrackStart and
                        // TrackEnd in milliseconds.
                        audioTrackItem = overlap as AudioTrackItem;

                        // An item without a file name is skipped before any path work.
                        if(string.IsNullOrEmpty(audioTrackItem.FileName)) continue;

                        urlsound = audioTrackItem.AudioUrl;
                        filesound = Path.GetFileName(audioTrackItem.FileName);
                        string fileAbsPath = TimelineGlobals.GetMediaFullPath(audioTrackItem.FileName);
                        string fadein, fadeout;
                        // Without copying, the item must carry its own AudioUrl or it is left out.
                        if (!copyaudios && string.IsNullOrEmpty(urlsound)) continue;
                        if (copyaudios)
                        {
                            atext = Path.Combine(audiosSubdir, filesound);
                            if (!File.Exists(atext)) File.Copy(fileAbsPath, atext);
                            urlsound = urlAudios + filesound;
                        }

                        // Fades use the item's duration: 10000 ms with FadeOutPercent 0.05 writes
                        // ti.fadeOut=500.
                        fadein = (audioTrackItem.FadeInPercent > 0.0) ? string.Format(CultureInfo.InvariantCulture, "   ti.fadeIn={0};", Math.Round(audioTrackItem.Duration.TotalMilliseconds * audioTrackItem.FadeInPercent)) : string.Empty;
                        fadeout = (audioTrackItem.FadeOutPercent > 0.0) ? string.Format(CultureInfo.InvariantCulture, "   ti.fadeOut={0};", Math.Round(audioTrackItem.Duration.TotalMilliseconds * audioTrackItem.FadeOutPercent)) : string.Empty;

                        sbtrack.Append(string.Format(CultureInfo.InvariantCulture, @"
    ti = new AudioTrackItem();
    ti.trackStart = {0};
    ti.trackEnd = {1};
    ti.duration = {2};

{3}
{4}
    
    track.push(ti);
    
    this.addpreloadaudio(ti, '{5}', {6});
", overlap.TrackStart.TotalMilliseconds, overlap.TrackEnd.TotalMilliseconds, audioTrackItem.Duration.TotalMilliseconds, fadein, fadeout, urlsound, audioTrackItem.Volume * 100f));
                    }//if TrackItem is AudioTrackItem
                    else if (overlap is GifTrackItem)
                    {
                        // GIF track items reuse GetGifShapeJsProps with no events, targeting
                        // ti.gifShape.
                        gifTrackItem = overlap as GifTrackItem;

                        sbtrack.Append(string.Format(CultureInfo.InvariantCulture, @"
    ti = new GifTrackItem();
    ti.trackStart = {0};
    ti.trackEnd = {1};
    ti.duration = {2};

{3}

    track.push(ti);

", overlap.TrackStart.TotalMilliseconds, overlap.TrackEnd.TotalMilliseconds, overlap.Duration.TotalMilliseconds,
GetGifShapeJsProps(gifTrackItem.ImageShape, string.Empty, "ti.gifShape")));

                    }// if TrackItem is GifTrackItem
                    else if (overlap is ImageTrackItem)
                    {
                        // Image track items choose their source by the same data URL and copy
                        // rules as image shapes; when the image cannot be provided, the whole item
                        // is skipped.
                        imageTrackItem = overlap as ImageTrackItem;


                        dataUrl = string.Empty;
                        normalimage = string.Empty;

                        if (allImagesAsDataUrl || imageTrackItem.ImageShape.AsDataUrl)
                        {
                            xdispose = false;
                            img1 = imageTrackItem.ImageShape.Image != null ? imageTrackItem.ImageShape.Image : Globals.Preferences.GetImage(imageTrackItem.ImageShape.ImageName, out xdispose);
                            if (img1 != null)
                            {
                                dataUrl = ImageShape.ToDataUrl(img1);
                                if (xdispose) img1.Dispose();
                                if (string.IsNullOrEmpty(dataUrl)) continue;
                            }
                            else continue;
                        }
                        else
                        {
                            // The template writes the data URL unquoted, hence the two-quote
                            // literal.
                            dataUrl = "''";
                            if (!copyimages && string.IsNullOrEmpty(imageTrackItem.ImageShape.ImageUrl)) continue;
                            normalimage = imageTrackItem.ImageShape.ImageUrl;
                            if (copyimages)
                            {
                                xdispose = false;
                                finalFileName = Path.GetFileName(imageTrackItem.ImageShape.ImageName);
                                img1 = imageTrackItem.ImageShape.Image != null ? imageTrackItem.ImageShape.Image : Globals.Preferences.GetImage(imageTrackItem.ImageShape.ImageName, out xdispose);

                                if (img1 != null)
                                {
                                    if (string.IsNullOrEmpty(finalFileName))
                                    {
                                        index++;
                                        finalFileName = string.Format(CultureInfo.InvariantCulture, "WebImage{0}", index);
                                    }
                                    ext = Path.GetExtension(finalFileName);
                                    atext = Path.Combine(imagesSubdir, Path.ChangeExtension(finalFileName, ext));
                                    if (!File.Exists(atext)) img1.Save(atext, ImageFormat.Png);
                                    normalimage = urlImages + Path.ChangeExtension(finalFileName, ext);
                                    if (xdispose) img1.Dispose();
                                }
                                else continue;

                            }

                        }

                        // Besides timing, the item writes its start and end transitions, their
                        // durations in milliseconds and the zoom mode, with the enum names
                        // converted for JS.
                        sbtrack.Append(string.Format(CultureInfo.InvariantCulture, @"
    ti = new ImageTrackItem();
    ti.trackStart = {0};
    ti.trackEnd = {1};
    ti.duration = {2};
    ti.transStart = Transition.{8};
    ti.transEnd = Transition.{9};
    ti.transDuraStart = {10};
    ti.transDuraEnd = {11};
    ti.zoomMode = ZoomMode.{12};

    ti.imageShape.opacity = {3};
    ti.imageShape.imageUrl = '{4}';
    ti.imageShape.dataUrl = {5};
    ti.imageShape.rotationAngle = {6};

{7}
    
    ti.imageShape.image = new Image();
    this.addpreloadimage(ti.imageShape.image,ti.imageShape.dataUrl,ti.imageShape.imageUrl);

    track.push(ti);

",overlap.TrackStart.TotalMilliseconds,overlap.TrackEnd.TotalMilliseconds,overlap.Duration.TotalMilliseconds,
  imageTrackItem.ImageShape.Opacity, !imageTrackItem.ImageShape.AsDataUrl ? normalimage : string.Empty, dataUrl, ((Lorbefen.BrimeNia.Core.RectangleShape)imageTrackItem.ImageShape).RotationAngle,
   GetShapeBaseJsProps(imageTrackItem.ImageShape, false, "ti.imageShape"),
   MediaGlobals.ToLowerCamelCase(imageTrackItem.TransitionStart.ToString()), MediaGlobals.ToLowerCamelCase(imageTrackItem.TransitionEnd.ToString()),
  imageTrackItem.TransitionDurationStart.TotalMilliseconds, imageTrackItem.TransitionDurationEnd.TotalMilliseconds, MediaGlobals.ToLowerCamelCase(imageTrackItem.ZoomMode.ToString())));

                    }// if TrackItem is ImageTrackItem
                    else if (overlap is MultilineTextTrackItem)
                    {
                        // Multiline text becomes a JS TextTrackItem whose text shape is written by
                        // GetTextJsProps.
                        multilineTextTrackItem = overlap as MultilineTextTrackItem;

                        textshape = multilineTextTrackItem.TextShape;
                        sbtrack.Append(string.Format(CultureInfo.InvariantCulture, @"
    ti = new TextTrackItem();
    ti.trackStart = {0};
    ti.trackEnd = {1};
    ti.duration = {2};

{3}

    track.push(ti);

", overlap.TrackStart.TotalMilliseconds, overlap.TrackEnd.TotalMilliseconds, overlap.Duration.TotalMilliseconds,
GetTextJsProps(textshape, grapher, "ti.textShape")));
                    }//if TrackItem is MultilineTextTrackItem

                    else if (overlap is SubtitlesTrackItem)
                    {
                        subtitlesTrackItem = overlap as SubtitlesTrackItem;

                        sbsubtitles1 = new StringBuilder();
                        foreach (Subtitle subtitle in subtitlesTrackItem.Subtitles)
                        {
                            // Each subtitle becomes one object pushed onto ti.subtitles in list
                            // order, with start and end in milliseconds. The dialog passes through
                            // WebUtils.EncodeJsString because it sits inside single quotes.
                            sbsubtitles1.Append("    ti.subtitles.push({start:" + subtitle.Start.TotalMilliseconds + ",end:"+subtitle.End.TotalMilliseconds+
                                            ",dialog:'" +WebUtils.EncodeJsString(subtitle.Dialog)+ "'});"+Environment.NewLine);
                            
                        }//foreach subtitle

                        textshape = subtitlesTrackItem.TextShape;
                        // The subtitle selection is converted to a SubtitleSelection member; the
                        // subtitle entries come before the text shape properties.
                        sbtrack.Append(string.Format(CultureInfo.InvariantCulture, @"
    ti = new SubtitlesTrackItem();
    ti.trackStart = {0};
    ti.trackEnd = {1};
    ti.duration = {2};
    ti.subtitleSelection = SubtitleSelection.{3};
{4}

{5}

    track.push(ti);

",overlap.TrackStart.TotalMilliseconds, overlap.TrackEnd.TotalMilliseconds, overlap.Duration.TotalMilliseconds,
MediaGlobals.ToLowerCamelCase(subtitlesTrackItem.SubtitleSelection.ToString()), sbsubtitles1.ToString(),          
GetTextJsProps(textshape, grapher, "ti.textShape")));

                    }//if TrackItem is SubtitlesTrackItem
                    else if (overlap is TextToSpeechTrackItem)
                    {
                        // Text-to-speech, video-audio and video items produce no JS and are
                        // skipped.
                        continue;
                    }
                    else if (overlap is VideoAudioTrackItem)
                    {
                        continue;
                    }
                    else if (overlap is VideoTrackItem)
                    {
                        continue;
                    }



                }// foreach TrackItem in track


                // Each track becomes a fresh JS array filled with its items and pushed onto
                // this.source.tracks in the order tracks are visited.
                sbtrackjs = new StringBuilder();
                sbtrackjs.Append(string.Format(CultureInfo.InvariantCulture, @"
    track = [];

{0}

    this.source.tracks.push(track);

", sbtrack.ToString()));
                
                sbtracks.Append(sbtrackjs.ToString());

            }//foreach track


            //
            // scripts
            //

           

            StringBuilder sbvars = new StringBuilder();
            // Holds the poster setup that ends the generated constructor.
            StringBuilder sbloadimages = new StringBuilder();

            // A poster is considered when either a file or a URL is set; with neither, the play
            // button is drawn straight away with true.
            if (!string.IsNullOrEmpty(PosterImage) || !string.IsNullOrEmpty(PosterImageUrl))
            {
                normalimage = string.Empty;
                // The poster is written only when copyimages is set. normalimage starts as
                // PosterImageUrl and is replaced by the copied file's URL when the image loads;
                // with copyimages off, normalimage stays empty and no poster is drawn.
                if (copyimages)
                {
                    normalimage = PosterImageUrl;

                    if (copyimages)
                    {
                        xdispose = false;
                        finalFileName = Path.GetFileName(PosterImage);
                        img1 = Globals.Preferences.GetImage(PosterImage, out xdispose);

                        if (img1 != null)
                        {
                            // A poster without a file name takes the next WebImageN name from the
                            // same counter as the shapes.
                            if (string.IsNullOrEmpty(finalFileName))
                            {
                                index++;
                                finalFileName = string.Format(CultureInfo.InvariantCulture, "WebImage{0}", index);
                            }
                            ext = Path.GetExtension(finalFileName);
                            atext = Path.Combine(imagesSubdir, Path.ChangeExtension(finalFileName, ext));
                            if (!File.Exists(atext)) img1.Save(atext, ImageFormat.Png);
                            normalimage = urlImages + Path.ChangeExtension(finalFileName, ext);
                            if (xdispose) img1.Dispose();

                        }


                    }
                }//copy images
                // With a poster URL, the JS draws the poster scaled to the canvas when it loads
                // and then the play button; a load error draws the play button with true.
                if (!string.IsNullOrEmpty(normalimage))
                {
                    // self holds the animator for the onload and onerror handlers, since inside
                    // those handlers this is the image.
                    sbloadimages.Append("   var self = this;" + Environment.NewLine);
                    sbloadimages.Append("   this.imgposter = new Image();" + Environment.NewLine); ;
                    sbloadimages.Append(string.Format(CultureInfo.InvariantCulture, "   this.imgposter.src='{0}';", normalimage)+ Environment.NewLine);
                    sbloadimages.Append("   this.imgposter.onload=function(){" + Environment.NewLine);
                    sbloadimages.Append("      self.source.canvasctx.drawImage(self.imgposter, 0, 0, self.source.canvas.width, self.source.canvas.height);" + Environment.NewLine);
                    sbloadimages.Append("      self.drawPlayButton();" + Environment.NewLine);
                    sbloadimages.Append("   };"+Environment.NewLine);

                    sbloadimages.Append("   this.imgposter.onerror=function(){" + Environment.NewLine);
                    sbloadimages.Append("      self.drawPlayButton(true);" + Environment.NewLine);
                    sbloadimages.Append("   };"+Environment.NewLine);



                }
                else
                {
                    sbloadimages.Append(string.Format(CultureInfo.InvariantCulture, "      this.drawPlayButton(true);" + Environment.NewLine));
                }
            }
            else
            {
                sbloadimages.Append(string.Format(CultureInfo.InvariantCulture, "      this.drawPlayButton(true);" + Environment.NewLine));
            }

           

            // Sets up the JS TracksSource from the timeline's size, background colour, total time
            // in milliseconds, frame rate and the grapher's DPI, and resizes it. It then declares
            // the shared JS variables that the item snippets assign and adds all tracks, the
            // poster code, and a replaceurlparms call when HasCustomerReferences returns true.
            sbvars.Append(string.Format(CultureInfo.InvariantCulture, @"
    this.source = new TracksSource(canvas);
    this.source.width = {0};
    this.source.height = {1};
    this.source.backColor = '{2}';
    this.source.totalTime = {3};
    this.source.frameRate = {4};
    this.source.grapher.preserveAspectRatio = {8};
    this.source.grapher.screenDpiX = {5};
    this.source.grapher.screenDpiY = {6};
    this.source.backCompOp = '{11}';
    
    this.source.resize();

    // crea los tracks
    var track, ti, layer, shape, evt, seqitem, p, imgparticle;

{7}

    {9}
{10}
", Width, Height, MediaGlobals.GetHtml5CanvasColor(BackColor) , TotalTime.TotalMilliseconds, FrameRate, grapher.DpiX, grapher.DpiY, sbtracks.ToString(),
preserveAspectRatio ? "true" : "false", HasCustomerReferences() ? "this.source.replaceurlparms();" : string.Empty  , sbloadimages.ToString(), BackgroundCompositeOperation));



            // code javascript

            string strAnimatorJs;

            // BaseAnimator.js is read from the embedded resources, and its <custparticles>
            // placeholder receives every particle class gathered above.
            strAnimatorJs = GetScriptResource("VideoTimeline.Resources.Html5Canvas.BaseAnimator.js");

            strAnimatorJs = strAnimatorJs.Replace("<custparticles>", sbCustomJsParticles.ToString());

            if (obfuscateengine)
            {
                Minifier minify = new Minifier();
                CodeSettings jsSettings = new CodeSettings();
                jsSettings.CollapseToLiteral = true;
                jsSettings.CombineDuplicateLiterals = true;
                jsSettings.OutputMode = OutputMode.SingleLine;
                jsSettings.RemoveUnneededCode = true;
                jsSettings.StripDebugStatements = true;
                jsSettings.MinifyCode = true;


                strAnimatorJs = minify.MinifyJavaScript(strAnimatorJs, jsSettings);



            }
            // Second string of the result.
            ret.Add(strAnimatorJs);
            

            StringBuilder sbfunctionJs = new StringBuilder();
            // Builds the named constructor. It calls the base constructor with the canvas, runs
            // the generated setup, and the extend call links it to BaseAnimator.
            // animatorFunctionName is inserted as written, so it must be a valid JS identifier.
            sbfunctionJs.Append("function " + animatorFunctionName + "(canvas) {"+Environment.NewLine +
                "    " + animatorFunctionName + ".baseConstructor.call(this, canvas);"+Environment.NewLine+ 
                 sbvars.ToString()+ Environment.NewLine+
                "}"+Environment.NewLine+Environment.NewLine +
                "KevLinDev.extend("+animatorFunctionName+", BaseAnimator);"+Environment.NewLine+Environment.NewLine);

            string animatorJs = sbfunctionJs.ToString();

            if (obfuscateanimation)
            {
                Minifier minify = new Minifier();
                CodeSettings jsSettings = new CodeSettings();
                jsSettings.CollapseToLiteral = true;
                jsSettings.CombineDuplicateLiterals = true;
                jsSettings.OutputMode = OutputMode.SingleLine;
                jsSettings.RemoveUnneededCode = true;
                jsSettings.StripDebugStatements = true;
                jsSettings.MinifyCode = true;

                animatorJs = minify.MinifyJavaScript(animatorJs, jsSettings);

            }
            // Third and last string.
            ret.Add(animatorJs);


            // The list holds the engine, BaseAnimator and the generated constructor.
            return ret;
        }



    
    }
}
