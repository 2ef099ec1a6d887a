/*
 * A rectangle shape stored as two opposite corners in Points plus a rotation angle about their
 * midpoint. CalcPolyPoints expands the corners into a closed, rotated five-point outline, which
 * UpdateBounds and GetDrawPoints cache in PolyPoints. GetControlPoints exposes corners, edge
 * midpoints, a move handle and optionally a rotate handle. UpdateControlPoint edits the rotated
 * outline for the dragged handle and folds the result back into two corners and an angle.
 * ApplyTransform bakes TransformMatrix into the corners and angle, then resets the matrix to
 * identity.
 */
using System;

namespace SolleVik.Core
{
	public class RectangleShape : ClosedShape
	{
		#region 变量成员
		/// <summary>
		/// Rotation applied about the midpoint of Points[0] and Points[1]; the calculations below
		/// skip rotating when it is exactly zero.
		/// </summary>
		private double _RotationAngle;	//图形的旋转角度
		#endregion


		#region 保护方法成员
		protected override int GetTypeID()
		{
			return 5;
		}

		/// <summary>
		/// Cached outline rebuilt by UpdateBounds and also handed back to CalcPolyPoints as a
		/// reusable buffer.
		/// </summary>
		protected Vector PolyPoints;
		#endregion


		#region 公共属性成员
		/// <summary>
		/// 矩形的旋转角	
		/// </summary>
		public double RotationAngle
		{
			get { return _RotationAngle; }
			set { _RotationAngle = value; }
		}
		#endregion


		#region 构造函数
		public RectangleShape()
			:this(PointReal.Empty, PointReal.Empty)
		{
		}

		/// <summary>
		/// 创建一个矩形对象
		/// </summary>
		/// <param name="p1">PointReal,矩形的坐标1</param>
		/// <param name="p2">PointReal,矩形的坐标2</param>
		public RectangleShape(PointReal p1, PointReal p2)
			: base(new PointReal[2] { p1, p2 }, false)
		{
			// Orders the two corners through RectReal.Normalize before storing them, so Points[0]
			// holds Emin and Points[1] holds Emax.
			RectReal r = RectReal.Empty;
			r.Emin = p1;
			r.Emax = p2;
			r.Normalize();

			BeginUpdate();
			// The finally ensures EndUpdate runs even if a point write throws.
			try
			{
				Points[0] = r.Emin;
				Points[1] = r.Emax;
			}
			finally
			{
				EndUpdate();
			}
		}
		#endregion


		#region 图形相关的计算
		protected Vector CalcPolyPoints(Vector temp)
		{
			double cx, cy;
			MatrixReal TransMatrix;
			RectReal r = RectReal.Empty;
			r.Emin = Points[0];
			r.Emax = Points[1];

			//数据清理和初始化
			r.Normalize();
			// A passed vector is cleared and refilled in place to avoid a new allocation; null
			// gets a fresh one with capacity 5.
			if (temp == null)
			{
				temp = new Vector(5);
			}
			else
			{
				temp.Clear();
			}

			//加入五个顶点，起点和终点是重合的
			temp.Add(r.Emin);
			// Vertex order is Emin, (Xmax,Ymin), Emax, (Xmin,Ymax), Emin; e.g. Emin (0,0), Emax
			// (4,2) gives (0,0),(4,0),(4,2),(0,2),(0,0).
			temp.Add(r.Xmax, r.Ymin);
			temp.Add(r.Emax);
			temp.Add(r.Xmin, r.Ymax);
			temp.Add(r.Emin);

			// 如果需要进行旋转操作
			if (_RotationAngle != 0)
			{
				// Uses the raw corners; their midpoint equals the normalized rectangle's centre
				// either way.
				cx = (Points[0].X + Points[1].X) / 2;
				cy = (Points[0].Y + Points[1].Y) / 2;
				TransMatrix = MatrixReal.Rotate2D(_RotationAngle, new PointReal(cx, cy));

				for (int i = 0; i < temp.Count; i++)
					temp[i] = MatrixReal.TransformPoint2D(temp[i], TransMatrix);
			}
			return temp;
		}


		protected override Vector GetDrawPoints()
		{
			// Computes only when the cache is empty; later changes reach drawing only after
			// UpdateBounds refreshes PolyPoints.
			if (PolyPoints == null)
				PolyPoints = CalcPolyPoints(PolyPoints);
			return PolyPoints;
		}

		/// <summary>
		/// The move handle is the preference point GRotatePoint when set, otherwise the corner
		/// midpoint.
		/// </summary>
		protected void MoveAndRotateControlPts(out PointReal movePt, out PointReal rotatePt)
		{
			//移动点可能是大中心点也可能是最后一次的记录
			if (Globals.Preferences.GRotatePoint.HasValue)
				movePt = Globals.Preferences.GRotatePoint.Value;
			else
			{
				movePt = new PointReal((Points[0].X + Points[1].X) / 2, (Points[0].Y + Points[1].Y) / 2);
			}
			// The rotate handle sits level with the move point, 1/1.5 of the way to the right
			// edge; e.g. move (0,0), right edge X 6 gives (4,0), then it is rotated by the angle
			// about the move point.
			rotatePt = new PointReal(movePt.X + (Math.Max(Points[0].X, Points[1].X) - movePt.X) * (1 / 1.5), movePt.Y);

			if (_RotationAngle != 0)
			{
				MatrixReal TransMatrix = MatrixReal.Rotate2D(_RotationAngle, movePt);
				rotatePt = MatrixReal.TransformPoint2D(rotatePt, TransMatrix);
			}

		}

		public virtual bool CanRotate()
		{
			return true;
		}

		#endregion

		#region 数据保存和载入

		public override void LoadFromStream(System.IO.BinaryReader r)
		{
			base.LoadFromStream(r);
			// Read order must match SaveToStream: base data first, then one double.
			_RotationAngle = r.ReadDouble();

			// Fixes the point count at two; UpdateBounds then rebuilds the outline and Bounds with
			// the loaded angle.
			Points.CanGrow = false;
			UpdateBounds();
		}

		public override void LoadFromXml(System.Xml.XmlReader reader)
		{
			base.LoadFromXml(reader);
			// Reads until the closing RectangleInfo element (case-insensitive), taking the
			// Rotangle element text as the angle and ignoring other elements.
			while (reader.Read())
			{
				if (reader.NodeType == System.Xml.XmlNodeType.EndElement
					&& string.Compare("RectangleInfo", reader.LocalName, true) == 0)
					break;
				else if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					if (string.Compare(reader.LocalName, "Rotangle", true) == 0)
						_RotationAngle = System.Xml.XmlConvert.ToDouble(reader.ReadString());
				}
			}

			//这里仅仅置位，而不进行Count正确性的检查，外部调入负责该工作
			Points.CanGrow = false;
			UpdateBounds();
		}

		public override void SaveToXml(System.Xml.XmlWriter writer)
		{
			base.SaveToXml(writer);
			writer.WriteStartElement("RectangleInfo");

			// Element names must match those LoadFromXml looks for.
			writer.WriteElementString("Rotangle", System.Xml.XmlConvert.ToString(_RotationAngle));

			writer.WriteEndElement();
		}

		public override void SaveToStream(System.IO.BinaryWriter w)
		{
			base.SaveToStream(w);
			w.Write(_RotationAngle);
		}
		#endregion

		public override void UpdateBounds()
		{
			// With fewer than two points, Bounds and PolyPoints are left as they were.
			if (Points.Count < 2)
				return;

			PolyPoints = CalcPolyPoints(PolyPoints);
			// A pending TransformMatrix is applied to the outline's bounding box.
			if (TransformMatrix != null)
				Bounds = MatrixReal.TransformBoundingBox2D(PolyPoints.Bounds, TransformMatrix);
			else Bounds = PolyPoints.Bounds;
		}


		//RectangleShape的实现是基于轴向平等的矩形，因此这里的处理不用处理其他因素
		//每一个顶点都是受限制的
		//线段的中心点必须约束在与顶点相关的的一个线上面
		public override void UpdateControlPoint(int index, PointReal value)
		{
			// Indices follow GetControlPoints: 0, 2, 4, 6 map to outline vertices 0, 1, 2, 3, odd
			// indices up to 7 are edge midpoints, 8 moves and 9 rotates. Edits happen on the
			// rotated outline, with neighbours adjusted through Globals.Perpend.
			Points.BeginUpdate();

			Vector temp = CalcPolyPoints(null);
			try
			{
				switch (index)
				{
					case 0:
						//限制一下左侧的边位于0,3两点的范围内
						temp[0] = value;
						// Vertex 4 closes the outline, so it is kept equal to vertex 0.
						temp[4] = value;
						temp[3] = Globals.Perpend(value, temp[2], temp[3]);
						temp[1] = Globals.Perpend(value, temp[1], temp[2]);
						break;
					case 1:
						temp[0] = Globals.Perpend(value, temp[0], temp[3]);
						temp[4] = temp[0];
						temp[1] = Globals.Perpend(value, temp[1], temp[2]);
						break;
					case 2:
						temp[1] = value;
						temp[2] = Globals.Perpend(value, temp[2], temp[3]);
						temp[0] = Globals.Perpend(value, temp[0], temp[3]);
						temp[4] = temp[0];
						break;
					case 3:
						temp[1] = Globals.Perpend(value, temp[0], temp[1]);
						temp[2] = Globals.Perpend(value, temp[2], temp[3]);
						break;
					case 4:
						temp[2] = value;
						temp[1] = Globals.Perpend(value, temp[0], temp[1]);
						temp[3] = Globals.Perpend(value, temp[0], temp[3]);
						break;
					case 5:
						temp[2] = Globals.Perpend(value, temp[1], temp[2]);
						temp[3] = Globals.Perpend(value, temp[0], temp[3]);
						break;
					case 6:
						temp[3] = value;
						temp[0] = Globals.Perpend(value, temp[0], temp[1]);
						temp[4] = temp[0];

						temp[2] = Globals.Perpend(value, temp[1], temp[2]);
						break;
					case 7:
						temp[3] = Globals.Perpend(value, temp[2], temp[3]);
						temp[0] = Globals.Perpend(value, temp[0], temp[1]);
						temp[4] = temp[0];
						break;
					case 8:
						PointReal movePt;
						PointReal rotatePt;
						//移动，直接交将value作为移动后的点
						MoveAndRotateControlPts(out movePt, out rotatePt);
						// Shifts every vertex by the offset that carries the move handle onto
						// value.
						MatrixReal translate = MatrixReal.Translate2D(value.X - movePt.X, value.Y - movePt.Y);
						for (int i = 0; i < temp.Count; i++)
						{
							temp[i] = MatrixReal.TransformPoint2D(temp[i], translate);
						}
						break;
					case 9:
						PointReal mPt;
						PointReal rPt;
						//旋转
						MoveAndRotateControlPts(out mPt, out rPt);
						double firstAngle = Globals.Angle2D(rPt, mPt);
						double secondAngle = Globals.Angle2D(value, mPt);

						// Rotates by the change in angle about the move point, from the current
						// rotate handle to value.
						MatrixReal TransMatrix = MatrixReal.Rotate2D(secondAngle - firstAngle, mPt);
						for (int i = 0; i < temp.Count; i++)
						{
							temp[i] = MatrixReal.TransformPoint2D(temp[i], TransMatrix);
						}
						break;
					default:
						break;
				}

				//根据修改的结果计算出新的点坐标
				if (CanRotate())
				{
					// The new angle is taken from the first edge, vertex 0 to vertex 1.
					_RotationAngle = Globals.Angle2D(temp[0], temp[1]);
				}

				// The bounds centre of a rectangle's outline is its centre at any rotation.
				RectReal r = temp.Bounds;
				double cx = (r.Emin.X + r.Emax.X) / 2;
				double cy = (r.Emin.Y + r.Emax.Y) / 2;
				// Holds the full edge length, halved when placing corners; e.g. centre (5,5),
				// width 4, height 2 stores (3,4) and (7,6).
				double halfWidth = Globals.Dist2D(temp[0], temp[1]);
				double halfHeight = Globals.Dist2D(temp[0], temp[3]);

				Points[0] = new PointReal(cx - halfWidth / 2, cy - halfHeight / 2);
				Points[1] = new PointReal(cx + halfWidth / 2, cy + halfHeight / 2);
			}
			finally
			{
				Points.EndUpdate();
			}
		}

		public override Vector GetControlPoints()
		{
			PointReal move, rotate;
			PointReal[] pts = new PointReal[4];
			RectReal r = RectReal.Empty;
			r.Emin = Points[0];
			r.Emax = Points[1];
			// Yields 10 points, or 9 when CanRotate is false, since the rotate handle is appended
			// last.
			r = Globals.ReorderRect2D(r);

			pts[0] = r.Emin;
			pts[1] = new PointReal(r.Emax.X, r.Emin.Y);
			pts[2] = r.Emax;
			pts[3] = new PointReal(r.Emin.X, r.Emax.Y);

			if (_RotationAngle != 0)
			{
				double cx = (Points[0].X + Points[1].X) / 2;
				double cy = (Points[0].Y + Points[1].Y) / 2;
				MatrixReal TransMatrix = MatrixReal.Rotate2D(_RotationAngle, new PointReal(cx, cy));
				for (int i = 0; i <= 3; i++)
					pts[i] = MatrixReal.TransformPoint2D(pts[i], TransMatrix);
			}

			Vector temp = new Vector(10);
			temp.Add(pts[0]);
			temp.Add((pts[0].X + pts[1].X) / 2, (pts[0].Y + pts[1].Y) / 2);
			temp.Add(pts[1]);
			temp.Add((pts[1].X + pts[2].X) / 2, (pts[1].Y + pts[2].Y) / 2);
			temp.Add(pts[2]);
			temp.Add((pts[2].X + pts[3].X) / 2, (pts[2].Y + pts[3].Y) / 2);
			temp.Add(pts[3]);
			temp.Add((pts[0].X + pts[3].X) / 2, (pts[0].Y + pts[3].Y) / 2);

			MoveAndRotateControlPts(out move, out rotate);
			temp.Add(move);
			if (CanRotate())
				temp.Add(rotate);

			return temp;
		}


		public override ControlPointType GetControlPointType(int Index)
		{
			// Index 8 is Move, index 9 is Rotate, and every other index is Node.
			ControlPointType ctrlPointType = ControlPointType.Node;
			if (Index == 8)
				ctrlPointType = ControlPointType.Move;
			else if (Index == 9)
				ctrlPointType = ControlPointType.Rotate;
			return ctrlPointType;
		}

		/// <summary>
		/// 参照TransformMatrix的矩阵信息，该方法计算出改变后图形的坐标点信息。比较复制
		/// </summary>
		public override void ApplyTransform()
		{
			// Rebuilds the rotated corners, applies TransformMatrix, reads the new angle from the
			// first edge, then unrotates about the transformed centre to get axis-aligned corners.
			int i;
			RectReal r = RectReal.Empty;
			PointReal[] pts = new PointReal[4];
			r.Emin = Points[0];
			r.Emax = Points[1];
			r = Globals.ReorderRect2D(r);

			pts[0] = r.Emin;
			pts[1] = new PointReal(r.Emax.X, r.Emin.Y);
			pts[2] = r.Emax;
			pts[3] = new PointReal(r.Emin.X, r.Emax.Y);

			PointReal oldMid = new PointReal((r.Xmin + r.Xmax) / 2, (r.Ymin + r.Ymax) / 2);
			if (CanRotate() && _RotationAngle != 0)
			{
				MatrixReal oldTransMatrix = MatrixReal.Rotate2D(_RotationAngle, oldMid);
				for (i = 0; i <= 3; i++)
					pts[i] = MatrixReal.TransformPoint2D(pts[i], oldTransMatrix);
			}

			for (i = 0; i <= 3; i++)
				pts[i] = MatrixReal.TransformPoint2D(pts[i], TransformMatrix);

			//计算结果新的点坐标的中心，然后根据这个中心去变换得到点
			PointReal mid = MatrixReal.TransformPoint2D(oldMid, TransformMatrix);

			// Angle2D of the transformed first edge holds the rotation the transform leaves.
			_RotationAngle = Globals.Angle2D(pts[0], pts[1]);

			//一般情况下RotationAngle等于0，该情况下可以加速
			if (_RotationAngle != 0)
			{
				MatrixReal TransMatrix = MatrixReal.Rotate2D(-_RotationAngle, mid);

				for (i = 0; i <= 3; i++)
					pts[i] = MatrixReal.TransformPoint2D(pts[i], TransMatrix);
			}

			// Corners were already unrotated above, so when rotation is not allowed, any angle the
			// transform introduced is dropped.
			if (!CanRotate())
				_RotationAngle = 0;

			// Reset so the transform is not applied a second time.
			TransformMatrix = MatrixReal.IDENTITY_MATRIX2D;

			BeginUpdate();
			Points[0] = pts[0];
			Points[1] = pts[2];
			EndUpdate();
		}

		public override bool ContainsValidInfo()
		{
			// Valid only with exactly two stored corners.
			return Points.Count == 2;
		}
	}
}
