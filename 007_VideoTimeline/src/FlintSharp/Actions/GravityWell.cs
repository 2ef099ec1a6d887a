using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;


namespace VideoTimeline.FlintSharp.Actions
{
	/// <summary>
	/// Summary description for GravityWell.
	/// </summary>
	public class GravityWell : ParticleAction
	{
		/// <summary>
		/// Pulls particles toward (m_x, m_y). m_power is stored already multiplied by
		/// m_gravityConst, and Power divides it back out.
		/// </summary>
		private float			m_x;
		private float			m_y;
		private float			m_power;
		private float			m_epsilonSq; // squared distances below this are raised to it

		private float			m_gravityConst = 10000.0f; // fudge factor

		public GravityWell(float power, float x, float y)
		{
			m_power = power * m_gravityConst;
			m_x = x;
			m_y = y;
			// Without an explicit epsilon, the squared limit is 10000, which means a radius of
			// 100.
			m_epsilonSq = m_gravityConst;
		}

		public GravityWell(float power, float x, float y, float epsilon)
		{
			m_power = power * m_gravityConst;
			m_x = x;
			m_y = y;
			m_epsilonSq = epsilon * epsilon;
		}

		public float Power
		{
			get { return m_power / m_gravityConst; }
			set { m_power = value * m_gravityConst; }
		}

		public float X
		{
			get { return m_x; }
			set { m_x = value; }
		}

		public float Y
		{
			get { return m_y; }
			set { m_y = value; }
		}

		public float Epsilon
		{
			get { return (float)System.Math.Sqrt((double)m_epsilonSq); }
			set { m_epsilonSq = value * value; }
		}

		public override void Update(Emitter emitter, Particle particle, float elapsedTime)
		{
			float dx = m_x - particle.X;
			float dy = m_y - particle.Y;
			
			float rSq = dx * dx + dy * dy;
			
			// A particle exactly at the centre is skipped, because its direction is undefined.
			if(rSq == 0) return;  // if r2 = 0, then we're right on top of it --> divide by 0 error, so return;
			
			float r = (float)System.Math.Sqrt(rSq);

			// obey epsilon limit
			if(rSq < m_epsilonSq) rSq = m_epsilonSq;

			// dx * k has magnitude power * elapsedTime / rSq. That is inverse-square, pointing
			// toward the well.
			float k = m_power * elapsedTime / (rSq * r);

			particle.VelocityX += dx * k;
			particle.VelocityY += dy * k;			
		}


	}
}
