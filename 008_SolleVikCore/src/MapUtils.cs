/*
 * Static helpers that work on a GraphicMaster's GIS layers and its current selection. They select
 * shapes by whole layer, expression, polygon, rectangle or buffer, and find shapes near a point.
 * They also edit the selected shapes by copying, exploding, joining, grouping, ungrouping,
 * converting and reversing them, and they remove duplicate shapes. Most editing methods walk
 * gm.Selection as layer/oid-list pairs, open a ShapeItems reader per layer inside using, load each
 * Shape, and write results back through Layer.AddShape, UpdateShape or DeleteShape.
 * ExplodeSelection, JoinSelection and SelectionToPolygon unselect the shapes they skipped before
 * deleting the selection, so only the shapes they replaced are removed. Every FindShape overload
 * ends in one private method that forwards to Misc.FindShape.
 */
namespace SolleVik.Core
{
    using System;
    using System.Collections.Generic;

    using SolleVik;
    using SolleVik.StringManager;

    /// <summary>
    /// Static class with a lot of static methods related to TGeoGIS and TMap
    /// </summary>
    public static class MapUtils
    {
        /// <summary>
        /// Compares the polygon and polyline shapes of a layer with another polygon/polyline and, if the both 
        /// are the same, the current is eliminated. The comparisition is made only with shapes in the same layer
        /// or also with shapes in other layers.
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="layerName">Layer whose shapes are checked. If empty, nothing is done</param>
        /// <param name="shapeType">Only shapes of this type are compared</param>
        /// <param name="searchAllLayers">Determine if the comparition is made in the same layer or all polygon/polyline shapes in the GIS</param>
        public static void DeleteRepeated(GraphicMaster gm, string layerName, Type shapeType, bool searchAllLayers)
        {
            // Returns before any work when there is no GIS, the GIS has no layers, or no layer
            // name is given. A name that matches no layer returns at the null check a few lines
            // below.
            if (gm.Gis == null || gm.Gis.Layers.Count == 0 || String.IsNullOrEmpty(layerName))
                return;

            // A null shapeType leaves shapeTypeID at -1, and the match test further down then
            // requires the scanned shape's TypeID to equal -1.
            int shapeTypeID = (shapeType != null) ? Globals.GetTypeID(shapeType) : -1;

            int startLayer;
            int endLayer;

            IntegerList oids;

            Layer layer = gm.Gis.Layers[layerName];

            if (layer == null)
                return;

            // startLayer..endLayer is an inclusive range of layer indexes: every layer of the GIS,
            // or only the scanned layer itself through its Index.
            if (searchAllLayers)
            {
                startLayer = 0;
                endLayer = gm.Gis.Layers.Count - 1;
            }
            else
            {
                startLayer = layer.Index;
                endLayer = startLayer;
            }

            // layers and layersShapes are parallel lists. The oid list at position k holds the
            // shapes queued for deletion in layers[k], and it is created the first time that layer
            // is tested.
            List<Layer> layers = new List<Layer>();
            List<IntegerList> layersShapes = new List<IntegerList>();

            Layer testLayer;

            // Progress runs from 1 to the record count. With no records no progress is started,
            // and the finally block ends it only under the same condition, so start and end stay
            // paired.
            var recordCount = layer.RecordCount;
            if (recordCount > 0)
            {
                gm.Gis.StartProgress(Strings.Progress_SelectingLayer + layer.Name, 1, recordCount);
            }

            try
            {
                int n = 0;
                using (ShapeItems shapes = layer.GetShapeItems())
                {
                    foreach (ShapeItem shapeItem in shapes)
                    {
                        // n is advanced before the deleted check, so deleted records still move
                        // the progress position.
                        n++;
                        gm.Gis.UpdateProgress(n);
                        if (shapeItem.IsDeleted)
                        {
                            continue;
                        }

                        // The scanned shape's Bounds are passed to each test layer's reader, so
                        // only the shapes returned for that area are loaded and compared.
                        Shape test = shapeItem.LoadShape();

                        int oid = shapeItem.Oid;
                        
                        for (int i = startLayer; i <= endLayer; i++)
                        {
                            // The layer is fetched by index for every scanned shape; IndexOf on
                            // the small layers list decides whether an oid list for it already
                            // exists.
                            testLayer = gm.Gis.Layers[i];

                            int id;
                            id = layers.IndexOf(testLayer);

                            if (id < 0)
                            {
                                layers.Add(testLayer);
                                oids = new IntegerList();
                                layersShapes.Add(oids);
                            }
                            else
                                oids = layersShapes[id];

                            using (ShapeItems testItems = testLayer.GetShapeItems(test.Bounds))
                            {
                                foreach (ShapeItem item in testItems)
                                {
                                    if (item.IsDeleted)
                                    {
                                        continue;
                                    }

                                    // An equal oid is skipped in every test layer, not only the
                                    // scanned one, so a copy in another layer that happens to
                                    // share the oid is never queued.
                                    if (item.Oid == oid) // same shape
                                        continue;

                                    Shape candidate = item.LoadShape();
                                    // Shapes in other layers are queued whenever they match, with
                                    // no oid ordering. An oid can be queued more than once: with
                                    // copies 5, 7 and 9 in one layer, scanning 5 queues 7 and 9,
                                    // and scanning 7 queues 9 again.
                                    if ((test.TypeID == shapeTypeID) && (test.TypeID == candidate.TypeID) && (test.Points.Equals(candidate.Points)) && (testLayer != layer || item.Oid > oid))
                                    {
                                        // Oids are only collected during the scan and deleted
                                        // afterwards, so the shape items being enumerated are not
                                        // changed mid-iteration. Within the test layer only the
                                        // higher oid of a pair is queued, so one copy survives.
                                        oids.Add(item.Oid);
                                    }
                                }
                            }
                        }
                    }
                }

                // Deletion runs only after every reader has been disposed, one layer at a time in
                // the order the layers were first tested.
                int k;
                for (int i = 0; i < layers.Count; i++)
                {
                    testLayer = layers[i];
                    oids = layersShapes[i];
                    for (k = 0; k < oids.Count; k++)
                        testLayer.DeleteShape(oids[k]);
                }
            }
            finally
            {
                if (recordCount > 0)
                    gm.Gis.EndProgress();
            }
        }

        /// <summary>
        /// Adds every non-deleted shape of an opened, selectable layer to the selection, reports
        /// progress and lets the GraphicMaster cancel. canceled is reset to false first and set to
        /// true only when OnSelectTimer reports a global cancel. A cancel stops the scan, and the
        /// shapes added so far stay selected.
        /// </summary>
        public static void SelectLayer(GraphicMaster gm, Layer layer, ref bool canceled)
        {
            canceled = false;

            if (gm.Gis == null)
                return;

            if (layer == null || !layer.IsOpened || !layer.Selectable)
                return;

            int timerStart;
            int idx;

            // Only the call that opened the selection update closes it, so this method can run
            // inside a caller's BeginUpdate/EndUpdate without ending that batch early.
            bool oldInUpdate = gm.Selection.InUpdate;

            if (!oldInUpdate)
                gm.Selection.BeginUpdate();

            int recordCount = layer.RecordCount;

            try
            {
                if (recordCount > 0)
                    gm.Gis.StartProgress(Strings.Progress_SelectingLayer + layer.Name, 1, recordCount);

                timerStart = Environment.TickCount;
                idx = 0;
                using (ShapeItems shapes = layer.GetShapeItems())
                {
                    foreach (ShapeItem shapeItem in shapes)
                    {
                        // The cancel callback is asked at most about every 500 ms of TickCount.
                        // timerStart is reset after each OnSelectTimer call, so a two-second scan
                        // asks roughly four times.
                        if (gm.OnIsSelectTimer())
                        {
                            if (Environment.TickCount >= (timerStart + 500))
                            {
                                bool globalCanceled;
                                gm.OnSelectTimer(out globalCanceled);
                                if (globalCanceled)
                                {
                                    canceled = true;
                                    break;
                                }
                                timerStart = Environment.TickCount;
                            }
                        }

                        // idx is advanced before the deleted check, so deleted records still move
                        // the progress bar.
                        idx++;
                        gm.Gis.UpdateProgress(idx);
                        if (shapeItem.IsDeleted)
                        {
                            continue;
                        }

                        gm.Selection.Add(layer, shapeItem.Oid);
                    }
                }

                if (recordCount > 0)
                    gm.Gis.EndProgress();
            }
            finally
            {
                if (!oldInUpdate)
                    gm.Selection.EndUpdate();
            }
        }

        /// <summary>
        /// Copy the current selected shapes and drop them, moving then, near a point
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="dropRepeat"></param>
        /// <param name="rpoint"></param>
        public static void DropSelectionAt(GraphicMaster gm, int dropRepeat, PointReal rpoint)
        {
            // Nothing is dropped for an empty selection or a repeat count below 1.
            if ((gm.Selection.Count == 0) || (dropRepeat < 1))
                return;

            int oid;
            Shape shape;
            double xb;
            double yb;
            MatrixReal T;

            // xc and yc sum the centroids of every shape listed for opened, editable layers, and
            // nShapes counts them. Their average is the reference point that is moved onto rpoint.
            double xc = 0.0;
            double yc = 0.0;

            int nShapes = 0;

            foreach (var pair in gm.Selection)
            {
                if (!pair.Key.IsOpened || !pair.Key.Editable)
                    continue;

                using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                {
                    foreach (ShapeItem shapeItem in items)
                    {
                        shape = shapeItem.LoadShape();
                        PointReal center;
                        shape.Centroid(out center);
                        xc += center.X;
                        yc += center.Y;
                        nShapes++;
                    }
                }
            }

            // The offset maps the average centroid onto rpoint. For example, centroids (0,0) and
            // (10,0) with rpoint (20,5) give an average of (5,0) and an offset of (15,5).
            xb = rpoint.X - (xc / nShapes);
            yb = rpoint.Y - (yc / nShapes);

            // T is built from the same xb and yb on each pass, so every repetition adds copies
            // translated by that one offset.
            for (int j = 1; j <= dropRepeat; j++)
            {
                T = MatrixReal.Translate2D(xb, yb);

                // The second pass repeats the layer filter of the first and also skips deleted and
                // unloadable items.
                foreach (var pair in gm.Selection)
                {
                    if (!pair.Key.IsOpened || !pair.Key.Editable)
                        continue;

                    using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                    {
                        foreach (ShapeItem shapeItem in items)
                        {
                            if (shapeItem.IsDeleted)
                            {
                                continue;
                            }

                            shape = shapeItem.LoadShape();
                            if (shape == null)
                                continue;

                            // The loaded shape is translated and added as a new record. Custom
                            // field values are copied from the source oid only when AddShape
                            // returns a positive oid.
                            shape.TransformMatrix = T;
                            shape.ApplyTransform();
                            oid = pair.Key.AddShape(shape);

                            if (oid > 0)
                                pair.Key.CopyCustomFields(shapeItem.Oid, oid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scratch record for one polygon edge in the clipper: its endpoints A and B and the edge
        /// normal (nx, ny).
        /// </summary>
        private struct edge
        {
            public double xA;
            public double yA;
            public double xB;
            public double yB;
            public double nx;
            public double ny;
        }

        /// <summary>
        /// Explode lines: a polyline with more than on part is exploded into two or more with just one part
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="preserveOriginals"></param>
        public static void ExplodeSelection(GraphicMaster gm, bool preserveOriginals)
        {
            // Each multipart shape in the selection gets one single-part shape per part, added to
            // its own layer with attributes and custom fields copied from the source. Single-part
            // shapes are unselected, so with preserveOriginals false the final DeleteSelection
            // removes only the exploded originals.
            int k, oid;
            Shape shape, newShape;
            List<Vector> pointsParts;

            // shapesToCreate keeps one scratch shape per type ID and reuses it for every part.
            // CopyFrom takes the source's properties, then the points are cleared and replaced by
            // the part's vector before AddShape.
            var shapesToCreate = new Dictionary<int, Shape>();

            List<int> oidsToUnselect = new List<int>();

            foreach (var pair in gm.Selection)
            {
                oidsToUnselect.Clear();
                using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                {
                    foreach (ShapeItem shapeItem in items)
                    {
                        shape = shapeItem.LoadShape();
                        // A shape that lists one part or none is not exploded; its oid is queued
                        // for unselecting.
                        if ((shape.Points.Parts.Count > 1))
                        {
                            pointsParts = Globals.GetListOfVectors(shape);
                            for (int j = 0; j < pointsParts.Count; j++)
                            {
                                if (!shapesToCreate.TryGetValue(shape.TypeID, out newShape))
                                {
                                    newShape = Globals.CreateShape(shape.TypeID, 4);
                                    shapesToCreate.Add(shape.TypeID, newShape);
                                }
                                newShape.CopyFrom(shape);
                                newShape.Points.Clear();
                                newShape.Points.CopyFrom(pointsParts[j]);

                                oid = pair.Key.AddShape(newShape);
                                if (oid > 0)
                                    pair.Key.CopyCustomFields(shapeItem.Oid, oid);
                            }
                        }
                        else
                            oidsToUnselect.Add(shapeItem.Oid);
                        shape = null;
                    }
                }
                // Unselecting is done once per layer, after that layer's items have been read.
                for (k = 0; k < oidsToUnselect.Count; k++)
                    gm.Selection.Unselect(pair.Key, oidsToUnselect[k]);
            }

            if (!preserveOriginals)
                gm.DeleteSelection();
        }

        /// <summary>
        /// Join all simple polylines and polygons in the current selection in a multipart shape. If a
        /// polyline is a closed shape (the end node is the some of the start) it is consider a polygon.
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="deleteOriginals">If true the original Shapes are removed after the selection</param>
        public static void JoinSelection(GraphicMaster gm, bool deleteOriginals)
        {
            // An empty selection does nothing.
            if (gm.Selection.Count == 0)
                return;

            // Selected shapes are split by IsClosed. Each part of a closed shape is appended to
            // polygonPoints and each part of an open one to polyLinePoints, and the source layer
            // and oid are recorded per shape. onPoly/onLine and polygonLayer/polylineLayer
            // remember the first shape of each kind, whose custom fields are copied onto the
            // joined result.
            Shape shape, newShape;
            int i, j, onPoly, onLine, nPart, nPoint;
            List<Layer> layersPoly, layersPolyLine;
            List<Vector> polyLinePoints, polygonPoints;
            polyLinePoints = new List<Vector>();
            polygonPoints = new List<Vector>();

            layersPoly = new List<Layer>();
            layersPolyLine = new List<Layer>();

            Layer polygonLayer, polylineLayer;
            polylineLayer = null;
            polygonLayer = null;

            onPoly = 0;
            onLine = 0;

            List<LayerOidPair> polyLineItems = new List<LayerOidPair>();
            List<LayerOidPair> polygonItems = new List<LayerOidPair>();

            List<int> oidsToUnselect = new List<int>();

            foreach (var pair in gm.Selection)
            {
                oidsToUnselect.Clear();

                using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                {
                    foreach (ShapeItem shapeItem in items)
                    {
                        shape = shapeItem.LoadShape();
                        // A shape that fails to load is queued for unselecting, so a later
                        // DeleteSelection leaves it in place.
                        if (shape != null)
                        {
                            if (shape.IsClosed())
                            {
                                // it is a polygon
                                List<Vector> pointsParts = Globals.GetListOfVectors(shape);
                                for (var ivec = 0; ivec < pointsParts.Count; ivec++)
                                    polygonPoints.Add(pointsParts[ivec]);

                                layersPoly.Add(pair.Key);
                                polygonItems.Add(new LayerOidPair(pair.Key, shapeItem.Oid));

                                // save selected layer and oid for future use
                                if (polygonLayer == null)
                                {
                                    polygonLayer = pair.Key;
                                    onPoly = shapeItem.Oid;
                                }
                            }
                            else
                            {
                                // it is a polyline, save.
                                List<Vector> pointsParts = Globals.GetListOfVectors(shape);
                                for (var ivec = 0; ivec < pointsParts.Count; ivec++)
                                    polyLinePoints.Add(pointsParts[ivec]);

                                layersPolyLine.Add(pair.Key);
                                polyLineItems.Add(new LayerOidPair(pair.Key, shapeItem.Oid));
                                if (polylineLayer == null)
                                {
                                    polylineLayer = pair.Key;
                                    onLine = shapeItem.Oid;
                                }
                            }
                        }
                        else
                        {
                            oidsToUnselect.Add(shapeItem.Oid);
                        }
                    }
                }

                for (i = 0; i < oidsToUnselect.Count; i++)
                    gm.Selection.Unselect(pair.Key, oidsToUnselect);
            }

            // polyLinePoints counts parts, not points. A joined polyline is built only from two or
            // more parts, whether they came from several shapes or from one multipart shape.
            if (polyLinePoints.Count > 1)
            {
                newShape = new PolylineShape(1);

                // Parts stores the start index of each part in the flat point list. For example,
                // parts of 3 and 4 points give Parts [0, 3] and 7 points.
                nPart = 0;

                newShape.Points.Clear();

                for (i = 0; i < polyLinePoints.Count; i++)
                {
                    Vector pline = polyLinePoints[i];

                    nPoint = pline.Count;

                    newShape.Points.Parts.Add(nPart);

                    for (j = 0; j < nPoint; j++)
                        newShape.Points.Add(pline[j]);

                    nPart += nPoint;
                }

                // A single listed part start means a plain one-part shape, so Parts is emptied.
                if (newShape.Points.Parts.Count == 1)
                    newShape.Points.Parts.Clear();
                
                // When every contributing polyline came from one layer, the result goes to that
                // layer and takes the custom fields of the first polyline. Otherwise it is added
                // to the GIS's current layer through gm.AddShape, with no fields copied.
                bool sameLayer = true;
                for (i = 1; i < layersPolyLine.Count; i++)
                    if (layersPolyLine[i] != layersPolyLine[0])
                    {
                        sameLayer = false;
                        break;
                    }
                
                if (sameLayer)
                {
                	int o = layersPolyLine[0].AddShape(newShape);
                	if (o > 0)
                	    polylineLayer.CopyCustomFields(onLine, o);
                }
                else
                    gm.AddShape(gm.Gis.CurrentLayerName, newShape);
            }

            // Polygons are joined the same way as the polylines above, into a PolygonShape that
            // goes to the shared source layer or the current layer.
            if (polygonPoints.Count > 1)
            {
                newShape = new PolygonShape(1);
                nPart = 0;
                newShape.Points.Clear();

                for (i = 0; i < polygonPoints.Count; i++)
                {
                    Vector pline = polygonPoints[i];

                    nPoint = pline.Count;

                    newShape.Points.Parts.Add(nPart);

                    for (j = 0; j < nPoint; j++)
                        newShape.Points.Add(pline[j]);

                    nPart += nPoint;
                }

                if (newShape.Points.Parts.Count == 1)
                    newShape.Points.Parts.Clear();
                
                bool sameLayer = true;
                for (i = 1; i < layersPoly.Count; i++)
                    if (layersPoly[i] != layersPoly[0])
                    {
                        sameLayer = false;
                        break;
                    }
                
                if (sameLayer)
                {
                	int o = layersPoly[0].AddShape(newShape);
                	if (o > 0)
                	    polygonLayer.CopyCustomFields(onPoly, o);
                }
                else
                    gm.AddShape(gm.Gis.CurrentLayerName, newShape);
            }

            // With deleteOriginals, a kind that was not joined (one part or none) is unselected so
            // its source shapes survive the DeleteSelection below. Shapes of a kind that was
            // joined stay selected and are deleted.
            if (deleteOriginals && polyLinePoints.Count <= 1)
                for (i = 0; i < polyLineItems.Count; i++)
                    gm.Selection.Unselect(polyLineItems[i].Layer, polyLineItems[i].Oid);
            if (deleteOriginals && polygonPoints.Count <= 1)
                for (i = 0; i < polygonItems.Count; i++)
                    gm.Selection.Unselect(polygonItems[i].Layer, polygonItems[i].Oid);

            if ((polyLinePoints.Count > 1 || polygonPoints.Count > 1) && deleteOriginals)
                gm.DeleteSelection();
        }

        /// <summary>
        /// Verifies if a WX, WY point is inside a polygon
        /// </summary>
        /// <param name="shape">Must be a polygon shape</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool PointInPolygon(Shape shape, double x, double y)
        {
            // A null shape or one that is not closed goes to GisError before the test.
            if (shape == null || (!shape.IsClosed()))
                Globals.GisError(Strings.Database_IsNotClosed);

            double distance = 0.0;
            double dCenter = 0.0;

            // PointCode relates the point to the shape with a zero distance and the
            // SelectPickingInside preference. The point counts as inside only when PointCode
            // returns -2 and dCenter is not positive.
            int relate = shape.PointCode(new PointReal(x, y), distance, ref dCenter, Globals.Preferences.SelectPickingInside, true);

            return relate == -2 && (dCenter <= 0);
        }

        /// <summary>
        /// Computes the spatial relation between a point and a shape. The point is a virtual point in world (geographic)
        /// coordinates, but it is estimated trought the screen position.
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="shape"></param>
        /// <param name="aperture">The aperture width is relative to screen dimensions (not world coordinates</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int PointRelate(GraphicMaster gm, Shape shape, int aperture, double x, double y)
        {
            // The halved aperture, in screen pixels, goes to PointCode as a world distance.
            aperture = aperture / 2;

            // Integer division drops an odd remainder, so an aperture of 7 becomes 3 pixels before
            // PixelsToRealX converts it.
            double distance = gm.Grapher.PixelsToRealX(aperture);
            double dCenter = 0.0;

            return shape.PointCode(new PointReal(x, y), distance, ref dCenter, Globals.Preferences.SelectPickingInside, true);
        }

        /// <summary>
        /// Narrows a segment's parametric range [tE, tL] against one half-plane and returns false
        /// once the range is empty. A positive denom gives an entering bound that can raise tE; a
        /// negative denom gives a leaving bound that can lower tL. With denom zero the segment is
        /// parallel to the edge and is rejected only when num is positive. For example, tE 0, tL 1,
        /// denom 2, num 1 gives t 0.5 and tE 0.5; a later leaving t of 0.4 is below tE and rejects.
        /// </summary>
        private static  bool ClipParam(double denom, double num, ref double tE, ref double tL)
        {
            double t;
            if (denom > 0)
            {
                t = num/denom;
                if (t > tL)
                    return false;
                tE = Math.Max(tE, t);
            }
            else if (denom < 0)
            {
                t = num/denom;
                if (t < tE)
                    return false;
                tL = Math.Min(tL, t);
            }
            else if (num > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Clips each consecutive point pair of Polyline against the edges of Polygon with the
        /// Cyrus-Beck parametric method. Every surviving piece is appended to Result as its own
        /// two-point part. The per-edge half-plane tests give an exact clip for a convex polygon.
        /// </summary>
        private static void CyrusBeckLineClip(Vector Polyline, Vector Polygon, Vector Result)
        {
            double delta_x, delta_y;
            double denom, num;
            double t_en, t_ex;
            edge _edge;
            _edge = new edge();

            // endpoints for clipped line
            double xo, yo, xf, yf;
            int i;
            PointReal tstInside;
            double x1, x2, y1, y2;

            bool accept;

            int nPart = 0;

            // The edge normals below depend on winding, so the polygon is first put in clockwise
            // order. RevertDirection is called on the passed vector itself.
            if (!Polygon.RotatesClockWise())
                Polygon.RevertDirection();

            // for for each line segment
            for (i = 0; i < Polyline.Count - 1; i++)
            {
                x1 = Polyline[i].X;
                y1 = Polyline[i].Y;
                x2 = Polyline[i + 1].X;
                y2 = Polyline[i + 1].Y;
                delta_x = x2 - x1;
                delta_y = y2 - y1;
                // t runs from 0 at (x1, y1) to 1 at (x2, y2), and each edge can only shrink [t_en,
                // t_ex].
                t_en = 0;
                t_ex = 1;
                accept = true;


                // The loop uses consecutive vertex pairs, so the closing edge is tested only when
                // the polygon's last vertex repeats its first.
                for (int j = 0; j < Polygon.Count - 1; j++)
                {
                    _edge.xA = Polygon[j].X;
                    _edge.yA = Polygon[j].Y;
                    _edge.xB = Polygon[j + 1].X;
                    _edge.yB = Polygon[j + 1].Y;

                    // vector external
                    tstInside = MatrixReal.TransformPoint2D(Polygon[j + 1],
                                                            MatrixReal.Rotate2D(Math.PI / 2,
                                                                                Polygon[j]));

                    // tstInside is Polygon[j+1] rotated a quarter turn about Polygon[j], so (nx,
                    // ny) is the edge direction turned by 90 degrees, with the edge's length.
                    _edge.nx = tstInside.X - _edge.xA;
                    _edge.ny = tstInside.Y - _edge.yA;

                    // denom is -n·d and num is n·(P1 - A), where d is the segment direction and P1
                    // its start. Their ratio is the t at which the segment crosses the edge's
                    // line, which ClipParam tests.
                    denom = -_edge.nx * delta_x - _edge.ny * delta_y;
                    num = (_edge.nx * (x1 - _edge.xA) + _edge.ny * (y1 - _edge.yA));

                    if (!ClipParam(denom, num, ref t_en, ref t_ex))
                    {
                        accept = false;
                        break;
                    }
                }

                if (!accept)
                    continue;

                // The exit point is computed before the entry point because both must use the
                // unmoved x1, y1; moving x1 first would shift the exit. For example, (0,0)-(10,0)
                // with t_en 0.2 and t_ex 0.8 becomes (2,0)-(8,0).
                if (t_ex < 1)
                {
                    x2 = x1 + t_ex * delta_x;
                    y2 = y1 + t_ex * delta_y;
                }
                if (t_en > 0)
                {
                    x1 += t_en * delta_x;
                    y1 += t_en * delta_y;
                }

                xo = x1;
                yo = y1;
                xf = x2;
                yf = y2;

                Result.Add(xo, yo);
                Result.Add(xf, yf);
                // Each accepted piece is one two-point part, so part starts run 0, 2, 4 and so on.
                Result.Parts.Add(nPart);
                nPart += 2;
            }

            // A result with fewer than two parts keeps no part list, as for single-part shapes.
            if (Result.Parts.Count < 2)
                Result.Parts.Clear();
        }

        /// <summary>
        /// Create a polyline from the intersections beetween a polygon and a polyline
        /// </summary>
        /// <param name="polyline"></param>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static Shape ClipPolylineAgainstPolygon(Shape polyline, Shape polygon)
        {
            // Uses the drawn point vectors of both shapes. The result holds one two-point part per
            // clipped segment, or no points when no segment survives.
            Vector result = new Vector(4);

            CyrusBeckLineClip(polyline.DrawPoints, polygon.DrawPoints, result);
            Shape newShape = new PolylineShape(result);

            return newShape;
        }

        /// <summary>
        /// Meaks an array of copies of Selected shapes, spaced by xoffset and yoffset
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <param name="xoffset"></param>
        /// <param name="yoffset"></param>
        public static void ArrayFromSelection(GraphicMaster gm, int rows, int columns, double xoffset, double yoffset)
        {
            // Nothing happens for an empty selection or fewer than one row or column.
            if (gm.Selection.Count == 0 || rows < 1 || columns < 1)
                return;

            // The original occupies row 1, column 1, so the first row adds columns - 1 copies
            // starting at xoffset, and later rows start at x 0. For rows 2 and columns 3 the
            // offsets are (xoffset,0) and (2·xoffset,0), then (0,yoffset), (xoffset,yoffset) and
            // (2·xoffset,yoffset): five copies plus the original.
            double yt = 0.0;
            double xt = xoffset;

            for (int i = 1; i <= rows; i++)
            {
                int columns1;
                if (i == 1)
                    columns1 = columns - 1;
                else
                    columns1 = columns;
                for (int j = 1; j <= columns1; j++)
                {
                    MatrixReal T = MatrixReal.Translate2D(xt, yt);
                    foreach (var pair in gm.Selection)
                    {
                        using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                        {
                            foreach (ShapeItem shapeItem in items)
                            {
                                Shape shape = shapeItem.LoadShape();
                                shape.TransformMatrix = T;
                                shape.ApplyTransform();
                                // Each copy becomes a new record. Custom fields are copied only
                                // when AddShape returns a positive oid.
                                int oid = pair.Key.AddShape(shape);
                                    if (oid > 0)
                                        pair.Key.CopyCustomFields(shapeItem.Oid, oid);
                            }
                        }
                    }

                    xt += xoffset;
                }

                yt += yoffset;
                // xt goes back to 0 for the next row, while yt advances by one yoffset per row.
                xt = 0.0;
            }
        }

        /// <summary>
        /// Ungroup the select shape.
        /// It must be in a single layer.
        /// The group Shape is exploded in the Layer
        /// </summary>
        /// <param name="gm"></param>
        public static void UngroupSelection(GraphicMaster gm)
        {
            // Returns when there is no GIS or nothing is selected.
            if (gm.Gis == null || gm.Selection.Count == 0)
                return;

            // The selection bounds are taken before any change, so the repaint covers the groups
            // being replaced.
            RectReal rect = gm.Selection.GetBounds(4, false);

            List<int> oids;
            // Layers are visited in index order, and only the first layer with selected shapes is
            // processed. Its group shapes are replaced by their children, then the whole selection
            // is cleared and the loop breaks.
            for (int i = 0; i < gm.Gis.Layers.Count; i++)
            {
                Layer layer = gm.Gis.Layers[i];
                if (gm.Selection.TryGetValue(layer, out oids))
                {
                    using (ShapeItems items = layer.GetShapeItems(oids))
                    {
                        foreach (ShapeItem shapeItem in items)
                        {
                            Shape shape = shapeItem.LoadShape();
                            // Shapes that are not groups, or that fail to load, are left
                            // unchanged.
                            if (shape == null || (!(shape is GroupShape)))
                            {
                                shape = null;
                                continue;
                            }

                            // passa os registros como deletados e cria os novos
                            for (int j = 0; j < ((GroupShape)shape).Count; j++)
                            {
                                Shape shapeChild = ((GroupShape)shape).Shapes[j];
                                // Each child is added as a separate record in the group's own
                                // layer before the group record is deleted.
                                layer.AddShape(shapeChild);
                            }

                            layer.DeleteShape(shapeItem.Oid);
                            shape = null;
                        }

                        gm.Selection.Clear();
                        gm.RepaintRect(rect, true);

                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Determine if in a selection there is a single shape and return this shape if affermative
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="layer"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        public static Shape LoadSingleSelShape(GraphicMaster gm, ref Layer layer, ref int oid)
        {
            // Returns null, leaving layer and oid as passed, unless exactly one shape is selected.
            // In that case the first layer pair and its first oid describe the shape.
            if (gm.Selection.SelectedCount != 1)
                return null;

            foreach (var pair in gm.Selection)
            {
                layer = pair.Key;
                oid = pair.Value[0];
                return layer.LoadShape(oid);
            }
            return null;
        }

        /// <summary>
        /// Groups all shapes selected into a group shape, added to the layer of the first selected shapes.
        /// </summary>
        /// <param name="gm"></param>
        public static void GroupSelection(GraphicMaster gm)
        {
            // Groups without auto naming and without a supplied group shape.
            GroupSelection(gm, false, String.Empty);
        }

        public static void GroupSelection(GraphicMaster gm, bool autoName, string baseName)
        {
            // Passes a null group, so a new GroupShape is created.
            GroupSelection(gm, autoName, baseName, null);
        }

        /// <summary>
        /// Moves every selected shape into one group shape, which is added to the first layer of
        /// the selection after the originals are deleted. A supplied group is filled instead of a
        /// new GroupShape; it must be a GroupShape, because it is cast to one when shapes are
        /// added. With autoName the group gets the first of Group, Group1, Group2 and so on that no
        /// group in that layer already uses.
        /// </summary>
        public static void GroupSelection(GraphicMaster gm, bool autoName, string baseName, Shape group)
        {
            if (gm.Gis == null)
                return;

            // GisError is called when the selection's Count is not exactly 1.
            if (gm.Selection.Count != 1)
            {
                Globals.GisError(Strings.Database_CannotGroup);
            }

            // Fewer than two selected shapes leave nothing to group.
            if (gm.Selection.SelectedCount < 2)
                return;

            RectReal rect = gm.Selection.GetBounds(4, false);

            // Each loaded shape is added to this group through a GroupShape cast, whatever the
            // declared type of group.
            Shape shape = (group != null) ? group : new GroupShape();

            Layer u = null;

            foreach (var pair in gm.Selection)
            {
                // u takes the first layer of the selection; it later receives the group and is the
                // layer searched for names.
                if (u == null)
                    u = pair.Key;
                
                using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                {
                    foreach (ShapeItem shapeItem in items)
                    {
                        Shape t = shapeItem.LoadShape();
                        if (t == null)
                            continue;
                        ((GroupShape)shape).Add(t);
                    }
                }
            }

            // The originals are deleted before the group is added, and the group keeps the shapes
            // that were loaded from them.
            gm.DeleteSelection();

            shape.UpdateBounds();
            
            if (autoName)
            {
            	string bname = "Group";
            	int id = 0;
            	string nm = bname;
            	bool u1 = false;
            	
            	// Each candidate name triggers a full scan of u, and a case-insensitive match with
            	// a non-deleted group's Name moves on to the next number. For example, with groups
            	// named group and Group1 already present, nm goes Group, Group1, Group2 and stops
            	// at Group2.
            	do
            	{
            		u1 = false;
            		using (ShapeItems items = u.GetShapeItems())
            		{
		            	foreach (ShapeItem shapeItem in items)
		            	{
		            		if (shapeItem.IsDeleted)
		            			continue;
		            		Shape s = shapeItem.LoadShape();
		            		if ((s is GroupShape) && (String.Compare(s.Name, nm, true) == 0))
		            		{
		            			u1 = true;
		            			break;
		            		}
		            	}
		            }
		            if (u1)
		            {
		            	nm = String.Format("{0}{1}", bname, ++id);
		            }
		        }while(u1);
		        shape.Name = nm;
            }

            u.AddShape(shape);

            // The repaint uses the bounds captured before the selection was deleted.
            gm.RepaintRect(rect, false);
        }

        /// <summary>
        /// Assumes all the polygons of the selection and transform into polylines. It does not affect
        /// other shapes!
        /// </summary>
        /// <param name="gm"></param>
        public static void SelectionToPolyline(GraphicMaster gm)
        {
            if (gm.Selection.Count == 0)
                return;

            Shape src, newShape;
            Layer layer;

            foreach (var pair in gm.Selection)
            {
                layer = pair.Key;
                using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                {
                    foreach (ShapeItem shapeItem in items)
                    {
                        src = shapeItem.LoadShape();
                        // Polygons with more than two points are rewritten in place under the same
                        // oid as polylines with the same points and pen style; other shapes are
                        // untouched.
                        if ((src != null) && ((src is PolygonShape) && src.Points.Count > 2))
                        {
                            // create a polyline from a polygon
                            newShape = new PolylineShape(src.Points.Count);
                            newShape.PenStyle.CopyFrom(src.PenStyle);
                            // The points are copied between BeginUpdate and EndUpdate, and
                            // UpdateBounds then recomputes the extent before the record is
                            // replaced.
                            newShape.BeginUpdate();
                            newShape.Points.CopyFrom(src.Points);
                            newShape.EndUpdate();
                            newShape.UpdateBounds();
                            pair.Key.UpdateShape(shapeItem.Oid, newShape);
                        }
                    }
                }
            }

            // The repaint covers the selection area, which still lists the rewritten oids.
            gm.Selection.RepaintSelectionArea(true);
        }

        /// <summary>
        /// Convert the shapes in the current selection in to polygons closing the outline of the
        /// polylines. The selected shapes are removed afterwards.
        /// </summary>
        /// <param name="gm"></param>
        public static void SelectionToPolygon(GraphicMaster gm)
        {
            if (gm.Selection.Count == 0)
                return;

            Shape src, newShape;
            Layer layer;

            // The layer/oid pairs are gathered first and processed afterwards, so the selection is
            // not being enumerated while Unselect changes it.
            var shapeList = new List<LayerOidPair>();

            foreach (var pair in gm.Selection)
            {
                layer = pair.Key;
                using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                {
                    foreach (ShapeItem shapeItem in items)
                    {
                        shapeList.Add(new LayerOidPair(layer, shapeItem.Oid));
                    }
                }
            }

            for (int i = 0; i < shapeList.Count; i++)
            {
                src = shapeList[i].Layer.LoadShape(shapeList[i].Oid);
                // create a polygon from a polyline
                if (src == null || ((src is PolylineShape) && (src.Points.Count < 3)) || (src is RectangleShape) || (src is ImageShape))
                {
                    gm.Selection.Unselect(shapeList[i].Layer, shapeList[i].Oid);
                    continue;
                }

                // The new polygon takes the drawn points, pen and brush of the source and is added
                // as a new record in the source layer.
                newShape = new PolygonShape(src.DrawPoints.Count);

                if (src.PenStyle != null)
                {
                    newShape.PenStyle.CopyFrom(src.PenStyle);
                }

                if (src.BrushStyle != null)
                {
                    newShape.BrushStyle.CopyFrom(src.BrushStyle);
                }

                newShape.Points.CopyFrom(src.DrawPoints);

                // A single-part source whose first and last points differ is closed by repeating
                // the first point. For example, a polyline (0,0),(4,0),(4,3) becomes
                // (0,0),(4,0),(4,3),(0,0).
                if (newShape.Points.Parts.Count < 2 && src.Points.Count > 2 && (!Globals.EqualPoint2D(src.Points[0], src.Points[src.Points.Count - 1])))
                {
                    newShape.Points.Add(newShape.Points[0]);
                }

                // This check looks at the new point list as a whole and closes it when its overall
                // first and last points still differ; after the step above it finds the ring
                // closed and adds nothing.
                if (newShape.Points.Count > 2 && (!Globals.EqualPoint2D(newShape.Points[0], newShape.Points[newShape.Points.Count - 1])))
                {
                    newShape.Points.Add(newShape.Points[0]);
                }

                newShape.UpdateBounds();

                shapeList[i].Layer.AddShape(newShape);
            }

            // Only the converted sources are still selected here, so they are the ones deleted.
            gm.Selection.DeleteSelection();
            gm.Repaint();
        }

        /// <summary>
        /// Reverts the direction of the shape
        /// </summary>
        /// <param name="gm"></param>
        public static void SelectionChangeDirection(GraphicMaster gm)
        {
            if (gm.Selection.Count == 0)
                return;

            Shape src;
            bool mod = false;

            foreach (var pair in gm.Selection)
            {
                using (ShapeItems items = pair.Key.GetShapeItems(pair.Value))
                {
                    foreach (ShapeItem shapeItem in items)
                    {
                        src = shapeItem.LoadShape();
                        // Only OpenedShape instances are reversed, in place, and written back
                        // under the same oid. mod limits the repaint to runs that changed
                        // something.
                        if ((src != null) && (src is OpenedShape))
                        {
                            src.Points.RevertDirection();
                            src.UpdateBounds();
                            pair.Key.UpdateShape(shapeItem.Oid, src);
                            mod = true;
                        }
                    }
                }
            }

            if (mod)
                gm.Selection.RepaintSelectionArea(true);
        }

        /// <summary>
        /// Finds the closest shape from current shape location using an R-Tree index. If no layer is specified,
        /// the function search for the shape on all layers
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="wx">W coordinate of the point</param>
        /// <param name="wy">W coordinate of the point</param>
        /// <param name="layerName">Empty='' if not found</param>
        /// <param name="oid">0 if not found</param>
        /// <returns>false if not found</returns>
        public static bool FindClosestShape(GraphicMaster gm, double wx, double wy, ref string layerName, ref int oid)
        {
            bool Result = false;

            if (gm.Gis == null)
                return Result;

            // layerName is both input and output. The requested name is kept in lName and the
            // outputs are reset, so a failed search returns an empty name and oid 0.
            string lName = layerName;
            layerName = String.Empty;                   // layer name
            oid = 0;

            if (!String.IsNullOrEmpty(lName))
            {
                Layer layer = gm.Gis.Layers.LayerByName(lName);
                if (layer == null || (!layer.IsOpened))
                    return Result;
                // K_NN_Search on the layer's R-tree returns an oid for the point; a value of 0 or
                // less counts as no result.
                oid = layer.RTree.K_NN_Search(new PointReal(wx, wy));
                Result = (oid > 0);
                if (Result)
                    layerName = layer.Name;
            }
            else
            {
                // Without a layer name, layers are tried from the highest index down, and the
                // first opened layer with a hit wins even if a lower layer holds a closer shape.
                // For example, with hits in layers 1 and 3, layer 3 is returned.
                for (int i = gm.Gis.Layers.Count - 1; i >= 0; i--)
                {
                    if (!gm.Gis.Layers[i].IsOpened)
                        continue;

                    Layer layer = gm.Gis.Layers[i];
                    oid = layer.RTree.K_NN_Search(new PointReal(wx, wy));
                    Result = (oid > 0);
                    if (Result)
                    {
                        layerName = layer.Name;
                        break;                          // an OBJECT foi encontrado. nao continua a busca
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Adds every non-deleted record that the layer's reader returns for the expression to the
        /// selection, without a BeginUpdate bracket.
        /// </summary>
        private static void ExpressionSelect(GraphicMaster gm, Layer layer, string expression)
        {
            using (ShapeItems items = layer.GetShapeItems(expression))
            {
                for (int i = 0; i <= items.Count - 1; i++)
                {
                    if (items[i].IsDeleted)
                        continue;
                    gm.Selection.Add(layer, items[i].Oid);
                }
            }
        }

        /// <summary>
        /// Selects records using an expression
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="layerName"></param>
        /// <param name="expression"></param>
        public static void ExpressionSelect(GraphicMaster gm, string layerName, string expression)
        {
            // A missing GIS or null expression does nothing. A null or empty layer name uses the
            // current layer, if there is one, and an unknown name does nothing.
            if (gm.Gis == null || expression == null)
                return;

            if (layerName != null && layerName.Length > 0)
            {
                Layer layer = gm.Gis.Layers.LayerByName(layerName);
                if (layer == null)
                    return;
                ExpressionSelect(gm, layer, expression);
            }
            else
            {
                if (gm.Gis.CurrentLayer != null)
                    ExpressionSelect(gm, gm.Gis.CurrentLayer, expression);
                return;
            }
        }

        /// <summary>
        /// Get the shape if there is only one shape selected
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="layer"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        public static Shape GetCurrentSelectedShape(GraphicMaster gm, out Layer layer, out int oid)
        {
            string layerName;

            // Reuses the name-based overload and resolves the name back to a Layer only when a
            // shape was loaded, so layer is null whenever the result is null.
            Shape shape = GetCurrentSelectedShape(gm, out layerName, out oid);
            layer = (shape != null) ? gm.Gis.Layers.LayerByName(layerName) : null;
            return shape;
        }

        /// <summary>
        /// Get the shape if there is only one shape selected
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="layerName"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        public static Shape GetCurrentSelectedShape(GraphicMaster gm, out string layerName, out int oid)
        {
            // Outputs are reset first, so callers get an empty name and oid 0 unless exactly one
            // shape is selected.
            layerName = String.Empty;
            oid = 0;

            if (gm.Selection.SelectedCount != 1)
                return null;

            foreach (var pair in gm.Selection)
            {
                layerName = pair.Key.Name;
                oid = pair.Value[0];
                return pair.Key.LoadShape(oid);
            }
            return null;
        }

        /// <summary>
        /// Selects all shapes in the Layer
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="layer"></param>
        public static void SelectLayer(GraphicMaster gm, Layer layer)
        {
            // Unlike the overload with a cancel flag, this one polls no timer and starts no
            // progress of its own, though it still reports UpdateProgress positions from 1 to the
            // item count.
            if (gm.Gis == null)
                return;

            if (layer == null || !layer.IsOpened || !layer.Selectable)
                return;

            int i;
            // The update is closed only by the call that opened it, and the finally block closes
            // it even if adding to the selection throws.
            bool oldInUpdate = gm.Selection.InUpdate;
            if (!oldInUpdate)
                gm.Selection.BeginUpdate();

            using (ShapeItems items = layer.GetShapeItems()) 
            {
                try
                {
                    for (i = 0; i < items.Count; i++)
                    {
                        gm.Gis.UpdateProgress(i + 1);
                        if (items[i].IsDeleted)
                        {
                            continue;
                        }

                        gm.Selection.Add(layer, items[i].Oid);
                    }
                }
                finally
                {
                    if (!oldInUpdate)
                        gm.Selection.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Finds a shape in a layers and null for layerName, or in layerName
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="x">X coordinate (in world coordinates)</param>
        /// <param name="y">W coordinate (in world coordinates)</param>
        /// <param name="resultLayer">Layer where the point was found</param>
        /// <param name="resultOid">Oid of the shape found</param>
        /// <param name="resultNumPoint">Vertex number of the shape</param>
        /// <returns></returns>
        public static bool FindShape(GraphicMaster gm, double x, double y, out Layer resultLayer, out int resultOid, out int resultNumPoint)
        {
            // Searches all layers with the preferred aperture width, with no result list, options,
            // layer filter or discard list.
            return DoFindShape(gm, x, y, Globals.Preferences.ApertureWidth, String.Empty, out resultLayer, out resultOid, out resultNumPoint, null, FindOptions.None, null, null);
        }

        /// <summary>
        /// Finds a shape in a layers and null for layerName, or in layerName
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="layer"></param>
        /// <param name="resultOid"></param>
        /// <returns></returns>
        public static bool FindShape(GraphicMaster gm, double x, double y, Layer layer, out int resultOid)
        {
            int resultNumPoint;

            // layer is reused as the out argument, so DoFindShape overwrites this method's copy;
            // the caller's variable is unchanged because the parameter is not passed by reference.
            return DoFindShape(gm, x, y, Globals.Preferences.ApertureWidth, layer.Name, out layer, out resultOid, out resultNumPoint, null, FindOptions.None, null, null);
        }

        /// <summary>
        /// Finds a shape with aperture
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="aperture"></param>
        /// <param name="layerName"></param>
        /// <param name="nLayer"></param>
        /// <param name="oid"></param>
        /// <param name="nPoint"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool FindShape(GraphicMaster gm, double x, double y, int aperture, string layerName, out Layer nLayer, out int oid, out int nPoint, List<LayerOidPair> list)
        {
            // Same search with the given aperture and layer name, filling list as well as the
            // single result.
            return DoFindShape(gm, x, y, aperture, layerName, out nLayer, out oid, out nPoint, list, FindOptions.None, null, null);
        }

        public static bool FindShape(GraphicMaster gm, double x, double y, List<LayerOidPair> list, List<int> ignoreShapes)
        {
            Layer resultLayer;
            int resultOid;
            int resultNumPoint;

            // ignoreShapes becomes the discard list passed on to Misc.FindShape, and the
            // single-result outputs are dropped.
            return DoFindShape(gm, x, y, Globals.Preferences.ApertureWidth, String.Empty, out resultLayer, out resultOid, out resultNumPoint, list, FindOptions.None, null, ignoreShapes);
        }

        public static bool FindShape(GraphicMaster gm, double x, double y, List<LayerOidPair> list)
        {
            Layer resultLayer;
            int resultOid;
            int resultNumPoint;

            // Fills list from all layers with the preferred aperture and drops the single-result
            // outputs.
            return DoFindShape(gm, x, y, Globals.Preferences.ApertureWidth, String.Empty, out resultLayer, out resultOid, out resultNumPoint, list, FindOptions.None, null, null);
        }

        public static bool FindShape(GraphicMaster gm, double x, double y, out Layer resultLayer, out int resultOid, out int resultNumPoint, List<string> selectedLayers)
        {
            // selectedLayers is passed on as the layer filter for a search with the preferred
            // aperture.
            return DoFindShape(gm, x, y, Globals.Preferences.ApertureWidth, String.Empty, out resultLayer, out resultOid, out resultNumPoint, null, FindOptions.None, selectedLayers, null);
        }

        public static bool FindShape(GraphicMaster gm, double x, double y, int aperture, string layerName, out Layer resultLayer, out int resultOid, out int resultNumPoint, List<LayerOidPair> list, FindOptions options)
        {
            // Passes options through, with no layer filter or discard list.
            return DoFindShape(gm, x, y, aperture, layerName, out resultLayer, out resultOid, out resultNumPoint, list, options, null, null);
        }

        public static bool FindShape(GraphicMaster gm, double x, double y, int aperture, string layerName, out Layer resultLayer, out int resultOid, out int resultNumPoint, List<LayerOidPair> list, FindOptions options, List<string> selectedLayers)
        {
            // Passes both options and the layer filter through, with no discard list.
            return DoFindShape(gm, x, y, aperture, layerName, out resultLayer, out resultOid, out resultNumPoint, list, options, selectedLayers, null);
        }

        private static bool DoFindShape(GraphicMaster gm, double x, double y, int aperture, string layerName, 
            out Layer resultLayer, out int resultOid, out int resultNumPoint, List<LayerOidPair> List, FindOptions options, List<string> selectedLayers, List<int> discardShapes)
        {
            // Supplies the GIS, tile map, grapher and the grapher's current visual window, which
            // Misc.FindShape needs alongside the search arguments.
            return Misc.FindShape(gm.Gis, gm.TileMap, gm.Grapher, gm.Grapher.CurrentParams.VisualWindow, x, y, aperture, layerName,
                out resultLayer, out resultOid, out resultNumPoint, List, options, selectedLayers, discardShapes);
        }

        /// <summary>
        /// Search inside a Polygon
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="layer"></param>
        /// <param name="polygon"></param>
        /// <param name="queryExpression"></param>
        /// <param name="relation"></param>
        public static void DoPolygonSelect(GraphicMaster gm, Layer layer, Shape polygon, string queryExpression, SpatialRelation relation)
        {
            // Polygons, polylines and buffers are all passed through this path.
            using (ShapeItems items = layer.GetShapeItems(polygon, queryExpression, relation))
            {
                // Deleted records returned by the spatial query are skipped; the rest join the
                // selection.
                for (int i = 0; i <= items.Count - 1; i++)
                {
                    if (items[i].IsDeleted)
                        continue;
                    gm.Selection.Add(layer, items[i].Oid);
                }
            }
        }

        /// <summary>
        /// Search inside a Polygon
        /// </summary>
        /// <param name="gm"></param>
        /// <param name="polygon"></param>
        /// <param name="layerName"></param>
        /// <param name="queryExpression"></param>
        /// <param name="relation"></param>
        public static void PolygonSelect(GraphicMaster gm, Shape polygon, string layerName, string queryExpression, SpatialRelation relation)
        {
            if (gm.Gis == null)
                return;

            // A null or empty layer name runs the query on every layer in index order; an unknown
            // name selects nothing.
            if (layerName == null || layerName.Length == 0)
            {
                for (int i = 0; i <= gm.Gis.Layers.Count - 1; i++)
                    DoPolygonSelect(gm, gm.Gis.Layers[i], polygon, queryExpression, relation);
            }
            else
            {
                Layer layer = gm.Gis.Layers.LayerByName(layerName);
                if (layer == null)
                    return;
                DoPolygonSelect(gm, layer, polygon, queryExpression, relation);
            }
        }

        public static void PolylineSelect(GraphicMaster gm, Shape polyline, string layerName, string queryExpression)
        {
            // Polyline selection is polygon selection fixed to SpatialRelation.Intersects.
            PolygonSelect(gm, polyline, layerName, queryExpression, SpatialRelation.Intersects);
        }

        public static void RectangleSelect(GraphicMaster gm, double xmin, double ymin, double xmax, double ymax, string layerName, string queryExpression, SpatialRelation relation)
        {
            // The rectangle becomes a closed five-point ring with its first corner repeated at the
            // end.
            PolygonShape polygon = new PolygonShape(
                new PointReal[]
                        { new PointReal(xmin, ymin), new PointReal(xmax, ymin), new PointReal(xmax, ymax), new PointReal(xmin, ymax), new PointReal(xmin, ymin) }
                        );

            PolygonSelect(gm, polygon, layerName, queryExpression, relation);
        }
        
        public static void BufferSelect(GraphicMaster gm, Shape polyline, string layerName, string queryExpression, 
            SpatialRelation relation, int curvePoints, double distance)
        {
            // The buffer polygon is built from the shape with curvePoints and distance, then used
            // as the selection polygon.
            Shape polygon = Globals.CreateBufferFromShape(polyline, curvePoints, distance);
            PolygonSelect(gm, polygon, layerName, queryExpression, relation);
        }
    }
}
