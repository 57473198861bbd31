/*
 * Chooses which kind of item the scheduling service creates from the dates it finds.
 */
namespace Jalvefen.Outlook.Modules.SlickSchedule
{
    /// <summary>
    /// Represents the types of assets we'll be importing into
    /// </summary>
    public enum TargetOutlookAsset
    {
        Appointment, Task
    }
}
