/*
 * Moves each particle in a straight line from where it is on its first update to a point taken
 * from a zone, with the particle's Energy as the progress value. The start offset and end point
 * are cached in the particle's Data, so the target is chosen only once per particle.
 */
using VideoTimeline.FlintSharp.Emitters;
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline.FlintSharp;
using System.Drawing;
namespace VideoTimeline.FlintSharp.Actions
{
	public class TweenToZoneData
	{
		/// <summary>
		/// The offset is stored as start minus end, so end plus offset times Energy gives the start
		/// when Energy is 1 and the end when Energy is 0.
		/// </summary>
		public double diffX;
		public double diffY;
		public double endX;
		public double endY;

		public TweenToZoneData( double startX, double startY, double endX, double endY )
		{
			diffX = startX - endX;
			diffY = startY - endY;

			this.endX = endX;
			this.endY = endY;
		}
	}
	public class TweenToZone : ParticleAction
	{
		private IZone m_zone;
		#region Zone
		public IZone Zone
		{
			get { return m_zone; }
			set { m_zone = value; }
		}
		#endregion

		public TweenToZone( IZone zone )
		{
			m_zone = zone;
		}

		public override void Update( Emitter emitter, Particle particle, float elapsedTime )
		{
			Particle o = particle;
			TweenToZoneData data;

			if( o.Data == null )
			{
				// The zone is sampled only when Data is null, which fixes the target on the
				// particle's first update.
				PointF p = m_zone.GetLocation();
				data = new TweenToZoneData( o.X, o.Y, p.X, p.Y );

				o.Data = data;
			}
			else
			{
				data = o.Data as TweenToZoneData;
			}

			// For example, going from X 10 to X 50 with Energy 0.25 gives 50 + (-40 * 0.25) = 40.
			o.X = (float)(data.endX + data.diffX * o.Energy);
			o.Y = (float)(data.endY + data.diffY * o.Energy);
		}
	}
}
