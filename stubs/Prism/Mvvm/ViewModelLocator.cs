// Stand-in for the Prism library (not the real thing): the attached property XAML views set to get
// their view model. Kept apart from the other classes because it names WPF types.
using System.Windows;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
                new PropertyMetadata(false, OnAutoWireViewModelChanged));

        public static bool GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(e.NewValue is bool on) || !on || !(d is FrameworkElement))
                return;
            ViewModelLocationProvider.AutoWireViewModelChanged(d,
                (view, viewModel) => ((FrameworkElement)view).DataContext = viewModel);
        }
    }
}
