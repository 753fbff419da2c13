using System;
using System.Timers;

namespace Common
{
    /// <summary>
    /// A timer that calls its handler on a pool thread every Interval milliseconds while Enabled.
    /// </summary>
    public class TimerWrapper
    {
        private readonly Timer _timer;

        public TimerWrapper(double intervalMs, EventHandler tickHandler, bool enabled)
        {
            _timer = new Timer(intervalMs) { AutoReset = true };
            _timer.Elapsed += (sender, e) => tickHandler(this, e);
            _timer.Enabled = enabled;
        }

        public double Interval
        {
            get => _timer.Interval;
            set => _timer.Interval = value;
        }

        public bool Enabled
        {
            get => _timer.Enabled;
            set => _timer.Enabled = value;
        }
    }
}
