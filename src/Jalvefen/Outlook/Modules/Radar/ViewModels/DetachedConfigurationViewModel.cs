/*
 * Bindable view model with no members of its own beyond BindableBase.
 */
using Prism.Mvvm;

namespace Jalvefen.Outlook.Modules.Radar.ViewModels
{
    public class DetachedConfigurationViewModel : BindableBase
    {
        public DetachedConfigurationViewModel()
        {
        }
    }
}
