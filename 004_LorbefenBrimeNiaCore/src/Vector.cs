/*
 * Stores a point list that can be split into parts and keeps the part table in step as points are
 * added, inserted, removed or reversed. It loads and saves the points in binary, XML and a text
 * form, and offers geometry queries: bounds, orientation, perimeter, hit tests, distance walks and
 * resampling. It can also clip the points and draw them as open polylines or filled polygons with
 * System.Drawing. Parts holds the start index of each part; the part walks treat fewer than two
 * entries as one part that spans the whole list. Mutators report through the Change delegate via
 * Changed, and bulk operations turn that off with _disabledEvents and restore it in a finally
 * block.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.IO;
using Lorbefen.BrimeNia.Core.ScriptParser;
using Errors = Lorbefen.BrimeNia.Core.ScriptParser.Errors;
using Scanner = Lorbefen.BrimeNia.Core.ScriptParser.Scanner;
using Parser = Lorbefen.BrimeNia.Core.ScriptParser.Parser;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// The class derives from List&lt;PointReal&gt; but hides Add, Insert, RemoveAt, Clear and the
	/// indexer with new members. Code that holds the object through a List&lt;PointReal&gt;
	/// reference calls the base versions, which skip the Parts bookkeeping and the Change event.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Description("The list of points for the shape")]
	public class Vector: List<PointReal>
	{
		/// <summary>
		/// When false, CopyFrom, AddVector and AddPoints report an out-of-bounds error if the
		/// incoming point count exceeds the current count. SetCount and the indexer do not check
		/// it.
		/// </summary>
		bool _canGrow = true;
		/// <summary>
		/// Ascending start indices of the parts. The last part runs to the end of the point list.
		/// </summary>
		IntegerList _parts;
		/// <summary>
		/// While true, Changed does nothing. Bulk methods save this flag, set it, and later restore
		/// the saved value, so a nested call such as RemoveAt inside RemoveDuplicates does not fire
		/// early or turn events back on.
		/// </summary>
		bool _disabledEvents = false;
		/// <summary>
		/// Invoked with no arguments by Changed. It is a public field, so callers assign or combine
		/// handlers on it directly.
		/// </summary>
		public ValueChanged Change;
		public bool CanGrow
		{
			get  
			{
				return _canGrow;
			}
			set  
			{
				_canGrow = value;
			}
		}
		/// <summary>
		/// Only sets the flag; there is no nesting count, so one EndUpdate ends any number of
		/// BeginUpdate calls.
		/// </summary>
		public void BeginUpdate()
		{
			_disabledEvents = true;
		}
		public bool InUpdate()
		{
			return _disabledEvents;
		}
		/// <summary>
		/// Does not fire Changed; a caller that wants listeners told about the batch must call
		/// Changed itself.
		/// </summary>
		public void EndUpdate()
		{
			if(_disabledEvents)
				_disabledEvents = false;
		}
		public Vector() : base()
		{
			_parts = new IntegerList();
		}
		public Vector(int capacity) : base(capacity)
		{
			_parts = new IntegerList();
		}
		/// <summary>
		/// Points go in through base.Add, and Change has no handler yet during construction, so the
		/// Changed call has no effect here. Parts stay empty, which makes the new vector a single
		/// part.
		/// </summary>
		public Vector(PointReal[] source) : this(source.Length)
		{
			for(int i = 0; i < source.Length; i++)
				base.Add(source[i]);
			Changed();
		}

		public Vector(List<PointReal> source) : this(source.Count)
		{
			for(int i = 0; i < source.Count; i++)
				base.Add(source[i]);
			Changed();
		}

		/// <summary>
		/// Copies points only: the source's Parts and CanGrow are not carried over, whereas
		/// CopyFrom copies both.
		/// </summary>
		public Vector(Vector source) : this(source.Count)
		{
			for(int i = 0; i < source.Count; i++)
				base.Add(source[i]);
			Changed();
		}

		public IntegerList Parts
		{
			get  { return _parts; }
		}

		/// <summary>
		/// Writing past the end first grows the list through SetCount, padding it with copies of
		/// the last point. For example, setting index 5 on a 3-point vector fills indices 3 and 4
		/// with point 2 and then stores the value at 5. Parts are not adjusted.
		/// </summary>
		public new PointReal this[int index]
		{
			get  
			{
				return base[index];
			}
			set  
			{ 
				if (Count <= index)
					SetCount(index + 1);
				base[index] = value;
				Changed();
			}
		}

		/// <summary>
		/// Uses the stored, untransformed coordinates. With no points the loop never runs and
		/// RectReal.Invalid is returned unchanged.
		/// </summary>
		public RectReal Bounds
		{
			get  
			{
				PointReal P;
                RectReal Result = RectReal.Invalid;
				for(int i = 0; i < Count; i++)
				{
					P = this[i];
					if (P.X > Result.Emax.X) 
						Result.Emax.X = P.X;
					if (P.X < Result.Emin.X) 
						Result.Emin.X = P.X;
					if (P.Y > Result.Emax.Y) 
						Result.Emax.Y = P.Y;
					if (P.Y < Result.Emin.Y) 
						Result.Emin.Y = P.Y;
				}
				return Result;
			}
		}

		/// <summary>
		/// Resizes the list without touching Parts or firing Changed. A negative value is reported
		/// through GisError. Growing pads with the last point, or with (0,0) when the list is
		/// empty; going from 2 to 4 points appends two copies of point 1.
		/// </summary>
		public void SetCount(int value)
		{
			int I;
			PointReal temp;

			if (value < 0)
				Globals.GisError(StringManager.Strings.Vector_OutOfBounds);
			else
			{
				// Raising Capacity first lets the padding loop append without repeated
				// reallocation.
				if (value > Capacity)
					Capacity = value;
				if (value < Count)
					RemoveRange(value, Count-value);
				else
					if (Count< value)
				{
					temp = Count > 0 ? this[Count-1] : new PointReal(0,0);
					for(I = Count; I< value; I++)
						base.Add(temp);
				}
			}
		}
		/// <summary>
		/// The only place Change is invoked, so every notification respects _disabledEvents.
		/// </summary>
		public void Changed()
		{
			if(!_disabledEvents && Change != null)
				Change();
		}

		/// <summary>
		/// Reads the layout SaveToStream writes: an int part count, that many ints when the count
		/// exceeds 1, an int point count, then each point. Events stay off throughout and Changed
		/// is not called at the end; the flag is restored in finally even if the reader throws.
		/// </summary>
		public void LoadFromStream(BinaryReader reader)
		{
			int I;
			PointReal Point = new PointReal(0,0);
			bool saveDisabled = _disabledEvents;
			_disabledEvents = true;
			try
			{
				Clear();
				// This local Count hides the list's Count property for the rest of the method;
				// base.Count below is the number of points loaded.
				int Count = (int)reader.ReadInt32();
				// A count of 0 or 1 means no part table follows, matching SaveToStream, which
				// writes 0 for a single-entry table.
				if (Count > 1)
				{
					// Pre-sizing is capped by the bytes left in the stream, so a large count in a
					// short stream does not reserve more entries than it could hold. Points pass
					// an item size of 1, so their cap is the raw byte count.
					int partsCapacity = CapacityFromStream(reader, Count, sizeof(int));
					if(partsCapacity > Parts.Capacity)
						Parts.Capacity = partsCapacity;
					for (I=0; I < Count; I++)
						Parts.Add(reader.ReadInt32());
				}
				Count = (int)reader.ReadInt32();
				if(Count > 0)
				{
					int pointsCapacity = CapacityFromStream(reader, Count, 1);
					if(pointsCapacity > Capacity)
						Capacity = pointsCapacity;
					for (I=0; I<Count;I++)
					{
						Point.LoadFromStream(reader);
						base.Add(Point);
					}
				}
				// Every part start must lie inside the loaded points and must not be lower than
				// the one before it. For example, Parts [0,7] with 5 points fails at 7. On the
				// first violation the table is cleared, leaving a single part, and the error is
				// reported.
				for (I = 0; I < Parts.Count; I++)
				{
					int part = (int)Parts[I];
					if (part < 0 || part >= base.Count || (I > 0 && part < (int)Parts[I - 1]))
					{
						Parts.Clear();
						Globals.GisError(StringManager.Strings.Vector_OutOfBounds);
						break;
					}
				}
			}
			finally
			{
				_disabledEvents = saveDisabled;
			}
		}

		/// <summary>
		/// Returns 0 for a non-seekable stream, meaning no pre-sizing. Otherwise it returns count
		/// limited to the remaining bytes divided by itemSize; for example, count 1000 with
		/// itemSize 4 and 40 bytes left gives 10.
		/// </summary>
		private static int CapacityFromStream(BinaryReader reader, int count, int itemSize)
		{
			Stream stream = reader.BaseStream;
			if (!stream.CanSeek)
				return 0;
			long available = (stream.Length - stream.Position) / itemSize;
			return count > available ? (int)Math.Max(0, available) : count;
		}

		/// <summary>
		/// A one-entry table means the same as none, so it is written as count 0 and LoadFromStream
		/// skips the table.
		/// </summary>
		public void SaveToStream(BinaryWriter writer)
		{
			int Count = Parts.Count;
			if (Count == 1)
				Count = 0;
			writer.Write((int)Count);
			for (int I=0; I < Count; I++)
				writer.Write((int)Parts[I]);
			Count = this.Count;
			writer.Write((int)Count);
			for (int I =0; I <Count; I++)
				base[I].SaveToStream(writer);
		}


		/// <summary>
		/// Consumes nodes until the end tag named localName (compared case-insensitively) and adds
		/// a point for each Point element; other elements are passed over. It must start after the
		/// start tag of a non-empty element, because it stops only at an end tag.
		/// </summary>
		private void LoadPointsFromXml(XmlReader reader, String localName)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (String.Compare(reader.LocalName, "Point", true) == 0)
						{
							PointReal P = new PointReal();
							P.LoadFromXml(reader, "Point");
							base.Add(P);
						}
						break;
					case XmlNodeType.EndElement:
						if (String.Compare(localName, reader.LocalName, true) == 0)
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Clears, then reads the children of the current element until its matching end tag,
		/// recognising Parts and PointList without regard to case. Events stay off and Changed is
		/// not fired afterwards.
		/// </summary>
		public void LoadFromXml(XmlReader reader, String localName)
		{
			bool saveDisabled = _disabledEvents;
			_disabledEvents = true;
			try
			{
				Clear();
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && String.Compare(localName, reader.LocalName, true) == 0)
						break;
						
					if (reader.NodeType == XmlNodeType.Element)
						if (String.Compare(reader.LocalName, "Parts", true) == 0)
							{
								// Empty elements such as <Parts/> produce no EndElement node. The
								// nested readers stop only at one, so without this check they
								// would consume the rest of the document.
								if (!reader.IsEmptyElement) 
									Parts.LoadFromXml(reader, "Parts");
							}
						else if (String.Compare(reader.LocalName, "PointList", true) == 0)
							{
								if (!reader.IsEmptyElement) 
									LoadPointsFromXml(reader, "PointList");
							}

				}
			}
			finally
			{
				_disabledEvents = saveDisabled;
			}
		}
		/// <summary>
		/// Parts is written through IntegerList.SaveToXml whatever its count, unlike the binary
		/// form, which drops a single entry.
		/// </summary>
		public void SaveToXml(XmlWriter writer, String localName)
		{
			writer.WriteStartElement(localName);
			Parts.SaveToXml(writer, "Parts");
			SavePointsToXml(writer, "PointList");
			writer.WriteEndElement();
		}

		private void SavePointsToXml(XmlWriter writer, String localName)
		{
			writer.WriteStartElement(localName);
			for (int I =0; I < Count; I++)
				this[I].SaveToXml(writer, "Point");
			writer.WriteEndElement();
		}

		/// <summary>
		/// The new point joins the last part, because Parts is not changed.
		/// </summary>
		public new void Add(PointReal item)
		{
			base.Add(item);
			if (!_disabledEvents)
				Changed();
		}

		public void Add(double x, double y)
		{
			Add(new PointReal(x,y));
		}

		/// <summary>
		/// Goes through a temporary Vector, so the target's CanGrow becomes true (the new Vector's
		/// default) and its Parts end up empty.
		/// </summary>
		public void CopyFrom(List<PointReal> source)
		{
			Vector V = new Vector(source.Count);
			foreach(PointReal P in source)
				V.Add(P);
			CopyFrom(V);
		}

		/// <summary>
		/// Replaces the contents: it checks capacity against the current count before clearing,
		/// copies points and part starts with events off, adopts source.CanGrow, and then fires
		/// Changed once.
		/// </summary>
		public void CopyFrom(Vector source)
		{
			if(!CanGrow && source.Count > Count)
				Globals.GisError(StringManager.Strings.Vector_OutOfBounds);
			int I;
			bool saveDisabled = _disabledEvents;
			_disabledEvents = true;
			Clear();
			try
			{
				for (I=0;I<source.Count;I++)
					base.Add(source[I]);
				for (I=0;I<source.Parts.Count;I++)
					Parts.Add(source.Parts[I]);
			}
			finally
			{
				_disabledEvents = saveDisabled;
			}
			CanGrow = source.CanGrow;
			Changed();
		}

		/// <summary>
		/// The clone has no Change handlers and keeps the default CanGrow of true, whatever this
		/// vector's setting is.
		/// </summary>
		public Vector Clone()
		{
			Vector Result = new Vector(this.Count);
			// The clone receives the points and then the part starts.
			Result.AddVector(this);
			for (int I = 0; I < Parts.Count; I++)
				Result.Parts.Add(Parts[I]);
			return Result;
		}

		/// <summary>
		/// Appended points join the last part. The CanGrow check compares the incoming count with
		/// the current count, not with their sum. One Changed fires at the end.
		/// </summary>
		public void AddVector(Vector  vector)
		{
			if(!CanGrow && vector.Count > Count)
				Globals.GisError(StringManager.Strings.Vector_OutOfBounds);
			bool saveDisabled = _disabledEvents;
			_disabledEvents = true;
			try
			{
				for (int I =0; I < vector.Count; I++)
					base.Add(vector[I]);
			}
			finally
			{
				_disabledEvents = saveDisabled;
			}
			Changed();
    	}

		/// <summary>
		/// Iterates from the array's lower to upper bound, so arrays with a non-zero lower bound
		/// are also appended in full.
		/// </summary>
		public void AddPoints(PointReal[] items)
		{
			if(!CanGrow && items.Length > Count)
				Globals.GisError(StringManager.Strings.Vector_OutOfBounds);
			bool saveDisabled = _disabledEvents;
			_disabledEvents = true;
			try
			{
				for(int I = items.GetLowerBound(0); I <= items.GetUpperBound(0); I++)
					base.Add(items[I]);
			}
			finally
			{
				_disabledEvents = saveDisabled;
			}
			Changed();
		}

		public void AddPoints(Vector items)
		{
			if(!CanGrow && items.Count > Count)
				Globals.GisError(StringManager.Strings.Vector_OutOfBounds);
			bool saveDisabled = _disabledEvents;
			_disabledEvents = true;
			try
			{
				for(int I = 0; I < items.Count; I++)
					base.Add(items[I]);
			}
			finally
			{
				_disabledEvents = saveDisabled;
			}
			Changed();
		}

		/// <summary>
		/// Returns the index of the lowest-Y vertex, breaking ties by the largest X, and keeps the
		/// first such vertex found. It needs at least one point. That vertex lies on the convex
		/// hull, so the turn made there shows the ring's orientation.
		/// </summary>
		private int FindLR()
		{
			PointReal LR;
			LR.X = this[0].X;
			LR.Y = this[0].Y;
			int m = 0;
			for(int i = 0; i < Count; i++)
			{
				PointReal temp = this[i];
				if (temp.Y < LR.Y || temp.Y == LR.Y && temp.X > LR.X)
				{
					m = i;
					LR.X = temp.X;
					LR.Y = temp.Y;
				}
			}
			return m;
		}
		/// <summary>
		/// Returns the sign of twice the signed area of the triangle formed by the previous vertex,
		/// vertex m and the next vertex, with indices wrapping around. (m + C - 1) % C gives the
		/// previous index without a negative operand. With Y up, +1 means a counter-clockwise turn.
		/// </summary>
		private int Ccw(int m)
		{
			int C = Count;
			int p = (m + (C-1)) % C;
			PointReal P0 = this[p];
			PointReal P1 = this[m];
			PointReal P2 = this[(m+1) % C];
			double res = P0.X*P1.Y - P0.Y*P1.X + P0.Y*P2.X - P0.X*P2.Y + P1.X*P2.Y - P2.X*P1.Y;
			if (res > 0) return 1;
			else if (res < 0) return -1;
			return 0;
		}

		/// <summary>
		/// Example: for (0,0),(1,0),(1,1),(0,1), FindLR picks (1,0) at index 1, and the area term
		/// is 1, so Ccw gives 1 and the result is false. A collinear turn (0) counts as clockwise.
		/// Parts are ignored, and fewer than two points gives false.
		/// </summary>
		public bool RotatesClockWise()
		{
			if (Count > 1)
			{
				int i = FindLR();
				return this.Ccw(i) != 1;
			}
			return false;
		}

		/// <summary>
		/// Also empties Parts, so the vector returns to a single part.
		/// </summary>
		public new void Clear()
		{
			base.Clear();
			Parts.Clear();
			if (!_disabledEvents)
				Changed();
		}

		/// <summary>
		/// Expands Parts into one part id per point, drops the deleted point's entry, and rebuilds
		/// the start indices from the places where the id changes. Example: Parts [0,3] with 5
		/// points, removing index 1, gives Temp [0,0,0,1,1] and then [0,0,1,1].
		/// </summary>
		public new void RemoveAt(int index)
		{
			if(index < 0 || index >= Count)
				Globals.GisError(StringManager.Strings.Vector_OutOfBounds);
			base.RemoveAt(index);
			if (Parts.Count > 1)
			{
				IntegerList Temp = new IntegerList();
				int I = 0;
				int Part = (int)Parts[I];
				int Point = (int)Parts[I+1]-1;
				do
				{
					for(int j = Part; j <= Point; j++)
						Temp.Add(I);
					I++;
					if (I >= Parts.Count)
						break;
					Part = (int)Parts[I];
					Point = I < Parts.Count-1 ? (int)Parts[I+1]-1 : Count;
				} 
				while (true);
				// This removes the part entry for the deleted point. Temp is built from the old
				// parts, so the last part ends at Count, the old last index.
				Temp.RemoveAt(index);
				Globals.ReindexParts(Temp);
				Parts.Clear();
				// Returns here without firing Changed.
				if(Temp.Count == 0)
					return;
				// Adds a start at each index whose id differs from the previous one, so [0,0,1,1]
				// becomes [0,2]. Fewer than two starts are cleared, which means a single part.
				Parts.Add(0);
				I = (int) Temp[0];
				for(int J = 1; J < Temp.Count; J++)
				{
					if (I == (int) Temp[J])
						continue;
					Parts.Add(J);
					I = (int) Temp[J];
				}
				if (Parts.Count < 2)
					Parts.Clear();
			}
			Changed();
		}

		/// <summary>
		/// Accepts only an index in [0, Count); appending at Count is reported as out of bounds, so
		/// use Add for that. The new point takes the part id of the point before it (point 0 when
		/// index is 0). Inserting at a part's first index therefore extends the previous part:
		/// Parts [0,3] with 5 points, inserting at 3, gives [0,4].
		/// </summary>
		public new void Insert(int index, PointReal item)
		{
			if(index < 0 || index >= Count)
				Globals.GisError(StringManager.Strings.Vector_OutOfBounds);
			bool saveDisabled = _disabledEvents;
			_disabledEvents = true;
			try
			{
				if (Parts.Count > 1)
				{
					IntegerList Temp = new IntegerList();
					int I = 0;
					int Part = (int)Parts[I];
					int Point = (int)Parts[I+1]-1;
					int J;
					do
					{
						for(int j = Part; j <= Point; j++)
							Temp.Add(I);
						I++;
						if (I >= Parts.Count)
							break;
						Part = (int)Parts[I];
						// The last part ends at Count-1 here because the point has not been
						// inserted yet.
						Point = I < Parts.Count-1 ? (int)Parts[I+1]-1 : Count-1;
					}
					while (true);
					J = index-1;
					if (J < 0) J = 0;
					I = (int)Temp[J];
					Temp.Insert(index, I);
					Globals.ReindexParts(Temp);
					Parts.Clear();
					Parts.Add(0);
					I = (int)Temp[0];
					for(J = 1; J < Temp.Count; J++)
					{
						if (I == (int) Temp[J])
							continue;
						Parts.Add(J);
						I = (int) Temp[J];
					}                
					if (Parts.Count < 2)
						Parts.Clear();
				}
				// The base insert comes after the rebuild because Temp already describes the list
				// with the new point in place.
				base.Insert(index, item);
			}
			finally
			{
				_disabledEvents = saveDisabled;
			}
			Changed();
		}

		/// <summary>
		/// Walks backwards, so a removal does not shift the indices still to be compared. It uses
		/// RemoveAt so Parts stay in step, and fires Changed once, only if something was removed.
		/// </summary>
		public void RemoveDuplicates()
		{
			bool changes = false;
			bool saveDisabled = _disabledEvents;
			_disabledEvents = true;
			for(int i = Count-1; i >= 1; i--)
				if (base[i-1].IsEqualTo(base[i]))
				{
					RemoveAt(i);
					changes = true;
				}
			_disabledEvents = saveDisabled;
			if (changes)
				Changed();
		}
		/// <summary>
		/// Fills each part as a polygon and strokes its outline, taking the pen and brush from the
		/// styles in Normal mode or from the preference pens and brushes in rubber-band and
		/// selection modes. When the extent is not wholly inside the clip, the fill is clipped in
		/// two passes and the outline segment by segment.
		/// </summary>
		public void DrawClosed(Grapher grapher, Graphics graphics,RectReal clip, RectReal extent, PenStyle pen, BrushStyle brush, MatrixReal matrix, ShapeDrawMode drawMode)
		{
			int i, j, k;
			int partNum = 0;
			PointReal P0 = new PointReal(0,0);
			PointReal P1 = new PointReal(0,0);
			ClipCodes hclip = 0;
			Pen Pen;
			Brush Brush;

			// Falls back to DrawOpened when there are fewer than 3 points, or in Normal mode when
			// nothing would be filled: no brush, or a None style or transparent colour with no
			// custom brush. This also ensures brush is not null in the Normal branch below.
			if (Count < 3 || drawMode == ShapeDrawMode.Normal && 
				(brush == null || (((brush.Style == FillStyle.None) || (brush.Color == Color.Transparent)) &&  (brush.CustomBrush == null))))
			{
				if (Count > 1)
					DrawOpened(grapher, graphics, clip, extent, pen, matrix, drawMode);
				return;
			}
			// A null or identity matrix skips the per-point transform.
			bool identity = matrix == null || matrix.IsEqualTo(Globals.IDENTITY_MATRIX2D);
			List<PointReal> pointsToDraw = this;
			// Simplification applies only to a single part, because part indices refer to this
			// list and would not match a simplified copy. The tolerance in pixels is converted to
			// world units with DistToRealY.
			if (Parts.Count < 2)
			{
				if (Globals.PolyReductionParams.Enabled && pointsToDraw.Count >= Globals.PolyReductionParams.MinPoints)
				{
					pointsToDraw = DouglasPeuckerLineSimplifier.Simplify(pointsToDraw, grapher.DistToRealY(Globals.PolyReductionParams.Pixeles));
				}
				i = 0;
				j = pointsToDraw.Count- 1;
			}
			else
			{
				i = (int)Parts[0];
				j = (int)Parts[1]-1;
			}
			bool allInside = extent.IsFullInsideBounds(clip);
			Pen = null;
			// doesNotUseBrush is false only when the pen is the caller's CustomPen; that pen is
			// then left undisposed at the end. Pens created here are disposed. doesNotUsePen plays
			// the same role for the brush.
			bool doesNotUseBrush = true;
			switch(drawMode)
			{
				case ShapeDrawMode.Normal :
					if (pen.CustomPen != null)
					{
						doesNotUseBrush = false;
						Pen = pen.CustomPen;
					}
					else
					{
					float thick = grapher.GetPixelsForPen(pen.Thickness);
					Pen = pen.CreatePen(thick);
					}
					break;
				case ShapeDrawMode.RubberPen :
					Pen = Globals.Preferences.CreateRubberPen();
					doesNotUseBrush = true;
					break;
				case ShapeDrawMode.Selection :
					Pen = Globals.Preferences.CreateSelectionPen();
					doesNotUseBrush = true;
					break;
			}
			Brush = null;
			bool doesNotUsePen = true;
			switch(drawMode)
			{
				case ShapeDrawMode.Normal :
					if (brush.CustomBrush != null)
					{
						Brush = brush.CustomBrush;
						doesNotUsePen = false;
					}
					else
						Brush = brush.CreateBrush();
					break;
				case ShapeDrawMode.RubberPen :
					Brush = Globals.Preferences.CreateRubberBrush();
					doesNotUsePen = true;
					break;
				case ShapeDrawMode.Selection :
					Brush = Globals.Preferences.CreateSelectionBrush();
					doesNotUsePen = true;
					break;
			}
			List<Point> points = new List<Point>();
			List<PointReal> pointsR = new List<PointReal>();
			List<Point> pointsP = new List<Point>();
			do
			{
				if (allInside)
				{
					for(k = i; k <= j; k++)
					{
						P0 = identity ? pointsToDraw[k] : Globals.TransformPoint2D(pointsToDraw[k], matrix);
						points.Add(grapher.RealToPoint(P0));
					}
				}
				else
				{
					//First horizontal
					for(k = i; k <= j; k++)
					{
						P0 = identity ? pointsToDraw[k] : Globals.TransformPoint2D(pointsToDraw[k], matrix);
						if (k < j)
							P1 = identity ? pointsToDraw[k+1] : Globals.TransformPoint2D(pointsToDraw[k+1], matrix);
						else
							P1 = identity ? pointsToDraw[i] : Globals.TransformPoint2D(pointsToDraw[i], matrix);
						hclip = Globals.ClipLineLeftRight2D(clip, ref P0.X,ref P0.Y, ref P1.X, ref P1.Y);
						if ((hclip & ClipCodes.V0_CLIP) == 0) 
							pointsR.Add(P0);
						if ((hclip & ClipCodes.V1_CLIP) != 0) 
							pointsR.Add(P1);
					}
					if (pointsR.Count > 0)
					{
						pointsR.Add(pointsR[0]);
						for (k = 0; k < pointsR.Count-1; k++)
						{
							P0 = pointsR[k];
							P1 = pointsR[k+1];
							hclip = Globals.ClipLineUpBottom2D(clip, ref P0.X,ref P0.Y, ref P1.X, ref P1.Y);
							if ((hclip & ClipCodes.V0_CLIP) == 0) 
								points.Add(grapher.RealToPoint(P0));
							if ((hclip & ClipCodes.V1_CLIP) != 0) 
								points.Add(grapher.RealToPoint(P1));
						}
					}
				}
				// FillMode.Alternate fills with the even-odd rule, so self-overlapping areas of a
				// part alternate. Without clipping, the outline is drawn from the same screen
				// points.
				if (points.Count > 1)
				{
					Point[] pts = points.ToArray();
					if (Brush != null)
					{
						graphics.FillPolygon(Brush, pts, FillMode.Alternate);
					}
					if (allInside && Pen != null)
						graphics.DrawLines(Pen, pts);
				}
				// When clipping, the outline is built from the original segments i..j rather than
				// the fill polygon, so the edges the fill gained along the clip rectangle are not
				// stroked. A run is drawn and restarted when a segment's end is clipped.
				if (!allInside)
				{
					for(k = i+1; k <= j; k++)
					{
						if (identity)
						{
							P0  = pointsToDraw[k-1];
							P1 = pointsToDraw[k];
						}
						else
						{
							P0 = Globals.TransformPoint2D(pointsToDraw[k-1], matrix);
							P1 = Globals.TransformPoint2D(pointsToDraw[k], matrix);
						}
						hclip = Globals.ClipLine2D(clip, ref P0.X,ref P0.Y, ref P1.X, ref P1.Y);
						if ((hclip & ClipCodes.V0_CLIP) == 0) 
							pointsP.Add(grapher.RealToPoint(P0));
						if ((hclip & ClipCodes.V1_CLIP) != 0) 
						{
							pointsP.Add(grapher.RealToPoint(P1));
							if (pointsP.Count > 1 && Pen != null)
							{
								graphics.DrawLines(Pen, pointsP.ToArray());
								pointsP.Clear();
							}
						}
					}
					// After the loop, P1 and hclip still hold the last segment's values; its end
					// is added, then the remaining run is drawn.
					if ((hclip & ClipCodes.V0_CLIP) == 0) pointsP.Add(grapher.RealToPoint(P1));
					if (pointsP.Count > 1 && Pen != null)
					{
						graphics.DrawLines(Pen, pointsP.ToArray());
						pointsP.Clear();
					}
				}
				// Moves to the next part; the last part ends at pointsToDraw.Count-1.
				if (Parts.Count < 2 || partNum >= Parts.Count-1)
					break;
				partNum++;
				i = (int)Parts[partNum];
				j = partNum < Parts.Count-1 ?(int)Parts[partNum+1]-1 : pointsToDraw.Count-1;
				points.Clear();
				pointsR.Clear();
			} while(true);

			if (doesNotUseBrush && Pen != null)
			{
				Pen.Dispose();
			}
			if (doesNotUsePen && Brush != null)
			{
				Brush.Dispose();
			}

		}
		/// <summary>
		/// Draws each part as a polyline. Nothing is drawn for fewer than two points, or in Normal
		/// mode when there is no pen or the pen style is None with no custom pen.
		/// </summary>
		public void DrawOpened(Grapher grapher, Graphics graphics,RectReal clip, RectReal extent, PenStyle pen, MatrixReal matrix, ShapeDrawMode drawMode)
		{
			if (Count < 2 || drawMode == ShapeDrawMode.Normal && (pen == null || (pen.Style == LineStyle.None) && pen.CustomPen == null))
				return;
			int i;
			int partNum = 0;
			int j, k;
			PointReal P0 = new PointReal(0,0);
			PointReal P1 = new PointReal(0,0);
			ClipCodes hclip = 0;
			Pen Pen;
			bool identity;
			if (Parts.Count < 2)
			{
				j = 0;
				k = Count- 1;
			}
			else
			{
				j = (int)Parts[0];
				k = (int)Parts[1]-1;
			}
			Pen = null;
			bool penIsUnique = true;
			switch(drawMode)
			{
				case ShapeDrawMode.Normal :
					if (pen.CustomPen != null)
					{
						penIsUnique = false;
						Pen = pen.CustomPen;
					}
					else
					{
						float thick = grapher.GetPixelsForPen(pen.Thickness);
						Pen = pen.CreatePen(thick);
					}
					break;
				case ShapeDrawMode.RubberPen :
					Pen = Globals.Preferences.CreateRubberPen();
					penIsUnique = true;
					break;
				case ShapeDrawMode.Selection :
					Pen = Globals.Preferences.CreateSelectionPen();
					penIsUnique = true;
					break;
			}
			// Pen stays null when drawMode matches none of the three cases.
			if (Pen == null)
				return;
			bool allInside = extent.IsFullInsideBounds(clip);
			try
			{
				List<Point> points = new List<Point>(this.Count);
				identity = matrix == null || matrix.IsEqualTo(Globals.IDENTITY_MATRIX2D);
				do
				{
					if (allInside)
					{
						for (i = j; i <= k; i++)
						{
							P0 = identity ? this[i] : Globals.TransformPoint2D(this[i], matrix);
							points.Add(grapher.RealToPoint(P0));
						}
					}
					else
					{
						// Each segment is clipped on its own; when its end is clipped, the
						// collected run is drawn and cleared, so pieces outside the clip are not
						// joined.
						for (i = j+1; i <= k; i++)
						{
							if (identity)
							{
								P0  = this[i-1];
								P1 = this[i];
							}
							else
							{
								P0 = Globals.TransformPoint2D(this[i-1], matrix);
								P1 = Globals.TransformPoint2D(this[i], matrix);
							}
							hclip = Globals.ClipLine2D(clip, ref P0.X,ref P0.Y, ref P1.X, ref P1.Y);
							if ((hclip & ClipCodes.V0_CLIP) == 0) 
								points.Add(grapher.RealToPoint(P0));
							if ((hclip & ClipCodes.V1_CLIP) != 0) 
							{
								points.Add(grapher.RealToPoint(P1));
								if (points.Count > 1)
									graphics.DrawLines(Pen, points.ToArray());
								points.Clear();
							}
						}
						if ((hclip & ClipCodes.V0_CLIP) == 0) 
							points.Add(grapher.RealToPoint(P1));

					}
					if (points.Count > 1)
					{
						graphics.DrawLines(Pen, points.ToArray());
						points.Clear();
					}
					if (Parts.Count < 2 || partNum >= Parts.Count-1)
						break;
					partNum++;
					j = (int)Parts[partNum];
					k = partNum < Parts.Count-1 ? (int)Parts[partNum+1]-1 : Count-1;
				} while(true);
			}
			finally
			{
				// Only pens created here are disposed; the caller's CustomPen is left alone.
				if (penIsUnique && Pen != null)
					Pen.Dispose();
			}
		}

		/// <summary>
		/// Returns true when some part of the vector lies in frame. It first accepts at once if the
		/// untransformed Bounds fit inside the frame, then transforms and clips segment by segment.
		/// An empty vector returns false.
		/// </summary>
		public bool CrossFrame(RectReal frame, MatrixReal matrix)
		{

			int i;
			int partNum = 0;
			int j, k;
			PointReal P0, P1;
			ClipCodes hclip;

			if (Count == 0)
				return false;
			//Test if whole shape is in frame
			if (Bounds.IsFullInsideBounds(frame)) 
				return true;
			if (Parts.Count < 2)
			{
				j = 0;
				k = Count- 1;
			}
			else
			{
				j = (int)Parts[partNum];
				k = (int)Parts[partNum+1]-1;
			}
			do
			{
				for (i = j+1; i <= k; i++)
				{
					P0 = Globals.TransformPoint2D(this[i-1],matrix);
					P1 = Globals.TransformPoint2D(this[i],matrix);
					hclip = Globals.ClipLine2D(frame, ref P0.X,ref P0.Y, ref P1.X, ref P1.Y);
					// Uses the same flag tests the draw methods use to keep an endpoint; the first
					// segment with a kept point ends the search.
					if ((hclip & ClipCodes.V0_CLIP) == 0 || (hclip & ClipCodes.V1_CLIP) != 0) 
						return true;
				}
				if (Parts.Count < 2 || partNum >= Parts.Count-1)
					break;
				partNum++;
				j = (int)Parts[partNum];
				k = partNum < Parts.Count-1 ? (int)Parts[partNum+1]-1 : Count-1;
			} 
			while (true);
			return false;
		}

		/// <summary>
		/// Finds the nearest segment within Aperture of P after transforming vertices by T. It
		/// returns -1 on a hit, with Dist set to that distance, or -3 with Dist equal to Aperture.
		/// It also stores the hit segment's start index, or -3, in Globals.Preferences.GNumPoint.
		/// With &lt;=, a later segment at equal distance replaces an earlier one.
		/// </summary>
		public int PointOnPolyLine2D(PointReal P, ref double Dist, double Aperture, MatrixReal T)
		{
			double aux = 0;
			PointReal P1, P2;
			int result = -3;
			Globals.Preferences.GNumPoint = -3;
			Dist = Aperture;
			int part1, part2;
			int partIndex = 0;
			if (Parts.Count < 2)
			{
				part1 = 0;
				part2 = this.Count - 1;
			}
			else
			{
				part1 = (int)Parts[0];
				part2 = (int)Parts[1] - 1;
			}
			do
			{
				P1 = Globals.TransformPoint2D(this[part1], T);
				for (int i = part1 + 1; i <= part2; i++)
				{
					P2 = Globals.TransformPoint2D(this[i], T);
					if (Globals.PointLineDistance2D(P, P1, P2, ref aux) && aux <= Dist)
					{
						result = -1;
						Dist = aux;
						Globals.Preferences.GNumPoint = i - 1;
					}
					P1 = P2;
				}
				if (Parts.Count < 2 || partIndex >= Parts.Count - 1)
					break;
				partIndex++;
				part1 = (int)Parts[partIndex];
				part2 = partIndex < Parts.Count - 1 ? (int)Parts[partIndex + 1] - 1 : Count - 1;
			} while(true);
			return result;
		}

		/// <summary>
		/// Uses a half-open Y range, so horizontal edges never count (avoiding a division by zero)
		/// and a vertex shared by two edges counts once. Example: P (0,0.5) with edge (1,0)-(1,1)
		/// gives x = 1 and returns true because 0 &lt;= 1.
		/// </summary>
		internal static bool RightIntersection2D(PointReal P, PointReal P1, PointReal P2)
		{
			bool result = (P.Y >= P1.Y && P.Y < P2.Y) || 
				(P.Y < P1.Y && P.Y>= P2.Y);
			if (!result)
				return false;
			double x = (P.Y - P1.Y)*(P2.X - P1.X)/(P2.Y - P1.Y) + P1.X;
			return P.X <= x;
		}

		/// <summary>
		/// r is the projection of P onto the segment as a fraction of its length, and Dist is the
		/// perpendicular distance. The method returns true only when r is in [0,1]. Example: P
		/// (1,1) with segment (0,0)-(2,0) gives r 0.5 and Dist 1. A zero-length segment returns
		/// false and leaves Dist at 1e100.
		/// </summary>
		internal static bool PointSegmentDistance2D(PointReal P, PointReal  P1, PointReal P2, out double Dist)
		{
			double  r, s;
			double ratio, X0, Y0, dx, dy;
			bool  result = false;
			Dist = 1e100;
			dx = P2.X - P1.X;
			dy = P2.Y - P1.Y;
			s  = Math.Sqrt(dx*dx+dy*dy);
			if (s == 0) 
				return result;
			ratio = s*s;
			r = ((P1.Y-P.Y)*(-dy)- (P1.X-P.X)*dx)/ratio;

			result = r>=  0.0 && r<=1.0;
	
			if (!result) return result;
			Dist = Math.Abs(((P1.Y-P.Y)*dx - (P1.X-P.X)*dy))/s;
			return result;
		}

		/// <summary>
		/// Returns -1 when P lies on a segment within Aperture, with Dist set; -2 when a vertical
		/// line from P down past the lowest point crosses the vector an odd number of times;
		/// otherwise -3 with Dist equal to Aperture. Bounds are inflated by 1 so the line ends
		/// strictly below every point.
		/// </summary>
		public int VertLineMethodPointInPolygon2D(PointReal P, out double Dist, double Aperture)
		{
			int result = -3;
			Dist = Aperture;
			if (Count == 0)
				return result;
			int partIndex = 0;
			int part1, part2;
			if (Parts.Count < 2)
			{
				part1 = 0;
				part2 = Count - 1;
			}
			else
			{
				part1 = (int)Parts[0];
				part2 = (int)Parts[1] - 1;
			}
			RectReal bounds = Bounds;
			bounds.Inflate(1,1);
			do
			{
				double r;
				for(int i = part1; i < part2; i++)
				{
					PointReal Pa= this[i];
					PointReal Pb = this[i+1];
					if (Globals.PointIsOnSegment2D(P, Pa, Pb, out r) && r <= Aperture)
					{
						Dist = r;
						return -1;
					}
				}
				if (result == -3)
				{
					Vector line = new Vector(2);
					line.Add(P);
					line.Add(new PointReal(P.X, bounds.Emin.Y));
					Vector intersect = new Vector(5);
					if (Globals.VectIntersect(line, this, intersect, true, false))
						if (intersect.Count % 2 != 0)
							return -2;
				}
				if (Parts.Count < 2 || partIndex >= Parts.Count - 1)
					break;
				partIndex++;
				part1 = (int)Parts[partIndex];
				part2 = partIndex < Parts.Count - 1 ? (int)Parts[partIndex + 1] - 1 : Count - 1;
			} while(true);

			return result;
		}

		/// <summary>
		/// Codes: -1 means within Aperture of an edge, -2 means inside by an odd count of crossings
		/// to the right of P, and -3 means outside with Dist 1e100. The matrix transforms the
		/// vertices, not P. Dist tracks the nearest edge whose foot of perpendicular lies on the
		/// segment.
		/// </summary>
		public int PointInPolygon2D(PointReal P, out double Dist, double Aperture, 
			MatrixReal matrix)
		{
			int i;
			double distance;
			PointReal P2;
			int result = -3;
			Dist = Aperture;
			if (Count == 0)
				return result;
			int cross = 0;
			int part1, part2;
			int partIndex = 0;
			if (Parts.Count < 2)
			{
				part1 = 0;
				part2 = Count - 1;
			}
			else
			{
				part1 = (int)Parts[0];
				part2 = (int)Parts[1] - 1;
			}
			do
			{
				PointReal P1 = Globals.TransformPoint2D(this[part1], matrix);
				for(i = part1 + 1; i <= part2; i++)
				{
					P2 = Globals.TransformPoint2D(this[i],matrix);
					if (PointSegmentDistance2D(P, P1, P2, out distance) && distance <= Dist)
					{
						if (distance <= Aperture)
							result = -1;
						Dist = distance;
					}
					else if (RightIntersection2D(P,P1,P2))
						cross++;
					P1 = P2;
				}
				if (Parts.Count < 2 || partIndex >= Parts.Count - 1)
					break;
				partIndex++;
				part1 = (int)Parts[partIndex];
				part2 = partIndex < Parts.Count - 1 ? (int)Parts[partIndex + 1] - 1 : Count - 1;
			} while(true);
			//odd number of intersection left and right edges of polygon to point P
			if (result == -3 && cross % 2 != 0)
			{
				result = -2;
				Dist = Aperture;
			}
			else if (result == -3)
				Dist = 1e100;
			return result;
		}

		/// <summary>
		/// Reverses the points in place from a copy. For parts, start j becomes Count minus the old
		/// start at position Parts.Count-j, and Parts[0] stays 0. Example: 5 points with Parts
		/// [0,3] (parts of 3 and 2 points) become Parts [0,2], so the 2-point part now comes first.
		/// </summary>
		public void RevertDirection()
		{
			int j;
			int N = Count + 4;
			int M = Parts.Count + 2;
			PointReal[] P1 = new PointReal[N];
			int[] PP1 = new int[M];
			for (j = 0; j < Count; j++)
				P1[j] = this[j];
			for (j = 0; j < Count; j++)
				base[j] = P1[Count - j -1];
			if (Parts.Count > 1)
			{
				for (j = 0; j < Parts.Count; j++)
					PP1[j] = (int)Parts[j];
				for (j = 1; j < Parts.Count; j++)
					Parts[j] = Count - PP1[Parts.Count - j];
			}
			Changed();
		}

		/// <summary>
		/// Equal when both objects have the same runtime type, identical part tables, and the same
		/// points in order as compared by PointReal's != operator.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
				return false;
			Vector V = (Vector)obj;
			if (Parts.Count != V.Parts.Count)
				return false;
			for(int i = 0; i < _parts.Count; i++)
				if (Parts[i] != V.Parts[i])
					return false;
			if (Count != V.Count)
				return false;
			for(int i = 0; i < Count; i++)
				if (this[i] != V[i])
					return false;

			return true;

		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
		/// <summary>
		/// Like Equals but without the type check, and points are compared with IsFuzzEqualTo; part
		/// starts must still match exactly.
		/// </summary>
		public bool IsFuzzEqualTo(Vector vector)
		{
			if (Parts.Count != vector.Parts.Count)
				return false;
			for(int i = 0; i < Parts.Count; i++)
				if (Parts[i] != vector.Parts[i])
					return false;
			if (Count != vector.Count)
				return false;
			for(int i = 0; i < Count; i++)
				if (!this[i].IsFuzzEqualTo(vector[i]))
					return false;
			return true;
		}

		/// <summary>
		/// Rebuilds this vector by resampling a single-part source at steps of equal arc length, or
		/// at the lengths in widthList, keeping the source vertices passed on the way. Example:
		/// (0,0)-(10,0) with numSegs 4 gives width 2.5 and points 0, 2.5, 5, 7.5, 10 on X, with
		/// indexList [0,1,2,3]. indexList records the position of each step point in this vector.
		/// </summary>
		public void SplitEquidistant(Vector source, int numSegs, 
			IntegerList indexList, DoubleList widthList)
		{
			double distance;
			double totalDistanceTravelled;
			PointReal P0, P1, Q;
			double ang;
			int i;
			int j;
			double widthToTravel;
			double width;
			double totalDistance = source.Perimeter(false);
			// Returns with this vector untouched when the source has zero length, numSegs is 0,
			// the source has fewer than two points or several parts, or widthList is empty.
			if (totalDistance == 0 || numSegs == 0 || source.Count < 2 ||
				source.Parts.Count > 1 ||(widthList != null && widthList.Count == 0)) return;
			width = widthList != null ? widthList[0] : totalDistance / numSegs;
			if (width == 0) return;
			Clear();
			if (indexList != null)
				indexList.Clear();
			base.Add(source[0]);
			if (indexList != null)
				indexList.Add(0);
			widthToTravel = width;
			i = 0;
			totalDistanceTravelled = 0;
			// totalDistanceTravelled is the source length up to vertex i, and distance is the
			// length of segment i.
			j = 0;
			//Distance to travel this time
			distance = Globals.Dist2D(source[i], source[i + 1]);
			do
			{
				//Reach the next point without spliting
				if (totalDistanceTravelled + distance < widthToTravel)
				{
					// Skips whole segments shorter than the remaining step and copies their end
					// vertices, unless a vertex equals the point last added.
					do
					{
						totalDistanceTravelled += distance;
						i++;
						if (i >= source.Count - 1) break;
						distance = Globals.Dist2D(source[i], source[i + 1]);
						//Adding the valid  points (not the one to split),
						if (!source[i].IsEqualTo(this[Count - 1]))
							base.Add(source[i]);
					}
					while (totalDistanceTravelled + distance < widthToTravel);
				}
				//if i > than the number of vertices - 1 in the source, the shape is totally travelled
				if (i >= source.Count - 1) break;
				P0 = source[i];
				P1 = source[i + 1];
				Q = P0;
				// Axis-aligned segments step along one coordinate directly; other segments use the
				// direction from Angle2D with cos and sin.
				if (P0.X == P1.X)
				{
					if (P0.Y < P1.Y)
						Q.Y = Q.Y + (widthToTravel - totalDistanceTravelled);
					else
						Q.Y = Q.Y - (widthToTravel - totalDistanceTravelled);
				}
				else if (P0.Y == P1.Y)
				{
					if (P0.X < P1.X)
						Q.X = Q.X + (widthToTravel - totalDistanceTravelled);
					else
						Q.X = Q.X - (widthToTravel - totalDistanceTravelled); ;
				}
				else
				{
					ang = Globals.Angle2D(P0, P1);
					Q.X = Q.X + (widthToTravel - totalDistanceTravelled) * Math.Cos(ang);
					Q.Y = Q.Y + (widthToTravel - totalDistanceTravelled) * Math.Sin(ang);
				}
				base.Add(Q);
				if (indexList != null)
					indexList.Add(Count - 1);
				// With widthList, each step uses the next width, and the loop ends once the list
				// is used up even if length remains; the last source vertex is appended after the
				// loop either way.
				if (widthList != null)
				{
					j++;
					if (j > widthList.Count - 1)
						break;
					width = widthList[j];
				}
				widthToTravel += width;
			}
			while (widthToTravel < totalDistance);
			//The last vertex is always added
			if (!this[Count - 1].IsEqualTo(source[source.Count - 1]))
				base.Add(source[source.Count - 1]);
		}

		/// <summary>
		/// Finds the point at the given arc length from the first point, walking the parts in
		/// order. It returns false for fewer than two points. A distance of 0 returns the first
		/// point of the first part. Example: for (0,0),(1,0),(2,0), 0.5 gives (0.5,0) and 1.5 gives
		/// (1.5,0).
		/// </summary>
		public bool TravelDistance(double distance, out PointReal p, out int index1, out int index2)
		{
			p = PointReal.Empty;
			index1 = -1;
			index2 = -1;
			if (Count < 2) return false;
			double totalDistanceTravelled, distance2;
			int i;
			PointReal P0, P1;
			double ang;
			int partIndex = 0;
			int part1, part2;
			if (Parts.Count < 2)
			{
				part1 = 0;
				part2 = this.Count - 1;
			}
			else
			{
				part1 = (int)Parts[0];
				part2 = (int)Parts[1] - 1;
			}
			index1 = part1;
			index2 = part1 + 1;
			
			if (distance == 0) 
			{ 
				p = this[part1]; 
				return true; 
			}
			distance2 = Globals.Dist2D(this[index1], this[index2]);
			totalDistanceTravelled = 0;
			// When the first segment is too short, i starts at the next vertex, because the loop
			// adds the first segment's length before measuring the next one.
			i = distance2 >= distance ? index1 : index1 + 1;
			if (totalDistanceTravelled + distance2 < distance)
			{
				do
				{
					if (i >= part2)
					{
						if (Parts.Count < 2)
							break;
						if (++partIndex >= Parts.Count)
							break;
						i = (int)Parts[partIndex];
						part2 = partIndex < Parts.Count - 1 ? (int)Parts[partIndex + 1] - 1 : Count - 1;
					}
					totalDistanceTravelled += distance2;
					distance2 = Globals.Dist2D(this[i], this[i + 1]);
					if (totalDistanceTravelled + distance2 >= distance)
						break;
					i++;
				}
				while (true);
			}
			// Past the end, i reaches part2 and p is extrapolated along the last segment:
			// (0,0),(1,0),(2,0) with distance 5 gives (5,0).
			if (i >= part2)
			{
				P0 = this[part2 - 1];
				P1 = this[part2];
			}
			else
			{
				P0 = this[i];
				P1 = this[i + 1]; 
			}
			p = P0;
			if (P0.X == P1.X)
			{
				if (P0.Y < P1.Y)
					p.Y = p.Y + (distance - totalDistanceTravelled);
				else
					p.Y = p.Y - (distance - totalDistanceTravelled);
			}
			else if (P0.Y == P1.Y)
			{
				if (P0.X < P1.X)
					p.X = p.X + (distance - totalDistanceTravelled);
				else
					p.X = p.X - (distance - totalDistanceTravelled); ;
			}
			else
			{
				ang = Globals.Angle2D(P0, P1);
				p.X = p.X + (distance - totalDistanceTravelled) * Math.Cos(ang);
				p.Y = p.Y + (distance - totalDistanceTravelled) * Math.Sin(ang);
			}
			return true;
		}

		/// <summary>
		/// Joins Lines without separators. For example, Parts [0,2] with points (0,0),(1,0),(2,2)
		/// gives "(0, 0),(1, 0);(2, 2)".
		/// </summary>
		public override string ToString()
		{
			string[] res = Lines;
			StringBuilder p = new StringBuilder(1024);
			for(int i = 0; i < res.Length; i++)
			{
				p.Append(res[i]);
			}
			return p.ToString();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] Lines
		{
			// Each point becomes "(x, y)," and the last point of a part drops the comma. Between
			// parts it adds ";" followed by an empty string.
			get  
			{ 
				int partIndex = 0;
				int part1;
				int part2;
				int numParts = Parts.Count;
				if (numParts < 2)
				{
					part1 = 0;
					part2 = this.Count - 1;
				}
				else
				{
					part1 = (int)Parts[0];
					part2 = (int)Parts[1] - 1;
				}
				int lineCount = 0;
				// The array holds one slot per point plus two for each boundary between parts.
				int partsToReach = Count; // points count
				if (numParts > 1)
					for(int i = 0; i < numParts-1; i ++)
						partsToReach += 2;
				string[] Ret = new string[partsToReach];
				int j = 0;
                // string.Format uses the current culture, so the decimal separator of x and y
                // follows it.
                const string xfrm = "({0}, {1}),";
				do
				{
					for(int i = part1; i <= part2; i++)
					{
						double x = this[i].X;
						double y = this[i].Y;
                        if (i == part2)
                        {
                            Ret[j] = string.Format("({0}, {1})",x, y);
                        }
                        else
                        {
                            Ret[j] = string.Format(xfrm, x, y);
                        }
					    j++;
					}
					if (numParts < 2)
						break;
					if (++lineCount >= numParts)
						break;
					Ret[j] = ";";
					j++;
					Ret[j] = String.Empty;
					j++;
					part1 = (int) Parts[lineCount];
					part2 = lineCount < numParts-1 ?
					(int)Parts[lineCount+1]-1 :
					Count - 1;
				} while(true);
				return Ret;
			}
			// Null or empty input leaves the vector unchanged. The strings are joined without
			// separators and parsed by the script parser, whose Scanner, Parser and Errors state
			// is reached through their type names and so is shared by every caller. Only an
			// error-free parse replaces the contents, through CopyFrom.
			set  
			{
				if (value == null || value.Length == 0)
					return;
				int totalLength = 0;
				for(int i = 0; i < value.Length; i++)
					totalLength += value[i].Length + 1;
				StringBuilder tempBuilder = new StringBuilder(totalLength);
				for(int i = 0; i < value.Length; i++)
					tempBuilder.Append(value[i]);
				Errors.ErrorMessage = new ErrorMsg(SemSynError);
                Scanner.Init(tempBuilder.ToString());
				ParsedData parsedData = new ParsedData();
				Parser.DataSource = null;
				Parser.ParsedData = parsedData;
				Parser.ErrorMessage = new ErrorMsg(SemSynError);
				// The error count is reset so errors from an earlier parse do not block this one.
				Errors.count = 0;
			    Parser.Parse();
				if (Errors.count > 0)
					return;
				CopyFrom(parsedData.Vector);
			}
		}

		/// <summary>
		/// Parses value as the Lines setter does; on a parse error the result is an empty vector.
		/// </summary>
		public static explicit operator Vector(string value)
		{
			return new Vector{Lines = new string[]{value}};
		}

		private void SemSynError(string msg)
		{
			Globals.GisError(msg);
		}

		/// <summary>
		/// Sums segment lengths part by part; mustClose adds each part's first-to-last distance.
		/// Example: (0,0),(1,0),(1,1) gives 2 open and 2 + √2 closed. Fewer than two points gives
		/// 0.
		/// </summary>
		public double Perimeter(bool mustClose)
		{
			PointReal P1, P2;
			int i;
			int partIndex = 0;
			int part1, part2;
			int numParts = Parts.Count;
			double Perim = 0;
			if (Count < 2)
				return Perim;
			if (numParts < 2)
			{
				part1 = 0;
				part2 = this.Count - 1;
			}
			else
			{
				part1 = (int)Parts[0];
				part2 = (int)Parts[1] - 1;
			}
			do
			{
				P1 = this[part1];
				for (i = part1+1; i <= part2; i++)
				{
					P2 = this[i];
					Perim += Globals.Dist2D(P1, P2);
					P1 = P2;
				}
				if (mustClose)
					Perim += Globals.Dist2D(this[part1], this[part2]);
				if (numParts < 2 || partIndex >= numParts - 1)
					break;
				partIndex++;
				part1 = (int)Parts[partIndex];
				part2 = partIndex < numParts - 1 ? (int)Parts[partIndex + 1] - 1 : Count - 1;
			} while(true);
			return Perim;
		}
		public double Perimeter()
		{
			return this.Perimeter(false);
		}
		/// <summary>
		/// One Liang–Barsky boundary test. For p &lt; 0 the line enters and u1 may rise; for p &gt;
		/// 0 it leaves and u2 may fall. It returns false once u1 would exceed u2, or when the line
		/// is parallel (p = 0) and outside (q &lt; 0).
		/// </summary>
		private bool clipTest(double p, double q, ref double u1, ref double u2)
		{
			double t;
			bool result = true;
			if (p <0) 
			{
				t = q/p;
				if (t>u2) 
					result = false;
				else if (t>u1) 
					u1=t;
			}
			else if (p>0) 
			{
				t = q/p;
				if (t<u1) 
					result = false;
				else if (t<u2) 
					u2=t;
			} 
			else if (q<0) 
				result = false;
			return result;
		}

		/// <summary>
		/// Runs the tests for the left, right, Emin.Y and Emax.Y sides, then moves the endpoints.
		/// Example: (-1,0.5)-(1,0.5) against [0,1]x[0,1] gives u1 0.5 and u2 1, so p1 becomes
		/// (0,0.5) and p2 is unchanged.
		/// </summary>
		private bool  clipLine(RectReal clipArea, Vector result, ref PointReal p1, ref PointReal p2)
		{
			double u1 = 0, u2 =1;
			double dx, dy;
			bool result1 = false;
			dx = p2.X - p1.X;
			bool ok = clipTest(-dx, p1.X-clipArea.Emin.X, ref u1, ref u2);
			if (ok && clipTest(dx, clipArea.Emax.X-p1.X, ref u1, ref u2)) 
			{
				dy = p2.Y - p1.Y;
				if (clipTest(-dy, p1.Y-clipArea.Emin.Y, ref u1, ref u2)) 
				{
					if (clipTest(dy, clipArea.Emax.Y-p1.Y, ref u1, ref u2)) 
					{
						if (u1>0.0) 
						{
							p1.X = p1.X+u1*dx; 
							p1.Y = p1.Y+u1*dy;
						}
						if (u2<1.0) 
						{
							// u2 is measured back from the original end, so a moved p1 does not
							// change it.
							p2.X = p2.X-(1.0-u2)*dx; 
							p2.Y = p2.Y-(1.0-u2)*dy;
						}
						result1 = true;
					}
				}
			}
			return result1;
		}

		/// <summary>
		/// Appends the clipped pieces of every segment to result without clearing it first. A piece
		/// that starts where the previous one ended extends the current run; otherwise a new part
		/// starts at result.Count, so even the first run adds a part entry.
		/// </summary>
		public void ClipLiangBarsky(RectReal clipArea, Vector result)
		{
			int partIndex = 0;
			int part1, part2;
			if (Parts.Count < 2)
			{
				part1 = 0;
				part2 = this.Count - 1;
			}
			else
			{
				part1 = (int)Parts[0];
				// As in the other part walks, the end here is Parts[1]-1.
				part2 = (int)Parts[1] - 1;
			}
			do
			{
				for (int i = part1+1; i <= part2; i++)
				{
					PointReal P1 = this[i-1];
					PointReal P2 = this[i];
					if (clipLine(clipArea, result, ref P1, ref P2) && result != null)
					{
                        // The fuzzy comparison joins consecutive pieces, so a polyline running
                        // inside the area stays one part.
                        if (result.Count > 0 && Globals.FuzzEqualPoint2D(result[result.Count-1], P1))
							result.Add(P2);
						else
						{
							result.Parts.Add(result.Count);
							result.Add(P1);
							result.Add(P2);
						}
					}
				}
				if (Parts.Count < 2)
					return;
				partIndex++;
				if (partIndex >= (int)Parts.Count)
					return;
				part1 = (int)Parts[partIndex];
				part2 = partIndex < Parts.Count - 1 ? (int)Parts[partIndex + 1] - 1 : Count - 1;
			} while(true);
		}
		/// <summary>
		/// Returns, for each part, the polygon clipped the same way as the fill in DrawClosed, in
		/// world coordinates after applying m. Parts that leave fewer than two points are left out
		/// of the result.
		/// </summary>
		public List<PointReal[]> GetClippedPoints(RectReal Clip, RectReal Extent,
			MatrixReal m)
		{
			int i;
			int partNum = 0;
			int j, k;
			PointReal P0, P1;
			ClipCodes hclip;
			List<PointReal[]> ret = new List<PointReal[]>();
			bool identity = m == null || m.IsEqualTo(Globals.IDENTITY_MATRIX2D);

			if (Parts.Count < 2)
			{
				j = 0;
				k = Count - 1;
			}
			else
			{
				j = (int)Parts[0];
				k = (int)Parts[1] - 1;
			}
			List<PointReal> points = new List<PointReal>();
			List<PointReal> pointsR = new List<PointReal>();
			do
			{
				if (Extent.IsFullInsideBounds(Clip))
				{
					for (i = j; i <= k; i++)
						points.Add(identity ? this[i] : Globals.TransformPoint2D(this[i], m));
				}
				else
				{
					//First horizontal
					for (i = j; i <= k; i++)
					{
						P0 = identity ? this[i] : Globals.TransformPoint2D(this[i], m);
						if (i < k)
							P1 = identity ? this[i + 1] : Globals.TransformPoint2D(this[i + 1], m);
						else
							P1 = identity ? this[j] : Globals.TransformPoint2D(this[j], m);
						hclip = Globals.ClipLineLeftRight2D(Clip, ref P0.X, ref P0.Y, ref P1.X, ref P1.Y);
						if ((hclip & ClipCodes.V0_CLIP) == 0)
							pointsR.Add(P0);
						if ((hclip & ClipCodes.V1_CLIP) != 0)
							pointsR.Add(P1);
					}
					if (pointsR.Count > 0)
					{
						pointsR.Add(pointsR[0]);
						for (i = 0; i < pointsR.Count - 1; i++)
						{
							P0 = pointsR[i];
							P1 = pointsR[i + 1];
							hclip = Globals.ClipLineUpBottom2D(Clip, ref P0.X, ref P0.Y, ref P1.X, ref P1.Y);
							if ((hclip & ClipCodes.V0_CLIP) == 0)
								points.Add(P0);
							if ((hclip & ClipCodes.V1_CLIP) != 0)
								points.Add(P1);
						}
					}
				}
				if (points.Count > 1)
				{
					PointReal[] pointsToDraw = new PointReal[points.Count];
					for (int l = 0; l < points.Count; l++)
						pointsToDraw[l] = points[l];
					ret.Add(pointsToDraw);
				}
				if (Parts.Count < 2 || partNum >= Parts.Count - 1)
					break;
				partNum++;
				j = (int)Parts[partNum];
				k = partNum < Parts.Count - 1 ? (int)Parts[partNum + 1] - 1 : Count - 1;
				points.Clear();
				pointsR.Clear();
			} while (true);
			return ret;
		}
	}
}
