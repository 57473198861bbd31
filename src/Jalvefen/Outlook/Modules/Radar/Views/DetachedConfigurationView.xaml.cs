/*
 * Code-behind that only loads the control's XAML, wiring no view-model events.
 */
using System.Windows.Controls;

namespace Jalvefen.Outlook.Modules.Radar.Views
{
    public partial class DetachedConfigurationView : UserControl
    {
        public DetachedConfigurationView()
        {
            InitializeComponent();
        }
    }
}
