/*
 * Orders appointments by UTC start time, with null sorting before any appointment; OutlookCalendar
 * uses it to keep its cache in start order.
 */
using System.Collections.Generic;

namespace Jalvefen.Outlook.Modules.Radar.Calendar
{
    public class RadarAppointmentComparer : IComparer<IRadarAppointment>
    {
        public int Compare(IRadarAppointment x, IRadarAppointment y)
        {
            if (x == null && y == null) { return 0; }
            if (x == null) { return -1; }
            if (y == null) { return 1; }

            return x.StartUTC.CompareTo(y.StartUTC);
        }
    }
}
