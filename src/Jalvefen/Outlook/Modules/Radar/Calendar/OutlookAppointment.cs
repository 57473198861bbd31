/*
 * Snapshot of an Outlook AppointmentItem: the constructor copies its UTC times, subject, location
 * and GlobalAppointmentID once. Later edits to the Outlook item are not seen here until
 * OutlookCalendar builds a new instance.
 */
using Jalvefen.Outlook.Radar.Common;
using Microsoft.Office.Interop.Outlook;
using System;

namespace Jalvefen.Outlook.Modules.Radar.Calendar
{
    public class OutlookAppointment : IRadarAppointment
    {
        /// <summary>
        /// Key that OutlookCalendar uses to find and replace this entry when the underlying Outlook
        /// item changes.
        /// </summary>
        public string GlobalAppointmentID { get; private set; }

        public DateTime StartUTC { get; private set; }

        public DateTime Start
        {
            // Computed on each read from the stored UTC value, so the result follows the machine's
            // current time zone.
            get { return StartUTC.ToLocalTime(); }
        }

        public DateTime EndUTC { get; private set; }

        public DateTime End
        {
            get { return EndUTC.ToLocalTime(); }
        }

        public string Title { get; private set; }

        public string Location { get; private set; }

        public IRadarCalendar Calendar { get; private set; }

        /// <summary>
        /// Both arguments are required; if either is null, ArgumentNullException is thrown before
        /// any property is set.
        /// </summary>
        public OutlookAppointment(OutlookCalendar calendar, AppointmentItem appointmentItem)
        {
            if (calendar == null) { throw new ArgumentNullException("calendar"); }
            if (appointmentItem == null) { throw new ArgumentNullException("appointmentItem"); }

            Calendar = calendar;

            StartUTC = appointmentItem.StartUTC;
            EndUTC = appointmentItem.EndUTC;
            Title = appointmentItem.Subject;
            Location = appointmentItem.Location;
            GlobalAppointmentID = appointmentItem.GlobalAppointmentID;
        }
    }
}
