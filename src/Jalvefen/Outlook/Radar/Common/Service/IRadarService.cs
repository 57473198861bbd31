using Jalvefen.Outlook.Radar.Common.Display;

namespace Jalvefen.Outlook.Radar.Common.Service
{
    /// <summary>
    /// Agent Service interface for agent displays.
    /// </summary>
    public interface IRadarService
    {
        /// <summary>
        /// Retrieve a display by its identifier. (If null is specified, then return the 'detached' display.) 
        /// </summary>
        /// <param name="displayId">Id of display</param>
        /// <returns>IRadarDisplay instance</returns>
        IRadarDisplay GetRadarDisplay(string displayId);

        /// <summary>
        /// Return the default display.
        /// </summary>
        /// <returns>IRadarDisplay instance</returns>
        IRadarDisplay GetDefaultDisplay();
    }
}
