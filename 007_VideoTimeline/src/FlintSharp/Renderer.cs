using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.FlintSharp.Particles;

namespace VideoTimeline.FlintSharp
{
    /// <summary>
    /// Draws particles onto a frame. Without a ParticleShape each particle is a dot of its colour,
    /// Scale pixels across; with one, the shape is drawn at the particle, turned by its rotation and
    /// sized so its larger side spans Scale pixels. A particle with an image draws the image instead.
    /// </summary>
    public class Renderer
    {
        public BaseShape ParticleShape;

        public void OnRenderFrame(Grapher grapher, Graphics graphics, RectReal visualWindow, List<Particle> particles)
        {
            foreach (Particle p in particles)
            {
                if (p.IsDead)
                    continue;
                float size = Math.Max(p.Scale, 0.5f);
                if (p.Image != null)
                {
                    graphics.DrawImage(p.Image, p.X, p.Y, p.Image.Width * p.Scale, p.Image.Height * p.Scale);
                }
                else if (ParticleShape == null)
                {
                    using (SolidBrush brush = new SolidBrush(Color.FromArgb((int)p.Color)))
                        graphics.FillEllipse(brush, p.X - size / 2, p.Y - size / 2, size, size);
                }
                else
                {
                    Rectangle r = grapher.RealToRect(ParticleShape.Bounds);
                    float extent = Math.Max(Math.Abs(r.Width), Math.Abs(r.Height));
                    if (extent <= 0)
                        continue;
                    GraphicsState state = graphics.Save();
                    graphics.TranslateTransform(p.X, p.Y);
                    graphics.RotateTransform((float)(p.Rotation * 180 / Math.PI));
                    graphics.ScaleTransform(size / extent, size / extent);
                    graphics.TranslateTransform(-(r.Left + r.Width / 2f), -(r.Top + r.Height / 2f));
                    Bitmap bitmap = null;
                    ParticleShape.Draw(grapher, ref bitmap, graphics, visualWindow, null, ShapeDrawMode.DrawFull);
                    graphics.Restore(state);
                }
            }
        }
    }
}
