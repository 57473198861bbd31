/*
 * Adds the radar controls to the Outlook Explorer ribbon. It maps the Explorer ribbon id to its
 * XML file for the base class, supplies the two radar images by name, opens the configuration view
 * modally when the configure control is clicked, and enables configuration only when the default
 * display is not detached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Jalvefen.SlickSchedule.Common.Outlook.Ribbon;
using Microsoft.Office.Core;
using Jalvefen.SlickSchedule.Common.UIHost;
using Jalvefen.Outlook.Modules.Radar.Views;
using Jalvefen.Outlook.Radar.Common.Service;
using Jalvefen.Outlook.Modules.Radar.Displays;
using Jalvefen.Outlook.Modules.Radar.Properties;

namespace Jalvefen.Outlook.Modules.Radar.Ribbons
{
    public class RadarRibbonProvider : RibbonProviderBase
    {
        /// <summary>
        /// Ribbon id to ribbon XML file name; passed to the base constructor.
        /// </summary>
        private static Dictionary<string, string> RibbonFiles = new Dictionary<string, string>()
        {
            {"Microsoft.Outlook.Explorer","CalendarRibbon.xml" }
        };

        /// <summary>
        /// Static, so every provider instance shares the same image objects.
        /// </summary>
        private static Dictionary<string, Bitmap> RibbonImages = new Dictionary<string, Bitmap>()
        {
            {"radar",Resource.radar },
            {"radar_medium", Resource.radar_medium}
        };
        private IRibbonService mRibbonService;
        private IRadarService mRadarService;
        private IUIHost mUIHost;

        public RadarRibbonProvider(IRibbonService ribbonService, IRadarService radarService, IUIHost uiHost) : base(ribbonService, RibbonFiles)
        {
            if (ribbonService == null)
                throw new ArgumentNullException(nameof(ribbonService));

            if (radarService == null)
                throw new ArgumentNullException(nameof(radarService));

            if (uiHost == null)
                throw new ArgumentNullException(nameof(uiHost));

            this.mRibbonService = ribbonService;
            this.mRadarService = radarService;
            this.mUIHost = uiHost;
        }

        public void OnConfigureRadarClick(IRibbonControl source)
        {
            // Shown modally with no parameter; the call returns when the view closes.
            this.mUIHost.ShowViewModal(RadarViews.ConfigurationView, null);
        }

        public override bool CanProvideImage(string imageName)
        {
            // Callers should check this first, because GetRibbonImage uses the dictionary indexer
            // and throws KeyNotFoundException for any other name.
            return RibbonImages.ContainsKey(imageName);
        }

        public override Bitmap GetRibbonImage(string imageName)
        {
            return RibbonImages[imageName];
        }

        public bool IsConfigureEnabled(IRibbonControl source)
        {
            var defaultDisplay = this.mRadarService.GetDefaultDisplay();
            // A null default display is not a DetachedRadarDisplay, so the control is still
            // enabled.
            return !(defaultDisplay is DetachedRadarDisplay);
        }
    }
}
