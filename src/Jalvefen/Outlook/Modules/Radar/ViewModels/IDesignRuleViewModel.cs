/*
 * View model over DesignRuleModel that adds an IsExpanded flag callers can read and set.
 */
using Jalvefen.SlickSchedule.Common.ViewModels;
using Jalvefen.Outlook.Modules.Radar.Models;

namespace Jalvefen.Outlook.Modules.Radar.ViewModels
{
    public interface IDesignRuleViewModel : IViewModel<DesignRuleModel>
    {
        bool IsExpanded { get; set; }
    }
}
