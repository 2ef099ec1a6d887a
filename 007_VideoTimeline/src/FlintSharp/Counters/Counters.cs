using System;
using VideoTimeline.FlintSharp.Emitters;

namespace VideoTimeline.FlintSharp.Counters
{
    /// <summary>Emits a steady stream: a rate between min and max particles per second, picked at each emission.</summary>
    public class Steady : ICounter
    {
        private float _RateMin, _RateMax, _TimeToNext;

        public Steady(float rate) : this(rate, rate) { }

        public Steady(float rateMin, float rateMax)
        {
            _RateMin = rateMin;
            _RateMax = rateMax;
        }

        private float NewTimeToNext()
        {
            float rate = Utils.Between(_RateMin, _RateMax);
            return rate > 0 ? 1f / rate : float.MaxValue;
        }

        public uint StartEmitter(Emitter emitter)
        {
            _TimeToNext = NewTimeToNext();
            return 0;
        }

        public uint UpdateEmitter(Emitter emitter, float elapsedTime)
        {
            uint count = 0;
            _TimeToNext -= elapsedTime;
            while (_TimeToNext <= 0)
            {
                count++;
                _TimeToNext += NewTimeToNext();
            }
            return count;
        }
    }

    /// <summary>Emits all its particles (a count between min and max) when the emitter starts, then none.</summary>
    public class Blast : ICounter
    {
        private float _StartMin, _StartMax;

        public Blast(float count) : this(count, count) { }

        public Blast(float startMin, float startMax)
        {
            _StartMin = startMin;
            _StartMax = startMax;
        }

        public uint StartEmitter(Emitter emitter)
        {
            return (uint)Math.Round(Utils.Between(_StartMin, _StartMax));
        }

        public uint UpdateEmitter(Emitter emitter, float elapsedTime)
        {
            return 0;
        }
    }
}
