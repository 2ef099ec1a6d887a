/*
 * Moves a layer shape over the course of a timeline event by translating it a little on each
 * update. BeforeStart loads the shape once per setup and turns X and Y into a total offset. That
 * offset is either X and Y as given, or the distance from the shape's center (or a named guide
 * shape's center) to the target point. Update scales the offset by position, applies only the part
 * not yet applied and writes the moved shape back; AfterFinish clears the setup flag.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class EventMove : EventBase
    {
        private double _X = 0;
        private double _Y = 0;

        /// <summary>
        /// The total translation for the whole event, fixed at setup.
        /// </summary>
        double _DeltaX = 0, _DeltaY = 0;
        /// <summary>
        /// The offset already applied by earlier updates in the current run, used to turn the
        /// cumulative offset into a per-frame step.
        /// </summary>
        double _PreviousTx = 0;
        double _PreviousTy = 0;
        double _CurrX = 0, _CurrY = 0;
        bool _Init = false;

        bool _Setup = false;

        private PositionMode _PositionMode = PositionMode.Relative;

        private string _AreaGuideShapeName;

        public EventMove(Lorbefen.BrimeNia.Core.Layer layer, int oid)
            : base(layer, oid)
        {
        }

        protected override string GetDescription()
        {
            return "Move Shape";
        }

        public double X 
        {
            get { return _X; }
            set { _X = value;}
        }
       
        public double Y 
        {
            get { return _Y; }
            set { _Y = value; }
        }

        public PositionMode PositionMode
        {
            get { return _PositionMode; }
            set { _PositionMode = value; }
        }

        public string AreaGuideShapeName
        {
            get { return _AreaGuideShapeName; }
            set { _AreaGuideShapeName = value; }
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            short version = reader.ReadInt16();
            _X = reader.ReadDouble();
            _Y = reader.ReadDouble();

            this._PositionMode = (PositionMode )reader.ReadByte();

            // Only version 101 streams carry the guide name, stored as a flag byte followed by the
            // string when the flag is nonzero. Older streams leave the name unset.
            if (version == 101)
            {
                _AreaGuideShapeName = ((reader.ReadByte() != 0) ? reader.ReadString() : string.Empty);
            }
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            short version = 101;
            writer.Write(version);
            writer.Write(_X);
            writer.Write(_Y);
            byte byteTemp = (byte)_PositionMode;
            writer.Write(byteTemp);

            byteTemp = (byte)((!string.IsNullOrEmpty(AreaGuideShapeName)) ? 1 : 0);
            writer.Write(byteTemp);
            if (byteTemp != 0) writer.Write(AreaGuideShapeName);

        }

        public override void BeforeStart()
        {
            if (!_Setup)
            {
                Lorbefen.BrimeNia.Core.BaseShape shape = Layer.LoadShape(Oid);

                if (shape == null) throw new ArgumentException(string.Format("Shape not found {0}.{1}", Layer.Name, Oid));
                _Setup = true;

                PointReal shapeCenter = shape.Bounds.Center;

                Layer shapeLayer;

                int shapeIndex;
                if (!string.IsNullOrEmpty(this.AreaGuideShapeName))
                {
                    // If the named guide shape is not found, the moved shape's own center is used
                    // instead.
                    BaseShape guideAreaShape = this.Layer.Layers.DataSource.FindShapeByName(this.AreaGuideShapeName, out  shapeLayer, out shapeIndex);
                    if (guideAreaShape != null)
                    {
                        shapeCenter = guideAreaShape.Bounds.Center;
                    }
                }

                switch (_PositionMode)
                {
                    case PositionMode.Absolute:
                        // Example: a target X of 200 with the center at 150 gives a delta of 50,
                        // so at position 1 the shape has moved 50 in X.
                        _DeltaX = _X - shapeCenter.X;
                        _DeltaY = _Y - shapeCenter.Y;
                        break;

                    case PositionMode.Relative:
                        _DeltaX = _X;
                        _DeltaY = _Y;
                        break;
                }

            }

            // These are reset on every start, even when setup is skipped, so a replay applies the
            // offset from zero again.
            _PreviousTx = 0;
            _PreviousTy = 0;
            _CurrX = _DeltaX;
            _CurrY = _DeltaY;
            _Init = false;

            base.BeforeStart();

        }

        
        public override void Update(System.TimeSpan t, double position, System.Drawing.Graphics graphics)
        {
            

            double innerX  = _CurrX * position ;
            double innerY  = _CurrY * position ;
            double realTx = 0, realTy = 0;

            // On the first update nothing has been applied yet, so the whole scaled offset is
            // used; after that only the change is applied. Example: a delta of 50 with position
            // 0.2 and then 0.4 moves 10, then another 10.
            if (!_Init)
            {
                realTx = innerX;
                realTy = innerY;
            }
            else
            {
                realTx = innerX - _PreviousTx;
                realTy = innerY - _PreviousTy;
            }

            _PreviousTx = innerX;
            _PreviousTy = innerY;

            _Init = true;

            // The shape is reloaded and stored back each frame, so translations add up on the
            // stored shape; this is why only the per-frame difference is applied.
            Lorbefen.BrimeNia.Core.BaseShape shape = Layer.LoadShape(Oid);
            
            PointReal shapeCenter =  shape.Bounds.Center;

            MatrixReal m = Globals.Translate2D(realTx,realTy);
            shape.MatrixTransform(m);

            shape.ApplyTransform(Grapher);
            Layer.UpdateShape(Oid, shape);

            base.Update(t, position,graphics);
        }

        public override void AfterFinish()
        {
            // Forces BeforeStart to reload the shape and recompute the offset the next time.
            _Setup = false;

            base.AfterFinish();
        }
    }
}
