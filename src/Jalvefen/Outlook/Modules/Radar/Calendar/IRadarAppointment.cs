/*
 * Read-only view of one appointment, giving start and end both in UTC and in local time, plus
 * title, location and owning calendar.
 */
using System;

namespace Jalvefen.Outlook.Modules.Radar.Calendar
{
    public interface IRadarAppointment
    {
        DateTime StartUTC { get; }

        DateTime Start { get; }

        DateTime EndUTC { get; }

        DateTime End { get; }

        string Title { get; }

        string Location { get; }

        IRadarCalendar Calendar { get; }
    }
}
