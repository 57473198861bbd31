using System;
using Jalvefen.SlickSchedule.Common.Logging;
using System.Windows;
using System.Threading;

namespace Jalvefen.Outlook.Modules.Radar.Timers
{
    /// <summary>
    /// One-shot timer; a version counter keeps a callback that is already queued from firing after
    /// Cancel or a restart.
    /// </summary>
    public class RadarTimer : ITimer
    {
        private Object syncRoot = new Object();
        private Timer m_timer;
        private int version = 0;

        public void Cancel()
        {
            lock (syncRoot)
            {
                // Invalidate the timer
                Interlocked.Increment(ref this.version);

                if (m_timer != null)
                {
                    m_timer.Dispose();
                    m_timer = null;
                }
            }
        }

        private void OnTimerExpired(Object userData)
        {
            lock (syncRoot)
            {

                // Ensure that this timer is valid (it has not been canceled).
                TimerTickUserData tickData = userData as TimerTickUserData;
                // A callback whose version is older than the current counter belongs to a
                // cancelled or replaced timer, so it is ignored.
                if (tickData != null && tickData.Version == this.version)
                {
                    // The timer has expired. Call the trigger action.
                    tickData.TriggerAction?.Invoke();
                }
            }
        }

        public void Start(TimeSpan duration, Action triggerAction)
        {
            // Checked before taking the lock; after the timer fires m_timer stays set, so Cancel
            // must be called before every new Start.
            if (m_timer != null)
                throw new InvalidOperationException("Timer must be Cancelled before being restarted");

            lock (syncRoot)
            {
                // Invalidate any pending timers by incrementing the
                // version counter.
                Interlocked.Increment(ref this.version);

                TimerTickUserData tickData = new TimerTickUserData();
                tickData.Version = version;
                tickData.TriggerAction = triggerAction;

                // The cast to int overflows for durations longer than about 24.8 days;
                // Timeout.Infinite as the period makes the timer fire only once. A negative
                // duration (a time already passed) fires at once: Timer would take -1 as never
                // and throw for anything lower.
                m_timer = new Timer(OnTimerExpired, tickData, Math.Max(0, (int)duration.TotalMilliseconds), Timeout.Infinite);
            }
        }

        private class TimerTickUserData
        {
            int m_version;
            Action m_triggerAction;

            public int Version
            {
                get { return m_version; }
                set { m_version = value; }
            }

            public Action TriggerAction
            {
                get { return m_triggerAction; }
                set { m_triggerAction = value; }
            }
        }
    }
}
