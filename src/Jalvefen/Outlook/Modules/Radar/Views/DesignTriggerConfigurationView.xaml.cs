/*
 * Code-behind for the design trigger configuration window, wired like ConfigurationView: one
 * subscription at construction, and closing from the handler.
 */
using System.ComponentModel;
using System.Windows;

namespace Jalvefen.Outlook.Modules.Radar.Views
{
    /// <summary>
    /// Closes when the view model sets AcceptRequested or CancelRequested.
    /// </summary>
    public partial class DesignTriggerConfigurationView : Window
    {
        public DesignTriggerConfigurationView()
        {
            InitializeComponent();
            var viewModel = DataContext as INotifyPropertyChanged;
            if (viewModel != null)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property's value is not read, so any change notice for either name closes the
            // window.
            if (e.PropertyName == "AcceptRequested" || e.PropertyName == "CancelRequested")
            {
                Close();
            }
        }
    }
}
