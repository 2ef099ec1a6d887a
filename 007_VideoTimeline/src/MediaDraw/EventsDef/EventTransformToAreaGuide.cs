/*
 * Animates a shape toward a guide shape, found by name, over the event's span. As position runs
 * from 0 to 1 it shifts the shape's centre onto the guide rectangle's centre, scales it to the
 * guide's rotated size and turns it to the guide's rotation angle. Each can be switched on or off.
 * The move may instead follow a named path shape, placed relative to the shape according to
 * AnimationType. BeforeStart works out the target deltas and prepares the path. Update applies to
 * the shape, loaded fresh each frame, only the change since the previous frame, and stores the
 * result back in the layer. AfterFinish clears the set-up so the next run measures the shape
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.Shapes;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.VectorRender;
using System.Windows.Forms;
using Lorbefen.BrimeNia.WinForms;

namespace VideoTimeline.MediaDraw.EventsDef
{
	public class EventTransformToAreaGuide : EventBase
	{
		string _AreaGuide;
		AnimationType _AnimationType;
		string _AnimationPath;
		bool _ApplyMove = true;
		bool _ApplyScale = true;
		bool _ApplyRotate = true;
		bool _FollowPath = false;
		/// <summary>
		/// Centre-to-centre offset from the shape to the guide rectangle, measured when set-up
		/// runs.
		/// </summary>
		double _DeltaX;
		double _DeltaY;
		/// <summary>
		/// Cumulative translation applied up to the previous Update, so each frame applies only the
		/// difference.
		/// </summary>
		double _PreviousTx;
		double _PreviousTy;
		bool _Setup;
		/// <summary>
		/// False until the first Update after BeforeStart. While false, the translation, scale and
		/// rotation for the current position are applied whole rather than relative to earlier
		/// frames.
		/// </summary>
		bool _Init;
		double _PreviousScaleX;
		double _PreviousScaleY;
		/// <summary>
		/// Scale runs from 1 to the guide-to-shape size ratio; the delta fields hold that ratio
		/// minus 1.
		/// </summary>
		double _ScaleDeltaX;
		double _ScaleDeltaY;
		double _ScaleFromX;
		double _ScaleFromY;
		double _ScaleToX;
		double _ScaleToY;
		double _PreviousAngle;
		double _RotateFrom;
		/// <summary>
		/// Angle still to turn: the guide's RotateAngle minus the shape's.
		/// </summary>
		double _RotationAngle;
		BaseShape _Path;
		double _AcumAngle;
		/// <summary>
		/// Font height of a text shape taken at BeforeStart, so the font is scaled from its
		/// starting size.
		/// </summary>
		float _SourceFontHeightInPoints;
		/// <summary>
		/// Path points positioned for this run, their summed length, and the last path point the
		/// shape was moved to.
		/// </summary>
		List<PointReal> _MyPath = new List<PointReal>();
		double _PathLen = 0;
		PointReal _LastPoint = PointReal.Empty;

		public EventTransformToAreaGuide( Layer layer, int oid ): base( layer, oid )
		{
		}

		protected override string GetDescription()
		{
			return "Transform to Area Guide";
		}

		public string AreaGuide
		{
			get
			{
				return _AreaGuide;
			}
			set
			{
				_AreaGuide = value;
			}
		}

		public bool ApplyMove
		{
			get
			{
				return _ApplyMove;
			}
			set
			{
				_ApplyMove = value;
			}
		}

		public bool FollowPath
		{
			get
			{
				return _FollowPath;
			}
			set
			{
				_FollowPath = value;
			}
		}

		public AnimationType AnimationType
		{
			get
			{
				return _AnimationType;
			}
			set
			{
				_AnimationType = value;
			}
		}

		public string AnimationPath
		{
			get
			{
				return _AnimationPath;
			}
			set
			{
				_AnimationPath = value;
			}
		}

		public bool ApplyScale
		{
			get
			{
				return _ApplyScale;
			}
			set
			{
				_ApplyScale = value;
			}
		}

		public bool ApplyRotate
		{
			get
			{
				return _ApplyRotate;
			}
			set
			{
				_ApplyRotate = value;
			}
		}

		/// <summary>
		/// Reads in SaveToStream's order. A flag byte of zero before a string means no string
		/// follows and an empty string is used. The version is read but no field depends on it.
		/// </summary>
		public override void LoadFromStream( BinaryReader reader )
		{
			base.LoadFromStream( reader );

			short v = reader.ReadInt16();
			_AreaGuide = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
			_ApplyMove = reader.ReadByte() != 0;
			_ApplyScale = reader.ReadByte() != 0;
			_ApplyRotate = reader.ReadByte() != 0;
			_FollowPath = reader.ReadByte() != 0;
			_AnimationType = (AnimationType)reader.ReadByte();
			_AnimationPath = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
		}

		/// <summary>
		/// Writes version 100, then the guide name, four flag bytes, the animation type byte and
		/// the path name.
		/// </summary>
		public override void SaveToStream( BinaryWriter writer )
		{
			base.SaveToStream( writer );

			short v = 100;
			writer.Write( v );
			byte bt;
			bt = string.IsNullOrEmpty( _AreaGuide ) ? (byte)0 : (byte)1;
			writer.Write( bt );
			if ( bt != 0 )
				writer.Write( _AreaGuide );
			bt = _ApplyMove ? (byte)1 : (byte)0;
			writer.Write( bt );
			bt = _ApplyScale ? (byte)1 : (byte)0;
			writer.Write( bt );
			bt = _ApplyRotate ? (byte)1 : (byte)0;
			writer.Write( bt );
			bt = _FollowPath ? (byte)1 : (byte)0;
			writer.Write( bt );
			bt = (byte)_AnimationType;
			writer.Write( bt );
			bt = string.IsNullOrEmpty( _AnimationPath ) ? (byte)0 : (byte)1;
			writer.Write( bt );
			if ( bt != 0 )
				writer.Write( _AnimationPath );
		}

		/// <summary>
		/// Throws ArgumentException when the shape, the guide or, when following a path, the path
		/// cannot be found. The guide must have at least two points.
		/// </summary>
		public override void BeforeStart()
		{
			BaseShape shape = Layer.LoadShape( Oid );
			if ( shape == null )
				throw new ArgumentException( string.Format( "Shape not found {0}.{1}", Layer.Name, Oid ) );

			// Taken on every call, before any path placement below changes the shape.
			MediaTextExShape mtx = MediaDrawUtils.GetTextExShape( shape );
			if ( mtx != null )
			{
				_SourceFontHeightInPoints = mtx.FontHeightInPoints;
			}
			if ( !_Setup )
			{
				Layer aLayer;
				int _oid;
				BaseShape shapeGuide = Layer.Layers.DataSource.FindShapeByName( _AreaGuide, out aLayer, out _oid );
				if ( shapeGuide == null )
					throw new ArgumentException( "Area guide shape not found !", _AreaGuide );

				// The guide's first two points span the target rectangle, whose centre is the
				// destination of the move.
				RectReal rect = new RectReal( shapeGuide.Points[0], shapeGuide.Points[1] );
				PointReal pntGuideCenter = rect.Center;
				PointReal pntActualCenter = shape.Bounds.Center;
				_DeltaX = pntGuideCenter.X - pntActualCenter.X;
				_DeltaY = pntGuideCenter.Y - pntActualCenter.Y;
				
				_ScaleFromX = 1.0;
				_ScaleFromY = 1.0;
				// A shape 50 wide moving to a guide 100 wide gets _ScaleToX = 2 and _ScaleDeltaX =
				// 1.
				_ScaleToX = ( (IMediaShape)shapeGuide ).RotatedWidth / ( (IMediaShape)shape ).RotatedWidth;
				_ScaleToY = ( (IMediaShape)shapeGuide ).RotatedHeight / ( (IMediaShape)shape ).RotatedHeight;
				
				_ScaleDeltaX = _ScaleToX - _ScaleFromX;
				_ScaleDeltaY = _ScaleToY - _ScaleFromY;
				_RotationAngle = ( (IMediaShape)shapeGuide ).RotateAngle - ( (IMediaShape)shape ).RotateAngle;
				_RotateFrom = ( (IMediaShape)shape ).RotateAngle;
				_AcumAngle = 0;

				if ( _FollowPath && !string.IsNullOrEmpty( _AnimationPath ) )
				{
					_Path = Layer.Layers.DataSource.FindShapeByName( _AnimationPath, out aLayer, out _oid );
					if ( _Path == null )
						throw new ArgumentException( "Animation path not found", _AnimationPath );
				}
				// Set only now, so a guide or path not found throws again on the next call.
				_Setup = true;
			}
			// The path copy and placement are redone on every BeforeStart, even when the guide
			// set-up is skipped, so each run starts from the shape's current centre.
			if ( _FollowPath && !string.IsNullOrEmpty( _AnimationPath ) )
			{
				_MyPath.Clear();
				_PathLen = 0;
				_LastPoint = PointReal.Empty;

				PointReal pnt;
				int i;
				int j;
				int c = _Path.Points.Count;
				for ( i = 0; i < c; i++ )
				{
					j = i;
					pnt = new PointReal( _Path.Points[j].X, _Path.Points[j].Y );
					_MyPath.Add( pnt );
				}

				double centerX = shape.Bounds.Center.X;
				double centerY = shape.Bounds.Center.Y;
				double deltaX;
				double deltaY;
				MatrixReal matrix;
				// Normal moves the shape's centre onto the path's first point.
				// UseObjectAsFirstAnimatePoint puts the centre in front of the path.
				// FlyToObjectPosition shifts the path so its last point lands on the centre, then
				// moves the shape to the shifted start. FlyFromObjectPosition shifts the path so
				// it starts at the centre. Example for FlyTo: centre (50,50) and path (0,0)→(10,0)
				// give the shift (50,50) and path (50,50)→(60,50). The shape then moves by (0,0)
				// and already sits at the start.
				switch ( _AnimationType )
				{
					case AnimationType.Normal:
						deltaX = _MyPath[0].X - centerX;
						deltaY = _MyPath[0].Y - centerY;
						matrix = Globals.Translate2D( deltaX, deltaY );
						shape.MatrixTransform( matrix );
						shape.ApplyTransform( Grapher );
						Layer.UpdateShape( Oid, shape );
						break;
					case AnimationType.UseObjectAsFirstAnimatePoint:
						_MyPath.Insert( 0, new PointReal( centerX, centerY ) );
						break;
					case AnimationType.FlyToObjectPosition:
						deltaX = centerX - _MyPath[_MyPath.Count - 1].X;
						deltaY = centerY - _MyPath[_MyPath.Count - 1].Y;
						matrix = Globals.Translate2D( deltaX, deltaY );
						for ( i = 0; i < _MyPath.Count; i++ )
						{
							_MyPath[i] = Globals.TransformPoint2D( _MyPath[i], matrix );
						}
						deltaX = _MyPath[0].X - centerX;
						deltaY = _MyPath[0].Y - centerY;
						matrix = Globals.Translate2D( deltaX, deltaY );
						shape.MatrixTransform( matrix );
						shape.ApplyTransform( Grapher );
						Layer.UpdateShape( Oid, shape );
						break;
					case AnimationType.FlyFromObjectPosition:
						deltaX = centerX - _MyPath[0].X;
						deltaY = centerY - _MyPath[0].Y;
						matrix = Globals.Translate2D( deltaX, deltaY );
						for ( i = 0; i < _MyPath.Count; i++ )
						{
							_MyPath[i] = Globals.TransformPoint2D( _MyPath[i], matrix );
						}
						break;
				}

				// The length is summed after placement, so an inserted starting point counts
				// toward it.
				_PathLen = 0;
				for ( i = 1; i < _MyPath.Count; i++ )
				{
					double dist = Globals.Dist2D( _MyPath[i - 1], _MyPath[i] );
					_PathLen += dist;
				}
				// Update measures each frame's move from this point, which is where the shape
				// starts on the path.
				_LastPoint = new PointReal( _MyPath[0].X, _MyPath[0].Y );
			}
			_Init = false;
			base.BeforeStart();
		}

		/// <summary>
		/// Loads the shape, applies the enabled move, scale and rotation steps in that order, and
		/// writes the shape back when anything changed. The translation and scale are applied with
		/// RotateAngle set to 0 and then restored.
		/// </summary>
		public override void Update( TimeSpan t, double position, Graphics graphics )
		{
			MatrixReal matrix;
			bool bTransformed = false;
			BaseShape shape = Layer.LoadShape( Oid );

			if ( _ApplyMove )
			{
				if ( _FollowPath && _Path != null )
				{
					// Position is capped at 1, so the shape never goes past the end of the path.
					double pathPos = _PathLen * Math.Min( 1, position );
					PointReal pntS = PointReal.Empty;
					PointReal pntE = PointReal.Empty;
					double sx;
					double sy;
					if ( pathPos == 0 )
					{
						sx = _MyPath[0].X;
						sy = _MyPath[0].Y;
					}
					else
					{
						int max = _MyPath.Count - 1;
						double currSegmentLength = Globals.Dist2D( _MyPath[0], _MyPath[1] );
						double acumLength = 0;
						// Walks segments until the summed length reaches pathPos. The
						// interpolation below is the same as in the spark event: axis-aligned
						// segments step directly, and other segments step along Angle2D from start
						// to end.
						int j = currSegmentLength >= pathPos ? 0 : 1;
						if ( acumLength + currSegmentLength < pathPos )
						{
							while ( j < max )
							{
								acumLength += currSegmentLength;
								currSegmentLength = Globals.Dist2D( _MyPath[j], _MyPath[j + 1] );
								if ( acumLength + currSegmentLength >= pathPos )
									break;
								j++;
							}
						}
						pntS = _MyPath[j];
						pntE = _MyPath[j + 1];
						sx = pntS.X;
						sy = pntS.Y;
						if ( pntS.X == pntE.X )
						{
							if ( pntS.Y < pntE.Y )
								sy += pathPos - acumLength;
							else
								sy -= pathPos - acumLength;
						}
						else if ( pntS.Y == pntE.Y )
						{
							if ( pntS.X < pntE.X )
							{
								sx += pathPos - acumLength;
							}
							else
							{
								sx -= pathPos - acumLength;
							}
						}
						else
						{
							double angle = Globals.Angle2D( pntS, pntE );
							sx += ( pathPos - acumLength ) * Math.Cos( angle );
							sy += ( pathPos - acumLength ) * Math.Sin( angle );
						}
					}
					// Only the movement since the last frame is applied, since the shape keeps the
					// earlier moves. The path branch stores the shape itself when it moves.
					double deltaX = sx - _LastPoint.X;
					double deltaY = sy - _LastPoint.Y;
					_LastPoint.X = sx;
					_LastPoint.Y = sy;
					if ( deltaX != 0 || deltaY != 0 )
					{
						double ang = ( (IMediaShape)shape ).RotateAngle;
						( (IMediaShape)shape ).RotateAngle = 0;
						matrix = Globals.Translate2D( deltaX, deltaY );
						shape.MatrixTransform( matrix );
						shape.ApplyTransform( Grapher );
						( (IMediaShape)shape ).RotateAngle = ang;
						Layer.UpdateShape( Oid, shape );
					}
				}
				else
				{
					// With _DeltaX = 100 and positions 0.3 then 0.5, the first frame moves by 30
					// and the second by 50 − 30 = 20.
					double deltaX = _DeltaX * position;
					double deltaY = _DeltaY * position;
					double currentTx = 0;
					double currentTy = 0;
					if ( !_Init )
					{
						currentTx = deltaX;
						currentTy = deltaY;
					}
					else
					{
						currentTx = deltaX - _PreviousTx;
						currentTy = deltaY - _PreviousTy;
                    }
                    _PreviousTx = deltaX;
                    _PreviousTy = deltaY;
                    matrix = Globals.Translate2D( currentTx, currentTy );
                    bTransformed = false;
                    if ( currentTx != 0 || currentTy != 0 )
                    {
                        double angle = ( (IMediaShape)shape ).RotateAngle;
                        ( (IMediaShape)shape ).RotateAngle = 0;
                        shape.MatrixTransform( matrix );
                        shape.ApplyTransform( Grapher );
                        ( (IMediaShape)shape ).RotateAngle = angle;
                        bTransformed = true;
                    }
                }
			}
			if ( _ApplyScale )
			{
				double deltaX = _ScaleDeltaX;
				double deltaY = _ScaleDeltaY;
				// Relative factor for this frame. With _ScaleToX = 2, position 0.5 gives 1.5,
				// applied whole on the first frame. Position 1 then gives 2, applied as 2 / 1.5 ≈
				// 1.333.
				double currentScaleX = _ScaleFromX + deltaX * position;
				double currentScaleY = _ScaleFromY + deltaY * position;
				double currentX = _Init ? currentScaleX / _PreviousScaleX : currentScaleX;
				double currentY = _Init ? currentScaleY / _PreviousScaleY : currentScaleY;
				_PreviousScaleX = currentScaleX;
				_PreviousScaleY = currentScaleY;

				// A zero scale is replaced with double.MinValue before it serves as the next
				// frame's divisor.
				if ( _PreviousScaleX == 0 )
					_PreviousScaleX = double.MinValue;
				if ( _PreviousScaleY == 0 )
					_PreviousScaleY = double.MinValue;
                // Scales about the current bounds centre, so the centre reached by the move step
                // stays in place.
                PointReal pnt = shape.Bounds.Center;
                matrix = Globals.Scale2D( currentX, currentY, pnt );
				if ( currentX != 1 || currentY != 1 )
				{
					double angle = ( (IMediaShape)shape ).RotateAngle;
					( (IMediaShape)shape ).RotateAngle = 0;
					shape.MatrixTransform( matrix );
					shape.ApplyTransform( Grapher );
					( (IMediaShape)shape ).RotateAngle = angle;
					bTransformed = true;
				}

				// adjust font size
				MediaTextExShape mtshape = MediaDrawUtils.GetTextExShape( shape );
				if ( mtshape != null )
				{
					// Font height uses the absolute Y scale times the height saved at BeforeStart,
					// not the per-frame factor: 12 pt at scale 1.5 gives 18 pt.
					mtshape.FontHeightInPoints = (float)( _SourceFontHeightInPoints * currentScaleY );
					mtshape.UpdateBounds( Grapher );
				}
			}
			if ( _ApplyRotate )
			{
				double angle = _RotationAngle;
				double deltaAngle = angle * position;
				// The same per-frame difference as the move: an angle of 90 over positions 0.5
				// then 1 turns 45, then another 45, about the shape's centre.
				double currentAngle = _Init ? deltaAngle - _PreviousAngle : deltaAngle;
				_PreviousAngle = deltaAngle;
                PointReal pnt = shape.Bounds.Center;
				matrix = Globals.Rotate2D( currentAngle, pnt );
				_AcumAngle += currentAngle;
				if ( currentAngle != 0 )
				{
					shape.MatrixTransform( matrix );
					shape.ApplyTransform( Grapher );
					bTransformed = true;
				}
			}
			// The shape is stored back only when a move, scale or rotation actually changed it.
			if ( bTransformed )
			{
				Layer.UpdateShape( Oid, shape );
			}
			_Init = true;
			base.Update( t, position, graphics );
		}

		/// <summary>
		/// Clearing _Setup makes the next BeforeStart look up the guide again and recompute the
		/// deltas from where the shape then is.
		/// </summary>
		public override void AfterFinish()
		{
			_Setup = false;
			base.AfterFinish();
		}
	}
}
