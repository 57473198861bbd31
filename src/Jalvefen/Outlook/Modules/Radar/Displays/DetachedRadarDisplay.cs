/*
 * A radar display that has an id and a reference to its factory but shows nothing: Activate and
 * Deactivate are empty. RadarRibbonProvider checks for this type to disable configuration.
 */
using System;
using Jalvefen.Outlook.Radar.Common.Display;

namespace Jalvefen.Outlook.Modules.Radar.Displays
{
    public class DetachedRadarDisplay : IRadarDisplay
    {
        private string id;
        private RadarDisplayFactory factory;

        public string Id
        {
            get { return this.id; }
            private set { this.id = value; }
        }

        public RadarDisplayFactory Factory
        {
            get { return this.factory; }
            private set { this.factory = value; }
        }

        /// <summary>
        /// Rejects a null or empty id and a null factory, so Id and Factory are always set.
        /// </summary>
        public DetachedRadarDisplay(string displayId, RadarDisplayFactory factory)
        {
            if (String.IsNullOrEmpty(displayId))
                throw new System.ArgumentException($"{nameof(displayId)} cannot be null or empty", nameof(displayId));

            if (factory == null)
                throw new System.ArgumentNullException(nameof(factory));

            this.Id = displayId;
            this.Factory = factory;
        }

        /// <summary>
        /// Rules that point to this display trigger nothing visible.
        /// </summary>
        public void Activate(RadarRuleDisplayConfig ruleConfiguration)
        {
            /*Not needed*/
        }

        public void Deactivate(RadarRuleDisplayConfig ruleConfiguration)
        {
            /*Not needed*/
        }
    }
}
