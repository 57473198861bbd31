/*
 * String keys for radar views; RadarModule registers ConfigurationView with the view factory under
 * its key.
 */
using System;

namespace Jalvefen.Outlook.Modules.Radar.Views
{
    public class RadarViews
    {
        public static readonly String ConfigurationView = "ConfigurationView";
        public static readonly String ConfigureDesignTriggerView = "ConfigureDesignTriggerView";
    }
}
