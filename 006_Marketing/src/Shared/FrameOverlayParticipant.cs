using System.Drawing;
using System.Windows.Forms;
using Splicer.Renderer;
using VideoTimeline;

namespace Shared
{
    /// <summary>
    /// Splicer calls UpdateImage once per rendered sample. It paints the timeline's frame onto the
    /// output and moves the on-screen play head.
    /// </summary>
    internal class FrameOverlayParticipant : AbstractWatermarkParticipant
    {
        private TracksSource tracksSource;

        private TrackControl trackControl;

        public FrameOverlayParticipant(short bitCount, int width, int height, bool flipImages, TracksSource tracksSource, TrackControl trackControl)
            : base(bitCount, width, height, flipImages)
        {
            this.tracksSource = tracksSource;
            this.trackControl = trackControl;
        }

        /// <summary>
        /// Draws the tracks' image for the sample time onto the
        /// frame and moves the play head of the track control.
        /// </summary>
        /// <param name="sampleTime">
        /// The time in seconds at which the picture
        /// was taken.
        /// </param>
        /// <param name="bitmap">
        /// The image to be updated.
        /// </param>

        public override void UpdateImage(double sampleTime, System.Drawing.Bitmap bitmap)
        {
            // sampleTime is in seconds; for example, 2.5 becomes 2500 ms.
            var time = System.TimeSpan.FromMilliseconds(sampleTime * 1000);

            // The frame is drawn unscaled at the top-left corner, so a frame larger than the
            // output bitmap is clipped.
            const int offsetX = 0;
            const int offsetY = 0;

            // Get the image for this frame
            using (var frame = (System.Drawing.Bitmap) tracksSource.GetImageAtSampleTime(time, false))
            {
                // Transcribe the image
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                    graphics.DrawImageUnscaled(frame, new System.Drawing.Point(offsetX, offsetY));
            }

            // Update the play head
            if (null != trackControl)
            {
                // Set on the rendering thread before the refresh is queued, so the repaint sees
                // the new position.
                trackControl.PlayingTimeline = time;

                System.Windows.Forms.MethodInvoker refresh = delegate { trackControl.Refresh(); };

                // Rendering may call in from a non-UI thread. BeginInvoke queues the repaint
                // without waiting, so rendering is not blocked by the UI.
                if (trackControl.InvokeRequired)
                {
                    var asyncResult = trackControl.BeginInvoke(refresh);
                }
                else
                {
                    // Already on the UI thread, so repaint directly.
                    refresh();
                }
            }
        }
    }
}
