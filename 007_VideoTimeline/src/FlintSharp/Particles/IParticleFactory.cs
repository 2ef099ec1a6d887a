/*
 * Declares how Particle instances are created and how they are handed back for disposal.
 */
namespace VideoTimeline.FlintSharp.Particles
{
    public interface IParticleFactory
    {
        Particle CreateParticle();
        void DisposeParticle(Particle particle);
    }
}
