/*
 * Contract for a calendar data source: Start begins monitoring, CalendarChanged reports changes,
 * and GetUpcomingAppointments returns appointments.
 */
using Jalvefen.Outlook.Radar.Common;
using System;
using System.Collections.Generic;

namespace Jalvefen.Outlook.Modules.Radar.Calendar
{
    public interface ICalendarMonitor
    {
        event EventHandler<CalendarChangedEventArgs> CalendarChanged;

        void Start();

        IEnumerable<IRadarAppointment> GetUpcomingAppointments();
    }
}
