/*
 * Builds and draws text labels for a layer's shapes, taking each label's text from an expression
 * evaluated on that shape's record. A drawing pass calls Prepare to parse the expression into an
 * ExpressionSolver, then CreateLabelShape for each shape, then UnPrepare; the solver and the queue
 * of object ids are the state these calls share. For opened shapes with a Smart position, labels
 * are laid along the line. With LinkMultiSegments set, those labels are queued and drawn in
 * UnPrepare after touching segments with the same text are joined into one line. Other shapes are
 * labelled around their bounds through CreateText, and the settings can be written to and read
 * from a binary stream.
 */
using System;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
	public class LabelCreator
	{
		/// <summary>
		/// Built by Prepare and set to null by UnPrepare; while it is null, CreateLabelShape
		/// returns null.
		/// </summary>
		private Expressions.ExpressionSolver _Solver=null;
		/// <summary>
		/// Object ids queued by CreateLabelShape for linked labelling, drained and cleared by
		/// UnPrepare.
		/// </summary>
		private IntegerList _ShowList=new IntegerList();

		private string _LabelExpression=null;

		/// <summary>
		/// The expression for creating label.<br/>
		/// The shapes with this expression will have the labels created.
		/// </summary>
		public string LabelExpression
		{
			get {return _LabelExpression;}
			set {_LabelExpression=value;}
		}

		/// <summary>
		/// Read only while joining in UnPrepare: a neighbour whose text equals this value, ignoring
		/// case, is not joined.
		/// </summary>
		private string _IgnoreLabel=null;

		/// <summary>
		/// This value is used to check if for a line which is combined of more than
		/// one segment,the other segment is combined where the labes is different
		/// from that ignore label and not empty.
		/// </summary>
		public string IgnoreLabel
		{
			get {return _IgnoreLabel;} 
			set {_IgnoreLabel=value;}
		}

		private FontStyle _FontStyle=new FontStyle();

		/// <summary>
		/// Gets the font style for label text
		/// </summary>
		public FontStyle FontStyle {get {return _FontStyle;}}

		/// <summary>
		/// Defaults to 12 points and is converted to real units by the grapher whenever a label is
		/// built.
		/// </summary>
		private Unit _FontHeight=new Unit(12,UnitType.Points);

		/// <summary>
		/// The height of text.
		/// </summary>
		public Unit FontHeight
		{
			get {return _FontHeight;}
			set {_FontHeight=value;}
		}

		private TextPosition _TextPosition=TextPosition.Center;

		/// <summary>
		/// How a label should be positioned around in correspondence to its line.
		/// </summary>
		public TextPosition TextPosition
		{
			get {return _TextPosition;}
			set {_TextPosition=value;}
		}
		/// <summary>
		/// When true, Smart labels on opened shapes are deferred to UnPrepare so that connected
		/// segments with the same text get a single label.
		/// </summary>
		private bool _LinkMultiSegments=false;

		public bool LinkMultiSegments
		{
			get {return _LinkMultiSegments;}
			set {_LinkMultiSegments=value;}
		}

		/// <summary>
		/// True makes line labels read with X increasing and false reverses them; with
		/// TextPosition.Smart it also picks an angle of 0 or pi.
		/// </summary>
		private bool _IsLeftRight=true;

		public bool IsLeftRight
		{
			get {return _IsLeftRight;}
			set {_IsLeftRight=value;}
		}

		/// <summary>
		/// A fraction of the text height used as the gap between line and label: 0.1 with text
		/// height 10 lifts SmartTop text by 11 and SmartBottom text by 1.
		/// </summary>
		private double _TextSeparation=0.1;

		public double TextSeparation
		{
			get {return _TextSeparation;}
			set {_TextSeparation=value;}
		}
		/// <summary>
		/// Largest distance, in real units, between the matched end of a line and the nearer end of
		/// a neighbour for the two to be joined.
		/// </summary>
		private double _ToleranceForJoining=0.00001;

		public double ToleranceForJoining
		{
			get {return _ToleranceForJoining;}
			set {_ToleranceForJoining=value;}
		}
        public LabelCreator()
        {
            // Starts from the preferences' default font style, copied into this instance's own
            // FontStyle object.
            FontStyle.CopyFrom(Globals.Preferences.DefFontStyle);
        }
		public void LoadFromStream(BinaryReader reader)
		{
			// Fields are read in the order SaveToStream writes them. IgnoreLabel and TextPosition
			// are not in the stream, so loading leaves their current values.
			byte b=reader.ReadByte();
			// A zero flag byte means no expression text follows and leaves the expression null.
			_LabelExpression=(b!=0?reader.ReadString():null);
			_FontStyle.LoadFromStream(reader);
			_FontHeight.LoadFromStream(reader);
			b=reader.ReadByte();
			_LinkMultiSegments=!(b==0);
			b=reader.ReadByte();
			_IsLeftRight=!(b==0);
			_TextSeparation=reader.ReadDouble();
			_ToleranceForJoining=reader.ReadDouble();
		}

		public void SaveToStream(BinaryWriter writer)
		{
			// A null or whitespace-only expression is written as flag 0 with no text, so it loads
			// back as null.
			byte b=(_LabelExpression!=null && _LabelExpression.Trim().Length>0?(byte)1:(byte)0);
			writer.Write(b);
			if (b!=0) writer.Write(_LabelExpression);
			_FontStyle.SaveToStream(writer);
			_FontHeight.SaveToStream(writer);
			b=(_LinkMultiSegments?(byte)1:(byte)0);
			writer.Write(b);
			b=(_IsLeftRight?(byte)1:(byte)0);
			writer.Write(b);
			writer.Write(_TextSeparation);
			writer.Write(_ToleranceForJoining);
		}

		public bool Prepare(Layer layer,Grapher grapher,System.Drawing.Graphics graphics,
			RectReal clipArea,IShapeEnumerator enumerator)
		{
			// Any earlier solver is dropped first; with no expression the method returns false and
			// the solver stays null, so the pass draws no labels.
			if (_Solver!=null) _Solver=null;
			if (_LabelExpression==null || _LabelExpression.Length==0) return false;
			_ShowList.Clear();
			_Solver=new Lorbefen.BrimeNia.Core.Expressions.ExpressionSolver(layer,enumerator);
			try
			{
				this._Solver.ParseExpression(_LabelExpression);
			}
			catch (Exception x)
			{
				// A parse failure goes to the general error handler and the pass reports false.
				Globals.Preferences.OnGeneralError(x,true);
				return false;
			}
			return true;
		}

		public void UnPrepare(Layer layer,Grapher grapher,System.Drawing.Graphics graphics,RectReal clipArea)
		{
			// Linked labels are drawn only when the pass was prepared and ids were queued; the
			// solver and queue are cleared at the end in every case.
			if (_Solver!=null && _Solver.Expression!=null)
			{
				if (this._LinkMultiSegments && this._ShowList.Count>0)
				{
					// One text shape is reused for every label in this pass; its text, size, angle
					// and position are overwritten before each draw.
					BaseShape textShape=new TextShape(new PointReal(0,0),
						"Sample Text",1,0);
					// Ids already labelled or absorbed into a joined line, so each segment is
					// drawn at most once.
					IntegerList DrawnShapes=new IntegerList();
					for (int i=0;i<this._ShowList.Count;i++)
					{
						int oid=this._ShowList[i];
						if (DrawnShapes.IndexOfValue(oid)>=0) continue;
						BaseShape shape=layer.LoadShape(oid);
						if (shape==null) continue;
						// The label text is read after layer.Go(oid) and the filter is cancelled
						// before going on; blank text skips the shape.
						layer.Go(oid);
						string text=this._Solver.Expression.AsString;
						layer.CancelFilter();
						if (text.Trim().Length==0) continue;
						Vector points;
						// A fully visible line is copied whole, any other is clipped to clipArea
						// and skipped if nothing remains; clearing Parts lets the points be walked
						// as one polyline.
						if (shape.Bounds.IsFullInsideBounds(clipArea)) points=shape.DrawPoints.Clone();
						else
						{
							points=new Vector(shape.DrawPoints.Count);
							shape.DrawPoints.ClipLiangBarsky(clipArea,points);
							if (points.Count<1) continue;
						}
						points.Parts.Clear();
						DrawnShapes.Add(oid);
						PointReal basePoint;
						double width,height;
						int cnt=0;
						// The search box around an end point reaches 3 device units each way,
						// converted to real units.
						width=grapher.DistToRealX(3);
						height=grapher.DistToRealY(3);
						int nn;
						int ind;
						BaseShape connectedShape;
						RectReal bounds;
						bool found;
						// Each turn adds one neighbour to the line. The loop stops when no
						// neighbour is found, when the neighbour clips to nothing, or when its
						// nearer end lies beyond ToleranceForJoining.
						for(;;)
						{
							nn=0;
							do
							{
								// nn 0 searches around the tail (last point) and nn 1 around the
								// head (point 0), so the tail is tried first.
								ind=(nn==0?points.Count-1:0);
								basePoint=points[ind];
								bounds=new RectReal(basePoint.X-width,basePoint.Y-height,
									basePoint.X+width,basePoint.Y+height);
								found=false;
								connectedShape=null;
								IShapeEnumerator shapeEnumerator=layer.GetEnumerator();
								// The solver's enumerator is swapped for the search enumerator so
								// the expression reads each candidate, and the finally block
								// restores it even if evaluation throws.
								IShapeEnumerator solverEnumerator=this._Solver.Enumerator;
								shapeEnumerator.SetGraphicFilter(bounds,false);
								try
								{
									shapeEnumerator.Reset();
									while(shapeEnumerator.MoveNext())
									{
										if (DrawnShapes.IndexOfValue(shapeEnumerator.Oid)>=0) continue;
										this._Solver.Enumerator=shapeEnumerator;
										string text1=this._Solver.Expression.AsString;
										// A candidate needs exactly the same text
										// (case-sensitive), no case-insensitive match with
										// IgnoreLabel, no earlier drawing, and bounds inside the
										// clip area. The first such shape is taken and cnt records
										// its id.
										bool ok=text1.Equals(text);
										if (ok && this._IgnoreLabel!=null 
											&& string.Compare(text1,this._IgnoreLabel,true)==0) 
											ok=false;
										if (ok)
										{
											connectedShape=shapeEnumerator.LoadShape();
											if (connectedShape.Bounds.IsInsideBounds(clipArea))
											{
												found=true;
												cnt=shapeEnumerator.Oid;
												break;
											}
										}
									}
									layer.CancelFilter();
								}
								finally
								{
									layer.CancelFilter();
									this._Solver.Enumerator=solverEnumerator;
								}
								if (found) break;
								nn++;
							} while (nn<2);
							if (!found) break;
							Vector pnts=connectedShape.DrawPoints.Clone();
							if (!pnts.Bounds.IsFullInsideBounds(clipArea))
							{
								Vector points4=new Vector(pnts.Count);
								pnts.ClipLiangBarsky(clipArea,points4);
								if (points4.Count<1) break;
								pnts=points4;
							}
							pnts.Parts.Clear();
							double d0=Globals.Dist2D(pnts[0],points[ind]);
							double d1=Globals.Dist2D(pnts[pnts.Count-1],points[ind]);
							// The neighbour is reversed when its last point is nearer the matched
							// end, so its first point follows on. It is appended only if that
							// first point lies within ToleranceForJoining. A tail match is appended
							// at the tail, a head match is reversed and put before the head.
							if (d1<d0) pnts.RevertDirection();
							if (Globals.Dist2D(points[ind],pnts[0])> this._ToleranceForJoining) break;
							if (nn==0) points.AddVector(pnts);
							else
							{
								pnts.RevertDirection();
								pnts.AddVector(points);
								points=pnts;
							}
							// Only a joined neighbour is marked; one found but too far away stays
							// free for its own label.
							DrawnShapes.Add(cnt);
						}
						if (points.Count<2) continue;
						// Sets reading direction: if the first X is 5 and the last X is 2, width
						// is -3, so IsLeftRight reverses the points and non-IsLeftRight keeps
						// them.
						width=points[points.Count-1].X-points[0].X;
						found=(width >= 0);
						if ( this._IsLeftRight)
						{
							if (!found) points.RevertDirection();
						}
						else
						{
							if (found) points.RevertDirection();
						}
						// The font height is turned into real units, then into points on the Y
						// axis, for the shared text shape.
						double textWidth=grapher.GetRealSize(this._FontHeight);
						textShape.BeginUpdate();
						((TextShape)textShape).BasePoint=points[0];
						((TextShape)textShape).Text=text;
						((TextShape)textShape).FontHeightInPoints=grapher.RealToPointsY(textWidth);
						((TextShape)textShape).Angle=0;
						textShape.EndUpdate();
						textShape.FontStyle.CopyFrom(this._FontStyle);
						textShape.UpdateBounds(grapher);
						double textWidthInReal=((TextShape)textShape).Width;
						// The start distance centres the text along the whole line: perimeter 100
						// and text width 30 give 35. Text longer than the line starts at 0.
						double dist0=(points.Perimeter()-textWidthInReal)/2;
						if (dist0<0) dist0=0;
                        basePoint = PointReal.Invalid;
						int ix0=0,ix1=0;
						// TravelDistance gives the point at that distance and the indices of the
						// segment it lands on; a failure skips this label.
						if (!points.TravelDistance(dist0,out basePoint,out ix0,out ix1)) continue;
						dist0=Globals.Dist2D(points[ix0],points[ix1]);
						// A segment longer than the text gets the text centred on it: length 50
						// and width 30 start the text 10 along from points[ix0]. Otherwise the
						// text starts at points[ix0] and is dropped when the straight distance
						// from there to the line's end is shorter than the text.
						if (dist0>textWidthInReal)
						{
							double a0=Globals.Angle2D(points[ix0],points[ix1]);
							dist0=(dist0-textWidthInReal)/2;
							basePoint=new PointReal(points[ix0].X+Math.Cos(a0)*dist0,
								points[ix0].Y+Math.Sin(a0)*dist0);
						}
						else
						{
							if (Globals.Dist2D(points[ix0],points[points.Count-1])<textWidthInReal) continue;
							basePoint=points[ix0];
						}
						textShape.BeginUpdate();
						double angle=0;
						// Positions other than Smart follow that segment's direction; Smart keeps
						// the text level at 0 or pi.
						if (this._TextPosition!=TextPosition.Smart)
							angle=Globals.Angle2D(points[ix0],points[ix1]);
						else
						{
							angle=(this._IsLeftRight?0:Math.PI);
						}
						((TextShape)textShape).Angle=angle;
                        PointReal pnt=basePoint;
                        PointReal pnt2 = PointReal.Empty;
						double h0=(((TextShape)textShape).TextHeight());
						double rotAngle=0;
						// An offset of h0 is placed along the text direction and then passed
						// through Rotate2D(rotAngle, basePoint) so it lies across the line. The
						// offset is above by height times (1+separation) for Smart and SmartTop,
						// half the height for SmartCenter, and below by height times separation
						// for SmartBottom. Other positions leave the base point as it is.
						switch (this._TextPosition)
						{
							case TextPosition.Smart:
							case TextPosition.SmartTop:
								h0*=(1+this._TextSeparation);
								pnt2=Globals.Point2D(pnt.X+h0*Math.Cos(angle),
									pnt.Y+h0*Math.Sin(angle));
								rotAngle=Math.PI/2;
								break;
							case TextPosition.SmartCenter:
								h0/=2;
								pnt2=Globals.Point2D(pnt.X+h0*Math.Cos(angle),
									pnt.Y+h0*Math.Sin(angle));
								rotAngle=Math.PI/2;
								break;
							case TextPosition.SmartBottom:
								h0*=(this._TextSeparation);
								pnt2=Globals.Point2D(pnt.X+h0*Math.Cos(angle),
									pnt.Y+h0*Math.Sin(angle));
								rotAngle=-Math.PI/2;
								break;
						}
						if (rotAngle!=0)
							pnt=Globals.TransformPoint2D(pnt2,
								Globals.Rotate2D(rotAngle,basePoint));
						basePoint=pnt;
						((TextShape)textShape).BasePoint=basePoint;
						textShape.EndUpdate(grapher);
						System.Drawing.Bitmap bmp=null;
						// Each linked label is drawn straight onto graphics; nothing is returned
						// to the caller.
						textShape.Draw(grapher,ref bmp,graphics,clipArea,null,ShapeDrawMode.Normal);
					}
				}
			}
			// Clearing here means the next pass must call Prepare again.
			this._Solver=null;
			this._ShowList.Clear();
		}

		public BaseShape CreateLabelShape(BaseShape textShape,Layer layer,int oid,BaseShape shape,
			Grapher grapher,System.Drawing.Graphics graphics,RectReal clipRect)
		{
			// Returns null unless Prepare has built a solver.
			if (this._Solver==null || this._Solver.Expression==null) return null;
			string text;
			float height=grapher.RealToPointsY(grapher.GetRealSize(this._FontHeight));
			// Lines with at least two points and a Smart position are labelled along the line;
			// every other case is labelled around bounds through CreateText.
			if (shape is OpenedShape && shape.Points.Count>1 && 
				(this._TextPosition==TextPosition.Smart || 
				this._TextPosition==TextPosition.SmartTop ||
				this._TextPosition==TextPosition.SmartCenter || 
				this._TextPosition==TextPosition.SmartBottom))
			{
				if ( this._LinkMultiSegments)
				{
					// When linking, the id is only queued and null is returned; UnPrepare draws
					// the label.
					this._ShowList.Add(oid);
					return null;
				}
				layer.Go(oid);
				text=this._Solver.Expression.AsString;
				layer.CancelFilter();
				if (text.Trim().Length==0) return null;
				Vector points;
				if (shape.Bounds.IsFullInsideBounds(clipRect)) points=shape.DrawPoints.Clone();
				else
				{
					points=new Vector(shape.DrawPoints.Count);
					shape.DrawPoints.ClipLiangBarsky(clipRect,points);
					if (points.Count<1) return null;
				}
				points.Parts.Clear();
				// Fewer than two points after clipping give no direction, so no label is made.
				if (points.Count<2) return null;
				double width=points[points.Count-1].X-points[0].X;
				bool b=(width >= 0);
				if ( this._IsLeftRight)
				{
					if (!b) points.RevertDirection();
				}
				else
				{
					if (b) points.RevertDirection();
				}
				// A given textShape is reused and a new one is made only when it is null; either
				// way it is the shape returned.
				if (textShape==null) textShape=new TextShape(points[0],text,height,0);
				else
				{
					textShape.BeginUpdate();
					((TextShape)textShape).BasePoint=points[0];
					((TextShape)textShape).Text=text;
					((TextShape)textShape).FontHeightInPoints=height;
					((TextShape)textShape).Angle=0;
					textShape.EndUpdate();
				}
				textShape.FontStyle.CopyFrom(this.FontStyle);
				textShape.UpdateBounds(grapher);
				double textWidthInReal=((TextShape)textShape).Width;
				double dist0=points.Perimeter()/2-textWidthInReal/2;
				if (dist0<0) dist0=0;
				PointReal basePoint=PointReal.Invalid;
				int ix0=0,ix1=0;
				// Unlike UnPrepare, a start distance of 0 gives no label. Perimeter 20 with text
				// width 30 is clamped to 0 and returns null, so text that does not fit its line is
				// not shown.
				if (dist0>0)
				{
					if (!points.TravelDistance(dist0,out basePoint,out ix0,out ix1)) return null;
					dist0=Globals.Dist2D(points[ix0],points[ix1]);
					if (dist0>textWidthInReal)
					{
						double a0=Globals.Angle2D(points[ix0],points[ix1]);
						dist0=(dist0-textWidthInReal)/2;
						basePoint=new PointReal(points[ix0].X+Math.Cos(a0)*dist0,
							points[ix0].Y+Math.Sin(a0)*dist0);
					}
					else
					{
						if (Globals.Dist2D(points[ix0],points[points.Count-1])<textWidthInReal) return null;
						basePoint=points[ix0];
					}
				}
				else return null;
				textShape.BeginUpdate();
				double angle=0;
				if (this._TextPosition!=TextPosition.Smart) angle=Globals.Angle2D(points[ix0],points[ix1]);
				else
				{
					if (this._IsLeftRight) angle=0;
					else angle=Math.PI;
				}
				((TextShape)textShape).Angle=angle;
                PointReal pnt = basePoint;
                PointReal pnt2 = new PointReal(0, 0);
				double h0=(((TextShape)textShape).TextHeight());
				double rotAngle=0;
				// The offsets match the ones in UnPrepare, so linked and single labels sit the
				// same way against their lines.
				switch (this._TextPosition)
				{
					case TextPosition.Smart:
					case TextPosition.SmartTop:
						h0*=(1+this._TextSeparation);
						pnt2=Globals.Point2D(pnt.X+h0*Math.Cos(angle),
							pnt.Y+h0*Math.Sin(angle));
						rotAngle=Math.PI/2;
						break;
					case TextPosition.SmartCenter:
						h0/=2;
						pnt2=Globals.Point2D(pnt.X+h0*Math.Cos(angle),
							pnt.Y+h0*Math.Sin(angle));
						rotAngle=Math.PI/2;
						break;
					case TextPosition.SmartBottom:
						h0*=(this._TextSeparation);
						pnt2=Globals.Point2D(pnt.X+h0*Math.Cos(angle),
							pnt.Y+h0*Math.Sin(angle));
						rotAngle=-Math.PI/2;
						break;
				}
				if (rotAngle!=0)
					pnt=Globals.TransformPoint2D(pnt2,
						Globals.Rotate2D(rotAngle,basePoint));
				basePoint=pnt;
				((TextShape)textShape).BasePoint=basePoint;
				textShape.EndUpdate(grapher);
			}
			else
			{
				PointReal emin,emax;
				layer.Go(oid);
				text=this._Solver.Expression.AsString;
				layer.CancelFilter();
				// Only null or empty text is skipped here; unlike the line branch, whitespace is
				// not trimmed.
				if (text==null || text.Length==0) return null;
				// For a point symbol with OverrideSymbolHeight above 0, the box is a square of
				// that height, converted from points to real units and centred on the centroid. A
				// height of 10 at one real unit per point gives ±5 around the centroid.
				if (shape is PlaceShape && layer.OverrideSymbolHeight>0)
				{
					double x0,y0;
					shape.Centroid(out x0,out y0);
					double h0=grapher.PointsToRealY(layer.OverrideSymbolHeight)/2;
					emin=new PointReal(x0-h0,y0-h0);
					emax=new PointReal(x0+h0,y0+h0);
				}
				else
				{
					emin=shape.Bounds.Emin;
					emax=shape.Bounds.Emax;
				}
				
				// CreateText returns null for a position it does not handle, and that null is
				// returned to the caller.
				textShape=CreateText(textShape,text,this._TextPosition,emin,emax,
					this.FontStyle,height,grapher,graphics);
			}	
		
			return textShape;
		}

        /// <summary>
        /// Get a text Shape for the TextPosition specified
        /// </summary>
        /// <param name="textShape">
        /// The text shape to reuse; a new one is created when it is null.
        /// </param>
        /// <param name="text">The text of the shape</param>
        /// <param name="textPos">The position of the text relative to the rectangle</param>
        /// <param name="pt1">A point of the rectangle of the shape</param>
        /// <param name="pt2">A point of the rectangle of the shape</param>
        /// <param name="grapher">The grapher used to update the bounds of the text shape</param>
        /// <returns>TextShape, null if the text position is not supported</returns>
		public static BaseShape CreateText(BaseShape textShape,string text,TextPosition textPos,
			PointReal pt1,PointReal pt2,
            FontStyle fontStyle, float fontHeightInPoints, Grapher grapher,System.Drawing.Graphics graphics)
		{
			// Only X is ordered, so pnt is the left corner; Y is left as given and height uses
			// Abs.
			PointReal pnt,pnt0;
			if (pt1.X<pt2.X)
			{
				pnt=pt1;
				pnt0=pt2;
			}
			else
			{
				pnt=pt2;
				pnt0=pt1;
			}
		
			PointReal p0; //position
			double centerX=(pnt.X+pnt0.X)/2;
			double centerY=(pnt.Y+pnt0.Y)/2;
			double width=Math.Abs(pnt0.X-pnt.X);
			double height=Math.Abs(pnt0.Y-pnt.Y);
			// The angle is reset to 0 before the bounds are measured, so textWidth and textHeight
			// come from level text.
			if (textShape==null) textShape=new TextShape(pnt,text,
                fontHeightInPoints,0);
			else
			{
				textShape.BeginUpdate();
				((TextShape)textShape).BasePoint=pnt;
				((TextShape)textShape).Text=text;
			    ((TextShape)textShape).FontHeightInPoints=fontHeightInPoints;
				((TextShape)textShape).Angle=0;
				textShape.EndUpdate();
			}
            textShape.FontStyle.CopyFrom(fontStyle);
			textShape.UpdateBounds(grapher);
			double textWidth=textShape.Bounds.Width;
			double textHeight=textShape.Bounds.Height;
			// Example with box X 0..10, Y 0..4 and text 6 by 2: Center gives (2,3), CenterUp gives
			// Y 2+2+2.2=6.2, CenterDown gives Y 2-2.2=-0.2, CenterLeft gives X -6.6 and
			// CenterRight gives X 10.
			switch (textPos)
			{
				case TextPosition.Center:
				case TextPosition.Smart:
				case TextPosition.SmartCenter:
					p0.X=centerX-textWidth/2;
					p0.Y=centerY+textHeight/2;
					break;
				case TextPosition.CenterUp:
				case TextPosition.SmartTop:
					p0.X=centerX-textWidth/2;
					p0.Y=centerY+height/2+textHeight*1.1;
					break;
				case TextPosition.CenterDown:
				case TextPosition.SmartBottom:
					p0.X=centerX-textWidth/2;
					p0.Y=centerY-height/2*1.1;
					break;
				case TextPosition.CenterLeft:
					p0.X=pnt.X-textWidth*1.1;
					p0.Y=centerY+textHeight/2;
					break;
				case TextPosition.CenterRight:
					p0.X=pnt0.X;
					p0.Y=centerY+textHeight/2;
					break;
				case TextPosition.UpperLeft:
					p0.X=pnt.X-textWidth*1.1;
					p0.Y=centerY+height/2+textHeight*1.1;
					break;
				case TextPosition.UpperRight:
					p0.X=pnt0.X;
					p0.Y=centerY+height/2+textHeight*1.1;
					break;
				case TextPosition.LowerLeft:
					p0.X=pnt.X-textWidth*1.1;
					p0.Y=centerY-height/2*1.1;
					break;
				case TextPosition.LowerRight:
					p0.X=pnt0.X;
					p0.Y=centerY-height/2*1.1;
					break;
				// An unhandled position returns null even though a reused shape has already taken
				// the new text and size.
				default:return null;
			}
			// The first point holds the text's base point; the bounds are recomputed after it
			// moves.
			textShape.Points[0]=p0;
			textShape.UpdateBounds(grapher);
			return textShape;
		}
	}
}
