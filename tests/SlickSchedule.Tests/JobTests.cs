using System;
using DateExtractor;
using Jalvefen.Outlook.Modules.Common;
using Jalvefen.Outlook.Modules.Common.Ribbons;
using Jalvefen.Outlook.Modules.SlickSchedule;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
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
}
