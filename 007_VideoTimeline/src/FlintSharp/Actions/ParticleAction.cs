/*
 * Three particle actions, each run once per update for a particle, each changing one property of
 * it. TurnTowardsMouse rotates the velocity toward the mouse position at a fixed angular rate and
 * keeps the speed. Scale and ChangeMass interpolate linearly on the particle's Energy: at Energy 1
 * the particle gets the start value, and at 0 it gets the end value.
 */
using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Emitters;

namespace VideoTimeline.FlintSharp.Actions
{
    public class TurnTowardsMouse : ParticleAction
    {
        public TurnTowardsMouse(float power)
        {
            m_power = power;
        }
        /// <summary>
        /// Angular rate in radians per unit of elapsedTime. Each update turns the velocity by
        /// m_power * elapsedTime.
        /// </summary>
        private float m_power;
        public float Power
        {
            get { return m_power; }
            set { m_power = value; }
        }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            // Sign of a cross product between the velocity and the particle-to-mouse vector,
            // showing which side of the motion line the mouse is on. Example: particle at (0,0),
            // velocity (1,0), mouse at (0,1) gives (0-1)*1 + 0*0 = -1, so inside is false, the
            // angle grows, and the particle turns toward +Y.
            bool inside = ((particle.Y - Utils.MousePos.Y) * particle.VelocityX + (Utils.MousePos.X - particle.X) * particle.VelocityY > 0);
            float a;
            if (inside)
                a = (float)(System.Math.Atan2(particle.VelocityY, particle.VelocityX) - m_power * elapsedTime);
            else
                a = (float)(System.Math.Atan2(particle.VelocityY, particle.VelocityX) + m_power * elapsedTime);
            // The speed is measured before the rotation and applied again after it, so only the
            // direction changes. A zero velocity stays zero.
            float v = (float)System.Math.Sqrt(particle.VelocityX * particle.VelocityX + particle.VelocityY * particle.VelocityY);
            particle.VelocityX = (float)(v * System.Math.Cos(a));
            particle.VelocityY = (float)(v * System.Math.Sin(a));
        }

    }

    public class Scale : ParticleAction
    {
        public Scale()
        {
            // The default gives a constant scale of 1 whatever the energy.
            m_diffScale = 0;
            m_endScale = 1;
        }

        public Scale(float startScale, float endScale)
        {
            // The start is stored as an offset from the end, so Update needs only one
            // multiply-add. Example: start 2 and end 0.5 give diff 1.5, and Energy 0.5 then yields
            // 1.25.
            m_diffScale = startScale - endScale;
            m_endScale = endScale;
        }

        private float m_diffScale;
        private float m_endScale;

        public float StartScale
        {
            get { return m_endScale + m_diffScale; }
            set { m_diffScale = value - m_endScale; }
        }

        public float EndScale
        {
            get { return m_endScale; }
            // The diff is recomputed from the old start so that changing the end keeps the current
            // StartScale.
            set { m_diffScale = m_endScale + m_diffScale - value; m_endScale = value; }
        }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            particle.Scale = m_endScale + m_diffScale * particle.Energy;
        }
    }
    public class ChangeMass : ParticleAction
    {
        private float m_diffMass;
        private float m_endMass;
        /// <summary>
        /// Unlike Scale, the difference is exposed directly, so setting EndMass alone shifts the
        /// start mass with it.
        /// </summary>
        public float DiffMass
        {
            get => m_diffMass;
            set => m_diffMass = value;
        }
        public float EndMass
        {
            get => m_endMass;
            set => m_endMass = value;
        }

        public ChangeMass(float startMass, float endMass)
        {
            DiffMass = startMass - endMass;
            EndMass = endMass;
        }

        public override void Update(Emitter emitter, Particle particle, float elapsedTime)
        {
            particle.Mass = EndMass + DiffMass * particle.Energy;
        }
    }
}
