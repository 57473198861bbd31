/*
 * Registers the Outlook-side implementations of shared services in the Unity container when Prism
 * initializes the module, then resolves the object monitor so it starts watching Outlook windows.
 * The registrations come before that resolve because the monitor's constructor needs
 * IOutlookAdapter already mapped.
 */
using System.Windows;
using Jalvefen.Outlook.Modules.Common.Ribbons;
using Jalvefen.Outlook.Modules.Common.VSTO;
using Jalvefen.Outlook.Modules.Common.Views;
using Jalvefen.SlickSchedule.Common.Outlook;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
using Jalvefen.SlickSchedule.Common.Time;
using Jalvefen.SlickSchedule.Common.Updates;
using Microsoft.Practices.Unity;
using Prism.Modularity;

namespace Jalvefen.Outlook.Modules.Common
{
	public class CommonModule : IModule
	{
		private readonly IUnityContainer m_container;
		private OutlookObjectMonitor m_outlookObjectMonitor;

		public CommonModule(IUnityContainer container)
		{
			m_container = container;
		}

		public void Initialize()
		{
			m_container.RegisterType<IClock, SystemClock>();
			
			// Types registered without a lifetime manager get a new instance on each resolve; the
			// ribbon service, Outlook adapter and view factory are container-controlled, so every
			// resolver shares one instance.
			m_container.RegisterType<IRibbonService, RibbonService>(new ContainerControlledLifetimeManager());
			m_container.RegisterType<IOutlookAdapter, OutlookAdapter>(new ContainerControlledLifetimeManager());

			m_container.RegisterType<Jalvefen.SlickSchedule.Common.ViewModels.IViewModelFactory, Jalvefen.Outlook.Modules.Common.ViewModels.ViewModelFactory>();

			m_container.RegisterType<Jalvefen.SlickSchedule.Common.Views.IViewFactory, Jalvefen.Outlook.Modules.Common.Views.ViewFactory>(
				new ContainerControlledLifetimeManager());

			m_container.RegisterType<Jalvefen.SlickSchedule.Common.Updates.IUpdateService,
				Jalvefen.Outlook.Modules.Common.Updates.UpdateService>();

			// Kept in a field so the monitor, and the Outlook event subscriptions it holds, stay
			// reachable for as long as the module does.
			m_outlookObjectMonitor = m_container.Resolve<OutlookObjectMonitor>();
		}
	}
}
