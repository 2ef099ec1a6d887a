using System;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TrackItems;
using System.Drawing;
using System.IO;

namespace VideoTimeline.MediaDraw.EventsDef
{
    /// <summary>
    /// Base class for shape events. <see cref="EventBase"/> 
    /// </summary>
    /// <remarks>
    /// <para>Inherit from this class to create a new event on video timeline for 
    /// shapes.</para> 
    /// </remarks>
    public abstract class EventBase : ICloneable
    {
        private bool _Enabled = true;
        private Grapher _Grapher;

        private Image _Image;
        private AnimatorTrackItem _AnimatorTrackItem;
        private TracksSource _TracksSource;

        private Layer _Layer;
        private int _Oid = 0;

        // parametros

        /// <summary>
        /// Defines the delay, in milliseconds, for the event. That is,
        /// the wait time for when the event starts.
        /// </summary>
        private double _Delay = 0;

        /// <summary>
        /// Defines the duration of the event, that is, the time when the
        /// events are active.
        /// </summary>
        private double _Duration = 1000;

        /// <summary>
        /// Defines type of easing function to use for the animation.
        /// </summary>
        private EasingFunction _EasingFunction = EasingFunction.EaseInOutSine;

        // variaveis internas

        private EffectState _State;

        /// <summary>
        /// Defines the start time for the animation.
        /// </summary>
        private TimeSpan _StartOn;

        /// <summary>
        /// Defines the finish time for the animation.
        /// </summary>
        private TimeSpan _FinishOn;

        /// <summary>
        /// The delta of the variation, in animations that have 
        /// from and to values.
        /// </summary>
        private double _From = 0;
        private double _To = 1;

        private double _FromToDelta;

        private TimeSpan _TotalTime;
        private double _Position;

        private bool _IsBeforeStart;

        /// <summary>
        /// Define the Constructor method to use internally.
        /// </summary>
        /// <remarks>Shape events are created by <see cref="MediaGlobals"/>
        ///  using this constructor.</remarks>
        /// <param name="layer">Layer to which the shape linked to the event belongs.</param>
        /// <param name="oid">Unique id</param>
        public EventBase(Layer layer, int oid)
        {
            _Layer = layer;
            _Oid = oid;
        }

        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// Used internally to start the animation.
        /// </summary>
        public Grapher Grapher
        {
            get { return _Grapher; }
        }

        /// <summary>
        /// Used internally to start the animation.
        /// </summary>
        public Image Image
        {
            get { return _Image; }
        }

        /// <summary>
        /// Used internally to start the animation.
        /// </summary>
        public AnimatorTrackItem AnimatorTrackItem
        {
            get { return _AnimatorTrackItem; }
        }

        /// <summary>
        /// The source of tracks (<see cref="VideoTimeline.TracksSource"/>).
        /// </summary>
        public TracksSource TracksSource
        {
            get { return _TracksSource; }
        }

        /// <summary>
        /// Layer that owns the shape linked to event.
        /// </summary>
        public Layer Layer
        {
            get { return _Layer; }
            set { _Layer = value; }
        }

        /// <summary>
        /// Unique id of the shape linked to the event.
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
            set { _Oid = value; }
        }

        /// <summary>
        /// Gets the index, used internally to identify the event type to create.
        /// </summary>
        /// <remarks>
        /// <para>Each class that derives from this class has its index value,
        /// used for serialization and creation via reflection. Each new implementation
        /// requires a new index.</para>
        /// </remarks>
        public int EventIndex
        {
            get { return MediaGlobals.GetShapeEventIndex(GetType()); }
        }

        /// <summary>
        /// Gets the name (caption) of the event, used for identification, for example
        /// on timeline events list.
        /// </summary>
        public string Caption
        {
            get { return MediaGlobals.GetShapeEventCaption(GetType()); }
        }

        /// <summary>
        /// Gets a description of the resulting animation.
        /// </summary>
        public string Description
        {
            get { return GetDescription(); }
        }

        protected abstract string GetDescription();

        public virtual bool HasReference(string reference)
        {
            return false;
        }

        public double Delay
        {
            get { return _Delay; }
            set { _Delay = value; }
        }

        public double Duration
        {
            get { return _Duration; }
            set { _Duration = value; }
        }

        public EasingFunction EasingFunction
        {
            get { return _EasingFunction; }
            set { _EasingFunction = value; }
        }

        public virtual void LoadFromStream(BinaryReader reader)
        {
            // The base fields are read first, in the exact order SaveToStream writes them, so
            // derived classes can read their own block right after this call.
            var version = reader.ReadInt16();
            _Delay = reader.ReadDouble();
            _Duration = reader.ReadDouble();
            _EasingFunction = (EasingFunction)reader.ReadByte();

            if (version > 100)
            {
                _Enabled = (reader.ReadByte() == 0) ? false : true;
            }
        }

        /// <summary>
        /// Format version 101 appends the Enabled byte after the easing byte; LoadFromStream reads
        /// that byte only when version &gt; 100, so older version-100 data keeps Enabled at its
        /// default of true.
        /// </summary>
        public virtual void SaveToStream(BinaryWriter writer)
        {
            var version = (short) 101;
            writer.Write(version);
            writer.Write(_Delay);
            writer.Write(_Duration);
            var b = (byte)_EasingFunction;
            writer.Write(b);

            b = _Enabled ? (byte)1 : (byte)0;
            writer.Write(b);
        }

        /// <summary>
        /// Copies by round-tripping through SaveToStream/LoadFromStream, so only persisted fields
        /// transfer; runtime state such as State, StartOn or Grapher is not copied. A source of a
        /// different concrete type is ignored.
        /// </summary>
        public void CopyFrom(EventBase source)
        {
            if (!source.GetType().Equals(GetType())) return;

            using (var m = new MemoryStream())
            using (var w = new BinaryWriter(m))
            using (var reader = new BinaryReader(m))
            {
                source.SaveToStream(w);
                // The writer and reader share one stream, so it must be rewound to the start
                // before reading, or LoadFromStream would read past the end.
                w.BaseStream.Seek(0, SeekOrigin.Begin);
                LoadFromStream(reader);
            }
        }

        /// <summary>
        /// Creates a fresh instance of the same concrete type through its EventIndex, linked to the
        /// same layer and shape id, and then copies the saved parameters into it.
        /// </summary>
        public object Clone()
        {
            var eventIndex = this.EventIndex;
            var r = MediaGlobals.CreateShapeEventInstance(eventIndex, this.Layer, this.Oid);
            r.CopyFrom(this);
            return r;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public double From
        {
            get { return _From; }
            set { _From = value; }
        }

        public double To
        {
            get { return _To; }
            set { _To = value; }
        }

        public EffectState State
        {
            get { return _State; }
            set { _State = value; }
        }

        public TimeSpan StartOn
        {
            get { return _StartOn; }
            set { _StartOn = value; }
        }

        public TimeSpan FinishOn
        {
            get { return _FinishOn; }
            set { _FinishOn = value; }
        }

        public double FromToDelta
        {
            get { return _FromToDelta; }
            set { _FromToDelta = value; }
        }

        /// <summary>
        /// Gets the total time of the lasting animation effect (from <see cref="StartOn"/> to 
        /// <see cref="FinishOn"/>).
        /// </summary>
        public TimeSpan TotalTime
        {
            get { return _TotalTime; }
            set { _TotalTime = value; }
        }

        /// <summary>
        /// Gets the actual position of the animation (value between
        /// <see cref="From"/> and <see cref="To"/>).
        /// </summary>
        public double Position
        {
            get { return _Position; }
                set { _Position = value; }
        }

        /// <summary>
        /// Determine if BeforeStart was executed.
        /// </summary>
        public bool IsBeforeStart
        {
            get { return _IsBeforeStart; }
            set { _IsBeforeStart = value; }
        }

        /// <summary>
        /// Start the animation.
        /// </summary>
        /// <param name="source">The source of tracks.</param>
        /// <param name="trackItem">The animator track item that owns the event.</param>
        /// <param name="grapher">The <see cref="Grapher"/> instance used to draw the
        /// animation.</param>
        /// <param name="image">The image the animation is drawn on.</param>
        public void Start(TracksSource source, AnimatorTrackItem trackItem, Grapher grapher, Image image)
        {
            _TracksSource = source;
            _AnimatorTrackItem = trackItem;
            _Grapher = grapher;
            _Image = image;
            _State = EffectState.Idle;
            // Example: with Delay 500 and Duration 1000, StartOn is 0.5 s, FinishOn is 1.5 s and
            // TotalTime is 1 s. Times are relative to the track item's start.
            _StartOn = TimeSpan.FromMilliseconds(_Delay);
            _FinishOn = _StartOn.Add(TimeSpan.FromMilliseconds(_Duration));
            // With the defaults From 0 and To 1, the delta is 1, so the eased position runs from 0
            // to 1 over TotalTime.
            _FromToDelta = _To - _From;
            _TotalTime = _FinishOn.Subtract(_StartOn);
            _IsBeforeStart = false;
        }

        /// <summary>
        /// Renders the animation on the Image.
        /// </summary>
        /// <param name="t">An instance of <see cref="TimeSpan"/> indicating the time
        /// position to use for the animation.</param>
        /// <param name="graphics">The current <see cref="System.Drawing.Graphics"/> instance.</param>
        public void Render(TimeSpan t, Graphics graphics)
        {
            // An Idle event switches to Running on its first render, so each Render call while not
            // Finished computes a position and calls Update.
            if (_State == EffectState.Idle)
            {
                _State = EffectState.Running;
            }

            if (_State == EffectState.Running)
            {
                // t is the time elapsed since StartOn, not an absolute time, so position is From
                // at t=0 and From+FromToDelta at t=TotalTime.
                var position = MediaGlobals.GetPositionFromTransition(_EasingFunction, t.TotalMilliseconds,
                                              _From, _FromToDelta, _TotalTime.TotalMilliseconds);

                Update(t, position, graphics);
            }
        }

        public virtual void BeforeStart()
        {
        }

        /// <summary>
        /// Executes the animation process. The animate structure changes
        /// each step of the animation, that is, while the animation is running.
        /// </summary>
        /// <param name="t">The instance of <see cref="TimeSpan"/> indicating the
        /// time position to use for the animation.</param>
        /// <param name="position">The actual position of the animation</param>
        /// <param name="graphics">The current <see cref="System.Drawing.Graphics"/> instance.</param>
        public virtual void Update(TimeSpan t, double position, Graphics graphics)
        {
        }

        /// <summary>
        /// Executes when animation is finished.
        /// </summary>
        public virtual void AfterFinish()
        {
        }

        public void AnimateAt(TimeSpan timePos, Graphics graphics)
        {
            // Before StartOn nothing runs, not even BeforeStart.
            if (timePos < _StartOn) return;

            // BeforeStart runs once per Start, because Start resets this flag.
            if (!_IsBeforeStart)
            {
                BeforeStart();
                _IsBeforeStart = true;
            }

            // Once finished, AfterFinish is called again on every later call; overrides must
            // tolerate being called repeatedly.
            if (_State == EffectState.Finished)
            {
                AfterFinish();
            }
            else if (timePos > _FinishOn)
            {
                // The first time past FinishOn, the final frame is rendered at full TotalTime so
                // the end value is always applied, even if the frame times skipped over it.
                Render(_TotalTime, graphics); 
                AfterFinish();
                _State = EffectState.Finished;
            }
            else
            {
                var t = timePos.Subtract(_StartOn);
                Render(t, graphics);
            }
        }

        public void Stop()
        {
            _State = EffectState.Finished;
        }
    }
}
