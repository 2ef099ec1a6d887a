/*
 * Recolors each particle on every update by blending two packed uint colors, using the particle's
 * Energy as the blend weight.
 */
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp;
namespace VideoTimeline.FlintSharp.Actions
{
	public class ColorChange:ParticleAction
	{
		private uint m_startColor;
		private uint m_endColor;

		public ColorChange( uint startColor, uint endColor )
		{
			m_startColor = startColor;
			m_endColor = endColor;
		}
		public uint StartColor
		{
			get { return m_startColor; }
			set { m_startColor = value; }
		}
		public uint EndColor
		{
			get { return m_endColor; }
			set { m_endColor = value; }
		}

		public override void Update( Emitter emitter, Particle particle, float elapsedTime )
		{
			// This runs on each update, so any color set elsewhere is overwritten with the blended
			// value.
			particle.Color = Utils.InterpolateColors( m_startColor, m_endColor, particle.Energy );
		}
	}
}
