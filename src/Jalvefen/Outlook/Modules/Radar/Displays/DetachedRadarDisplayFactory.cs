/*
 * Creates a DetachedRadarDisplay for any id it is asked for, and detached rule configurations that
 * are either empty or built from XML.
 */
using Jalvefen.Outlook.Radar.Common.Display;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Jalvefen.Outlook.Modules.Radar.Displays
{
    public class DetachedRadarDisplayFactory : RadarDisplayFactory
    {
        public override string Name
        {
            get { return "Detached Display Factory"; }
        }

        public override RadarRuleDisplayConfig CreateRadarRuleDisplayConfig()
        {
            return new DetachedRadarRuleDisplayConfig();
        }

        public override RadarRuleDisplayConfig CreateRadarRuleDisplayConfig(XElement configuration)
        {
            return new DetachedRadarRuleDisplayConfig(configuration);
        }

        public override IRadarDisplay GetDisplay(string displayId)
        {
            // A new instance on every call with no caching, so two calls with the same id give
            // distinct objects.
            return new DetachedRadarDisplay(displayId, this);
        }

        public override IEnumerable<string> GetDisplayIds()
        {
            // This factory cannot list display ids; callers must handle the NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
