/*
 * Calendar abstraction whose Start and End bound the appointments it tracks; in OutlookCalendar,
 * the window set by MonitorDateRange takes effect only on the next Refresh.
 */
using System;
using System.Collections.Generic;

namespace Jalvefen.Outlook.Modules.Radar.Calendar
{
    public interface IRadarCalendar
    {
        string Name { get; set; }

        DateTime Start { get; }

        DateTime End { get; }

        void MonitorDateRange(DateTime start, DateTime end);

        void Refresh();

        IEnumerable<IRadarAppointment> Appointments { get; }
    }
}
