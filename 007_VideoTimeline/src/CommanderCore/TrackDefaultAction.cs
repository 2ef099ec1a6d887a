/*
 * Handles the timeline's default mouse and keyboard interaction: it selects track items, moves and
 * scales them, edits audio volume peaks and places new items. The state is kept in fields.
 * _SelectionMode picks the gesture in progress (none, rubber band or transform), _TransformType
 * picks the kind of transform, and _ReferenceStart and _ReferenceEnd hold the two points the
 * transform is derived from. MouseDown sets the mode and the start point. MouseMove moves the end
 * point through SetCurrentPoint and previews through ShowRubberSelection. MouseUp commits through
 * HideRubberSelection(true), which reaches DrawSelectionRubberBanding with applyTransform true,
 * and then resets the mode. _Sizer is a rectangle around the selection or the item being added; it
 * carries the preview matrix and supplies the handles that are hit-tested.
 */
#region Using directives

using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using System.Timers;

using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;

using VideoTimeline.Engine;
using VideoTimeline.TrackItems;
using VideoTimeline.TracksCore;

using SelectionMode = Lorbefen.BrimeNia.WinForms.SelectionMode;

#endregion

namespace VideoTimeline.CommanderCore
{
	/// <summary>
	/// Subscribes its own handlers to the inherited MouseDown, MouseMove, MouseUp, KeyPress, KeyUp
	/// and Paint events in Init, and draws only through Commander.TrackControl and its rubber list.
	/// </summary>
	public class TrackDefaultAction : TrackAction
	{
		/// <summary>
		/// Init sets this to 4, and MouseDown passes it to Utils.FindTrackItem. The PointReal
		/// locals named _Aperture in MouseDown and MouseMove hide it inside their own blocks.
		/// </summary>
		private byte _Aperture;	// set it in construtor
		/// <summary>
		/// Pairs found under the cursor by Utils.FindTrackItem while StackedSelect is on, used to
		/// cycle through overlapping items on repeated single clicks. It is set back to null when
		/// StackedSelect is off and cleared on reuse.
		/// </summary>
		private List<TrackOidPair> _StackedSelList;
		/// <summary>
		/// Drives which branch MouseMove, MouseUp and Paint take. MouseUp and Escape set it back to
		/// None; KeyUp sets it to Transforming only for the length of a nudge.
		/// </summary>
		private SelectionMode _SelectionMode;
        /// <summary>
        /// Passed to Commander.SelectInFrame when a rubber band is released. The SelectedLayers
        /// property hands out this same list, so callers change the filter by editing it.
        /// </summary>
        private List<string> _SelectedLayers = new List<string>();
		/// <summary>
		/// Five-point polygon drawn as the rubber-band rectangle; SetCurrentPoint writes the fifth
		/// point equal to the first so the outline closes.
		/// </summary>
		private TrackItem _Frame;
		/// <summary>
		/// Slot of _UsedPts that the next SetCurrentPoint writes during rubber banding. MouseDown
		/// writes slot 0 (the anchor) and then leaves it at 1 so later moves only move the opposite
		/// corner.
		/// </summary>
		private int _CurrentIndex;
		/// <summary>
		/// Rubber-band corners: [0] is where the drag began and [1] follows the mouse. They are not
		/// ordered, and MouseUp reorders them before selecting.
		/// </summary>
		private PointReal[] _UsedPts;
		/// <summary>
		/// Mouse-down position in pixels, compared with the current pixel position to apply the
		/// 2-pixel drag threshold in MouseMove.
		/// </summary>
		private Point _MouseDownPos;
		/// <summary>
		/// The same mouse-down position in world units; it becomes _ReferenceStart when a drag
		/// turns into a translate.
		/// </summary>
		private PointReal _MouseDownPos2;
		/// <summary>
		/// Transform origin. Translate moves by end minus start, rotate turns about this point, and
		/// scale uses it as the fixed anchor.
		/// </summary>
		private PointReal _ReferenceStart;
		private PointReal _ReferenceEnd;
		/// <summary>
		/// MouseDown assigns only ScaleAxis.X (from the side handles 0 and 1).
		/// DrawSelectionRubberBanding then forces the Y factor to 1.
		/// </summary>
		private ScaleAxis _ScaleAxis;
		/// <summary>
		/// Armed by a single click that selects an item, or by StartAddingTrackItem or
		/// AutoStartMoving, so a later drag past the threshold starts a translate. It is cleared
		/// once that translate starts and on every mouse up.
		/// </summary>
		private bool _CanMove;
		/// <summary>
		/// Rectangle spanning the bounds of the selection or of the item being added. During a drag
		/// its TransformMatrix holds the preview, and its control points are the handles tested by
		/// DefaultAction_PointCode. It is null when there is nothing to frame.
		/// </summary>
		private RectangleTrackItem _Sizer;
		private TransformType _TransformType;
		/// <summary>
		/// Distance between the reference points along X when a scale handle is grabbed. The scale
		/// factor is the current distance divided by this; a zero length gives a factor of 0
		/// instead of a division.
		/// </summary>
		private double _ReferenceLengthX;
		private double _ReferenceLengthY;
		/// <summary>
		/// Paint resets this to false before calling ShowSizer, so the sizer is added to the rubber
		/// list again on every repaint but not twice in one cycle.
		/// </summary>
		private bool _ShowingSizer;	// flag to indicate whether the selection boundary is already being shown
		private RectReal _LastBounds;
		// Auto Scrolling and Panning
		private System.Timers.Timer _ScrollingTimer;
		/// <summary>
		/// True while the scrolling timer exists; it stops MouseMove from starting a second timer
		/// and makes StopAutoDrag return at once when nothing runs.
		/// </summary>
		private bool _AutoDrag;
		/// <summary>
		/// Last pixel position seen outside the control; each timer tick pans by how far this lies
		/// beyond the client edge.
		/// </summary>
		private Point _LastMousePoint;
		/// <summary>
		/// MouseMove handles values 1, 2 and 3; MyOwnPointCode never returns the first or last
		/// point.
		/// </summary>
		private int _PickedPoint=0;  // picked control point index.
		/// <summary>
		/// Set when MouseDown lands on a volume-peak handle. While it is set, MouseMove edits the
		/// peaks and returns early, and MouseUp skips both the selection and the transform
		/// handling.
		/// </summary>
		private bool _MovingAudioPeak=false;
		/// <summary>
		/// Item being placed by StartAddingTrackItem, not yet stored in any track. While it is
		/// non-null the sizer follows its bounds, the peak checks are skipped, and a committed
		/// translate adds it to the track under the cursor.
		/// </summary>
		private TrackItem _AddingTrackItem=null;
		/// <summary>
		/// Last rubber-band direction, so the frame style is reassigned only when the direction
		/// flips rather than on every move.
		/// </summary>
		private GoingDirection _GoingDirection = GoingDirection.None;
		/// <summary>
		/// Designer container; Dispose releases it.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// InitializeComponent runs before Init so the container exists before the handlers are
		/// wired.
		/// </summary>
		public TrackDefaultAction()
		{
			InitializeComponent();
			Init();
		}

		/// <summary>
		/// Registers with the given container so the container disposes this action along with its
		/// other components. A null container throws before any setup runs.
		/// </summary>
		public TrackDefaultAction(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
			Init();
		}

		/// <summary>
		/// Each call subscribes the handlers again, so it must run exactly once per instance, which
		/// both constructors ensure.
		/// </summary>
		private void Init()
		{
			SnapAlways = true;
			// Two slots: the anchor corner and the moving corner of the rubber band.
			_UsedPts = new PointReal[2];
			_Aperture = 4;
			MouseDown += DefaultAction_MouseDown;
			MouseMove += DefaultAction_MouseMove;
			MouseUp += DefaultAction_MouseUp;
			KeyPress += DefaultAction_KeyPress;
			KeyUp += DefaultAction_KeyUp;
			Paint += DefaultAction_Paint;
            // All five points start empty; SetCurrentPoint fills them on the first rubber-band
            // update.
            this._Frame = new PolygonTrackItem(new PointReal[] {
                PointReal.Empty, PointReal.Empty, PointReal.Empty, PointReal.Empty, PointReal.Empty });
			this._Frame.PenStyle.Thickness = TimelineGlobals.Preferences.RubberPenWeight;
			// MouseMove later sets PenStyle.Style and the colours according to the drag direction;
			// this dash style and solid fill are the starting look.
			this._Frame.PenStyle.DashStyle = DashStyle.Dash;
			this._Frame.BrushStyle.Style = FillStyle.Solid;
			Cursor = Cursors.Default;
		}

        /// <summary>
        /// Clearing this from outside lets the next ShowSizer add the sizer to the rubber list
        /// again.
        /// </summary>
        public bool ShowingSizer
        {
            get { return _ShowingSizer; }
            set { _ShowingSizer = value; }
        }

        public List<string> SelectedLayers
        {
            // Returns the live list rather than a copy, so changes affect the next rubber-band
            // selection.
            get { return _SelectedLayers; }
        }

		/// <summary>
		/// Make angle multiple of 22.5 degrees
		/// </summary>
		/// <param name="point"></param>
		private void AdjustAngle(ref PointReal point)
		{
			// Only rotation with Control held is constrained; in any other case the point is left
			// untouched.
			if ((Control.ModifierKeys & Keys.Control) != 0 && _TransformType == TransformType.Rotate)
			{
				const double M = System.Math.PI / 8.0;
				double angle = Globals.Angle2D(_ReferenceStart, point);
				// The angle is rounded to the nearest multiple of pi/8. For example 0.5 rad /
				// 0.3927 = 1.27, which rounds to 1 and gives 0.3927 rad (22.5 degrees).
				angle = System.Math.Round(angle / M) * M;
				double distance = Globals.Dist2D(_ReferenceStart, point);
				// The point is rebuilt at the same distance from _ReferenceStart, so only its
				// direction changes.
				point = new PointReal(
					_ReferenceStart.X + distance * System.Math.Cos(angle),
					_ReferenceStart.Y + distance * System.Math.Sin(angle));
			}
		}

		/// <summary>
		/// Tests each control point of _Sizer after applying the sizer's current TransformMatrix,
		/// so handles are found where the preview draws them. It returns the index of the one
		/// nearest on both axes, or -3 when there is no sizer or no hit; callers treat any negative
		/// value as a miss.
		/// </summary>
		private int DefaultAction_PointCode(TrackItem item, PointReal Pt, PointReal aperture, ref PointReal distance, bool SelectPickingInside)
		{
			int pc = -3;
			if (_Sizer == null) return pc;
			// Starts the best distance one unit past the aperture so the first point that
			// IsNearPoint2D accepts replaces it.
			PointReal nearest = new PointReal(
                Math.Min(double.MaxValue, aperture.X + 1),
				Math.Min(double.MaxValue, aperture.Y + 1));
			Vector pts = _Sizer.GetControlPoints();
			for (int index = 0; index < pts.Count; index++)
			{
				if (Globals.IsNearPoint2D(Pt, MatrixReal.TransformPoint2D(pts[index], _Sizer.TransformMatrix), aperture, ref distance))
				{
					// A candidate wins only if it is closer on both X and Y than the best so far.
					if (distance.X < nearest.X && distance.Y < nearest.Y)
					{
						pc = index;
						nearest = distance;
					}
				}
			}
			return pc;
		}

		public void ShowRubberSelection(bool alsoShowSizer)
		{
			// Draws the preview only: applyTransform is false, so the matrix goes onto the sizer
			// and nothing in the tracks changes.
			if (Commander.DefaultCanTransform)
				DrawSelectionRubberBanding(false, true);
			if (alsoShowSizer) ShowSizer(true);
		}
		
		/// <summary>
		/// With applyTransform true it commits the transform to the items and then bakes the
		/// sizer's matrix into its points. With false, as Escape uses it, it only removes the
		/// overlays. Either way the rubber list is emptied.
		/// </summary>
		private void HideRubberSelection(bool applyTransform)
		{
			if (Commander.DefaultCanTransform && applyTransform)
				DrawSelectionRubberBanding(applyTransform, true);
			if (applyTransform )
			{
				if (_Sizer != null)
					_Sizer.ApplyTransform();
			}
			Commander.TrackControl.ClearRubberList();
		}

        private void ShowSizer(bool updateTrackControl)
        {
			// The _ShowingSizer guard keeps the sizer from being added more than once per paint
			// cycle.
			if (!Commander.DefaultCanTransform || _Sizer == null || _ShowingSizer) return;
			bool lastHideVertexNumber = Commander.TrackControl.HideVertexNumber;
			// Vertex numbers and the rubber fill colour are overridden only while the sizer is
			// added, so it draws as an unfilled outline. Both are restored right after so other
			// rubber items look unchanged.
			Commander.TrackControl.HideVertexNumber = true;
            Color sizerColor = TimelineGlobals.Preferences.RubberFillColor;
			TimelineGlobals.Preferences.RubberFillColor = Color.Empty;
			Commander.TrackControl.Add2RubberList(_Sizer, false, true, true);
			TimelineGlobals.Preferences.RubberFillColor = sizerColor;
			Commander.TrackControl.HideVertexNumber = lastHideVertexNumber;
			_ShowingSizer = true;
        }

        /// <summary>
        /// Real world.
        /// </summary>
        /// <param name="applyTransform"></param>
		private void DrawSelectionRubberBanding(bool applyTransform, bool CheckShiftState)
		{
			TrackItem item;
			// Works only in Transforming mode; KeyUp switches to that mode temporarily to reuse
			// the commit path for arrow-key nudges.
			if (_SelectionMode != SelectionMode.Transforming || Commander.TrackControl == null) return;
			// Shift makes the XY scale uniform in the Scale branch below.
			bool middle = (Control.ModifierKeys & Keys.Shift) != 0;
			MatrixReal m = MatrixReal.IDENTITY_MATRIX2D;
            int oldTrack = 0;
            int newTrack = 0;
			if (_TransformType == TransformType.Translate)
			{
                double xMove = 0;
				double yMove = 0;
				// A missing sizer is built from the current selection. An existing one has its
				// matrix cleared so the Bounds read below are the untransformed rectangle.
				if (_Sizer == null)
					UpdateSizerPos();
				else
					_Sizer.TransformMatrix = null;
				xMove = _ReferenceEnd.X - _ReferenceStart.X;
				yMove = _ReferenceEnd.Y - _ReferenceStart.Y;
				if ((_AddingTrackItem != null ||
                    Commander.TrackControl.Selection.SelectedCount > 0))
				{
					// Track index comes from the negated world Y divided by the track height,
					// clamped at 0. With a height of 50, Y = -30 gives track 0 and Y = -130 gives
					// track 2.
					oldTrack = (int)(System.Math.Max(0.0, -_ReferenceStart.Y) / Commander.TrackControl.TracksSource.TrackHeight);
					newTrack = (int)(System.Math.Max(0.0, -_ReferenceEnd.Y) / Commander.TrackControl.TracksSource.TrackHeight);
					RectReal bounds;
					if (_AddingTrackItem != null)
					{
						bounds = _AddingTrackItem.Bounds;
					}
					else
					{
						bounds = Commander.TrackControl.Selection.GetExactBounds(0, true);
					}

					// The sizer is shifted by whole tracks. In the example above h = 2 * 50 = 100,
					// so the rectangle drops by exactly two track heights whatever the fractional
					// Y of the mouse.
					double h = (newTrack - oldTrack) * Commander.TrackControl.TracksSource.TrackHeight;
					bounds.Ymin -= h;
					bounds.Ymax -= h;
					_Sizer.BeginUpdate();
					_Sizer.Points[0] = bounds.Emin;
					_Sizer.Points[1] = bounds.Emax;
					_Sizer.EndUpdate();
				}
				// The vertical move has already been applied by rewriting the sizer points in
				// whole-track steps, so the matrix must not move it again.
				yMove = 0;// only x:y corrdinates are used in sizer
                RectReal newPosition = _Sizer.Bounds;
				// The moved rectangle's top-left corner (Xmin, Ymax) is snapped, and the snap
				// offset is added on top of the raw move.
				newPosition = Globals.TransformBoundingBox2D(newPosition, Globals.Translate2D(xMove, yMove));
                PointReal ptStart = new PointReal(newPosition.Xmin, newPosition.Ymax);
                SnapType type;
                PointReal lineStart;
                PointReal lineEnd;
                PointReal ptSnap = Commander.GetSnappedPoint(ptStart, true, false, out type, out lineStart, out lineEnd);
                double delta_x = ptSnap.X - ptStart.X;
                double delta_y = ptSnap.Y - ptStart.Y;
                newPosition = Globals.TransformBoundingBox2D(newPosition, Globals.Translate2D(delta_x, delta_y));
                // The move is recomputed as the distance from the untransformed sizer to the
                // snapped rectangle, so it includes both the drag and the snap.
                xMove = newPosition.Xmin - _Sizer.Bounds.Xmin;
                yMove = newPosition.Ymax - _Sizer.Bounds.Ymax;
                m = MatrixReal.Translate2D(xMove, yMove);
				_Sizer.TransformMatrix = m;
                // These bounds are read after the matrix is set. A left edge below X = 0 or a top
                // above Y = 0 is pushed back: for Xmin = -3 the X move grows by 3 so the edge
                // lands on 0.
                RectReal rr = _Sizer.Bounds;
                double newVal = 0;
                bool bUpdated = false;
                if (rr.Xmin < 0.0)
                {
                    newVal = rr.Xmin;
                    xMove -= newVal;
                    bUpdated = true;
                }
                newVal = 0;
                if (rr.Ymax > 0.0)
                {
                    newVal = rr.Ymax;
                    yMove -= newVal;
                    bUpdated = true;
                }
                if (bUpdated)
                {
                    m = MatrixReal.Translate2D(xMove, yMove);
                    _Sizer.TransformMatrix = m;
                }
			}
			else if (_TransformType == TransformType.Rotate)
			{
                // angle1 is the direction of a horizontal line from the start point, so the
                // rotation equals the drag direction's angle measured from the horizontal.
                double angle1 = Globals.Angle2D(_ReferenceStart, new PointReal(_Sizer.Bounds.Emax.X, _ReferenceStart.Y));
				double angle2 = Globals.Angle2D(_ReferenceStart, _ReferenceEnd);
				m = MatrixReal.Rotate2D(angle2 - angle1, _ReferenceStart);
                if (_Sizer != null)
                {
                    _Sizer.TransformMatrix = m;
                }
			}
			else if (_TransformType == TransformType.Scale)
			{
                // The factor is the current span divided by the span at grab time. With a
                // reference length of 100 and the end now 150 from the start, tx = 1.5.
                double tx = _ReferenceLengthX > 0 ? 
					System.Math.Abs(_ReferenceEnd.X - _ReferenceStart.X) / _ReferenceLengthX : 0;
				
                double ty = _ReferenceLengthY > 0 ? 
					System.Math.Abs(_ReferenceEnd.Y - _ReferenceStart.Y) / _ReferenceLengthY : 0;
                // Uniform scaling (the larger factor on both axes) applies only to XY scaling with
                // Shift held while no snap is active.
                if (_ScaleAxis == ScaleAxis.XY && !Commander.IsSnapped())
                {
					if (middle)
					{
                        double tv = tx > ty ? tx : ty;
						tx = tv;
						ty = tv;
					}
                }
                else if (_ScaleAxis == ScaleAxis.X) ty = 1;
                else if (_ScaleAxis == ScaleAxis.Y) tx = 1;
				
				// Scaling is anchored at _ReferenceStart. For the side handles that is the
				// opposite edge, so that edge stays put while the grabbed one follows the mouse.
				m = MatrixReal.Scale2D(tx, ty, _ReferenceStart);
                if (_Sizer != null)
                {
                    _Sizer.TransformMatrix = m;
                }
            }
			if (!applyTransform)
			{
				Commander.TrackControl.Invalidate();
			}
			else
			{
				// Ensures the undo snapshot below is taken once, before the first item is changed.
				bool newTransform = false;
				if (_AddingTrackItem != null && _TransformType == TransformType.Translate)
				{
					// plus new one
					_AddingTrackItem.TransformMatrix = m;
					_AddingTrackItem.ApplyTransform();
					_AddingTrackItem.UpdateBounds();
					_AddingTrackItem.Enabled = true;

					// newTrack is limited to the last track so that it falls inside Tracks.
					// It has to fall inside Tracks, or the indexer fails.
					Track track = Commander.TrackControl.TracksSource.Tracks[System.Math.Min(newTrack, Commander.TrackControl.TracksSource.Tracks.Count - 1)];
					int oid = track.AddTrackItem(_AddingTrackItem);

					// The sizer is discarded and rebuilt by UpdateSizerPos so it matches the new
					// bounds instead of keeping the baked matrix.
					_Sizer = null;
					_ShowingSizer = false;
					UpdateSizerPos();
					_AddingTrackItem = null;
				}
				else
				{
					// change old one
					Dictionary<Track, List<int>> newTmpSels = new Dictionary<Track, List<int>>();

					foreach (KeyValuePair<Track, List<int>> item2 in Commander.TrackControl.Selection)
					{
						if (!item2.Key.Unlocked) continue;	// jump locked
						TrackItemStorageEnumerator ie = item2.Key.GetTrackItemStorageEnumerator(item2.Value);
						foreach (TrackItemStorage tis in ie)
						{
							// Each stored item is loaded, changed and then written back or
							// re-added; entries that fail to load are skipped.
							item = tis.LoadTrackItem();
							if (item == null) continue;
							if (_TransformType == TransformType.Translate ||
								_TransformType == TransformType.Rotate ||
								_TransformType == TransformType.Scale)
							{
								item.TransformMatrix = m;
							}
							if (!newTransform)
							{
								Commander.TrackControl.Undo.UnTransformFromSelection();
								newTransform = true;
							}
							item.ApplyTransform();
							item.UpdateBounds();
							item.Enabled = true;
							Track precTrack = item2.Key;
							int precOid = tis.Oid;

							// Add vertical move
							if (oldTrack != newTrack)
							{
								item2.Key.DeleteTrackItem(tis.Oid);
								int realoldTrack = newTrack - oldTrack;
								int newPointTrackIdx = System.Math.Min(Commander.TrackControl.TracksSource.Tracks.Count - 1, System.Math.Max(0, item2.Key.Index + realoldTrack));
								if (newPointTrackIdx >= 0 && newPointTrackIdx < Commander.TrackControl.TracksSource.Tracks.Count)
								{
									precTrack = Commander.TrackControl.TracksSource.Tracks[newPointTrackIdx];
									// Adding gives the item a new oid on the target track; that
									// oid is what goes into the rebuilt selection.
									precOid = precTrack.AddTrackItem(item);

									List<int> newTmpSel;
									if (!newTmpSels.TryGetValue(precTrack, out newTmpSel))
									{
										newTmpSel = new List<int>();
										newTmpSels.Add(precTrack, newTmpSel);
									}
									newTmpSel.Add(precOid);
								}
							}
							else
							{
								// Without a track change the item is stored back in place under
								// its existing oid.
								tis.UpdateTrackItem(item);
							}

							// Reports the item's final track and oid, which differ from the
							// original ones after a track change.
							Commander.TrackControl.TracksSource.OnTrackItemTransformed(precTrack, precOid);
						}
					}

					if (newTmpSels.Count > 0)
					{
						// The selection is replaced in one Begin/EndUpdate batch with the
						// post-move track and oid pairs, and the sizer is rebuilt around them.
						Commander.TrackControl.Selection.BeginUpdate();
						Commander.TrackControl.Selection.Clear();
						foreach (var newTmpSel in newTmpSels)
						{
							Commander.TrackControl.Selection.Add(newTmpSel.Key, newTmpSel.Value);
						}
						Commander.TrackControl.Selection.EndUpdate();

						_Sizer = null;
						_ShowingSizer = false;
						UpdateSizerPos();
					}
				}
			}
		}

		/// <summary>
		/// Acts only on Escape. It drops any transform preview without applying it, discards the
		/// sizer and resets the mode. It then clears the selection, or, when nothing is selected,
		/// abandons the item being added. StartAddingTrackItem and AutoStartMoving call it directly
		/// to start from a clean state.
		/// </summary>
		private void DefaultAction_KeyPress(object sender, KeyPressEventArgs e)
		{
            if (e.KeyChar != Convert.ToChar(Keys.Escape)) return;
			RectReal rct;
			TrackControl trackctrl = Commander.TrackControl;
			if (_SelectionMode == SelectionMode.Transforming)
				HideRubberSelection(false);
            // Set the selection mode to none
            if (_Sizer != null)
            {
                _Sizer = null;
                Commander.TrackControl.Refresh();
            }

            _SelectionMode = SelectionMode.None;

            if (trackctrl.Selection.Count > 0)
            {
                // Bounds are read before clearing so the area the selection covered can be
                // repainted.
                RectReal boundsb4 = trackctrl.Selection.GetBounds(4, false);
                trackctrl.Selection.Clear();
                if (boundsb4.IsInvalid() == false)
                    trackctrl.RepaintRect(boundsb4);
            }
            else if (_AddingTrackItem != null)
            {
                rct = _AddingTrackItem.Bounds;
                if (rct.IsInvalid() == false)
                    trackctrl.RepaintRect(rct);
                _AddingTrackItem = null;
                // Clearing IsMouseDown keeps MouseMove from continuing a drag for the abandoned
                // item.
                Commander.IsMouseDown = false;
            }
			trackctrl.Cursor = Cursors.Default;
            Commander.StatusMessage = String.Empty;
		}

		/// <summary>
		/// Arrow keys nudge the selection by 1 pixel, or 10 with Control, converted to world units
		/// per axis. The nudge runs the committing translate path with a temporary start and end,
		/// and the drag state is restored afterwards.
		/// </summary>
		private void DefaultAction_KeyUp(object sender, KeyEventArgs e)
		{
            // Arrow keys
            TrackControl trackctrl = Commander.TrackControl;
            if (trackctrl == null || trackctrl.Selection.Count == 0) return;
            // 37 to 40 are the Left, Up, Right and Down key codes.
            if (e.KeyValue == 38 || e.KeyValue == 40 || e.KeyValue == 39 || e.KeyValue == 37)
            {
                int pixelsToMove = (e.Control) ? 10 : 1;
                double axisX = trackctrl.Grapher.DistToRealX(pixelsToMove);
                double axisY = trackctrl.Grapher.DistToRealY(pixelsToMove);
                // Down uses a negative Y offset and Up a positive one, matching world Y that grows
                // upward.
                if (e.KeyCode == Keys.Down)
                {
                    axisX = 0;
                    axisY = -axisY;
                }
                else if (e.KeyCode == Keys.Up)
                {
                    axisX = 0;
                    // aixY already set
                }
                else if (e.KeyCode == Keys.Right)
                {
                    axisY = 0;
                    // aixX already set
                }
                else if (e.KeyCode == Keys.Left)
                {
                    axisY = 0;
                    axisX = -axisX;
                }
                // Save settings
                SelectionMode smSaved = _SelectionMode;
                _SelectionMode = SelectionMode.Transforming;
                TransformType ttSaved = _TransformType;
                _TransformType = TransformType.Translate;
                PointReal refStartSaved = _ReferenceStart;
                _ReferenceStart = PointReal.Empty;
                PointReal refEndSaved = _ReferenceEnd;
                // End is the offset and Start is PointReal.Empty, so the translate branch takes
                // the move as their difference.
                _ReferenceEnd = new PointReal(axisX, axisY);
                RectReal boundsB4 = trackctrl.Selection.GetBounds(4, false);
                DrawSelectionRubberBanding(true, false);
                RectReal boundsAft = trackctrl.Selection.GetBounds(4, false);
                // The repaint box starts as RectReal.Invalid and is grown to cover both the before
                // and after bounds, so the vacated area and the new area are both redrawn.
                RectReal box = RectReal.Invalid;
                Globals.MaxBound(ref box.Emax, boundsB4.Emax);
                Globals.MinBound(ref box.Emin, boundsB4.Emin);
                Globals.MaxBound(ref box.Emax, boundsAft.Emax);
                Globals.MinBound(ref box.Emin, boundsAft.Emin);
                // Restore settings
                _SelectionMode = smSaved;
                _TransformType = ttSaved;
                _ReferenceStart = refStartSaved;
                _ReferenceEnd = refEndSaved;
                // The sizer is rebuilt around the moved selection instead of keeping the committed
                // matrix.
                _Sizer = null;
                UpdateSizerPos();
				trackctrl.RepaintRect(box);
            }
		}

        /// <summary>
        /// Works like DefaultAction_PointCode but over the polyline's own points with its
        /// TransformMatrix applied. It skips the first and last points, so only interior handles
        /// can be picked; with five points, only indices 1 to 3 are candidates. It returns -3 on a
        /// miss.
        /// </summary>
        private int MyOwnPointCode(PolylineTrackItem pti, PointReal Pt, PointReal Aperture, ref PointReal Distance, bool SelectPickingInside)
        {
            int pc = -3;
            PointReal nearest = new PointReal(Math.Min(double.MaxValue, Aperture.X + 1), Math.Min(double.MaxValue, Aperture.Y + 1));
            // Start from the second and not the last
            for (int index = 1; index < pti.Points.Count - 1; index++)
            {
                if (Globals.IsNearPoint2D(Pt, Globals.TransformPoint2D(pti.Points[index], pti.TransformMatrix),
                    Aperture, ref Distance))
                {
                    if (Distance.X < nearest.X && Distance.Y < nearest.Y)
                    {
                        pc = index;
                        nearest = Distance;
                    }
                }
            }
            return pc;
        }

		/// <summary>
		/// Places an item that is not yet in any track as if it were being dragged. After an Escape
		/// reset it lays the item out at one track height below its top, builds the sizer and fakes
		/// a mouse-down 20 pixels inside the item's left edge. Later mouse moves then translate it,
		/// and the next mouse up adds it to the track under the cursor.
		/// </summary>
		public void StartAddingTrackItem(TrackItem ti)
		{
            TrackControl tc = Commander.TrackControl;

            DefaultAction_KeyPress(tc, new KeyPressEventArgs(Convert.ToChar(Keys.Escape)));
			tc.Selection.Clear();
			_AddingTrackItem = ti;

			double xmin = ti.Bounds.Xmin;
			double ymin = ti.Bounds.Ymin;
			double xmax = ti.Bounds.Xmax;
			double ymax = ti.Bounds.Ymax;
            // A combined item is laid out as two stacked parts: sub-item 0 one track high at the
            // top and sub-item 1 directly below. With a height of 50 and ymax 0, they span Y
            // -50..0 and -100..-50.
            if( ti is VideoAudioTrackItem )
            {
                TrackItem item01 = ((VideoAudioTrackItem)ti).TrackItems[0];
                TrackItem item02 = ((VideoAudioTrackItem)ti).TrackItems[1];
                item01.Points.BeginUpdate();
                item01.Points[0] = new PointReal(xmin, ymax - tc.TracksSource.TrackHeight);
                item01.Points[1] = new PointReal(xmax, ymax);
                item01.Points.EndUpdate();
                item01.UpdateBounds();

                item02.Points.BeginUpdate();
                item02.Points[0] = new PointReal(xmin, ymax - tc.TracksSource.TrackHeight * 2);
                item02.Points[1] = new PointReal(xmax, ymax - tc.TracksSource.TrackHeight);
                item02.Points.EndUpdate();
                item02.UpdateBounds();

                ti.UpdateBounds();
            }
            else
            {
                _AddingTrackItem.Points.BeginUpdate();
                // Any other item is made exactly one track height tall, hanging below its current
                // top edge.
                _AddingTrackItem.Points[0] = new PointReal(xmin, ymax - tc.TracksSource.TrackHeight);
                _AddingTrackItem.Points[1] = new PointReal(xmax, ymax);
                _AddingTrackItem.Points.EndUpdate();
                _AddingTrackItem.UpdateBounds();
            }

			// Transforming is set here rather than waiting for a drag threshold, so the first
			// mouse move already goes down the transform branch.
			_SelectionMode = SelectionMode.Transforming;
			_MovingAudioPeak = false;
			_TransformType = TransformType.Translate;

            _Sizer = null;
            _ShowingSizer = false;
			UpdateSizerPos();
            tc.Repaint();
			// set move mode and start moving.

			PointReal mousePos = PointReal.Empty;
            if (ti is VideoAudioTrackItem && ((VideoAudioTrackItem)ti).TrackItems.Count == 2)
            {
                TrackItem item01 = ((VideoAudioTrackItem)ti).TrackItems[0];
                // The fake press point lies 20 pixels right of the left edge at the vertical
                // centre of the first sub-item, so it falls inside the item on screen.
                mousePos = new PointReal(item01.Bounds.Xmin + tc.Grapher.DistToRealX(20),item01.Bounds.Center.Y);
            }
            else
            {
                mousePos = new PointReal(_AddingTrackItem.Bounds.Xmin + tc.Grapher.DistToRealX(20), _AddingTrackItem.Bounds.Center.Y);
            }
			Point realMousePointPos = tc.Grapher.RealToPoint(mousePos);
			_MouseDownPos = realMousePointPos;
			_MouseDownPos2 = mousePos;
			_CanMove = true;
			_ReferenceStart = mousePos;
			// Together with the Transforming mode, this makes MouseMove and MouseUp treat the
			// placement as a drag already in progress.
			Commander.IsMouseDown = true;
		}

		/// <summary>
		/// Handles only the left button. It first checks for a volume-peak handle and returns on a
		/// hit. When idle it then checks the sizer handles, and otherwise hit-tests items to
		/// select, toggle, cycle or arm a move, or starts a rubber band.
		/// </summary>
		private void DefaultAction_MouseDown(object sender, MouseEventArgs e)
		{

            if (e.Button != MouseButtons.Left) return;

            bool lastShowingSizer = this._ShowingSizer;
            RectReal rectMax;
            PointReal dist;
            RectReal boundsAfter = RectReal.Invalid;

			// left click
			TrackControl trackctrl = Commander.TrackControl;
			_MouseDownPos = new Point(e.X, e.Y);
            int selCount = 0;
            Track selTrack = null;
            int selOid = 0;

            // Repaints when a rubber band from an earlier gesture is still marked active.
            if (_SelectionMode == SelectionMode.RubberBanding)
            {
                Commander.TrackControl.Repaint();
            }
			PointReal pt = Commander.CurrentPoint;
			this._MouseDownPos2 = pt;
			_MovingAudioPeak = false;

			//////////////////////////////////////////////////////////////////////////
			// waveform peaks
			{
                Track changedTrk = null;
                int changedId;
                // Peak editing is considered only when no item is being added and a single
                // selected item comes back.
                TrackItem changedAti = (_AddingTrackItem != null ? null : Commander.TrackControl.GetCurrentOneSelectedTrackItem(out changedTrk, out changedId));
                if (changedAti != null)
                {
                    AudioTrackItem changedAudioti = null;
                    if (changedAti is AudioTrackItem)
                    {
                        changedAudioti = changedAti as AudioTrackItem;
                    }
                    else if (changedAti is VideoAudioTrackItem)
                    {
                        // In a combined item the audio part is sub-item 1.
                        changedAudioti = ((VideoAudioTrackItem)changedAti).TrackItems[1] as AudioTrackItem;
                    }
                    if (changedAudioti != null)
                    {
                        double timemin, timemax;
                        PolylineTrackItem audiolinePointsBackup = changedAudioti.GetVolumePeaks(changedTrk, out timemin, out timemax);
                        // Half the aperture width in pixels is converted to world units on each
                        // axis and then multiplied by sqrt 2, the half-diagonal of that square.
                        // For example, 10 pixels gives 5 pixels, say 0.1 units, which becomes
                        // 0.1414.
                        int aperture = Globals.Preferences.ApertureWidth / 2;
                        PointReal ptaperture = new PointReal(Commander.TrackControl.Grapher.DistToRealX(aperture),
                            Commander.TrackControl.Grapher.DistToRealY(aperture));
                        // diagonal the aperture chord
                        PointReal _Aperture = ptaperture;
                        _Aperture = new PointReal(Math.Sqrt(2) * _Aperture.X, Math.Sqrt(2) * _Aperture.Y);
                        dist = PointReal.Empty;
                        _PickedPoint = MyOwnPointCode(audiolinePointsBackup, pt, _Aperture, ref dist, true);
                        // A hit needs a non-negative index and a distance inside the enlarged
                        // aperture on both axes.
                        if (_PickedPoint >= 0 && dist.X <= _Aperture.X && dist.Y <= _Aperture.Y)
                        {
                            _MovingAudioPeak = true;
                            return;
                        }
                    }
                }
			}
			//////////////////////////////////////////////////////////////////////////

			if (_SelectionMode == SelectionMode.None)
			{
				// Sizer handles are tested only when the sizer was already on screen before this
				// click.
				if (Commander.DefaultCanTransform && lastShowingSizer) 
				{
					// sizer processing
					int aperture = TimelineGlobals.Preferences.ApertureWidth / 2;
					PointReal ptaperture = new PointReal(
						trackctrl.Grapher.DistToRealX(aperture),
						trackctrl.Grapher.DistToRealY(aperture));
					PointReal _Aperture = ptaperture;
					_Aperture = new PointReal(Math.Sqrt(2) * _Aperture.X, Math.Sqrt(2) * _Aperture.Y);
					dist = PointReal.Empty;
					int code = DefaultAction_PointCode(_Sizer, pt, _Aperture, ref dist, true);
					if (code >= 0 && dist.X <= _Aperture.X && dist.Y <= _Aperture.Y)
					{
						rectMax = Globals.ReorderRect2D(_Sizer.Bounds);
						switch (_Sizer.GetControlPointType(code))
						{
							case ControlPointType.Scale:
								switch (code)
								{
									// The left handle (code 0) anchors the right edge midpoint and
									// the right handle (code 1) anchors the left one. For X bounds
									// 10..110, code 0 gives start (110, mid), end (10, mid) and
									// _ReferenceLengthX 100.
									case 0: _ReferenceStart = new PointReal(rectMax.Xmax, (rectMax.Ymin + rectMax.Ymax) / 2.0); _ReferenceEnd = new PointReal(rectMax.Xmin, (rectMax.Ymin + rectMax.Ymax) / 2.0); _ScaleAxis = ScaleAxis.X; break;
									case 1: _ReferenceStart = new PointReal(rectMax.Xmin, (rectMax.Ymin + rectMax.Ymax) / 2.0); _ReferenceEnd = new PointReal(rectMax.Xmax, (rectMax.Ymin + rectMax.Ymax) / 2.0); _ScaleAxis = ScaleAxis.X; break;
								}
								_ReferenceLengthX = (double)System.Math.Abs(_ReferenceStart.X - _ReferenceEnd.X);
								_ReferenceLengthY = (double)System.Math.Abs(_ReferenceStart.Y - _ReferenceEnd.Y);
								_LastBounds = trackctrl.Selection.GetBounds(4, false);
								_SelectionMode = SelectionMode.Transforming;
								_TransformType = TransformType.Scale;
								_CurrentIndex = 1;
								break;
							case ControlPointType.Translate:
								// Translate starts from the sizer centroid with end equal to
								// start, so the preview shows no move until the mouse moves.
								_Sizer.Centroid(out _ReferenceStart);
								rectMax = Globals.ReorderRect2D(_Sizer.Bounds);
								_ReferenceEnd = _ReferenceStart;
								_LastBounds = trackctrl.Selection.GetBounds(4, false);
								_SelectionMode = SelectionMode.Transforming;
								_TransformType = TransformType.Translate;
								break;
						}
						
						// Shows the preview and the sizer, then returns so the click is not also
						// treated as an item hit.
						ShowRubberSelection(true);
						return;
					}
				}
				// hit test on selected items (and not the frame)
                // the selection cap might change where it starts from
                if (trackctrl.StackedSelect)
                {
                    if (_StackedSelList == null) _StackedSelList = new List<TrackOidPair>();
                    else _StackedSelList.Clear();
                    selCount = trackctrl.Selection.SelectedCount;
                    if (selCount == 1)
                    {
                        foreach (KeyValuePair<Track, List<int>> fItem in trackctrl.Selection)
                        {
                            selTrack = fItem.Key;
                            selOid = fItem.Value[0];
                        }
                    }
                }
                else if (_StackedSelList != null) _StackedSelList = null;
                Track tr;
                int hitOid;
                int hitTracknumber;
                // The byte field _Aperture is in scope here, since the PointReal local of the same
                // name belongs to the sizer block above.
                bool hit = Utils.FindTrackItem(trackctrl, pt.X, pt.Y, this._Aperture, String.Empty,
                    out tr, out hitOid, out hitTracknumber, _StackedSelList, FindOptions.None);
                RectReal lastBounds = RectReal.Empty;
                // Selection bounds from before this click, used below to repaint what is
                // deselected.
                if (trackctrl.Selection.Count > 0) lastBounds = trackctrl.Selection.GetBounds(4, false);

                bool controlDown = (Control.ModifierKeys & Keys.Control) != 0;
				// A hit with Control held falls through to the rubber-band branch, so Control+drag
				// starts a frame selection even over an item.
				if (hit && !controlDown)
                {
					_CanMove = false; // don't move.
					// if case of ModifierKeys not pressed, cycle through the stacked track items too
					bool changedToastacked = false;
					// With several stacked items, a single click while one of them is selected
					// moves to the next entry after it, wrapping to 0. With 3 entries and the
					// current one at index 2, entry 0 is chosen.
					if (e.Clicks == 1 && _StackedSelList != null && selCount == 1 && _StackedSelList.Count > 1)
					{
                        for (int i = 0; i < _StackedSelList.Count; i++)
                        {
                            if (selTrack == _StackedSelList[i].Track && selOid == _StackedSelList[i].Oid)
                            {
                                int idxToUse = (i < _StackedSelList.Count - 1) ? i + 1 : 0;
                                TrackOidPair item2 = _StackedSelList[idxToUse];
                                tr = item2.Track;
                                hitOid = item2.Oid;
								changedToastacked = true;
                                break;
                            }
                        }
					}
                    // Shift toggles the hit item. Bounds are read before an unselect and after an
                    // add, so the repaint covers the item either way.
                    if ((Control.ModifierKeys & Keys.Shift) != 0)
                    {
                        // toggling a track: unbind any eventual move operation
                        if (trackctrl.Selection.IsSelected(tr, hitOid))
                        {
                            boundsAfter = trackctrl.Selection.GetBounds(4, false);
                            trackctrl.Selection.Unselect(tr, hitOid);
                        }
                        else
                        {
                            trackctrl.Selection.Add(tr, hitOid);
                            boundsAfter = trackctrl.Selection.GetBounds(4, false);
                        }
                    }
                    else
                    {
                        // move!
						if (e.Clicks == 1 && Commander.DefaultCanTransform && !changedToastacked && trackctrl.Selection.IsSelected(tr, hitOid))
                        {
                            _LastBounds = trackctrl.Selection.GetBounds(4, false);
                            _SelectionMode = SelectionMode.Transforming;
                            _TransformType = TransformType.Translate;
                            _ReferenceStart = pt;
                            _ReferenceEnd = pt;
                            ShowRubberSelection(true);
                        }
                        else
                        {
							// unselect all
							bool cotinueFirstTflag = false; 
							// Otherwise, with several stacked items, the list is sorted and the
							// entry before the hit one is chosen, wrapping to the last. If the hit
							// one is not listed, the last entry is taken. With 4 sorted entries
							// and the hit at 0, entry 3 is chosen.
							if (!changedToastacked && e.Clicks == 1 &&
								_StackedSelList != null && _StackedSelList.Count > 1)
							{
								_StackedSelList.Sort();
								for (int ii = _StackedSelList.Count - 1; ii >= 0; ii--)
								{
									if (tr == _StackedSelList[ii].Track && hitOid == _StackedSelList[ii].Oid)
									{
										cotinueFirstTflag = true;
										int idxToUse = (ii > 0) ? ii - 1 : _StackedSelList.Count - 1 ;
										tr = _StackedSelList[idxToUse].Track;
										hitOid = _StackedSelList[idxToUse].Oid;
										break;
									}
								}
								if (!cotinueFirstTflag)
								{
									int idxToUse1 = _StackedSelList.Count - 1;
									tr = _StackedSelList[idxToUse1].Track;
									hitOid = _StackedSelList[idxToUse1].Oid;
								}
							}

							// The selection is replaced by the single chosen item in one
							// Begin/EndUpdate batch.
							trackctrl.Selection.BeginUpdate();
                            trackctrl.Selection.Clear();
                            // add selected
                            trackctrl.Selection.Add(tr, hitOid);
                            trackctrl.Selection.EndUpdate();

							if(e.Clicks >1)
								trackctrl.OnTrackitemDblClick(tr,hitOid); 
                            boundsAfter = trackctrl.Selection.GetBounds(4, false);
							// A single click arms _CanMove and sets the start point, so a drag
							// past the threshold moves the newly selected item.
							if (e.Clicks == 1)
							{
								_CanMove = true;
								_ReferenceStart = pt;
							}
						}
					}
					// The status text and repaint are done only when no transform started from
					// this click.
					if (_SelectionMode == SelectionMode.None)
					{
						if (trackctrl.Selection.Count == 1 && 
							trackctrl.Selection.SelectedCount == 1)
						{
							foreach (KeyValuePair<Track, List<int>> item in trackctrl.Selection)
							{
								Commander.StatusMessage = String.Format("Selected on Track {0}, Oid = {1}", item.Key.Name, item.Value[0]);
							}
						}
						else
						{
							Commander.StatusMessage = String.Format("{0} selected track items", trackctrl.Selection.SelectedCount);
						}

						// Overlapping old and new bounds are repainted as one enclosing box;
						// disjoint ones are repainted separately.
						if (!lastBounds.IsEmpty())
						{
							RectReal testRect = lastBounds.IntersectRect(boundsAfter);
							if (!testRect.IsEmpty())
							{
                                trackctrl.RepaintRect(Globals.BoxOutBox2D(lastBounds, boundsAfter));
							}
							else
							{
                                trackctrl.RepaintRect(lastBounds);
                                trackctrl.RepaintRect(boundsAfter);
                            }
						}
						else
							trackctrl.RepaintRect(boundsAfter); // added new track item and nothing else selected before
					}
				}
				else
				{
					// start rubber banding
                    if (!lastBounds.IsEmpty())
                    {
                        trackctrl.RepaintRect(lastBounds);
                    }
					// SetCurrentPoint with index 0 writes both corners to the click point;
					// switching to index 1 leaves only the moving corner for later updates.
					_SelectionMode = SelectionMode.RubberBanding;
					_CurrentIndex = 0;
					SetCurrentPoint(trackctrl.Grapher, pt, Commander.UseOrto);
					_CurrentIndex = 1;
				}
			}
		}

        /// <summary>
        /// for keyboard event used.
        /// </summary>
        /// <param name="track"></param>
        /// <param name="oid"></param>
        public void AutoStartMoving(Track track,int oid)
		{
            TrackControl tc = Commander.TrackControl;

            DefaultAction_KeyPress(tc, new KeyPressEventArgs(Convert.ToChar(Keys.Escape)));
            tc.Selection.Clear();
            tc.Repaint();
            TrackItem trackItem = track.LoadTrackItem(oid);
            if (trackItem == null) return;

			// set move mode and start moving.
            PointReal mousePos = new PointReal(trackItem.Bounds.Xmin + tc.Grapher.DistToRealX(20), trackItem.Bounds.Center.Y);
			Point realMousePointPos = tc.Grapher.RealToPoint(mousePos);
			_MouseDownPos = realMousePointPos;
			_MouseDownPos2 = mousePos;
            tc.Selection.BeginUpdate();
            tc.Selection.Clear();
            tc.Selection.Add(track, oid);
            tc.Selection.EndUpdate();
			_CanMove = true;
			_ReferenceStart = mousePos;
			Commander.IsMouseDown = true;
		}

        /// <summary>
        /// Runs in this order: peak dragging, which returns early; the hand cursor over peak
        /// handles; then exactly one of starting a translate past the threshold, extending the
        /// rubber band, updating a transform, or setting the cursor over sizer handles.
        /// </summary>
        private void DefaultAction_MouseMove(object sender, MouseEventArgs e)
        {
            PointReal ptaperture;
            PointReal _Aperture;
            int aperture;
            int hit;
            PointReal pr;
            PointReal pt;
            TrackControl trackctrl = Commander.TrackControl;
            bool canChangeCursor = true;

            Track changedTrk = null;
            int changedId;
            TrackItem changedAti;
            AudioTrackItem changedAudioti;
            double timemin, timemax;
            PolylineTrackItem audiolinePoints;
            if (_MovingAudioPeak)
            {
                changedAti = Commander.TrackControl.GetCurrentOneSelectedTrackItem(out changedTrk, out changedId);
                if (changedAti != null)
                {
                    changedAudioti = null;
                    if (changedAti is AudioTrackItem)
                    {
                        changedAudioti = changedAti as AudioTrackItem;
                    }
                    else if (changedAti is VideoAudioTrackItem)
                    {
                        changedAudioti = ((VideoAudioTrackItem)changedAti).TrackItems[1] as AudioTrackItem;
                    }
                    if (changedAudioti != null)
                    {
                        audiolinePoints = changedAudioti.GetVolumePeaks(changedTrk, out timemin, out timemax);
                        pt = Commander.CurrentPoint;
                        // The new X is clamped to the track's horizontal bounds before any peak
                        // constraint.
                        double newX = Math.Min(changedTrk.Bounds.Xmax, Math.Max(pt.X, changedTrk.Bounds.Xmin));
                        // Point 1 cannot pass point 3, and point 2 is recentred between them. With
                        // p1.X 10 and p3.X 50, dragging p1 to 20 moves p2.X to 35.
                        if (_PickedPoint == 1)
                        {
                            newX = Math.Min(newX, audiolinePoints.Points[3].X);
                            audiolinePoints.Points[1] = new PointReal(newX, audiolinePoints.Points[2].Y);
                            audiolinePoints.Points[2] = new PointReal((newX + audiolinePoints.Points[3].X) / 2.0, audiolinePoints.Points[2].Y);
                        }
                        else if (_PickedPoint == 2)
                        {
                            // Dragging the middle handle sets the level of points 1 to 3 together,
                            // keeping the plateau flat.
                            audiolinePoints.Points[2] = new PointReal(audiolinePoints.Points[2].X, pt.Y);
                            audiolinePoints.Points[1] = new PointReal(audiolinePoints.Points[1].X, pt.Y);
                            audiolinePoints.Points[3] = new PointReal(audiolinePoints.Points[3].X, pt.Y);
                        }
                        else if (_PickedPoint == 3)
                        {
                            // Point 3 cannot pass point 1, and point 2 is recentred between them.
                            newX = Math.Max(newX, audiolinePoints.Points[1].X);
                            audiolinePoints.Points[3] = new PointReal(newX, audiolinePoints.Points[2].Y);
                            audiolinePoints.Points[2] = new PointReal((audiolinePoints.Points[1].X + newX) / 2.0, audiolinePoints.Points[2].Y);
                        }
                        audiolinePoints.UpdateBounds();
                        // The edited peaks are stored on the audio part, and then the whole item
                        // is written back to its track under the same id.
                        changedAudioti.SetVolumePeaks(changedTrk, audiolinePoints);
                        changedTrk.UpdateTrackItem(changedId, changedAti);
                        Commander.TrackControl.Repaint();
                    }
                }
                return;
            }

            // Hovering over a peak handle shows the hand cursor and blocks the sizer hover branch
            // from replacing it.
            changedAti = (_AddingTrackItem != null ? null : Commander.TrackControl.GetCurrentOneSelectedTrackItem(out changedTrk,out changedId));
            if (changedAti != null)
            {
                changedAudioti=null;
                if (changedAti is AudioTrackItem)
                {
                    changedAudioti = changedAti as AudioTrackItem;
                }
                else if (changedAti is VideoAudioTrackItem)
                {
                    changedAudioti = ((VideoAudioTrackItem)changedAti).TrackItems[1] as AudioTrackItem;
                }
                if (changedAudioti != null)
                {
                    audiolinePoints = changedAudioti.GetVolumePeaks(changedTrk, out timemin, out timemax);

                    // change mouse cursor when cross over control points....here.
                    aperture = Globals.Preferences.ApertureWidth / 2;
                    ptaperture = new PointReal(Commander.TrackControl.Grapher.DistToRealX(aperture),
                        Commander.TrackControl.Grapher.DistToRealY(aperture));
                    //diagonal the aperture chord
                    _Aperture = ptaperture;
                    _Aperture = new PointReal(Math.Sqrt(2) * _Aperture.X, Math.Sqrt(2) * _Aperture.Y);
                    pr = PointReal.Empty;
                    hit = MyOwnPointCode(audiolinePoints, Commander.CurrentPoint, _Aperture, ref pr, true);
                    if (hit >= 0 && pr.X <= _Aperture.X && pr.Y <= _Aperture.Y)
                    {
                        trackctrl.Cursor = Cursors.Hand;
                        // keep the hand cursor, don't change it over the sizer
                        canChangeCursor = false;
                    }
                }
            }

			// A drag begins only when armed, idle and more than 2 pixels from the press on either
			// axis. A press at (100,40) with the mouse now at (103,40) moves 3 > 2 pixels, so the
			// translate starts.
			if (Commander.DefaultCanTransform &&
				Commander.IsMouseDown && _SelectionMode == SelectionMode.None && _CanMove &&
				(System.Math.Abs(_MouseDownPos.X - e.X) > 2 || System.Math.Abs(_MouseDownPos.Y - e.Y) > 2))
			{
				// start transform
				if (_Sizer != null)
                    _Sizer = null;
				_LastBounds = trackctrl.Selection.GetBounds(4, false);
				_SelectionMode = SelectionMode.Transforming;
				_TransformType = TransformType.Translate;
				// The start is the world point of the original press, so the move covers the whole
				// drag, including the first few pixels.
				_ReferenceStart = _MouseDownPos2;

                    // unconstrained bounds to be used for snapping
                    {
                        RectReal ori_bounds2 = trackctrl.Selection.GetBounds(4, true);
						if (_Sizer == null)
						{
							UpdateSizerPos();
						}
                        // Probes snapping at the sizer's left edge at the mouse height. A guide
                        // snap adds the guide line to the rubber list as a visual cue.
                        PointReal p000Local = new PointReal(_Sizer.Bounds.Xmin, Commander.CurrentPoint.Y);
                        SnapType type2;
                        PointReal lineStart2;
                        PointReal lineEnd2;
						PointReal ptSnapLocal = Commander.GetSnappedPoint(p000Local, true, false, out type2, out lineStart2, out lineEnd2);
                        if (type2 == SnapType.Guide)
                        {
                            PointReal[] pss = new PointReal[2];
                            pss[0] = lineStart2;
                            pss[1] = lineEnd2;
							PolylineTrackItem linep = new PolylineTrackItem(pss);
							linep.UpdateBounds();
							Commander.TrackControl.Add2RubberList(linep, false,false,false);
                        }
                        pt = Commander.CurrentPoint;
                        // In Transforming mode this sets _ReferenceEnd, with an optional
                        // orthogonal constraint.
                        SetCurrentPoint(trackctrl.Grapher, pt, Commander.UseOrto);
                    }

                ShowRubberSelection(false);
				_CanMove = false;	// transform _sizer!=null now.
			}
			else if (Commander.IsMouseDown && _SelectionMode == SelectionMode.RubberBanding)
			{
				// continue rubber banding
                pt = Commander.CurrentPoint;
                SetCurrentPoint(trackctrl.Grapher, pt, Commander.UseOrto);
				// The frame style depends on the drag direction relative to the anchor; equal X
				// counts as going left.
				if (_UsedPts[1].X > _UsedPts[0].X)
				{
					// going right
					if (_GoingDirection != GoingDirection.Right)
					{
						_GoingDirection = GoingDirection.Right;
						Color c = TimelineGlobals.Preferences.RubberColor;
						_Frame.PenStyle.Color = c;
						_Frame.PenStyle.Style = LineStyle.Solid;
						// An alpha of 32 gives a faint fill in the pen colour.
						_Frame.BrushStyle.Color = Color.FromArgb(32, c.R, c.G, c.B);
					}
				}
				else
				{
					// going left
					if (_GoingDirection != GoingDirection.Left)
					{
						_GoingDirection = GoingDirection.Left;
						Color c = TimelineGlobals.Preferences.RubberCrossFrameColor;
						_Frame.PenStyle.Color = c;
						_Frame.PenStyle.Style = LineStyle.Dashed;
						_Frame.BrushStyle.Color = Color.FromArgb(32, c.R, c.G, c.B);
					}
				}
                // The frame is added to the rubber list on every move; MouseUp clears the list.
                trackctrl.Add2RubberList(_Frame);
				Commander.TrackControl.Refresh();
			}

			else if (Commander.IsMouseDown && _SelectionMode == SelectionMode.Transforming)
			{
				// Leaving the client area starts timed panning; coming back in stops it.
				if (!trackctrl.ClientRectangle.Contains(new Point(e.X,e.Y)))
				{
					// go to autodrag
					_LastMousePoint = new Point(e.X, e.Y);
					if (!this._AutoDrag) StartAutoDrag();
				}
				else
				{
					// canceled autodrag
					if(_AutoDrag) StopAutoDrag();
				}

				if (_TransformType == TransformType.Translate)
				{
					// For translate the snap probe only draws guide feedback. Both branches set
					// the raw mouse point, and DrawSelectionRubberBanding snaps the sizer corner
					// itself.
					PointReal p000Local = new PointReal(_Sizer.Bounds.Xmin, Commander.CurrentPoint.Y);
                    SnapType type2;
                    PointReal lineStart2;
                    PointReal lineEnd2;
					PointReal ptSnapLocal = Commander.GetSnappedPoint(p000Local, true, false, out type2, out lineStart2, out lineEnd2);
					if (type2 == SnapType.Guide || type2 == SnapType.Grid)
					{
						if (type2 == SnapType.Guide)
						{
							PointReal[] pss = new PointReal[2];
							pss[0] = lineStart2;
							pss[1] = lineEnd2;
							PolylineTrackItem linep = new PolylineTrackItem(pss);
							linep.UpdateBounds();
							Commander.TrackControl.Add2RubberList(linep, false, false, false);
						}
						ptSnapLocal = Commander.CurrentPoint;
						SetCurrentPoint(trackctrl.Grapher, ptSnapLocal, Commander.UseOrto);
					}
					else
					{
						ptSnapLocal = Commander.CurrentPoint;
						SetCurrentPoint(trackctrl.Grapher, ptSnapLocal, Commander.UseOrto);
					}
				}
				else
				{
					SnapType type2;
					PointReal lineStart2;
					PointReal lineEnd2;
					// Other transforms use the snapped point directly, then apply the 22.5-degree
					// constraint when Control is held during a rotate.
					pt = Commander.GetSnappedPoint(out type2, out lineStart2, out lineEnd2);
					if (type2 == SnapType.Guide)
					{
						PointReal[] pss = new PointReal[2];
						pss[0] = lineStart2;
						pss[1] = lineEnd2;
						PolylineTrackItem linep = new PolylineTrackItem(pss);
						linep.UpdateBounds();
						Commander.TrackControl.Add2RubberList(linep, false, false, false);
					}
					AdjustAngle(ref pt);

					SetCurrentPoint(trackctrl.Grapher, pt, Commander.UseOrto);
				}

				// Redraws the preview with the new end point.
				ShowRubberSelection(true);
			}
			else if (canChangeCursor && Commander.DefaultCanTransform &&
				!Commander.IsMouseDown &&	// can move
				_Sizer != null && _ShowingSizer)	// sizer already there!
			{
				// only highlight if on the sizer
                aperture = TimelineGlobals.Preferences.ApertureWidth / 2;
                ptaperture = new PointReal(
                    trackctrl.Grapher.DistToRealX(aperture),
                    trackctrl.Grapher.DistToRealY(aperture));
                _Aperture = ptaperture;
                _Aperture = new PointReal(Math.Sqrt(2) * _Aperture.X, Math.Sqrt(2) * _Aperture.Y);
                pr = PointReal.Empty;
                hit = DefaultAction_PointCode(_Sizer, Commander.CurrentPoint, _Aperture, ref pr, true);
                if (hit >= 0 && pr.X <= _Aperture.X && pr.Y <= _Aperture.Y)
                {
                    Cursor tcursor = Cursors.Default;
                    switch (_Sizer.GetControlPointType(hit))
                    {
                        // The side scale handles show a horizontal resize cursor and the translate
                        // handle shows the move cursor; the cursor is set only when it changes.
                        case ControlPointType.Scale:
                            switch (hit)
                            {
                                case 0: tcursor = Cursors.SizeWE; break;
                                case 1: tcursor = Cursors.SizeWE; break;
                            }
                            break;
                        case ControlPointType.Translate:
                            tcursor = Cursors.SizeAll;
                            break;
                    }
                    if (trackctrl.Cursor != tcursor) trackctrl.Cursor = tcursor;
                }
                else if (trackctrl.Cursor != Cursors.Default && canChangeCursor)
                    trackctrl.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Completes the gesture: a rubber band selects what lies in the frame, and a transform is
        /// committed. Afterwards the mode, move flags and autoscroll are always reset and the sizer
        /// is rebuilt, including after peak editing.
        /// </summary>
        private void DefaultAction_MouseUp(object sender, MouseEventArgs e)
        {
            RectReal selectionBounds, rct, interRct;
            bool somethingSelected;
            TrackControl trackctrl = Commander.TrackControl;
            if (trackctrl == null) return;

            if (!_MovingAudioPeak)
            {
                if (_SelectionMode == SelectionMode.RubberBanding)
                {
                    Commander.TrackControl.ClearRubberList();

                    // create rubber rect, from start up and end down
                    SetCurrentPoint(trackctrl.Grapher, Commander.CurrentPoint, Commander.UseOrto);
                    selectionBounds.Emin = _UsedPts[0];
                    selectionBounds.Emax = _UsedPts[1];
                    // Reorders the corners so Emin is the minimum whichever way the frame was
                    // dragged.
                    selectionBounds = Globals.ReorderRect2D(selectionBounds);
                    somethingSelected = trackctrl.Selection.Count > 0;
                    if (somethingSelected)
                        rct = trackctrl.Selection.GetBounds(4, false);
                    else
                        rct = RectReal.Invalid;
                    trackctrl.Selection.Clear();
                    interRct = RectReal.Invalid;
                    GroupMode _GroupMode = GroupMode.GroupMode_AdditionalAll;
                    // Holding Alt sets this to false so items on locked layers are included.
                    bool skiplayerlocked = (Control.ModifierKeys & Keys.Alt) == 0;
                    // interRct receives the area covered by the new selection, which is then
                    // repainted.
                    bool newSomething = Commander.SelectInFrame(selectionBounds, _GroupMode, ref interRct, this._SelectedLayers, skiplayerlocked);
                    // repaint here, all the stuff remaining valid must be repainted
                    if (somethingSelected)
                        trackctrl.RepaintRect(rct);
                    if (newSomething)
                        trackctrl.RepaintRect(interRct);
                    _SelectionMode = SelectionMode.None;
                }
                else if (Commander.DefaultCanTransform &&
                    _SelectionMode == SelectionMode.Transforming)
                {
                    Commander.TrackControl.ClearRubberList();

                    // end of transform
                    HideRubberSelection(true);
                    _TransformType = TransformType.None;
                    Commander.TrackControl.Repaint();
                    _SelectionMode = SelectionMode.None;
                }
            }
			_MovingAudioPeak = false;
			_CanMove = false;
            _SelectionMode = SelectionMode.None;
			StopAutoDrag();
			// Rebuilds or drops the sizer to match the selection left after the gesture.
			UpdateSizerPos();	// hack!
			Commander.TrackControl.Refresh();
			trackctrl.Cursor = Cursors.Default;
		}

		#region Auto Scrolling

		/// <summary>
		/// Creates a 100 ms timer. Each tick pans by the mouse's pixel distance past the client
		/// edge, converted to world units: 30 pixels past the right edge pans DistToRealX(30) per
		/// tick. The Y sign is reversed so panning follows world Y growing upward.
		/// </summary>
		private void StartAutoDrag()
		{
			_AutoDrag = true;
			_ScrollingTimer = new System.Timers.Timer(100);
            _ScrollingTimer.Elapsed += (sender, e) =>
            {
                // The timer raises Elapsed on a thread-pool thread, so _Updating skips a tick
                // while an earlier one is still running, and Panning is marshalled to the UI
                // thread through Invoke when required.
                if (_Updating) return;
                _Updating = true;
                try
                {
                    TrackControl trackctrl = Commander.TrackControl;
                    double deltaX = 0, deltaY = 0;
                    if (_LastMousePoint.X < trackctrl.ClientRectangle.Left || _LastMousePoint.X > trackctrl.ClientRectangle.Right)
                    {
                        int dirX = (_LastMousePoint.X > trackctrl.ClientRectangle.Right) ? _LastMousePoint.X - trackctrl.ClientRectangle.Right : _LastMousePoint.X - trackctrl.ClientRectangle.Left;
                        deltaX = trackctrl.Grapher.DistToRealX(dirX);
                    }
                    if (_LastMousePoint.Y < trackctrl.ClientRectangle.Top || _LastMousePoint.Y > trackctrl.ClientRectangle.Bottom)
                    {
                        int dirY = (_LastMousePoint.Y > trackctrl.ClientRectangle.Bottom) ? trackctrl.ClientRectangle.Bottom - _LastMousePoint.Y : trackctrl.ClientRectangle.Top - _LastMousePoint.Y;
                        deltaY = trackctrl.Grapher.DistToRealY(dirY);
                    }

                    MethodInvoker invoker = () =>
                        {
                            trackctrl.Panning(deltaX, deltaY);
                        };
                    if (trackctrl.InvokeRequired)
                    {
                        trackctrl.Invoke(invoker);
                    }
                    else
                    {
                        invoker();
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
			// Returns at once when no autoscroll is running, which lets MouseUp call it on every
			// release.
			if (!_AutoDrag) return;

			_AutoDrag = false;
			if (_ScrollingTimer != null)
			{
				_ScrollingTimer.Stop();
				_ScrollingTimer.Dispose();
				_ScrollingTimer = null;
			}
		}
		/// <summary>
		/// Re-entry flag shared by the timer callback and TickEventHandler.
		/// </summary>
		private bool _Updating;
		/// <summary>
		/// Computes the same edge-distance pan as the timer callback but calls Panning directly, on
		/// whatever thread raises it.
		/// </summary>
		private void TickEventHandler(object sender, EventArgs e)
		{
			if (_Updating) return;
			_Updating = true;
			try
			{
				TrackControl trackctrl = Commander.TrackControl;
				double deltaX = 0, deltaY = 0;
				if (_LastMousePoint.X < trackctrl.ClientRectangle.Left || _LastMousePoint.X > trackctrl.ClientRectangle.Right)
				{
					int dirX = (_LastMousePoint.X > trackctrl.ClientRectangle.Right) ? _LastMousePoint.X - trackctrl.ClientRectangle.Right : _LastMousePoint.X - trackctrl.ClientRectangle.Left;
					deltaX = trackctrl.Grapher.DistToRealX(dirX);
				}
				if (_LastMousePoint.Y < trackctrl.ClientRectangle.Top || _LastMousePoint.Y > trackctrl.ClientRectangle.Bottom)
				{
					int dirY = (_LastMousePoint.Y > trackctrl.ClientRectangle.Bottom) ? trackctrl.ClientRectangle.Bottom - _LastMousePoint.Y : trackctrl.ClientRectangle.Top - _LastMousePoint.Y;
					deltaY = trackctrl.Grapher.DistToRealY(dirY);
				}
                trackctrl.Panning(deltaX, deltaY);
			}
			finally
			{
				_Updating = false;
			}
		}
		#endregion

		/// <summary>
		/// During rubber banding it writes the slot at _CurrentIndex and copies the point into
		/// every later slot (index 0 sets both corners), then rebuilds the closed frame from the
		/// two corners. During a transform it sets the end point, optionally made orthogonal to the
		/// start.
		/// </summary>
		private void SetCurrentPoint(Grapher Grapher, PointReal Pt, bool Orto)
		{
			if (_SelectionMode == SelectionMode.RubberBanding)
			{
				_UsedPts[_CurrentIndex] = Pt;
				for (int i = _CurrentIndex + 1; i <= 1; i++)
					_UsedPts[i] = Pt;
				PointReal min = _UsedPts[0];
				PointReal max = _UsedPts[1];
				//
				_Frame.Points[0] = min;
				// The corners are used as given, not ordered; the frame goes anchor, (anchor X,
				// moving Y), moving, (moving X, anchor Y), anchor.
				_Frame.Points[1] = new PointReal(min.X, max.Y);
				_Frame.Points[2] = max;
				_Frame.Points[3] = new PointReal(max.X, min.Y);
				_Frame.Points[4] = min;
			}
			else if (_SelectionMode == SelectionMode.Transforming)
			{
				if (Orto)
                    Pt = Globals.ChangeToOrtogonal(_ReferenceStart, Pt);
                _ReferenceEnd = Pt;
			}
		}


		/// <summary>
		/// Runs on every paint. It drops the sizer when nothing is selected and nothing is being
		/// added, and otherwise re-adds the sizer, plus the preview when transforming, because the
		/// rubber items must be supplied again on each paint.
		/// </summary>
		private void DefaultAction_Paint(object sender, PaintEventArgs e)
		{
			// add sizer if has selection!
			if (_ShowingSizer &&(
                Commander.TrackControl.Selection.Count == 0 &&
                _AddingTrackItem == null))
			{
				_ShowingSizer = false;
				_Sizer = null;
                return;
			}
			// Resetting the flag lets ShowSizer add the sizer once more for this paint.
			_ShowingSizer = false;
			if (_SelectionMode == SelectionMode.None)
                ShowSizer(false);
			else if (_SelectionMode == SelectionMode.Transforming)
			{
				ShowRubberSelection(false);
				ShowSizer(false);
			}
		}

		/// <summary>
		/// Fits the sizer to the bounds of the item being added, or else to the exact selection
		/// bounds. It creates the rectangle or rewrites its two corners and then shows it. Invalid
		/// bounds leave the sizer untouched, and with nothing selected or added the sizer is
		/// dropped.
		/// </summary>
		public void UpdateSizerPos()
		{
			TrackControl trackctrl = Commander.TrackControl;
			if (Commander.DefaultCanTransform &&(
				trackctrl.Selection.Count > 0 ||
				_AddingTrackItem != null))
			{
				RectReal bounds = (_AddingTrackItem != null) ? 
					_AddingTrackItem.Bounds : trackctrl.Selection.GetExactBounds(0, true);
				if (bounds.IsInvalid()) return;
                if (_Sizer == null)
				{
					_Sizer = new RectangleTrackItem(bounds.Emin, bounds.Emax);
					// A transparent brush lets the items inside the sizer stay visible.
					_Sizer.BrushStyle.Style = FillStyle.Transparent;	// so empty inside
				}
				else
				{
					_Sizer.BeginUpdate();
					_Sizer.Points[0] = bounds.Emin;
					_Sizer.Points[1] = bounds.Emax;
					_Sizer.EndUpdate();
				}

				ShowSizer(true);
			}
			else if (_Sizer != null)
				_Sizer = null;
		}

        /// <summary>
        /// Releases the designer container before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
		#endregion

        /// <summary>
        /// Starts at None so the first rubber-band move always styles the frame, whichever way it
        /// goes.
        /// </summary>
        private enum GoingDirection
        {
            None = 0,
            Right = 1,
            Left = 2,
        }
    }
}
