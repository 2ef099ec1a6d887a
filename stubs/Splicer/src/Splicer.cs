// Stand-in for Splicer: the renderer types the callers name (a renderer: plain stand-in).
using System;
using System.Drawing;

namespace Splicer.Renderer
{
    public enum RendererState { Initializing, Initialized, GraphStarted, GraphCompleted, Canceled }

    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(double progress) { Progress = progress; }
        public double Progress { get; }
    }

    public abstract class AbstractRenderer : IDisposable
    {
        public RendererState State { get; protected set; } = RendererState.Initialized;

        public virtual void Cancel()
        {
            if (State != RendererState.GraphCompleted) State = RendererState.Canceled;
        }

        public virtual void Dispose() { }
    }

    /// <summary>
    /// This stub renders nothing, whereas Splicer's AviFileRenderer writes the timeline out to an
    /// AVI file.
    /// </summary>
    public class AviFileRenderer : AbstractRenderer { }

    /// <summary>Called once per rendered frame to draw onto it.</summary>
    public abstract class AbstractWatermarkParticipant
    {
        protected AbstractWatermarkParticipant(short bitCount, int width, int height, bool flipImages)
        {
        }

        public abstract void UpdateImage(double sampleTime, Bitmap bitmap);
    }
}

namespace Splicer.WindowsMedia
{
    public class WindowsMediaRenderer : Splicer.Renderer.AbstractRenderer { }
}
