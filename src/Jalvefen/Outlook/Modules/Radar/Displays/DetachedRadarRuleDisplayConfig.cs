/*
 * Holds a detached rule's configuration as the XElement it was built from, returns it wrapped in a
 * document, and supplies DetachedConfigurationView as its editor.
 */
using Jalvefen.Outlook.Modules.Radar.Views;
using Jalvefen.Outlook.Radar.Common.Display;
using System;
using System.Xml.Linq;

namespace Jalvefen.Outlook.Modules.Radar.Displays
{
    public class DetachedRadarRuleDisplayConfig : RadarRuleDisplayConfig
    {
        private XElement element;

        /// <summary>
        /// Leaves element null, so AsXml has no element to wrap.
        /// </summary>
        public DetachedRadarRuleDisplayConfig()
        {

        }

        /// <summary>
        /// Keeps the given element as it is; rejects null.
        /// </summary>
        public DetachedRadarRuleDisplayConfig(XElement configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            this.element = configuration;
        }

        public override XDocument AsXml()
        {
            return new XDocument(this.element);
        }

        public override object CreateEditorControl()
        {
            return new DetachedConfigurationView();
        }
    }
}
