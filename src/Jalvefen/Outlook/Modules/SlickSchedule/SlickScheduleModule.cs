/*
 * Prism module setup: Initialize maps ISlickScheduleService to SlickScheduleService in the Unity
 * container and then resolves the ribbon provider. The order matters, because the provider's
 * constructor needs that service and subscribes to clipboard updates.
 */
using Jalvefen.Outlook.Modules.SlickSchedule.Ribbons;
using Jalvefen.Outlook.Modules.SlickSchedule.Service;
using Microsoft.Practices.Unity;
using Prism.Modularity;

namespace Jalvefen.Outlook.Modules.SlickSchedule
{
    public class SlickScheduleModule : IModule
    {
        private IUnityContainer container;
        private SlickScheduleRibbonProvider ribbonProvider;

        public SlickScheduleModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            // Register all of the needed Services with the container
            container.RegisterType<ISlickScheduleService, SlickScheduleService>();

            ribbonProvider = container.Resolve<SlickScheduleRibbonProvider>();
        }
    }
}
