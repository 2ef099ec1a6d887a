using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;


namespace VideoTimeline.FlintSharp.Actions
{
	/// <summary>
	/// LinearDrag acts as a simple force applied to a particle (or all the particles in an emitter
	/// to make it gradually slow to a stop.
	/// </summary>
	public class LinearDrag : ParticleAction
	{
		private float m_drag; // amount of drag - higher values slow the particles faster, 0 = constant velocity

		/// <summary>
		/// Creates a new LinearDrag
		/// </summary>
		public LinearDrag(float drag)
		{
			m_drag = drag;
		}

		public float Drag
		{
			get { return m_drag; }
			set { m_drag = value; }
		}

		/// <summary>
		/// Scales velocity by 1 - drag * elapsedTime. For example, drag 2 with 0.1 s gives 0.8. A
		/// negative factor stops the particle instead of reversing it.
		/// </summary>
		public override void Update(Emitter emitter, Particle particle, float elapsedTime)
		{
			float drag = 1.0f - m_drag * elapsedTime;

			if(drag < 0)
			{
				particle.VelocityX = 0;
				particle.VelocityY = 0;
			}
			else
			{
				particle.VelocityX *= drag;
				particle.VelocityY *= drag;
			}
		}

	}
}
