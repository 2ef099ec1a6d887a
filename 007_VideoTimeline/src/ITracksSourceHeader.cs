/*
 * Declares the header of a tracks source. It holds a version, a double-valued extent from Xmin and
 * Ymin to Xmax and Ymax, and an integer width and height. It also holds the default track count,
 * the aspect ratio as text, frame rate, video pixel format, smoothing mode, audio sample rate,
 * description, background colour, poster frame and image, and two composite operations stored as
 * strings.
 */
using System;
using System.Drawing;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.TracksCore;
using VideoTimeline.TrackItems;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace VideoTimeline
{
    public interface ITracksSourceHeader
    {
        Int16 Version { get; set; }
        Double Xmin { get; set; }
        Double Ymin { get; set; }
        Double Xmax { get; set; }
        Double Ymax { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int DefaultTrackCount { get; set; }
        string AspectRatio { get; set; }
        double FrameRate { get; set; }
        PixelFormat VideoPixelFormat { get; set; }
        SmoothingMode SmoothingMode { get; set; }
        int SampleRateAudio { get; set; }
        string Description { get; set; }
        Color BackColor { get; set; }
        int PosterFrame { get; set; }
        string PosterImage { get; set; }
        string PosterImageUrl { get; set; }
        string BackgroundCompositeOperation { get; set; }
        string ShapesCompositeOperation { get; set; }
    }
}
