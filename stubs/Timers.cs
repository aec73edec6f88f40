// Stand-in for PascalABC.NET's Timers unit: a timer that ticks for real, one tick at a time
// under the window's single lock.
namespace Timers
{
    public delegate void TimerCallback();

    public class Timer
    {
        internal System.Threading.Timer timer;
        internal TimerCallback callback;
        internal int interval;

        public Timer(int ms, TimerCallback callback)
        {
            interval = ms;
            this.callback = callback;
        }

        public bool Enabled
        {
            get { return timer != null; }
        }

        public int Interval
        {
            get { return interval; }
            set
            {
                interval = value;
                if (timer != null) timer.Change(value, value);
            }
        }

        public void Start()
        {
            lock (WPFObjects.WPFObjects.Lock)
            {
                Stop();
                System.Threading.Timer started = null;
                // A tick that waited for the lock while the timer was stopped or restarted is dropped.
                started = new System.Threading.Timer(_ => WPFObjects.WPFObjects.Run(() =>
                {
                    if (timer == started) callback();
                }), null, interval, interval);
                timer = started;
            }
        }

        public void Stop()
        {
            if (timer != null) timer.Dispose();
            timer = null;
        }
    }
}
