using System.Xml.Linq;

namespace Jalvefen.Outlook.Radar.Common.Display
{
    /// <summary>
    /// Class to contain the rule display configuration. Note this class cannot be shared between different Unity container
    /// instances.
    /// </summary>
    public abstract class RadarRuleDisplayConfig
    {
        /// <summary>
        /// Acquire the configuration as an xml document.
        /// </summary>
        /// <returns>As XML</returns>
        public abstract XDocument AsXml();

        /// <summary>
        /// Method to create a control that can be embedded into the rule editor.
        /// </summary>
        /// <returns>UI control</returns>
        public abstract object CreateEditorControl();
    }
}
