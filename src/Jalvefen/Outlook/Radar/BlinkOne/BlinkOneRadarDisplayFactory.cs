/*
 * Creates radar displays for BlinkOne devices, along with the per-rule config objects that go with
 * them. Display ids are device paths, fetched from the hardware factory on each call, so a device
 * that goes away between listing and GetDisplay is refused. The factory also builds configs,
 * either empty or from saved XML. It registers the preset view model type with the Unity
 * container.
 */
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.Outlook.Radar.BlinkOne.Hardware;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Jalvefen.Outlook.Radar.BlinkOne.ViewModels;
using System.Linq;
using Jalvefen.SlickSchedule.Common.Logging;

namespace Jalvefen.Outlook.Radar.BlinkOne
{
    public class BlinkOneRadarDisplayFactory : RadarDisplayFactory
    {
        private IBlinkOneFactory blinkOneFactory;
        private ILoggingService loggingService;

        public override string Name
        {
            get
            {
                return "BlinkOneDisplayFactory";
            }
        }

        public BlinkOneRadarDisplayFactory(IBlinkOneFactory factory, ILoggingService loggingService)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            if (loggingService == null)
            {
                throw new ArgumentNullException("loggingService");
            }
            this.blinkOneFactory = factory;
            this.loggingService = loggingService;
        }

        public override IEnumerable<String> GetDisplayIds()
        {
            return blinkOneFactory.GetDevicePaths();
        }

        public override IRadarDisplay GetDisplay(String displayId)
        {
            // Paths are queried afresh here rather than cached. An unknown id throws
            // KeyNotFoundException instead of passing a null device on to the display constructor,
            // which rejects null.
            if (!this.blinkOneFactory.GetDevicePaths().Contains(displayId))
            {
                throw new KeyNotFoundException("Unknown displayId");
            }

            return new BlinkOneRadarDisplay(this, this.blinkOneFactory.GetDevice(displayId), this.loggingService);
        }

        public override RadarRuleDisplayConfig CreateRadarRuleDisplayConfig()
        {
            return new BlinkOneRuleDisplayConfig();
        }

        /// <summary>
        /// Parsing rules live in the config's XML constructor, including what happens with XML it
        /// cannot read.
        /// </summary>
        public override RadarRuleDisplayConfig CreateRadarRuleDisplayConfig(XElement configuration)
        {
            return new BlinkOneRuleDisplayConfig(configuration);
        }

        public override void ConfigureContainer(IUnityContainer container)
        {
            // Maps IViewModel<BlinkOneDevicePreset> to BlinkOneDevicePresetViewModel in the given
            // container.
            container.RegisterType<IViewModel<BlinkOneDevicePreset>, BlinkOneDevicePresetViewModel>();
        }
    }
}
