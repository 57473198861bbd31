/*
 * Prism module that, when initialized, registers the radar repository, service, calendar monitor,
 * display factories and design view models in the shared Unity container. It then creates the
 * radar service and ribbon provider and maps the configuration views onto view keys. Registration
 * runs inside one try block, so an exception is logged and every step after the failing one is
 * skipped, while Initialize itself still returns normally.
 */
using Jalvefen.Outlook.Radar.Common.Service;
using Jalvefen.SlickSchedule.Common.Logging;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using System;
using Jalvefen.Outlook.Modules.Radar.Calendar;
using Jalvefen.Outlook.Modules.Radar.Displays;
using Jalvefen.Outlook.Modules.Radar.ViewModels;
using Jalvefen.Outlook.Modules.Radar.Views;
using Jalvefen.Outlook.Modules.Radar.Models;
using Jalvefen.SlickSchedule.Common.Views;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Jalvefen.Outlook.Modules.Radar.Rules;
using Jalvefen.Outlook.Modules.Radar.Service;
using Jalvefen.Outlook.Modules.Radar.Ribbons;
using Jalvefen.Outlook.Radar.Common.Display;

namespace Jalvefen.Outlook.Modules.Radar
{
    public class RadarModule : IModule
    {
        private IUnityContainer m_container;
        private ILogger m_logger;
        private RadarRibbonProvider m_ribbonProvider;

        /// <summary>
        /// The container is required and is kept for Initialize, which does all registration.
        /// </summary>
        public RadarModule(IUnityContainer container)
        {
            if (container == null)
                throw new ArgumentNullException("container");
            m_container = container;
        }

        public void Initialize()
        {
            // Resolved outside the try block, so a missing logging service throws out of
            // Initialize instead of being logged.
            m_logger = m_container.Resolve<ILoggingService>().GetLogger("RadarModule");

            try
            {
                // ContainerControlledLifetimeManager makes each of these three a single shared
                // instance per container, so every consumer resolving the interface gets the same
                // object.
                m_container.RegisterType<IRadarRuleRepository, RadarRuleRepository>(new ContainerControlledLifetimeManager());

                m_container.RegisterType<IRadarService, RadarService>(new ContainerControlledLifetimeManager());

                m_container.RegisterType<ICalendarMonitor, OutlookCalendarMonitor>(new ContainerControlledLifetimeManager());

                m_container.RegisterType<DisplayDriverFactory>();

                m_container.RegisterType<DesignConfigurationModel>();
                m_container.RegisterType<IViewModel<DesignRuleModel>, DesignRuleViewModel>();
                m_container.RegisterType<IViewModel<DesignTriggerModel>, DesignTriggerViewModel>();

                m_container.RegisterType<RadarDisplayFactory, DetachedRadarDisplayFactory>();
                // Static setup that receives the container; it follows the mapping above, which
                // makes resolving RadarDisplayFactory yield DetachedRadarDisplayFactory.
                RadarDisplayFactory.Initialize(m_container);

                m_container.Resolve<IRadarService>(); // resolved here so the service starts at startup
                // Kept in a field so the module holds a reference to the ribbon provider for as
                // long as the module lives.
                m_ribbonProvider = m_container.Resolve<RadarRibbonProvider>();

                //registered view stuff

                var viewFactory = m_container.Resolve<IViewFactory>();

                viewFactory.RegisterView(RadarViews.ConfigurationView, typeof(ConfigurationView));
                // The "configure" key is the one DesignTriggerViewModel passes to ShowModelModal,
                // which ties a DesignTriggerModel to DesignTriggerConfigurationView.
                viewFactory.RegisterModelView<DesignTriggerModel>("configure", typeof(DesignTriggerConfigurationView));
            }
            catch (Exception ex)
            {
                m_logger.Error(ex, "Failed initialization");
            }
        }
    }
}
