/*
 * Models a timeline clip as a rectangle. The X axis is time in milliseconds, and the Y axis runs
 * from minus the height up to zero. The first point holds the start and the top, and the second
 * point holds the end on the zero line. The time and size properties read and write those two
 * points directly, and subclasses supply the per-frame image blending.
 */
using System;
using Lorbefen.BrimeNia.Core;
using System.Drawing;
using VideoTimeline.TracksCore;
using System.Windows.Forms;
using VideoTimeline.Engine;

namespace VideoTimeline.TrackItems
{
  /// <summary>
  /// Base class of all track items in the video editor.
  /// </summary>
  public abstract class BaseTrackItem : RectangleTrackItem
  {
    public BaseTrackItem()
      : this(TimeSpan.FromMilliseconds(0),
      TimeSpan.FromMilliseconds(1000), 1.0)
    {
    }

    /// <summary>
    /// Example: start 2 s, end 5 s and height 1.5 pass the points (2000, -1.5) and (5000, 0) to the
    /// rectangle constructor.
    /// </summary>
    public BaseTrackItem(TimeSpan start, TimeSpan end,
      double height)
      : base(new PointReal(start.TotalMilliseconds, -height),
      new PointReal(end.TotalMilliseconds, 0))
    {
    }

    public double Height
    {
      get { return Math.Abs(this.Points[1].Y - this.Points[0].Y); }
      set
      {
        // The sign of the value is dropped so the height always extends below zero, and the second
        // point is pinned to zero.
        this.Points[0] = new PointReal(this.Points[0].X,
          -Math.Abs(value));

        this.Points[1] = new PointReal(this.Points[1].X, 0.0);
      }
    }

    public TimeSpan TrackStart
    {
      get { return TimeSpan.FromMilliseconds(this.Points[0].X); }
      set
      {
        this.Points[0] = new PointReal(value.TotalMilliseconds,
          this.Points[0].Y);
      }
    }

    public TimeSpan TrackEnd
    {
      get { return TimeSpan.FromMilliseconds(this.Points[1].X); }
      set
      {
        this.Points[1] = new PointReal(value.TotalMilliseconds,
          this.Points[1].Y);
      }
    }

    public TimeSpan Duration
    {
      get { return this.TrackEnd - this.TrackStart; }
      set
      {
        // Only the end moves; with a start of 500 ms, a duration of 2 s puts the end at 2500 ms.
        this.Points[1] = new PointReal(
          this.Points[0].X + (value.TotalMilliseconds),
          this.Points[1].Y);
      }
    }

    public abstract void BlendImageAtSampleTime(
      TracksSource source,
      Track track, int trackno,
      Grapher grapher, Graphics graphics,
      TimeSpan tsabs, BaseTrackItem overlap,
      bool forceFull, ref Bitmap bitmap);

    public virtual Image GetImageAtSampleTime(TimeSpan tsrel, out bool dispose)
    {
      dispose = false;
      return null;
    }
  }
}
