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
}
