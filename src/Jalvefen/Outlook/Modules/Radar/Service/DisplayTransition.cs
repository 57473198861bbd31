/*
 * One queued display change: at TransitionTime, show or hide the display, with Rule supplying the
 * configuration when present.
 */
using Jalvefen.Outlook.Modules.Radar.Rules;

namespace Jalvefen.Outlook.Modules.Radar.Service
{
  public class DisplayTransition
  {
    System.DateTime transitionTime;
    bool show;
    RadarRule rule;

    public System.DateTime TransitionTime { get { return transitionTime; } set { this.transitionTime = value; } }
    public RadarRule Rule { get { return rule; } set { this.rule = value;} }
    public bool Show { get { return show; } set { this.show = value; } }
  }
}
