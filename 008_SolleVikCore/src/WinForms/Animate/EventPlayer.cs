using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SolleVik.Core;
using SolleVik.Core.GMap;

namespace SolleVik.WinForms.Animate
{
    /// <summary>
    /// One step of an animation of a map view, played over Duration milliseconds.
    /// </summary>
    public abstract class EventAnimate
    {
        protected EventAnimate(EventPlayer player)
        {
            Player = player;
            Duration = 500;
        }

        public EventPlayer Player { get; private set; }

        /// <summary>Length in milliseconds.</summary>
        public int Duration { get; set; }

        /// <summary>Called once before the first frame.</summary>
        public virtual void Begin() { }

        /// <summary>Moves the view to the given fraction (0..1) of the animation.</summary>
        public abstract void Frame(double fraction);
    }

    /// <summary>Pans the view by an offset in pixels (on a tile map, the tile view's position).</summary>
    public class EventPan : EventAnimate
    {
        private PointReal _Start;
        private readonly PointReal _Pan;

        public EventPan(EventPlayer player, PointReal pan) : base(player)
        {
            _Pan = pan;
        }

        public override void Begin()
        {
            _Start = Player.MapControl.GMapType != MapType.Default ? Player.MapControl.TileMap.CurrentPositionGPixel : Player.MapControl.Grapher.CurrentParams.MidPoint;
        }

        public override void Frame(double fraction)
        {
            if (Player.MapControl.GMapType != MapType.Default)
            {
                Player.MapControl.TileMap.CurrentPositionGPixel = new PointReal(_Start.X + _Pan.X * fraction, _Start.Y + _Pan.Y * fraction);
                return;
            }
            Grapher g = Player.MapControl.Grapher;
            double dx = g.PixelsToRealX((float)(_Pan.X * fraction)) - g.PixelsToRealX(0);
            double dy = g.PixelsToRealY((float)(_Pan.Y * fraction)) - g.PixelsToRealY(0);
            g.ReCentre(_Start.X + dx, _Start.Y - dy);
            Player.MapControl.Invalidate();
        }
    }

    /// <summary>
    /// Plays a list of animation events, one after the other, on a worker thread; each frame
    /// runs on the map control's thread.
    /// </summary>
    public class EventPlayer
    {
        private const int FrameMilliseconds = 40;
        private readonly List<EventAnimate> _Events = new List<EventAnimate>();
        private Thread _Thread;
        private volatile bool _Killed;

        public EventPlayer(MapControl mapControl)
        {
            MapControl = mapControl;
        }

        public MapControl MapControl { get; private set; }

        public bool IsAlive
        {
            get { return _Thread != null && _Thread.IsAlive; }
        }

        public void AddEvent(EventAnimate e)
        {
            _Events.Add(e);
        }

        public void ClearEvents()
        {
            _Events.Clear();
        }

        /// <summary>Stops the playing and waits for the worker to end.</summary>
        public void Kill()
        {
            _Killed = true;
            if (_Thread != null && _Thread != Thread.CurrentThread) _Thread.Join(2000);
        }

        /// <summary>
        /// Plays the events; started and finished are raised around the playing, eventDone after
        /// each event (all on the control's thread).
        /// </summary>
        public void RunAsync(EventHandler started, EventHandler finished, Action<EventAnimate> eventDone)
        {
            Kill();
            _Killed = false;
            EventAnimate[] events = _Events.ToArray();
            _Thread = new Thread(() =>
            {
                OnUi(() => { if (started != null) started(this, EventArgs.Empty); });
                foreach (EventAnimate e in events)
                {
                    if (_Killed) break;
                    OnUi(e.Begin);
                    int frames = Math.Max(1, e.Duration / FrameMilliseconds);
                    for (int i = 1; i <= frames && !_Killed; i++)
                    {
                        double fraction = (double)i / frames;
                        OnUi(() => e.Frame(fraction));
                        Thread.Sleep(FrameMilliseconds);
                    }
                    OnUi(() => { if (eventDone != null) eventDone(e); });
                }
                OnUi(() => { if (finished != null) finished(this, EventArgs.Empty); });
            });
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        private void OnUi(Action action)
        {
            if (MapControl.IsHandleCreated && MapControl.InvokeRequired)
            {
                try { MapControl.Invoke(action); }
                catch (ObjectDisposedException) { _Killed = true; }
                catch (InvalidOperationException) { _Killed = true; }
            }
            else action();
        }
    }
}
