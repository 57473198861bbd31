using System;
using System.IO;
using DateExtractor;
using Jalvefen.Outlook.Modules.Common;
using Jalvefen.Outlook.Modules.Common.Ribbons;
using Jalvefen.Outlook.Modules.SlickSchedule;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
using Jalvefen.SlickSchedule.Common.Settings;
using Jalvefen.SlickSchedule.Common.Updates;
using Microsoft.Practices.Unity;
using Xunit;

namespace SlickSchedule.Tests
{
    public class RibbonJobTests
    {
        [Fact]
        public void ExplorerRibbonMergesSlickScheduleControlsWithRoutedCallbacks()
        {
            var container = new UnityContainer();
            new CommonModule(container).Initialize();
            new SlickScheduleModule(container).Initialize();

            var xml = ((RibbonService)container.Resolve<IRibbonService>()).GetCustomUI("Microsoft.Outlook.Explorer");

            Assert.Contains("customui", xml);
            Assert.Contains("RibbonCallback_onAction", xml);
            Assert.DoesNotContain("onAction=\"OnSlickScheduleClick\"", xml);
        }
    }

    public class DateFinderTests
    {
        [Fact]
        public void FindsTheWrittenMeetingDateAndTime()
        {
            var finder = new DateFinder(2027);
            finder.RemovalExpressions.Add(DateFinder.EmailHeaderRegex);
            finder.LoadText("From: someone\r\nSent: 1 January 2020\r\n\r\nLet us meet on March 3, 2027 at 2:30 PM.");

            Assert.Equal(new DateTime(2027, 3, 3, 14, 30, 0), finder.Execute());
        }
    }

    public class UpdateCheckTests
    {
        private static bool CheckFeed(string title, Version running)
        {
            var feed = Path.GetTempFileName();
            File.WriteAllText(feed, "<rss><channel><item><title>" + title + "</title></item></channel></rss>");
            new SlickScheduleSettings().UpdateFeedUrl = new Uri(feed).AbsoluteUri;
            return new UpdateChecker(running, new WebRssContentProvider()).IsUpdateAvailable();
        }

        [Fact]
        public void NewerVersionInFeedIsAnUpdateAndOlderIsNot()
        {
            Assert.True(CheckFeed("SlickSchedule 2.1.0", new Version(2, 0, 0)));
            Assert.False(CheckFeed("SlickSchedule 1.9.0", new Version(2, 0, 0)));
        }
    }
}
