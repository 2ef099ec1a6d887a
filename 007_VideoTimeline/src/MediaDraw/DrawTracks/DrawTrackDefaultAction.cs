/*
 * Implements the timeline's default pointer tool. A click picks and selects tracks, a drag over
 * empty space (or with Ctrl held) draws a rubber-band frame that selects what it touches, and a
 * drag on a selected track or on a sizer handle moves or scales the selection. The mouse, key and
 * paint handlers share one state machine: _SelectionMode (None, Rubber, Dragging), _TransformType,
 * and the reference points _ReferenceStart and _ReferenceEnd, which SetCurrentPoint updates on
 * each move. DrawSelectionRubberBanding turns those points into a matrix on the _Sizer rectangle
 * for the preview; on mouse up or an arrow key it applies the same matrix to every selected track.
 * UpdateSizerPos then refits the sizer to the new selection, and a timer pans the view while a
 * drag is outside the control.
 */
using System;
using VideoTimeline.Engine;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Timers;
using VideoTimeline.Engine.Editor;
using VideoTimeline.Engine.Components;
using SelectionMode = Lorbefen.BrimeNia.WinForms.SelectionMode;
using SnapType = VideoTimeline.CommanderCore.SnapType;

namespace VideoTimeline.MediaDraw.DrawTracks
{
    /// <summary>
    /// DrawTrackDefaultAction
    /// </summary>
    public class DrawTrackDefaultAction : DrawTrackAction
    {
        /// <summary>
        /// Pick tolerance passed to Utils.DrawFindTrackItem when a click looks for a track under
        /// the pointer; Init sets it to 4.
        /// </summary>
        private byte _Aperture;
        /// <summary>
        /// Candidate list handed to DrawFindTrackItem; it is set to null before each pick, and the
        /// click-through and sorting branches read it only when it is non-null.
        /// </summary>
        private List<DrawTrackOidPair> _StackedSelList;
        /// <summary>
        /// Every handler branches on this: None when idle, Rubber while a selection frame is drawn,
        /// Dragging while the sizer or the selection is being transformed; MouseUp and Escape
        /// return it to None.
        /// </summary>
        private SelectionMode _SelectionMode;      // SelectionMode aktuální režimu výběru
        /// <summary>
        /// Closed five-point polygon drawn as the rubber-band frame; SetCurrentPoint rewrites its
        /// corners and MouseMove recolours it when the drag direction flips.
        /// </summary>
        private DrawTrackItem _Frame;              // aktuální výběrová plocha obdélník
        /// <summary>
        /// Selects which slot of _UsedPts SetCurrentPoint writes: 0 on mouse down, which fills both
        /// corners, then 1, so later moves shift only the far corner.
        /// </summary>
        private int _CurrentIndex;                 // aktuální index pro vystupní parametr pole PointReal[]
        /// <summary>
        /// The two rubber-band corners in real coordinates, in drag order rather than min/max
        /// order; MouseUp reorders them into a box.
        /// </summary>
        private PointReal[] _UsedPts;              // vstup/výstup pole PointReal[]
        /// <summary>
        /// Pixel position of the last left press; MouseMove starts a delayed drag only after the
        /// pointer is more than 2 pixels away from it on either axis.
        /// </summary>
        private System.Drawing.Point _MouseDownPos;//pozice akce
        /// <summary>
        /// The same press in real coordinates; it becomes _ReferenceStart when a delayed drag
        /// starts in MouseMove.
        /// </summary>
        private PointReal _RealMouseDownPos;
        /// <summary>
        /// Fixed point of the current transform: the press point for a move, the opposite edge for
        /// a scale, the pivot for a rotation.
        /// </summary>
        private PointReal _ReferenceStart;         // pozice pro výpočet posunu
        private PointReal _ReferenceEnd;           // pozice pro výpočet posunu
        /// <summary>
        /// Axis a scale is restricted to; the handles in this file set AxisX, which keeps scaleY at
        /// 1.
        /// </summary>
        private ScaleAxis _ScaleAxis;
        /// <summary>
        /// Armed by a single click that selects a track, or by AutoStartMoving; cleared once
        /// MouseMove turns it into a drag or the button is released.
        /// </summary>
        private bool _CanMove;
        /// <summary>
        /// Hollow rectangle around the selection whose control points act as the scale and move
        /// handles; its TransformMatrix carries the live preview transform.
        /// </summary>
        private DrawRectangleTrackItem _Sizer;
        private TransformType _TransformType;
        /// <summary>
        /// Span between the scale reference points when the handle was grabbed; it is the divisor
        /// for the scale factors, and a span of 0 gives factor 0.
        /// </summary>
        private double _ReferenceLengthX;
        private double _ReferenceLengthY;
        /// <summary>
        /// Reset to false at the start of each paint, so that ShowSizer adds the sizer to the
        /// rubber list again on that paint.
        /// </summary>
        private bool _ShowingSizer;                // Označuje že se zobrazuji sizery
        private RectReal _LastBounds;
        /// <summary>
        /// Last horizontal direction of the rubber drag, kept so the frame style is changed only
        /// when the direction flips.
        /// </summary>
        private GoingDirection _GoingDirection = GoingDirection.None;
        /// <summary>
        /// Fires every 100 ms while a drag is outside the control and pans the view; StartAutoDrag
        /// creates it and StopAutoDrag disposes it.
        /// </summary>
        private System.Timers.Timer _ScrollingTimer;
        private bool _AutoDrag;
        /// <summary>
        /// Pointer position in client pixels at the last move outside the control; each tick
        /// measures how far past each edge it lies.
        /// </summary>
        private System.Drawing.Point _LastMousePoint;
        /// <summary>
        /// Re-entry guard: a tick is skipped while the previous pan is still running.
        /// </summary>
        private bool _Updating;
        /// <summary>
        /// Layer names passed to Commander.SelectInFrame when a rubber-band selection ends.
        /// </summary>
        private List<string> _SelectedLayers = new List<string>();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Standarní konstruktor
        /// </summary>
        public DrawTrackDefaultAction()
        {
            // The designer container is set up first, then Init wires the handlers and builds the
            // frame.
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Konstruktor přídající komponenty do components
        /// </summary>
        /// <param name="container">Container do které se přídávají komponenty</param>
        public DrawTrackDefaultAction(System.ComponentModel.IContainer container)
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Shared setup for both constructors; it must run only once per instance, because each
        /// call subscribes the handlers again.
        /// </summary>
        private void Init()
        {
            SnapAlways = true;
            // Two slots: index 0 is the press corner of the rubber band and index 1 the current
            // corner.
            _UsedPts = new PointReal[2];
            _Aperture = 4;
            // registrace eventů
            MouseDown += new MouseEventHandler(DefaultAction_MouseDown);
            MouseMove += new MouseEventHandler(DefaultAction_MouseMove);
            MouseUp += new MouseEventHandler(DefaultAction_MouseUp);
            KeyPress += new KeyPressEventHandler(DefaultAction_KeyPress);
            KeyUp += new KeyEventHandler(DefaultAction_KeyUp);
            Paint += new PaintEventHandler(DefaultAction_Paint);
            //registrace selekce
            _Frame = new DrawPolygonTrackItem(new PointReal[] { PointReal.Empty, 
                                                      PointReal.Empty, 
                                                      PointReal.Empty, 
                                                      PointReal.Empty, 
                                                      PointReal.Empty });
            // The frame has five points so that the outline closes on itself; SetCurrentPoint
            // writes the first corner again into index 4. It is drawn with the rubber pen weight
            // and a dashed line.
            _Frame.PenStyle.Thickness = TimelineGlobals.Preferences.RubberPenWeight;
            _Frame.PenStyle.DashStyle = DashStyle.Dash;
            _Frame.BrushStyle.Style = FillStyle.Solid;

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Indikuje že se zobrazuji sizery
        /// </summary>
        public bool ShowingSizer
        {
            get { return _ShowingSizer; }
            set
            {
                // Only stores the flag; the sizer is not added to or removed from the rubber list
                // here.
                _ShowingSizer = value;
            }
        }

        /// <summary>
        /// Layers selection
        /// </summary>
        public List<string> SelectedLayers
        {
          // Returns the live list, so callers can change in place the layers used by the next
          // rubber-band selection.
          get { return _SelectedLayers; }
        }

        /// <summary>
        /// Přichytí úhel na nejbližší rastr
        /// </summary>
        /// <param name="point">Bod u kterého se má zjistit úhel</param>
        private void AdjustAngle(ref PointReal point)
        {
            // The angle is stepped only while Ctrl is held during a rotation; otherwise the point
            // is left unchanged.
            if ((Control.ModifierKeys & Keys.Control) != 0 && _TransformType == TransformType.Rotation)
            {
                // umožní nastavit úhel otáčení po 22.5 stupních, jestliže je nastaven klíč control

                const double beta = System.Math.PI / 8.0; // 22.5 stupňů v radiánech
                // Rounds the angle from the pivot to the nearest multiple of pi/8. For example,
                // 0.5 rad / 0.3927 ≈ 1.27, which rounds to 1 and gives 0.3927 rad, or 22.5
                // degrees.
                double angle = Math.Round(_ReferenceStart.Angle2D(point) / beta) * beta;
                double radius = Globals.Dist2D(_ReferenceStart, point);

                // Rebuilds the point at its original radius on the rounded angle, so only its
                // direction changes.
                point = new PointReal(_ReferenceStart.X + radius * System.Math.Cos(angle),
                                      _ReferenceStart.Y + radius * System.Math.Sin(angle));
            }
        }

        /// <summary>
        /// Vrací pro sizer bod v kterém se na něm aktuální pozice myši nachází
        /// </summary>
        private int DefaultAction_PointCode(DrawTrackItem item, PointReal Pt, PointReal aperture, ref PointReal distance, bool SelectPickingInside)
        {

            // -3 means no handle was hit; callers reject it with their ptCode >= 0 test. It is
            // also returned when there is no sizer.
            int result = -3;

            if (_Sizer == null) return result;

            // The best distance starts one unit beyond the aperture, so the first control point
            // inside the aperture always becomes the current best.
            PointReal newDistance
                = new PointReal(Math.Min(double.MaxValue, aperture.X + 1), Math.Min(double.MaxValue, aperture.Y + 1));

            // Control points come from _Sizer and are mapped through its TransformMatrix, so hits
            // are tested where the handles sit during a preview.
            Vector ControlPoints = _Sizer.GetControlPoints();

            for (int i = 0; i < ControlPoints.Count; i++)
                if (Pt.IsNearPoint2D(MatrixReal.TransformPoint2D(ControlPoints[i], _Sizer.TransformMatrix), aperture, ref distance))
                {
                    // A control point replaces the current best only when it is closer on both
                    // axes.
                    if (distance.X < newDistance.X && distance.Y < newDistance.Y)
                    {
                        result = i;
                        newDistance = distance;
                    }
                }

            return result;
        }

        /// <summary>
        /// Show the rubber before doing the transformation
        /// </summary>
        /// <param name="alsoShowSizer">True if it has to show the sizer as well</param>
        public void ShowRubberSelection(bool alsoShowSizer)
        {
            // The preview matrix is set only when transforming is allowed; with false,
            // DrawSelectionRubberBanding just updates the sizer matrix and invalidates the
            // control.
            if (Commander.DefaultCanTransform)
                DrawSelectionRubberBanding(false, true);

            if (alsoShowSizer)
                ShowSizer(true);
        }

        /// <summary>
        /// Hide the rubber selection
        /// </summary>
        /// <param name="applyTransform">true if the transformation should be applied</param>
        private void HideRubberSelection(bool applyTransform)
        {
            // With applyTransform, the selected tracks receive the matrix first, and then the
            // sizer bakes its own matrix in through ApplyTransform.
            if (Commander.DefaultCanTransform && applyTransform)
                DrawSelectionRubberBanding(applyTransform, true);

            if (applyTransform && _Sizer != null)
                _Sizer.ApplyTransform();

            // Clearing the rubber list removes the sizer, the frame and any guide lines, whether
            // or not anything was applied.
            Commander.TrackControl.ClearRubberList();
        }

        /// <summary>
        /// Show the sizer
        /// </summary>
        /// <param name="updateTrackControl">true if the tracks have to be updated</param>
        private void ShowSizer(bool updateTrackControl)
        {
            // only show the sizer when it's permitted and from the selection mode
            if (!Commander.DefaultCanTransform || _Sizer == null || _ShowingSizer)
                return;

            // Vertex numbers and rubber fill are switched off only while the sizer is added, then
            // restored. The sizer therefore draws hollow and without handle numbers, while the
            // shared preferences stay as they were for other rubber items.
            bool hideControlPointsNumbers = Commander.TrackControl.HideVertexNumber;
            Commander.TrackControl.HideVertexNumber = true; // hide control points numbers

            Color oldFillColor = TimelineGlobals.Preferences.RubberFillColor;
            TimelineGlobals.Preferences.RubberFillColor = Color.Empty;
            Commander.TrackControl.Add2RubberList(_Sizer, false, true, true);
            TimelineGlobals.Preferences.RubberFillColor = oldFillColor;

            Commander.TrackControl.HideVertexNumber = hideControlPointsNumbers;

            // Marks the sizer as added, so repeated calls before the next paint do not add it
            // twice.
            _ShowingSizer = true;
        }

        /// <summary>
        /// Show the rubber selection
        /// </summary>
        /// <param name="applyTransform">If the transformation should be applied to the selected tracks</param>
        /// <param name="CheckShiftState">Check for shift key</param>
        private void DrawSelectionRubberBanding(bool applyTransform, bool CheckShiftState)
        {
            DrawBaseTrackItem item;

            double width, height, scaleX, scaleY;
            double scale;
            bool somethingHappened;
            // Stays the identity unless one of the three transform branches below replaces it.
            MatrixReal m = MatrixReal.IDENTITY_MATRIX2D;
            RectReal rect;

            DrawTrackControl ctrl = Commander.TrackControl;

            // mode swap
            if (_SelectionMode != SelectionMode.Dragging || ctrl == null)
                return;

            // Holding Shift during a scale selects the uniform-scale branch below.
            bool CheckModifiers = (Control.ModifierKeys & Keys.Shift) != 0;

            // Move: the horizontal drag offset is snapped at the sizer's (Xmin, Ymax) corner and
            // then clamped to the timeline limits.
            if (_TransformType == TransformType.Translation)
            {
                int firstTrack = 0;
                int lastTrack = 0;

                // The sizer is created if it is missing; otherwise its previous preview matrix is
                // dropped, so each call starts from an untransformed sizer.
                if (_Sizer == null)
                    UpdateSizerPos();
                else
                    _Sizer.TransformMatrix = null;

                // Raw drag offset in real units, end minus start.
                width = _ReferenceEnd.X - _ReferenceStart.X;
                height = _ReferenceEnd.Y - _ReferenceStart.Y;

                if (ctrl.Selection.Count > 0)
                {
                    firstTrack = (int)(Math.Abs(_ReferenceStart.Y) / ctrl.TrackHeight);
                    lastTrack = (int)(Math.Abs(_ReferenceEnd.Y) / ctrl.TrackHeight);

                    double boundsSelection;

                    lastTrack = firstTrack;

                    // The sizer is reset to the exact bounds of the selection before the offset is
                    // applied.
                    rect = ctrl.Selection.GetExactBounds(0, true);

                    boundsSelection = (lastTrack - firstTrack) * ctrl.TrackHeight;

                    rect.Ymin -= boundsSelection;
                    rect.Ymax -= boundsSelection;

                    _Sizer.BeginUpdate();
                    _Sizer.Points[0] = rect.Emin;
                    _Sizer.Points[1] = rect.Emax;
                    _Sizer.EndUpdate();
                }

                // The vertical offset is dropped, so before snapping the move shifts only along X.
                height = 0.0;
                RectReal sizerRect = _Sizer.Bounds;
                sizerRect = Globals.TransformBoundingBox2D(sizerRect, Globals.Translate2D(width, height));
                // The point that gets snapped is the sizer's left edge at its Ymax, so tracks snap
                // by their start rather than by the pointer.
                var snapCursorStart = new PointReal(sizerRect.Xmin, sizerRect.Ymax);
                SnapType snappedType;
                PointReal pointSnapFrom, pointSnapTo;
                PointReal pointSnapped = Commander.GetSnappedPoint(snapCursorStart, true, false, out snappedType, out pointSnapFrom, out pointSnapTo);

                // Snapped minus unsnapped gives the correction. For example, a raw width of 10
                // moves Xmin from 5 to 15; a snap to 16 adds 1.
                double pointSnappedWidth = pointSnapped.X - snapCursorStart.X;
                double pointSnappedHeight = pointSnapped.Y - snapCursorStart.Y;

                sizerRect = Globals.TransformBoundingBox2D(sizerRect, Globals.Translate2D(pointSnappedWidth, pointSnappedHeight));

                // The final offset is measured against the sizer's own bounds; in the example
                // above, width becomes 11.
                width = sizerRect.Xmin - _Sizer.Bounds.Xmin;
                height = sizerRect.Ymax - _Sizer.Bounds.Ymax;

                m = MatrixReal.Translate2D(width, height);
                _Sizer.TransformMatrix = m;

                // Bounds are read again after the matrix is set, to check the moved sizer against
                // the timeline limits.
                rect = _Sizer.Bounds;
                double delta = 0.0;
                bool changed = false;

                // An overhang left of X = 0 is added back to the offset; for example, Xmin -3 adds
                // 3 to width.
                if (rect.Xmin < 0)
                {
                    delta = rect.Xmin;
                    width -= delta;
                    changed = true;
                }

                delta = 0.0;

                // Likewise, a Ymax above 0 is subtracted, which keeps the moved sizer at or below
                // Y = 0.
                if (rect.Ymax > 0)
                {
                    delta = rect.Ymax;
                    height -= delta;
                    changed = true;
                }

                // The matrix is rebuilt only if a clamp changed the offset.
                if (changed)
                {
                    m = MatrixReal.Translate2D(width, height);
                    _Sizer.TransformMatrix = m;
                }
            }
            // if is rotating
            else if (_TransformType == TransformType.Rotation)
            {
                // angle1 is the direction of a horizontal line from the pivot toward the sizer's
                // Emax.X, and angle2 the direction from the pivot to the pointer; their difference
                // is the rotation applied about _ReferenceStart.
                double angle1 = _ReferenceStart.Angle2D(new PointReal(_Sizer.Bounds.Emax.X, _ReferenceStart.Y));
                double angle2 = _ReferenceStart.Angle2D(_ReferenceEnd);

                m = MatrixReal.Rotate2D(angle2 - angle1, _ReferenceStart);
                
                if (_Sizer != null)
                {
                    _Sizer.TransformMatrix = m;
                }
            }
            // if it's scaling
            else if (_TransformType == TransformType.Scaling)
            {
                // Each scale factor is the current reach divided by the reach at grab time.
                // Grabbing the left handle of a sizer spanning X 10 to 30 gives start 30 and
                // length 20; dragging to X 0 gives 30 / 20 = 1.5 about X 30. A reference length of
                // 0 gives factor 0.
                scaleX = _ReferenceLengthX > 0 ? Math.Abs(_ReferenceEnd.X - _ReferenceStart.X) / _ReferenceLengthX : 0;
                scaleY = _ReferenceLengthY > 0 ? Math.Abs(_ReferenceEnd.Y - _ReferenceStart.Y) / _ReferenceLengthY : 0;

                // A uniform scale puts the larger factor on both axes; this happens only for
                // AxisAll, with Shift held and no active snap.
                if (_ScaleAxis == ScaleAxis.AxisAll && !Commander.IsSnapped() && CheckModifiers)
                {
                    scale = scaleX > scaleY ? scaleX : scaleY;

                    scaleX = scale;
                    scaleY = scale;
                }
                // if the x axis is constrained
                else if (_ScaleAxis == ScaleAxis.AxisX)
                    scaleY = 1;
                // if the y axis is constrained
                else if (_ScaleAxis == ScaleAxis.AxisY)
                    scaleX = 1;

                // Scaling about _ReferenceStart keeps the opposite edge fixed.
                m = MatrixReal.Scale2D(scaleX, scaleY, _ReferenceStart);

                // set the transformation
                if (_Sizer != null)
                {
                    _Sizer.TransformMatrix = m;
                }
            }

            // Preview only: the matrix stays on the sizer and the control is invalidated to redraw
            // it.
            if (!applyTransform)
            {
                ctrl.Invalidate();
            }
            else
            {
                  somethingHappened = false;

                // Apply: every selected track gets the same matrix, bakes it into its item,
                // refreshes the item's bounds and writes the item back to the track.
                foreach (DrawTrack track in ctrl.Selection)
                {
                    item = track.GetDrawTrackItem(ctrl);
                    // Tracks that have no draw item for this control are skipped.
                    if (item == null)
                        continue;

                    if (_TransformType == TransformType.Translation ||
                        _TransformType == TransformType.Rotation ||
                        _TransformType == TransformType.Scaling)
                    {
                        item.TransformMatrix = m;
                    }

                    if (!somethingHappened)
                    {
                        somethingHappened = true;
                    }

                    item.ApplyTransform();
                    item.UpdateBounds();
                    item.Enabled = true;

                    // The transformed item is handed back to its track.
                    track.UpdateTrackItem(item);
                }
            }
        }

        /// <summary>
        /// Obsluha události kláves
        /// </summary>
        private void DefaultAction_KeyPress(object sender, KeyPressEventArgs e)
        {
            //esc - cancel
            if (e.KeyChar != Convert.ToChar(Keys.Escape))
                return;

            // Escape cancels: a running drag is dropped without applying, the sizer is removed,
            // the mode returns to None, and the whole selection is cleared with its old area
            // repainted. Any other key returns earlier.
            RectReal bbox;
            DrawTrackControl ctrl = Commander.TrackControl;

            // check the selection mode
            if (_SelectionMode == SelectionMode.Dragging)
                HideRubberSelection(false);

            // remove the sizer
            if (_Sizer != null)
            {
                _Sizer = null;
                Commander.TrackControl.Refresh();
            }

            _SelectionMode = SelectionMode.None;

            if (ctrl.Selection.Count > 0)
            {
                // Bounds are read before Clear, so the area the selection occupied can still be
                // repainted.
                bbox = ctrl.Selection.GetBounds(4, false);
                ctrl.Selection.Clear();
                if (!bbox.IsInvalid())
                    ctrl.RepaintRect(bbox);
            }
            ctrl.Cursor = Cursors.Default;
            Commander.StatusMessage = string.Empty;
        }


        /// <summary>
        /// Obsluha události key up
        /// </summary>
        private void DefaultAction_KeyUp(object sender, KeyEventArgs e)
        {
            double moveX;
            double moveY;
            int step;
            DrawTrackControl ctrl = Commander.TrackControl;
            // Arrow keys act only on a non-empty selection.
            if (ctrl == null || ctrl.Selection.Count == 0)
                return;

            // until there is no way to avoid the dragging we simulate it through DrawTrack modifications
            if (e.KeyValue == 38 || e.KeyValue == 40 || e.KeyValue == 39 || e.KeyValue == 37)
            {
                // Key values 37 to 40 are the Left, Up, Right and Down arrows. One press moves 1
                // pixel, or 10 with Ctrl, converted to real units separately for each axis.
                step = e.Control ? 10 : 1;
                moveX = ctrl.Grapher.DistToRealX(step);
                moveY = ctrl.Grapher.DistToRealY(step);

                // Down moves toward negative Y and Up toward positive Y, following the real axis;
                // Left negates X, and each key zeroes the other axis.
                if (e.KeyCode == Keys.Down)
                {
                    moveX = 0.0;
                    moveY = -moveY;
                }
                else if (e.KeyCode == Keys.Up)
                {
                    moveX = 0.0;
                }
                else if (e.KeyCode == Keys.Right)
                {
                    moveY = 0.0;
                }
                else if (e.KeyCode == Keys.Left)
                {
                    moveY = 0.0;
                    moveX = -moveX;
                }

                // saves the current values
                SelectionMode selectionMode = _SelectionMode;
                // The arrow move runs as a one-off translation drag. The current mode, transform
                // type and reference points are saved, replaced with a move of (moveX, moveY),
                // applied through DrawSelectionRubberBanding(true, ...), and restored afterwards.
                _SelectionMode = SelectionMode.Dragging;

                var oldTransformType = _TransformType;
                _TransformType = TransformType.Translation;
                PointReal oldRefStart = _ReferenceStart;
                _ReferenceStart = PointReal.Empty;
                PointReal oldRefEnd = _ReferenceEnd;
                _ReferenceEnd = new PointReal(moveX, moveY);
                RectReal selBounds1, selBounds2, dirty;
                // Bounds before and after the move are merged into one dirty box, starting from
                // RectReal.Invalid, so both the old and the new positions get repainted.
                selBounds1 = ctrl.Selection.GetBounds(4, false);
                DrawSelectionRubberBanding(true, false);
                selBounds2 = ctrl.Selection.GetBounds(4, false);

                dirty = RectReal.Invalid;
                Globals.MaxBound(ref dirty.Emax, selBounds1.Emax);
                Globals.MinBound(ref dirty.Emin, selBounds1.Emin);
                Globals.MaxBound(ref dirty.Emax, selBounds2.Emax);
                Globals.MinBound(ref dirty.Emin, selBounds2.Emin);

                // sets the previous values
                _SelectionMode = selectionMode;
                _TransformType = oldTransformType;
                _ReferenceStart = oldRefStart;
                _ReferenceEnd = oldRefEnd;


                // The sizer is rebuilt from scratch around the moved selection.
                _Sizer = null;
                UpdateSizerPos();
                ctrl.RepaintRect(dirty);
            }
        }

        /// <summary>
        /// Finds the interior vertex of a polyline nearest to Pt, skipping the first and last
        /// points. It returns -3 when none lies within the aperture and uses the same
        /// closer-on-both-axes rule as DefaultAction_PointCode.
        /// </summary>
        private int MyOwnPointCode(DrawPolylineTrackItem pti, PointReal Pt, PointReal Aperture, ref PointReal Distance, bool SelectPickingInside)
        {
            int result = -3;

            PointReal newDistance = new PointReal(Math.Min(double.MaxValue, Aperture.X + 1), Math.Min(double.MaxValue, Aperture.Y + 1));

            for (int i = 1; i < pti.Points.Count - 1; i++)
            {
                if (Pt.IsNearPoint2D(Globals.TransformPoint2D(pti.Points[i], pti.TransformMatrix), Aperture, ref Distance))
                {
                    if (Distance.X < newDistance.X && Distance.Y < newDistance.Y)
                    {
                        result = i;
                        newDistance = Distance;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Handles the mouse down event
        /// </summary>
        private void DefaultAction_MouseDown(object sender, MouseEventArgs e)
        {
            PointReal pt;
            // Only the left button starts picking, dragging or a rubber-band selection.
            if (e.Button != MouseButtons.Left) 
              return;

            int oid;
            // Copied first, so the handle test below sees whether the sizer was on screen at the
            // moment of the press.
            bool showingSizer = _ShowingSizer;
            RectReal modified = RectReal.Invalid;

            DrawTrackControl ctrl = Commander.TrackControl;

            // obtaining the position of the click
            _MouseDownPos = new System.Drawing.Point(e.X, e.Y);

            DrawTrack track;
            DrawTrack stackedTrack;
            int stackedItems;
            int stackedOid;
            int layerOffset;

            stackedItems = 0;
            stackedTrack = null;
            stackedOid = 0;

            // if using rubber band selection
            if (_SelectionMode == SelectionMode.Rubber)
            {
                Commander.TrackControl.Repaint();
            }

            // The press in real coordinates, taken from Commander rather than from e.
            pt = Commander.CurrentPoint;
            _RealMouseDownPos = pt;

            // if we are not in transformation
            if (_SelectionMode == SelectionMode.None)
            {
                // check whenever the default action can transform
                if (Commander.DefaultCanTransform && showingSizer)
                {
                    // obtaining the aperture for checks
                    int app = TimelineGlobals.Preferences.ApertureWidth / 2;
                    // Half the aperture width in pixels, converted per axis; ApertureWidth 9 gives
                    // 4 pixels after integer division. The next line scales it by sqrt(2) to the
                    // half-diagonal of the aperture square.
                    PointReal aperture = new PointReal(ctrl.Grapher.DistToRealX(app), ctrl.Grapher.DistToRealY(app));
                    PointReal maxSearchArea = aperture;
                    maxSearchArea = new PointReal(Math.Sqrt(2) * maxSearchArea.X, Math.Sqrt(2) * maxSearchArea.Y);

                    PointReal distance = PointReal.Empty;

                    // A handle counts as hit only if the returned distance lies within the widened
                    // box on both axes.
                    int ptCode = DefaultAction_PointCode(_Sizer, pt, maxSearchArea, ref distance, true);

                    // if clicked on the sizer
                    if (ptCode >= 0 && distance.X <= maxSearchArea.X && distance.Y <= maxSearchArea.Y)
                    {
                        // The reordered sizer bounds supply the edge coordinates for the scale
                        // reference points.
                        RectReal sizerBounds = Globals.ReorderRect2D(_Sizer.Bounds);

                        switch (_Sizer.GetControlPointType((byte)ptCode))
                        {
                            //
                            // Stretch/scale
                            //
                            case ControlPointType.Special:

                                switch (ptCode)
                                {
                                    // Handle 0 grabs the left edge: the right edge at mid-height
                                    // is the fixed point and the left edge is the moving end.
                                    case 0:
                                        _ReferenceStart = new PointReal(sizerBounds.Emax.X, (sizerBounds.Emin.Y + sizerBounds.Emax.Y) / 2);
                                        _ReferenceEnd = new PointReal(sizerBounds.Emin.X, (sizerBounds.Emin.Y + sizerBounds.Emax.Y) / 2);
                                        _ScaleAxis = ScaleAxis.AxisX;
                                        break;
                                    // Handle 1 is the mirror case: the left edge is fixed and the
                                    // right edge moves.
                                    case 1:
                                        _ReferenceStart = new PointReal(sizerBounds.Emin.X, (sizerBounds.Emin.Y + sizerBounds.Emax.Y) / 2);
                                        _ReferenceEnd = new PointReal(sizerBounds.Emax.X, (sizerBounds.Emin.Y + sizerBounds.Emax.Y) / 2);
                                        _ScaleAxis = ScaleAxis.AxisX;
                                        break;
                                }

                                // The grab-time spans; Y is 0 for these horizontal handles, and
                                // the AxisX constraint keeps scaleY at 1 regardless.
                                _ReferenceLengthX = Math.Abs(_ReferenceStart.X - _ReferenceEnd.X);
                                _ReferenceLengthY = Math.Abs(_ReferenceStart.Y - _ReferenceEnd.Y);

                                _LastBounds = ctrl.Selection.GetBounds(4, false);
                                _SelectionMode = SelectionMode.Dragging;
                                _TransformType = TransformType.Scaling;
                                _CurrentIndex = 1;
                                break;
                            //
                            // Translation
                            //
                            case ControlPointType.Translation:
                                // The move handle uses the sizer's centroid as both start and end,
                                // so the preview starts at zero offset.
                                _Sizer.Centroid(out _ReferenceStart);
                                RectReal rc = Globals.ReorderRect2D(_Sizer.Bounds);
                                _ReferenceEnd = _ReferenceStart;

                                _LastBounds = ctrl.Selection.GetBounds(4, false);
                                _SelectionMode = SelectionMode.Dragging;
                                _TransformType = TransformType.Translation;
                                break;
                        }

                        // The sizer drag starts here, so track picking is skipped.
                        ShowRubberSelection(true);
                        return;
                    }
                    // A press that misses the sizer reports a change with no track before picking
                    // starts.
                    Commander.TrackControl.OnTrackItemChanged(null, RectReal.Empty);
                }


                
                if (_StackedSelList != null)
              _StackedSelList = null;
                // odchyt objektu
              bool pick = Utils.DrawFindTrackItem(ctrl, pt.X, pt.Y, _Aperture, string.Empty, out track, out oid, out layerOffset, _StackedSelList, FindOptions.None);
                // Bounds of the selection before this click, used at the end to repaint whatever
                // changed.
                RectReal rect = RectReal.Empty;

                if (ctrl.Selection.Count > 0) 
                rect = ctrl.Selection.GetBounds(4, false);

                bool multiselect;

                // With Ctrl held, a press over a track also goes to the rubber-band branch below.
                multiselect = (Control.ModifierKeys & Keys.Control) != 0;

                if (pick && !multiselect)// zákaz multiselectu
                {
                    _CanMove = false;
                    //
                    // Click-through
                    //
                    bool clickThrough = false;

                    if (e.Clicks == 1 &&_StackedSelList != null && stackedItems == 1 && _StackedSelList.Count > 1)
                    {

                        for (int i = 0; i < _StackedSelList.Count; i++)
                        {
                            DrawTrackOidPair o = _StackedSelList[i];

                            if (stackedTrack != o.Track || stackedOid != o.Oid)
                                continue;

                            // The entry after the matched one is taken, wrapping from the last
                            // back to 0.
                            int idx = (i < (_StackedSelList.Count - 1) ? i + 1 : 0);
                            o = _StackedSelList[idx];

                            track = o.Track;
                            oid = o.Oid;
                            clickThrough = true;
                            break;
                        }
                    }
                    //
                    // Toggle selection
                    //
                    if ((Control.ModifierKeys & Keys.Shift) != 0)
                    {
                        // Shift toggles the picked track; modified holds the selection bounds
                        // before a removal or after an add, so the repaint covers the affected
                        // area.
                        if (ctrl.Selection.IsSelected(track))
                        {
                            modified = ctrl.Selection.GetBounds(4, false);
                            ctrl.Selection.Unselect(track);
                        }
                        else
                        {
                            ctrl.Selection.Add(track);
                            modified = ctrl.Selection.GetBounds(4, false);
                        }
                    }
                    //
                    // Track
                    //
                    else
                    {
                        //
                        // when a double click is performed the track doesn't start moving
                        //
                        if (e.Clicks == 1 && Commander.DefaultCanTransform && !clickThrough && ctrl.Selection.IsSelected(track))
                        {
                            // A single click on an already selected track starts a move at once,
                            // with the press as both reference points.
                            _LastBounds = ctrl.Selection.GetBounds(4, false);
                            _SelectionMode = SelectionMode.Dragging;
                            _TransformType = TransformType.Translation;
                            _ReferenceStart = pt;
                            _ReferenceEnd = pt;

                            ShowRubberSelection(true);

                        }
                        else
                        {
                            // multiselect down
                            if (!clickThrough && e.Clicks == 1 && _StackedSelList != null && _StackedSelList.Count > 1)
                            {
                                // sorts by area
                                _StackedSelList.Sort();

                                // Walking backward through the sorted list, the entry before the
                                // picked one is chosen, wrapping to the last; if the pick is not
                                // found, the last entry is used.
                                bool idxFound = false;
                                int tid = 0;
                                // searches the area of the track which was clicked the first in the sorted list
                                for (int i = _StackedSelList.Count - 1; i >= 0; i--)
                                {
                                    if (track != _StackedSelList[i].Track || oid != _StackedSelList[i].Oid)
                                        continue;

                                    // sets the next track item to select
                                    tid = i > 0 ? i - 1 : _StackedSelList.Count - 1;
                                    track = _StackedSelList[tid].Track;
                                    oid = _StackedSelList[tid].Oid;

                                    idxFound = true;
                                    break;
                                }

                                if (!idxFound)
                                {
                                    tid = _StackedSelList.Count - 1;
                                    track = _StackedSelList[tid].Track;
                                    oid = _StackedSelList[tid].Oid;
                                }
                            }

                            // Otherwise the selection becomes just this track, with the clear and
                            // the add inside one BeginUpdate/EndUpdate pair.
                            ctrl.Selection.BeginUpdate();
                            ctrl.Selection.Clear();
                            ctrl.Selection.Add(track);
                            ctrl.Selection.EndUpdate();

                            // A double click raises the control's double-click event for the track
                            // and does not arm a move.
                            if (e.Clicks > 1)
                                ctrl.OnTrackitemDblClick(track, oid);

                            modified = ctrl.Selection.GetBounds(4, false);

                            if (e.Clicks == 1)
                            {
                                // A single click arms a delayed drag; MouseMove starts it once the
                                // pointer travels more than 2 pixels.
                                _CanMove = true;
                                _ReferenceStart = pt;
                            }

                            if (ctrl.Selection.Count == 1)
                            {
                                // With one track selected, its exact bounds are reported as a
                                // changing item.
                                ctrl.OnTrackItemChanging(ctrl.Selection[0], ctrl.Selection.GetBounds(0, true));
                            }
                        }
                    }

                    // Only when no drag was started: the status bar is updated and the changed
                    // area repainted.
                    if (_SelectionMode == SelectionMode.None)
                    {
                        //obnovit status
                        if (ctrl.Selection.Count == 1 && ctrl.Selection.Count == 1)
                        {
                            foreach (DrawTrack track1 in ctrl.Selection) 
                                Commander.StatusMessage = string.Format("Selected Track {0}", track1.Event.Description);  
                        }
                        else
                        {
                            Commander.StatusMessage = string.Format("{0} selected track items", ctrl.Selection.Count);
                        }
                        // If the old and new selection areas overlap, one repaint of
                        // rect.BoxOutBox2D(modified) is made; otherwise each area is repainted on
                        // its own.
                        if (!rect.IsEmpty())
                        {
                            RectReal xpr = rect.IntersectRect(modified);
                            if (!xpr.IsEmpty())
                            {
                                ctrl.RepaintRect(rect.BoxOutBox2D(modified));
                            }
                            else
                            {
                                ctrl.RepaintRect(rect);
                                ctrl.RepaintRect(modified);
                            }

                        }
                        else ctrl.RepaintRect(modified);
                    }
                }
                else
                {
                    // The press missed every track or Ctrl was held: the old selection area is
                    // repainted and a rubber-band frame starts at the press.
                    if (!rect.IsEmpty())
                    {
                        ctrl.RepaintRect(rect);
                    }

                    _SelectionMode = SelectionMode.Rubber;
                    // Index 0 writes the press into both corners, then index 1 makes later moves
                    // drag only the far corner.
                    _CurrentIndex = 0;
                    SetCurrentPoint(ctrl.Grapher, pt, Commander.UseOrto);
                    _CurrentIndex = 1;

                    ctrl.OnTrackItemChanged(null, RectReal.Empty);
                }
            }
        }

        /// <summary>
        /// The timer's Elapsed handler runs on a thread-pool thread, so the pan is marshalled to
        /// the control's thread through Invoke when that is required.
        /// </summary>
        private void StartAutoDrag()
        {
            _AutoDrag = true;

            // 100 ms interval; each tick pans by how far the pointer is outside the client area.
            _ScrollingTimer = new System.Timers.Timer(100);
            _ScrollingTimer.Elapsed += (sender, e) =>
            {
                if (_Updating) return;

                _Updating = true;

                try
                {
                    var ctrl = Commander.TrackControl;
                    double deltaX = 0;
                    double deltaY = 0;
                    int distLeftRight;

                    // If leaving VideoTimelineControl
                    if (_LastMousePoint.X < ctrl.ClientRectangle.Left || _LastMousePoint.X > ctrl.ClientRectangle.Right)
                    {
                        // The horizontal distance is negative left of the control and positive
                        // right of it; 30 pixels past the right edge pans by DistToRealX(30).
                        distLeftRight = _LastMousePoint.X > ctrl.ClientRectangle.Right ? _LastMousePoint.X - ctrl.ClientRectangle.Right : _LastMousePoint.X - ctrl.ClientRectangle.Left;
                        deltaX = ctrl.Grapher.DistToRealX(distLeftRight);
                    }

                    // If leaving VideoTimelineControl
                    int distTopBottom;

                    if (_LastMousePoint.Y < ctrl.ClientRectangle.Top || _LastMousePoint.Y > ctrl.ClientRectangle.Bottom)
                    {
                        // The vertical sign is flipped: Bottom - Y is negative below the control
                        // and Top - Y is positive above it.
                        distTopBottom = _LastMousePoint.Y > ctrl.ClientRectangle.Bottom ? ctrl.ClientRectangle.Bottom - _LastMousePoint.Y : ctrl.ClientRectangle.Top - _LastMousePoint.Y;
                        deltaY = ctrl.Grapher.DistToRealY(distTopBottom);
                    }

                    MethodInvoker method = () => ctrl.Panning(deltaX, deltaY);

                    if (ctrl.InvokeRequired)
                    {
                        ctrl.Invoke(method);
                    }
                    else
                    {
                        method();
                    }
                }
                finally
                {
                    _Updating = false;
                }
            };

            _ScrollingTimer.Start();
        }

        private void StopAutoDrag()
        {
            // Does nothing when no auto-drag is running, so MouseUp can call it every time.
            if (!_AutoDrag) return;
            _AutoDrag = false;

            if (_ScrollingTimer != null)
            {
                _ScrollingTimer.Stop();
                // The timer is disposed and dropped; StartAutoDrag creates a new one on each
                // start.
                _ScrollingTimer.Dispose();
                _ScrollingTimer = null;
            }
        }

        /// <summary>
        /// Same pan calculation as the timer handler in StartAutoDrag, but it calls Panning
        /// directly on the current thread.
        /// </summary>
        private void TickEventHandler(object sender, EventArgs e)
        {
            if (_Updating) return;

            _Updating = true;

            try
            {
                // If leaving VideoTimelineControl
                DrawTrackControl ctrl = Commander.TrackControl;
                double deltaX = 0;
                double deltaY = 0;

                int distLeftRight;

                if (_LastMousePoint.X < ctrl.ClientRectangle.Left || _LastMousePoint.X > ctrl.ClientRectangle.Right)
                {
                    distLeftRight = _LastMousePoint.X > ctrl.ClientRectangle.Right ? _LastMousePoint.X - ctrl.ClientRectangle.Right : _LastMousePoint.X - ctrl.ClientRectangle.Left;
                    deltaX = ctrl.Grapher.DistToRealX(distLeftRight);
                }

                // If leaving VideoTimelineControl
                int distTopBottom;

                if (_LastMousePoint.Y < ctrl.ClientRectangle.Top || _LastMousePoint.Y > ctrl.ClientRectangle.Bottom)
                {
                    distTopBottom = _LastMousePoint.Y > ctrl.ClientRectangle.Bottom ? ctrl.ClientRectangle.Bottom - _LastMousePoint.Y : ctrl.ClientRectangle.Top - _LastMousePoint.Y;
                    deltaY = ctrl.Grapher.DistToRealY(distTopBottom);
                }

                ctrl.Panning(deltaX, deltaY);
            }
            finally
            {
                _Updating = false;
            }
        }

        /// <summary>
        /// Starts a move of the given track as if the user had pressed on it. Any current action is
        /// cancelled through the Escape handler, the track becomes the only selection, and a press
        /// is recorded, so the next MouseMove past 2 pixels starts the drag.
        /// </summary>
        public void AutoStartMoving(DrawTrack track, int oid)
        {
            var ctrl = Commander.TrackControl;

            DefaultAction_KeyPress(ctrl, new KeyPressEventArgs(Convert.ToChar(Keys.Escape)));
            ctrl.Selection.Clear();
            ctrl.Repaint();

            var drawTrackItem = track.GetDrawTrackItem(ctrl);
            if (drawTrackItem == null) return;

            // The recorded press sits 20 pixels to the right of the item's left edge, at its
            // vertical centre, and is kept in both real and pixel form.
            var pt = new PointReal(drawTrackItem.Bounds.Xmin + ctrl.Grapher.DistToRealX(20), drawTrackItem.Bounds.Center.Y);
            var ptPixels = ctrl.Grapher.RealToPoint(pt);

            _MouseDownPos = ptPixels;
            _RealMouseDownPos = pt;

            ctrl.Selection.BeginUpdate();
            ctrl.Selection.Clear();
            ctrl.Selection.Add(track);
            ctrl.Selection.EndUpdate();

            _CanMove = true;
            _ReferenceStart = pt;
            // Set so that MouseMove treats the button as held.
            Commander.IsMouseDown = true;
        }

        /// <summary>
        /// Handles the mouse move event
        /// </summary>
        private void DefaultAction_MouseMove(object sender, MouseEventArgs e)
        {
            PointReal currentPoint;

            DrawTrackControl ctrl = Commander.TrackControl;

            bool itemFound = true;

            // Delayed drag start: transforming is allowed, the button is down, the mode is idle,
            // _CanMove is armed, and the pointer has moved more than 2 pixels from the press.
            if (Commander.DefaultCanTransform && 
                Commander.IsMouseDown && 
                _SelectionMode == SelectionMode.None && 
                _CanMove &&
                (Math.Abs(_MouseDownPos.X - e.X) > 2 || Math.Abs(_MouseDownPos.Y - e.Y) > 2))
            {
                // The sizer is dropped and rebuilt from the current selection instead of being
                // reused.
                if (_Sizer != null)
                    _Sizer = null;

                _LastBounds = ctrl.Selection.GetBounds(4, false);
                _SelectionMode = SelectionMode.Dragging;
                _TransformType = TransformType.Translation;
                // The reference starts at the original press rather than at the current pointer,
                // so the distance moved before the threshold also counts.
                _ReferenceStart = _RealMouseDownPos;

                RectReal newBounds = ctrl.Selection.GetBounds(4, true);

                if (_Sizer == null)
                {
                    UpdateSizerPos();
                }

                PointReal pointSnapped;
                PointReal pointFrom, pointTo;
                SnapType snapType;

                // Snapping is tested at the sizer's left edge at the pointer height; a guide snap
                // is shown as a temporary polyline in the rubber list.
                PointReal sizerTL = new PointReal(_Sizer.Bounds.Xmin, Commander.CurrentPoint.Y);
                pointSnapped = Commander.GetSnappedPoint(sizerTL, true, false, out snapType, out pointFrom, out pointTo);
                if (snapType == SnapType.Guide)
                {
                    DrawPolylineTrackItem pti;
                    PointReal[] points = new PointReal[2];
                    points[0] = pointFrom;
                    points[1] = pointTo;
                    pti = new DrawPolylineTrackItem(points);
                    pti.UpdateBounds();

                    Commander.TrackControl.Add2RubberList(pti, false, false, false);
                }

                // The reference end is then set from Commander.CurrentPoint, not from the snapped
                // point.
                pointSnapped = Commander.CurrentPoint;
                SetCurrentPoint(ctrl.Grapher, pointSnapped, Commander.UseOrto);
                // Sets the preview matrix without adding the sizer again.
                ShowRubberSelection(false);

                // Disarmed so this branch runs only once per drag.
                _CanMove = false;
            }
            // if the mouse is down and in rubber selection
            else if (Commander.IsMouseDown && _SelectionMode == SelectionMode.Rubber)
            {
                currentPoint = Commander.CurrentPoint;
                SetCurrentPoint(ctrl.Grapher, currentPoint, Commander.UseOrto);

                Color clr;
                // The frame style follows the horizontal drag direction. Rightward uses
                // RubberColor with a solid line, leftward uses RubberCrossFrameColor dashed, and
                // both fill with the pen colour at alpha 32 of 255.
                if (_UsedPts[1].X > _UsedPts[0].X)
                {
                    if (_GoingDirection != GoingDirection.Right)
                    {
                        _GoingDirection = GoingDirection.Right;
                        clr = TimelineGlobals.Preferences.RubberColor;
                        _Frame.PenStyle.Color = clr;
                        _Frame.PenStyle.Style = LineStyle.Solid;
                        _Frame.BrushStyle.Color = Color.FromArgb(32, (int)clr.R, (int)clr.G, (int)clr.B);
                    }
                }
                else
                {
                    if (_GoingDirection != GoingDirection.Left)
                    {
                        _GoingDirection = GoingDirection.Left;
                        clr = TimelineGlobals.Preferences.RubberCrossFrameColor;
                        _Frame.PenStyle.Color = clr;
                        _Frame.PenStyle.Style = LineStyle.Dash;
                        _Frame.BrushStyle.Color = Color.FromArgb(32, (int)clr.R, (int)clr.G, (int)clr.B);
                    }
                }

                // The frame is added to the rubber list and the control refreshed to draw it.
                ctrl.Add2RubberList(_Frame);
                Commander.TrackControl.Refresh();
            }
            // if its in dragging mode
            else if (Commander.IsMouseDown && _SelectionMode == SelectionMode.Dragging)
            {
                // While the pointer is outside the client area, its position is stored and the pan
                // timer started once; back inside, the timer is stopped.
                if (!ctrl.ClientRectangle.Contains(new Point(e.X, e.Y)))
                {
                    _LastMousePoint = new Point(e.X, e.Y);
                    if (!_AutoDrag)
                        StartAutoDrag();
                }
                else
                {
                    if (_AutoDrag)
                        StopAutoDrag();
                }

                //
                // if its translating
                //
                if (_TransformType == TransformType.Translation)
                {
                    if (_Sizer == null)
                    {
                        UpdateSizerPos();
                    }

                    PointReal pointSnapped;
                    PointReal pointFrom, pointTo;
                    SnapType snapType;

                    // As at drag start, a guide snap at the sizer's left edge is drawn as a guide
                    // line; in either case the reference end comes from CurrentPoint.
                    PointReal sizerTL = new PointReal(_Sizer.Bounds.Xmin, Commander.CurrentPoint.Y);
                    pointSnapped = Commander.GetSnappedPoint(sizerTL, true, false, out snapType, out pointFrom, out pointTo);

                    if (snapType == SnapType.Guide || snapType == SnapType.Grid)
                    {
                        if (snapType == SnapType.Guide)
                        {
                            DrawPolylineTrackItem pti;
                            PointReal[] points = new PointReal[2];
                            points[0] = pointFrom;
                            points[1] = pointTo;
                            pti = new DrawPolylineTrackItem(points);
                            pti.UpdateBounds();

                            Commander.TrackControl.Add2RubberList(pti, false, false, false);
                        }
                        pointSnapped = Commander.CurrentPoint;
                        SetCurrentPoint(ctrl.Grapher, pointSnapped, Commander.UseOrto);
                    }
                    else
                    {
                        pointSnapped = Commander.CurrentPoint;
                        SetCurrentPoint(ctrl.Grapher, pointSnapped, Commander.UseOrto);
                    }
                }
                //
                // if its rotating
                //
                else
                {
                    // Other transforms use Commander's snapped pointer, with AdjustAngle applying
                    // the Ctrl rotation steps.
                    PointReal pointSnapped;
                    PointReal pointFrom, pointTo;
                    SnapType snapType;

                    pointSnapped = Commander.GetSnappedPoint(out snapType, out pointFrom, out pointTo);
                    if (snapType == SnapType.Guide)
                    {
                        DrawPolylineTrackItem pti;
                        PointReal[] points = new PointReal[2];
                        points[0] = pointFrom;
                        points[1] = pointTo;
                        pti = new DrawPolylineTrackItem(points);
                        pti.UpdateBounds();

                        Commander.TrackControl.Add2RubberList(pti, false, false, false);
                    }

                    AdjustAngle(ref pointSnapped);
                    SetCurrentPoint(ctrl.Grapher, pointSnapped, Commander.UseOrto);
                }

                // Recomputes the preview matrix and keeps the sizer shown.
                ShowRubberSelection(true);

                if (ctrl.Selection.Count == 1)
                {
                    // A single selected track is told its changing bounds, taken from the sizer.
                    ctrl.OnTrackItemChanging(ctrl.Selection[0], _Sizer.Bounds);
                }
            }
            // if no key is pressed set the cursor to sizers, when on a control point
            else if (itemFound && Commander.DefaultCanTransform && !Commander.IsMouseDown && _Sizer != null && _ShowingSizer)
            {
                // Hovering with no button pressed: over a handle the cursor becomes SizeWE for the
                // two scale handles or SizeAll for the move handle, and elsewhere it reverts to
                // Default.
                int app = TimelineGlobals.Preferences.ApertureWidth / 2;
                PointReal aperture = new PointReal(ctrl.Grapher.DistToRealX(app), ctrl.Grapher.DistToRealY(app));
                PointReal maxSearchArea = aperture;
                maxSearchArea = new PointReal(Math.Sqrt(2) * maxSearchArea.X, Math.Sqrt(2) * maxSearchArea.Y);

                PointReal distance = new PointReal(0, 0);
                int ptCode = DefaultAction_PointCode(_Sizer, Commander.CurrentPoint, maxSearchArea, ref distance, true);

                if (ptCode >= 0 && distance.X <= maxSearchArea.X && distance.Y <= maxSearchArea.Y)
                {
                    Cursor cursor = Cursors.Default;

                    switch (_Sizer.GetControlPointType((byte)ptCode))
                    {
                        //
                        // Stretch/scale
                        //
                        case ControlPointType.Special:

                            switch (ptCode)
                            {
                                case 0:
                                    cursor = Cursors.SizeWE;
                                    break;
                                case 1:
                                    cursor = Cursors.SizeWE;
                                    break;
                            }
                            break;
                        //
                        // Translation
                        //
                        case ControlPointType.Translation:
                            cursor = Cursors.SizeAll;
                            break;
                    }

                    // The cursor is assigned only when it differs, so it is not reset on every
                    // move.
                    if (ctrl.Cursor != cursor)
                        ctrl.Cursor = cursor;
                }
                else
                {
                    if (ctrl.Cursor != Cursors.Default && itemFound)
                        ctrl.Cursor = Cursors.Default;
                }
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and disposed together with the action.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        /// <summary>
        /// Handles the mouse up event
        /// </summary>
        private void DefaultAction_MouseUp(object sender, MouseEventArgs e)
        {
            DrawTrackControl ctrl = Commander.TrackControl;
            if (ctrl == null) return;

            if (_SelectionMode == SelectionMode.Rubber)
            {
                // Ending a rubber band: the last pointer becomes the far corner, the two corners
                // are reordered into a box, and everything the box intersects replaces the old
                // selection.
                Commander.TrackControl.ClearRubberList();
                SetCurrentPoint(ctrl.Grapher, Commander.CurrentPoint, Commander.UseOrto);

                RectReal bbox;
                bbox.Emin = _UsedPts[0];
                bbox.Emax = _UsedPts[1];

                bbox = Globals.ReorderRect2D(bbox);

                // The old selection's bounds are read before Clear, so that area can still be
                // repainted.
                bool repaintEntireTimeline = ctrl.Selection.Count>0;
                RectReal rect = repaintEntireTimeline ? ctrl.Selection.GetBounds(4, false) : RectReal.Invalid;
                ctrl.Selection.Clear();

                RectReal modified = RectReal.Invalid;

                var groupmode=GroupMode.Intersect;
                // Holding Alt turns clipping off for SelectInFrame.
                var useClip = (Control.ModifierKeys & Keys.Alt) == 0;
                // SelectInFrame reports whether anything was selected and fills modified with the
                // area to repaint.
                bool anySelection = Commander.SelectInFrame(bbox, groupmode, ref modified, _SelectedLayers, useClip);

                if (repaintEntireTimeline) 
                ctrl.RepaintRect(rect);
                if (anySelection) 
                ctrl.RepaintRect(modified);

                _SelectionMode = SelectionMode.None;
            }
            else if (Commander.DefaultCanTransform && _SelectionMode == SelectionMode.Dragging)
            {
                // Ending a drag: the rubber list is cleared and the preview matrix is applied to
                // the selected tracks and to the sizer.
                Commander.TrackControl.ClearRubberList();
                HideRubberSelection(true);

                _TransformType = TransformType.None;

                Commander.TrackControl.Repaint();

                _SelectionMode = SelectionMode.None;

                if (Commander.TrackControl.Selection.Count == 1)
                {
                    Commander.TrackControl.OnTrackItemChanged(Commander.TrackControl.Selection[0], _Sizer != null ? _Sizer.Bounds : RectReal.Empty);
                }
            }

            // remove some variables, etc.
            _CanMove = false;
            // This reset runs after either branch and after a plain click: the mode returns to
            // None, the timer stops, and the sizer is refit to the new selection.
            _SelectionMode = SelectionMode.None;
            StopAutoDrag();

            UpdateSizerPos();

            Commander.TrackControl.Refresh();

            ctrl.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Nastaví reálný bod do výpočetních hodnot
        /// </summary>
        /// <param name="Grapher">Grafer pro převod na souřadnice zobrazení</param>
        /// <param name="Pt">Reálný bod</param>
        /// <param name="Orto">Indikuje zda prvek v aktuální selkci se může pohybovat po hlavních osách</param>
        private void SetCurrentPoint(Grapher Grapher, PointReal Pt, bool Orto)
        {
            // In rubber mode the point goes to _UsedPts[_CurrentIndex] and to any later slot up to
            // 1, then the frame is rebuilt as a rectangle; in drag mode the point becomes the
            // reference end.
            if (_SelectionMode == SelectionMode.Rubber)
            {
                _UsedPts[_CurrentIndex] = Pt;

                // With index 0 this also fills slot 1, so a fresh frame has zero size.
                for (int i = _CurrentIndex + 1; i <= 1; i++) _UsedPts[i] = Pt;

                PointReal Min = _UsedPts[0];
                PointReal Max = _UsedPts[1];

                // Corners in order: the press, (press X, current Y), the current point, (current
                // X, press Y), then the press again to close the outline.
                _Frame.Points[0] = Min;
                _Frame.Points[1] = new PointReal(Min.X, Max.Y);
                _Frame.Points[2] = Max;
                _Frame.Points[3] = new PointReal(Max.X, Min.Y);
                _Frame.Points[4] = Min;
            }
            else if (_SelectionMode == SelectionMode.Dragging)
            {
                // With Orto, the point is passed through ChangeToOrtogonal relative to
                // _ReferenceStart before it becomes the end.
                if (Orto) Pt = Globals.ChangeToOrtogonal(_ReferenceStart, Pt);
                _ReferenceEnd = Pt;
            }
        }

        /// <summary>
        /// Handles the mouse paint event
        /// </summary>
        private void DefaultAction_Paint(object sender, PaintEventArgs e)
        {
            // if the sizer is shown but there are no more track selected
            if (_ShowingSizer && Commander.TrackControl.Selection.Count == 0)
            {
                // A sizer left over with nothing selected is dropped.
                _ShowingSizer = false;
                _Sizer = null;
            }
            else
            {
                // Cleared so that ShowSizer adds the sizer again for this paint; while dragging,
                // the preview matrix is refreshed first.
                _ShowingSizer = false;

                // shows the sizer only when none of them are shown
                if (_SelectionMode == SelectionMode.None)
                    ShowSizer(false);
                else if (_SelectionMode == SelectionMode.Dragging)
                {
                    ShowRubberSelection(false);
                    ShowSizer(false);
                }
            }
        }

        /// <summary>
        /// Updates the sizer position in space
        /// </summary>
        public void UpdateSizerPos()
        {
            // Refits the sizer to the exact bounds of the selection and shows it; when nothing is
            // selected or transforming is not allowed, the sizer is dropped.
            DrawTrackControl ctrl = Commander.TrackControl;

            // don't bother moving a hidden sizer
            if (Commander.DefaultCanTransform && ctrl.Selection.Count > 0)
            {
                RectReal newBounds = ctrl.Selection.GetExactBounds(0, true);

                // Invalid bounds leave the sizer as it is.
                if (newBounds.IsInvalid())
                    return;

                if (_Sizer == null)
                {
                    _Sizer = new DrawRectangleTrackItem(newBounds.Emin, newBounds.Emax);
                    // Hollow, so the sizer outlines the tracks without covering them.
                    _Sizer.BrushStyle.Style = FillStyle.Hollow;
                }
                else
                {
                    _Sizer.BeginUpdate();
                    _Sizer.Points[0] = newBounds.Emin;
                    _Sizer.Points[1] = newBounds.Emax;
                    _Sizer.EndUpdate();
                }

                // ShowSizer returns at once if the sizer is already marked as shown.
                ShowSizer(true);
            }
            else if (_Sizer != null)
                _Sizer = null;
        }

        /// <summary>
        /// Horizontal direction of the rubber-band drag; it is None only before the first rubber
        /// move, so that first move always sets the frame style.
        /// </summary>
        private enum GoingDirection
        {
            None = 0,
            Right = 1,
            Left = 2,
        }
    }
}
