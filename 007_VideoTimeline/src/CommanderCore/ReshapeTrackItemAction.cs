/*
 * Runs an interactive editing tool on a track control: the user picks one track item, then moves
 * its vertices or a whole segment, box-selects vertices, inserts, deletes or edits vertices from a
 * context menu, and relocates the shared rotation point in Globals.Preferences. Left mouse clicks
 * drive a state machine built on the flags _IsOneSelected, _Reshaping, _IsFraming, _PickedSegment
 * and _MovingCenterOfRot. The first click selects an item, a click on one of its vertices or
 * segments starts a drag, and the next click commits it. MouseMove and Paint redraw the preview
 * through DrawSelectionRubberBanding, which writes to the track only when applyTransform is true.
 * Initialize installs a popup menu in place of the control's own menu, and Finalize puts the old
 * menu back; KeyPress cancels modes step by step and KeyUp walks or nudges a single vertex.
 */
#region Using directives

using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Lorbefen.BrimeNia.Core;

using VideoTimeline.Engine;
using VideoTimeline.TracksCore;
using VideoTimeline.TrackItems;

using Lorbefen.BrimeNia.WinForms;
using Lorbefen.BrimeNia.WinForms.Actions;
using Lorbefen.BrimeNia.StringManager;

#endregion Using directives

namespace VideoTimeline.CommanderCore
	{
	public class ReshapeTrackItemAction : TrackAction
		{
		/// <summary>
		/// One key object per class, so the add, remove and lookup of EditVertex handlers in the
		/// component's Events list all use the same entry.
		/// </summary>
		private static readonly Object EditVertexEventKey = new Object();

		/// <summary>
		/// Oid of the item being edited inside _CurrentTrack; -1 means nothing is chosen. The item
		/// is reloaded from the track with LoadTrackItem every time it is needed.
		/// </summary>
		private Int32 _CurrentOid = -1;
		private Track _CurrentTrack;
		/// <summary>
		/// Index of the control point being dragged; set to -1 when a segment is dragged instead.
		/// </summary>
		private Int32 _CurrentIndex;
		/// <summary>
		/// True between the click that picks a vertex or segment and the click that commits the
		/// move.
		/// </summary>
		private Boolean _Reshaping = false;
		private Boolean _IsOneSelected = false;
		/// <summary>
		/// Latest snapped cursor position, used as the drag target and possibly bent by
		/// AdjustAngle.
		/// </summary>
		private PointReal _NewPoint;
		/// <summary>
		/// Pick aperture in pixels, copied from preferences once in Init; FindTrackItem uses it,
		/// and MenuAddClick uses half of it.
		/// </summary>
		private Int32 _Aperture;

		/// <summary>
		/// Holds the items found under the cursor when StackedSelect is on, so that repeated clicks
		/// cycle through overlapping items; null while that option is off.
		/// </summary>
		private List<TrackOidPair> _StackedSelList;

		/// <summary>
		/// Two-point rubber line drawn from the drag origin to the cursor; code only ever writes
		/// Points[0] and Points[1].
		/// </summary>
		private PolylineTrackItem _LineTransform;
		/// <summary>
		/// Reference point for a segment drag: both segment ends move by _NewPoint minus this
		/// point.
		/// </summary>
		private PointReal _StartPoint;
		private Boolean _PickedSegment = false;
		/// <summary>
		/// Indices into Points of the two ends of the picked segment.
		/// </summary>
		private Int32 _SegmentIdx1;
		private Int32 _SegmentIdx2;

		/// <summary>
		/// Indices of the selected control points; a drag of a plain point moves all of them
		/// together.
		/// </summary>
		private IntegerList _SelectedVertices;
		/// <summary>
		/// Box selection state: _IsFraming becomes true after the first corner click, and
		/// _FrameCurrentIndex is the frame corner the cursor sets next.
		/// </summary>
		private Boolean _IsFraming = false;
		private RectangleTrackItem _Frame;
		private Int32 _FrameCurrentIndex;

        /// <summary>
        /// Control whose context menu was swapped for _Popup, with its previous menu in
        /// _OldContextMenu so it can be restored.
        /// </summary>
        private TrackControl _TrackControl; 
		private ContextMenu _Popup;
		private ContextMenu _OldContextMenu;
		private Boolean _UsePopupMenu = true;

		/// <summary>
		/// Set by the menu command that moves the rotation center; _OldRotPoint keeps the previous
		/// center so a key press can undo the move.
		/// </summary>
		private Boolean _MovingCenterOfRot = false;
		private PointReal _OldRotPoint;

		//Acceso
		public event EditVertexEventHandler EditVertex
			{
			add { Events.AddHandler(EditVertexEventKey, value); }
			remove { Events.RemoveHandler(EditVertexEventKey, value); }
			}

		/// <summary>
		/// Raises EditVertex and copies the handler's Changed flag back. With no handler, changed
		/// keeps the value the caller passed in, which is why MenuEditClick sets it to false first.
		/// </summary>
		protected void OnEditVertex(TrackItem trackItem, Int32 pp, ref Boolean changed)
			{
			EditVertexEventHandler handler = (EditVertexEventHandler)Events[EditVertexEventKey];
			if (handler == null) return;
			EditVertexEventArgs e = new EditVertexEventArgs(trackItem, pp);
			handler(this, e);
			changed = e.Changed;
			}

		/// <summary>
		/// True when at least one EditVertex handler is attached; MenuEditClick checks this before
		/// raising the event.
		/// </summary>
		public Boolean OnIsEditVertex()
			{
			return ((EditVertexEventHandler)(Events[EditVertexEventKey]) != null);
			}

		//----------------------------------------------------------------------------------

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ReshapeTrackItemAction() : base()
			{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Init runs after InitializeComponent in both constructors, so the events are wired
			// once the component container exists.
			Init();
			}

		public ReshapeTrackItemAction(System.ComponentModel.IContainer container) : base()
			{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			//
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Same setup as the parameterless constructor, after registering with the given
			// container.
			Init();
			}

		/// <summary>
		/// Creates the working objects and wires every input event to this action. The rotation
		/// point lives in shared preferences and is reset here, in Finalize and whenever the
		/// selection is lost, so a pivot from an earlier edit is not reused.
		/// </summary>
		private void Init()
			{
			_SelectedVertices = new IntegerList();
			_Frame = new RectangleTrackItem();
			Globals.Preferences.GRotatePoint = PointReal.Invalid;

			PointReal Pt = new PointReal(0, 0);
			// Both points start at the origin; later code overwrites them in place, so the
			// polyline must keep exactly two points.
			_LineTransform = new PolylineTrackItem(new PointReal[] { Pt, Pt });
			MouseDrawElements = MouseDrawElements.Line;
			_Aperture = Globals.Preferences.ApertureWidth;
			//--
			this.MouseDown += new MouseEventHandler(ReshapeTrackItemAction_MouseDown);
			this.MouseMove += new MouseEventHandler(ReshapeTrackItemAction_MouseMove);
			this.MouseUp += new MouseEventHandler(ReshapeTrackItemAction_MouseUp);
			this.KeyPress += new KeyPressEventHandler(ReshapeTrackItemAction_KeyPress);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ReshapeTrackItemAction_KeyUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ReshapeTrackItemAction_Paint);
			this.Initialize += new System.EventHandler(this.ReshapeTrackItemAction_Initialize);
			this.Finalized += new System.EventHandler(this.ReshapeTrackItemAction_Finalize);
			}

		/// <summary>
		/// Queues the rubber line on the control being painted (sender), or on
		/// Commander.TrackControl when sender is null, which is how the mouse handlers call it.
		/// </summary>
		private void RubberLineTransform(Object sender)
			{
			TrackControl trackControl =	sender == null ? Commander.TrackControl : sender as TrackControl;
			//--
			if (sender == null)
				{
				Commander.TrackControl.Add2RubberList(_LineTransform, false, false, false);
				}
			else
				{
				trackControl.Add2RubberList(_LineTransform, false, false, false);
				}
			}

		/// <summary>
		/// Builds the preview of the current item and optionally commits it. The item is loaded
		/// from the track and given the vertex selection. While reshaping, a segment drag shifts
		/// both segment ends, and a vertex drag shifts every selected plain point by the offset
		/// between _NewPoint and the dragged point. The item is then queued for rubber drawing.
		/// Only with applyTransform true and an unlocked track is undo called and the item written
		/// back with UpdateTrackItem; the mouse handlers pass true only on the committing click.
		/// </summary>
		public void DrawSelectionRubberBanding(Object sender, Boolean applyTransform)
			{
			TrackControl trackControl = sender == null ? Commander.TrackControl : sender as TrackControl;
			if (trackControl == null)	return;
			// The selection frame is queued first, so it is drawn before the item.
			if (_IsFraming)
				{
				if (sender == null)
					{
					Commander.TrackControl.Add2RubberList(_Frame, false, false, false);
					}
				else
					{
					trackControl.Add2RubberList(_Frame, false, false, false);
					}
				}

			TrackItem trackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);
			trackItem.SelectedVertices = _SelectedVertices;
			trackItem.UpdateBounds();

			// Atencion!!!! Cuidado al tocar esto! Es sutil!
			//----------------------------------------------
			MatrixReal trans1;
			Vector controlPts = trackItem.GetControlPoints();
			// The vertex number setting is saved so it can be restored after the item is queued
			// while reshaping.
			Boolean oldHideVertexNumber = trackControl.HideVertexNumber;

			if (_Reshaping)
				{
				if (_PickedSegment)
					{
					// Example: _StartPoint (5,0) and _NewPoint (5,2) give a translation of (0,2),
					// which moves both ends of the segment up by 2.
					trans1 = Globals.Translate2D(_NewPoint.X - _StartPoint.X, _NewPoint.Y - _StartPoint.Y);
					trackItem.Points[_SegmentIdx1] = Globals.TransformPoint2D(trackItem.Points[_SegmentIdx1], trans1);
					trackItem.Points[_SegmentIdx2] = Globals.TransformPoint2D(trackItem.Points[_SegmentIdx2], trans1);
					}
				else
					{
					// Plain points move as a group. Example: the dragged point 2 is at (10,10) and
					// _NewPoint is (13,14), so the offset is (3,4), and selected point 5 at (0,1)
					// goes to (3,5). A non-plain control point, such as the rotation point, moves
					// alone to _NewPoint.
					if (trackItem.GetControlPointType(_CurrentIndex) == ControlPointType.Point)
						{
						Double deltaX, deltaY;
						PointReal NewPt;

						deltaX = _NewPoint.X - controlPts[_CurrentIndex].X;
						deltaY = _NewPoint.Y - controlPts[_CurrentIndex].Y;
						for (Int32 z = 0; z < _SelectedVertices.Count; z++)
							{
							// Non-plain control points in the selection are left where they are
							// during a group move.
							if (trackItem.GetControlPointType(_SelectedVertices[z]) != ControlPointType.Point) continue;
							//--
							NewPt = new PointReal(controlPts[_SelectedVertices[z]].X + deltaX, controlPts[_SelectedVertices[z]].Y + deltaY);
							trackItem.UpdateControlPoint(_SelectedVertices[z], NewPt);
							}
						}
					else
						{
						trackItem.UpdateControlPoint(_CurrentIndex, _NewPoint);
						}

					// On commit, if a pivot exists and the first selected control point is the
					// rotation point, the new position becomes the shared pivot.
					if (applyTransform && !Globals.Preferences.GRotatePoint.IsInvalid() && 
							trackItem.GetControlPointType(_SelectedVertices[0]) == ControlPointType.RotationPoint)
						{
						Globals.Preferences.GRotatePoint = _NewPoint;
						}
				
					trackItem.SelectedVertices = _SelectedVertices;
					}
				//No cambiar este hashword!!!!!!!!!!!!!!!!!!
				trackControl.HideVertexNumber = true;
				//No cambiar este hashword!!!!!!!!!!!!!!!!!!
				trackControl.TracksSource.OnTrackItemChanged(_CurrentTrack, _CurrentOid);
				}
				// Runs on every call, reshaping or not, so the extension matches the control
				// points before drawing.
				trackItem.UpdateExtensionFromControlPts();

			// Vertex numbers are also hidden while the rotation center is being moved.
			if (_MovingCenterOfRot) trackControl.HideVertexNumber = true;

			if (sender == null)
				{
				Commander.TrackControl.Add2RubberList(trackItem, !_CurrentTrack.Unlocked, true, !_Reshaping);
				}
			else
				{
				trackControl.Add2RubberList(trackItem, !_CurrentTrack.Unlocked, true, !_Reshaping);
				}

			// Restores the user's setting that was overridden just before queuing the item during
			// a drag.
			if (_Reshaping) trackControl.HideVertexNumber = oldHideVertexNumber;

			//--
			if (applyTransform && _CurrentTrack.Unlocked)
				{
				// Undo.UnTransform is called before the item is written back; the insert and
				// delete menu handlers use the same order.
				trackControl.Undo.UnTransform(_CurrentTrack, _CurrentOid);

				trackItem.UpdateBounds();
				_CurrentTrack.UpdateTrackItem(_CurrentOid, trackItem);

				// Listeners are notified only if the tracks source reports that any are
				// registered.
				if (applyTransform && trackControl.TracksSource.OnIsTrackItemTransformed()) trackControl.TracksSource.OnTrackItemTransformed(_CurrentTrack, _CurrentOid);
				}
			}

		/// <summary>
		/// Returns the index of the nearest control point that lies within Aperture of Pt after the
		/// item's TransformMatrix is applied, or -3 if none does. As a side effect it anchors
		/// _LineTransform at the winning point, or at the last RotationPoint when the winner is the
		/// RotationPointOrigin, so the rubber line starts from there. Distance is handed to every
		/// IsNearPoint2D call, so the caller receives whatever the last call left in it.
		/// </summary>
		private Int32 MyOwnPointCode(TrackItem trackItem, PointReal Pt, Double Aperture, ref Double Distance, Boolean SelectPickingInside)
			{
			Boolean lineTransformFound;
			Int32 i, ptCode = -3;
			// Starting at Aperture + 1 lets any near point win the first time, and later points
			// must be strictly closer. Example: aperture 5 and hits at distances 3 then 2 give 6,
			// then 3, then 2, so the second point wins; on a tie the earlier index stays.
			Double distance = Math.Min(Double.MaxValue, Aperture + 1);
			Vector controlPts = trackItem.GetControlPoints();

			for (i = 0; i < controlPts.Count; i++)
				{
				if (Globals.IsNearPoint2D(Pt, Globals.TransformPoint2D(controlPts[i], trackItem.TransformMatrix), Aperture, ref Distance))
					if (Distance < distance)
						{
						ptCode = i;
						distance = Distance;
				        //--
						lineTransformFound = false;
						if (trackItem.GetControlPointType(i) == ControlPointType.RotationPointOrigin)
							{
							// The search runs from the end, so the last RotationPoint in the list
							// is used.
							for (Int32 z = controlPts.Count -1; z >=0 ; z--)
								if (trackItem.GetControlPointType(z) == ControlPointType.RotationPoint)
									{
									_LineTransform.Points[0] = controlPts[z];
									_LineTransform.Points[1] = controlPts[z];
									lineTransformFound = true;
									break;
									}
							}
						
						if (!lineTransformFound)
							{
							_LineTransform.Points[0] = controlPts[i];
							_LineTransform.Points[1] = controlPts[i];
							}
						}
				}
			return ptCode;
			}

		/// <summary>
		/// Sets the current frame corner and every corner after it to Pt. At index 0 the whole
		/// frame collapses onto Pt; at index 1 the first corner stays fixed and the rest follow the
		/// cursor.
		/// </summary>
		private void SetFrameCurrentPoint(PointReal Pt)
			{
			_Frame.Points[_FrameCurrentIndex] = Pt;
			//--
			for (Int32 i = _FrameCurrentIndex + 1; i < _Frame.Points.Count; i++)
				_Frame.Points[i] = Pt;
			}

		/// <summary>
		/// Inserts the snapped cursor point into the first segment, in index order, that it lies on
		/// within tolerance, placing it right after the segment's first point. Only segments from i
		/// to i+1 are tested, for i up to Count-2. The finally block redraws whether or not a point
		/// was inserted.
		/// </summary>
		public void MenuAddClick(Object sender, System.EventArgs e)
			{
			if (_CurrentTrack == null) return;
			//--
			PointReal ThePoint;
			TrackControl trackControl = Commander.TrackControl;

			SnapType snapType;
			PointReal auxPoint, unSnappedPoint;
			ThePoint = (PointReal)Commander.GetSnappedPoint(out snapType, out auxPoint, out unSnappedPoint);

			//Tolerance
			Int32 tolerancePixels = _Aperture / 2;

			PointReal toleranceReal = new PointReal(trackControl.Grapher.DistToRealX((Single)tolerancePixels), trackControl.Grapher.DistToRealY((Single)tolerancePixels));
			Double tolerance = toleranceReal.X > toleranceReal.Y ? toleranceReal.X : toleranceReal.Y;
			tolerance = Math.Sqrt(2) * tolerance;

			Vector pp = new Vector(2);
			TrackItem trackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);
			Double pip;
			try
				{
				for (Int32 i = 0; i < trackItem.Points.Count - 1; i++)
					{
					pp[0] = trackItem.Points[i];
					pp[1] = trackItem.Points[i + 1];
					pip = 0;

					// A result of -2 or higher from PointOnPolyLine2D counts as a hit; pip is
					// reset for each segment.
					if (pp.PointOnPolyLine2D(ThePoint, ref pip, tolerance, Globals.IDENTITY_MATRIX2D) >= -2)
						{
						trackControl.Undo.UnTransform(_CurrentTrack, _CurrentOid);
						trackItem.Points.Insert(i + 1, ThePoint);
						trackItem.UpdateBounds();
						_CurrentTrack.UpdateTrackItem(_CurrentOid, trackItem);
						return;
						}
					}
				}
				finally
					{
					DrawSelectionRubberBanding(null, false);
					}
			}

		/// <summary>
		/// Removes the vertex under Commander.CurrentPoint, found with PointCode and the same
		/// sqrt(2)-scaled tolerance, using the current preference aperture and not _Aperture.
		/// Nothing changes and no redraw happens unless PointCode returns an index and the reported
		/// distance is within tolerance.
		/// </summary>
		public void MenuDeleteClick(Object sender, System.EventArgs e)
			{
			if (_CurrentTrack == null) return;
			//--
			TrackItem trackItem;
			PointReal currentPoint = Commander.CurrentPoint;

			trackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);
			//Tolerance
			Int32 tolerancePixels = Globals.Preferences.ApertureWidth / 2;
			Int32 itemTest;
			Double pip, tolerance;

			TrackControl trackControl = Commander.TrackControl;
			PointReal toleranceReal = new PointReal(trackControl.Grapher.DistToRealX((Single)tolerancePixels), trackControl.Grapher.DistToRealY((Single)tolerancePixels));

			tolerance = toleranceReal.X > toleranceReal.Y ? toleranceReal.X : toleranceReal.Y;
			tolerance = Math.Sqrt(2) * tolerance;
			pip = 0;
			itemTest = trackItem.PointCode(currentPoint, tolerance, ref pip, false, false);

			if (itemTest >= 0 && pip <= tolerance)
				{
				trackControl.Undo.UnTransform(_CurrentTrack, _CurrentOid);
				trackItem.Points.RemoveAt(itemTest);

				trackItem.UpdateBounds();
				_CurrentTrack.UpdateTrackItem(_CurrentOid, trackItem);

				DrawSelectionRubberBanding(null, false);
				}
			}

		/// <summary>
		/// Uses the same hit test as delete, then lets EditVertex handlers change the vertex at the
		/// found index. The item is saved and redrawn only if a handler set Changed.
		/// </summary>
		public void MenuEditClick(Object sender, System.EventArgs e)
			{
			if (_CurrentTrack == null) return;
			//--
			TrackItem trackItem;
			PointReal currentPoint = Commander.CurrentPoint;

			trackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);
			//Tolerance
			Int32 tolerancePixels = Globals.Preferences.ApertureWidth / 2;
			Int32 itemTest;
			Double pip, tolerance;

			TrackControl trackControl = Commander.TrackControl;
			PointReal toleranceReal = new PointReal(trackControl.Grapher.DistToRealX((Single)tolerancePixels), trackControl.Grapher.DistToRealY((Single)tolerancePixels));

			tolerance = toleranceReal.X > toleranceReal.Y ? toleranceReal.X : toleranceReal.Y;
			tolerance = Math.Sqrt(2) * tolerance;
			pip = 0;
			itemTest = trackItem.PointCode(currentPoint, tolerance, ref pip, false, false);

			Boolean changed;
			if (itemTest >= 0 && pip <= tolerance && OnIsEditVertex())
				{
				changed = false;
				OnEditVertex(trackItem, itemTest, ref changed);
				if (changed)
					{
					trackItem.UpdateBounds();
					_CurrentTrack.UpdateTrackItem(_CurrentOid, trackItem);

					DrawSelectionRubberBanding(null, false);
					}
				}
			}

		/// <summary>
		/// Enters rotation-center mode unless a drag or box selection is in progress. The previous
		/// center is kept so KeyPress can restore it; MouseMove then previews the new center and
		/// the next left click sets it.
		/// </summary>
		public void MenuMoveCenterOfRotClick(Object sender, System.EventArgs e)
			{
			if (_Reshaping || _IsFraming) return;

			_OldRotPoint = Globals.Preferences.GRotatePoint;
			_MovingCenterOfRot = true;
			}

		/// <summary>
		/// With Ctrl held while dragging the RotationPointOrigin, _NewPoint keeps its distance from
		/// _LineTransform.Points[0] but its angle is rounded to a multiple of pi/8 (22.5 degrees).
		/// Example: if Angle2D gives 0.29 rad, 0.29 / 0.393 rounds to 1, so the angle becomes 0.393
		/// rad.
		/// </summary>
		private void AdjustAngle()
			{
			Double newAngle, length, customAngle;

			TrackItem trackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);
			if ((Control.ModifierKeys & Keys.Control) != 0 && trackItem.GetControlPointType(_CurrentIndex) == ControlPointType.RotationPointOrigin)
				{
				customAngle = Math.PI/8;
				newAngle = Math.Round(_LineTransform.Points[0].Angle2D(_NewPoint)/customAngle)*customAngle;
				length = _LineTransform.Points[0].Dist2D(_NewPoint);
				_NewPoint = new PointReal(_LineTransform.Points[0].X + length * Math.Cos(newAngle),
					_LineTransform.Points[0].Y + length * Math.Sin(newAngle));
				}
			}

		/// <summary>
		/// Runs on every mouse move. If Commander's active track control is no longer the one that
		/// got the popup, the old control gets its menu back and the popup moves to the new
		/// control, after its own menu is saved.
		/// </summary>
		private void AdjustPopup()
			{
			if (_TrackControl == null || _TrackControl == Commander.TrackControl) return;
	        //--
            _TrackControl.ContextMenu = _OldContextMenu;
			_TrackControl = Commander.TrackControl;
			_OldContextMenu = _TrackControl.ContextMenu;
			_TrackControl.ContextMenu = _Popup;
			}

		/// <summary>
		/// All popup entries, the separator included, are enabled only while an item is selected.
		/// </summary>
		private void BeforePopup(object sender, System.EventArgs e)
			{
			for (Int32 i = 0; i < _Popup.MenuItems.Count; i++)
				_Popup.MenuItems[i].Enabled = _IsOneSelected;
			}

		
		//--
		//------------------------EVENTOS-----------------------------***********
		//--
		//__________________________________************__________________________
		
		private void ReshapeTrackItemAction_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
			{
			// Left clicks are handled in this order: commit a rotation center, then continue or
			// start a box selection, then commit a running drag, then hit-test the selected item's
			// vertices and segments, and finally look for another item under the cursor.
			PointReal ThePoint;
			Track track = null;
			Int32 itemCode = -1;
			Int32 start = 0;
			Int32 i;
			TrackItem trackItem;
			Double tolerance, auxPip, deltaAngle = 0;
			Boolean found, picking;
			TrackControl trackControl;

			// Other buttons are ignored here, which leaves the right button to the context menu.
			if ((e.Button & MouseButtons.Left) == 0) return;

			trackControl = Commander.TrackControl;
			Boolean control, shift, alt;
			shift = (Control.ModifierKeys & Keys.Shift) != 0;
			control = ((Control.ModifierKeys & Keys.Control) != 0);
			alt = ((Control.ModifierKeys & Keys.Alt) != 0);

			if (_MovingCenterOfRot)
				{
				_MovingCenterOfRot = false;

				SnapType snapType;
				PointReal auxPoint, unSnappedPoint;

				// The clicked, snapped position becomes the new center, and the click does nothing
				// else.
				Globals.Preferences.GRotatePoint = (PointReal)Commander.GetSnappedPoint(out snapType, out auxPoint, out unSnappedPoint);
				DrawSelectionRubberBanding(null, false);

				return;
				}

			// A box selection starts with a Ctrl-only click on a selected item while no drag is
			// running, and continues on the next click while _IsFraming is set.
			if (_IsFraming || (!_Reshaping && control && !shift && !alt && _IsOneSelected))
				{
				if (!_IsFraming) _FrameCurrentIndex = 0;
				ThePoint = Commander.CurrentPoint;
				SetFrameCurrentPoint(ThePoint);

				// Second corner: each plain control point inside the box toggles its selection.
				// Example: the selection is {2} and the box holds points 2 and 3, so the result is
				// {3}.
				if (_FrameCurrentIndex >= 1)
					{
					RectReal boundingBox;
					boundingBox.Emin = _Frame.Points[0];
					boundingBox.Emax = _Frame.Points[1];
					boundingBox = Globals.ReorderRect2D(boundingBox);

					TrackItem localTrackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);
					Vector controlPts = localTrackItem.GetControlPoints();
					for (Int32 z = 0; z < controlPts.Count; z ++)
						{
						if (localTrackItem.GetControlPointType(z) != ControlPointType.Point) continue;
						if (Globals.IsPointInBox2D(controlPts[z], boundingBox))
							{
							if (_SelectedVertices.IndexOfValue(z) < 0)
								{
								_SelectedVertices.Add(z);
								}
							else
								_SelectedVertices.DeleteValue(z);
							}
						}

					_IsFraming = false;
					DrawSelectionRubberBanding(null, false);
					return;
					}
				else
					{
					// First corner: the next click, and mouse moves meanwhile, set corner 1 and
					// later.
					_FrameCurrentIndex++;
					if (_FrameCurrentIndex > 0) this.Caption = "other corner";
					_IsFraming = true;
					DrawSelectionRubberBanding(null, false);
					return;
					}
				}

			SnapType snapType1;
			PointReal auxPoint1, unSnappedPoint1;

			ThePoint = (PointReal)Commander.GetSnappedPoint(out snapType1, out auxPoint1, out unSnappedPoint1);

			_NewPoint = ThePoint;
			// The click that ends a drag: Ctrl angle snapping is applied to the final point, and
			// then the preview is drawn with applyTransform true to store it.
			if (_Reshaping)
				{
				AdjustAngle();
				DrawSelectionRubberBanding(null, true);
				trackControl.Repaint();

				_Reshaping = false;
				this.Caption = "Select vertex to modify";

				if (_PickedSegment)
					{
					_PickedSegment = false;
					}
				return;
				}

			found = false;
			picking = false;
			// A vertex hit is checked first and wins over a segment hit. The tolerance uses the
			// same half-aperture, sqrt(2)-scaled rule as the menu handlers.
			if (_IsOneSelected)
				{
				trackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);
				if (trackItem != null)
					{
					//Tolerance
					Int32 tolerancePixels = Globals.Preferences.ApertureWidth / 2;
					PointReal toleranceReal = new PointReal(trackControl.Grapher.DistToRealX((Single)tolerancePixels), trackControl.Grapher.DistToRealY((Single)tolerancePixels));

					tolerance = toleranceReal.X > toleranceReal.Y ? toleranceReal.X : toleranceReal.Y;
					tolerance = Math.Sqrt(2) * tolerance;

					auxPip = 0;
					itemCode = MyOwnPointCode(trackItem, ThePoint, tolerance, ref auxPip, true);
					if (itemCode >= 0 && auxPip <= tolerance)
						{
						found = true;
						picking = true;
						_PickedSegment = false;
						track = _CurrentTrack;
						start = _CurrentOid;
						}
					else
						{
						if (trackItem.Points.Count > 1)
							{
							// A PointCode result of -1 is treated as a segment hit. The first end
							// comes from Globals.Preferences.GNumPoint and the second is the next
							// index, wrapping after the last point. Example: with 5 points and
							// GNumPoint 4, the segment is 4 to 0.
							itemCode = trackItem.PointCode(ThePoint, tolerance, ref auxPip, false, false);
							if (itemCode == -1)
								{
								_SegmentIdx1 = Globals.Preferences.GNumPoint;
								_SegmentIdx2 = _SegmentIdx1 == trackItem.Points.Count - 1 ? 0 : _SegmentIdx1 + 1;

								deltaAngle = trackItem.Points[_SegmentIdx1].Angle2D(trackItem.Points[_SegmentIdx2]);

								// _StartPoint is derived by Globals.Perpend from the click and the
								// segment ends; both rubber line points start there.
								_StartPoint = Globals.Perpend(ThePoint, trackItem.Points[_SegmentIdx1], trackItem.Points[_SegmentIdx2]);

								found = true;
								picking = true;
								_PickedSegment = true;

								_LineTransform.Points[0] = _StartPoint;
								_LineTransform.Points[1] = _StartPoint;


								track = _CurrentTrack;
								start = _CurrentOid;
								}
							}
						}
					}
				}

			// Nothing on the selected item was hit, so any item under the cursor is searched for.
			// The stacked list is prepared only when an item was already selected and
			// StackedSelect is on; otherwise it is dropped. The pivot and the vertex selection are
			// reset in every case.
			if (!found)
				{
				if (_IsOneSelected)
					if (trackControl.StackedSelect)
					{
					if (_StackedSelList == null)
						{
						_StackedSelList = new List<TrackOidPair>();
						}
					else
						{
						_StackedSelList.Clear();
						}
					}
					else if (_StackedSelList != null)
						{
						_StackedSelList.Clear();
						_StackedSelList = null;
						}
				Globals.Preferences.GRotatePoint = PointReal.Invalid;
				_SelectedVertices.Clear();
				found = trackControl.FindTrackItem(ThePoint.X, ThePoint.Y, _Aperture, String.Empty, out track, out start, out itemCode, _StackedSelList, FindOptions.None);
				
				// When the current item is among the overlapping hits, the entry after it is
				// chosen, wrapping to the first. Example: with [A, B, C], B leads to C and C leads
				// to A.
				if (found && _StackedSelList != null && _StackedSelList.Count > 1)
					{
					for (i = 0; i < _StackedSelList.Count; i++)
						{
						TrackOidPair par = _StackedSelList[i];
						if (_CurrentTrack == par.Track && _CurrentOid == par.Oid)
							{
							Int32 prev = i < _StackedSelList.Count - 1 ? i + 1 : 0;
							par = _StackedSelList[prev];
							track = par.Track;
							start = par.Oid;
							break;
							}
						}
					}
				
				// Clearing this sends a found item through the new-selection branch below instead
				// of the vertex branch.
				_IsOneSelected = false;
				}

			if (found)
				{
				// A hit on the selected item. With Shift alone, a vertex is added to the selection
				// without starting a drag. Otherwise, clicking a vertex that is not yet selected
				// replaces the selection, while clicking one that is already selected keeps the
				// whole group for the drag.
				if (_IsOneSelected)
					{
					_CurrentTrack = track;
					_CurrentOid = start;
					if (itemCode >= 0)
						{
						_CurrentIndex = itemCode;

						if (shift && !control && !alt)
							{
							if (_SelectedVertices.IndexOfValue(itemCode) < 0)
								_SelectedVertices.Add(itemCode);
							return;
							}
						else
							{
							if (_SelectedVertices.IndexOfValue(itemCode) < 0)
								{
								_SelectedVertices.Clear();
								_SelectedVertices.Add(itemCode);
								}
							}

						_Reshaping = true;
						this.Caption = "Move to point (Hold down ALT key to change rotate origin):";
						}
					else if (picking)
						{
						_SelectedVertices.Clear();
						_CurrentIndex = -1;
						_Reshaping = true;
						this.Caption = Strings.ReshapeAction_MoveTo;
						}
					else
						{
						_SelectedVertices.Clear();
						_CurrentIndex = -1;
						_Reshaping = false;

						_PickedSegment = false;
						this.Caption = Strings.ReshapeAction_SelVertex;
						}

					DrawSelectionRubberBanding(null, false);
					}
				else
					{
					// A newly found item becomes the selection, with no vertices chosen and no
					// drag running.
					_CurrentTrack = track;
					_CurrentOid = start;
					_IsOneSelected = true;
					_SelectedVertices.Clear();

					_Reshaping = false;
					this.Caption = Strings.ReshapeAction_SelVertex;
					DrawSelectionRubberBanding(null, false);
					}
				}
			else
				{
				// A click on empty space drops the selection completely.
				_IsOneSelected = false;
				_Reshaping = false;
				_CurrentTrack = null;
				_CurrentOid = -1;
				}
			}

		/// <summary>
		/// Moves the popup to the active control if needed, then updates one of three mutually
		/// exclusive previews: the rotation center, a running drag, or the box selection.
		/// </summary>
		private void ReshapeTrackItemAction_MouseMove(object sender, MouseEventArgs e)
			{
			AdjustPopup();

			PointReal ThePoint;
			if (_MovingCenterOfRot && !_Reshaping && !_IsFraming)
				{
				SnapType snapType1;
				PointReal auxPoint1, unSnappedPoint1;

				ThePoint = (PointReal)Commander.GetSnappedPoint(out snapType1, out auxPoint1, out unSnappedPoint1);
				// The preview is queued before and after the shared pivot is updated to the
				// cursor.
				DrawSelectionRubberBanding(null, false);
				Globals.Preferences.GRotatePoint = ThePoint;
				DrawSelectionRubberBanding(null, false);
				}
			else if (_Reshaping)
				{
				SnapType snapType1;
				PointReal auxPoint1, unSnappedPoint1;

				ThePoint = (PointReal)Commander.GetSnappedPoint(out snapType1, out auxPoint1, out unSnappedPoint1);
				_NewPoint = ThePoint;
				AdjustAngle();

				DrawSelectionRubberBanding(null, false);
				// The rubber line ends at the raw snapped cursor, while the dragged points follow
				// _NewPoint after angle snapping.
				_LineTransform.Points[1] = ThePoint;
				RubberLineTransform(null);
				}
			else if (_IsFraming)
				{
				ThePoint = Commander.CurrentPoint;
				SetFrameCurrentPoint(ThePoint);
				DrawSelectionRubberBanding(null, false);
				}
			}

		private void ReshapeTrackItemAction_MouseUp(object sender, MouseEventArgs e)
			{
			// Only a repaint happens here; every state change is made on mouse down.
			Commander.TrackControl.Invalidate();
			}

		/// <summary>
		/// Any key cancels the innermost mode. A rotation-center move reverts to the saved center,
		/// a box selection is dropped, and a drag is abandoned without storing it, since only the
		/// committing click passes applyTransform true. With nothing running, the first press
		/// clears selected vertices and a later press finishes the action.
		/// </summary>
		private void ReshapeTrackItemAction_KeyPress(object sender, KeyPressEventArgs e)
			{
			if (_MovingCenterOfRot)
				{
				_MovingCenterOfRot = false;
				Globals.Preferences.GRotatePoint = _OldRotPoint;
				}
			else if (_IsFraming)
				{
				_IsFraming = false;
				}
			else if (!_Reshaping)
				{
				if (_IsOneSelected)
					{
					if (_SelectedVertices.Count > 0)
						{
						_SelectedVertices.Clear();
						DrawSelectionRubberBanding(null, false);
						return;
						}
					}
				this.Finished = true;
				}
			else
				{
				_Reshaping = false;
				}
			
			_SelectedVertices.Clear();
			//repaint to remove the black rect
			Commander.TrackControl.Invalidate();
			}

		/// <summary>
		/// Ctrl+Left or Ctrl+Right moves the single-vertex selection along Points; with no vertex
		/// selected it starts at 0. Plain arrow keys nudge the one selected control point by one
		/// pixel and store the result at once.
		/// </summary>
		private void ReshapeTrackItemAction_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
			{
			Int32 I;
			TrackItem trackItem;
			Double pixX;
			PointReal Pt;

			TrackControl trackControl = Commander.TrackControl;

			if (e.Control && (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right))
				{
				if (_CurrentTrack == null) return;
				if (_SelectedVertices.Count > 1) return;
				if (trackControl == null) return;
				//--

				I = (_SelectedVertices.Count == 1) ? _SelectedVertices[0] : -1;

				trackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);

				if (e.KeyCode == Keys.Right)
					{
					// The index is clamped. Example: with 4 points, Right from 3 stays at 3, and
					// Left from 0 stays at 0.
					if (I < 0) I = 0; else if (I < trackItem.Points.Count - 1) I++;
					}
				else if (e.KeyCode == Keys.Left)
					{
					if (I < 0) I = 0; else if (I > 0) I--;
					}
				_SelectedVertices.Clear();
				_SelectedVertices.Add(I);
				trackControl.Refresh();
				}
			else if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Right || e.KeyCode == Keys.Left)
				{
				if (trackControl == null || _SelectedVertices.Count != 1)
					return;

				// The width of one pixel in world units is used for both axes, and Up increases Y.
				pixX = trackControl.Grapher.DistToRealX(1);
				I = _SelectedVertices[0];
				trackItem = _CurrentTrack.LoadTrackItem(_CurrentOid);

				Vector controlPts = trackItem.GetControlPoints();
				Pt = controlPts[I];

				Boolean oldReshaping = _Reshaping;
				try
					{
					switch (e.KeyCode)
						{
						case Keys.Down:
							Pt = new PointReal(Pt.X, Pt.Y - pixX);
							break;
						case Keys.Up:
							Pt = new PointReal(Pt.X, Pt.Y + pixX);
							break;
						case Keys.Right:
							Pt = new PointReal(Pt.X + pixX, Pt.Y);
							break;
						case Keys.Left:
							Pt = new PointReal(Pt.X - pixX, Pt.Y);
							break;
						}

					trackItem.UpdateControlPoint(I, Pt);
					trackItem.UpdateBounds();
					_CurrentTrack.UpdateTrackItem(_CurrentOid, trackItem);
					trackControl.Refresh();
					}
				finally
					{
					_Reshaping = oldReshaping;
					}
				}
			}

		/// <summary>
		/// Repaints the preview on the control being painted whenever an item is selected, plus the
		/// rubber line during a drag; it never commits.
		/// </summary>
		private void ReshapeTrackItemAction_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
			{
			if (_IsOneSelected)
				{
				DrawSelectionRubberBanding(sender, false);
				if (_Reshaping) RubberLineTransform(sender);
				}
			}

		//--
		//----------------------NORMAL PROCESS-----------------------------***********
		//--
		//__________________________________************__________________________

		public Boolean UsePopup
			{
			get { return _UsePopupMenu; }
			// Swaps the menu on _TrackControl, so Initialize must have run first to set that
			// field.
			set
				{
				_TrackControl.ContextMenu = value ? _Popup : _OldContextMenu;
				_UsePopupMenu = value;
				}
			}


		/// <summary>
		/// Sets the cursor and caption and clears any existing selection on the control. The popup
		/// (insert, delete, edit, separator, move rotation center) is built only once and reused on
		/// later activations, then installed if UsePopup is on.
		/// </summary>
		private void ReshapeTrackItemAction_Initialize(object sender, System.EventArgs e)
			{
			Cursor = GlobalResources.crDrawCross;
			Caption = Strings.ReshapeAction_Info;

			TrackControl trackControl = Commander.TrackControl;
			if (trackControl != null)
				{
				if (trackControl.Selection.Count > 0)
					{
					trackControl.Selection.Clear();
					trackControl.Repaint();
					}
				}

			if (_Popup == null)
				{
				_Popup = new ContextMenu();
				_Popup.Popup += this.BeforePopup;
				MenuItem mi;

				mi = new MenuItem(Strings.ReshapeAction_Insert);
				mi.Click += this.MenuAddClick;
				_Popup.MenuItems.Add(mi);

				mi = new MenuItem(Strings.ReshapeAction_Delete);
				mi.Click += this.MenuDeleteClick;
				_Popup.MenuItems.Add(mi);

				mi = new MenuItem(Strings.ReshapeAction_Edit);
				mi.Click += this.MenuEditClick;
				_Popup.MenuItems.Add(mi);

				mi = new MenuItem("-");
				_Popup.MenuItems.Add(mi);

				mi = new MenuItem(Strings.ReshapeAction_MoveCenterRot);
				mi.Click += this.MenuMoveCenterOfRotClick;
				_Popup.MenuItems.Add(mi);
				}

	        // From here on, Commander.TrackControl is assumed to be non-null; the saved menu and
	        // control are used later by AdjustPopup, UsePopup and Finalize.
	        _TrackControl = trackControl;
			_OldContextMenu = _TrackControl.ContextMenu;
			if (_UsePopupMenu)
				{
				_TrackControl.ContextMenu = _Popup;
				}
			}

		/// <summary>
		/// Drops the selection and any drag, gives the saved menu back to Commander's current
		/// control, and clears the shared pivot so the next activation starts clean.
		/// </summary>
		private void ReshapeTrackItemAction_Finalize(object sender, System.EventArgs e)
			{
			_CurrentTrack = null;
			_CurrentOid = 0;
			_IsOneSelected = false;
			_Reshaping = false;
			if (_OldContextMenu != null)
				{
				Commander.TrackControl.ContextMenu = _OldContextMenu;
				}
			_Reshaping = false;
			Globals.Preferences.GRotatePoint = PointReal.Invalid;
			}
		
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
			{
			// Frees the designer container only on explicit disposal, then lets the base class
			// clean up.
			if (disposing && components != null)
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
		#endregion Component Designer generated code
		}
	}
