/*
 * Contract for storing radar rules: rules can be created for a display, added, deleted or cleared,
 * persisted with Save, and listed with or without defaults, with RulesChanged signalling changes.
 */
using System;
using System.Collections.Generic;
using Jalvefen.Outlook.Radar.Common.Display;

namespace Jalvefen.Outlook.Modules.Radar.Rules
{
    public interface IRadarRuleRepository
    {
        event EventHandler RulesChanged;

        IEnumerable<RadarRule> GetRules(bool includeDefault);

        IEnumerable<RadarRule> GetDefaultRules();

        RadarRule CreateRule(IRadarDisplay display);
        void AddRule(RadarRule rule);
        void DeleteRule(RadarRule rule);

        void Clear();

        void Save();
    }
}
