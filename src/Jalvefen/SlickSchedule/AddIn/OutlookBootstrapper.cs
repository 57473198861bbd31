/*
 * Prism bootstrapper that fills a Unity container for the add-in and lists three modules in the
 * catalog. The container gets the UI host instance passed to the constructor and a named radar
 * display factory. It also gets the user profile, runtime, logging and file-system services, and
 * holds the last two as single shared instances.
 */
using Jalvefen.SlickSchedule.AddIn.Diagnostics;
using Jalvefen.SlickSchedule.AddIn.Logging;
using Jalvefen.SlickSchedule.AddIn.User;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.SlickSchedule.Common.Runtime;
using Jalvefen.SlickSchedule.Common.UIHost;
using Jalvefen.SlickSchedule.Common.User;
using Prism.Unity;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using Prism.Mvvm;
using Jalvefen.Outlook.Modules.Common;
using Jalvefen.Outlook.Modules.Radar;
using Jalvefen.Outlook.Modules.SlickSchedule;
using Jalvefen.SlickSchedule.Common.Platform;
using Jalvefen.Outlook.Radar.BlinkOne.Hardware;
using Jalvefen.Outlook.Radar.BlinkOne;
using Jalvefen.Outlook.Radar.Common.Display;

namespace Jalvefen.SlickSchedule.AddIn
{
    public class OutlookBootstrapper : UnityBootstrapper
    {
        private ILogger logger;
        private readonly IUIHost uiHost;

        public OutlookBootstrapper(IUIHost uiHost)
        {
            this.uiHost = uiHost;
        }

        /// <summary>
        /// Each module is named by its type's short name, such as CommonModule, and is located by
        /// its assembly-qualified name.
        /// </summary>
        protected override void ConfigureModuleCatalog()
        {
            var commonModuleTypeInfo = typeof(CommonModule);
            ModuleCatalog.AddModule(new ModuleInfo(commonModuleTypeInfo.Name, commonModuleTypeInfo.AssemblyQualifiedName));

            var slickScheduleModuleInfo = typeof(SlickScheduleModule);
            ModuleCatalog.AddModule(new ModuleInfo(slickScheduleModuleInfo.Name, slickScheduleModuleInfo.AssemblyQualifiedName));

            var radarModuleInfo = typeof(RadarModule);
            ModuleCatalog.AddModule(new ModuleInfo(radarModuleInfo.Name, radarModuleInfo.AssemblyQualifiedName));
        }

        protected override void ConfigureViewModelLocator()
        {
            // View models are built by the container, so their constructor dependencies are
            // injected.
            ViewModelLocationProvider.SetDefaultViewModelFactory((type) => Container.Resolve(type));
        }
        
        protected override void ConfigureContainer()
        {
            // Keeps Prism's own registrations in place before the add-in's are added.
            base.ConfigureContainer();

            Container.RegisterInstance(uiHost);
            Container.RegisterType<IBlinkOneFactory, BlinkOneFactory>();
            // Only a resolve by the name BlinkOne returns this factory.
            Container.RegisterType<RadarDisplayFactory, BlinkOneRadarDisplayFactory>("BlinkOne");
            
            Container.RegisterType<IUserProfileService, UserProfileService>();
            Container.RegisterType<IRuntimeDetails, RuntimeDetails>();            
            // One instance per container, so the log4net setup in its constructor runs once.
            Container.RegisterType<ILoggingService, Log4NetLoggingService>(new ContainerControlledLifetimeManager() );
            Container.RegisterType<IFileSystem, WindowsFileSystem>(new ContainerControlledLifetimeManager() );

            // Resolving here builds the logging service at once, which creates the log folder and
            // writes the startup banner.
            logger = Container.Resolve<ILoggingService>().GetLogger("OutlookBootstrapper");
        }
    }
}
