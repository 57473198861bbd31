/*
 * Turns the repository's flat rule list into an editable model and writes it back. Load groups
 * rules that share match field, match text (ignoring case), match type and display into one
 * DesignRuleModel, with one DesignTriggerModel per stored rule carrying its lead time and display
 * configuration. A default rule is always created first, and all stored default rules add their
 * triggers to it. Save does the reverse: it clears the repository, writes one RadarRule per
 * trigger, and saves.
 */
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.Outlook.Radar.Common.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalvefen.Outlook.Modules.Radar.Models
{
    public class DesignConfigurationModel
    {
        /// <summary>
        /// Loaded from in the constructor and written back by Save.
        /// </summary>
        private IRadarRuleRepository mRuleRepository;
        private IRadarService mRadarService;
        private IList<DesignRuleModel> mRules;

        public virtual IList<DesignRuleModel> Rules
        {
            get { return mRules; }
            set { mRules = value; }
        }

        public DesignRuleModel DefaultRule
        {
            // Load adds the fallback rule first, so this finds it unless Rules is later replaced.
            get { return this.Rules.FirstOrDefault(x => x.IsDefault == true); }
        }

        public DesignConfigurationModel(IRadarRuleRepository ruleRepository, IRadarService radarService)
        {
            if (ruleRepository == null)
                throw new ArgumentNullException(nameof(ruleRepository));

            if (radarService == null)
                throw new ArgumentNullException(nameof(radarService));

            this.mRuleRepository = ruleRepository;
            this.mRadarService = radarService;
            // Loads at construction time, so Rules is ready as soon as the object exists.
            Load();
        }

        private void Load()
        {
            this.Rules = new List<DesignRuleModel>();
            // Must come before the repository rules, because AddDefaultTrigger attaches to
            // DefaultRule. The stored default rules' own match fields are not used; their triggers
            // take the fallback's Location, Contains, "*" and display.
            AddFallbackRule();
            // Passes true so that stored default rules come back as well.
            var rules = this.mRuleRepository.GetRules(true);
            foreach (var rule in rules)
            {
                //We explicitly added this above
                if (rule.IsDefault)
                {
                    AddDefaultTrigger(rule);
                    continue;
                }

                var guiRule = GetGuiRule(rule);
                AddTriggerToGuiRule(guiRule, rule);
            }
        }

        private void AddTriggerToGuiRule(DesignRuleModel guiRule, RadarRule rule)
        {
            var trigger = new DesignTriggerModel();
            // The rule's display id is looked up so that its factory can parse the rule's stored
            // configuration.
            var display = this.mRadarService.GetRadarDisplay(rule.DisplayId);
            trigger.DisplayConfiguration = rule.GetConfiguration(display.Factory);
            trigger.LeadTime = rule.LeadTime;
            guiRule.Triggers.Add(trigger);
        }

        private DesignRuleModel GetGuiRule(RadarRule rule)
        {
            // For example, Location Contains "Room A" and Location Contains "room a" on the same
            // display merge into one model with two triggers; the first rule's text is kept.
            var guiRule = this.Rules.FirstOrDefault(x => x.MatchField == rule.MatchField && String.Compare(x.MatchText, rule.MatchText, true) == 0 && x.MatchType == rule.MatchType && x.DisplayId == rule.DisplayId);
            if (guiRule == null)
            {
                guiRule = new DesignRuleModel();
                guiRule.MatchField = rule.MatchField;
                guiRule.MatchText = rule.MatchText;
                guiRule.MatchType = rule.MatchType;
                guiRule.DisplayId = rule.DisplayId;
                // New groups are added after the default rule, in repository order.
                this.Rules.Add(guiRule);
            }
            return guiRule;
        }

        private void AddDefaultTrigger(RadarRule rule)
        {
            var trigger = new DesignTriggerModel();
            var display = this.mRadarService.GetRadarDisplay(rule.DisplayId);
            trigger.DisplayConfiguration = rule.GetConfiguration(display.Factory);
            trigger.LeadTime = rule.LeadTime;
            this.DefaultRule.Triggers.Add(trigger);
        }

        private void AddFallbackRule()
        {
            // Uses "unknown" as the id when no default display is available.
            var displayId = this.mRadarService.GetDefaultDisplay()?.Id ?? "unknown";

            var rule = new DesignRuleModel
            {
                IsDefault = true,
                MatchField = RadarAppointmentField.Location,
                MatchType = MatchType.Contains,
                MatchText = "*",
                DisplayId = displayId
            };
            this.Rules.Add(rule);
        }

        public virtual void Save()
        {
            // The repository is cleared and rebuilt from the model. A rule with no triggers writes
            // nothing, so it does not come back on the next Load. For example, a default rule with
            // two triggers is stored as two RadarRules with IsDefault true.
            this.mRuleRepository.Clear();
            foreach (var rule in this.Rules)
            {
                foreach (var trigger in rule.Triggers)
                {
                    var repoRule = new RadarRule();
                    repoRule.IsDefault = rule.IsDefault;
                    repoRule.DisplayId = rule.DisplayId;
                    repoRule.MatchField = rule.MatchField;
                    repoRule.MatchType = rule.MatchType;
                    repoRule.MatchText = rule.MatchText;
                    repoRule.LeadTime = trigger.LeadTime;
                    repoRule.SetConfiguration(trigger.DisplayConfiguration);
                    this.mRuleRepository.AddRule(repoRule);
                }
            }
            // Persists the rebuilt list; the repository's Save also raises RulesChanged.
            this.mRuleRepository.Save();
        }
    }

    /// <summary>
    /// One match condition and target display, shared by all of its triggers.
    /// </summary>
    public class DesignRuleModel
    {
        private bool mIsDefault;
        private string mMatchText;
        private RadarAppointmentField mMatchField;
        private MatchType mMatchType;
        private string mDisplayId;
        private IList<DesignTriggerModel> mTriggers;

        public bool IsDefault
        {
            get { return mIsDefault; }
            set { mIsDefault = value; }
        }
        public string MatchText
        {
            get { return mMatchText; }
            set { mMatchText = value; }
        }

        public RadarAppointmentField MatchField
        {
            get { return mMatchField; }
            set { mMatchField = value; }
        }

        public MatchType MatchType
        {
            get { return mMatchType; }
            set { mMatchType = value; }
        }

        public string DisplayId
        {
            get { return mDisplayId; }
            set { mDisplayId = value; }
        }

        public IList<DesignTriggerModel> Triggers
        {
            get { return mTriggers; }
            set { mTriggers = value; }
        }

        public DesignRuleModel()
        {
            // Starts with an empty list, so Load and the editors can add triggers without a null
            // check.
            this.Triggers = new List<DesignTriggerModel>();
        }
    }

    /// <summary>
    /// One lead time with its display configuration, belonging to a DesignRuleModel.
    /// </summary>
    public class DesignTriggerModel
    {
        private TimeSpan mLeadTime;
        private RadarRuleDisplayConfig mDisplayConfiguration;

        public TimeSpan LeadTime
        {
            get { return mLeadTime; }
            set { mLeadTime = value; }
        }

        public RadarRuleDisplayConfig DisplayConfiguration
        {
            get { return mDisplayConfiguration; }
            set { mDisplayConfiguration = value; }
        }

    }
}
