using System.Drawing;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.FlintSharp.Emitters;

namespace VideoTimeline.FlintSharp.Particles
{
    /// <summary>
    /// One particle: position and velocity in screen pixels, rotation in radians, ARGB colour,
    /// energy from 1 (born) to 0, and optional links to an image or to the shape (Layer, Oid) it moves.
    /// </summary>
    public class Particle
    {
        public float X, Y, VelocityX, VelocityY;
        public float Rotation, AngVelocity;
        public float Scale = 1, Mass = 1;
        public uint Color = 0xFFFFFFFF;
        public float Energy = 1, Age, Lifetime;
        public bool IsDead;
        public object Data;
        public Image Image;
        public Layer Layer;
        public int Oid;

        public Particle Clone()
        {
            Particle p = (Particle)MemberwiseClone();
            p.Data = null;
            return p;
        }
    }

    public static class ParticleUtils
    {
        /// <summary>
        /// Cuts the bitmap into size x size pieces and adds one still particle per piece, placed at
        /// the piece's offset from (offsetX, offsetY) and carrying the piece as its image.
        /// </summary>
        public static void CreateRectangleParticlesFromBitmapData(Emitter emitter, Bitmap bitmap, int size, int offsetX, int offsetY)
        {
            if (size < 1) size = 1;
            for (int y = 0; y < bitmap.Height; y += size)
                for (int x = 0; x < bitmap.Width; x += size)
                {
                    Particle p = emitter.ParticleFactory != null ? emitter.ParticleFactory.CreateParticle() : new Particle();
                    Bitmap piece = new Bitmap(size, size);
                    using (Graphics g = Graphics.FromImage(piece))
                        g.DrawImage(bitmap, new Rectangle(0, 0, size, size), new Rectangle(x, y, size, size), GraphicsUnit.Pixel);
                    p.Image = piece;
                    p.X = offsetX + x;
                    p.Y = offsetY + y;
                    emitter.Particles.Add(p);
                }
        }
    }
}
