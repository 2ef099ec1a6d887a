/*
 * Keeps particles inside an axis-aligned rectangle by bouncing them off its edges. The rectangle
 * can be set as four floats or as a RectangleF through Box, whose width and height are right minus
 * left and bottom minus top. On each update, only the edge a particle is moving toward is tested
 * on each axis, using half of its Scale as its radius. When the particle touches that edge, its
 * velocity on that axis is reversed and its position is mirrored back inside.
 */
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp;
using System.Drawing;
namespace VideoTimeline.FlintSharp.Actions
{
	public class BoundingBox : ParticleAction
	{
		private float m_left;
		private float m_top;
		private float m_right;
		private float m_bottom;

		public BoundingBox( float left, float top, float right, float bottom )
		{
			m_left = left;
			m_top = top;
			m_right = right;
			m_bottom = bottom;
			Priority = -20;
		}

		#region Box
		public System.Drawing.RectangleF Box
		{
			get { return new System.Drawing.RectangleF( m_left, m_top, m_right - m_left, m_bottom - m_top ); }
			set
			{
				m_left = value.Left;
				m_right = value.Right;
				m_top = value.Top;
				m_bottom = value.Bottom;
			}

		}
		#endregion
		#region Left
		public float Left
		{
			get { return m_left; }
			set { m_left = value; }
		}
		#endregion

		#region Top
		public float Top
		{
			get { return m_top; }
			set { m_top = value; }
		}
		#endregion

		#region Right
		public float Right
		{
			get { return m_right; }
			set { m_right = value; }
		}
		#endregion

		#region Bottom
		public float Bottom
		{
			get { return m_bottom; }
			set { m_bottom = value; }
		}
		#endregion

		public override void Update( Emitter emitter, Particle particle, float elapsedTime )
		{
			float radius = (float)(particle.Scale * 0.5);
			float radius2 = (float)(particle.Scale * 0.5);
			float overlap;
			if( particle.VelocityX > 0 )
			{
				// Overlap is the particle's leading edge. For example, with m_right 100, X 98 and
				// radius 5, overlap is 103, so X moves by 2 * (100 - 103) = -6 to 92.
				if( ( overlap = particle.X + radius ) >= m_right )
				{
					particle.VelocityX = -particle.VelocityX;
					particle.X += 2 * ( m_right - overlap );
				}
			}
			else if( particle.VelocityX < 0 )
			{
				if( ( overlap = particle.X - radius ) <= m_left )
				{
					particle.VelocityX = -particle.VelocityX;
					particle.X += 2 * ( m_left - overlap );
				}
			}

			if( particle.VelocityY > 0 )
			{
				if( ( overlap = particle.Y + radius2 ) >= m_bottom )
				{
					particle.VelocityY = -particle.VelocityY;
					particle.Y += 2 * ( m_bottom - overlap );
				}
			}
			else if( particle.VelocityY < 0 )
			{
				if( ( overlap = particle.Y - radius2 ) <= m_top )
				{
					particle.VelocityY = -particle.VelocityY;
					particle.Y += 2 * ( m_top - overlap );
				}
			}
		}
	}
}
