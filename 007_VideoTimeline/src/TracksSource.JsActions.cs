/*
 * Turns one particle-action description into a JavaScript snippet and loads JavaScript helper
 * files from embedded resources. CreateJsAction reads the action's ActionId, casts the action to
 * its matching info type and writes a statement that assigns a new action object to a caller-named
 * JavaScript variable. Scene coordinates go through grapher, and named area guide shapes are
 * looked up in ds. Zones are written through CreateJsZone into a scratch builder ahead of the
 * constructor that uses them, and a ZonedAction calls CreateJsAction again for its inner action.
 * AddJsCustomParticles shares the caller's jsresadded dictionary across calls, so each resource
 * text is appended only once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;

using VideoTimeline.Timeline;
using VideoTimeline.Timeline.ShapesTimeline;

using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MediaDraw.MediaInfos;
using VideoTimeline.Lang;
using VideoTimeline.Html5Canvas;
using VideoTimeline.MediaDraw.Shapes.AnnotationProperties;
using VideoTimeline.MediaDraw.CustomParticles;
using VideoTimeline.MediaDraw.ViewElements;

namespace VideoTimeline
{
    public partial class TracksSource
    {
        /// <summary>
        /// Clears sb and then fills it with the script for act alone, which ends by assigning to
        /// the JavaScript variable named varactionname. Coordinate values are converted from real
        /// to canvas units before they are written. Only the mouse-path cases assign
        /// custParticlesAnimationPath, and they set it to the action's AnimationPath. Every other
        /// case leaves it as the caller passed it. An ActionId with no case below leaves sb empty.
        /// </summary>
        public void CreateJsAction(MediaDraw.EventsDef.EventCustomParticles ecp, Grapher grapher, DataSource ds, ActionInfo act, StringBuilder sb, string varactionname, ref string custParticlesAnimationPath)
        {
            // The switch depends on this id, and each case casts act to the info type that belongs
            // to that id.
            ActionId actionId = MediaDraw.EventsDef.CustomParticleUtils.GetActionId(act);
            PointF p, pt;
            AccelerateInfo ai;
            AgeInfo agei;
            AntiGravityInfo agi;
            ApproachNeighboursInfo ani;
            BoundingBoxInfo bbi;
            CollideInfo ci;
            ColorChangeInfo cci;
            ColorRotateInfo cri;
            DeathOffScreenInfo doi;
            DeathSpeedInfo dsi;
            DeathZoneInfo dzi;
            ExplosionInfo ei;
            FadeInfo fi;
            FrictionInfo fri;
            GravityWellInfo gri;
            JetInfo ji;
            LinearDragInfo ldi;
            MatchRotateVelocityInfo mrvi;
            MatchVelocityInfo mvi;
            MinimumDistanceInfo mini;
            MouseAntiGravityInfo magi;
            MouseGravityInfo mgi;
            MutualGravityInfo mgi2;
            QuadraticDragInfo qdi;
            RandomDriftInfo rdi;
            RotationalFrictionInfo rfi;
            RotationalLinearDragInfo rldi;
            RotationalQuadraticDragInfo rqdi;
            ScaleInfo si;
            SpeedLimitInfo sli;
            TargetColorInfo tci;
            TargetRotateVelocityInfo trvi;
            TargetScaleInfo tsi;
            TargetVelocityInfo tvi;
            TurnAwayFromAnimationPathInfo tafmi;
            TurnTowardsAnimationPathInfo ttmi;
            TurnTowardsPointInfo ttpi;
            TweenPositionInfo tpi;
            TweenToZoneInfo ttzi;
            ZonedActionInfo zonedact;

            BaseShape areaGuideShape;
            Layer areaGuideShapeParent;
            int areaGuideShapePos;

            RectangleF bfRect;

            // actsb receives zone script from CreateJsZone. The nested action in ZonedAction needs
            // its own builder because the recursive call clears whatever builder it gets. If the
            // nested call were given actsb, the zone text written just before would be wiped.
            StringBuilder actsb = new StringBuilder();
            StringBuilder actactsb = new StringBuilder();

            FlintSharp.Actions.ParticleAction resultAction = null;

            // Because of this clear, the caller's builder holds only this action's script on
            // return. Callers that build several actions must copy the text out between calls, as
            // the ZonedAction case does.
            sb.Length = 0;

            switch (actionId)
            {
                case ActionId.Accelerate:
                    ai = (AccelerateInfo)act;
                    resultAction = new FlintSharp.Actions.Accelerate(ai.AccelerationX, ai.AccelerationY);
                    // Numbers are formatted with the invariant culture, so a value such as 1.5 is
                    // written as "1.5" under any culture and the JavaScript call gets exactly
                    // two arguments.
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new Accelerate({0},{1});
", ai.AccelerationX, ai.AccelerationY, varactionname));
                    break;
                case ActionId.Age:
                    agei = (AgeInfo)act;
                    // The EaseCategory and EaseType enum names are passed through
                    // MediaGlobals.ToLowerCamelCase. They are then written as member accesses on
                    // the JavaScript EaseCategory and EaseType objects rather than as numbers.
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new Age(EaseCategory.{0},EaseType.{1});
", MediaGlobals.ToLowerCamelCase(agei.EaseCategory.ToString()), MediaGlobals.ToLowerCamelCase(agei.EaseType.ToString()), varactionname));
                    break;
                case ActionId.AntiGravity:
                    agi = (AntiGravityInfo)act;
                    // Only the point is mapped to canvas space. Power and Epsilon are written
                    // unchanged.
                    p = grapher.RealToPointF(agi.Point);
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {4}=new AntiGravity({0},{1},{2},{3});
", agi.Power, p.X, p.Y, agi.Epsilon, varactionname));
                    break;
                case ActionId.ApproachNeighbours:
                    ani = (ApproachNeighboursInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new ApproachNeighbours({0},{1});
", ani.MaxDistance, ani.Acceleration, varactionname));
                    break;
                case ActionId.BoundingBox:
                    bbi = (BoundingBoxInfo)act;
                    // A BoundingBox is written only when an area guide is named. Without one, this
                    // case appends nothing and sb stays empty after the clear.
                    if (!string.IsNullOrEmpty(bbi.AreaGuide))
                    {
                        // The parent layer and position returned through the out parameters are
                        // not used here. The shape itself must exist and be a MediaAreaGuideShape,
                        // or an ArgumentException naming the guide is thrown.
                        areaGuideShape = ds.FindShapeByName(bbi.AreaGuide, out areaGuideShapeParent, out areaGuideShapePos);
                        if (areaGuideShape == null || !(areaGuideShape is MediaAreaGuideShape))
                            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", bbi.AreaGuide));
                        // The rectangle is written as two corners, not as a size. A canvas rect at
                        // (10,20) with width 30 and height 40 becomes BoundingBox(10,20,40,60).
                        bfRect = grapher.RealToRectF(areaGuideShape.Bounds);

                        sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {4}=new BoundingBox({0},{1},{2},{3});
", bfRect.Left, bfRect.Top, bfRect.Right, bfRect.Bottom, varactionname));
                    }
                    break;
                case ActionId.Collide:
                    ci = (CollideInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new Collide({0},{1});
", ci.Radius, ci.Bounce, varactionname));
                    break;
                case ActionId.ColorChange:
                    cci = (ColorChangeInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new ColorChange({0},{1});
", cci.StartColor, cci.EndColor, varactionname));
                    break;
                case ActionId.ColorRotate:
                    cri = (ColorRotateInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new ColorRotate({0},{1});
", cri.IntensityStart, cri.IntensityEnd, varactionname));
                    break;
                case ActionId.DeathOffScreen:
                    doi = (DeathOffScreenInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {1}=new DeathOffScreen({0});
", doi.Padding, varactionname));
                    break;
                case ActionId.DeathSpeed:
                    dsi = (DeathSpeedInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new DeathSpeed({0},{1});
", dsi.Limit, dsi.IsMinimum.ToString().ToLower(), varactionname));
                    break;
                case ActionId.DeathZone:
                    dzi = (DeathZoneInfo)act;
                    actsb.Length = 0;
                    // CreateJsZone writes the declaration of a JavaScript variable called zone
                    // into actsb. That text is appended before the DeathZone constructor so the
                    // identifier exists when the constructor runs.
                    CreateJsZone(ds, grapher, actsb, dzi.Zone, true, "zone");
                    sb.AppendLine(actsb.ToString());
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {0}=new DeathZone(zone,{1});
", varactionname, dzi.InvertZone ? "true" : "false"));
                    break;
                case ActionId.Explosion:
                    ei = (ExplosionInfo)act;
                    // The explosion center defaults to the info's X and Y. A named area guide
                    // replaces it with the canvas position of the guide's bounds center.
                    p = grapher.RealToPointF(new PointReal(ei.X, ei.Y));
                    if (!string.IsNullOrEmpty(ei.AreaGuide))
                    {
                        areaGuideShape = ds.FindShapeByName(ei.AreaGuide, out areaGuideShapeParent, out areaGuideShapePos);
                        if (areaGuideShape == null || !(areaGuideShape is MediaAreaGuideShape))
                            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", ei.AreaGuide));
                        p = grapher.RealToPointF(areaGuideShape.Bounds.Center);
                    }
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {6}=new Explosion({0},{1},{2},{3},{4},{5});
", ei.Power, p.X, p.Y, ei.ExpansionRate, ei.Depth, ei.Epsilon, varactionname));
                    break;
                case ActionId.Fade:
                    fi = (FadeInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new Fade({0},{1});
", fi.StartAlpha, fi.EndAlpha, varactionname));
                    break;
                case ActionId.Friction:
                    fri = (FrictionInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {1}=new Friction({0});
", fri.FrictionValue, varactionname));
                    break;
                case ActionId.GravityWell:
                    gri = (GravityWellInfo)act;
                    p = grapher.RealToPointF(gri.Point);
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {4}=new GravityWell({0},{1},{2},{3});
", gri.Power, p.X, p.Y, gri.Epsilon, varactionname));
                    break;
                case ActionId.Jet:
                    ji = (JetInfo)act;
                    actsb.Length = 0;
                    // Uses the same zone pattern as DeathZone. The Jet arguments are x, y, the
                    // zone variable and the invert flag, in that order.
                    CreateJsZone(ds, grapher, actsb, ji.Zone, true, "zone");
                    sb.AppendLine(actsb.ToString());
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {3}=new Jet({0},{1},zone,{2});
", ji.X, ji.Y, ji.InvertZone.ToString().ToLower(), varactionname));
                    break;
                case ActionId.LinearDrag:
                    ldi = (LinearDragInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {1}=new LinearDrag({0});
", ldi.Drag, varactionname));
                    break;
                case ActionId.MatchRotateVelocity:
                    mrvi = (MatchRotateVelocityInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new MatchRotateVelocity({0},{1});
", mrvi.MaxDistance, mrvi.Acceleration, varactionname));
                    break;
                case ActionId.MatchVelocity:
                    mvi = (MatchVelocityInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new MatchVelocity({0},{1});
", mvi.MaxDistance, mvi.Acceleration, varactionname));
                    break;
                case ActionId.MinimumDistance:
                    mini = (MinimumDistanceInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new MinimumDistance({0},{1});
", mini.Minimum, mini.Acceleration, varactionname));
                    break;
                case ActionId.MouseAntiGravity:
                    magi = (MouseAntiGravityInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {1}=new MouseAntiGravity({0});
", magi.Power, varactionname));
                    break;
                case ActionId.MouseGravity:
                    mgi = (MouseGravityInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new MouseGravity({0},{1});
", mgi.Power, mgi.Epsilon, varactionname));
                    break;
                // Move, Rotate and RotateToDirection take no parameters, so act is not cast and no
                // info fields are read.
                case ActionId.Move:
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {0}=new Move();
", varactionname));
                    break;
                case ActionId.MutualGravity:
                    mgi2 = (MutualGravityInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new MutualGravity({0},{1});
", mgi2.Power, mgi2.MaxDistance, varactionname));
                    break;
                case ActionId.QuadraticDrag:
                    qdi = (QuadraticDragInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {1}=new QuadraticDrag({0});
", qdi.Drag, varactionname));
                    break;
                case ActionId.RandomDrift:
                    rdi = (RandomDriftInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new RandomDrift({0},{1});
", rdi.DriftX, rdi.DriftY, varactionname));
                    break;
                case ActionId.Rotate:
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {0}=new Rotate();
", varactionname));
                    break;
                case ActionId.RotateToDirection:
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {0}=new RotateToDirection();
", varactionname));
                    break;
                case ActionId.RotationalFriction:
                    rfi = (RotationalFrictionInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {1}=new RotationalFriction({0});
", rfi.Friction, varactionname));
                    break;
                case ActionId.RotationalLinearDrag:
                    rldi = (RotationalLinearDragInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {1}=new RotationalLinearDrag({0});
", rldi.Drag, varactionname));
                    break;
                case ActionId.RotationalQuadraticDrag:
                    rqdi = (RotationalQuadraticDragInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {1}=new RotationalQuadraticDrag({0});
", rqdi.Drag, varactionname));
                    break;
                case ActionId.Scale:
                    si = (ScaleInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new Scale({0},{1});
", si.StartScale, si.EndScale, varactionname));
                    break;
                case ActionId.SpeedLimit:
                    sli = (SpeedLimitInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new SpeedLimit({0},{1});
", sli.Limit, sli.IsMinimum.ToString().ToLower(), varactionname));
                    break;
                case ActionId.TargetColor:
                    tci = (TargetColorInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new TargetColor({0},{1});
", tci.Color, tci.Rate, varactionname));
                    break;
                case ActionId.TargetRotateVelocity:
                    trvi = (TargetRotateVelocityInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new TargetRotateVelocity({0},{1});
", trvi.TargetVelocity, trvi.Rate, varactionname));
                    break;
                case ActionId.TargetScale:
                    tsi = (TargetScaleInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {2}=new TargetScale({0},{1});
", tsi.Scale, tsi.Rate, varactionname));
                    break;
                case ActionId.TargetVelocity:
                    tvi = (TargetVelocityInfo)act;
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {3}=new TargetVelocity({0},{1},{2});
", tvi.VelocityX, tvi.VelocityY, tvi.Rate, varactionname));
                    break;
                case ActionId.TurnAwayFromMouse:
                    // The path-following script is written only when ecp holds no
                    // TurnAwayFromMouseAction. Otherwise nothing is appended and
                    // custParticlesAnimationPath keeps its incoming value. When the script is
                    // written, the path name goes back to the caller through the ref parameter.
                    if (ecp.TurnAwayFromMouseAction == null)
                    {
                        tafmi = (TurnAwayFromAnimationPathInfo)act;
                        custParticlesAnimationPath = tafmi.AnimationPath;
                        // The emitted script finds the shape named this.animationPath and shows an
                        // alert and returns if it is missing. Otherwise it empties this.mousePath,
                        // copies in every point of the shape and sums Globals.dist2d over each
                        // consecutive pair into this.mousePathLen. With n points there are n-1
                        // pairs, so a one-point path leaves the length at 0. Tokens are filled in
                        // with Replace, so the script's braces need no escaping the way
                        // string.Format would require.
                        sb.AppendLine(
                            @"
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
        <actionname> = new TurnAwayFromMouse(<power>);
"
                            .Replace("<power>", tafmi.Power.ToString())
                            .Replace("<actionname>", varactionname));
                    }
                    break;
                case ActionId.TurnTowardsMouse:
                    // Mirrors the TurnAwayFromMouse case, guarded by ecp.TurnTowardsMouseAction,
                    // and constructs TurnTowardsMouse with the info's Power.
                    if (ecp.TurnTowardsMouseAction == null)
                    {
                        ttmi = (TurnTowardsAnimationPathInfo)act;
                        custParticlesAnimationPath = ttmi.AnimationPath;
                        sb.AppendLine(
                            @"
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
        <actionname> = new TurnTowardsMouse(<power>);
"
                            .Replace("<power>", ttmi.Power.ToString())
                            .Replace("<actionname>", varactionname));
                    }
                    break;
                case ActionId.TurnTowardsPoint:
                    ttpi = (TurnTowardsPointInfo)act;
                    // The argument order here is x, y, then power. In GravityWell and AntiGravity,
                    // power comes first.
                    p = grapher.RealToPointF(ttpi.Point);
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {3}=new TurnTowardsPoint({0},{1},{2});
", p.X, p.Y, ttpi.Power, varactionname));
                    break;
                case ActionId.TweenPosition:
                    tpi = (TweenPositionInfo)act;
                    // Start and end default to the info's own points. Each can be replaced on its
                    // own by an area guide's center. With only EndAreaGuide set, the start still
                    // comes from tpi.Start.
                    p = grapher.RealToPointF(tpi.Start);
                    pt = grapher.RealToPointF(tpi.End);

                    if (!string.IsNullOrEmpty(tpi.StartAreaGuide))
                    {
                        areaGuideShape = ds.FindShapeByName(tpi.StartAreaGuide, out areaGuideShapeParent, out areaGuideShapePos);
                        if (areaGuideShape == null || !(areaGuideShape is MediaAreaGuideShape))
                            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", tpi.StartAreaGuide));
                        p = grapher.RealToPointF(areaGuideShape.Bounds.Center);
                    }

                    if (!string.IsNullOrEmpty(tpi.EndAreaGuide))
                    {
                        areaGuideShape = ds.FindShapeByName(tpi.EndAreaGuide, out areaGuideShapeParent, out areaGuideShapePos);
                        if (areaGuideShape == null || !(areaGuideShape is MediaAreaGuideShape))
                            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", tpi.EndAreaGuide));
                        pt = grapher.RealToPointF(areaGuideShape.Bounds.Center);
                    }

                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {4}=new TweenPosition({0},{1},{2},{3});
", p.X, p.Y, pt.X, pt.Y, varactionname));
                    break;
                case ActionId.TweenToZone:
                    ttzi = (TweenToZoneInfo)act;
                    actsb.Length = 0;
                    // The zone script is written first, so the TweenToZone constructor can refer
                    // to the zone variable by name.
                    CreateJsZone(ds, grapher, actsb, ttzi.Zone, true, "zone");
                    sb.AppendLine(actsb.ToString());
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {0}=new TweenToZone(zone);
", varactionname));
                    break;
                case ActionId.ZonedAction:
                    zonedact = (ZonedActionInfo)act;

                    actsb.Length = 0;
                    // The zone here is named zone1. This keeps it apart from the zone variable
                    // that a nested DeathZone, Jet or TweenToZone action declares for itself.
                    CreateJsZone(ds, grapher, actsb, zonedact.Zone, true, "zone1");

                    actactsb.Length = 0;
                    // The recursive call writes the inner action into actactsb under the variable
                    // name actionz. Passing custParticlesAnimationPath through by ref lets a
                    // nested mouse-path action still report its path.
                    CreateJsAction(ecp, grapher, ds, zonedact.Action, actactsb, "actionz", ref custParticlesAnimationPath);

                    // The output order is the zone1 declaration, then the inner action script
                    // (which may declare its own zone), then the ZonedAction that refers to both.
                    sb.AppendLine(actsb.ToString());
                    sb.AppendLine(actactsb.ToString());
                    sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"
        {0}=new ZonedAction(actionz,zone1);
", varactionname));

                    break;
            }
        }

        /// <summary>
        /// Appends the JavaScript text of the embedded resource named by key to sbcustomparticles,
        /// with line comments removed. jsresadded records which keys are already written, so
        /// repeated calls with the same key add nothing.
        /// </summary>
        private void AddJsCustomParticles(string key, Dictionary<string, bool> jsresadded, StringBuilder sbcustomparticles)
        {
            string line;
            int p;
            string resname;
            StringBuilder sb;
            string targetResource = @"VideoTimeline.Resources.Html5Canvas.Events.";
            sb = new StringBuilder();

            // The key is recorded only after its text has been appended. If reading throws, the
            // key stays unrecorded and a later call tries again.
            if (!jsresadded.ContainsKey(key))
            {
                resname = targetResource + key;
                Assembly asm;
                asm = typeof(TracksSource).Assembly;
                // The resource name is the prefix plus key, so key "X.js" is read from
                // "VideoTimeline.Resources.Html5Canvas.Events.X.js". GetManifestResourceStream
                // returns null when no such resource exists, and the StreamReader constructor then
                // throws ArgumentNullException.
                Stream s = asm.GetManifestResourceStream(resname);
                StreamReader sr = new StreamReader(s);
                while ((line = sr.ReadLine()) != null)
                {
                    // A line that starts with // at index 0 is dropped. A line with // further in
                    // keeps only the trimmed text before it. For example, "x = 1; // note" becomes
                    // "x = 1;", and "   // note" trims to empty and is dropped. Lines without //
                    // are kept untrimmed.
                    if ((p = line.IndexOf("//")) >= 0)
                    {
                        if (p > 0)
                        {
                            // strip comments
                            line = line.Substring(0, p).Trim();
                            if (string.IsNullOrEmpty(line)) continue;
                        }
                        else
                            continue;
                    }
                    sb.AppendLine(line);
                }
                // AppendLine with Environment.NewLine adds two line breaks. This leaves a blank
                // gap between this resource's text and whatever is appended next.
                sb.AppendLine(Environment.NewLine);
                s.Close();
                sr.Close();
                // The whole resource text is appended at once, after the stream has been fully
                // read. An exception during reading therefore adds no partial text to
                // sbcustomparticles.
                sbcustomparticles.AppendLine(sb.ToString());
                jsresadded.Add(key, true);
            }
        }

    }
}
