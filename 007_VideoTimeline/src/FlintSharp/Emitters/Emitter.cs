using System;
using System.Collections.Generic;
using VideoTimeline.FlintSharp.Actions;
using VideoTimeline.FlintSharp.Activities;
using VideoTimeline.FlintSharp.Counters;
using VideoTimeline.FlintSharp.Initializers;
using VideoTimeline.FlintSharp.Particles;

namespace VideoTimeline.FlintSharp.Emitters
{
    /// <summary>
    /// Creates particles through its counter and initializers and moves them through its actions,
    /// one frame at a time. Start and RunAhead draw from one fixed seed, so the result depends only
    /// on the time asked for, in this emitter or in one set up the same way.
    /// </summary>
    public class Emitter
    {
        private List<Particle> _Particles = new List<Particle>();
        private List<Particle> _StartParticles;
        private List<Initializer> _Initializers = new List<Initializer>();
        private List<ParticleAction> _Actions = new List<ParticleAction>();
        private List<IFrameUpdateable> _Activities = new List<IFrameUpdateable>();
        private float _StartX, _StartY, _StartRotation;
        private const int _Seed = 0;

        public ICounter Counter;
        public IParticleFactory ParticleFactory;
        public float X, Y, Rotation;

        /// <summary>Seconds since Start.</summary>
        public float Time { get; private set; }

        public bool Running { get; private set; }

        /// <summary>Not started, or started and every particle has died.</summary>
        public bool Finished { get { return !Running || _Particles.Count == 0; } }

        public List<Particle> Particles { get { return _Particles; } }

        public void AddInitializer(Initializer initializer)
        {
            _Initializers.Add(initializer);
            _Initializers.Sort((a, b) => b.Priority.CompareTo(a.Priority));
        }

        public void AddAction(ParticleAction action)
        {
            _Actions.Add(action);
            // Higher priority runs first; equal priorities keep the order they were added in.
            List<ParticleAction> sorted = new List<ParticleAction>(_Actions);
            _Actions.Clear();
            foreach (var group in System.Linq.Enumerable.OrderByDescending(sorted, a => a.Priority))
                _Actions.Add(group);
        }

        public void AddActivity(IFrameUpdateable activity)
        {
            _Activities.Add(activity);
        }

        /// <summary>Removes particles, initializers, actions, activities and the counter; the emitter stops.</summary>
        public void ClearAll()
        {
            _Particles.Clear();
            _Initializers.Clear();
            _Actions.Clear();
            _Activities.Clear();
            Counter = null;
            _StartParticles = null;
            Running = false;
            Time = 0;
        }

        /// <summary>
        /// Starts the emitter: emits the counter's start particles and keeps this state for RunAhead.
        /// A second call while running does nothing.
        /// </summary>
        public void Start()
        {
            if (Running)
                return;
            Running = true;
            Time = 0;
            Utils.Random = new Random(_Seed);
            _StartX = X; _StartY = Y; _StartRotation = Rotation;
            uint n = Counter != null ? Counter.StartEmitter(this) : 0;
            for (uint i = 0; i < n; i++)
                CreateParticle();
            _StartParticles = _Particles.ConvertAll(p => p.Clone());
        }

        /// <summary>
        /// Runs from the started state to the given time in steps of 1/frameRate seconds.
        /// </summary>
        public void RunAhead(float time, float frameRate)
        {
            if (!Running)
                Start();
            _Particles.Clear();
            _Particles.AddRange(_StartParticles.ConvertAll(p => p.Clone()));
            X = _StartX; Y = _StartY; Rotation = _StartRotation;
            Time = 0;
            Utils.Random = new Random(_Seed);
            if (Counter != null)
                Counter.StartEmitter(this); // resets the counter; the start particles are already here
            if (frameRate <= 0)
                frameRate = 25;
            float step = 1f / frameRate;
            int steps = (int)Math.Floor(time * frameRate + 0.0001);
            for (int i = 0; i < steps; i++)
                OnUpdateFrame(step);
        }

        /// <summary>Advances every particle by elapsedTime seconds and drops the dead ones.</summary>
        public void OnUpdateFrame(float elapsedTime)
        {
            if (elapsedTime <= 0)
                return;
            Time += elapsedTime;
            foreach (IFrameUpdateable activity in _Activities)
                activity.FrameUpdate(this, elapsedTime);
            uint n = Counter != null ? Counter.UpdateEmitter(this, elapsedTime) : 0;
            for (uint i = 0; i < n; i++)
                CreateParticle();
            foreach (ParticleAction action in _Actions)
                action.FrameUpdate(this, elapsedTime);
            foreach (Particle p in _Particles)
                foreach (ParticleAction action in _Actions)
                {
                    if (p.IsDead) break;
                    action.Update(this, p, elapsedTime);
                }
            _Particles.RemoveAll(p => p.IsDead);
        }

        private void CreateParticle()
        {
            Particle p = ParticleFactory != null ? ParticleFactory.CreateParticle() : new Particle();
            p.X = X;
            p.Y = Y;
            p.Rotation = Rotation;
            foreach (Initializer init in _Initializers)
                init.Initialize(this, p);
            _Particles.Add(p);
        }
    }
}
