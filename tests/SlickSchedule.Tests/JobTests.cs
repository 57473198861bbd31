/*
 * Checks the ribbon wiring on a bare Unity container. The common and schedule modules are
 * initialized directly, and the explorer ribbon XML from the ribbon service must route each
 * onAction through a generic RibbonCallback handler instead of the module's own method name. A
 * RibbonHost over the same service then dispatches checkBox and dropDown callbacks by ribbon id,
 * control id and callback name.
 */
using System.Collections.Generic;
using System.Drawing;
using Jalvefen.Outlook.Modules.Common;
using Jalvefen.Outlook.Modules.Common.Ribbons;
using Jalvefen.Outlook.Modules.SlickSchedule;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
using Microsoft.Practices.Unity;
using OutlookHost;
using Xunit;

namespace SlickSchedule.Tests
{
    public class RibbonJobTests
    {
        [Fact]
        public void ExplorerRibbonMergesSlickScheduleControlsWithRoutedCallbacks()
        {
            // Both modules run on the same container, and the ribbon service is resolved only
            // after both have initialized.
            var container = new UnityContainer();
            new CommonModule(container).Initialize();
            new SlickScheduleModule(container).Initialize();

            // The cast reaches GetCustomUI on the concrete RibbonService; the argument is Office's
            // ribbon id for the Outlook main window.
            var xml = ((RibbonService)container.Resolve<IRibbonService>()).GetCustomUI("Microsoft.Outlook.Explorer");

            Assert.Contains("customui", xml);
            Assert.Contains("RibbonCallback_onAction", xml);
            // The module's own handler name must be replaced in the merged XML, not kept beside
            // the routed one.
            Assert.DoesNotContain("onAction=\"OnSlickScheduleClick\"", xml);
        }

        /// <summary>A module's checkBox and dropDown, whose callbacks Office calls with the pressed
        /// state and for an integer.</summary>
        private class CheckBoxAndDropDownProvider : RibbonProviderBase
        {
            /// <summary>
            /// Maps only the explorer ribbon id to TestRibbon.xml, so it supplies no XML for other
            /// ribbon ids.
            /// </summary>
            public CheckBoxAndDropDownProvider(IRibbonService ribbonService)
                : base(ribbonService, new Dictionary<string, string> { { "Microsoft.Outlook.Explorer", "TestRibbon.xml" } })
            {
            }

            public override bool CanProvideImage(string imageName) => false;

            public override Bitmap GetRibbonImage(string imageName) => null;
        }

        [Fact]
        public void CheckBoxActionTakesThePressedStateAndSelectedIndexIsAnInteger()
        {
            var container = new UnityContainer();
            new CommonModule(container).Initialize();
            // The provider is built and never stored, so this test relies on the base constructor
            // to hand it to the ribbon service.
            new CheckBoxAndDropDownProvider(container.Resolve<IRibbonService>());
            var ribbon = new RibbonHost(container.Resolve<IRibbonService>());

            Assert.Contains("onAction=\"RibbonCallback_onAction_toggleButton\"", ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
            // The extra true is the pressed state; the test only requires that the call completes.
            ribbon.Call("Microsoft.Outlook.Explorer", "RemindCheckBox", "onAction", null, true);
            // Assert.Equal compares as object here, so only a boxed int 0 passes; a long or a
            // string "0" would fail.
            Assert.Equal(0, ribbon.Call("Microsoft.Outlook.Explorer", "SizeDropDown", "getSelectedItemIndex", null));
        }
    }
}
