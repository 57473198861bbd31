/*
 * Exercises rule configuration on the radar container from RadarContainerTests.
 * DesignConfigurationModel loads the rules file and groups rules that share field and match text
 * (ignoring case) into one rule with several triggers; Save writes one Rule element back per
 * trigger. The configuration view models must add and remove rules and triggers in step with that
 * model. The BlinkOne pattern editor must report bad step values as errors, and
 * DisplayDriver.MergeBlock must fit overlapping schedule blocks together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Jalvefen.Outlook.Modules.Common;
using Jalvefen.Outlook.Modules.Radar.Calendar;
using Jalvefen.Outlook.Modules.Radar.Displays;
using Jalvefen.Outlook.Modules.Radar.Models;
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Modules.Radar.Service;
using Jalvefen.Outlook.Modules.Radar.ViewModels;
using Jalvefen.Outlook.Radar.BlinkOne;
using Jalvefen.Outlook.Radar.BlinkOne.Hardware;
using Jalvefen.Outlook.Radar.BlinkOne.ViewModels;
using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.Outlook.Radar.Common.Service;
using Jalvefen.SlickSchedule.AddIn.Diagnostics;
using Jalvefen.SlickSchedule.AddIn.Logging;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Outlook;
using Jalvefen.SlickSchedule.Common.Platform;
using Jalvefen.SlickSchedule.Common.Runtime;
using Jalvefen.SlickSchedule.Common.UIHost;
using Jalvefen.SlickSchedule.Common.User;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Microsoft.Practices.Unity;
using OutlookHost;
using Prism.Events;
using Xunit;

namespace SlickSchedule.Tests
{
    [Collection("XDG_DATA_HOME")]
    public class RadarConfigurationTests : RadarContainerTests
    {
        /// <summary>
        /// Each test starts with the Outlook adapter initialized on an empty application, before it
        /// resolves the model or any service.
        /// </summary>
        public RadarConfigurationTests()
        {
            container.Resolve<IOutlookAdapter>().Initialize(new OutlookApplication("me@example.com"));
        }

        [Fact]
        public void StoredRulesGroupIntoTriggersAndSaveWritesOneRulePerTriggerToTheRulesFile()
        {
            // A rule with match text "*" and IsDefault set becomes the model's DefaultRule.
            var fallback = Rule("*", "Location", "Contains", "00:00:00", "#FF0000");
            fallback.Add(new XAttribute("IsDefault", true));
            // The last element holds only a DisplayId and is left out of the model.
            WriteRules(fallback,
                Rule("Room A", "Location", "Contains", "00:05:00", "#00FF00"),
                Rule("room a", "Location", "Contains", "00:15:00", "#0000FF"),
                Rule("Room A", "Subject", "Contains", "00:10:00", "#FFFFFF"),
                new XElement("Rule", new XElement("DisplayId", Light)));

            var model = container.Resolve<DesignConfigurationModel>();

            // The three rules are the fallback, Room A by Location and Room A by Subject: "Room A"
            // and "room a" on Location merge, and the bare element is dropped.
            Assert.Equal(3, model.Rules.Count);
            Assert.Equal("#FF0000", ((BlinkOneRuleDisplayConfig)model.DefaultRule.Triggers.Single().DisplayConfiguration).Pattern.Single().Color);
            var room = model.Rules.Single(r => !r.IsDefault && r.MatchField == RadarAppointmentField.Location);
            // The merged rule holds triggers of 5 then 15 minutes, and each keeps its own pattern
            // colour.
            Assert.Equal(new[] { 5.0, 15.0 }, room.Triggers.Select(t => t.LeadTime.TotalMinutes));
            Assert.Equal("#0000FF", ((BlinkOneRuleDisplayConfig)room.Triggers[1].DisplayConfiguration).Pattern.Single().Color);

            // Removing a rule from the model's collection is enough for Save to leave it out.
            model.Rules.Remove(model.Rules.Single(r => r.MatchField == RadarAppointmentField.Subject));
            room.Triggers[0].LeadTime = TimeSpan.FromMinutes(20);
            model.Save();

            var saved = XDocument.Load(RulesFile).Root.Elements("Rule").ToList();
            // The saved file holds the default first and then one element per trigger. Both
            // triggers of the merged rule are written with the first spelling, "Room A". The
            // edited 20 minutes replaces 5, and the 15-minute trigger keeps #0000FF.
            Assert.Equal(new[] { "true", "false", "false" }, saved.Select(r => (string)r.Attribute("IsDefault")));
            Assert.Equal(new[] { "*", "Room A", "Room A" }, saved.Select(r => (string)r.Element("MatchText")));
            Assert.Equal(new[] { "00:00:00", "00:20:00", "00:15:00" }, saved.Select(r => (string)r.Element("LeadTime")));
            Assert.Equal("#0000FF", (string)saved[2].Descendants("Preset").Single().Attribute("color"));
        }

        [Fact]
        public void ConfigurationAddsAndRemovesRulesAndTriggersInStepWithTheSavedModel()
        {
            // With no rules file yet, the model holds only the default rule, as the check after
            // removal shows.
            var config = container.Resolve<ConfigurationViewModel>();
            config.AddDesignRuleCommand.Execute(null);
            var rule = (DesignRuleViewModel)config.Rules.Last();
            Assert.True(rule.IsExpanded);
            Assert.Same(rule.Model, config.Model.Rules.Last());
            // Per the saved element checked below, a new rule matches Subject with Contains, so
            // only the text needs setting.
            rule.MatchText = "Standup";
            rule.AddTriggerCommand.Execute(null);
            // Both added triggers start with a 60-minute lead time and a BlinkOne pattern.
            rule.AddTriggerCommand.Execute(null);
            Assert.Equal(TimeSpan.FromMinutes(60), rule.Model.Triggers[0].LeadTime);
            Assert.IsType<BlinkOneRuleDisplayConfig>(rule.Model.Triggers[0].DisplayConfiguration);

            // Removing a trigger's view model must also remove its model, leaving only the second
            // trigger.
            rule.Triggers.RemoveAt(0);
            Assert.Same(rule.Triggers.Single().Model, rule.Model.Triggers.Single());
            // Accepting saves the model, and only the new rule is written, with its first five
            // elements in the order DisplayId, LeadTime, MatchText, MatchType, MatchField.
            config.AcceptCommand.Execute(null);
            Assert.True(config.AcceptRequested);
            var saved = XDocument.Load(RulesFile).Root.Elements("Rule").Single();
            Assert.Equal(new[] { Light, "01:00:00", "Standup", "Contains", "Subject" }, saved.Elements().Take(5).Select(e => e.Value));

            // After removal only the default rule is left, and accepting then writes no Rule
            // elements.
            config.RemoveDesignRuleCommand.Execute(rule);
            Assert.DoesNotContain(rule.Model, config.Model.Rules);
            Assert.True(config.Rules.Single().Model.IsDefault);
            config.AcceptCommand.Execute(null);
            Assert.Empty(XDocument.Load(RulesFile).Root.Elements("Rule"));
        }

        [Fact]
        public void BadColourOrDurationInAPatternStepIsReportedAsTheEditorsError()
        {
            // The editor starts on an empty pattern, so the transition it adds appears in both the
            // editor and the pattern.
            var pattern = new BlinkOneRuleDisplayConfig();
            var editor = container.Resolve<BlinkOneConfigurationViewModel>();
            editor.Initialize(pattern);
            editor.AddTransitionCommand.Execute(null);
            var step = (BlinkOneDevicePresetViewModel)editor.Transitions.Single();
            Assert.Same(step.Model, pattern.Pattern.Single());

            step.Color = "blurple";
            // The indexer gives per-property error text: non-empty for the bad colour, empty for
            // the untouched duration.
            Assert.NotEmpty(step["Color"]);
            Assert.Empty(step["Milliseconds"]);
            // The editor's Error reflects its steps' errors, so a valid name such as "red" clears
            // both.
            Assert.NotEmpty(editor.Error);
            step.Color = "red";
            Assert.Empty(step["Color"]);
            Assert.Empty(editor.Error);

            step.Milliseconds = "soon";
            Assert.NotEmpty(step["Milliseconds"]);
            Assert.NotEmpty(editor.Error);
            // An unparsable duration is stored as int.MinValue in the model while the text is
            // reported as an error.
            Assert.Equal(int.MinValue, step.Model.Milliseconds);

            // Removing the step removes its model and its error with it.
            editor.Transitions.Remove(step);
            Assert.Empty(pattern.Pattern);
            Assert.Empty(editor.Error);
        }

        /// <summary>
        /// All blocks fall on the same UTC day, so only the hours and minutes matter to the merge.
        /// </summary>
        private static DisplayScheduleBlock Block(string name, int startHour, int startMinute, int endHour, int endMinute) =>
            new DisplayScheduleBlock
            {
                Rule = new RadarRule { MatchText = name },
                StartUTC = new DateTime(2027, 3, 1, startHour, startMinute, 0, DateTimeKind.Utc),
                EndUTC = new DateTime(2027, 3, 1, endHour, endMinute, 0, DateTimeKind.Utc)
            };

        [Fact]
        public void MergedShorterBlocksSplitOrTrimTheLongerBlocksTheyOverlap()
        {
            // The driver is built for the light that the base class puts in BLINK1_DEVICES.
            var display = container.Resolve<IRadarService>().GetRadarDisplay(Light);
            var driver = container.Resolve<DisplayDriverFactory>().CreateDisplayDriver(display);
            var schedule = new List<DisplayScheduleBlock>();

            // Longest first, as Refresh merges them: the 20-minute block splits the hour, the
            // 15-minute one trims the 20-minute block and the hour's second piece, and the
            // 10-minute one ending where the schedule starts goes in front.
            driver.MergeBlock(Block("hour", 9, 0, 10, 0), schedule);
            driver.MergeBlock(Block("twenty", 9, 10, 9, 30), schedule);
            driver.MergeBlock(Block("fifteen", 9, 25, 9, 40), schedule);
            driver.MergeBlock(Block("early", 8, 50, 9, 0), schedule);

            // Trace: the hour 09:00-10:00 is cut by twenty into 09:00-09:10 and 09:30-10:00;
            // fifteen trims twenty to 09:10-09:25 and the second piece to 09:40-10:00; early is
            // placed before 09:00.
            Assert.Equal(new[] { "early 08:50-09:00", "hour 09:00-09:10", "twenty 09:10-09:25", "fifteen 09:25-09:40", "hour 09:40-10:00" },
                schedule.Select(b => $"{b.Rule?.MatchText} {b.StartUTC:HH:mm}-{b.EndUTC:HH:mm}"));
        }
    }
}
