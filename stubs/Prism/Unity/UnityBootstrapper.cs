// Stand-in for the Prism library (not the real thing): the Unity bootstrapper the add-in derives from.
using System;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Modularity;

namespace Prism.Unity
{
    /// <summary>
    /// Run builds a Unity container and a module catalog, lets the subclass fill both, then builds
    /// each catalogued module through the container and initializes it, in catalog order.
    /// </summary>
    public abstract class UnityBootstrapper
    {
        public IUnityContainer Container { get; private set; }

        public ModuleCatalog ModuleCatalog { get; private set; }

        public void Run()
        {
            Container = new UnityContainer();
            ModuleCatalog = new ModuleCatalog();
            ConfigureModuleCatalog();
            ConfigureContainer();
            ConfigureViewModelLocator();
            foreach (ModuleInfo moduleInfo in ModuleCatalog.Modules)
            {
                Type moduleType = Type.GetType(moduleInfo.ModuleType, true);
                var module = (IModule)Container.Resolve(moduleType);
                module.Initialize();
            }
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        /// <summary>Registers the container itself and one shared event aggregator.</summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<IUnityContainer>(Container);
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
        }

        protected virtual void ConfigureViewModelLocator()
        {
        }
    }
}
