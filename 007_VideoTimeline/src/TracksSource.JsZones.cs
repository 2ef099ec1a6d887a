/*
 * Turns a zone description into a script statement that builds the matching zone object and
 * assigns it to a named script variable, appending the text to a caller-owned StringBuilder. For
 * several zone kinds a named guide shape found in the data source replaces the stored position or
 * rectangle. A missing guide, or one of the wrong shape type, throws ArgumentException.
 * Coordinates are either converted through the grapher or written as raw values, depending on
 * transformCoords. A multi-zone recurses into the same method once per sub-zone and then emits an
 * addZone call for it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MediaDraw.EventsDef;
using VideoTimeline.MediaDraw.CustomParticles;
using VideoTimeline.FlintSharp.EmittersPresentation;
using VideoTimeline.FlintSharp.Instances;
using VideoTimeline.FlintSharp.ProgramClasses;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.MediaDraw;
using VideoTimeline.FlintSharp.Initializers;
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Core;
namespace VideoTimeline
{
    public partial class TracksSource
    {
        /// <summary>
        /// Writes the statement for one zone to sb, assigning it to zonevarname. Every number is
        /// formatted with the invariant culture, so decimals always use a dot whatever the machine
        /// locale. When transformCoords is false, values are written in the stored units without
        /// any grapher conversion.
        /// </summary>
        private void CreateJsZone(DataSource ds, Grapher grapher, StringBuilder sb, ZoneInfo zoneinfo, bool transformCoords, string zonevarname)
        {
            // Each case casts zoneinfo to its concrete type, so the id returned here must match
            // the object's real class; otherwise the cast throws InvalidCastException.
            switch (CustomParticleUtils.GetZoneId(zoneinfo))
            {
                case ZoneId.Disc:
                    DiscZoneInfo dzinfo = (DiscZoneInfo)zoneinfo;
                    PointReal center = dzinfo.Center;
                    // A non-empty AreaGuide overrides the stored Center. Unlike the other guided
                    // cases, this one does not check the guide's point count before using its
                    // bounds.
                    if (!string.IsNullOrEmpty(dzinfo.AreaGuide))
                    {
                        int layerIndex;
                        Layer layer;
                        BaseShape shapeAG = ds.FindShapeByName(dzinfo.AreaGuide, out layer, out layerIndex);
                        if (shapeAG == null || !(shapeAG is MediaAreaGuideShape)) 
                            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", dzinfo.AreaGuide));
                        // The disc is centred on the middle of the guide's bounding box, not on
                        // any of its points.
                        center = shapeAG.Bounds.Center;
                    }

                    PointF cntr;
                    if (transformCoords)
                    {
                        // Only the centre goes through the grapher; the radii below are written
                        // unchanged in either mode.
                        cntr = grapher.RealToPointF(center);
                    }
                    else
                    {
                        cntr = new PointF((float)center.X, (float)center.Y);
                    }
                    // The verbatim template begins and ends with a line break, so each statement
                    // lands on its own line. Placeholders are centre x and y, then the outer
                    // radius, the inner radius and the variable name.
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
        {4}=new DiscZone(new Point({0},{1}),{2},{3});
",
                        cntr.X,cntr.Y, dzinfo.OuterRadius, dzinfo.InnerRadius, zonevarname));
                    break;
                case ZoneId.DiscSector:
                    DiscSectorZoneInfo sdzinfo = (DiscSectorZoneInfo)zoneinfo;
                    PointReal scenter = sdzinfo.Center;
                    if (!string.IsNullOrEmpty(sdzinfo.AreaGuide))
                    {
                        int layerIndex;
                        Layer layer;
                        BaseShape shapeAG = ds.FindShapeByName(sdzinfo.AreaGuide, out layer, out layerIndex);
                        if (shapeAG == null || !(shapeAG is MediaAreaGuideShape))
                            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", sdzinfo.AreaGuide));
                        scenter = shapeAG.Bounds.Center;
                    }

                    PointF scntr;
                    if (transformCoords)
                    {
                        scntr = grapher.RealToPointF(scenter);
                    }
                    else
                    {
                        scntr = new PointF((float)scenter.X, (float)scenter.Y);
                    }
                    // Angles are stored in degrees and emitted in radians. For example, a MinAngle
                    // of 90 becomes 90 * π / 180 ≈ 1.5708.
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
        {6}=new DiscSectorZone(new Point({0},{1}),{2},{3},{4},{5});
",
                        scntr.X, scntr.Y, sdzinfo.OuterRadius, sdzinfo.InnerRadius, 
                        (float)(sdzinfo.MinAngle * (Math.PI / 180)),
                        (float)(sdzinfo.MaxAngle * (Math.PI / 180)),
                        zonevarname));
                    break;
                case ZoneId.Line:
                    LineZoneInfo lzinfo = (LineZoneInfo)zoneinfo;
                    Grapher gr = grapher;
                    // Pixel positions are computed up front from the stored points. They are kept
                    // as the result when transformCoords is true.
                    PointF p1 = gr.RealToPointF(lzinfo.Point1);
                    PointF p2 = gr.RealToPointF(lzinfo.Point2);
                    PointReal lp1 = lzinfo.Point1, lp2 = lzinfo.Point2;
                    if (!string.IsNullOrEmpty(lzinfo.PolylineGuide))
                    {
                        int layerIndex;
                        Layer layer;
                        BaseShape polyAG = ds.FindShapeByName(lzinfo.PolylineGuide, out layer, out layerIndex);
                        if (polyAG == null || !(polyAG is MediaPolylineGuideShape))
                            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only polyline guide shape) {0}", lzinfo.PolylineGuide));
                        // Only the first two vertices of the polyline guide are used. A guide with
                        // fewer than two points silently leaves the stored endpoints in place.
                        if (polyAG.Points.Count > 1)
                        {
                            lp1 = polyAG.Points[0];
                            lp2 = polyAG.Points[1];
                            p1 = gr.RealToPointF(lp1);
                            p2 = gr.RealToPointF(lp2);
                        }
                    }
                    // This branch is empty because p1 and p2 already hold grapher-converted values
                    // from either the stored points or the guide.
                    if(transformCoords)
                    {
                    }
                    else
                    {
                        // Map mode rebuilds both endpoints from lp1 and lp2, so guide vertices are
                        // still honoured, just without conversion.
                        p1 = new PointF((float)lp1.X,(float)lp1.Y);
                        p2=new PointF((float)lp2.X,(float)lp2.Y);
                    }
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
        {4}=new LineZone(new Point({0},{1}),new Point({2},{3}));
",
                        p1.X, p1.Y, p2.X, p2.Y,zonevarname));
                    break;
                case ZoneId.LinearRectangle:
                    LinearRectangleZoneInfo lrzinfo = (LinearRectangleZoneInfo)zoneinfo;
                    // The converted rectangle is prepared first and replaced only if a usable
                    // guide is found.
                    RectangleF lrectf = grapher.RealToRectF(lrzinfo.Rectangle);
                    var lrrect = lrzinfo.Rectangle;
                    if (!string.IsNullOrEmpty(lrzinfo.AreaGuide))
                    {
                        int layerIndex;
                        Layer layer;
                        BaseShape gShape = ds.FindShapeByName(lrzinfo.AreaGuide, out layer, out layerIndex);
                        if (gShape == null || !(gShape is MediaAreaGuideShape))
                            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", lrzinfo.AreaGuide));
                        // The guide's bounds replace the stored rectangle only when the guide has
                        // more than one point; otherwise the stored rectangle stays.
                        if (gShape.Points.Count > 1)
                        {
                            lrrect = gShape.Bounds;
                            lrectf = grapher.RealToRectF(lrrect);
                        }
                    }

                    float x1,y1, x2, y2;

                    // In pixel mode the corners come from the converted rectangle's Left, Top,
                    // Right and Bottom.
                    if (transformCoords)
                    {
                        x1 = lrectf.Left;
                        y1 = lrectf.Top;
                        x2 = lrectf.Right;
                        y2 = lrectf.Bottom;
                    }
                    else
                    {
                        // In map mode the corners come straight from the rectangle (the guide's
                        // bounds when one is used) as Xmin, Ymin, Xmax, Ymax, without the pixel
                        // conversion.
                        x1=(float)lrrect.Xmin;
                        y1=(float)lrrect.Ymin;
                        x2=(float)lrrect.Xmax;
                        y2=(float)lrrect.Ymax;
                    }
                    // Start position and direction enum names are passed through
                    // MediaGlobals.ToLowerCamelCase and written after the script's ZonePosition
                    // and ZoneDirection prefixes. The horizontal and vertical steps are written as
                    // stored, even in pixel mode.
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
        {8}=new LinearRectangleZone({0},{1},{2},{3},ZonePosition.{4},ZoneDirection.{5},{6},{7});
",
                        x1,y1,x2,y2, MediaGlobals.ToLowerCamelCase(lrzinfo.StartPosition.ToString()),
                        MediaGlobals.ToLowerCamelCase(lrzinfo.Direction.ToString()), 
                        lrzinfo.HorizontalStep , lrzinfo.VerticalStep,zonevarname));
                    break;
                case ZoneId.MultiZone:
                    MultiZoneInfo muzinfo = (MultiZoneInfo)zoneinfo;
                    MultiZone muz = new MultiZone();
                    int subzonecount=0;
                    StringBuilder sbzone = new StringBuilder();
                    // The container is declared before any sub-zone is written, so the addZone
                    // calls that follow have a target.
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
        {0}=new MultiZone();
",
                       zonevarname ));
                    foreach (var subzone in muzinfo.Zones)
                    {
                        subzonecount++;
                        // The scratch builder is cleared on each pass so each sub-zone's text is
                        // appended to sb exactly once.
                        sbzone.Length = 0; 
                        // Every sub-zone of this container is written to the same script variable
                        // and added right away. The next sub-zone overwrites it, so the assignment and
                        // its addZone call must stay adjacent and in this order.
                        string subvarname = zonevarname.StartsWith("subzone") ? zonevarname + "_" : "subzone";
                        // Nested containers get a longer name to avoid overwriting their parent.
                        // For a top-level variable named "zone", sub-zones use "subzone". A
                        // container among them gives its own children "subzone_", whose containers
                        // then use "subzone__".
                        CreateJsZone(ds,grapher, sbzone, subzone,transformCoords,subvarname);
                        sb.AppendLine(sbzone.ToString());
                        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
        {0}.addZone({1});
",
                       zonevarname, subvarname ));
                    }
                    break;
                case ZoneId.Point:
                    PointZoneInfo pzinfo = (PointZoneInfo)zoneinfo;
                    // The stored point is converted first and replaced only when a guide with more
                    // than one point supplies its bounds centre.
                    PointF pcenter = grapher.RealToPointF(pzinfo.Point);
                    PointReal ppoint = pzinfo.Point;
                    if (!string.IsNullOrEmpty(pzinfo.AreaGuide))
                    {
                        int layerIndex;
                        Layer layer;
                        BaseShape gShape = ds.FindShapeByName(pzinfo.AreaGuide, out layer, out layerIndex);
                        if (gShape == null || !(gShape is MediaAreaGuideShape))
                            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", pzinfo.AreaGuide));
                        if (gShape.Points.Count > 1)
                        {
                            ppoint = gShape.Bounds.Center;
                            pcenter = grapher.RealToPointF(ppoint);
                        }
                    }

                    // This branch is empty because pcenter already holds the converted point.
                    if (transformCoords)
                    {
                    }
                    else
                    {
                        pcenter = new PointF((float)ppoint.X, (float)ppoint.Y);
                    }

                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
        {2}=new PointZone(new Point({0},{1}));
",
                       pcenter.X,pcenter.Y,zonevarname));
                    break;
                case ZoneId.Rectangle:
                    RectangleZoneInfo rzinfo = (RectangleZoneInfo) zoneinfo;
                    // As with the linear rectangle, the converted rectangle is replaced only when
                    // the guide has more than one point.
                    RectangleF rectf = grapher.RealToRectF(rzinfo.Rectangle);
                    var rrect = rzinfo.Rectangle;
                    if (!string.IsNullOrEmpty(rzinfo.AreaGuide))
                    {
                        int layerIndex;
                        Layer layer;
                        BaseShape gShape = ds.FindShapeByName(rzinfo.AreaGuide, out layer, out layerIndex);
                        if (gShape == null || !(gShape is MediaAreaGuideShape))
                            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Shape not found or incorrect type (use only area guide shape) {0}", rzinfo.AreaGuide));
                        if (gShape.Points.Count > 1)
                        {
                            rrect = gShape.Bounds;
                            rectf = grapher.RealToRectF(rrect);
                        }
                    }
                    float rx1, ry1, rx2, ry2;
                    // The converted edges are written as two corners in left, top, right, bottom
                    // order.
                    if (transformCoords)
                    {
                        rx1 = rectf.Left;
                        ry1 = rectf.Top;
                        rx2 = rectf.Right;
                        ry2 = rectf.Bottom;
                    }
                    else
                    {
                        rx1=(float)rrect.Xmin;
                        ry1=(float)rrect.Ymin;
                        rx2=(float)rrect.Xmax;
                        ry2=(float)rrect.Ymax;
                    }
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, @"
        {4}=new RectangleZone({0},{1},{2},{3});
",
                        rx1,ry1,rx2,ry2,zonevarname));
                    break;
                // Zone kinds not listed here append nothing, so zonevarname receives no assignment
                // from this call.
                default:
                    break;
            }
        }
    }
}
