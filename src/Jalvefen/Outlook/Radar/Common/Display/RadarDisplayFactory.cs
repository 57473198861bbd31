using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Practices.Unity;

namespace Jalvefen.Outlook.Radar.Common.Display
{
    /// <summary>
    /// Defines a basic abstract class for display factories. The only member that plugins must insert
    /// using Unity is the concrete RadarDisplayFactory instance, (aka this class instance).
    /// </summary>
    public abstract class RadarDisplayFactory
    {
        /// <summary>
        /// Name to use when displaying the available choices.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Acquire a list of display ids.
        /// </summary>
        /// <returns>A list of available display ids</returns>
        public abstract IEnumerable<string> GetDisplayIds();

        /// <summary>
        /// Acquire the IRadarDisplay instance for a specific display id.
        /// </summary>
        /// <param name="displayId">Id of display</param>
        /// <returns>IRadarDisplay instance</returns>
        public abstract IRadarDisplay GetDisplay(string displayId);

        /// <summary>
        /// Acquire the RadarRuleDisplayConfig instance for the default options.
        /// </summary>
        /// <returns>Rule display configuration</returns>
        public abstract RadarRuleDisplayConfig CreateRadarRuleDisplayConfig();

        /// <summary>
        /// Acquire RadarRuleDisplayConfig instance initialized from an xml element.
        /// </summary>
        /// <param name="configuration">Xml element</param>
        /// <returns>Rule display configuration</returns>
        public abstract RadarRuleDisplayConfig CreateRadarRuleDisplayConfig(XElement configuration);

        /// <summary>
        /// Static and shared by all factories, so a second Initialize replaces the container for
        /// every caller.
        /// </summary>
        private static IUnityContainer _container;

        /// <summary>
        /// Initialize the system.
        /// </summary>
        /// <param name="container">Unity container</param>
        public static void Initialize(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _container = container;
            // Every registered factory may add its own types to the shared container; this runs
            // only after _container is set, since GetFactories depends on it.
            foreach (var factory in GetFactories())
            {
                factory.ConfigureContainer(container);
            }
        }
        /// <summary>
        /// Acquire the list of factories from the container. Remember that the factory instances
        /// should be singleton to the application.
        /// </summary>
        /// <returns>List of factories</returns>
        public static IEnumerable<RadarDisplayFactory> GetFactories()
        {
            // Guards calls made before Initialize; DetachedDisplayFactory has no such check and
            // would fail inside the swallowed try instead.
            if (_container == null)
            {
                throw new InvalidOperationException("RadarDisplayFactory has not been initialized.");
            }
            // ResolveAll returns only named registrations, so each plugin factory must be
            // registered under a name to appear here.
            return _container.ResolveAll<RadarDisplayFactory>();
        }

        /// <summary>
        /// Acquire the detached display factory.
        /// </summary>
        public static RadarDisplayFactory DetachedDisplayFactory
        {
            get
            {
                // The detached factory is the unnamed registration, which ResolveAll does not
                // return, so it is resolved separately.
                RadarDisplayFactory rv = null;
                try
                {
                    // Unity throws when no default (unnamed) registration exists, so the failure
                    // is swallowed here and reported below with a clearer message.
                    rv = _container.Resolve<RadarDisplayFactory>();
                }
                catch
                {
                }
                if (rv == null)
                {
                    throw new InvalidOperationException("No detached display factory registered.");
                }
                return rv;
            }
        }

        /// <summary>
        /// Configure container to meet local needs.
        /// </summary>
        /// <param name="container">Unity container</param>
        public virtual void ConfigureContainer(IUnityContainer container)
        {
            // Allow derived classes to override and add types to container.
        }
    }
}
