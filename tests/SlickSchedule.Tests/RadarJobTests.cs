/*
 * Builds the shared radar container for the radar tests and runs timed checks against it.
 * RadarContainerTests redirects the profile home folder, the light's device list and the light's
 * log folder through environment variables. It registers the radar services, as one instance per
 * container where noted, and writes rules files in the XML form the repository reads. Dispose
 * publishes ShutdownEvent, disposes the container, restores XDG_DATA_HOME and clears the device
 * list. RadarJobTests waits in real time around an appointment and reads the light's log to see
 * which colours were driven, checks that a rewritten rules file is reloaded, and checks the
 * ribbon's configure button.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Jalvefen.Outlook.Modules.Common;
using Jalvefen.Outlook.Modules.Radar.Calendar;
using Jalvefen.Outlook.Modules.Radar.Displays;
using Jalvefen.Outlook.Modules.Radar.Models;
using Jalvefen.Outlook.Modules.Radar.Ribbons;
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Modules.Radar.Service;
using Jalvefen.Outlook.Modules.Radar.ViewModels;
using Jalvefen.Outlook.Modules.Radar.Views;
using Jalvefen.Outlook.Radar.BlinkOne;
using Jalvefen.Outlook.Radar.BlinkOne.Hardware;
using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.Outlook.Radar.Common.Service;
using Jalvefen.SlickSchedule.AddIn.Diagnostics;
using Jalvefen.SlickSchedule.AddIn.Logging;
using Jalvefen.SlickSchedule.AddIn.User;
using Jalvefen.SlickSchedule.Common.Events;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Outlook;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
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
    /// <summary>The radar as OutlookBootstrapper and RadarModule register it (less the WPF views),
    /// with a BlinkOne light (stand-in) and the profile's home folder in a temporary folder.</summary>
    public abstract class RadarContainerTests : IDisposable
    {
        /// <summary>
        /// This device id goes into BLINK1_DEVICES and into each rule's DisplayId, and it also
        /// names the light's log file.
        /// </summary>
        protected const string Light = "radar-light";
        /// <summary>
        /// Each test instance gets a fresh folder, since xUnit constructs the class once per test.
        /// </summary>
        protected readonly string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// This is read at field initialization, before the constructor changes the variable, so
        /// Dispose can restore it.
        /// </summary>
        private readonly string oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        protected readonly UnityContainer container = new UnityContainer();
        protected readonly RecordingUIHost host = new RecordingUIHost();

        protected RadarContainerTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", temp);
            Environment.SetEnvironmentVariable("BLINK1_DEVICES", Light);
            Environment.SetEnvironmentVariable("BLINK1_LOG_DIR", temp);
            // One aggregator instance means the services and Dispose's ShutdownEvent publish and
            // subscribe on the same events.
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IUIHost>(host);
            container.RegisterType<IBlinkOneFactory, BlinkOneFactory>();
            // This is a named registration; the unnamed RadarDisplayFactory registration further
            // down maps to DetachedRadarDisplayFactory instead.
            container.RegisterType<RadarDisplayFactory, BlinkOneRadarDisplayFactory>("BlinkOne");
            container.RegisterType<IUserProfileService, UserProfileService>();
            container.RegisterType<IRuntimeDetails, RuntimeDetails>();
            container.RegisterType<ILoggingService, Log4NetLoggingService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IFileSystem, WindowsFileSystem>(new ContainerControlledLifetimeManager());
            new CommonModule(container).Initialize();
            // With ContainerControlledLifetimeManager, every resolve of the repository, service
            // and monitor returns one shared instance for this container.
            container.RegisterType<IRadarRuleRepository, RadarRuleRepository>(new ContainerControlledLifetimeManager());
            container.RegisterType<IRadarService, RadarService>(new ContainerControlledLifetimeManager());
            container.RegisterType<ICalendarMonitor, OutlookCalendarMonitor>(new ContainerControlledLifetimeManager());
            container.RegisterType<DisplayDriverFactory>();
            container.RegisterType<DesignConfigurationModel>();
            container.RegisterType<IViewModel<DesignRuleModel>, DesignRuleViewModel>();
            container.RegisterType<IViewModel<DesignTriggerModel>, DesignTriggerViewModel>();
            container.RegisterType<RadarDisplayFactory, DetachedRadarDisplayFactory>();
            // The container is handed to RadarDisplayFactory before any test resolves a display.
            RadarDisplayFactory.Initialize(container);
            // The home folder under the redirected XDG_DATA_HOME is created so WriteRules can save
            // into it.
            Directory.CreateDirectory(new UserProfileService().HomeFolder);
        }

        /// <summary>
        /// Each colour becomes a 300 ms Preset step, which is the 300 seen in the light log's
        /// FadeToColor lines.
        /// </summary>
        protected static XElement Rule(string text, string field, string type, string leadTime, params string[] colours)
        {
            return new XElement("Rule", new XElement("DisplayId", Light), new XElement("LeadTime", leadTime),
                new XElement("MatchText", text), new XElement("MatchType", type), new XElement("MatchField", field),
                new XElement("DisplayConfiguration", new XElement("BlinkOne", new XElement("Pattern",
                    colours.Select(c => new XElement("Preset", new XAttribute("color", c), new XAttribute("durationMS", 300)))))));
        }

        protected void WriteRules(params XElement[] rules)
        {
            new XDocument(new XElement("Rules", rules)).Save(RulesFile);
        }

        protected string RulesFile => Path.Combine(new UserProfileService().HomeFolder, "DisplaySchedule.xml");

        public void Dispose()
        {
            // ShutdownEvent is published on the container's aggregator before the container is
            // disposed.
            container.Resolve<IEventAggregator>().GetEvent<ShutdownEvent>().Publish("test done");
            container.Dispose();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
            Environment.SetEnvironmentVariable("BLINK1_DEVICES", null);
        }
    }

    [Collection("XDG_DATA_HOME")]
    public class RadarJobTests : RadarContainerTests
    {
        private string LightLog()
        {
            // The light's log is blink1-<id>.log in BLINK1_LOG_DIR; the method returns an empty
            // string until that file exists.
            var path = Path.Combine(temp, "blink1-" + Light + ".log");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        private static void SleepUntil(DateTime time)
        {
            // Sleeps until the given local time, or returns at once if that time has passed.
            Thread.Sleep(time - DateTime.Now > TimeSpan.Zero ? time - DateTime.Now : TimeSpan.Zero);
        }

        [Fact]
        public void FirstRulesColoursLightAtItsLeadTimeAndGoOffAfterTheAppointment()
        {
            // The first rule fires 2 s ahead and plays red then blue; the second matches Location
            // starting with "Room 9", fires 5 minutes ahead, and shows green.
            WriteRules(Rule("review", "Subject", "Contains", "00:00:02", "#FF0000", "blue"),
                Rule("Room 9", "Location", "StartsWith", "00:05:00", "green"));
            var outlook = new OutlookApplication("me@example.com");
            // An account with no calendar of its own is skipped.
            outlook.HostSession.OtherAccounts.Add("home@example.net");
            // Timeline: the review starts 4 s from now and lasts 3 s, so its rule fires about 2 s
            // from now. At start−3 s nothing has faded, by start−1 s both colours have played, and
            // by start+4 s the light is stopped, set to black and disposed.
            var start = DateTime.Now.AddSeconds(4);
            outlook.Calendar.Add(new HostAppointment(outlook) { Subject = "Project Review", Start = start, End = start.AddSeconds(3) });
            // This appointment is three hours away with a 5-minute lead, so its green (#008000)
            // must never reach the light.
            outlook.Calendar.Add(new HostAppointment(outlook) { Subject = "Planning", Location = "Room 9", Start = start.AddHours(3), Duration = 30 });
            container.Resolve<IOutlookAdapter>().Initialize(outlook);
            // Resolving the service is the only step this test takes to bring the radar up.
            container.Resolve<IRadarService>();

            SleepUntil(start.AddSeconds(-3));
            Assert.DoesNotContain("FadeToColor", LightLog());
            SleepUntil(start.AddSeconds(-1));
            Assert.Contains("FadeToColor 300 #FF0000", LightLog());
            Assert.Contains("FadeToColor 300 #0000FF", LightLog());
            SleepUntil(start.AddSeconds(4));
            var log = LightLog();
            // Stripping \r makes the expected ending match on either line-ending style.
            Assert.EndsWith("StopPlayingPreset\nSetColor #000000\nDispose\n", log.Replace("\r", ""));
            Assert.DoesNotContain("#008000", log);
        }

        [Fact]
        public void ChangedRulesFileIsReloadedWithoutItsInvalidRulesAndRulesChangedRaised()
        {
            WriteRules(Rule("review", "Subject", "Contains", "00:00:02", "red"), Rule("Room 9", "Location", "StartsWith", "00:05:00", "green"));
            var repository = container.Resolve<IRadarRuleRepository>();
            Assert.Empty(repository.GetDefaultRules());
            Assert.Equal(2, repository.GetRules(true).Count());
            var changed = new ManualResetEventSlim();
            // The handler is added after the first load, so only the rewrite can set the event.
            repository.RulesChanged += (sender, e) => changed.Set();

            // "soon" is not a valid lead time, so after reloading only the review rule should
            // remain.
            WriteRules(Rule("review", "Subject", "Contains", "00:00:02", "red"), Rule("Room 9", "Location", "StartsWith", "soon", "green"));

            Assert.True(changed.Wait(TimeSpan.FromSeconds(10)));
            // Polls for up to 50 × 100 ms = 5 s, in case the rule count has not settled when
            // RulesChanged fires.
            for (var i = 0; i < 50 && repository.GetRules(true).Count() != 1; i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("review", repository.GetRules(true).Single().MatchText);
        }

        [Theory]
        [InlineData(Light, true)]
        [InlineData("", false)]
        public void ConfigureRadarButtonOpensTheConfigurationAndIsDisabledForADetachedDisplay(string lights, bool enabled)
        {
            // This replaces the base device list: with "" there is no light and the button is
            // disabled, yet onAction must still open the configuration view.
            Environment.SetEnvironmentVariable("BLINK1_DEVICES", lights);
            WriteRules(Rule("review", "Subject", "Contains", "00:00:02", "red"));
            container.Resolve<IOutlookAdapter>().Initialize(new OutlookApplication("me@example.com"));
            container.Resolve<RadarRibbonProvider>();
            var ribbon = new RibbonHost(container.Resolve<IRibbonService>());

            // Both callbacks are routed by control id through the RibbonHost, as Office would call
            // them.
            Assert.Equal(enabled, ribbon.Call("Microsoft.Outlook.Explorer", "ConfigureRadarButton", "getEnabled", null));
            ribbon.Call("Microsoft.Outlook.Explorer", "ConfigureRadarButton", "onAction", null);
            Assert.Equal(RadarViews.ConfigurationView, host.ShownView);
        }
    }
}
