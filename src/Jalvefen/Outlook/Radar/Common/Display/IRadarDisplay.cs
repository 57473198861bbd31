namespace Jalvefen.Outlook.Radar.Common.Display
{
    /// <summary>
    /// Describe display contract.
    /// </summary>
    public interface IRadarDisplay
    {
        /// <summary>
        /// Display unique id. Returns 'detached' for detached results.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Acquire factory responsible for this radar display.
        /// </summary>
        RadarDisplayFactory Factory { get; }

        /// <summary>
        /// Display needs to create the need UI for this radar rule.
        /// </summary>
        /// <param name="ruleConfiguration">Rule display configuration</param>
        void Activate(RadarRuleDisplayConfig ruleConfiguration);

        /// <summary>
        /// Display needs to remove UI for this radar rule.
        /// </summary>
        /// <param name="ruleConfiguration">Rule display configuration</param>
        void Deactivate(RadarRuleDisplayConfig ruleConfiguration);
    }
}
