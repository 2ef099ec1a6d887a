using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Lorbefen.BrimeNia.Core
{
	#region TextExShape class ..................................................
	/// <summary>
	/// Describes a polygon, derived from a BaseShape, supporting more attributes.
	/// Such attributes include alignment, fontcolor, fontname, etc.
	/// You should never instantiate a TextShape instance with a Vector for the BasePoint member,
	/// because this BaseShape uses a Vector for its Points member to support the resizing of
	/// the rectangle enclosing the text.  As a side note, we use the 0th element of the Vector
	/// for the Baseshape's BasePoint, so in effect, the BasePoint and Vector are linked.
	/// </summary>
	public class TextExShape : TextShape
	{
		// members
		double _Height;									// height of the text, defining the bottom edge of its rectangle
		StringAlignment _Alignment;						// vertical alignment value
		StringAlignment _LineAlignment;					// horizontal alignment value
		StringFormatFlags _FormatFlags;					// miscellaneous formatting flags

		#region Properties

        public double Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        public StringAlignment Alignment
        {
            get { return _Alignment; }
            set { _Alignment = value; }
        }
        public StringAlignment LineAlignment
        {
            get { return _LineAlignment; }
            set { _LineAlignment = value; }
        }
        public StringFormatFlags FormatFlags
        {
            get { return _FormatFlags; }
            set { _FormatFlags = value; }
        }
			
		#endregion
		
		#region Constructor ........................................................

		public TextExShape() : this(PointReal.Empty, string.Empty, 0, 0, 0, 0)
        {
		}
		
		/// <summary>
		/// Constructor.  Sample properties that need to be set include the Points member.
		/// </summary>
        public TextExShape(PointReal p, string text, double width, double height, 
            float fontHeightInPoints, double angle) : base(p, text, fontHeightInPoints, angle)
		{
			Width = width;
			Height = height;
			_Alignment = StringAlignment.Center;
			_LineAlignment = StringAlignment.Center;
			FontHeightInPoints = fontHeightInPoints;
			Angle = angle;
			Text = text;
			Points[0] = p;
			// The ring is rebuilt from BasePoint, Width and Height, so these must already be
			// assigned above.
			PopulatePoints();				// sets the Points member depending on the mode
            DoNormalizedVector(BasePoint, Points);
			// EndUpdate here closes the update that the direct Points[0] write left open, so
			// cached vector data is refreshed.
			Points.EndUpdate();				// we need to call EndUpdate() to tell the cached vector
											// environment of its changes made directly to the vector structure.
		}
		#endregion		

		#region Private Members
		// used to derive the appropriate values to the Vector class from our Width and Height
        private void DoNormalizedVector(PointReal basePoint, Vector vector)
		{
            // The five points form a closed ring: 0 is the base point, 1 is Height above it (Y
            // minus Height), 2 and 3 are Width to the right, and 4 repeats 0. With base (10,20),
            // Width 4 and Height 2 the ring is (10,20),(10,18),(14,18),(14,20),(10,20).
            vector.BeginUpdate();
            try
            {
                vector[0] = basePoint;
                vector[1] = Globals.Point2D(basePoint.X, basePoint.Y - Height);
                vector[2] = Globals.Point2D(basePoint.X + Width, basePoint.Y - Height);
                vector[3] = Globals.Point2D(basePoint.X + Width, basePoint.Y);
                // Closing the ring by copying point 0 keeps the first and last vertex identical,
                // which the control-point and rotation code relies on.
                vector[4] = vector[0];
            }
            finally
            {
                vector.EndUpdate();
            }
		}
		#endregion
		
		#region Overrides & Public Methods ....................................	
		/// <summary>
		/// Overrides BaseShape.LoadFromStream
		/// </summary>
		public override void LoadFromStream(BinaryReader r)
		{
			base.LoadFromStream(r);
            // Fields are read back in exactly the order SaveToStream writes them: alignment, line
            // alignment, flags as one byte each (two when the first has bit 0x80), then Height
            // as a double.
            _Alignment = (StringAlignment)r.ReadByte();
            _LineAlignment = (StringAlignment)r.ReadByte();
            byte b = r.ReadByte();
            _FormatFlags = (StringFormatFlags)((b & 0x80) != 0 ? (b & 0x7F) | (r.ReadByte() << 8) : b);
			_Height = r.ReadDouble();
			// Bounds are recomputed from the loaded Width, Height and Angle because the points
			// themselves are rebuilt, not trusted from the stream.
			UpdateBounds(null);
		}
		/// <summary>
		/// Overrides BaseShape.SaveToStream
		/// </summary>
		public override void SaveToStream(BinaryWriter w)
		{
			base.SaveToStream(w);
			byte b = (byte)_Alignment;
			w.Write(b);
			b = (byte)_LineAlignment;
			w.Write(b);
			// Flags above 255, such as NoWrap, go in a second byte, marked by bit 0x80 of the
			// first, which no flag uses. Flags up to 255 keep the one byte of older saves.
			b = (byte)((int)_FormatFlags > 0xFF ? ((int)_FormatFlags & 0x7F) | 0x80 : (int)_FormatFlags);
			w.Write(b);
			if ((b & 0x80) != 0)
				w.Write((byte)((int)_FormatFlags >> 8));
			w.Write(_Height);
		}
		/// <summary> 
		/// Overrides the method to perform any other done necessary after the Points of the shape 
		/// has been modified.  This assumes that Points have been populated with the correct values.
		/// </summary>
		/// <param name="grapher">Grapher for additional metrics to update the region if needed.</param>
		public override void UpdateBounds(Grapher grapher)
		{
			// The unrotated rectangle is rebuilt first, then rotated about point 0, so repeated
			// calls never stack rotations.
			PopulatePoints();
			// sync our Points data member with our own known members
			DoNormalizedVector(Points[0], Points);
			// apply the rotation to the points here
			
			// skip the step altogether when the rotation is 0
			if(Angle != 0)
			{
				// Rotation pivots on the base point, which therefore stays fixed while the other
				// corners move.
				MatrixReal angle_matrix = Globals.Rotate2D(Angle, Points[0]);
				Points.BeginUpdate();
				try
				{
					for (int i = 0; i < Points.Count; i++)
						Points[i] = Globals.TransformPoint2D(Points[i], angle_matrix);
				}
				finally
				{
					Points.EndUpdate();
				}
			}
            Bounds = Points.Bounds;
		}

		/// <summary>
		/// Called from our BaseShape.ControlMouseMove() and ControlMouseDown().
		/// Gicen a PointReal, an index to a controlpoint to update, update the points list...
		/// </summary>
        public override void UpdateControlPoint(Grapher grapher, int Index, PointReal Value)
		{

			Points.BeginUpdate();

			try
			{
                PointReal pt = default(PointReal);
                PointReal rtopright;
                MatrixReal T;
                double angle1;
                double angle2;
                int i;
				// Indexes 0 to 7 are corner and edge-midpoint grips, and each one projects the
				// dragged value onto the neighbouring edges so the frame stays rectangular.
				// Indexes 8 and 9 move and rotate the whole frame. Any other index leaves the
				// points unchanged.
				switch(Index)
				{
					case 0:				// bottom left controlpoint
						Points[0] = Value;
						// Point 4 must follow point 0 so the ring stays closed.
						Points[4] = Value;
						Points[3] = Globals.Perpend(Value, Points[2], Points[3]);
						Points[1] = Globals.Perpend(Value, Points[1], Points[2]);
						break;
					case 1:				// center left controlpoint
						Points[0] = Globals.Perpend(Value, Points[0], Points[3]);
						Points[4] = Points[0];
						Points[1] = Globals.Perpend(Value, Points[1], Points[2]);
						break;
					case 2:				// top left controlpoint
						Points[1] = Value;
						Points[2] = Globals.Perpend(Value, Points[2], Points[3]);
						Points[0] = Globals.Perpend(Value, Points[0], Points[3]);
						Points[4] = Points[0];
						break;
					case 3:				// top center controlpoint
						Points[1] = Globals.Perpend(Value, Points[0], Points[1]);
						Points[2] = Globals.Perpend(Value, Points[2], Points[3]);
						break;
					case 4:				// top right controlpoint
						Points[2] = Value;
						Points[1] = Globals.Perpend(Value, Points[0], Points[1]);
						Points[3] = Globals.Perpend(Value, Points[0], Points[3]);
						break;
					case 5:				// center right controlpoint
						Points[2] = Globals.Perpend(Value, Points[1], Points[2]);
						Points[3] = Globals.Perpend(Value, Points[0], Points[3]);
						break;
					case 6:				// bottom right controlpoint
						Points[3] = Value;
						Points[0] = Globals.Perpend(Value, Points[0], Points[1]);
						Points[4] = Points[0];
						Points[2] = Globals.Perpend(Value, Points[1], Points[2]);
						break;
					case 7:				// bottom center controlpoint
						Points[3] = Globals.Perpend(Value, Points[2], Points[3]);
						Points[0] = Globals.Perpend(Value, Points[0], Points[1]);
						Points[4] = Points[0];
						break;
					case 8:				// rotation control point - move with shape
						Centroid(out pt.X, out pt.Y);
						rtopright = Globals.Point2D((Points[2].X + Points[3].X) / 2, (Points[2].Y + Points[3].Y) / 2);
						// The result is not used for a move; only the translation from centroid to
						// Value is applied.
						PointReal ptnext = Globals.Point2D((pt.X + rtopright.X) / 2, (pt.Y + rtopright.Y) / 2);
						T = Globals.Translate2D(Value.X - pt.X, Value.Y - pt.Y);
						for (i = 0; i < Points.Count; i++)
							Points[i] = Globals.TransformPoint2D(Points[i], T);
						break;
					case 9:				// rotation control point - rotate with shape
						Centroid(out pt.X, out pt.Y);
						rtopright = Globals.Point2D((Points[2].X + Points[3].X) / 2, (Points[2].Y + Points[3].Y) / 2);
                        ptnext = Globals.Point2D((pt.X + rtopright.X) / 2, (pt.Y + rtopright.Y) / 2);
						// The rotation is the angle change between the grip position and the
						// dragged value, both measured about the centroid.
						angle1 = Globals.Angle2D(ptnext, pt);
						angle2 = Globals.Angle2D(Value, pt);
                        T = Globals.Rotate2D(angle2 - angle1, pt);
                        for (i = 0; i < Points.Count; i++)
							Points[i] = Globals.TransformPoint2D(Points[i], T);
						break;
                }
			}
			finally
			{
				Points.EndUpdate();
			}
		}

		/// <summary>
		/// This method populates the width and height from our Points and also the 
		/// angle, all of which are initially populated from a selection grip mode of some sort
		/// </summary>
		public override void UpdateExtensionFromControlPts(Grapher grapher)
		{
			// Height and Width are taken from the edges 0-1 and 1-2, and the angle from edge 1-2,
			// then the ring is rebuilt from them.
			Height = Globals.Dist2D(Points[0], Points[1]);
			Width = Globals.Dist2D(Points[1], Points[2]);
			Angle = (float)Globals.Angle2D(Points[1], Points[2]);
			UpdateBounds(grapher);
		}
		
		/// <summary>
		/// Gets the Vector from a point, acquired from a sketch (freehand or rubber band)
		/// </summary>
		public override void DoPolyPoints(Grapher grapher, 
			PointReal xy, bool byCenter) 
		{
			bool dobbox = false;
			PopulatePoints();

			PointReal ptReal = xy;

			// The update is begun and ended here only if the caller has not already opened one, so
			// a caller's outer update is not closed early.
			bool ByBegin = Points.InUpdate();
			if (!ByBegin) Points.BeginUpdate();
			bool CanGrow = Points.CanGrow;
			// Growing is allowed temporarily so that all five indexes can be written, and the
			// caller's setting is restored in finally.
			Points.CanGrow = true;

			try
			{
				if(byCenter) 
				{
					// When placing by centre, the base point is shifted by half the width and half
					// the height. For example, centre (10,10) with a 4 by 2 frame gives base
					// (8,9).
					ptReal.X = ptReal.X - (Width * 0.5);
					ptReal.Y = ptReal.Y - (Height * 0.5);
				}
				Points[0] = ptReal;
				Points[1] = Globals.Point2D(ptReal.X, (ptReal.Y - Height));
				Points[2] = Globals.Point2D((ptReal.X + Width), Points[1].Y);
				Points[3] = Globals.Point2D(Points[2].X, ptReal.Y);
				if(Angle != 0) 
				{
					MatrixReal local_rotate_matrix = Globals.Rotate2D(Angle, ptReal);
					Points[1] = Globals.TransformPoint2D(Points[1], local_rotate_matrix);
					Points[2] = Globals.TransformPoint2D(Points[2], local_rotate_matrix);
					Points[3] = Globals.TransformPoint2D(Points[3], local_rotate_matrix);
				}
				Points[4] = Points[0];
				if(dobbox)
					Bounds = Points.Bounds;
			}
			finally
			{
				if (!ByBegin) Points.EndUpdate();
				Points.CanGrow = CanGrow;
			}
		}
		/// <summary>
		/// Called by the grapher object as an Apply feature...this can happen when
		/// an object is transformed via a 2D matrix, and we have to resolve this to
		/// our internally known dynamic vertex data... such as angle, lengths and also
		/// the other vertices of our shape. NOTE: We base our functionality on the Width and
		/// Height off the Points vector data, not vice versa
		/// </summary>
		public override void ApplyTransform(Grapher grapher) 
		{
			// The unrotated ring is rebuilt, the stored Angle is applied, and then the editor
			// matrix is applied, so the derived angle and size afterwards include both.
			DoNormalizedVector(Points[0], Points);
			Points.BeginUpdate();
			try
			{
				// Apply the rotation given by our Angle member
				if(Angle != 0)
				{
					MatrixReal angle_rotate_matrix = Globals.Rotate2D(Angle, Points[0]);
					for (int i = 0; i < Points.Count; i++)
						Points[i] = Globals.TransformPoint2D(Points[i], angle_rotate_matrix);
				}
				// Apply the transformation applied in the editor
				MatrixReal transformed_matrix = TransformMatrix;
				for (int i = 0; i < Points.Count; i++)
					Points[i] = Globals.TransformPoint2D(Points[i], transformed_matrix);
			}
			finally
			{
				Points.EndUpdate();
			}

			// Angle, Height and Width are read back from the transformed corners, so any scaling
			// or rotation in the matrix becomes part of the shape's own attributes.
			Angle = (float)Globals.Angle2D(Points[0], Points[3]);
			Height = Globals.Dist2D(Points[0], Points[1]);
			Width = Globals.Dist2D(Points[0], Points[3]);

			//reset our transform to IDENTITY 2D matrix after the transformation operation is done...
			TransformMatrix = Globals.IDENTITY_MATRIX2D;
			UpdateBounds(grapher);
		}
		#endregion Overrides and Public methods
	}
	#endregion TextExShape
}
