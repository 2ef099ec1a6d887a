/*
 * Abstract event that adds a settable particle type to the base event, passing the layer and oid
 * unchanged to the base constructor.
 */
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public abstract class EventBaseParticles : EventBase
    {
        private ParticleType _ParticleType;
        public EventBaseParticles(Layer layer, int oid)
            : base(layer, oid)
        {
        }

        /// <summary>
        /// No validation on set; until assigned, it holds the default ParticleType value.
        /// </summary>
        public ParticleType ParticleType
        {
            get { return _ParticleType; }
            set { _ParticleType = value; }

        }
    }
}
