/*
 * Keeps an in-memory, start-ordered cache of the appointments in one Outlook folder that overlap a
 * date window, and keeps it current from the folder's item events. MonitorDateRange sets the
 * window and Refresh rebuilds the cache from a restricted query. Add events and non-recurring
 * change events patch the cache in place, while removals and recurring changes fall back to a full
 * Refresh. Every cache access goes through _appointmentsLock, and CalendarChanged is raised after
 * a handler has changed or reloaded the cache. Callers should call MonitorDateRange and then
 * Refresh before reading Appointments, since until then the window is the default DateTime pair
 * and the cache is empty.
 */
using Jalvefen.Outlook.Radar.Common;
using Jalvefen.SlickSchedule.Common.Logging;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalvefen.Outlook.Modules.Radar.Calendar
{
    public class OutlookCalendar : IRadarCalendar
    {
        public event EventHandler<CalendarChangedEventArgs> CalendarChanged;

        private ILogger _logger;

        private MAPIFolder _mapiFolder;
        private Items _items;

        private DateTime _start;
        private DateTime _end;

        /// <summary>
        /// Ordered by RadarAppointmentComparer, that is, by StartUTC.
        /// </summary>
        private SortedSet<OutlookAppointment> _appointments;
        /// <summary>
        /// Guards _appointments, which the Outlook item event handlers, Refresh and the
        /// Appointments getter all touch.
        /// </summary>
        private object _appointmentsLock;

        private string _name;

        public DateTime Start { get { return _start; } }
        public DateTime End { get { return _end; } }

        public MAPIFolder MAPIFolder { get { return _mapiFolder; } }

        public OutlookCalendar(MAPIFolder folder, ILoggingService loggingService)
        {
            if (folder == null) throw new ArgumentNullException(nameof(folder));
            if (loggingService == null) throw new ArgumentNullException(nameof(loggingService));

            _mapiFolder = folder;
            _logger = loggingService.GetLogger(nameof(OutlookCalendar));
            _name = folder.Name;
            _appointments = new SortedSet<OutlookAppointment>(new RadarAppointmentComparer());
            _appointmentsLock = new object();

            // The Items object is kept in a field, so its events stay hooked.
            _items = folder.Items;
            _items.ItemAdd += OnCalendarItemAdd;
            _items.ItemChange += OnCalendarItemChanged;
            _items.ItemRemove += OnCalendarItemRemove;
        }

        public string Name { get { return _name; } set { _name = value; } }

        public IEnumerable<IRadarAppointment> Appointments
        {
            get
            {
                lock (_appointmentsLock)
                {
                    // Copies the set into an array under the lock, so callers get a snapshot they
                    // can enumerate while events keep modifying the set.
                    return _appointments.Cast<IRadarAppointment>().ToArray();
                }
            }
        }

        public void OnCalendarItemChanged(Object Item)
        {
            var appointment = Item as AppointmentItem;
            if (appointment != null)
            {
                // If it's reoccuring, we can't quickly filter ones that no longer match
                if (appointment.IsRecurring)
                {
                    _logger.Debug(string.Format("Appointment {0} is recurring, forcing a full refresh of appointments", appointment?.Subject ?? "unknown"));
                    Refresh();
                    OnCalendarChanged();
                }
                else
                {
                    // The window check runs before the lock. The cached entry is then removed by
                    // GlobalAppointmentID and re-added only if it still matches. Example: a
                    // meeting moved from inside the window to a later week is removed, updated is
                    // true, nothing is re-added, and the change is still reported.
                    var matches = MatchesDateRange(appointment);
                    lock (_appointmentsLock)
                    {
                        var updated = _appointments.RemoveWhere((x) =>
                        {
                            return x.GlobalAppointmentID == appointment.GlobalAppointmentID;
                        }) > 0;

                        if (matches) { _appointments.Add(new OutlookAppointment(this, appointment)); }

                        // No event is raised when the item was neither cached nor in range, such
                        // as an edit to an appointment far outside the window.
                        if (matches || updated)
                        {
                            OnCalendarChanged();
                        }
                    }
                }
            }
        }

        public void OnCalendarItemRemove()
        {
            // Not sure how to reconstruct the item we were removing, so this is just a full refresh for now.
            Refresh();
            OnCalendarChanged();
        }

        public void OnCalendarItemAdd(Object Item)
        {
            var appointment = Item as AppointmentItem;
            if (appointment != null)
            {
                var matches = MatchesDateRange(appointment);
                lock (_appointmentsLock)
                {
                    // Items outside the window are ignored and raise no event.
                    if (matches)
                    {
                        _appointments.Add(new OutlookAppointment(this, appointment));
                        OnCalendarChanged();
                    }
                }
            }
        }

        public void Refresh()
        {
            lock (_appointmentsLock)
            {
                // Rebuilds from scratch, holding the lock across the whole query so readers never
                // see a half-filled cache.
                _appointments.Clear();

                var folderItems = _mapiFolder.Items;
                // IncludeRecurrences expands recurring series into single occurrences, and Outlook
                // applies it only to a collection sorted by [Start], so both steps must come
                // before Restrict.
                folderItems.IncludeRecurrences = true;
                folderItems.Sort("[Start]");

                // Overlap test: an item qualifies when it ends at or after the window start and
                // starts at or before the window end, with both bounds written in the general
                // short date-time pattern.
                var restriction = string.Format("[End] >= '{0}' AND [Start] <= '{1}'", _start.ToString("g"), _end.ToString("g"));
                _logger.Debug(string.Format("Querying calendar {0} for appointments with restriction '{1}'", Name, restriction));

                var restrictedItems = folderItems.Restrict(restriction);

                foreach (var item in restrictedItems)
                {
                    var appointment = item as AppointmentItem;
                    _logger.Debug(string.Format("Calendar {0} - found appointment {1} at {2}", Name, appointment.Subject, appointment.Start));

                    _appointments.Add(new OutlookAppointment(this, appointment));
                }
            }
        }

        private void OnCalendarChanged()
        {
            // Passes this calendar both as sender and inside the event args.
            CalendarChanged?.Invoke(this, new CalendarChangedEventArgs(this));
        }

        private bool MatchesDateRange(AppointmentItem x)
        {
            // Example with a 09:00–17:00 window: a start at 17:00 matches through the inclusive
            // first clause, and 08:00–10:00 matches through the second clause. An appointment
            // running 08:00–09:00 does not match, because its end is not after 09:00.
            if (x.Start >= _start && x.Start <= _end
                || (x.Start < _start && x.End > _start))
            {
                return true;
            }

            return false;
        }

        public void MonitorDateRange(DateTime start, DateTime end)
        {
            // Only stores the bounds; the cache is not reloaded until Refresh is called.
            _start = start;
            _end = end;
        }
    }
}
