/*
 * Draws a named block (a Symbol) as a single-point shape anchored at Points[0], with its own
 * rotation and x and y scale, and lets the user reshape it through ten control points. Block()
 * lazily resolves the name to a Symbol, first from Globals.Preferences.PreloadedBlocks and then
 * from a file under BlocksPath, and caches it in _Block; the name setter and both load methods
 * clear that cache. CalcBoundingBox gives the unrotated placed box, and MakePolyPoints rotates it
 * into a closed rectangle that GetControlPoints and UpdateControlPoint work on. UpdateControlPoint
 * turns the edited rectangle back into rotation, scale and position, while ApplyTransform folds
 * the pending TransformMatrix into the same three values.
 */
using System;
using System.Xml;
using System.Drawing;

namespace SolleVik.Core
{
    //-------------------------------------
    // BlockShape
    //
    public class BlockShape : Shape
    {
        private string _BlockName;      // name of the block this object is drawing
        /// <summary>
        /// Set to null wherever the name may have changed, so the next Block() call looks the block
        /// up again.
        /// </summary>
        private Symbol _Block;          // block instance, get it using the Block() accessor method
        private float _Rotangle;        // instance rotation angle
        private float _ScaleX;          // instance x scale factor
        private float _ScaleY;          // instance y scale factor

        protected override int GetTypeID()
        {
            return 14;
        }

        //------------
        // BlockShape
        //
        public BlockShape()
            : this(string.Empty, PointReal.Empty, 0.0f, 1.0f, 1.0f)
        {
        }

        //------------
        // BlockShape
        //
        public BlockShape(string blockName, PointReal p, float rotangle, float scaleX, float scaleY)
            : base(1, false)
        {
            // With no arguments this is reached with an empty name, an empty point, no rotation
            // and unit scale.
            _BlockName = blockName;
            _Rotangle = rotangle;
            _ScaleX = scaleX;
            _ScaleY = scaleY;
            // The single point is the insertion position that every placement calculation reads as
            // Points[0].
            Points.Add(p);
        }

        //--------------
        // Rotangle
        //
        public float Rotangle
        {
            get
            {
                return _Rotangle;
            }
            set
            {
                _Rotangle = value;
            }
        }

        //--------------
        // ScaleX
        //
        public float ScaleX
        {
            get
            {
                return _ScaleX;
            }
            set
            {
                _ScaleX = value;
            }
        }

        //--------------
        // ScaleY
        //
        public float ScaleY
        {
            get
            {
                return _ScaleY;
            }
            set
            {
                _ScaleY = value;
            }
        }

        //--------------
        // IsClosed
        //
        public override bool IsClosed()
        {
            return true;
        }

        //--------------
        // BlockName
        //
        public string BlockName
        {
            get
            {
                return _BlockName;
            }
            set
            {
                _Block = null; // remove cached block
                _BlockName = value;
            }
        }

        //--------------
        // Block
        //
        // get block associated with this shape
        public Symbol Block()
        {
            // Lookup runs only when a name is set and nothing usable is cached; a cached block
            // with Count 0 counts as unusable, so a block that is still empty is looked up again
            // on each call.
            if (!string.IsNullOrEmpty(_BlockName) && (_Block == null || _Block.Count == 0))
            {
                // The file is read only when no preloaded symbol carries this name.
                _Block = Globals.Preferences.PreloadedBlocks.SymbolFromName(_BlockName);
                if (_Block == null)
                {
                    string path = System.IO.Path.Combine(Globals.Preferences.BlocksPath, _BlockName);
                    if (System.IO.File.Exists(path))
                    {
                        // Load the block into a new symbol object
                        _Block = new Symbol(null);
                        // FileShare.ReadWrite allows opening the file even while another handle
                        // has it open for writing.
                        System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                        System.IO.BinaryReader r = new System.IO.BinaryReader(stream);
                        try
                        {
                            _Block.LoadFromStream(r);
                        }
                        finally
                        {
                            // Closing in finally releases the file even when LoadFromStream
                            // throws.
                            stream.Close();
                            r.Close();
                        }
                        // Naming and registering the loaded symbol lets later SymbolFromName calls
                        // for this name find it without reading the file again.
                        _Block.Name = _BlockName;
                        Globals.Preferences.PreloadedBlocks.Add(_Block);
                    }
                    // When neither source supplies the block, an empty Symbol is cached so callers
                    // get a non-null result; with an empty name, whatever _Block holds is
                    // returned, possibly null.
                    if (_Block == null) _Block = new Symbol(null);
                }
            }
            return _Block;
        }

        //--------------
        // MoveAndRotateControlPts
        // 
        private void MoveAndRotateControlPts(out PointReal MovePt, out PointReal RotatePt)
        {
            MatrixReal TM;
            RectReal rect = Globals.ReorderRect2D(CalcBoundingBox());

            // A globally set rotate point overrides the box centre as the position of the move
            // handle and the rotation pivot.
            if (Globals.Preferences.GRotatePoint != null)
                MovePt = Globals.Preferences.GRotatePoint.Value;
            else
            {
                MovePt = new PointReal(
                    (rect.Emin.X + rect.Emax.X) / 2,
                    (rect.Emin.Y + rect.Emax.Y) / 2);
            }
            // The rotate handle sits on MovePt's horizontal line, two thirds of the way to the
            // box's right edge; for example, a box with X from 0 to 30 and centre 15 gives X = 15
            // + 15 * 2 / 3 = 25.
            RotatePt = new PointReal(MovePt.X + (Math.Max(rect.Emin.X, rect.Emax.X) - MovePt.X) * 2.0 / 3.0, MovePt.Y);

            if (_Rotangle != 0)
            {
                // Turning the handle about MovePt keeps it on the block's rotated x axis.
                TM = MatrixReal.Rotate2D(_Rotangle, MovePt);
                RotatePt = MatrixReal.TransformPoint2D(RotatePt, TM);
            }
        }

        //--------------
        // CalcBoundingBox
        //
        private RectReal CalcBoundingBox()
        {
            MatrixReal TM;
            PointReal origin = Points[0];
            double cx = 0, cy = 0;

            Symbol block = Block();
            // With an insertion point, the translation terms reduce to origin minus insertion
            // point, so the insertion point lands on Points[0]; without one, the centroid does.
            // For example, centroid (5,5), insertion (0,0) and origin (100,100) give cx = 5 and an
            // X translation of -5 + 5 + 100 = 100.
            if (block.InsertionPoint != null)
            {
                cx = block.Centroid.X - block.InsertionPoint.Value.X;
                cy = block.Centroid.Y - block.InsertionPoint.Value.Y;
            }
            // Rotation is passed as 0 here; callers apply _Rotangle separately around the centre
            // of the resulting box.
            TM = MatrixReal.BuildTransformationMatrix(
                _ScaleX,
                _ScaleY,
                0,
                -block.Centroid.X + cx + origin.X,
                -block.Centroid.Y + cy + origin.Y,
                block.Centroid);

            return MatrixReal.TransformBoundingBox2D(block.Bounds, TM);
        }

        //--------------
        // MakePolyPoints
        //
        private Vector MakePolyPoints()
        {
            double cx, cy;
            MatrixReal TM;
            RectReal rectBounds = RectReal.Empty;
            RectReal rr;
            // Five points: the four corners plus a repeat of the first, so the outline is closed.
            Vector v = new Vector(5);
            v.Clear();

            rr = CalcBoundingBox();
            rectBounds.Emin = rr.Emin;
            rectBounds.Emax = rr.Emax;
            rectBounds = Globals.ReorderRect2D(rectBounds);
            // Corners go in the order Emin, (Emax.X, Emin.Y), Emax, (Emin.X, Emax.Y) as indices 0
            // to 3; GetControlPoints and UpdateControlPoint depend on these indices.
            v.Add(rectBounds.Emin);
            v.Add(new PointReal(rectBounds.Emax.X, rectBounds.Emin.Y));
            v.Add(rectBounds.Emax);
            v.Add(new PointReal(rectBounds.Emin.X, rectBounds.Emax.Y));
            v.Add(rectBounds.Emin);

            if (_Rotangle != 0)
            {
                // The pivot is the centre of the unrotated box, the same pivot UpdateBounds uses.
                cx = (rr.Emin.X + rr.Emax.X) / 2;
                cy = (rr.Emin.Y + rr.Emax.Y) / 2;
                TM = MatrixReal.Rotate2D(_Rotangle, new PointReal(cx, cy));
                for (int i = 0; i < v.Count; ++i)
                    v[i] = MatrixReal.TransformPoint2D(v[i], TM);
            }
            return v;
        }

        //--------------
        // LoadFromStream
        //
        public override void LoadFromStream(System.IO.BinaryReader r)
        {
            base.LoadFromStream(r);

            // A flag byte tells whether a name string follows; this layout must match
            // SaveToStream.
            _BlockName = r.ReadByte() != 0 ? r.ReadString() : string.Empty;
            _Block = null;          // remove cached block
            _Rotangle = r.ReadSingle();
            _ScaleX = r.ReadSingle();
            _ScaleY = r.ReadSingle();
            Points.CanGrow = false; // block shape should have 1 point

            // Recomputing the bounds resolves the newly named block through Block().
            UpdateBounds();
        }

        //--------------
        // SaveToStream
        // 
        public override void SaveToStream(System.IO.BinaryWriter w)
        {
            base.SaveToStream(w);

            // An empty name writes only a 0 flag byte and no string, which LoadFromStream reads
            // back as an empty name.
            byte tmp = _BlockName.Length > 0 ? (byte)1 : (byte)0;
            w.Write(tmp);
            if (tmp != 0) w.Write(_BlockName);

            w.Write(_Rotangle);
            w.Write(_ScaleX);
            w.Write(_ScaleY);
        }

        //--------------
        // LoadFromXml
        //
        public override void LoadFromXml(System.Xml.XmlReader reader)
        {
            base.LoadFromXml(reader);

            // Child elements are read until the closing BlockInfo element; names match
            // case-insensitively, unknown elements are skipped and absent ones keep their current
            // values.
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.EndElement) && (String.Compare("BlockInfo", reader.LocalName, true) == 0))
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    if (String.Compare(reader.LocalName, "BlockName", true) == 0) _BlockName = reader.ReadString();
                    else if (String.Compare(reader.LocalName, "Rotangle", true) == 0) _Rotangle = XmlConvert.ToSingle(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "ScaleX", true) == 0) _ScaleX = XmlConvert.ToSingle(reader.ReadString());
                    else if (String.Compare(reader.LocalName, "ScaleY", true) == 0) _ScaleY = XmlConvert.ToSingle(reader.ReadString());
                }
            }
            _Block = null;         // remove cached block
            Points.CanGrow = false; // block shape should have 1 point

            UpdateBounds();
        }

        //--------------
        // SaveToXml
        //
        public override void SaveToXml(System.Xml.XmlWriter writer)
        {
            base.SaveToXml(writer);
            // The BlockInfo wrapper is the end marker that LoadFromXml stops at.
            writer.WriteStartElement("BlockInfo");
            writer.WriteElementString("BlockName", _BlockName);
            writer.WriteElementString("Rotangle", XmlConvert.ToString(_Rotangle));
            writer.WriteElementString("ScaleX", XmlConvert.ToString(_ScaleX));
            writer.WriteElementString("ScaleY", XmlConvert.ToString(_ScaleY));
            writer.WriteEndElement();
        }

        //------------
        // UpdateBounds
        //
        public override void UpdateBounds()
        {
            MatrixReal TM;
            double cx, cy;
            RectReal rect;

            // Without the insertion point there is nothing to bound, so Bounds is left unchanged.
            if (Points.Count == 0) return;

            // A missing or empty block collapses Bounds to the insertion point alone.
            if (Block() == null || Block().Count == 0)
            {
                Bounds = new RectReal(Points[0], Points[0]);
            }
            else
            {
                rect = CalcBoundingBox();
                TM = TransformMatrix;

                // The rotation about the box centre is premultiplied with any pending
                // TransformMatrix.
                if (_Rotangle != 0)
                {
                    cx = (rect.Emin.X + rect.Emax.X) / 2;
                    cy = (rect.Emin.Y + rect.Emax.Y) / 2;
                    if (TM == null)
                        TM = MatrixReal.Rotate2D(_Rotangle, new PointReal(cx, cy));
                    else
                        MatrixReal.Matrix3x3PreMultiply(MatrixReal.Rotate2D(_Rotangle, new PointReal(cx, cy)), TM);
                }

                // With no rotation and no pending transform, the placed box is used as it is.
                Bounds = TM == null ? rect : MatrixReal.TransformBoundingBox2D(rect, TM);
            }
        }

        //------------
        // ApplyTransform
        // 
        public override void ApplyTransform()
        {
            PointReal[] p = new PointReal[3];

            BeginUpdate();

            try
            {
                if (Block().Count > 0)
                {
                    double width, height;
                    MatrixReal TM;
                    int i;

                    RectReal blockbounds = Block().Bounds;
                    width = blockbounds.Emax.X - blockbounds.Emin.X;
                    height = blockbounds.Emax.Y - blockbounds.Emin.Y;

                    // Zero-width or zero-height blocks are skipped, since the scales below divide
                    // by width and height.
                    if (width > 0 && height > 0)
                    {
                        // The insertion point plus points half the scaled width along x and half
                        // the scaled height along y, so transforming them carries position,
                        // rotation and scale together.
                        p[0] = Points[0];               // insertion point - sits on origin
                        p[1] = new PointReal(p[0].X + (width * _ScaleX) / 2, p[0].Y); // x-axis normal
                        p[2] = new PointReal(p[0].X, p[0].Y + (height * _ScaleY) / 2); // y-axis normal

                        if (_Rotangle != 0)
                        {
                            TM = MatrixReal.Rotate2D(_Rotangle, p[0]);
                            p[1] = MatrixReal.TransformPoint2D(p[1], TM);
                            p[2] = MatrixReal.TransformPoint2D(p[2], TM);
                        }

                        if (HasTransform())
                        {
                            TM = TransformMatrix;
                            for (i = 0; i <= 2; ++i)
                                p[i] = MatrixReal.TransformPoint2D(p[i], TM);
                        }

                        Points[0] = p[0];
                        // The parameters are read back from the transformed points. For example,
                        // width 10 and ScaleX 2 put p[1] 10 units away; if the pending transform
                        // doubles sizes, the distance becomes 20 and ScaleX = 20 * 2 / 10 = 4.
                        _Rotangle = (float)Globals.Angle2D(p[0], p[1]);
                        _ScaleX = (float)(Globals.Dist2D(p[0], p[1]) * 2.0 / width);
                        _ScaleY = (float)(Globals.Dist2D(p[0], p[2]) * 2.0 / height);
                    }
                }

                // Resetting to identity after folding keeps the transform from being applied a
                // second time; the reset also happens for empty or degenerate blocks.
                TransformMatrix = MatrixReal.IDENTITY_MATRIX2D;
            }
            finally
            {
                EndUpdate();
            }
        }

        //--------------
        // Draw
        //
        public override void Draw(Grapher grapher, System.Drawing.Graphics graphics, RectReal clipArea, DrawMode mode)
        {
            PointReal refPt;
            MatrixReal TM;
            RectReal rect;

            // Nothing is drawn for an empty block.
            if (Block().Count == 0) return;

            // Build the transformation matrix for the block to draw
            refPt = Block().GetValidInsertionPoint();
            // Scale and rotation are applied around the block's insertion point, which is moved
            // onto Points[0].
            TM = MatrixReal.BuildTransformationMatrix(
                _ScaleX,
                _ScaleY,
                _Rotangle,
                -refPt.X + Points[0].X,
                -refPt.Y + Points[0].Y,
                refPt);
            // The pending TransformMatrix is folded in, so edits that are not yet applied still
            // show while drawing.
            MatrixReal.Matrix3x3PreMultiply(TransformMatrix, TM);

            // Culling uses the transformed block bounds, so a block wholly outside clipArea skips
            // Block().Draw.
            rect = MatrixReal.TransformBoundingBox2D(Block().Bounds, TM);

            if (!Globals.IsRectVisible(rect, clipArea)) return;

            Block().Draw(grapher, graphics, clipArea, TM, mode);
        }

        //--------------
        // UpdateControlPoint
        //
        public override void UpdateControlPoint(int Index, PointReal Value)
        {
            Points.BeginUpdate();
            try
            {
                MatrixReal TM;
                Vector a = MakePolyPoints(), points;
                PointReal MovePt, RotatePt;
                double cx, cy;
                int i;

                // Index follows GetControlPoints: even indices 0 to 6 are the corners a[0] to
                // a[3], odd indices 1 to 7 are edge midpoints, 8 moves and 9 rotates.
                switch (Index)
                {
                    // Dragging a corner sets it to Value and recomputes its two neighbours through
                    // Globals.Perpend, while the opposite corner stays; a[4] keeps mirroring a[0]
                    // so the outline stays closed.
                    case 0:
                        a[0] = Value;
                        a[4] = Value;
                        a[3] = Globals.Perpend(Value, a[2], a[3]);
                        a[1] = Globals.Perpend(Value, a[1], a[2]);
                        break;

                    case 1:
                        // Dragging an edge midpoint changes only the two corners of that edge,
                        // here a[0] and a[1].
                        a[0] = Globals.Perpend(Value, a[0], a[3]);
                        a[4] = a[0];
                        a[1] = Globals.Perpend(Value, a[1], a[2]);
                        break;

                    case 2:
                        a[1] = Value;
                        a[2] = Globals.Perpend(Value, a[2], a[3]);
                        a[0] = Globals.Perpend(Value, a[0], a[3]);
                        a[4] = a[0];
                        break;

                    case 3:
                        a[1] = Globals.Perpend(Value, a[0], a[1]);
                        a[2] = Globals.Perpend(Value, a[2], a[3]);
                        break;

                    case 4:
                        a[2] = Value;
                        a[1] = Globals.Perpend(Value, a[0], a[1]);
                        a[3] = Globals.Perpend(Value, a[0], a[3]);
                        break;

                    case 5:
                        a[2] = Globals.Perpend(Value, a[1], a[2]);
                        a[3] = Globals.Perpend(Value, a[0], a[3]);
                        break;

                    case 6:
                        a[3] = Value;
                        a[0] = Globals.Perpend(Value, a[0], a[1]);
                        a[4] = a[0];
                        a[2] = Globals.Perpend(Value, a[1], a[2]);
                        break;

                    case 7:
                        a[3] = Globals.Perpend(Value, a[2], a[3]);
                        a[0] = Globals.Perpend(Value, a[0], a[1]);
                        a[4] = a[0];
                        break;

                    case 8: // Move Pt
                        MoveAndRotateControlPts(out MovePt, out RotatePt);
                        // Translates every outline point by the offset from the current move
                        // handle to Value.
                        TM = MatrixReal.Translate2D(Value.X - MovePt.X, Value.Y - MovePt.Y);
                        for (i = 0; i < a.Count; ++i)
                            a[i] = MatrixReal.TransformPoint2D(a[i], TM);
                        break;

                    case 9: // Rotate Pt
                        MoveAndRotateControlPts(out MovePt, out RotatePt);
                        // Turns the outline about MovePt by the change in angle from the old
                        // handle direction to the direction of Value.
                        double BXangle = Globals.Angle2D(RotatePt, MovePt);
                        double NewXAngle = Globals.Angle2D(Value, MovePt);
                        TM = MatrixReal.Rotate2D(NewXAngle - BXangle, MovePt);
                        for (i = 0; i < a.Count; ++i)
                            a[i] = MatrixReal.TransformPoint2D(a[i], TM);
                        break;
                }

                // Rotation is taken from the direction of edge a[0] to a[1].
                _Rotangle = (float)Globals.Angle2D(a[0], a[1]);

                // The position is the centre of the outline's bounds, shifted back by the offset
                // from insertion point to centroid, so it matches how CalcBoundingBox places the
                // block.
                RectReal rect = a.Bounds;
                cx = (rect.Emin.X + rect.Emax.X) / 2;
                cy = (rect.Emin.Y + rect.Emax.Y) / 2;
                Symbol block = Block();
                if (block.InsertionPoint != null)
                {
                    cx -= block.Centroid.X - block.InsertionPoint.Value.X;
                    cy -= block.Centroid.Y - block.InsertionPoint.Value.Y;
                }
                Points[0] = new PointReal(cx, cy);

                RectReal blockrect = Block().Bounds;
                // Scale is edge length over block size; for example, an a[0] to a[1] length of 25
                // over a block width of 10 gives ScaleX 2.5.
                _ScaleX = (float)(Globals.Dist2D(a[0], a[1]) / Math.Abs(blockrect.Emax.X - blockrect.Emin.X));
                _ScaleY = (float)(Globals.Dist2D(a[0], a[3]) / Math.Abs(blockrect.Emax.Y - blockrect.Emin.Y));
            }
            finally
            {
                Points.EndUpdate();
            }
        }

        //--------------
        // GetControlPoints
        //
        public override Vector GetControlPoints()
        {
            // The order here defines the control point indices: corners and edge midpoints
            // alternate from 0 to 7, then the move handle at 8 and the rotate handle at 9.
            Vector cPts = new Vector(10);
            Vector a;
            PointReal MovePt, RotatePt;

            a = MakePolyPoints();
            cPts.Add(a[0]);
            cPts.Add(new PointReal((a[0].X + a[1].X) / 2, (a[0].Y + a[1].Y) / 2));
            cPts.Add(a[1]);
            cPts.Add(new PointReal((a[1].X + a[2].X) / 2, (a[1].Y + a[2].Y) / 2));
            cPts.Add(a[2]);
            cPts.Add(new PointReal((a[2].X + a[3].X) / 2, (a[2].Y + a[3].Y) / 2));
            cPts.Add(a[3]);
            cPts.Add(new PointReal((a[0].X + a[3].X) / 2, (a[0].Y + a[3].Y) / 2));

            MoveAndRotateControlPts(out MovePt, out RotatePt);
            cPts.Add(MovePt);
            cPts.Add(RotatePt);
            return cPts;
        }

        //--------------
        // GetControlPointType
        //
        public override ControlPointType GetControlPointType(int Index)
        {
            // Indices 8 and 9 match the move and rotate handles that GetControlPoints appends
            // last.
            ControlPointType res = ControlPointType.Node;
            if (Index == 8)
                res = ControlPointType.Move;
            else if (Index == 9)
                res = ControlPointType.Rotate;
            return res;
        }

        //--------------
        // PointCode
        //
        public override int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
        {
            // Hit testing uses only the shape's bounds: -2 with distance 0 inside, -3 otherwise.
            int pc = -3;

            // Let's temporarily allow only picking of shape within its bounds :)
            if (Globals.IsPointInBox2D(point, Bounds))
            {
                distance = 0;
                pc = -2;
            }

            return pc;
        }

        //--------------
        // ContainsValidInfo
        //
        public override bool ContainsValidInfo()
        {
            // Valid only with exactly one point, the insertion point.
            return Points.Count == 1;
        }
    }
}
