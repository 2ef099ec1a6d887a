/*
 * Defines the base class for open (unclosed) polyline timeline items: it holds its own pen style
 * and draws its points as an open line. It answers containment and overlap queries against other
 * track items, and picking is by distance to the polyline. Dragging uses the vertices plus one
 * extra centroid point that moves the whole item. Streams write the base data first and then the
 * pen style, and loading reads them in that same order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;
using VideoTimeline.TracksCore;

namespace VideoTimeline.TrackItems
{
    /// <summary>
    /// Open shapes enclose no area, so tests that need an inside (Contains, FullyContains) always
    /// answer false here.
    /// </summary>
    public abstract class OpenedTrackItem : TrackItem
    {  
        protected override PenStyle GetPenStyle()
        {
            return this._PenStyle;
        }

        protected override void SetPenStyle(PenStyle value)
        {
            this._PenStyle = value;
        }

        /// <summary>
        /// Each instance owns its own pen style object; Initialize and LoadFromStream fill it in
        /// place rather than replacing it.
        /// </summary>
        private PenStyle _PenStyle = new PenStyle();

        public OpenedTrackItem(int numpts, bool cangrow)
            : base(numpts, cangrow)
        {
        }

        /// <summary>
        /// Listy bodu.
        /// </summary>
        /// <param name="points">Body.</param>
        /// <param name="canGrow">Je mozne pridavat body v prokolednuti.</param>
        public OpenedTrackItem(PointReal[] points, bool canGrow)
            : base(points.GetUpperBound(0) - points.GetLowerBound(0) + 1, true)
        {
            this.Points.BeginUpdate();
            this.Points.AddPoints(points);
            this.Points.EndUpdate();
            this.Points.CanGrow = canGrow;
        }

        /// <summary>
        /// Like the array constructor, growth stays enabled while the vector is copied and the
        /// requested canGrow is applied afterwards.
        /// </summary>
        public OpenedTrackItem(Vector vector, bool canGrow)
            : base(vector.Count, true)
        {
            this.Points.CopyFrom(vector);
            this.Points.CanGrow = canGrow;
        }

        public PointReal? From
        {
            get
            {
                // One point is enough for a start point, but To needs at least two, so a
                // single-point item has a From and a null To.
                if (Points.Count > 0)
                {
                    return Points[0];
                }
                else
                    return null;
            }
        }

        public PointReal? To
        {
            get
            {
                if (Points.Count > 1)
                {
                    return Points[Points.Count - 1];
                }
                else
                    return null;
            }
        }
        #region Methods

        public override void Draw(Track track, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode mode)
        {
            this.DrawPoints.DrawOpened(grapher, graphics, clipArea, this.Bounds, this.PenStyle,
                    this.TransformMatrix, mode);
        }

        /// <summary>
        /// Vykresluje sipku u mista kde zacina priblizeni.
        /// </summary>
        public void DrawLeftArrow(Track track, Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode mode)
        {
            // The bounds are clipped to the visible area only horizontally; the full vertical
            // extent is restored so the arrow keeps the item's height.
            RectReal bounds = Globals.ClipBoxToArea(this.Bounds, clipArea);
            bounds.Ymin = this.Bounds.Ymin;
            bounds.Ymax = this.Bounds.Ymax;
            Rectangle videoRect=grapher.RealToRect(bounds);
            // The arrow box is a square with side equal to the item's pixel height, narrowed to
            // the item's width, then shrunk 2 px on each side: 40x20 px gives 16x16 at offset 2,
            // and 10x20 gives 6x16.
            Rectangle asquare = new Rectangle(videoRect.Left, videoRect.Top, videoRect.Height, videoRect.Height);
            if (asquare.Width > videoRect.Width)
                asquare.Width = videoRect.Width;
            asquare.Inflate(-2, -2);
            // The arrow is drawn only when clipping moved the left edge, that is, when the item
            // begins before the visible area.
            if (bounds.Xmin != this.Bounds.Xmin)
            {
                Assembly oAssembly = typeof(VideoTimeline.TracksSource).Assembly;
                Stream strRead = oAssembly.GetManifestResourceStream("VideoTimeline.Resources.left_arrow.png");
                if (strRead != null)
                {
                    using (Image staticMapImg = new Bitmap(strRead))
                    {
                        graphics.DrawImage(staticMapImg, asquare.Left, asquare.Top);
                        strRead.Close();
                        strRead.Dispose();
                    }
                }
            }
        }

        public override bool FullyContains(TrackItem item)
        {
            return false;
        }

        public override bool Contains(TrackItem item)
        {
            return false;
        }

        public override bool Intersects(TrackItem item)
        {
            return this.IntersectShape(item);
        }

        public override bool ContainsCentroid(TrackItem item)
        {
            double distance = 0;
            PointReal centroid;
            item.Centroid(out centroid);
            // The centroid is tested against the transformed polyline with zero aperture, and only
            // a result of -1 counts as containment.
            return this.DrawPoints.PointOnPolyLine2D(centroid, ref distance, 0, TransformMatrix) == -1;
        }

        public override bool Outside(TrackItem item)
        {
            // True when the shapes cross or when no part of this item reaches the other item.
            return IntersectShape(item) || FullyOutside(item);
        }

        public override bool FullyOutside(TrackItem item)
        {
            if (!item.IsClosed())
            {
                // For single-part shapes both whole draw-point vectors are tested at once.
                // Otherwise every part of this item is tested against every part of the other, and
                // any crossing means not outside.
                if (this.Points.Parts.Count < 2 && item.Points.Parts.Count < 2)
                {
                    return !Globals.VectIntersect(this.DrawPoints, item.DrawPoints, null, false, false);
                }
                else
                {
                    var largeOpen = TimelineGlobals.GetListOfVectors(this);
                    var largeClosed = TimelineGlobals.GetListOfVectors(item);
                    for (int k = 0; k < largeOpen.Count; k++)
                    {
                        for (int j = 0; j < largeClosed.Count; j++)
                        {
                            if (Globals.VectIntersect(largeOpen[k], largeClosed[j], null, false, false))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
            }
            else
            {
                //Predpoklada ze item je uzavreny tvar.
                if (this.Points.Parts.Count < 2 && item.Points.Parts.Count < 2)
                {
                    double distance;
                    // Every vertex of this item is tested against the closed item's polygon within
                    // the preference TouchLimit tolerance. A result of -2 or more counts as
                    // touching or inside and ends the search.
                    for (int k = 0; k < this.DrawPoints.Count; k++)
                    {
                        if (item.DrawPoints.PointInPolygon2D(this.DrawPoints[k], out distance, TimelineGlobals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D) >= -2)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    var largeOpen = TimelineGlobals.GetListOfVectors(this);
                    var largeClosed = TimelineGlobals.GetListOfVectors(item);
                    double distance;
                    // Multi-part case: each vertex of each part of this item is tested against
                    // each closed part of the other item; outside only if none touches.
                    for (int p = 0; p < largeOpen.Count; p++)
                    {
                        Vector v = largeOpen[p];
                        for (int k = 0; k < v.Count; k++)
                        {
                            for (int j = 0; j < largeClosed.Count; j++)
                            {
                                if (largeClosed[j].PointInPolygon2D(v[k], out distance, TimelineGlobals.Preferences.TouchLimit, MatrixReal.IDENTITY_MATRIX2D) >= -2)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    return true;
                }
            }
        }

        #endregion

        #region helper methods for moving

        public override Vector GetControlPoints()
        {
            // The control points are the vertices in order followed by the centroid as a move
            // handle, so there are Points.Count + 1 entries.
            Vector vect = new Vector(Points.Count + 2);
            vect.CopyFrom(Points);
            PointReal movePt;
            MoveControlPoint(out movePt);
            vect.Add(movePt);
            return vect;
        }

        public override ControlPointType GetControlPointType(int index)
        {
            // With 3 vertices, indices 0 to 2 move a vertex, index 3 (the centroid handle) moves
            // the whole item, and anything else is INVALID.
            ControlPointType type = ControlPointType.INVALID;
            if (index >= 0 && index < Points.Count)
                type = ControlPointType.MOVE_VERTEX;
            else if (index == Points.Count)
                type = ControlPointType.MOVE_ITEM;
            return type;
        }

        public override void Initialize()
        {
            this.PenStyle.CopyFrom(TimelineGlobals.Preferences.Default.PenStyle);
        }

        protected void MoveControlPoint(out PointReal movePt)
        {
            this.Centroid(out movePt);
        }

        public override int PointCode(PointReal point, double aperture, ref double distance,
            bool selectPickingInside, bool useDrawPoints)
        {
            // A base result of -2 or greater is returned as is; otherwise the hit is decided by
            // distance to the polyline, using either the draw points or the stored points.
            int hit = base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
            if (hit >= -2) return hit;
            Vector vect = useDrawPoints ? this.DrawPoints : this.Points;
            return vect.PointOnPolyLine2D(point, ref distance, aperture, TransformMatrix);
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            // The pen style is read after the base data, mirroring SaveToStream; changing either
            // order breaks existing streams.
            base.LoadFromStream(reader);
            PenStyle.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            PenStyle.SaveToStream(writer);
        }

        #endregion
    }
}
