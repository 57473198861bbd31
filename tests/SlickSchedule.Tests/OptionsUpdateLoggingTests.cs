/*
 * Covers the update check and the log file. UpdateServiceTests points the persisted feed URL at a
 * temporary RSS file and checks whether the update service asks the recording host to show an
 * UpdateAvailableForm, given the host's version of 2.0.0. LoggingTests moves XDG_DATA_HOME to a
 * fresh folder and reads the log file that the logging service writes under the profile's home
 * folder. Both classes are in the XDG_DATA_HOME collection, so xUnit does not run them at the same
 * time as other tests that change that variable.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Jalvefen.Outlook.Modules.Common;
using Jalvefen.SlickSchedule.AddIn.Diagnostics;
using Jalvefen.SlickSchedule.AddIn.Logging;
using Jalvefen.SlickSchedule.AddIn.User;
using Jalvefen.SlickSchedule.Common.Platform;
using Jalvefen.SlickSchedule.Common.Runtime;
using Jalvefen.SlickSchedule.Common.Settings;
using Jalvefen.SlickSchedule.Common.UIHost;
using Jalvefen.SlickSchedule.Common.Updates;
using Microsoft.Practices.Unity;
using Xunit;

namespace SlickSchedule.Tests
{
    /// <summary>Stands in for ThisAddIn's dialogs: records what the add-in asks to show.</summary>
    public class RecordingUIHost : IUIHost
    {
        /// <summary>
        /// Holds the last form passed to ShowDialog and stays null until one is shown, which is
        /// what the "shows nothing" tests check.
        /// </summary>
        public Form Shown;
        public string ShownView;
        /// <summary>
        /// Feed titles are compared with this version: 2.1.0 counts as newer, 1.9.0 as older.
        /// </summary>
        public Version ApplicationVersion => new Version(2, 0, 0);
        /// <summary>
        /// Records the form without displaying it and answers Cancel.
        /// </summary>
        public DialogResult ShowDialog(Form winForm) { Shown = winForm; return DialogResult.Cancel; }
        public bool? ShowModelModal(string viewLabel, object model) => null;
        public bool? ShowViewModal(string viewName, object ownerViewModel) { ShownView = viewName; return null; }
    }

    // Mono keeps the user settings under XDG_DATA_HOME too, which the logging test moves.
    [Collection("XDG_DATA_HOME")]
    public class UpdateServiceTests : IDisposable
    {
        /// <summary>
        /// Used to read the feed URL before each test, and in Dispose to restore it and turn update
        /// checks back on.
        /// </summary>
        private readonly SlickScheduleSettings saved = new SlickScheduleSettings();
        private readonly string savedUrl;
        private readonly RecordingUIHost host = new RecordingUIHost();
        private readonly IUpdateService service;

        public UpdateServiceTests()
        {
            // xUnit builds a new instance for each test, so the URL is captured and restored
            // around every test.
            savedUrl = saved.UpdateFeedUrl;
            var container = new UnityContainer();
            new CommonModule(container).Initialize();
            container.RegisterInstance<IUIHost>(host);
            container.RegisterType<IRuntimeDetails, RuntimeDetails>();
            service = container.Resolve<IUpdateService>();
        }

        public void Dispose()
        {
            saved.UpdateFeedUrl = savedUrl;
            saved.CheckForUpdates = true;
        }

        private static void Feed(string content)
        {
            var feed = Path.GetTempFileName();
            File.WriteAllText(feed, content);
            new SlickScheduleSettings().UpdateFeedUrl = new Uri(feed).AbsoluteUri;
        }

        /// <summary>
        /// A minimal RSS document with one item whose title carries the version, e.g.
        /// "SlickSchedule 2.1.0".
        /// </summary>
        private static string Item(string title) =>
            "<rss><channel><item><title>" + title + "</title></item></channel></rss>";

        [Fact]
        public void StartupCheckShowsUpdateAvailableFormForANewerVersion()
        {
            Feed(Item("SlickSchedule 2.1.0"));
            // A zero delay lets the startup check run at once, and Wait blocks until it finishes
            // so the assertion sees its result.
            service.CheckForUpdatesAsync(TimeSpan.Zero).Wait();
            Assert.IsType<UpdateAvailableForm>(host.Shown);
        }

        [Fact]
        public void OlderOrUnreadableFeedShowsNothing()
        {
            Feed(Item("SlickSchedule 1.9.0"));
            // Two synchronous checks, one against an older version and one against content that is
            // not RSS; neither may show a form or throw.
            service.CheckForUpdates();
            Feed("not a feed");
            service.CheckForUpdates();
            Assert.Null(host.Shown);
        }

        [Fact]
        public void StartupCheckIsSkippedWhenTheSettingIsOff()
        {
            Feed(Item("SlickSchedule 2.1.0"));
            // This change is persisted; Dispose turns the setting back on for later tests.
            new SlickScheduleSettings().CheckForUpdates = false;
            service.CheckForUpdatesAsync(TimeSpan.Zero).Wait();
            Assert.Null(host.Shown);
        }
    }

    [Collection("XDG_DATA_HOME")]
    public class LoggingTests
    {
        [Fact]
        public void WritesTheBannerAndLoggedLinesToTheLogFileInTheHomeFolder()
        {
            // The old value is kept so that finally restores it even when an assertion fails.
            var oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            var temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", temp);
            try
            {
                var profile = new UserProfileService();
                var logging = new Log4NetLoggingService(profile, new WindowsFileSystem(), new RuntimeDetails());
                logging.GetLogger("LoggingTests").Info("a logged line");
                // Disposing before reading lets the test open the file after the service is
                // finished with it.
                logging.Dispose();

                var text = File.ReadAllText(Path.Combine(profile.HomeFolder, "Logs", "SlickSchedule-Log.txt"));
                // The home folder must follow the redirected XDG_DATA_HOME, which places it under
                // the temp folder.
                Assert.StartsWith(temp, profile.HomeFolder);
                Assert.Contains("Starting  on " + Environment.MachineName, text);
                Assert.Contains("[LoggingTests] INFO  - a logged line", text);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
                // Removes the redirected folder together with the log file written inside it.
                Directory.Delete(temp, true);
            }
        }
    }
}
