/*
 * Code-behind for a WPF user control whose constructor builds the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace Jalvefen.Outlook.Radar.BlinkOne.Views
{
    /// <summary>
    /// Interaction logic for BlinkOneConfigurationView.xaml
    /// </summary>
    public partial class BlinkOneConfigurationView : UserControl
    {
        public BlinkOneConfigurationView()
        {
            // Without this XAML-generated call the control renders empty and its named elements
            // stay null.
            InitializeComponent();
        }
    }
}
