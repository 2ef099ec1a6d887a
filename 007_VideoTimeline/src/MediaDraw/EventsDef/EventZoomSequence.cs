/*
 * Moves the view through a list of zoom steps. Each SequenceItem names a target (a shape or the
 * full track area), a transition time and a hold time, and the view eases from the previous target
 * to the new one. BeforeStart flattens the items into SequenceWorkable entries with absolute start
 * offsets and fractions of the total length, and resolves the optional initial shape as the first
 * pivot. Update maps the current time onto that timeline, finds the step it falls in, interpolates
 * size and center between the previous target and the current one, and calls Grapher.SetViewTo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
//
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MediaDraw.Interfaces;

namespace VideoTimeline.MediaDraw.EventsDef
{
    /// <summary>
    /// Zoom a object. 
    /// The object may not be a real TypedShape.
    /// </summary>
    public class EventZoomSequence : EventBase
    {
        /// <summary>
        /// The view the current step zooms away from; Update resets it to _InitialPivotView on each
        /// call, then replaces it with each earlier step's target.
        /// </summary>
        private RectReal _PivotView;
        /// <summary>
        /// Starting view, fixed in BeforeStart: the bounds of the initial shape, or the full track
        /// rectangle when no initial shape is named.
        /// </summary>
        private RectReal _InitialPivotView;
        private string _InitialZoomShapeName;
        /// <summary>
        /// The authored, serialized steps; _Workable holds the derived timing that BeforeStart
        /// rebuilds.
        /// </summary>
        List<SequenceItem> _Sequence = new List<SequenceItem>();
        List<SequenceWorkable> _Workable = new List<SequenceWorkable>(); 

        //
        // Constructors

        public EventZoomSequence(Layer layer, int oid) : base(layer, oid) { }

        protected override string GetDescription()
        {
            return "Zoom Sequence";
        }

        /// <summary>
        /// Compares only the shape names of the sequence items, ignoring case; InitialZoomShapeName
        /// is not checked.
        /// </summary>
        public override bool HasReference(string reference)
        {
            bool bref = false;
            foreach (SequenceItem p in _Sequence)
            {
                if (string.Compare(p.ShapeName, reference, true) == 0)
                {
                    bref = true;
                    break;
                }
            }
            return bref;
        }

        public string InitialZoomShapeName { get => _InitialZoomShapeName; set => _InitialZoomShapeName = value; }

        public List<SequenceItem> Sequence { get { return _Sequence; } }

        /// <summary>
        /// The total length in ms is the sum of every transition and hold; for example, items of
        /// 1000+500 and 2000+0 give 3500.
        /// </summary>
        public void CalcDuration()
        {
            double ms = 0;
            foreach (SequenceItem p in _Sequence)
            {
                ms += p.TransitionDuration.TotalMilliseconds + p.KeepDuration.TotalMilliseconds;
            }
            Duration = ms;
        }

        /// <summary>
        /// Layout after the base data: Int16 version, a flag byte with an optional initial shape
        /// name, an Int32 count, then each item; Duration is recomputed from the loaded items.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            //
            System.Int16 ver = reader.ReadInt16();
            // 
            InitialZoomShapeName =  (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            // Cleared first, so loading into an event that is already in use does not append to
            // its old steps.
            _Sequence.Clear();
            int n = reader.ReadInt32();
            for (int i = 0; i < n; i++)
            {
                SequenceItem p = new SequenceItem();
                p.LoadFromStream(reader);
                _Sequence.Add(p);
            }
            CalcDuration();
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            CalcDuration();
            System.Int16 ver = 100;
            writer.Write(ver);
            byte b;
            //
            b = (byte)((string.IsNullOrEmpty(InitialZoomShapeName)) ? 0 : 1);
            writer.Write(b);
            if (b == 1) writer.Write(InitialZoomShapeName);
            //
            int n = _Sequence.Count;
            writer.Write(n);
            foreach (SequenceItem p in _Sequence)
            {
                p.SaveToStream(writer);
            }
        }

        public override void BeforeStart()
        {
            double ms = 0;
            SequenceItem item;
            foreach (SequenceItem p in _Sequence)
            {
                item = (SequenceItem)p;
                ms += item.TransitionDuration.TotalMilliseconds + item.KeepDuration.TotalMilliseconds;
            }
            // Example with ms = 4000 from items A (1000 transition, 1000 hold) and B (2000, 0): A
            // gets Start 0 with percents 0 to 0.25, and B gets Start 2000 with percents 0.5 to
            // 1.0.
            _Workable.Clear();
            double start = 0;
            double pstart = 0;
            foreach (SequenceItem p in _Sequence)
            {
                item = (SequenceItem)p;
                SequenceWorkable wp = new SequenceWorkable();
                wp.Effect = item.Effect;
                wp.ShapeName = item.ShapeName;
                wp.Start = TimeSpan.FromMilliseconds(start);
                wp.Duration = item.TransitionDuration;
                wp.KeepDuration = item.KeepDuration;
                wp.PercentStart = pstart;
                // PercentEnd covers only the transition, while pstart advances by the transition
                // plus the hold.
                wp.PercentEnd = pstart + wp.Duration.TotalMilliseconds / ms;
                _Workable.Add(wp);
                //
                double ms1 = wp.Duration.TotalMilliseconds + wp.KeepDuration.TotalMilliseconds;
                //
                pstart += (wp.Duration.TotalMilliseconds + wp.KeepDuration.TotalMilliseconds) / ms;
                start += ms1;
            }
            // set initial positions
            RectReal initbounds = new RectReal(0, 0, TracksSource.Width, TracksSource.Height);
            _PivotView = initbounds;
            // A named initial shape replaces the full track rectangle as the starting view; a name
            // that cannot be found throws.
            if (!string.IsNullOrEmpty(InitialZoomShapeName))
            {
                Layer layerFound;
                int LayerNo;
                BaseShape shape = this.Layer.Layers.DataSource.FindShapeByName(InitialZoomShapeName, out layerFound, out LayerNo);
                if (shape == null) throw new System.ArgumentException(string.Format("Shape not found {0}", InitialZoomShapeName));
                _PivotView = shape.Bounds;
            }
            _InitialPivotView = _PivotView;

            base.BeforeStart();
        }

        /// <summary>
        /// Each frame is computed from the initial view by scanning the steps in order, so the
        /// result depends only on ts and not on earlier frames.
        /// </summary>
        public override void Update(TimeSpan ts, double position, Graphics graphics)
        {
            _PivotView = _InitialPivotView;
            RectReal _view = _PivotView;
            double tse = ts.TotalMilliseconds;
            //
            double ms = 0;
            foreach (SequenceItem p in _Sequence)
            {
                ms += p.TransitionDuration.TotalMilliseconds + p.KeepDuration.TotalMilliseconds;
            }
            // Time as a fraction of the sequence, clamped to 1; for example, 5000 ms into a 4000
            // ms sequence gives pos 1 and msSequence 4000.
            double pos = (ms > 0) ? Math.Min(1, tse / ms) : 0;
            double msSequence = ms * pos;
            //
            Layer layerFound;
            int LayerNo;
            bool found = false;
            double zpercent = pos;
            RectReal initbounds = new RectReal(0, 0, TracksSource.Width, TracksSource.Height);
            foreach (SequenceWorkable wp in _Workable)
            {
                double wpDiff = wp.PercentEnd - wp.PercentStart;
                //
                double msw = wp.Start.TotalMilliseconds + wp.Duration.TotalMilliseconds + wp.KeepDuration.TotalMilliseconds;
                RectReal usebounds;
                // ZoomToShape targets the named shape's bounds, which are looked up on every
                // frame; any other effect targets the full track rectangle.
                if (wp.Effect == SequenceTargetZoom.ZoomToShape)
                {
                    BaseShape shape = this.Layer.Layers.DataSource.FindShapeByName(wp.ShapeName, out layerFound, out LayerNo);
                    if (shape == null) throw new System.ArgumentException(string.Format("Shape not found {0}", wp.ShapeName));
                    usebounds = shape.Bounds;
                }
                else
                {
                    usebounds = initbounds;
                }
                // The range is inclusive at both ends, so at a boundary the earlier step wins
                // because the loop breaks on the first match.
                if (msSequence >= wp.Start.TotalMilliseconds && msSequence <= msw)
                {
                    _view = usebounds;
                    zpercent = (wpDiff != 0) ? (pos - wp.PercentStart) / wpDiff : 0;
                    // transition
                    double togo = msSequence - wp.Start.TotalMilliseconds;
                    // Eased progress from the ms elapsed since the step's start; during the hold
                    // it is forced to 1 below, which keeps the view on the target.
                    zpercent = MediaGlobals.GetPositionFromTransition(EasingFunction, togo, From, FromToDelta, wp.Duration.TotalMilliseconds);

                    if (msSequence >= wp.Start.TotalMilliseconds + wp.Duration.TotalMilliseconds)
                    {
                        zpercent = 1;
                    }
                    found = true;
                    break;
                }
                // Each step already passed becomes the pivot, so every transition starts from the
                // previous step's target.
                _PivotView = usebounds;
            }
            //
            if (found)
            {
                // Width and height move linearly from pivot to target by zpercent; for example, a
                // pivot 1920 wide, a target 480 wide and zpercent 0.5 give 1200.
                double wadj = (_PivotView.Width - _view.Width) * zpercent;
                double hadj = (_PivotView.Height - _view.Height) * zpercent;
                double cew = _PivotView.Width - wadj;
                double ceh = _PivotView.Height - hadj;
                // 
                wadj = (_view.Center.X - _PivotView.Center.X) * zpercent;
                hadj = (_view.Center.Y - _PivotView.Center.Y) * zpercent;
                // The center moves by the same fraction; for example, pivot center X 960, target
                // 300 and zpercent 0.5 give 630.
                PointReal newCenter = new PointReal(_PivotView.Center.X + wadj, _PivotView.Center.Y + hadj);
                // Built from corner coordinates (left, top, right, bottom) placed half the new
                // size on each side of the new center.
                RectReal effectiveBounds = new RectReal(newCenter.X - cew / 2, newCenter.Y - ceh / 2, newCenter.X + cew / 2, newCenter.Y + ceh / 2);
                // zoom here
                Grapher.SetViewTo(effectiveBounds);
            }
            // When no step matched, as with an empty sequence, SetViewTo is not called and the
            // view is left unchanged.
            base.Update(ts, position, graphics);
        }
    }
}
