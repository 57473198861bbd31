/*
 * Contract for a timer that takes a duration and a trigger action, and can be cancelled.
 */
using System;

namespace Jalvefen.Outlook.Modules.Radar.Timers
{
    public interface ITimer
    {
        void Start(TimeSpan duration, Action triggerAction);

        void Cancel();
    }
}
