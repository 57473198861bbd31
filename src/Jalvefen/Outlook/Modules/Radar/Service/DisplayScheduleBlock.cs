/*
 * A span of time during which one rule's display should be shown, stored in UTC; Start and End
 * give local views, and Duration, End minus Start, orders blocks in Refresh.
 */
using System;
using Jalvefen.Outlook.Modules.Radar.Rules;

namespace Jalvefen.Outlook.Modules.Radar.Service
{
  public class DisplayScheduleBlock
  {
    DateTime startUTC;
    DateTime endUTC;
    RadarRule rule;

    public DateTime StartUTC { get { return startUTC; } set { this.startUTC = value; } }
    public DateTime Start { get { return StartUTC.ToLocalTime(); } }
    public DateTime EndUTC { get { return endUTC; } set { this.endUTC = value; } }
    public DateTime End { get { return EndUTC.ToLocalTime(); } }
    public TimeSpan Duration { get { return EndUTC-StartUTC; } }
    public RadarRule Rule { get { return rule; } set { this.rule = value; }}
  }
}
