/*
 * Contract for turning text, with an optional source mail, into a new appointment or task.
 */
using Microsoft.Office.Interop.Outlook;

namespace Jalvefen.Outlook.Modules.SlickSchedule.Service
{
    /// <summary>
    /// Defines methods for slick scheduling in outlook
    /// </summary>
    public interface ISlickScheduleService
    {
        void ExecuteScheduling(string bodyText, MailItem item, TargetOutlookAsset targetAssetType);
    }
}
