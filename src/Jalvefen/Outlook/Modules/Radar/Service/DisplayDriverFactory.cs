/*
 * Creates a DisplayDriver for one display, giving each driver its own system clock and timer while
 * sharing the logging service passed in at construction. CreateDisplayDriver is virtual so a
 * derived factory can supply different drivers.
 */
using Jalvefen.Outlook.Modules.Radar.Calendar;
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Modules.Radar.Timers;
using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Time;
using System;

namespace Jalvefen.Outlook.Modules.Radar.Service
{
  public class DisplayDriverFactory
  {
    ILoggingService logService;

    public DisplayDriverFactory(ILoggingService loggingService)
    {
      if (loggingService == null)
      {
        throw new ArgumentNullException("loggingService");
      }

      this.logService = loggingService;
    }

    public virtual DisplayDriver CreateDisplayDriver(IRadarDisplay radarDisplay)
    {
      return new DisplayDriver(radarDisplay, new SystemClock(), new RadarTimer(), logService);
    }
  }
}
