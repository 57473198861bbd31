/*
 * Turns one display's matched rules into a timed show/hide plan and plays it on that display.
 * Refresh converts each match into a block from lead time to appointment end, merges the blocks so
 * they no longer overlap, and turns the result into a queue of transitions. RunDisplayCycle
 * applies the latest transition already due and arms the timer for the next; each tick reruns the
 * cycle, so the queue drains one timer at a time. The queue is shared by Refresh and timer ticks,
 * and each Refresh replaces it.
 */
using Jalvefen.Outlook.Modules.Radar.Calendar;
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Modules.Radar.Timers;
using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Time;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Jalvefen.Outlook.Modules.Radar.Service
{
  public class DisplayDriver
  {
    IRadarDisplay display;
    IClock clock;
    ITimer timer;
    ILogger logger;

    public IRadarDisplay Display { get { return display; } }
    public IEnumerable<DisplayTransition> TransitionSchedule { get { return transitions; } }

    /// <summary>
    /// Transitions in time order, as built by TranslateBlocksToTransitionSchedule; RunDisplayCycle
    /// dequeues from the front.
    /// </summary>
    Queue<DisplayTransition> transitions = new Queue<DisplayTransition>();
    DisplayTransition lastTransition;

    public DisplayDriver(IRadarDisplay radarDisplay, IClock clock, ITimer timer, ILoggingService loggingService)
    {
      if (radarDisplay == null)
      {
        throw new ArgumentNullException("radarDisplay");
      }
      if (clock == null)
      {
        throw new ArgumentNullException("clock");
      }
      if (timer == null)
      {
        throw new ArgumentNullException("timer");
      }
      if (loggingService == null)
      {
        throw new ArgumentNullException("loggingService");
      }

      this.display = radarDisplay;
      this.clock = clock;
      this.timer = timer;
      this.logger = loggingService.GetLogger("DisplayDriver");

      logger.Debug($"Created a DisplayDriver for RadarDisplay {radarDisplay.Id}");
    }

    public virtual void Refresh(List<RuleMatch> matchedRules)
    {
      try
      {
        logger.Debug("Refresh, rules provided:");
        foreach (var ruleMatch in matchedRules)
        {
          logger.Debug($"[{ruleMatch.Rule.MatchField}/{ruleMatch.Rule.MatchType}/{ruleMatch.Rule.MatchText}] => '{ruleMatch.Appointment.Title} @ {ruleMatch.Appointment.Start}'");
        }

        var schedule = new List<DisplayScheduleBlock>();
        List<DisplayScheduleBlock> blocks = new List<DisplayScheduleBlock>();

        foreach (var ruleMatch in matchedRules)
        {
          RadarRule rule = ruleMatch.Rule;
          IRadarAppointment appt = ruleMatch.Appointment;
          var block = new DisplayScheduleBlock();
          // Example: a 10:00–11:00 appointment with a 15-minute lead time gives a 09:45–11:00
          // block.
          block.StartUTC = appt.StartUTC.Subtract(rule.LeadTime);
          block.EndUTC = appt.EndUTC;
          block.Rule = rule;
          blocks.Add(block);
        }
        // Longest blocks first, so shorter ones are merged later and cut into them; where blocks
        // overlap, the shorter one wins that span.
        blocks.Sort((x, y) => { return -1 * x.Duration.CompareTo(y.Duration); });

        logger.Debug("DisplayScheduleBlocks:");
        foreach (var block in blocks)
        {
          logger.Debug($"Block Start: {block.StartUTC.ToLocalTime()}, End: {block.EndUTC.ToLocalTime()}, Rule: [{block.Rule.MatchField}/{block.Rule.MatchType}/{block.Rule.MatchText}] ");
        }

        foreach (var block in blocks)
        {
          MergeBlock(block, schedule);
        }

        TranslateBlocksToTransitionSchedule(schedule);

        ShowTransitions();
        RunDisplayCycle();
      }
      catch (Exception ex)
      {
        logger.Error(ex, "");
        // The error is logged here and rethrown to the caller.
        throw;
      }
    }

    private void ShowTransitions()
    {
      logger.Debug("TransitionSchedule:");
      // Logs from a copy so the live queue is not consumed.
      var list = new Queue<DisplayTransition>(transitions);
      while (list.Count > 0)
      {
        var transition = list.Dequeue();
        logger.Debug($" Time: {transition.TransitionTime.ToLocalTime()}, Rule:  [{transition.Rule?.MatchField}/{transition.Rule?.MatchType}/{transition.Rule?.MatchText}], Show: {transition.Show} ");
      }
    }

    void RunDisplayCycle()
    {
      try
      {
        logger.Debug("Starting a display cycle");
        var now = clock.UtcNow;
        DisplayTransition transition = null;

        // Every due transition is dequeued but only the last is shown, as it reflects the current
        // state; e.g. with Show A at 09:00, Show B at 09:30 and now 09:40, B is shown and the
        // timer is set for the next entry.
        if (transitions.Count > 0)
        {
          var next = transitions.Peek();
          while (next.TransitionTime <= now && transitions.Count > 0)
          {
            transition = transitions.Dequeue();
            if (transitions.Count > 0)
            {
              next = transitions.Peek();
            }
          }

          if (transition != null)
          {
            ShowTransition(transition);
          }
          else
          {
            // Nothing is due yet, so the display is hidden until the first transition; this
            // transition has no rule, so Deactivate gets null.
            ShowTransition(new DisplayTransition { Show = false });
          }
          // When all transitions were due, the queue is empty and no timer is set; the next
          // Refresh starts a new cycle.
          if (transitions.Count > 0)
          {
            SetupTimer(next);
          }
        }
        else
        {
          // An empty queue, as after a Refresh with no matches, hides the display.
          Display.Deactivate(null);
        }
      }
      catch (Exception ex)
      {
        logger.Error(ex, "Failure running a display cycle");
      }
      logger.Debug("Display cycle complete");
    }

    private void ShowTransition(DisplayTransition transition)
    {
      logger.Debug($"DisplayTransition -  Time: {transition.TransitionTime.ToLocalTime()}, Rule:  [{transition.Rule?.MatchField}/{transition.Rule?.MatchType}/{transition.Rule?.MatchText}], Show: {transition.Show} ");

      this.lastTransition = transition;
      // Showing needs the display's factory to build the rule's config; a null factory is logged
      // and thrown, and RunDisplayCycle catches and logs it.
      if (transition.Show)
      {
        var factory = this.Display.Factory;
        if (factory != null)
        {
          logger.Debug($"Activating display {this.display.Id}");
          display.Activate(transition.Rule.GetConfiguration(factory));
          return;
        }

        logger.Error($"In DisplayTransition, Display.Factory is null");
        throw new Exception("Display.Factory returned null");
      }

      logger.Debug($"Deactivating display {this.display.Id}");
      // A hide that ends a block carries its rule, so the display receives that rule's config; the
      // rule-less hide passes null.
      display.Deactivate(transition.Rule?.GetConfiguration(this.Display.Factory));
    }

    void OnTimerTick()
    {
      logger?.Debug($"OnTimerTick, running display cycle");
      RunDisplayCycle();
      logger?.Debug($"OnTimerTick, display cycle complete");
    }

    void SetupTimer(DisplayTransition nextTransition)
    {
      // Cancels any pending tick so only one timer is armed per driver, even when Refresh runs
      // before the old one fires.
      timer.Cancel();
      // The delay can be zero or negative if the transition time passes before this runs; the
      // timer then fires at once.
      var delay = nextTransition.TransitionTime - clock.UtcNow;
      logger.Debug($"Sleeping until DisplayTransition -  Time: {nextTransition.TransitionTime.ToLocalTime()}, Rule:  [{nextTransition.Rule?.MatchField}/{nextTransition.Rule?.MatchType}/{nextTransition.Rule?.MatchText}], Show: {nextTransition.Show} ");

      timer.Start(delay, new Action(() => { OnTimerTick(); }));
    }

    /// <summary>
    /// Expects blocks sorted by start and not overlapping: each block gets a Show at its start, and
    /// a hide at its end only if the next block does not begin exactly then or it is the last
    /// block. Example: A 09:00–09:30 and B 09:30–10:00 give Show A 09:00, Show B 09:30, hide B
    /// 10:00.
    /// </summary>
    public void TranslateBlocksToTransitionSchedule(List<DisplayScheduleBlock> schedule)
    {
      transitions.Clear();

      for (int i = 0; i < schedule.Count; i++)
      {
        var transition = new DisplayTransition();
        transition.TransitionTime = schedule[i].StartUTC;
        transition.Rule = schedule[i].Rule;
        transition.Show = true;
        transitions.Enqueue(transition);

        bool createEndTransition = false;
        if (i + 1 < schedule.Count)
        {
          if (schedule[i].EndUTC != schedule[i + 1].StartUTC)
          {
            createEndTransition = true;
          }
        }
        else
        {
          createEndTransition = true;
        }

        if (createEndTransition)
        {
          var endTransition = new DisplayTransition();
          endTransition.TransitionTime = schedule[i].EndUTC;
          endTransition.Rule = schedule[i].Rule;
          endTransition.Show = false;
          transitions.Enqueue(endTransition);
        }
      }
    }

    /// <summary>
    /// Inserts one block into a list kept in start order, trimming or splitting existing blocks so
    /// the new block owns its whole span. The first matching case ends the scan; if none match, the
    /// block is appended at the end.
    /// </summary>
    public void MergeBlock(DisplayScheduleBlock blockToMerge, IList<DisplayScheduleBlock> targetList)
    {
      int i = 0;
      bool merged = false;
      for (; i < targetList.Count && !merged; i++)
      {
        if (blockToMerge.EndUTC <= targetList[i].StartUTC)
        {
          /*
              SchBk: /----\
              New:        /----\
          */
          targetList.Insert(i, blockToMerge);
          merged = true;
        }
        else if (blockToMerge.StartUTC <= targetList[i].StartUTC
                 && blockToMerge.EndUTC > targetList[i].StartUTC
                 && blockToMerge.EndUTC < targetList[i].EndUTC
               )
        {
          /*
              SchBk:  /-----\
              New:  /---\
              Results:
                      /-\/--\
          */
          targetList.Insert(i, blockToMerge);
          targetList[i + 1].StartUTC = blockToMerge.EndUTC;
          merged = true;
        }
        else if (blockToMerge.StartUTC >= targetList[i].StartUTC
                 && blockToMerge.StartUTC <= targetList[i].EndUTC
                 && blockToMerge.EndUTC >= targetList[i].EndUTC
               )
        {
          /*
              SchBk:  /-----\
              New:      /---\
              Result:
                      /-\/--\
          */
          targetList[i].EndUTC = blockToMerge.StartUTC;
          targetList.Insert(i + 1, blockToMerge);

          // Following blocks that the new one covers are dropped, and the first one it overlaps
          // is trimmed to start where it ends.
          while (i + 2 < targetList.Count && targetList[i + 2].StartUTC < blockToMerge.EndUTC)
          {
            var nextBlock = targetList[i + 2];
            if (nextBlock.EndUTC <= blockToMerge.EndUTC)
            {
              targetList.RemoveAt(i + 2);
            }
            else
            {
              // The loop stops after this, because the trimmed block no longer starts before the
              // new block's end.
              nextBlock.StartUTC = blockToMerge.EndUTC;
            }
          }
          merged = true;
        }
        else if (blockToMerge.StartUTC >= targetList[i].StartUTC
                 && blockToMerge.EndUTC <= targetList[i].EndUTC
               )
        {
          /*
              SchBk:  /-----\
              New:      /-\
              Result:  
                      /-\/-\/-\
          */
          // The piece after the new block keeps the existing block's rule.
          var split = new DisplayScheduleBlock();
          split.Rule = targetList[i].Rule;
          split.StartUTC = blockToMerge.EndUTC;
          split.EndUTC = targetList[i].EndUTC;
          // Example: existing A 09:00–11:00 and new B 09:30–10:00 give A 09:00–09:30, B
          // 09:30–10:00, A 10:00–11:00.
          targetList[i].EndUTC = blockToMerge.StartUTC;
          targetList.Insert(i + 1, blockToMerge);
          targetList.Insert(i + 2, split);
          merged = true;
        }
      }

      if (!merged)
      {
        targetList.Add(blockToMerge);
      }
    }
  }
}
