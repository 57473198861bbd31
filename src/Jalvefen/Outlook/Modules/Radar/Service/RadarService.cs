using Jalvefen.Outlook.Modules.Radar.Calendar;
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.Outlook.Radar.Common.Service;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Outlook;
using Jalvefen.SlickSchedule.Common.Time;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Jalvefen.Outlook.Modules.Radar.Service
{
  /// <summary>
  /// Uses the event schedule and the radar rules to determine which events match the configured rules.
  /// It then gives those matched rules (and their events) to the related display driver. The DisplayDriver object is responsible for
  /// managing its display. The Display objects are loosely coupled to the driver, so a driver doesn't reference a wpf window (or other
  /// display type) or know anything about one, rather it calls methods on the display object, and the client management code will
  /// ensure that it's running on the right UI thread, for example. This allows for easier testing with mock objects etc.
  /// </summary>
  public class RadarService : IRadarService
  {
    /// <summary>
    /// Builds the display/driver map once at construction. Displays that factories add later are
    /// not picked up.
    /// </summary>
    DisplayDriverFactory driverFactory;
    IOutlookAdapter outlookAdapter;
    IRadarRuleRepository ruleRepository;
    ICalendarMonitor calendarMonitor;
    IClock systemClock;
    ILogger logger;

    //Mappings of Display Id to their IRadarDisplay and DisplayDriver instances
    ConcurrentDictionary<string, IRadarDisplay> displays;
    ConcurrentDictionary<string, DisplayDriver> displayDrivers;

    public RadarService(IOutlookAdapter outlookAdapter, ICalendarMonitor calendarMonitor, IClock clock, IRadarRuleRepository ruleRepository, DisplayDriverFactory displayDriverFactory, ILoggingService loggingService)
    {
      displays = new ConcurrentDictionary<string, IRadarDisplay>();
      displayDrivers = new ConcurrentDictionary<string, DisplayDriver>();

      if (outlookAdapter == null)
      {
        throw new ArgumentNullException("outlookAdapter");
      }
      if (calendarMonitor == null)
      {
        throw new ArgumentNullException("calendarMonitor");
      }
      if (clock == null)
      {
        throw new ArgumentNullException("clock");
      }
      if (ruleRepository == null)
      {
        throw new ArgumentNullException("ruleRepository");
      }
      if (displayDriverFactory == null)
      {
        throw new ArgumentNullException("displayDriverFactory");
      }
      if (loggingService == null)
      {
        throw new ArgumentNullException("loggingService");
      }

      this.outlookAdapter = outlookAdapter;
      this.calendarMonitor = calendarMonitor;
      this.systemClock = clock;
      this.ruleRepository = ruleRepository;
      this.driverFactory = displayDriverFactory;
      this.logger = loggingService.GetLogger("RadarService");

      // Handlers are attached before the drivers exist, so an event raised during initialisation
      // finds an empty map and drives nothing.
      calendarMonitor.CalendarChanged += OnCalendarChanged;
      ruleRepository.RulesChanged += OnRulesChanged;

      InitializeDisplaysAndDrivers();
      // The monitor starts only after every driver is registered.
      calendarMonitor.Start();
    }

    public IRadarDisplay GetDefaultDisplay()
    {
      IRadarDisplay display = null;
      // Which display comes first among the dictionary keys is not defined.
      var key = displays.Keys.FirstOrDefault();
      if (key != null)
      {
        display = displays[key];
      }

      if (display != null)
      {
        return display;
      }

      // The fallback uses the display of the first default rule, and displayId may be null.
      var displayId = ruleRepository.GetRules(true).FirstOrDefault()?.DisplayId;
      return RadarDisplayFactory.DetachedDisplayFactory.GetDisplay(displayId);
    }

    public IRadarDisplay GetRadarDisplay(string displayId)
    {
      IRadarDisplay display = null;
      if(!displays.TryGetValue(displayId, out display))
      {
        var detachedFactory = RadarDisplayFactory.DetachedDisplayFactory;
        if (detachedFactory == null)
        {
          throw new InvalidOperationException("RadarDisplayFactory.DetachedDisplayFactory returned null");
        }
        display = detachedFactory.GetDisplay(displayId);
      }
      return display;
    }

    private void InitializeDisplaysAndDrivers()
    {
      //Gather all displays from the factories, create the drivers for them
      var displayFactories = RadarDisplayFactory.GetFactories();
      foreach (var factory in displayFactories)
      {
        foreach (var displayId in factory.GetDisplayIds())
        {
          var display = factory.GetDisplay(displayId);
          if (display != null)
          {
            // A later factory reporting the same id replaces both the display and the driver.
            displays[displayId] = display;
            displayDrivers[displayId] = driverFactory.CreateDisplayDriver(display);
          }
        }
      }

      foreach (var displayId in displays.Keys)
      {
        var display = displays[displayId];
        logger.Debug($"Loaded radar display with Id = {display.Id}, Type = {display.GetType().ToString()}");
      }
    }

    private void OnRulesChanged(object sender, EventArgs e)
    {
      logger.Debug("OnRulesChanged");
      UpdateSchedules();
    }

    /// <summary>
    /// The calendar monitor notified us that appointments changed.
    /// </summary>
    private void OnCalendarChanged(object sender, CalendarChangedEventArgs e)
    {
      logger.Debug($"OnCalendarChanged");
      UpdateSchedules();
    }

    /// <summary>
    /// Initiates a pass through updating the display driver schedules 
    /// </summary>
    public void UpdateSchedules()
    {
      var displaysWithAppointments = new List<string>();
      var matchedRules = FindApplicableAppointments();

      // Matches are grouped per display so each driver receives its whole set in one Refresh,
      // since Refresh replaces that driver's schedule.
      foreach (var group in matchedRules.GroupBy((x) => x.Rule.DisplayId))
      {
        string displayId = group.Key;
        List<RuleMatch> matchesForDisplay = new List<RuleMatch>();
        foreach (var match in group)
        {
          matchesForDisplay.Add(match);
        }

        displaysWithAppointments.Add(displayId);

        // Default rules are not filtered by display, so a group can name a display that has no
        // driver. Such a group is skipped.
        if (displayDrivers.ContainsKey(displayId))
        {
          displayDrivers[displayId].Refresh(matchesForDisplay);
        }
      }

      //check for the displays not updated from the algorithm above
      foreach (var displayId in displays.Keys.Where((key) => !displaysWithAppointments.Contains(key)))
      {
        var blankMatchList = new List<RuleMatch>(); //empty list for refresh
        if (displayDrivers.ContainsKey(displayId))
        {
          displayDrivers[displayId].Refresh(blankMatchList);
        }
      }
    }

    /// <summary>
    /// Every matching non-default rule contributes a match. Default rules apply only to
    /// appointments that no non-default rule matched for a known display.
    /// </summary>
    protected List<RuleMatch> FindApplicableAppointments()
    {
      logger.Debug("FindApplicableAppointments");
      
      var nonDefaultRules = ruleRepository.GetRules(false);
      var defaultRules = ruleRepository.GetDefaultRules();
      List<RuleMatch> matches = new List<RuleMatch>();

      var appointments = calendarMonitor.GetUpcomingAppointments();
      foreach (var appt in appointments)
      {
        //Ignore "upcoming" appointments that have actually finished
        if (appt.EndUTC < systemClock.UtcNow)
        {
          logger.Debug($"Ignorning appointment {appt.Title}, StartUTC = {appt.StartUTC}, EndUTC = {appt.EndUTC} ");
          continue;
        }

        bool rulesMatched = false;
        foreach (var rule in nonDefaultRules)
        {
          try
          {
            // A matching rule whose display is not loaded does not count, so the default rules can
            // still apply to that appointment.
            if (rule.IsMatch(appt) && displays.ContainsKey(rule.DisplayId))
            {
              rulesMatched = true;
              matches.Add(new RuleMatch(rule, appt));
            }
          }
          catch (Exception ex)
          {
            logger.Error(ex, $"Failed checking matching appointment {appt.Title ?? "<unknown title>"}  with rule '{rule.MatchField} {rule.MatchType} {rule.MatchText ?? ""}' ");
          }
        }

        if (!rulesMatched && defaultRules != null)
        {
          foreach (var rule in defaultRules)
          {
            matches.Add(new RuleMatch(rule, appt));
          }
        }
      }

      return matches;
    }
  }
}
