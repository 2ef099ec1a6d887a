/*
 * Lets the user move one stored track item with two clicks. Init loads the item by its oid and
 * hooks the mouse, paint, key and initialize events. The first left click fixes an anchor. Mouse
 * moves then stretch a two-point rubber line to the snapped cursor, preview the item and report
 * dx, dy and angle. The second left click translates the item by the line's offset, writes it back
 * to the track and sets Finished, while Escape sets Finished without moving it. Init must run
 * before any event fires, because every handler reads the fields it fills.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Lorbefen.BrimeNia.Core;
using VideoTimeline.TracksCore;
using VideoTimeline.TrackItems;

namespace VideoTimeline.CommanderCore
{
	#region TrackAddItemAction

	public class TrackAddItemAction : TrackAction 
	{ 
        private Track _Track;
        /// <summary>
        /// Storage id of the item, used both to load it and to write the moved item back.
        /// </summary>
        private int _Oid;
        private TrackItem _TrackItem;
        /// <summary>
        /// Two-point rubber line from the anchor (point 0) to the cursor (point 1); its offset is
        /// the move applied to the item.
        /// </summary>
        private PolylineTrackItem _Line;
        /// <summary>
        /// Stays 0 until the first left click fixes the anchor, then becomes 1.
        /// </summary>
        private int _CurrentIndex;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

#region Construction

		public TrackAddItemAction()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		public TrackAddItemAction(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();


		}
		
		#endregion


#region Helper methods

        /// <summary>
        /// Must be called once before the action runs; it loads the item, sets up the line and
        /// hooks the event handlers.
        /// </summary>
        public void Init(Track track, int oid)
        {
            _Track = track;
            _Oid = oid;
            _TrackItem = track.LoadTrackItem(_Oid);
            MouseDrawElements = MouseDrawElements.PolyLineConstantFirstPoint;
            // Both points start invalid so DrawRubberLine draws nothing until a point has been
            // set.
            _Line = new PolylineTrackItem(new PointReal[] { PointReal.Invalid, PointReal.Invalid });

            MouseDown += new System.Windows.Forms.MouseEventHandler(this.TrackAddItemAction_MouseDown);
            MouseMove += new System.Windows.Forms.MouseEventHandler(this.TrackAddItemAction_MouseMove);
            Paint += new System.Windows.Forms.PaintEventHandler(this.TrackAddItemAction_Paint);
            KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TrackAddItemAction_KeyPress);
            Initialize += new System.EventHandler(this.TrackAddItemAction_Initialize);
        }

        private void DrawRubberLine(object sender)
        {
            if (_Line.Points[0].IsInvalid()) return;//not placed yet, do nothing

            if (sender == null)
            {
               Commander.TrackControl.Add2RubberList(_Line, false, false, false);
            }
            else
            {
                // Paint passes its TrackControl as sender, so drawing goes to the control being
                // painted.
                TrackControl trackControl = sender as TrackControl;
                trackControl.Add2RubberList(_Line, false, false, false);
            }
        }

        private void DrawSelectionRubberBanding(bool applyTransform)
        {
            int count = Commander.TrackControl.Selection.SelectedCount;

            // Move vector from anchor to cursor; for example, anchor (10,20) and cursor (15,18)
            // give dx=5, dy=-2.
            double dx = _Line.Points[1].X - _Line.Points[0].X;
            double dy = _Line.Points[1].Y - _Line.Points[0].Y;

            MatrixReal m = Globals.Translate2D(dx, dy);

            // Preview only adds the unmoved item to the rubber list; the stored item changes only
            // in the else branch.
            if (!applyTransform)
            {
                List<TrackItem> list = new List<TrackItem>() { _TrackItem };
                Commander.TrackControl.Add2RubberList(list, false, false, false);
            }
            else
            {
                _TrackItem.TransformMatrix = m;            
                _TrackItem.ApplyTransform();
                _TrackItem.UpdateBounds();
                // Writes the moved item back under the same oid so the track keeps the new
                // position.
                _Track.UpdateTrackItem(_Oid, _TrackItem);
            }
        }

        private void SetCurrentPoint(ref PointReal Pt, bool Orto)
        {
            // Orthogonal snapping uses the previous point, so it only applies once an anchor
            // exists.
            if (Orto && _CurrentIndex > 0) Pt = Globals.ChangeToOrtogonal(_Line.Points[_CurrentIndex - 1], Pt);//must be before Current Set to 1

            // Grows the list when the index passes its end; the loop below copies Pt into every
            // later point so no stale end remains.
            if (_CurrentIndex > _Line.Points.Count - 1) _Line.Points.SetCount(_CurrentIndex + 1);
            _Line.Points[_CurrentIndex] = Pt;
            for (int i = _CurrentIndex + 1; i < _Line.Points.Count; i++)
            {
                _Line.Points[i] = Pt;
            }
        }
		#endregion


#region Event Handlers



		private void TrackAddItemAction_MouseDown (object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if ((e.Button & MouseButtons.Left) == 0) return;

            SnapType snapType;
            PointReal Pt, OutsidePt;
            // Snapped cursor position; the raw and outside points are not used here.
            PointReal PEx = Commander.GetSnappedPoint(out snapType, out Pt, out OutsidePt);
            SetCurrentPoint(ref PEx, Commander.UseOrto);

            // First click collapses both ends onto the anchor and switches to moving the end
            // point.
            if (_CurrentIndex == 0)
            {
                _Line.Points[0] = PEx;
                _Line.Points[1] = PEx;
                _CurrentIndex++;
                DrawRubberLine(null);
            }
            else
            {
                _Line.Points[1] = PEx;     		
                DrawRubberLine(null);//show line
                // Applies the translation to the item and stores it, which ends the action.
                DrawSelectionRubberBanding(true);//leave it
                Commander.TrackControl.Repaint();
                Finished = true;
            }
		}

		private void TrackAddItemAction_MouseMove (object sender, System.Windows.Forms.MouseEventArgs e)
		{
            SnapType snapType;
            PointReal Pt, OutsidePt;
            PointReal PEx = Commander.GetSnappedPoint(out snapType, out Pt, out OutsidePt);
            SetCurrentPoint(ref PEx, Commander.UseOrto);

            DrawRubberLine(null);
            // Before the anchor both points follow the cursor, so no item preview is drawn yet and
            // dx and dy are 0.
            if (_CurrentIndex > 0) DrawSelectionRubberBanding(false);

            double dx, dy;
            dx = _Line.Points[1].X - _Line.Points[0].X;
            dy = _Line.Points[1].Y - _Line.Points[0].Y;
            double dx1 = dx, dy1 = dy;

            TracksSource ts = Commander.TrackControl.TracksSource;

            string sFormat = Globals.Preferences.NumDecimals.ToString();
            // Prints dx, dy and the line angle with the preferred number of decimals;
            // 57.29577951308232 is 180/π, turning radians into degrees.
            Commander.StatusMessage = string.Format("dx={0:N" + sFormat + "}, dy={1:N" + sFormat + "},<{2:N" + sFormat + "}",
                dx1, dy1, Globals.Angle2D(_Line.Points[0], _Line.Points[1]) * 57.29577951308232);

        }

		private void TrackAddItemAction_Paint (object sender, System.Windows.Forms.PaintEventArgs e)
		{
            if (_Line != null)
            {
                DrawRubberLine(sender);//draw polyline
                DrawSelectionRubberBanding(false);
            }
		}

		private void TrackAddItemAction_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Escape ends the action without calling DrawSelectionRubberBanding(true), so the item
			// is not moved.
			if (e.KeyChar == Convert.ToChar(Keys.Escape))
			{
				Finished = true;
			}
		}

		private void TrackAddItemAction_Initialize(object sender, System.EventArgs e)
		{
			// The caption prompts for the target point, and only point input is expected.
			Caption = "Move track item to final position :";
			ExpectedDataType = InputType.PointOnly;
		}

		#endregion
	}

	#endregion
}
