/*
 * Adapts one BlinkOne device to the radar display interface: the factory builds it around a device
 * found by path, Activate starts the device's pattern loop from a rule's config, and Deactivate
 * stops that loop and darkens the light. The display's Id is the device path, so it matches the
 * ids the factory lists. This class keeps no playback state of its own; all of it lives in the
 * device object.
 */
using System;
using Jalvefen.Outlook.Radar.Common.Display;
using Jalvefen.SlickSchedule.Common.Logging;
using Jalvefen.Outlook.Radar.BlinkOne.Hardware;
using Microsoft.Practices.Unity;
using Jalvefen.SlickSchedule.Common.ViewModels;
using Jalvefen.Outlook.Radar.BlinkOne.ViewModels;
using Jalvefen.Outlook.Radar.BlinkOne.Views;


namespace Jalvefen.Outlook.Radar.BlinkOne
{
    public class BlinkOneRadarDisplay : IRadarDisplay
    {
        private IBlinkOneDevice blinkOneDevice;
        private ILogger log;

        private RadarDisplayFactory factory;
        
        public String Id
        {
            get
            {
                return blinkOneDevice.DevicePath;
            }
        }

        public RadarDisplayFactory Factory
        {
            get
            {
                return factory;
            }
            private set
            {
                factory = value;
            }
        }

        /// <summary>
        /// All three arguments are required. The creating factory is stored and exposed through
        /// Factory.
        /// </summary>
        public BlinkOneRadarDisplay(BlinkOneRadarDisplayFactory factory, IBlinkOneDevice device, ILoggingService loggingService)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            if (loggingService == null)
            {
                throw new ArgumentNullException("loggingService");
            }

            this.blinkOneDevice = device;
            this.Factory = factory;

            log = loggingService.GetLogger("BlinkOneRadarDisplay");
        }

        public void Activate(RadarRuleDisplayConfig config)
        {
            log.Debug("Activate");
            // A config of any other type, or null, only gets logged, and the device keeps doing
            // whatever it was doing.
            BlinkOneRuleDisplayConfig blinkOneConfig = config as BlinkOneRuleDisplayConfig;
            if (blinkOneConfig != null)
            {
                log.Debug("Calling blinkOneDevice.PlayPattern");
                blinkOneDevice.PlayPattern(blinkOneConfig.Pattern);
            }
            else
            {
                log.Debug("Config is not a BlinkOneRuleDisplayConfig or is null.");
            }
        }

        public void Deactivate(RadarRuleDisplayConfig config)
        {
            log.Debug("Calling blinkOneDevice.TurnOff");
            // The config is not read. Turning off stops any running pattern, whichever rule asks
            // for it.
            blinkOneDevice.TurnOff();
        }
    }
}
