/*
 * Watches the Outlook calendars and reports their changes through one CalendarChanged event. Start
 * works on a background task: it waits until the Outlook adapter is initialized, builds the
 * calendar list from each account's shared default calendar folder, relays each calendar's own
 * change event, and then starts a long-running loop. That loop refreshes every calendar over a
 * window from now to two days ahead, right away and then every 30 minutes. Each refresh ends with
 * CalendarChanged raised with a null calendar. A ShutdownEvent sets the shared reset event, which
 * ends the loop at its next wait.
 */
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Outlook;
using Jalvefen.SlickSchedule.Common.Events;
using Jalvefen.SlickSchedule.Common.Time;
using Microsoft.Office.Interop.Outlook;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Jalvefen.Outlook.Modules.Radar.Calendar
{
    /// <summary>
    /// Carries the calendar that changed; RefreshCalendars raises it with null after reloading
    /// every calendar at once.
    /// </summary>
    public class CalendarChangedEventArgs : EventArgs
    {
        private readonly IRadarCalendar mCalendar;

        public IRadarCalendar Calendar
        {
            get { return mCalendar; }
        }

        public CalendarChangedEventArgs(IRadarCalendar calendar)
        {
            this.mCalendar = calendar;
        }
    }

    public class OutlookCalendarMonitor : ICalendarMonitor
    {
        private IOutlookAdapter mOutlook;
        private List<OutlookCalendar> mCalendars;
        private IClock mClock;
        /// <summary>
        /// Starts unsignaled and is set only by OnShutdown; the refresh loop uses it as both its
        /// 30-minute timer and its stop signal.
        /// </summary>
        private ManualResetEvent mResetEvent = new ManualResetEvent(false);
        /// <summary>
        /// The public CalendarChanged event forwards add and remove to this private delegate, so
        /// OnCalendarChanged can invoke it directly.
        /// </summary>
        private event EventHandler<CalendarChangedEventArgs> mCalendarChanged;
        private ILogger mLogger;
        private ILoggingService mLoggingService;

        public event EventHandler<CalendarChangedEventArgs> CalendarChanged
        {
            add { this.mCalendarChanged += value; }
            remove { this.mCalendarChanged -= value; }
        }

        /// <summary>
        /// Stays null until the background task in Start assigns mCalendars, so callers must allow
        /// for null.
        /// </summary>
        public virtual IEnumerable<IRadarCalendar> Calendars
        {
            get { return mCalendars; }
        }


        public OutlookCalendarMonitor(IEventAggregator eventAggregator, IOutlookAdapter outlookAdapter, IClock clock, ILoggingService loggingService)
        {
            if (eventAggregator == null)
                throw new ArgumentNullException(nameof(eventAggregator));

            if (outlookAdapter == null)
                throw new ArgumentNullException(nameof(outlookAdapter));

            if (clock == null)
                throw new ArgumentNullException(nameof(clock));

            if (loggingService == null)
                throw new ArgumentNullException(nameof(loggingService));

            this.mOutlook = outlookAdapter;
            this.mClock = clock;
            this.mLoggingService = loggingService;
            this.mLogger = loggingService.GetLogger(nameof(OutlookCalendarMonitor));

            // If the aggregator yields no ShutdownEvent, nothing subscribes and mResetEvent is
            // never set.
            eventAggregator.GetEvent<ShutdownEvent>()?.Subscribe(OnShutdown);
        }

        public void Start()
        {
            // Start returns at once; discovery, subscriptions and the refresh loop all run on a
            // thread-pool thread.
            Task.Run(() =>
            {
                // SpinUntil has no timeout, so this thread keeps waiting for as long as the
                // adapter reports it is not initialized.
                SpinWait.SpinUntil(() => this.mOutlook.IsInitialized);
                this.mCalendars = GetCalendars();
                foreach (OutlookCalendar calendar in Calendars)
                {
                    this.mLogger.Debug($"Monitoring calendar '{calendar.Name}' for changes");
                    // Relays the calendar's own event through OnCalendarChanged, so subscribers
                    // see the monitor as the sender.
                    calendar.CalendarChanged += (sender, e) =>
                    {
                        OnCalendarChanged(e.Calendar);
                    };
                }
                StartRefreshTask();
            });
        }

        private void StartRefreshTask()
        {
            // LongRunning because the loop lasts for the life of the add-in. WaitOne returns false
            // on each 30-minute timeout, which triggers a refresh, and true once shutdown sets the
            // event, which ends the loop.
            Task.Factory.StartNew(() =>
            {
                RefreshCalendars();
                while(!mResetEvent.WaitOne(TimeSpan.FromMinutes(30)))
                {
                    RefreshCalendars();
                }
            }, TaskCreationOptions.LongRunning);
        }

        private void RefreshCalendars()
        {
            this.mLogger.Debug("RefreshCalendars");
            // Now is read twice. If it reads 09:00 Monday, the window runs to about 09:00
            // Wednesday.
            var from = this.mClock.Now;
            var to = this.mClock.Now.AddDays(2);
            foreach (OutlookCalendar calendar in Calendars)
            {
                calendar.MonitorDateRange(from, to);
                calendar.Refresh();
            }
            // Null tells subscribers that all calendars were reloaded, rather than one of them.
            OnCalendarChanged(null);
        }

        public virtual List<OutlookCalendar> GetCalendars()
        {
            var nameSpace = this.mOutlook.Application.Session;
            var accounts = nameSpace.Accounts;
            var retval = new List<OutlookCalendar>();
            foreach (Account account in accounts)
            {
                // The calendar is looked up by resolving the account display name as a recipient,
                // so an account whose name does not resolve to a shared default calendar is
                // skipped, and the other accounts' calendars are still monitored.
                try
                {
                    var recipient = nameSpace.CreateRecipient(account.DisplayName);
                    // An account with no shared default calendar folder returns null and is
                    // skipped without an error.
                    var folder = nameSpace.GetSharedDefaultFolder(recipient, OlDefaultFolders.olFolderCalendar);
                    if (folder != null)
                        retval.Add(new OutlookCalendar(folder, this.mLoggingService));
                }
                catch (Exception ex)
                {
                    this.mLogger.Error(ex, $"No calendar found for account '{account.DisplayName}'");
                }
            }
            return retval;
        }

        protected void OnCalendarChanged(IRadarCalendar calendar)
        {
            if (calendar != null)
                this.mLogger.Debug($"{calendar.Name} changed");
            else
                this.mLogger.Debug($"OnCalendarChanged(null)");
            // Raised on whichever thread caused the change, either a calendar's own notification
            // or the refresh task.
            this.mCalendarChanged?.Invoke(this, new CalendarChangedEventArgs(calendar));
        }

        public IEnumerable<IRadarAppointment> GetUpcomingAppointments()
        {
            var appts = new List<IRadarAppointment>();
            // Calendars is null until Start has found them, and a RulesChanged can ask before
            // that; there are no appointments yet, and the first refresh reports them.
            foreach (var calendar in this.Calendars ?? Enumerable.Empty<IRadarCalendar>())
            {
                appts.AddRange(calendar.Appointments);
            }
            // Sorted by start time, then copied to an array so the caller gets a snapshot.
            return appts.OrderBy(x => x.Start).ToArray();
        }

        private void OnShutdown(string message)
        {
            // Wakes the refresh loop's WaitOne, which then returns true and ends the loop.
            this.mResetEvent.Set();
        }
    }
}
